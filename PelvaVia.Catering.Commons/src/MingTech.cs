/*
 * Declares bindings into the native mwrf32.dll as static externs, grouped in two classes: common
 * and mifareone. No managed logic runs here. Each call goes straight to the exported function of
 * the same name. The DLL is loaded on the first call, not at startup, so a missing DLL or entry
 * point only shows up as an exception at that call. Byte buffers are passed as pointers to the
 * array's first element, so callers must size them for whatever the native side writes.
 */
using System;
using System.Runtime.InteropServices;

namespace MingTech
{
    /// <summary>
    /// Bindings for the Mingwah card reader driver mwrf32.dll: device functions.
    /// </summary>
    public class common
    {
        [DllImport("mwrf32.dll")]
        public static extern int rf_init(Int16 port, int baud);

        [DllImport("mwrf32.dll")]
        public static extern short rf_beep(int icdev, int msec);

        [DllImport("mwrf32.dll")]
        public static extern short rf_load_key(int icdev, int mode, int secnr, [MarshalAs(UnmanagedType.LPArray)] byte[] keybuff);

        [DllImport("mwrf32.dll")]
        public static extern short a_hex([MarshalAs(UnmanagedType.LPArray)] byte[] asc, [MarshalAs(UnmanagedType.LPArray)] byte[] hex, int len);

        [DllImport("mwrf32.dll")]
        public static extern short hex_a([MarshalAs(UnmanagedType.LPArray)] byte[] hex, [MarshalAs(UnmanagedType.LPArray)] byte[] asc, int len);
    }

    /// <summary>
    /// Bindings for mwrf32.dll: Mifare One card functions.
    /// </summary>
    public class mifareone
    {
        [DllImport("mwrf32.dll")]
        public static extern short rf_card(int icdev, int mode, out UInt32 snr);

        [DllImport("mwrf32.dll")]
        public static extern short rf_reset(int icdev, int msec);

        [DllImport("mwrf32.dll")]
        public static extern short rf_request(int icdev, int mode, out UInt16 tagtype);

        [DllImport("mwrf32.dll")]
        public static extern short rf_anticoll(int icdev, int bcnt, out UInt32 snr);

        [DllImport("mwrf32.dll")]
        public static extern short rf_select(int icdev, UInt32 snr, out byte size);

        [DllImport("mwrf32.dll")]
        public static extern short rf_authentication(int icdev, int mode, int secnr);

        /// <summary>
        /// Out parameters are filled by the native function. Each short return value is handed back
        /// unchanged for the caller to check.
        /// </summary>
        [DllImport("mwrf32.dll")]
        public static extern short rf_read(int icdev, int blocknr, [MarshalAs(UnmanagedType.LPArray)] byte[] databuff);
    }
}
