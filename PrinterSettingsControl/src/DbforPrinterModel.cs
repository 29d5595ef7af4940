using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PrinterSettingsControl
{
    /// <summary>
    /// Service reply carrying the printer list alongside the ApiModel status fields.
    /// </summary>
    public class DbforprinterServiceModel: ApiModel
    {
        public List<printerdevice> printerdevices { get; set; }
    }
    public class printerdevice
    {
        public int operationtype { get; set; }  // 0-读取
        public string pdguid { get; set; }    //打印机GUID标识
        public int ognid { get; set; }   //打印机分配(0:所有门店 ognid： 门店ID)（充许为0）
        public string ognname { get; set; }   //打印机所属门店（充许为空）
        public string pdno { get; set; }   //编号
        public string pdname { get; set; }  //名称
        /// <summary>
        /// Several type codes share meanings in the note above (10 appears twice), so go by the
        /// values the service actually sends.
        /// </summary>
        public int pdtype { get; set; }  //厨打打印机类型 0-吧台打印机 1-大厨普通打印机 2-大厨打菜打印机 3-标识打印机 4-客用打印机 5-传菜打印机 6-营业打印机 10-备餐打印机 11-打包打印机 10-营业  20，发票打印 
        public int printbrand { get; set; }
        public string printbrandname { get; set; }

        public int porttype { get; set; }  //打印机口类型 0-LPT1 1-COM 2-USB(注:网卡打印机口类型被剥离)
        public string porttypename { get; set; }

        public string port { get; set; }  //端口号 或 网卡打印机的IP地址和端口号  例:20/192.168.1.222:9100
        public int baudrate { get; set; }  //波特率
        /// <summary>
        /// Values are model codes, not millimetres; both 0 and 110 stand for 57.5mm paper.
        /// </summary>
        public int papertype { get; set; } //纸张型号 76-79.5mm; 88-82.5mm; 120-80mm; 0和110-57.5mm; 118-58mm; 180-210mm  0-57.5 76-79.5mm 88-82.5mm 118-58mm 120-80mm  180-210mm

        public int notice { get; set; }  // 1-打印通知营业信息
        
        public string bypdid { get; set; }    //被关联的打印机GUID
        public string bypdname { get; set; }  // 被关联打印机名称

        /// <summary>
        /// Note the inverted sense: 0 means disabled and -1 means normal.
        /// </summary>
        public int status { get; set; }  //0--停用 -1--正常
        public int order { get; set; }   //顺序号
        public int isdownload { get; set; }  //rxml下载模式:0实时
        /// <summary>
        /// Matched against the IP of the online socket to judge isnostatus.
        /// </summary>
        public string computerip { get; set; }  //guid所属电脑IP 和 isnostatus字段的在线scoket的 ip 进行匹配
        public int isnostatus { get; set; }  //socket连接 稳定性 判断：0:不稳定 1:稳定 
        public int zhitaiflag { get; set; }  //云上小票机是直台打印机或主打印机  0值台  1：主​打印机
        public int yujie_printbackdishes { get; set; }      //打印退菜 1:是 0:否   买单
        public int jiezhang_printbackdishes { get; set; }   //打印退菜 1:是 0:否   结账
        public int yujie_printcategorysub { get; set; }//1.将同一菜品类别下的菜品打印在一起
        public int jiezhang_printcategorysub { get; set; }//1.将同一菜品类别下的菜品打印在一起
    }
}
