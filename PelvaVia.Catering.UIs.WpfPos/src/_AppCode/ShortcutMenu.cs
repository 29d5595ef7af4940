namespace PelvaVia.Catering.UIs.WpfPos._AppCode
{
    /// <summary>
    /// Holds which shortcut menu window is current as a process-wide static, so every caller shares
    /// one value.
    /// </summary>
    public class ShortcutMenu
    {
        /// <summary>当前快捷菜单</summary>
        /// <returns>
        /// <para>1为快捷菜单1,2为快捷菜单2,3为快捷菜单3</para>
        /// </returns>
        public static int CurrentShortcutMenuWindow { get; set; }

        /// <summary>The windows reached from the shortcut menu, by their item number in Infrastructure_ShortcutMenuControl.</summary>
        public enum WindowName
        {
            ReportsWin = 9
        }

        /// <summary>The business windows' shortcut-menu numbers ("6-交班").</summary>
        public static class BusinessShortcutMenuWindow
        {
            public const int HandoverWindow = 6;
        }
    }
}
