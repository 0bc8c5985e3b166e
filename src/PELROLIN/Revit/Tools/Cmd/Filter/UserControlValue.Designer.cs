using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class UserControlValue : UserControl
    {
        public string uuidString; //객체에 인식하고있음
        public FilterForm filter;

        public ComboBox cb_Comparison;
        private Button btn_DelValue;

        public ComboBox cb_Values;

        public string category { get; set; }
        public string parameter { get; set; }
        public string value { get; set; }
        public int comparison { get; set; }

        public int rowCount = 0;
        private IContainer components = null;

        #region 생성자

        public UserControlValue()
        {
            InitializeComponent();
            uuidString = Guid.NewGuid().ToString();

            this.cb_Values.SelectedIndexChanged -= new System.EventHandler(this.cb_Values_SelectedIndexChanged);
            this.cb_Comparison.SelectedIndex = 0;
            this.cb_Values.SelectedIndexChanged += new System.EventHandler(this.cb_Values_SelectedIndexChanged);
        }

        #endregion


        /// <summary>
        /// 행 삭제하는 버튼
        /// </summary>
        private void btn_DelValue_Click(object sender, EventArgs e)
        {
            filter.removeRulerow(this);
        }


        /// <summary>
        /// 조건 비교 문자 바뀌면 체크박스 변경 적용
        /// </summary>
        private void cb_Comparison_SelectedIndexChanged(object sender, EventArgs e)
        {
            var obj = (sender as Control).Parent as UserControlValue;

            if (filter != null)
                filter.filterData.findNode(obj.uuidString).data.comparison = cb_Comparison.SelectedIndex;
        }

        private void cb_Values_SelectedIndexChanged(object sender, EventArgs e)
        {
            var obj = (sender as Control).Parent as UserControlValue;

            if (filter.filterData.findNode(obj.uuidString) != null && cb_Values.SelectedItem != null)
                filter.filterData.findNode(obj.uuidString).data.value = cb_Values.SelectedItem.ToString();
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
            this.cb_Values = new System.Windows.Forms.ComboBox();
            this.cb_Comparison = new System.Windows.Forms.ComboBox();
            this.btn_DelValue = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cb_Values
            // 
            this.cb_Values.Font = new System.Drawing.Font("맑은 고딕", 10F);
            this.cb_Values.FormattingEnabled = true;
            this.cb_Values.Location = new System.Drawing.Point(127, 0);
            this.cb_Values.Name = "cb_Values";
            this.cb_Values.Size = new System.Drawing.Size(375, 25);
            this.cb_Values.TabIndex = 4;
            this.cb_Values.SelectedIndexChanged += new System.EventHandler(this.cb_Values_SelectedIndexChanged);
            // 
            // cb_Comparison
            // 
            this.cb_Comparison.Font = new System.Drawing.Font("맑은 고딕", 10F);
            this.cb_Comparison.FormattingEnabled = true;
            this.cb_Comparison.Items.AddRange(new object[] {
            "같음",
            "같지 않음",
            "보다 큼",
            "보다 크거나 같음",
            "보다 작음",
            "보다 작거나 같음"});
            this.cb_Comparison.Location = new System.Drawing.Point(0, 0);
            this.cb_Comparison.Name = "cb_Comparison";
            this.cb_Comparison.Size = new System.Drawing.Size(121, 25);
            this.cb_Comparison.TabIndex = 3;
            this.cb_Comparison.SelectedIndexChanged += new System.EventHandler(this.cb_Comparison_SelectedIndexChanged);
            // 
            // btn_DelValue
            // 
            this.btn_DelValue.BackColor = System.Drawing.Color.Red;
            this.btn_DelValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btn_DelValue.Location = new System.Drawing.Point(508, 6);
            this.btn_DelValue.Name = "btn_DelValue";
            this.btn_DelValue.Size = new System.Drawing.Size(28, 12);
            this.btn_DelValue.TabIndex = 5;
            this.btn_DelValue.UseVisualStyleBackColor = false;
            this.btn_DelValue.Click += new System.EventHandler(this.btn_DelValue_Click);
            // 
            // UserControlValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_DelValue);
            this.Controls.Add(this.cb_Values);
            this.Controls.Add(this.cb_Comparison);
            this.Name = "UserControlValue";
            this.Size = new System.Drawing.Size(538, 29);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
