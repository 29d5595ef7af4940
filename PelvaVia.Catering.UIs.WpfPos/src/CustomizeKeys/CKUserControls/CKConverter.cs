/*
 * Translates between the shortcut key names stored for a user and the symbols shown on screen:
 * ToSymbol turns Add, Minus, Star, Division and Dot into a symbol, and ToKeyName maps those
 * symbols back.
 */
namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    public class CKConverter
    {
        /// <summary>
        /// 数据库快捷键转为可显示符号
        /// </summary>
        /// <param name="keyname">快捷键名</param>
        public static string ToSymbol(string keyname)
        {
            // Any name outside the five cases, including null, is returned unchanged, so ordinary
            // keys such as letters pass straight through.
            switch (keyname)
            {
                case "Add":
                    keyname = "+";
                    break;
                case "Minus":
                    keyname = "—";
                    break;
                case "Star":
                    keyname = "*";
                    break;
                case "Division":
                    keyname = "/";
                    break;
                case "Dot":
                    keyname = ".";
                    break;
            }
            return keyname;
        }
        /// <summary>
        /// 可显示符号转为数据库快捷键
        /// </summary>
        /// <param name="symbol">可显示符号</param>
        public static string ToKeyName(string symbol)
        {
            switch (symbol)
            {
                case "+":
                    symbol = "Add";
                    break;
                // Only this exact dash character, which ToSymbol produces for Minus, maps back to
                // Minus; an ASCII hyphen is returned as it is.
                case "—":
                    symbol = "Minus";
                    break;
                case "*":
                    symbol = "Star";
                    break;
                case "/":
                    symbol = "Division";
                    break;
                case ".":
                    symbol = "Dot";
                    break;
            }
            return symbol;
        }
    }
}
