/*
 * A Windows Forms test window for driving line trolleys by hand. On load it fills the trolley and
 * tank pickers from RouteMgr.Line. Two identical groups ("调度1", "调度2") each build a trolley task
 * that carries the fiebar from a start tank to an empty destination tank, then confirm it. A third
 * group ("调度3") can send a trolley to a tank, or write a chosen action code straight to the
 * trolley's PLC address. Every handler that touches hardware first checks that PLCMgr.PLC exists
 * and is connected.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AppData.Dev;
using AppData.Flow;
using AppData.Line;

namespace AppForm.Line
{
    /// <summary>
    /// The form keeps no task state of its own: each click reads the current combo selections and
    /// acts on the live VirtualTrolley and VirtualTank objects.
    /// </summary>
    public class FormTestTrolley : Form
    {
        private Button btnWriteTrolley;
        private Label label1;
        private ComboBox cmbTrolley;
        private Label label2;
        private ComboBox cmbCurrPos;
        private System.Windows.Forms.Timer tmRefresh;
        private Label laMessage;
        private Button button1;
        private ComboBox cmbDestPos;
        private Label label4;
        private Button btnMoveTrolley;
        private ComboBox cmbDestTank2;
        private Label label3;
        private Label label5;
        private ComboBox cmbDestPos2;
        private ComboBox cmbCurrPos2;
        private Label label6;
        private ComboBox cmbTrolley2;
        private Label label7;
        private Button btnWriteTrolley2;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private Button btnWriteTrolleyStatus;
        private Label label9;
        private ComboBox cmbTrolleyAction;
        private Label label8;

        /// <summary>
        /// Shared by two handlers, btnMoveTrolley_Click and btnWriteTrolleyStatus_Click, so one
        /// trolley selection drives both actions in group 3.
        /// </summary>
        private ComboBox cmbTrolley3;

        #region 变量
        //是否显示信息
        private bool _ShowMsg = false;
        /// <summary>
        /// Counts timer ticks while a message is shown. With the 200 ms timer interval, 10 ticks
        /// hide the label after about 2000 ms.
        /// </summary>
        private int _MsgInterval = 0;

        /// <summary>
        /// Owns the timer, so Dispose releases it along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region 构造函数

        public FormTestTrolley()
        {
            InitializeComponent();
        }

        #endregion

        #region 公共函数

        /// <summary>
        /// The same object instances go into every picker, so SelectedItem returns the live line
        /// objects that the handlers act on. Clearing first keeps the trolley and tank lists from
        /// doubling if the form loads again.
        /// </summary>
        private void FormTest_Load(object sender, EventArgs e)
        {
            this.cmbTrolley.Items.Clear();
            this.cmbTrolley2.Items.Clear();
            this.cmbTrolley3.Items.Clear();
            foreach (VirtualTrolley vTrolley in RouteMgr.Line.Trolleys)
            {
                this.cmbTrolley.Items.Add(vTrolley);
                this.cmbTrolley2.Items.Add(vTrolley);
                this.cmbTrolley3.Items.Add(vTrolley);
            }


            this.cmbCurrPos.Items.Clear();
            this.cmbDestPos.Items.Clear();
            this.cmbCurrPos2.Items.Clear();
            this.cmbDestPos2.Items.Clear();
            this.cmbDestTank2.Items.Clear();
            foreach (VirtualTank vTank in RouteMgr.Line.Tanks)
            {
                this.cmbCurrPos.Items.Add(vTank);
                this.cmbDestPos.Items.Add(vTank);
                this.cmbCurrPos2.Items.Add(vTank);
                this.cmbDestPos2.Items.Add(vTank);
                this.cmbDestTank2.Items.Add(vTank);
            }
            // These strings must match the cases in GetAction exactly. Any other text maps to
            // TrolleyAction.NoAction.
            this.cmbTrolleyAction.Items.AddRange(new object[] { "手动", "故障", "自动", "上升", "下降", "前进", "后退", "停止" });
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: PLC connected, trolley chosen,
        /// start tank chosen and holding a fiebar, destination chosen and empty.
        /// </summary>
        private void btnWriteTrolley_Click(object sender, EventArgs e)
        {
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            VirtualTrolley vTrolley = this.cmbTrolley.SelectedItem as VirtualTrolley;
            if (vTrolley == null)
            {
                MessageBox.Show("请选择天车");
                return;
            }

            VirtualTank vStartTank = this.cmbCurrPos.SelectedItem as VirtualTank;
            if (vStartTank == null)
            {
                MessageBox.Show("请选择起始位置");
                return;
            }
            VirtualFiebar vFiebar = vStartTank.VTFiebar;
            if (vFiebar == null)
            {
                MessageBox.Show(string.Format("[{0}]没有飞钯", vStartTank.Tank));
                return;
            }

            VirtualTank vEndTank = this.cmbDestPos.SelectedItem as VirtualTank;
            if (vEndTank == null)
            {
                MessageBox.Show("请选择目标位置");
                return;
            }
            if (vEndTank.VTFiebar != null)
            {
                MessageBox.Show(string.Format("[{0}]已经有飞钯", vEndTank.Tank));
                return;
            }

            //获取当前飞钯所处的站点
            FiebarTankStep fiebarTank = vFiebar.CurrStep as FiebarTankStep;
            // If the fiebar's current step is not a FiebarTankStep, the click ends with no message
            // shown.
            if (fiebarTank == null)
                return;

            // Nothing is confirmed when CreateMoveTask returns null.
            TrolleyTask task = vTrolley.CreateMoveTask(fiebarTank, vStartTank, vEndTank, vFiebar);
            if (task != null)
                vTrolley.ConfirmTask(task);

        }

        /// <summary>
        /// Moves an empty trolley with no fiebar checks. Null is passed as the second argument to
        /// ComeToTank, and the destination comes from cmbDestTank2.
        /// </summary>
        private void btnMoveTrolley_Click(object sender, EventArgs e)
        {
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            VirtualTrolley vTrolley = this.cmbTrolley3.SelectedItem as VirtualTrolley;
            if (vTrolley == null)
            {
                MessageBox.Show("请选择天车");
                return;
            }

            VirtualTank vDestTank = this.cmbDestTank2.SelectedItem as VirtualTank;
            if (vDestTank == null)
            {
                MessageBox.Show("请选择目标位置");
                return;
            }

            vTrolley.ComeToTank(vDestTank, null);
        }

        private void cmbStartPos_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Counts down a message only while _ShowMsg is set. For example, ShowMsg sets the count to
        /// 0, ticks raise it 1 through 10, and the tenth tick hides the label and clears the flag.
        /// A new ShowMsg call during the countdown restarts it from 0.
        /// </summary>
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            if (this._ShowMsg)
            {
                this._MsgInterval++;
                if (this._MsgInterval >= 10)
                {
                    this._ShowMsg = false;
                    this._MsgInterval = 0;
                    this.laMessage.Visible = false;
                }
            }
        }

        /// <summary>
        /// Shows msg in green for success and red for failure, and starts the hide countdown that
        /// tmRefresh_Tick runs.
        /// </summary>
        private void ShowMsg(bool succ, string msg)
        {
            this.laMessage.Text = msg;
            if (succ)
                this.laMessage.ForeColor = Color.Green;
            else
                this.laMessage.ForeColor = Color.Red;
            laMessage.Visible = true;
            _MsgInterval = 0;
            _ShowMsg = true;
        }

        #endregion

        /// <summary>
        /// Each click flips SysDataMgr.RealtimeScan, so a second click undoes the first.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            SysDataMgr.RealtimeScan = !SysDataMgr.RealtimeScan;
        }

        private void laMessage_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same steps as btnWriteTrolley_Click, but it reads the group 2 pickers. A change to one
        /// handler's checks should be made in the other as well.
        /// </summary>
        private void btnWriteTrolley2_Click(object sender, EventArgs e)
        {
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            VirtualTrolley vTrolley = this.cmbTrolley2.SelectedItem as VirtualTrolley;
            if (vTrolley == null)
            {
                MessageBox.Show("请选择天车");
                return;
            }

            VirtualTank vStartTank = this.cmbCurrPos2.SelectedItem as VirtualTank;
            if (vStartTank == null)
            {
                MessageBox.Show("请选择起始位置");
                return;
            }
            VirtualFiebar vFiebar = vStartTank.VTFiebar;
            if (vFiebar == null)
            {
                MessageBox.Show(string.Format("[{0}]没有飞钯", vStartTank.Tank));
                return;
            }

            VirtualTank vEndTank = this.cmbDestPos2.SelectedItem as VirtualTank;
            if (vEndTank == null)
            {
                MessageBox.Show("请选择目标位置");
                return;
            }
            if (vEndTank.VTFiebar != null)
            {
                MessageBox.Show(string.Format("[{0}]已经有飞钯", vEndTank.Tank));
                return;
            }

            //获取当前飞钯所处的站点
            FiebarTankStep fiebarTank = vFiebar.CurrStep as FiebarTankStep;
            if (fiebarTank == null)
                return;

            TrolleyTask task = vTrolley.CreateMoveTask(fiebarTank, vStartTank, vEndTank, vFiebar);
            if (task != null)
                vTrolley.ConfirmTask(task);
        }

        /// <summary>
        /// Reads the combo's Text rather than its SelectedItem, so typed text also counts if it
        /// exactly matches one of the action strings.
        /// </summary>
        private void btnWriteTrolleyStatus_Click(object sender, EventArgs e)
        {
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            VirtualTrolley vTrolley = this.cmbTrolley3.SelectedItem as VirtualTrolley;
            if (vTrolley == null)
            {
                MessageBox.Show("请选择天车");
                return;
            }
            TrolleyAction action = this.GetAction(this.cmbTrolleyAction.Text);
            if (action == TrolleyAction.NoAction)
            {
                MessageBox.Show("请选择天车动作状态");
                return;
            }
            // The action's enum value is converted to a PLC value through Block_Trolley. The
            // address is looked up from the trolley's Index, and the value is written under the
            // name "CurrAct".
            ushort value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)action);
            string addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(vTrolley.Trolley.Index);
            PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);
        }

        /// <summary>
        /// Matches the whole string exactly, so any extra whitespace or unlisted text returns
        /// NoAction, which the caller rejects.
        /// </summary>
        public TrolleyAction GetAction(string status)
        {
            switch (status)
            {
                case "手动": return TrolleyAction.Manual;
                case "故障": return TrolleyAction.Error;
                case "自动": return TrolleyAction.Auto;
                case "上升": return TrolleyAction.Up;
                case "下降": return TrolleyAction.Down;
                case "前进": return TrolleyAction.Forward;
                case "后退": return TrolleyAction.Back;
                case "停止": return TrolleyAction.Stop;
                default: return TrolleyAction.NoAction;
            }
        }

        /// <summary>
        /// Disposes the component container, and with it the timer, only when disposing is true,
        /// then lets the base Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers: group 2 holds the first move task, group 1 the
        /// second, and group 3 the direct move and status controls. The action list is filled at
        /// load, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnWriteTrolley = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbTrolley = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbCurrPos = new System.Windows.Forms.ComboBox();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.laMessage = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.cmbDestPos = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnMoveTrolley = new System.Windows.Forms.Button();
            this.cmbDestTank2 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbDestPos2 = new System.Windows.Forms.ComboBox();
            this.cmbCurrPos2 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbTrolley2 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnWriteTrolley2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnWriteTrolleyStatus = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbTrolleyAction = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbTrolley3 = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnWriteTrolley
            // 
            this.btnWriteTrolley.Location = new System.Drawing.Point(166, 25);
            this.btnWriteTrolley.Name = "btnWriteTrolley";
            this.btnWriteTrolley.Size = new System.Drawing.Size(112, 23);
            this.btnWriteTrolley.TabIndex = 0;
            this.btnWriteTrolley.Text = "调天车移飞钯";
            this.btnWriteTrolley.UseVisualStyleBackColor = true;
            this.btnWriteTrolley.Click += new System.EventHandler(this.btnWriteTrolley_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "天车";
            // 
            // cmbTrolley
            // 
            this.cmbTrolley.FormattingEnabled = true;
            this.cmbTrolley.Location = new System.Drawing.Point(40, 30);
            this.cmbTrolley.Name = "cmbTrolley";
            this.cmbTrolley.Size = new System.Drawing.Size(71, 20);
            this.cmbTrolley.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "到";
            // 
            // cmbCurrPos
            // 
            this.cmbCurrPos.FormattingEnabled = true;
            this.cmbCurrPos.Location = new System.Drawing.Point(36, 65);
            this.cmbCurrPos.Name = "cmbCurrPos";
            this.cmbCurrPos.Size = new System.Drawing.Size(93, 20);
            this.cmbCurrPos.TabIndex = 4;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 200;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Blue;
            this.laMessage.Location = new System.Drawing.Point(193, 9);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(179, 20);
            this.laMessage.TabIndex = 46;
            this.laMessage.Text = "                 ";
            this.laMessage.Click += new System.EventHandler(this.laMessage_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(38, 251);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 47;
            this.button1.Text = "停止扫描";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // cmbDestPos
            // 
            this.cmbDestPos.FormattingEnabled = true;
            this.cmbDestPos.Location = new System.Drawing.Point(194, 65);
            this.cmbDestPos.Name = "cmbDestPos";
            this.cmbDestPos.Size = new System.Drawing.Size(93, 20);
            this.cmbDestPos.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(135, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "提飞钯去";
            // 
            // btnMoveTrolley
            // 
            this.btnMoveTrolley.Location = new System.Drawing.Point(70, 90);
            this.btnMoveTrolley.Name = "btnMoveTrolley";
            this.btnMoveTrolley.Size = new System.Drawing.Size(75, 23);
            this.btnMoveTrolley.TabIndex = 48;
            this.btnMoveTrolley.Text = "移动天车";
            this.btnMoveTrolley.UseVisualStyleBackColor = true;
            this.btnMoveTrolley.Click += new System.EventHandler(this.btnMoveTrolley_Click);
            // 
            // cmbDestTank2
            // 
            this.cmbDestTank2.FormattingEnabled = true;
            this.cmbDestTank2.Location = new System.Drawing.Point(52, 60);
            this.cmbDestTank2.Name = "cmbDestTank2";
            this.cmbDestTank2.Size = new System.Drawing.Size(93, 20);
            this.cmbDestTank2.TabIndex = 50;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(29, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 49;
            this.label3.Text = "到";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(136, 72);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 57;
            this.label5.Text = "提飞钯去";
            // 
            // cmbDestPos2
            // 
            this.cmbDestPos2.FormattingEnabled = true;
            this.cmbDestPos2.Location = new System.Drawing.Point(195, 69);
            this.cmbDestPos2.Name = "cmbDestPos2";
            this.cmbDestPos2.Size = new System.Drawing.Size(93, 20);
            this.cmbDestPos2.TabIndex = 56;
            // 
            // cmbCurrPos2
            // 
            this.cmbCurrPos2.FormattingEnabled = true;
            this.cmbCurrPos2.Location = new System.Drawing.Point(37, 69);
            this.cmbCurrPos2.Name = "cmbCurrPos2";
            this.cmbCurrPos2.Size = new System.Drawing.Size(93, 20);
            this.cmbCurrPos2.TabIndex = 55;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 72);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 12);
            this.label6.TabIndex = 54;
            this.label6.Text = "到";
            // 
            // cmbTrolley2
            // 
            this.cmbTrolley2.FormattingEnabled = true;
            this.cmbTrolley2.Location = new System.Drawing.Point(41, 34);
            this.cmbTrolley2.Name = "cmbTrolley2";
            this.cmbTrolley2.Size = new System.Drawing.Size(71, 20);
            this.cmbTrolley2.TabIndex = 53;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 37);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 52;
            this.label7.Text = "天车";
            // 
            // btnWriteTrolley2
            // 
            this.btnWriteTrolley2.Location = new System.Drawing.Point(167, 29);
            this.btnWriteTrolley2.Name = "btnWriteTrolley2";
            this.btnWriteTrolley2.Size = new System.Drawing.Size(112, 23);
            this.btnWriteTrolley2.TabIndex = 51;
            this.btnWriteTrolley2.Text = "调天车移飞钯";
            this.btnWriteTrolley2.UseVisualStyleBackColor = true;
            this.btnWriteTrolley2.Click += new System.EventHandler(this.btnWriteTrolley2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnWriteTrolley2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cmbDestPos2);
            this.groupBox1.Controls.Add(this.cmbTrolley2);
            this.groupBox1.Controls.Add(this.cmbCurrPos2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Location = new System.Drawing.Point(197, 158);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(315, 116);
            this.groupBox1.TabIndex = 58;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "调度2";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbDestPos);
            this.groupBox2.Controls.Add(this.btnWriteTrolley);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.cmbTrolley);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cmbCurrPos);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(197, 39);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(315, 99);
            this.groupBox2.TabIndex = 59;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "调度1";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnWriteTrolleyStatus);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.cmbTrolleyAction);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.cmbTrolley3);
            this.groupBox3.Controls.Add(this.cmbDestTank2);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.btnMoveTrolley);
            this.groupBox3.Location = new System.Drawing.Point(7, 9);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(180, 203);
            this.groupBox3.TabIndex = 60;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "调度3";
            // 
            // btnWriteTrolleyStatus
            // 
            this.btnWriteTrolleyStatus.Location = new System.Drawing.Point(81, 165);
            this.btnWriteTrolleyStatus.Name = "btnWriteTrolleyStatus";
            this.btnWriteTrolleyStatus.Size = new System.Drawing.Size(75, 23);
            this.btnWriteTrolleyStatus.TabIndex = 65;
            this.btnWriteTrolleyStatus.Text = "设置状态";
            this.btnWriteTrolleyStatus.UseVisualStyleBackColor = true;
            this.btnWriteTrolleyStatus.Click += new System.EventHandler(this.btnWriteTrolleyStatus_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 137);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 64;
            this.label9.Text = "天车状态";
            // 
            // cmbTrolleyAction
            // 
            this.cmbTrolleyAction.FormattingEnabled = true;
            this.cmbTrolleyAction.Location = new System.Drawing.Point(64, 133);
            this.cmbTrolleyAction.Name = "cmbTrolleyAction";
            this.cmbTrolleyAction.Size = new System.Drawing.Size(102, 20);
            this.cmbTrolleyAction.TabIndex = 63;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(29, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 61;
            this.label8.Text = "天车";
            // 
            // cmbTrolley3
            // 
            this.cmbTrolley3.FormattingEnabled = true;
            this.cmbTrolley3.Location = new System.Drawing.Point(64, 20);
            this.cmbTrolley3.Name = "cmbTrolley3";
            this.cmbTrolley3.Size = new System.Drawing.Size(71, 20);
            this.cmbTrolley3.TabIndex = 62;
            // 
            // FormTestTrolley
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(519, 283);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.laMessage);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTestTrolley";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "测试天车窗口";
            this.Load += new System.EventHandler(this.FormTest_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
