/*
 * Builds and holds the permission model: authorities, roles that bundle them, every user with the
 * roles and authorities granted to them, and the current user. Init and ReadAuthConfig first
 * rebuild RoleDict from tsys_role and tsys_roleauth, drawing each authority from AuthDict, so
 * AuthDict must be filled before either runs. They then load every user from TSys_User and have
 * LoginUser.InitUserAuth resolve that user's grants against link tables that are queried once and
 * shared. The save methods delete a user's or role's link rows and insert the current list. They
 * log through a logger that only Init sets, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.DB;


namespace AppComm.Config
{
    public class UserConfig
    {
        /// <summary>
        /// An authority marked OnlyForAdmin is left out of the admin role's automatic grant.
        /// LoginUser.HasAuth refuses it to every user except the one with id admin.
        /// </summary>
        public class AuthItem
        {
            public string AuthID;
            public string ParentID;
            public string AuthName;

            public bool OnlyForAdmin = false;

            public override string ToString()
            {
                return string.Format("{0}-{1}", AuthID, AuthName);
            }
        }

        /// <summary>
        /// SetAuths and AddAuthItem keep RoleAuths and RoleAuthDict in step. Init and
        /// ReadAuthConfig, however, add to RoleAuths directly, so roles they build have an empty
        /// RoleAuthDict.
        /// </summary>
        public class RoleItem
        {
            public string RoleID;
            public string RoleName;

            public List<AuthItem> RoleAuths = new List<AuthItem>();
            public Dictionary<string, AuthItem> RoleAuthDict = new Dictionary<string, AuthItem>();

            /// <summary>
            /// A null item is first added to RoleAuths, and then AddAuthItem throws on its AuthID,
            /// leaving the list and the dictionary out of step.
            /// </summary>
            public void SetAuths(List<AuthItem> auths)
            {
                RoleAuths.Clear();
                RoleAuthDict.Clear();
                foreach (AuthItem item in auths)
                    AddAuthItem(item);
            }

            /// <summary>
            /// Replaces this role's rows in TSys_RoleAuth with one row per entry of RoleAuths,
            /// deleting first so that a repeated save adds no duplicates. It logs through the outer
            /// class's static logger.
            /// </summary>
            public bool SaveRoleAuths(PlatingLog logger)
            {
                string sql = @"delete from TSys_RoleAuth where RoleID = :1";
                object[] ps = new object[] { RoleID };
                logger.Debug(sql.FormatSQL(ps));
                LocalDB.SysCfgDB.Update(sql, ps);

                foreach (AuthItem auth in RoleAuths)
                {
                    sql = @"insert into TSys_RoleAuth(AuthID,RoleID) values (:1,:2)";
                    ps = new object[] { auth.AuthID, RoleID };
                    logger.Debug(sql.FormatSQL(ps));
                    LocalDB.SysCfgDB.Update(sql, ps);
                }
                return true;
            }

            /// <summary>
            /// A repeated AuthID appears twice in RoleAuths but only once in RoleAuthDict, where
            /// the later item wins.
            /// </summary>
            public void AddAuthItem(AuthItem auth)
            {
                RoleAuths.Add(auth);
                RoleAuthDict[auth.AuthID] = auth;
            }

            public override string ToString()
            {
                return string.Format("{0}-{1}", RoleID, RoleName);
            }

        }

        private static PlatingLog logger;

        /// <summary>
        /// Keyed by lowercased role id, because LoginUser.InitUserAuth looks roles up with
        /// lowercased ids.
        /// </summary>
        public static DictionaryEx<string, RoleItem> RoleDict = new DictionaryEx<string, RoleItem>();

        /// <summary>
        /// Keyed by UserID exactly as read, without lowercasing, so a user with a repeated id
        /// replaces the earlier one.
        /// </summary>
        public static DictionaryEx<string, LoginUser> AllUsers = new DictionaryEx<string, LoginUser>();

        /// <summary>
        /// Keys are expected in lowercase, since both role loading and user loading lowercase
        /// authid before looking it up.
        /// </summary>
        public static DictionaryEx<string, AuthItem> AuthDict = new DictionaryEx<string, AuthItem>();

        /// <summary>
        /// Null means nobody is logged in. In that case CurrUserID is an empty string and HasAuth
        /// is false.
        /// </summary>
        public static LoginUser CurrrUser;

        public static string CurrUserID
        {
            get { return CurrrUser == null ? "" : CurrrUser.UserID; }
        }


        /// <summary>
        /// This check the param authid is null or empty
        /// </summary>
        /// <param name="authid"></param>
        /// <returns></returns>
        public static bool HasAuth(string authid)
        {
            // An empty or null authid means no permission is required, so it passes even when
            // nobody is logged in. Otherwise a logged-in user is needed, and the check goes to
            // LoginUser.HasAuth.
            if (string.IsNullOrEmpty(authid))
                return true;

            if (CurrrUser == null)
                return false;

            return CurrrUser.HasAuth(authid);
        }

        /// <summary>
        /// When this is unset, LastCheckUserID falls back to the current user's id, or to an empty
        /// string if there is no current user.
        /// </summary>
        public static LoginUser LastCheckUser;

        public static string LastCheckUserID
        {
            get { return LastCheckUser == null ? CurrUserID : LastCheckUser.UserID; }
        }

        /// <summary>
        /// 根据用户,获取角色,权限这些信息
        /// </summary>
        public static void Init()
        {
            // Roles must be built before users, because each user's grants are resolved against
            // RoleDict.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "UserConfig");
            //读取角色的设置 Role,Auth
            try
            {
                RoleDict.Clear();
                DataTable dt_role = LocalDB.SysCfgDB.Query(@"select roleid,rolename from tsys_role");
                DataTable dt_roleauth = LocalDB.SysCfgDB.Query(@"select roleid,authid from tsys_roleauth");
                RoleItem role;
                foreach (DataRow row in dt_role.Rows)
                {
                    role = new RoleItem();
                    role.RoleID = row["roleid"].ToString();
                    role.RoleName = row["rolename"].ToString();

                    // The admin role ignores tsys_roleauth and takes every authority in AuthDict
                    // that is not marked OnlyForAdmin.
                    if (role.RoleID.Equals("admin", StringComparison.OrdinalIgnoreCase))  //如果是管理员,默认拥有全部权限
                    {
                        foreach (AuthItem auth in AuthDict.Values)
                            if (!auth.OnlyForAdmin)
                                role.RoleAuths.Add(auth);
                    }
                    else
                    {
                        foreach (DataRow raow in dt_roleauth.Rows)
                        {
                            // Each role scans the whole role-authority table, matching role ids
                            // without regard to case and skipping authorities that are not in
                            // AuthDict.
                            if (!raow["roleid"].ToString().Equals(role.RoleID, StringComparison.OrdinalIgnoreCase))
                                continue;
                            string authid = raow["authid"].ToString().ToLower();
                            if (!AuthDict.ContainsKey(authid))
                                continue;
                            role.RoleAuths.Add(AuthDict[authid]);
                        }

                    }
                    // Role ids that differ only in case collapse into one entry, and the last row
                    // wins.
                    RoleDict[role.RoleID.ToLower()] = role;
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                // The full exception goes to the debug log, while the rethrown exception keeps
                // only the message.
                throw new Exception(string.Format("初始化角色失败:{0}", ex.Message));
            }

            //读取所有用户
            try
            {
                // Both link tables are read once and handed to every user's InitUserAuth, rather
                // than queried once per user.
                DataTable dt_userrole = LocalDB.SysCfgDB.Query(@"SELECT roleid,userid FROM TSys_UserRole ");
                DataTable dt_userauth = LocalDB.SysCfgDB.Query(@"SELECT authid,userid FROM TSys_UserAuth ");

                AllUsers.Clear();
                DataTable dt = LocalDB.SysCfgDB.Query(@"select userid,username,pwd from TSys_User");
                LoginUser user;

                foreach (DataRow row in dt.Rows)
                {
                    user = new LoginUser();
                    user.UserID = row["userid"].ToString();
                    user.UserName = row["username"].ToString();
                    user.Pwd = row["pwd"].ToString();
                    // Clears the user's UserAuths and Roles and rebuilds them from the shared
                    // tables.
                    user.InitUserAuth(dt_userauth, user, dt_userrole, AuthDict, RoleDict);
                    AllUsers[user.UserID] = user;
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                throw new Exception(string.Format("初始化用户失败:{0}", ex.Message));
            }

        }

        /// <summary>
        /// 初始化用户的权限
        /// </summary>
        /// <param name="User"></param>
        private static void InitUserAuth(LoginUser User, DataTable dtUserRole)
        {
            // Rebuilds a user's roles and authorities from role rows only, ignoring direct grants.
            // Rows are matched to the user without regard to case.
            User.UserAuths.Clear();
            User.Roles.Clear();
            string roleid;
            RoleItem role;
            foreach (DataRow raow in dtUserRole.Rows)
            {
                roleid = raow["roleid"].ToString().ToLower();
                if (!RoleDict.ContainsKey(roleid) || !User.UserID.Equals(raow["UserID"].ToString(), StringComparison.OrdinalIgnoreCase))
                    continue;
                role = RoleDict[roleid];
                User.Roles.Add(role);
                foreach (AuthItem auth in role.RoleAuths)
                {
                    User.UserAuths[auth.AuthID.ToLower()] = auth;
                }

            }
        }

        /// <summary>
        /// Does the same delete-then-insert replace as LoginUser.SaveRoles, but for the given user,
        /// and it needs the logger that Init sets.
        /// </summary>
        public static bool SaveRoles(LoginUser User)
        {
            string sql = @"delete from TSys_UserRole where UserID = :1";
            object[] ps = new object[] { User.UserID };
            logger.Debug(sql.FormatSQL(ps));
            LocalDB.SysCfgDB.Update(sql, ps);
            foreach (RoleItem role in User.Roles)
            {
                sql = @"insert into TSys_UserRole(UserID,RoleID) values (:1,:2)";
                ps = new object[] { User.UserID, role.RoleID };
                logger.Debug(sql.FormatSQL(ps));
                LocalDB.SysCfgDB.Update(sql, ps);
            }
            return true;
        }

        /// <summary>
        /// 保存角色权限
        /// </summary>
        /// <param name="Role"></param>
        /// <returns></returns>
        public static bool SaveRoleAuths(RoleItem Role)
        {
            // Replaces the role's rows in TSys_RoleAuth with its current RoleAuths and returns
            // true once all statements have run.
            string sql = @"delete from TSys_RoleAuth where RoleID = :1";
            object[] ps = new object[] { Role.RoleID };
            logger.Debug(sql.FormatSQL(ps));
            LocalDB.SysCfgDB.Update(sql, ps);

            foreach (AuthItem auth in Role.RoleAuths)
            {
                sql = @"insert into TSys_RoleAuth(AuthID,RoleID) values (:1,:2)";
                ps = new object[] { auth.AuthID, Role.RoleID };
                logger.Debug(sql.FormatSQL(ps));
                LocalDB.SysCfgDB.Update(sql, ps);
            }
            return true;
        }

        /// <summary>
        /// Repeats Init's role and user loading, so it can reload after edits. It does not set
        /// logger and does not write failures to the log before rethrowing.
        /// </summary>
        public static void ReadAuthConfig()
        {
            //读取角色的设置 Role,Auth
            try
            {
                RoleDict.Clear();
                DataTable dt_role = LocalDB.SysCfgDB.Query(@"select roleid,rolename from tsys_role");
                DataTable dt_roleauth = LocalDB.SysCfgDB.Query(@"select roleid,authid from tsys_roleauth");
                RoleItem role;
                foreach (DataRow row in dt_role.Rows)
                {
                    role = new RoleItem();
                    role.RoleID = row["roleid"].ToString();
                    role.RoleName = row["rolename"].ToString();

                    if (role.RoleID.Equals("admin", StringComparison.OrdinalIgnoreCase))  //如果是管理员,默认拥有全部权限
                    {
                        foreach (AuthItem auth in AuthDict.Values)
                            if (!auth.OnlyForAdmin)
                                role.RoleAuths.Add(auth);
                    }
                    else
                    {
                        foreach (DataRow raow in dt_roleauth.Rows)
                        {
                            if (!raow["roleid"].ToString().Equals(role.RoleID, StringComparison.OrdinalIgnoreCase))
                                continue;
                            string authid = raow["authid"].ToString().ToLower();
                            if (!AuthDict.ContainsKey(authid))
                                continue;
                            role.RoleAuths.Add(AuthDict[authid]);
                        }

                    }
                    RoleDict[role.RoleID.ToLower()] = role;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("初始化角色失败:{0}", ex.Message));
            }

            //读取所有用户
            try
            {
                DataTable dt_userrole = LocalDB.SysCfgDB.Query(@"SELECT roleid,userid FROM TSys_UserRole ");
                DataTable dt_userauth = LocalDB.SysCfgDB.Query(@"SELECT authid,userid FROM TSys_UserAuth ");
                AllUsers.Clear();
                DataTable dt = LocalDB.SysCfgDB.Query(@"select userid,username,pwd from TSys_User");
                LoginUser user;

                foreach (DataRow row in dt.Rows)
                {
                    user = new LoginUser();
                    user.UserID = row["userid"].ToString();
                    user.UserName = row["username"].ToString();
                    user.Pwd = row["pwd"].ToString();
                    user.InitUserAuth(dt_userauth, user, dt_userrole, AuthDict, RoleDict);
                    AllUsers[user.UserID] = user;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("初始化用户失败:{0}", ex.Message));
            }

        }
    }
}
