/*
 * Table operation request holding only the table number, as a public field.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class TableOperationRequestsClass
    {
        public string tableno;
    }
}
