namespace PrintFormat
{
    /// <summary>
    /// Font settings for one column, held as plain strings that the printer format matches exactly
    /// and case-sensitively; unrecognised values fall back to normal-size Chinese text in black.
    /// </summary>
    public class PrintFont
    {
        private bool mIsDefault;
        /// <summary>
        /// Use default setting
        /// </summary>
        public bool IsDefault
        {
            get { return mIsDefault; }
            set { mIsDefault = value; }
        }
        private string mFontSize;
        /// <summary>
        /// <para>CONST_NORMAL</para>
        /// <para>SIZE_2HEIGHT</para>
        /// <para>SIZE_2WIDTH</para>
        /// <para>SIZE_2HEIGHT_2WIDTH</para>
        /// </summary>
        public string FontSize { get { return mFontSize; } set { mFontSize = value; } }
        private string mFontColor;
        /// <summary>
        /// <para>CONST_BLACK = "COLOR_BLACK";</para>
        /// <para>CONST_RED =  "COLOR_RED";</para>
        /// </summary>
        public string FontColor { get { return mFontColor; } set { mFontColor = value; } }
        private string mFontType;
        /// <summary>
        /// <para>==MUST HAVE OPTION==</para>
        /// <para>TYPE_CN_NORMAL(default)</para>
        /// <para>TYPE_EN_HEI</para>
        /// <para>TYPE_EN_NORMAL</para>
        /// <para>TYPE_BC_NORMAL</para>
        /// <para>TYPE_BC_NUMBER</para>
        /// <para>IF you set to "TYPE_BC_NORMAL" "TYPE_BC_NUMBER" please set value in fontsize</para>
        /// </summary>
        public string FontType { get { return mFontType; } set { mFontType = value; } }
        public PrintFont()
        {
            mIsDefault = true;
            // These defaults equal that fallback, so a new font prints the same as an unrecognised
            // one.
            mFontSize = "SIZE_NORMAL";
            mFontType = "TYPE_CN_NORMAL";
            mFontColor = "COLOR_BLACK";
        }

        public PrintFont(bool aIsDefault, string aFontSize, string aFontType, string aFontColor)
        {
            mIsDefault = aIsDefault;
            mFontSize = aFontSize;
            mFontType = aFontType;
            mFontColor = aFontColor;
        }
        /// <summary>
        /// Copy a new Printfont class, this constructor is used to prevent the col font link to template font.
        /// </summary>
        /// <returns></returns>
        public PrintFont Copy()
        {
            // Every field is a bool or an immutable string, so this member copy shares nothing
            // that an edit could change through the template font.
            PrintFont aPFont = new PrintFont();
            aPFont.mIsDefault = this.IsDefault;
            aPFont.FontColor = this.FontColor;
            aPFont.FontSize = this.FontSize;
            aPFont.FontType = this.FontType;
            return aPFont;
        }
    }

}
