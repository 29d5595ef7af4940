/*
 * String keys, one per rule executor kind; several equal the executors' KEY constants, such as
 * amount_discount for the tiered quantity executor.
 */
namespace PelvaVia.Catering.Promotion.ruleexecutor
{
	public class RuleExecutorKeys
	{
		public const string EXEC_AMOUNT_DISCOUNT = "amount_discount";

		public const string EXEC_FIXED_PRICE = "fixed_price";

		public const string EXEC_PERCENTAGE_OFF = "percentage_off";

		public const string EXEC_DISCOUNT_PRICE = "discount_price";

		public const string EXEC_INCREASE_BUY = "increase_buy";

		public const string EXEC_COUPON_BUY = "coupon_buy";
	}
}
