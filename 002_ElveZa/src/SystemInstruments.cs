/*
 * Holds up to 20 instrument records in a fixed array, filled by parsing a system XML node or by
 * Add. Records are read and written by position through an index translation table. Every write
 * maps slot n to n, so the indexer reaches the record at the same position.
 */
using System;

using System.Xml;
using System.Xml.Schema;
using System.Net;

namespace ElveZa
{
  public struct InstrumentInfo
  {
    public string Name;
    public string Abbv;
    public string ID;
    public string Type;
    public string SerialNumber;
    public string MACAddress;
    public string IPAddress;
    public int Priority;

    public void Initialize()
    {
      Name = "";
      Abbv = "";
      ID = "";
      Type = "";
      SerialNumber = "";
      MACAddress = "";
      IPAddress = "";
      // A large value marks the record as having no assigned priority rank.
      Priority = 1000000;
    }
  }

  public class SystemInstruments
  {
    private const int MAX_INSTRUMENTS = 20;

    private string systemname = "";
    public string SystemName
    {
      get
      {
        return systemname;
      }
    }
    private int s_count;
    public int Count
    {
      get
      {
        return s_count;
      }
    }

    private int[] indextranslation;
    private InstrumentInfo[] ii;

    public SystemInstruments()
    {
      s_count = 0;
      indextranslation = new int[MAX_INSTRUMENTS];
      ii = new InstrumentInfo[MAX_INSTRUMENTS];
    }

    /// <summary>
    /// Appends to any records already present rather than resetting the count. More than 20
    /// instruments in total overflows the arrays.
    /// </summary>
    public void LoadSystemXML(XmlNode xn)
    {
      systemname = xn["SystemName"].InnerText;
      foreach (XmlNode i in xn["Instruments"].ChildNodes)
      {
        if (i.Name == "Instrument")
        {
          ii[s_count].Initialize();
          ii[s_count].Name = i["Name"].InnerText;
          ii[s_count].Abbv = i["Abbv"].InnerText;

          string idStr = i["ID"].InnerText;

          ii[s_count].ID = idStr;

          if (idStr == "")
          {
            ii[s_count].Type = i["Name"].InnerText;
            ii[s_count].SerialNumber = "";
          }
          else
          {
            // A non-empty ID must contain '#'. For example, "2489#A12" gives Type "2489" and
            // SerialNumber "A12".
            ii[s_count].Type = idStr.Remove(idStr.IndexOf('#'), idStr.Length - idStr.IndexOf('#'));
            ii[s_count].SerialNumber = idStr.Replace(ii[s_count].Type + "#", "");
          }

          indextranslation[s_count] = s_count;
          s_count++;
        }
      }
    }

    public int Add(InstrumentInfo value)
    {
      ii[s_count] = value;
      indextranslation[s_count] = s_count;
      s_count++;
      // Returns the slot just filled, for example 0 for the first record.
      return s_count - 1;
    }

    public InstrumentInfo this[int index]
    {
      get
      {
        // Not checked against Count, so an index below 20 but past Count returns an empty default
        // record.
        return ii[indextranslation[index]];
      }
      set
      {
        ii[indextranslation[index]] = value;
      }
    }
  }
}
