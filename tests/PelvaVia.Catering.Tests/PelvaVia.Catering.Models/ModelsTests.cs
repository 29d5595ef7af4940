/*
 * Covers model helpers: mapping a table's status and message to desk flags, deep clones of
 * quick-key, dish and order-line models, reading a printer reply with Json.NET, and ExcuteUpdate
 * refusing to start without update information.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.UpdateHelper;
using Xunit;

namespace PelvaVia.Catering.Tests.Models
{
    public class ModelsTests
    {
        /// <summary>
        /// Status 0 to 4 map to Free, Occupy, Recoverlist, Booking and Unmade; bMessage is true
        /// only in the rows for statuses 1 and 2, bYujie only for status 2.
        /// </summary>
        [Theory]
        [InlineData(0, 1, EumState.Free, false, false)]
        [InlineData(1, 1, EumState.Occupy, true, false)]
        [InlineData(2, 1, EumState.Recoverlist, true, true)]
        [InlineData(3, 0, EumState.Booking, false, false)]
        [InlineData(4, 1, EumState.Unmade, false, false)]
        public void ConvertToDeskClass_MapsStatusAndMessage(int status, int message, EumState state, bool hasMessage, bool yujie)
        {
            // The source table is the argument, not the instance the method is called on;
            // jointables is expected non-null although none were given.
            var desk = new Tables().ConvertToDeskClass(new Tables { tablestatus = status, message = message });

            Assert.Equal(state, desk.eumState);
            Assert.Equal(hasMessage, desk.bMessage);
            Assert.Equal(yujie, desk.bYujie);
            Assert.NotNull(desk.jointables);
        }

        [Fact]
        public void QuickkeysClone_CopiesEachButton()
        {
            var source = new FunctionQuickkeysConfigViewModel
            {
                page = 2,
                data = new List<FunctionControlConfigQuickkeysClass> { new FunctionControlConfigQuickkeysClass { quickkey = "F2", pvno = "01" } }
            };

            var copy = source.Clone();
            // Editing the copy's button must leave the source's "F2", so each button is copied,
            // not only the list.
            copy.data[0].quickkey = "F3";

            Assert.Equal(2, copy.page);
            Assert.Equal("01", copy.data[0].pvno);
            Assert.Equal("F2", source.data[0].quickkey);
        }

        [Fact]
        public void DishesClone_EmptyListsAreNotShared()
        {
            var dish = new Dishes { dishesPractices = new List<disheprice>(), dishesPrices = new List<MenuDishesPrice>(), tpids = new List<DishesTpid>() };

            // Adding to the copy's empty lists must leave the original's lists empty, so even
            // empty lists are fresh instances in a clone.
            var copy = (Dishes)dish.Clone();
            copy.dishesPractices.Add(new disheprice { practiceid = 3 });
            copy.dishesPrices.Add(new MenuDishesPrice());
            copy.tpids.Add(new DishesTpid { tpid = 5 });

            Assert.Empty(dish.dishesPractices);
            Assert.Empty(dish.dishesPrices);
            Assert.Empty(dish.tpids);
        }

        [Fact]
        public void MenuClassClone_EmptyListsAreNotShared()
        {
            var line = new MenuClass { orderPractices = new List<disheprice>(), toppingsList = new List<Toppings>() };

            var copy = (MenuClass)line.Clone();
            copy.orderPractices.Add(new disheprice { practiceid = 3 });
            copy.toppingsList.Add(new Toppings { tpid = 5 });

            Assert.Empty(line.orderPractices);
            Assert.Empty(line.toppingsList);
        }

        [Fact]
        public void PrinterReply_EntriesHoldTheDeviceData()
        {
            // The getPrinter reply, read as BaseApi.Get reads it.
            string json = "{\"code\":\"0\",\"msg\":\"\",\"list\":[{\"pdguid\":\"6f1c\",\"ognid\":1,\"pdno\":\"1\",\"pdname\":\"厨房\",\"printbrand\":5," +
                "\"porttype\":2,\"port\":\"192.168.1.222:9100\",\"status\":0,\"computerip\":\"192.168.1.20\",\"isnostatus\":1}]}";

            // port keeps host and port in one string, while porttype and isnostatus arrive as
            // numbers.
            var reply = Newtonsoft.Json.JsonConvert.DeserializeObject<PrinterdeviceModel>(json, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Include });

            Assert.Equal("厨房", reply.list[0].pdname);
            Assert.Equal("192.168.1.222:9100", reply.list[0].port);
            Assert.Equal(2, reply.list[0].porttype);
            Assert.Equal("192.168.1.20", reply.list[0].computerip);
            Assert.Equal(1, reply.list[0].isnostatus);
        }

        [Fact]
        public void StartUpdate_WithoutUpdateInfo_Throws()
        {
            // Null update info is refused with a plain Exception whose message is compared
            // exactly, so changing that text breaks this test.
            var ex = Assert.Throws<Exception>(() => ExcuteUpdate.StartUpdate(null, new OgnInfo(), "{}"));
            Assert.Equal("无升级信息", ex.Message);
        }
    }
}
