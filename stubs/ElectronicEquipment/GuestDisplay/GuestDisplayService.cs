// Stand-in for the customer display (pole display on a serial port) of the device library ElectronicEquipment,
// whose driver and vendor protocol can't be had here. No display is attached: Init takes the settings from
// ElectronicEquipmentConfig.GuestDisplayConfig and SendData keeps the last text shown.
using System;

namespace ElectronicEquipment.GuestDisplay
{
    public class GuestDisplayService : IDisposable
    {
        private static readonly GuestDisplayService instance = new GuestDisplayService();

        public static GuestDisplayService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Whether Init found settings; SendData shows nothing before.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// The text last shown on the display.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Opens the display set in ElectronicEquipmentConfig.GuestDisplayConfig.
        /// </summary>
        public void Init()
        {
            IsOpen = ElectronicEquipmentConfig.GuestDisplayConfig != null;
        }

        /// <summary>
        /// Shows the amount (text) on the display.
        /// </summary>
        public void SendData(string data)
        {
            if (IsOpen)
            {
                Text = data;
            }
        }

        public void Dispose()
        {
            IsOpen = false;
            Text = null;
        }
    }
}
