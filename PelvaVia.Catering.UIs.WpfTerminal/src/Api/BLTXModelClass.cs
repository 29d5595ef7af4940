/*
 * Groups request shapes inside a BaseApi subclass. Each nested class is a flat set of
 * auto-properties that begins with typecode and terminalnumber, and none of them has behaviour. If
 * an instance is handed to BaseApi's post or get methods, it is serialized with default Newtonsoft
 * settings. Every property name then becomes a JSON key exactly as written, including spellings
 * such as dishesstaus, waitstaus and openstaus and the casing of Remindertime and zhuanFaRemark,
 * so renaming a property changes the payload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    //厨打相关

    public class BLTXModelClass : BaseApi
    {
        //厨打提醒机服务器
        #region
        public class Orderdishes
        {
            /// <summary>
            /// The broadest shape here holds dish, bill, table and timing data in one object. num
            /// and price are doubles and peoplenum, waitstaus and Remindertime are ints, so these
            /// go out as JSON numbers; every other field is a string, written as null when unset.
            /// </summary>
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesstaus { get; set; }
            public string dishesno { get; set; }
            public string dishesname { get; set; }
            public string billno { get; set; }
            public string dishesnumber { get; set; }
            public string tablename { get; set; }
            public double num { get; set; }
            public string unit { get; set; }
            public double price { get; set; }
            public int peoplenum { get; set; }
            public int waitstaus { get; set; }
            public int Remindertime { get; set; }
            public string practicename { get; set; }
            public string billnote { get; set; }
            public string zhuanFaRemark { get; set; }

            public string userno { get; set; }
            public string packagename { get; set; }
            public string packageno { get; set; }
            public string ordertime { get; set; }
        }

        /// <summary>
        /// waitstaus is an int in this shape and in Orderdishes, so it serializes as a whole number
        /// such as 1.
        /// </summary>
        public class Changedishes
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesnumber { get; set; }
            public int waitstaus { get; set; }
        }

        public class Changenum
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesnumber { get; set; }
            /// <summary>
            /// num is a double, so fractional quantities such as 0.5 pass through without rounding.
            /// </summary>
            public double num { get; set; }
        }

        public class SingleTable
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesno { get; set; }
            public string billno { get; set; }
            public string tablename { get; set; }
        }

        public class Openbill
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesnumber { get; set; }
            public int openstaus { get; set; }
            /// <summary>
            /// billnum and totalnum are ints, so values that arrive as text must be parsed before
            /// they are assigned.
            /// </summary>
            public int billnum { get; set; }
            public int totalnum { get; set; }
        }

        public class ChangewholeBill
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string billno { get; set; }
            /// <summary>
            /// This waitstaus is a double, unlike the int in Changedishes, so Newtonsoft writes a
            /// whole value such as 2 as 2.0.
            /// </summary>
            public double waitstaus { get; set; }
        }

        public class ChangePeople
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishesnumber { get; set; }
            public int peoplenum { get; set; }
            public int totalnum { get; set; }
        }

        public class MergeBill
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string billno { get; set; }
            public int billflow { get; set; }
        }

        public class RemoveTable
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string billno { get; set; }
            public string oldtablename { get; set; }
            public string tablename { get; set; }
        }

        public class GuqingSelect
        {
            public string typecode { get; set; }
            public string terminalnumber { get; set; }
            public string dishescode { get; set; }
            public string dishesname { get; set; }
        }
        #endregion
    }
}
