using System;
using PelvaVia.Catering.Promotion.bean;
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	/// <summary>
	/// Maps a promotion type key to its executor.
	/// </summary>
	public class RuleExecutorFactory
	{
		public static BaseRuleExecutor<T> genExecutor<T>(PromotionBean<T> promotionInfo)
		{
			string type = promotionInfo.getType();
			switch (type)
			{
				case "amount_discount":
					return new QuantityDiscountRuleExecutor<T>(promotionInfo);
				case "fixed_price":
					return new FixedPriceRuleExecutor<T>(promotionInfo);
				case "percentage_off":
					return new PercentageOffRuleExecutor<T>(promotionInfo);
				case "discount_price":
					return new DiscountPriceRuleExecutor<T>(promotionInfo);
				case "increase_buy":
					return new IncreaseBuyRuleExecutor<T>(promotionInfo);
				default:
					// Unknown types throw instead of returning null.
					throw new NotImplementedException("无法匹配正确的执行器:" + type);
			}
		}
	}
}
