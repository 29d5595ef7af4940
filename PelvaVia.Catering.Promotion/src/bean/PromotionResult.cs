/*
 * Bundles the outcome of promotion evaluation: one RuleExecutorResult per entry in promotions,
 * plus a summary of totals. Nothing here computes the summary from the list.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionResult
    {
        public List<RuleExecutorResult> promotions { get; set; }
        /// <summary>
        /// This is null until set, and it is not updated when promotions changes.
        /// </summary>
        public PromotionResultSummaryBean summary { get; set; }

        public List<RuleExecutorResult> getPromotions()
        {
            return promotions;
        }

        public void setPromotions(List<RuleExecutorResult> promotions)
        {
            this.promotions = promotions;
        }

        public PromotionResultSummaryBean getSummary()
        {
            return summary;
        }

        public void setSummary(PromotionResultSummaryBean summary)
        {
            this.summary = summary;
        }
    }
}
