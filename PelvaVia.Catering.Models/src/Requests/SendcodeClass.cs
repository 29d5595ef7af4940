/*
 * Request to send a code, carrying only the uid field.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class SendcodeClass
    {
        public string uid;
    }
}
