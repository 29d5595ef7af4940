using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
   /// <summary>
   /// Shortcut key list for the whole process. It is null until loaded.
   /// </summary>
   public static class InitQuickKeyStaticLists
    {
       /// <summary>
       /// 快捷键保存集合
       /// </summary>
       public static List<InitQuickKeyStatics> InitQuickKeyStaticList { get; set; }
    }

   /// <summary>
   /// One shortcut binding: the function, its key value, the key and the modifier names.
   /// </summary>
   public  class InitQuickKeyStatics
   {

       /// <summary>
       /// 功能名称
       /// </summary>
       public string functionName { get; set; }

       /// <summary>
       /// 按键值
       /// </summary>
       public string pvno { get; set; }

       /// <summary>
       /// 快捷按键
       /// </summary>
       public string quickkeys { get; set; }

       /// <summary>
       /// 快捷按键名称
       /// </summary>
       public string keymodifiers { get; set; }

   }
}
