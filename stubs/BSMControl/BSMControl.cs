/*
 * STAND-IN (stubs/): BSMControl.dll, the console plug-in of the binary solvent manager (ACQ-BSM),
 * which belongs to that instrument and can't be had here. It is empty: the console loads it from
 * its own folder for a system with a binary solvent manager, finds no ElveZa.BSMInterface in it and
 * goes on, and the System page's startup wizard (008 SysStartupWizardForm) adds its BSM pages
 * because an assembly named BSMControl is loaded.
 */
using System.Reflection;

[assembly: AssemblyDescription("Stand-in for the binary solvent manager (ACQ-BSM) console plug-in; holds no types.")]
