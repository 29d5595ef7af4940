using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Fingerprint
{
    /// <summary>
    /// 指纹责任区返回参数Model
    /// </summary>
    public class FingerprintListResponseModel :  ApiModel<FingerprintList_Info>
    {
        /// <summary>
        /// 当前页（交班查班不用管这些参数）
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 总共多少页（交班查班不用管这些参数）
        /// </summary>
        public int totalPage { get; set; }
        /// <summary>
        /// 总共多少数据（交班查班不用管这些参数）
        /// </summary>
        public int totalSize { get; set; }
    }

    /// <summary>
    /// 指纹列表返回Model
    /// </summary>
    public class FingerprintList_Info
    {
        /// <summary>
        /// 员工数量
        /// </summary>
        public int totalNum { get; set; }
        /// <summary>
        /// 已录指纹数量
        /// </summary>
        public int enterNum { get; set; }
        /// <summary>
        /// 未录指纹数量
        /// </summary>
        public int notEnterNum { get; set; }
        /// <summary>
        /// 信息列表
        /// </summary>
        public List<FingerprintList_Info_List> fingerPrintLists { get; set; }
    }

    /// <summary>
    /// 指纹信息
    /// </summary>
    public class FingerprintList_Info_List
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public int epid { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string epname { get; set; }
        /// <summary>
        /// 责任区
        /// </summary>
        public string pgname { get; set; }
        /// <summary>
        /// 指纹数量
        /// </summary>
        public int fingerPrintCount { get; set; }
        /// <summary>
        /// 指纹请求返回实体
        /// </summary>
        public List<FingerprintList_Info_List_Fingerprint> fingerPrints { get; set; }
    }

    /// <summary>
    /// 指纹实体
    /// </summary>
    public class FingerprintList_Info_List_Fingerprint
    {
        /// <summary>
        /// 指纹ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 员工ID
        /// </summary>
        public int epid { get; set; }
        /// <summary>
        /// 指纹串
        /// </summary>
        public string fingerprint { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno { get; set; }
    }
}
