using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class UserControlSet : UserControl
    {
        public FilterForm filter;
        public string uuidString; //객체에 인식하고있음

        public int logical { get; set; }
        public int rowCount = 0;

        private Button btn_AddSet;
        private Button btn_AddRule;
        private Button btn_DelSet;

        public ComboBox cb_Logic;
        private IContainer components = null;

        #region 생성자

        public UserControlSet()
        {
            InitializeComponent();

            uuidString = Guid.NewGuid().ToString();

            this.cb_Logic.SelectedIndexChanged -= new System.EventHandler(this.cb_Logic_SelectedIndexChanged);
            this.cb_Logic.SelectedIndex = 0;
            this.cb_Logic.SelectedIndexChanged += new System.EventHandler(this.cb_Logic_SelectedIndexChanged);
        }

        public UserControlSet(UserControlSet u)
        {
            InitializeComponent();
            this.uuidString = Guid.NewGuid().ToString();
        }

        #endregion

        /// <summary>
        /// 규칙 추가 버튼
        /// </summary>
        private void btn_AddRule_Click(object sender, EventArgs e)
        {
            filter.AddRuleItem(this);
        }

        /// <summary>
        /// 세트 추가 버튼
        /// </summary>
        private void btn_AddSet_Click(object sender, EventArgs e)
        {
            filter.AddSetItem(this);
        }

        /// <summary>
        /// 행 삭제 버튼
        /// </summary>
        private void btn_DelSet_Click(object sender, EventArgs e)
        {
            filter.removerow(this);
        }

        private void cb_Logic_SelectedIndexChanged(object sender, EventArgs e)
        {
            var obj = (sender as Control).Parent as UserControlSet;

            if (filter.filterData.findNode(obj.uuidString) != null)
                filter.filterData.findNode(obj.uuidString).data.logical = cb_Logic.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.btn_DelSet = new System.Windows.Forms.Button();
            this.btn_AddSet = new System.Windows.Forms.Button();
            this.btn_AddRule = new System.Windows.Forms.Button();
            this.cb_Logic = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btn_DelSet
            // 
            this.btn_DelSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_DelSet.BackColor = System.Drawing.Color.Red;
            this.btn_DelSet.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btn_DelSet.Location = new System.Drawing.Point(545, 8);
            this.btn_DelSet.Name = "btn_DelSet";
            this.btn_DelSet.Size = new System.Drawing.Size(28, 12);
            this.btn_DelSet.TabIndex = 6;
            this.btn_DelSet.UseVisualStyleBackColor = false;
            this.btn_DelSet.Click += new System.EventHandler(this.btn_DelSet_Click);
            // 
            // btn_AddSet
            // 
            this.btn_AddSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_AddSet.Location = new System.Drawing.Point(464, 2);
            this.btn_AddSet.Name = "btn_AddSet";
            this.btn_AddSet.Size = new System.Drawing.Size(75, 25);
            this.btn_AddSet.TabIndex = 4;
            this.btn_AddSet.Text = "세트 추가";
            this.btn_AddSet.UseVisualStyleBackColor = true;
            this.btn_AddSet.Click += new System.EventHandler(this.btn_AddSet_Click);
            // 
            // btn_AddRule
            // 
            this.btn_AddRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_AddRule.Location = new System.Drawing.Point(383, 2);
            this.btn_AddRule.Name = "btn_AddRule";
            this.btn_AddRule.Size = new System.Drawing.Size(75, 25);
            this.btn_AddRule.TabIndex = 3;
            this.btn_AddRule.Text = "규칙 추가";
            this.btn_AddRule.UseVisualStyleBackColor = true;
            this.btn_AddRule.Click += new System.EventHandler(this.btn_AddRule_Click);
            // 
            // cb_Logic
            // 
            this.cb_Logic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cb_Logic.Font = new System.Drawing.Font("맑은 고딕", 10F);
            this.cb_Logic.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cb_Logic.FormattingEnabled = true;
            this.cb_Logic.Items.AddRange(new object[] {
            "및(모든 규칙을 만족해야 함)",
            "또는(일부 규칙을 만족해야 함)"});
            this.cb_Logic.Location = new System.Drawing.Point(4, 2);
            this.cb_Logic.Name = "cb_Logic";
            this.cb_Logic.Size = new System.Drawing.Size(373, 25);
            this.cb_Logic.TabIndex = 0;
            this.cb_Logic.SelectedIndexChanged += new System.EventHandler(this.cb_Logic_SelectedIndexChanged);
            // 
            // UserControlSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.btn_DelSet);
            this.Controls.Add(this.btn_AddSet);
            this.Controls.Add(this.btn_AddRule);
            this.Controls.Add(this.cb_Logic);
            this.Name = "UserControlSet";
            this.Size = new System.Drawing.Size(576, 30);
            this.Tag = "";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
