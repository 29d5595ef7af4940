/*
 * Holds one promotion rule as a plain data object: which shops and members it covers, when it is
 * active, what triggers it and what it grants. Each value is a public auto-property with a
 * matching get/set method pair that reads and writes that same property, so callers can use either
 * form and see the same value. Member, price and time limits appear twice: once as the nested
 * beans member, price_limit and time_limit, and once as flat fields on this class. No code here
 * copies values between the two, and the class does no validation, parsing or defaulting.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Promotion.bean.ruledata;

namespace PelvaVia.Catering.Promotion.bean
{
    /// <summary>
    /// T is the element type of the payload list in type_data.ruleData, so one bean class can carry
    /// different rule data, for example PriceRuleDataBean or NumberRuleDataBean. T has no
    /// constraint.
    /// </summary>
    public class PromotionBean<T>
    {
        public int pid { get; set; }
        public int business_id { get; set; }
        public int brand_id { get; set; }
        /// <summary>
        /// Shop identifiers are strings while business_id and brand_id are ints, and nothing here
        /// converts between the two forms.
        /// </summary>
        public string[] shop_ids { get; set; }
        public string rule_name { get; set; }
        public string rule_tag { get; set; }
        /// <summary>
        /// These nested restriction beans are null until set, because nothing in this class creates
        /// them.
        /// </summary>
        public PromotionMemberBean member { get; set; }
        public PromotionPriceLimitBean price_limit { get; set; }
        /// <summary>
        /// start_time and end_time are raw strings with no enforced format, so any parsing or date
        /// comparison is up to the caller.
        /// </summary>
        public string start_time { get; set; }
        public string end_time { get; set; }
        /// <summary>
        /// Day numbers pass through unchanged. No range, order or duplicate check is made here.
        /// </summary>
        public int[] days_of_week { get; set; }
        public PromotionTimeLimitBean time_limit { get; set; }
        public string trigger { get; set; }
        /// <summary>
        /// Each entry carries data, conditions and dishes slots, and the condition checks read them
        /// from here. The array is returned by reference, so edits through it change this bean.
        /// </summary>
        public TriggerDataBean[] trigger_data { get; set; }
        /// <summary>
        /// These int codes have no named constants in this class, so their meanings live in the
        /// code that reads them.
        /// </summary>
        public int trigger_mode { get; set; }
        public int rule_continue { get; set; }
        /// <summary>
        /// type is the rule kind as a string, while type_data carries its own type string. Nothing
        /// here forces the two to agree.
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// This holds the rule payloads whose element type is T, so its list shape depends on how
        /// the bean was constructed.
        /// </summary>
        public PromotionTypeDataBean<T> type_data { get; set; }
        public int sort { get; set; }
        public int status { get; set; }
        public int source { get; set; }
        /// <summary>
        /// Audit timestamps are kept as strings. A non-null deleted_at has no effect inside this
        /// class.
        /// </summary>
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string deleted_at { get; set; }			//删除时间

        public string Updatetime { get; set; }			//修改时间
        /// <summary>
        /// The fields from memberLimit through timeLimitList mirror PromotionMemberBean,
        /// PromotionPriceLimitBean and PromotionTimeLimitBean but are separate storage. For
        /// example, setting member.memberLimit leaves this memberLimit unchanged.
        /// </summary>
        public string memberLimit { get; set; }			//会员限制
        public string[] memberList { get; set; }		    //会员列表
        /// <summary>
        /// limitPrice is an int while cartPrice is a string, so only cartPrice can hold a
        /// fractional amount such as 12.5. Any comparison must parse it first.
        /// </summary>
        public int limitPrice { get; set; }			//消费价格
        public string cartPrice { get; set; }				//菜品金额
        public string priceDish { get; set; }				//菜品列表
        public string[] limitDishes { get; set; }		    //限制菜品列表

        public string timeLimit { get; set; }				//时间限制
        /// <summary>
        /// These are the same kind of start/end pairs as time_limit.timeLimitList, but stored
        /// independently of it and of the timeLimit string.
        /// </summary>
        public TimeLimitListItemBean[] timeLimitList { get; set; }		//时间限制列表

        public int role_rank { get; set; } //会员卡等级限制
 
        /// <summary>
        /// The get/set pairs below add no logic. Each getter returns the stored value or reference,
        /// and each setter overwrites it with whatever is passed, including null.
        /// </summary>
        public int getPid()
        {
            return pid;
        }

        public void setPid(int pid)
        {
            this.pid = pid;
        }

        public int getBusiness_id()
        {
            return business_id;
        }

        public void setBusiness_id(int business_id)
        {
            this.business_id = business_id;
        }

        public int getBrand_id()
        {
            return brand_id;
        }

        public void setBrand_id(int brand_id)
        {
            this.brand_id = brand_id;
        }

        /// <summary>
        /// This returns the stored array itself rather than a copy, so a caller that changes an
        /// element changes this bean.
        /// </summary>
        public string[] getShop_ids()
        {
            return shop_ids;
        }

        public void setShop_ids(string[] shop_ids)
        {
            this.shop_ids = shop_ids;
        }

        public string getRule_name()
        {
            return rule_name;
        }

        public void setRule_name(string rule_name)
        {
            this.rule_name = rule_name;
        }

        public string getRule_tag()
        {
            return rule_tag;
        }

        public void setRule_tag(string rule_tag)
        {
            this.rule_tag = rule_tag;
        }

        public PromotionMemberBean getMember()
        {
            return member;
        }

        public void setMember(PromotionMemberBean member)
        {
            this.member = member;
        }

        public PromotionPriceLimitBean getPrice_limit()
        {
            return price_limit;
        }

        public void setPrice_limit(PromotionPriceLimitBean price_limit)
        {
            this.price_limit = price_limit;
        }

        public string getStart_time()
        {
            return start_time;
        }

        public void setStart_time(string start_time)
        {
            this.start_time = start_time;
        }

        public string getEnd_time()
        {
            return end_time;
        }

        public void setEnd_time(string end_time)
        {
            this.end_time = end_time;
        }

        public int[] getDays_of_week()
        {
            return days_of_week;
        }

        public void setDays_of_week(int[] days_of_week)
        {
            this.days_of_week = days_of_week;
        }

        public PromotionTimeLimitBean getTime_limit()
        {
            return time_limit;
        }

        public void setTime_limit(PromotionTimeLimitBean time_limit)
        {
            this.time_limit = time_limit;
        }

        public string getTrigger()
        {
            return this.trigger;
        }

        public void setTrigger(string trigger)
        {
            this.trigger = trigger;
        }

        public TriggerDataBean[] getTrigger_data()
        {
            return trigger_data;
        }

        public void setTrigger_data(TriggerDataBean[] trigger_data)
        {
            this.trigger_data = trigger_data;
        }

        public int getTrigger_mode()
        {
            return trigger_mode;
        }

        public void setTrigger_mode(int trigger_mode)
        {
            this.trigger_mode = trigger_mode;
        }

        public int getRule_continue()
        {
            return rule_continue;
        }

        public void setRule_continue(int rule_continue)
        {
            this.rule_continue = rule_continue;
        }

        public string getType()
        {
            return type;
        }

        public void setType(string type)
        {
            this.type = type;
        }

        /// <summary>
        /// This returns the same PromotionTypeDataBean instance, so adding to its ruleData list
        /// through this getter modifies the rule held here.
        /// </summary>
        public PromotionTypeDataBean<T> getType_data()
        {
            return type_data;
        }

        public void setType_data(PromotionTypeDataBean<T> type_data)
        {
            this.type_data = type_data;
        }

        public int getSort()
        {
            return sort;
        }

        public void setSort(int sort)
        {
            this.sort = sort;
        }

        public int getStatus()
        {
            return status;
        }

        public void setStatus(int status)
        {
            this.status = status;
        }

        public int getSource()
        {
            return source;
        }

        public void setSource(int source)
        {
            this.source = source;
        }

        public string getCreated_at()
        {
            return created_at;
        }

        public void setCreated_at(string created_at)
        {
            this.created_at = created_at;
        }

        public string getUpdated_at()
        {
            return updated_at;
        }

        public void setUpdated_at(string updated_at)
        {
            this.updated_at = updated_at;
        }

        public string getDeleted_at()
        {
            return deleted_at;
        }

        public void setDeleted_at(string deleted_at)
        {
            this.deleted_at = deleted_at;
        }

        public string getUpdatetime()
        {
            return Updatetime;
        }

        public void setUpdatetime(string updatetime)
        {
            this.Updatetime = updatetime;
        }

        public string getMemberLimit()
        {
            return memberLimit;
        }

        public void setMemberLimit(string memberLimit)
        {
            this.memberLimit = memberLimit;
        }

        public string[] getMemberList()
        {
            return memberList;
        }

        public void setMemberList(string[] memberList)
        {
            this.memberList = memberList;
        }

        public int getLimitPrice()
        {
            return limitPrice;
        }

        public void setLimitPrice(int limitPrice)
        {
            this.limitPrice = limitPrice;
        }

        public string getCartPrice()
        {
            return cartPrice;
        }

        public void setCartPrice(string cartPrice)
        {
            this.cartPrice = cartPrice;
        }

        public string getPriceDish()
        {
            return priceDish;
        }

        public void setPriceDish(string priceDish)
        {
            this.priceDish = priceDish;
        }

        public string[] getLimitDishes()
        {
            return limitDishes;
        }

        public void setLimitDishes(string[] limitDishes)
        {
            this.limitDishes = limitDishes;
        }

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

        /// <summary>
        /// role_rank defaults to 0 when never set. This class gives no special meaning to 0.
        /// </summary>
        public int getRole_rank()
        {
            return role_rank;
        }

        public void setRole_rank(int role_rank)
        {
            this.role_rank = role_rank;
        }
    }
}
