// Stand-in for the enrolment calls of the fingerprint reader's vendor SDK (device library
// ElectronicEquipment), which the fingerprint settings window (024 FingerprintSettingControl, Add)
// uses: comparing two scans, merging three scans into one template, and encoding a template.
// Like Identify in FingerprintService, scans are compared byte for byte.
using System;
using System.Linq;

namespace ElectronicEquipment.Fingerprint
{
    public static class FingerprintEnrolment
    {
        /// <summary>
        /// 1 when the two scans are of the same finger, 0 when not.
        /// </summary>
        public static int Match(this FingerprintService service, byte[] template, byte[] data)
        {
            return template != null && data != null && template.SequenceEqual(data) ? 1 : 0;
        }

        /// <summary>
        /// The template made from three scans of one finger, its length in len; null when the
        /// scans are not of one finger.
        /// </summary>
        public static byte[] Merge(this FingerprintService service, byte[] data1, byte[] data2, byte[] data3, ref int len)
        {
            if (service.Match(data1, data2) != 1 || service.Match(data1, data3) != 1)
            {
                return null;
            }
            len = data1.Length;
            return data1.ToArray();
        }

        /// <summary>
        /// The first len bytes of the template, in Base64.
        /// </summary>
        public static string ByteToBase64(this FingerprintService service, byte[] data, int len)
        {
            return Convert.ToBase64String(data, 0, len);
        }
    }
}
