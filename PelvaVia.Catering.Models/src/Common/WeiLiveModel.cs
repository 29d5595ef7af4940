/*
 * Nests a result response three levels deep: WeiLiveModel.list.res holds the result and
 * is_send_code strings.
 */
namespace PelvaVia.Catering.Models.Common
{
    public class WeiLiveModel : ApiModel
    {
        public WeiLiveModelList list { get; set; }
    }

    public class WeiLiveModelList
    {
        public WeiLiveModelResult res { get; set; }
    }

    public class WeiLiveModelResult
    {
        public string result { get; set; }
        public string is_send_code { get; set; }
    }
}
