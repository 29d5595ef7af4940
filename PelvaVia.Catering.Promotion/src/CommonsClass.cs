/*
 * Provides the promotion module's shared helpers: an append-only text logger, a JSON reader that
 * accepts either an array or a single object, and a builder for the list of campaigns staff can
 * pick by hand. The JSON reader always produces a JArray or null, and both the campaign-list
 * builder and Calculator read their input through it. Every method here catches its own
 * exceptions, so callers get a value or an empty result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.IO.Ports;

namespace PelvaVia.Catering.Promotion
{
    public static class CommonsClass
    {
        /// <summary>
        /// 写log
        /// </summary>
        /// <param name="content"></param>
        public static void WriteLog(string module, string content)
        {

            // Null or empty content returns before any file work, so no blank timestamped line is
            // written.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            // Any failure, such as directory creation, a locked file or an IO error, is swallowed
            // here, so logging never throws into the calling code.
            try
            {
                string versions = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Each entry is one CRLF-terminated line of time with milliseconds, assembly
                // version, module and content, separated by single spaces.
                content = string.Format("{0} {1} {2} {3}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), versions, module, content);
                // The folder is log\ under the application base directory, then year and two-digit
                // month run together, then a two-digit day folder, i.e. log\yyyyMM\dd\.
                string logFilePath = AppDomain.CurrentDomain.BaseDirectory + "log\\" + string.Format("{0}{1}\\{2}\\", DateTime.Now.Year, DateTime.Now.Month.ToString().PadLeft(2, '0'), DateTime.Now.Day.ToString().PadLeft(2, '0'));
                if (!Directory.Exists(logFilePath))
                {
                    Directory.CreateDirectory(logFilePath); //不存在则创建目录
                }
                // One file per hour, named yyyyMMddHH.txt, so every entry logged within the same
                // hour goes to the same file.
                logFilePath += string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMddHH"));
                // FileShare.ReadWrite lets other writers and readers keep the file open while this
                // line is appended.
                using (FileStream fs = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1024))
                {
                    // Encoding.UTF8.GetBytes adds no byte-order mark, so appending repeatedly to
                    // one file inserts no stray marker bytes.
                    byte[] writeBytes = Encoding.UTF8.GetBytes(content);
                    fs.Write(writeBytes, 0, writeBytes.Length);
                    fs.Close();
                }
            }
            catch { }

        }


        #region json解析

        /// <summary>
        /// Accepts either a JSON array or a single JSON object, and wraps the object into a
        /// one-element array. Returns null for empty input or for text that is neither.
        /// </summary>
        public static JArray AnalayJsonStringMiddleBracketsToJArray(string jsonStr)
        {
            try
            {
                if (!string.IsNullOrEmpty(jsonStr))
                {
                    JArray promotionjsonarray = new JArray();
                    try
                    {
                        // The cast throws when the text is a single object rather than an array,
                        // and malformed JSON throws too. Both cases fall to the catch, which sets
                        // null so the single-object path is tried next.
                        promotionjsonarray = (JArray)JsonConvert.DeserializeObject(jsonStr);
                    }
                    catch (Exception)
                    {
                        promotionjsonarray = null;
                    }
                    if (promotionjsonarray == null)
                    {
                        try
                        {
                            // A single object is wrapped as a one-element array. If the text is
                            // not an object either, the cast in AnalayJsonStringToObj throws and
                            // null is returned.
                            promotionjsonarray = new JArray();
                            JObject item = AnalayJsonStringToObj(jsonStr);
                            promotionjsonarray.Add(item);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    return promotionjsonarray;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }




        /// <summary>
        /// Parses text as one JSON object. The cast throws for an array or a scalar, and the caller
        /// relies on that to detect unusable input.
        /// </summary>
        private static JObject AnalayJsonStringToObj(string jsonStr)
        {
            if (!string.IsNullOrEmpty(jsonStr))
            {
                object result = string.Empty;
                return (JObject)JsonConvert.DeserializeObject(jsonStr);
            }
            return null;
        }
        #endregion


        #region 获取人工活动列表
        /// <summary>
        /// Lists the campaigns staff can choose by hand: role_rank &gt; 0 and not increase_buy. Any
        /// parse error stops the scan and returns whatever was collected up to that point.
        /// </summary>
        public static List<ManualPromotionBean> getManualPromotionList(string manualPromotionJson)
        {
            List<ManualPromotionBean> manualPromotionList = new List<ManualPromotionBean>();
            // Count() on a string counts its characters, so an empty string skips parsing and
            // yields an empty list.
            if (manualPromotionJson != null && manualPromotionJson.Count() > 0)
            {
                try
                {
                    JArray manualPromotionJsonArray = CommonsClass.AnalayJsonStringMiddleBracketsToJArray(manualPromotionJson);
                    // If the reader returned null, this Count() call throws, and the catch below
                    // turns that into an empty list.
                    for (int i = 0; i < manualPromotionJsonArray.Count(); i++)
                    {
                        // Array elements that are not objects become null and are passed over.
                        JObject promotion = manualPromotionJsonArray[i] as JObject;

                        // Only role_rank greater than zero marks a manual campaign, and zero or
                        // negative entries are left out. A non-numeric role_rank throws and ends
                        // the scan, returning what was collected so far.
                        if (promotion != null && promotion.Property("role_rank") != null && !string.IsNullOrEmpty(promotion["role_rank"].ToString()) && int.Parse(promotion["role_rank"].ToString()) > 0)
                        {
                            //增购活动没有人工选择活动这个操作
                            if (promotion.Property("type") != null && !string.IsNullOrEmpty(promotion["type"].ToString()))
                            {
                                // Uses Contains, not Equals, so any type string that includes the
                                // increase_buy key is excluded.
                                if (promotion["type"].ToString().Contains(ruleexecutor.RuleExecutorKeys.EXEC_INCREASE_BUY))
                                {
                                    continue;
                                }
                            }
                            ManualPromotionBean manualPromotionBean = new ManualPromotionBean();

                            if (promotion.Property("pid") != null && !string.IsNullOrEmpty(promotion["pid"].ToString()))
                            {
                                // A non-numeric pid throws here and ends the list early because of
                                // the outer catch.
                                manualPromotionBean.setPid(int.Parse(promotion["pid"].ToString()));
                            }
                            else
                            {
                                // A missing or empty pid becomes 0.
                                manualPromotionBean.setPid(0);
                            }



                            if (promotion.Property("rule_name") != null && !string.IsNullOrEmpty(promotion["rule_name"].ToString()))
                            {
                                manualPromotionBean.setRule_name(promotion["rule_name"].ToString());
                            }
                            else
                            {
                                manualPromotionBean.setRule_name("");
                            }



                            if (promotion.Property("role_rank") != null && !string.IsNullOrEmpty(promotion["role_rank"].ToString()))
                            {
                                // The grade is the campaign's role_rank, which is always positive
                                // at this point.
                                manualPromotionBean.setGrade(int.Parse(promotion["role_rank"].ToString()));
                            }
                            else
                            {
                                manualPromotionBean.setGrade(-1);
                            }



                            // Entries keep the order they have in the input array.
                            manualPromotionList.Add(manualPromotionBean);
                        }

                    }
                }
                catch (Exception)
                {
                }
            }
            // Never null: failures and empty input both give an empty or partial list.
            return manualPromotionList;
        }
        #endregion


    }
}
