/*
 * Declares FuncKeysConfig, a public class with no fields or methods.
 */
using System.Windows;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys
{
        public class FuncKeysConfig {


        }
}
