/*
 * Collects the result of checking all of a rule's trigger conditions against an order: a matched
 * flag, the matched quantities, how many times the rule matched, and per-condition detail. It is
 * the input that RuleExecutor.execByGroup takes alongside the dish list.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class TriggerAllMatchedInfo
    {
        /// <summary>
        /// The flag is private and reached only through isMatched and setMatched. It defaults to
        /// false until set.
        /// </summary>
        private bool _isMatched;
        public List<IDictionary<String, double>> matchedItems { get; set; }  // 规则匹配到的项目有几个
        // 如触发规则为:1.消费满100元；2.购买2份A菜品
        // 用户点了3份A菜品，总价220元（一份A菜品价值20）
        // 那么触发规则会匹配到,[{money:220},{A:3}]

        public double matchedTimes { get; set; } // 规则被匹配到的次数

        /// <summary>
        /// Each entry is a TriggerMatchedInfo that pairs one trigger entry with the quantities and
        /// dishes it matched.
        /// </summary>
        public List<TriggerMatchedInfo> triggerMatchedInfoList { get; set; }

        /// <summary>
        /// This reports only the stored flag. It is not derived from matchedItems or matchedTimes.
        /// </summary>
        public bool isMatched()
        {
            return _isMatched;
        }

        public void setMatched(bool matched)
        {
            this._isMatched = matched;
        }

        public List<IDictionary<String, double>> getMatchedItems()
        {
            return matchedItems;
        }

        public void setMatchedItems(List<IDictionary<String, double>> matchedItems)
        {
            this.matchedItems = matchedItems;
        }

        public double getMatchedTimes()
        {
            return matchedTimes;
        }

        public void setMatchedTimes(double matchedTimes)
        {
            this.matchedTimes = matchedTimes;
        }

        public List<TriggerMatchedInfo> getTriggerMatchedInfoList()
        {
            return triggerMatchedInfoList;
        }

        public void setTriggerMatchedInfoList(List<TriggerMatchedInfo> triggerMatchedInfoList)
        {
            this.triggerMatchedInfoList = triggerMatchedInfoList;
        }
    }

}
