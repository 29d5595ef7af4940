/*
 * Base response shape shared by API models: message, code, version, sign, error fields and raw
 * JSON text.
 */
namespace PelvaVia.Catering.Models.Common
{
    public class ApiModel
    {
        public string msg { get; set; }
        public string code { get; set; }
        public string version { get; set; }
        public string sign { get; set; }
        public string errmsg { get; set; }

        public string errcode { get; set; }

        public string jsonData { get; set; }
    }
}
