/*
 * Dialog to add or edit a LoginUser. ShowForm loads the fields and locks the ID when editing.
 * btnOK_Click validates and writes into _data, creating it when adding, and ShowForm returns it on
 * OK. Nothing here inserts a new user into UserConfig.AllUsers.
 */
using System;
using System.Windows.Forms;
using AppComm.Config;

namespace AppForm.Config.User
{
    /// <summary>
    /// 用户新增/修改:用户ID,姓名,密码。data为空时新增,否则修改该用户(用户ID不可改)
    /// </summary>
    public partial class FormUserEdit : Form
    {
        /// <summary>
        /// Null while adding until OK creates the user; otherwise it is the user edited in place.
        /// </summary>
        private LoginUser _data;

        public FormUserEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 返回新增的用户或修改后的data,取消返回null
        /// </summary>
        public LoginUser ShowForm(LoginUser data)
        {
            _data = data;
            if (data != null)
            {
                txtUserID.Text = data.UserID;
                txtUserID.ReadOnly = true;
                txtUserName.Text = data.UserName;
                txtPwd.Text = data.Pwd;
            }
            return this.ShowDialog() == DialogResult.OK ? _data : null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string userid = txtUserID.Text.Trim();
            if (string.IsNullOrEmpty(userid))
            {
                MessageBox.Show("请输入用户ID!");
                txtUserID.Focus();
                return;
            }
            // The duplicate check runs only when adding, because an existing user's ID box is
            // read-only.
            if (_data == null && UserConfig.AllUsers.ContainsKey(userid))
            {
                MessageBox.Show(string.Format("用户[{0}]已经存在!", userid));
                txtUserID.Focus();
                return;
            }
            // 登录时密码不能为空,所以这里也必须输入
            if (string.IsNullOrEmpty(txtPwd.Text))
            {
                MessageBox.Show("请输入密码!");
                txtPwd.Focus();
                return;
            }
            // UserID is set only on creation, so editing never renames a user.
            if (_data == null) _data = new LoginUser() { UserID = userid };
            _data.UserName = txtUserName.Text;
            _data.Pwd = txtPwd.Text;
            // Setting DialogResult closes the dialog; any failed check above keeps it open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
