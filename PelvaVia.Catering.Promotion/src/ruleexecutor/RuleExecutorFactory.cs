/*
 * Picks an executor by comparing promotionInfo.getType() with the RuleExecutorKeys constants and
 * builds it from the same PromotionBean.
 */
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
				// The amount-discount key maps to the tiered quantity executor, not to the
				// discount-price executor.
				case RuleExecutorKeys.EXEC_AMOUNT_DISCOUNT:
					return new QuantityDiscountRuleExecutor<T>(promotionInfo);
				case RuleExecutorKeys.EXEC_FIXED_PRICE:
					return new FixedPriceRuleExecutor<T>(promotionInfo);
				case RuleExecutorKeys.EXEC_PERCENTAGE_OFF:
					return new PercentageOffRuleExecutor<T>(promotionInfo);
				case RuleExecutorKeys.EXEC_DISCOUNT_PRICE:
					return new DiscountPriceRuleExecutor<T>(promotionInfo);
				case RuleExecutorKeys.EXEC_INCREASE_BUY:
					return new IncreaseBuyRuleExecutor<T>(promotionInfo);
				// Types that match no key throw, so callers never receive null.
				default:
					// Unknown types throw instead of returning null.
					throw new NotImplementedException("无法匹配正确的执行器:" + type);
			}
		}
	}
}
