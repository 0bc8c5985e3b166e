using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace PELROLIN
{
    /// <summary>
    /// 배수 연결 dialog: the layout (0 = T1 티 마주보기, 1 = T2 티 직각보기, 2 = Y1 Y 마주보기, 3 = Y2 Y 직각보기),
    /// the branch length D1 (mm) and the Y fitting family.
    /// </summary>
    public class Form_DrainConnect : System.Windows.Forms.Form
    {
        public List<FamilySymbol> YFamSymLst { get; set; } = new List<FamilySymbol>();
        public Document document { get; set; }
        public int Rad_Idx = 0;
        public double m_D1 = 100;
        public string m_YFamName = "";

        private readonly RadioButton[] rads = new RadioButton[4];
        private readonly TextBox txt_D1 = new TextBox { Name = "txt_D1", Text = "100", Left = 120, Top = 130, Width = 150 };
        private readonly ComboBox cmb_YFam = new ComboBox { Name = "cmb_YFam", Left = 120, Top = 160, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };

        public Form_DrainConnect()
        {
            Text = "배수 연결";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(290, 240);
            string[] names = { "T1 (티 마주보기)", "T2 (티 직각보기)", "Y1 (Y 마주보기)", "Y2 (Y 직각보기)" };
            for (int i = 0; i < 4; i++)
            {
                rads[i] = new RadioButton { Name = "rad" + (i + 1), Text = names[i], Left = 15, Top = 10 + 28 * i, Width = 250 };
                Controls.Add(rads[i]);
            }
            rads[0].Checked = true;
            Controls.Add(new Label { Text = "D1 (mm)", Left = 15, Top = 133, Width = 100 });
            Controls.Add(txt_D1);
            Controls.Add(new Label { Text = "Y 패밀리", Left = 15, Top = 163, Width = 100 });
            Controls.Add(cmb_YFam);
            Button btnOK = new Button { Name = "btnOK", Text = "확인", Left = 110, Top = 200, Width = 75 };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", Left = 195, Top = 200, Width = 75, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Load += (s, e) =>
            {
                foreach (string fam in YFamSymLst.Select(x => x.FamilyName).Distinct()) cmb_YFam.Items.Add(fam);
                if (cmb_YFam.Items.Count > 0) cmb_YFam.SelectedIndex = 0;
            };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double d1;
            if (!double.TryParse(txt_D1.Text, out d1) || d1 <= 0)
            {
                MessageBox.Show("D1 값을 확인하십시오.", "오류");
                return;
            }
            Rad_Idx = Array.FindIndex(rads, r => r.Checked);
            m_D1 = d1;
            m_YFamName = cmb_YFam.SelectedItem as string ?? "";
            DialogResult = DialogResult.OK;
        }
    }
}
