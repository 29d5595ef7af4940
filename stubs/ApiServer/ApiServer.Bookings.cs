// Stand-in for the cloud server's table bookings (the maker's server). Bookings are taken on the
// shop's booking channels, not at the POS: tests add them with AddBooking. The table map shows a
// booked table through "tablestatus" (ApiServer.Floor.cs); the POS confirms a booking
// ("confirmYidingTables") or cancels it ("cancleOrders", status 4), and "openTable" seats it
// (ApiServer.Table.cs), after which it is no longer held.
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubBooking
        {
            public string Order, TableNo, Name, Phone, Time;
            public int Members, Tables;
            public bool Confirmed;
        }

        private readonly List<StubBooking> bookings = new List<StubBooking>();

        /// <summary>Books table tableNo under booking number resvOrder.</summary>
        public void AddBooking(string resvOrder, string tableNo, string name, string phone, int members, string time, int tables = 1)
        {
            lock (sync)
                bookings.Add(new StubBooking { Order = resvOrder, TableNo = tableNo, Name = name, Phone = phone, Members = members, Time = time, Tables = tables });
        }

        void RegisterBookings()
        {
            Handle("confirmYidingTables", biz =>
            {
                var booking = bookings.FirstOrDefault(b => b.TableNo == (string)biz["tableNo"]);
                if (booking == null || booking.Confirmed)
                    return new { code = "3005", msg = "table " + biz["tableNo"] + " has no booking to confirm" };
                booking.Confirmed = true;
                return new { code = "0", msg = "" };
            });

            Handle("cancleOrders", biz =>
            {
                var booking = bookings.FirstOrDefault(b => b.Order == (string)biz["resv_order"] && b.TableNo == (string)biz["tableno"]);
                if (booking == null || (int?)biz["status"] != 4)
                    return new { code = "3005", msg = "no booking " + biz["resv_order"] + " of table " + biz["tableno"] + " to cancel" };
                bookings.Remove(booking);
                return new { code = "0", msg = "取消成功" };
            });
        }
    }
}
