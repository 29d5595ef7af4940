/*
 * Order notice update request identified by one id string.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class setupdateordernoticeClass
    {
        public string id { get; set; }
    }
}
