using System;
using System.IO;
using TabletBrowser;
using Xunit;

namespace TabletBrowser.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void WritesAndReadsSectionsAndKeysAsProfileFilesDo()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string path = Path.Combine(folder, "settings.ini");
                IniFile ini = new IniFile(path);

                // A missing file reads null, and a write creates it with the section's header.
                Assert.Null(ini.IniReadValue("General", "HomePage"));
                ini.IniWriteValue("General", "HomePage", "http://a.example");
                Assert.Equal(new[] { "[General]", "HomePage=http://a.example" }, File.ReadAllLines(path));

                // Another section, then a new key of the first: it joins its own section.
                ini.IniWriteValue("Bing", "URL", "http://b.example/?q=");
                ini.IniWriteValue("General", "Layout", "0");
                Assert.Equal(new[] { "[General]", "HomePage=http://a.example", "Layout=0", "[Bing]", "URL=http://b.example/?q=" },
                    File.ReadAllLines(path));

                // A second write replaces the value in place, matching names without regard to case.
                ini.IniWriteValue("general", "homepage", "http://c.example");
                Assert.Equal(5, File.ReadAllLines(path).Length);
                Assert.Equal("http://c.example", ini.IniReadValue("GENERAL", "HomePage"));
                Assert.Equal("http://b.example/?q=", ini.IniReadValue("Bing", "URL"));

                // A missing section or key reads null; a key of another section is not found.
                Assert.Null(ini.IniReadValue("Ask", "URL"));
                Assert.Null(ini.IniReadValue("General", "Language"));
                Assert.Null(ini.IniReadValue("Bing", "HomePage"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
