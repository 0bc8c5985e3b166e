// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): the in-memory document and transactions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// An in-memory model: elements keyed by ElementId. Every change made through the stand-in
    /// records how to undo itself in the open transaction, so RollBack restores the model.
    /// </summary>
    public partial class Document : IDisposable
    {
        private readonly Dictionary<ElementId, Element> _elements = new Dictionary<ElementId, Element>();
        private int _nextId = 1;
        internal Transaction _openTransaction;
        internal int _suspendCheck;

        public Document(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application ?? new Autodesk.Revit.ApplicationServices.Application();
            Create = new Autodesk.Revit.Creation.Document(this);
            Settings = new Settings(this);
            Title = "Project1";
            PathName = "";
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public Autodesk.Revit.Creation.Document Create { get; }
        public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? _familyCreate ?? (_familyCreate = new Autodesk.Revit.Creation.FamilyItemFactory(this)) : null;
        private Autodesk.Revit.Creation.FamilyItemFactory _familyCreate;
        public bool IsFamilyDocument { get; set; }
        public string Title { get; set; }
        public string PathName { get; set; }
        public Settings Settings { get; }
        private ProjectInfo _projectInfo;
        /// <summary>The project's information element (made on first use when the model has none).</summary>
        public ProjectInfo ProjectInformation
        {
            get
            {
                if (_projectInfo == null || !_projectInfo.IsValidObject)
                {
                    _projectInfo = _elements.Values.OfType<ProjectInfo>().FirstOrDefault();
                    if (_projectInfo == null) using (Loading()) _projectInfo = AddElement(new ProjectInfo());
                }
                return _projectInfo;
            }
        }

        private ElementId _activeViewId = ElementId.InvalidElementId;
        /// <summary>The view shown in the host's window.</summary>
        public View ActiveView
        {
            get => GetElement(_activeViewId) as View;
            set => _activeViewId = value?.Id ?? ElementId.InvalidElementId;
        }

        /// <summary>True while a transaction is open.</summary>
        public bool IsModifiable => _openTransaction != null || _suspendCheck > 0;

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            return _elements.TryGetValue(id, out var e) ? e : null;
        }
        public Element GetElement(Reference reference)
        {
            if (reference == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("reference");
            return GetElement(reference.ElementId);
        }

        /// <summary>All elements in id order (the stand-in's own accessor, used by collectors and the model file).</summary>
        public IEnumerable<Element> AllElements => _elements.Values.OrderBy(e => e.Id.IntegerValue).ToList();

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            if (elementId == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementId");
            return Delete(new List<ElementId> { elementId });
        }
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementIds");
            CheckModifiable();
            var deleted = new List<ElementId>();
            foreach (var id in elementIds.ToList())
            {
                if (!_elements.ContainsKey(id))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " does not exist in the document.");
                DeleteOne(id, deleted);
            }
            return deleted;
        }

        private void DeleteOne(ElementId id, List<ElementId> deleted)
        {
            if (!_elements.TryGetValue(id, out var e)) return;
            // elements that exist only with this one go with it (insulation on a pipe, symbols of a family...)
            foreach (var dep in _elements.Values.Where(x => x.DependsOn(e)).Select(x => x.Id).ToList())
                DeleteOne(dep, deleted);
            e.OnDeleting();
            RemoveElement(e);
            deleted.Add(id);
        }

        public void Regenerate() => RegenerateFormulas();
        public void Dispose() { }

        // ---- the stand-in's own plumbing -------------------------------------------------------

        /// <summary>Throws as Revit does when the model is changed outside a transaction.</summary>
        internal void CheckModifiable()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        /// <summary>Records how to undo a change just made.</summary>
        internal void RecordUndo(Action undo)
        {
            _openTransaction?.Record(undo);
        }

        /// <summary>Lets the model loader (and test set-up) build elements without a transaction.</summary>
        public IDisposable Loading() { _suspendCheck++; return new Release(() => _suspendCheck--); }

        private sealed class Release : IDisposable
        {
            private Action _a; public Release(Action a) { _a = a; }
            public void Dispose() { _a?.Invoke(); _a = null; }
        }

        /// <summary>Adds an element; it gets the next free id unless it already has one.</summary>
        public T AddElement<T>(T element) where T : Element
        {
            CheckModifiable();
            if (element.Id == null || element.Id == ElementId.InvalidElementId)
                element.Id = new ElementId(_nextId++);
            else
            {
                if (_elements.ContainsKey(element.Id)) throw new Autodesk.Revit.Exceptions.ArgumentException("Duplicate element id " + element.Id);
                if (element.Id.IntegerValue >= _nextId) _nextId = element.Id.IntegerValue + 1;
            }
            element.Document = this;
            element.IsValidObject = true;
            ApplyDisplayNames(element);
            _elements[element.Id] = element;
            var id = element.Id;
            RecordUndo(() => { _elements.Remove(id); element.IsValidObject = false; });
            return element;
        }

        private void RemoveElement(Element e)
        {
            _elements.Remove(e.Id);
            e.IsValidObject = false;
            var wasActive = _activeViewId == e.Id;
            if (wasActive) _activeViewId = ElementId.InvalidElementId;
            RecordUndo(() => { _elements[e.Id] = e; e.IsValidObject = true; if (wasActive) _activeViewId = e.Id; });
        }

        // ---- a command's changes as a whole (the host undoes a command that fails or is cancelled)

        internal List<Action> _commandLog;
        /// <summary>Starts collecting the undo steps of every transaction committed until EndCommandScope.</summary>
        public void BeginCommandScope() { _commandLog = new List<Action>(); }
        /// <summary>Stops collecting; with rollBack, undoes every transaction committed since BeginCommandScope.</summary>
        public void EndCommandScope(bool rollBack)
        {
            var log = _commandLog; _commandLog = null;
            if (_openTransaction != null) _openTransaction.RollBack();
            if (rollBack && log != null) using (Loading()) for (int i = log.Count - 1; i >= 0; i--) log[i]();
        }
        /// <summary>The transaction left open, if any (the stand-in's own accessor).</summary>
        public Transaction OpenTransaction => _openTransaction;
    }

    public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Pending = 4, Error = 5, Proceed = 6 }

    /// <summary>
    /// A change to the document. Start opens it, Commit keeps the changes, RollBack (or Dispose
    /// without Commit) undoes every change made since Start, newest first.
    /// </summary>
    public partial class Transaction : IDisposable
    {
        private readonly List<Action> _undo = new List<Action>();
        private string _name;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            _name = name;
        }
        public Document Document { get; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public string GetName() => _name;
        public bool HasStarted() => Status == TransactionStatus.Started;

        public TransactionStatus Start() => Start(_name);
        public TransactionStatus Start(string name)
        {
            if (Status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (Document._openTransaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            if (string.IsNullOrEmpty(name))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction needs a name.");
            _name = name;
            _undo.Clear();
            Document._openTransaction = this;
            Status = TransactionStatus.Started;
            return Status;
        }

        internal void Record(Action undo) => _undo.Add(undo);

        public TransactionStatus Commit()
        {
            if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            Document._openTransaction = null;
            Document._commandLog?.AddRange(_undo);
            _undo.Clear();
            Status = TransactionStatus.Committed;
            return Status;
        }

        public TransactionStatus RollBack()
        {
            if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            // undo steps may not record again: detach first; they run unchecked (a parameter's setter checks)
            Document._openTransaction = null;
            using (Document.Loading()) for (int i = _undo.Count - 1; i >= 0; i--) _undo[i]();
            _undo.Clear();
            Document._openTransaction = null;
            Status = TransactionStatus.RolledBack;
            return Status;
        }

        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }
    }
}
