/*
 * Carries one report row about a dish: category and counter names, dish number and name, unit,
 * counts and prices, weighing fields and several ids and flags; it has no behaviour, so all
 * meaning comes from whoever fills it.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public class getReports
    {
        public string ossFileName { get; set; }

        public string fatherrcname { get; set; }

        public string fatherrcno { get; set; }

        public string rcname { get; set; }

        public string storecategoryname { get; set; }

        public string dishesno { get; set; }

        public string dishesname { get; set; }

        public string dnname { get; set; }

        public double count { get; set; }

        public double avgprice { get; set; }

        public double price { get; set; }

        public int isnoweighing { get; set; }

        public double czcount { get; set; }

        public double counta { get; set; }

        public int isweight { get; set; }

        public int dnid { get; set; }

        public int dishesid { get; set; }

        /// <summary>
        /// practiceid is a string here, unlike the int ids beside it, so it is set and read as
        /// text, not as a number.
        /// </summary>
        public string  practiceid { get; set; }

        public int changnameflag { get; set; }

        public int storecategoryid { get; set; }

        public int datasource { get; set; }

        public int packageflag { get; set; }  
        
        public int checkXiaoJi { get; set; }   
    }
}
