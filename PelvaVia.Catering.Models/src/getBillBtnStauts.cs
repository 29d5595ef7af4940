/*
 * Request holding one startdate, kept as a string rather than a DateTime.
 */
namespace PelvaVia.Catering.Models
{
    public class getBillBtnStauts
    {
        public string startdate { get; set; }
    }
}
