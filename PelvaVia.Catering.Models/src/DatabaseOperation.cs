/*
 * Extends ApiModel with one latestdate value kept as a string.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class DatabaseOperation: ApiModel
    {
        public string latestdate { get; set; }

    }
}
