/*
 * Shows every role in UserConfig.RoleDict as a checked list, pre-checking each one whose ID
 * matches a role in the given list. It returns the checked RoleDict objects when the dialog closes
 * with OK, and null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppComm.Config;

namespace AppForm.Config.User
{
    /// <summary>
    /// 选择用户角色:列出所有角色,已有的角色预先勾选
    /// </summary>
    public partial class WndSelectRole : Form
    {
        public WndSelectRole()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 返回勾选的角色,取消返回null
        /// </summary>
        public List<UserConfig.RoleItem> ShowForm(List<UserConfig.RoleItem> roles)
        {
            foreach (UserConfig.RoleItem role in UserConfig.RoleDict.Values)
            {
                // 按角色ID比较(忽略大小写),ReadAuthConfig重建后角色对象会不同
                bool check = roles != null && roles.Exists(r => role.RoleID.Equals(r.RoleID, StringComparison.OrdinalIgnoreCase));
                // The RoleItem objects themselves are the list items, which is why CheckedItems
                // can be cast straight back to RoleItem below.
                clbRoles.Items.Add(role, check);
            }
            // Cancel gives null, while OK with nothing checked gives an empty list, so callers can
            // tell the two apart.
            if (this.ShowDialog() != DialogResult.OK) return null;
            List<UserConfig.RoleItem> result = new List<UserConfig.RoleItem>();
            foreach (UserConfig.RoleItem role in clbRoles.CheckedItems)
                result.Add(role);
            return result;
        }
    }
}
