/*
 * STAND-IN (stubs/): SMControl.dll, the console plug-in of the sample manager (ACQ-SM), which
 * belongs to that instrument and can't be had here. The console loads it from its own folder for a
 * system with a sample manager and makes its ElveZa.SMInterface with the server address and the
 * instrument's ID, which the System page's startup reads back from the plug-ins' list of
 * instrument IDs; the plug-in's own page can't be had, so the interface has none and the console
 * leaves it out of its menu. The System page's startup wizard (008 SysStartupWizardForm) adds its
 * SM pages because an assembly named SMControl is loaded.
 */
using ElveZa.CompactUtilities;

namespace ElveZa
{
    public class SMInterface : InstrumentPageInterface
    {
        public SMInterface(string ipaddress) : base(ipaddress)
        {
        }
    }
}
