/*
 * Serializable record of one table event with an id, a table number, a group string, a time, a
 * user id and a deviceame string, each stored unchanged behind a get/set property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class tabledirtyturnclean
    {
        private int? _tabledtcid;
        private string _tableno;
        /// <summary>
        /// group is a contextual keyword only inside query expressions, so it works as a member
        /// name here without an @ prefix.
        /// </summary>
        private string _group;
        private DateTime? _time;
        private int? _useepid;
        /// <summary>
        /// The field and property are spelled deviceame; serializers matching by name use that
        /// exact spelling.
        /// </summary>
        private string _deviceame;

        /// <summary>
        /// tabledtcid 
        /// </summary>
        public int? tabledtcid
        {
            set { _tabledtcid = value; }
            get { return _tabledtcid; }
        }
        /// <summary>
        /// tableno 
        /// </summary>
        public string tableno
        {
            set { _tableno = value; }
            get { return _tableno; }
        }
        /// <summary>
        /// group 
        /// </summary>
        public string group
        {
            set { _group = value; }
            get { return _group; }
        }
        /// <summary>
        /// time 
        /// </summary>
        public DateTime? time
        {
            set { _time = value; }
            get { return _time; }
        }
        /// <summary>
        /// useepid 
        /// </summary>
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        /// <summary>
        /// deviceame
        /// </summary>
        public string deviceame
        {
            set { _deviceame = value; }
            get { return _deviceame; }
        }
    }
}
