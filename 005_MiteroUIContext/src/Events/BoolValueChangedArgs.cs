using System;

namespace Mitero.UIContext.Events
{
    /// <summary>
    /// Bool值改变通用参数.
    /// </summary>
    public class BoolValueChangedArgs : EventArgs
    {
        /// <summary>
        /// Bool值改变通用参数.
        /// </summary>
        /// <param name="newValue"></param>
        public BoolValueChangedArgs(bool newValue, object elementId)
        {
            // Both values are read-only after construction, so each change raises a new instance.
            NewValue = newValue;
            // May be null when the sender does not identify a control.
            ElementId = elementId;
        }

        /// <summary>
        /// Bool值改变通用参数.
        /// </summary>
        /// <param name="newValue"></param>
        public BoolValueChangedArgs(bool newValue):this(newValue, null)
        {

        }

        /// <summary>
        /// Bool值改变通用参数.
        /// </summary>
        public bool NewValue { get; }

        /// <summary>
        /// 附带上的控件Id.
        /// </summary>
        public object ElementId { get; }
    }
}
