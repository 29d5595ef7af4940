/*
 * Fetches the line items of set-meal packages from the remote API and either groups them per
 * package or flattens them into a fixed-width text listing. get sends a package id plus menu id
 * through the inherited GetApi and returns the parsed item list, along with a message and code.
 * GetAllPackageInfoList and CreatePackageDetailsFileContent both load the package list through
 * getMenu.GetPackageList first. They then call get once per package, using that package's dishesid
 * and the shared Common.CURRENT_MENU_ID. Rows with pdtype 2 (optional dishes) are either excluded
 * or encoded in a special way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取套餐详情
    /// </summary>
    public class getPackageDetail : BaseApi
    {
        /// <summary>
        /// Passes bizContent to BaseApi.GetApi, typed to PackageDetailItem; msg and code receive
        /// whatever that call reports alongside the list.
        /// </summary>
        public List<PackageDetailItem> get(getPackageDetailBizContent bizContent, out string msg, out string code)
        {
            return GetApi<PackageDetailItem>(bizContent, out msg, out code);
        }

        /// <summary>
        /// Request body: pdid is the package's own dish id (callers fill it from
        /// DishesListItem.dishesid), and menuid is the menu version to read it from.
        /// </summary>
        public class getPackageDetailBizContent
        {
            /// <summary>
            /// 套餐菜品编号
            /// </summary>
            public int pdid { get; set; }

            /// <summary>
            /// 菜单版本编号
            /// </summary>
            public int menuid { get; set; }
        }

        /// <summary>
        /// 套餐详情信息
        /// </summary>
        public class PackageDetailItem
        {
            /// <summary>
            /// 套餐包含菜品信息编号
            /// </summary>
            public int packaged { get; set; }

            /// <summary>
            /// 套餐菜品编号
            /// </summary>
            public int pdid { get; set; }

            /// <summary>
            /// 菜品编号
            /// </summary>
            public int dishesid { get; set; }

            /// <summary>
            /// 菜品编号
            /// </summary>
            public string dishesno { get; set; }

            /// <summary>
            /// 菜品名称
            /// </summary>
            public string dishesname { get; set; }

            /// <summary>
            /// 打印编号
            /// </summary>
            public int dnid { get; set; }

            /// <summary>
            /// 菜品打印名称
            /// </summary>
            public string dnname { get; set; }

            /// <summary>
            /// 数量
            /// </summary>
            public double count { get; set; }

            /// <summary>
            /// 操作的数量
            /// </summary>
            public double czcount { get; set; }

            /// <summary>
            /// 加价金额
            /// </summary>
            public double rpjiajiaamount { get; set; }

            /// <summary>
            /// 菜品类型（1主菜，2可选菜）
            /// </summary>
            public int pdtype { get; set; }

            /// <summary>
            /// 必须菜编号
            /// </summary>
            public int rpdid { get; set; }

            /// <summary>
            /// 口味编号
            /// </summary>
            public int practiceid { get; set; }

            /// <summary>
            /// 菜品口味名称
            /// </summary>
            public string practicename { get; set; }

            /// <summary>
            /// 菜品口味类型（1口味，2做法）
            /// </summary>
            public int practicetype { get; set; }

            /// <summary>
            /// 口味做法价格
            /// </summary>
            public double practiceprice { get; set; }

            /// <summary>
            /// 最大选择数
            /// </summary>
            public double maxcount { get; set; }

            /// <summary>
            /// 必选数量
            /// </summary>
            public double mandatoryNum { get; set; }

            /// <summary>
            /// 类型，1没有操作的按钮，能选择操作的按钮支持退菜操作
            /// </summary>
            public int rpdtype { get; set; }

            /// <summary>
            /// 规格改名标记：1表示支持改名，2表示不支持改口味
            /// </summary>
            public int changnameFlag { get; set; }

            /// <summary>
            /// 规格改价标记：1表示支持改价，2表示不支持改口味
            /// </summary>
            public int changpriceflag { get; set; }

            /// <summary>
            /// 厨师机价格
            /// </summary>
            public double chefPrice { get; set; }

            /// <summary>
            /// 菜品外卖打包价格
            /// </summary>
            public double takeawayPrice { get; set; }

            /// <summary>
            /// 配送价格
            /// </summary>
            public double deliveryPrice { get; set; }

            /// <summary>
            /// 套餐详情状态：0-退菜，1-正常，2赠送 3-部份退菜
            /// </summary>
            public int detailStatus { get; set; }

            /// <summary>
            /// 基础价格
            /// </summary>
            public double orderPrice { get; set; }

            /// <summary>
            /// 绑定方案的价格
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 菜品是否可以外卖
            /// </summary>
            public int isnotakeaway { get; set; }

            /// <summary>
            /// 出餐时间
            /// </summary>
            public int lengthtime { get; set; }

            /// <summary>
            /// 最低消费金额
            /// </summary>
            public int lowestFlag { get; set; }

            /// <summary>
            /// 打包费
            /// </summary>
            public double packing { get; set; }

            /// <summary>
            /// 服务费标记
            /// </summary>
            public int serviceFlag { get; set; }

            /// <summary>
            /// 套餐相关多菜品
            /// </summary>
            public string mnHsName { get; set; }

            /// <summary>
            /// 价格方案
            /// </summary>
            public double ratedcost { get; set; }

            /// <summary>
            /// 价格方案Id
            /// </summary>
            public int rcId { get; set; }

            public int isNoWeighing { get; set; }
        }

        /// <summary>
        /// Pairs one menu entry for a package with its detail rows, as built by
        /// GetAllPackageInfoList.
        /// </summary>
        public class PackageInfo
        {
            public getMenu.DishesListItem Package { get; set; }

            /// <summary>
            /// Stays null when the API returned no detail rows for the package.
            /// </summary>
            public List<PackageDetailItem> PackageDetailsList { get; set; }
        }

        /// <summary>
        /// Builds one PackageInfo for each package that has no optional (pdtype 2) rows. A package
        /// whose details contain even one optional row is left out of the result entirely, while a
        /// package with no detail rows is still added with a null detail list. Example: packages A
        /// (rows of types 1, 1), B (types 1, 2) and C (no rows) give [A with both rows, C with
        /// null].
        /// </summary>
        public List<PackageInfo> GetAllPackageInfoList()
        {
            List<PackageInfo> result = new List<PackageInfo>();
            List<getMenu.DishesListItem> packages = null;
            getMenu api_getMenu = new getMenu();
            api_getMenu.GetPackageList(out packages);
            // A null or empty package list yields an empty result rather than null.
            if (packages != null && packages.Count() > 0)
            {
                foreach (getMenu.DishesListItem package in packages)
                {
                    PackageInfo package_info = new PackageInfo();
                    package_info.Package = package;

                    var bizContent = new getPackageDetail.getPackageDetailBizContent();
                    bizContent.pdid = package.dishesid;
                    bizContent.menuid = Common.CURRENT_MENU_ID;

                    // Both callers read only the returned list; msg and code are not used.
                    var details = this.get(bizContent, out var msg, out var code);
                    if (details.Count() > 0)
                    {
                        if (details.Where(o => o.pdtype == 2).Count() > 0)
                        {
                            continue;
                        }
                        else
                        {
                            package_info.PackageDetailsList = details.Where(o => o.pdtype != 2).ToList();
                        }
                    }

                    result.Add(package_info);
                }
            }

            return result;
        }

        /// <summary>
        /// Produces one CRLF-terminated fixed-width line per detail row, concatenated over all
        /// packages in list order; the layout depends on whether Common.DCJ_VERSION equals
        /// DCJ_VERSION_BL09_MSKD_1_3. Packages without detail rows add nothing, and a null or empty
        /// package list returns an empty string. Numbers are formatted with the current culture, so
        /// the decimal separator in the price fields follows the machine settings.
        /// </summary>
        public string CreatePackageDetailsFileContent()
        {
            List<getMenu.DishesListItem> packages = null;
            StringBuilder content = new StringBuilder();

            getMenu api_getMenu = new getMenu();
            api_getMenu.GetPackageList(out packages);
            if (packages != null && packages.Count() > 0)
            {
                // First layout: optional rows are included, and each rpdtype 2 group marks which
                // of its rows count toward mandatoryNum.
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                {
                    foreach (getMenu.DishesListItem package in packages)
                    {
                        // The line prefix is the last two characters of the package's dishesno,
                        // e.g. "10023" gives "23"; a number of two characters or fewer is used
                        // whole.
                        string dish_id_2 = package.dishesno.Length > 2 ? package.dishesno.Substring(package.dishesno.Length - 2) : package.dishesno;
                        var bizContent = new getPackageDetail.getPackageDetailBizContent();
                        bizContent.pdid = package.dishesid;
                        bizContent.menuid = Common.CURRENT_MENU_ID;

                        var details = this.get(bizContent, out var msg, out var code);
                        if (details.Count() > 0)
                        {
                            // Group-tracking state is reset for each package: rpdIdStart remembers
                            // the rpdid of the current rpdtype 2 group, mandatoryNumTemp its
                            // mandatoryNum, and rpdNum how many rows of that group have been
                            // flagged 1 so far.
                            int rpdIdStart = -1, rpdid = -1;
                            double mandatoryNumTemp = -1, rpdNum = 0;
                            foreach (var item in details)
                            {
                                content.Append(dish_id_2);
                                content.Append(Common.StringPadLeftChar(item.dishesno, 5, '0'));

                                // Quantity field: main rows (pdtype 1) carry their own count, and
                                // optional rows always carry "1"; a row of any other type gets
                                // neither this field nor the flag and group fields below.
                                if (item.pdtype == 1)
                                {
                                    content.Append(Common.StringPadLeftChar(item.count.ToString(), 9));
                                }
                                else if (item.pdtype == 2)
                                {
                                    content.Append(Common.StringPadLeftChar("1", 9));

                                }

                                // In this layout the price field is the surcharge rpjiajiaamount
                                // with two decimals, e.g. 3 becomes "3.00".
                                content.Append(Common.StringPadLeftChar(item.rpjiajiaamount.ToString("0.00"), 9));
                                content.Append(Common.StringPadRightChar(item.dnname, 4));


                                if (item.pdtype == 1)
                                {
                                    // Main rows get flag "1" and a group field built from "0" at
                                    // width 2.
                                    content.Append("1");
                                    content.Append(Common.StringPadLeftChar("0", 2, '0'));
                                }
                                else if (item.pdtype == 2)
                                {
                                    // Optional rows with rpdtype 1 get flag "0" and their rpdid in
                                    // the two-character group field.
                                    if (item.rpdtype == 1)
                                    {
                                        content.Append("0");
                                        content.Append(Common.StringPadLeftChar(item.rpdid.ToString(), 2, '0'));
                                    }
                                    else if (item.rpdtype == 2)
                                    {
                                        // Rows with rpdtype 2 are flagged in runs. When rpdid
                                        // differs from the previous such row, a new group starts
                                        // and its counter resets; the first mandatoryNum rows of
                                        // the run then get "1" and the rest "0". Example:
                                        // mandatoryNum 2 and three consecutive rows with rpdid 5
                                        // give flags 1, 1, 0. Counting follows consecutive rows
                                        // only, so if rpdid 5 reappears after another group it
                                        // starts again from zero. A mandatoryNum that is not a
                                        // whole number never equals the counter, so every row of
                                        // that group gets 1.
                                        rpdid = item.rpdid;
                                        if (rpdid != rpdIdStart)
                                        {
                                            rpdIdStart = rpdid;
                                            mandatoryNumTemp = item.mandatoryNum;
                                            rpdNum = 0;
                                        }

                                        if (mandatoryNumTemp != rpdNum)
                                        {
                                            content.Append("1");
                                            rpdNum = rpdNum + 1;
                                        }
                                        else
                                        {
                                            content.Append("0");
                                        }

                                        content.Append(Common.StringPadLeftChar(item.rpdid.ToString(), 2, '0'));
                                    }
                                }
                                // Every line in this layout ends with two fixed " 0" fields before
                                // the CRLF.
                                content.Append(" 0");
                                content.Append(" 0");

                                content.Append("\r\n");
                            }
                        }
                    }
                }
                else
                {
                    // Second layout: optional rows are skipped, the price field comes from price
                    // instead of rpjiajiaamount, and the flag is always "1". The last field is a
                    // per-package sequence number over the written rows, and there are no trailing
                    // " 0" fields.
                    foreach (getMenu.DishesListItem package in packages)
                    {
                        string dish_id_2 = package.dishesno.Length > 2 ? package.dishesno.Substring(package.dishesno.Length - 2) : package.dishesno;
                        var bizContent = new getPackageDetail.getPackageDetailBizContent();
                        bizContent.pdid = package.dishesid;
                        bizContent.menuid = Common.CURRENT_MENU_ID;

                        var details = this.get(bizContent, out var msg, out var code);
                        if (details.Count() > 0)
                        {
                            // The sequence restarts at 1 for each package and only advances on
                            // written rows; PadLeft turns 1 into "01" and leaves 100 as "100".
                            int count = 1;
                            foreach (var item in details)
                            {
                                if (item.pdtype != 2)
                                {
                                    content.Append(dish_id_2);
                                    content.Append(Common.StringPadLeftChar(item.dishesno, 5, '0'));
                                    content.Append(Common.StringPadLeftChar(item.count.ToString(), 9));
                                    content.Append(Common.StringPadLeftChar(item.price.ToString("0.00"), 9));
                                    content.Append(Common.StringPadRightChar(item.dnname, 4));
                                    content.Append("1");
                                    content.Append(count.ToString().PadLeft(2, '0'));
                                    content.Append("\r\n");
                                    count++;
                                }
                            }
                        }
                    }
                }
            }
            return content.ToString();
        }
    }
}
