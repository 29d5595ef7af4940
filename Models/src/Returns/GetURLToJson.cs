/*
 * Response shapes: every class here except printerTemplatesClass extends ApiModel and adds one or
 * two payload fields to the inherited msg, code, version and sign strings. printerTemplatesClass
 * is the item type of DbforprinterServiceThree's list. No class has logic, so values appear
 * exactly as assigned.
 */
using System;
using System.Collections.Generic;

namespace Models.Returns
{
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceEight : ApiModel
    {
        /// <summary>
        /// Typed as object, so the payload has no fixed structure here and readers must cast or
        /// inspect it before use; the same holds for the other object fields.
        /// </summary>
        public object sites { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceEleven : ApiModel
    {
        public object devices { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceFive : ApiModel
    {
        public object printerdevices { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceFour : ApiModel
    {
        /// <summary>
        /// DateTime is a value type, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime mysqldate { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceNine : ApiModel
    {
        public object printerinfos { get; set; }
        public int ischange { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceSeven : ApiModel
    {
        public int deviceprintinfoendnum { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceSix : ApiModel
    {
        public int printinfoendnum { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceTen : ApiModel
    {
        public object printerdevice { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceThirteen : ApiModel
    {
        public string brandlogo { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceThree : ApiModel
    {
        /// <summary>
        /// Stays null until assigned, so callers iterating it must check for null first.
        /// </summary>
        public List<printerTemplatesClass> printerTemplates { get; set; }
    }
    public class printerTemplatesClass
    {
        public string format { get; set; }
        public string tmpcontent { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceTwelve : ApiModel
    {
        public object printerdevicetypebills { get; set; }
    }
    /// <summary>
    /// URL返回值
    /// </summary>
    public class DbforprinterServiceTwo : ApiModel
    {
        public int printnum { get; set; }
    }
    /// <summary>
    /// OnLineDLL返回值
    /// </summary>
    public class OnLineModel : ApiModel
    {
        /// <summary>
        /// An unset value reads as 0, as in the other int fields.
        /// </summary>
        public int schemaOMP { get; set; }
    }
}
