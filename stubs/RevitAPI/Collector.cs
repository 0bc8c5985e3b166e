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

        public FilteredElementCollector OfClass(Type type)
        {
            if (type == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("type");
            // Any type is accepted here and matched with IsInstanceOfType, subclasses included.
            // Revit throws ArgumentException for types its class filter cannot use, such as
            // element subclasses that exist only in the API.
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
        public FilteredElementCollector WhereElementIsNotElementType() { _filters.Add(e => !(e is ElementType)); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            if (filter == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("filter");
            _filters.Add(e => filter.PassesFilter(e));
            return this;
        }

        private IEnumerable<Element> Collect()
        {
            if (_filters.Count == 0)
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
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Collect().ToList());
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
        public void Dispose() { }
    }

    public abstract partial class ElementFilter
    {
        protected ElementFilter(bool inverted) { Inverted = inverted; }
        public bool Inverted { get; }
        protected abstract bool Test(Element e);
        public bool PassesFilter(Element element) => Test(element) != Inverted;
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly int _cat;
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) : base(inverted) { _cat = categoryId.IntegerValue; }
        protected override bool Test(Element e) => e.BuiltInCategoryValue != BuiltInCategory.INVALID && (int)e.BuiltInCategoryValue == _cat;
    }
}
