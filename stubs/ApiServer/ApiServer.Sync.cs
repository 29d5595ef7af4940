// Stand-in for what the POS's start-up sync (026 BasicsStaticInformationClass) loads from the cloud
// server: the store's settings ("getsysconfig"), the payment methods ("getPayment"), the payment
// channels ("getPCByExt2ForPaymentchannel"), the barcode rules ("barcode.conf"), the practice
// categories ("practice.category"), the store list of the dish report ("dish.category.store"),
// the member tags ("vip.tags"), the second-screen advertising ("getAdvertisingsettings"), the
// languages ("language.base": those of the operators' languageid; "language.jsonfile": the language
// files the back office made, none at first) and the sub-machine's database scripts
// ("compareDBFromMerchant": none are held). What the back office would set starts empty (the
// model's defaults); tests set it with SetSetting, AddBackOfficeRow and the Add* methods below.
// The payment methods are those checkout takes, under the ids the POS fixes: Alipay (pmid 1) and
// WeChat (2, ApiServer.WeChat.cs), both mobile (pmtype 3; 020 PaymentHelper.GetPmidPaymentType),
// cash (3, 018 PublicClass.Cash_Pmid) and member credit (801, ApiServer.Settle.cs), and any a test
// adds. A cash-type method (pmtype 1) carries isnochangeflag 1: the POS gives change only on such a
// payment (SettleAccountsMain.GetCheckOutPaymentList, PayMethodResultPanel), as its own cash entry does.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Method → the flat settings it answers (getsysconfig's fields, getAdvertisingsettings' advertisingsettingsList).</summary>
        private readonly Dictionary<string, JObject> settings = new Dictionary<string, JObject>();
        /// <summary>Method → the rows of its list answer, as the caller's model reads them.</summary>
        private readonly Dictionary<string, List<JObject>> backOffice = new Dictionary<string, List<JObject>>();
        private readonly List<JObject> paymentMethods = new List<JObject>
        {
            PaymentMethod(1, 3, "Alipay"), PaymentMethod(2, 3, "WeChat"), PaymentMethod(3, 1, "cash"), PaymentMethod(801, 2, "member credit")
        };
        /// <summary>The languages the POS can be shown in: those of the operators' languageid (ApiServer.User.cs's login).</summary>
        private readonly List<JObject> languages = new List<JObject>
        {
            Language(1, "简体中文", "zh-CN", "CN"), Language(2, "繁體中文", "zh-TW", "TW"), Language(3, "English", "en-US", "US")
        };

        private static JObject PaymentMethod(int pmid, int pmtype, string pmname)
        {
            return new JObject
            {
                ["pmid"] = pmid, ["pmno"] = pmid.ToString(), ["pmname"] = pmname, ["pmtype"] = pmtype, ["status"] = 1,
                ["order"] = pmid, ["bcId"] = pmtype, ["bcOrder"] = pmtype, ["isnochangeflag"] = pmtype == 1 ? 1 : 0
            };
        }

        /// <summary>Sets one field of a settings answer, e.g. ("getsysconfig", "multilingual", 1).</summary>
        public void SetSetting(string method, string field, object value)
        {
            lock (sync)
            {
                if (!settings.ContainsKey(method)) settings[method] = new JObject();
                settings[method][field] = JToken.FromObject(value);
            }
        }

        /// <summary>Adds a row to a list the back office holds (card readers, scales, barcode rules, tags …), in the caller's model's fields.</summary>
        public void AddBackOfficeRow(string method, object row)
        {
            lock (sync)
            {
                if (!backOffice.ContainsKey(method)) backOffice[method] = new List<JObject>();
                backOffice[method].Add(JObject.FromObject(row));
            }
        }

        /// <summary>Adds a payment method the settling screen offers.</summary>
        public void AddPaymentMethod(int pmid, int pmtype, string pmname)
        {
            lock (sync)
                paymentMethods.Add(PaymentMethod(pmid, pmtype, pmname));
        }

        /// <summary>Adds a coupon payment method (pmtype 8) of the back office's coupon category bcId (0: of none), listed by bcOrder.</summary>
        public void AddCouponPaymentMethod(int pmid, string pmname, int bcId, string bcName, int bcOrder)
        {
            JObject method = PaymentMethod(pmid, 8, pmname);
            method["bcId"] = bcId;
            method["bcName"] = bcName;
            method["bcOrder"] = bcOrder;
            lock (sync)
                paymentMethods.Add(method);
        }

        /// <summary>Adds a practice category (a group of a dish's practices).</summary>
        public void AddPracticeCategory(string name, int selectCount = 0)
        {
            AddBackOfficeRow("practice.category", new { groupid = Rows("practice.category").Count + 1, practicetypename = name, choiceflag = 0, choicetype = 0, backcolor = "", categoryorder = Rows("practice.category").Count + 1, selectcount = selectCount });
        }

        private static JObject Language(int id, string name, string language, string country)
        {
            return new JObject { ["languageid"] = id, ["langname"] = name, ["language"] = language, ["country"] = country };
        }

        private List<JObject> Rows(string method)
        {
            List<JObject> rows;
            lock (sync)
                return backOffice.TryGetValue(method, out rows) ? rows : new List<JObject>();
        }

        private JObject Settings(string method)
        {
            JObject found;
            return settings.TryGetValue(method, out found) ? found : new JObject();
        }

        /// <summary>A list answer of the back office's rows; a row with a computerip goes only to that till (the request's computerip or ip).</summary>
        private Func<JObject, object> RowList(string method)
        {
            return biz =>
            {
                string till = (string)(biz["computerip"] as JValue ?? biz["ip"] as JValue);
                return new { code = "0", msg = "", list = Rows(method).Where(r => r["computerip"] == null || (string)r["computerip"] == till).ToList() };
            };
        }

        void RegisterSync()
        {
            Handle("getsysconfig", biz =>
            {
                var answer = (JObject)Settings("getsysconfig").DeepClone();
                answer["code"] = "0";
                answer["msg"] = "";
                return answer;
            });
            Handle("getPayment", biz => new { code = "0", msg = "", list = paymentMethods });
            Handle("getPCByExt2ForPaymentchannel", RowList("getPCByExt2ForPaymentchannel"));
            Handle("barcode.conf", RowList("barcode.conf"));
            Handle("practice.category", RowList("practice.category"));
            Handle("dish.category.store", RowList("dish.category.store"));
            Handle("vip.tags", RowList("vip.tags"));
            Handle("getAdvertisingsettings", biz => new { code = "0", msg = "", advertisingsettingsList = settings.ContainsKey("getAdvertisingsettings") ? settings["getAdvertisingsettings"] : null });
            Handle("language.base", biz => new { code = "0", msg = "", list = languages });
            // The language files the back office made (none until a test adds one): an empty file would wipe the POS's own.
            Handle("language.jsonfile", RowList("language.jsonfile"));
            Handle("compareDBFromMerchant", biz => new { code = "0", msg = "" });
        }
    }
}
