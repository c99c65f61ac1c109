/*
 * Does the host's part for a plug-in and no more: loads the plug-in assembly (first argument, default
 * UiConnector.dll beside this program), runs Initialize() of the class named by
 * [assembly: ExtensionApplication], then reads standard input line by line. A command name runs that
 * [CommandMethod] (an instance method on a new instance of its class, a static one directly);
 * "(NAME "a" "b")" runs that [LispFunction] with a ResultBuffer of the values (quoted text as Text,
 * numbers as Int16/Double; null without values, as the host passes it); the lines that follow
 * answer the command's prompts (format: see EditorInput.cs of the host stand-in). What a command
 * throws is printed and the loop goes on. At the end of input Terminate() runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    internal static class Program
    {
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, MethodInfo> lispFunctions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        private static int Main(string[] args)
        {
            string path = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UiConnector.dll"));
            string dir = Path.GetDirectoryName(path);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string candidate = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };

            Assembly plugin;
            try { plugin = Assembly.LoadFrom(path); }
            catch (System.Exception ex) { Console.WriteLine("Cannot load " + path + ": " + ex.Message); return 1; }

            var doc = Application.DocumentManager.MdiActiveDocument;
            IExtensionApplication app = null;
            var ext = plugin.GetCustomAttribute<ExtensionApplicationAttribute>();
            if (ext != null)
                Run("Initialize", () => { app = (IExtensionApplication)Activator.CreateInstance(ext.Type); app.Initialize(); });

            Register(plugin);

            string line;
            while ((line = Editor.ReadInputLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line == Editor.CancelText) continue;
                Editor.Output.WriteLine("\nCommand: " + line);
                if (line.StartsWith("(")) RunLisp(line);
                else RunCommand(doc, line);
            }

            if (app != null) Run("Terminate", app.Terminate);
            return 0;
        }

        /// <summary>The command classes: those named by [assembly: CommandClass], else every type.</summary>
        private static void Register(Assembly plugin)
        {
            Type[] types;
            var named = plugin.GetCustomAttributes<CommandClassAttribute>().Select(a => a.Type).ToArray();
            if (named.Length > 0) types = named;
            else
            {
                try { types = plugin.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            }
            foreach (var type in types)
                foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    foreach (var c in m.GetCustomAttributes<CommandMethodAttribute>())
                    {
                        commands[c.GlobalName] = m;
                        Autodesk.AutoCAD.Internal.Utils.AddCommand(c.GroupName ?? type.Name, c.GlobalName, c.GlobalName, c.Flags, null);
                    }
                    foreach (var l in m.GetCustomAttributes<LispFunctionAttribute>()) lispFunctions[l.GlobalName] = m;
                }
        }

        private static void RunCommand(Document doc, string name)
        {
            name = name.TrimStart('_', '.', '-');
            if (!commands.TryGetValue(name, out var method))
            {
                Editor.Output.WriteLine("Unknown command \"" + name.ToUpperInvariant() + "\".");
                return;
            }
            bool ok = Run(name, () => method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true), null));
            doc.Editor.SetImpliedSelection(new ObjectId[0]);
            // The host's message loop, between commands: the plug-in's modeless WinForms windows draw and take clicks.
            if (System.Windows.Forms.Application.OpenForms.Count > 0) System.Windows.Forms.Application.DoEvents();
            if (ok) doc.OnCommandEnded(name);
        }

        private static void RunLisp(string line)
        {
            var tokens = Tokenize(line.TrimStart('(').TrimEnd().TrimEnd(')'));
            if (tokens.Count == 0 || !lispFunctions.TryGetValue(tokens[0].Key, out var method))
            {
                Editor.Output.WriteLine("; error: no function definition: " + (tokens.Count == 0 ? "" : tokens[0].Key.ToUpperInvariant()));
                return;
            }
            var rb = new ResultBuffer();
            foreach (var t in tokens.Skip(1))
            {
                if (t.Value) rb.Add(new TypedValue((int)LispDataType.Text, t.Key));
                else if (short.TryParse(t.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out short i)) rb.Add(new TypedValue((int)LispDataType.Int16, i));
                else if (double.TryParse(t.Key, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) rb.Add(new TypedValue((int)LispDataType.Double, d));
                else rb.Add(new TypedValue((int)LispDataType.Text, t.Key));
            }
            object result = null;
            if (Run(tokens[0].Key, () => result = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true), new object[] { tokens.Count > 1 ? rb : null })))
                Editor.Output.WriteLine(result is ResultBuffer r ? r.ToString() : result?.ToString() ?? "nil");
        }

        /// <summary>Words of a Lisp call; Value is true for quoted text.</summary>
        private static List<KeyValuePair<string, bool>> Tokenize(string text)
        {
            var res = new List<KeyValuePair<string, bool>>();
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i])) { i++; continue; }
                var sb = new StringBuilder();
                if (text[i] == '"')
                {
                    for (i++; i < text.Length && text[i] != '"'; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length) { i++; sb.Append(text[i] == 'n' ? '\n' : text[i]); }
                        else sb.Append(text[i]);
                    }
                    i++;
                    res.Add(new KeyValuePair<string, bool>(sb.ToString(), true));
                }
                else
                {
                    while (i < text.Length && !char.IsWhiteSpace(text[i])) sb.Append(text[i++]);
                    res.Add(new KeyValuePair<string, bool>(sb.ToString(), false));
                }
            }
            return res;
        }

        /// <summary>Runs one piece of the plug-in; what it throws is printed and false returned.</summary>
        private static bool Run(string what, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (System.Exception ex)
            {
                var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                Editor.Output.WriteLine();
                Editor.Output.WriteLine("; error in " + what + ": " + inner);
                return false;
            }
        }
    }
}
