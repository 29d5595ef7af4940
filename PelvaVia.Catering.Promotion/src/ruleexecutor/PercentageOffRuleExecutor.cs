/*
 * Walks each matched set and each dish in it, finds the dish in allDishes, and takes no more units
 * than are both matched and untaken. It prices those units at orgprice times the rule percentage
 * and adds their price and discount to running totals. Only the first rule data entry is read, and
 * tiers are ignored. State is shared through the dish beans themselves: the taken count and promo
 * price are written onto entries of allDishes, so any executor run afterwards sees fewer untaken
 * units.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.utils;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	/// <summary>
	/// Prices each matched unit at a percentage of orgprice. The rule price is the percentage to
	/// pay. Example: 80 on 25.00 gives 20.00 per unit and 5.00 off.
	/// </summary>
	public class PercentageOffRuleExecutor<T> : BaseRuleExecutor<T>
	{
		private const string KEY = "percentage_off";

		private const int PROMO_TYPE = 1;

		public PercentageOffRuleExecutor(PromotionBean<T> promotionBean) : base(promotionBean)
		{
		}
		public override RuleExecutorResult execByGroup(List<DishesBean> allDishes, TriggerAllMatchedInfo matchedInfo)
		{
			double promoDiscountPrice = 0.0;
			double promoTotalPrice = 0.0;
			double takenNum = 0.0;
			List<DishesBean> promoDishes = new List<DishesBean>();
			foreach (Dictionary<string, double> matchedSet in matchedInfo.getMatchedItems())
			{
				foreach (KeyValuePair<string, double> pair in matchedSet)
				{
					string dishesno = pair.Key;
					double matchedNum = pair.Value;
					DishesBean dishesBean = getDishesItemByDishesNo(allDishes, dishesno);
					// Dishes not found in allDishes are skipped without error.
					if (dishesBean != null)
					{
						double takenNumTemp = getUntakenNum(dishesBean);
						// A dish is used only when it is flagged as matched and still has untaken
						// units.
						if (!(dishesBean.getIsMatched() <= 0.0) && !(takenNumTemp <= 0.0))
						{
							// Uses the smaller of the untaken and matched quantities. Example: 4
							// matched and 1 untaken, so 1 unit is used.
							double useNum = ((takenNumTemp > matchedNum) ? matchedNum : takenNumTemp);
							takenNum += useNum;
							// promoDish is the same object as dishesBean, not a copy, so
							// setPromoNum writes to the bean held in allDishes.
							DishesBean promoDish = dishesBean;
							promoDish.setPromoNum(useNum);
							dishesBean.setLocalTakenNum(dishesBean.getLocalTakenNum() + useNum);
							NumberRuleDataBean ruleDataBean = ruleData.getRuleData()[0] as NumberRuleDataBean;
							// The promo price is per unit, and the multiply by 0.01 turns the rule
							// price into a fraction.
							double promoPrice = dishesBean.getOrgprice().mul(ruleDataBean.getPrice().mul("0.01"));
							if (promoPrice < 0.0)
							{
								promoPrice = 0.0;
							}
							dishesBean.setPromoPrice(promoPrice);
							double ruleDiscountPrice = dishesBean.getOrgprice().sub(dishesBean.getPromoPrice());
							// If the percentage is above 100, the promo price exceeds orgprice,
							// and the unit discount is held at 0 instead of going negative.
							if (ruleDiscountPrice < 0.0)
							{
								ruleDiscountPrice = 0.0;
							}
							// Both totals multiply the per-unit values by useNum.
							promoTotalPrice = promoTotalPrice.add(dishesBean.getPromoPrice().mul(useNum));
							promoDiscountPrice = promoDiscountPrice.add(ruleDiscountPrice.mul(useNum));
							promoDishes.Add(promoDish);
						}
					}
				}
			}
			RuleExecutorResult result = new RuleExecutorResult();
			result.setPromo_type(1);
			result.setTakenNum(takenNum);
			result.setPromoDishes(promoDishes);
			result.setPromoTotalPrice(promoTotalPrice);
			result.setPromoDiscountPrice(promoDiscountPrice);
			result.setDesc($"{promotionInfo.getRule_name()}:优惠{promoDiscountPrice:F2}元");
			return result;
		}
	}
}
