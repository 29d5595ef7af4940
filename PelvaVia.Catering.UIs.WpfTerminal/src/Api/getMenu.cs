/*
 * Fetches the current menu through BaseApi.GetApi and turns it into fixed-width text records for a
 * terminal's dish, name, price, practice and package files. CreateDishesFileContent requests the
 * menu, keeps each dish once and drops packages that have no detail, then fills several buffers
 * whose line layout depends on whether Common.DCJ_VERSION equals DCJ_VERSION_BL09_MSKD_1_3.
 * GetPackageListForCache builds a package dictionary keyed by the last two characters of the meal
 * order number; outside that layout it checks each package through getPackageDetail_v2 and may
 * load Common.CURRENT_MENU_ID from a local file, which later requests then reuse.
 * CreatePackageFileContent formats the entries from Common.GetPackageList, not from
 * GetPackageListForCache. The nested classes are the request and response shapes these methods
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelvaVia.Catering.UIs.WpfTerminal;
using System.Text.RegularExpressions;
using System.IO;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取菜品信息
    /// </summary>
    public class getMenu : BaseApi
    {
        /// <summary>
        /// 获取菜谱列表
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<MenuListItem> getMenuList(getMenuBizContent bizContent, out string msg, out string code)
        {
            // Hands the request to BaseApi.GetApi typed to MenuListItem; msg and code are whatever
            // that call sets.
            return GetApi<MenuListItem>(bizContent, out msg, out code);
        }

        /// <summary>
        /// 生成菜谱文件内容
        /// </summary>
        /// <param name="content1">菜品类别</param>
        /// <param name="content2">菜品调价名称</param>
        /// <param name="content3">菜品卖价</param>
        /// <param name="content4">菜品做法</param>
        /// <returns></returns>
        public string CreateDishesFileContent(out string content1, out string content2, out string content3, out string content4)
        {
            string msgm, codem;
            // Requests the menu for platform type 2, today's date as yyyy-MM-dd and the menu id
            // held in Common.CURRENT_MENU_ID, so that shared value must be set before this runs.
            List<getMenu.MenuListItem> menuList = getMenuList(new getMenuBizContent()
                                        {
                                            ptid = 2,
                                            time = DateTime.Now.ToString("yyyy-MM-dd"),
                                            menuid = PelvaVia.Catering.UIs.WpfTerminal.Api.Common.CURRENT_MENU_ID
                                        }, out msgm, out codem);

            // Main dish lines; becomes the return value.
            StringBuilder sbContent = new StringBuilder();//菜谱内容
            StringBuilder sbContent1 = new StringBuilder();//菜品类别
            // The buffer names do not follow their out parameters: sbContent2 collects one line
            // per price and goes out through content3, while sbContent3 collects the
            // price-changeable dishes and goes out through content2.
            StringBuilder sbContent2 = new StringBuilder();//菜品卖价
            StringBuilder sbContent3 = new StringBuilder();//菜品调价名称
            StringBuilder sbContent4 = new StringBuilder();//菜品做法

            // With an empty menu list nothing is appended, so the return value and all four out
            // strings are empty.
            if (menuList.Count > 0)
            {
                // Deduplicated dishes across all menus, in first-seen order.
                List<getMenu.DishesListItem> dishesListModel = new List<DishesListItem>();
                foreach (var item in menuList)
                {
                    foreach (var dish in item.dishesList)
                    {
                        // A dish is kept only once per pair of dishesid and mealorderno; when two
                        // menus carry the same pair, the first occurrence wins and later copies
                        // are ignored.
                        if (dishesListModel.Where(o=>o.dishesid == dish.dishesid && o.mealorderno == dish.mealorderno).Count() <= 0) // 过滤掉重复菜品
                        {
                            if (dish.packflag == 1) // 套餐
                            {
                                // A package dish is kept only if Common.GetAllPackageInfoList
                                // holds an entry whose Package.dishesid matches; otherwise it is
                                // left out of every output.
                                if (PelvaVia.Catering.UIs.WpfTerminal.Api.Common.GetAllPackageInfoList().Where(a => a.Package.dishesid == dish.dishesid).Count() > 0) // 该套餐有设置明细
                                {
                                    dishesListModel.Add(dish);
                                }
                            }
                            else
                            {
                                dishesListModel.Add(dish);
                            }
                        }
                    }
                }

                foreach (var item in dishesListModel)
                {
                    getMenu.pricesItem pricesModel = null;
                    // The first price entry feeds the main dish line; the BL09 price file below
                    // lists every entry.
                    if (item.prices != null && item.prices.Count > 0)
                    {
                        pricesModel = item.prices[0];

                        if (PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION == PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            foreach (var priceItem in item.prices)
                            {
                                // Each price line is the order number left-padded with '0' to five
                                // characters, then the price code, the price, its name and the
                                // member price.
                                sbContent2.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));
                                // If the zero-padded dnno is three characters, Substring(1) keeps
                                // its last two, so "7" becomes "007" and then "07".
                                sbContent2.Append(Common.StringPadLeftChar(priceItem.dnno, 3, '0').Substring(1));
                                sbContent2.Append(Common.StringPadLeftChar(priceItem.price.ToString("0.00"), 9));
                                sbContent2.Append(Common.StringPadRightChar(priceItem.dnname, 4));
                                // The member price column is filled only when it differs from the
                                // normal price; otherwise nine blank characters keep the line
                                // width.
                                if (priceItem.price != priceItem.memberprice)
                                {
                                    sbContent2.Append(Common.StringPadLeftChar(priceItem.memberprice.ToString("0.00"), 9));
                                }
                                else
                                {
                                    sbContent2.Append(Common.StringPadLeftChar("", 9));
                                }
                                sbContent2.Append("\r\n");
                            }
                        }
                    }
                    else
                    {
                        // A dish without prices still gets a main line, with price 0 and the price
                        // name "无".
                        pricesModel = new pricesItem
                        {
                            dishesid = 0,
                            dnid = 0,
                            dnname = "无",
                            memberprice = 0,
                            menuid = 0,
                            price = 0
                        };
                    }

                    // All practice codes of this dish run together with no separator; the main
                    // line reserves 45 characters for them, room for fifteen three-character
                    // codes.
                    StringBuilder sbPractices = new StringBuilder();
                    if (item.practices != null)
                    {
                        foreach (var practice in item.practices)
                        {
                            // Only practices for which Common.CheckPracticeNo returns false are
                            // written.
                            if (!Common.CheckPracticeNo(practice.practiceno))
                            {
                                string sPracticeNo = "";
                                // Codes are forced to three characters: "01234" keeps its last
                                // three, "234", and "5" is left-padded with '0' to "005".
                                if (practice.practiceno.Length > 3)
                                {
                                    sPracticeNo = practice.practiceno.Substring(practice.practiceno.Length - 3);
                                }
                                else
                                {
                                    sPracticeNo = Common.StringPadLeftChar(practice.practiceno, 3, '0');
                                }
                                sbPractices.Append(sPracticeNo);

                                // In the BL09 layout each written practice also gets its own line:
                                // order number, three-character code, price padded to nine and
                                // practicetype padded to two.
                                if (PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION == PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION_BL09_MSKD_1_3)
                                {
                                    sbContent4.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));
                                    sbContent4.Append(sPracticeNo);
                                    sbContent4.Append(Common.StringPadLeftChar(practice.price.ToString("0.00"), 9));
                                    sbContent4.Append(Common.StringPadLeftChar(practice.practicetype.ToString(), 2));
                                    sbContent4.Append("\r\n");
                                }
                            }
                        }
                    }

                    if (PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION == PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION_BL09_MSKD_1_3)
                    {
                        // When changnameflag is 1 the dish gets only a name line and no main dish
                        // line; every other value gets both.
                        if (item.changnameflag != 1)
                        {
                            sbContent.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));

                            // The category is the last two characters of rcno, left-padded with
                            // '0' when shorter, so "0312" gives "12" and "5" gives "05".
                            sbContent.Append(Common.StringPadLeftChar((item.rcno.Length > 2 ? item.rcno.Substring(item.rcno.Length - 2) : item.rcno).ToString(), 2, '0'));

                            // The 20-column limit is counted in Encoding.Default bytes rather than
                            // characters, because multi-byte characters take more than one byte;
                            // longer names are cut to 20 bytes by SubstringByte before padding.
                            if (Encoding.Default.GetBytes(item.dishesname).Length > 20)
                            {
                                sbContent.Append(Common.StringPadRightChar(Common.SubstringByte(item.dishesname,0, 20), 20));
                            }
                            else
                            {
                                sbContent.Append(Common.StringPadRightChar(item.dishesname, 20));
                            }
                            sbContent.Append(Common.StringPadLeftChar(pricesModel.price.ToString("0.00"), 9));

                            sbContent.Append(Common.StringPadRightChar(pricesModel.dnname, 4));

                            sbContent.Append("    ");

                            // isnoweighing is written as its integer text, one character when it
                            // is 0 or 1.
                            sbContent.Append(item.isnoweighing.ToString());

                            sbContent.Append(Common.StringPadRightChar(sbPractices.ToString(), 45));

                            // The mnemonic is upper-cased and padded to ten characters to close
                            // the line.
                            sbContent.Append(Common.StringPadRightChar(item.mnemonic.ToUpper(), 10));

                            sbContent.Append("\r\n");

                            // Name line: zero-padded order number and the name cut and padded to
                            // 20 bytes, as in the main line.
                            sbContent1.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));

                            if (Encoding.Default.GetBytes(item.dishesname).Length > 20)
                            {
                                sbContent1.Append(Common.StringPadRightChar(Common.SubstringByte(item.dishesname, 0, 20), 20));
                            }
                            else
                            {
                                sbContent1.Append(Common.StringPadRightChar(item.dishesname, 20));
                            }
                            sbContent1.Append("\r\n");
                        }
                        else//菜品调价名称数据
                        {
                            // Dishes whose name can be changed appear only here, in the name
                            // buffer.
                            sbContent1.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));

                            if (Encoding.Default.GetBytes(item.dishesname).Length > 20)
                            {
                                sbContent1.Append(Common.StringPadRightChar(Common.SubstringByte(item.dishesname, 0, 20), 20));
                            }
                            else
                            {
                                sbContent1.Append(Common.StringPadRightChar(item.dishesname, 20));
                            }
                            sbContent1.Append("\r\n");
                        }
                        // Dishes whose price can be changed are listed by order number alone,
                        // whether or not their name can be changed.
                        if (item.changpriceflag == 1)
                        {
                            sbContent3.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));
                            sbContent3.Append("\r\n");
                        }
                    }
                    else
                    {
                        // Outside the BL09 layout only the main dish line is written, so all four
                        // out strings stay empty.
                        sbContent.Append(Common.StringPadLeftChar(item.mealorderno, 5, '0'));

                        sbContent.Append(Common.StringPadLeftChar((item.rcno.Length > 2 ? item.rcno.Substring(item.rcno.Length - 2) : item.rcno).ToString(), 2, '0'));

                        // Here the name always goes through bSubstringClass.bSubstring, with no
                        // separate length check first.
                        sbContent.Append(Common.StringPadRightChar(bSubstringClass.bSubstring(item.dishesname, 0, 20), 20));

                        sbContent.Append(Common.StringPadLeftChar(pricesModel.price.ToString("0.00"), 9));

                        sbContent.Append(Common.StringPadRightChar(pricesModel.dnname, 4));

                        sbContent.Append("    ");

                        sbContent.Append(item.isnoweighing.ToString());

                        sbContent.Append(Common.StringPadRightChar(sbPractices.ToString(), 45));

                        sbContent.Append(Common.StringPadRightChar(item.mnemonic.ToUpper(), 10));

                        sbContent.Append("\r\n");
                    }
                }
            }

            // TrimEnd removes the final CRLF, so each output has line breaks only between records.
            content1 = sbContent1.ToString().TrimEnd('\r', '\n');//菜品类别
            content2 = sbContent3.ToString().TrimEnd('\r', '\n');//菜品调价名称
            content3 = sbContent2.ToString().TrimEnd('\r', '\n');//菜品卖价
            content4 = sbContent4.ToString().TrimEnd('\r', '\n');//菜品做法

            return sbContent.ToString().TrimEnd('\r', '\n');//菜品数据
        }

        /// <summary>
        /// 获取套餐主菜列表
        /// </summary>
        /// <param name="dl"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetPackageListForCache(out List<DishesListItem> dl)
        {
            // dl receives, in the same order, the dish objects whose entries are added to the
            // dictionary.
            dl = new List<DishesListItem>();
            bool blExporting14ColumnPackageFile = true;//是否可以生成14列套餐文件

            Dictionary<string, string> sbContent = new Dictionary<string, string>();//套餐数据
            // Candidates come from Common.GetAllDishesList, not from a fresh menu request.
            List<DishesListItem> dishesListModel = Common.GetAllDishesList();
            foreach (var item in dishesListModel)
            {
                if (item.packflag == 1)
                {
                    Common.WriteLog("DO_API", item.mealorderno+"是套餐", Environment.NewLine);
                    // The key is the last two characters of the order number, so "1023" becomes
                    // "23"; shorter numbers are used as they stand.
                    string mealorderno2 = item.mealorderno.Length > 2 ? item.mealorderno.Substring(item.mealorderno.Length - 2) : item.mealorderno;
                    // If two packages share a key, the first one wins and each later one is logged
                    // and skipped, which keeps Add from throwing on a duplicate key.
                    if (sbContent.ContainsKey(mealorderno2))
                    {
                        Common.WriteLog("DO_API", item.mealorderno+"是套餐", "与其它套餐后两位编后重复" + Environment.NewLine);
                        continue;
                    }
                    // The BL09 layout adds every package without checking its detail.
                    if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    {
                        // In the BL09 layout the value packs name and first price as "name;price",
                        // split again in CreatePackageFileContent; with no price rows the price
                        // is 0.
                        sbContent.Add(mealorderno2, item.dishesname + ";" + (item.prices != null && item.prices.Count > 0 ? item.prices[0].price : 0));
                         dl.Add(item);
                    }
                    else
                    {
                        string msg;
                        string code;

                        // Outside the BL09 layout, a menu id of zero or less is replaced by the
                        // first line of TXT\品智菜谱.txt under the application folder, read as GB2312;
                        // int.Parse throws if that line is not a whole number. The id is stored
                        // back in Common.CURRENT_MENU_ID, so later calls skip the file.
                        if (Common.CURRENT_MENU_ID <= 0)
                        {
                            string menuFile = AppDomain.CurrentDomain.BaseDirectory + "TXT\\品智菜谱.txt";
                            if (File.Exists(menuFile))
                            {
                                string[] lines = File.ReadAllLines(menuFile.Trim(), Encoding.GetEncoding("gb2312"));
                                if (lines.Length != 0)
                                {
                                    Common.CURRENT_MENU_ID = int.Parse(lines[0].Trim());
                                }
                            }
                        }

                        // Loads the package detail for this dish and menu id with sellflag 0.
                        List<getPackageDetail_v2.PackageDetailItem> listPackageDetail = new getPackageDetail_v2().get(new getPackageDetail_v2.getPackageDetailBizContent { pdid = item.dishesid, menuid = PelvaVia.Catering.UIs.WpfTerminal.Api.Common.CURRENT_MENU_ID, sellflag = 0 }, out msg, out code);
                        if (listPackageDetail.Count() > 0)
                        {
                            // A package whose detail has any item with pdtype 2 is logged and not
                            // exported.
                            if (listPackageDetail.Where(o => o.pdtype == 2).Count() > 0)//辅菜
                            {
                                Common.WriteLog("DO_API", item.mealorderno+"是套餐", "有辅菜不能下载" + Environment.NewLine);
                                continue;
                            }

                            try
                            {
                                // A main item with more than one practice stops export; a null
                                // practice list counts as none, and the other items are still
                                // checked.
                                if (listPackageDetail.Where(o => o.pdtype == 1 && o.dishesPractices != null && o.dishesPractices.Count > 1).Count() > 0)//主菜的多个单
                                {
                                    Common.WriteLog("DO_API", item.mealorderno+"是套餐", "主菜存在多个做法不能下载" + Environment.NewLine);
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                // If the check above throws, the error is logged and the package
                                // is still added below.
                                Common.WriteLog("DO_API", item.mealorderno+"是套餐", ex.Message+ex.StackTrace);
                            }
                        }
                        else
                        {
                            // A package with no detail rows is logged and not exported.
                            Common.WriteLog("DO_API", item.mealorderno+"是套餐", "无明细不能下载" + Environment.NewLine);
                            continue;
                        }
                        // Outside the BL09 layout the value holds only the name, with no price.
                        sbContent.Add(mealorderno2, item.dishesname);
                        dl.Add(item);
                    }
                }
            }
            
            if (!blExporting14ColumnPackageFile)
            {
                sbContent.Clear();
            }
            return sbContent;
        }

        /// <summary>
        /// 获取套餐主菜列表
        /// </summary>
        /// <param name="dl"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetPackageList(out List<DishesListItem> dl)
        {
            // Delegates to Common.GetPackageList; CreatePackageFileContent reads its packages from
            // here.
            return Common.GetPackageList(out dl);
        }

        /// <summary>
        /// 生成套餐文件内容
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string CreatePackageFileContent(out string msg)
        {
            // Stays empty unless no packages are found.
            msg = string.Empty;
            List<DishesListItem> dishesListModel;
            Dictionary<string, string> dicPackageList = GetPackageList(out dishesListModel);

            StringBuilder sbContent = new StringBuilder();//套餐数据
            if (dicPackageList.Count() > 0)
            {
                if (PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION == PelvaVia.Catering.UIs.WpfTerminal.Api.Common.DCJ_VERSION_BL09_MSKD_1_3)
                {
                    // Each line is the two-character key, the name padded to 20 and the price
                    // padded to nine.
                    foreach (var item in dicPackageList)
                    {
                        sbContent.Append(item.Key);

                        // Expects the value in the same "name;price" shape that
                        // GetPackageListForCache writes for this layout; a value without a
                        // semicolon has no nm[1] and throws on the next lines.
                        string[] nm = Regex.Split(item.Value, ";");
                        sbContent.Append(Common.StringPadRightChar(nm[0], 20));
                        // The price text is parsed and written with two decimals, so "12.5"
                        // becomes "12.50".
                        sbContent.Append(Common.StringPadLeftChar(double.Parse(nm[1]).ToString("0.00"), 9));

                        sbContent.Append("\r\n");
                    }
                }
                else
                {
                    // Outside the BL09 layout each line is the key followed by the value padded to
                    // 30.
                    foreach (var item in dicPackageList)
                    {
                        sbContent.Append(item.Key);
                        sbContent.Append(Common.StringPadRightChar(item.Value,30));
                        sbContent.Append("\r\n");
                    }
                }
            }
            else
            {
                // No packages gives this message and an empty string as the return value.
                msg = "无套餐信息。";
            }
            // Unlike the dish content, the trailing CRLF of the last line is kept here.
            return sbContent.ToString();
        }

        /// <summary>
        /// 菜品列表
        /// </summary>
        public class DishesListItem
        {
            /// <summary>
            /// 菜品ID
            /// </summary>
            public int dishesid { get; set; }

            /// <summary>
            /// 菜品编号
            /// </summary>
            public string dishesno { get; set; }

            /// <summary>
            /// 菜编号(4位)
            /// </summary>
            public string mealorderno { get; set; }

            /// <summary>
            /// 菜品名
            /// </summary>
            public string dishesname { get; set; }

            /// <summary>
            /// 菜品英文名
            /// </summary>
            public string dishesnamee { get; set; }

            /// <summary>
            /// 助记符
            /// </summary>
            public string mnemonic { get; set; }

            /// <summary>
            /// 菜品分类
            /// </summary>
            public int rcid { get; set; }

            /// <summary>
            /// 菜品分类编号(4位)
            /// </summary>
            public string rcno { get; set; }

            /// <summary>
            /// 菜品介绍
            /// </summary>
            public string explain { get; set; }

            /// <summary>
            /// 是否不参与折扣 0参与 1不参与
            /// </summary>
            public int isnoproportionservice { get; set; }

            /// <summary>
            /// 是否不参与最低消费  0参与 1不参与
            /// </summary>
            public int isnominimum { get; set; }

            /// <summary>
            /// 是否可以修改菜品价格  0不可以 1可以
            /// </summary>
            public int changpriceflag { get; set; }

            /// <summary>
            /// 是否可以修改当前菜品名称？0:不可以修改。1：可以修改。
            /// </summary>
            public int changnameflag { get; set; }

            /// <summary>
            /// 制作时间
            /// </summary>
            public int lengthtime { get; set; }

            /// <summary>
            /// 菜品成本定价
            /// </summary>
            public double ratedcost { get; set; }

            /// <summary>
            /// 是否计重菜 0 不是 1 是
            /// </summary>
            public int isnoweighing { get; set; }

            /// <summary>
            /// 是否允许打包 1不允许 0允许 不传默认允许
            /// </summary>
            public int isnotakeaway { get; set; }

            /// <summary>
            /// 是否为套餐 0不是 1是
            /// </summary>
            public int packflag { get; set; }

            /// <summary>
            /// 零售价格
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 会员价格
            /// </summary>
            public double memberprice { get; set; }

            /// <summary>
            /// 分类
            /// </summary>
            public int brandid { get; set; }

            /// <summary>
            /// 菜品在菜谱中的状态 0启用 -1停用
            /// </summary>
            public int status { get; set; }

            /// <summary>
            /// 传菜员拿菜提成金额
            /// </summary>
            public double ordercommission { get; set; }

            /// <summary>
            /// 传菜员送菜提成金额
            /// </summary>
            public double deliverycommission { get; set; }

            /// <summary>
            /// 厨师做菜提成金额
            /// </summary>
            public double cookcommission { get; set; }

            /// <summary>
            /// 打包提成金额
            /// </summary>
            public double takeawaycommission { get; set; }

            public string guid { get; set; }

            public int isdownload { get; set; }

            public string md5 { get; set; }

            public int order { get; set; }

            public List<menudishesItem> menudishes { get; set; }

            /// <summary>
            /// 价格列表
            /// </summary>
            public List<pricesItem> prices { get; set; }
            /// <summary>
            /// 做法
            /// </summary>
            public List<practicesItem> practices { get; set; }
        }

        /// <summary>
        /// 菜单菜
        /// </summary>
        public class menudishesItem
        {
            /// <summary>
            /// 价格名称
            /// </summary>
            public string dnname { get; set; }

            /// <summary>
            /// 菜ID
            /// </summary>
            public int dishesid { get; set; }

            /// <summary>
            /// 价格ID
            /// </summary>
            public int dnid { get; set; }

            /// <summary>
            /// 传菜员拿菜提成金额
            /// </summary>
            public double ordercommission { get; set; }

            /// <summary>
            /// 传菜员送菜提成金额
            /// </summary>
            public double deliverycommission { get; set; }

            /// <summary>
            /// 厨师做菜提成金额
            /// </summary>
            public double cookcommission { get; set; }

            /// <summary>
            /// 打包提成金额
            /// </summary>
            public double takeawaycommission { get; set; }
        }

        /// <summary>
        /// 价格
        /// </summary>
        public class pricesItem
        {
            public int menuid { get; set; }

            /// <summary>
            /// 菜ID
            /// </summary>
            public int dishesid { get; set; }

            /// <summary>
            /// 价格名称
            /// </summary>
            public string dnname { get; set; }

            /// <summary>
            /// 价格名称ID
            /// </summary>
            public int dnid { get; set; }

            /// <summary>
            /// 价格名称（4位编号）
            /// </summary>
            public string dnno { get; set; }

            /// <summary>
            /// 价格(1位小数)
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 会员价格（1位小数）
            /// </summary>
            public double memberprice { get; set; }

            /// <summary>
            /// 厨师做菜提成金额（仅限在供应链中，将供应链订单推送品智时，厨师做菜提成金额会走根据规格提成，来计算厨师做菜提成）
            /// </summary>
            public double radecost { get; set; }

            public double boxtotal { get; set; }
        }

        /// <summary>
        /// 做法
        /// </summary>
        public class practicesItem
        {
            public int dishesid { get; set; }

            /// <summary>
            /// Order number as text.
            /// </summary>
            public string mealorderno { get; set; }

            public int practiceid { get; set; }

            public string practiceName { get; set; }

            public int dpid { get; set; }

            /// <summary>
            /// Written in two columns of the BL09 practice line.
            /// </summary>
            public int practicetype { get; set; }

            /// <summary>
            /// Written with two decimals in the BL09 practice line.
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 金额(0当中条集中输入金额)
            /// </summary>
            public double practiceamount { get; set; }

            /// <summary>
            /// Read by CreateDishesFileContent, which trims or pads it to three characters.
            /// </summary>
            public string practiceno { get; set; }

            public int groupid { get; set; }
        }

        /// <summary>
        /// 菜单列表
        /// </summary>
        public class MenuListItem 
        {
            /// <summary>
            /// 营销类别
            /// </summary>
            public int blid { get; set; }

            /// <summary>
            /// 菜谱ID
            /// </summary>
            public int menuid { get; set; }

            /// <summary>
            /// 菜谱名
            /// </summary>
            public string menuname { get; set; }

            /// <summary>
            /// 菜单下菜品列表
            /// </summary>
            public List<DishesListItem> dishesList { get; set; }
        }

        /// <summary>
        /// Request body for getMenuList; rcid is read-only and fixed at 0, and only ptid, time and
        /// menuid can be set.
        /// </summary>
        public class getMenuBizContent
        {
            private int _menuid;

            /// <summary>
            /// 菜品分类ID,都不传的情况下，获取状态正常的项
            /// </summary>
            public int rcid
            {
                get
                {
                    // Always 0, whatever the caller wants.
                    return 0;
                }
            }

            /// <summary>
            /// 平台类型 1：POS机 2：PC 3：微信点餐 4：自助点餐机 5：帮忙点 都不传，客户端类型不处理
            /// </summary>
            public int ptid { get; set; }

            /// <summary>
            /// 营业时间（yyyy-MM-dd）：不传的情况下，获整个营业时间的时间段
            /// </summary>
            public string time { get; set; }

            /// <summary>
            /// 菜谱ID,不传获取餐厅主菜谱
            /// </summary>
            public int menuid
            {
                get
                {
                    // Backed by _menuid; CreateDishesFileContent sets it from
                    // Common.CURRENT_MENU_ID.
                    return _menuid;
                }
                set
                {
                    _menuid = value;
                }
            }
        }
    }
}
