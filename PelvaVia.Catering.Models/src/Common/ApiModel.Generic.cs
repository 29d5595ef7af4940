/*
 * Adds a typed list payload to the common ApiModel response fields.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Common
{
    public class ApiModel<T> : ApiModel
    {
        public List<T> list { get; set; }
    }
}
