/*
 * Applies tiered quantity deals: each rule data entry pairs a required quantity with a price, and
 * the rule type decides whether that price is a fixed price, an amount off or a percentage kept.
 * Tiers are sorted largest quantity first, and execByGroup applies a tier while every matched
 * group still has enough untaken units. Unless the trigger repeats by promotion, it stops after
 * the first success. Each application adds a cloned line to the promo list and records the taken
 * quantity on the original dish. Afterwards the lines are written back into allDishes, splitting
 * an original dish when only part of it was promoted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.trigger;
using PelvaVia.Catering.Promotion.utils;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	public class QuantityDiscountRuleExecutor<T> : BaseRuleExecutor<T>
	{
		private const string KEY = "amount_discount";

		private const int PROMO_TYPE = 1;

		private const string EXEC_TYPE_FIXED_PRICE = "fixed_price";

		private const string EXEC_TYPE_DISCOUNT_PRICE = "discount_price";

		private const string EXEC_TYPE_PERCENTAGE_OFF = "percentage_off";

		private const string EXEC_BY_SUBTOTAL = "by_subtotal";
		public QuantityDiscountRuleExecutor(PromotionBean<T> promotionBean) : base(promotionBean)
		{
        }
        /// <summary>
        /// Sorts rule data by numeric quantity, largest first, and a quantity that fails to parse
        /// counts as 0. The tier lookups below depend on this order to return the largest reachable
        /// tier.
        /// </summary>
        protected void reOrderRuleData()
        {
            ruleData.setRuleData(Enumerable.ToList(Enumerable.OrderByDescending(ruleData.getRuleData(), delegate (T t)
            {
                double ruleNum;
                double.TryParse((t as NumberRuleDataBean).getNum(), out ruleNum);
                return ruleNum;
            })));
        }
		/// <summary>
		/// Sums the untaken quantity of the listed dishes and returns the first tier quantity that
		/// sum reaches, or 0 if none. For example, tiers 5, 3, 2 with 4 untaken return 3.
		/// </summary>
		public double calcGroupUntakenForAny(List<string> dishnos, List<DishesBean> allDishList, double expectedNum)
		{

			double takenNum = 0.0;
			foreach (DishesBean dish in allDishList)
			{
				if (in_array(dish.getDishesno(), dishnos))
				{
					takenNum += getUntakenNum(dish);
				}
			}


			foreach (T item in ruleData.getRuleData())
			{
				if (item is NumberRuleDataBean)
				{
					NumberRuleDataBean r = item as NumberRuleDataBean;
					if (takenNum >= double.Parse(r.getNum()))
					{
						return double.Parse(r.getNum());
					}
				}
			}
			return 0.0;

		}
		/// <summary>
		/// Returns the number of the first listed dish that alone has at least expectedNum untaken,
		/// or null when none does.
		/// </summary>
		public string calcGroupUntakenForFix(List<string> dishnos, List<DishesBean> allDishList, double expectedNum)
		{
			foreach (DishesBean dish in allDishList)
			{
				if (in_array(dish.getDishesno(), dishnos) && getUntakenNum(dish) >= expectedNum)
				{
					return dish.getDishesno();
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the first tier whose quantity the given untaken total reaches, or null. After
		/// reOrderRuleData this is the largest such tier.
		/// </summary>
		protected NumberRuleDataBean getExpectedRule(double allUntakenNum)
		{
			NumberRuleDataBean expectedRule = null;
			foreach (T item in ruleData.getRuleData())
			{
				NumberRuleDataBean rule = item as NumberRuleDataBean;
				if (allUntakenNum >= double.Parse(rule.getNum()))
				{
					expectedRule = rule;
					rule.getNum();
					break;
				}
			}
			return expectedRule;
		}
		public override RuleExecutorResult execByGroup(List<DishesBean> allDishes, TriggerAllMatchedInfo matchedInfo)
		{
			double promoDiscountPrice = 0.0;
			double promoTotalPrice = 0.0;
			double takenNum = 0.0;
			List<DishesBean> promoDishes = new List<DishesBean>();
			// Sorting comes first so tiers are tried largest quantity first.
			reOrderRuleData();
			// Callers get null, not an empty result, when nothing in allDishes is untaken.
			if (getAllUntakenNum(allDishes) <= 0.0)
			{
				return null;
			}
			// Counts while-loop passes across all tiers. Past 30, each remaining tier stops at its
			// first pass.
			int breakCode = 0;
			foreach (T rule in ruleData.getRuleData())
			{
				NumberRuleDataBean item = rule as NumberRuleDataBean;
				double promoNumPerRule = double.Parse(item.getNum());
				// Once anything has been applied, only MODE_REPEAT_BY_PROMOTION lets a smaller
				// tier apply as well.
				if ((promoDishes.Count > 0 || promoDiscountPrice > 0.0) && promotionInfo.getTrigger_mode() != TriggerConst.MODE_REPEAT_BY_PROMOTION)
				{
					break;
				}
				while (true)
				{
					double flagCanEnoughTimes = 1.0;
					// A tier applies only when every matched group has at least the tier quantity
					// untaken; one short group ends this tier.
					foreach (Dictionary<string, double> buyDict in matchedInfo.getMatchedItems())
					{
						List<string> dishnos = new List<string>();
						foreach (KeyValuePair<string, double> pair in buyDict)
						{
							dishnos.Add(pair.Key);
						}
						double groupUntaken = getAllUntakenNumByGroup(buyDict, allDishes);

						if (groupUntaken < promoNumPerRule)
						{
							flagCanEnoughTimes = 0.0;
							break;
						}
					}
					// The single-application check is repeated here, so outside repeat mode a tier
					// applies at most once.
					if (flagCanEnoughTimes == 0.0 || ((promoDishes.Count > 0 || promoDiscountPrice > 0.0) && promotionInfo.getTrigger_mode() != TriggerConst.MODE_REPEAT_BY_PROMOTION))
					{
						break;
					}
					breakCode++;
					if (breakCode > 30)
					{
						break;
					}
					foreach (IDictionary<string, double> matched in matchedInfo.getMatchedItems())
					{
						double hasMatched = 0.0;
						foreach (KeyValuePair<string, double> pair in matched)
						{
							// hasMatched counts units taken from this group in the current pass,
							// and once it reaches the tier quantity the group's remaining dishes
							// are left alone.
							if (hasMatched >= promoNumPerRule)
							{
								break;
							}
							string _dishno = pair.Key;
							double matchedNum = pair.Value;
							DishesBean bean = getDishesItemByDishesNo(allDishes, _dishno);
							// Prices go on a clone so each application becomes its own promo line,
							// while the original bean only accumulates taken and promo quantities.
							DishesBean promoDate = (DishesBean)bean.Clone();
							double promoDiscountPriceAfterRule = ArithHelper.fenToYuan(item.getPrice(), 2);
							double usenum = promoNumPerRule;
							if (promoDiscountPriceAfterRule < 0.0)
							{
								promoDiscountPriceAfterRule = 0.0;
							}
							// remainNum is what the dish has not yet had promoted, so a fully
							// promoted dish is skipped.
							double remainNum = promoDate.getCount() - promoDate.getPromoNum();
							if (usenum > remainNum)
							{
								usenum = remainNum;
							}
							if (usenum <= 0.0)
							{
								continue;
							}
							// Takes the smallest of the matched quantity, what the tier still
							// needs and remainNum. For example, tier 3 with 1 already taken,
							// matched 4 and remain 5 takes 2.
							double _takenNum = ((matchedNum > promoNumPerRule - hasMatched) ? (promoNumPerRule - hasMatched) : matchedNum);
							if (_takenNum > remainNum)
							{
								_takenNum = remainNum;
							}
							hasMatched += _takenNum;
							bean.setLocalTakenNum(bean.getLocalTakenNum() + _takenNum);
							takenNum += _takenNum;
							switch (ruleData.getType())
							{
								case EXEC_TYPE_FIXED_PRICE:
									{
										DishesBean fixedDish = promoDate;
										// The tier price is a unit price capped at the original,
										// and the stored promo price is a line total. For example,
										// original 10 with the tier price converted to 8.00 and 2
										// taken gives 16 and a discount of 4.
										double fixedPrice = ((promoDiscountPriceAfterRule >= bean.getOrgprice()) ? bean.getOrgprice() : promoDiscountPriceAfterRule);
										fixedDish.setPromoPrice(fixedPrice.ToString().mul($"{_takenNum}"));
										promoDate.setPromoDiscount(bean.getOrgprice().ToString().mul($"{_takenNum}").sub(promoDate.getPromoPrice()));
										break;
									}
								case EXEC_TYPE_DISCOUNT_PRICE:
									{
										// The tier price is an amount off the whole line, capped
										// at the line's original total, so 20 with 5.00 off gives
										// 15.
										double promoOrgPrice = bean.getOrgprice().ToString().mul($"{_takenNum}");
										if (promoDiscountPriceAfterRule > promoOrgPrice)
										{
											promoDiscountPriceAfterRule = promoOrgPrice;
										}
										promoDate.setPromoPrice(promoOrgPrice.sub(promoDiscountPriceAfterRule));
										promoDate.setPromoDiscount(promoDiscountPriceAfterRule);
										break;
									}
								case EXEC_TYPE_PERCENTAGE_OFF:
									// The tier price is the percentage of the line kept, so 80
									// turns 20 into 16 with 4 off. Any other rule type keeps the
									// clone's existing promo price and discount, and those are
									// still summed below.
									promoDate.setPromoPrice(bean.getOrgprice().ToString().mul($"{_takenNum}").mul(item.getPrice().mul("0.01")));
									promoDate.setPromoDiscount(bean.getOrgprice().ToString().mul($"{_takenNum}").sub(promoDate.getPromoPrice()));
									break;
							}
							promoTotalPrice = promoTotalPrice.add(promoDate.getPromoPrice());
							promoDiscountPrice = promoDiscountPrice.add(promoDate.getPromoDiscount());
							promoDate.setPromoNum(_takenNum);
							// The bean's promo quantity accumulates over passes, which shrinks
							// remainNum on the next pass.
							bean.setPromoNum(bean.getPromoNum().add(_takenNum));
							promoDishes.Add(promoDate);
						}
					}
				}
			}
			if (takenNum > 0.0 && promoDishes != null && promoDishes.Count > 0)
			{
				// New entries are collected in toAdd and appended after the loops, because adding
				// to allDishes inside its foreach would throw InvalidOperationException.
				List<DishesBean> toAdd = new List<DishesBean>();
				foreach (DishesBean newBean in promoDishes)
				{
					foreach (DishesBean bean in allDishes)
					{
						if (newBean.getDishesno().Equals(bean.getDishesno()))
						{
							// When the original has more units than this line promoted, a clone
							// carries the promoted units at a unit price and the original keeps
							// the rest. For example, count 5 with 2 promoted at 16 gives a clone
							// of 2 at 8 and an original of 3.
							if (bean.getCount() > newBean.getPromoNum())
							{
								DishesBean dish2 = (DishesBean)newBean.Clone();
								dish2.setDishesno($"{Common.getUUID()}|{newBean.getDishesno()}");
								dish2.setPromoPrice(ArithHelper.div(newBean.getPromoPrice(), newBean.getPromoNum()));
								dish2.setCount(newBean.getPromoNum());
								bean.setCount(bean.getCount() - dish2.getPromoNum());
								toAdd.Add(dish2);
								break;
							}
							// Otherwise the whole original takes the per-unit promo price, the
							// line total divided by its promo quantity.
							bean.setPromoPrice(ArithHelper.div(newBean.getPromoPrice(), newBean.getPromoNum()));
							break;
						}
					}
				}
				if (toAdd.Count > 0)
				{
					allDishes.AddRange(toAdd);
				}
			}
			RuleExecutorResult result = new RuleExecutorResult();
			result.setPromo_type(1);
			result.setTakenNum(takenNum);
			result.setPromoDishes(promoDishes);
			result.setPromoTotalPrice(promoTotalPrice);
			result.setPromoDiscountPrice(promoDiscountPrice);
			result.setDesc($"{promotionInfo.getRule_name()}:优惠{promoDiscountPrice}元");
			return result;
		}
	}
}
