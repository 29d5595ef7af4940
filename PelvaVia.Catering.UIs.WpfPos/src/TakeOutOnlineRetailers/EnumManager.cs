namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// Codes of the takeaway (eco) orders, as the order lists of this folder read them.
    /// </summary>
    public class EnumManager
    {
        /// <summary>
        /// 外卖平台: the order's source, the numbers the order list maps to the same platform names.
        /// </summary>
        public enum TakeoutFoodPlatform
        {
            Traffic = 2,
            WeChat = 3,
            Baidu = 5,
            mtddwm = 9,
            byhyxmyyzfb = 10,
            Home_delivery = 11,
            StrDalberex = 86
        }

        /// <summary>
        /// 退单确认: the atype sent back for a refund request (the full-order popup sends 18 同意 / 22 拒绝).
        /// </summary>
        public enum backConfirmStates
        {
            同意 = 18,
            拒绝 = 22
        }
    }

    /// <summary>
    /// Return code of the API: Normal is the success code "0".
    /// </summary>
    public enum ReturnCode
    {
        Normal = 0
    }
}
