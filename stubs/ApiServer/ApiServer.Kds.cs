// Stand-in for the cloud server's kitchen display tasks (the maker's server), which the terminal
// service (031 StartWindow) pushes to the KDS devices of its base stations through
// "DbwirelessService": operationtype 3 lists a station's waiting tasks (kdsInfos), 1 marks a task
// done, 4 sets its status and forward flag, 5 hands it back to its first device. A task holds the
// dishes ordered on a bill since the last listing, one task per KDS device of the station.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>KDS device number → its base station.</summary>
        private readonly Dictionary<string, int> kdsDevices = new Dictionary<string, int>();
        private readonly List<JObject> kdsTasks = new List<JObject>();
        private readonly HashSet<string> kdsSent = new HashSet<string>();

        /// <summary>Adds a kitchen display device on base station station.</summary>
        public void AddKdsDevice(int station, string deviceNo)
        {
            lock (sync)
                kdsDevices[deviceNo] = station;
        }

        /// <summary>Makes the tasks of the lines ordered since the last listing, for each device of station.</summary>
        private void QueueKdsTasks(int station)
        {
            foreach (var bill in bills.Values)
            {
                var lines = bill.Items.Where(i => !kdsSent.Contains(i.DetailId)).ToList();
                if (lines.Count == 0) continue;
                lines.ForEach(i => kdsSent.Add(i.DetailId));
                foreach (var device in kdsDevices.Where(d => d.Value == station))
                    kdsTasks.Add(new JObject
                    {
                        ["id"] = kdsTasks.Count + 1, ["stationno"] = station, ["deviceno"] = device.Key, ["type"] = 1, ["status"] = 0, ["zfflag"] = 0,
                        ["kdsname"] = device.Key, ["kdsspare"] = "", ["kdsnopare"] = "", ["parekdsname"] = "",
                        ["kdsinfo"] = JsonConvert.SerializeObject(lines.Select(i => new
                        {
                            typecode = "DC", terminalnumber = device.Key, dishesstaus = "1", dishesno = i.Dish.No, dishesname = i.Name, billno = bill.BillNo,
                            dishesnumber = i.DetailId, tablename = tables[bill.TableNo], num = i.Count, unit = "份", price = i.Price, peoplenum = bill.Member,
                            waitstaus = i.Wait, Remindertime = i.Urged, practicename = "", billnote = i.Remark ?? "", userno = bill.EpNo ?? "",
                            packagename = "", packageno = "", ordertime = i.OrderedAt.ToString("yyyy-MM-dd HH:mm:ss")
                        }))
                    });
            }
        }

        void RegisterKds()
        {
            Handle("DbwirelessService", biz =>
            {
                int operation = (int?)biz["operationtype"] ?? 0, station;
                if (operation == 3)
                {
                    if (!int.TryParse((string)biz["stationno"], out station))
                        return new { code = "1", msg = "no station " + biz["stationno"] };
                    QueueKdsTasks(station);
                    return new { code = "0", msg = "", kdsInfos = kdsTasks.Where(t => (int)t["stationno"] == station && ((int)t["status"] == 0 || (int)t["status"] == 5)).ToList() };
                }
                var task = kdsTasks.FirstOrDefault(t => (int)t["id"] == ((int?)biz["id"] ?? 0));
                if (task == null || operation != 1 && operation != 4 && operation != 5)
                    return new { code = "1", msg = "no task " + biz["id"] + " for operation " + operation };
                if (operation == 1)
                    task["status"] = 1;
                else if (operation == 4)
                {
                    task["status"] = (int?)biz["status"] ?? 0;
                    task["zfflag"] = (int?)biz["zfflag"] ?? 0;
                }
                else
                {
                    task["deviceno"] = (string)biz["deviceno"];
                    task["zfflag"] = 0;
                }
                return new { code = "0", msg = "" };
            });
        }
    }
}
