/*
 * Polls an RFID tag reader through a native library and passes each tag it reads to subscribers as
 * a status code plus '@'-separated fields. IntelligenceTypeInfrastructure starts a background loop
 * that, every 1.5 seconds, asks IntelligenceDiskCommons for a tag using the first entry of
 * Public.intelligenceTypeList and raises DoGetIntelligenceWorkEvent when the text is non-blank.
 * IntelligenceDiskCommons wraps the native connect, read, write and close calls, and acts only
 * when the settings have brands == 1 and bdTypes == 1. The shared flag Public.intelligencetypeInit
 * ties these together: IntelligenceDiskInit sets it to 1 on success, and reads return data only
 * after that.
 */
using PelvaVia.Catering.Commons;
using System.Threading.Tasks;
using System.Threading;
using System;
using intelligenceTypeLibrary;
using System.Text;
using Pelvavia.Catering.Infrastructure.Packages.IntelligenceTypeLibrary;

namespace Pelvavia.Catering.Infrastructure.Packages.IntelligenceTypeLibrary
{
    public class IntelligenceTypeInfrastructure
    {
        /// <summary>
        /// Raised from the background polling task, so handlers run on that task's thread rather
        /// than the constructing thread.
        /// </summary>
        public event _DoGetIntelligenceWorkEvent DoGetIntelligenceWorkEvent;

        /// <summary>
        /// Public and created per instance; the polling loop reads through this object.
        /// </summary>
        public IntelligenceDiskCommons intelligenceDiskCommons = new IntelligenceDiskCommons();

        public IntelligenceTypeInfrastructure ()
        {
            // Each construction can start its own polling loop, so every call to the provider
            // factory while the flag is 0 adds another loop.
            GetIntelligenceDiskTimerVoid();
        }

        private void GetIntelligenceDiskTimerVoid()
        {
            // The loop starts only while the device is not yet initialized. Until
            // IntelligenceDiskInit sets the flag to 1, each tick still runs but the read returns
            // an empty builder.
            if (Public.intelligencetypeInit == 0)
            {
                WebUtils.WriteLog("GetIntelligenceTimerVoid-Public.intelligencetypeInit", "OK");
                Task.Factory.StartNew (() => 
                {
                    while(true){
                        Thread.Sleep(1500);
                        // Reads are skipped while Public.isWriteRFTagBool is true, so a write and
                        // a read never go to the reader in the same tick.
                        if(!Public.isWriteRFTagBool){
                            GetIntelligenceDiskTimerTick();
                        }
                    }
                });
            }
        }

        private void GetIntelligenceDiskTimerTick()
        {
            try
            {
                // With no subscriber the reader is not queried at all, so no tag is consumed.
                if (DoGetIntelligenceWorkEvent != null)
                {
                    StringBuilder sb = intelligenceDiskCommons.GetIntelligenceDiskTryReadRFTag(Public.intelligenceTypeList[0]);
                    if (!string.IsNullOrEmpty(sb.ToString().Trim()))
                    {
                        WebUtils.WriteLog("智盘Read：", sb.ToString().Trim());
                        // The status passed is always 0. The untrimmed text is split, so "A@B"
                        // gives ["A", "B"], and any trailing whitespace stays in the last element.
                        DoGetIntelligenceWorkEvent.Invoke(0, sb.ToString().Split('@'));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public delegate void _DoGetIntelligenceWorkEvent(int status, string[] data);
    }
}


namespace intelligenceTypeLibrary
{
    public sealed class IntelligenceDiskCommons
    {
        /// <summary>
        /// -100 marks that no native call has produced a result yet; IntelligenceDiskDisPose resets
        /// it to this value.
        /// </summary>
        private int statusInt = -100;

        //初始化
        public int IntelligenceDiskInit(PelvaVia.Catering.Models.Returns.getIntelligenceTypeClass getIntelligenceTypeCls)
        {
            try
            {   //1: 智盘
                if (getIntelligenceTypeCls.brands == 1)
                {   //1: 青盘
                    if (getIntelligenceTypeCls.bdTypes == 1)
                    {
                        // Skips reconnecting when a previous call already succeeded and set the
                        // flag to 1.
                        if (Public.intelligencetypeInit == 0)
                        {
                            int opType = 0;
                            if (getIntelligenceTypeCls.porttype != 0) {  //com
                                opType = 1;  //串口
                            }
                            else {  //usb
                                opType = 2;
                            }

                            // The IP and port bytes are passed for both port types. porttype 0 is
                            // USB and 1-9 select serial, whose COM name is built from porttype
                            // (porttype 3 gives "com3"). The frame format "8E1" is fixed.
                            statusInt = IntelligenceDiskDllImport.InitRFIDConn(opType, System.Text.Encoding.Default.GetBytes("192.168.0.222"), System.Text.Encoding.Default.GetBytes("9909"), System.Text.Encoding.Default.GetBytes("com" + getIntelligenceTypeCls.porttype.ToString()), System.Text.Encoding.Default.GetBytes(getIntelligenceTypeCls.portbaudrate.ToString()), System.Text.Encoding.Default.GetBytes("8E1"));
                            // A native result of 0 means the connection opened. Setting the shared
                            // flag to 1 lets the polling loop start returning tag data.
                            if (statusInt == 0)
                            {
                                Public.intelligencetypeInit = 1;
                            }
                            else
                            {
                                Public.intelligencetypeInit = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // When the settings do not match, or the device is already initialized, no native call
            // runs and the last stored status is returned, which is -100 if nothing has run yet.
            return statusInt;

        }

        //循环读取卡号        
        public StringBuilder GetIntelligenceDiskTryReadRFTag(PelvaVia.Catering.Models.Returns.getIntelligenceTypeClass getIntelligenceTypeCls)
        {
            // The method never returns null; an empty builder means no tag, wrong settings, no
            // initialization or a failed native call.
            StringBuilder sbData = new StringBuilder();
            try
            {   //1: 智盘
                if (getIntelligenceTypeCls.brands == 1)
                {   //1: YPZ
                    if (getIntelligenceTypeCls.bdTypes == 1)
                    {
                        try
                        {
                            // Reads happen only after a successful IntelligenceDiskInit.
                            if (Public.intelligencetypeInit == 1)
                            {
                                sbData = IntelligenceDiskDllImport.TryReadRFTag();
                                // Whitespace-only text from the reader is normalized to an empty
                                // builder, so callers can test for emptiness alone.
                                if (string.IsNullOrEmpty(sbData.ToString().Trim())) {
                                    sbData = new StringBuilder();
                                }                                                                    
                            }
                        }
                        catch
                        {
                            sbData = new StringBuilder();
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                sbData = new StringBuilder();
            }
            return sbData;
        }

        //循环写入卡信息
        public StringBuilder SetIntelligenceDiskTryWriteRFTag(PelvaVia.Catering.Models.Returns.getIntelligenceTypeClass getIntelligenceTypeCls, byte[] data)
        {
            // Unlike the read, writing does not check the init flag. Unmatched brands yield an
            // empty builder, while failures and an unmatched bdTypes yield a fixed user message
            // instead of native output.
            StringBuilder sbData = new StringBuilder();
            try
            {   //1: 智盘
                if (getIntelligenceTypeCls.brands == 1)
                {   //1: YPZ
                    if (getIntelligenceTypeCls.bdTypes == 1)
                    {
                        try
                        {
                            sbData = IntelligenceDiskDllImport.TryWriteRFTag(data);                            
                        }
                        catch 
                        {
                            sbData.Append("请重新写卡");
                        }                                            
                    }
                    else {
                        sbData.Append("智盘未选择型号，请检查设置");
                    }
                }
            }
            catch (Exception ex)
            {
                sbData.Append("智盘初始化失败，请检查设置");
            }
            return sbData;
        }

        //退出
        public int IntelligenceDiskDisPose(PelvaVia.Catering.Models.Returns.getIntelligenceTypeClass getIntelligenceTypeCls)
        {
            // Resetting first means any failure or unmatched setting returns -100 rather than an
            // earlier status.
            statusInt = -100;
            try
            {   //1: 智盘
                if (getIntelligenceTypeCls.brands == 1)
                {   //1: YPZ
                    if (getIntelligenceTypeCls.bdTypes == 1)
                    {
                         statusInt = IntelligenceDiskDllImport.Dis_pose();                       
                    }                    
                }                
            }
            catch (Exception ex)
            {
                
            }
            return statusInt;
        }
    }

    /// <summary>
    /// P/Invoke bindings into ReadRfid.dll using stdcall. Byte arrays are passed as pointers to
    /// their data, and the native text results are marshaled into StringBuilder objects.
    /// </summary>
    class IntelligenceDiskDllImport
    {
        [System.Runtime.InteropServices.DllImport("ReadRfid.dll", EntryPoint = "InitRFIDConn", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int InitRFIDConn(int optype, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] ip, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] port, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] com, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] rate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] opframe);

        [System.Runtime.InteropServices.DllImport("ReadRfid.dll", EntryPoint = "TryReadRFTag", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern StringBuilder TryReadRFTag();

        [System.Runtime.InteropServices.DllImport("ReadRfid.dll", EntryPoint = "TryWriteRFTag", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern StringBuilder TryWriteRFTag([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[] Dishstr);

        [System.Runtime.InteropServices.DllImport("ReadRfid.dll", EntryPoint = "Dis_pose", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int Dis_pose();
    }    

    /// <summary>
    /// Creates a fresh instance each time, and each construction may start a new polling loop as
    /// described above.
    /// </summary>
    public class IntelligenceTypeInfrastructureProvide
    {
        public static IntelligenceTypeInfrastructure getIntelligenceTypeInfrastructure()
        {
            return  new IntelligenceTypeInfrastructure();
        }
    }
}
