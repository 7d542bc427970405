/*
 * Carries one value change to event handlers: the new value given at construction, plus optional
 * previous and baseline values and a status flag, all writable after creation.
 */
using System;

namespace ElveZa
{
    public class CurrentValueChangedEventArgs : System.EventArgs
    {
        private object _LastValue;
        private object _CurrentValue;
        private object _BaselineValue;

        /// <summary>
        /// Starts true, so it stays true unless a caller or handler sets it false.
        /// </summary>
        private bool _StatusUpdating = true;

        /// <summary>
        /// Only the current value is set here; the last and baseline values stay null until
        /// assigned.
        /// </summary>
        public CurrentValueChangedEventArgs(object currentvalue)
        {
            _CurrentValue = currentvalue;
        }

        public object LastValue
        {
            get
            {
                return _LastValue;
            }
            set
            {
                _LastValue = value;
            }
        }

        public object CurrentValue
        {
            get
            {
                return _CurrentValue;
            }
            set
            {
                _CurrentValue = value;
            }
        }

        public object BaselineValue
        {
            get
            {
                return _BaselineValue;
            }
            set
            {
                _BaselineValue = value;
            }
        }

        public bool StatusUpdating
        {
            get
            {
                return _StatusUpdating;
            }
            set
            {
                _StatusUpdating = value; 
            }
        }
    }
}
