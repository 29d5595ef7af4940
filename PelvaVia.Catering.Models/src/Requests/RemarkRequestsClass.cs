/*
 * Remark query keyed only by the dntype code.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class RemarkRequestsClass
    {
        public int dntype { get; set; }
    }
}
