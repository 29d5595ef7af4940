/*
 * Pairs a remarkid with a type name and a backcolor string.
 */
namespace PelvaVia.Catering.Models
{
    public class dictionaryTypeClass
    {
        public int remarkid { get; set; }

        public string remarktypename { get; set; }

        public string backcolor { get; set; }
    }
}
