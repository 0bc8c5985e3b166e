using System;
using System.Windows.Forms;

namespace PELROLIN.Revit.Tools.Cmd.DuctOffsetConnect
{
    /// <summary>덕트 옵셋 dialog: the angle (degrees) of the S-offset fitting.</summary>
    public class AngleSelect : System.Windows.Forms.Form
    {
        public double inputValue = 45;
        public bool isConfirmed = false;

        private readonly TextBox txt_Angle = new TextBox { Name = "txt_Angle", Text = "45", Left = 110, Top = 15, Width = 100 };

        public AngleSelect()
        {
            Text = "덕트 옵셋";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(230, 90);
            Controls.Add(new Label { Text = "각도 (°)", Left = 15, Top = 18, Width = 90 });
            Controls.Add(txt_Angle);
            Button btnOK = new Button { Name = "btnOK", Text = "확인", Left = 55, Top = 52, Width = 75 };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", Left = 140, Top = 52, Width = 75, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double angle;
            if (!double.TryParse(txt_Angle.Text, out angle) || angle <= 0 || angle >= 90)
            {
                MessageBox.Show("각도를 확인하십시오.", "오류");
                return;
            }
            inputValue = angle;
            isConfirmed = true;
            DialogResult = DialogResult.OK;
        }
    }
}
