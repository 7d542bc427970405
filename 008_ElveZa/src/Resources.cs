/*
 * Keeps one static ResourceManager for the resource set named System, built on the first lookup,
 * and passes every string lookup to DallenorResources together with the cached assembly and
 * manager.
 */
namespace ElveZa
{
    using System;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// A wrapper around the application resources to make
    /// resource loading more efficient than using the Micorosoft default
    /// implementation which loads resources that exist and which do not.
    /// Resources that exist are kelp cached which results in stale information
    /// then not found reources are printed tot console which is polluting.
    /// </summary>
    /// <remarks>
    /// <doc>
    /// <para>
    /// The resources associated with this class are named 'System.resx'.
    /// </para>
    /// </doc>
    /// </remarks>
    internal class Resources : DallenorResources
    {
        /// <summary>
        /// The resource base name passed both when the manager is built and on every lookup.
        /// </summary>
        private const string name = "System";
        /// <summary>
        /// Shared by all callers and null until the first Initialize call. It is passed by
        /// reference in GetString, so the helper can replace it.
        /// </summary>
        private static ResourceManager rm;
        private static Assembly assy;

        /// <summary>
        /// Method to loads resources that exist and which do not.
        /// </summary>
        public static void Initialize(Assembly a)
        {
            // Only the first call takes effect; later calls, even with a different assembly, keep
            // the first assembly and manager.
            if (Resources.rm == null)
            {
                Resources.assy = a;
                Resources.rm = DallenorResources.Initialize(name, assy);
            }
        }

        /// <summary>
        /// Read a String from the resource file that can be used for error
        /// messages. We check to see if we can post the message to the
        /// MessageBox which will find the exist version while the Microsoft
        /// version would find the non existsant version and print it to the
        /// console which then pollutes the output.
        /// </summary>
        /// <param name="resourceName">
        /// The name of the string to get
        /// </param>
        /// <returns>
        /// The requested String
        /// </returns>
        public new static String GetString(String resourceName)
        {
            // Ensures the manager exists before any lookup, using the assembly that contains this
            // class, so callers need not call Initialize first.
            Initialize(Assembly.GetExecutingAssembly());
            return DallenorResources.GetString(resourceName, Resources.name, Resources.assy, ref Resources.rm);
        }
    }
}
