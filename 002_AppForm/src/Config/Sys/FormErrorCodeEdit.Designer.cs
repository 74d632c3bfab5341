namespace AppForm.Config.Sys
{
    partial class FormErrorCodeEdit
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
            this.label1 = new System.Windows.Forms.Label();
            this.cmbDevType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbDev = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbTank = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtErrCode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtErrName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.numWord = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numBit = new System.Windows.Forms.NumericUpDown();
            this.chkSerious = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDesc = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBit)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 19);
            this.label1.Name = "label1";
            this.label1.Text = "设备类型";
            // 
            // cmbDevType
            // 
            this.cmbDevType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevType.SelectedIndexChanged += new System.EventHandler(this.cmbDevType_SelectedIndexChanged);
            this.cmbDevType.Location = new System.Drawing.Point(80, 15);
            this.cmbDevType.Name = "cmbDevType";
            this.cmbDevType.Size = new System.Drawing.Size(200, 20);
            this.cmbDevType.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 47);
            this.label2.Name = "label2";
            this.label2.Text = "错误设备";
            // 
            // cmbDev
            // 
            this.cmbDev.Location = new System.Drawing.Point(80, 43);
            this.cmbDev.Name = "cmbDev";
            this.cmbDev.Size = new System.Drawing.Size(200, 20);
            this.cmbDev.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 75);
            this.label3.Name = "label3";
            this.label3.Text = "设备槽位";
            // 
            // cmbTank
            // 
            this.cmbTank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTank.Location = new System.Drawing.Point(80, 71);
            this.cmbTank.Name = "cmbTank";
            this.cmbTank.Size = new System.Drawing.Size(200, 20);
            this.cmbTank.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 103);
            this.label4.Name = "label4";
            this.label4.Text = "错误码";
            // 
            // txtErrCode
            // 
            this.txtErrCode.Location = new System.Drawing.Point(80, 99);
            this.txtErrCode.Name = "txtErrCode";
            this.txtErrCode.Size = new System.Drawing.Size(200, 20);
            this.txtErrCode.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 131);
            this.label5.Name = "label5";
            this.label5.Text = "错误说明";
            // 
            // txtErrName
            // 
            this.txtErrName.Location = new System.Drawing.Point(80, 127);
            this.txtErrName.Name = "txtErrName";
            this.txtErrName.Size = new System.Drawing.Size(200, 20);
            this.txtErrName.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 159);
            this.label6.Name = "label6";
            this.label6.Text = "字序号";
            // 
            // numWord
            // 
            this.numWord.Location = new System.Drawing.Point(80, 155);
            this.numWord.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numWord.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.numWord.Name = "numWord";
            this.numWord.Size = new System.Drawing.Size(65, 21);
            this.numWord.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(150, 159);
            this.label7.Name = "label7";
            this.label7.Text = "位序号";
            // 
            // numBit
            // 
            this.numBit.Location = new System.Drawing.Point(215, 155);
            this.numBit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numBit.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
            this.numBit.Name = "numBit";
            this.numBit.Size = new System.Drawing.Size(65, 21);
            this.numBit.TabIndex = 6;
            // 
            // chkSerious
            // 
            this.chkSerious.AutoSize = true;
            this.chkSerious.Location = new System.Drawing.Point(80, 183);
            this.chkSerious.Name = "chkSerious";
            this.chkSerious.Text = "重要错误";
            this.chkSerious.TabIndex = 7;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 215);
            this.label8.Name = "label8";
            this.label8.Text = "解决方法";
            // 
            // txtDesc
            // 
            this.txtDesc.Location = new System.Drawing.Point(80, 211);
            this.txtDesc.Multiline = true;
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDesc.Size = new System.Drawing.Size(200, 70);
            this.txtDesc.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(124, 293);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 293);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormErrorCodeEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 333);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbDevType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbDev);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTank);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtErrCode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtErrName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numWord);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.numBit);
            this.Controls.Add(this.chkSerious);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormErrorCodeEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "错误码编辑";
            ((System.ComponentModel.ISupportInitialize)(this.numWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbDevType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbDev;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbTank;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtErrCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtErrName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numWord;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numBit;
        private System.Windows.Forms.CheckBox chkSerious;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtDesc;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
