using System;

namespace Mitero.UIContext.Events
{
    /// <summary>
    /// Double类型带不带选择的组合值改变参数.
    /// </summary>
    public class DoubleValueChangedArgs : EventArgs
    {
        /// <summary>
        /// Double类型带不带选择的组合值改变参数.
        /// </summary>
        /// <param name="newValue"></param>
        public DoubleValueChangedArgs(double newValue)
        {
            // Read-only, so a handler cannot change the value seen by later handlers.
            NewValue = newValue;
        }

        /// <summary>
        /// Double值改变通用参数.
        /// </summary>
        public double NewValue { get; }
    }
}
