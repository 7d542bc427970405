/*
 * STAND-IN (stubs/): SMControl.dll, the console plug-in of the sample manager (ACQ-SM), which
 * belongs to that instrument and can't be had here. It is empty: the console loads it from its own
 * folder for a system with a sample manager, finds no ElveZa.SMInterface in it and goes on, and the
 * System page's startup wizard (008 SysStartupWizardForm) adds its SM pages because an assembly
 * named SMControl is loaded.
 */
using System.Reflection;

[assembly: AssemblyDescription("Stand-in for the sample manager (ACQ-SM) console plug-in; holds no types.")]
