using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace PELROLIN
{
    public partial class Form_Upward
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Upward));
            groupBox1 = new System.Windows.Forms.GroupBox();
            label7 = new System.Windows.Forms.Label();
            txt_D = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            txt_mainHgt = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            txt_branchHgt = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            picture_SP = new System.Windows.Forms.PictureBox();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            label6 = new System.Windows.Forms.Label();
            txt_Tolerance = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            groupBox5 = new System.Windows.Forms.GroupBox();
            label13 = new System.Windows.Forms.Label();
            label14 = new System.Windows.Forms.Label();
            txt_Up_TeeReducerLen = new System.Windows.Forms.TextBox();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(picture_SP)).BeginInit();
            groupBox2.SuspendLayout();
            groupBox5.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(txt_D);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(txt_mainHgt);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(txt_branchHgt);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(picture_SP);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(289, 172);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "연결 옵션";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(253, 145);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(27, 12);
            label7.TabIndex = 42;
            label7.Text = "mm";
            // 
            // txt_D
            // 
            txt_D.Location = new System.Drawing.Point(176, 136);
            txt_D.Name = "txt_D";
            txt_D.Size = new System.Drawing.Size(71, 21);
            txt_D.TabIndex = 41;
            txt_D.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txt_D.TextChanged += txt_D_TextChanged;
            txt_D.KeyPress += txt_D_KeyPress;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(174, 119);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(107, 12);
            label8.TabIndex = 40;
            label8.Text = "(D) 캡까지의 간격 ";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(254, 48);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(27, 12);
            label3.TabIndex = 36;
            label3.Text = "mm";
            // 
            // txt_mainHgt
            // 
            txt_mainHgt.Enabled = false;
            txt_mainHgt.Location = new System.Drawing.Point(176, 39);
            txt_mainHgt.Name = "txt_mainHgt";
            txt_mainHgt.Size = new System.Drawing.Size(71, 21);
            txt_mainHgt.TabIndex = 35;
            txt_mainHgt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(176, 22);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(81, 12);
            label4.TabIndex = 34;
            label4.Text = "교차배관 높이";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(254, 97);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(27, 12);
            label2.TabIndex = 33;
            label2.Text = "mm";
            // 
            // txt_branchHgt
            // 
            txt_branchHgt.Location = new System.Drawing.Point(176, 88);
            txt_branchHgt.Name = "txt_branchHgt";
            txt_branchHgt.Size = new System.Drawing.Size(71, 21);
            txt_branchHgt.TabIndex = 32;
            txt_branchHgt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txt_branchHgt.TextChanged += txt_branchHgt_TextChanged;
            txt_branchHgt.KeyPress += txt_branchHgt_KeyPress;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(176, 71);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(81, 12);
            label1.TabIndex = 31;
            label1.Text = "가지배관 높이";
            // 
            // picture_SP
            // 
            picture_SP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            picture_SP.Cursor = System.Windows.Forms.Cursors.Hand;
            picture_SP.Image = PELROLIN.Revit.Tools.Properties.Resources.SP01;
            picture_SP.InitialImage = null;
            picture_SP.Location = new System.Drawing.Point(6, 20);
            picture_SP.Name = "picture_SP";
            picture_SP.Size = new System.Drawing.Size(164, 137);
            picture_SP.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            picture_SP.TabIndex = 30;
            picture_SP.TabStop = false;
            // 
            // button2
            // 
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Location = new System.Drawing.Point(164, 317);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(84, 23);
            button2.TabIndex = 3;
            button2.Text = "취소";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            button1.Location = new System.Drawing.Point(75, 317);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(83, 23);
            button1.TabIndex = 2;
            button1.Text = "확인";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(txt_Tolerance);
            groupBox2.Controls.Add(label5);
            groupBox2.Location = new System.Drawing.Point(12, 190);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(289, 55);
            groupBox2.TabIndex = 4;
            groupBox2.TabStop = false;
            groupBox2.Text = "스프링클러 옵션";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(234, 29);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(27, 12);
            label6.TabIndex = 43;
            label6.Text = "mm";
            // 
            // txt_Tolerance
            // 
            txt_Tolerance.Location = new System.Drawing.Point(157, 20);
            txt_Tolerance.Name = "txt_Tolerance";
            txt_Tolerance.Size = new System.Drawing.Size(71, 21);
            txt_Tolerance.TabIndex = 1;
            txt_Tolerance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txt_Tolerance.TextChanged += txt_Tolerance_TextChanged;
            txt_Tolerance.KeyPress += txt_Tolerance_KeyPress;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(22, 26);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(129, 12);
            label5.TabIndex = 0;
            label5.Text = "스프링클러 허용 오차 :";
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(label13);
            groupBox5.Controls.Add(label14);
            groupBox5.Controls.Add(txt_Up_TeeReducerLen);
            groupBox5.Location = new System.Drawing.Point(12, 251);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(289, 55);
            groupBox5.TabIndex = 7;
            groupBox5.TabStop = false;
            groupBox5.Text = "레듀셔 옵션";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(230, 29);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(27, 12);
            label13.TabIndex = 48;
            label13.Text = "mm";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(38, 25);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(113, 12);
            label14.TabIndex = 47;
            label14.Text = "T분기 레듀셔 길이 :";
            // 
            // txt_Up_TeeReducerLen
            // 
            txt_Up_TeeReducerLen.Location = new System.Drawing.Point(157, 20);
            txt_Up_TeeReducerLen.Name = "txt_Up_TeeReducerLen";
            txt_Up_TeeReducerLen.Size = new System.Drawing.Size(71, 21);
            txt_Up_TeeReducerLen.TabIndex = 46;
            txt_Up_TeeReducerLen.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txt_Up_TeeReducerLen.TextChanged += txt_Up_TeeReducerLen_TextChanged;
            txt_Up_TeeReducerLen.KeyPress += txt_Up_TeeReducerLen_KeyPress;
            // 
            // Form_Upward
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(314, 351);
            Controls.Add(groupBox5);
            Controls.Add(groupBox2);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(groupBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "Form_Upward";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "스프링클러 연결(상향식)";
            Load += Form_Upward_Load;
            KeyDown += Form_Upward_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(picture_SP)).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_branchHgt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox picture_SP;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txt_D;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_mainHgt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txt_Tolerance;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txt_Up_TeeReducerLen;
    }
}
