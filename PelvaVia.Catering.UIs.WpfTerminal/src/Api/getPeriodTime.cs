/*
 * Maps a point in time to the id of the meal period it falls in, using the period scheme fetched
 * from the server. get returns the raw scheme rows through BaseApi's GetApi. GetPeriodTimeId takes
 * the first row, turns its enabled slots into start and end ranges relative to the day start
 * value, and searches those ranges. The parameterless overload passes the current time, and
 * getSellOffDishes and openTable call it to fill their ptid. The class keeps no state, so every
 * lookup requests the scheme again.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getPeriodTime : BaseApi
    {
        /// <summary>
        /// 获取时段
        /// </summary>
        public List<getPeriodTimeListItem> get(out string msg, out string code)
        {
            // No request body is sent; the type argument gives the element type of the returned
            // list, and msg and code pass straight through.
            return GetApi<getPeriodTimeListItem>(out msg, out code);
        }

        /// <summary>
        /// 获得时段编号
        /// </summary>
        public int GetPeriodTimeId(DateTime moment)
        {
            List<getPeriodTimeListItem> periodSettings = new List<getPeriodTimeListItem>();
            string msg;
            string code;
            periodSettings = get(out msg, out code);

            List<PeriodTimeListItem> times = new List<PeriodTimeListItem>();

            if (periodSettings.Count() > 0)
            {
                // Only the first scheme row is used; any further rows are ignored.
                var item = periodSettings[0];


                // Slots are anchored to the date of DateTime.Now, not to the date of moment.
                var now = DateTime.Now.ToString("yyyy-M-d");
                // d is the day boundary: today's date joined with dayvalue, or midnight when
                // dayvalue is null or empty. With dayvalue "05:00", d is today 05:00, and every
                // slot is placed within the 24 hours from d.
                DateTime d = DateTime.Parse(string.Format("{0} {1}", now, string.IsNullOrEmpty(item.dayvalue) ? "00:00" : item.dayvalue));

                // A slot is included only when its flag equals exactly 1; disabled slots are
                // skipped, so times keeps slot order 1 to 5 with the gaps closed.
                if (1 == item.isnoenable)
                {
                    times.Add(new PeriodTimeListItem { ptid = item.ptid, ptname = item.ptname, ptstarttime = DateTime.Parse(string.Format("{0} {1}", now, item.ptstarttime)) });
                }
                if (1 == item.isnoenable2)
                {
                    times.Add(new PeriodTimeListItem { ptid = item.ptid2, ptname = item.ptname2, ptstarttime = DateTime.Parse(string.Format("{0} {1}", now, item.ptstarttime2)) });
                }
                if (1 == item.isnoenable3)
                {
                    times.Add(new PeriodTimeListItem { ptid = item.ptid3, ptname = item.ptname3, ptstarttime = DateTime.Parse(string.Format("{0} {1}", now, item.ptstarttime3)) });
                }
                if (1 == item.isnoenable4)
                {
                    times.Add(new PeriodTimeListItem { ptid = item.ptid4, ptname = item.ptname4, ptstarttime = DateTime.Parse(string.Format("{0} {1}", now, item.ptstarttime4)) });
                }
                if (1 == item.isnoenable5)
                {
                    times.Add(new PeriodTimeListItem { ptid = item.ptid5, ptname = item.ptname5, ptstarttime = DateTime.Parse(string.Format("{0} {1}", now, item.ptstarttime5)) });
                }
                // Each slot ends where the next enabled slot starts, so the slots are expected in
                // chronological order from the day boundary. Example with d at 05:00 and slots at
                // 06:00, 10:30, 16:00, 22:00 and 02:00: the 02:00 slot moves to tomorrow 02:00 and
                // ends at tomorrow 05:00, and the 22:00 slot ends at tomorrow 02:00.
                for (int i = 0; i < times.Count(); i++)
                {
                    // A start earlier than the day boundary belongs to the next calendar day, e.g.
                    // 02:00 with d at 05:00.
                    if (times[i].ptstarttime < d)
                        times[i].ptstarttime = times[i].ptstarttime.AddDays(1);
                    if (i >= times.Count() - 1)
                    {
                        times[i].ptendtime = d.AddDays(1);
                    }
                    else
                    {
                        // The next slot has not been shifted yet at this point, so the same
                        // before-boundary test is applied to it here to get its real start as this
                        // slot's end.
                        if (times[i + 1].ptstarttime < d)
                            times[i].ptendtime = times[i + 1].ptstarttime.AddDays(1);
                        else
                            times[i].ptendtime = times[i + 1].ptstarttime;
                    }
                }
            }
            if (times.Count() > 0)
            {
                // A moment earlier than the first slot is read as falling after midnight on the
                // next day. With the example slots, 03:00 becomes tomorrow 03:00 and matches the
                // 02:00 slot; 05:30 becomes tomorrow 05:30, lies past the last end, and yields 0.
                if (times[0].ptstarttime > moment)
                    moment = moment.AddDays(1);

                // Ranges include their start and exclude their end, so a moment exactly on a
                // boundary belongs to the later slot; the first match wins.
                var item = times.Where(o => o.ptstarttime <= moment && o.ptendtime > moment).FirstOrDefault();
                if (null != item)
                    return item.ptid;
            }
            // 0 means no scheme row, no enabled slot, or no slot covering the moment.
            return 0;
        }
        public int GetPeriodTimeId()
        {
            return GetPeriodTimeId(DateTime.Now);
        }


        /// <summary>
        /// One scheme row as returned by the server, with five numbered slot groups flattened into
        /// id, name, enable flag and start-time string fields.
        /// </summary>
        public class getPeriodTimeListItem
        {
            /// <summary>
            /// 时段方案编号
            /// </summary>
            public int pstid { get; set; }
            /// <summary>
            /// 时段方案代码
            /// </summary>
            public string pstno { get; set; }
            /// <summary>
            /// 时段方案名称
            /// </summary>
            public string pstname { get; set; }
            /// <summary>
            /// 时段开始值
            /// </summary>
            public string dayvalue { get; set; }
            /// <summary>
            /// 时段编号
            /// </summary>
            public int ptid { get; set; }
            /// <summary>
            /// 时段名称
            /// </summary>
            public string ptname { get; set; }
            /// <summary>
            /// 是否启用
            /// </summary>
            public int isnoenable { get; set; }
            /// <summary>
            /// 开始时间
            /// </summary>
            public string ptstarttime { get; set; }
            /// <summary>
            /// 时段2编号
            /// </summary>
            public int ptid2 { get; set; }
            /// <summary>
            /// 时段2名称
            /// </summary>
            public string ptname2 { get; set; }
            /// <summary>
            /// 是否启用2
            /// </summary>
            public int isnoenable2 { get; set; }
            /// <summary>
            /// 开始时间2
            /// </summary>
            public string ptstarttime2 { get; set; }
            /// <summary>
            /// 时段3编号
            /// </summary>
            public int ptid3 { get; set; }
            /// <summary>
            /// 时段3名称
            /// </summary>
            public string ptname3 { get; set; }
            /// <summary>
            /// 是否启用3
            /// </summary>
            public int isnoenable3 { get; set; }
            /// <summary>
            /// 开始时间3
            /// </summary>
            public string ptstarttime3 { get; set; }
            /// <summary>
            /// 时段4编号
            /// </summary>
            public int ptid4 { get; set; }
            /// <summary>
            /// 时段4名称
            /// </summary>
            public string ptname4 { get; set; }
            /// <summary>
            /// 是否启用4
            /// </summary>
            public int isnoenable4 { get; set; }
            /// <summary>
            /// 开始时间4
            /// </summary>
            public string ptstarttime4 { get; set; }
            /// <summary>
            /// 时段5编号
            /// </summary>
            public int ptid5 { get; set; }
            /// <summary>
            /// 时段5名称
            /// </summary>
            public string ptname5 { get; set; }
            /// <summary>
            /// 是否启用5
            /// </summary>
            public int isnoenable5 { get; set; }
            /// <summary>
            /// 开始时间5
            /// </summary>
            public string ptstarttime5 { get; set; }
            /// <summary>
            /// 状态(0正常,1禁用2删除)
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 顺序
            /// </summary>
            public int order { get; set; }
            /// <summary>
            /// 是否需要商品下载（0  不用。1  需要下载更新）
            /// </summary>
            public int isdownload { get; set; }
            public string md5 { get; set; }
        }

        public class PeriodTimeListItem
        {
            /// <summary>
            /// 时段编号
            /// </summary>
            public int ptid { get; set; }
            /// <summary>
            /// 时段名称
            /// </summary>
            public string ptname { get; set; }
            /// <summary>
            /// 开始时间
            /// </summary>
            public DateTime ptstarttime { get; set; }
            /// <summary>
            /// 结束时间
            /// </summary>
            public DateTime ptendtime { get; set; }
        }
    }
}
