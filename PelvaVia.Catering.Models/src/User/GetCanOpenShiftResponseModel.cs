using System.Collections.Generic;

namespace PelvaVia.Catering.Models.User
{
    /// <summary>
    /// openShifts may be null when no shifts are returned, so callers should check before
    /// iterating.
    /// </summary>
    public class GetCanOpenShiftResponseModel
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public int epId { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string epName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 可切换的班次列表
        /// </summary>
        public List<int> openShifts { get; set; }
    }
}
