using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Table
{
   /// <summary>
   /// Response to opening a table. It carries both the id and the number form of the new bill, and
   /// both the name and the number of the table.
   /// </summary>
   public class OpenTableModel:ApiModel
    {
        /// <summary>
       ///  账单编号
        /// </summary>
       public string billid { get; set; }
        /// <summary>
       /// 桌台名称
        /// </summary>
       public string tablename { get; set; }
        /// <summary>
       ///  账单no
        /// </summary>
       public string billno { get; set; }
        /// <summary>
       /// 桌台编号
        /// </summary>
       public string tableno { get; set; }
    }
}
