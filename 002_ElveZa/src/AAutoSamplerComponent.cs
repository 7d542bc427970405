/*
 * Holds an auto-sampler component's live run state in a nested RuntimeInfo object, which the
 * component creates once and exposes through a read-only property. Callers change state by setting
 * RuntimeInfo properties. Enabled, Value, Unbounded and InjectionsRemaining raise their matching
 * Changed event, synchronously on the setter's thread, only when the new value differs from the
 * stored one. StartTime and EndTime are stored silently. Listeners subscribe to events on that
 * single shared instance.
 */
using System;
using ElveZa;

namespace ElveZa
{
    public class AAutoSamplerComponent : ASystemComponent
    {
        /// <summary>
        /// Plain flag with no change event; it defaults to false and nothing in this class reads
        /// it.
        /// </summary>
        private bool _ForceHideCM = false;
        public bool ForceHideCM
        {
            get { return _ForceHideCM; }
            set { _ForceHideCM = value; }
        }

        #region RuntimeInfo
		/// <summary>
		/// Each On...Changed method is protected virtual, so a subclass can override it to act
		/// first; an override that skips the base call keeps the event from reaching subscribers.
		/// </summary>
		public class RuntimeInfo 
        {
            #region Enabled
            private bool _Enabled = false;

            public bool Enabled
            {
                get { return _Enabled; }
                set 
                {
                    // Assigning the stored value again does nothing, so setting true twice raises
                    // EnabledChanged once.
                    if (_Enabled != value)
                    {
                        _Enabled = value;
                        OnEnabledChanged(new EventArgs());
                    }
                } 
            }

            public event EventHandler EnabledChanged;
            protected virtual void OnEnabledChanged(EventArgs e)
            {
                if (EnabledChanged != null)
                {
                    EnabledChanged(this, e);
                }
            }
            #endregion
            #region Value
            private double _Value = 0;

            public double Value
            {
                get { return _Value; }
                set 
                {
                    // Compared with !=, so setting 2.5 twice raises one event, but NaN never
                    // equals itself and raises ValueChanged on every assignment.
                    if (_Value != value)
                    {
                        _Value = value;
                        OnValueChanged(new EventArgs());
                    }
                }
            }

            public event EventHandler ValueChanged;
            protected virtual void OnValueChanged(EventArgs e)
            {
                if (ValueChanged != null)
                {
                    ValueChanged(this, e);
                }
            }
            #endregion
            #region StartTime
            /// <summary>
            /// StartTime and EndTime start at 0 and 100, have no change events and are not checked
            /// against each other, so StartTime may exceed EndTime.
            /// </summary>
            private double _StartTime = 0;

            public double StartTime
            {
                get { return _StartTime; }
                set { _StartTime = value; }
            }
            #endregion
            #region EndTime
            private double _EndTime = 100;

            public double EndTime
            {
                get { return _EndTime; }
                set { _EndTime = value; }
            }
            #endregion
            #region Unbounded
            private bool _Unbounded = false;

            public bool Unbounded
            {
                get { return _Unbounded; }
                set 
                {
                    if (_Unbounded != value)
                    {
                        _Unbounded = value;
                        OnUnboundedChanged(new EventArgs());
                    }
                }
            }

            public event EventHandler UnboundedChanged;
            protected virtual void OnUnboundedChanged(EventArgs e)
            {
                if (UnboundedChanged != null)
                {
                    UnboundedChanged(this, e);
                }
            }
            #endregion
            #region InjectionsRemaining
            private int _InjectionsRemaining = 0;

			public int InjectionsRemaining
			{
				get { return _InjectionsRemaining; }
				set 
                {
                    if (_InjectionsRemaining != value)
                    {
                        _InjectionsRemaining = value;
                        OnInjectionsRemainingChanged(new EventArgs());
                    } 
                }
            }

            public event EventHandler InjectionsRemainingChanged;
            protected virtual void OnInjectionsRemainingChanged(EventArgs e)
            {
                if (InjectionsRemainingChanged != null)
                {
                    InjectionsRemainingChanged(this, e);
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Created with the component and never replaced because the property has no setter, so
        /// subscriptions on it last for the component's life.
        /// </summary>
        private RuntimeInfo _TheRuntimeInfo = new RuntimeInfo();

        public RuntimeInfo TheRuntimeInfo
        {
            get { return _TheRuntimeInfo; }
        }
	}
}
