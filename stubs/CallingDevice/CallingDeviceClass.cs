// Stands for the driver of the table-calling device (呼叫器 / pager, brands and types set in the
// back office: getCallingDeviceClass), whose serial protocol is not shipped with this code. The
// device sits on the one serial port PelvaVia.Catering.Commons.ComPortClass opens; this stand-in
// checks that port and records each table it was asked to call.
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;

namespace PelvaVia.Catering.Commons
{
    public class CallingDeviceClass
    {
        /// <summary>
        /// The calls made: (device setting, table number).
        /// </summary>
        public static readonly List<KeyValuePair<getCallingDeviceClass, string>> Calls = new List<KeyValuePair<getCallingDeviceClass, string>>();

        /// <summary>
        /// 呼叫桌号: errMsg stays empty on success, else says why the call failed.
        /// </summary>
        public void CallingTableNo(getCallingDeviceClass device, string tableNo, ref string errMsg)
        {
            if (device == null || string.IsNullOrEmpty(tableNo))
            {
                errMsg = "呼叫器未设置或桌号为空";
                return;
            }
            if (ComPortClass.serialPort == null || !ComPortClass.serialPort.IsOpen)
            {
                errMsg = "呼叫器串口未打开";
                return;
            }
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<getCallingDeviceClass, string>(device, tableNo));
            }
            errMsg = "";
        }
    }
}
