/*
 * Account lookup request carrying one public field, cno.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class UserAccount
    {
        public string cno;
    }
}
