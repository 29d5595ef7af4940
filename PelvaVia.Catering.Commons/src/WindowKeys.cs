/*
 * Builds a lookup from text shortcut names to WinForms Keys values, so a name read as text can be
 * turned into a key to compare with keyboard input. Each instance fills its own dictionary in the
 * constructor, and GetWindowKeys reads from it by exact name. The map holds 91 entries: "None", F1
 * to F12, the 26 letters alone, and the 26 letters combined with Alt and with Ctrl.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelvaVia.Catering.Commons
{
    public class WindowKeys
    {
        /// <summary>
        /// The field is public and mutable, so callers can add or replace entries. Adding a name
        /// that is already present throws ArgumentException.
        /// </summary>
        public Dictionary<string, Keys> ShortCutDic = new Dictionary<string, Keys>();
        public WindowKeys()
        {
            // "None" is given Keys.F1, so it resolves to the same key as "F1".
            this.ShortCutDic.Add("None", Keys.F1);
            // Function keys are stored without modifier flags, so they match only unmodified
            // presses.
            this.ShortCutDic.Add("F1", Keys.F1);
            this.ShortCutDic.Add("F2", Keys.F2);
            this.ShortCutDic.Add("F3", Keys.F3);
            this.ShortCutDic.Add("F4", Keys.F4);
            this.ShortCutDic.Add("F5", Keys.F5);
            this.ShortCutDic.Add("F6", Keys.F6);
            this.ShortCutDic.Add("F7", Keys.F7);
            this.ShortCutDic.Add("F8", Keys.F8);
            this.ShortCutDic.Add("F9", Keys.F9);
            this.ShortCutDic.Add("F10", Keys.F10);
            this.ShortCutDic.Add("F11", Keys.F11);
            this.ShortCutDic.Add("F12", Keys.F12);

            // Plain letters carry no modifier flag. A press of A with Shift, Ctrl or Alt held has
            // different KeyData and will not equal these values.
            this.ShortCutDic.Add("A", Keys.A);
            this.ShortCutDic.Add("B", Keys.B);
            this.ShortCutDic.Add("C", Keys.C);
            this.ShortCutDic.Add("D", Keys.D);
            this.ShortCutDic.Add("E", Keys.E);
            this.ShortCutDic.Add("F", Keys.F);
            this.ShortCutDic.Add("G", Keys.G);
            this.ShortCutDic.Add("H", Keys.H);
            this.ShortCutDic.Add("I", Keys.I);
            this.ShortCutDic.Add("J", Keys.J);
            this.ShortCutDic.Add("K", Keys.K);
            this.ShortCutDic.Add("L", Keys.L);
            this.ShortCutDic.Add("M", Keys.M);
            this.ShortCutDic.Add("N", Keys.N);
            this.ShortCutDic.Add("O", Keys.O);
            this.ShortCutDic.Add("P", Keys.P);
            this.ShortCutDic.Add("Q", Keys.Q);
            this.ShortCutDic.Add("R", Keys.R);
            this.ShortCutDic.Add("S", Keys.S);
            this.ShortCutDic.Add("T", Keys.T);
            this.ShortCutDic.Add("U", Keys.U);
            this.ShortCutDic.Add("V", Keys.V);
            this.ShortCutDic.Add("W", Keys.W);
            this.ShortCutDic.Add("X", Keys.X);
            this.ShortCutDic.Add("Y", Keys.Y);
            this.ShortCutDic.Add("Z", Keys.Z);

            // Each value combines the letter code with the Alt modifier flag by bitwise OR. That
            // is the form KeyEventArgs.KeyData takes when Alt and the letter are pressed together.
            this.ShortCutDic.Add("Alt+A", Keys.A | Keys.Alt);
            this.ShortCutDic.Add("Alt+B", Keys.B | Keys.Alt);
            this.ShortCutDic.Add("Alt+C", Keys.C | Keys.Alt);
            this.ShortCutDic.Add("Alt+D", Keys.D | Keys.Alt);
            this.ShortCutDic.Add("Alt+E", Keys.E | Keys.Alt);
            this.ShortCutDic.Add("Alt+F", Keys.F | Keys.Alt);
            this.ShortCutDic.Add("Alt+G", Keys.G | Keys.Alt);
            this.ShortCutDic.Add("Alt+H", Keys.H | Keys.Alt);
            this.ShortCutDic.Add("Alt+I", Keys.I | Keys.Alt);
            this.ShortCutDic.Add("Alt+J", Keys.J | Keys.Alt);
            this.ShortCutDic.Add("Alt+K", Keys.K | Keys.Alt);
            this.ShortCutDic.Add("Alt+L", Keys.L | Keys.Alt);
            this.ShortCutDic.Add("Alt+M", Keys.M | Keys.Alt);
            this.ShortCutDic.Add("Alt+N", Keys.N | Keys.Alt);
            this.ShortCutDic.Add("Alt+O", Keys.O | Keys.Alt);
            this.ShortCutDic.Add("Alt+P", Keys.P | Keys.Alt);
            this.ShortCutDic.Add("Alt+Q", Keys.Q | Keys.Alt);
            this.ShortCutDic.Add("Alt+R", Keys.R | Keys.Alt);
            this.ShortCutDic.Add("Alt+S", Keys.S | Keys.Alt);
            this.ShortCutDic.Add("Alt+T", Keys.T | Keys.Alt);
            this.ShortCutDic.Add("Alt+U", Keys.U | Keys.Alt);
            this.ShortCutDic.Add("Alt+V", Keys.V | Keys.Alt);
            this.ShortCutDic.Add("Alt+W", Keys.W | Keys.Alt);
            this.ShortCutDic.Add("Alt+X", Keys.X | Keys.Alt);
            this.ShortCutDic.Add("Alt+Y", Keys.Y | Keys.Alt);
            this.ShortCutDic.Add("Alt+Z", Keys.Z | Keys.Alt);

            // The Ctrl entries are built the same way with the Control flag. No entry combines
            // Ctrl with Alt or Shift.
            this.ShortCutDic.Add("Ctrl+A", Keys.A | Keys.Control);
            this.ShortCutDic.Add("Ctrl+B", Keys.B | Keys.Control);
            this.ShortCutDic.Add("Ctrl+C", Keys.C | Keys.Control);
            this.ShortCutDic.Add("Ctrl+D", Keys.D | Keys.Control);
            this.ShortCutDic.Add("Ctrl+E", Keys.E | Keys.Control);
            this.ShortCutDic.Add("Ctrl+F", Keys.F | Keys.Control);
            this.ShortCutDic.Add("Ctrl+G", Keys.G | Keys.Control);
            this.ShortCutDic.Add("Ctrl+H", Keys.H | Keys.Control);
            this.ShortCutDic.Add("Ctrl+I", Keys.I | Keys.Control);
            this.ShortCutDic.Add("Ctrl+J", Keys.J | Keys.Control);
            this.ShortCutDic.Add("Ctrl+K", Keys.K | Keys.Control);
            this.ShortCutDic.Add("Ctrl+L", Keys.L | Keys.Control);
            this.ShortCutDic.Add("Ctrl+M", Keys.M | Keys.Control);
            this.ShortCutDic.Add("Ctrl+N", Keys.N | Keys.Control);
            this.ShortCutDic.Add("Ctrl+O", Keys.O | Keys.Control);
            this.ShortCutDic.Add("Ctrl+P", Keys.P | Keys.Control);
            this.ShortCutDic.Add("Ctrl+Q", Keys.Q | Keys.Control);
            this.ShortCutDic.Add("Ctrl+R", Keys.R | Keys.Control);
            this.ShortCutDic.Add("Ctrl+S", Keys.S | Keys.Control);
            this.ShortCutDic.Add("Ctrl+T", Keys.T | Keys.Control);
            this.ShortCutDic.Add("Ctrl+U", Keys.U | Keys.Control);
            this.ShortCutDic.Add("Ctrl+V", Keys.V | Keys.Control);
            this.ShortCutDic.Add("Ctrl+W", Keys.W | Keys.Control);
            this.ShortCutDic.Add("Ctrl+X", Keys.X | Keys.Control);
            this.ShortCutDic.Add("Ctrl+Y", Keys.Y | Keys.Control);
            this.ShortCutDic.Add("Ctrl+Z", Keys.Z | Keys.Control);
        }

        /// <summary>
        /// Lookup uses the dictionary's default comparer, which is case-sensitive. "f1" or "ctrl+a"
        /// is therefore not found.
        /// </summary>
        public Keys GetWindowKeys(string keyName )
        {
            // An unknown name throws KeyNotFoundException, and a null name throws
            // ArgumentNullException; no default key is returned.
            return this.ShortCutDic[keyName];
        }
        
    }
}
