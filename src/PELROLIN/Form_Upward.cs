/*
 * Collects the settings for an upward sprinkler connection in a modal dialog. The caller fills the
 * public fields, including the m_HgtLst height list, before showing the form, and Form_Upward_Load
 * copies them, or values saved earlier through WELBENO.Utils.Reg, into the text boxes. Each
 * TextChanged handler parses its box back into a field. For D, tolerance and reducer length, the
 * handler also writes the value to the registry so it is restored next time. On confirm,
 * button1_Click checks every height in m_HgtLst against the branch height and keeps the dialog
 * open if one is too low.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

// ReSharper disable IdentifierTypo
namespace PELROLIN
{
    public partial class Form_Upward : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each of these five properties reads and writes its public m_ field directly, so setting
        /// either the property or the field changes the same value.
        /// </summary>
        public double MainHeight
        {
            get { return m_MainHgt; }
            set { m_MainHgt = value; }
        }
        public double BranchHeight
        {
            get { return m_BranchHgt; }
            set { m_BranchHgt = value; }
        }
        public double CapDist
        {
            get { return m_D; }
            set { m_D = value; }
        }
        public double SpkrTol
        {
            get { return m_Tolerance; }
            set { m_Tolerance = value; }
        }
        public double TeeReducerDist
        {
            get { return m_ReducerDist; }
            set { m_ReducerDist = value; }
        }
        //원본 폼에서 작동하도록 퍼블릭으로 변수 선언
        public double m_D = 0; //스프링클러 D-D 치수
        public double m_MainHgt = 0; //교차배관 높이
        public double m_BranchHgt = 0; //가지배관 높이
        public double m_Tolerance = 0; //스프링클러 허용 오차
        public double m_ReducerDist = 0; //T분기 레듀셔 길이
        /// <summary>
        /// Heights are treated as feet: button1_Click converts each one to millimetres before
        /// comparing. An empty list passes the check.
        /// </summary>
        public List<double> m_HgtLst = new List<double>();

        public Form_Upward()
        {
            InitializeComponent();
        }

        private void Form_Upward_Load(object sender, EventArgs e)
        {
            // KeyPreview lets Form_Upward_KeyDown see Escape and Enter even while a text box has
            // focus.
            KeyPreview = true;
            // The main height box is disabled in the designer, so it only shows the value the
            // caller supplied.
            txt_mainHgt.Text = Convert.ToString(m_MainHgt);
            txt_branchHgt.Text = Convert.ToString(m_BranchHgt);
            // An empty stored value means nothing was saved yet, so the caller's m_D is saved as
            // the default. In both branches, assigning txt_D.Text fires txt_D_TextChanged, which
            // parses the text into CapDist and writes it back. A parsable stored value therefore
            // overrides the caller's m_D.
            if (WELBENO.Utils.Reg.getReg("Up_D") == "")
            {
                WELBENO.Utils.Reg.setReg("Up_D", Convert.ToString(m_D));
                txt_D.Text = Convert.ToString(m_D);
            }
            else
            {
                txt_D.Text = WELBENO.Utils.Reg.getReg("Up_D");
            }
            
            // Same default-or-restore pattern as Up_D, applied to the tolerance and then to the
            // reducer length.
            if (WELBENO.Utils.Reg.getReg("Up_Tol") == "")
            {
                WELBENO.Utils.Reg.setReg("Up_Tol", Convert.ToString(m_Tolerance));
                txt_Tolerance.Text = Convert.ToString(m_Tolerance);
            }
            else
            {
                txt_Tolerance.Text = WELBENO.Utils.Reg.getReg("Up_Tol");
            }
            
            //2024.01.23 플로어(배관) 레듀셔 박스 추가
            if (WELBENO.Utils.Reg.getReg("Up_ReducerDist") == "")
            {
                WELBENO.Utils.Reg.setReg("Up_ReducerDist", Convert.ToString(m_ReducerDist));
                txt_Up_TeeReducerLen.Text = Convert.ToString(m_ReducerDist);
            }
            else
            {
                txt_Up_TeeReducerLen.Text = WELBENO.Utils.Reg.getReg("Up_ReducerDist");
            }
        }
        private void txt_branchHgt_TextChanged(object sender, EventArgs e)
        {
            // The branch height is kept only in the field and never saved to the registry. Text
            // that does not parse leaves the previous value.
            if (txt_branchHgt.Text == "")
                return;

            double val;
            if (double.TryParse(txt_branchHgt.Text, out val))
                m_BranchHgt = val;
        }

        private void txt_D_TextChanged(object sender, EventArgs e)
        {
            if (txt_D.Text == "")
                return;

            double val;
            // Unparsable text returns before the registry write, so the last good value stays
            // saved.
            if (!double.TryParse(txt_D.Text, out val))
                return;
            CapDist = val;
            //레지스트리에 저장
            WELBENO.Utils.Reg.setReg("Up_D", CapDist.ToString());
        }
        private void txt_Tolerance_TextChanged(object sender, EventArgs e)
        {
            if(txt_Tolerance.Text == "")
                return;

            double val;
            if (!double.TryParse(txt_Tolerance.Text, out val))
                return;
            SpkrTol = val;
            //레지스트리에 저장
            WELBENO.Utils.Reg.setReg("Up_Tol", Convert.ToString(SpkrTol));
        }
        //2024.01.23 플로어(배관) 레듀셔 박스 추가
        private void txt_Up_TeeReducerLen_TextChanged(object sender, EventArgs e)
        {
            if (txt_Up_TeeReducerLen.Text == "")
                return;

            double val;
            if (!double.TryParse(txt_Up_TeeReducerLen.Text, out val))
                return;
            TeeReducerDist = val;
            //레지스트리에 저장
            WELBENO.Utils.Reg.setReg("Up_ReducerDist", Convert.ToString(TeeReducerDist));
        }

        /// <summary>
        /// button1 carries DialogResult.OK, so the form closes after this handler unless it resets
        /// DialogResult. Example: m_BranchHgt 3000 gives a limit of 3060, and a height converting
        /// to 3050.123 mm is below it. The message then shows, DialogResult becomes None and the
        /// dialog stays open. The loop stops at the first failing height, so only one message
        /// appears.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            foreach (double number in m_HgtLst)
            {
                double branchHgt = m_BranchHgt + 60; //배관 중심으로 배치하기 위함
                double sprhgt = Math.Round(WELBENO.Utils.Unit.FeetToMM(number), 3);
                //스프링클러 높이가 가지배관보다 작을 경우 if문 실행.
                if (sprhgt < branchHgt)
                {
                    System.Windows.Forms.MessageBox.Show(@"스프링클러 헤드가 가지배관 높이보다 낮아 작도할 수 없습니다.", @"오류");
                    DialogResult = System.Windows.Forms.DialogResult.None;
                    break; //루프가 많으니 break해서 빠져나가자.
                }
            }
        }

        private void Form_Upward_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                // OK is set first so the form closes as OK when every height passes; button1_Click
                // resets it to None when a height fails.
                DialogResult = DialogResult.OK;
                button1_Click(this, EventArgs.Empty);
            }
        }

        private void txt_branchHgt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only character codes 48 to 57 (the digits), 8 (backspace) and 46 (the point) get
            // through; any other key is swallowed. A point is also refused when the box is empty
            // or already holds one, so the text never starts with a point or holds two.
            int chr = e.KeyChar;
            if ((chr < 48 || chr > 57) && chr != 8 && chr != 46)
                e.Handled = true;
            if (chr == '.')
                if (string.IsNullOrEmpty(txt_branchHgt.Text) || txt_branchHgt.Text.Contains('.'))
                    e.Handled = true;
        }

        /// <summary>
        /// Same key filter as txt_branchHgt_KeyPress, checked against txt_D's own text.
        /// </summary>
        private void txt_D_KeyPress(object sender, KeyPressEventArgs e)
        {
            int chr = e.KeyChar;
            if ((chr < 48 || chr > 57) && chr != 8 && chr != 46)
                e.Handled = true;
            if (chr == '.')
                if (string.IsNullOrEmpty(txt_D.Text) || txt_D.Text.Contains('.'))
                    e.Handled = true;
        }
        private void txt_Tolerance_KeyPress(object sender, KeyPressEventArgs e)
        {
            int chr = e.KeyChar;
            if ((chr < 48 || chr > 57) && chr != 8 && chr != 46)
                e.Handled = true;
            if (chr == '.')
                if (string.IsNullOrEmpty(txt_Tolerance.Text) || txt_Tolerance.Text.Contains('.'))
                    e.Handled = true;
        }
        //2024.01.23 플로어(배관) 레듀셔 박스 추가
        private void txt_Up_TeeReducerLen_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same key filter again, so all four editable boxes accept the same characters.
            int chr = e.KeyChar;
            if ((chr < 48 || chr > 57) && chr != 8 && chr != 46)
                e.Handled = true;
            if (chr == '.')
                if (string.IsNullOrEmpty(txt_Up_TeeReducerLen.Text) || txt_Up_TeeReducerLen.Text.Contains('.'))
                    e.Handled = true;
        }
    }
}
