/*
 * Data-only record of one configured printer: its identifiers, number and name, brand and port
 * settings, paper type, host computer address, order and several short flag fields.
 */
using System;
namespace WinPrintSrv
{
   public class PrinterDevice
    {
       public Guid fdc_pdguid { get; set; }

       public int fdi_ognid { get; set; }

       public string fdc_pdno { get; set; }

       public string fdc_pdname { get; set; }

       public int fdi_printbrand { get; set; }

       public int fdi_porttype { get; set; }

       public string fdc_port { get; set; }

       public int fdi_papertype { get; set; }

       public short fdb_notice { get; set; }

       public string fdc_computerip { get; set; }

       public short fdb_isnostatus { get; set; }

       public Guid fdi_bypdid { get; set; }

       public short fdb_status { get; set; }

       public int fdi_order { get; set; }
    }
}
