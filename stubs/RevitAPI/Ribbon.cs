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
        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; Title = name; }
        internal string TabName { get; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (itemData == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("itemData");
            if (_items.Any(i => i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + itemData.Name + " is already in the panel.");
            var item = itemData.CreateItem();
            _items.Add(item);
            return item;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
            => new List<RibbonItem> { AddItem(item1), AddItem(item2) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
            => new List<RibbonItem> { AddItem(item1), AddItem(item2), AddItem(item3) };
        public void AddSeparator() { }
        public void AddSlideOut() { }
        public IList<RibbonItem> GetItems() => _items.ToList();
    }

    public partial class RibbonItem
    {
        internal RibbonItem(RibbonItemData data, RibbonItemType type)
        {
            Name = data.Name; ItemType = type; ToolTip = data.ToolTip; LongDescription = data.LongDescription;
            ItemText = (data as ButtonData)?.Text ?? data.Name;
        }
        public string Name { get; }
        public string ItemText { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public RibbonItemType ItemType { get; }
    }

    public partial class RibbonButton : RibbonItem
    {
        private object _image, _largeImage, _toolTipImage;
        internal RibbonButton(ButtonData data, RibbonItemType type) : base(data, type)
        { _image = data.ImageObject; _largeImage = data.LargeImageObject; _toolTipImage = data.ToolTipImageObject; }
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)_image; set => _image = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)_largeImage; set => _largeImage = value; }
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)_toolTipImage; set => _toolTipImage = value; }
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
        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var b = new PushButton(buttonData);
            _buttons.Add(b);
            return b;
        }
        public IList<PushButton> GetItems() => _buttons.ToList();
        public void AddSeparator() { }
    }

    public partial class SplitButton : PulldownButton
    {
        internal SplitButton(SplitButtonData data) : base(data, RibbonItemType.SplitButton) { }
        public PushButton CurrentButton { get => _current ?? _buttons.FirstOrDefault(); set => _current = value; }
        private PushButton _current;
        public bool IsSynchronizedWithCurrentItem { get; set; } = true;
    }

    public abstract partial class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal abstract RibbonItem CreateItem();
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        internal object ImageObject, LargeImageObject, ToolTipImageObject;
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)ImageObject; set => ImageObject = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)LargeImageObject; set => LargeImageObject = value; }
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)ToolTipImageObject; set => ToolTipImageObject = value; }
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

    public partial class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem CreateItem() => new PulldownButton(this, RibbonItemType.PulldownButton);
    }

    public partial class SplitButtonData : ButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem CreateItem() => new SplitButton(this);
    }
}
