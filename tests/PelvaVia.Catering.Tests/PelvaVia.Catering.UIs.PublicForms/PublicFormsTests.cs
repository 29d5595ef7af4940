/*
 * Checks static helpers of PublicClass, AuxiliaryScreenClass and ToppingClass using in-memory
 * values only, with no server. Trade numbers from CreateTradeNo are read back with getPaymentType
 * and CheckTradeNo. The other tests cover the cash-line check and the remark filter. The
 * second-screen test reads its result from setRequestsClass.FuPinggetMenuByTableModel, where
 * SetFuPingBillDetail and the prefixing call leave the copied bill.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;

namespace PelvaVia.Catering.Tests.PublicForms
{
    public class PublicFormsTests
    {
        [Theory]
        [InlineData(PaymentType.WeChat, 23)]
        [InlineData(PaymentType.AllinPayYunLU, 20)]
        public void CreateTradeNo_PassesCheckTradeNoAndNamesItsChannel(PaymentType type, int length)
        {
            // Passing "123" yields a 23-character number for WeChat and a 20-character one for
            // AllinPayYunLU.
            string tradeNo = PublicClass.CreateTradeNo(type, "123");
            // The number's time is rounded to the millisecond, so it may lie up to half a millisecond
            // ahead; CheckTradeNo refuses a time after now, as a refund made at once would be.
            System.Threading.Thread.Sleep(2);

            Assert.Equal(length, tradeNo.Length);
            Assert.Equal(type, PublicClass.getPaymentType(tradeNo));
            // The last argument "A0123" ends in the "123" given to CreateTradeNo. With "A0124" the
            // next test shows the check fails.
            Assert.True(PublicClass.CheckTradeNo(tradeNo, type, "", "A0123"));
        }

        [Fact]
        public void CheckTradeNo_RejectsOtherChannelBillOrCheckDigit()
        {
            string tradeNo = PublicClass.CreateTradeNo(PaymentType.WeChat, "123");
            char last = tradeNo[tradeNo.Length - 1];
            // A last character of '0' becomes '1' and any other becomes '0', so the final
            // character always changes.
            string tampered = tradeNo.Substring(0, tradeNo.Length - 1) + (last == '0' ? '1' : '0');

            Assert.False(PublicClass.CheckTradeNo(tradeNo, PaymentType.Alipay, "", ""));
            Assert.False(PublicClass.CheckTradeNo(tradeNo, PaymentType.WeChat, "", "A0124"));
            Assert.False(PublicClass.CheckTradeNo(tampered, PaymentType.WeChat, "", ""));
            // A number of this different shape is accepted for Alipay.
            Assert.True(PublicClass.CheckTradeNo("ab_x_12345", PaymentType.Alipay, "", ""));
            // A four-character value in place of "123" makes CreateTradeNo return an empty string.
            Assert.Equal("", PublicClass.CreateTradeNo(PaymentType.WeChat, "1234"));
        }

        [Fact]
        public void CheckCash_TrueOnlyWhenEveryCashLineIsMainCurrency()
        {
            // A cash line in the main currency (Cash_Pmid), a cash line with another pmid (99),
            // and a member line.
            var main = new PaymentListItem { pmtype = PublicClass.CASH_PAYMENT_TYPE_ID, pmid = PublicClass.Cash_Pmid };
            var other = new PaymentListItem { pmtype = PublicClass.CASH_PAYMENT_TYPE_ID, pmid = 99 };
            var member = new PaymentListItem { pmtype = PublicClass.MEMBERE_TYPE_ID, pmid = 2 };

            // A member line next to main-currency cash still passes. A list without any cash line
            // fails, and so does null.
            Assert.True(PublicClass.CheckCash(new List<PaymentListItem> { main, member }));
            Assert.False(PublicClass.CheckCash(new List<PaymentListItem> { main, other }));
            Assert.False(PublicClass.CheckCash(new List<PaymentListItem> { member }));
            Assert.False(PublicClass.CheckCash(null));
        }

        [Fact]
        public void GetRcRemark_DropsLampRemarkUnlessAsked()
        {
            // The entry with dnid 9999 is dropped when the second argument is false and kept when
            // it is true.
            var list = new List<dictionary> { new dictionary { dnid = 1, dnname = "a", remarkid = 5 }, new dictionary { dnid = 9999, dnname = "lamp" } };

            var without = PublicClass.GetRcRemark(list, false);
            Assert.Single(without);
            // The kept entry comes back with remarkid 0, although it went in with 5.
            Assert.Equal(0, without[0].remarkid);
            Assert.Equal(2, PublicClass.GetRcRemark(list, true).Count);
            // A two-digit number gives 5; a seven-digit number gives its own length, 7.
            Assert.Equal(5, PublicClass.dishesNoStrLength("12"));
            Assert.Equal(7, PublicClass.dishesNoStrLength("1234567"));
        }

        [Fact]
        public void SecondScreenNames_PrefixedOnTheCopyOnly()
        {
            var dish = new getMenuByTableMenuListItem { dishesname = "Tea", freeflag = 1, discount = 90, specialOffer = 1, toppings = new List<Toppings> { new Toppings { tpname = "Milk", isfree = 2 } } };
            var again = new getMenuByTableMenuListItem { dishesname = "Rice", buyagainflag = 2, freeflag = 1, discount = 100 };
            var bill = new getMenuByTableModel { list = new List<getMenuByTableMenuListItem> { dish, again } };

            // The 4 passed here comes back as FuPingDataSource on the copy.
            AuxiliaryScreenClass.SetFuPingBillDetail(bill, 4, 1);
            // Tea (specialOffer 1, discount 90, freeflag 1) becomes "S-D-G-Tea" and its free
            // topping "G-Milk". Rice with buyagainflag 2 gets only "B-", although its freeflag is
            // 1.
            AuxiliaryScreenClass.FuPinggetMenuByTableModelListSetdishesname("G-", "D-", "S-", "B-");

            var shown = setRequestsClass.FuPinggetMenuByTableModel;
            Assert.Equal(4, shown.FuPingDataSource);
            Assert.Equal("S-D-G-Tea", shown.list[0].dishesname);
            Assert.Equal("G-Milk", shown.list[0].toppings[0].tpname);
            Assert.Equal("B-Rice", shown.list[1].dishesname);
            // The source dish keeps its name, so the prefixes land only on the copy.
            Assert.Equal("Tea", dish.dishesname);
        }

        [Fact]
        public void ToppingClass_CopiesDiscountAndFreeButNotForAddOnBuys()
        {
            var menu = new MenuClass
            {
                toppingsList = new List<Toppings>
                {
                    new Toppings { tpid = 1, discount = 80, dandiscountflag = 1 },
                    new Toppings { tpid = 2, isfree = 1, reason = "vip" },
                    new Toppings { tpid = 3, isfree = 1, isbuyagainflag = 1, reason = "x" }
                }
            };
            // The chosen toppings carry only ids. The method takes discount, isfree and reason
            // from the menu topping with the same tpid.
            var chosen = new List<Toppings> { new Toppings { tpid = 1 }, new Toppings { tpid = 2 }, new Toppings { tpid = 3 } };

            ToppingClass.setEditToppingFreeflagOrDiscountVoid(menu, chosen);

            Assert.Equal(80, chosen[0].discount);
            Assert.Equal(1, chosen[1].isfree);
            Assert.Equal("vip", chosen[1].reason);
            // Topping 3 is free on the menu but is an add-on buy (isbuyagainflag 1), so its isfree
            // stays 0.
            Assert.Equal(0, chosen[2].isfree);
        }
    }
}
