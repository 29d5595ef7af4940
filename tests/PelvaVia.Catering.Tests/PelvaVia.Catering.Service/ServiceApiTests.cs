/*
 * Calls the POS service classes with isBlock false against the API server held by ApiFixture,
 * covering login, menu, table order and checkout, payment grouping and the offline path. Each test
 * first seeds that server with users, dishes, tables or payment methods. It then checks the
 * service results and, where needed, the server's record of calls and paid bills. Tests in the
 * "Api" collection share one fixture instance, so each test uses its own table, dish and payment
 * ids. Public.IsConnectedApi is static, so the tests that switch it off restore it in finally; a
 * failed assertion would otherwise leave later tests offline.
 */
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.Table;
using Xunit;

namespace PelvaVia.Catering.Tests.Service
{
    /// <summary>
    /// The POS's calls through 039's services and 027's BaseApi against the API stand-in
    /// (isBlock false: the blocking path shows a WPF wait window).
    /// </summary>
    [Collection("Api")]
    public class ServiceApiTests
    {
        private readonly ApiFixture api;

        public ServiceApiTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void LoginChecksThePassword()
        {
            // One user with login number, password and name; both logins below use login number
            // 1001.
            api.Server.AddUser("1001", "secret", "Lin");
            var service = new OperateService();

            // The same login number with the right and then a wrong password. Success is code "0"
            // with the user in list[0]; the failure has a non-zero code and a null list.
            var good = service.GetLoginModelService(new LoginRequetClass { useType = "0", loginNo = "1001", password = "secret" }, false);
            var wrong = service.GetLoginModelService(new LoginRequetClass { useType = "0", loginNo = "1001", password = "nope" }, false);

            Assert.Equal("0", good.code);
            Assert.Equal("1001", good.list[0].epno);
            Assert.Equal("Lin", good.list[0].username);
            Assert.NotEqual("0", wrong.code);
            Assert.Null(wrong.list);
        }

        [Fact]
        public void MenuListsCategoriesAndDishes()
        {
            // Tea is filed under "Drinks". The test then checks that the dish's rcid equals the
            // rcid the category call gives for "Drinks".
            api.Server.AddDish("M01", "Tea", 8, "Drinks");

            var categories = new DishesCategoryService().getMenuCategory_v2(false);
            OrderDishesModel menu = new DishesQueryService().GetOrderDishes(new DishesMenuRequestsClass { tableno = "A1" }, false);

            Assert.Equal("0", categories.code);
            Assert.Contains(categories.list, c => c.rcname == "Drinks");
            var tea = menu.dishesList.Single(d => d.dishesno == "M01");
            Assert.Equal(8, tea.price);
            Assert.Equal(categories.list.Single(c => c.rcname == "Drinks").rcid, tea.rcid);
        }

        [Fact]
        public void OpenOrderReadBackAndCheckOut()
        {
            api.Server.AddTable("T1", "Table 1");
            api.Server.AddDish("D01", "Noodles", 12.5, "Mains");
            api.Server.AddDish("D02", "Dumplings", 20, "Mains");
            var tables = new TableService();

            var opened = tables.OpenTable(new OpenTableRequestsClass { tableno = "T1", member = 2, epno = "1001" }, false);
            // Opening the already open table T1 a second time must come back with a non-zero code.
            var again = tables.OpenTable(new OpenTableRequestsClass { tableno = "T1", member = 2, epno = "1001" }, false);
            // Two D01 at 12.50 and one D02 at 20.00 give 25.00 + 20.00 = 45.00, the consume
            // asserted below.
            var ordered = new DishesOperateService().GetOrderDishesDetail(new placeOrderClass
            {
                tableNo = "T1",
                dishesList = new List<placeOrderClassList>
                {
                    new placeOrderClassList { dishesNo = "D01", count = 2 },
                    new placeOrderClassList { dishesNo = "D02", count = 1 }
                }
            }, false);
            var bill = new DishesQueryService().GetAlreadyDishes(new AlreadyOrderRequestClass { tableno = "T1" }, false);

            Assert.Equal("0", opened.code);
            Assert.False(string.IsNullOrEmpty(opened.billid));
            Assert.NotEqual("0", again.code);
            Assert.Equal("0", ordered.code);
            Assert.Equal(opened.billid, bill.list[0].billid);
            // Lines are compared in order as "dishesno:count", so both the order and the counts of
            // the lines must match.
            Assert.Equal(new[] { "D01:2", "D02:1" }, bill.list[0].list.Select(i => i.dishesno + ":" + i.count));
            Assert.Equal(45, bill.list[0].consume);

            // Paying 40 against a 45 bill is refused; paying 45 is accepted and recorded in
            // PaidBills under the bill id. Afterwards the table has no open bill, so
            // GetAlreadyDishes returns a non-zero code.
            var shortPaid = tables.SettleAccounts(CheckOut("T1", 40), false);
            var paid = tables.SettleAccounts(CheckOut("T1", 45), false);
            var closed = new DishesQueryService().GetAlreadyDishes(new AlreadyOrderRequestClass { tableno = "T1" }, false);

            Assert.NotEqual("0", shortPaid.code);
            Assert.Equal("0", paid.code);
            Assert.Contains(new KeyValuePair<string, double>(opened.billid, 45), api.Server.PaidBills);
            Assert.NotEqual("0", closed.code);
        }

        /// <summary>
        /// Pays the whole amount as a single cash line, passing 0 as Cash's second argument.
        /// </summary>
        private static CheckOutRequest CheckOut(string tableNo, double amount)
        {
            return new CheckOutRequest
            {
                tableno = tableNo,
                amount = amount,
                paymentlist = new List<PaymentListItem> { PosSteps.Cash(amount, 0) }
            };
        }

        [Fact]
        public void CouponOfNoCategoryGoesUnderTheCouponType()
        {
            // Registers each key with its text after the four-character "str_" prefix, e.g.
            // "str_CouponType" becomes "CouponType".
            foreach (string key in new[] { "str_CashClass", "str_djbg_dgtch1", "str_Mobilepayment", "str_CouponType" })
                System.Windows.Application.Current.AddResource(key, key.Substring(4));
            // The coupon category 8 is listed first, then a coupon of no category.
            api.Server.AddCouponPaymentMethod(951, "Voucher", 8, "Vouchers", 0);
            // Coupon 952 has category 0 and an empty category name, and is added after coupon 951
            // of category 8.
            api.Server.AddCouponPaymentMethod(952, "Coupon", 0, "", 9);

            var groups = new PaymentService().GetPaymentList(false, false);

            // Both coupons land in groups with PaymentTypeId 8. Parent id 8 holds the categorized
            // coupon 951, and parent id 0 holds the uncategorized coupon 952.
            Assert.Equal(951, groups.Single(g => g.PaymentTypeId == 8 && g.PaymentParentTypeId == 8).PaymentList.Single().pmid);
            Assert.Equal(952, groups.Single(g => g.PaymentTypeId == 8 && g.PaymentParentTypeId == 0).PaymentList.Single().pmid);
        }

        [Fact]
        public void PlateDishesDeleteAnsweredWithAnErrorIsNoSuccess()
        {
            var service = new PlateDishesService();

            // Online the call returns 1; offline it returns -1.
            Assert.Equal(1, service.DeletePlateOrderDishes("127.0.0.1", false));
            Public.IsConnectedApi = false;
            try
            {
                // The offline answer (code 44444): nothing was deleted.
                Assert.Equal(-1, service.DeletePlateOrderDishes("127.0.0.1", false));
            }
            finally
            {
                Public.IsConnectedApi = true;
            }
        }

        [Fact]
        public void OfflineApiAnswers44444WithoutCalling()
        {
            // The call count taken before the offline call must be unchanged afterwards, so no
            // request reached the server.
            int calls = api.Server.Calls.Count;
            Public.IsConnectedApi = false;
            try
            {
                // Table T9 was never added; the offline answer comes back regardless.
                var result = new TableService().OpenTable(new OpenTableRequestsClass { tableno = "T9", member = 1 }, false);

                Assert.Equal("44444", result.code);
                Assert.Equal(calls, api.Server.Calls.Count);
            }
            finally
            {
                Public.IsConnectedApi = true;
            }
        }
    }
}
