/*
 * Request payload shapes are held as public get/set properties with no logic, validation or
 * constructors, so unset strings stay null and unset ints stay 0. None of these four classes
 * derives from ApiModel, so they carry no msg, code, version or sign fields.
 */
namespace Models.Requests
{
    /// <summary>
    /// URL请求Model
    /// </summary>
    public class DbforprinterServiceClass
    {
        /// <summary>
        /// This is a plain int with no range check, so any value is kept as is, including 0 when it
        /// is never set.
        /// </summary>
        public int operationtype { get; set; }
        public string computerip { get; set; }
        /// <summary>
        /// GUID values are held as strings, not Guid, so no format is enforced.
        /// </summary>
        public string pdguid { get; set; }
        public string pibguid { get; set; }
        public string senderguid { get; set; }
    }
    /// <summary>
    /// url请求model
    /// </summary>
    public class printerdevicesClass
    {
        public string pdguid { get; set; }
        public int ognid { get; set; }
        public string pdno { get; set; }
        public string pdname { get; set; }
        public int printbrand { get; set; }
        public int porttype { get; set; }
        public string port { get; set; }
        public int papertype { get; set; }
        public int notice { get; set; }
        public string bypdid { get; set; }
        public int status { get; set; }
        public int order { get; set; }
        public int isdownload { get; set; }
        public string computerip { get; set; }
        public int baudrate { get; set; }
        public int isnostatus { get; set; }
        public int localorremoteflag { get; set; }
        public int pdtype { get; set; }
    }
    public class DbforprinterServiceUpdateModel 
    {
        public int operationtype { get; set; }
        public int printerinfoid { get; set; }
        /// <summary>
        /// Nothing ties the start and end numbers together, so a start above its end is stored
        /// unchanged.
        /// </summary>
        public int printinfostartnum { get; set; }
        public int printinfoendnum { get; set; }
        public int status { get; set; }
        public int deviceprintinfostartnum { get; set; }
        public int deviceprintinfoendnum { get; set; }
    }
    public class PMSPrinterModel
    {
        public int printerinfoid { get; set; }
        public string computerip { get; set; }
        public string printname { get; set; }
        public string printtype { get; set; }
        public string workstationname { get; set; }
        public string rawdata { get; set; }
    }
}
