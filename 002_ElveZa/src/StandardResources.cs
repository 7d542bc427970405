/*
 * The strings shared by the controls of this library, from StandardResources.resx: prompts,
 * messages and the font entries of the FontStyleType styles.
 */
using System.Reflection;
using System.Resources;

namespace ElveZa
{
	public class StandardResources : DallenorResources
	{
		private const string name = "StandardResources";

		private static ResourceManager rm;

		/// <summary>
		/// A localized string, or resourceName itself when there is none.
		/// </summary>
		public static string GetString(string resourceName)
		{
			return GetString(resourceName, name, typeof(StandardResources).Assembly, ref rm);
		}
	}
}
