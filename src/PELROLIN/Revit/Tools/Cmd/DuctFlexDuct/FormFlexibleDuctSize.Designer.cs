using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

namespace PELROLIN.Revit.Tools.Cmd.DuctFlexDuct
{
    public class FormFlexibleDuctSize : System.Windows.Forms.Form
    {
        public double Diameter { get; set; }
        private Autodesk.Revit.UI.UIDocument m_rvtUIDoc;

        private Autodesk.Revit.DB.Document m_rvtDoc;

        private Autodesk.Revit.ApplicationServices.Application m_rvtApp;

        private EnumAvoidObstructionType m_AvoidObstructinType;

        #region Component Designer generated code

        private Label label1;
        private ComboBox comboBoxDuctSize;       

        private System.ComponentModel.IContainer components = null;

        public FormFlexibleDuctSize(UIApplication uiapp)
        {
            InitializeComponent();
            this.m_rvtApp = uiapp.Application;
            this.m_rvtUIDoc = uiapp.ActiveUIDocument;
            this.m_rvtDoc = this.m_rvtUIDoc.Document;

            this.m_rvtDoc = this.m_rvtUIDoc.Document;
        }

        private void FormFlexibleDuctSize_Load(object sender, EventArgs e)
        {
            ListDuctSizes(m_rvtDoc);
            if (comboBoxDuctSize.Items.Count > 0)
            {
                string ductsize = WELBENO.Utils.Reg.getReg("FormFlexibleDuctSize");
                if (string.IsNullOrEmpty(ductsize))
                {
                    comboBoxDuctSize.SelectedIndex = 0;
                }
                else
                {
                    int index = comboBoxDuctSize.FindStringExact(ductsize);
                    if (index != -1)
                        comboBoxDuctSize.SelectedIndex = index;
                }
            }
        }

        private void ListDuctSizes(Document doc)
        {
            DuctSizeSettings settings = DuctSizeSettings.GetDuctSizeSettings(doc);
            Units units = new Units(UnitSystem.Imperial);
            foreach (var typeSetting in settings)
            {
                if (DuctShape.Round != typeSetting.Key)
                {
                    continue;
                }

                foreach (var mEPSize in typeSetting.Value)
                {
                    string Size = UnitFormatUtils.Format(units, SpecTypeId.DuctSize, mEPSize.NominalDiameter, false);
                    this.comboBoxDuctSize.Items.Add(Size);
                }
            }
        }

        private void comboBoxDuctSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            Units units = new Units(UnitSystem.Imperial);
            double diameter = 0;
            if (UnitFormatUtils.TryParse(units, SpecTypeId.DuctSize, this.comboBoxDuctSize.Text, out diameter))
            {
                this.Diameter = diameter;
                WELBENO.Utils.Reg.setReg("FormFlexibleDuctSize", this.comboBoxDuctSize.Text);
            }
            this.m_rvtUIDoc.RefreshActiveView();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {           
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxDuctSize = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "지름";
            // 
            // comboBoxDuctSize
            // 
            this.comboBoxDuctSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDuctSize.FormattingEnabled = true;
            this.comboBoxDuctSize.Location = new System.Drawing.Point(83, 25);
            this.comboBoxDuctSize.Name = "comboBoxDuctSize";
            this.comboBoxDuctSize.Size = new System.Drawing.Size(121, 21);
            this.comboBoxDuctSize.TabIndex = 1;
            this.comboBoxDuctSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxDuctSize_SelectedIndexChanged);
            // 
            // FormFlexibleDuctSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(245, 71);
            this.Controls.Add(this.comboBoxDuctSize);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormFlexibleDuctSize";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "플렉시블 덕트 원형";
            this.Load += new System.EventHandler(this.FormFlexibleDuctSize_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
