/*
 * Base of every Resources class of the parts. Initialize finds the string table called name among
 * the assembly's embedded resources, whatever namespace prefix it was embedded under, and GetString
 * reads a key from it, giving back the key itself when the table or the key is missing. The
 * instrument enumerations (ICS resources) are .resx files registered per ICS token with
 * AddICSResources; GetICSEnumeration reads "typeName.id" from them, or null. Culture is the user
 * interface culture the program started with, NeutralCulture its language without the region, and
 * NumericFormat the number format of the instruments' XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ElveZa
{
	public class DallenorResources
	{
		private const string ResourcesExtension = ".resources";

		private static string _Culture = CultureInfo.CurrentUICulture.Name;

		/// <summary>
		/// ICS enumeration tables by ICS token.
		/// </summary>
		private static Dictionary<string, ResXResourceSet> icsResources = new Dictionary<string, ResXResourceSet>();

		public static string Culture
		{
			get { return _Culture; }
		}

		/// <summary>
		/// For example "de" for "de-DE"; a neutral culture such as "zh-CHS" is its own.
		/// </summary>
		public static string NeutralCulture
		{
			get
			{
				CultureInfo ci = new CultureInfo(_Culture);
				if ( ci.IsNeutralCulture || ci.Parent.Name == "" )
				{
					return ci.Name;
				}
				return ci.Parent.Name;
			}
		}

		public static NumberFormatInfo NumericFormat
		{
			get { return NumberFormatInfo.InvariantInfo; }
		}

		/// <summary>
		/// A ResourceManager for the table embedded as name.resources, with or without a namespace
		/// prefix, such as "ElveZa.Client.resources" for "Client".
		/// </summary>
		public static ResourceManager Initialize(string name, Assembly a)
		{
			string baseName = name;
			foreach (string resourceName in a.GetManifestResourceNames())
			{
				if ( resourceName == name + ResourcesExtension || resourceName.EndsWith("." + name + ResourcesExtension) )
				{
					baseName = resourceName.Substring(0, resourceName.Length - ResourcesExtension.Length);
					break;
				}
			}
			return new ResourceManager(baseName, a);
		}

		/// <summary>
		/// The text of key in the table called name, creating rm on first use.
		/// </summary>
		public static string GetString(string key, string name, Assembly a, ref ResourceManager rm)
		{
			if ( rm == null )
			{
				rm = Initialize(name, a);
			}
			string text = null;
			try
			{
				text = rm.GetString(key);
			}
			catch (MissingManifestResourceException)
			{
			}
			return text ?? key;
		}

		/// <summary>
		/// Registers the enumerations file of an instrument type under its ICS token; a relative path
		/// is taken from the program's folder. A token keeps the file registered first, and a missing
		/// file registers nothing.
		/// </summary>
		public static void AddICSResources(string type, string token, string file)
		{
			if ( string.IsNullOrEmpty(token) || string.IsNullOrEmpty(file) || icsResources.ContainsKey(token) )
			{
				return;
			}
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
			if ( File.Exists(path) )
			{
				icsResources.Add(token, new ResXResourceSet(path));
			}
		}

		/// <summary>
		/// The text of value id of the enumeration typeName, for example ("tLampState", "LampOff_0"),
		/// or null when the token or the value is not known.
		/// </summary>
		public static string GetICSEnumeration(string token, string typeName, string id)
		{
			ResXResourceSet set;
			if ( token == null || !icsResources.TryGetValue(token, out set) )
			{
				return null;
			}
			return set.GetString(typeName + "." + id);
		}
	}
}
