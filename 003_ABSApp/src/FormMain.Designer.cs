namespace ABSApp
{
    partial class FormMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnErrorQuery = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnExit = new System.Windows.Forms.ToolStripButton();
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.tsmiSystem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.meuLogoff = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.meuChangePwd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.meuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLine = new System.Windows.Forms.ToolStripMenuItem();
            this.meuLineMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.meuLoadMaterial = new System.Windows.Forms.ToolStripMenuItem();
            this.statusMain = new System.Windows.Forms.StatusStrip();
            this.laUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.laLicense = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelMain = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelDesign = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelPLCParam = new System.Windows.Forms.ToolStripStatusLabel();
            this.tmMain = new System.Windows.Forms.Timer(this.components);
            this.pnlMain = new System.Windows.Forms.Panel();
            this.ledNumber1 = new PlatingComponent.LEDNumber();
            this.tsMain.SuspendLayout();
            this.menuMain.SuspendLayout();
            this.statusMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator7,
            this.tsbtnErrorQuery,
            this.toolStripSeparator4,
            this.tsbtnExit});
            this.tsMain.Location = new System.Drawing.Point(0, 25);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(898, 56);
            this.tsMain.TabIndex = 19;
            this.tsMain.Text = "toolStrip1";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 56);
            // 
            // tsbtnErrorQuery
            // 
            this.tsbtnErrorQuery.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.tsbtnErrorQuery.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnErrorQuery.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnErrorQuery.Name = "tsbtnErrorQuery";
            this.tsbtnErrorQuery.Size = new System.Drawing.Size(60, 53);
            this.tsbtnErrorQuery.Tag = "errorquery";
            this.tsbtnErrorQuery.Text = "故障查询";
            this.tsbtnErrorQuery.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 56);
            // 
            // tsbtnExit
            // 
            this.tsbtnExit.Image = global::ABSApp.Properties.Resources.exit;
            this.tsbtnExit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnExit.Name = "tsbtnExit";
            this.tsbtnExit.Size = new System.Drawing.Size(60, 53);
            this.tsbtnExit.Text = "退出系统";
            this.tsbtnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSystem,
            this.tsmiLine});
            this.menuMain.Location = new System.Drawing.Point(0, 0);
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(898, 25);
            this.menuMain.TabIndex = 18;
            this.menuMain.Text = "menuStrip1";
            // 
            // tsmiSystem
            // 
            this.tsmiSystem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuLogin,
            this.meuLogoff,
            this.toolStripMenuItem1,
            this.meuChangePwd,
            this.toolStripMenuItem3,
            this.meuExit});
            this.tsmiSystem.Name = "tsmiSystem";
            this.tsmiSystem.Size = new System.Drawing.Size(44, 21);
            this.tsmiSystem.Text = "系统";
            // 
            // menuLogin
            // 
            this.menuLogin.Name = "menuLogin";
            this.menuLogin.Size = new System.Drawing.Size(124, 22);
            this.menuLogin.Tag = "";
            this.menuLogin.Text = "切换用户";
            // 
            // meuLogoff
            // 
            this.meuLogoff.Name = "meuLogoff";
            this.meuLogoff.Size = new System.Drawing.Size(124, 22);
            this.meuLogoff.Text = "退出登录";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(121, 6);
            // 
            // meuChangePwd
            // 
            this.meuChangePwd.Name = "meuChangePwd";
            this.meuChangePwd.Size = new System.Drawing.Size(124, 22);
            this.meuChangePwd.Tag = "changepwd";
            this.meuChangePwd.Text = "修改密码";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(121, 6);
            // 
            // meuExit
            // 
            this.meuExit.Name = "meuExit";
            this.meuExit.Size = new System.Drawing.Size(124, 22);
            this.meuExit.Text = "退出系统";
            // 
            // tsmiLine
            // 
            this.tsmiLine.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.meuLineMonitor,
            this.toolStripMenuItem2,
            this.meuLoadMaterial});
            this.tsmiLine.Name = "tsmiLine";
            this.tsmiLine.Size = new System.Drawing.Size(44, 21);
            this.tsmiLine.Text = "产线";
            // 
            // meuLineMonitor
            // 
            this.meuLineMonitor.Name = "meuLineMonitor";
            this.meuLineMonitor.Size = new System.Drawing.Size(124, 22);
            this.meuLineMonitor.Text = "产线监控";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(121, 6);
            this.toolStripMenuItem2.Tag = "";
            // 
            // meuLoadMaterial
            // 
            this.meuLoadMaterial.Name = "meuLoadMaterial";
            this.meuLoadMaterial.Size = new System.Drawing.Size(124, 22);
            this.meuLoadMaterial.Tag = "load";
            this.meuLoadMaterial.Text = "生产投料";
            // 
            // statusMain
            // 
            this.statusMain.AutoSize = false;
            this.statusMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.laUser,
            this.laLicense,
            this.labelMain,
            this.labelDesign,
            this.labelStatus,
            this.labelPLCParam});
            this.statusMain.Location = new System.Drawing.Point(0, 452);
            this.statusMain.Name = "statusMain";
            this.statusMain.Size = new System.Drawing.Size(898, 24);
            this.statusMain.TabIndex = 17;
            this.statusMain.Text = "statusStrip1";
            // 
            // laUser
            // 
            this.laUser.AutoSize = false;
            this.laUser.Name = "laUser";
            this.laUser.Size = new System.Drawing.Size(120, 19);
            this.laUser.Text = "           ";
            // 
            // laLicense
            // 
            this.laLicense.AutoSize = false;
            this.laLicense.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.laLicense.Name = "laLicense";
            this.laLicense.Size = new System.Drawing.Size(270, 19);
            this.laLicense.Text = "    ";
            // 
            // labelMain
            // 
            this.labelMain.Name = "labelMain";
            this.labelMain.Size = new System.Drawing.Size(193, 19);
            this.labelMain.Spring = true;
            this.labelMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelMain.Paint += new System.Windows.Forms.PaintEventHandler(this.labelMain_Paint);
            // 
            // labelDesign
            // 
            this.labelDesign.Name = "labelDesign";
            this.labelDesign.Size = new System.Drawing.Size(0, 19);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = false;
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(120, 19);
            // 
            // labelPLCParam
            // 
            this.labelPLCParam.AutoSize = false;
            this.labelPLCParam.Name = "labelPLCParam";
            this.labelPLCParam.Size = new System.Drawing.Size(180, 19);
            // 
            // tmMain
            // 
            this.tmMain.Interval = 200;
            this.tmMain.Tick += new System.EventHandler(this.tmMain_Tick);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 81);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(898, 371);
            this.pnlMain.TabIndex = 21;
            // 
            // ledNumber1
            // 
            this.ledNumber1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ledNumber1.BackColor = System.Drawing.Color.Black;
            this.ledNumber1.DateTimeFormatString = "MM-dd HH:mm:ss";
            this.ledNumber1.LEDForeColor = System.Drawing.Color.Lime;
            this.ledNumber1.LEDShadowColor = System.Drawing.Color.Black;
            this.ledNumber1.LEDStyle = PlatingComponent.LEDNumber.LEDStyleEnum.DateTime;
            this.ledNumber1.LEDText = "02-09 19:17:39";
            this.ledNumber1.Location = new System.Drawing.Point(617, 35);
            this.ledNumber1.Name = "ledNumber1";
            this.ledNumber1.Size = new System.Drawing.Size(277, 36);
            this.ledNumber1.TabIndex = 22;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(898, 476);
            this.Controls.Add(this.ledNumber1);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.menuMain);
            this.Controls.Add(this.statusMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.statusMain.ResumeLayout(false);
            this.statusMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton tsbtnErrorQuery;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbtnExit;
        private System.Windows.Forms.MenuStrip menuMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiSystem;
        private System.Windows.Forms.ToolStripMenuItem menuLogin;
        private System.Windows.Forms.ToolStripMenuItem meuLogoff;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem meuChangePwd;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem meuExit;
        private System.Windows.Forms.ToolStripMenuItem tsmiLine;
        private System.Windows.Forms.ToolStripMenuItem meuLineMonitor;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem meuLoadMaterial;
        private System.Windows.Forms.StatusStrip statusMain;
        private System.Windows.Forms.ToolStripStatusLabel laUser;
        private System.Windows.Forms.ToolStripStatusLabel laLicense;
        private System.Windows.Forms.ToolStripStatusLabel labelMain;
        private System.Windows.Forms.ToolStripStatusLabel labelDesign;
        private System.Windows.Forms.ToolStripStatusLabel labelStatus;
        private System.Windows.Forms.ToolStripStatusLabel labelPLCParam;
        private System.Windows.Forms.Timer tmMain;
        private System.Windows.Forms.Panel pnlMain;
        private PlatingComponent.LEDNumber ledNumber1;
    }
}
