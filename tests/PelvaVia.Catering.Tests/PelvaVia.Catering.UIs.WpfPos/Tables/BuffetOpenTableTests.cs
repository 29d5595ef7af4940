using System.Linq;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Buffet;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Tables
{
    /// <summary>
    /// A buffet table opened with its meal standard and two crowds, as OpenTableWindow
    /// (choosedishesflag 1) reads the standards and sends them with the table's opening, through
    /// 039's services against the API stand-in (isBlock false). Table and dish "BO…" are this file's.
    /// </summary>
    [Collection("Api")]
    public class BuffetOpenTableTests
    {
        private readonly ApiFixture api;

        public BuffetOpenTableTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void BuffetTableOpensWithItsGuestsByCrowd()
        {
            api.Server.AddDish("BO1", "Dinner buffet", 0, "Buffet");
            api.Server.AddBuffetStandard("BO1", "Dinner, all you can eat");
            api.Server.AddBuffetCrowd("BO1", "Adult", 88, 80);
            api.Server.AddBuffetCrowd("BO1", "Child", 48, 40);
            api.Server.AddTable("BO-A", "Table BO-A");

            // GetBuffetstandard (dishesApiClass.GetBuffetstandardBool), the standard picked, then
            // WpCanbiaoIscheck: each crowd with guests, 2 adults and 1 child, 3 guests in all.
            var standard = new BuffetService().GetBuffetStandard(new TableOperationRequestsClass { tableno = "BO-A" }, false).list.Single(s => s.dishesname == "Dinner buffet");
            var guests = new[] { 2, 1 };
            var mealMark = new mealmarkdishesCls
            {
                dishesid = standard.dishesid, dishesname = standard.dishesname,
                crowdlist = standard.crowdlist.Select((c, k) => new crowd { count = guests[k], crowdid = c.crowdid, memberprice = c.memberprice, peoplename = c.peoplename, price = c.price }).ToList()
            };
            var opened = OpenTable(api, "BO-A", 3, mealMark: mealMark);
            var bill = Bill("BO-A");
            var head = new BuffetService().TablebillQuery(new TableOperationRequestsClass { tableno = "BO-A" }, false).list.Single();

            Assert.Equal("0", opened.code);
            Assert.Equal(new[] { "Dinner buffet Adult:2:88", "Dinner buffet Child:1:48" }, bill.list.Where(i => i.ismealmark == 1).Select(i => i.dishesname + ":" + i.count + ":" + i.price).OrderBy(s => s));
            Assert.Equal(224, bill.consume);
            Assert.Equal(3, bill.member);
            Assert.Equal(2, head.status);
            Assert.Equal(new[] { "Adult:2", "Child:1" }, head.buffetpeoples.Select(p => p.peoplename + ":" + p.peoplenum));
        }
    }
}
