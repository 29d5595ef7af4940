/*
 * Dialog helpers for the settlement window: a constructor that takes an existing menu and coupon
 * list, the shift and standby-cash dialogs, the prompt that sends the user to handover when a
 * shift is still open, and the "compare" message handler. That handler reloads configuration on
 * the dispatcher and runs the settlement path only when the checks it calls allow it.
 * IsAllChongXiao tells whether every ordered dish row has a matching reversal row.
 */
#region
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using ElectronicScale;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using System.Windows.Controls;
#endregion

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	public partial class SettleAccountsKCMain : Window, IPluginHost
	{
		/// <summary>
		/// Runs the chained constructor first, then marks the window with isFanJie and takes its
		/// menu and member from the first list entry, so menuModel must contain at least one
		/// element.
		/// </summary>
		public SettleAccountsKCMain(List<getMenuByTableModel> menuModel, List<couponsusedClass> couponList, int MainFunctionType = 0) : this(true, MainFunctionType, 0)
		{
			isFanJie = true;
			FanJiecouponsused = couponList;
			SAM_MenuModel = menuModel[0];
			member = SAM_MenuModel.member;
		}	

		/// <summary>
		/// 打开班别窗口
		/// </summary>
		/// <returns></returns>
		private bool OpenWorkType()
		{
			WriteLog("打开班别窗口");
			var wt = new WorkType(Public.shiftflag)
			{
				Topmost = true,
				Background =
				{
					Opacity = 0.7
				},
				ShowInTaskbar = false
			};
			// Returns the dialog result, read through .Value.
			return wt.ShowDialog().Value;
		}

		/// <summary>
		/// 打开备用金窗口
		/// </summary>
		private void OpenStandbyGold()
		{
			WriteLog("打开备用金窗口");
			var sg = new StandbyGold
			{
				Background =
				{
					Opacity = 0.7
				},
				Topmost = true,
				ShowInTaskbar = false
			};
			sg.ShowDialog();
		}

		/// <summary>
		/// 是否弹出关班窗口
		/// </summary>
		private bool ShowShifeToClose()
		{
			try
			{
				if (Public.ExistShiftToClose)
				{
					WriteLog("打开关班提示窗口");
					// The handover window opens only after the user confirms this OK box; the
					// method then returns true.
					if (
						new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
							Application.Current.TryFindResource("str_Ifyouhaveunclosedshiftspleaseclosetheshift").ToString(),
							MsgBoxButton.OK)
						{
							Owner = this,
							ShowInTaskbar = false
						}.ShowDialog().Value)
					{
						OpenHandoverWindow();
						return true;
					}
				}
				return false;
			}
			catch (Exception err)
			{
				// Any failure while prompting is logged and reported as no shift to close.
				WriteLog("ShowShifeToClose出错:" + err.Source + err.InnerException + err.Message + err.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// 打开交班窗口
		/// </summary>
		private void OpenHandoverWindow()
		{
			WriteLog("打开HandoverWindow窗口");
			var handoverWindow = new HandoverWindow(HandOverType.TC_JB)
			{
				IsEnabled = true,
				Owner = this,
				ShowInTaskbar = false
			};
			handoverWindow.ShowDialog();
		}

		/// <summary>
		/// 手持修改价格
		/// </summary>
		/// <param name="receiveStrings"></param>
		private void udpmsg(string[] receiveStrings)
		{
			try
			{
				if (receiveStrings == null || receiveStrings.Count() == 0)
				{
					return;
				}
				// Only the first element is read, compared in lower case; "compare" is the only
				// command handled, and anything else is ignored.
				switch (receiveStrings[0].ToLower())
				{
					case "compare":
						// The work runs on the window's dispatcher, and this call waits until it
						// finishes.
						Dispatcher.Invoke(
							new Action(
								delegate
								{
									BasicsStaticInformationClass.GetSysConfig();
									if (isZuoJiaZhang == 0)
									{
										FunctionCtl.Init(null);
									}
									// Settlement goes ahead only when both checks return false,
									// and then only if orderEditMouseFuntion(11) returns true.
									if (CheckgdOrderCountBool() || payMethodWrapCount())
									{
									}
									else
									{
										if (!orderEditMouseFuntion(11)) return;
										OnSettleAccountsSuccessed(1);
									}
								}));
						break;
				}
			}
			catch (Exception ex)
			{
				WriteLog("Mainwindow-udpmsg出错:" + ex.Message);
			}
		}

		/// <summary>
		/// 判断是否全部是冲销的
		/// </summary>
		/// <returns></returns>
		bool IsAllChongXiao()
		{
			// Ordered rows have no back-reference; reversal rows hold the billdetailedid of the
			// row they reverse. With ordered rows A and B and one reversal pointing at A, B has no
			// match and the result is false; with no ordered rows the result is true.
			var orderedRows = SAM_MenuModel.list.Where(s => s.alreadyorderdishes == 1 && s.backbilldetailedid == "");
			var reversalRows = SAM_MenuModel.list.Where(s => s.backbilldetailedid != "");
			foreach (var item in orderedRows)
			{
				if (reversalRows.Where(s => s.backbilldetailedid == item.billdetailedid).Count() == 0)
				{
					return false;
				}
			}
			return true;
		}
	}
}
