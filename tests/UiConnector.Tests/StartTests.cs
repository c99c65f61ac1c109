/*
 * The plug-in's start and end, the licence gate, and the jobs that need no licence: the e-mail Lisp
 * function and the build info of the About form. The starts under test run in an application
 * domain of their own, with a temporary ApplicationData folder, so that the shared start of the
 * other tests (its statics, reactor and palette entries) stays as it is.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using BrimeRix.Sweptpath;
using Newtonsoft.Json.Linq;
using Xunit;

namespace UiConnector.Tests
{
    [Collection("Host")]
    public class StartTests : IDisposable
    {
        private readonly System.Collections.Generic.List<string> roots = new System.Collections.Generic.List<string>();

        [Fact]
        public void StartWritesSettingsAndTemplatesThatTheNextStartReadsAndEndRemovesTheProperties()
        {
            string root = NewRoot();
            string settings = Path.Combine(root, "BrimeRix", "SweptPath", "Settings") + Path.DirectorySeparatorChar;
            string metric = Path.Combine(settings, "MITERO_SweptPath.Metric.json");

            AppDomain first = StartApart(root);
            Assert.Equal(settings, first.GetData("SettingsDirectory"));
            Assert.Equal("30 5 8 / 0 0 0", first.GetData("Properties"));
            Assert.True(File.Exists(Path.Combine(root, "BrimeRix", "SweptPath", "MITERO_SweptPath.PathsSettings.json")));
            Assert.Equal("Imperial 5, Metric 5", first.GetData("Templates"));
            Assert.Equal(new[] { "MITERO_SweptPath.Imperial.json", "MITERO_SweptPath.Metric.json" }, Directory.GetFiles(settings).Select(Path.GetFileName).OrderBy(x => x));
            Assert.True(File.Exists(Path.Combine(root, "BrimeRix", "Menus", "BrimeRix_SweptPathBrics.cui")));
            AppDomain.Unload(first);

            JObject template = JObject.Parse(File.ReadAllText(metric));
            template["VehicleSpeed"] = 7.5;
            File.WriteAllText(metric, template.ToString());
            AppDomain second = StartApart(root);
            Assert.Equal("Imperial 5, Metric 7.5", second.GetData("Templates"));
            AppDomain.Unload(second);
        }

        [Fact]
        public void MissingLanguageFileIsCreatedWithEnglish()
        {
            string file = Path.Combine(MiteroStaticWindowsAndVaribles.ZenvaNexLanguageDirectory(), "Mitero_LanguageSettings.json");
            File.Delete(file);

            AppDomain domain = StartApart(NewRoot());
            Assert.Equal("English", domain.GetData("Language"));
            AppDomain.Unload(domain);
            Assert.Equal(0, (int)JObject.Parse(File.ReadAllText(file))["CurrentLanguage"]);
        }

        [Fact]
        public void VanishedSettingsFolderIsReplacedByTheDefaultOne()
        {
            string root = NewRoot();
            string paths = Path.Combine(root, "BrimeRix", "SweptPath", "MITERO_SweptPath.PathsSettings.json");
            Directory.CreateDirectory(Path.GetDirectoryName(paths));
            File.WriteAllText(paths, new JObject { ["SettingsDirectory"] = Path.Combine(root, "gone") + Path.DirectorySeparatorChar }.ToString());
            string settings = Path.Combine(root, "BrimeRix", "SweptPath", "Settings") + Path.DirectorySeparatorChar;

            AppDomain domain = StartApart(root);
            Assert.Equal(settings, domain.GetData("SettingsDirectory"));
            AppDomain.Unload(domain);
            Assert.Equal(settings, (string)JObject.Parse(File.ReadAllText(paths))["SettingsDirectory"]);
            Assert.True(File.Exists(Path.Combine(settings, "MITERO_SweptPath.Metric.json")));
        }

        [Fact]
        public void LicensedCommandStopsAtTheLicenceGate()
        {
            var pathId = HostFixture.Add(HostFixture.UTurn());
            var id = HostFixture.Analyse(VelvoTix.ESweptPathType.eHorizontalSweptPath, HostFixture.Vehicle(VelvoTix.ELibraryUnits.eMetric, "Truck"), pathId, default, 0);
            var before = HostFixture.ModelSpace();
            HostFixture.Input(id.Handle.ToString(), "50,60");

            // Run as the host runs a command: on a new instance of its class, going on after what it throws (under
            // Mono, the gate's WPF message box). Past the gate it would read the analysis and the point and add a graph.
            Record.Exception(() => new global::UiConnector.UiConnector().ZenvaNexGraph());

            Assert.Equal(id.Handle.ToString(), Editor.ReadInputLine());
            Assert.Equal(before, HostFixture.ModelSpace());
        }

        [Fact]
        public void SendEmailStartsTheMailtoUriOfItsFirstTwoTextArguments()
        {
            // Mono looks a shell-executed name up on PATH before it hands it to a URI handler, so a
            // script named as the expected URI stands for the mail handler.
            string bin = NewRoot();
            string started = Path.Combine(bin, "started");
            string handler = Path.Combine(bin, "mailto:to@example.org?subject=Subject");
            File.WriteAllText(handler, "#!/bin/sh\ntouch '" + started + "'\n");
            Process.Start(new ProcessStartInfo("chmod", "+x '" + handler + "'") { UseShellExecute = false }).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                global::UiConnector.UiConnector.MITERO_SendEmail(null);
                global::UiConnector.UiConnector.MITERO_SendEmail(new ResultBuffer(
                    new TypedValue((int)LispDataType.Text, "to@example.org"),
                    new TypedValue((int)LispDataType.Int16, (short)5),
                    new TypedValue((int)LispDataType.Text, "Subject"),
                    new TypedValue((int)LispDataType.Text, "more")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            for (int i = 0; i < 50 && !File.Exists(started); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(started));
        }

        [Fact]
        public void AboutFormReadsBrandAndVersionFromTheBuildInfoFile()
        {
            // The build info is read once a domain: a new one reads the bundle's file, here with other values than the code's defaults.
            string file = Path.Combine(MiteroSetupUtils.ResourcesFolder, "MiteroToolkitBuild.json");
            string shipped = File.ReadAllText(file);
            File.WriteAllText(file, new JObject { ["Version"] = 2031, ["Subversion"] = 4, ["Build"] = 17, ["Brand"] = "ACME" }.ToString());
            AppDomain domain = AppDomain.CreateDomain("about", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ReportBuildInfo);
                Assert.Equal("ACME 2031.4.17", domain.GetData("BuildInfo"));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.WriteAllText(file, shipped);
            }
        }

        private string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "UiConnector.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            roots.Add(root);
            return root;
        }

        public void Dispose()
        {
            foreach (string root in roots)
                Directory.Delete(root, true);
        }

        /// <summary>
        /// Runs Initialize() and Terminate() in a new application domain, with ApplicationData at
        /// root; the domain holds what Initialize left (see Report) until it is unloaded.
        /// </summary>
        private static AppDomain StartApart(string root)
        {
            string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            try
            {
                domain.DoCallBack(Report);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
            }
            return domain;
        }

        private static void Report()
        {
            var module = new InitializationOfSweptPathModule();
            module.Initialize();
            AppDomain.CurrentDomain.SetData("SettingsDirectory", MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory);
            AppDomain.CurrentDomain.SetData("Templates", string.Join(", ", MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates
                .Select(t => t.Settings.Name + " " + t.Settings.VehicleSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture)).OrderBy(x => x)));
            AppDomain.CurrentDomain.SetData("Language", Mitero.Translations.TranslationManager.Instance.CurrentLanguage.ToString());
            string properties = PropertyCounts();
            module.Terminate();
            AppDomain.CurrentDomain.SetData("Properties", properties + " / " + PropertyCounts());
        }

        private static void ReportBuildInfo() =>
            AppDomain.CurrentDomain.SetData("BuildInfo", MiteroSetupUtils.Brand + " " + MiteroSetupUtils.Version + "." + MiteroSetupUtils.Subversion + "." + MiteroSetupUtils.Build);

        private static string PropertyCounts() => string.Join(" ", new[] { "ZenvaNexEntity", "ZenvaNexGraph", "AcDbBlockReference" }
            .Select(name => ((Brimerix.OPM.PropertyManager)Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER((RXClass)SystemObjects.ClassDictionary.At(name))).Properties.Count));
    }
}
