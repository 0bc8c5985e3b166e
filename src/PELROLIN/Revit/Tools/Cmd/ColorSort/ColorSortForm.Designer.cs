using CategoryInfo = PELROLIN.Revit.Tools.Cmd.Filter.CategoryInfo;

namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    partial class ColorSortForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gb_Filter;
        private System.Windows.Forms.DataGridView dgv_Parameter;
        private System.Windows.Forms.Label label_Parameter;
        private System.Windows.Forms.DataGridView dgv_Category;
        private System.Windows.Forms.Label label_Categry;
        private System.Windows.Forms.GroupBox gb_SelColor;
        private System.Windows.Forms.Button btn_Random;
        private System.Windows.Forms.DataGridView dgv_SelectColorByValue;
        private System.Windows.Forms.BindingSource CatInfoBindingSource;
        private System.Windows.Forms.BindingSource ParamInfoBindingSource;
        private System.Windows.Forms.BindingSource ValueBindingSource;
        private System.Windows.Forms.BindingSource categoryInfoBindingSource;
        private System.Windows.Forms.BindingSource ShowValueBindingSource;
        private System.Windows.Forms.TabControl tc_SelectMod;
        private System.Windows.Forms.TabPage Value;
        private System.Windows.Forms.TabPage Range;
        private System.Windows.Forms.DataGridView dgv_SelectColorByRange;
        private System.Windows.Forms.BindingSource selectColorByRangeBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn selColDataGridViewTextBoxColumn;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorSortForm));
            this.gb_Filter = new System.Windows.Forms.GroupBox();
            this.dgv_Parameter = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parameterIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParamInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label_Parameter = new System.Windows.Forms.Label();
            this.dgv_Category = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.integerIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CatInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label_Categry = new System.Windows.Forms.Label();
            this.gb_SelColor = new System.Windows.Forms.GroupBox();
            this.btn_Random = new System.Windows.Forms.Button();
            this.tc_SelectMod = new System.Windows.Forms.TabControl();
            this.Value = new System.Windows.Forms.TabPage();
            this.dgv_SelectColorByValue = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ShowValueBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.Range = new System.Windows.Forms.TabPage();
            this.dgv_SelectColorByRange = new System.Windows.Forms.DataGridView();
            this.SelCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selectColorByRangeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btn_Close = new System.Windows.Forms.Button();
            this.btn_Confirm = new System.Windows.Forms.Button();
            this.btn_Import = new System.Windows.Forms.Button();
            this.btn_Export = new System.Windows.Forms.Button();
            this.ValueBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.categoryInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gb_Filter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Parameter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ParamInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Category)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CatInfoBindingSource)).BeginInit();
            this.gb_SelColor.SuspendLayout();
            this.tc_SelectMod.SuspendLayout();
            this.Value.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SelectColorByValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ShowValueBindingSource)).BeginInit();
            this.Range.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SelectColorByRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectColorByRangeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValueBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // gb_Filter
            // 
            this.gb_Filter.Controls.Add(this.dgv_Parameter);
            this.gb_Filter.Controls.Add(this.label_Parameter);
            this.gb_Filter.Controls.Add(this.dgv_Category);
            this.gb_Filter.Controls.Add(this.label_Categry);
            this.gb_Filter.Location = new System.Drawing.Point(10, 12);
            this.gb_Filter.Name = "gb_Filter";
            this.gb_Filter.Size = new System.Drawing.Size(280, 587);
            this.gb_Filter.TabIndex = 0;
            this.gb_Filter.TabStop = false;
            this.gb_Filter.Text = " 필터";
            // 
            // dgv_Parameter
            // 
            this.dgv_Parameter.AllowUserToAddRows = false;
            this.dgv_Parameter.AllowUserToDeleteRows = false;
            this.dgv_Parameter.AllowUserToResizeColumns = false;
            this.dgv_Parameter.AllowUserToResizeRows = false;
            this.dgv_Parameter.AutoGenerateColumns = false;
            this.dgv_Parameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Parameter.ColumnHeadersVisible = false;
            this.dgv_Parameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.parameterIdDataGridViewTextBoxColumn,
            this.paramValueDataGridViewTextBoxColumn});
            this.dgv_Parameter.DataSource = this.ParamInfoBindingSource;
            this.dgv_Parameter.Location = new System.Drawing.Point(6, 246);
            this.dgv_Parameter.MultiSelect = false;
            this.dgv_Parameter.Name = "dgv_Parameter";
            this.dgv_Parameter.ReadOnly = true;
            this.dgv_Parameter.RowHeadersVisible = false;
            this.dgv_Parameter.RowTemplate.Height = 23;
            this.dgv_Parameter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_Parameter.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_Parameter.Size = new System.Drawing.Size(267, 335);
            this.dgv_Parameter.TabIndex = 3;
            this.dgv_Parameter.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_Parameter_CellClick);
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn3.HeaderText = "Name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // parameterIdDataGridViewTextBoxColumn
            // 
            this.parameterIdDataGridViewTextBoxColumn.DataPropertyName = "ParameterId";
            this.parameterIdDataGridViewTextBoxColumn.HeaderText = "ParameterId";
            this.parameterIdDataGridViewTextBoxColumn.Name = "parameterIdDataGridViewTextBoxColumn";
            this.parameterIdDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // paramValueDataGridViewTextBoxColumn
            // 
            this.paramValueDataGridViewTextBoxColumn.DataPropertyName = "ParamValue";
            this.paramValueDataGridViewTextBoxColumn.HeaderText = "ParamValue";
            this.paramValueDataGridViewTextBoxColumn.Name = "paramValueDataGridViewTextBoxColumn";
            this.paramValueDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ParamInfoBindingSource
            // 
            this.ParamInfoBindingSource.DataSource = typeof(ParameterInfo);
            // 
            // label_Parameter
            // 
            this.label_Parameter.AutoSize = true;
            this.label_Parameter.Location = new System.Drawing.Point(4, 220);
            this.label_Parameter.Name = "label_Parameter";
            this.label_Parameter.Size = new System.Drawing.Size(53, 12);
            this.label_Parameter.TabIndex = 2;
            this.label_Parameter.Text = "매개변수";
            // 
            // dgv_Category
            // 
            this.dgv_Category.AllowUserToAddRows = false;
            this.dgv_Category.AllowUserToDeleteRows = false;
            this.dgv_Category.AllowUserToResizeColumns = false;
            this.dgv_Category.AllowUserToResizeRows = false;
            this.dgv_Category.AutoGenerateColumns = false;
            this.dgv_Category.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Category.ColumnHeadersVisible = false;
            this.dgv_Category.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn2,
            this.integerIdDataGridViewTextBoxColumn});
            this.dgv_Category.DataSource = this.CatInfoBindingSource;
            this.dgv_Category.Location = new System.Drawing.Point(8, 42);
            this.dgv_Category.Name = "dgv_Category";
            this.dgv_Category.ReadOnly = true;
            this.dgv_Category.RowHeadersVisible = false;
            this.dgv_Category.RowTemplate.Height = 23;
            this.dgv_Category.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_Category.Size = new System.Drawing.Size(265, 164);
            this.dgv_Category.TabIndex = 1;
            this.dgv_Category.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_Category_CellClick);
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn2.HeaderText = "Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // integerIdDataGridViewTextBoxColumn
            // 
            this.integerIdDataGridViewTextBoxColumn.DataPropertyName = "IntegerId";
            this.integerIdDataGridViewTextBoxColumn.HeaderText = "IntegerId";
            this.integerIdDataGridViewTextBoxColumn.Name = "integerIdDataGridViewTextBoxColumn";
            this.integerIdDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // CatInfoBindingSource
            // 
            this.CatInfoBindingSource.DataSource = typeof(CategoryInfo);
            // 
            // label_Categry
            // 
            this.label_Categry.AutoSize = true;
            this.label_Categry.Location = new System.Drawing.Point(6, 21);
            this.label_Categry.Name = "label_Categry";
            this.label_Categry.Size = new System.Drawing.Size(53, 12);
            this.label_Categry.TabIndex = 0;
            this.label_Categry.Text = "카테고리";
            // 
            // gb_SelColor
            // 
            this.gb_SelColor.Controls.Add(this.btn_Random);
            this.gb_SelColor.Controls.Add(this.tc_SelectMod);
            this.gb_SelColor.Location = new System.Drawing.Point(296, 12);
            this.gb_SelColor.Name = "gb_SelColor";
            this.gb_SelColor.Size = new System.Drawing.Size(309, 587);
            this.gb_SelColor.TabIndex = 1;
            this.gb_SelColor.TabStop = false;
            this.gb_SelColor.Text = "색상 지정";
            // 
            // btn_Random
            // 
            this.btn_Random.Location = new System.Drawing.Point(7, 552);
            this.btn_Random.Name = "btn_Random";
            this.btn_Random.Size = new System.Drawing.Size(296, 27);
            this.btn_Random.TabIndex = 11;
            this.btn_Random.Text = "색상 랜덤 지정";
            this.btn_Random.UseVisualStyleBackColor = true;
            this.btn_Random.Click += new System.EventHandler(this.btn_Random_Click);
            // 
            // tc_SelectMod
            // 
            this.tc_SelectMod.Controls.Add(this.Value);
            this.tc_SelectMod.Controls.Add(this.Range);
            this.tc_SelectMod.Location = new System.Drawing.Point(7, 20);
            this.tc_SelectMod.Name = "tc_SelectMod";
            this.tc_SelectMod.SelectedIndex = 0;
            this.tc_SelectMod.Size = new System.Drawing.Size(296, 528);
            this.tc_SelectMod.TabIndex = 0;
            this.tc_SelectMod.SelectedIndexChanged += new System.EventHandler(this.tc_SelectMod_SelectedIndexChanged);
            // 
            // Value
            // 
            this.Value.Controls.Add(this.dgv_SelectColorByValue);
            this.Value.Location = new System.Drawing.Point(4, 22);
            this.Value.Name = "Value";
            this.Value.Padding = new System.Windows.Forms.Padding(3);
            this.Value.Size = new System.Drawing.Size(288, 502);
            this.Value.TabIndex = 0;
            this.Value.Text = "값으로 지정";
            this.Value.UseVisualStyleBackColor = true;
            // 
            // dgv_SelectColorByValue
            // 
            this.dgv_SelectColorByValue.AllowUserToAddRows = false;
            this.dgv_SelectColorByValue.AllowUserToDeleteRows = false;
            this.dgv_SelectColorByValue.AllowUserToResizeColumns = false;
            this.dgv_SelectColorByValue.AllowUserToResizeRows = false;
            this.dgv_SelectColorByValue.AutoGenerateColumns = false;
            this.dgv_SelectColorByValue.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_SelectColorByValue.ColumnHeadersVisible = false;
            this.dgv_SelectColorByValue.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5});
            this.dgv_SelectColorByValue.DataSource = this.ShowValueBindingSource;
            this.dgv_SelectColorByValue.Location = new System.Drawing.Point(5, 6);
            this.dgv_SelectColorByValue.Name = "dgv_SelectColorByValue";
            this.dgv_SelectColorByValue.ReadOnly = true;
            this.dgv_SelectColorByValue.RowHeadersVisible = false;
            this.dgv_SelectColorByValue.RowTemplate.Height = 23;
            this.dgv_SelectColorByValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_SelectColorByValue.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_SelectColorByValue.Size = new System.Drawing.Size(277, 490);
            this.dgv_SelectColorByValue.TabIndex = 10;
            this.dgv_SelectColorByValue.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_SelectColor_CellMouseUp);
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "ValueToShow";
            this.dataGridViewTextBoxColumn4.HeaderText = "ValueToShow";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "SelCol";
            this.dataGridViewTextBoxColumn5.HeaderText = "SelCol";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // ShowValueBindingSource
            // 
            this.ShowValueBindingSource.DataSource = typeof(ShowValue);
            // 
            // Range
            // 
            this.Range.Controls.Add(this.dgv_SelectColorByRange);
            this.Range.Location = new System.Drawing.Point(4, 22);
            this.Range.Name = "Range";
            this.Range.Padding = new System.Windows.Forms.Padding(3);
            this.Range.Size = new System.Drawing.Size(288, 502);
            this.Range.TabIndex = 1;
            this.Range.Text = "범위로 지정";
            this.Range.UseVisualStyleBackColor = true;
            // 
            // dgv_SelectColorByRange
            // 
            this.dgv_SelectColorByRange.AllowUserToDeleteRows = false;
            this.dgv_SelectColorByRange.AllowUserToResizeColumns = false;
            this.dgv_SelectColorByRange.AllowUserToResizeRows = false;
            this.dgv_SelectColorByRange.AutoGenerateColumns = false;
            this.dgv_SelectColorByRange.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_SelectColorByRange.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelCol,
            this.dataGridViewTextBoxColumn6,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8});
            this.dgv_SelectColorByRange.DataSource = this.selectColorByRangeBindingSource;
            this.dgv_SelectColorByRange.Location = new System.Drawing.Point(5, 6);
            this.dgv_SelectColorByRange.Name = "dgv_SelectColorByRange";
            this.dgv_SelectColorByRange.RowHeadersVisible = false;
            this.dgv_SelectColorByRange.RowTemplate.Height = 23;
            this.dgv_SelectColorByRange.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_SelectColorByRange.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_SelectColorByRange.Size = new System.Drawing.Size(277, 490);
            this.dgv_SelectColorByRange.TabIndex = 11;
            this.dgv_SelectColorByRange.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_SelectColorByRange_CellClick);
            this.dgv_SelectColorByRange.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_SelectColorByRange_CellEndEdit);
            this.dgv_SelectColorByRange.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_SelectColorByRange_CellMouseUp);
            // 
            // SelCol
            // 
            this.SelCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SelCol.HeaderText = "색상";
            this.SelCol.Name = "SelCol";
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.DataPropertyName = "Down";
            this.dataGridViewTextBoxColumn6.HeaderText = "Down";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.DataPropertyName = "Up";
            this.dataGridViewTextBoxColumn7.HeaderText = "Up";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.DataPropertyName = "SelCol";
            this.dataGridViewTextBoxColumn8.HeaderText = "SelCol";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            // 
            // selectColorByRangeBindingSource
            // 
            this.selectColorByRangeBindingSource.DataSource = typeof(SelectColorByRange);
            // 
            // btn_Close
            // 
            this.btn_Close.Location = new System.Drawing.Point(495, 611);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(110, 29);
            this.btn_Close.TabIndex = 2;
            this.btn_Close.Text = "취소";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // btn_Confirm
            // 
            this.btn_Confirm.Location = new System.Drawing.Point(379, 611);
            this.btn_Confirm.Name = "btn_Confirm";
            this.btn_Confirm.Size = new System.Drawing.Size(110, 29);
            this.btn_Confirm.TabIndex = 3;
            this.btn_Confirm.Text = "확인";
            this.btn_Confirm.UseVisualStyleBackColor = true;
            this.btn_Confirm.Click += new System.EventHandler(this.btn_Confirm_Click);
            // 
            // btn_Import
            // 
            this.btn_Import.Location = new System.Drawing.Point(147, 611);
            this.btn_Import.Name = "btn_Import";
            this.btn_Import.Size = new System.Drawing.Size(110, 29);
            this.btn_Import.TabIndex = 4;
            this.btn_Import.Text = "불러오기";
            this.btn_Import.UseVisualStyleBackColor = true;
            this.btn_Import.Click += new System.EventHandler(this.btn_Import_Click);
            // 
            // btn_Export
            // 
            this.btn_Export.Location = new System.Drawing.Point(263, 611);
            this.btn_Export.Name = "btn_Export";
            this.btn_Export.Size = new System.Drawing.Size(110, 29);
            this.btn_Export.TabIndex = 5;
            this.btn_Export.Text = "내보내기";
            this.btn_Export.UseVisualStyleBackColor = true;
            this.btn_Export.Click += new System.EventHandler(this.btn_Export_Click);
            // 
            // ValueBindingSource
            // 
            this.ValueBindingSource.DataSource = typeof(ShowValue);
            // 
            // categoryInfoBindingSource
            // 
            this.categoryInfoBindingSource.DataSource = typeof(CategoryInfo);
            // 
            // ColorSortForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 652);
            this.Controls.Add(this.btn_Export);
            this.Controls.Add(this.btn_Import);
            this.Controls.Add(this.btn_Confirm);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.gb_SelColor);
            this.Controls.Add(this.gb_Filter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorSortForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "색상 지정";
            this.Load += new System.EventHandler(this.ColorSortForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorSortForm_KeyDown);
            this.gb_Filter.ResumeLayout(false);
            this.gb_Filter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Parameter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ParamInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Category)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CatInfoBindingSource)).EndInit();
            this.gb_SelColor.ResumeLayout(false);
            this.tc_SelectMod.ResumeLayout(false);
            this.Value.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SelectColorByValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ShowValueBindingSource)).EndInit();
            this.Range.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SelectColorByRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectColorByRangeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValueBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryInfoBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Button btn_Confirm;
        private System.Windows.Forms.Button btn_Import;
        private System.Windows.Forms.Button btn_Export;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn downDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn upDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SelCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueToShowDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn parameterIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramValueDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn integerIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
    }
}
