/*
 * Event data with one untyped value; its public setter lets receivers write a result back.
 */
using System;

namespace Mitero.UIContext.Events
{
    public class AddValueChangedArgs : EventArgs
    {
        public AddValueChangedArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue {  get; set; }
    }
}
