/*
 * Reads the set-meal packages through getMenu.GetPackageList and asks the service for each
 * package's detail rows, using the package's dishesid, Common.CURRENT_MENU_ID and sellflag 0.
 * GetAllPackageInfoList pairs each package with its rows in memory. It drops packages that contain
 * replaceable rows (pdtype 2) or a regular row with more than one cooking method.
 * CreatePackageDetailsFileContent instead writes one fixed-width text line per detail row, and
 * Common.DCJ_VERSION picks the layout. Both methods make one service call per package and share no
 * state beyond the Common settings they read.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getPackageDetail_v2 : BaseApi
    {
        /// <summary>
        /// Hands bizContent to GetApi with the row type and returns the list GetApi produces.
        /// </summary>
        public List<PackageDetailItem> get(getPackageDetailBizContent bizContent, out string msg, out string code)
        {
            return GetApi<PackageDetailItem>(bizContent, out msg, out code);
        }

        /// <summary>
        /// A package whose service call returns no rows is still added, with PackageDetailsList
        /// left null; only packages that have rows can be skipped by the two checks below.
        /// </summary>
        public List<PackageInfo> GetAllPackageInfoList()
        {
            List<PackageInfo> allPackageInfos = new List<PackageInfo>();
            List<getMenu.DishesListItem> packages = null;
            new getMenu().GetPackageList(out packages);
            if (packages != null && packages.Count() > 0)
            {
                foreach (getMenu.DishesListItem item in packages)
                {
                    PackageInfo t = new PackageInfo();
                    t.Package = item;
                    #region 套餐明细
                    string errmsg, code;
                    List<PackageDetailItem> lst1 = this.get(new getPackageDetailBizContent
                    {
                        pdid = item.dishesid,
                        menuid = Common.CURRENT_MENU_ID,
                        sellflag = 0
                    }, out errmsg, out code);
                    if (lst1.Count() > 0)
                    {
                        if (lst1.Where(o => o.pdtype == 2).Count() > 0)//不考虑将含临时菜当成常规菜推送
                            continue;
                        // If evaluating this check throws, the exception is discarded and the
                        // package is kept with all its rows.
                        try
                        {
                            // Rows whose dishesPractices is null are treated as having no
                            // cooking methods, and the remaining rows are still checked.
                            if (lst1.Where(o => o.pdtype == 1 && o.dishesPractices != null && o.dishesPractices.Count > 1).Count() > 0)
                                continue;
                        }
                        catch(Exception e)
                        {

                        }
                        t.PackageDetailsList = lst1.Where(o => o.pdtype != 2).ToList();
                    }
                    allPackageInfos.Add(t);
                    #endregion
                }
            }
            return allPackageInfos;
        }
        /// <summary>
        /// Unlike the category and cooking-method builders, this result keeps the line break after
        /// its last line, and it is an empty string when no detail rows are written.
        /// </summary>
        public string CreatePackageDetailsFileContent()
        {
            List<getMenu.DishesListItem> packages = null;

            StringBuilder sb = new StringBuilder();

            new getMenu().GetPackageList(out packages);

            if (packages.Count() > 0)
            {
                // The BL09_MSKD_1_3 layout writes every detail row, replaceable ones included.
                // Every other version writes only regular rows and skips those with more than one
                // cooking method.
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                {
                    foreach (getMenu.DishesListItem package in packages)
                    {
                        // Uses the last two characters of the package's number, so "10234" gives
                        // "34"; a number of two characters or fewer is used as it is, without
                        // padding.
                        string newmealnoprefix = package.mealorderno.Length > 2 ? package.mealorderno.Substring(package.mealorderno.Length - 2) : package.mealorderno;

                        #region 套餐明细
                        string errmsg, code;
                        List<PackageDetailItem> lst1 = this.get(new getPackageDetailBizContent
                        {
                            pdid = package.dishesid,
                            menuid = Common.CURRENT_MENU_ID,
                            sellflag = 0
                        }, out errmsg, out code);
                        if (lst1.Count() > 0)
                        {
                            // Track the current group of must-replace rows (rpdtype 2): the
                            // group's rpdid, its mandatoryNum and how many of its rows have been
                            // flagged so far. They start fresh for each package.
                            int mainversion = -1;
                            int checkmainversion = -1;
                            double mandoatyNum = -1;
                            double indexInsert = 0;
                            foreach (PackageDetailItem itemd in lst1)
                            {
                                sb.Append(newmealnoprefix);
                                sb.Append(Common.StringPadLeftChar(itemd.mealorderno, 5, '0'));
                                // Regular rows write their count and replaceable rows write 1; a
                                // row of any other pdtype writes no quantity field, so its line
                                // has one field fewer.
                                if (itemd.pdtype == 1)
                                {
                                    sb.Append(Common.StringPadLeftChar(itemd.count.ToString(), 9));
                                }
                                else if (itemd.pdtype == 2)
                                {
                                    sb.Append(Common.StringPadLeftChar("1", 9));
                                }
                                // This layout writes rpjiajiaamount with two decimals, so 3.5
                                // becomes "3.50"; the other layout writes price instead.
                                sb.Append(Common.StringPadLeftChar(itemd.rpjiajiaamount.ToString("0.00"), 9));
                                sb.Append(Common.StringPadRightChar(itemd.dnname, 4));
                                // Flag digit and two-character group field: a regular row writes 1
                                // followed by "0" padded to two, and a replaceable row that may be
                                // changed (rpdtype 1) writes 0 followed by its rpdid.
                                if (itemd.pdtype == 1)
                                {
                                    sb.Append("1");
                                    sb.Append(Common.StringPadLeftChar("0", 2, '0'));

                                }
                                else if (itemd.pdtype == 2)
                                {
                                    if (itemd.rpdtype == 1)
                                    {
                                        sb.Append("0");
                                        sb.Append(Common.StringPadLeftChar(itemd.rpdid.ToString(), 2, '0'));
                                    }
                                    else if (itemd.rpdtype == 2)
                                    {
                                        // Adjacent rows with the same rpdid form one group, and
                                        // its first mandatoryNum rows get flag 1 while the rest
                                        // get 0. With mandatoryNum 2 and three rows of rpdid 5,
                                        // the flags are 1, 1, 0, and mandatoryNum 0 gives 0 to
                                        // every row. A group interrupted by rpdtype 2 rows of
                                        // another rpdid restarts its count when it reappears.
                                        checkmainversion = itemd.rpdid;
                                        if (checkmainversion != mainversion)
                                        {
                                            mainversion = checkmainversion;
                                            mandoatyNum = itemd.mandatoryNum;
                                            indexInsert = 0;
                                        }
                                        if (mandoatyNum != indexInsert)
                                        {
                                            sb.Append("1");
                                            indexInsert += 1;
                                        }
                                        else
                                        {
                                            sb.Append("0");
                                        }
                                        sb.Append(Common.StringPadLeftChar(itemd.rpdid.ToString(), 2, '0'));
                                    }
                                }
                                // Every line of this layout ends with two fixed " 0" fields before
                                // the line break.
                                sb.Append(" 0");
                                sb.Append(" 0");
                                sb.Append("\r\n");
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    foreach (getMenu.DishesListItem package in packages)
                    {
                        string newmealnoprefix = package.mealorderno.Length > 2 ? package.mealorderno.Substring(package.mealorderno.Length - 2) : package.mealorderno;

                        #region 套餐明细
                        string errmsg, code;
                        List<PackageDetailItem> lst1 = this.get(new getPackageDetailBizContent
                        {
                            pdid = package.dishesid,
                            menuid = Common.CURRENT_MENU_ID,
                            sellflag = 0
                        }, out errmsg, out code);
                        if (lst1.Count() > 0)
                        {
                            // Numbers only the rows actually written: if the second of three
                            // regular rows is skipped, the others get 01 and 02. PadLeft does not
                            // cut, so a hundredth row writes 100.
                            int i = 1;
                            foreach (PackageDetailItem itemd in lst1)
                            {
                                // Replaceable rows (pdtype 2) are left out of this layout
                                // entirely.
                                if (itemd.pdtype != 2)
                                {
                                    try
                                    {
                                        // A row with more than one cooking method is skipped. When
                                        // dishesPractices is null, reading Count throws, the
                                        // exception is discarded, and the row is still written.
                                        if (itemd.dishesPractices.Count > 1)
                                            continue;
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    sb.Append(newmealnoprefix);
                                    sb.Append(Common.StringPadLeftChar(itemd.mealorderno, 5, '0'));
                                    sb.Append(Common.StringPadLeftChar(itemd.count.ToString(), 9));
                                    sb.Append(Common.StringPadLeftChar(itemd.price.ToString("0.00"), 9));
                                    sb.Append(Common.StringPadRightChar(itemd.dnname, 4));
                                    sb.Append("1");
                                    sb.Append(i.ToString().PadLeft(2, '0'));
                                    sb.Append("\r\n");
                                    i++;
                                }
                            }
                        }
                        #endregion
                    }

                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Request parameters for one package: pdid takes the package's dishesid, and both callers
        /// here set menuid to Common.CURRENT_MENU_ID and sellflag to 0.
        /// </summary>
        public class getPackageDetailBizContent
        {
            /// <summary>
            ///套餐Id
            /// </summary>
            public int pdid { get; set; }

            public int menuid { get; set; }
            public int sellflag { get; set; }
        }
        /// <summary>
        /// One detail row of a package. pdtype picks how the row is written in the printer file,
        /// rpdtype and rpdid drive the flag and group fields of replaceable rows, and mandatoryNum
        /// sets how many rows of a must-replace group get flag 1.
        /// </summary>
        public class PackageDetailItem
        {
            /// <summary>
            /// 标记是否开启菜品打包，0表示开启菜品打包，1表示不开启 打包
            /// </summary>
            public int packaged { get; set; }
            /// <summary>
            /// 套餐明细Id
            /// </summary>
            public int pdid { get; set; }
            /// <summary>
            /// 菜品表Id（套餐类型菜品的ID）
            /// </summary>
            public int dishesid { get; set; }
            /// <summary>
            /// 标准菜品编号
            /// </summary>
            public string dishesno { get; set; }

            /// <summary>
            /// The row's own number, written through Common.StringPadLeftChar with width 5 after
            /// the package's two-character prefix.
            /// </summary>
            public string mealorderno { get; set; }
            /// <summary>
            /// 标准菜品名称
            /// </summary>
            public string dishesname { get; set; }
            /// <summary>
            /// 菜品单位id
            /// </summary>
            public int dnid { get; set; }
            /// <summary>
            /// 标准菜品单位名称
            /// </summary>
            public string dnname { get; set; }
            /// <summary>
            /// 单品数量
            /// </summary>
            public double count { get; set; }

            public double czcount { get; set; }
            /// <summary>
            /// 折算金额
            /// </summary>
            public double rpjiajiaamount { get; set; }
            /// <summary>
            /// 1常规菜，2临时菜；
            /// </summary>
            public int pdtype { get; set; }
            /// <summary>
            /// 可替换菜品所属替换套餐明细ID
            /// </summary>
            public int rpdid { get; set; }
            /// <summary>
            /// 做法Id
            /// </summary>
            public int practiceid { get; set; }
            /// <summary>
            /// 做法名称
            /// </summary>
            public string practicename { get; set; }
            /// <summary>
            /// 做法类型
            /// </summary>
            public int practicetype { get; set; }
            /// <summary>
            /// 做法价格
            /// </summary>
            public double practiceprice { get; set; }
            /// <summary>
            /// 最多备选值
            /// </summary>
            public double maxcount { get; set; }
            /// <summary>
            /// 必选个数0
            /// </summary>
            public double mandatoryNum { get; set; }

            /// <summary>
            /// 套餐换菜类型，1允许换菜，2必须换菜
            /// </summary>
            public int rpdtype { get; set; }

            public int changnameFlag { get; set; }
            /// <summary>
            /// 允许修改菜品时价  0不允许/1允许
            /// </summary>
            public int changpriceflag { get; set; }
            /// <summary>
            /// 师傅价
            /// </summary>
            public double chefPrice { get; set; }
            /// <summary>
            /// 外卖打包价
            /// </summary>
            public double takeawayPrice { get; set; }
            /// <summary>
            /// 外卖配送价
            /// </summary>
            public double deliveryPrice { get; set; }
            /// <summary>
            /// 细项状态0 正常  1 沽清 2 估清 4 推荐 8 称重 16 禁用 默认 正常
            /// </summary>
            public int detailStatus { get; set; }
            /// <summary>
            /// 标准菜品等价菜品价格
            /// </summary>
            public double orderPrice { get; set; }
            /// <summary>
            /// 标准菜品价格
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 是否配送菜品 0否
            /// </summary>
            public int isnotakeaway { get; set; }
            /// <summary>
            /// 成菜时间
            /// </summary>
            public int lengthtime { get; set; }
            /// <summary>
            /// 最低消费
            /// </summary>
            public int lowestFlag { get; set; }
            /// <summary>
            /// 打包费
            /// </summary>
            public double packing { get; set; }
            /// <summary>
            ///服务费标识 0是 1 抵消
            /// </summary>
            public int serviceFlag { get; set; }
            /// <summary>
            ///核算分类
            /// </summary>
            public string mnHsName { get; set; }
            public double ratedcost { get; set; }

            /// <summary>
            /// 菜单类别ID
            /// </summary>
            public int rcId { get; set; }

            public int isNoWeighing { get; set; }
            /// <summary>
            /// Only its Count is read here. A regular row with more than one entry drops the whole
            /// package from GetAllPackageInfoList, but only that row from the non-BL09 file layout.
            /// </summary>
            public List<disheprice> dishesPractices { get; set; }

        }

        /// <summary>
        /// Pairs a package with its detail rows as built by GetAllPackageInfoList;
        /// PackageDetailsList is null when the service returned no rows for the package.
        /// </summary>
        public class PackageInfo
        {
            public getMenu.DishesListItem Package { get; set; }
            public List<PackageDetailItem> PackageDetailsList { get; set; }
        }



    }
}
