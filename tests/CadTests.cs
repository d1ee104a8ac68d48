/*
 * Registers fake installs in the registry under a year unique to each test instance and copies a
 * stub ZWCAD.EXE into a temporary folder. This lets discovery, condition matching, launching and
 * the console listing be checked without real installs. Filtering on that year keeps any other
 * registry entries out of the results.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using ZwStart.Cad;
using ZwStart.Models;

namespace ZwStart.Tests
{
    // Each test registers installs in Mono's real registry under a year of its own and removes them.
    public class CadTests : IDisposable
    {
        /// <summary>
        /// The year is a fresh GUID per instance, so installs from different tests never collide.
        /// </summary>
        private readonly string year = "y" + Guid.NewGuid().ToString("N");
        private readonly string folder = Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid()).FullName;

        private string Install(string product, string language, params string[] profiles)
        {
            var dir = Directory.CreateDirectory($"{folder}/{product}{language}").FullName;
            // The path climbs four levels from the test output directory to the stubs folder.
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "/../../../../stubs/ZWCAD.EXE", dir + "/ZWCAD.EXE");
            var path = $@"Software\ZwSoft\{product}\{year}\{language}";
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + path, "Location", dir);
            foreach (var profile in profiles)
            {
                Registry.SetValue($@"HKEY_CURRENT_USER\{path}\Profiles\{profile}", "", "");
                // The default profile is the first one given. It is rewritten with the same value
                // on every pass.
                Registry.SetValue($@"HKEY_CURRENT_USER\{path}\Profiles", "", profiles[0]);
            }
            return dir;
        }

        // Both views read one store under Mono; the 32-bit one is read on every OS.
        private ICad[] Found()
        {
            return CadUtils.GetAllInstalledCads().Where(c => c.Year == year && !c.X64).ToArray();
        }

        public void Dispose()
        {
            foreach (var product in new[] { "zwcad", "other" })
            {
                // Passing false means a missing tree does not throw, so tests that installed only
                // one product still clean up.
                Registry.LocalMachine.DeleteSubKeyTree($@"Software\ZwSoft\{product}\{year}", false);
                Registry.CurrentUser.DeleteSubKeyTree($@"Software\ZwSoft\{product}\{year}", false);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FindsInstallsWhoseLocationHoldsZwcadExe()
        {
            var zh = Install("zwcad", "zh-cn");
            Install("other", "en-us");
            // de-de points at a folder with no ZWCAD.EXE directly in it, and fr-fr has no
            // Location. Neither is counted, leaving two.
            Registry.SetValue($@"HKEY_LOCAL_MACHINE\Software\ZwSoft\zwcad\{year}\de-de", "Location", folder);
            Registry.SetValue($@"HKEY_LOCAL_MACHINE\Software\ZwSoft\zwcad\{year}\fr-fr", "", "");
            Assert.Equal(2, Found().Length);
            Assert.Contains(Found(), c => (c.Manufacture, c.Product, c.Language, c.Location) == ("ZWSOFT", "zwcad", "zh-cn", zh));
        }

        [Fact]
        public void LoadCadsPairsEachInstallWithTheFirstConditionItMeets()
        {
            Install("zwcad", "zh-cn");
            Install("zwcad", "en-us");
            Install("other", "en-us");
            Install("other", "zh-cn");
            var english = new CadCondition { Year = year, Language = "en-us" };
            var config = new ZwProductConfig { Conditions = { english, new CadCondition { Product = "zwcad" } } };
            var cads = config.LoadCads().Where(c => c.Cad.Year == year && !c.Cad.X64).ToArray();
            // The en-us installs of both products meet the first condition and zwcad zh-cn meets
            // the second. other zh-cn meets neither, so three remain and two carry the English
            // condition.
            Assert.Equal(3, cads.Length);
            Assert.Equal(2, cads.Count(c => c.CadCond == english));
        }

        [Fact]
        public void ConditionMatchesEveryPartThatIsSetIgnoringCase()
        {
            var cad = new Cad.Cad("ZWSOFT", "zwcad", "2020", "zh-cn", true, folder);
            // A condition with nothing set matches any install.
            Assert.True(new CadCondition().Valid(cad));
            Assert.True(new CadCondition { Product = "ZWCAD", Year = "2020", Language = "ZH-CN", X64 = true }.Valid(cad));
            Assert.False(new CadCondition { Language = "en-us" }.Valid(cad));
            Assert.False(new CadCondition { X64 = false }.Valid(cad));
        }

        [Fact]
        public void StartUpRunsZwcadExeWithTheProfile()
        {
            var dir = Install("zwcad", "zh-cn");
            Found()[0].StartUp("My Profile").WaitForExit();
            // The stub writes each argument it receives on its own line. The quoted profile
            // therefore arrives as a single argument.
            Assert.Equal("/p\nMy Profile\n", File.ReadAllText(dir + "/args.txt"));
            Found()[0].StartUp("").WaitForExit();
            // An empty profile passes no arguments, leaving only a newline.
            Assert.Equal("\n", File.ReadAllText(dir + "/args.txt"));
        }

        [Fact]
        public void MainListsTheInstallsThatMeetTheConfig()
        {
            Install("zwcad", "zh-cn", "Civil", "Mechanical");
            Install("zwcad", "en-us");
            Install("other", "zh-cn");
            var output = new StringWriter();
            Console.SetOut(output);
            // Main reads the ZwProductConfig.xml deployed with the tests. other zh-cn must be
            // filtered out by that config.
            Program.Main(new string[0]);
            Assert.Contains($"zwcad {year} en-us x86", output.ToString());
            Assert.Contains("civil (default)", output.ToString());
            // The newline directly after the name shows this profile carries no default mark.
            Assert.Contains("mechanical\n", output.ToString());
            Assert.DoesNotContain($"other {year}", output.ToString());
        }
    }
}
