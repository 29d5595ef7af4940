/*
 * A plain string key paired with a string value.
 */
namespace PelvaVia.Catering.Models.Common
{
    public class KeyValue
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
