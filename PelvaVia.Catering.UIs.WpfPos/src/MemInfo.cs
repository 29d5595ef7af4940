/*
 * Plain data holder for one member's display details (name, number, phone, grade text and a
 * numeric grade id), exposed as settable properties with no logic of its own.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class MemInfo
    {
        public string memberName
        {
            get;
            set;
        }
        public string memberNo
        {
            get;
            set;
        }
        public string memberPhone
        {
            get;
            set;
        }
        public string memberGrade
        {
            get;
            set;
        }
        /// <summary>
        /// Long-typed companion to memberGrade; nothing in this class links the two values, so
        /// callers must keep them consistent.
        /// </summary>
        public long memberGrideId
        {
            get;
            set;
        }
    }
}
