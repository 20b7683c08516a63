using System;
using System.IO;
using System.Linq;
using lanvivan.Lib;
using Xunit;

namespace CommanderKS.Tests.Libraries
{
    [Collection("Ini")]
    public class IniTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        private readonly Ini _ini = Ini.Instance;

        public IniTests()
        {
            File.WriteAllLines(_file, new[]
            {
                "// head comment",
                "[Main]",
                "Name = \" padded \"   // keep me",
                "Count=7",
                "Flag=true",
                "Ratio=2.5",
                "// between",
                "Path=$APPPATH/data",
                "",
                "[Main.TEST]",
                "Count=9",
                "[Other]",
                "A=1",
            });
            _ini.Context = "";
            _ini.Filename = _file;
        }

        public void Dispose()
        {
            _ini.Context = "";
            File.Delete(_file);
        }

        [Fact]
        public void TypedReadsWithDefaults()
        {
            Assert.Equal(" padded ", _ini.GetString("[MAIN]", "name"));
            Assert.Equal(7, _ini.GetInt("Main", "Count", 0));
            Assert.True(_ini.GetBool("[Main]", "Flag", false));
            Assert.Equal(2.5, _ini.GetDouble("[Main]", "Ratio", 0), 3);
            Assert.Equal(_ini.AppPath + "/data", _ini.GetString("[Main]", "Path"));

            Assert.Equal(42, _ini.GetInt("[Main]", "Missing", 42));
            Assert.Equal("dflt", _ini.GetString("[Nowhere]", "X", "dflt"));
            Assert.Throws<FormatException>(() => _ini.GetInt("[Main]", "Flag", 0));
            Assert.True(_ini.SectionExists("[OTHER]"));
            Assert.False(_ini.SectionExists("[None]"));
        }

        [Fact]
        public void ContextSectionIsReadFirstAndWrittenTo()
        {
            _ini.Context = "test";
            Assert.Equal(9, _ini.GetInt("[Main]", "Count", 0));
            Assert.True(_ini.GetBool("[Main]", "Flag", false));
            _ini.SetInt("[Main]", "Flag", 5);
            _ini.Context = "";
            Assert.True(_ini.GetBool("[Main]", "Flag", false));
        }

        [Fact]
        public void SetAndWriteFileKeepCommentsAndLayout()
        {
            _ini.SetInt("[Main]", "Count", 8);
            _ini.SetBool("[Other]", "B", false);
            _ini.SetString("[Main]", "Path", _ini.AppPath + "/x");
            _ini.SetString("[New]", "Key", "v");
            _ini.WriteFile();

            string[] lines = File.ReadAllLines(_file);
            Assert.Equal("// head comment", lines[0]);
            Assert.Equal("NAME=\" padded \"\t\t// keep me", lines[2]);
            Assert.Equal("COUNT=8", lines[3]);
            Assert.Equal("// between", lines[6]);
            Assert.Contains("B=False", lines);
            Assert.Equal("PATH=$APPPATH/x", lines[7]);
            Assert.Equal(new[] { "", "[NEW]", "KEY=v" }, lines.Skip(lines.Length - 3));

            _ini.Refresh();
            Assert.Equal(8, _ini.GetInt("[Main]", "Count", 0));
            Assert.Equal(_ini.AppPath + "/x", _ini.GetString("[Main]", "Path"));
            Assert.Equal("v", _ini.GetString("[New]", "Key"));

            // An empty file gets the values set.
            File.WriteAllText(_file, "");
            _ini.Filename = _file;
            _ini.SetString("[Main]", "Name", "x");
            _ini.WriteFile();
            _ini.Refresh();
            Assert.Equal("x", _ini.GetString("[Main]", "Name"));
        }

        [Fact]
        public void WriteSectionReplacesOrAppendsABlock()
        {
            _ini.WriteSection("[Other]", new[] { "A=2", "C=3" });
            _ini.WriteSection("[Added]", new[] { "Z=26" });
            File.AppendAllText(_file, "[Empty]\r\n");
            _ini.Refresh();
            _ini.WriteSection("[Empty]", new[] { "E=5" });
            // The last key of [Main] is now a default that was only read, not in the file.
            Assert.Equal("", _ini.GetString("[Main]", "Unset"));
            _ini.WriteSection("[Main]", new[] { "Count=8" });

            Assert.Equal(2, _ini.GetInt("[Other]", "A", 0));
            Assert.Equal(3, _ini.GetInt("[Other]", "C", 0));
            Assert.Equal(26, _ini.GetInt("[Added]", "Z", 0));
            Assert.Equal(5, _ini.GetInt("[Empty]", "E", 0));
            Assert.Equal(8, _ini.GetInt("[Main]", "Count", 0));
            Assert.Equal("// head comment", File.ReadAllLines(_file)[0]);
        }
    }
}
