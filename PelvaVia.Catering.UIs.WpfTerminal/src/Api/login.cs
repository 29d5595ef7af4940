/*
 * Logs a user in and keeps the user's privilege list in the memory cache under "UserPricilege_"
 * plus the login number, with a 30 minute 15 second TimeSpan. get performs the login and refreshes
 * that entry. GetUserPrivilege reads the entry and, on a miss, fetches privileges either through
 * getRoles or by repeating the login, then caches them. Both methods must build the key the same
 * way for the cache to be shared.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 登录 业务接口
    /// </summary>
    public class login:BaseApi
    {
        public bool get(loginBizContent bizContent, out string msg, out string code)
        {
            List<loginListItem> lst = GetApi<loginListItem>(bizContent, out msg, out code);

            // Nothing is cached when the response has no rows, so an entry from an earlier login
            // stays in place.
            if (null != lst && lst.Count() > 0)
            {
                System.Func<List<Privilege>> getNewCacheItem = () =>
                {
                    // Only the first row's privileges are stored, and they may be null.
                    return lst[0].privilegeList;
                };
                // GetCacheItem is used with a factory, so the entry of an earlier login is removed
                // first and the privileges from this login are kept.
                System.Runtime.Caching.MemoryCache.Default.Remove(string.Format("UserPricilege_{0}", bizContent.loginNo));
                // TimeSpan(0, 30, 15) is 30 minutes 15 seconds, the same duration GetUserPrivilege
                // uses.
                MemoryCacheHelper.GetCacheItem<List<Privilege>>(string.Format("UserPricilege_{0}", bizContent.loginNo), getNewCacheItem, new TimeSpan(0, 30, 15));
            }

            // Success is judged by the code alone; a "0" response with no rows still returns true
            // without caching anything.
            return code == "0";
        }

        /// <summary>
        /// A cached non-empty list is returned at once, with msg and code left empty; an empty
        /// cached list counts as a miss and triggers a new request.
        /// </summary>
        public List<Privilege> GetUserPrivilege(loginBizContent bizContent, out string msg, out string code)
        {
            msg = string.Empty;
            code = string.Empty;

            // A null request returns null with both outputs empty.
            if (null == bizContent)
                return null;

            string key = string.Format("UserPricilege_{0}", bizContent.loginNo);
            List<Privilege> priv = MemoryCacheHelper.GetCacheItem<List<Privilege>>(key);

            if (priv != null && priv.Count() > 0)
                return priv;

            List<Privilege> pris = null;
            // Without a password, the roles lookup by employee code is used; with one, the full
            // login request is sent again and the privileges of its first row are taken.
            if (string.IsNullOrEmpty(bizContent.password))
            {
                pris = new getRoles().get(new getRoles.getRolesBizContent { epno = bizContent.loginNo }, out msg, out code);
            }
            else
            {
                List<loginListItem> lst = GetApi<loginListItem>(bizContent, out msg, out code);
                if (null != lst && lst.Count() > 0)
                {
                    pris = lst[0].privilegeList;
                }
            }

            // Only non-empty results are cached, so a user with no privileges is queried from the
            // server on every call, and null is returned.
            if (null != pris && pris.Count() > 0)
            {
                MemoryCacheHelper.AddCacheItem<List<Privilege>>(key, pris, new TimeSpan(0, 30, 15));
                return pris;
            }

            return null;
        }

        /// <summary>
        /// 登录接口传值类
        /// </summary>
        public class loginBizContent
        {
            /// <summary>
            /// 登录类型1手机登录  2pad登录
            /// </summary>
            public string useType
            {
                get
                {
                    // Always "2", documented as pad login; the property has no setter.
                    return "2";
                }
            }
            /// <summary>
            /// 账号
            /// </summary>
            public string loginNo { get; set; }
            /// <summary>
            /// 密码
            /// </summary>
            public string password { get; set; }
            /// <summary>
            /// 员工卡号
            /// </summary>
            public string cardNo { get; set; }
        }

        public class loginListItem
        {
            /// <summary>
            /// 账单班次编号
            /// </summary>
            public string billshiftid { get; set; }
            /// <summary>
            /// 账单班次
            /// </summary>
            public string shift { get; set; }
            /// <summary>
            /// 用户名
            /// </summary>
            public string username { get; set; }


            /// <summary>
            /// 用户的代码
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 权限列表
            /// </summary>
            public List<Privilege> privilegeList { get; set; }
        }

        /// <summary>
        /// Privileges form a tree through childs, each node carrying its own child list.
        /// </summary>
        public class Privilege
        {
            /// <summary>
            /// 权限编号
            /// </summary>
            public int pvid { get; set; }
            /// <summary>
            /// 权限上级编号
            /// </summary>
            public int pvpid { get; set; }
            /// <summary>
            /// 权限代码
            /// </summary>
            public string pvno { get; set; }
            /// <summary>
            /// 权限名称
            /// </summary>
            public string pvname { get; set; }
            /// <summary>
            /// 英文名称
            /// </summary>
            public string pvcname { get; set; }
            /// <summary>
            /// 权限描述
            /// </summary>
            public string pvdes { get; set; }
            /// <summary>
            /// 启用状态
            /// </summary>
            public int pvstate { get; set; }
            /// <summary>
            /// 顺序
            /// </summary>
            public int pvorder { get; set; }
            /// <summary>
            /// 权限等级
            /// </summary>
            public int pvlevel { get; set; }
            /// <summary>
            /// 权限类型
            /// </summary>
            public int pvtype { get; set; }
            /// <summary>
            /// 快捷方式(0正常，1禁用快捷方式)
            /// </summary>
            public int isnoshortcutkey { get; set; }
            /// <summary>
            /// 访问地址URL
            /// </summary>
            public string pvurl { get; set; }
            public int isdownload { get; set; }
            public string md5 { get; set; }

            public List<Privilege> childs { get; set; }
        }
    }
}
