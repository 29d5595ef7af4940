/*
 * Two serializable shapes nest here. A Remarkgroups holds a list of Remarks, and each Remarks
 * entry keeps both its own order and a groupOrder.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{    
    [Serializable]
    public class Remarks
    {
        public int dnid { get; set; }
        public string dnno { get; set; }
        public string dnname { get; set; }
        public int remarkid { get; set; }
        public int order { get; set; }
        public int groupOrder { get; set; }
    }

    [Serializable]
    public class Remarkgroups
    {
        public int groupid { get; set; }
        public string remarktypename { get; set; }
        public int selectflag { get; set; }
        public int selectcount { get; set; }
        public string backcolor { get; set; }
        public int order { get; set; }
        /// <summary>
        /// The class never creates this list, so it is null until assigned and callers must test it
        /// before iterating.
        /// </summary>
        public List<Remarks> remarks { get; set; }

    }
}
