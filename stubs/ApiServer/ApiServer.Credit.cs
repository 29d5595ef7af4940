// Stand-in for the cloud's company credit accounts (挂账, the maker's server, reached at the
// licence's cloud address): the customers it holds (AddCreditCustomer) found by a keyword
// ("queryCustomerInfo"), a bill charged to one within what is left of its limit ("gzDealCommit"),
// the charge of a bill looked up ("gzDealQuery") and undone ("gzDealCancel"). The callers read
// "1000" as done; "1007" is a bill already charged (the commit's refusal, the query's success)
// and "1004" a bill with no charge.
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubCreditCustomer
        {
            public int Id;
            public string Company, Contact, Mobile;
            public double Limit, Used;
        }

        private readonly List<StubCreditCustomer> creditCustomers = new List<StubCreditCustomer>();

        /// <summary>Bill number → the customer it is charged to and the amount.</summary>
        private readonly Dictionary<string, KeyValuePair<StubCreditCustomer, double>> creditCharges = new Dictionary<string, KeyValuePair<StubCreditCustomer, double>>();

        /// <summary>Adds a company that may run up bills to limit.</summary>
        public void AddCreditCustomer(int id, string company, string contact, string mobile, double limit)
        {
            lock (sync)
                creditCustomers.Add(new StubCreditCustomer { Id = id, Company = company, Contact = contact, Mobile = mobile, Limit = limit });
        }

        void RegisterCredit()
        {
            Handle("queryCustomerInfo", biz =>
            {
                string key = (string)biz["keyword"] ?? "";
                var data = creditCustomers.Where(c => key.Length > 0 && (c.Company.Contains(key) || c.Contact == key || c.Mobile == key || c.Id.ToString() == key))
                    .Select(c => new
                    {
                        creditid = c.Id, custom = c.Company, creditno = "GZ" + c.Id, contacts = c.Contact, mobile = c.Mobile,
                        amount = c.Limit, state = 0, validamount = System.Math.Round(c.Limit - c.Used, 2)
                    }).ToList();
                return new { code = "1000", msg = "", total = data.Count.ToString(), data };
            });

            Handle("gzDealCommit", biz =>
            {
                string billNo = (string)biz["billno"] ?? "";
                double amount = (double?)biz["amount"] ?? 0;
                var customer = creditCustomers.FirstOrDefault(c => c.Id == ((int?)biz["creditid"] ?? 0));
                if (billNo.Length == 0 || customer == null)
                    return new { code = "1004", msg = "no bill number or no customer " + biz["creditid"] };
                if (creditCharges.ContainsKey(billNo))
                    return new { code = "1007", msg = "bill " + billNo + " is already charged" };
                if (amount <= 0 || amount > customer.Limit - customer.Used + 0.005)
                    return new { code = "1005", msg = "amount " + amount + " is not within the " + (customer.Limit - customer.Used) + " left" };
                customer.Used += amount;
                creditCharges[billNo] = new KeyValuePair<StubCreditCustomer, double>(customer, amount);
                return new { code = "1000", msg = "" };
            });

            Handle("gzDealQuery", biz => creditCharges.ContainsKey((string)biz["billno"] ?? "")
                ? new { code = "1007", msg = "bill " + biz["billno"] + " is charged" }
                : new { code = "1004", msg = "bill " + biz["billno"] + " has no charge" });

            Handle("gzDealCancel", biz =>
            {
                KeyValuePair<StubCreditCustomer, double> charge;
                string billNo = (string)biz["billno"] ?? "";
                if (!creditCharges.TryGetValue(billNo, out charge))
                    return new { code = "1004", msg = "bill " + billNo + " has no charge" };
                charge.Key.Used -= charge.Value;
                creditCharges.Remove(billNo);
                return new { code = "1000", msg = "" };
            });
        }
    }
}
