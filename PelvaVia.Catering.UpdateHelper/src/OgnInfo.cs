/*
 * Organization number, name and POS IP, sent to the updater as JSON.
 */
namespace PelvaVia.Catering.UpdateHelper
{
    public class OgnInfo
    {
        public string OgnNo { get; set; }
        public string OgnName { get; set; }

        public string OgnPosIP { get; set; }
    }
}
