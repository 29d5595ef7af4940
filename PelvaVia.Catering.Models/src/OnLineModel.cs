/*
 * Adds five members to ApiModel; the ints read 0 and the strings null until set.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class OnLineModel : ApiModel
    {
	    public int clear { get; set; }
	    public string cleardataString { get; set; }
	    public string paydate { get; set; }
	    public int schemaOMP { set; get; }
	    public int registerFlag { set; get; }

    }
}
