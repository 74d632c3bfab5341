namespace ABSApp
{
    partial class FormTip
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
            this.labTip = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labTip
            // 
            this.labTip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTip.Font = new System.Drawing.Font("宋体", 14F);
            this.labTip.Name = "labTip";
            this.labTip.Text = "系统正在启动，请稍候...";
            this.labTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormTip
            // 
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.Add(this.labTip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormTip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormTip";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labTip;
    }
}
