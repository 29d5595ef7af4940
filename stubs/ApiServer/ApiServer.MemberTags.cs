// Stand-in for the cloud server's member tags and the member services board (the maker's server):
// tags given to a member of ApiServer.Member.cs ("tagTouser"; a tag given again counts once more),
// listed 50 a page ("tagListusertagswithpage", category 0 for all) and removed ("tagDelete"); and the
// open tables opened for a member (ApiServer.Table.cs's "openTable" with memberno), counted by the
// member's grade ("queryMemberLevelOrderNum") and listed for one grade ("queryMemberLevelOrder", qty).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubTag
        {
            public string Name;
            public int Category, Count;
        }

        /// <summary>Card number → the tags given to the member.</summary>
        private readonly Dictionary<string, List<StubTag>> memberTags = new Dictionary<string, List<StubTag>>();

        private List<StubTag> TagsOf(StubMember m)
        {
            List<StubTag> tags;
            if (!memberTags.TryGetValue(m.CardNo, out tags))
                memberTags[m.CardNo] = tags = new List<StubTag>();
            return tags;
        }

        private static List<string> TagNames(JObject biz)
        {
            return (biz["tags"] as JArray ?? new JArray()).Select(t => (string)t).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
        }

        void RegisterMemberTags()
        {
            Handle("tagTouser", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                var names = TagNames(biz);
                int category = (int?)biz["category"] ?? 0;
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["cno"], res = "FAIL" };
                if (names.Count == 0)
                    return new { code = "5022", msg = "no tags given", res = "FAIL" };
                var tags = TagsOf(m);
                foreach (string name in names)
                {
                    var tag = tags.FirstOrDefault(t => t.Name == name && t.Category == category);
                    if (tag == null)
                        tags.Add(tag = new StubTag { Name = name, Category = category });
                    tag.Count++;
                }
                return new { code = "0", msg = "", res = "SUCCESS" };
            });

            Handle("tagDelete", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                var names = TagNames(biz);
                int category = (int?)biz["category"] ?? 0;
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["cno"], res = "FAIL" };
                if (TagsOf(m).RemoveAll(t => names.Contains(t.Name) && (category == 0 || t.Category == category)) == 0)
                    return new { code = "5023", msg = "member " + m.CardNo + " holds none of the tags", res = "FAIL" };
                return new { code = "0", msg = "", res = "SUCCESS" };
            });

            Handle("tagListusertagswithpage", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                int category = (int?)biz["category"] ?? 0, page = System.Math.Max(1, (int?)biz["page"] ?? 1);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                var data = TagsOf(m).Where(t => category == 0 || t.Category == category).Skip((page - 1) * 50).Take(50)
                    .Select(t => new { tag_name = t.Name, tag_category = t.Category, count = t.Count }).ToList();
                return Gateway(0, "", new { data });
            });

            Handle("queryMemberLevelOrderNum", biz => new
            {
                code = "0",
                msg = "",
                list = bills.Values.Where(b => !string.IsNullOrEmpty(b.MemberNo)).GroupBy(b => b.MemberTypeId)
                    .Select(g => new { num = g.Count(), membertype = g.First().MemberGrade, membertypeid = g.Key }).ToList()
            });

            Handle("queryMemberLevelOrder", biz => new
            {
                code = "0",
                msg = "",
                list = bills.Values.Where(b => !string.IsNullOrEmpty(b.MemberNo) && b.MemberTypeId == (string)biz["qty"])
                    .Select(b => new { tableno = b.TableNo, tablename = tables[b.TableNo], membername = b.MemberName, memberno = b.MemberNo }).ToList()
            });
        }
    }
}
