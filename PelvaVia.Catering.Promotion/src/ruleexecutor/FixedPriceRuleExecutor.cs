/*
 * Sets matched dishes to a fixed price, either a fixed unit price for each matched unit (by_qty)
 * or a fixed total for the matched set per trigger match (by_subtotal). Each matched dish number
 * is looked up in allDishes, capped at its untaken quantity and added to the dish's local taken
 * count. The rule price is the target price, and the discount is what the original price exceeds
 * it by. The subtotal path spreads the fixed total over the taken units and may append a one-unit
 * clone to allDishes to carry the rounding leftover.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.utils;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	public class FixedPriceRuleExecutor<T> : BaseRuleExecutor<T>
	{
		private const string KEY = "fixed_price";

		private const int PROMO_TYPE = 1;

		/// <summary>
		/// A rule type that is neither this value nor EXEC_TYPE_TOTAL skips both branches and
		/// returns zero totals with an empty dish list.
		/// </summary>
		private const string EXEC_TYPE_PER = "by_qty";

		private const string EXEC_TYPE_TOTAL = "by_subtotal";

		public FixedPriceRuleExecutor(PromotionBean<T> promotionBean) : base(promotionBean)
		{
		}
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
						// This uses the untaken quantity of this dish only.
						double takenNumTemp = getUntakenNum(dishesBean);
						if (dishesBean.getIsMatched() <= 0.0 || takenNumTemp <= 0.0)
						{
							continue;
						}
						// The quantity used is the smaller of matched and untaken, so 3 matched
						// with 2 untaken uses 2.
						double useNum = ((takenNumTemp > matchedNum) ? matchedNum : takenNumTemp);
						takenNum = takenNum.add(useNum);
						DishesBean promoDish = dishesBean;
						promoDish.setPromoNum(useNum);
						dishesBean.setLocalTakenNum(dishesBean.getLocalTakenNum().add(useNum));
						// Only the first rule data entry is read. Its price string goes through
						// double.Parse, which throws FormatException on non-numeric text, and is
						// then scaled by 0.01.
						double ruleDiscountPrice = double.Parse((ruleData.getRuleData()[0] as NumberRuleDataBean).getPrice()).mul(0.01);
						if (ruleDiscountPrice < 0.0)
						{
							ruleDiscountPrice = 0.0;
						}
						// With the fixed unit price clamped between 0 and the original, the promo
						// price can never exceed the original.
						if (ruleDiscountPrice > dishesBean.getOrgprice())
						{
							ruleDiscountPrice = dishesBean.getOrgprice();
						}
						dishesBean.setPromoPrice(ruleDiscountPrice);
						// The discount per unit is original minus fixed. For example, original 12
						// and rule price 800 give 8.00 fixed and 4.00 off, and useNum 2 adds 16 to
						// the total and 8 to the discount.
						double promoPrice = dishesBean.getOrgprice().sub(dishesBean.getPromoPrice());
						if (promoPrice < 0.0)
						{
							promoPrice = 0.0;
						}
						promoTotalPrice = promoTotalPrice.add(dishesBean.getPromoPrice().mul(useNum));
						promoDiscountPrice = promoDiscountPrice.add(promoPrice.mul(useNum));
						promoDishes.Add(promoDish);
					}
				}
			}
			else if (ruleData.getType().Equals(EXEC_TYPE_TOTAL))
			{
				string dishesno;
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
						// orgPrice sums original price times useNum over all used dishes and is
						// what the fixed total is compared with.
						orgPrice = orgPrice.add(dishesBean.getOrgprice().mul(useNum));
						DishesBean promoDish = dishesBean;
						takenNum += useNum;
						dishesBean.setLocalTakenNum(dishesBean.getLocalTakenNum().add(useNum));
						promoDish.setPromoNum(useNum);
						promoDishes.Add(promoDish);
					}
				}
				// The fixed total is the scaled rule price once per trigger match, capped at the
				// matched subtotal. For example, 30.00 with 2 matches is 60.00, and against a
				// subtotal of 70.00 the discount is 10.00.
				promoTotalPrice = (ruleData.getRuleData()[0] as NumberRuleDataBean).getPrice().mul("0.01");
				promoTotalPrice = promoTotalPrice.mul(matchedInfo.getMatchedTimes());
				if (promoTotalPrice > orgPrice)
				{
					promoTotalPrice = orgPrice;
				}
				promoDiscountPrice = orgPrice.sub(promoTotalPrice);
				if (takenNum > 0.0 && promoDishes.Count > 0)
				{
					// Spreads the fixed total at two decimals. For example, 60.00 over 7 units
					// gives 8.57 each and diff -0.01, so the unit carrying the leftover is priced
					// 8.58.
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
							// The unit moved to the clone comes off the original's count and promo
							// quantity, keeping the combined quantity unchanged.
							lstOne.setCount(lstOne.getCount() - 1.0);
							lstOne.setPromoNum(lstOne.getPromoNum() - 1.0);
							DishesBean dish2 = (DishesBean)lstOne.Clone();
							// The UUID and bar prefix make the clone a separate entry while
							// keeping the original number after the bar.
							dish2.setDishesno($"{Common.getUUID()}|{dish2.getDishesno()}");
							dish2.setCount(1.0);
							dish2.setPromoNum(1.0);
							dish2.setPromoPrice(dish2.getPromoPrice().sub(diff));
							allDishes.Add(dish2);
						}
						else if (promoDishes.Count > 1)
						{
							// With one unit on the last dish the leftover goes onto its price; a
							// lone promo dish is left unadjusted.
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
			result.setDesc($"{promotionInfo.getRule_name()}:优惠{promoDiscountPrice:F2}元");
			return result;
		}
	}
}
