/*
 * Event data holding an integer's previous and new value; both can still be set after
 * construction.
 */
using System;
namespace PriveVel.Utils {

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(int oldValue,int newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public int OldValue { get; set; }
        public int NewValue { get; set; }        
    }
    
}
