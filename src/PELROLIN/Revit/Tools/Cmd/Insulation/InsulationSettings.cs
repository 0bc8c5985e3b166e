using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools.LogicClass;
using WELBENO.Utils;

namespace PELROLIN.Revit.Tools.Cmd.Insulation
{
    /// <summary>
    /// 보온재 설정: for the chosen category, per pipe type and duct type the insulation type and
    /// thickness (mm), per pipe bore the thickness (mm), and whether to keep existing insulation
    /// and apply to pipes / ducts. It edits a copy of the table; OK hands the copy back in
    /// <see cref="PipeData"/> and makes the category the one applied.
    /// </summary>
    public class InsulationSettings : Form
    {
        public TblDataStorage PipeData = new TblDataStorage();
        public bool bKeepInsulation = false;
        public bool bApplyPipe = true;
        public bool bApplyDuct = true;

        private string m_category = null;
        private readonly ComboBox cmbCategory = new ComboBox { Name = "cmbCategory", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly DataGridView gridPipe = NewGrid("gridPipe");
        private readonly DataGridView gridBore = NewGrid("gridBore");
        private readonly DataGridView gridDuct = NewGrid("gridDuct");
        private readonly CheckBox chkKeep = new CheckBox { Name = "chkKeep", Text = "기존 보온재 유지", AutoSize = true };
        private readonly CheckBox chkApplyPipe = new CheckBox { Name = "chkApplyPipe", Text = "배관 적용", Checked = true, AutoSize = true };
        private readonly CheckBox chkApplyDuct = new CheckBox { Name = "chkApplyDuct", Text = "덕트 적용", Checked = true, AutoSize = true };

        public InsulationSettings(Document doc, UIDocument uidoc, List<PipeType> pipeTypes, List<DuctType> ductTypes,
            List<PipeInsulationType> pipeInsulationTypes, List<DuctInsulationType> ductInsulationTypes,
            TblDataStorage data, ref TblInsulationType pipeInsulList, ref TblInsulationType ductInsulList)
        {
            PipeData.LoadJson(data.toJson());
            AddColumns(gridPipe, "배관 타입", pipeInsulList);
            gridBore.Columns.Add("colType", "배관 타입");
            gridBore.Columns.Add("colDiameter", "관경(mm)");
            gridBore.Columns.Add("colThickness", "두께(mm)");
            gridBore.Columns["colType"].ReadOnly = gridBore.Columns["colDiameter"].ReadOnly = true;
            AddColumns(gridDuct, "덕트 타입", ductInsulList);

            Text = "보온재 설정";
            Width = 760; Height = 620;
            StartPosition = FormStartPosition.CenterScreen;
            TableLayoutPanel grids = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            grids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55));
            grids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45));
            grids.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
            grids.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
            grids.Controls.Add(gridPipe, 0, 0);
            grids.Controls.Add(gridBore, 1, 0);
            grids.Controls.Add(gridDuct, 0, 1);
            grids.SetColumnSpan(gridDuct, 2);

            Button btnOK = new Button { Name = "btnOK", Text = "확인", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", DialogResult = DialogResult.Cancel };
            btnOK.Click += (s, e) =>
            {
                Store();
                bKeepInsulation = chkKeep.Checked;
                bApplyPipe = chkApplyPipe.Checked;
                bApplyDuct = chkApplyDuct.Checked;
                if (m_category != null) Reg.setReg("welbenoInsulationDefaultType", m_category);
            };
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            bottom.Controls.AddRange(new Control[] { chkKeep, chkApplyPipe, chkApplyDuct, btnOK, btnCancel });
            Controls.Add(grids);
            Controls.Add(cmbCategory);
            Controls.Add(bottom);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            cmbCategory.Items.AddRange(PipeData.GetTable().Keys.ToArray());
            cmbCategory.SelectedIndexChanged += (s, e) => { Store(); Fill((string)cmbCategory.SelectedItem); };
            string current = Reg.getReg("welbenoInsulationDefaultType");
            if (cmbCategory.Items.Count > 0)
                cmbCategory.SelectedItem = cmbCategory.Items.Contains(current) ? current : cmbCategory.Items[0];
        }

        private static DataGridView NewGrid(string name)
        {
            DataGridView g = new DataGridView { Name = name, Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            g.DataError += (s, e) => { e.ThrowException = false; };
            return g;
        }

        private static void AddColumns(DataGridView g, string typeHeader, TblInsulationType insulList)
        {
            g.Columns.Add("colType", typeHeader);
            g.Columns["colType"].ReadOnly = true;
            DataGridViewComboBoxColumn ins = new DataGridViewComboBoxColumn { Name = "colInsulation", HeaderText = "보온재 타입" };
            ins.Items.AddRange(insulList.GetTable().Select(x => (object)x.strType).ToArray());
            g.Columns.Add(ins);
            g.Columns.Add("colThickness", "두께(mm)");
        }

        /// <summary>Shows the rows of a category.</summary>
        private void Fill(string category)
        {
            m_category = category;
            gridPipe.Rows.Clear(); gridBore.Rows.Clear(); gridDuct.Rows.Clear();
            if (category == null) return;
            foreach (DataStorage ds in PipeData.GetTable(category, true))
            {
                gridPipe.Rows[gridPipe.Rows.Add(ds.strType, ds.strLaggingType, ds.dblLaggingThickness)].Tag = ds;
                foreach (PipeDiameterOfThickness b in ds.BoreList)
                    gridBore.Rows[gridBore.Rows.Add(ds.strType, b.nDiameter, b.dblThickness)].Tag = b;
            }
            foreach (DataStorage ds in PipeData.GetTable(category, false))
                gridDuct.Rows[gridDuct.Rows.Add(ds.strType, ds.strLaggingType, ds.dblLaggingThickness)].Tag = ds;
        }

        /// <summary>Takes the shown values back into the table.</summary>
        private void Store()
        {
            gridPipe.EndEdit(); gridBore.EndEdit(); gridDuct.EndEdit();
            foreach (DataGridView g in new[] { gridPipe, gridDuct })
                foreach (DataGridViewRow r in g.Rows)
                {
                    DataStorage ds = (DataStorage)r.Tag;
                    if (r.Cells["colInsulation"].Value != null) ds.strLaggingType = r.Cells["colInsulation"].Value.ToString();
                    ds.dblLaggingThickness = Number(r.Cells["colThickness"].Value, ds.dblLaggingThickness);
                }
            foreach (DataGridViewRow r in gridBore.Rows)
            {
                PipeDiameterOfThickness b = (PipeDiameterOfThickness)r.Tag;
                b.dblThickness = Number(r.Cells["colThickness"].Value, b.dblThickness);
            }
        }

        private static double Number(object value, double old)
        {
            double d;
            return double.TryParse(Convert.ToString(value), out d) && d >= 0 ? d : old;
        }
    }
}
