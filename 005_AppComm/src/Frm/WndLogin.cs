/*
 * Shows a modal dialog that checks a user name and password against UserConfig.AllUsers, either to
 * log in or to confirm that a user holds one or more permissions. DoLogin, DoCheckAuth and
 * DoCheckAuths each set up the title and check state, fill the user list through InitForm, and
 * call ShowDialog. btnLogin_Click performs every check and, only on success, stores the user, sets
 * _success and closes the form. The calling method then reads _success and writes a system log
 * entry. For a login it sets UserConfig.CurrrUser; for a permission check it sets
 * UserConfig.LastCheckUser.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using  AppComm.Config;
using System.IO;
using ClientUtil.Comm;


namespace AppComm.Frm
{
    public partial class WndLogin : Form
    {
        /// <summary>
        /// User id → user name for the drop-down list, refilled by InitForm.
        /// </summary>
        DictionaryEx<string, string> _allusers = new DictionaryEx<string, string>();
        public Color BorderColor = Color.Transparent;
        public int BorderWidth = 0;
        public Image Img = null;
        /// <summary>
        /// Becomes true only at the end of a fully successful btnLogin_Click; closing any other way
        /// leaves it false.
        /// </summary>
        bool _success = false;
        LoginUser _user = null;
        string _CheckAuthID = null;
        string _CheckAuthName = null;
        /// <summary>
        /// 需要校验权限的功能清单， Key:功能AuthID,value:AuthTitle
        /// </summary>
        DictionaryEx<string, string> _Auths = null;


        public WndLogin()
        {
            InitializeComponent();
        }

        private void WndLogin_Load(object sender, EventArgs e)
        {
            laTitle.ForeColor = SysConfig.GetColorExtArg("company", "loginwindow", "fontcolor", Color.Blue);
            string imgid = SysConfig.GetExtArg("company", "loginwindow", "image");
            // The logo is loaded from Img\<configured id>.png under the executable folder;
            // Image.FromFile throws if that file does not exist.
            Img = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Img", imgid + ".png"));
            picLogo.Image = Img;
            BorderColor = SysConfig.GetColorExtArg("company", "loginwindow", "bordercolor", Color.Transparent);
            BorderWidth = SysConfig.GetIntExtArg("company", "loginwindow", "borderwidth", 0);
        }



        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void WndLogin_Paint(object sender, PaintEventArgs e)
        {
            // With the defaults (Transparent, 0) no border is drawn; both settings must be
            // configured. When drawn, the same color and width are used on all four sides.
            if (!BorderColor.Equals(Color.Transparent) && BorderWidth > 0)
            {
                ControlPaint.DrawBorder(e.Graphics, new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height), BorderColor, BorderWidth, ButtonBorderStyle.Solid, BorderColor, BorderWidth, ButtonBorderStyle.Solid, BorderColor, BorderWidth, ButtonBorderStyle.Solid, BorderColor, BorderWidth, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// The checks run in this order: empty name, empty password, unknown user, wrong password,
        /// then permissions. The first failure shows a message and returns with the dialog still
        /// open, so the user can try again.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cmbUser.Text))
            {
                MessageBox.Show("请输入用户名!");
                cmbUser.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtPassword.Text))
            {
                MessageBox.Show("请输入密码!");
                txtPassword.Focus();
                return;
            }

            if (!UserConfig.AllUsers.ContainsKey(cmbUser.Text))
            {
                MessageBox.Show(string.Format("用户名[{0}]不存在！", cmbUser.Text));
                return;
            }
            LoginUser user = UserConfig.AllUsers[cmbUser.Text];
            if (!txtPassword.Text.Equals(user.Pwd))
            {
                MessageBox.Show("密码不正确!");
                return;
            }
            if (_Auths != null)
            {
                // Stops at the first permission the user lacks and names it in the message.
                foreach (string authid in _Auths.Keys)
                {
                    if (!user.HasAuth(authid))
                    {
                        MessageBox.Show(string.Format("用户[{0}-{1}]没有[{2}-{3}]权限", user.UserID, user.UserName, authid,_Auths[authid]));
                        return;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_CheckAuthID) )
            {
                //检查用户是否具有权限
                if (!user.HasAuth(_CheckAuthID))
                {
                    MessageBox.Show(string.Format("用户[{0}-{1}]没有[{2}-{3}]权限", user.UserID, user.UserName,_CheckAuthID, _CheckAuthName));
                    return;
                }
            }
            _user = user;
            _success = true;
            this.Close();
        }
        void InitForm()
        {
            _allusers.Clear();
            foreach (LoginUser luser in UserConfig.AllUsers.Values)
            {
                // "admin" is left out of the list, but btnLogin_Click looks names up in
                // UserConfig.AllUsers, so it can still be typed into the combo box.
                if (luser.UserID.Equals("admin")) continue;
                _allusers[luser.UserID] = luser.UserName;
            }
            cmbUser.Items.Clear();
            foreach (string str in _allusers.Keys) cmbUser.Items.Add(str);
            
            if (cmbUser.Items.Count > 0)
            {
                // Selecting the first user also fires cmbUser_SelectedIndexChanged. Focus is set
                // to the password box so the user only has to type a password.
                cmbUser.SelectedIndex = 0;
                this.ActiveControl = txtPassword;
            }
            else
                this.ActiveControl = this.cmbUser;
        }
        /// <summary>
        /// 显示登录窗口，返回是否登录成功
        /// </summary>
        public bool DoLogin()
        {
            InitForm();
            this.Text =SysConfig.MainTitle;

            laTitle.Text = SysConfig.GetExtArg("company", "loginwindow", "title");
            // Centers the title in the client area. For example, a client width of 330 and a label
            // width of 306 give Left = 12.
            laTitle.Left = (this.ClientRectangle.Width - laTitle.Width) / 2;
            
            this.ShowDialog();
            if (_success)
            {
                // Only a change to a different user object is logged and stored; logging in again
                // as the current user writes no log entry.
                if (!object.ReferenceEquals(UserConfig.CurrrUser, _user))
                {
                    if (UserConfig.CurrrUser != null)
                    {
                        DB.LocalDB.SaveSysLog("登录", _user, string.Format("登录用户由[{0}-{1}]切换为[{2}-{3}]", UserConfig.CurrrUser.UserID, UserConfig.CurrrUser.UserName, _user.UserID, _user.UserName));
                    }
                    else
                    {
                        DB.LocalDB.SaveSysLog("登录", _user, string.Format("用户[{0}-{1}]登录系统", _user.UserID, _user.UserName));

                    }
                    UserConfig.CurrrUser= _user;
                }
            }
            return _success;

        }

        /// <summary>
        /// 核对具有指定功能权限
        /// </summary>
        public bool DoCheckAuth(string authid, string title)
        {
            _CheckAuthID = authid;
            _CheckAuthName = title;
            string str = "校验权限";
            // An empty authid shows only the title, as "[title]"; otherwise the window shows
            // "[id-title]".
            this.Text = string.IsNullOrEmpty(authid)? string.Format("{0}[{1}]", str, _CheckAuthName) : string.Format("{0}[{1}-{2}]", str, authid, _CheckAuthName);

            laTitle.Text = str;
            btnLogin.Text = "校验";
            laTitle.Left = (this.ClientRectangle.Width - laTitle.Width) / 2;
            InitForm();
            
            this.ShowDialog();
            if (_success)
            {
                // Stores the confirmed user as LastCheckUser and leaves CurrrUser, the logged-in
                // user, unchanged.
                UserConfig.LastCheckUser= _user;
                DB.LocalDB.SaveSysLog("权限校验",_user, string.Format("用户[{0}-{1}]执行功能[{2}-{3}]权限校验", _user.UserID,_user.UserName, authid, _CheckAuthName));
            }
            return _success;

        }

        /// <summary>
        /// 检查多个权限
        /// </summary>
        /// <param name="Auths">key=授权id,Value=授权名称</param>
        public bool DoCheckAuths(DictionaryEx<string, string> Auths)
        {
            _Auths = Auths;

            string authname = "";
            // Joins the permission names with ';'. For example, {A:"Print", B:"Delete"} gives
            // "Print;Delete".
            foreach (string authid in Auths.Keys)
            {
                if (!string.IsNullOrEmpty(authname)) authname += ";";
                authname += Auths[authid];
            }
            
            string str = "校验权限";
            this.Text = string.Format("{0}[{1}]", str, authname);


            laTitle.Text = str;
            btnLogin.Text = "校验";
            InitForm();

            this.ShowDialog();
            if (_success)
            {
                UserConfig.LastCheckUser= _user;
                DB.LocalDB.SaveSysLog("权限校验", _user, string.Format("用户[{0}-{1}]执行功能[{2}]权限校验", _user.UserID, _user.UserName, authname));
            }
            return _success;

        }





        /// <summary>
        /// KeyPreview on the form lets these keys reach it before the focused control. Escape
        /// closes the dialog, and Enter runs the same checks as the login button.
        /// </summary>
        private void WndLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                btnCancel_Click(null, null);
            else if (e.KeyCode == Keys.Enter)
                btnLogin_Click(null, null);
        }

        private void cmbUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtPassword.Focus();
        }

    }
}
