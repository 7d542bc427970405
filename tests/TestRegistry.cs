using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElveZa.Tests
{
    /// <summary>
    /// Points Mono's registry (HKLM) at a folder of the test run's own and gives each test an empty one.
    /// </summary>
    public static class TestRegistry
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "elveza-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        static TestRegistry()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Root);
        }

        /// <summary>Empties HKLM and creates the given keys.</summary>
        public static void Reset(params string[] keys)
        {
            string machine = Path.Combine(Root, "LocalMachine");
            if (Directory.Exists(machine))
                Directory.Delete(machine, true);
            foreach (string key in keys)
                Registry.LocalMachine.CreateSubKey(key).Close();
        }
    }
}
