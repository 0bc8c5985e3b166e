// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): element collectors and filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Finds elements of a document (or of what a view shows) that pass every filter applied.</summary>
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _doc;
        private readonly ElementId _viewId;
        private readonly List<Func<Element, bool>> _filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            _doc = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
        }
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            if (!(document.GetElement(viewId) is View))
                throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
            _viewId = viewId;
        }
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var set = new HashSet<ElementId>(elementIds);
            _filters.Add(e => set.Contains(e.Id));
            _idsGiven = true;
        }
        private bool _idsGiven;

        public FilteredElementCollector OfClass(Type type)
        {
            if (type == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("type");
            _filters.Add(e => type.IsInstanceOfType(e));
            return this;
        }
        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            _filters.Add(e => e.BuiltInCategoryValue == category);
            return this;
        }
        public FilteredElementCollector OfCategoryId(ElementId categoryId)
        {
            _filters.Add(e => e.BuiltInCategoryValue != BuiltInCategory.INVALID && (int)e.BuiltInCategoryValue == categoryId.IntegerValue);
            return this;
        }
        public FilteredElementCollector WhereElementIsElementType() { _filters.Add(e => e is ElementType); return this; }
        public FilteredElementCollector WhereElementIsNotElementType() { _filters.Add(e => !(e is ElementType)); return this; }
        public FilteredElementCollector WhereElementIsViewIndependent() { _filters.Add(e => e.OwnerViewId == ElementId.InvalidElementId); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            if (filter == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("filter");
            _filters.Add(e => filter.PassesFilter(e));
            return this;
        }
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude)
        {
            var set = new HashSet<ElementId>(idsToExclude ?? new List<ElementId>());
            _filters.Add(e => !set.Contains(e.Id));
            return this;
        }
        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            var mine = Collect().Select(e => e.Id).ToList();
            var theirs = other.Collect().Select(e => e.Id).ToList();
            var all = new HashSet<ElementId>(mine.Concat(theirs));
            _filters.Clear();
            _filters.Add(e => all.Contains(e.Id));
            return this;
        }
        public FilteredElementCollector IntersectWith(FilteredElementCollector other)
        {
            var theirs = new HashSet<ElementId>(other.Collect().Select(e => e.Id));
            _filters.Add(e => theirs.Contains(e.Id));
            return this;
        }

        private IEnumerable<Element> Collect()
        {
            if (_filters.Count == 0 && !_idsGiven)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The collector does not have a filter applied. Extraction or iteration of elements is not permitted without a filter.");
            IEnumerable<Element> all = _doc.AllElements;
            if (_viewId != null)
            {
                var view = (View)_doc.GetElement(_viewId);
                all = all.Where(e => view.Shows(e));
            }
            return all.Where(e => _filters.All(f => f(e))).ToList();
        }

        public IList<Element> ToElements() => Collect().ToList();
        public ICollection<ElementId> ToElementIds() => Collect().Select(e => e.Id).ToList();
        public Element FirstElement() => Collect().FirstOrDefault();
        public ElementId FirstElementId() => Collect().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Collect().Count();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Collect().ToList());
        public FilteredElementIdIterator GetElementIdIterator() => new FilteredElementIdIterator(Collect().Select(e => e.Id).ToList());
        public IEnumerator<Element> GetEnumerator() => Collect().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly List<Element> _items; private int _i = -1;
        internal FilteredElementIterator(List<Element> items) { _items = items; }
        public Element Current => _i >= 0 && _i < _items.Count ? _items[_i] : null;
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _items.Count;
        public void Reset() => _i = -1;
        public bool IsDone() => _i >= _items.Count;
        public void Dispose() { }
    }

    public partial class FilteredElementIdIterator : IEnumerator<ElementId>
    {
        private readonly List<ElementId> _items; private int _i = -1;
        internal FilteredElementIdIterator(List<ElementId> items) { _items = items; }
        public ElementId Current => _i >= 0 && _i < _items.Count ? _items[_i] : null;
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _items.Count;
        public void Reset() => _i = -1;
        public void Dispose() { }
    }

    public abstract partial class ElementFilter
    {
        protected ElementFilter(bool inverted) { Inverted = inverted; }
        public bool Inverted { get; }
        protected abstract bool Test(Element e);
        public bool PassesFilter(Element element) => Test(element) != Inverted;
        public bool PassesFilter(Document document, ElementId elementId) => PassesFilter(document.GetElement(elementId));
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly int _cat;
        public ElementCategoryFilter(BuiltInCategory category) : this(category, false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : base(inverted) { _cat = (int)category; }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) : base(inverted) { _cat = categoryId.IntegerValue; }
        public ElementId CategoryId => new ElementId(_cat);
        protected override bool Test(Element e) => e.BuiltInCategoryValue != BuiltInCategory.INVALID && (int)e.BuiltInCategoryValue == _cat;
    }

    public partial class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<int> _cats;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted) : base(inverted) { _cats = new HashSet<int>(categories.Select(c => (int)c)); }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) : base(false) { _cats = new HashSet<int>(categoryIds.Select(c => c.IntegerValue)); }
        protected override bool Test(Element e) => e.BuiltInCategoryValue != BuiltInCategory.INVALID && _cats.Contains((int)e.BuiltInCategoryValue);
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) : base(inverted) { _type = type; }
        protected override bool Test(Element e) => _type.IsInstanceOfType(e);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter() : base(false) { }
        public ElementIsElementTypeFilter(bool inverted) : base(inverted) { }
        protected override bool Test(Element e) => e is ElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> _f;
        public LogicalOrFilter(ElementFilter a, ElementFilter b) : base(false) { _f = new List<ElementFilter> { a, b }; }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false) { _f = filters.ToList(); }
        protected override bool Test(Element e) => _f.Any(f => f.PassesFilter(e));
    }

    public partial class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> _f;
        public LogicalAndFilter(ElementFilter a, ElementFilter b) : base(false) { _f = new List<ElementFilter> { a, b }; }
        public LogicalAndFilter(IList<ElementFilter> filters) : base(false) { _f = filters.ToList(); }
        protected override bool Test(Element e) => _f.All(f => f.PassesFilter(e));
    }
}
