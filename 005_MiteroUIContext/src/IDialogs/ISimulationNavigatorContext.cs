/*
 * View-model contract for a dialog over swept paths, which can also be closed and confirmed as an
 * IDialog. Listeners get changes through events that carry an untyped value or a flag;
 * RunAnimationControl acts on a single path.
 */
using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using System;
using System.Collections.Generic;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// User Control for the Element selection.
    /// </summary>
    public interface ISimulationNavigatorContext:
        IModel,
        IDialog
    {
        /// <summary>
        /// 参数值改变事件.
        /// </summary>
        event EventHandler<AddValueChangedArgs> AddSweptPathChanged;
        event EventHandler<BoolValueChangedArgs> ReadDeletedChanged;
        event EventHandler<BoolValueChangedArgs> ReadHideChanged;
        event EventHandler<BoolValueChangedArgs> ReadSelectedChanged;
        /// <summary>
        /// Uses plain EventArgs, so it carries nothing beyond the sender.
        /// </summary>
        event EventHandler RefreshChanged;

        /// <summary>
        /// 从当前的动画树形控件获取当前展示的动画对象组集.
        /// </summary>
        List<ISweptPathGroup> GetSweptPaths();

        void RunAnimationControl(ISweptPath sweptPath);
    }
}
