using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;


namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// Reads menu categories from the back-office service and renders the category files for the
    /// kitchen ordering terminals. Each Create method refetches the list, so listsYiJi and
    /// listsErJi reflect the most recent call.
    /// </summary>
    public class getMenuCategory : BaseApi
    {
        public List<MenuCategoryListItem> get(out string msg, out string code)
        {
            return GetApi<MenuCategoryListItem>(out msg, out code);
        }
        public List<MenuCategoryListItem> lists = new List<MenuCategoryListItem>();



        public class cdmlistItem //套餐菜单类别集合
        {
            /// <summary>
            /// 菜单类别id
            /// </summary>
            public int rcid { get; set; }

            /// <summary>
            /// 菜单类别编号
            /// </summary>
            public int cdid { get; set; }

            /// <summary>
            /// 原名
            /// </summary>
            public string rcidname { get; set; }

            /// <summary>
            /// 菜单编号
            /// </summary>
            public string cdidname { get; set; }
        }
        public class MenuCategoryListItem
        {
            /// <summary>
            /// 菜单类别id
            /// </summary>
            public int rcid { get; set; }
            /// <summary>
            /// 菜单类别编号
            /// </summary>
            public string rcno { get; set; }
            /// <summary>
            /// 菜单类别名称
            /// </summary>
            public string rcname { get; set; }
            /// <summary>
            /// 上级编号	没有时显示“”
            /// </summary>
            public string fatherno { get; set; }
            /// <summary>
            /// 上级id  没有时显示 0
            /// </summary>
            public int fatherid { get; set; }
            /// <summary>
            /// 上级名称	没有时显示“”
            /// </summary>
            public string fathername { get; set; }


            /// <summary>
            /// 默认出库
            /// </summary>
            public int autooutlibrary { get; set; }
            /// <summary>
            /// 是否下载
            /// </summary>
            public int isdownload { get; set; }
            /// <summary>
            /// 顺序
            /// </summary>
            public int order { get; set; }
            public int businesstype { get; set; }
            /// <summary>
            /// 是否套餐类 1 是，0否
            /// </summary>
            public int packflag { get; set; }
            /// <summary>
            /// 套餐菜单类别集合
            /// </summary>
            public List<cdmlistItem> cdmlist { get; set; }

            /// <summary>
            /// 菜单类别数据项
            /// </summary>
            public String dishesBean { get; set; }
        }

        public List<MenuCategoryListItem> listsYiJi = new List<MenuCategoryListItem>();
        public List<MenuCategoryListItem> listsErJi = new List<MenuCategoryListItem>();
        #region 下发至厨打机的数据

        /// <summary>
        /// Writes one line per child category: the number cut or padded to two characters, the
        /// field separator, then the name padded to width 10. Duplicate and empty numbers are
        /// reported in errmsg only when auto-correction is off.
        /// </summary>
        public string CreateDishesCategoryFileContent(out string errmsg) // DISHESCATEGORY.TXT
        {
            errmsg = string.Empty;
            getMenuCategoryList(out errmsg);
            StringBuilder sb = new StringBuilder();
            if (listsErJi.Count > 0)
            {
                foreach (MenuCategoryListItem item in listsErJi.Where(o => o.fatherid != 0 && o.packflag != 1))
                {
                    if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                    {
                        // Duplicates are counted against listsErJi as a whole, so each copy of a
                        // repeated number adds its own line to errmsg.
                        if (listsErJi.Where(a => a.rcno == item.rcno).Count() > 1)
                        {
                            errmsg += string.Format("{1}编号重复【{0}】\r\n", item.rcno, item.rcname);
                        }

                        // This check reports an empty number; an item whose number is null is
                        // skipped below.
                        if (string.IsNullOrEmpty(item.rcno))
                        {
                            errmsg += string.Format("{1}编号错误【{0}】。\r\n", item.rcno, item.rcname);
                        }
                    }
                    if (item.rcno == null)
                    {
                        continue;
                    }
                    // Only the last two characters are kept, so "1203" becomes "03". Two numbers
                    // that differ only in their leading part then collide in the file even when
                    // the duplicate check passed.
                    if (item.rcno.Length > 2)
                    {
                        sb.Append(item.rcno.Substring(item.rcno.Length - 2));
                    }
                    else
                    {
                        // Shorter numbers are left-padded with zeros, so "5" becomes "05".
                        sb.Append(Common.StringPadLeftChar(item.rcno, 2, '0'));
                    }
                    sb.Append(Common.DC_FIELDS_SP);
                    sb.Append(Common.StringPadRightChar(item.rcname, 10));
                    sb.Append("\r\n");
                }
            }
            // Only the trailing line break is removed, so the file has no final newline. An empty
            // list gives an empty string.
            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Splits the categories into top level (fatherid 0) and child (fatherid greater than 0).
        /// Set-meal categories (packflag 1) and number "000" are dropped from both, and each list
        /// is sorted by order. When the service call fails, both lists are empty and errmsg holds
        /// the service's message, or its code when there is no message.
        /// </summary>
        void getMenuCategoryList(out string errmsg)
        {
            string msg, code;
            List<MenuCategoryListItem> lst = get(out msg, out code);
            errmsg = string.Empty;
            if (lst == null || code != "0")
            {
                errmsg = string.IsNullOrEmpty(msg) ? code : msg;
                lst = new List<MenuCategoryListItem>();
            }
            listsErJi = lst.Where(o => o.fatherid > 0 && o.packflag != 1 && o.rcno != "000").OrderBy(o => o.order).ToList();
            listsYiJi = lst.Where(o => o.fatherid == 0 && o.packflag != 1 && o.rcno != "000").OrderBy(o => o.order).ToList();
        }

        /// <summary>
        /// Same layout as the child-category file, built from the top-level categories; as there, an
        /// item whose number is null is reported and skipped.
        /// </summary>
        public string CreateDishesFatherCategoryFileContent(out string errmsg) // DISHESFATHERCATEGORY.TXT
        {
            errmsg = string.Empty;
            this.getMenuCategoryList(out errmsg);
            StringBuilder sb = new StringBuilder();
            if (listsYiJi.Count > 0)
            {
                foreach (MenuCategoryListItem item in listsYiJi.Where(o => o.fatherid == 0 && o.packflag != 1))
                {
                    if (!Common.CREATE_FILE_IS_AUTO_CORRECTION)
                    {
                        if (listsYiJi.Where(a => a.rcno == item.rcno).Count() > 1)
                        {
                            errmsg += string.Format("{1}编号重复【{0}】\r\n", item.rcno, item.rcname);
                        }

                        if (string.IsNullOrEmpty(item.rcno))
                        {
                            errmsg += string.Format("{1}编号错误【{0}】。\r\n", item.rcno, item.rcname);
                        }
                    }
                    if (item.rcno == null)
                    {
                        continue;
                    }
                    if (item.rcno.Length > 2)
                    {
                        sb.Append(item.rcno.Substring(item.rcno.Length - 2));
                    }
                    else
                    {
                        sb.Append(Common.StringPadLeftChar(item.rcno, 2, '0'));
                    }
                    sb.Append(Common.DC_FIELDS_SP);
                    sb.Append(Common.StringPadRightChar(item.rcname, 10));
                    sb.Append("\r\n");
                }
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Writes one line for each parent and child pair: the parent's two-character number, the
        /// separator, then the child's two-character number. A parent with no children, or a
        /// parent or child whose number is null, writes no line.
        /// </summary>
        public string CreateDishesFatherAndsecondCategoryFileContent(out string errmsg) //DISHESFATHERANDSECONDCATEGORY.TXT
        {
            errmsg = string.Empty;
            getMenuCategoryList(out errmsg);
            StringBuilder sb = new StringBuilder();
            foreach (MenuCategoryListItem item_first in listsYiJi)
            {
                // Children are matched by parent id (fatherid to rcid), not by number, so the
                // pairing still holds when the truncated numbers collide.
                foreach (MenuCategoryListItem item_second in listsErJi.Where(o => o.fatherid == item_first.rcid && o.packflag != 1).OrderBy(o => o.order).ToList())
                {
                    if (item_first.rcno == null || item_second.rcno == null)
                    {
                        continue;
                    }
                    if (item_first.rcno.Length > 2)
                    {
                        sb.Append(item_first.rcno.Substring(item_first.rcno.Length - 2));
                    }
                    else
                    {
                        sb.Append(Common.StringPadLeftChar(item_first.rcno, 2, '0'));
                    }
                    sb.Append(Common.DC_FIELDS_SP);
                    if (item_second.rcno.Length > 2)
                    {
                        sb.Append(item_second.rcno.Substring(item_second.rcno.Length - 2));
                    }
                    else
                    {
                        sb.Append(Common.StringPadLeftChar(item_second.rcno, 2, '0'));
                    }
                    sb.Append("\r\n");
                }
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }

        #endregion
    }
}
