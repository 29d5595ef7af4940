/*
 * User check request with a type code, employee number, password and card number.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class UserValidateRequest
    {
        public int type { get; set; }
        public string epno { get; set; }
        public string password { get; set; }
        public string cardno { get; set; }
    }
}
