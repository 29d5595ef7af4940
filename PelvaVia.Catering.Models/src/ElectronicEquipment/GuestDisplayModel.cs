namespace PelvaVia.Catering.Models.ElectronicEquipment
{
    /// <summary>
    /// Customer display settings; port and baud rate are kept as strings and need parsing before a
    /// serial port is opened.
    /// </summary>
    public class GuestDisplayModel
    {
        /// <summary>
        /// 副屏品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 副屏型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 副屏端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// 副屏波特率
        /// </summary>
        public string BaudRate { get; set; }
    }
}
