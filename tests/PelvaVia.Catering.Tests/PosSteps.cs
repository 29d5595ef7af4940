using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using Xunit;
using TerminalCommon = PelvaVia.Catering.UIs.WpfTerminal.Api.Common;

namespace PelvaVia.Catering.Tests
{
    /// <summary>
    /// The steps many tests stand on, through 039's services and 026's KCFunctionApiClass with the
    /// requests the POS's windows build (isBlock false), against the API stand-in: a login (and a
    /// handset's, through the terminal's login), a table opened, dishes ordered, the bill and the
    /// table read, a table settled, a cash payment line, a shift's book amount, a member charge, a fast-food order
    /// previewed or checked out.
    /// </summary>
    internal static class PosSteps
    {
        // DL as the terminal's StartWindow.ExecLogin runs it: the card's hash and the password, from the device.
        internal static void HandsetLogin(string device, string epno, string pwd)
        {
            var biz = TerminalCommon.GetLoginBizContent(new[] { "DL   " + device, "1 " + TerminalCommon.HashEpNo(epno) + " " + pwd });
            string msg, code;
            Assert.True(new login().get(biz, out msg, out code), msg);
            TerminalCommon.AllEpUserList.First(o => o.EpNo == epno).UserPwd = pwd;
        }

        // As LoginWindow.ApiLogin and GetLoginInfo keep the login's answer.
        internal static void Login(ApiFixture api, string epno)
        {
            api.Server.AddUser(epno, "pw", "Cashier " + epno);
            var login = new OperateService().GetLoginModelService(new LoginRequetClass { useType = "0", loginNo = epno, password = "pw" }, false);
            Assert.Equal("0", login.code);
            Public.LoginNo = login.list[0].epno;
            Public.BillShiftid = login.list[0].billshiftid;
            Public.Shift = login.list[0].shift;
            Public.paydate = login.list[0].paydate;
        }

        // The table added, then opened as MainWindow.OpenTable and OpenTableWindow.OpenTable build the request
        // (a buffet table with its standard and crowds' guests, mealmarkdishes; null for any other).
        internal static OpenTableModel OpenTable(ApiFixture api, string tableNo, int member, string epno = "1001", string resvOrder = "", mealmarkdishesCls mealMark = null)
        {
            api.Server.AddTable(tableNo, "Table " + tableNo);
            return new TableService().OpenTable(new OpenTableRequestsClass
            {
                epno = epno, member = member, tableno = tableNo, tables = 1, userepno = epno, message = "", ptid = 0,
                memberno = "", devicetype = 1, usingtype = 1, resv_order = resvOrder, mealmarkdishes = mealMark
            }, false);
        }

        // As DishesWindow.placeOrders builds the order.
        internal static OrderDishesDetailModel Order(string tableNo, params placeOrderClassList[] lines)
        {
            return new DishesOperateService().GetOrderDishesDetail(new placeOrderClass
            {
                tableNo = tableNo, ptid = "0", infokey = "pos", devicetype = 1, usingtype = 1, dishesList = lines.ToList()
            }, false);
        }

        internal static placeOrderClassList Line(string dishesNo, double count, string remark = null, params disheprice[] practices)
        {
            return new placeOrderClassList { dishesNo = dishesNo, count = count, remark = remark, orderPracticeReqs = practices.ToList() };
        }

        // The dishes window's read of a table's bill; null when the table is not open.
        internal static getMenuByTableModel Bill(string tableNo)
        {
            var bill = new DishesQueryService().GetAlreadyDishes(new AlreadyOrderRequestClass { tableno = tableNo, type = 0, flag = 1 }, false);
            return bill.code == "0" ? bill.list[0] : null;
        }

        // The table as the floor lists it.
        internal static TableStatusReturnClass State(string tableNo)
        {
            return new TableService().GetTableStatus<TableStatusReturnClass>(new ShareTableStatusRequest { type = "CT", computerip = "" }, false).Single(t => t.tableno == tableNo);
        }

        // SettleAccountsMain.DoSettleAccounts's checkout of the table's bill, which must pass.
        internal static void CheckOut(string tableNo, string epno, double amount, params PaymentListItem[] payments)
        {
            Assert.Equal("0", new TableService().SettleAccounts(new CheckOutRequest { tableno = tableNo, epno = epno, amount = amount, paymentlist = payments.ToList() }, false).code);
        }

        // A table opened for two by epno, the dishes ordered, one of the dish returnedAndGiven returned
        // and one given (DishesOperation's return and gift, epno granting), then settled; answers the bill id.
        internal static string SettleTable(ApiFixture api, string tableNo, string epno, Dictionary<string, double> order, double amount, PaymentListItem pay, string returnedAndGiven = null)
        {
            string billId = OpenTable(api, tableNo, 2, epno).billid;
            Order(tableNo, order.Select(o => Line(o.Key, o.Value)).ToArray());
            if (returnedAndGiven != null)
            {
                var dishes = new DishesOperateService();
                string line = Bill(tableNo).list.First(i => i.dishesno == returnedAndGiven && i.freeflag == 0).billdetailedid;
                Assert.Equal("0", dishes.GetBackDishes(new backDishesRequestsClass
                {
                    tableNo = tableNo, isAll = 0, ptid = "0", backUser = epno, grantUser = epno,
                    backDishesList = new List<backDishes> { new backDishes { billdetailedid = line, dishesNo = returnedAndGiven, count = 1, remark = "cold" } }
                }, false).code);
                line = Bill(tableNo).list.First(i => i.dishesno == returnedAndGiven && i.freeflag == 0).billdetailedid;
                Assert.Equal("0", dishes.GetFreeDishes(new GiveRemarkRequestsClass { billdetailedId = line, count = 1, freeFlag = 1, freeUser = epno, grantUser = epno, remark = "regular" }, false).code);
            }
            CheckOut(tableNo, epno, amount, pay);
            return billId;
        }

        // The cash panel's line as SettleAccountsMain.GetCheckOutPaymentList builds it from the cash method of the
        // sync's list (PaymentListLoad's request; PublicClass.Cash_Pmid): the change goes on it only where the method has isnochangeflag 1.
        internal static PaymentListItem Cash(double price, double change)
        {
            var cash = new BasicDataService().GetPayment(new getPaymentRequest { type = "1" }, false, false).list.Single(p => p.pmid == PublicClass.Cash_Pmid);
            return new PaymentListItem { pmid = cash.pmid, pmtype = cash.pmtype, pmname = cash.pmname, price = price, changeamount = cash.isnochangeflag == 1 ? change : 0, originalamount = price };
        }

        // HandoverWindow.GetData: the login's shift's book amount by payment method.
        internal static List<HandoverModel> BookAmount()
        {
            var book = new ShiftService().GetBookAmount(new GetBookAmountRequst { epno = Public.LoginNo, billshiftid = Public.BillShiftid }, false);
            Assert.Equal("0", book.code);
            return book.list;
        }

        // MemberCharge: fen previewed onto the card, then paid in cash on the login's shift (ChargeCommit's request).
        internal static void ChargeInCash(string cno, int fen, string bizId)
        {
            var preview = new StoredValueService().GetChargePreview(new ChargePreviewRequest { cno = cno, money = fen, biz_id = bizId }, false);
            Assert.Equal("0", new MemberService().GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest
            {
                type = 1, memberno = cno, payuserid = Public.LoginNo, payshift = int.Parse(Public.Shift), epno = Public.LoginNo,
                biz_id = preview.list.res.biz_id, serialno = preview.list.res.biz_id, businessno = preview.list.res.deal_id, pmid = PublicClass.Cash_Pmid, amount = fen / 100.0
            }, false).code);
        }

        // A fast-food order as SettleAccountsKCMain.SetcheckOutPreviewCls builds it.
        internal static checkOutPreviewClass FastFoodOrder(string billId, params MenuClass[] lines)
        {
            return new checkOutPreviewClass
            {
                previewOrCheckout = 1, billid = billId, notype = 1, dningtype = "1", epno = Public.LoginNo ?? "1001", tableno = "KC",
                opentablereq = new fastfoodnoCls { fastfoodno = "", staffmealflag = 1, member = 1 },
                couponsused = new List<couponsusedClass>(), expanddishs = new List<string>(),
                orderdishesreq = new disheslistClass { member = 1, wholenote = "", dishesList = lines.ToList() },
                checkoutreq = new CheckOutRequest { tableno = "KC", epno = Public.LoginNo ?? "1001", paymentlist = new List<PaymentListItem>() }
            };
        }

        // Its checkout (previewOrCheckout 2) of amount with the payments, which must pass.
        internal static getMenuByTableModel FastFoodCheckOut(checkOutPreviewClass order, double amount, params PaymentListItem[] payments)
        {
            order.previewOrCheckout = 2;
            order.checkoutreq.amount = amount;
            order.checkoutreq.paymentlist.AddRange(payments);
            return FastFoodPreview(order);
        }

        // Its preview or checkout (KCFunctionApiClass.ApicheckOutPreview), which must pass.
        internal static getMenuByTableModel FastFoodPreview(checkOutPreviewClass order)
        {
            string msg, code;
            List<getMenuByTableModel> list;
            List<getGqlist> soldOut;
            Assert.True(KCFunctionApiClass.ApicheckOutPreview(order, out msg, out code, out list, out soldOut, false), msg);
            return list.Single();
        }
    }
}
