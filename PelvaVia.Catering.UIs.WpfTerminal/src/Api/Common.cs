/*
 * Holds process-wide state and helpers for the terminal's server API. Lists of employees, tables,
 * dishes, practices, notes, return reasons and packages are each fetched from the server on first
 * use and kept in static members; the public list properties have setters that can replace or
 * clear them. DCJ_VERSION selects how employee numbers are hashed and how login lines are parsed
 * into a login.loginBizContent, so it must be set before the employee list is first loaded.
 * CreateParamsMap builds request parameters and CreateSign signs them with MD5 over sorted
 * key=value pairs. Other helpers pad and slice text by GB2312 byte count, read a local package
 * content table, find the machine's IPv4 address and append hourly log files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 常用类
    /// </summary>
    public static class Common
    {
        #region 定义常量 版本,常量
        /// <summary>
        /// The four DCJ_VERSION_* strings are the values DCJ_VERSION is compared against in
        /// HashEpNo and GetLoginBizContent; any other value takes the default branches there.
        /// </summary>
        public const string DCJ_VERSION_BL11 = "BL11";
        public const string DCJ_VERSION_BL09 = "BL09";
        public const string DCJ_VERSION_BL09_J = "BL09J";
        public const string DCJ_VERSION_BL09_MSKD_1_3 = "BL09_MeiShiKouDai_1_3";

        /// <summary>
        /// 版本号
        /// </summary>
        private static string _DCJ_VERSION = DCJ_VERSION_BL09;

        /// <summary>
        /// 版本号
        /// </summary>
        public static string DCJ_VERSION
        {
            get
            {
                return _DCJ_VERSION;
            }
            // Set this before the employee list is first loaded: GetAllEpUserList computes
            // HashEpNo once, under the version current at that moment, and keeps the result, so a
            // later change leaves the cached hashes in the old scheme.
            set
            {
                _DCJ_VERSION = value;
            }
        }
        #endregion

        #region 定义常量 菜肴列表,套餐列表（备份）

        /// <summary>
        /// Backing cache for getMClist; null means not yet fetched, and a null server result stays
        /// null so the next access asks again.
        /// </summary>
        private static List<getMenuCategory.MenuCategoryListItem> m_getMClist = null;

        /// <summary>
        /// _packageList and _packageList_out_dl are filled together by GetPackageList and are only
        /// served from cache while both are non-null and non-empty.
        /// </summary>
        private static Dictionary<string, string> _packageList = null;

        private static List<getMenu.DishesListItem> _packageList_out_dl = null;

        /// <summary>
        /// Cache for GetAllPackageInfoList; no member here clears it, so once non-null it is
        /// returned for the rest of the process.
        /// </summary>
        private static List<getPackageDetail_v2.PackageInfo> _allPackageInfoList = null;

        #endregion

        public static int CURRENT_MENU_ID = -2;
        public static int KdsStartup = 0;
        public static List<int> stationNoList = new List<int>();

        /// <summary>
        /// These three URL strings start empty and are not read anywhere in this class.
        /// </summary>
        public static string ApiURL = string.Empty;

        public static string ApiWXURL = string.Empty;

        public static string ALURL = string.Empty;
        /// <summary>
        /// 字符集
        /// </summary>
        public readonly static string Charset = "UTF-8";

        /// <summary>
        /// GB2312 is the byte encoding for reading the package content table and for the byte
        /// counts in StringPadChar and SubstringByte, where a Chinese character counts as two
        /// bytes; WriteLog writes UTF-8 instead.
        /// </summary>
        public readonly static Encoding ENCODING = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// 是否创建文件时自动修正
        /// </summary>
        public readonly static bool CREATE_FILE_IS_AUTO_CORRECTION = false;
        /// <summary>
        /// 点菜机 对应的字段分隔符
        /// </summary>
        public readonly static string DC_FIELDS_SP = "";

        /// <summary>
        /// 是否从本机启动
        /// false 为从独立WPF启动
        /// </summary>
        public static bool IS_FROM_MAIN_PROGRAM = true;

        /// <summary>
        /// 按菜单类型创建文件
        /// </summary>
        public readonly static bool IS_BY_MENU_ID_CREATE_FILE = true;

        /// <summary>
        /// 默认提示信息
        /// </summary>
        public readonly static string DEFAULT_NOT_APPROVED_MSG = "无此权限";

        public static string DCJ_PrePrintOrCustomerFlag = "0";

        #region 获取对象
        /// <summary>
        /// 所有的桌台
        /// </summary>
        public static List<getTableByBlid.TableByBlidListItem> AllTables
        {
            // Filled by GetAllTables; each entry's local_tableno is the zero-padded form that
            // GetServerTableNo matches against.
            get;
            set;
        }

        /// <summary>
        /// 所有的员工
        /// </summary>
        public static List<AllEpUserListItem> AllEpUserList
        {
            // Cache of employees with precomputed HashEpNo values; GetLoginBizContent(string[])
            // returns null while this is still null, because it does not load the list itself.
            get;
            set;
        }

        /// <summary>
        /// 从服务器获取所有的员工
        /// </summary>
        /// <returns></returns>
        public static List<AllEpUserListItem> GetAllEpUserList()
        {
            // A non-null but empty list counts as loaded here, unlike GetAllDishesList, which
            // refetches when its cache is empty.
            if (AllEpUserList != null)
            {
                return AllEpUserList;
            }
            string msg;
            string code;
            // msg and code are discarded, and the loop below needs a non-null list from the
            // server.
            var userList = new getUserlist().get(out msg, out code);
            var result = new List<AllEpUserListItem>();
            foreach (var user in userList)
            {
                // HashEpNo is computed per user under the current DCJ_VERSION;
                // GetLoginBizContent(string[]) later compares the hash field of a card line
                // against this value.
                result.Add(new AllEpUserListItem()
                {
                    EpName = user.epname,
                    EpNo = user.epno,
                    HashEpNo = HashEpNo(user.epno),
                    EpId = user.epid
                });
            }
            AllEpUserList = result;
            return AllEpUserList;
        }

        /// <summary>
        /// 菜谱类别列表
        /// </summary>
        public static List<getMenuCategory.MenuCategoryListItem> getMClist
        {
            get
            {
                if (m_getMClist != null)
                {
                    return m_getMClist;
                }
                string msg;
                string code;
                m_getMClist = new getMenuCategory().get(out msg, out code);
                return m_getMClist;
            }
        }

        /// <summary>
        /// 所有的菜品
        /// </summary>
        public static List<getMenu.DishesListItem> AllDishesList
        {
            get;
            set;
        }

        /// <summary>
        /// 所有的菜品备注
        /// </summary>
        public static List<getByDntype.ByDntypeListItem> AllDishesNote
        {
            get;
            set;
        }

        /// <summary>
        /// 所有的退菜原因
        /// </summary>
        public static List<getByDntype.ByDntypeListItem> AllFoodBackReason
        {
            get;
            set;
        }

        /// <summary>
        /// 从服务器获取所有的菜品
        /// </summary>
        /// <returns></returns>
        public static List<getMenu.DishesListItem> GetAllDishesList()
        {
            // Only a non-empty cached list is reused; a null or empty one triggers a new fetch of
            // today's menus.
            if (AllDishesList != null && AllDishesList.Count() > 0)
            {
                return AllDishesList;
            }
            string msg;
            string code;
            // The request asks for ptid 2 and today's date in yyyy-MM-dd form.
            var menuList = new getMenu().getMenuList(new getMenu.getMenuBizContent()
            {
                ptid = 2,
                time = DateTime.Now.ToString("yyyy-MM-dd")
            }, out msg, out code);
            var dishesList = new List<getMenu.DishesListItem>();
            foreach (var menu in menuList)
            {
                // Menus whose dishesList is null or empty contribute nothing, so the result is the
                // flat union of the non-empty dish lists.
                if (menu.dishesList != null && menu.dishesList.Count() > 0)
                {
                    dishesList.AddRange(menu.dishesList);
                }
            }
            foreach (var dishes in dishesList)
            {
                foreach (var practice in dishes.practices)
                {
                    // Practice numbers are padded to at least four characters, e.g. "7" becomes
                    // "0007"; longer values are left unchanged.
                    practice.practiceno = practice.practiceno.PadLeft(4, '0');
                }
            }
            AllDishesList = dishesList;
            return dishesList;
        }

        /// <summary>
        /// 所有的做法
        /// </summary>
        public static List<getMenuPractice.getMenuPracticeListItem> AllMenuPracticeList
        {
            get;
            set;
        }

        /// <summary>
        /// 获取所有菜品的做法及公共做法
        /// </summary>
        /// <returns></returns>
        public static List<getMenu.practicesItem> GetAllDishesPracticesList()
        {
            if (AllDishesList == null)
            {
                AllDishesList = GetAllDishesList();
            }
            if (AllMenuPracticeList == null)
            {
                // getMenuPracticeList supplies the shared practices that are appended after the
                // per-dish ones.
                AllMenuPracticeList = new getMenuPractice().getMenuPracticeList();
            }
            var result = new List<getMenu.practicesItem>();
            foreach (var dishes in AllDishesList)
            {
                foreach (var practice in dishes.practices)
                {
                    // These assignments write into the practice objects that AllDishesList itself
                    // holds. They copy the dish's mealorderno and use price as practiceamount, so
                    // every call also updates the cached dishes.
                    practice.mealorderno = dishes.mealorderno;
                    practice.practiceamount = practice.price;
                    result.Add(practice);
                }
            }
            foreach (var menuPractice in AllMenuPracticeList)
            {
                // Shared practices carry -1 in price and practicetype and get no mealorderno or
                // practiceamount, so in those fields they differ from the dish-specific entries
                // above.
                result.Add(new getMenu.practicesItem()
                {
                    practiceno = menuPractice.practiceno,
                    practiceName = menuPractice.practicename,
                    practiceid = menuPractice.practiceid,
                    price = -1,
                    practicetype = -1
                });
            }
            return result;
        }

        /// <summary>
        /// 获取所有的菜品备注
        /// </summary>
        /// <returns></returns>
        public static List<getByDntype.ByDntypeListItem> GetAllDishesNote()
        {
            // The list is fetched once; if the server returns null it is fetched again on the next
            // call. GetAllFoodBackReason follows the same pattern with GetFoodBackReason.
            if (AllDishesNote == null)
            {
                string msg;
                string code;
                AllDishesNote = new getByDntype().GetCustomersRequirement(out msg, out code);
            }
            return AllDishesNote;
        }

        /// <summary>
        /// 获取所有的退菜原因
        /// </summary>
        /// <returns></returns>
        public static List<getByDntype.ByDntypeListItem> GetAllFoodBackReason()
        {
            if (AllFoodBackReason == null)
            {
                string msg;
                string code;
                AllFoodBackReason = new getByDntype().GetFoodBackReason(out msg, out code);
            }
            return AllFoodBackReason;
        }

        /// <summary>
        /// 从服务器获取所有的桌台
        /// </summary>
        /// <returns></returns>
        public static List<getTableByBlid.TableByBlidListItem> GetAllTables()
        {
            // Only a null cache triggers a fetch, but the padding below runs on every call and
            // derives local_tableno from tableno again.
            if (AllTables == null)
            {
                string msg;
                string code;
                AllTables = new getTableByBlid().getList(out msg, out code);
            }
            if (AllTables != null && AllTables.Count() > 0)
            {
                foreach (var item in AllTables)
                {
                    // StringPadLeftChar pads to four GB2312 bytes with '0', e.g. "12" becomes
                    // "0012"; a number that is already four or more bytes long is unchanged.
                    item.local_tableno = Common.StringPadLeftChar(item.tableno, 4, '0');
                }
            }
            return AllTables;
        }

        /// <summary>
        /// 取输入卡的加密编号
        /// </summary>
        /// <param name="epno">输入用户编号</param>
        /// <returns></returns>
        public static string HashEpNo(string epno)
        {
            // The version decides the hashing. BL11 uses the digit arithmetic in HashEpNoForBL11,
            // BL09J and BL09_MeiShiKouDai_1_3 return the number unchanged, and every other value,
            // including the BL09 default, takes the MD5 branch.
            if (DCJ_VERSION == Common.DCJ_VERSION_BL11)
            {
                return HashEpNoForBL11(epno);
            }
            if (DCJ_VERSION == Common.DCJ_VERSION_BL09_J)
            {
                return epno;
            }
            if (DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                return epno;
            }
            // A fixed suffix is appended to the employee number before MD5Util.GetMD5_32, so the
            // hash depends on both.
            return MD5Util.GetMD5_32(string.Format("{0}9A7B4CF2ED81", epno));
        }

        /// <summary>
        /// True when the single character, taken as a whole string, matches \d.
        /// </summary>
        static bool isNum(char c)
        {
            return Regex.IsMatch(c.ToString(), @"^\d+$");
        }
        /// <summary>
        /// 取输入卡的加密编号，从000-999
        /// 小于三位的前补0
        /// </summary>
        /// <param name="epno"></param>
        /// <returns></returns>
        public static string HashEpNoForBL11(string epno)
        {
            // Only the first four characters are used; null or empty input returns an empty
            // string.
            var result = string.Empty;
            if (!string.IsNullOrEmpty(epno))
            {
                StringBuilder sb = new StringBuilder();
                char[] arr = epno.ToCharArray();
                int a = -1;
                int b = -1;
                int c = -1;
                int d = -1;
                // Worked example for "1234": a = 10+1 = 11 gives "11", b = (3+2)*11 = 55 gives
                // "055", c = 6+3+55 = 64 gives "064", d = 64-4 = 60 gives "060", so the result is
                // "11055064060".
                if (arr.Length != 0)
                {
                    // A non-digit position appends nothing and leaves its variable at -1, and the
                    // next step still uses that -1 in its arithmetic.
                    if (isNum(arr[0]))
                    {
                        a = 10 + Int32.Parse(arr[0].ToString());
                        sb.Append(a);
                    }
                }
                if (arr.Length > 1)
                {
                    if (isNum(arr[1]))
                    {
                        // Each value builds on the one before: b multiplies by a, c adds b and d
                        // subtracts from c, so the four steps must run in this order.
                        b = (3 + Int32.Parse(arr[1].ToString())) * a;
                        // For all-digit input b lies between 30 and 228, c between 36 and 243 and
                        // d between 27 and 243. Each padded piece is therefore exactly three
                        // characters, and a full four-digit number always gives eleven characters.
                        sb.Append(b.ToString().PadLeft(3, '0'));
                    }
                }

                if (arr.Length > 2)
                {
                    if (isNum(arr[2]))
                    {
                        c = 6 + Int32.Parse(arr[2].ToString()) + b;
                        sb.Append(c.ToString().PadLeft(3, '0'));
                    }
                }
                if (arr.Length > 3)
                {
                    if (isNum(arr[3]))
                    {
                        d = c - Int32.Parse(arr[3].ToString());
                        sb.Append(d.ToString().PadLeft(3, '0'));
                    }
                }

                result = sb.ToString();
            }
            return result;
        }

        /// <summary>
        /// 获取氚真实号
        /// 输入的3001 二氚:10   02
        /// 3002 二氚:10   02
        /// 3003 二氚:10   02
        /// </summary>
        /// <param name="TH"></param>
        /// <returns></returns>
        public static string GetServerTableNo(string TH)
        {
            var tableno = TH;
            // Maps a terminal table number back to the server's. TH is compared with the
            // zero-padded local_tableno, so input "0012" finds the table whose tableno is "12"; if
            // nothing matches, the input is returned as is.
            var tableItem = GetAllTables().Where(o => o.local_tableno == TH).FirstOrDefault();
            if (tableItem != null)
            {
                tableno = tableItem.tableno;
            }
            return tableno;
        }

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="pvno">权限编号</param>
        /// <returns></returns>
        public static bool ValidateUserPrivilege(string pvno, getSessionbl.SessionblListItem sessionbl)
        {
            // Each call asks the server for the privilege list again; a null list, or one without
            // the given pvno, yields false.
            var up = GetUserPricilege(sessionbl);
            return up != null && up.Where(o => o.pvno == pvno).Count() > 0;
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <returns></returns>
        public static List<login.Privilege> GetUserPricilege(getSessionbl.SessionblListItem sessionbl)
        {
            string msg;
            string code;
            // The login body is rebuilt from the session through GetLoginBizContent(sessionbl),
            // which loads the employee list if needed; msg and code are discarded.
            return new login().GetUserPrivilege(GetLoginBizContent(sessionbl), out msg, out code);
        }

        /// <summary>
        /// 获取套餐列表
        /// </summary>
        /// <param name="dl"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetPackageList(out List<getMenu.DishesListItem> dl)
        {
            // dl is an out parameter, so it must be assigned before any return.
            dl = null;

            // A cache hit needs both cached collections to be non-null and non-empty; otherwise
            // both are fetched again.
            if (_packageList_out_dl != null && _packageList != null
                && _packageList_out_dl.Count() > 0 && _packageList.Count() > 0)
            {
                dl = _packageList_out_dl;
                return _packageList;
            }
            // GetPackageListForCache returns the dictionary and the dish list together, and both
            // are stored so that later calls return the same pair.
            _packageList = new getMenu().GetPackageListForCache(out dl);
            _packageList_out_dl = dl;
            return _packageList;
        }

        /// <summary>
        /// 获取所有已启用的套餐的包含的菜品价格等信息
        /// </summary>
        /// <returns></returns>
        public static List<getPackageDetail_v2.PackageInfo> GetAllPackageInfoList()
        {
            if (_allPackageInfoList != null)
            {
                return _allPackageInfoList;
            }
            _allPackageInfoList = new getPackageDetail_v2().GetAllPackageInfoList();
            return _allPackageInfoList;
        }

        /// <summary>
        /// 获取菜品套餐内容表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, double>> GetCPTCNR()
        {
            // The table is read from a TXT folder under the application base directory on every
            // call; if that folder is missing, GetFiles throws.
            var path = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";
            StringBuilder sb = new StringBuilder();
            DirectoryInfo di = new DirectoryInfo(path);
            // The search pattern is the exact file name, so the loop reads that file if it exists;
            // if it is absent, the text and the result stay empty.
            foreach (FileInfo fi in di.GetFiles("菜品套餐内容表.txt"))
            {
                // FileShare.ReadWrite allows reading while another process has the file open for
                // writing.
                using (FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var fileReader = new StreamReader(fs, ENCODING);
                    sb.Append(fileReader.ReadToEnd());
                }
            }
            List<KeyValuePair<string, double>> resultLts = new List<KeyValuePair<string, double>>();
            // Splitting on both \r and \n with RemoveEmptyEntries drops blank lines and handles
            // both CRLF and LF line endings.
            var lines = sb.ToString().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                // Rows are fixed-width: the first 7 characters are the key and the next 9 the
                // quantity, so each line must be at least 16 characters or Substring throws. For
                // example, "1234567" followed by six spaces and "2.5" yields key "1234567" and
                // 2.5.
                var key = line.Substring(0, 7);
                double d = 0;
                double.TryParse(line.Substring(7, 9), out d);                
                // Rows whose quantity fails to parse, or is zero or negative, are skipped.
                if (!string.IsNullOrEmpty(key) && d > 0)
                {
                    resultLts.Add(new KeyValuePair<string, double>(key, d));
                }
            }
            return resultLts;
        }

        /// <summary>
        /// 获取菜品套餐内容表
        /// </summary>
        /// <returns></returns>
        public static double GetCPTCNRB_DCPSL(string no)
        {
            // The whole file is read again for every lookup.
            var cptcnrbLst = GetCPTCNR();
            if (cptcnrbLst.Count() > 0)
            {
                var item = cptcnrbLst.Where(o => o.Key == no).FirstOrDefault();
                // FirstOrDefault returns the default pair (null, 0) when no key matches. Zero
                // quantities were filtered out, so a real row can never equal that default.
                if (!item.IsNull())
                {
                    return item.Value;
                }
            }
            // 0 means the key is not in the table.
            return 0;
        }

        #endregion

        /// <summary>
        /// True when both key and value equal their type defaults, e.g. (null, 0) for
        /// KeyValuePair&lt;string, double&gt;.
        /// </summary>
        public static bool IsNull<T, TU>(this KeyValuePair<T, TU> pair)
        {
            return pair.Equals(default(KeyValuePair<T, TU>));
        }

        /// <summary>
        /// Fixed values; the two-argument CreateParamsMap does not use them and passes
        /// Commons.Public.OgnNo and License instead.
        /// </summary>
        public static string PosNo
        {
            get
            {
                return "1";
            }
        }
        public static string PosPwd
        {
            get
            {
                return "123456";
            }
        }
        /// <summary>
        /// The epoch start takes the input's Kind, so a Local value such as DateTime.Now is counted
        /// from local midnight of the epoch day, not UTC. Convert.ToInt64 rounds to the nearest
        /// whole second.
        /// </summary>
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64((dateTime - start).TotalSeconds);
        }
        /// <summary>
        /// Extension method whose target only supplies the Kind for the epoch start; the target's
        /// own value is ignored.
        /// </summary>
        public static DateTime UnixTimestampToDateTime(this DateTime target, long timestamp)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
            return start.AddSeconds(timestamp);
        }
        /// <summary>
        /// The five request fields are added first; sign is then computed over them and added last,
        /// so it never covers itself.
        /// </summary>
        public static IDictionary<string, string> CreateParamsMap(string method, string posNo, string posPwd, string bizContentJson)
        {
            IDictionary<string, string> paramsMap = new Dictionary<string, string>();
            paramsMap.Add("method", method);
            paramsMap.Add("posNo", posNo);
            paramsMap.Add("timeStamp", DateTimeToUnixTimestamp(DateTime.Now).ToString());
            paramsMap.Add("version", "1.0");
            paramsMap.Add("bizContent", bizContentJson);
            paramsMap.Add("sign", CreateSign(paramsMap, posPwd));
            return paramsMap;
        }
        public static IDictionary<string, string> CreateParamsMap(string method, string bizContentJson)
        {
            // Uses Commons.Public.OgnNo as posNo and Commons.Public.License as the password that
            // CreateSign hashes.
            return CreateParamsMap(method, Commons.Public.OgnNo, PelvaVia.Catering.Commons.Public.License, bizContentJson);
        }
        public static string CreateSign(IDictionary<string, string> paramsMap, string posPwd)
        {
            // Pairs are sorted by key, then sn, the MD5Util.GetMD5_32 of the password, is added
            // after the sort. The entries are joined in the dictionary's enumeration order, e.g.
            // bizContent=…&method=…&posNo=…&timeStamp=…&version=1.0&sn=… for a map from
            // CreateParamsMap.
            var dic = paramsMap.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);

            // Add throws if the input map already contains an sn key.
            dic.Add("sn", MD5Util.GetMD5_32(posPwd));

            StringBuilder sb = new StringBuilder();
            foreach (var item in dic)
            {
                sb.Append(item.Key);
                sb.Append("=");
                sb.Append(item.Value);
                sb.Append("&");
            }

            // TrimEnd removes the trailing & left by the loop before the final MD5.
            return MD5Util.GetMD5_32(sb.ToString().TrimEnd('&'));
        }

        /// <summary>
        /// 获取POS设备编号（从142000002 ec23424234232中取得设备编号）
        /// </summary>
        public static string GetDeviceNo(string str)
        {
            // Drops the first four characters and trims, e.g. "ABCD 123 " gives "123"; null, or a
            // string of four characters or fewer, gives an empty string.
            if (!string.IsNullOrEmpty(str) && str.Length > 4)
            {
                return str.Substring(4).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// 取得类似于 001这样的输入卡的加密编号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetDeviceNoL(string str)
        {
            // Returns the text before the first space, or the whole string when it has none, e.g.
            // "001 abc" gives "001".
            if (!string.IsNullOrEmpty(str))
            {
                var arr = str.Split(new[] { ' ' });
                if (arr.Length != 0)
                {
                    return arr[0];
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 取得加密后密码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetHashEpNoFromDL(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Returns the second space-separated token, e.g. "001 abc def" gives "abc".
                // Consecutive spaces produce empty tokens, so "001  abc" gives an empty string.
                var arr = str.Split(new[] { ' ' });
                if (arr.Length > 1)
                {
                    return arr[1];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取登录接口传入的bizcontent
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static login.loginBizContent GetLoginBizContent(string[] str)
        {
            // This overload does not load employees, so GetAllEpUserList must run first or the
            // result is null.
            if (AllEpUserList == null)
            {
                return null;
            }

            login.loginBizContent result = null;
            // str must hold at least two entries: str[0] for the device number line and str[1] for
            // the space-separated login line.
            if (str.Length != 0)
            {
                if (!string.IsNullOrEmpty(str[1]))
                {
                    var arr = str[1].Split(new[] { ' ' });
                    // The login line needs at least three tokens. Token 1 must equal an employee's
                    // HashEpNo, so a match needs hashes computed under the current DCJ_VERSION.
                    if (arr.Length > 2)
                    {
                        var item = AllEpUserList.Where(o => o.HashEpNo == arr[1]).FirstOrDefault();
                        if (item == null)
                        {
                            return null;
                        }
                        result = new login.loginBizContent();
                        // cardNo is str[0] without its first four characters, taken through
                        // GetDeviceNo.
                        result.cardNo = GetDeviceNo(str[0]);
                        result.loginNo = item.EpNo;

                        if (DCJ_VERSION == Common.DCJ_VERSION_BL11)
                        {
                            // BL11 drops the first two tokens and rejoins the rest with single
                            // spaces, e.g. "001 11055064060 ab cd" gives password "ab cd".
                            List<string> lst = arr.ToList();
                            lst.RemoveAt(0);
                            lst.RemoveAt(0);
                            result.password = string.Join(" ", lst).Trim();
                        }
                        else if (DCJ_VERSION == Common.DCJ_VERSION_BL09_J)
                        {
                            // BL09J and BL09_MeiShiKouDai_1_3 take the password by position:
                            // everything after the first 16 characters of the line, trimmed, or
                            // empty if the line is 16 characters or shorter.
                            if (str[1].Length > 16)
                            {
                                result.password = str[1].Substring(16).Trim();
                            }
                            else
                            {
                                result.password = string.Empty;
                            }
                        }
                        else if (DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            if (str[1].Length > 16)
                            {
                                result.password = str[1].Substring(16).Trim();
                            }
                            else
                            {
                                result.password = string.Empty;
                            }
                        }
                        else
                        {
                            // Other versions use only the third token, so a password containing a
                            // space is cut at the first space.
                            result.password = arr[2].Trim();
                        }
                    }
                }
            }            
            return result;
        }

        /// <summary>
        /// 获取登录接口传入的bizcontent
        /// </summary>
        /// <param name="sessionbl"></param>
        /// <returns></returns>
        public static login.loginBizContent GetLoginBizContent(getSessionbl.SessionblListItem sessionbl)
        {
            // Unlike the string[] overload, this one loads the employee list itself before
            // matching.
            AllEpUserList = GetAllEpUserList();
            if (AllEpUserList == null)
            {
                return null;
            }

            login.loginBizContent result = null;
            if (sessionbl != null)
            {
                // Matches the session's userno against EpNo directly, not against a hash; no
                // match, or a null session, gives null.
                var item = AllEpUserList.Where(o => o.EpNo == sessionbl.userno).FirstOrDefault();
                if (item == null)
                {
                    return null;
                }
                result = new login.loginBizContent();
                result.cardNo = sessionbl.deviceno;
                result.loginNo = sessionbl.userno;
                // cardNo and loginNo come from the session; only the password comes from the
                // matched employee's UserPwd.
                result.password = item.UserPwd;
            }
            return result;
        }

        /// <summary>
        /// 验证是否是数字
        /// </summary>
        /// <param name="str">需验证的字符</param>
        /// <param name="len">验证的字符长度</param>
        /// <returns></returns>
        public static bool IsNumber(string str, int len)
        {
            // True only when str is exactly len characters matched by \d, e.g. ("0123", 4) is true
            // and ("123", 4) false; a len below 1 is always false.
            if (len < 1)
            {
                return false;
            }
            return Regex.IsMatch(str, @"^\d{" + len + "}$");
        }

        /// <summary>
        /// 把字符串前面或者后面补上特定类型的文字
        /// </summary>
        /// <param name="str"></param>
        /// <param name="c">类型文字</param>
        /// <param name="l">补上后总长度</param>
        /// <param name="d">补上文字位置1--右边 2--左边</param>
        /// <returns></returns>
        private static string StringPadChar(string str, char c, int l, int d)
        {
            // null is treated as an empty string, so the result is then all padding.
            if (String.IsNullOrEmpty(str))
            {
                str = string.Empty;
            }
            StringBuilder newStr = new StringBuilder();
            if (d == 1)
            {
                newStr.Append(str);
            }
            // The pad count is l minus the GB2312 byte count, not the character count. Padding "菜"
            // to 4 adds two characters because it is two bytes; a string already l bytes or longer
            // gets nothing added and nothing cut.
            for (var i = 0; i < l - Common.ENCODING.GetByteCount(str); i++)
            {
                newStr.Append(c);
            }
            // d selects the side: 1 puts the text before the padding and 2 puts it after.
            if (d == 2)
            {
                newStr.Append(str);
            }
            return newStr.ToString();
        }
        /// <summary>
        /// 把字符串后面补上特定类型的文字
        /// </summary>
        /// <param name="str"></param>
        /// <param name="l">补上后总长度</param>
        /// <param name="c">类型文字</param>
        /// <returns></returns>
        public static string StringPadRightChar(string str, int l, char c)
        {
            // The right and left variants differ only in the d they pass, and both measure length
            // in GB2312 bytes.
            return Common.StringPadChar(str, c, l, 1);
        }

        /// <summary>
        /// 把字符前面补上特定类型的文字
        /// </summary>
        /// <param name="str"></param>
        /// <param name="l">补上后总长度</param>
        /// <param name="c">类型文字</param>
        /// <returns></returns>
        public static string StringPadLeftChar(string str, int l, char c)
        {
            return Common.StringPadChar(str, c, l, 2);
        }

        /// <summary>
        /// 把字符串后面补上空格
        /// </summary>
        /// <param name="str"></param>
        /// <param name="l">补上后总长度</param>
        /// <returns></returns>
        public static string StringPadRightChar(string str, int l)
        {
            return Common.StringPadRightChar(str, l, ' ');
        }
        /// <summary>
        /// 把字符串前面补上空格
        /// </summary>
        /// <param name="str"></param>
        /// <param name="l">补上后总长度</param>
        /// <returns></returns>
        public static string StringPadLeftChar(string str, int l)
        {
            return Common.StringPadLeftChar(str, l, ' ');
        }

        /// <summary>
        /// 判断字符串是否超出长度 超出 按指定长度切割
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separatorLenth">指定长度</param>
        /// <returns></returns>
        public static string[] SplitByLenth(this string str, int separatorLenth)
        {
            // Null, empty or short input comes back unchanged as a one-element array.
            if (string.IsNullOrEmpty(str) || str.Length <= separatorLenth)
            {
                return new[] { str };
            }
            //所有字符串
            string lastString = str;

            List<string> result = new List<string>();

            // 这个循环的作用是按分割长度分隔成数组
            int len = Convert.ToInt32(Math.Ceiling(str.Length / (separatorLenth * 1.0)));
            // The loop runs ceil(length / separatorLenth) times, e.g. "abcdefg" with 3 gives
            // "abc", "def", "g". Lengths are counted in characters, and separatorLenth must be
            // positive.
            for (int i = 1; i <= len; i++)
            {
                //新的字符串
                string newString = lastString.Substring(0, lastString.Length > separatorLenth ?  separatorLenth : lastString.Length);
                result.Add(newString);
                // The remainder is shortened only while it is longer than one piece; on the last
                // pass it already fits.
                if (lastString.Length > separatorLenth)
                {
                    lastString = lastString.Substring(separatorLenth, lastString.Length - separatorLenth);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 获取指定开始位置指定长度的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string SubstringByte(this string str, int start, int len)
        {
            // Slices by GB2312 byte position, clamping the end to the byte length, e.g. "菜品" with
            // start 0 and len 2 gives "菜"; start must not be negative.
            Byte[] bytes = ENCODING.GetBytes(str);
            var end2 = start + len;
            if (end2 > bytes.Length)
            {
                end2 = bytes.Length;
            }
            var newBytes = new List<Byte>();
            for (int i = start; i < end2; i++)    //start为开始截取的位置，len为截取的长度 
            {
                newBytes.Add(bytes[i]);
            }

            return ENCODING.GetString(newBytes.ToArray(), 0, newBytes.Count());
        }

        /// <summary>
        /// Prefers a physical adapter's address; the DNS lookup is the fallback inside
        /// GetPhysicsNetworkCardIP.
        /// </summary>
        public static string GetIPv4()
        {
            return GetPhysicsNetworkCardIP();
        }

        public static string GetIPv4IP()
        {
            try
            {
                // Returns the first IPv4 address the host name resolves to; any failure is
                // swallowed and gives an empty string.
                IPHostEntry HostEntry = Dns.GetHostEntry(Dns.GetHostName());
                if (HostEntry.AddressList.Length > 0)
                {
                    for (int i = 0; i < HostEntry.AddressList.Length; i++)
                    {
                        if (HostEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            return HostEntry.AddressList[i].ToString();
                        }
                    }
                }
            }
            catch
            {
                ;
            }
            return string.Empty;
        }

        public static string GetPhysicsNetworkCardIP()
        {
            string CardName = "";
            try
            {
                // Each adapter is checked through its registry Connection key, and adapters
                // without that key are skipped.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string v = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + nic.Id + "\\Connection";
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(v, false);
                    if (rk != null)
                    {
                        string pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                        int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));

                        // Only adapters whose PnpInstanceID starts with PCI or USB count. The
                        // break exits only the address loop, so the last such adapter with an IPv4
                        // address wins.
                        if (pnpInstanceID.Length > 3 && (pnpInstanceID.Substring(0, 3) == "PCI" || pnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            foreach (UnicastIPAddressInformation ip in nic.GetIPProperties().UnicastAddresses)
                            {
                                if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    CardName = ip.Address.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
                // If no such adapter has an IPv4 address, GetIPv4IP is used; any exception returns
                // an empty string.
                if (CardName == "")
                {
                    CardName = GetIPv4IP();
                }
                return CardName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static void WriteLog(string epno, string module, string content)
        {
            // Null or empty content writes nothing.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            try
            {
                // Each entry is one line: a millisecond timestamp, epno, module and content,
                // separated by spaces.
                content = string.Format("{0} {1} {2} {3}\r\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    epno,
                    module,
                    content);
                // Logs go under log\yyyyMM\dd\ in the base directory, one file per hour named
                // yyyyMMddHH.txt, so a write at 14:05 lands in that day's file ending in 14.txt.
                var directory = AppDomain.CurrentDomain.BaseDirectory + @"log\" + string.Format(@"{0}{1}\{2}\",
                    DateTime.Now.Year,
                    DateTime.Now.Month.ToString().PadLeft(2, '0'),
                    DateTime.Now.Day.ToString().PadLeft(2, '0'));

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                directory = directory + string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // Append mode creates the file if needed, and FileShare.ReadWrite lets others keep
                // it open. Every exception is swallowed so that logging does not interrupt the
                // caller.
                using (FileStream fs = new FileStream(directory,
                    FileMode.Append,
                    FileAccess.Write,
                    FileShare.ReadWrite, 1024,
                    false))
                {
                    // The text is written as UTF-8, not with ENCODING.
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
                    fs.Write(buffer, 0, buffer.Length);

                    fs.Close();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Serialises with Json.NET; if that fails, the returned text is the type name followed by
        /// a failure message.
        /// </summary>
        public static string ToJson<T>(T t)
        {
            string json = string.Empty;
            try
            {
                json = Newtonsoft.Json.JsonConvert.SerializeObject(t);
            }
            catch
            {
                json = t.GetType().ToString() + "转换json失败。";
            }
            return json;
        }

        /// <summary>
        /// 判断菜品对应菜品做法编号是否有问题
        /// 1 有问题
        /// 0 没有问题
        /// </summary>
        /// <param name="practicenoTmp"></param>
        /// <returns></returns>
        public static bool CheckPracticeNo(string practicenoTmp)
        {
            // Returns true only for a value longer than three characters whose first piece, as
            // taken by bSubstringClass.bSubstring(…, 0, 1), is not "0"; null, empty or shorter
            // values return false.
            if (!string.IsNullOrEmpty(practicenoTmp))
            {
                if (practicenoTmp.Length > 3 && bSubstringClass.bSubstring(practicenoTmp, 0, 1) != "0")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
