/*
 * Applies a money-off promotion to the dishes a trigger matched, either per matched unit (by_qty)
 * or as one amount off the matched subtotal for each match (by_subtotal). Both paths look up each
 * matched dish number in allDishes and cap the usable quantity at what the dish still has untaken.
 * They also raise the dish's local taken count by that quantity. The subtotal path spreads the
 * reduced total evenly over the taken units and may append a one-unit clone to allDishes to hold
 * the rounding leftover. The totals and the touched dishes are returned in a RuleExecutorResult.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.utils;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	public class DiscountPriceRuleExecutor<T> : BaseRuleExecutor<T>
	{
		private const string KEY = "discount_price";

		private const int PROMO_TYPE = 1;

		/// <summary>
		/// A rule type that is neither this value nor EXEC_TYPE_TOTAL skips both branches, so the
		/// result has zero totals and an empty dish list.
		/// </summary>
		private const string EXEC_TYPE_PER = "by_qty";

		private const string EXEC_TYPE_TOTAL = "by_subtotal";

		public DiscountPriceRuleExecutor(PromotionBean<T> promotionBean) : base(promotionBean)
		{
		}
		/// <summary>
		/// Changes allDishes in place: each used dish gets a promo quantity, a promo price and a
		/// higher local taken count, and the subtotal path can append entries.
		/// </summary>
		public override RuleExecutorResult execByGroup(List<DishesBean> allDishes, TriggerAllMatchedInfo matchedInfo)
		{
			double promoDiscountPrice = 0.0;
			double promoTotalPrice = 0.0;
			double takenNum = 0.0;
			List<DishesBean> promoDishes = new List<DishesBean>();
			if (ruleData.getType().Equals(EXEC_TYPE_PER))
			{
				string dishesno;
				foreach (Dictionary<string, double> matchedSet in matchedInfo.getMatchedItems())
				{
					foreach (KeyValuePair<string, double> pair in matchedSet)
					{
						dishesno = pair.Key;
						double matchedNum = pair.Value;

						DishesBean dishesBean = getDishesItemByDishesNo(allDishes, dishesno);
						if (dishesBean == null)
						{
							continue;
						}
						double takenNumTemp = getUntakenNum(dishesBean);
						if (dishesBean.getIsMatched() <= 0.0 || takenNumTemp <= 0.0)
						{
							continue;
						}
						// The quantity used is the smaller of matched and untaken, so 3 matched
						// with 2 untaken uses 2.
						double useNum = ((takenNumTemp > matchedNum) ? matchedNum : takenNumTemp);
						takenNum += useNum;
                        DishesBean promoDish = dishesBean;
                        promoDish.setPromoNum(useNum);
						dishesBean.setLocalTakenNum(dishesBean.getLocalTakenNum() + useNum);
						// Only the first rule data entry is read, and its price is scaled by 0.01
						// before it is compared with the dish's original price.
						double ruleDiscountPrice = (ruleData.getRuleData()[0] as NumberRuleDataBean).getPrice().mul("0.01");
						if (ruleDiscountPrice > dishesBean.getOrgprice())
						{
							ruleDiscountPrice = dishesBean.getOrgprice();
						}
                        if (ruleDiscountPrice < 0.0)
						{
							ruleDiscountPrice = 0.0;
						}
                        // With the amount off clamped between 0 and the original price, the promo
                        // price cannot go negative. For example, original 12 and rule price 500
                        // give 5.00 off and a promo price of 7. With useNum 2 that adds 14 to the
                        // total and 10 to the discount.
                        double promoPrice = dishesBean.getOrgprice().sub(ruleDiscountPrice);
                        if (promoPrice < 0.0)
                        {
                            promoPrice = 0.0;
                        }
                        if (promoPrice > dishesBean.getOrgprice())
                        {
                            promoPrice = dishesBean.getOrgprice();
                        }
						// The stored promo price is per unit, so both running totals multiply it
						// by useNum.
						dishesBean.setPromoPrice(promoPrice);
						promoTotalPrice = promoTotalPrice.add(dishesBean.getPromoPrice().mul(useNum));
						promoDiscountPrice = promoDiscountPrice.add(ruleDiscountPrice.mul(useNum));
						promoDishes.Add(promoDish);
					}
				}
			}
			else if (ruleData.getType().Equals(EXEC_TYPE_TOTAL))
			{
				string dishesno;
				// orgPrice adds original price times useNum for every used dish and is the base
				// the subtotal discount comes off.
				double orgPrice = 0.0;
				foreach (Dictionary<string, double> matchedSet in matchedInfo.getMatchedItems())
				{
					foreach (KeyValuePair<string, double> pair in matchedSet)
					{
						dishesno = pair.Key;
						double matchedNum = pair.Value;
						DishesBean dishesBean = getDishesItemByDishesNo(allDishes, dishesno);
						if (dishesBean == null)
						{
							continue;
						}
						double takenNumTemp = getUntakenNum(dishesBean);
						if (dishesBean.getIsMatched() <= 0.0 || takenNumTemp <= 0.0)
						{
							continue;
						}
						double useNum = ((takenNumTemp > matchedNum) ? matchedNum : takenNumTemp);
						orgPrice = orgPrice.add(dishesBean.getOrgprice().mul(useNum));
						DishesBean promoDish = dishesBean;
						takenNum += useNum;
						dishesBean.setLocalTakenNum(dishesBean.getLocalTakenNum() + useNum);
						promoDish.setPromoNum(useNum);
						promoDishes.Add(promoDish);
					}
				}
                // The discount is the scaled rule price once per trigger match, capped at the
                // matched subtotal. For example, 5.00 with 2 matches is 10.00, and against a
                // subtotal of 8.00 it becomes 8.00, leaving a promo total of 0.
                promoDiscountPrice = (ruleData.getRuleData()[0] as NumberRuleDataBean).getPrice().mul("0.01");
                promoDiscountPrice = promoDiscountPrice.mul(matchedInfo.getMatchedTimes());
				if (promoDiscountPrice > orgPrice)
				{
					promoDiscountPrice = orgPrice;
				}
				promoTotalPrice = orgPrice.sub(promoDiscountPrice);
				if (takenNum > 0.0 && promoDishes.Count > 0)
				{
					// Spreads the promo total at two decimals and measures the rounding gap. For
					// example, 10.00 over 3 units gives 3.33 each and diff -0.01, so a split-off
					// unit is priced 3.34 and the line sums back to 10.00.
					double eachPrice = ArithHelper.div(promoTotalPrice, takenNum, 2);
					double diff = eachPrice.mul(takenNum).sub(promoTotalPrice);
                    foreach (DishesBean dish in promoDishes)
                    {
                        dish.setPromoPrice(eachPrice);
                    }
					if (diff != 0.0)
					{
						// The last dish absorbs the rounding leftover. When it holds more than one unit,
						// one unit is split off to carry it, so the leftover is not taken once per unit.
						DishesBean lstOne = promoDishes[promoDishes.Count - 1];
						if (lstOne.getPromoNum() > 1.0)
						{
							// The unit moved to the clone is taken off the original's count and
							// promo quantity, so the two entries together still hold the same
							// quantity.
							lstOne.setCount(lstOne.getCount() - 1.0);
							lstOne.setPromoNum(lstOne.getPromoNum() - 1.0);
							DishesBean dish2 = (DishesBean)lstOne.Clone();
							// A fresh UUID and a bar go in front of the dish number, so the clone
							// is a separate entry while the original number still follows the bar.
							dish2.setDishesno($"{Common.getUUID()}|{dish2.getDishesno()}");
							dish2.setCount(1.0);
							dish2.setPromoNum(1.0);
							dish2.setPromoPrice(dish2.getPromoPrice().sub(diff));
							allDishes.Add(dish2);
						}
						else if (promoDishes.Count > 1)
						{
							// With one unit on the last dish the leftover goes straight onto its
							// price; if that dish is the only promo dish, nothing is adjusted.
							lstOne.setPromoPrice(lstOne.getPromoPrice().sub(diff));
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
			// The description joins the rule name with the discount at two decimals.
			result.setDesc($"{promotionInfo.getRule_name()}:优惠{promoDiscountPrice:F2}元");
			return result;
		}
	}
}
