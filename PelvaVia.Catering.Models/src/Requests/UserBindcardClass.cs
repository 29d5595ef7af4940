/*
 * Card binding request with uid, actualNo, sid and code held as public fields.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class UserBindcardClass
    {
        public string uid;
        public string actualNo;
        public string sid;
        public string code;
    }
}
