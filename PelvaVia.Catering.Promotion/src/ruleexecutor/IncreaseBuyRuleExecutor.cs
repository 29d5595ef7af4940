/*
 * Turns matched dishes into an add-on purchase offer instead of a price change. It consumes the
 * matched dishes, sums their original prices and returns the add-on rule data together with how
 * many times it may be offered. No discount is computed, so promo type 2 and the plus data carry
 * the offer.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.utils;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	public class IncreaseBuyRuleExecutor<T> : BaseRuleExecutor<T>
	{
		private const string KEY = "increase_buy";

		private const int PROMO_TYPE = 2;

		private const string EXEC_TYPE_ANY = "any";

		private const string EXEC_TYPE_GROUP = "group";
		public IncreaseBuyRuleExecutor(PromotionBean<T> promotionBean) : base(promotionBean)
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
					DishesBean bean = getDishesItemByDishesNo(allDishes, dishesno);
					if (bean != null)
					{
						double takenNumTemp = getUntakenNum(bean);
						if (!(bean.getIsMatched() <= 0.0) && !(takenNumTemp <= 0.0))
						{
							// useNum, the smaller of matched and untaken, becomes the promo
							// quantity, while the local taken count grows by the whole untaken
							// quantity.
							double useNum = ((takenNumTemp > matchedNum) ? matchedNum : takenNumTemp);
							DishesBean dishesBean = bean;
							takenNum = takenNum.add(useNum);
							bean.setLocalTakenNum(bean.getLocalTakenNum() + takenNumTemp);
							dishesBean.setPromoNum(useNum);
							// The original price is added once per used dish entry, without
							// multiplying by useNum.
							promoTotalPrice = promoTotalPrice.add(bean.getOrgprice());
							promoDishes.Add(dishesBean);
						}
					}
				}
			}
			RuleExecutorResult result = new RuleExecutorResult();
			result.setPromo_type(2);
			result.setTakenNum(takenNum);
			result.setPromoDishes(promoDishes);
			result.setPromoTotalPrice(promoTotalPrice);
			result.setPromoDiscountPrice(promoDiscountPrice);
			result.setDesc(promotionInfo.getRule_name() + "(加价购)");
			// The as cast yields null when the rule data is not a List of IncreaseBuyRuleDataBean.
			// plus_num is the trigger's match count.
			result.setPlus(ruleData.getRuleData() as List<IncreaseBuyRuleDataBean>);
			result.setPlus_num(matchedInfo.getMatchedTimes());
			return result;
		}
	}
}
