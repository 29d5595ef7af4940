/*
 * Table merge request: the main table, the tables merged into it, and codes for the plate type and
 * the verification mode.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
	public class MergeTableClass
	{
		public string epno { get;set;}
		public string tableno{ get;set;}
		public List<string> mergetablenolist{ get;set;}
        public int isplot { get; set; }
        public int type { get; set; }//1.号牌编号 2.埋牌编号
        public int gathermode { get; set; }//1、拍照上传验证码2、拍照上传二维码3、输入验证码
    }
}
