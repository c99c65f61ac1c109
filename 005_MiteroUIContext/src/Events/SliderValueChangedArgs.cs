/*
 * Immutable event data carrying a slider's current value and its maximum, both fixed at
 * construction, so receivers can scale the position against the full range.
 */
using System;

namespace Mitero.UIContext.Events
{
    public class SliderValueChangedArgs : EventArgs
    {
        public SliderValueChangedArgs(double currentValue, double maxValue)
        {
            CurrentValue = currentValue;
            MaxValue = maxValue;
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public double CurrentValue { get; }

        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxValue { get;  }
    }
}
