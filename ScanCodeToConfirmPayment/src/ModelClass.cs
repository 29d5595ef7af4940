/*
 * Request bodies for the confirmation endpoints: table and bill numbers for payConfirm, and a
 * single isConfirmed flag for the table list.
 */
using PelvaVia.Catering.Models.Common;

namespace ScanCodeToConfirmPayment
{
    public class ModelClass
    {
    }
    public class payConfirmClass
    {
        public string tableNo { get; set; }
        public string billNo { get; set; }
    }
   
    public class payConfirmTableClass
    {
        public bool isConfirmed { get; set; }

    }
}
