namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    partial class FilterForm
    {
        public System.Windows.Forms.GroupBox gb_SearchCondition;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btn_AddSet;
        private System.Windows.Forms.Button btn_AddRule;
        private System.Windows.Forms.ComboBox cb_Logic;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.BindingSource CatInfoBindingSource;
        private System.Windows.Forms.BindingSource ParamInfoBindingSource;
        private System.Windows.Forms.Button btn_Export;
        private System.Windows.Forms.Button btn_Import;
        private System.Windows.Forms.Button btn_Confirm;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Label label_Categry;
        private System.Windows.Forms.DataGridView grd_Category;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn integerIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridView grd_Parameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn1;
        private System.Windows.Forms.Label label_Parameter;
        private System.Windows.Forms.GroupBox gb_Filter;
        private System.Windows.Forms.Panel pn_Parameter;
        private System.Windows.Forms.Panel pn_Condition;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btn_Export = new System.Windows.Forms.Button();
            this.btn_Import = new System.Windows.Forms.Button();
            this.btn_Confirm = new System.Windows.Forms.Button();
            this.btn_Close = new System.Windows.Forms.Button();
            this.label_Categry = new System.Windows.Forms.Label();
            this.grd_Category = new System.Windows.Forms.DataGridView();
            this.grd_Parameter = new System.Windows.Forms.DataGridView();
            this.label_Parameter = new System.Windows.Forms.Label();
            this.gb_Filter = new System.Windows.Forms.GroupBox();
            this.pn_Parameter = new System.Windows.Forms.Panel();
            this.pn_Condition = new System.Windows.Forms.Panel();
            this.gb_SearchCondition = new System.Windows.Forms.GroupBox();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_AddSet = new System.Windows.Forms.Button();
            this.btn_AddRule = new System.Windows.Forms.Button();
            this.cb_Logic = new System.Windows.Forms.ComboBox();
            this.nameDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParamInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.integerIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CatInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grd_Category)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grd_Parameter)).BeginInit();
            this.gb_Filter.SuspendLayout();
            this.pn_Parameter.SuspendLayout();
            this.pn_Condition.SuspendLayout();
            this.gb_SearchCondition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ParamInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CatInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Export
            // 
            this.btn_Export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Export.Location = new System.Drawing.Point(885, 555);
            this.btn_Export.Name = "btn_Export";
            this.btn_Export.Size = new System.Drawing.Size(110, 29);
            this.btn_Export.TabIndex = 9;
            this.btn_Export.Text = "내보내기";
            this.btn_Export.UseVisualStyleBackColor = true;
            this.btn_Export.Click += new System.EventHandler(this.btn_Export_Click);
            // 
            // btn_Import
            // 
            this.btn_Import.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Import.Location = new System.Drawing.Point(769, 555);
            this.btn_Import.Name = "btn_Import";
            this.btn_Import.Size = new System.Drawing.Size(110, 29);
            this.btn_Import.TabIndex = 8;
            this.btn_Import.Text = "불러오기";
            this.btn_Import.UseVisualStyleBackColor = true;
            this.btn_Import.Click += new System.EventHandler(this.btn_Import_Click);
            // 
            // btn_Confirm
            // 
            this.btn_Confirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Confirm.Location = new System.Drawing.Point(1001, 555);
            this.btn_Confirm.Name = "btn_Confirm";
            this.btn_Confirm.Size = new System.Drawing.Size(110, 29);
            this.btn_Confirm.TabIndex = 7;
            this.btn_Confirm.Text = "확인";
            this.btn_Confirm.UseVisualStyleBackColor = true;
            this.btn_Confirm.Click += new System.EventHandler(this.btn_Confirm_Click);
            // 
            // btn_Close
            // 
            this.btn_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Close.Location = new System.Drawing.Point(1117, 555);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(110, 29);
            this.btn_Close.TabIndex = 6;
            this.btn_Close.Text = "취소";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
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
            // grd_Category
            // 
            this.grd_Category.AllowUserToAddRows = false;
            this.grd_Category.AllowUserToDeleteRows = false;
            this.grd_Category.AllowUserToResizeColumns = false;
            this.grd_Category.AllowUserToResizeRows = false;
            this.grd_Category.AutoGenerateColumns = false;
            this.grd_Category.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grd_Category.ColumnHeadersVisible = false;
            this.grd_Category.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.integerIdDataGridViewTextBoxColumn});
            this.grd_Category.DataSource = this.CatInfoBindingSource;
            this.grd_Category.Location = new System.Drawing.Point(8, 42);
            this.grd_Category.Name = "grd_Category";
            this.grd_Category.ReadOnly = true;
            this.grd_Category.RowHeadersVisible = false;
            this.grd_Category.RowTemplate.Height = 23;
            this.grd_Category.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.grd_Category.Size = new System.Drawing.Size(288, 466);
            this.grd_Category.TabIndex = 1;
            this.grd_Category.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grd_Category_CellClick);
            // 
            // grd_Parameter
            // 
            this.grd_Parameter.AllowUserToAddRows = false;
            this.grd_Parameter.AllowUserToDeleteRows = false;
            this.grd_Parameter.AllowUserToResizeColumns = false;
            this.grd_Parameter.AllowUserToResizeRows = false;
            this.grd_Parameter.AutoGenerateColumns = false;
            this.grd_Parameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grd_Parameter.ColumnHeadersVisible = false;
            this.grd_Parameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn1});
            this.grd_Parameter.DataSource = this.ParamInfoBindingSource;
            this.grd_Parameter.Location = new System.Drawing.Point(302, 42);
            this.grd_Parameter.Name = "grd_Parameter";
            this.grd_Parameter.ReadOnly = true;
            this.grd_Parameter.RowHeadersVisible = false;
            this.grd_Parameter.RowTemplate.Height = 23;
            this.grd_Parameter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.grd_Parameter.Size = new System.Drawing.Size(293, 466);
            this.grd_Parameter.TabIndex = 2;
            this.grd_Parameter.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grd_Parameter_CellClick);
            // 
            // label_Parameter
            // 
            this.label_Parameter.AutoSize = true;
            this.label_Parameter.Location = new System.Drawing.Point(300, 21);
            this.label_Parameter.Name = "label_Parameter";
            this.label_Parameter.Size = new System.Drawing.Size(53, 12);
            this.label_Parameter.TabIndex = 3;
            this.label_Parameter.Text = "파라미터";
            // 
            // gb_Filter
            // 
            this.gb_Filter.Controls.Add(this.label_Parameter);
            this.gb_Filter.Controls.Add(this.grd_Parameter);
            this.gb_Filter.Controls.Add(this.grd_Category);
            this.gb_Filter.Controls.Add(this.label_Categry);
            this.gb_Filter.Location = new System.Drawing.Point(3, 6);
            this.gb_Filter.Name = "gb_Filter";
            this.gb_Filter.Size = new System.Drawing.Size(601, 514);
            this.gb_Filter.TabIndex = 1;
            this.gb_Filter.TabStop = false;
            this.gb_Filter.Text = " 필터";
            // 
            // pn_Parameter
            // 
            this.pn_Parameter.Controls.Add(this.gb_Filter);
            this.pn_Parameter.Location = new System.Drawing.Point(12, 12);
            this.pn_Parameter.Name = "pn_Parameter";
            this.pn_Parameter.Size = new System.Drawing.Size(607, 523);
            this.pn_Parameter.TabIndex = 10;
            // 
            // pn_Condition
            // 
            this.pn_Condition.AutoScroll = true;
            this.pn_Condition.Controls.Add(this.gb_SearchCondition);
            this.pn_Condition.Location = new System.Drawing.Point(625, 12);
            this.pn_Condition.Name = "pn_Condition";
            this.pn_Condition.Size = new System.Drawing.Size(592, 523);
            this.pn_Condition.TabIndex = 11;
            // 
            // gb_SearchCondition
            // 
            this.gb_SearchCondition.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gb_SearchCondition.Controls.Add(this.tablePanel1);
            this.gb_SearchCondition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gb_SearchCondition.Location = new System.Drawing.Point(0, 0);
            this.gb_SearchCondition.Name = "gb_SearchCondition";
            this.gb_SearchCondition.Size = new System.Drawing.Size(592, 523);
            this.gb_SearchCondition.TabIndex = 6;
            this.gb_SearchCondition.TabStop = false;
            this.gb_SearchCondition.Text = "필터 규칙";
            // 
            // tablePanel1
            // 
            this.tablePanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel1.AutoScroll = true;
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel1.Controls.Add(this.panel1);
            this.tablePanel1.Location = new System.Drawing.Point(3, 20);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 38F)});
            this.tablePanel1.Size = new System.Drawing.Size(583, 497);
            this.tablePanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.tablePanel1.SetColumn(this.panel1, 0);
            this.panel1.Controls.Add(this.btn_AddSet);
            this.panel1.Controls.Add(this.btn_AddRule);
            this.panel1.Controls.Add(this.cb_Logic);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.tablePanel1.SetRow(this.panel1, 0);
            this.panel1.Size = new System.Drawing.Size(577, 491);
            this.panel1.TabIndex = 0;
            // 
            // btn_AddSet
            // 
            this.btn_AddSet.Location = new System.Drawing.Point(483, 4);
            this.btn_AddSet.Name = "btn_AddSet";
            this.btn_AddSet.Size = new System.Drawing.Size(75, 25);
            this.btn_AddSet.TabIndex = 7;
            this.btn_AddSet.Text = "세트 추가";
            this.btn_AddSet.UseVisualStyleBackColor = true;
            this.btn_AddSet.Click += new System.EventHandler(this.btn_AddSet_Click);
            // 
            // btn_AddRule
            // 
            this.btn_AddRule.Location = new System.Drawing.Point(402, 4);
            this.btn_AddRule.Name = "btn_AddRule";
            this.btn_AddRule.Size = new System.Drawing.Size(75, 25);
            this.btn_AddRule.TabIndex = 6;
            this.btn_AddRule.Text = "규칙 추가";
            this.btn_AddRule.UseVisualStyleBackColor = true;
            this.btn_AddRule.Click += new System.EventHandler(this.btn_AddRule_Click);
            // 
            // cb_Logic
            // 
            this.cb_Logic.Font = new System.Drawing.Font("맑은 고딕", 10F);
            this.cb_Logic.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cb_Logic.FormattingEnabled = true;
            this.cb_Logic.Items.AddRange(new object[] {
            "및(모든 규칙을 만족해야 함)",
            "또는(일부 규칙을 만족해야 함)"});
            this.cb_Logic.Location = new System.Drawing.Point(7, 4);
            this.cb_Logic.Name = "cb_Logic";
            this.cb_Logic.Size = new System.Drawing.Size(389, 25);
            this.cb_Logic.TabIndex = 5;
            this.cb_Logic.SelectedIndexChanged += new System.EventHandler(this.cb_Logic_SelectedIndexChanged);
            // 
            // nameDataGridViewTextBoxColumn1
            // 
            this.nameDataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn1.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn1.Name = "nameDataGridViewTextBoxColumn1";
            this.nameDataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // ParamInfoBindingSource
            // 
            this.ParamInfoBindingSource.DataSource = typeof(ParameterInfo);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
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
            // FilterForm
            // 
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1233, 596);
            this.Controls.Add(this.pn_Condition);
            this.Controls.Add(this.pn_Parameter);
            this.Controls.Add(this.btn_Export);
            this.Controls.Add(this.btn_Import);
            this.Controls.Add(this.btn_Confirm);
            this.Controls.Add(this.btn_Close);
            this.Name = "FilterForm";
            this.Text = "필터";
            this.Load += new System.EventHandler(this.FilterForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grd_Category)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grd_Parameter)).EndInit();
            this.gb_Filter.ResumeLayout(false);
            this.gb_Filter.PerformLayout();
            this.pn_Parameter.ResumeLayout(false);
            this.pn_Condition.ResumeLayout(false);
            this.gb_SearchCondition.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ParamInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CatInfoBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
