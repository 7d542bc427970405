/*
 * Unit tests of the console argument string "System=... Machine=... 1=TYPE#SERIAL ...", of
 * InstrumentID splitting, of LCCSystem equality and cloning, and of InstrumentSystems kept in the
 * registry. ConsoleArgs and LCCSystem are built from and turned back into that string, so the
 * tests compare Args text after each change. InstrumentSystemsTests resets the Systems key in its
 * constructor, so each test starts with no saved systems.
 */
using System.Collections.Generic;
using Xunit;

namespace ElveZa.Tests
{
    public class ConsoleInfoTests
    {
        [Fact]
        public void ArgsParseSystemMachineAndInstruments()
        {
            ConsoleArgs args = new ConsoleArgs("System=LC1 Machine=PC1 1=ACQ-SM#S1 2=ACQ-BSM#B2");
            Assert.Equal("LC1", args.SystemName);
            Assert.Equal("PC1", args.MachineName);
            // Instrument IDs keep the order of their numbers.
            Assert.Equal(new[] { "ACQ-SM#S1", "ACQ-BSM#B2" }, args.InstrumentIDs.ConvertAll(i => i.ID));
            Assert.Equal("System=LC1 Machine=PC1 1=ACQ-SM#S1 2=ACQ-BSM#B2", args.Args);
            // Setting Args parses again; reading it back gives the same text.
            args.Args = "System=LC2 Machine=PC2 1=ACQ-TUV#T3";
            Assert.Equal("System=LC2 Machine=PC2 1=ACQ-TUV#T3", args.Args);
        }

        [Fact]
        public void ArgsWithoutInstrumentsKeepWholeMachineName()
        {
            ConsoleArgs args = new ConsoleArgs("System=A Machine=PC1");
            Assert.Equal("PC1", args.MachineName);
            // Count counts instruments only, so a string with just System and Machine gives 0.
            Assert.Equal(0, args.Count);
            Assert.Equal("System=A Machine=PC1", new ConsoleArgs(args.Args).Args);
        }

        [Fact]
        public void SortOrdersByInstrumentRankWithUnknownLast()
        {
            ConsoleArgs args = new ConsoleArgs("System=S Machine=M 1=ACQ-XYZ#9 2=ACQ-TUV#1 3=ACQ-BSM#2 4=ACQ-SM#3");
            args.Sort();
            // After sorting, the instruments are numbered again from 1 in rank order: BSM, SM,
            // TUV, then the unknown type.
            Assert.Equal("System=S Machine=M 1=ACQ-BSM#2 2=ACQ-SM#3 3=ACQ-TUV#1 4=ACQ-XYZ#9", args.Args);
        }

        [Fact]
        public void InstrumentIDParsing()
        {
            // The split is at the first '#': "ACQ-PDA#SN#12" gives type ACQ-PDA and serial SN#12.
            InstrumentID id = new InstrumentID("ACQ-PDA#SN#12");
            Assert.Equal("ACQ-PDA", id.InstrumentType);
            Assert.Equal("SN#12", id.SerialNumber);
            // Without a '#' the constructor yields ID "#", while the static helpers give the whole
            // string as type and an empty serial.
            Assert.Equal("#", new InstrumentID("NOHASH").ID);
            Assert.Equal("", InstrumentID.GetSerialNumber("NOHASH"));
            Assert.Equal("NOHASH", InstrumentID.GetInstrumentType("NOHASH"));
            Assert.True(id.Equals("ACQ-PDA#SN#12"));
        }

        [Fact]
        public void EqualityNeedsSameOrderAndSystemFields()
        {
            ConsoleArgs a = new ConsoleArgs("System=S Machine=M 1=ACQ-SM#1 2=ACQ-BSM#2");
            Assert.True(a.Equals("System=S Machine=M 1=ACQ-SM#1 2=ACQ-BSM#2"));
            // Equality is order-sensitive: the same two instruments swapped are not equal.
            Assert.False(a.Equals(new ConsoleArgs("System=S Machine=M 1=ACQ-BSM#2 2=ACQ-SM#1")));

            LCCSystem s1 = new LCCSystem(a.Args);
            LCCSystem s2 = (LCCSystem)s1.Clone();
            Assert.True(s1 == s2);
            Assert.Equal(s1.GetHashCode(), s2.GetHashCode());
            s2.Online = false;
            // == leaves Online out of the comparison but counts SystemPageName.
            Assert.True(s1 == s2);
            s2.SystemPageName = "Other";
            Assert.True(s1 != s2);
            s2.InstrumentIDs.Add(new InstrumentID("ACQ-CM#3"));
            // The clone has its own instrument list, so adding to s2 leaves s1 with 2.
            Assert.Equal(2, s1.Count);
        }
    }

    public class InstrumentSystemsTests
    {
        const string SystemsKey = @"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Systems";

        public InstrumentSystemsTests()
        {
            TestRegistry.Reset(SystemsKey);
        }

        [Fact]
        public void AddSaveLoadAndDeleteThroughRegistry()
        {
            InstrumentSystems saved = new InstrumentSystems();
            saved.Add("System=LC1 Machine=PC1 1=ACQ-BSM#B1 2=ACQ-SM#S1");
            LCCSystem lc2 = new LCCSystem("System=LC2 Machine=PC2");
            lc2.SystemPageName = "Page2";
            lc2.DefinedByEmpower = true;
            saved.Add(lc2);
            // A second Add under the name LC1 replaces the first, so LC1 loads back with only the
            // detector.
            saved.Add("System=LC1 Machine=PC1 1=ACQ-TUV#T1");

            InstrumentSystems loaded = new InstrumentSystems();
            loaded.LoadFromRegistry();
            Assert.Equal(2, loaded.Count);
            Assert.Equal("System=LC1 Machine=PC1 1=ACQ-TUV#T1", loaded["LC1"].Args);
            // LC2 loads back equal under == to the object that was saved, SystemPageName included.
            Assert.True(loaded["LC2"] == lc2);
            Assert.Equal("PC2", loaded["LC2"].MachineName);

            // Delete removes the system from the registry too, as the fresh load below shows.
            loaded.Delete("LC1");
            Assert.Null(loaded["LC1"]);
            Assert.True(loaded["LC1"] == null && loaded["LC2"] != null);
            InstrumentSystems again = new InstrumentSystems();
            again.LoadFromRegistry();
            Assert.Equal(new[] { "LC2" }, again.SystemNames);

            // DeleteAll clears every system from the registry, so a new load finds none.
            again.DeleteAll();
            InstrumentSystems none = new InstrumentSystems();
            none.LoadFromRegistry();
            Assert.Equal(0, none.Count);
        }
    }
}
