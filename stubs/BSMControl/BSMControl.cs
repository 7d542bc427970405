/*
 * STAND-IN (stubs/): BSMControl.dll, the console plug-in of the binary solvent manager (ACQ-BSM),
 * which belongs to that instrument and can't be had here. The console loads it from its own folder
 * for a system with a binary solvent manager and makes its ElveZa.BSMInterface with the server
 * address and the instrument's ID, which the System page's startup reads back from
 * InstrumentPageInterface.InstrumentIDs; the plug-in's own page can't be had, so the interface has
 * none and the console leaves it out of its menu. The System page's startup wizard (008
 * SysStartupWizardForm) adds its BSM pages because an assembly named BSMControl is loaded.
 */
using ElveZa.CompactUtilities;

namespace ElveZa
{
    public class BSMInterface : InstrumentPageInterface
    {
        public BSMInterface(string ipaddress) : base(ipaddress)
        {
        }
    }
}
