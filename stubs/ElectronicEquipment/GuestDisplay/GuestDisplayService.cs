// Stand-in for the customer display (pole display on a serial port) of the device library ElectronicEquipment,
// whose driver and vendor protocol can't be had here. No display is attached, so nothing is shown.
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

        public void Init()
        {
        }

        public void SendData(string data)
        {
        }

        public void Dispose()
        {
        }
    }
}
