/*
 * Event data for a pressed calculator key: its text and key kind, set once in the constructor and
 * exposed through read-only properties.
 */
namespace PelvaVia.Catering.WpfControls
{
    using System;

    /// <summary>
    /// 键盘-
    /// </summary>
    public class CalculatorArgs : EventArgs
    {
        #region Fields (2)

        private CalculatorKeyType _keyType;

        private string _num;

        #endregion Fields

        #region Constructors (1)

        public CalculatorArgs(string num, CalculatorKeyType keyType)
        {
            _num = num;
            _keyType = keyType;
        }

        #endregion Constructors

        #region Properties (2)

        public CalculatorKeyType KeyType
        {
            get { return _keyType; }
        }

        /// <summary>
        /// Raw Tag text of the pressed key, for example "5", "del" or ".".
        /// </summary>
        public string Num
        {
            get { return _num; }
        }

        #endregion Properties
    }
}
