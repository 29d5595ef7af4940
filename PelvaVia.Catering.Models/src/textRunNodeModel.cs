/*
 * Carries eight strings, Str1 to Str8, each null until set, with no logic.
 */
namespace PelvaVia.Catering.Models
{
	 public class textRunNodeModel
	{
		public string Str1{set;get;}
		public string Str2{set;get;}
		public string Str3{set;get;}
		public string Str4{set;get;}
		public string Str5{set;get;}
		public string Str6{set;get;}
		public string Str7{set;get;}
		public string Str8{set;get;}
	}
}
