using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using WELBENO.Utils;

namespace PELROLIN.Revit.Tools.Cmd.PipeMatchInterval
{
    /// <summary>
    /// 배관 간격 dialog: the clear interval between pipes (mm), the direction (0 = horizontal, 1 = vertical)
    /// and each picked pipe's insulation thickness (mm), starting from its current one.
    /// </summary>
    public class SetOffset : System.Windows.Forms.Form
    {
        public Document doc { get; set; }
        public double offsetValue = 100;
        public int m_RadIdx = 0;
        public bool isConfirmed = false;

        private readonly TextBox txt_Offset = new TextBox { Name = "txt_Offset", Text = "100", Left = 130, Top = 12, Width = 120 };
        private readonly RadioButton rad_Horizontal = new RadioButton { Name = "rad_Horizontal", Text = "수평", Left = 15, Top = 45, Width = 100, Checked = true };
        private readonly RadioButton rad_Vertical = new RadioButton { Name = "rad_Vertical", Text = "수직", Left = 130, Top = 45, Width = 100 };
        private readonly DataGridView grid_Insulation = new DataGridView
        {
            Name = "grid_Insulation", Left = 15, Top = 80, Width = 360, Height = 160,
            AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
        };
        private readonly List<MovePipeInfo> infos = new List<MovePipeInfo>();

        public SetOffset()
        {
            Text = "배관 간격";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(390, 290);
            Controls.Add(new Label { Text = "간격 (mm)", Left = 15, Top = 15, Width = 110 });
            Controls.Add(txt_Offset);
            Controls.Add(rad_Horizontal);
            Controls.Add(rad_Vertical);
            grid_Insulation.Columns.Add("Pipe", "배관");
            grid_Insulation.Columns.Add("OuterDia", "외경 (mm)");
            grid_Insulation.Columns.Add("Insulation", "보온 두께 (mm)");
            grid_Insulation.Columns[0].ReadOnly = grid_Insulation.Columns[1].ReadOnly = true;
            Controls.Add(grid_Insulation);
            Button btnOK = new Button { Name = "btnOK", Text = "확인", Left = 210, Top = 252, Width = 75 };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", Left = 295, Top = 252, Width = 75, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Load += SetOffset_Load;
        }

        private void SetOffset_Load(object sender, EventArgs e)
        {
            // the picked pipes (with the reference pipe when it was picked too)
            infos.AddRange(global::PELROLIN.PipeMatchInterval.mpiList);
            foreach (MovePipeInfo mpi in infos)
            {
                mpi.UserInsultionThick = mpi.InsultionThick;
                string name = doc?.GetElement(mpi.PipeToMove.Id)?.Name ?? "";
                grid_Insulation.Rows.Add(mpi.PipeToMove.Id.IntegerValue + " " + name, Math.Round(mpi.OuterDia, 1), Math.Round(mpi.InsultionThick, 1));
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double interval;
            if (!double.TryParse(txt_Offset.Text, out interval))
            {
                MessageBox.Show("간격을 확인하십시오.", "오류");
                return;
            }
            List<double> thick = new List<double>();
            foreach (DataGridViewRow row in grid_Insulation.Rows)
            {
                double t;
                if (!double.TryParse(Convert.ToString(row.Cells[2].Value), out t) || t < 0)
                {
                    MessageBox.Show("보온 두께를 확인하십시오.", "오류");
                    return;
                }
                thick.Add(t);
            }
            for (int i = 0; i < infos.Count; i++)
                if (Math.Abs(thick[i] - Math.Round(infos[i].InsultionThick, 1)) > 1e-9) infos[i].UserInsultionThick = thick[i];
            offsetValue = interval;
            m_RadIdx = rad_Vertical.Checked ? 1 : 0;
            isConfirmed = true;
            DialogResult = DialogResult.OK;
        }
    }
}
