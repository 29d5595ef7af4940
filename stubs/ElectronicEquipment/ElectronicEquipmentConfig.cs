// Stand-in for the settings holder of the device library ElectronicEquipment (not shipped with this code):
// the POS sets the devices' settings here at start (ServiceWindow: customer display from the GuestDisplay
// app setting; BasicsStaticInformationClass: the fingerprint reader the server assigns to this till, which
// it reads back). No device is attached, so the device services read none of them.
using PelvaVia.Catering.Models.ElectronicEquipment;

namespace ElectronicEquipment.Config
{
    public static class ElectronicEquipmentConfig
    {
        /// <summary>
        /// The fingerprint reader of this till; null when none is assigned.
        /// </summary>
        public static ElectronicEquipmentModel FingerprintConfig { get; set; }

        /// <summary>
        /// The customer display (pole display) on a serial port; null when none is switched on.
        /// </summary>
        public static GuestDisplayModel GuestDisplayConfig { get; set; }
    }
}
