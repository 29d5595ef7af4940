/*
 * Applies the dish-edit dialog's values to one pending order row and keeps buy-and-gift rows in
 * step with the paid quantities. orderEditRemarkMouseDown reads the shared dishesEditorFromcls
 * values and writes them into the row's MenuClass and its named child controls. For special-offer
 * dishes it caps the special-price quantity at the offer limit, and the excess goes to a
 * regular-price row through specialofferAdd. MaiZengAddOrDeleteClass counts paid and gifted
 * servings across the table's submitted dishes and the pending rows in gdOrder, then updates, adds
 * or removes the gift row. Both methods read and change gdOrder.Children directly, so row order
 * there is shared state.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
		#region 菜品修改--有多个菜品访问
		/// <summary>
		/// Special-offer allowance is counted before any field of mc changes. The counts cover the
		/// table's submitted order and the pending rows in gdOrder, because rename and price edits
		/// below overwrite pricea, which is one of the keys that pending rows are matched on.
		/// </summary>
		private void orderEditRemarkMouseDown(OrderEdit orderEdit, MenuClass mc, List<disheprice> DPracticeTmpTmpList, List<Toppings> toppingsChoiceTmpList)
		{
			//判断指定菜品当前特价数量
			double countSpecial = 0;
			double countSpecialChongfu = 0;
			//当前选择接单特价菜品份数
			double countSpecialTemp = 0;
			double countSpecialChongfuTemp = 0;
			double countSpecialChongfuCzTemp = 0;
			// Submitted rows count only if undiscounted (discountflag 0, discount 100), not
			// meal-marked, from this table number, and passing the package/spell-food check;
			// servings are summed here.
			if (mc.specialOffer == 1 && mc.isNoWeighing == 0)
			{
				List<getMenuByTableMenuListItem> menuLists = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == mc.dishesId && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 1 && o.dnid == mc.dnId && o.ismealmark == 0
									 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == deskClass.strTableNo).ToList();//有料理集合
				if (menuLists != null)
				{
					foreach (getMenuByTableMenuListItem ml in menuLists)
					{
						countSpecial = countSpecial + ml.count;
					}
				}
				menuLists = null;

				//判断当前特价最多剩余数量（自己点击加的部分算出来）（同一种特价菜品）
				countSpecialTemp = 0;
				// This row itself matches, so countSpecialTemp includes mc.count, and the limit
				// checks below subtract it back out.
				for (int i = 0; i < gdOrder.Children.Count; i++)
				{
					// Each child is cast to OrderEdit and dereferenced, so gdOrder is expected to
					// hold only OrderEdit rows.
					OrderEdit o = gdOrder.Children[i] as OrderEdit;
					if (o.menuclass.dishesNo == mc.dishesNo
						&& o.menuclass.dnId == mc.dnId
						&& o.menuclass.packagedetailedid == mc.packagedetailedid
						&& o.menuclass.pricea == mc.pricea && o.menuclass.freeflag == mc.freeflag
						&& o.menuclass.byDishesId == mc.byDishesId
						&& o.menuclass.specialOffer == 1
						&& o.menuclass.mealmarkflag == mc.mealmarkflag
						)
					{
						countSpecialTemp += o.menuclass.count;
					}
				}
			}

			// Weighed variant: the same filters, but czcount (weight) is summed instead of
			// servings, checked later against limitcznum.
			if (mc.specialOffer == 1 && mc.isNoWeighing == 1)
			{
				List<getMenuByTableMenuListItem> menuLists = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == mc.dishesId && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 1 && o.dnid == mc.dnId && o.ismealmark == 0
									 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == deskClass.strTableNo).ToList();//有料理集合
				if (menuLists != null)
				{
					foreach (getMenuByTableMenuListItem ml in menuLists)
					{
						countSpecialChongfu = countSpecialChongfu + ml.czcount;
					}
				}
				menuLists = null;

				//判断当前特价最多剩余数量（自己点击加的部分算出来）（同一种特价菜品）
				countSpecialChongfuTemp = 0;
				for (int i = 0; i < gdOrder.Children.Count; i++)
				{
					OrderEdit o = gdOrder.Children[i] as OrderEdit;
					if (o.menuclass.dishesNo == mc.dishesNo
						&& o.menuclass.dnId == mc.dnId
						&& o.menuclass.packagedetailedid == mc.packagedetailedid
						&& o.menuclass.pricea == mc.pricea
						&& o.menuclass.freeflag == mc.freeflag
						&& o.menuclass.byDishesId == mc.byDishesId
						&& o.menuclass.specialOffer == 1
						&& o.menuclass.mealmarkflag == mc.mealmarkflag
						)
					{
						countSpecialChongfuTemp += o.menuclass.czCount;
					}
				}
			}

			if (mc.changnameFlag == 1)
			{
				//改名时候只是进行改变菜品名称
				TextBlock txt = orderEdit.FindName("lblName") as TextBlock;
				if (txt != null)
				{
					txt.Text = dishesEditorFromcls.DisheschangName;
					mc.dishesname = txt.Text.ToString();
					mc.changDishesName = mc.dishesname;
				}
			}
			// The price goes to the label first and is parsed back from it, so price and pricea
			// end up with the label's string form of DisheschangPrice.
			if (mc.changnameFlag == 1 || mc.changpriceflag == 1 || mc.isatwillpack == 1)
			{
				Label lb = orderEdit.FindName("lblJg") as Label;
				if (lb != null)
				{
					lb.Content = dishesEditorFromcls.DisheschangPrice.ToString();
					mc.price = Double.Parse(lb.Content.ToString());
					mc.pricea = Double.Parse(lb.Content.ToString());
				}
			}
			TextBox count = orderEdit.FindName("txtbEcou") as TextBox;
			TextBlock countCz = orderEdit.FindName("txtbEcoucz") as TextBlock;
			if (count != null)
			{
				//非特价控制份数的处理
				if (mc.specialOffer == 0)
				{
					// Mode 0 edits a single dish; modes 1 and 2 are set-meal selection, where a
					// meal-marked menuc must pass checkMealmarkDetail. On failure the toast shows
					// and the method returns, leaving weight, waiting flag, practices and toppings
					// unapplied.
					switch (Public.choosedishesflag)
					{
						case 0://修改单份量
							EdittxtEcouOrderEdit(mc, count, countCz, dishesEditorFromcls.count, dishesEditorFromcls.czcount);
							break;
						case 1://套菜选择
						case 2:
							//非特价菜             
							if (menuc.mealmarkflag == 1)
							{
								if (menuc.mkGroups != null)
								{
									string strShuaZheng = "";
									if (!DishesMethodClass.checkMealmarkDetail(getGdOrderChildren(), menuc, dishesEditorFromcls.count, out strShuaZheng))
									{
										Toast.makeText(grdDishes, strShuaZheng).show();
										return;
									}
								}
								EdittxtEcouOrderEdit(mc, count, countCz, dishesEditorFromcls.count, dishesEditorFromcls.czcount);
							}
							else
							{
								EdittxtEcouOrderEdit(mc, count, countCz, dishesEditorFromcls.count, dishesEditorFromcls.czcount);
							}
							break;
					}

				}
				else//买赠特价份数的处理
				{
					if (mc.isNoWeighing == 0)
					{
						//修改后份数少于剩余份数
						if (dishesEditorFromcls.count <= (mc.limitnum - countSpecial - (countSpecialTemp - mc.count)))
						{
							EdittxtEcouOrderEdit(mc, count, countCz, dishesEditorFromcls.count, dishesEditorFromcls.czcount);
						}
						else//多份数，特价原价切分
						{
							// mc.count is saved because EdittxtEcouOrderEdit overwrites it.
							// Continuing the example, a request of 4 sets this row to 2, and
							// specialofferAdd gets 4 − (5 − 2 − (2 − 1)) = 2 regular-price
							// servings.
							double countCNum = mc.count;
							EdittxtEcouOrderEdit(mc, count, countCz, mc.limitnum - countSpecial - (countSpecialTemp - mc.count), dishesEditorFromcls.czcount);
							//插入原价菜品
							specialofferAdd(mc, dishesEditorFromcls.count - (mc.limitnum - countSpecial - (countSpecialTemp - countCNum)));
						}
					}
					else
					{
						// For weighed specials nothing is split: if total weight would exceed
						// limitcznum, the whole row loses its special status. The weight itself is
						// written just below.
						if (countSpecialChongfu + countSpecialChongfuTemp - mc.czCount + dishesEditorFromcls.czcount > mc.limitcznum)
						{
							mc.specialOffer = 0;
						}
					}
				}
			}

			TextBlock txtbJian = orderEdit.FindName("txtbJian") as TextBlock;
			TextBlock txtbJia = orderEdit.FindName("txtbJia") as TextBlock;

			// Every weighed dish takes the dialog weight here, whatever branch the count handling
			// took.
			if (mc.isNoWeighing == 1)
			{
				mc.czCount = dishesEditorFromcls.czcount;
				orderEdit.setWeighingRefresh();
			}

			DanZhengClRemark(orderEdit);

			#region 是否等叫
			//是否等叫
			Label imgPicDeng = orderEdit.FindName("imgPicDeng") as Label;
			// The waiting-call icon and detailStatus change only when the dialog status differs
			// from the row's current state.
			if (imgPicDeng != null)
			{
				if (dishesEditorFromcls.dishesstatus == 1)
				{
					if (mc.detailStatus != 1)
					{
						imgPicDeng.Visibility = Visibility.Visible;
						mc.detailStatus = 1;
					}
				}
				else
				{
					if (mc.detailStatus == 1)
					{
						imgPicDeng.Visibility = Visibility.Collapsed;
						mc.detailStatus = 0;
					}
				}
			}
			#endregion
			// An empty practice list leaves the row's existing practices untouched. Otherwise
			// names are joined with a full-width semicolon, and amounts are summed and shown with
			// two decimals.
			if (DPracticeTmpTmpList.Count != 0)
			{
				#region 显示菜品做法体现在界面上
				TextBlock lblHss = orderEdit.FindName("lblHss") as TextBlock;
				Label lblHsPrice = orderEdit.FindName("lblHsPrice") as Label;
				if (lblHss != null)//做法名称
				{
					string PNname = "";
					double PNprice = 0;
					foreach (var dp in DPracticeTmpTmpList)
					{
						PNname = PNname + dp.practicename + "；";
						PNprice = PNprice + dp.practiceamount;
					}
					lblHss.Text = PNname;
					lblHsPrice.Content = PNprice.ToString("F2");
					mc.orderPractices = new List<disheprice>();
					// mc.orderPractices ends up referring to the caller's list itself, so later
					// changes to that list show through mc.
					mc.orderPractices = DPracticeTmpTmpList;
				}
				#endregion

			}
			orderEdit.DanZhengClRemark(mc);
			// After the remark refresh, the practice panel is collapsed when the row carries no
			// practices.
			if (mc.orderPractices.Count == 0)
			{
				StackPanel spZuoFa = orderEdit.FindName("spZuoFa") as StackPanel;
				if (spZuoFa != null)
				{
					spZuoFa.Visibility = Visibility.Collapsed;
				}
			}
			orderEdit.ToppingRefresh(mc, toppingsChoiceTmpList);

		}
		/// <summary>
		/// //点菜界面赋值
		/// </summary>
		/// <param name="tb">份数</param>
		/// <param name="tbcz">重量</param>
		/// <param name="shuliang">点菜界面20150925修改</param>
		/// <param name="czshuliang"></param>
		private static void EdittxtEcouOrderEdit(MenuClass mc, TextBox tb, TextBlock tbcz, double shuliang, double czshuliang)
		{
			// Only the serving count is stored on mc; the weight is only displayed, and mc.czCount
			// is set by the caller for weighed dishes.
			tb.Text = shuliang.ToString();
			mc.count = shuliang;
			tbcz.Text = czshuliang.ToString();
		}
		#endregion


		#region 买赠share菜品的增加或减少
		/// <summary>
		/// 买赠share菜品的增加或减少
		/// </summary>
		/// <param name="mc"></param>
		private void MaiZengAddOrDeleteClass(MenuClass mc)
		{
			// Only non-special dishes take part. The first benefitList rule for this dish is used,
			// and with no rule nothing changes.
			if (mc.specialOffer == 0)
			{
				MenuClass menuMZ = new MenuClass();
				double countMZ = 0;
				bool Flag = false;

				BeneFitClass benefitListTmp = setRequestsClass.benefitList.Where(o => o.dishesId == mc.dishesId).FirstOrDefault();
				if (benefitListTmp != null)
				{
					//买赠菜品数
					double countBWDBuy = 0;
					double countBWBuy = 0;
					double countMBuy = 0;
					//料理集合
					List<getMenuByTableMenuListItem> menuLists = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == mc.dishesId
										 && o.freeflag == 0
										 && o.discountflag == 0
										 && o.discount == 100
										 && o.specialOffer == 0
										 && o.ismealmark == 0
										 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
										 && o.sourcetableno == deskClass.strTableNo).ToList();//有料理集合

					// Submitted gifts are rows of the rule's gift dish, marked free (freeflag 1)
					// and tied back to this dish through byDishesId.
					List<getMenuByTableMenuListItem> menuListMZs = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == benefitListTmp.benefitdishesid
									 && o.byDishesId == mc.dishesId
									 && o.freeflag == 1
									 && o.discountflag == 0
									 && o.discount == 100
									 && o.specialOffer == 0
									 && o.ismealmark == 0
									 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
									 && o.sourcetableno == deskClass.strTableNo).ToList();//赠菜集合


					if (menuLists != null)
					{
						foreach (getMenuByTableMenuListItem m in menuLists)
						{
							countBWDBuy = countBWDBuy + m.count;
						}
					}
					//获取赠菜购买数量
					if (menuListMZs != null)
					{
						foreach (getMenuByTableMenuListItem m in menuListMZs)
						{
							countBWBuy = countBWBuy + m.count;
						}
					}
					//判断当前菜品最多剩余数量（自己点击加的部分算出来）（同一种菜品的买赠菜品）
					for (int i = 0; i < gdOrder.Children.Count; i++)
					{
						// Pending paid rows must be non-free, non-special, outside packages and
						// set meals; their servings add to countMBuy.
						OrderEdit o = gdOrder.Children[i] as OrderEdit;
						if (o.menuclass.dishesId == mc.dishesId
							&& o.menuclass.freeflag == 0
							&& o.menuclass.specialOffer == 0
							&& WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.menuclass.packageitemid, o.menuclass.spellfooddetailedid)
							&& o.menuclass.packageZfFlag == 0
							&& o.menuclass.mealmarkflag == 0
							)
						{
							countMBuy += o.menuclass.count;
						}
					}

					// Paid servings not yet rewarded. Example: rule count 3, 2 submitted plus 5
					// pending paid, 1 gift already submitted gives 7 − 1 × 3 = 4.
					countMZ = countBWDBuy + countMBuy - countBWBuy * benefitListTmp.count;
					if (countMZ >= benefitListTmp.count)
					{
						Dishes diskl = setRequestsClass.dihsesListKd.Where(o => o.dishesid == benefitListTmp.benefitdishesid).FirstOrDefault();
						if (diskl != null)
						{
							// Gift servings owed, rounded down: in the example Math.Floor(4 / 3) =
							// 1.
							double iCount = Math.Floor(countMZ / benefitListTmp.count);
							bool addFlag = true;
							//增加
							//如果存在赠菜，若赠菜数量正确，那么就直接返回，若不正确，则更新赠菜数量
							if (iCount >= 1)
							{
								for (int i = 0; i < gdOrder.Children.Count; i++)
								{
									OrderEdit o = gdOrder.Children[i] as OrderEdit;
									// The first pending gift row with exactly the owed count is
									// kept, any later gift rows for this dish are removed, and no
									// new row is added.
									if (o.menuclass.freeflag == 1 && o.menuclass.byDishesId == mc.dishesId && o.menuclass.count == iCount)
									{
										MaiZengZengRemove(mc, i);
										addFlag = false;
										break;
									}
									else if (o.menuclass.freeflag == 1 && o.menuclass.byDishesId == mc.dishesId && o.menuclass.count != iCount)
									{
										// With a wrong count, the row is set to iCount and its
										// toppings are rescaled from the old count text. With a
										// remark the scan stops there; without one it goes on to
										// later rows.
										if (o.menuclass.remark != "" || o.menuclass.remarkTemp != "")
										{

											TextBox count = o.FindName("txtbEcou") as TextBox;
											o.menuclass.count = iCount;
											MzToppingSet(o, Double.Parse(count.Text));
											count.Text = iCount.ToString();
											MaiZengZengRemove(mc, i);
											addFlag = false;
											break;
										}
										else
										{
											//还是重新上面一样方法，以后需要修改成直接指到菜品对象，成员属性修改
											TextBox count = o.FindName("txtbEcou") as TextBox;
											o.menuclass.count = iCount;
											MzToppingSet(o, Double.Parse(count.Text));
											count.Text = iCount.ToString();
											MaiZengZengRemove(mc, i);
											addFlag = false;
										}
									}
								}
							}

							// A new gift row is added only when no pending gift row was found and
							// MutexReminder with mode 3 returns 0.
							if (addFlag && MutexReminder(mc.dishesId, mc.dishesname, mc.dnId, 3) == 0)
							{
								dishesTurnDishesClassGrdOrderAdd(Flag, benefitListTmp, diskl, iCount, 1, "");
							}
						}
					}
					else
					{
						//从点餐集合中移除该菜的赠菜
						for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
						{
							// Too few paid servings: every pending gift row tied to this dish is
							// removed. The loop runs backwards so removals don't shift rows not
							// yet visited.
							OrderEdit o = (OrderEdit)gdOrder.Children[i] as OrderEdit;
							if (o != null)
							{
								//修正bug，只能删除自己菜品点的赠菜
								if (o.menuclass.freeflag == 1 && o.menuclass.byDishesId == mc.dishesId)
								{
									gdOrder.Children.Remove(o);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// 移除指定位置之后该菜品的赠菜
		/// </summary>
		/// <param name="mc"></param>
		/// <param name="MZi"></param>
		private void MaiZengZengRemove(MenuClass mc, int MZi)
		{
			//前一个点赠的赠菜自动删除
			for (int i = MZi + 1; i < gdOrder.Children.Count; i++)
			{
				OrderEdit o = (OrderEdit)gdOrder.Children[i] as OrderEdit;
				if (o != null)
				{
					//修正bug，只能删除自己菜品点的赠菜
					if (o.menuclass.freeflag == 1 && o.menuclass.byDishesId == mc.dishesId)
					{
						gdOrder.Children.Remove(o);
						// Stepping back after a removal makes the row that moved into slot i get
						// checked on the next pass.
						i--;
					}
				}
			}
		}
		#endregion

	}
}
