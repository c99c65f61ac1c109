// Stand-in of the host's (AutoCAD's) .NET API, namespaces Autodesk.AutoCAD.ApplicationServices (+ .Core),
// Autodesk.AutoCAD.Windows and Autodesk.AutoCAD.Internal: one session with one active document whose Editor talks
// through the host's input and standard output (see EditorInput.cs). No windows are shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        private static DocumentCollection documentManager;
        /// <summary>
        /// Only these nine variables exist in this stub, each with a fixed value; any other name
        /// throws here, though the host knows many more.
        /// </summary>
        private static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "ACADPREFIX", Environment.CurrentDirectory + ";" + AppDomain.CurrentDomain.BaseDirectory },
            { "ACADVER", "24.0s (stand-in)" },
            { "CMDECHO", (short)1 },
            { "DWGNAME", "Drawing1.dwg" },
            { "DWGPREFIX", Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar },
            { "LOCALE", "ENU" },
            { "LUNITS", (short)2 },
            { "INSUNITS", (short)6 },
            { "PICKFIRST", (short)1 },
        };

        /// <summary>The documents; the first use opens one empty drawing.</summary>
        public static DocumentCollection DocumentManager => documentManager ?? (documentManager = new DocumentCollection());

        public static Windows.Window MainWindow { get; } = new Windows.Window();

        /// <summary>
        /// An unknown name throws ArgumentException in this stub, where the host throws its own
        /// runtime exception with an invalid-input status.
        /// </summary>
        public static object GetSystemVariable(string name) =>
            systemVariables.TryGetValue(name, out var v) ? v : throw new ArgumentException("eInvalidInput: unknown system variable " + name);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static Windows.Window MainWindow => Core.Application.MainWindow;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);

        private static readonly List<string> menuGroups = new List<string>();

        /// <summary>No menu file format here: a partial menu that exists (name, .cui or .cuix) is known by its file name without folder and extension.</summary>
        public static void LoadPartialMenu(string menuFileName)
        {
            if (!new[] { "", ".cui", ".cuix" }.Any(x => System.IO.File.Exists(menuFileName + x)))
            {
                Editor.Output.Write("\nUnable to load menu file " + menuFileName);
                return;
            }
            var name = System.IO.Path.GetFileNameWithoutExtension(menuFileName.Replace('\\', '/'));
            if (!IsMenuGroupLoaded(name)) menuGroups.Add(name);
        }

        public static void UnloadPartialMenu(string menuFileName) =>
            menuGroups.RemoveAll(m => string.Equals(m, System.IO.Path.GetFileNameWithoutExtension(menuFileName.Replace('\\', '/')), StringComparison.OrdinalIgnoreCase));

        public static bool IsMenuGroupLoaded(string menuGroupName) => menuGroups.Any(m => string.Equals(m, menuGroupName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The application's automation object: no COM here, so it has no menu groups.</summary>
        public static object AcadApplication { get; } = new AcadApplicationObject();
    }

    /// <summary>Plain object standing where the host's automation object would be.</summary>
    public sealed partial class AcadApplicationObject
    {
        public List<object> MenuGroups { get; } = new List<object>();
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public partial class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents = new List<Document>();
        private Document active;

        internal DocumentCollection() { Add(); }

        public Document MdiActiveDocument
        {
            get => active;
            set
            {
                if (value == active) return;
                if (active != null) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(active));
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
                if (value != null) DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        public Document CurrentDocument => active;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        /// <summary>Opens a new empty drawing and makes it the active one.</summary>
        public Document Add()
        {
            var doc = new Document(new Database(true, false));
            documents.Add(doc);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            MdiActiveDocument = doc;
            return doc;
        }

        public IEnumerator GetEnumerator() => documents.ToList().GetEnumerator();
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
    public delegate void ModelessOperationEventHandler(object sender, ModelessOperationEventArgs e);

    public partial class CommandEventArgs : EventArgs
    {
    }

    public partial class ModelessOperationEventArgs : EventArgs
    {
        public ModelessOperationEventArgs(string context) { Context = context; }
        public string Context { get; }
    }

    public sealed partial class DocumentLock : IDisposable
    {
        /// <summary>
        /// No lock is taken: Dispose does nothing here, unlike the host, where the lock holds the
        /// document for the caller until it is disposed.
        /// </summary>
        internal DocumentLock() { }
        public void Dispose() { }
    }

    public sealed partial class Document
    {
        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(this);
            Window = new Windows.Window();
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public Windows.Window Window { get; }

        public event CommandEventHandler CommandEnded;
        public event ModelessOperationEventHandler ModelessOperationEnded;

        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>
        /// Queues the text as typed input: the host reads it before its own input. Each newline (or a
        /// trailing space) ends a line; the cancel character (Ctrl+C, \u0003) becomes a *Cancel* line.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            // The activate, wrapUpInactiveDoc and echoCommand arguments are ignored in this stub;
            // the text only joins the queue of input lines.
            var text = command.Replace("\r", "");
            var lines = new List<string>();
            var current = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                if (c == '\u0003') { if (current.Length > 0) lines.Add(current.ToString()); current.Clear(); lines.Add(Editor.CancelText); }
                else if (c == '\n') { lines.Add(current.ToString()); current.Clear(); }
                else current.Append(c);
            }
            if (current.Length > 0) lines.Add(current.ToString().EndsWith(" ") ? current.ToString().TrimEnd(' ') : current.ToString());
            Editor.QueueInput(lines);
        }

        // Host hooks: the host calls these around what it runs, as the real host raises the events.
        public void OnCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs());
        public void OnModelessOperationEnded(string context) => ModelessOperationEnded?.Invoke(this, new ModelessOperationEventArgs(context));
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>A host window: it has a (zero) handle and can take the focus; nothing is shown.</summary>
    public partial class Window
    {
        internal Window() { }
        /// <summary>
        /// Handle is always zero and Focus does nothing here, while the host gives its window's
        /// real handle and moves the focus to it.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void Focus() { }
    }

    /// <summary>The colour dialog reads its answer from the host's input: an index (1..255), "r,g,b", ByLayer/ByBlock; empty or *Cancel* cancels.</summary>
    public partial class ColorDialog
    {
        public ColorDialog() { }
        public Colors.Color Color { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);

        /// <summary>
        /// No dialog appears in this stub: unlike the host's modal colour dialog, the answer is one
        /// line read from the host's input.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            Editor.Output.Write("\nSelect Color: ");
            var line = Editor.ReadInputLine();
            Editor.Output.WriteLine(line ?? "");
            if (string.IsNullOrWhiteSpace(line) || line.Trim() == Editor.CancelText) return System.Windows.Forms.DialogResult.Cancel;
            line = line.Trim();
            var parts = line.Split(',');
            if (string.Equals(line, "ByLayer", StringComparison.OrdinalIgnoreCase)) Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByLayer, 256);
            else if (string.Equals(line, "ByBlock", StringComparison.OrdinalIgnoreCase)) Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByBlock, 0);
            else if (parts.Length == 3 && parts.All(p => byte.TryParse(p.Trim(), out _))) Color = Colors.Color.FromRgb(byte.Parse(parts[0].Trim()), byte.Parse(parts[1].Trim()), byte.Parse(parts[2].Trim()));
            else if (short.TryParse(line, out short index) && index >= 1 && index <= 255) Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, index);
            else return System.Windows.Forms.DialogResult.Cancel;
            return System.Windows.Forms.DialogResult.OK;
        }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    [Flags]
    public enum CommandTypeFlags
    {
        NoneCmd = 0,
        ArxCmd = 2,
    }

    public delegate void CommandCallback();

    /// <summary>Host internals: the registered command names and the pick-first set.</summary>
    public static partial class Utils
    {
        private static readonly Dictionary<string, KeyValuePair<CommandTypeFlags, CommandCallback>> commands =
            new Dictionary<string, KeyValuePair<CommandTypeFlags, CommandCallback>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The group name, local name, flags and callback are ignored here; the name is only
        /// recorded as an ARX command and the callback is never invoked by this stub.
        /// </summary>
        public static void AddCommand(string cmdGroupName, string cmdGlobalName, string cmdLocalName, CommandFlags cmdFlags, CommandCallback func) =>
            commands[cmdGlobalName] = new KeyValuePair<CommandTypeFlags, CommandCallback>(CommandTypeFlags.ArxCmd, func);

        public static CommandTypeFlags IsCommandNameInUse(string name) => commands.TryGetValue(name, out var c) ? c.Key : CommandTypeFlags.NoneCmd;

        /// <summary>
        /// Does nothing in this stub, where the host draws pending graphics to the screen.
        /// </summary>
        public static void FlushGraphics() { }
        public static void PostCommandPrompt() => Editor.Output.Write("\nCommand: ");
        public static void SelectObjects(ObjectId[] ids) => ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Editor.SetImpliedSelection(ids);
    }
}
