using System.Configuration;
using System.Net;
using System.Text;

namespace PelvaVia.Catering.Api
{
    /// <summary>
    /// Reads the report files the report center writes to its OSS bucket, over HTTP from the
    /// bucket address in the "oss_url" setting. A file that is not there yet reads as "", so the
    /// caller keeps polling until its timeout.
    /// </summary>
    public static class ALiOSSHelper
    {
        public static string GetFileString(string fileName)
        {
            string url = (ConfigurationManager.AppSettings["oss_url"] ?? "").TrimEnd('/') + "/" + fileName;
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return client.DownloadString(url);
                }
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                return "";
            }
        }
    }
}
