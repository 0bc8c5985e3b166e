using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELROLIN.Revit.Tools.LogicClass;

namespace PELROLIN.Revit.Tools.Cmd.Sleeve
{
    /// <summary>
    /// Sleeve options: which run kinds and hosts to treat, penetrating or formed sleeves, forced
    /// insulation and the gaps (mm) around pipes and ducts. The results are read only when bConfirmed
    /// is true (OK).
    /// </summary>
    public class FormSleeve : Form
    {
        public bool bConfirmed = false;
        public List<string> lstInsulationTargets = new List<string>();
        public List<string> lstSleeveTargets = new List<string>();
        public double dPipeOffsetValue = 0;
        public double dDuctOffsetValue = 0;

        public Label label3;
        private readonly CheckedListBox clbInsulation = new CheckedListBox { Name = "clbInsulation", CheckOnClick = true };
        private readonly CheckedListBox clbSleeve = new CheckedListBox { Name = "clbSleeve", CheckOnClick = true };
        private readonly RadioButton rbPenetrate = new RadioButton { Name = "rbPenetrate", Text = "관통형", Checked = true };
        private readonly RadioButton rbFormed = new RadioButton { Name = "rbFormed", Text = "성형" };
        private readonly CheckBox chkInsulation = new CheckBox { Name = "chkInsulation", Text = "강제 보온 적용" };
        private readonly CheckBox chkApplyPipe = new CheckBox { Name = "chkApplyPipe", Text = "배관", Checked = true };
        private readonly CheckBox chkApplyDuct = new CheckBox { Name = "chkApplyDuct", Text = "덕트", Checked = true };
        private readonly CheckBox chkKeepInsulation = new CheckBox { Name = "chkKeepInsulation", Text = "기존 보온 유지", Checked = true };
        private readonly NumericUpDown nudPipeGap = new NumericUpDown { Name = "nudPipeGap", Maximum = 1000, Value = 25 };
        private readonly NumericUpDown nudDuctGap = new NumericUpDown { Name = "nudDuctGap", Maximum = 1000, Value = 50 };

        public FormSleeve(List<string> insulationTargets, List<string> sleeveTargets, TblDataStorage data)
        {
            Text = "슬리브";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(330, 330);

            foreach (string s in insulationTargets) clbInsulation.Items.Add(s, true);
            foreach (string s in sleeveTargets) clbSleeve.Items.Add(s, true);

            label3 = new Label { Name = "label3", Text = "슬리브 대상", Left = 170, Top = 10, Width = 150 };
            Controls.Add(new Label { Text = "보온 대상", Left = 10, Top = 10, Width = 150 });
            Place(clbInsulation, 10, 30, 150, 80);
            Controls.Add(label3);
            Place(clbSleeve, 170, 30, 150, 80);
            Place(rbPenetrate, 10, 120, 100, 22);
            Place(rbFormed, 120, 120, 100, 22);
            Place(chkInsulation, 10, 150, 150, 22);
            Place(chkKeepInsulation, 170, 150, 150, 22);
            Place(chkApplyPipe, 10, 175, 100, 22);
            Place(chkApplyDuct, 120, 175, 100, 22);
            Controls.Add(new Label { Text = "배관 간격(mm)", Left = 10, Top = 212, Width = 150 });
            Place(nudPipeGap, 170, 210, 150, 22);
            Controls.Add(new Label { Text = "덕트 간격(mm)", Left = 10, Top = 242, Width = 150 });
            Place(nudDuctGap, 170, 240, 150, 22);

            Button btnOK = new Button { Name = "btnOK", Text = "확인", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", DialogResult = DialogResult.Cancel };
            Place(btnOK, 150, 290, 80, 28);
            Place(btnCancel, 240, 290, 80, 28);
            btnOK.Click += (s, e) =>
            {
                lstInsulationTargets = clbInsulation.CheckedItems.Cast<string>().ToList();
                lstSleeveTargets = clbSleeve.CheckedItems.Cast<string>().ToList();
                dPipeOffsetValue = (double)nudPipeGap.Value;
                dDuctOffsetValue = (double)nudDuctGap.Value;
                bConfirmed = true;
            };
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void Place(Control c, int left, int top, int width, int height)
        {
            c.SetBounds(left, top, width, height);
            Controls.Add(c);
        }

        /// <summary>True for penetrating sleeves (관통형), false for formed ones (성형).</summary>
        public bool bPenetrate() { return rbPenetrate.Checked; }

        public bool Insulation => chkInsulation.Checked;
        public bool bApplyPipe => chkApplyPipe.Checked;
        public bool bApplyDuct => chkApplyDuct.Checked;
        public bool bKeepInsulation => chkKeepInsulation.Checked;
    }
}
