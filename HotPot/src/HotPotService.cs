/*
 * Gathers helper routines for a catering client: appending timestamped lines to hourly log files,
 * recognising 13-character barcodes with prefixes 20 to 29, decoding a dish number and a weight or
 * quantity from a barcode against the static getfromWindowFlagClass.barcodeList, loading report
 * categories, remarks and practice categories from the basic-data and dish services, and comparing
 * practices, remarks and toppings to decide whether two order lines match. The loaders report
 * failures through WriteLog. On a failed or failing service call they hand back empty collections
 * instead of throwing.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Dishes;
namespace HotPot
{
    public class HotPotService
    {
        #region 记录日志
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="module">@标识，用于区别不同的插件/模块</param>
        /// <param name="content">内容</param>
        public void WriteLog(string module, string content)
        {
            //-- 记录到日志文件中
            if (string.IsNullOrEmpty(content))
                return;
            // Every exception raised while building the line or writing the file is swallowed, so
            // a logging failure never reaches the caller.
            try
            {
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Line layout is time with milliseconds, assembly version, Public.LoginNo, module,
                // then content, ending in CRLF. No separator is added between module and content,
                // which is why callers pass module names that end in a comma.
                content = string.Format("{0} {1} {2} {3}{4}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), version, Public.LoginNo, module, content);
                string file_dir = AppDomain.CurrentDomain.BaseDirectory + "log\\"; //文件夹目录名
                // The folder is log\ under the base directory, then year and two-digit month
                // joined, then a two-digit day, so month 3 becomes 03 and day 7 becomes 07.
                file_dir += string.Format("{0}{1}\\{2}\\", DateTime.Now.Year, DateTime.Now.Month.ToString().PadLeft(2, '0'),
                    DateTime.Now.Day.ToString().PadLeft(2, '0'));
                if (!Directory.Exists(file_dir))
                    Directory.CreateDirectory(file_dir);
                // A new file starts each hour because the name is yyyyMMddHH, so everything
                // written within one hour shares a file.
                file_dir = file_dir + string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));

                //-- 写入日志文件
                using (FileStream fs = new FileStream(file_dir, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024, false))
                {
                    byte[] bs = Encoding.UTF8.GetBytes(content);
                    fs.Write(bs, 0, bs.Length);
                    fs.Close();
                }
            }
            catch
            {
            }
        }

        #endregion

        #region 判断是否属于火锅宝的条码
        /// <summary>
        /// 判断是否属于火锅宝的条码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public bool CheckBarcodeBool(string barcode)
        {
            var isHotPotBarcode = false;
            // Only a length of exactly 13 is examined. Any other length returns false without
            // looking at the prefix.
            if (barcode.Length == 13)
            {
                var prefixcode = bSubstringClass.bSubstring(barcode, 0, 2);
                // Prefixes 20 through 29 mark the barcode as recognised. For example,
                // 2312345678901 gives true and 1912345678901 gives false.
                switch (prefixcode)
                {
                    case "20":
                    case "21":
                    case "22":
                    case "23":
                    case "24":
                    case "25":
                    case "26":
                    case "27":
                    case "28":
                    case "29":
                        isHotPotBarcode = true;
                        break;
                }
            }
            return isHotPotBarcode;
        }
        #endregion

        #region  报表分类
        /// <summary>
        /// 报表分类
        /// </summary>
        public List<reportcategory> reportcategory_Load_V2()
        {
            try
            {
                ApiModel<reportcategory> apimodel = new DishesCategoryService().getMenuCategory_v2(isBlock: true);
                if (apimodel == null || apimodel.code != "0" || apimodel.list == null || apimodel.list.Count == 0)
                {
                    this.WriteLog("HotPotService,", "reportcategory_Load_V2出错:" + apimodel.msg);
                    return new List<reportcategory>();
                }
                return apimodel.list;
            }
            catch (Exception e2)
            {
                this.WriteLog("HotPotService,", "reportcategory_Load_V2出错:" + e2.Source + e2.InnerException + e2.Message + e2.StackTrace);
                return new List<reportcategory>();
            }
        }
        #endregion

        #region 通过条码获得赠送菜Model
        /// <summary>
        /// 通过条码获得赠送菜Model
        /// </summary>
        /// <param name="PackDetailTmpList"></param>
        /// <returns></returns>
        public List<getDishesPackReturnsClass> GetPackDetailsDishByBarcode(List<getDishesPackReturnsClass> PackDetailTmpList, string barcode, out string dishesNoTmp, out double weightCount, out int unitnoproperty)
        {
            BarcodeClass model = null;
            string prefixcode = "";
            string dishesNo = "";
            string unitno = "";
            // The barcode layout read here is prefix in characters 0–1 and dish number in
            // characters 2–6. A barcode shorter than 7 characters makes Substring throw
            // ArgumentOutOfRangeException.
            prefixcode = barcode.Substring(0, 2);
            dishesNo = barcode.Substring(2, 5);
            dishesNoTmp = dishesNo;
            // An empty configured list skips prefix decoding entirely. The dish number is then
            // matched against each item's barcode field, with count 1 and unit property 1.
            if (getfromWindowFlagClass.barcodeList.Count > 0)
            {
                // The first configuration whose prefix matches wins, and later duplicates are
                // ignored.
                for (int i = 0; i < getfromWindowFlagClass.barcodeList.Count; i++)
                {
                    if (prefixcode == getfromWindowFlagClass.barcodeList[i].prefixcode)
                    {
                        model = getfromWindowFlagClass.barcodeList[i];
                        break;
                    }
                }

                if (model != null)
                {
                    unitnoproperty = model.unitnoproperty;
                    // With ischeckunitno 0 the unit digits start right after the dish number at
                    // index 7. Otherwise one character is skipped and they start at 8. For
                    // example, a unitnolength of 5 with ischeckunitno 0 reads characters 7–11.
                    if (model.ischeckunitno == 0)
                        unitno = barcode.Substring(7, model.unitnolength);
                    else
                        unitno = barcode.Substring(8, model.unitnolength);
                    // This branch matches on dishesno, while the unconfigured branches match on
                    // barcode.
                    var tmpModel = PackDetailTmpList.Where(o => o.dishesno == dishesNo).ToList();
                    if (tmpModel.Count > 0)
                    {
                        //称重
                        if (tmpModel[0].isNoWeighing == 1)
                        {
                            //暂时没有特例，按重量走
                            if (model.unitnoproperty == 0)
                            {
                                // A pointdigit of n gives a divisor of 10 to the power n, and 0
                                // means the digits are used as they stand. For example, unit
                                // digits 01250 with pointdigit 3 give 1250 / 1000 × 2 = 2.5.
                                int divisor = GetXiaoShuWei(model.pointdigit);
                                if (divisor == 0)
                                {
                                    weightCount = Convert.ToDouble(unitno) * 2;
                                }
                                else
                                {
                                    weightCount = (Convert.ToDouble(unitno) / (double)divisor) * 2;
                                }
                            }
                            else
                            {
                                // A weighed dish whose configuration is not of unit property 0
                                // yields an empty list with count 1.
                                weightCount = 1;
                                return new List<getDishesPackReturnsClass>();
                            }
                        }
                        //不称重
                        else
                        {
                            // unitnoproperty already holds the configured value from above, and 0
                            // is turned into 1 here.
                            if (unitnoproperty == 0)
                            {
                                unitnoproperty = 1;
                            }
                            weightCount = Convert.ToDouble(unitno);
                        }
                        return tmpModel;
                    }
                    else
                    {
                        // No pack detail has this dish number, so an empty list is returned with
                        // count 1. unitnoproperty keeps the configured value.
                        weightCount = 1;
                        return new List<getDishesPackReturnsClass>();
                    }
                }
                else        //不是系统码的条码处理
                {
                    // No configuration has this prefix, so the barcode is treated as one not
                    // issued by the system and matched on the item's barcode field.
                    var tmpModel = PackDetailTmpList.Where(o => o.barcode == dishesNo).ToList();
                    weightCount = 1;
                    unitnoproperty = 1;
                    return tmpModel;
                }
            }
            else       //不查系统码的情况
            {
                var tmpModel = PackDetailTmpList.Where(o => o.barcode == dishesNo).ToList();
                weightCount = 1;
                unitnoproperty = 1;
                return tmpModel;
            }
        }

        /// <summary>
        /// Returns 10 to the power n for n from 1 to 9, and 0 for 0 or any value outside that
        /// range. The caller treats 0 as no scaling.
        /// </summary>
        private int GetXiaoShuWei(int xiaoshuwei)
        {
            if (xiaoshuwei == 0)
                return 0;
            else if (xiaoshuwei == 1)
                return 10;
            else if (xiaoshuwei == 2)
                return 100;
            else if (xiaoshuwei == 3)
                return 1000;
            else if (xiaoshuwei == 4)
                return 10000;
            else if (xiaoshuwei == 5)
                return 100000;
            else if (xiaoshuwei == 6)
                return 1000000;
            else if (xiaoshuwei == 7)
                return 10000000;
            else if (xiaoshuwei == 8)
                return 100000000;
            else if (xiaoshuwei == 9)
                return 1000000000;
            else
                return 0;
        }
        #endregion

        #region 备注
        /// <summary>
        /// 备注初始加载
        /// </summary>
        /// <param name="dntype">备注类型 1菜品 2做法 3取消 4称重</param>
        public Tuple<List<dictionary>, List<dictionaryTypeClass>> RemarkLoad(int dntype)
        {

            try
            {
                RemarkRequestsClass get = new RemarkRequestsClass();
                get.dntype = dntype;
                // dntype selects which dictionary the service returns, and the request is made
                // with isBlock true.
                DictionaryModel apimodel = new BasicDataService().GetDictionaryData(get, isBlock: true);
                // Only code "0" counts as success, and both lists are then passed through as
                // received, possibly null.
                if (apimodel != null && apimodel.code == "0")
                    return new Tuple<List<dictionary>, List<dictionaryTypeClass>>(apimodel.list, apimodel.remarkTypeList);
                // The null-conditional keeps a null response from throwing while its message is
                // logged.
                this.WriteLog("hotpotService,", "RemarkLoad出错:" + apimodel?.msg);
            }
            catch (Exception e)
            {
                this.WriteLog("hotpotService,", "RemarkLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
            // Reached after a null response, a non-"0" code or an exception, so callers always get
            // two non-null empty lists in those cases.
            return new Tuple<List<dictionary>, List<dictionaryTypeClass>>(new List<dictionary>(), new List<dictionaryTypeClass>());
        }
        #endregion

        #region 刷新做法类别数据源
        /// <summary>
        /// 刷新做法类别数据源
        /// </summary>
        public List<practiceCategoryClass> PracticeCategoryLoad()
        {
            try
            {
                ApiModel<practiceCategoryClass> result = new DishesPracticeService().GetDishesPracticeCategory(true);
                // A failed code returns an empty list without logging. On success result.list is
                // returned as received.
                if (result == null || result.code != "0")
                {
                    return new List<practiceCategoryClass>();
                }
                return result.list;
            }
            catch (Exception e)
            {
                this.WriteLog("hotpotService,", "PracticeCategoryLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                return new List<practiceCategoryClass>(); ;
            }
        }
        #endregion

        #region 报表分类
        /// <summary>
        /// 報表分類
        /// </summary>
        public List<reportcategory> reportcategory_Load()
        {
            try
            {
                // Uses GetMenuCategory, unlike reportcategory_Load_V2, and the result is filtered
                // before returning.
                ApiModel<reportcategory> apimodel = new DishesCategoryService().GetMenuCategory(isBlock: true);
                // An empty list is treated the same as a failed call, so it is logged and replaced
                // with a new empty list.
                if (apimodel == null || apimodel.code != "0" || apimodel.list == null || apimodel.list.Count == 0)
                {
                    this.WriteLog("hotpotservice,", "reportcategory_Load出错:" + apimodel.msg);
                    return new List<reportcategory>();
                }
                return this.LoadgradeReportCategory(apimodel.list);
            }
            catch (Exception e2)
            {
                this.WriteLog("hotpotservice,", "reportcategory_Load出错:" + e2.Source + e2.InnerException + e2.Message + e2.StackTrace);
                return new List<reportcategory>();
            }
        }
        private List<reportcategory> LoadgradeReportCategory(List<reportcategory> JsonModellist)
        {
            try
            {
                List<reportcategory> listNewCategory = new List<reportcategory>();
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    // A fatherid of 0 marks a top-level category. Only child categories are kept,
                    // in their original order, so entries with fatherid 0 and fatherid 5 reduce to
                    // the fatherid 5 entry.
                    if (JsonModellist[i].fatherid == 0)
                        continue;
                    listNewCategory.Add(JsonModellist[i]);
                }
                return listNewCategory;
            }
            catch (Exception e)
            {
                this.WriteLog("hotpotservice,", "LoadgradeReportCategory出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                return new List<reportcategory>();
            }
        }
        #endregion

        #region 判断连单菜是否符合关联菜条件
        /// <summary>
        /// 判断连单菜是否符合关联菜条件
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public bool CheckEntity(List<disheprice> list1, List<disheprice> list2)
        {
            try
            {
                StringBuilder str1 = new StringBuilder();
                StringBuilder str2 = new StringBuilder();
                if (list1 != null && list1.Count > 0)
                {
                    // Sorting by practiceid makes the comparison ignore order while still counting
                    // duplicates. For example, practice ids 7 and 3 in one list and 3 and 7 in the
                    // other both build "3,7," and compare equal.
                    list1 = list1.OrderBy(o => o.practiceid).ToList();
                    foreach (var item in list1)
                    {
                        str1.Append(item.practiceid + ",");
                    }
                }

                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.practiceid).ToList();
                    foreach (var item in list2)
                    {
                        str2.Append(item.practiceid + ",");
                    }
                }
                // A null list and an empty list both build an empty string, so they count as
                // equal. Any exception above gives false.
                if (str1.ToString() == str2.ToString())
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Null and empty remarks are treated as the same value. Otherwise the comparison is the
        /// ordinal, case-sensitive string equality of ==.
        /// </summary>
        public bool CheckEntityRemark(string remark1, string remark2)
        {
            try
            {
                string str1 = "";
                string str2 = "";
                if (!string.IsNullOrEmpty(remark1))
                {
                    str1 = remark1;
                }

                if (!string.IsNullOrEmpty(remark2))
                {
                    str2 = remark2;
                }
                if (str1 == str2)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public List<Toppings> setAlreadyListToppings(List<Toppings> ToppingListTmp, double dishesCount, double dianCount)
        {
            int typeid = 0;
            List<Toppings> expandedToppings = new List<Toppings>();
            foreach (Toppings item in ToppingListTmp)
            {
                // Only the previously expanded item's tpid is remembered, so just consecutive
                // repeats are skipped. For tpids 1, 1, 2 the second 1 is dropped. Because typeid
                // starts at 0, a leading item with tpid 0 is skipped too.
                if (item.tpid != typeid)
                {
                    // Scales the topping count from the original dish quantity to the new one.
                    // Example: count 4, dishesCount 2, dianCount 3 gives 6 copies. A fractional
                    // result rounds up, because the loop runs while j < copyCount, so 1.5 adds two
                    // copies.
                    double copyCount = (item.count / dishesCount * dianCount);
                    for (int j = 0; j < copyCount; j++)
                    {
                        expandedToppings.Add(item);
                    }
                    typeid = item.tpid;
                }
            }
            return expandedToppings;
        }

        public bool CheckEntityToppings(List<Toppings> list1, List<Toppings> list2)
        {
            try
            {
                StringBuilder str1 = new StringBuilder();
                StringBuilder str2 = new StringBuilder();
                if (list1 != null && list1.Count > 0)
                {
                    // OrderBy is stable, so items sharing a tpid keep their input order. Two lists
                    // holding the same tpid with different counts in a different order build
                    // different strings and compare unequal.
                    list1 = list1.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list1)
                    {
                        // Each item contributes "tpid,count;". For example, tpid 2 with count 1
                        // and tpid 1 with count 3 build "1,3;2,1;".
                        str1.Append(item.tpid + "," + item.count + ";");
                    }
                }

                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list2)
                    {
                        str2.Append(item.tpid + "," + item.count + ";");
                    }
                }
                // As in CheckEntity, null and empty lists compare equal, and an exception gives
                // false.
                if (str1.ToString() == str2.ToString())
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

    }
}
