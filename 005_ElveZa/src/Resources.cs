/*
 * Supplies localized strings for the client code. One shared ResourceManager for the resource set
 * called "Client" is created on the first GetString call, and every lookup goes through the
 * DallenorResources helpers with it.
 */
using System.Reflection;
using System.Resources;

namespace ElveZa
{
    internal class Resources : DallenorResources
    {
        #region Instance
        /// <summary>
        /// Localization for this object.
        /// </summary>
        private const string name = "Client";

        private static ResourceManager rm;
        private static Assembly assy;

        /// <summary>
        /// Initialize the static object.
        /// </summary>
        public static void Initialize( Assembly a )
        {
            // Only the first call with rm still null takes effect, so later calls keep the
            // assembly recorded first.
            if ( rm == null )
            {
                assy = a;
                rm = Initialize( name, assy );
            }
        }
        #endregion

        #region Get the string resource
        /// <summary>
        /// Get a localized string based on its tag.
        /// </summary>
        /// <param name="resourceName">
        /// resourceName is a value in Resources.resx
        /// of the resource you want to retrieve.
        /// </param>
        /// <returns>
        /// A localized string if not found, then the
        /// canonical english "resourceName" is returned.
        /// </returns>
        public static string GetString( string resourceName )
        {
            // Every lookup initializes first, so callers never need to call Initialize themselves.
            // rm is passed by ref so the base helper can assign it.
            Initialize( Assembly.GetExecutingAssembly() );
            return GetString( resourceName, name, assy, ref rm );
        }
        #endregion
    }
}
