/*
 * Declares P/Invoke bindings for two native scale drivers: commonDingJian calls into PS1DLL.dll
 * and DingJian_OS2X calls into SensorDll.dll. Most members are bare extern declarations. The few
 * managed wrappers take a driver's returned char pointer and copy it into a .NET string with
 * Marshal.PtrToStringAnsi. Delegate types describe the native callbacks. Instances of them are
 * handed to the driver through log, IniOnShowWeight or __SetCallBackFunc.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;



namespace PelvaVia.Catering.Commons.ElectronicScale
{
    /// <summary>
    /// P/Invoke bindings for PS1DLL.dll scale functions. Strings use the default marshalling,
    /// except GetWeight's result, which is read from the returned pointer.
    /// </summary>
    class commonDingJian
    {
        [DllImport("PS1DLL.dll")]
        public static extern void CreateComm();

        [DllImport("PS1DLL.dll")]
        public static extern void destoryComm();

        [DllImport("PS1DLL.dll")]
        public static extern void closeport();

        /// <summary>
        /// iCom goes to the driver as a string marshalled with the default character set, and iBaud
        /// goes as a plain int.
        /// </summary>
        [DllImport("PS1DLL.dll")]
        public static extern bool openport(string iCom, int iBaud);

        [DllImport("PS1DLL.dll", EntryPoint = "GetWeight")]
        private static extern IntPtr GetWeightPtr();

        /// <summary>
        /// The text is read from the driver's pointer up to the first null byte and copied into a
        /// managed string. If the driver returns a null pointer, PtrToStringAnsi gives null rather
        /// than throwing.
        /// </summary>
        public static string GetWeight()
        {
            return Marshal.PtrToStringAnsi(GetWeightPtr());
        }

        /// <summary>
        /// GetAllValue, GetKeyAndWeight and GetTotalValue declare a string return type. Their
        /// result is converted by the interop marshaller, not read through a pointer wrapper like
        /// GetWeight.
        /// </summary>
        [DllImport("PS1DLL.dll")]
        public static extern string GetAllValue();

        [DllImport("PS1DLL.dll")]
        public static extern bool Peelskin();

        [DllImport("PS1DLL.dll")]
        public static extern bool ClearZero();

        [DllImport("PS1DLL.dll")]
        public static extern bool SendPrice(double price);

        [DllImport("PS1DLL.dll")]
        public static extern  string GetKeyAndWeight();

        [DllImport("PS1DLL.dll")]
       public static extern  string GetTotalValue();

        /// <summary>
        /// The delegate is passed as a native function pointer. The interop layer does not keep it
        /// alive, so the caller must hold a reference for as long as the driver may call it.
        /// </summary>
        [DllImport("PS1DLL.dll")]
       public static extern void log(Tlog value);


        [DllImport("PS1DLL.dll")]
       public static extern bool DownLoadPlu(string fileName);

        [DllImport("PS1DLL.dll")]
        public static extern bool UpLoadPlu(string fileName);

        public delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);
        public delegate void Tlog(string value);




        /// <summary>
        /// Registers the weight callback. The same lifetime rule as for log applies to the
        /// TOnShowWeight instance passed here.
        /// </summary>
        [DllImport("PS1DLL.dll")]
       public static extern void IniOnShowWeight(TOnShowWeight value);
    }








    public class DingJian_OS2X
    {
        /// <summary>
        /// Only this import sets CharSet and CallingConvention explicitly. The other SensorDll.dll
        /// imports use the DllImport defaults.
        /// </summary>
        [DllImport("SensorDll.dll",CharSet = CharSet.Ansi,CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean __Open(string CommName, int BaudRate);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __Close();

        [DllImport("SensorDll.dll", EntryPoint = "__GetWeight")]
        private static extern IntPtr GetWeightPtr();

        public static String __GetWeight()
        {
            return Marshal.PtrToStringAnsi(GetWeightPtr());
        }

        /// <summary>
        /// The StringBuilder's buffer goes to the driver, and its capacity must be large enough for
        /// what the driver writes.
        /// </summary>
        [DllImport("SensorDll.dll", EntryPoint = "__GetWeightEx")]
        private static extern Boolean GetWeightExNative(StringBuilder ret);

        /// <summary>
        /// The ref modifier never replaces the caller's builder. The driver writes into the same
        /// instance, which holds the text after the call.
        /// </summary>
        public static Boolean __GetWeightEx(ref StringBuilder ret)
        {
            return GetWeightExNative(ret);
        }

        [DllImport("SensorDll.dll")]
        public static extern Boolean  __Weight(String Id);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __SetUnitValue(UInt16 value, String Id);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __Zero(String Id);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __Tare(String Id);

        /// <summary>
        /// Any delegate instance can be passed, and it is marshalled as a function pointer. It must
        /// stay referenced while the driver may call back through it.
        /// </summary>
        [DllImport("SensorDll.dll")]
        public static extern void __SetCallBackFunc(String funcId, Delegate funcInfo);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __ChangeProtocol(UInt16 value);

        [DllImport("SensorDll.dll", EntryPoint = "__EnumUsbDeviceStr")]
        private static extern Boolean EnumUsbDeviceStrNative(StringBuilder devs);

        /// <summary>
        /// Works the same way as __GetWeightEx: the device list is written into the caller's
        /// builder, whose capacity must already be large enough.
        /// </summary>
        public static Boolean __EnumUsbDeviceStr(ref StringBuilder devs)
        {
            return EnumUsbDeviceStrNative(devs);
        }

        [DllImport("SensorDll.dll")]
        public static extern Boolean __SetCommMode(UInt16 iMode);

        [DllImport("SensorDll.dll")]
        public static extern Boolean __SetUsbDeviceStr(String sDev);

        [DllImport("SensorDll.dll", EntryPoint = "__udeWeight")]
        private static extern IntPtr udeWeightPtr();

        /// <summary>
        /// Reads the driver's string through its pointer, the same way __GetWeight does.
        /// </summary>
        public static String __udeWeight()
        {
            return Marshal.PtrToStringAnsi(udeWeightPtr());
        }

        //重量
        public delegate void IS1Info(String status, String sign, String Weight, String fUnit, int flag);

        /// <summary>
        /// Parameter order and types must match what the driver passes when it invokes the
        /// callback.
        /// </summary>
        public delegate void SensorInfo(Double NetWeight, Double Tare, Double Grossweight, int Mode, int DecimalDigit,int UnitChar, int OldAd, int FilterAd, int ZeroAd, int WeightAd, int flag);
    }














}
