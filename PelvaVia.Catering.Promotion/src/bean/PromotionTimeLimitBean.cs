/*
 * Holds a promotion's time restriction in two separate forms: an encoded rule string and a list of
 * start/end pairs. Each has a get/set pair.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionTimeLimitBean
    {
        public string timeLimit { get; set; }			//时间限制		  时间限制的规则 [hour=周几-周几 具体时间-具体时间&hour=周几-周几 #具体时间-具体时间]
        /// <summary>
        /// The structured pairs are not parsed from timeLimit or written back to it, so the two can
        /// disagree if only one is set.
        /// </summary>
        public TimeLimitListItemBean[] timeLimitList { get; set; }		//时间限制列表

        public string getTimeLimit()
        {
            return timeLimit;
        }

        public void setTimeLimit(string timeLimit)
        {
            this.timeLimit = timeLimit;
        }

        public TimeLimitListItemBean[] getTimeLimitList()
        {
            return timeLimitList;
        }

        public void setTimeLimitList(TimeLimitListItemBean[] timeLimitList)
        {
            this.timeLimitList = timeLimitList;
        }
    }
}
