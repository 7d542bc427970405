using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;


namespace ElveZa
{
  public class IdentityInfo
  {
    #region Member Variables

    /// <summary>
    /// The core name of the string for the manifest resource for the Embedded identity document.
    /// </summary>
    private const string IdentityManifestResourceCoreName = "identity.xml";
    /// <summary>
    /// The descriptor of the main section of the Identity Document
    /// </summary>
    private const string IdentitySectionDescriptor = "Identity";
    /// <summary>
    /// The path usesd to select the XMl Type Entities
    /// </summary>
    private const string XmlTypeSectionXmlPath = "XMLTypes/XMLType";
    /// <summary>
    /// The descriptor of the XML Type ID attribute.
    /// </summary>
    private const string XmlTypeIdAttributeName = "type";

    /// <summary>
    /// The path used to select the HelpKeywords Section of the identity document.
    /// </summary>
    private const string HelpKeywordSectionXmlPath = "HelpKeywords/Keyword";
    /// <summary>
    /// The descriptor of the HelpKeywordID attribute.
    /// </summary>
    private const string HelpKeywordIdAttributeName = "id";

    /// <summary>
    /// The helpDescriptor prefix marker string, used to determine if the help descriptor needs to be resolved.
    /// </summary>
    private const string HelpDescriptorPrefixMarkerStr = "$$";
    /// <summary>
    /// The help main file selector marker string.
    /// </summary>
    private const string HelpMainFileSelectorMarker = "MAIN" + HelpDescriptorPrefixMarkerStr;
    /// <summary>
    /// The help sub file selector marker string.
    /// </summary>
    private const string HelpSubFileSelectorMarker = "SUB" + HelpDescriptorPrefixMarkerStr;
    /// <summary>
    /// The postfix string appended to instrument HELP file name to indicate its a .chm file and a section within the
    /// HTML file, seperated by the :: syntax (Which we take from the filename).
    /// </summary>
    private const string HelpFileFullNamePostfixStr = ".chm::";
    /// <summary>
    /// The string descriptor of the main help file.
    /// </summary>
    private const string HelpMainFileDescriptor = "HelpFile";
    /// <summary>
    /// The string descriptor of the sub help file.
    /// </summary>
    private const string HelpSubFileDescriptor = "HelpSubFile";

    /// <summary>
    /// The Xml Document of the Identity
    /// </summary>
    private System.Xml.XmlDocument _identityDoc;
    /// <summary>
    /// The Root node of the identity document
    /// </summary>
    private System.Xml.XmlNode _identityRoot;

    /// <summary>
    /// Stores if we have successfully loaded the identity information from disk.
    /// </summary>
    private bool _successfullyLoadedIdentity;

    /// <summary>
    /// Static collection of the current identity objects for Local assemblies.
    /// </summary>
    private static Dictionary<string, IdentityInfo> identities = new Dictionary<string, IdentityInfo>();

    #endregion

    #region Public Interface

    /// <summary>
    /// Returns the cached identity for the assembly of o; o may be an Assembly, a Type or any other
    /// object. Any failure, including a null o, yields null rather than an exception.
    /// </summary>
    public static IdentityInfo GetIdentity(object o)
    {
      try
      {
        // A Type argument is checked before the object fallback, because o.GetType() on a Type
        // would give the runtime type class and not the assembly that declares it.
        Assembly a;
        if (o is Assembly)
          a = (Assembly)o;
        else if (o is Type)
          a = ((Type)o).Assembly;
        else
         a = o.GetType().Assembly;
        // The cache is keyed on the simple assembly name, so two assemblies that share a name but
        // differ in version share one identity.
        string name = a.GetName().Name;

        // The check and the add are not locked, so the cache relies on being first used from a
        // single thread.
        if (!identities.ContainsKey(name))
        {
          // A constructor failure, such as an unreadable external file, propagates to the catch
          // below, so nothing is cached and the next call tries again.
          identities.Add(name, new IdentityInfo(a));
        }

        return identities[name];
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public IdentityInfo(System.Reflection.Assembly a)
    {
      // With a null assembly nothing is loaded and IsValid stays false.
      if (a != null)
      {
        // The embedded document is loaded first because XMLFileName reads FilenameRoot from it to
        // build the external path.
        _identityDoc = GetEmbeddedIdentityDoc(a);
        _identityRoot = _identityDoc.DocumentElement;

        //Now check for a external version of the identity, if we have one, we will use it rather than the internal 
        // one.
        string externalIdentityFilename = XMLFileName;

        // An external file, when present, completely replaces the embedded document; the two
        // documents are never merged.
        if (externalIdentityFilename != null)
        {
          // FileShare.Read lets other readers load the file at the same time; an open that fails,
          // as while another process writes the file, propagates out of the constructor.
          using (FileStream identityInfoFile = new FileStream(externalIdentityFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
          {
            XmlDocument identityXMLDoc = new XmlDocument();
            // No resolver is set, so external DTDs and entities named in the file are not fetched.
            identityXMLDoc.XmlResolver = null;
            identityXMLDoc.Load(identityInfoFile);

            _identityDoc = identityXMLDoc;
            _identityRoot = _identityDoc.DocumentElement;
          }
        }

        // A missing embedded resource leaves an empty document whose DocumentElement is null, so
        // this is the point that decides IsValid.
        if (_identityRoot != null)
        {
          _successfullyLoadedIdentity = true;
        }
      }
    }

    /// <summary>
    /// Indicates if we have successfully loaded the configuration data.
    /// </summary>
    public bool IsValid
    {
      get
      {
        return _successfullyLoadedIdentity;
      }
    }

    /// <summary>
    /// The full path of the external identity document, or null if there is none.
    /// </summary>
    public string XMLFileName
    {
      // Each read queries the registry and the file system again; the result is not cached.
      get
      {
        string retStr = null;

        // If the registry key is absent, htmlPath stays empty and no external file is used.
        string htmlPath = "";

        using (RegistryKey hive = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talrelor\Instruments", false))
        {
          if (hive != null)
          {
            string defaultPath = @"C:\Empower\Instruments\HTML";

            // Trailing spaces and slashes are removed so that a value ending in "\HTML\" still
            // matches the search below.
            htmlPath = ((string)(hive.GetValue("HTMLDirectory", defaultPath))).TrimEnd(new char[] { ' ', '\\', '/' });
          }
        }

        if (!string.IsNullOrEmpty(htmlPath))
        {
          string htmlPathUC = htmlPath.ToUpper();
          // The search is case-insensitive because the path has been upper-cased. The first
          // "\HTML" found is used, even when it is in the middle of a longer folder name.
          int htmlPathIdx = htmlPathUC.IndexOf(@"\HTML");

          // An index of zero, meaning the path starts with "\HTML", is rejected, so some parent
          // folder is required.
          if (htmlPathIdx > 0)
          {
            // For example, "C:\Empower\Instruments\HTML" becomes "C:\EMPOWER\INSTRUMENTS\bin\".
            // The file system is case-insensitive, so the upper-case prefix still resolves.
            string binPath = htmlPathUC.Substring(0, htmlPathIdx) + @"\bin\";

            // If FilenameRoot is null, this becomes "...\bin\-Identity.xml", which normally does
            // not exist and so yields null.
            retStr = binPath + this.FilenameRoot + "-Identity.xml";

            if (!System.IO.File.Exists(retStr))
            {
              retStr = null;
            }
          }
        }

        return retStr;
      }
    }

    public XmlDocument IdentityXML
    {
      get
      {
        return _identityDoc;
      }
    }

    /// <summary>
    /// The Default System Type
    /// </summary>
    public string DefaultSystemType
    {
      get
      {
        return GetIdentitySystemType("DefaultSystemType");
      }
    }

    /// <summary>
    /// The readable name of the instrument.
    /// </summary>
    /// 
    /// For example, "2690/5 Separations Module" or "2487 Dual Wavelength Ultra Violet Absorbance HPLC Detector"
    public string InstrumentName
    {
      get
      {
        return GetIdentityString("InstrumentName");
      }
    }

    /// <summary>
    /// Gets the filename of the LCC service.
    /// </summary>
    public string LCCServiceFilename
    {
      get
      {
        return GetIdentityString("LCCServiceFilename");
      }
    }

    /// <summary>
    /// Gets the string which is prepended to all instrument log messages.
    /// </summary>
    public string LCCStatusPrefix
    {
      get
      {
        return GetIdentityString("LCCStatusPrefix");
      }
    }

    /// <summary>
    /// Gets the Short Display Name to be used to display in the GUI.
    /// </summary>
    public string LCCDisplayShortName
    {
      get
      {
        return GetIdentityString("LCCDisplayShortName");
      }
    }

    public string LCCDisplayName
    {
      get
      {
        return GetIdentityString("LCCDisplayName");
      }
    }

    /// <summary>
    /// Gets the Name used to register the LCC Service in the WCF namespace.
    /// </summary>
    public string LCCWebServiceName
    {
      get
      {
        return GetIdentityString("LCCWebServiceName");
      }
    }

    /// <summary>
    /// Gets the name of the Main Control Window for the LCC.
    /// </summary>
    /// 
    /// (i.e. "ElveZa.WFC.WFCMainControl")
    public string LCCMainControlName
    {
      get
      {
        return GetIdentityString("LCCMainControlName");
      }
    }

    /// <summary>
    /// Gets the prefix used to identify the LCCStartUp class.
    /// </summary>
    /// 
    /// (i.e. "ElveZa.WFC")
    public string LCCSysStartupClassPrefix
    {
      get
      {
        return GetIdentityString("LCCSysStartupClassPrefix");
      }
    }

    /// <summary>
    /// Gets the resource name of the console assembly of the instrument.
    /// </summary>
    public string ConsoleAssy
    {
      get
      {
        return GetIdentityString("ConsoleAssy");
      }
    }

    /// <summary>
    /// The Instrument Type, i.e. "UVVis", "PDA", "FLR", "BSM", "QDa", "FTN", etc
    /// </summary>
    public string InstrumentType
    {
      get
      {
        return GetIdentityString("InstrumentType");
      }
    }

    /// <summary>
    /// Flag indicating if this Instrument has a leak detector or not.
    /// </summary>
    public bool HasLeakDetector
    {
      get
      {
        return GetIdentityBool("HasLeakDetector");
      }
    }

    /// <summary>
    /// The root filename for this instrument.
    /// </summary>
    /// 
    /// NOTE: This is typically appended with the cfg or LCC designator when creating
    /// a particular filename.
    public string FilenameRoot
    {
      get
      {
        return GetIdentityString("FilenameRoot");
      }
    }

    public string Family
    {
      get
      {
        return GetIdentityString("Family");
      }
    }

    public string EditorExtName
    {
      get
      {
        return GetIdentityString("EditorExtName");
      }
    }


    /// <summary>
    /// The core resources to use for Icons, etc on the Ellipse.
    /// </summary>
    public string CoreResources
    {
      get
      {
        return GetIdentityString("CoreResources");
      }
    }

    /// <summary>
    /// The instrument specific resources to use for Icons, etc on the Ellipse.
    /// </summary>
    public string Resources
    {
      get
      {
        return GetIdentityString("Resources");
      }
    }

    #endregion Public Interface

    #region Accessor methods for XML Entities

    /// <summary>
    /// Gets the given Root Element for the XML type identified by the given string.
    /// </summary>
    /// 
    /// <param name="xmlTypeIdentifier">
    /// The value of the type attribute associated with that XMLType.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the topmost element defined by the Xml Dom.
    /// </returns>
    public string RootElement(string xmlTypeIdentifier)
    {
      return GetXmlTypeEntity("RootElement", xmlTypeIdentifier);
    }

    /// <summary>
    /// Gets the Instance referenced by the given namespace specified by the given XML Type identifier.
    /// </summary>
    /// 
    /// <param name="xmlTypeIdentifier">
    /// The value of the type attribute associated with that XMLType.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the Name Space associated with the Xml Instance Document.
    /// </returns>
    public string Instance(string xmlTypeIdentifier)
    {
      return GetXmlTypeEntity("Instance", xmlTypeIdentifier);
    }

    /// <summary>
    /// Gets the Schema Namespace referenced by the given namespace specified by the given XML Type identifier.
    /// </summary>
    /// 
    /// <param name="xmlTypeIdentifier">
    /// The value of the type attribute associated with that XMLType.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the Name Space associated with the Xml Schema Definition.
    /// </returns>
    public string Schema(string xmlTypeIdentifier)
    {
      return GetXmlTypeEntity("Schema", xmlTypeIdentifier);
    }

    /// <summary>
    /// Gets the URL address of the translation file to use to convert from the instance document to the 
    /// configuration properties.
    /// </summary>
    /// 
    /// <param name="xmlTypeIdentifier">
    /// The value of the type attribute associated with that XMLType.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the URL associated with the given XMLType instance.
    /// </returns>
    public string Transform(string xmlTypeIdentifier)
    {
      return GetXmlTypeEntity("Transform", xmlTypeIdentifier);
    }
    #endregion Accessor methods for XML Entities

    #region Internal Interface

    /// <summary>
    /// Gets the given system type from the identity section.
    /// </summary>
    /// 
    /// <param name="sysTypeDescriptor">
    /// The XML string descriptor of the SysType to search for.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the system type, or an empty string if no identity is loaded.
    /// </returns>
    private string GetIdentitySystemType(string sysTypeDescriptor)
    {
      if (_identityRoot != null)
      {
        // Unlike GetIdentityString, a missing Identity section or element here throws
        // NullReferenceException instead of returning null.
        return _identityRoot[IdentityInfo.IdentitySectionDescriptor][sysTypeDescriptor].InnerText;
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the given string from the identity section.
    /// </summary>
    /// 
    /// <param name="stringDescriptor">
    /// The stringDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the item in the current Identity, or null if it cannot be read.
    /// </returns>
    public string GetIdentityString(string stringDescriptor)
    {
      // Returns an empty string when no document is loaded, and null when the section or element
      // is missing.
      string name = string.Empty;

      try
      {
        if (_identityRoot != null)
        {
          name = _identityRoot[IdentityInfo.IdentitySectionDescriptor][stringDescriptor].InnerText;
        }
      }
      catch (Exception)
      {
        name = null;
      }

      return name;
    }

    /// <summary>
    /// Gets the given boolean from the identity section.
    /// </summary>
    /// 
    /// <param name="boolDescriptor">
    /// The boolDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A boolean value from the given boolDescriptor.
    /// </returns>
    public bool GetIdentityBool(string boolDescriptor)
    {
      bool returnVal = false;

      if (_identityRoot != null)
      {
        // A missing element throws before the try block, and only FormatException is caught.
        // Convert.ToBoolean accepts only "True" or "False" in any case, so "1" falls back to
        // false.
        String val = _identityRoot[IdentityInfo.IdentitySectionDescriptor][boolDescriptor].InnerText;
        try
        {
          returnVal = Convert.ToBoolean(val);
        }
        catch (System.FormatException)
        {
        }
      }

      return returnVal;
    }


    /// <summary>
    /// Gets the given floating point value from the identity section.
    /// </summary>
    /// 
    /// <param name="floatDescriptor">
    /// The floatDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A double valued floating point value from the given floatDescriptor.
    /// </returns>
    public double GetIdentityFloat(string floatDescriptor)
    {
      double returnVal = 0.0;

      if (_identityRoot != null)
      {
        String val = _identityRoot[IdentityInfo.IdentitySectionDescriptor][floatDescriptor].InnerText;
        try
        {
          // Parsing follows the current culture, so a value such as "1.5" reads differently under
          // a culture that uses a comma as the decimal separator. Unparsable text gives 0.0.
          returnVal = Convert.ToDouble(val);
        }
        catch (System.FormatException)
        {
        }
      }

      return returnVal;
    }

    /// <summary>
    /// Gets the given string from the custom section.
    /// </summary>
    /// 
    /// <param name="stringDescriptor">
    /// The stringDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the item in the custom section, or null if it cannot be read.
    /// </returns>
    public string GetCustomString(string stringDescriptor)
    {
      string name = string.Empty;

      try
      {
        // The catch also covers a null _identityRoot, so this returns null whenever no document or
        // Custom section is loaded.
        name = _identityRoot["Custom"][stringDescriptor].InnerText;
      }
      catch (Exception)
      {
        name = null;
      }

      return name;
    }

    /// <summary>
    /// Gets the given boolean from the custom section.
    /// </summary>
    /// 
    /// <param name="boolDescriptor">
    /// The boolDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A boolean value from the given boolDescriptor.
    /// </returns>
    public bool GetCustomBool(string boolDescriptor)
    {
      bool returnVal = false;

      // There is no null check and no wider catch, so a missing root, Custom section or element
      // throws.
      String val = _identityRoot["Custom"][boolDescriptor].InnerText;
      try
      {
        returnVal = Convert.ToBoolean(val);
      }
      catch (System.FormatException)
      {
      }

      return returnVal;
    }


    /// <summary>
    /// Gets the given floating point value from the custom section.
    /// </summary>
    /// 
    /// <param name="floatDescriptor">
    /// The floatDescriptor of the item to locate.
    /// </param>
    /// 
    /// <returns>
    /// A double valued floating point value from the given floatDescriptor.
    /// </returns>
    public double GetCustomFloat(string floatDescriptor)
    {
      double returnVal = 0.0;

      // Any exception other than FormatException, including a missing element, reaches the caller.
      String val = _identityRoot["Custom"][floatDescriptor].InnerText;
      try
      {
        returnVal = Convert.ToDouble(val);
      }
      catch (System.FormatException)
      {
      }

      return returnVal;
    }

    /// <summary>
    /// Gets the given entity associated with the given type identifier attribute.
    /// </summary>
    /// 
    /// <param name="entityName">
    /// The XML name of the entity (such as Instance, Schema, etc)
    /// </param>
    /// 
    /// <param name="xmlTypeIdentifier">
    /// The identifying string of the related type, which the entity is associated with.
    /// </param>
    /// 
    /// <returns>
    /// A string representing the given XML Entity (such as Instance, Schema, etc) for the
    /// given XMLType identifier.
    /// </returns>
    private string GetXmlTypeEntity(string entityName, string xmlTypeIdentifier)
    {
      string resultValue = string.Empty;

      if (_identityRoot != null)
      {
        // The path is relative to the document root, so XMLType elements must sit under a
        // root-level XMLTypes element.
        XmlNodeList entityNodes = _identityRoot.SelectNodes(XmlTypeSectionXmlPath);

        foreach (XmlNode entityNode in entityNodes)
        {
          // The match is an exact, case-sensitive comparison. An XMLType without a type attribute
          // throws NullReferenceException, and only the first match is used.
          if (entityNode.Attributes[IdentityInfo.XmlTypeIdAttributeName].Value.Equals(xmlTypeIdentifier))
          {
            // If the matching type lacks the requested child element, this throws instead of
            // returning the empty string.
            resultValue = entityNode[entityName].InnerText;
            break;
          }
        }
      }

      // Returns an empty string when no document is loaded or no type matches.
      return resultValue;
    }

    /// <summary>
    /// The internal function to load an identity XML document from the given assemblies manifest resource names.
    /// </summary>
    /// 
    /// <param name="asmbly">
    /// The assembly to pull the manifest resource from.
    /// </param>
    /// 
    /// <returns>
    /// An XML Document containing the identity information of the assembly.
    /// </returns>
    private System.Xml.XmlDocument GetEmbeddedIdentityDoc(System.Reflection.Assembly asmbly)
    {
      string[] resourceNames = asmbly.GetManifestResourceNames();

      string identityResourceName = string.Empty;

      foreach (string resourceName in resourceNames)
      {
        // This is a case-insensitive substring match, and the first resource found wins, so any
        // resource whose name ends with "identity.xml" qualifies.
        if (resourceName.ToLower().IndexOf(IdentityManifestResourceCoreName) >= 0)
        {
          identityResourceName = resourceName;
          break;
        }
      }

      System.Xml.XmlDocument identityDoc = new System.Xml.XmlDocument();
      Stream dataStream;

      // With no matching resource, an empty document is returned, and the caller then sees a null
      // DocumentElement.
      if (!string.IsNullOrEmpty(identityResourceName))
      {
        using (dataStream = asmbly.GetManifestResourceStream(identityResourceName))
        {
          // Whitespace is preserved, so InnerText values keep any surrounding spaces or newlines
          // from the embedded file. The external file is loaded without this setting.
          identityDoc.PreserveWhitespace = true;
          identityDoc.Load(dataStream);
        }
      }

      return identityDoc;
    }


    #endregion
  }
}
