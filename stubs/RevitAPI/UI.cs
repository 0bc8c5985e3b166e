// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): the UI side: applications, documents, views, commands, task dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public partial class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    /// <summary>What the UI application and the controlled application share: the ribbon and the event handlers.</summary>
    internal sealed class UIShell
    {
        public readonly List<string> Tabs = new List<string>();
        public readonly List<RibbonPanel> Panels = new List<RibbonPanel>();
        public EventHandler<ViewActivatingEventArgs> ViewActivating;
        public EventHandler<ViewActivatedEventArgs> ViewActivated;
        public const string AddInsTab = "Add-Ins";

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("tabName is empty.");
            if (Tabs.Contains(tabName) || tabName == AddInsTab) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab " + tabName + " already exists.");
            if (Tabs.Count >= 20) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Too many tabs.");
            Tabs.Add(tabName);
        }
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != AddInsTab && !Tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab " + tabName + " does not exist.");
            if (Panels.Any(p => p.TabName == tabName && p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The panel " + panelName + " already exists in " + tabName + ".");
            var p = new RibbonPanel(tabName, panelName);
            Panels.Add(p);
            return p;
        }
        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            if (tabName != AddInsTab && !Tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab " + tabName + " does not exist.");
            return Panels.Where(p => p.TabName == tabName).ToList();
        }
    }

    /// <summary>The running host program as a command sees it.</summary>
    public partial class UIApplication
    {
        internal readonly UIShell Shell;
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("application");
            Shell = new UIShell();
        }
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        /// <summary>The open document's UI side (set by the host when it opens a model).</summary>
        public UIDocument ActiveUIDocument { get; set; }

        public void CreateRibbonTab(string tabName) => Shell.CreateRibbonTab(tabName);
        public RibbonPanel CreateRibbonPanel(string panelName) => Shell.CreateRibbonPanel(UIShell.AddInsTab, panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Shell.CreateRibbonPanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Shell.GetRibbonPanels(tabName);
        /// <summary>The tabs created by add-ins (the stand-in's own accessor).</summary>
        public IList<string> GetRibbonTabs() => Shell.Tabs.ToList();

        public event EventHandler<ViewActivatingEventArgs> ViewActivating { add => Shell.ViewActivating += value; remove => Shell.ViewActivating -= value; }
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => Shell.ViewActivated += value; remove => Shell.ViewActivated -= value; }

        internal void RaiseViewActivating(object sender, ViewActivatingEventArgs e) => Shell.ViewActivating?.Invoke(sender, e);
        internal void RaiseViewActivated(object sender, ViewActivatedEventArgs e) => Shell.ViewActivated?.Invoke(sender, e);
    }

    /// <summary>The host program as an add-in's OnStartup sees it.</summary>
    public partial class UIControlledApplication
    {
        private readonly UIApplication _ui;
        public UIControlledApplication(UIApplication uiApplication) { _ui = uiApplication; }
        public void CreateRibbonTab(string tabName) => _ui.CreateRibbonTab(tabName);
        public RibbonPanel CreateRibbonPanel(string panelName) => _ui.CreateRibbonPanel(panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => _ui.CreateRibbonPanel(tabName, panelName);
        public event EventHandler<ViewActivatingEventArgs> ViewActivating { add => _ui.ViewActivating += value; remove => _ui.ViewActivating -= value; }
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => _ui.ViewActivated += value; remove => _ui.ViewActivated -= value; }
    }

    /// <summary>An open document in the UI: its active view, its selection, its open view windows.</summary>
    public partial class UIDocument
    {
        private readonly List<UIView> _openViews = new List<UIView>();
        public UIDocument(Document document, UIApplication application)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            Application = application;
            Selection = new Autodesk.Revit.UI.Selection.Selection(this);
            foreach (var v in document.AllElements.OfType<View>().Where(v => v.IsOpen)) OpenView(v);
            if (document.ActiveView != null) OpenView(document.ActiveView);
        }
        public Document Document { get; }
        public UIApplication Application { get; internal set; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }

        /// <summary>The view shown. Setting it switches views and raises ViewActivating, then ViewActivated.</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("ActiveView");
                if (value.Document != Document) throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not in this document.");
                if (Document.IsModifiable && Document._openTransaction != null)
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The active view cannot be changed while a transaction is open.");
                var previous = Document.ActiveView;
                if (previous != null && previous.Id == value.Id) return;
                Application?.RaiseViewActivating(Application, new ViewActivatingEventArgs(previous));
                Document.ActiveView = value;
                OpenView(value);
                Application?.RaiseViewActivated(Application, new ViewActivatedEventArgs(value));
            }
        }

        private void OpenView(View v)
        {
            v.IsOpen = true;
            if (!_openViews.Any(u => u.ViewId == v.Id)) _openViews.Add(new UIView(v));
        }
        public IList<UIView> GetOpenUIViews()
        {
            _openViews.RemoveAll(u => !(Document.GetElement(u.ViewId) is View));
            return _openViews.ToList();
        }
        public void RefreshActiveView() { }
    }

    /// <summary>A view's window: what part of the model it shows.</summary>
    public partial class UIView
    {
        private readonly View _view;
        internal UIView(View view) { _view = view; ViewId = view.Id; }
        public ElementId ViewId { get; }
        /// <summary>The two opposite corners of the shown rectangle (new points on every call).</summary>
        public IList<XYZ> GetZoomCorners() => new List<XYZ> { _view.ZoomMin + XYZ.Zero, _view.ZoomMax + XYZ.Zero };
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
        {
            if (viewCorner1 == null || viewCorner2 == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("corner");
            _view.ZoomMin = viewCorner1; _view.ZoomMax = viewCorner2;
        }
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    /// <summary>The host's message box: printed to standard output, as the host stand-in has no window of its own.</summary>
    public partial class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            RevitStandIn.HostConsole.Print("TaskDialog: " + title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    /// <summary>
    /// A request to run a handler when the host is idle: Raise only marks it pending; the host runs
    /// the pending ones (<see cref="RunPending"/>) once the code that raised them has returned.
    /// </summary>
    public partial class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> _pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;
        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }
        /// <summary>The UI application raised events run against (set by the host).</summary>
        public static UIApplication HostApplication { get; set; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("handler"));
        public bool IsPending => _pending.Contains(this);
        public ExternalEventRequest Raise()
        {
            if (HostApplication == null) return ExternalEventRequest.Denied;
            if (IsPending) return ExternalEventRequest.Pending;
            _pending.Add(this);
            return ExternalEventRequest.Accepted;
        }
        /// <summary>Runs the raised events, oldest first (the stand-in host's idle step); returns how many ran.</summary>
        public static int RunPending()
        {
            int n = 0;
            while (_pending.Count > 0)
            {
                var ev = _pending[0];
                _pending.RemoveAt(0);
                try { ev._handler.Execute(HostApplication); }
                catch (Exception ex) { RevitStandIn.HostConsole.Print("External event " + ev._handler.GetName() + " failed: " + ex.Message); }
                n++;
            }
            return n;
        }
        public void Dispose() { _pending.Remove(this); }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class ViewActivatingEventArgs : EventArgs
    {
        public ViewActivatingEventArgs(View currentActiveView)
        { CurrentActiveView = currentActiveView; }
        /// <summary>The view being left (null when none was active).</summary>
        public View CurrentActiveView { get; }
    }

    public partial class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(View currentActiveView)
        { CurrentActiveView = currentActiveView; }
        /// <summary>The view just activated.</summary>
        public View CurrentActiveView { get; }
    }
}

namespace RevitStandIn
{
    /// <summary>Where the host's own messages (task dialogs) go: standard output, and to whoever listens.</summary>
    public static class HostConsole
    {
        public static event Action<string> Printed;
        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
            Printed?.Invoke(line);
        }
    }
}
