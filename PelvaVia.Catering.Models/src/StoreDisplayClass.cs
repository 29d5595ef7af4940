/*
 * Holds an integer id, a category number and name, and an integer order, as plain serializable
 * auto-properties.
 */
using System;


namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class StoreDisplayClass
    {
        public int id { get; set; }
        public string storecategoryno { get; set; }
        public string storecategoryname { get; set; }
        public int order { get; set; }
    }
}
