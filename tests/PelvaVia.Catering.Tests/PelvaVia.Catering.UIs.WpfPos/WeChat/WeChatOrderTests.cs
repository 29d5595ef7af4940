using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.WeiXin;
using Xunit;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.WeChat
{
    /// <summary>
    /// WeChat orders placed from a guest's phone, through 039's WeiXinService as MainWindow,
    /// WeiXinEditWindow, RefreshSelectWindow and MainWindow's table timer call it (isBlock false),
    /// against the API stand-in. Tables WX*, dishes WX0*.
    /// </summary>
    [Collection("Api")]
    public class WeChatOrderTests
    {
        private readonly ApiFixture api;
        private readonly WeiXinService service = new WeiXinService();
        private static bool menuAdded;

        public WeChatOrderTests(ApiFixture api)
        {
            this.api = api;
            foreach (string t in new[] { "WX1", "WX2", "WX3" })
                api.Server.AddTable(t, "WeChat " + t);
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("WX01", "Tea", 8, "WeChat");
            api.Server.AddDish("WX02", "Bun", 3, "WeChat");
        }

        private static TableStatusReturnClass Status(string tableNo)
        {
            return new TableService().GetTableStatus(false).list.Single(t => t.tableno == tableNo);
        }

        private static getMenuByTableModel Bill(string tableNo)
        {
            string msg, code;
            return PosApi.GetMenuByTable(new AlreadyOrderRequestClass { tableno = tableNo, type = 0 }, out msg, out code, false).SingleOrDefault();
        }

        private static TableOperationRequestsClass Table(string tableNo)
        {
            return new TableOperationRequestsClass { tableno = tableNo };
        }

        [Fact]
        public void OrderListedAcceptedAsEditedAndAnotherRefused()
        {
            int placed = api.Server.AddWeixOrder("WX1", 3, "no chili", new Dictionary<string, double> { { "WX01", 2 }, { "WX02", 4 } });
            int other = api.Server.AddWeixOrder("WX2", 2, "", new Dictionary<string, double> { { "WX01", 1 } });
            Assert.Equal(1, Status("WX1").isweix);

            // A free table flagged isweix: MainWindow reads its order into the WeChat panel.
            var query = service.GetWeixorderQuery(Table("WX1"), false);
            Assert.Equal("0", query.code);
            var order = query.list.Single();
            Assert.Equal(new object[] { placed, 3, "no chili" }, new object[] { order.id, order.people, order.ordermemo });
            Assert.Equal("WX01:2,WX02:4", string.Join(",", order.order_info.Select(l => l.dishesno + ":" + l.count)));

            // WeiXinEditWindow.WeiXOkClick: two buns fewer, four guests, sent as edited.
            order.order_info[1].count = 2;
            var edited = new setweixorderprintClass { id = order.id, tableno = "WX1", weixitem = order.order_info, editflag = 1, people = 4, ordermemo = order.ordermemo, epno = "1001", devicetype = 1 };
            Assert.Equal("0", service.GetWeixorderOk(edited, false).code);
            Assert.NotEqual("0", service.GetWeixorderOk(edited, false).code);
            var bill = Bill("WX1");
            Assert.Equal(4, bill.member);
            Assert.Equal(22, bill.totalconsume);
            Assert.Equal(0, Status("WX1").isweix);

            // MainWindow.deleteweixorder_MouseDown: the other order refused, its table stays free.
            Assert.Equal("0", service.GetWeixorderDelete(new setweixorderprintClass { id = other, tableno = "WX2" }, false).code);
            Assert.NotEqual("0", service.GetWeixorderQuery(Table("WX2"), false).code);
            Assert.Equal(new[] { 0, 0 }, new[] { Status("WX2").isweix, Status("WX2").tablestatus });
        }

        [Fact]
        public void PhonePaymentShortOfTheBillIsFoundAndRetried()
        {
            api.Server.AddWeixOrder("WX3", 2, "", new Dictionary<string, double> { { "WX01", 2 } });
            Assert.Equal("0", service.GetWeixorderPrint(new setweixorderprintClass { id = service.GetWeixorderQuery(Table("WX3"), false).list[0].id }, false).code);

            // The guest paid 10 of the 16 on the phone: the bill stays open and is flagged for MainWindow's timer.
            Assert.False(api.Server.PayBillByWeChat("WX3", 10));
            var status = Status("WX3");
            Assert.Equal(1, status.iserror);
            var wrong = service.GetWeixorderFindWrong(new WeixOrderFindWrongRequest { billid = status.billid }, false);
            Assert.Equal("0", wrong.code);
            Assert.Equal(new object[] { "WX3", 16.0, 10.0 }, new object[] { wrong.list.tableno, wrong.list.meetmoney, wrong.list.receivemoney });

            // RefreshSelectWindow: the retry can't settle it (10001, to the till), nor can a table with no failed payment.
            Assert.Equal("10001", service.GetWeixorderCheckOutRetry(Table("WX3"), false).code);
            Assert.NotEqual("0", service.GetWeixorderCheckOutRetry(Table("WX1"), false).code);
        }
    }
}
