// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): the ribbon (tabs, panels, buttons).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public enum RibbonItemType { PushButton = 0, PulldownButton = 1, SplitButton = 2, ToggleButton = 3, RadioButtonGroup = 4, ComboBoxMember = 5, ComboBox = 6, TextBox = 7 }

    public partial class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();
        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; }
        internal string TabName { get; }
        public string Name { get; set; }

        /// <summary>
        /// In this stub, AddItem only builds the item from its data and records it in the panel's
        /// in-memory list; Revit itself would place a button on its ribbon. A null argument or a
        /// name already in the panel throws before anything is added, and GetItems hands back a
        /// copy of the list.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (itemData == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("itemData");
            if (_items.Any(i => i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + itemData.Name + " is already in the panel.");
            var item = itemData.CreateItem();
            _items.Add(item);
            return item;
        }
        public IList<RibbonItem> GetItems() => _items.ToList();
    }

    public partial class RibbonItem
    {
        internal RibbonItem(RibbonItemData data, RibbonItemType type)
        {
            Name = data.Name; ItemType = type;
            ItemText = (data as ButtonData)?.Text ?? data.Name;
        }
        public string Name { get; }
        public string ItemText { get; set; }
        public bool Enabled { get; set; } = true;
        public RibbonItemType ItemType { get; }
    }

    public partial class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data, RibbonItemType type) : base(data, type) { }
    }

    public partial class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data, RibbonItemType.PushButton)
        {
            AssemblyName = data.AssemblyName; ClassName = data.ClassName; AvailabilityClassName = data.AvailabilityClassName;
        }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public partial class PulldownButton : RibbonButton
    {
        internal readonly List<PushButton> _buttons = new List<PushButton>();
        internal PulldownButton(ButtonData data, RibbonItemType type) : base(data, type) { }
        public IList<PushButton> GetItems() => _buttons.ToList();
    }

    public partial class SplitButton : PulldownButton
    {
        internal SplitButton(ButtonData data) : base(data, RibbonItemType.SplitButton) { }
    }

    public abstract partial class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; set; }
        internal abstract RibbonItem CreateItem();
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
    }

    public partial class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem CreateItem() => new PushButton(this);
    }
}
