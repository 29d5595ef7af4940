/*
 * Evaluates a single promotion against an order's dishes. caclTriggerDishes checks, in order, the
 * basic conditions (channel, member limit, spend threshold), the time window and the high-grade
 * coupon requirement. The first failed check returns a zero-discount result whose description
 * carries the collected error text. Once all checks pass, trigger dish data is rewritten into
 * dish-number keys. A Trigger from TriggerFactory then matches and executes the rules, and their
 * results are folded into one. When anything was taken, one qualifying coupon is marked used and
 * discounted dish prices are written back into the dishes.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.trigger;
using PelvaVia.Catering.Promotion.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.Promotion
{
	public class Promotion<T>
	{
		private string tag = "pmt";
		private PromotionBean<T> promotionInfo;
		private MemberBean memberInfo;
		private List<int> source;
		/// <summary>
		/// Failure text is appended and never cleared, so calling calc again on the same instance
		/// adds to earlier messages.
		/// </summary>
		private StringBuilder errors;
        public Promotion(PromotionBean<T> promotionBean, MemberBean memberInfo, List<int> source)
		{
			this.promotionInfo = promotionBean;
			this.memberInfo = memberInfo;
			this.source = source;
			this.errors = new StringBuilder();
		}

		public RuleExecutorResult calc(List<DishesBean> dishList, double totalPrice)
		{
			return caclTriggerDishes(dishList, totalPrice);
		}

		/// <summary>
		/// 验证基本条件
		/// </summary>
		/// <param name="totalPrice"></param>
		/// <param name="dishList"></param>
		/// <returns></returns>
		protected Boolean conformToBasic(double totalPrice, List<DishesBean> dishList)
		{

			// An order with no channel list fails every promotion.
			if (source == null || source.Count == 0)
			{
				errors.Append("参数错误，未传入渠道");
				return false;
			}

			// The promotion's single source value must appear among the order's channels.
			if (!this.source.Contains(promotionInfo.getSource()))
			{
				errors.Append("活动");
				errors.Append(promotionInfo.getRule_name());
				errors.Append("(");
				errors.Append(promotionInfo.getPid());
				errors.Append(")适用渠道(");
				errors.Append(promotionInfo.getSource());
				errors.Append(")与当前订单(");
				foreach (int sourcetmp in this.source)
				{
					errors.Append(sourcetmp);
					errors.Append("、");
				}
				errors.Append(")不相符");
				return false;
			}

			// A nonmember limit rejects any order with member info. A member limit needs the
			// member's non-empty grade to be listed; a listed "0" accepts any grade. The limit
			// text is compared case-insensitively.
			if (promotionInfo.getMember() != null && promotionInfo.getMember().getMemberLimit() != null)
			{
				if (memberInfo != null && promotionInfo.getMember().getMemberLimit().ToLower().Equals("nonmember"))
				{
					errors.Append("活动");
					errors.Append(promotionInfo.getRule_name());
					errors.Append("(");
					errors.Append(promotionInfo.getPid());
					errors.Append(")适用对象为非会员");
					return false;
				}

				if (promotionInfo.getMember().getMemberLimit().ToLower().Equals("member"))
				{
					Boolean found = false;

					if (memberInfo != null && memberInfo.getGrade() != null && memberInfo.getGrade().Length > 0 && promotionInfo.getMember().getMemberList() != null)
					{
						foreach (string member in promotionInfo.getMember().getMemberList())
						{
							if (memberInfo.getGrade().Equals(member) || member.Equals("0"))
							{
								found = true;
								break;
							}
						}
					}
					if (found == false)
					{
						errors.Append("会员等级与活动");
						errors.Append(promotionInfo.getRule_name());
						errors.Append("(");
						errors.Append(promotionInfo.getPid());
						errors.Append(")要求的等级不相符");
						return false;
					}

				}
			}

			// The threshold applies only when the limit price is positive. Unless price_dish is
			// "all", the total is replaced by the sum over dishes whose number starts with any
			// limit prefix, ignoring case, with each dish counted once. For example, prefix "a1"
			// with dishes A101 at 10×2 and B2 at 5 gives 20.
			if (promotionInfo.getPrice_limit() != null && promotionInfo.getPrice_limit().getLimitPrice() > 0)
			{

				if (!promotionInfo.getPrice_limit().getPriceDish().ToLower().Equals("all"))
				{
					totalPrice = 0;

					foreach (DishesBean dishBean in dishList)
					{
						foreach (string limitDishno in promotionInfo.getPrice_limit().getLimitDishes())
						{
							if (dishBean.getDishesno().ToLower().StartsWith(limitDishno.ToLower()))
							{
								totalPrice = ArithHelper.add(totalPrice, ArithHelper.mul(dishBean.getOrgprice(), dishBean.getCount()));
								break;
							}
						}
					}
				}



				// The value compared is the cart price after ArithHelper.fenToYuan with two
				// places, not the limit price. A qualifying total equal to it passes.
				if (totalPrice < ArithHelper.fenToYuan(promotionInfo.getPrice_limit().getCartPrice(), 2))
				{
					errors.Append("活动");
					errors.Append(promotionInfo.getRule_name());
					errors.Append("(");
					errors.Append(promotionInfo.getPid());
					errors.Append(")要求的金额不相符");
					return false;
				}
			}
			return true;
		}

		protected Boolean conformToTime()
		{
			System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
			dtFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
			DateTime curDate = DateTime.Now;
			DateTime startDate = DateTime.Now;
			DateTime endDate = DateTime.Now;
			try
			{
				// If parsing throws, the bound keeps the DateTime.Now value read just before.
				startDate = Convert.ToDateTime(promotionInfo.getStart_time(), dtFormat);
				endDate = Convert.ToDateTime(promotionInfo.getEnd_time(), dtFormat);
			}
			catch (Exception)
			{
			}

			// Both bounds are inclusive: a current time equal to the start or the end passes.
			if (DateTime.Compare(curDate, startDate) < 0 || DateTime.Compare(curDate, endDate) > 0)
			{
				errors.Append("当前时间与活动时间不相符");
				return false;
			}

			// DayOfWeek converts to 0 for Sunday through 6 for Saturday, so days_of_week must use
			// that numbering. A null or empty array allows every day.
			int cur_week = Convert.ToInt32(curDate.DayOfWeek);

			if (cur_week < 0)
			{
				cur_week = 0;
			}
			if (promotionInfo.getDays_of_week() != null)
			{
				if (promotionInfo.getDays_of_week().Length > 0)
				{
					Boolean found = false;
					foreach (int day in promotionInfo.getDays_of_week())
					{
						if (cur_week == day)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						errors.Append("当前星期与活动时间不相符");
						return false;
					}
				}
			}

			// Unless the time limit is "all", now must lie strictly inside at least one slot. Each
			// slot is built from today's date plus its start and end text. A slot that fails to
			// parse is skipped.
			if (promotionInfo.getTime_limit() != null && !promotionInfo.getTime_limit().getTimeLimit().ToLower().Equals("all"))
			{
				Boolean found = false;

				foreach (TimeLimitListItemBean itemBean in promotionInfo.getTime_limit().getTimeLimitList())
				{
					try
					{
						DateTime printDate = DateTime.Now;
						string pre_date = printDate.ToString("yyyy-MM-dd");
						DateTime start = Convert.ToDateTime(pre_date + " " + itemBean.getStart(), dtFormat);
						DateTime end = Convert.ToDateTime(pre_date + " " + itemBean.getEnd(), dtFormat);
						if (DateTime.Compare(printDate, start) > 0 && DateTime.Compare(printDate, end) < 0)
						{
							found = true;
							break;
						}
					}
					catch (Exception)
					{

					}
				}

				if (!found)
				{
					errors.Append("当前时分秒与活动时间不相符");
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// Fails only when the promotion demands a high-grade coupon and the member has no usable
		/// one. The check here does not consume a coupon.
		/// </summary>
		protected Boolean conformToHighGradeCoupons(double totalPrice)
		{
			if (!checkUserAuthentication(true, totalPrice))
			{
				errors.Append("无营销活动券可用");
				errors.Append(promotionInfo.getRule_name());
				errors.Append("(");
				errors.Append(promotionInfo.getPid());
				errors.Append(")");
                return false;
            }
            return true;
		}

		/// <summary>
		/// isCheck true only tests, while false also consumes a coupon. The requirement applies
		/// only when the member limit equals "highgradecoupon", ignoring case, and the allowed list
		/// is non-empty. A member with no coupons then fails.
		/// </summary>
		private Boolean checkUserAuthentication(Boolean isCheck, double totalPrice)
		{
			if (promotionInfo.getMember() == null || promotionInfo.getMember().getMemberLimit() == null || !promotionInfo.getMember().getMemberLimit().ToLower().Equals("highGradeCoupon".ToLower()) || promotionInfo.getMember().getHighGradeCouponList() == null || promotionInfo.getMember().getHighGradeCouponList().Count <= 0)
			{
				return true;
			}

			if (memberInfo == null || memberInfo.getCoupons() == null || memberInfo.getCoupons().Count <= 0)
			{
				return false;
			}
			return checkUserAuthentication(promotionInfo.getMember().getHighGradeCouponList(), memberInfo.getCoupons(), isCheck, totalPrice);
		}

		/// <summary>
		/// Collects the template ids of allowed coupons whose minimum spend is met or absent. It
		/// then takes the first member coupon of such a template, with its own minimum met, that
		/// still has unused ids. For example, a coupon with 3 ids and a use count of 2 qualifies;
		/// consuming it raises the count to 3, after which it no longer qualifies.
		/// </summary>
		protected Boolean checkUserAuthentication(List<HighGradeCouponBean> highGradeCouponBeanList, List<HighGradeCouponBean> coupons, Boolean isCheck, double totalPrice)
		{
			Boolean hasUsableCoupon = false;
			if (coupons != null && coupons.Count > 0)
			{
				Dictionary<string, int> pf = new Dictionary<string, int>();
				if (highGradeCouponBeanList != null && highGradeCouponBeanList.Count > 0)
				{
					foreach (HighGradeCouponBean bean in highGradeCouponBeanList)
					{
						// A coupon is usable when it has no minimum (enable_amount <= 0) or the
						// spend reaches the minimum. Allowed coupons that share a template_id are
						// recorded once.
						if (bean.getEnable_amount() <= 0 || bean.getEnable_amount() <= totalPrice)
						{
							pf[bean.getTemplate_id()] = 1;
						}
					}
				}
				foreach (HighGradeCouponBean coupon in coupons)
				{
					if (coupon.getEnable_amount() <= 0 || coupon.getEnable_amount() <= totalPrice)
					{
						if (pf.ContainsKey(coupon.getTemplate_id()))
						{
							if (coupon.getCoupon_ids().Length > coupon.getUse_coupon_ids_count())
							{
								if (isCheck == false)
								{
									coupon.setUse_coupon_ids_count(coupon.getUse_coupon_ids_count() + 1);
								}
								hasUsableCoupon = true;
								break;
							}
						}
					}
				}
			}
			return hasUsableCoupon;
		}

		private string getErrorMsg()
		{
			return errors.ToString();
		}


		private RuleExecutorResult caclTriggerDishes(List<DishesBean> dishList, double totalPrice)
		{
			// Every check below uses the sum of original price times count over dishList. For
			// example, 12×2 plus 6×1 gives 30.
			totalPrice = 0;
			foreach (DishesBean dish in dishList)
			{
				totalPrice = ArithHelper.add(totalPrice, ArithHelper.mul(dish.getOrgprice(), dish.getCount()));
			}

			RuleExecutorResult ruleExecutorResult = new RuleExecutorResult();
			ruleExecutorResult.setPromo_type(0);
			ruleExecutorResult.setPromoDiscountPrice(0);
			ruleExecutorResult.setPromoTotalPrice(totalPrice);
			ruleExecutorResult.setPromoDishes(null);
			// Defaults give a zero discount at full price, which is what a failed check returns
			// along with its error text.
			ruleExecutorResult.setPromotionJson(JsonConvert.SerializeObject(promotionInfo));

			if (!conformToBasic(totalPrice, dishList))
			{
				ruleExecutorResult.setDesc(getErrorMsg());
				return ruleExecutorResult;
			}

			if (!conformToTime())
			{
				ruleExecutorResult.setDesc(getErrorMsg());
				return ruleExecutorResult;
			}



			if (!conformToHighGradeCoupons(totalPrice))
			{
				ruleExecutorResult.setDesc(getErrorMsg());
				return ruleExecutorResult;
			}

			// Each trigger entry with dishes gets its data replaced by dish keys: "dishno_duid"
			// for each duid, or the bare dish number when there are none. For example, dish A1
			// with duids x and y gives A1_x and A1_y. If no keys come out, the existing data is
			// kept.
			if (promotionInfo.getTrigger_data() != null && promotionInfo.getTrigger_data().Length > 0)
			{

				foreach (TriggerDataBean triggerDataBean in promotionInfo.getTrigger_data())
				{
					if (triggerDataBean.getData() != null && triggerDataBean.getData().Length > 0 && triggerDataBean.getDishes() != null && triggerDataBean.getDishes().Count > 0)
					{

						List<string> dataTmp = new List<string>();

						foreach (TriggerDataDishesBean tddBean in triggerDataBean.getDishes())
						{
							if (tddBean != null && !string.IsNullOrEmpty(tddBean.getDishsno()))
							{
								if (tddBean.getDuid() != null && tddBean.getDuid().Length > 0)
								{
									foreach (string duidTmp in tddBean.getDuid())
									{
										dataTmp.Add(string.Format("{0}_{1}", tddBean.getDishsno(), duidTmp));
									}
								}
								else
								{

									dataTmp.Add(tddBean.getDishsno());
								}
							}

						}
						if (dataTmp.Count > 0)
						{
							triggerDataBean.setData(dataTmp.ToArray());

						}
					}
				}
			}


			Trigger trigger = TriggerFactory.genTrigger<T>(promotionInfo, dishList);

			List<RuleExecutorResult> ruleExecutorList = trigger.matchAndExecNew(dishList);

			string result = JsonConvert.SerializeObject(ruleExecutorList);

			double ptotal = 0;
			double pdiscount = 0;
			int promoType = 0;
			double takenNum = 0;
			StringBuilder sb = new StringBuilder();
			List<DishesBean> pdishes = new List<DishesBean>();
			// Totals and discounts from all rules are added. Promo type comes from the last rule
			// with a positive taken count, plus and plus_num come from the last rule, and the
			// descriptions are joined with semicolons.
			foreach (RuleExecutorResult rule in ruleExecutorList)
			{
				ptotal = ArithHelper.add(ptotal, rule.getPromoTotalPrice());
				pdiscount = ArithHelper.add(pdiscount, rule.getPromoDiscountPrice());
				promoType = rule.getTakenNum() > 0 ? rule.getPromo_type() : promoType;
				takenNum += rule.getTakenNum();
				sb.Append(rule.getDesc());
				sb.Append(";");

				if (rule.getPromoDishes() != null)
				{
					pdishes.AddRange(rule.getPromoDishes());
				}
				ruleExecutorResult.setPlus(rule.getPlus());
				ruleExecutorResult.setPlus_num(rule.getPlus_num());


			}
			ruleExecutorResult.setPromo_type(promoType);
			ruleExecutorResult.setPromoDiscountPrice(pdiscount);
			ruleExecutorResult.setPromoTotalPrice(ptotal);
			ruleExecutorResult.setPromoDishes(pdishes);
			ruleExecutorResult.setTakenNum(takenNum);
			ruleExecutorResult.setDesc(sb.ToString());
			bool increaseBuy = promotionInfo.getType().ToLower().Equals(ruleexecutor.RuleExecutorKeys.EXEC_INCREASE_BUY.ToLower());

			// Only when something was taken is one qualifying coupon consumed. If promo dishes
			// exist, every dish with a positive promo price gets that price as its new original
			// price, and its promo fields are reset to zero. Later promotions then start from the
			// reduced price.
			if (ruleExecutorResult.getTakenNum() > 0)
			{
				this.checkUserAuthentication(false, totalPrice);
				//计算增购菜品价
				if (ruleExecutorResult.getPromoDishes() != null && ruleExecutorResult.getPromoDishes().Count > 0)
				{
					foreach (DishesBean dishes in dishList)
					{
						if (dishes.getPromoPrice() > 0)
						{
							dishes.setOrgprice(dishes.getPromoPrice());
							dishes.setPromoDiscount(0);
							dishes.setPromoPrice(0);
						}
					}
				}
			}
			return ruleExecutorResult;
		}


	}
}
