namespace PelvaVia.Catering.Models.ElectronicEquipment
{
    /// <summary>
    /// Electronic scale settings; the IP is kept as text.
    /// </summary>
    public class ElectronicEquipmentModel
    {
        /// <summary>
        /// 电子称品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 电子称型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 电子称IP
        /// </summary>
        public string Ip { get; set; }
    }
}
