/*
 * Request carrying a single businessno string and no other data.
 */
namespace PelvaVia.Catering.Models
{
    public class cancelMemberLv
    {


        public string businessno { get; set; }
    }
}
