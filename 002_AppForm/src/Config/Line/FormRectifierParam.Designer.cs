namespace AppForm.Config.Line
{
    partial class FormRectifierParam
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.laMessage = new System.Windows.Forms.Label();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.btnWrite = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtWarningTime = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtWarningLimit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.laLimitRange = new System.Windows.Forms.Label();
            this.laTimeRange = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(12, 189);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 95;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // btnWrite
            // 
            this.btnWrite.Image = global::AppForm.Properties.Resources.save1;
            this.btnWrite.Location = new System.Drawing.Point(220, 186);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(78, 27);
            this.btnWrite.TabIndex = 94;
            this.btnWrite.Text = "写PLC";
            this.btnWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(178, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(23, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "Sec";
            // 
            // txtWarningTime
            // 
            this.txtWarningTime.Location = new System.Drawing.Point(99, 90);
            this.txtWarningTime.Name = "txtWarningTime";
            this.txtWarningTime.Size = new System.Drawing.Size(73, 21);
            this.txtWarningTime.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "警报反应时间";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(178, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "A";
            // 
            // txtWarningLimit
            // 
            this.txtWarningLimit.Location = new System.Drawing.Point(99, 37);
            this.txtWarningLimit.Name = "txtWarningLimit";
            this.txtWarningLimit.Size = new System.Drawing.Size(73, 21);
            this.txtWarningLimit.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "电流偏差量";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.laTimeRange);
            this.groupBox1.Controls.Add(this.laLimitRange);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtWarningTime);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtWarningLimit);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 14);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(286, 150);
            this.groupBox1.TabIndex = 91;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "电流警报上下限设置";
            // 
            // laLimitRange
            // 
            this.laLimitRange.AutoSize = true;
            this.laLimitRange.ForeColor = System.Drawing.Color.Blue;
            this.laLimitRange.Location = new System.Drawing.Point(206, 41);
            this.laLimitRange.Name = "laLimitRange";
            this.laLimitRange.Size = new System.Drawing.Size(53, 12);
            this.laLimitRange.TabIndex = 6;
            this.laLimitRange.Text = "(0->100)";
            // 
            // laTimeRange
            // 
            this.laTimeRange.AutoSize = true;
            this.laTimeRange.ForeColor = System.Drawing.Color.Blue;
            this.laTimeRange.Location = new System.Drawing.Point(207, 93);
            this.laTimeRange.Name = "laTimeRange";
            this.laTimeRange.Size = new System.Drawing.Size(53, 12);
            this.laTimeRange.TabIndex = 7;
            this.laTimeRange.Text = "(0->100)";
            // 
            // FormRectifierParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 238);
            this.Controls.Add(this.laMessage);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.groupBox1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRectifierParam";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "整流机参数设置";
            this.Load += new System.EventHandler(this.FormRectifier_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRectifier_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label laMessage;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtWarningTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtWarningLimit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label laLimitRange;
        private System.Windows.Forms.Label laTimeRange;
    }
}
