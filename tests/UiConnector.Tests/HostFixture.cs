/*
 * The plug-in started once, as the host starts it, for the tests of collection "Host": the per-user
 * settings folder (Environment.SpecialFolder.ApplicationData, which Mono takes from XDG_CONFIG_HOME)
 * is a fresh temporary directory, a new drawing is the active document, and
 * InitializationOfSweptPathModule.Initialize() has run, so the paths settings, the templates, the
 * property-palette entries and the reactor exist as after a real start. The bundle's files are
 * read beside UiConnector.dll (Mono has no Program Files folder). At the end Terminate() runs and
 * the directory is removed.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Xunit;

namespace UiConnector.Tests
{
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }

    public sealed class HostFixture : IDisposable
    {
        public HostFixture()
        {
            SettingsRoot = Path.Combine(Path.GetTempPath(), "UiConnector.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SettingsRoot);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SettingsRoot);
            Document = Application.DocumentManager.Add();
            Module = new InitializationOfSweptPathModule();
            Module.Initialize();
            // The demo dialog is WPF and shows once a session: the tests begin where it was shown; demo mode itself stays on.
            MiteroStaticWindowsAndVaribles.IsDemoModeCalled = true;
        }

        /// <summary>The temporary ApplicationData folder; the plug-in's settings are in BrimeRix/SweptPath below it.</summary>
        public string SettingsRoot { get; }

        /// <summary>The drawing made active before the start.</summary>
        public Document Document { get; }

        public InitializationOfSweptPathModule Module { get; }

        /// <summary>
        /// Feeds these lines, one a prompt, to the Editor (format: stubs/AutoCAD/EditorInput.cs);
        /// lines queued by an earlier SendStringToExecute are dropped; after the last one every prompt gets Cancel.
        /// </summary>
        public static void Input(params string[] lines)
        {
            Editor.ClearQueuedInput();
            Editor.Input = new StringReader(string.Join("\n", lines) + "\n");
        }

        public void Dispose()
        {
            Module.Terminate();
            Editor.Input = new StringReader(string.Empty);
            try
            {
                Directory.Delete(SettingsRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
