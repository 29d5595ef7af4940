/*
 * Request to mark an ordered dish as given free. It names the applicant, the authorizer, the
 * reason and the give type.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class GiveRemarkRequestsClass
    {
        /// <summary>
        /// count, czcount and isAll are public fields, not properties, and each starts at 0.
        /// </summary>
        public double count = 0;
        public double czcount = 0;
        public int isAll = 0;
        public int freeFlag { get; set; }//是否赠送
        public string billdetailedId { get; set; }//赠送菜品id
        public string freeUser { get; set; }//申请赠送者编号
        public string remark { get; set; }//赠送理由
        public string grantUser { get; set; }//授权赠送者编号
        public int freetype {get;set;}//赠送类型 1 开台码赠送 2菜品单赠送 3单个餐份赠送
        public int fatherrcid { get; set; }//菜品的父评级id
    }
}
