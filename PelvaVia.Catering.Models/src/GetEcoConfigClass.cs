/*
 * A Common.ApiModel type carrying isonline and isautoreceive as strings and istakeout as an int.
 */
namespace PelvaVia.Catering.Models
{
    public class GetEcoConfigClass : Common.ApiModel
    {
       public string isonline { get; set; }
       public string isautoreceive { get; set; }
       public int istakeout { get; set; }
    }
}
