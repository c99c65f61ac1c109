// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.EditorInput. The Editor writes its messages
// and prompts to Editor.Output (standard output) and takes each prompt's answer from the next line of Editor.Input
// (standard input unless the host sets another TextReader; lines queued by Document.SendStringToExecute come first).
//
// Answer format, one line per prompt (the line is echoed after the prompt):
//   point             "10,20" or "10,20,5"; "@5,0" is relative to the base point (or the last point)
//   entity            the handle in hex, e.g. "2A"; optionally followed by a space and the picked point: "2A 10,20"
//   selection         handles in hex separated by spaces, e.g. "2A 2B"; "all" selects everything the filter lets through
//   distance          "12.5"
//   angle (jigs)      degrees, e.g. "90", or a point (angle from the base point)
//   keyword           the keyword (global or local name, any case, or a unique start of it)
//   empty line        None (Enter); the default value where the prompt has one
//   "*Cancel*" or end of input   Cancel (Esc)
// Editor.Drag(jig): each line is one cursor input given to the jig's Sampler, followed by WorldDraw; a line starting
// with "~" (e.g. "~10,20") only moves the cursor and the drag goes on, any other line ends the drag like a pick.
// What the last drag drew is kept in Editor.LastDragDraw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Imitates the host's command-line input. The point, entity and distance prompts print their
    /// message, read one answer line through ReadAnswer, and let ParseAnswer turn it into a status
    /// and value. Ask repeats the prompt while that status is Error. GetSelection reads a single
    /// line of handles, or "all", and keeps what the SelectionFilter lets through. Drag runs a jig
    /// whose Sampler reads its lines through JigPrompts, drawing after each one until a line that
    /// is not a move-only "~" line ends it.
    /// </summary>
    public enum PromptStatus
    {
        None = 5000,
        Other = 5028,
        OK = 5100,
        Keyword = -5005,
        Cancel = -5002,
        Error = -5001,
    }

    public partial class Keyword
    {
        internal Keyword(string globalName, string localName, string displayName) { GlobalName = globalName; LocalName = localName; DisplayName = displayName; }
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public partial class KeywordCollection : IEnumerable
    {
        private readonly List<Keyword> items = new List<Keyword>();
        public int Count => items.Count;
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => items.Add(new Keyword(globalName, localName, displayName));
        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled) =>
            items.Add(new Keyword(globalName, localName, displayName) { Visible = visible, Enabled = enabled });
        public void Clear() => items.Clear();
        public string GetDisplayString(bool showNoDefault) => items.Count == 0 ? "" : "[" + string.Join("/", items.Where(k => k.Visible).Select(k => k.DisplayName)) + "]";
        public IEnumerator GetEnumerator() => items.GetEnumerator();

        /// <summary>The global name of the keyword the input names (whole name or unique start), or null.</summary>
        internal string Match(string input)
        {
            var enabled = items.Where(k => k.Enabled).ToList();
            var exact = enabled.FirstOrDefault(k => string.Equals(k.GlobalName, input, StringComparison.OrdinalIgnoreCase) || string.Equals(k.LocalName, input, StringComparison.OrdinalIgnoreCase)
                                                  || string.Equals("_" + k.GlobalName, input, StringComparison.OrdinalIgnoreCase));
            if (exact != null) return exact.GlobalName;
            var starts = enabled.Where(k => k.LocalName.StartsWith(input, StringComparison.OrdinalIgnoreCase)).ToList();
            return starts.Count == 1 ? starts[0].GlobalName : null;
        }
    }

    public abstract partial class PromptOptions
    {
        protected PromptOptions(string message) { Message = message ?? ""; }
        protected PromptOptions(string messageAndKeywords, string globalKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; }

        /// <summary>Message with the keywords in brackets, e.g. "\nPick [Undo/Exit]: " with global names "Undo Exit".</summary>
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            Keywords.Clear();
            int a = messageAndKeywords.IndexOf('['), b = messageAndKeywords.IndexOf(']');
            var locals = a >= 0 && b > a ? messageAndKeywords.Substring(a + 1, b - a - 1).Split('/') : new string[0];
            var globals = (globalKeywords ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < globals.Length; i++) Keywords.Add(globals[i], i < locals.Length ? locals[i] : globals[i]);
        }

        internal string FullMessage => AppendKeywordsToMessage && Keywords.Count > 0 ? Message.TrimEnd(':', ' ') + " " + Keywords.GetDisplayString(true) + ": " : Message;
    }

    public partial class PromptEntityOptions : PromptOptions
    {
        private readonly List<KeyValuePair<Type, bool>> allowed = new List<KeyValuePair<Type, bool>>();
        public PromptEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        internal string RejectMessage { get; private set; } = "";
        public void SetRejectMessage(string message) => RejectMessage = message;
        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add(new KeyValuePair<Type, bool>(type, exactMatch));
        internal bool Allows(DBObject o) => allowed.Count == 0 || allowed.Any(kv => kv.Value ? o.GetType() == kv.Key : kv.Key.IsInstanceOfType(o));
    }

    public partial class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public partial class PromptDistanceOptions : PromptOptions
    {
        public PromptDistanceOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; }
        public bool AllowZero { get; set; } = true;
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public partial class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
    }

    public partial class PromptSelectionOptions
    {
        public PromptSelectionOptions() { }
        public bool SingleOnly { get; set; }
        public string MessageForAdding { get; set; } = "\nSelect objects: ";
    }

    public partial class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult ?? ""; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }

    public partial class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string stringResult, Point3d value) : base(status, stringResult) { Value = value; }
        public Point3d Value { get; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId id, Point3d picked) : base(status, stringResult) { ObjectId = id; PickedPoint = picked; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public partial class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string stringResult, double value) : base(status, stringResult) { Value = value; }
        public double Value { get; }
    }

    public partial class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public partial class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public partial class SelectionSet : IEnumerable<SelectedObject>
    {
        private readonly List<ObjectId> ids;
        internal SelectionSet(IEnumerable<ObjectId> ids) { this.ids = ids.ToList(); }
        public int Count => ids.Count;
        public SelectedObject this[int index] => new SelectedObject(ids[index]);
        public ObjectId[] GetObjectIds() => ids.ToArray();
        public IEnumerator<SelectedObject> GetEnumerator() => ids.Select(i => new SelectedObject(i)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Lets objects through by their type (DxfCode.Start, comma list, * wildcards), layer (8), layout (410) and XData application (1001), combined with the "&lt;and", "&lt;or", "&lt;not" operators.</summary>
    public partial class SelectionFilter
    {
        private readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }

        internal bool Matches(Entity e)
        {
            int i = 0;
            var all = new List<bool>();
            while (i < values.Length) all.Add(Eval(e, ref i));
            return all.All(b => b);
        }

        private bool Eval(Entity e, ref int i)
        {
            var tv = values[i++];
            if (tv.TypeCode == (short)DxfCode.Operator)
            {
                string op = ((tv.Value as string) ?? "").Trim().ToLowerInvariant();
                var parts = new List<bool>();
                while (i < values.Length && !(values[i].TypeCode == (short)DxfCode.Operator && ((values[i].Value as string) ?? "").Trim().EndsWith(">"))) parts.Add(Eval(e, ref i));
                i++; // closing operator
                switch (op)
                {
                    case "<or": return parts.Any(b => b);
                    case "<not": return !parts.All(b => b);
                    case "<xor": return parts.Count(b => b) == 1;
                    default: return parts.All(b => b);
                }
            }
            string text = Convert.ToString(tv.Value, CultureInfo.InvariantCulture) ?? "";
            // Group codes other than these five let every entity through in this stub. AutoCAD
            // filters on them too, for example on a text's string or a circle's radius.
            switch ((DxfCode)tv.TypeCode)
            {
                case DxfCode.Start: return Wild(text, RXObject.GetClass(e.GetType()).DxfName);
                case DxfCode.LayerName: return Wild(text, e.Layer);
                case DxfCode.LayoutName: return e.OwnerId.Target is BlockTableRecord b ? (b.Name == BlockTableRecord.ModelSpace) == string.Equals(text, "Model", StringComparison.OrdinalIgnoreCase) : false;
                case DxfCode.ExtendedDataRegAppName: return text.Split(',').Any(app => e.HasXDataFor(app.Trim()));
                case DxfCode.Color: return Convert.ToInt32(tv.Value) == e.ColorIndex;
                default: return true;
            }
        }

        private static bool Wild(string patterns, string value) =>
            patterns.Split(',').Any(p => System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^" + System.Text.RegularExpressions.Regex.Escape(p.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
    }

    public enum SamplerStatus
    {
        OK = 0,
        NoChange = 1,
        Cancel = 2,
    }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80,
        NullResponseAccepted = 2,
    }

    public enum CursorType
    {
        RubberBand = 2,
    }

    public abstract partial class JigPromptOptions
    {
        protected JigPromptOptions(string message) { Message = message ?? ""; }
        public string Message { get; set; } = "";
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; }
        public UserInputControls UserInputControls { get; set; }

        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            var helper = new PromptKeywordOptions(messageAndKeywords, globalKeywords);
            Message = helper.Message;
            Keywords.Clear();
            foreach (Keyword k in helper.Keywords) Keywords.Add(k.GlobalName, k.LocalName, k.DisplayName);
        }

        internal string FullMessage => AppendKeywordsToMessage && Keywords.Count > 0 ? Message.TrimEnd(':', ' ') + " " + Keywords.GetDisplayString(true) + ": " : Message;
    }

    public abstract partial class JigPromptGeometryOptions : JigPromptOptions
    {
        protected JigPromptGeometryOptions(string message) : base(message) { }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public CursorType Cursor { get; set; }
    }

    public partial class JigPromptPointOptions : JigPromptGeometryOptions
    {
        public JigPromptPointOptions(string message) : base(message) { }
    }

    public partial class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions(string message) : base(message) { }
        public double DefaultValue { get; set; }
    }

    /// <summary>What a jig's Sampler asks for: each call takes the next input line.</summary>
    public partial class JigPrompts
    {
        private readonly Editor editor;
        internal JigPrompts(Editor editor) { this.editor = editor; }
        internal bool MoveOnly { get; private set; }
        internal PromptResult Last { get; set; }

        private string Next()
        {
            var line = editor.ReadAnswer();
            MoveOnly = line != null && line.StartsWith("~");
            return MoveOnly ? line.Substring(1) : line;
        }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            editor.Prompt(options.FullMessage);
            var line = Next();
            var res = editor.ParseAnswer(line, options.Keywords, (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0, null,
                text => Editor.TryParsePoint(text, options.UseBasePoint ? options.BasePoint : editor.LastPoint, out var p) ? (object)p : null);
            // A keyword or Enter leaves the cursor where the last point put it.
            var r = new PromptPointResult(res.Key, res.Key == PromptStatus.Keyword ? (string)res.Value : line, res.Key == PromptStatus.OK ? (Point3d)res.Value : editor.LastPoint);
            if (r.Status == PromptStatus.OK) editor.LastPoint = r.Value;
            Last = r;
            return r;
        }

        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options)
        {
            editor.Prompt(options.FullMessage);
            var line = Next();
            var res = editor.ParseAnswer(line, options.Keywords, (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0, options.DefaultValue, text =>
            {
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double deg)) return deg * Math.PI / 180;
                if (Editor.TryParsePoint(text, options.BasePoint, out var p)) { var v = p - options.BasePoint; return Math.Atan2(v.Y, v.X); }
                return null;
            });
            var r = new PromptDoubleResult(res.Key, res.Key == PromptStatus.Keyword ? (string)res.Value : line, res.Key == PromptStatus.OK ? Convert.ToDouble(res.Value) : 0);
            Last = r;
            return r;
        }

    }

    public abstract partial class Jig
    {
        protected Jig() { }
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
    }

    public abstract partial class DrawJig : Jig
    {
        protected DrawJig() { }
        protected internal abstract bool WorldDraw(WorldDraw draw);
    }

    public sealed partial class EditorUserInteraction : IDisposable
    {
        internal EditorUserInteraction() { }
        public void Dispose() { }
    }

    public sealed partial class Editor
    {
        public const string CancelText = "*Cancel*";
        private static readonly Queue<string> queued = new Queue<string>();
        private ObjectId[] implied = new ObjectId[0];

        internal Editor(Document document) { Document = document; }

        /// <summary>Where prompts take their answers (the host may set another reader).</summary>
        public static TextReader Input { get; set; } = Console.In;

        /// <summary>Where messages and prompts go.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>The next input line: first what SendStringToExecute queued, then Input; null at the end of input.</summary>
        public static string ReadInputLine()
        {
            lock (queued) if (queued.Count > 0) return queued.Dequeue();
            return Input.ReadLine();
        }

        internal static void QueueInput(IEnumerable<string> lines) { lock (queued) foreach (var l in lines) queued.Enqueue(l); }

        /// <summary>Drops the lines SendStringToExecute queued and nothing has read yet.</summary>
        public static void ClearQueuedInput() { lock (queued) queued.Clear(); }

        public Document Document { get; }
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;
        internal Point3d LastPoint { get; set; }

        /// <summary>What the last Drag drew (the jig's WorldDraw after its last input).</summary>
        public WorldDraw LastDragDraw { get; private set; }

        public void WriteMessage(string message, params object[] parameter) =>
            Output.Write(parameter == null || parameter.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, parameter));

        internal void Prompt(string message) => Output.Write(message ?? "");

        internal string ReadAnswer()
        {
            var line = ReadInputLine();
            Output.WriteLine(line ?? "");
            return line?.Trim();
        }

        /// <summary>Status and value for an answer: Cancel, None (or the default), Keyword (global name), OK (parsed) or Error (unreadable).</summary>
        internal KeyValuePair<PromptStatus, object> ParseAnswer(string line, KeywordCollection keywords, bool allowNone, object defaultValue, Func<string, object> parse)
        {
            if (line == null || line == CancelText) return new KeyValuePair<PromptStatus, object>(PromptStatus.Cancel, null);
            if (line.Length == 0)
                return defaultValue != null ? new KeyValuePair<PromptStatus, object>(PromptStatus.OK, defaultValue)
                                            : new KeyValuePair<PromptStatus, object>(allowNone ? PromptStatus.None : PromptStatus.Error, null);
            var value = parse(line);
            if (value != null) return new KeyValuePair<PromptStatus, object>(PromptStatus.OK, value);
            var kw = keywords?.Match(line);
            if (kw != null) return new KeyValuePair<PromptStatus, object>(PromptStatus.Keyword, kw);
            return new KeyValuePair<PromptStatus, object>(PromptStatus.Error, null);
        }

        /// <summary>Asks until the answer is usable: unreadable input and Enter where no None is allowed ask again.</summary>
        private KeyValuePair<PromptStatus, object> Ask(string message, KeywordCollection keywords, bool allowNone, object defaultValue, Func<string, object> parse, out string line)
        {
            while (true)
            {
                Prompt(message);
                line = ReadAnswer();
                var res = ParseAnswer(line, keywords, allowNone, defaultValue, parse);
                if (res.Key != PromptStatus.Error) return res;
                WriteMessage(line?.Length == 0 ? "" : "\nInvalid input.");
            }
        }

        internal static bool TryParsePoint(string text, Point3d basePoint, out Point3d point)
        {
            point = Point3d.Origin;
            bool relative = text.StartsWith("@");
            var parts = (relative ? text.Substring(1) : text).Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return false;
            point = relative ? basePoint + new Vector3d(v[0], v[1], v[2]) : new Point3d(v[0], v[1], v[2]);
            return true;
        }

        private DBObject FindByHandle(string hex)
        {
            if (!long.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long h)) return null;
            return Document.Database.TryGetObjectId(new Handle(h), out var id) && !id.IsErased ? id.Target : null;
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            var res = Ask(options.FullMessage, options.Keywords, options.AllowNone, null,
                text => TryParsePoint(text, options.UseBasePoint ? options.BasePoint : LastPoint, out var p) ? (object)p : null, out string line);
            var r = new PromptPointResult(res.Key, res.Key == PromptStatus.Keyword ? (string)res.Value : line, res.Key == PromptStatus.OK ? (Point3d)res.Value : Point3d.Origin);
            if (r.Status == PromptStatus.OK) LastPoint = r.Value;
            return r;
        }

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                var res = Ask(options.FullMessage, options.Keywords, options.AllowNone, null, text =>
                {
                    var parts = text.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    var obj = FindByHandle(parts[0]) as Entity;
                    if (obj == null) return null;
                    var picked = Point3d.Origin;
                    if (parts.Length > 1 && !TryParsePoint(parts[1], LastPoint, out picked)) return null;
                    // With no typed point the pick lands on a curve's start point, or on the
                    // origin for other entities. In AutoCAD PickedPoint is where the cursor
                    // actually picked.
                    if (parts.Length == 1 && obj is Curve c) picked = c.StartPoint;
                    return new KeyValuePair<Entity, Point3d>(obj, picked);
                }, out string line);
                if (res.Key != PromptStatus.OK)
                    return new PromptEntityResult(res.Key, res.Key == PromptStatus.Keyword ? (string)res.Value : line, ObjectId.Null, Point3d.Origin);
                var hit = (KeyValuePair<Entity, Point3d>)res.Value;
                if (!options.Allows(hit.Key)) { WriteMessage(options.RejectMessage); continue; }
                return new PromptEntityResult(PromptStatus.OK, line, hit.Key.ObjectId, hit.Value);
            }
        }

        public PromptDoubleResult GetDistance(PromptDistanceOptions options)
        {
            // Only a typed number is accepted here. AutoCAD's GetDistance also lets the user pick
            // two points and measures between them.
            var res = Ask(options.FullMessage, options.Keywords, options.AllowNone, options.UseDefaultValue ? (object)options.DefaultValue : null, text =>
            {
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return null;
                if ((d < 0 && !options.AllowNegative) || (d == 0 && !options.AllowZero)) return null;
                return d;
            }, out string line);
            return new PromptDoubleResult(res.Key, res.Key == PromptStatus.Keyword ? (string)res.Value : line, res.Key == PromptStatus.OK ? Convert.ToDouble(res.Value) : 0);
        }

        private IEnumerable<Entity> ModelSpaceEntities()
        {
            var ms = (BlockTableRecord)Document.Database.CurrentSpaceId.Target;
            return ms.Cast<ObjectId>().Select(i => i.Target).OfType<Entity>().Where(e => !e.IsErased);
        }
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            // One answer line ends the selection in this stub. AutoCAD keeps prompting to add
            // objects until Enter.
            Prompt(options.MessageForAdding);
            var line = ReadAnswer();
            if (line == null || line == CancelText) return new PromptSelectionResult(PromptStatus.Cancel, null);
            IEnumerable<Entity> chosen;
            if (string.Equals(line, "all", StringComparison.OrdinalIgnoreCase)) chosen = ModelSpaceEntities();
            else chosen = line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(FindByHandle).OfType<Entity>();
            var ids = chosen.Where(e => filter == null || filter.Matches(e)).Select(e => e.ObjectId).Distinct().ToList();
            // Extra handles are dropped after the first. In AutoCAD a SingleOnly selection ends
            // after the first pick.
            if (options.SingleOnly && ids.Count > 1) ids = ids.Take(1).ToList();
            WriteMessage(ids.Count == 0 ? "\n0 found" : "\n" + ids.Count + " found");
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var ids = Document.Database.Objects.OfType<Entity>()
                .Where(e => !e.IsErased && e.OwnerId.Target is BlockTableRecord b && b.IsLayout && (filter == null || filter.Matches(e)))
                .Select(e => e.ObjectId).ToList();
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        /// <summary>The pick-first set (set by SetImpliedSelection); Error when it is empty.</summary>
        public PromptSelectionResult SelectImplied()
        {
            var ids = implied.Where(i => i.IsValid && !i.IsErased).ToList();
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects) => implied = selectedObjects ?? new ObjectId[0];

        /// <summary>Runs the jig on the input lines (see the file comment) and returns how it ended.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            while (true)
            {
                prompts.Last = null;
                var status = jig.Sampler(prompts);
                var last = prompts.Last;
                if (status == SamplerStatus.Cancel || last == null || last.Status == PromptStatus.Cancel)
                    return new PromptResult(PromptStatus.Cancel, "");
                if (last.Status == PromptStatus.Keyword || last.Status == PromptStatus.None)
                    return new PromptResult(last.Status, last.StringResult);
                if (last.Status == PromptStatus.Error) { WriteMessage("\nInvalid input."); continue; }
                if (jig is DrawJig dj)
                {
                    var wd = new WorldDraw();
                    dj.WorldDraw(wd);
                    LastDragDraw = wd;
                }
                if (!prompts.MoveOnly) return new PromptResult(PromptStatus.OK, last.StringResult);
            }
        }

        /// <summary>
        /// Does nothing in this stub. AutoCAD changes the view of the current viewport.
        /// </summary>
        public void SetCurrentView(ViewTableRecord value) { }
        /// <summary>
        /// Returns an object whose Dispose does nothing. AutoCAD hides the modal window until that
        /// object is disposed.
        /// </summary>
        public EditorUserInteraction StartUserInteraction(IntPtr hwnd) => new EditorUserInteraction();
        public EditorUserInteraction StartUserInteraction(object window) => new EditorUserInteraction();
        /// <summary>
        /// Empty in this stub. AutoCAD repaints the drawing window.
        /// </summary>
        public void UpdateScreen() { }
    }
}
