/*
 * Edits users and their authorities in the system configuration database from a modal dialog.
 * ShowForm fills the grid from the UserConfig.AllUsers cache, shows the first row's authorities in
 * the checklist and then blocks in ShowDialog. Grid click handlers set the current user into
 * nowuser and open the edit, role and delete flows, and each change runs parameterized statements
 * through SysCfgDB.Update. The checklist and the select-all box rebuild the whole authority list
 * from the checked items and save it for nowuser. Most saves then call UserConfig.ReadAuthConfig
 * to reload the shared cache, while adding, deleting and renaming a user change AllUsers or the
 * LoginUser object directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppComm.Config;
using AuthItem = AppComm.Config.UserConfig.AuthItem;
using RoleItem = AppComm.Config.UserConfig.RoleItem;
using static AppComm.DB.LocalDB;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using PlatingComponent;

namespace AppForm.Config.User
{
    /// <summary>
    /// 用户授权配置。获取选中用户的授权信息，遍历显示所有的授权信息，找出匹配
    /// 的授权项目，标接为被选中。
    /// </summary>
    public class FormUserCfg : Form
    {
        private PlatingLog logger;
        /// <summary>
        /// User whose authorities the checklist shows and saves. It is set by clicking a name or ID
        /// cell, by adding a user, or to the first remaining row after a delete. While it is null
        /// the authority handlers only show a prompt.
        /// </summary>
        LoginUser nowuser;


        /// <summary>
        /// 窗口
        /// </summary>
        public FormUserCfg()
        {
            InitializeComponent();
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormUserCfg");
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void FormUserCfg_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="menucfg"></param>
        /// <param name="variables"></param>
        public void ShowForm(object sender, MenuFuncConfig menucfg, DictionaryEx<string, object> variables)
        {
            ShowUserList();
            // The checklist is filled for the first row, but nowuser is not set here, so authority
            // edits prompt for a user until a row is clicked. ShowDialog then blocks until the
            // form closes.
            if (grdUsers.Rows.Count > 0)
            {
                DataGridViewRow row = grdUsers.Rows[0];
                LoginUser LU = row.Tag as LoginUser;
                ShowAuth(LU.userAuths);
            }
            this.ShowDialog();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void FormUserCfg_FormClosed(object sender, FormClosedEventArgs e)
        {

        }


        /// <summary>
        /// 消息处理
        /// </summary>
        private void FormUserCfg_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even while the
            // grid or the checklist has focus.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// 显示个角色节点
        /// </summary>
        /// <param name="row"></param>
        /// <param name="role"></param>
        void ShowRoleListItem(DataGridViewRow row, RoleItem role)
        {
            row.Cells["columnRoleID"].Value = role.RoleID;
            row.Cells["columnRoleName"].Value = role.RoleName;
            // A role ID equal to admin in any letter case gets a gray row, a read-only name and
            // empty link texts. Every other role gets both link captions, and the role object is
            // kept in row.Tag.
            if (role.RoleID.Equals("admin", StringComparison.OrdinalIgnoreCase))
            {
                row.Cells["columnRoleName"].ReadOnly = true;
                row.DefaultCellStyle.BackColor = Color.LightGray;
                row.Cells["columnSelRoleAuth"].Value = "";
                row.Cells["columnDelRole"].Value = "";
            }
            else
            {
                row.Cells["columnSelRoleAuth"].Value = "选择权限";
                row.Cells["columnDelRole"].Value = "删除";
            }
            row.Tag = role;
        }

        /// <summary>
        /// 显示用户列表
        /// </summary>
        void ShowUserList()
        {
            // Rows are cleared first, so a repeated call rebuilds the list instead of appending to
            // it.
            grdUsers.Rows.Clear();
            foreach (LoginUser item in UserConfig.AllUsers.Values)
            {
                // Only the exact ID admin is skipped, because this comparison is case-sensitive.
                // An ID such as Admin is still listed, and ShowUserListItem, which ignores case,
                // then styles it gray and read-only.
                if (item.UserID == "admin")
                    continue;
                grdUsers.Rows.Add();
                // The row just added is the last one, at index Count - 1.
                DataGridViewRow row = grdUsers.Rows[grdUsers.Rows.Count - 1];
                ShowUserListItem(row, item);
            }
        }

        /// <summary>
        /// 显示用户节点
        /// </summary>
        /// <param name="row"></param>
        /// <param name="user"></param>
        void ShowUserListItem(DataGridViewRow row, LoginUser user)
        {
            row.Cells["columnUserID"].Value = user.UserID;
            row.Cells["columnUserName"].Value = user.UserName;
            // For the admin ID in any case, the name cell is locked and all three link cells are
            // blanked. Other users get the role, delete and authority link captions, and row.Tag
            // holds the LoginUser that every grid handler reads back.
            if (user.UserID.Equals("admin", StringComparison.OrdinalIgnoreCase))
            {
                row.Cells["columnUserName"].ReadOnly = true;
                row.DefaultCellStyle.BackColor = Color.LightGray;
                row.Cells["columnSelUserRole"].Value = "";
                row.Cells["columnDelUser"].Value = "";
                row.Cells["columnSelUserAuth"].Value = "";
            }
            else
            {
                row.Cells["columnSelUserRole"].Value = "选择角色";
                row.Cells["columnDelUser"].Value = "删除";
                row.Cells["columnseluserauth"].Value = "选择权限";
            }
            row.Tag = user;
        }



        /// <summary>
        /// 用户管理
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            FormUserEdit form = new FormUserEdit();
            LoginUser data = form.ShowForm(null);
            // A null result from FormUserEdit skips all database and grid work.
            if (data != null)
            {
                string sql = "insert into TSys_User(UserID,UserName,Pwd)values(:1,:2,:3)";
                object[] args;
                args = new object[]
                {
                    data.UserID,
                    data.UserName,
                    data.Pwd
                };
                // The log line shows *** in place of the password, while the real value still goes
                // to Update.
                logger.Debug(CommUtils.FormatSQL(sql, new object[] { data.UserID, data.UserName, "***" }));
                SysCfgDB.Update(sql, args);

                //删除原来的角色
                sql = "delete from TSys_UserRole where UserID = :1";
                // Clearing every role row stored under this ID before the inserts makes
                // TSys_UserRole match data.Roles exactly, even if rows for the same ID were
                // already there.
                args = new object[]
                {
                    data.UserID
                };
                logger.Debug(CommUtils.FormatSQL(sql, args));
                SysCfgDB.Update(sql, args);
                //写入数据库
                foreach (RoleItem item in data.Roles)
                {

                    sql = "insert into TSys_UserRole(UserID,RoleID) values (:1,:2)";
                    args = new object[]
                    {
                        data.UserID,
                        item.RoleID
                    };
                    logger.Debug(CommUtils.FormatSQL(sql, args));
                    SysCfgDB.Update(sql, args);
                }

                // The new row is appended and the cache entry is set under data.UserID, replacing
                // any cached user with that ID. The row is then drawn, its authorities are shown
                // and it becomes the current row.
                grdUsers.Rows.Add();
                DataGridViewRow row = grdUsers.Rows[grdUsers.Rows.Count - 1];
                UserConfig.AllUsers[data.UserID] = data;
                ShowUserListItem(row, data);
                ShowAuth(data.userAuths);
                nowuser = data;
                grdUsers.CurrentCell = row.Cells["columnUserID"];
            }

        }

        /// <summary>
        /// 单击用户列表编辑
        /// </summary>
        private void grdUsers_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with index -1 and are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            DataGridViewColumn column = grdUsers.Columns[e.ColumnIndex];
            // columnUserID passes this filter but has no branch below, because its click is
            // handled in grdUsers_CellClick.
            if (column.Name != "columnUserID" && column.Name != "columnUserName" && column.Name != "columnSelUserRole" &&
                column.Name != "columnDelUser" && column.Name != "columnSelUserAuth")
                return;
            DataGridViewRow row = grdUsers.Rows[e.RowIndex];
            LoginUser data = row.Tag as LoginUser;
            if (column.Name == "columnSelUserRole")
            {
                WndSelectRole wnd = new WndSelectRole();
                List<RoleItem> list = wnd.ShowForm(data.Roles);
                // A null list means no choice was returned. Otherwise the list replaces
                // data.Roles, SaveRoles writes it, the row is redrawn and the cache is reloaded.
                if (list != null)
                {
                    data.Roles = list;
                    data.SaveRoles(logger);

                    ShowUserListItem(row, data);
                    UserConfig.ReadAuthConfig();
                }
            }
            else if (column.Name == "columnUserName")
            {
                ShowAuth(data.userAuths);
                nowuser = data;
            }
            else if (column.Name == "columnDelUser")
            {
                // With nobody logged in, the current ID counts as an empty string, so any listed
                // user may be deleted. The logged-in user is refused.
                if (data.UserID == (UserConfig.CurrrUser == null ? "" : UserConfig.CurrrUser.UserID))
                {
                    MessageBox.Show("不能删除当前登录用户");
                    return;
                }
                if (MessageBox.Show(string.Format("确实要删除用户[{0}-{1}]吗？", data.UserID, data.UserName), "删除提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    DeleteUser(data);
                    grdUsers.Rows.Remove(row);
                    // nowuser is cleared so later checklist edits cannot save for the deleted
                    // user. If rows remain, the first one becomes current and its authorities are
                    // shown.
                    nowuser = null;

                    if (grdUsers.Rows.Count > 0)
                    {
                        row = grdUsers.Rows[0];
                        LoginUser LU = row.Tag as LoginUser;
                        ShowAuth(LU.userAuths);
                        nowuser = LU;
                    }
                }
            }
        }

        /// <summary>
        /// Last authority list built by btnOK_Click or the checklist handlers. It is null until one
        /// of them runs.
        /// </summary>
        private List<AuthItem> _result = null;
        /// <summary>
        /// 选择的权限列表
        /// </summary>
        public List<AuthItem> AuthResult(List<AuthItem> currList)
        {
            // Redisplays currList and returns _result as it stands, which is null if none of those
            // handlers has run yet.
            ShowAuth(currList);
            return _result;
        }

        /// <summary>
        /// 显示权限列表
        /// </summary>
        void ShowAuth(List<AuthItem> currList)
        {
            clbAuths.Items.Clear();
            // Lists every AuthDict entry except OnlyForAdmin ones and checks an item when currList
            // contains it by List.IndexOf equality, so currList must not be null. Example: with
            // three entries, one admin-only, and currList holding one of the other two, two items
            // are listed and one is checked.
            foreach (AuthItem item in UserConfig.AuthDict.Values)
            {
                if (item.OnlyForAdmin)
                    continue;
                clbAuths.Items.Add(item);
                // Count - 1 is the index of the item just added.
                if (currList.IndexOf(item) >= 0)
                    clbAuths.SetItemChecked(clbAuths.Items.Count - 1, true);
            }
        }

        private void grdUsers_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

        }

        private void grdUsers_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewColumn column = grdUsers.Columns[e.ColumnIndex];
            // Only user-name edits are saved, and the switch below has just that one case.
            if (column.Name != "columnUserName")
                return;
            DataGridViewRow row = grdUsers.Rows[e.RowIndex];
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            LoginUser user = row.Tag as LoginUser;
            switch (column.Name)
            {
                case "columnUserName":
                    // An emptied cell becomes an empty string rather than null. The new name goes
                    // onto the LoginUser in row.Tag and into TSys_User.
                    user.UserName = cell.Value == null ? "" : cell.Value.ToString();

                    string sql = "update TSys_User set UserName=:1 where UserID=:2";
                    object[] args = new object[] { user.UserName, user.UserID };
                    logger.Debug(CommUtils.FormatSQL(sql, args));
                    SysCfgDB.Update(sql, args);
                    break;
            }
            // Redrawing the row resets its captions and styling.
            ShowUserListItem(row, user);
        }

        /// <summary>
        /// 修改用户项
        /// </summary>
        bool EditUser(LoginUser data)
        {
            //修改用户资料
            string sql = "update TSys_User set UserName=:1,Pwd = :2 where UserID = :3";
            // Writes the name and password for data.UserID, then the roles. The debug log masks
            // the password as ***.
            object[] args = new object[]
                {
                    data.UserName,
                    data.Pwd,
                    data.UserID
                };
            logger.Debug(CommUtils.FormatSQL(sql, new object[] { data.UserName, "***", data.UserID }));
            SysCfgDB.Update(sql, args);

            data.SaveRoles(logger);
            // Reloads the cache as the authority and role handlers do, so sign-in reads the new
            // password with the user's saved authorities and roles.
            UserConfig.ReadAuthConfig();
            // Returns true in every case, and the one caller ignores the result.
            return true;
        }

        /// <summary>
        /// 删除用户项
        /// </summary>
        bool DeleteUser(LoginUser data)
        {
            // The link rows in TSys_UserRole and TSys_UserAuth go first and the TSys_User row
            // last. The cache entry is removed only after all three statements have run.
            string sql = "delete from TSys_UserRole where UserID=:1";
            object[] args = new object[]
            {
                data.UserID
            };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysCfgDB.Update(sql, args);

            sql = "delete from TSys_UserAuth where UserID=:1";
            args = new object[]
            {
                data.UserID
            };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysCfgDB.Update(sql, args);

            sql = "delete from TSys_User where UserID=:1";
            args = new object[]
            {
                data.UserID
            };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysCfgDB.Update(sql, args);

            UserConfig.AllUsers.Remove(data.UserID);
            return true;
        }

        private void grdRoles_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

        }


        /// <summary>
        /// 删除角色
        /// </summary>
        void DeleteRole(RoleItem data)
        {
            // Same order as DeleteUser: the role's authority links go first, then the TSys_Role
            // row, then the RoleDict cache entry.
            string sql = "delete from TSys_RoleAuth where RoleID=:1";
            object[] args = new object[]
            {
                data.RoleID
            };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysCfgDB.Update(sql, args);

            sql = "delete from TSys_Role where RoleID=:1";
            args = new object[]
            {
                data.RoleID
            };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysCfgDB.Update(sql, args);

            UserConfig.RoleDict.Remove(data.RoleID);
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty selection saves nothing, so this button cannot clear a user's authorities.
            // InitializeComponent sets the button hidden.
            _result = new List<AuthItem>();
            foreach (AuthItem item in clbAuths.CheckedItems)
            {
                _result.Add(item);
            }
            if (_result.Count > 0)
            {
                nowuser.SetAuths(_result);
                nowuser.SaveUserAuth(logger);
                UserConfig.ReadAuthConfig();
            }
        }


        /// <summary>
        /// 用户全选
        /// </summary>
        private void chbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Without a selected user only a prompt is shown, and the box keeps its new state.
            if (nowuser == null)
                MessageBox.Show("请选择添加权限的用户");
            else
            {
                // Every item is set to the box's state and then the whole checked list is saved.
                // Unchecking the box therefore passes an empty list to SetAuths and SaveUserAuth.
                for (int i = 0; i < clbAuths.Items.Count; i++)
                {
                    clbAuths.SetItemChecked(i, chbSelectAll.Checked);
                }
                _result = new List<AuthItem>();
                foreach (AuthItem item in clbAuths.CheckedItems)
                {
                    _result.Add(item);
                }
                nowuser.SetAuths(_result);
                nowuser.SaveUserAuth(logger);
                UserConfig.ReadAuthConfig();
            }
        }


        /// <summary>
        /// 单项
        /// </summary>
        private void clbAuths_SelectedValueChanged(object sender, EventArgs e)
        {
            if (nowuser == null)
                MessageBox.Show("请选择添加权限的用户");
            else
            {
                // Each change rebuilds the full list from CheckedItems and saves all of it for
                // nowuser, not just the item that changed, then reloads the cache.
                _result = new List<AuthItem>();
                foreach (AuthItem item in clbAuths.CheckedItems)
                {
                    _result.Add(item);
                }
                nowuser.SetAuths(_result);
                nowuser.SaveUserAuth(logger);
                UserConfig.ReadAuthConfig();
            }
        }

        private void grdUsers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicking the text of a name link also raises grdUsers_CellContentClick, which
            // repeats the same display.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            DataGridViewColumn column = grdUsers.Columns[e.ColumnIndex];
            if (column.Name != "columnUserID" && column.Name != "columnUserName")
                return;
            DataGridViewRow row = grdUsers.Rows[e.RowIndex];
            LoginUser data = row.Tag as LoginUser;
            if (column.Name == "columnUserName")
            {
                ShowAuth(data.userAuths);
                nowuser = data;
            }
            else if (column.Name == "columnUserID")
            {
                // An ID click selects the user and opens FormUserEdit with that user. A non-null
                // result is saved by EditUser and the row redrawn, and the checklist is filled
                // before the dialog opens, not after the save.
                ShowAuth(data.userAuths);
                nowuser = data;
                FormUserEdit form = new FormUserEdit();
                LoginUser user = form.ShowForm(data);
                if (user != null)
                {
                    EditUser(user);
                    ShowUserListItem(row, user);
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grdUsers = new PlatingComponent.PlatingGrid(this.components);
            this.btnAddUser = new System.Windows.Forms.Button();
            this.clbAuths = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.chbSelectAll = new System.Windows.Forms.CheckBox();
            this.columnUserID = new System.Windows.Forms.DataGridViewLinkColumn();
            this.columnUserName = new System.Windows.Forms.DataGridViewLinkColumn();
            this.columnUserRole = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnSelUserAuth = new System.Windows.Forms.DataGridViewLinkColumn();
            this.columnSelUserRole = new System.Windows.Forms.DataGridViewLinkColumn();
            this.columnDelUser = new System.Windows.Forms.DataGridViewLinkColumn();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(326, 342);
            this.tabControl1.TabIndex = 10;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grdUsers);
            this.tabPage1.Controls.Add(this.btnAddUser);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(318, 316);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "用户列表";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // grdUsers
            // 
            this.grdUsers.AllowUserToAddRows = false;
            this.grdUsers.AllowUserToDeleteRows = false;
            this.grdUsers.AllowUserToResizeRows = false;
            this.grdUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grdUsers.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdUsers.CellHeight = 25;
            this.grdUsers.ColumnDeep = 1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdUsers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnUserID,
            this.columnUserName,
            this.columnUserRole,
            this.columnSelUserAuth,
            this.columnSelUserRole,
            this.columnDelUser});
            this.grdUsers.ColumnTreeView = null;
            this.grdUsers.Location = new System.Drawing.Point(9, 41);
            this.grdUsers.MergeColumnNames = null;
            this.grdUsers.Name = "grdUsers";
            this.grdUsers.RefreshAtHscroll = true;
            this.grdUsers.RowHeadersVisible = false;
            this.grdUsers.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdUsers.RowTemplate.Height = 23;
            this.grdUsers.Size = new System.Drawing.Size(292, 262);
            this.grdUsers.TabIndex = 0;
            this.grdUsers.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grdUsers_CellBeginEdit);
            this.grdUsers.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdUsers_CellClick);
            this.grdUsers.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdUsers_CellContentClick);
            this.grdUsers.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdUsers_CellEndEdit);
            // 
            // btnAddUser
            // 
            this.btnAddUser.Image = global::AppForm.Properties.Resources.plus_2;
            this.btnAddUser.Location = new System.Drawing.Point(9, 9);
            this.btnAddUser.Name = "btnAddUser";
            this.btnAddUser.Size = new System.Drawing.Size(86, 26);
            this.btnAddUser.TabIndex = 8;
            this.btnAddUser.Text = "新增用户";
            this.btnAddUser.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddUser.UseVisualStyleBackColor = true;
            this.btnAddUser.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // clbAuths
            // 
            this.clbAuths.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbAuths.CheckOnClick = true;
            this.clbAuths.FormattingEnabled = true;
            this.clbAuths.Location = new System.Drawing.Point(344, 58);
            this.clbAuths.Name = "clbAuths";
            this.clbAuths.Size = new System.Drawing.Size(243, 292);
            this.clbAuths.TabIndex = 60;
            this.clbAuths.SelectedValueChanged += new System.EventHandler(this.clbAuths_SelectedValueChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Image = global::AppForm.Properties.Resources.ok;
            this.btnOK.Location = new System.Drawing.Point(503, 11);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 26);
            this.btnOK.TabIndex = 61;
            this.btnOK.Text = "权限添加";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Visible = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chbSelectAll
            // 
            this.chbSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chbSelectAll.AutoSize = true;
            this.chbSelectAll.Location = new System.Drawing.Point(344, 34);
            this.chbSelectAll.Name = "chbSelectAll";
            this.chbSelectAll.Size = new System.Drawing.Size(48, 16);
            this.chbSelectAll.TabIndex = 62;
            this.chbSelectAll.Text = "全选";
            this.chbSelectAll.UseVisualStyleBackColor = true;
            this.chbSelectAll.CheckedChanged += new System.EventHandler(this.chbSelectAll_CheckedChanged);
            // 
            // columnUserID
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightGray;
            this.columnUserID.DefaultCellStyle = dataGridViewCellStyle2;
            this.columnUserID.HeaderText = "用户ID";
            this.columnUserID.Name = "columnUserID";
            this.columnUserID.ReadOnly = true;
            this.columnUserID.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnUserID.Width = 80;
            // 
            // columnUserName
            // 
            this.columnUserName.HeaderText = "用户姓名";
            this.columnUserName.Name = "columnUserName";
            this.columnUserName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnUserName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.columnUserName.Width = 130;
            // 
            // columnUserRole
            // 
            this.columnUserRole.HeaderText = "用户角色";
            this.columnUserRole.Name = "columnUserRole";
            this.columnUserRole.ReadOnly = true;
            this.columnUserRole.Visible = false;
            this.columnUserRole.Width = 150;
            // 
            // columnSelUserAuth
            // 
            this.columnSelUserAuth.HeaderText = "";
            this.columnSelUserAuth.Name = "columnSelUserAuth";
            this.columnSelUserAuth.Visible = false;
            this.columnSelUserAuth.Width = 70;
            // 
            // columnSelUserRole
            // 
            this.columnSelUserRole.HeaderText = "";
            this.columnSelUserRole.Name = "columnSelUserRole";
            this.columnSelUserRole.ReadOnly = true;
            this.columnSelUserRole.Width = 70;
            // 
            // columnDelUser
            // 
            this.columnDelUser.HeaderText = "";
            this.columnDelUser.Name = "columnDelUser";
            this.columnDelUser.ReadOnly = true;
            this.columnDelUser.Width = 70;
            // 
            // FormUserCfg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(609, 370);
            this.Controls.Add(this.chbSelectAll);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.clbAuths);
            this.Controls.Add(this.tabControl1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserCfg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户配置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormUserCfg_FormClosed);
            this.Load += new System.EventHandler(this.FormUserCfg_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormUserCfg_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdUsers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        /// <summary>
        /// Designer component container, which Dispose releases when disposing is true.
        /// </summary>
        private IContainer components = null;
        private bool _changed = false;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private Button btnAddUser;
        /// <summary>
        /// Each row carries its LoginUser in Tag.
        /// </summary>
        private PlatingGrid grdUsers;
        private TabControl tabControl1;
        private TabPage tabPage1;
        /// <summary>
        /// CheckOnClick is on, so a single click toggles an item.
        /// </summary>
        private CheckedListBox clbAuths;
        private Button btnOK;
        private CheckBox chbSelectAll;
        private DataGridViewLinkColumn columnUserID;
        private DataGridViewLinkColumn columnUserName;
        private DataGridViewTextBoxColumn columnUserRole;
        /// <summary>
        /// Hidden in InitializeComponent, so the caption ShowUserListItem writes into this column
        /// does not appear.
        /// </summary>
        private DataGridViewLinkColumn columnSelUserAuth;
        private DataGridViewLinkColumn columnSelUserRole;
        private DataGridViewLinkColumn columnDelUser;


    }
}
