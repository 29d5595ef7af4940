/*
 * One time window, held as start and end strings. It is used in the timeLimitList arrays of
 * PromotionBean and PromotionTimeLimitBean, and no format or start-before-end order is checked.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class TimeLimitListItemBean
    {
        public string start { get; set; }
        public string end { get; set; }

        public string getStart()
        {
            return start;
        }

        public void setStart(string start)
        {
            this.start = start;
        }

        public string getEnd()
        {
            return end;
        }

        public void setEnd(string end)
        {
            this.end = end;
        }
    }
}
