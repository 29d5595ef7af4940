/*
 * Table removal request with the employee and table number held as public fields.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class RemoveTableClass
    {
        public string epno;
        public string tableno;
    }
}
