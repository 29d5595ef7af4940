/*
 * A serializable wrapper around a single int, datatype, with no logic.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class ExceptionalPrinterType
    {
        public int datatype { get; set; }
    }
}
