/*
 * STAND-IN (stubs/): the instrument server program DallenorServer.exe, which the LCC server (when
 * Settings\LCCInstallationType is 1 and no data system is installed) and the configuration program
 * start. The instrument-framework stand-in (stubs/InstrumentFramework) is reached in-process, so
 * this program has nothing to serve: it says so and ends.
 */
using System;

namespace ElveZa
{
    static class DallenorServer
    {
        static void Main()
        {
            Console.WriteLine("DallenorServer stand-in: the simulated instruments are reached in-process; nothing to serve.");
        }
    }
}
