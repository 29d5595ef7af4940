/*
 * Carries three strings, Str1 to Str3, with no logic.
 */
namespace PelvaVia.Catering.Models
{
	 public class MsgRunNodeModel
	{
		public string Str1{set;get;}
		public string Str2 { set; get; }
		public string Str3 { set; get; }
	}
}
