// Stand-in for the Revit host program (Revit is a CAD host program that cannot run here): starts the add-ins and runs their commands on a model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RevitStandIn;

namespace RevitHost
{
    /// <summary>What one command run did.</summary>
    public class RunResult
    {
        public string Command { get; set; }
        public string ClassName { get; set; }
        public Result Result { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public List<int> Added { get; } = new List<int>();
        public List<int> Changed { get; } = new List<int>();
        public List<int> Deleted { get; } = new List<int>();
        /// <summary>The task dialogs shown while it ran ("TaskDialog: title: text").</summary>
        public List<string> Dialogs { get; } = new List<string>();
        /// <summary>False when the button was disabled or unavailable, so nothing ran.</summary>
        public bool Ran { get; set; } = true;
    }

    /// <summary>
    /// Does the host program's part: reads the .addin manifest, starts each application
    /// (OnStartup builds the ribbon), opens a model, fills the pick queue, runs commands from
    /// the ribbon, switches views and saves the model. Everything it prints goes to <see cref="Out"/>
    /// and is also kept in <see cref="Output"/>.
    /// </summary>
    public class Runner
    {
        private readonly StringBuilder _log = new StringBuilder();
        private readonly List<(string name, string assembly, string className)> _externalCommands = new List<(string, string, string)>();
        private readonly Dictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        public Runner() : this(null, null) { }
        /// <param name="addInFolder">Where the .addin manifests are; default: this program's own folder.</param>
        /// <param name="output">Where to print; default: standard output.</param>
        public Runner(string addInFolder, TextWriter output)
        {
            AddInFolder = addInFolder ?? OwnFolder();
            Out = output ?? Console.Out;
            Application = new Autodesk.Revit.ApplicationServices.Application();
            UIApplication = new UIApplication(Application);
            ExternalEvent.HostApplication = UIApplication;
        }

        public string AddInFolder { get; }

        /// <summary>This program's folder (where it was built, even when a test runner shadow-copies it).</summary>
        public static string OwnFolder()
        {
            var asm = typeof(Runner).Assembly;
            try { return Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath); }
            catch (Exception) { return Path.GetDirectoryName(asm.Location); }
        }
        public TextWriter Out { get; }
        /// <summary>Everything printed so far.</summary>
        public string Output => _log.ToString();
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public UIApplication UIApplication { get; }
        public UIDocument UIDocument => UIApplication.ActiveUIDocument;
        public Document Document => UIDocument?.Document;
        /// <summary>The started applications, by their manifest name.</summary>
        public Dictionary<string, IExternalApplication> Applications { get; } = new Dictionary<string, IExternalApplication>();
        public List<RunResult> Runs { get; } = new List<RunResult>();

        public void Print(string line)
        {
            Out.WriteLine(line);
            Out.Flush();
            _log.AppendLine(line);
        }

        /// <summary>While alive, the host's own messages (task dialogs) are kept in Output (and in <paramref name="sink"/>).</summary>
        private IDisposable Capture(List<string> sink = null)
        {
            Action<string> h = line =>
            {
                _log.AppendLine(line);
                sink?.Add(line);
                if (Out != Console.Out) { Out.WriteLine(line); Out.Flush(); }
            };
            HostConsole.Printed += h;
            return new Unhook(() => HostConsole.Printed -= h);
        }
        private sealed class Unhook : IDisposable { private Action _a; public Unhook(Action a) { _a = a; } public void Dispose() { _a?.Invoke(); _a = null; } }

        // ---- start -------------------------------------------------------------------------

        /// <summary>Reads every .addin manifest in the add-in folder and starts what it registers, then prints the ribbon.</summary>
        public void Start()
        {
            // Only manifests in this one folder are read, and having none throws; Revit reads the
            // add-in folders of its install and user profile, and starts with no add-ins too.
            var manifests = Directory.GetFiles(AddInFolder, "*.addin").OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (manifests.Count == 0) throw new FileNotFoundException("No .addin manifest in " + AddInFolder);
            using (Capture()) foreach (var m in manifests) LoadManifest(m);
            PrintRibbon();
        }

        public void LoadManifest(string manifestPath)
        {
            var xml = XDocument.Load(manifestPath);
            foreach (var addIn in xml.Root.Elements("AddIn"))
            {
                var kind = (string)addIn.Attribute("Type");
                var name = (string)addIn.Element("Name") ?? (string)addIn.Element("Text") ?? (string)addIn.Element("FullClassName");
                var asmPath = (string)addIn.Element("Assembly");
                var cls = (string)addIn.Element("FullClassName");
                // Only Assembly and FullClassName are checked here; Revit also needs AddInId and
                // VendorId in each AddIn and reports the entry otherwise.
                if (asmPath == null || cls == null) throw new InvalidDataException(manifestPath + ": an AddIn needs Assembly and FullClassName");
                asmPath = asmPath.Replace('\\', Path.DirectorySeparatorChar);
                if (!Path.IsPathRooted(asmPath)) asmPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), asmPath);
                if (kind == "Application")
                {
                    var asm = LoadAssembly(asmPath);
                    var type = asm.GetType(cls, true);
                    var app = (IExternalApplication)Activator.CreateInstance(type, true);
                    // OnStartup is called here, but nothing in this runner calls OnShutdown, which
                    // Revit calls when it closes.
                    var r = app.OnStartup(new UIControlledApplication(UIApplication));
                    Print("Started " + name + " (" + cls + "): " + r);
                    Applications[name] = app;
                }
                else if (kind == "Command")
                {
                    LoadAssembly(asmPath);
                    // A Command entry is only kept here for Run to find by name; Revit puts it in
                    // the External Tools menu of the Add-Ins tab.
                    _externalCommands.Add((name, asmPath, cls));
                }
            }
        }

        private Assembly LoadAssembly(string path)
        {
            var full = Path.GetFullPath(path);
            if (!_assemblies.TryGetValue(full, out var asm))
            {
                var already = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => !a.IsDynamic && string.Equals(SafeLocation(a), full, StringComparison.OrdinalIgnoreCase));
                asm = already ?? Assembly.LoadFrom(full);
                _assemblies[full] = asm;
            }
            return asm;
        }
        private static string SafeLocation(Assembly a) { try { return Path.GetFullPath(a.Location); } catch { return ""; } }

        /// <summary>Every ribbon item: tab, panel, item (split/pulldown buttons' push buttons included, after their parent).</summary>
        public IEnumerable<(string Tab, string Panel, RibbonItem Item)> RibbonItems()
        {
            foreach (var tab in new[] { "Add-Ins" }.Concat(UIApplication.GetRibbonTabs()))
                foreach (var panel in UIApplication.GetRibbonPanels(tab))
                    foreach (var item in panel.GetItems())
                    {
                        yield return (tab, panel.Name, item);
                        if (item is PulldownButton pd)
                            foreach (var b in pd.GetItems()) yield return (tab, panel.Name, b);
                    }
        }

        public RibbonItem FindButton(string name) => RibbonItems().Select(x => x.Item).FirstOrDefault(i => i.Name == name);

        public string RibbonText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Ribbon:");
            foreach (var tab in new[] { "Add-Ins" }.Concat(UIApplication.GetRibbonTabs()))
            {
                var panels = UIApplication.GetRibbonPanels(tab);
                if (tab == "Add-Ins" && panels.Count == 0) continue;
                sb.AppendLine("  tab " + tab);
                foreach (var panel in panels)
                {
                    sb.AppendLine("    panel " + panel.Name);
                    foreach (var item in panel.GetItems())
                    {
                        sb.AppendLine("      " + Describe(item));
                        if (item is PulldownButton pd)
                            foreach (var b in pd.GetItems()) sb.AppendLine("        " + Describe(b));
                    }
                }
            }
            return sb.ToString().TrimEnd();
        }
        private static string Describe(RibbonItem i)
            => i.ItemType + " " + i.Name + " \"" + i.ItemText + "\" " + (i.Enabled ? "enabled" : "disabled") + (i is PushButton pb ? " -> " + pb.ClassName : "");
        public void PrintRibbon() => Print(RibbonText());

        // ---- model -------------------------------------------------------------------------

        public Document Open(string modelPath)
        {
            // Models are read from and saved to JSON files here, not Revit's .rvt format.
            var doc = ModelFile.Load(modelPath, Application);
            Open(doc);
            Print("Opened " + modelPath + ": " + doc.AllElements.Count() + " elements, active view " + (doc.ActiveView?.Name ?? "(none)"));
            return doc;
        }

        /// <summary>Opens a model made in code (its Application should be this runner's, but any works).</summary>
        public Document Open(Document doc)
        {
            UIApplication.ActiveUIDocument = new UIDocument(doc, UIApplication);
            return doc;
        }

        public void Save(string path)
        {
            ModelFile.Save(RequireDoc(), path);
            Print("Saved " + path);
        }

        private Document RequireDoc() => Document ?? throw new InvalidOperationException("No model is open.");

        // ---- picks -------------------------------------------------------------------------

        /// <summary>Queues one element pick answer: the ids clicked (several for a multi-pick).</summary>
        public void QueuePick(params int[] ids) => QueuePick(ids.Select(i => new ElementId(i)), null);
        public void QueuePick(IEnumerable<ElementId> ids, XYZ pointOnElement)
        {
            RequireDoc();
            // Picks are answered from this queue in order; in Revit, a pick prompt waits for the
            // user to click in the view.
            UIDocument.Selection.Answers.Enqueue(new PickAnswer(ids, pointOnElement));
        }
        /// <summary>Queues one point pick answer (feet).</summary>
        public void QueuePoint(XYZ point)
        {
            RequireDoc();
            UIDocument.Selection.Answers.Enqueue(new PickAnswer(point));
        }
        public void QueuePoint(double x, double y, double z) => QueuePoint(new XYZ(x, y, z));

        // ---- views -------------------------------------------------------------------------

        /// <summary>Makes a view active (raises ViewActivating, then ViewActivated).</summary>
        public void Activate(string viewName)
        {
            var doc = RequireDoc();
            var view = doc.AllElements.OfType<View>().FirstOrDefault(v => v.Name == viewName)
                ?? throw new ArgumentException("No view named " + viewName);
            using (Capture()) UIDocument.ActiveView = view;
            Print("Activated view " + viewName);
        }

        // ---- commands ----------------------------------------------------------------------

        /// <summary>Runs a ribbon button (by Name), an external tool (by Name), or a command class (by full name).</summary>
        public RunResult Run(string buttonOrClass)
        {
            var doc = RequireDoc();
            var rr = new RunResult { Command = buttonOrClass };
            Runs.Add(rr);

            string className = null; Assembly asm = null;
            var button = FindButton(buttonOrClass) as PushButton;
            if (button != null)
            {
                if (!button.Enabled)
                {
                    rr.Ran = false; rr.Result = Result.Cancelled; rr.Message = "the button is disabled";
                    Print("Run " + buttonOrClass + ": not run, the button is disabled");
                    return rr;
                }
                className = button.ClassName;
                asm = LoadAssembly(button.AssemblyName);
                if (!string.IsNullOrEmpty(button.AvailabilityClassName))
                {
                    var avType = asm.GetType(button.AvailabilityClassName, true);
                    var av = (IExternalCommandAvailability)Activator.CreateInstance(avType, true);
                    var cats = new CategorySet();
                    foreach (var id in UIDocument.Selection.GetElementIds()) { var c = doc.GetElement(id)?.Category; if (c != null) cats.Insert(c); }
                    if (!av.IsCommandAvailable(UIApplication, cats))
                    {
                        rr.Ran = false; rr.Result = Result.Cancelled; rr.Message = "the command is not available";
                        Print("Run " + buttonOrClass + ": not run, the command is not available");
                        return rr;
                    }
                }
            }
            else
            {
                var tool = _externalCommands.FirstOrDefault(c => c.name == buttonOrClass);
                if (tool.className != null) { className = tool.className; asm = LoadAssembly(tool.assembly); }
                else
                {
                    // Running a command class by its full name has no counterpart in Revit, where
                    // commands start only from the ribbon or External Tools.
                    className = buttonOrClass;
                    asm = _assemblies.Values.FirstOrDefault(a => a.GetType(buttonOrClass) != null)
                        ?? throw new ArgumentException("No ribbon button or command class named " + buttonOrClass);
                }
            }
            rr.ClassName = className;
            var type = asm.GetType(className, true);
            var command = (IExternalCommand)Activator.CreateInstance(type, true);
            // A command class without a TransactionAttribute runs in Manual mode here; Revit
            // refuses to run it.
            var mode = type.GetCustomAttribute<TransactionAttribute>()?.Mode ?? TransactionMode.Manual;

            var before = Snapshot(doc);
            string message = "";
            var elements = new ElementSet();
            Transaction auto = null;
            doc.BeginCommandScope();
            using (Capture(rr.Dialogs))
            try
            {
                if (mode == TransactionMode.Automatic) { auto = new Transaction(doc, type.Name); auto.Start(); }
                rr.Result = command.Execute(new ExternalCommandData(UIApplication), ref message, elements);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                rr.Result = Result.Cancelled;
            }
            catch (Exception ex)
            {
                rr.Result = Result.Failed;
                rr.Exception = ex;
                message = ex.GetType().FullName + ": " + ex.Message;
            }
            if (doc.OpenTransaction != null && doc.OpenTransaction != auto)
                Print("  warning: the command left transaction \"" + doc.OpenTransaction.GetName() + "\" open; it is rolled back");
            if (auto != null && auto.HasStarted())
            {
                if (rr.Result == Result.Succeeded) auto.Commit(); else auto.RollBack();
            }
            // like the host program: a command that fails or is cancelled leaves the model as it was
            doc.EndCommandScope(rollBack: rr.Result != Result.Succeeded);
            rr.Message = message;
            using (Capture(rr.Dialogs)) RunIdle();

            var after = Snapshot(doc);
            rr.Added.AddRange(after.Keys.Where(k => !before.ContainsKey(k)).OrderBy(k => k));
            rr.Deleted.AddRange(before.Keys.Where(k => !after.ContainsKey(k)).OrderBy(k => k));
            rr.Changed.AddRange(after.Keys.Where(k => before.TryGetValue(k, out var b) && b != after[k]).OrderBy(k => k));

            Print("Run " + buttonOrClass + " (" + className + "): " + rr.Result);
            if (!string.IsNullOrEmpty(message)) Print("  message: " + message);
            if (rr.Exception != null) Print("  exception: " + rr.Exception);
            Print("  new: " + Ids(rr.Added));
            Print("  changed: " + Ids(rr.Changed));
            Print("  deleted: " + Ids(rr.Deleted));
            return rr;
        }

        /// <summary>
        /// The host's idle time after a command: runs the external events raised, and keeps going
        /// (handling the windows' messages) while a modeless form the command left open is shown.
        /// </summary>
        private static void RunIdle()
        {
            ExternalEvent.RunPending();
            // The runner blocks here until every modeless form is closed, so the next step waits;
            // in Revit, the user can run other commands while such a form stays open.
            while (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Visible && !f.Modal))
            {
                System.Windows.Forms.Application.DoEvents();
                ExternalEvent.RunPending();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string Ids(List<int> ids) => ids.Count == 0 ? "(none)" : string.Join(" ", ids);

        private static Dictionary<int, string> Snapshot(Document doc)
            => doc.AllElements.ToDictionary(e => e.Id.IntegerValue, e => ModelFile.WriteElement(e).ToString(Newtonsoft.Json.Formatting.None));
    }
}
