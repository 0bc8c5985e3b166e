// Plain stand-in for DevExpress.Utils.Layout.TablePanel (DevExpress is not available here): a WinForms TableLayoutPanel whose Rows/Columns keep its RowStyles/ColumnStyles.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public enum TablePanelEntityStyle { Absolute, Relative, AutoSize }

    public abstract class TablePanelEntity
    {
        protected TablePanelEntity(TablePanelEntityStyle style, float size, bool visible = true) { Style = style; Size = size; Visible = visible; }
        public TablePanelEntityStyle Style { get; set; }
        public float Size { get; set; }
        public bool Visible { get; set; }
        public object Tag { get; set; }
        internal SizeType SizeType => Style == TablePanelEntityStyle.Absolute ? SizeType.Absolute : Style == TablePanelEntityStyle.Relative ? SizeType.Percent : SizeType.AutoSize;
    }

    public class TablePanelRow : TablePanelEntity
    {
        public TablePanelRow(TablePanelEntityStyle style, float height) : base(style, height) { }
        public TablePanelRow(TablePanelEntityStyle style, float height, bool visible) : base(style, height, visible) { }
    }

    public class TablePanelColumn : TablePanelEntity
    {
        public TablePanelColumn(TablePanelEntityStyle style, float width) : base(style, width) { }
    }

    public class TablePanelRowCollection : Collection<TablePanelRow>
    {
        private readonly TablePanel _panel;
        internal TablePanelRowCollection(TablePanel panel) { _panel = panel; }
        public TablePanelRow Add(TablePanelEntityStyle style, float height, bool visible)
        {
            var row = new TablePanelRow(style, height, visible);
            Add(row);
            return row;
        }
        public void AddRange(TablePanelRow[] rows) { foreach (var r in rows) Add(r); }
        /// <summary>
        /// Each row's Style and Size are copied into a RowStyle only when the row is inserted, and
        /// Visible never reaches the panel. A row marked hidden therefore still takes space, and
        /// later changes to a row don't resize it. In DevExpress, the panel's layout follows its
        /// rows' settings.
        /// </summary>
        protected override void InsertItem(int index, TablePanelRow item)
        {
            base.InsertItem(index, item);
            _panel.RowStyles.Insert(index, new RowStyle(item.SizeType, item.Size));
            _panel.RowCount = Count;
        }
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _panel.RowStyles.RemoveAt(index);
            _panel.RowCount = Count;
        }
    }

    public class TablePanelColumnCollection : Collection<TablePanelColumn>
    {
        private readonly TablePanel _panel;
        internal TablePanelColumnCollection(TablePanel panel) { _panel = panel; }
        public void AddRange(TablePanelColumn[] columns) { foreach (var c in columns) Add(c); }
        /// <summary>
        /// As with rows, a column's Style and Size are copied once on insert and later changes to
        /// the column are not applied.
        /// </summary>
        protected override void InsertItem(int index, TablePanelColumn item)
        {
            base.InsertItem(index, item);
            _panel.ColumnStyles.Insert(index, new ColumnStyle(item.SizeType, item.Size));
            _panel.ColumnCount = Count;
        }
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _panel.ColumnStyles.RemoveAt(index);
            _panel.ColumnCount = Count;
        }
    }

    public class TablePanel : TableLayoutPanel, ISupportInitialize
    {
        public TablePanel()
        {
            Rows = new TablePanelRowCollection(this);
            Columns = new TablePanelColumnCollection(this);
        }
        public TablePanelRowCollection Rows { get; }
        public TablePanelColumnCollection Columns { get; }
        public void SetCell(Control control, int row, int column) => SetCellPosition(control, new TableLayoutPanelCellPosition(column, row));
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);
    }
}
