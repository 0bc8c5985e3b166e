/*
 * Shows a Windows Forms dialog inside Revit that collects pipe rack placement settings: the
 * install basis (level or structure), the support type and the rack end margin. On load it shows
 * the active view's level, fills the level list with every Level in the document, and preselects
 * the level of MinOffPipe or, if that is null, of MaxDiaPipe. It also restores the support type,
 * margin and install basis from Reg. Handlers write each choice back to Reg as it changes, and the
 * install basis on the placement button or Enter. The values stay in the public fields for whoever
 * shows the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using WELBENO.Utils;
using System.Linq;

namespace PELROLIN
{
    public class Form_PipeRack : System.Windows.Forms.Form
    {
        private Document Document { get; set; }

        /// <summary>
        /// Load and getLevel use this without a null check, so it must be set before the form is
        /// shown.
        /// </summary>
        public ExternalCommandData revit;     
        public Level level; 
        /// <summary>
        /// Holds the combo index of the chosen level, which follows the order that getLevel
        /// returns.
        /// </summary>
        public int m_Extend;
        public string m_LvlSet;
        public string m_LvlCurrent;
        public double m_MarginDist;
        /// <summary>
        /// 0 is guide shoe, 1 is U-bolt and 2 is none; the value is mirrored to the Reg key
        /// "Rack_Type".
        /// </summary>
        public int m_SupportType = 0;        

        double m_offset;

        Pipe m_MaxPipe = null;
        Pipe m_MinPipe = null;

        /// <summary>
        /// InitializeComponent has already wired the handlers, so checking the structure button
        /// here runs its handler and disables the level combo. The parameterless constructor skips
        /// this, which leaves the combo enabled and Document unset.
        /// </summary>
        public Form_PipeRack(Document doc)
        {
            InitializeComponent();
            Document = doc;
            radioButtonInstallTypeStructure.Checked = true;
        }

        public double Offset
        {
            get { return m_offset; }

            set { m_offset = value; }
        }


        public Pipe MaxDiaPipe
        {
            get { return m_MaxPipe; }

            set { m_MaxPipe = value; }
        }

        public Pipe MinOffPipe
            {
            get { return m_MinPipe; }

            set { m_MinPipe = value; }
        }

    
        public Form_PipeRack()
        {
            InitializeComponent();            
        }

        private void Form_PipeRack_Load(object sender, EventArgs e)
        {
            KeyPreview = true;

            UIApplication app = revit.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            Document doc = uidoc.Document;
            // GenLevel is null for views with no generating level; the text then shows "Unknown".
            Level level = doc.ActiveView.GenLevel;
            List<Element> levelList = null;
                   
                        
            if (level != null)
            {
                txt_CurrentLevel.Text = level.Name;                
                m_LvlCurrent = level.Name;
            }
            else
            {
                txt_CurrentLevel.Text = "Unknown";                
                m_LvlCurrent = "Unknown";
            }
            levelList = getLevel();

            foreach (Element e1 in levelList)
            {
                Level mylevel = e1 as Level;
                combo_SetLevel.Items.Add(mylevel.Name);
            }

            Level pipeLevel = null;

            // MinOffPipe takes precedence. When it is null, MaxDiaPipe is dereferenced, so at
            // least one of the two must be set.
            if (MinOffPipe != null)   pipeLevel = MinOffPipe.ReferenceLevel;
            else   pipeLevel = MaxDiaPipe.ReferenceLevel;

            if (pipeLevel != null)
            {
                foreach (Level e1 in levelList)
                {
                    if (pipeLevel.Name == e1.Name)
                    {
                        // FindString returns the first item that starts with the text. With levels
                        // "1F" and "1F Mezz", the name "1F" matches the first item in the list.
                        // Setting SelectedIndex raises SelectedIndexChanged, which fills m_Extend
                        // and m_LvlSet.
                        int index = combo_SetLevel.FindString(e1.Name);
                        if (index != -1)
                        {
                            combo_SetLevel.SelectedIndex = index;
                            break;
                        }
                    }
                }
            }         
            else
            {
                // With no pipe level, the first level in the list is selected.
                combo_SetLevel.SelectedIndex = 0;
            }

            // Empty 일 때
            if (Reg.getReg("Rack_Type") == "")
            {
                // An empty value means nothing is stored yet. Writing 0 back gives later reads a
                // value, though no type button is checked on this path.
                m_SupportType = 0;
                Reg.setReg("Rack_Type", m_SupportType.ToString());
            }
            else
            {
                string strTemp = Reg.getReg("Rack_Type");
                // A non-numeric stored value throws here. A number outside 0 to 2 checks no type
                // button but stays in m_SupportType.
                m_SupportType = int.Parse(strTemp);
                // Setting Checked runs the matching handler, which saves the same value back to
                // Reg.
                if (m_SupportType == 0) rad_guideShoe.Checked = true;
                else if (m_SupportType == 1) rad_Ubolt.Checked = true;
                else if (m_SupportType == 2) radNon.Checked = true;
            }

            // Assigning the text raises TextChanged, which parses it again and stores it. With no
            // stored value, "200" is written to Reg as soon as the form loads.
            if (Reg.getReg("Rack_MarginDist") != "" || Reg.getReg("Rack_MarginDist") != string.Empty)
            {
             
                m_MarginDist = Convert.ToDouble(Reg.getReg("Rack_MarginDist"));
                txt_RackMarginDist.Text = m_MarginDist.ToString();
            }
            else
            {
                txt_RackMarginDist.Text = "200";
                m_MarginDist = 200;
            }
            string installBase = Reg.getReg("PipeRackInstallBase");
            if (!string.IsNullOrEmpty(installBase))
            {
                // Only an exact match with the Level name selects the level basis. Any other
                // non-empty value selects structure, and an empty value keeps the constructor's
                // default.
                if (installBase.CompareTo(EnumPipeRackInstallBase.Level.ToString()) == 0) radioButtonInstallTypeLevel.Checked = true;
                else  radioButtonInstallTypeStructure.Checked = true;
            }

        }

        private void combo_SetLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_Extend = combo_SetLevel.SelectedIndex;
            // Runs on programmatic selection in Load as well as on user picks.
            m_LvlSet = combo_SetLevel.SelectedItem.ToString();
        }

        /// <summary>
        /// Owner-drawn because DrawMode is OwnerDrawFixed. It draws names right-aligned and
        /// vertically centred, in HighlightText when the item is selected.
        /// </summary>
        private void combo_SetLevel_DrawItem(object sender, DrawItemEventArgs e)
        {
       
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                // Always draw the background
                e.DrawBackground();

                if (e.Index < 0)
                {
                    // An index below zero means there is no item to draw, so only the background
                    // is painted.
                    return;
                }
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Far;

                // Determine the forecolor based on whether or not the item is selected   
                Brush brush = new SolidBrush(cb.ForeColor);
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    brush = System.Drawing.SystemBrushes.HighlightText;

                // Draw the text
                e.Graphics.DrawString(cb.Items[e.Index].ToString(), cb.Font, brush, e.Bounds, sf);
            }
        }

        /// <summary>
        /// Empty text keeps the previous m_MarginDist. Typing "1", "5", "0" stores 1, 15 and then
        /// 150, each also saved to Reg.
        /// </summary>
        private void txt_RackMarginDist_TextChanged(object sender, EventArgs e)
        {
            if (txt_RackMarginDist.Text == "")
            {
                return;
            }
            double dist;
            if (txt_RackMarginDist.Text != "-" && double.TryParse(txt_RackMarginDist.Text, out dist))
            {
                m_MarginDist = dist;
                Reg.setReg("Rack_MarginDist", txt_RackMarginDist.Text.ToString());
            }
                       
        }

        /// <summary>
        /// CheckedChanged also fires when this button is unchecked, and the handler does not test
        /// Checked, so it writes 0 then too. The two handlers below behave the same way.
        /// </summary>
        private void rad_guideShoe_CheckedChanged(object sender, EventArgs e)
        {
            m_SupportType = 0;
            Reg.setReg("Rack_Type", m_SupportType.ToString());
        }

        private void rad_Ubolt_CheckedChanged(object sender, EventArgs e)
        {
            m_SupportType = 1;
            Reg.setReg("Rack_Type", m_SupportType.ToString());
        }

        private void radNon_CheckedChanged(object sender, EventArgs e)
        {
            m_SupportType = 2;
            Reg.setReg("Rack_Type", m_SupportType.ToString());
        }

        /// <summary>
        /// The level combo is enabled only for the level basis. m_LvlSet keeps its last value
        /// either way.
        /// </summary>
        private void radioButtonInstallTypeLevel_CheckedChanged(object sender, EventArgs e)
        {
            combo_SetLevel.Enabled = true;
        }

        private void radioButtonInstallTypeStructrue_CheckedChanged(object sender, EventArgs e)
        {
            combo_SetLevel.Enabled = false;
        }

        private void buttonPlacement_Click(object sender, EventArgs e)
        {
            // The install base is stored on this click. Closing with Enter through KeyDown runs
            // it too.
            if (radioButtonInstallTypeStructure.Checked) Reg.setReg("PipeRackInstallBase", EnumPipeRackInstallBase.Structure.ToString());
            else Reg.setReg("PipeRackInstallBase", EnumPipeRackInstallBase.Level.ToString());
        }

       
        private void Form_PipeRack_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                // Setting DialogResult closes a modal form without raising the button's Click, so
                // the handler is called first to save the install basis. KeyPreview, set in Load,
                // lets the form see Enter and Escape before the focused control does.
                buttonPlacement_Click(buttonPlacement, EventArgs.Empty);
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Allows digits (48 to 57), backspace (8) and "." (46). A "." is blocked when the text is
        /// empty or already contains one, so "12" then "." gives "12.", and a second "." is
        /// rejected.
        /// </summary>
        private void txt_RackMarginDist_KeyPress(object sender, KeyPressEventArgs e)
        {
            int keyAscii = (int)e.KeyChar;
            // 허용할 문자에 대한 예외 처리
            if ((keyAscii < 48 || keyAscii > 57) && keyAscii != 8 && keyAscii != 46)
                e.Handled = true; // 입력 차단

            if (keyAscii == 46) // "." 문자에 대한 예외 처리
            { 
                if (string.IsNullOrEmpty(txt_RackMarginDist.Text) || txt_RackMarginDist.Text.Contains('.'))
                        e.Handled = true; // 입력 차단
            }

        }

        /// <summary>
        /// Collects every Level element in the document, in the collector's order, for Load to list
        /// by name.
        /// </summary>
        private List<Element> getLevel()
        {
            this.Hide();
            UIApplication app = revit.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            Document doc = uidoc.Document;
            Autodesk.Revit.DB.View curView = doc.ActiveView;
            ElementId levelId = null;
            List<Element> levelList = new List<Element>();
            
            Parameter sysname = curView.LookupParameter("Associated Level");

            FilteredElementCollector levelCollector = new FilteredElementCollector(doc);                      
            ICollection<Element> levelElems = levelCollector.OfClass(typeof(Level)).ToElements();
            foreach(Element e in levelElems)
            {
                Level level = e as Level;
                levelList.Add(level);
            }

            return levelList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // components is never assigned in InitializeComponent, so only the base disposal does
            // work here.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every handler. Property sets made after this call therefore
        /// raise events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_PipeRack));
            this.combo_SetLevel = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonInstallTypeLevel = new System.Windows.Forms.RadioButton();
            this.radioButtonInstallTypeStructure = new System.Windows.Forms.RadioButton();
            this.txt_CurrentLevel = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonPlacement = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radNon = new System.Windows.Forms.RadioButton();
            this.rad_guideShoe = new System.Windows.Forms.RadioButton();
            this.rad_Ubolt = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_RackMarginDist = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // combo_SetLevel
            // 
            this.combo_SetLevel.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.combo_SetLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo_SetLevel.FormattingEnabled = true;
            this.combo_SetLevel.Location = new System.Drawing.Point(93, 54);
            this.combo_SetLevel.Name = "combo_SetLevel";
            this.combo_SetLevel.Size = new System.Drawing.Size(100, 22);
            this.combo_SetLevel.TabIndex = 5;
            this.combo_SetLevel.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.combo_SetLevel_DrawItem);
            this.combo_SetLevel.SelectedIndexChanged += new System.EventHandler(this.combo_SetLevel_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonInstallTypeLevel);
            this.groupBox1.Controls.Add(this.radioButtonInstallTypeStructure);
            this.groupBox1.Controls.Add(this.txt_CurrentLevel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.combo_SetLevel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(218, 115);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "가대 설치 기준";
            // 
            // radioButtonInstallTypeLevel
            // 
            this.radioButtonInstallTypeLevel.AutoSize = true;
            this.radioButtonInstallTypeLevel.Location = new System.Drawing.Point(15, 55);
            this.radioButtonInstallTypeLevel.Name = "radioButtonInstallTypeLevel";
            this.radioButtonInstallTypeLevel.Size = new System.Drawing.Size(47, 16);
            this.radioButtonInstallTypeLevel.TabIndex = 9;
            this.radioButtonInstallTypeLevel.TabStop = true;
            this.radioButtonInstallTypeLevel.Text = "레벨";
            this.radioButtonInstallTypeLevel.UseVisualStyleBackColor = true;
            this.radioButtonInstallTypeLevel.CheckedChanged += new System.EventHandler(this.radioButtonInstallTypeLevel_CheckedChanged);
            // 
            // radioButtonInstallTypeStructure
            // 
            this.radioButtonInstallTypeStructure.AutoSize = true;
            this.radioButtonInstallTypeStructure.Location = new System.Drawing.Point(15, 89);
            this.radioButtonInstallTypeStructure.Name = "radioButtonInstallTypeStructure";
            this.radioButtonInstallTypeStructure.Size = new System.Drawing.Size(59, 16);
            this.radioButtonInstallTypeStructure.TabIndex = 8;
            this.radioButtonInstallTypeStructure.TabStop = true;
            this.radioButtonInstallTypeStructure.Text = "구조체";
            this.radioButtonInstallTypeStructure.UseVisualStyleBackColor = true;
            this.radioButtonInstallTypeStructure.CheckedChanged += new System.EventHandler(this.radioButtonInstallTypeStructrue_CheckedChanged);
            // 
            // txt_CurrentLevel
            // 
            this.txt_CurrentLevel.Enabled = false;
            this.txt_CurrentLevel.Location = new System.Drawing.Point(93, 23);
            this.txt_CurrentLevel.Name = "txt_CurrentLevel";
            this.txt_CurrentLevel.Size = new System.Drawing.Size(100, 21);
            this.txt_CurrentLevel.TabIndex = 7;
            this.txt_CurrentLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "현재 Level";
            // 
            // buttonPlacement
            // 
            this.buttonPlacement.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonPlacement.Location = new System.Drawing.Point(105, 200);
            this.buttonPlacement.Name = "buttonPlacement";
            this.buttonPlacement.Size = new System.Drawing.Size(125, 23);
            this.buttonPlacement.TabIndex = 7;
            this.buttonPlacement.Text = "배치";
            this.buttonPlacement.UseVisualStyleBackColor = true;
            this.buttonPlacement.Click += new System.EventHandler(this.buttonPlacement_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radNon);
            this.groupBox2.Controls.Add(this.rad_guideShoe);
            this.groupBox2.Controls.Add(this.rad_Ubolt);
            this.groupBox2.Location = new System.Drawing.Point(236, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(98, 115);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "타입";
            // 
            // radNon
            // 
            this.radNon.AutoSize = true;
            this.radNon.Location = new System.Drawing.Point(17, 89);
            this.radNon.Name = "radNon";
            this.radNon.Size = new System.Drawing.Size(47, 16);
            this.radNon.TabIndex = 2;
            this.radNon.TabStop = true;
            this.radNon.Text = "없음";
            this.radNon.UseVisualStyleBackColor = true;
            this.radNon.CheckedChanged += new System.EventHandler(this.radNon_CheckedChanged);
            // 
            // rad_guideShoe
            // 
            this.rad_guideShoe.AutoSize = true;
            this.rad_guideShoe.Location = new System.Drawing.Point(17, 24);
            this.rad_guideShoe.Name = "rad_guideShoe";
            this.rad_guideShoe.Size = new System.Drawing.Size(75, 16);
            this.rad_guideShoe.TabIndex = 1;
            this.rad_guideShoe.TabStop = true;
            this.rad_guideShoe.Text = "가이드 슈";
            this.rad_guideShoe.UseVisualStyleBackColor = true;
            this.rad_guideShoe.CheckedChanged += new System.EventHandler(this.rad_guideShoe_CheckedChanged);
            // 
            // rad_Ubolt
            // 
            this.rad_Ubolt.AutoSize = true;
            this.rad_Ubolt.Location = new System.Drawing.Point(17, 55);
            this.rad_Ubolt.Name = "rad_Ubolt";
            this.rad_Ubolt.Size = new System.Drawing.Size(61, 16);
            this.rad_Ubolt.TabIndex = 0;
            this.rad_Ubolt.TabStop = true;
            this.rad_Ubolt.Text = "U-볼트";
            this.rad_Ubolt.UseVisualStyleBackColor = true;
            this.rad_Ubolt.CheckedChanged += new System.EventHandler(this.rad_Ubolt_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.txt_RackMarginDist);
            this.groupBox3.Location = new System.Drawing.Point(12, 133);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(322, 61);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(249, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "mm";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(35, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "가대 말단 거리";
            // 
            // txt_RackMarginDist
            // 
            this.txt_RackMarginDist.Location = new System.Drawing.Point(143, 20);
            this.txt_RackMarginDist.Name = "txt_RackMarginDist";
            this.txt_RackMarginDist.Size = new System.Drawing.Size(100, 21);
            this.txt_RackMarginDist.TabIndex = 8;
            this.txt_RackMarginDist.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txt_RackMarginDist.TextChanged += new System.EventHandler(this.txt_RackMarginDist_TextChanged);
            this.txt_RackMarginDist.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_RackMarginDist_KeyPress);
            // 
            // Form_PipeRack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(345, 237);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.buttonPlacement);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_PipeRack";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "하단가대설치";
            this.Load += new System.EventHandler(this.Form_PipeRack_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_PipeRack_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox combo_SetLevel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txt_CurrentLevel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonPlacement;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rad_guideShoe;
        private System.Windows.Forms.RadioButton rad_Ubolt;
        private System.Windows.Forms.RadioButton radNon;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_RackMarginDist;
        private System.Windows.Forms.RadioButton radioButtonInstallTypeLevel;
        private System.Windows.Forms.RadioButton radioButtonInstallTypeStructure;
    }
}
