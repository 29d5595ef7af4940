// Stand-in for the cloud server's housekeeping calls (the maker's server): the heartbeat of the
// logged-in operator ("getSnKey": the snKey of his last "login", so a login elsewhere shows), the
// timed-dining reminders ("tick.msgget": open tables past the getsysconfig lengthtime when
// choosedishesflag is 1 or 2; "tick.msgstop" stops a bill's reminder), the POS's broadcast to the
// other tills ("getSendMsgFromPOS"), the database window's backups, restores,
// clean-ups and scripts ("database.operation"), the weather entries of
// the day end ("getspecialeventssetting": AddWeather) and the operators with the shifts they
// opened between two dates ("getCanOpenShift", ApiServer.Shift.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Operator number → the snKey of his last login.</summary>
        private readonly Dictionary<string, string> snKeys = new Dictionary<string, string>();
        private readonly HashSet<string> remindersStopped = new HashSet<string>();
        private readonly List<JObject> weathers = new List<JObject>();
        private DateTime? lastBackup;

        /// <summary>Adds a weather entry (special event) the day end offers.</summary>
        public void AddWeather(string no, string name)
        {
            lock (sync)
                weathers.Add(new JObject { ["specialeventsNo"] = no, ["specialeventsName"] = name });
        }

        /// <summary>Kept by "login" (ApiServer.User.cs) for the heartbeat.</summary>
        private void KeepSnKey(string epno, string snKey)
        {
            snKeys[epno] = snKey ?? "";
        }

        void RegisterHousekeeping()
        {
            Handle("getSnKey", biz =>
            {
                string snKey;
                if (!snKeys.TryGetValue((string)biz["employeeNumber"] ?? "", out snKey))
                    return new { code = "1", msg = "operator " + biz["employeeNumber"] + " is not logged in" };
                return new { code = "0", msg = snKey };
            });

            Handle("tick.msgget", biz =>
            {
                var config = Settings("getsysconfig");
                int flag = (int?)config["choosedishesflag"] ?? 0, minutes = (int?)config["lengthtime"] ?? 0;
                if (minutes <= 0 || flag != 1 && flag != 2)
                    return new { code = "0", msg = "", list = new object[0] };
                return new
                {
                    code = "0",
                    msg = "",
                    list = bills.Values.Where(b => !remindersStopped.Contains(b.BillId) && DateTime.Now - b.OpenedAt > TimeSpan.FromMinutes(minutes))
                        .Select(b => new { tableNo = b.TableNo, timeout = minutes, billid = b.BillId, addressIP = "" }).ToList()
                };
            });

            Handle("tick.msgstop", biz =>
            {
                string billId = (string)biz["billid"] ?? "";
                if (!bills.Values.Any(b => b.BillId == billId))
                    return new { code = "1", msg = "no open bill " + billId };
                remindersStopped.Add(billId);
                return new { code = "0", msg = "" };
            });

            Handle("getSendMsgFromPOS", biz =>
            {
                string msg = (string)biz["msg"];
                if (string.IsNullOrEmpty(msg))
                    return new { code = "1", msg = "nothing to send" };
                return new { code = "0", msg = "" };
            });

            // requesttype 2 with type 1 asks for the latest backup; type 2 restores it.
            Handle("database.operation", biz =>
            {
                int request = (int?)biz["requesttype"] ?? 0, type = (int?)biz["type"] ?? 0;
                string latest = lastBackup.HasValue ? lastBackup.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
                if (request == 2 && type == 1)
                    return new { code = "0", msg = "", latestdate = latest };
                if (request < 1 || request > 4 || request == 2 && type != 2)
                    return new { code = "1", msg = "unknown database operation " + request + "/" + type, latestdate = latest };
                if (request == 2 && !lastBackup.HasValue)
                    return new { code = "1", msg = "no backup to restore", latestdate = latest };
                if (request == 4 && string.IsNullOrWhiteSpace((string)biz["executesql"]))
                    return new { code = "1", msg = "no script", latestdate = latest };
                if (request == 1)
                    lastBackup = DateTime.Now;
                return new { code = "0", msg = "", latestdate = lastBackup.HasValue ? lastBackup.Value.ToString("yyyy-MM-dd HH:mm:ss") : "" };
            });

            Handle("getspecialeventssetting", biz => new { code = "0", msg = "", list = weathers });

            Handle("getCanOpenShift", biz =>
            {
                DateTime from, to;
                if (!DateTime.TryParse((string)biz["startDate"], out from) || !DateTime.TryParse((string)biz["endDate"], out to))
                    return new { code = "1", msg = "startDate and endDate must be dates", list = new object[0] };
                var opened = shifts.Where(s => s.PayDate >= from.Date && s.PayDate <= to.Date).ToList();
                return new
                {
                    code = "0",
                    msg = "",
                    list = users.Values.Where(u => opened.Any(s => s.EpNo == u.No)).OrderBy(u => u.Epid)
                        .Select(u => new { epId = u.Epid, epName = u.Name, order = u.Epid, openShifts = opened.Where(s => s.EpNo == u.No).Select(s => s.No).ToList() }).ToList()
                };
            });
        }
    }
}
