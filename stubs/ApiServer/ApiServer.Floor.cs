// Stand-in for the cloud server's floor (the maker's server), on the tables and bills of
// ApiServer.Table.cs: the floor areas ("getBusinessLoc"); every table with its state as the table map
// and the table pickers read it ("tablestatus", "sharetablestatus": 0 free, 1 open (also a free table
// merged into a bill), 3 booked, 4 not cleared after checkout (ApiServer.TableClean.cs), with the
// bill, its lock, its joined-table group, its booking and its WeChat order, ApiServer.WeChat.cs); cancelling an opened table with nothing
// ordered ("cancleTable", also the terminal's CT); copying a bill's dishes onto other tables, opening
// the free ones ("copyTable"); groups of joined tables ("joinTable": type 0 a new group, 1 an edited
// one); a second bill on an open table, through a share table numbered "<table>-<n>" ("sharestart");
// the head of a table's bill ("showTableBill"); and freeing a locked table ("table.unlock").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Group number → the joined tables ("joinTable").</summary>
        private readonly Dictionary<int, List<string>> joinGroups = new Dictionary<int, List<string>>();

        private int TableId(string tableNo)
        {
            return tables.Keys.ToList().IndexOf(tableNo) + 1;
        }

        /// <summary>The table's name, or its number for a table the stand-in doesn't hold.</summary>
        private string TableName(string tableNo)
        {
            return tables.ContainsKey(tableNo) ? tables[tableNo] : tableNo;
        }

        private object TableState(string t)
        {
            StubBill bill;
            if (!bills.TryGetValue(t, out bill)) bill = JoinedBill(t);
            var booking = bookings.FirstOrDefault(b => b.TableNo == t);
            var group = joinGroups.FirstOrDefault(g => g.Value.Contains(t));
            return new
            {
                tableid = TableId(t), tableno = t, tablename = tables[t], blid = AreaId(t), status = 0, isnoopentable = 1,
                tablestatus = bill != null ? 1 : uncleared.Contains(t) ? 4 : booking != null ? 3 : 0, billid = bill?.BillId, member = bill?.Member ?? 0,
                consume = bill?.Total ?? 0, totalconsume = bill?.Total ?? 0, dishescount = bill?.Items.Count ?? 0, printflag = 0,
                remarkflag = string.IsNullOrEmpty(bill?.Message) ? 0 : 1, billmessage = bill?.Message,
                opentime = bill?.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss") ?? "", openMinute = bill == null ? 0 : (int)(DateTime.Now - bill.OpenedAt).TotalMinutes,
                islock = LockHolder(t) == null ? 0 : 1, groupno = group.Key,
                jointables = group.Value?.Select(j => new { tableid = TableId(j), blid = AreaId(j).ToString(), tableno = j, tablename = tables[j], status = 0, tablestatus = bills.ContainsKey(j) ? 1 : 0, groupno = group.Key }).ToList(),
                resv_order = booking?.Order ?? bill?.ResvOrder, yudingname = booking?.Name, yudingphone = booking?.Phone, yudingtime = booking?.Time,
                yudingmembers = booking?.Members ?? 0, yudingtables = booking?.Tables ?? 0, yidingconfirm = booking != null && booking.Confirmed ? 1 : 0,
                isweix = WeixWaiting(t) ? 1 : 0, iserror = WeixFailed(t) == null ? 0 : 1
            };
        }

        void RegisterFloor()
        {
            Handle("getBusinessLoc", biz => TerminalList(areas.Select((a, i) => new { blid = i + 1, blno = (i + 1).ToString("00"), blname = a, status = 0, order = i }).ToList()));

            // BFZT and the table map; the pickers' type (CT, BT, KT …) only names the window.
            Func<JObject, object> states = biz =>
            {
                int blid;
                int.TryParse((string)biz["blid"], out blid);
                return TerminalList(tables.Keys.Where(t => blid == 0 || AreaId(t) == blid).Select(TableState).ToList());
            };
            Handle("tablestatus", states);
            Handle("sharetablestatus", states);

            Handle("cancleTable", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                if (bill.Items.Count > 0)
                    return new { code = "3006", msg = "table " + bill.TableNo + " has dishes ordered" };
                bills.Remove(bill.TableNo);
                return new { code = "0", msg = "撤台成功" };
            });

            Handle("copyTable", biz =>
            {
                StubBill source = OpenBill(biz, "tableno");
                var targets = (biz["changetableno"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
                if (source == null || source.Items.Count == 0)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " has no dishes to copy" };
                string wrong = targets.FirstOrDefault(t => t == source.TableNo || !tables.ContainsKey(t));
                if (targets.Count == 0 || wrong != null)
                    return new { code = "3001", msg = "cannot copy onto table " + wrong };
                foreach (string t in targets)
                {
                    StubBill target = bills.ContainsKey(t) ? bills[t] : NewBill(t, source.Member, (string)biz["epno"]);
                    target.Items.AddRange(source.Items.Select(i => i.Copy(target.NextDetailId(), i.Count)));
                }
                return new { code = "0", msg = "复制成功" };
            });

            Handle("joinTable", biz =>
            {
                int groupNo = (int?)biz["groupno"] ?? 0;
                var list = (biz["jointableidlist"] as JArray ?? new JArray()).Select(t => (string)t).Distinct().ToList();
                if (groupNo <= 0 || ((int?)biz["type"] == 0) == joinGroups.ContainsKey(groupNo))
                    return new { code = "3007", msg = "group " + groupNo + ((int?)biz["type"] == 0 ? " already exists" : " does not exist") };
                string wrong = list.FirstOrDefault(t => !tables.ContainsKey(t) || joinGroups.Any(g => g.Key != groupNo && g.Value.Contains(t)));
                if (wrong != null)
                    return new { code = "3001", msg = "table " + wrong + " cannot join group " + groupNo };
                if (list.Count == 0) joinGroups.Remove(groupNo); else joinGroups[groupNo] = list;
                return new { code = "0", msg = "联台成功" };
            });

            Handle("sharestart", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                int n = 1;
                while (tables.ContainsKey(bill.TableNo + "-" + n)) n++;
                string share = bill.TableNo + "-" + n;
                AddTable(share, tables[bill.TableNo] + "-" + n, tableAreas[bill.TableNo]);
                return new { code = "0", msg = "", data = new { tableid = TableId(share), blid = AreaId(share), tableno = share, tablename = tables[share], status = 0, tablestatus = 0, isnoopentable = 1, contain = bill.Member } };
            });

            Handle("showTableBill", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                var group = joinGroups.Values.FirstOrDefault(g => g.Contains(bill.TableNo));
                return TerminalList(new[]
                {
                    new
                    {
                        billid = bill.BillId, member = bill.Member, tables = bill.Tables, message = bill.Message, orderTag = bill.OrderTag,
                        datetime = bill.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss"), group2 = group == null ? bill.TableNo : string.Join(",", group),
                        useepid = users.ContainsKey(bill.EpNo ?? "") ? users[bill.EpNo].Epid : 0
                    }
                });
            });

            Handle("table.unlock", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (LockHolder(tableNo) == null)
                    return new { code = "3008", msg = "table " + tableNo + " is not locked" };
                tableLocks.Remove(tableNo);
                return new { code = "0", msg = "" };
            });
        }
    }
}
