namespace AppForm.Line
{
    partial class FormMonitor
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlMonitor = new System.Windows.Forms.Panel();
            this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuTankLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFiebarData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuCurrData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuTankDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMonitor
            // 
            this.pnlMonitor.AutoScroll = true;
            this.pnlMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMonitor.Location = new System.Drawing.Point(0, 0);
            this.pnlMonitor.Name = "pnlMonitor";
            this.pnlMonitor.Size = new System.Drawing.Size(914, 486);
            this.pnlMonitor.TabIndex = 121;
            // 
            // ctxMenu
            // 
            this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTankLoad,
            this.toolStripMenuItem1,
            this.menuFiebarData,
            this.toolStripMenuItem3,
            this.menuCurrData,
            this.toolStripMenuItem2,
            this.menuTankDevice});
            this.ctxMenu.Name = "ctxMenuTank";
            this.ctxMenu.Size = new System.Drawing.Size(125, 110);
            this.ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenu_Opening);
            // 
            // menuTankLoad
            // 
            this.menuTankLoad.Name = "menuTankLoad";
            this.menuTankLoad.Size = new System.Drawing.Size(124, 22);
            this.menuTankLoad.Text = "投料";
            this.menuTankLoad.Click += new System.EventHandler(this.menuTankLoad_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(121, 6);
            // 
            // menuFiebarData
            // 
            this.menuFiebarData.Name = "menuFiebarData";
            this.menuFiebarData.Size = new System.Drawing.Size(124, 22);
            this.menuFiebarData.Text = "飞钯资料";
            this.menuFiebarData.Click += new System.EventHandler(this.menuFiebarData_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(121, 6);
            // 
            // menuCurrData
            // 
            this.menuCurrData.Name = "menuCurrData";
            this.menuCurrData.Size = new System.Drawing.Size(124, 22);
            this.menuCurrData.Text = "电流曲线";
            this.menuCurrData.Click += new System.EventHandler(this.menuCurrData_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(121, 6);
            // 
            // menuTankDevice
            // 
            this.menuTankDevice.Name = "menuTankDevice";
            this.menuTankDevice.Size = new System.Drawing.Size(124, 22);
            this.menuTankDevice.Text = "槽位设备";
            this.menuTankDevice.Click += new System.EventHandler(this.menuTankDevice_Click);
            // 
            // FormMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 486);
            this.Controls.Add(this.pnlMonitor);
            this.Name = "FormMonitor";
            this.Text = "FormMonitor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMonitor_FormClosed);
            this.Load += new System.EventHandler(this.FormMonitor_Load);
            this.SizeChanged += new System.EventHandler(this.FormMonitor_SizeChanged);
            this.ctxMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlMonitor;
        private System.Windows.Forms.ContextMenuStrip ctxMenu;
        private System.Windows.Forms.ToolStripMenuItem menuTankLoad;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem menuCurrData;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem menuFiebarData;
        private System.Windows.Forms.ToolStripMenuItem menuTankDevice;
    }
}
