namespace PrintHelper
{
    /// <summary>
    /// State of a printer as the print service reads and shows it (the grid's status column holds
    /// its name).
    /// </summary>
    public enum NetPrinterStatus
    {
        Unknown = 0,
        Ready,
        Printing,
        Closed,
        CoverOpen,
        PaperEmpty,
        Error,
        Normal,
        NotPaper,
        Offline,
        Opened,
        Servering,
        ToaodPaper,
        Warning,
        WriteError
    }

    /// <summary>
    /// How a printer is reached; the numbers are the porttype values of the printer settings
    /// (1 serial, 2 network, 3 parallel, 4 driver). Each has two names, both used by the service.
    /// </summary>
    public enum PrinterPortType
    {
        ComPrinter = 1,
        COM = 1,
        NetPrinter = 2,
        IPPort = 2,
        Lpt = 3,
        LPT = 3,
        Driver = 4,
        Drive = 4
    }

    /// <summary>
    /// Printer makes (printbrand) whose status is read with their own commands; the numbers are
    /// those of the service's factory list (0 佳博 4000 series, 7/8 思普瑞特, 9–13 佳博 label
    /// printers, 14 芯烨).
    /// </summary>
    public enum PosPrintFactory
    {
        工控通用4000串口 = 0,
        佰钦打印机 = 7,
        BQPOS100 = 8,
        金贝打印机 = 9,
        金贝JB250 = 10,
        JB271P = 11,
        JB291P = 12,
        JB290P = 13,
        芯烨打印机 = 14
    }

    /// <summary>
    /// State of a parallel-port printer.
    /// </summary>
    public enum LptPrinterStatus
    {
        Ready = 0,
        Printing = 1,
        Closed = 2
    }
}
