namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 特殊操作备注框数据
    /// </summary>
   public static class DishesOperationRemarkFromcls
    {
       /// <summary>
       /// 赠送备注
       /// </summary>
       public static string DishesOperationremarkZeng { get; set; }

       /// <summary>
       /// 退菜备注
       /// </summary>
       public static string DishesOperationremarkback { get; set; }

       /// <summary>
       /// 显示退菜数量
       /// </summary>
       public static double DishesOperationremarkbackAllCountFlag { get; set; }

       /// <summary>
       /// 区分权限级别9:111菜品赠送-1:外卖配送员-2:外卖打包员-3:服务员查看营业数据-4:服务员交接班-5:交接班的账单,6:交 接班的消费,7:交接班的预定,8:交接班资金管理和日结账-9:菜品赠送,10:菜品退菜,11:菜品免单,12:菜品签批,1 3:账单打折,14:账单赠送,15:账单签批,16:账单退款,17:账单反结账,18:账单改账,19:账单挂账,20:反结账取消挂账,21:账单换单,22:账单作 废整单,23:账单改价,24:账单取消单底支付方式,25:账单免台位费,26:反账取消移动支付,27:删除账单等操作时输入的权限密码,28:菜品退菜 时选择的退菜原因,29：账单退款时选择的退款原因,30:授权账单作废整单退菜时，选择作废原因
       /// </summary>
       public static int DishesOperationFunctionTypeFlag { get; set; }


       /// <summary>
       /// 权限授权给谁
       /// </summary>
       public static string DishesOperationremarkgrantUser { get; set; }
    }
}
