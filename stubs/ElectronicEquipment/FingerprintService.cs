// Stand-in for the fingerprint reader of the device library ElectronicEquipment (a USB reader
// and its vendor SDK, which can't be had here). No reader is attached, so doWorkEvent is never
// raised; templates are held in memory and Identify matches them byte for byte. Start has no reader
// to open; Dispose drops the templates.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElectronicEquipment.Fingerprint
{
    /// <summary>
    /// Raised when the reader has taken a print: the image, the template bytes and how many of them are valid.
    /// </summary>
    public delegate void FingerprintWorkHandler(Bitmap image, byte[] data, int len);

    public class FingerprintService
    {
        private static readonly FingerprintService instance = new FingerprintService();
        private readonly Dictionary<int, byte[]> templates = new Dictionary<int, byte[]>();

        public static FingerprintService Instance
        {
            get { return instance; }
        }

        public event FingerprintWorkHandler doWorkEvent;

        public void Start()
        {
        }

        public void Dispose()
        {
            templates.Clear();
        }

        /// <summary>
        /// Empties the template store.
        /// </summary>
        public void Clear()
        {
            templates.Clear();
        }

        /// <summary>
        /// Stores a template under a local id (1, 2, …).
        /// </summary>
        public void Add(byte[] template, int id)
        {
            templates[id] = template;
        }

        public byte[] Base64ToByte(string base64)
        {
            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// The local id whose template matches the print, or 0 when none does.
        /// </summary>
        public int Identify(byte[] data)
        {
            foreach (var item in templates)
            {
                if (item.Value != null && data != null && item.Value.SequenceEqual(data))
                {
                    return item.Key;
                }
            }
            return 0;
        }
    }
}
