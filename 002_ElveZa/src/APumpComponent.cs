/*
 * Pump component whose virtual StopFlow throws NotImplementedException here, so calling it
 * succeeds only through a subclass override.
 */
using System;
using System.Windows.Forms;

namespace ElveZa
{
    public class APumpComponent : ASystemComponent
    {
        #region Useful Public Methods
        #region Instrument Interaction
        public virtual void StopFlow()
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion
    }
}
