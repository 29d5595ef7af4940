using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 广告列表
    /// </summary>
    public class GetAdvertisingReturnsClass
    {
        //广告路径集合
        public List<String> imglist { get; set; }

        //轮播速度
        public int speed { get; set; }

        //是否显示第三方二维码
        public int billshowflag { get; set; }

    }
}
