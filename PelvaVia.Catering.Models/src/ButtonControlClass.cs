/*
 * Pairs a button's display name with its integer id.
 */
namespace PelvaVia.Catering.Models
{
    public class ButtonControlClass
    {
        public string Buttonname { get; set; }
        
        public int Buttonid { get; set; }
    }
}
