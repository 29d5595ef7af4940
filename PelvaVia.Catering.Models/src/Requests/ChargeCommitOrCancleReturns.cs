/*
 * Reply to committing or cancelling a charge: ApiModel extended with a citypatment object that
 * holds one business number.
 */
using PelvaVia.Catering.Models.Common;
using System.Windows;

namespace PelvaVia.Catering.Models.Requests
{
    public class ChargeCommitOrCancleReturns:ApiModel
    {
        public citypatment citypatment { get; set; }
    }

    public class citypatment 
    {
        public string businessno { get; set; }

    }
}
