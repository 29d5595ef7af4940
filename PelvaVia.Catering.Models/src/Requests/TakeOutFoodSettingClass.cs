/*
 * Takeout settings as three int flags: online, auto-receive and takeout.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TakeOutFoodSettingClass
    {
        public int isonline { get; set; }
        public int isautoreceive { get; set; }
        public int istakeout { get; set; }
    }
}
