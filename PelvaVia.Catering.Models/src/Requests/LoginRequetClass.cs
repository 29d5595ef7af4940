/*
 * Login request with a string useType code, account number, password, card number, key, terminal
 * id and client IP.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class LoginRequetClass
    {
        public string useType { get; set; }
        public string loginNo { get; set; }
        public string password { get; set; }
        public string cardNo { get; set; }
        public string snKey { get; set; }
        public int ptid { get; set; }
        public string computerip { get; set; }
    }
}
