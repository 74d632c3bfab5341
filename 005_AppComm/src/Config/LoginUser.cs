/*
 * Holds one user's identity, password and permissions, and writes the user's role and authority
 * links back to the system config database. UserConfig fills each instance by calling InitUserAuth
 * with preloaded link tables and the shared authority and role dictionaries. HasAuth then answers
 * checks from the UserAuths map that InitUserAuth builds. SetAuths and AddAuthItem keep two other
 * stores, userAuths and UserAuthDict, in step with each other. SaveRoles and SaveUserAuth replace
 * the user's link rows by deleting them first and then inserting one row per entry.
 */
using System;
using System.Collections.Generic;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.DB;
using System.Data;

namespace AppComm.Config
{
    public class LoginUser
    {
        public string UserID;
        public string Pwd;
        public string UserName;
        /// <summary>
        /// Builds a display name. It gives the id alone, such as "u1", when UserName is empty or
        /// equals the id. Otherwise it joins id and name with a dash, for example "u1-Tom".
        /// </summary>
        public string GetName()
        {
            if (string.IsNullOrEmpty(UserName))
                return UserID;
            if (UserID == UserName)
                return UserID;
            return string.Format("{0}-{1}", UserID, UserName);
        }

        public List<UserConfig.AuthItem> userAuths = new List<UserConfig.AuthItem>();
        public Dictionary<string, UserConfig.AuthItem> UserAuthDict = new Dictionary<string, UserConfig.AuthItem>();


        /// <summary>
        /// Rebuilds both authority stores from scratch and skips null entries. When two items share
        /// an AuthID, both stay in userAuths, but the later one replaces the earlier one in
        /// UserAuthDict.
        /// </summary>
        public void SetAuths(List<UserConfig.AuthItem> auths)
        {
            userAuths.Clear();
            UserAuthDict.Clear();
            foreach (UserConfig.AuthItem item in auths)
            {
                if (item == null)
                    continue;
                AddAuthItem(item);
            }
        }

        public void AddAuthItem(UserConfig.AuthItem auth)
        {
            if (auth == null)
                return;
            userAuths.Add(auth);
            UserAuthDict[auth.AuthID] = auth;
        }

        public List<UserConfig.RoleItem> Roles = new List<UserConfig.RoleItem>();

        public string GetUserDesc()
        {
            return "";
        }

        /// <summary>
        /// Joins role ids with semicolons in list order. For example, roles A and B give "A;B", and
        /// no roles give an empty string.
        /// </summary>
        public string GetRoleName()
        {
            string roles = "";
            foreach (UserConfig.RoleItem role in Roles)
                roles = string.IsNullOrEmpty(roles) ? role.RoleID : roles + ";" + role.RoleID;
            return roles;
        }

        /// <summary>
        /// 与TSys_UserRole同步
        /// </summary>
        public bool SaveRoles(PlatingLog logger)
        {
            // Deleting first makes the save a full replace, so saving the same roles again adds no
            // duplicate rows. Each statement is logged with its parameters before it runs, and the
            // method returns true once all of them have run.
            string sql = @"delete from TSys_UserRole where UserID = :1";
            object[] ps = new object[] { UserID };
            logger.Debug(sql.FormatSQL(ps));
            LocalDB.SysCfgDB.Update(sql, ps);

            foreach (UserConfig.RoleItem role in Roles)
            {
                sql = @"insert into TSys_UserRole(UserID,RoleID) values (:1,:2)";
                ps = new object[] { UserID, role.RoleID };
                logger.Debug(sql.FormatSQL(ps));
                LocalDB.SysCfgDB.Update(sql, ps);
            }
            return true;
        }
        /// <summary>
        /// 与TSys_UserAuth同步
        /// </summary>
        /// <param name="logger"></param>
        /// <returns></returns>
        public bool SaveUserAuth(PlatingLog logger)
        {
            // Writes userAuths, which holds only direct grants, rather than the merged UserAuths
            // map. Authorities that come from the user's roles are therefore not stored as
            // per-user rows.
            string sql = @"delete from TSys_UserAuth where UserID = :1";
            object[] ps = new object[] { UserID };
            logger.Debug(sql.FormatSQL(ps));
            LocalDB.SysCfgDB.Update(sql, ps);

            foreach (UserConfig.AuthItem auth in userAuths)
            {
                sql = @"insert into TSys_UserAuth(AuthID,UserID) values (:1,:2)";
                ps = new object[] { auth.AuthID, UserID };
                logger.Debug(sql.FormatSQL(ps));
                LocalDB.SysCfgDB.Update(sql, ps);
            }
            return true;
        }

        /// <summary>
        /// The id "admin", in any letter case, passes every check. Any other user needs an entry in
        /// UserAuths under the given key. A null result, or an authority marked admin-only, means
        /// no.
        /// </summary>
        public bool HasAuth(string auth)
        {
            if ("admin".Equals(UserID, StringComparison.OrdinalIgnoreCase))
                return true;
            UserConfig.AuthItem item = UserAuths[auth];
            if (item == null)
                return false;
            if (item.OnlyForAdmin)
                return false;
            return true;
        }

        /// <summary>
        /// InitUserAuth fills this map with lowercased keys, from both direct grants and the user's
        /// roles.
        /// </summary>
        public DictionaryEx<string, UserConfig.AuthItem> UserAuths = new DictionaryEx<string, UserConfig.AuthItem>();

        //初始化用户权限
        public void InitUserAuth(DataTable dtUserAuth, LoginUser user, DataTable dtUserRole, DictionaryEx<string, UserConfig.AuthItem> AuthDict, DictionaryEx<string, UserConfig.RoleItem> RoleDict)
        {
            UserAuths.Clear();
            Roles.Clear();
            foreach (DataRow raow in dtUserAuth.Rows)
            {
                string authid = raow["authid"].ToString().ToLower();
                UserConfig.AuthItem author = AuthDict[authid];
                if (author == null)
                    continue;

                // Only rows whose userid matches this user, ignoring case, count here; rows whose
                // authid is not in AuthDict were already skipped. The inner loop finishes on the
                // item just added, because it is the last one in userAuths, so its lowercased key
                // ends up pointing to it.
                if (raow["userid"].ToString().Equals(UserID, StringComparison.OrdinalIgnoreCase))
                {
                    userAuths.Add(author);

                    foreach (UserConfig.AuthItem auth in userAuths)
                    {
                        UserAuths[author.AuthID.ToLower()] = auth;
                    }
                }
            }


            foreach (DataRow raow in dtUserRole.Rows)
            {
                string roleid = raow["roleid"].ToString().ToLower();
                // A role is taken only when it exists in RoleDict and the row belongs to this
                // user. Its authorities are merged into UserAuths and replace any direct grant
                // under the same lowercased key.
                if (!RoleDict.ContainsKey(roleid) || !UserID.Equals(raow["UserID"].ToString(), StringComparison.OrdinalIgnoreCase))
                    continue;
                UserConfig.RoleItem role = RoleDict[roleid];
                if (role == null)
                    continue;

                Roles.Add(role);
                foreach (UserConfig.AuthItem auth in role.RoleAuths)
                {
                    UserConfig.AuthItem author = auth;
                    UserAuths[author.AuthID.ToLower()] = author;
                }
            }
        }
    }
}
