namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    partial class ColorDesignationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorDesignationForm));
            this.gb_SelectCategory = new System.Windows.Forms.GroupBox();
            this.label_Parameter = new System.Windows.Forms.Label();
            this.label_Category = new System.Windows.Forms.Label();
            this.lb_Parameters = new System.Windows.Forms.ListBox();
            this.lb_Category = new System.Windows.Forms.ListBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.btn_Import = new System.Windows.Forms.Button();
            this.btn_Export = new System.Windows.Forms.Button();
            this.btn_Apply = new System.Windows.Forms.Button();
            this.btn_Clear = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.lv_ColorDesignation = new System.Windows.Forms.ListView();
            this.btn_Add = new System.Windows.Forms.Button();
            this.label_FromTo = new System.Windows.Forms.Label();
            this.tb_To = new System.Windows.Forms.TextBox();
            this.tb_From = new System.Windows.Forms.TextBox();
            this.gb_SelectColor = new System.Windows.Forms.GroupBox();
            this.btn_Random = new System.Windows.Forms.Button();
            this.btn_del = new System.Windows.Forms.Button();
            this.rb_Range = new System.Windows.Forms.RadioButton();
            this.rb_Value = new System.Windows.Forms.RadioButton();
            this.gb_SelectCategory.SuspendLayout();
            this.gb_SelectColor.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb_SelectCategory
            // 
            this.gb_SelectCategory.Controls.Add(this.label_Parameter);
            this.gb_SelectCategory.Controls.Add(this.label_Category);
            this.gb_SelectCategory.Controls.Add(this.lb_Parameters);
            this.gb_SelectCategory.Controls.Add(this.lb_Category);
            this.gb_SelectCategory.Location = new System.Drawing.Point(7, 8);
            this.gb_SelectCategory.Name = "gb_SelectCategory";
            this.gb_SelectCategory.Size = new System.Drawing.Size(246, 467);
            this.gb_SelectCategory.TabIndex = 0;
            this.gb_SelectCategory.TabStop = false;
            this.gb_SelectCategory.Text = "필터";
            // 
            // label_Parameter
            // 
            this.label_Parameter.AutoSize = true;
            this.label_Parameter.Location = new System.Drawing.Point(7, 155);
            this.label_Parameter.Name = "label_Parameter";
            this.label_Parameter.Size = new System.Drawing.Size(53, 12);
            this.label_Parameter.TabIndex = 3;
            this.label_Parameter.Text = "매개변수";
            this.label_Parameter.Click += new System.EventHandler(this.label_Parameter_Click);
            // 
            // label_Category
            // 
            this.label_Category.AutoSize = true;
            this.label_Category.Location = new System.Drawing.Point(6, 20);
            this.label_Category.Name = "label_Category";
            this.label_Category.Size = new System.Drawing.Size(53, 12);
            this.label_Category.TabIndex = 2;
            this.label_Category.Text = "카테고리";
            // 
            // lb_Parameters
            // 
            this.lb_Parameters.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lb_Parameters.FormattingEnabled = true;
            this.lb_Parameters.ItemHeight = 20;
            this.lb_Parameters.Location = new System.Drawing.Point(6, 176);
            this.lb_Parameters.Name = "lb_Parameters";
            this.lb_Parameters.Size = new System.Drawing.Size(235, 284);
            this.lb_Parameters.TabIndex = 1;
            this.lb_Parameters.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lb_Parameters_DrawItem);
            this.lb_Parameters.SelectedIndexChanged += new System.EventHandler(this.lb_Parameters_SelectedIndexChanged);
            this.lb_Parameters.SelectedValueChanged += new System.EventHandler(this.lb_Parameters_SelectedValueChanged);
            // 
            // lb_Category
            // 
            this.lb_Category.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lb_Category.FormattingEnabled = true;
            this.lb_Category.ItemHeight = 20;
            this.lb_Category.Location = new System.Drawing.Point(7, 40);
            this.lb_Category.Name = "lb_Category";
            this.lb_Category.Size = new System.Drawing.Size(233, 104);
            this.lb_Category.TabIndex = 0;
            this.lb_Category.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lb_Category_DrawItem);
            this.lb_Category.SelectedIndexChanged += new System.EventHandler(this.lb_Category_SelectedIndexChanged);
            this.lb_Category.SelectedValueChanged += new System.EventHandler(this.lb_Category_SelectedValueChanged);
            // 
            // btn_Import
            // 
            this.btn_Import.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Import.Location = new System.Drawing.Point(116, 481);
            this.btn_Import.Name = "btn_Import";
            this.btn_Import.Size = new System.Drawing.Size(95, 25);
            this.btn_Import.TabIndex = 2;
            this.btn_Import.Text = "가져오기";
            this.btn_Import.UseVisualStyleBackColor = true;
            this.btn_Import.Click += new System.EventHandler(this.btn_Import_Click);
            // 
            // btn_Export
            // 
            this.btn_Export.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Export.Location = new System.Drawing.Point(8, 481);
            this.btn_Export.Name = "btn_Export";
            this.btn_Export.Size = new System.Drawing.Size(102, 25);
            this.btn_Export.TabIndex = 3;
            this.btn_Export.Text = "내보내기";
            this.btn_Export.UseVisualStyleBackColor = true;
            this.btn_Export.Click += new System.EventHandler(this.btn_Export_Click);
            // 
            // btn_Apply
            // 
            this.btn_Apply.Location = new System.Drawing.Point(217, 481);
            this.btn_Apply.Name = "btn_Apply";
            this.btn_Apply.Size = new System.Drawing.Size(95, 25);
            this.btn_Apply.TabIndex = 4;
            this.btn_Apply.Text = "색상 적용";
            this.btn_Apply.UseVisualStyleBackColor = true;
            this.btn_Apply.Click += new System.EventHandler(this.btn_Apply_Click);
            // 
            // btn_Clear
            // 
            this.btn_Clear.Location = new System.Drawing.Point(317, 481);
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Size = new System.Drawing.Size(95, 25);
            this.btn_Clear.TabIndex = 5;
            this.btn_Clear.Text = "색상 제거";
            this.btn_Clear.UseVisualStyleBackColor = true;
            this.btn_Clear.Click += new System.EventHandler(this.btn_Clear_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(415, 481);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(95, 25);
            this.btn_Cancel.TabIndex = 6;
            this.btn_Cancel.Text = "취소";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // lv_ColorDesignation
            // 
            this.lv_ColorDesignation.Font = new System.Drawing.Font("굴림", 10F);
            this.lv_ColorDesignation.FullRowSelect = true;
            this.lv_ColorDesignation.GridLines = true;
            this.lv_ColorDesignation.HideSelection = false;
            this.lv_ColorDesignation.Location = new System.Drawing.Point(8, 109);
            this.lv_ColorDesignation.Name = "lv_ColorDesignation";
            this.lv_ColorDesignation.Size = new System.Drawing.Size(234, 322);
            this.lv_ColorDesignation.TabIndex = 3;
            this.lv_ColorDesignation.UseCompatibleStateImageBehavior = false;
            this.lv_ColorDesignation.View = System.Windows.Forms.View.Details;
            this.lv_ColorDesignation.SelectedIndexChanged += new System.EventHandler(this.lv_ColorDesignation_SelectedIndexChanged);
            this.lv_ColorDesignation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_ColorDesignation_MouseUp);
            // 
            // btn_Add
            // 
            this.btn_Add.Location = new System.Drawing.Point(130, 81);
            this.btn_Add.Name = "btn_Add";
            this.btn_Add.Size = new System.Drawing.Size(112, 22);
            this.btn_Add.TabIndex = 7;
            this.btn_Add.Text = "범위 추가";
            this.btn_Add.UseVisualStyleBackColor = true;
            this.btn_Add.Click += new System.EventHandler(this.btn_Add_Click);
            // 
            // label_FromTo
            // 
            this.label_FromTo.AutoSize = true;
            this.label_FromTo.Location = new System.Drawing.Point(118, 60);
            this.label_FromTo.Name = "label_FromTo";
            this.label_FromTo.Size = new System.Drawing.Size(14, 12);
            this.label_FromTo.TabIndex = 6;
            this.label_FromTo.Text = "~";
            // 
            // tb_To
            // 
            this.tb_To.Location = new System.Drawing.Point(136, 54);
            this.tb_To.Name = "tb_To";
            this.tb_To.Size = new System.Drawing.Size(106, 21);
            this.tb_To.TabIndex = 5;
            // 
            // tb_From
            // 
            this.tb_From.Location = new System.Drawing.Point(8, 54);
            this.tb_From.Name = "tb_From";
            this.tb_From.Size = new System.Drawing.Size(104, 21);
            this.tb_From.TabIndex = 4;
            this.tb_From.TextChanged += new System.EventHandler(this.tb_From_TextChanged);
            // 
            // gb_SelectColor
            // 
            this.gb_SelectColor.Controls.Add(this.btn_Random);
            this.gb_SelectColor.Controls.Add(this.btn_del);
            this.gb_SelectColor.Controls.Add(this.rb_Range);
            this.gb_SelectColor.Controls.Add(this.rb_Value);
            this.gb_SelectColor.Controls.Add(this.lv_ColorDesignation);
            this.gb_SelectColor.Controls.Add(this.btn_Add);
            this.gb_SelectColor.Controls.Add(this.label_FromTo);
            this.gb_SelectColor.Controls.Add(this.tb_From);
            this.gb_SelectColor.Controls.Add(this.tb_To);
            this.gb_SelectColor.Location = new System.Drawing.Point(259, 8);
            this.gb_SelectColor.Name = "gb_SelectColor";
            this.gb_SelectColor.Size = new System.Drawing.Size(250, 467);
            this.gb_SelectColor.TabIndex = 1;
            this.gb_SelectColor.TabStop = false;
            this.gb_SelectColor.Text = "색상 지정";
            // 
            // btn_Random
            // 
            this.btn_Random.Location = new System.Drawing.Point(8, 435);
            this.btn_Random.Name = "btn_Random";
            this.btn_Random.Size = new System.Drawing.Size(234, 25);
            this.btn_Random.TabIndex = 7;
            this.btn_Random.Text = "색상 랜덤 지정";
            this.btn_Random.UseVisualStyleBackColor = true;
            this.btn_Random.Click += new System.EventHandler(this.btn_Random_Click);
            // 
            // btn_del
            // 
            this.btn_del.Location = new System.Drawing.Point(8, 81);
            this.btn_del.Name = "btn_del";
            this.btn_del.Size = new System.Drawing.Size(116, 22);
            this.btn_del.TabIndex = 12;
            this.btn_del.Text = "선택한 범위 삭제";
            this.btn_del.UseVisualStyleBackColor = true;
            this.btn_del.Click += new System.EventHandler(this.btn_del_Click);
            // 
            // rb_Range
            // 
            this.rb_Range.AutoSize = true;
            this.rb_Range.Location = new System.Drawing.Point(143, 29);
            this.rb_Range.Name = "rb_Range";
            this.rb_Range.Size = new System.Drawing.Size(87, 16);
            this.rb_Range.TabIndex = 11;
            this.rb_Range.TabStop = true;
            this.rb_Range.Text = "범위로 지정";
            this.rb_Range.UseVisualStyleBackColor = true;
            this.rb_Range.Click += new System.EventHandler(this.rb_Range_Click);
            // 
            // rb_Value
            // 
            this.rb_Value.AutoSize = true;
            this.rb_Value.Location = new System.Drawing.Point(17, 29);
            this.rb_Value.Name = "rb_Value";
            this.rb_Value.Size = new System.Drawing.Size(87, 16);
            this.rb_Value.TabIndex = 10;
            this.rb_Value.TabStop = true;
            this.rb_Value.Text = "값으로 지정";
            this.rb_Value.UseVisualStyleBackColor = true;
            this.rb_Value.Click += new System.EventHandler(this.rb_Value_Click);
            // 
            // ColorDesignationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(515, 513);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Clear);
            this.Controls.Add(this.btn_Apply);
            this.Controls.Add(this.btn_Export);
            this.Controls.Add(this.btn_Import);
            this.Controls.Add(this.gb_SelectColor);
            this.Controls.Add(this.gb_SelectCategory);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorDesignationForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "카테고리별 색상 지정";
            this.Load += new System.EventHandler(this.ColorDesignationForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorDesignationForm_KeyDown);
            this.gb_SelectCategory.ResumeLayout(false);
            this.gb_SelectCategory.PerformLayout();
            this.gb_SelectColor.ResumeLayout(false);
            this.gb_SelectColor.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gb_SelectCategory;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label label_Parameter;
        private System.Windows.Forms.Label label_Category;
        private System.Windows.Forms.ListBox lb_Parameters;
        private System.Windows.Forms.ListBox lb_Category;

        private System.Windows.Forms.Button btn_Import;
        private System.Windows.Forms.Button btn_Export;
        private System.Windows.Forms.Button btn_Apply;
        private System.Windows.Forms.Button btn_Clear;
        private System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.ListView lv_ColorDesignation;
        private System.Windows.Forms.Button btn_Add;
        private System.Windows.Forms.Label label_FromTo;
        private System.Windows.Forms.TextBox tb_To;
        private System.Windows.Forms.TextBox tb_From;
        private System.Windows.Forms.GroupBox gb_SelectColor;

        private System.Windows.Forms.RadioButton rb_Range;
        private System.Windows.Forms.RadioButton rb_Value;
        private System.Windows.Forms.Button btn_del;
        private System.Windows.Forms.Button btn_Random;
    }
}
