namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// Named values the menus pass as plain ints.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// How a window is opened: staffMealMode is the staff-meal sale (SettleAccountsKCMain's MainFunctionType and
        /// DishesMenu_Load's last argument, 0, where fast food passes 1); backlist is reverse checkout (MainControlWindow's
        /// shortcut-menu number 4, "4-反结").
        /// </summary>
        public enum saleType
        {
            staffMealMode = 0,
            backlist = 4
        }

        /// <summary>
        /// accreditTypeFlag of AuthorizationWindow: 1 is the authorization by a supervisor's password/card.
        /// </summary>
        public enum iAccreditType
        {
            PermissionPasswordAuthorization = 1
        }

        /// <summary>
        /// The reminder's icon for a refusal (MoreShortcutMenuWindow's missing-right notices).
        /// SimpleReminder takes the number as its close time, so error keeps its default 2 seconds.
        /// </summary>
        public enum UserIcon
        {
            error = 2
        }
    }
}
