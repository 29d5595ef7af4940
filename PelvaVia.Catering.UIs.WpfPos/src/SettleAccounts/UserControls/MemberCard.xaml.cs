/*
 * Lets a cashier identify a member account by typing, swiping, scanning or an IC-card reader, and
 * then swaps itself out of its parent Grid for the payment control that fits the account. The
 * constructor stores the pay source and three callbacks. The Loaded handler picks the input mode,
 * applies any preset card number and may start a reader thread that polls once a second. Account
 * lookups run off the UI thread, either on that reader thread or through delegate BeginInvoke, and
 * return to the UI through the Dispatcher. The tab field choice (0 member, 1 coupon, 2 store card)
 * and the success flag shape every lookup. The static flag setthreaddLogin is shared with the
 * reader loop to stop it.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.Plugger;
using System.Threading;
using PelvaVia.Catering.Commons;
using System.Windows.Input;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Returns;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
	/// <summary>
	/// MemberCard.xaml 的交互逻辑
	/// </summary>
	public partial class MemberCard : UserControl, IPluginHost
	{
		/// <summary>
		/// Source.Params must be a MemberCardPaySourceParms, because ListMemCard is read from it
		/// without a null check. The three callbacks are held and passed to whichever payment
		/// control replaces this one.
		/// </summary>
		public MemberCard(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful, EventHandler<PaySuccessfulEventArgs> onPaySuccessfulForWshCoupon, EventHandler<DiscountChangedEventArgs> onDiscountChanged)
		{
			// InitializeComponent must run first, because every step below touches named XAML
			// elements such as spPanel, lblTitle and the buttons.
			this.InitializeComponent();
			// 是否显示三个会员类型入口权限
			if (APICommons.ValidatePrivilege("SeparateMemberSecurities"))
			{
				// With the SeparateMemberSecurities privilege, the panel holding the member,
				// coupon and store-card tabs is shown and the title loses its bottom border.
				// Without it, the panel is collapsed and a one-pixel bottom border is drawn under
				// the title instead.
				this.spPanel.Visibility = Visibility.Visible;
				this.lblTitle.BorderThickness = new Thickness(0, 0, 0, 0);
			}
			else
			{
				this.spPanel.Visibility = Visibility.Collapsed;
				this.lblTitle.BorderThickness = new Thickness(0, 0, 0, 1);
			}

			this.Source = source;
			// Money is copied once here. The company-account payment control is built from this
			// copy, not from Source.Money read later.
			this.Money = this.Source.Money;
			this.OnPaySuccessful = onPaySuccessful;
			this.OnPaySuccessfulForWshCoupon = onPaySuccessfulForWshCoupon;
			this.OnDiscountChanged = onDiscountChanged;
			// A card number found in this list is refused by ValidCardNumber, so such a card
			// cannot open a member-card payment screen from here.
			ListMemCard = (Source.Params as MemberCardPaySourceParms).ListMemCard;

			// The Loaded handler reads privileges and Params and may start the reader thread, so
			// none of that work happens until the control is in the visual tree.
			this.Loaded += MemberCard_Loaded;//页面加载事件
			this.btnCancel.Click += BtnCancel_Click;
			this.btnCancel.TouchDown += BtnCancel_Click;
			this.btnOk.Click += BtnOk_Click;
			this.btnOk.TouchDown += BtnOk_Click;
			// TextChanged handles swipe buffering, the 50-character cap and IsVipNO filtering for
			// the visible box. Eventreduction detaches it again before a handover.
			this.TxtCardNo.TextChanged += TxtCardNo_TextChanged;//TxtCardNo文本改变事件
			// 将输入光标设置到数据输入范围为止的尾部
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
			{
				// Focus is deferred through the Dispatcher at Background priority, so it runs
				// after the pending layout work and the caret lands at the end of any preset text.
				System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
				this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
			}));
		}


		/// <summary>
		/// Remembers the last TextBox that got focus (see TxtMemberCardNumber_GotFocus). The
		/// on-screen keypad edits this box, and does nothing while it is null.
		/// </summary>
		TextBox txt_input;

		/// <summary>
		/// One spinner is shared by every lookup path. Each new lookup replaces it, and later hide
		/// calls act on whichever spinner was made last.
		/// </summary>
		Loading loading;
		PayWindowSource Source;
		double Money;
		EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
		EventHandler<PaySuccessfulEventArgs> OnPaySuccessfulForWshCoupon;
		EventHandler<DiscountChangedEventArgs> OnDiscountChanged;
		/// <summary>
		/// Set true in the Loaded handler when manual entry is not allowed. Toasts, spinners and
		/// re-enabling then target ImgHideCard and TxtHideCardNo instead of mainWrap and TxtCardNo.
		/// </summary>
		bool _IsDenyInputCardNo;
		List<string> ListMemCard;
		/// <summary>
		/// Taken from PreBillDis in the Loaded handler and passed on to every MemberCardPay,
		/// MemberStoreCardControl and CouponWriteOffWindow built here.
		/// </summary>
		ActivityInfo activity;
		/// <summary>
		/// The tab handlers set this to 0 (member card), 1 (coupon) or 2 (store card). As an int
		/// field it starts at 0, so the member-card flow is the default.
		/// </summary>
		int choice;
		/// <summary>
		/// Guards the coupon fallback. It is set true before retrying a lookup through a coupon
		/// code, so a second failure shows a message instead of retrying again. A found account
		/// resets it to false.
		/// </summary>
		bool success;
		ICCardReaderClass ICCardReader = new ICCardReaderClass();//读卡器

		#region 识别IC卡
		/// <summary>
		/// Runs on its own thread and polls the IC-card reader once a second until the shared
		/// static flag setthreaddLogin is cleared. Every UI access is marshalled through the
		/// Dispatcher. The flag is set true on entry, so any other code that clears it stops this
		/// loop as well.
		/// </summary>
		private void FindICCard()
		{
			try
			{
				// The sound plays once when polling starts, not on every pass.
				PublicClass.SoundPlayer(3, null);//播放声音
				// Setting the flag here means a later instance that starts its own reader thread
				// also re-arms any older loop that is still running.
				getfromWindowFlagClass.setthreaddLogin = true;
				while (true)
				{
					if (!getfromWindowFlagClass.setthreaddLogin)
					{
						break;
					}
					string ReadCardID = "";
					// The sleep comes before the read, so the first read happens one second after
					// start, and every pass, error passes included, waits one second.
					Thread.Sleep(1000);
					// With no reader configured, the loop keeps waiting and shows a toast every
					// second rather than exiting.
					if (Public.ReadCardDeviceCls.Count == 0)
					{
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							// In swipe-only mode mainWrap is collapsed, so messages are anchored
							// to ImgHideCard instead. The same choice is made for every toast in
							// this loop.
							if (this._IsDenyInputCardNo)
							{
								Toast.makeText(this.ImgHideCard, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
							}
							else
							{
								Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
							}
						}));

						continue;
					}
					string errMsg = "";
					// Only the first configured reader device is used. errMsg is filled when the
					// read fails.
					ReadCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errMsg);
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						// Only a non-blank result is written. Writing TxtCardNo raises its
						// TextChanged handler, so the number goes through the same swipe and
						// IsVipNO handling as typed input.
						if (ReadCardID.Trim() != "")
						{
							this.TxtCardNo.Text = ReadCardID;

						}
					}));
					// A reader error skips the lookup for this pass. The card number, if any, has
					// still been put into TxtCardNo.
					if (!string.IsNullOrEmpty(errMsg))
					{
						if (this._IsDenyInputCardNo)
						{
							this.Dispatcher.BeginInvoke(new Action(() => { Toast.makeText(this.ImgHideCard, errMsg).show(); }));
						}
						else
						{
							this.Dispatcher.BeginInvoke(new Action(() => { Toast.makeText(this.mainWrap, errMsg).show(); }));
						}
						continue;
					}
					// 判断是否读取到卡号
					if (!string.IsNullOrEmpty(ReadCardID))
					{
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							// The spinner is created on the UI thread, but the lookup below goes
							// on at once on this thread without waiting for it.
							loading = Loading.makeLoading(this._IsDenyInputCardNo ? this.ImgHideCard : this.mainWrap);
							loading.show();
						}));
						string msg = "";
						string wsh_shop_id = "";
						string code;
						// The last argument is 1 only in store-card mode (choice 2 or
						// Source.isStoreCard 1). The same rule is used for every account and
						// coupon lookup in this class.
						var userList = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserAccount(ReadCardID, out msg, out code, out wsh_shop_id, false, (this.choice == 2 || this.Source.isStoreCard == 1) ? 1 : 0);
						// Only code "0" leads on to the account list. Any other code shows msg,
						// refocuses the box and hides the spinner (see the last else branch), and
						// polling continues.
						if (code == "0")
						{
							if (userList != null && userList.Count > 0)
							{
								// Accounts not in effect are dropped. If none remain, the
								// invalid-card dialog is shown instead of a payment screen.
								userList.RemoveAll(u => !u.in_effect);
								if (userList != null && userList.Count > 0)
								{
									string memberCardNumber = "";
									// Accounts of type "wx", "dp" or "kb" are identified by cno.
									// All others are identified by acno. The same rule is applied
									// in every branch below.
									if (userList[0].type.Equals("wx") || userList[0].type.Equals("dp") || userList[0].type.Equals("kb"))
									{
										memberCardNumber = userList[0].cno;
									}
									else
									{
										memberCardNumber = userList[0].acno;
									}

									// An in-effect group company of type 1 goes to company-account
									// payment instead of member-card payment. This is not offered
									// on the fast-food table number, and never in store-card mode.
									if (userList[0].group_company != null && Source.isStoreCard == 0)
									{
										var c = userList[0].group_company;
										if (c.in_effect && c.type == 1)
										{
											// The fast-food table number cannot use
											// company-account payment. The spinner is hidden, a
											// toast is shown, and polling goes on.
											if ((Source.Params as MemberCardPaySourceParms).TableNo != FastFoodClass.KCtableNo)
											{
												this.Dispatcher.BeginInvoke(new Action(() =>
												{
													MemberChargeAccount memberCharge = new MemberChargeAccount(this.Source, OnPaySuccessful, userList[0], Money, wsh_shop_id, this.OnDiscountChanged);
													Grid baseParentGrid = this.Parent as Grid;
													this.Eventreduction();
													baseParentGrid.Children.Clear();
													baseParentGrid.Children.Add(memberCharge);
												}));
												// After handing over to the payment control, the
												// flag is cleared and the thread stops itself, so
												// the reader does not keep filling a control that
												// has been replaced.
												PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
												this.threadFindCard.Abort();
												break;
											}
											else
											{
												this.Dispatcher.BeginInvoke(new Action(() => { loading.hide(); }));
												this.Dispatcher.BeginInvoke(new Action(() => { Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Fastfooddoesnotsupportregisteredmembershipcards").ToString()).show(); }));
											}
										}
										else
										{
											// A group company that is not an in-effect type-1
											// company falls back to ordinary member-card payment,
											// still subject to the already-used check.
											if (ValidCardNumber(memberCardNumber))
											{
												this.Dispatcher.BeginInvoke(new Action(() =>
												{
													MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, userList[0], wsh_shop_id, this.activity, this.OnDiscountChanged);
													Grid baseParentGrid = this.Parent as Grid;
													this.Eventreduction();
													baseParentGrid.Children.Clear();
													baseParentGrid.Children.Add(memberCardPay);
												}));
												PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
												this.threadFindCard.Abort();
												break;
											}
											else
											{
												this.Dispatcher.BeginInvoke(new Action(() => { loading.hide(); }));
											}
										}
									}
									else
									{
										if (ValidCardNumber(memberCardNumber))
										{
											this.Dispatcher.BeginInvoke(new Action(() =>
											{
												MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, userList[0], wsh_shop_id, this.activity, this.OnDiscountChanged);
												Grid baseParentGrid = this.Parent as Grid;
												this.Eventreduction();
												baseParentGrid.Children.Clear();
												baseParentGrid.Children.Add(memberCardPay);
											}));
											PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
											this.threadFindCard.Abort();
											break;
										}
										else
										{
											this.Dispatcher.BeginInvoke(new Action(() => { loading.hide(); }));
										}
									}

								}
								else
								{
									// Dispatcher.Invoke, unlike the BeginInvoke calls elsewhere in
									// this loop, blocks the reader thread until the invalid-card
									// dialog is closed, so no card is read while it is open.
									this.Dispatcher.Invoke(new Action(() =>
									{
										InvalidCardHint invalidCardHintWindow = new InvalidCardHint();
										invalidCardHintWindow.Owner = this.Parent as Window;
										invalidCardHintWindow.ShowInTaskbar = false;
										invalidCardHintWindow.ShowDialog();
										loading.hide();
									}));
								}
							}
							else
							{
								// Code "0" with a null or empty list shows the server message in
								// the same way as a failed code.
								this.Dispatcher.BeginInvoke(new Action(() =>
								{
									if (this._IsDenyInputCardNo)
									{
										Toast.makeText(this.ImgHideCard, msg).show();
									}
									else
									{
										Toast.makeText(this.mainWrap, msg).show();
									}
									this.TxtCardNo.Focus();
									loading.hide();
								}));
							}
						}
						else
						{
							this.Dispatcher.BeginInvoke(new Action(() =>
							{
								if (this._IsDenyInputCardNo)
								{
									Toast.makeText(this.ImgHideCard, msg).show();
								}
								else
								{
									Toast.makeText(this.mainWrap, msg).show();
								}
								this.TxtCardNo.Focus();
								loading.hide();
							}));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// 停止当前的线程，防止出现UI挂起
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					// The log write is queued on the UI thread, and the Abort below ends this
					// reader thread.
					Api.WriteLog("MemberCard", "FindCard出错" + ex.Message + ex.StackTrace);
				}));
				// Any exception ends the reader thread. Card polling then stays off for the life
				// of this control.
				this.threadFindCard.Abort();
			}
		}

		#endregion

		#region 读卡线程
		/// <summary>
		/// Null until the Loaded handler starts polling. Each stop path checks for null before
		/// clearing the shared flag and aborting the thread.
		/// </summary>
		Thread threadFindCard;
		#endregion
		#region Eventreduction事件
		/// <summary>
		/// Detaches this control's button and text handlers. It is called just before the control
		/// is removed from its parent Grid, so stray clicks or text changes no longer reach it.
		/// </summary>
		private void Eventreduction()
		{
			try
			{
				// Each handler is removed as many times as the constructor added it. Removing a
				// handler that is not attached has no effect, so a second call is harmless.
				btnCancel.Click -= BtnCancel_Click;
				btnCancel.TouchDown -= BtnCancel_Click;
				btnOk.Click -= BtnOk_Click;
				btnOk.TouchDown -= BtnOk_Click;
				this.TxtCardNo.TextChanged -= TxtCardNo_TextChanged;//TxtCardNo文本改变事件
			}
			catch (Exception)
			{
			}

		}
		#endregion

		#region TxtCardNo文本改变事件
		string realmemcode = string.Empty;

		private void TxtCardNo_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The sender is cast without a type check, so this handler expects to be attached only
			// to a TextBox.
			if (sender == null)
			{
				return;
			}
			TextBox tbText = sender as TextBox;
			try
			{
				// Every change, including the clearing and rewriting done below, is written to the
				// log with the box name and its current text.
				WebUtils.WriteLog("MemberCard", tbText.Name + ",会员卡号:" + tbText.Text);
			}
			catch
			{ }
			// A swipe arrives as ";digits?". Earlier keystrokes are gathered in realmemcode (the
			// box itself is emptied), and once the text ends with "?" the number is cut out of it.
			// Example: ";1234567890?" has length 12, so Substring(1, 10) gives "1234567890".
			if (realmemcode.EndsWith("?") && realmemcode.Length > 2)
			{
				//判断长度是不是19 因为消费宝现在是19位有?，如果不是班19坐那就当非标准的读卡处理。
				if (realmemcode.Length > 19)
				{
					//非标准读卡会存在 替换之后有;开头没有结尾的情况 因此检测是否有=符号 有的话就特殊处理
					if (realmemcode.Contains('='))
					{
						//消费宝卡存在替换之后 后面替换有问题 对非标准的卡做特殊处理 
						var index = realmemcode.IndexOf('=') - 1;
						// Example: ";1234567890123456=2512?" has length 23, so this branch
						// applies. IndexOf('=') is 17, index is 16, and Substring(1, 16) keeps the
						// 16 characters between ';' and '='. The caret is then placed after them.
						tbText.Text = realmemcode.Substring(1, index);
						tbText.Select(index, 0);
						realmemcode = string.Empty;
					}
					else
					{
						//标准读卡非标准使用
						tbText.Text = realmemcode.Substring(3, 16);
						tbText.Select(16, 0);
						realmemcode = string.Empty;
					}
				}
				else
				{
					//?为结尾的之后 其他情况 
					int lenth = realmemcode.Length - 2;
					// Strips the leading ';' and the trailing '?', leaving Length - 2 characters.
					tbText.Text = realmemcode.Substring(1, lenth);
					tbText.Select(lenth, 0);
					realmemcode = string.Empty;
				}
            }
            else if (tbText.Text.StartsWith(";") || realmemcode.Length > 0)
            {
                //处理读卡是以;开头?结尾和只有?结尾的会车情况
                realmemcode += tbText.Text;
                // Once buffering has started, every later keystroke, including the final '?',
                // moves into realmemcode and the box is emptied. Emptying the box raises
                // TextChanged again, and that nested call finds the buffer ending in '?' and
                // writes the extracted number.
                tbText.Text = "";
            }
            else
            {
                // Caps manual entry at 50 characters by removing the last character and moving the
                // caret to the end.
                if (tbText.Text.Length > 50)
                {
                    // Example: typing a 51st character leaves 51 characters, so Remove(50) cuts
                    // the last one and the text is back to 50 characters.
                    string text = tbText.Text;
					Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
					tbText.Text = text.Remove(text.Length - 1);
					tbText.Select(tbText.Text.Length, 0);
				}
			}

			// Rejects the latest insertion when the resulting text fails IsVipNO. At offset 0 only
			// one character is removed. Elsewhere the whole inserted run is removed and the caret
			// returns to where the insertion started.
			TextChange[] change = new TextChange[e.Changes.Count];
			e.Changes.CopyTo(change, 0);
			// Only the first entry in e.Changes is checked. Its offset and added length tell where
			// the newest text was inserted.
			int offset = change[0].Offset;
			if (change[0].AddedLength > 0 && tbText.Text.Length > 0 && !Commons.ValidateUtil.IsVipNO(tbText.Text))
			{
				if (offset == 0)
				{
					tbText.Text = tbText.Text.Remove(offset, 1);
				}
				else
				{
					tbText.Text = tbText.Text.Remove(offset, change[0].AddedLength);

					tbText.Select(offset, 0);
				}
			}
		}

		/// <summary>
		/// Only logs the hidden box. Its swipe parsing and lookup happen on Enter in the
		/// PreviewKeyDown handler.
		/// </summary>
		private void TxtHideCardNo_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				TextBox tbText = sender as TextBox;
				// A failed cast or null sender throws inside the try and is ignored, so logging
				// can never break input.
				WebUtils.WriteLog("MemberCard", tbText.Name + ",会员卡号:" + tbText.Text);
			}
			catch
			{ }
		}

		DateTime dtLastInputTime;
		private void TxtHideCardNo_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				// 刷卡回车请求会员列表
				TextBox textBox = sender as TextBox;
				// The text is trimmed before parsing, so spaces from a scanner do not count toward
				// the length rules below.
				string cno = textBox.Text.Trim().ToString();
				if (!string.IsNullOrEmpty(cno))
				{
					// The same ";...?" extraction rules as TxtCardNo_TextChanged, applied once on
					// Enter to the whole buffered swipe.
					if (cno.StartsWith(";") && cno.EndsWith("?"))
					{
						// Example: ";123456?" has length 8, not over 19, so Substring(1, 6) gives
						// "123456". Anything not both starting with ';' and ending with '?' is
						// sent to the lookup unchanged.
						if (cno.Length > 19)
						{
							if (cno.Contains('='))
							{
								//消费宝卡存在替换之后 后面替换有问题 对非标准的卡做特殊处理 
								var index = cno.IndexOf('=') - 1;
								cno = cno.Substring(1, index);
							}
							else
							{
								//标准读卡非标准使用
								cno = cno.Substring(3, 16);
							}
						}
						else
						{
							//?为结尾的之后 其他情况 
							int lenth = cno.Length - 2;
							cno = cno.Substring(1, lenth);
						}
					}
					// The lookup is handed the hidden box, which is re-enabled and refocused when
					// the lookup finishes.
					BeginGetUserAccountList(cno, textBox);
				}
				else
				{
					// Enter on an empty box only shows a prompt and keeps focus in the hidden box,
					// so the next swipe still lands there.
					Toast.makeText(this.ImgHideCard, Application.Current.TryFindResource("str_Pleaseswipeorscanthecode").ToString()).show();
					textBox.Text = "";
					textBox.Focus();
				}
			}
			else
			{
				// 连续两次按键之间的时间不超过100毫秒，说明该按键操作来自刷卡或扫码枪
				TextBox textBox = sender as TextBox;
				DateTime time = DateTime.Now;
				// Milliseconds is the milliseconds component of the gap since the last key. When
				// it is over 100 and text is present, the old text is discarded and this key is
				// swallowed, so only a fast burst of keys builds up a number.
				if (time.Subtract(this.dtLastInputTime).Milliseconds > 100 && !string.IsNullOrEmpty(textBox.Text))
				{
					// 清空输入框
					textBox.Text = "";
					e.Handled = true;
				}
				this.dtLastInputTime = time;
			}
		}
		#endregion

		#region 确定按钮按下事件
		/// <summary>
		/// Dispatches on choice. Member card (0) and store card (2) require a non-empty number and
		/// start an asynchronous account lookup. Coupon (1) goes to CouponWriteOff, which reports
		/// empty input itself.
		/// </summary>
		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			// e is null when the Loaded handler calls this method directly for a preset card
			// number.
			if (e != null)
			{
				e.Handled = true;
			}
			// The number is read from TxtCardNo in every mode. In swipe-only mode btnOk is
			// disabled and lookups come from the hidden box's Enter key instead.
			string cno = this.TxtCardNo.Text.ToString().Trim();
			// 会员卡号
			if (this.choice == 0)
			{
				if (string.IsNullOrEmpty(cno))
				{
					Toast.makeText(this.mainWrap, _IsDenyInputCardNo ? Application.Current.TryFindResource("str_Pleaseswipeyourmembercard").ToString() : Application.Current.TryFindResource("str_Pleaseenteryourmembercardnumber").ToString()).show();
					this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
						this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
					}));
					return;
                }
                // The spinner and disabling are done inside BeginGetUserAccountList. The deferred
                // focus below then puts the caret back at the end of the box.
                BeginGetUserAccountList(cno, this.TxtCardNo);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
					this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
				}));

            }
            // 券核销
            else if (choice == 1)
			{
				// Coupon mode opens a write-off window for the code instead of doing an account
				// lookup. Empty input is handled inside CouponWriteOff.
				CouponWriteOff(cno);
			}
			//门店储值卡
			else if (choice == 2)
			{
				if (string.IsNullOrEmpty(cno))
				{
					// Store-card mode uses its own prompt resource for an empty number, the same
					// one shown as its watermark.
					Toast.makeText(this.mainWrap, Application.Current.TryFindResource("m_202209071028").ToString()).show();
					this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
						System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
						this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
					}));
					return;
                }
                BeginGetUserAccountList(cno, this.TxtCardNo);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
					System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
					this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
				}));
			}
		}
		#endregion

		#region 页面加载事件
		/// <summary>
		/// Shows the store-card tab only when it is enabled and the table is not the fast-food
		/// table number. Preset numbers from Params are handled in order: PreBillCardNumber loads
		/// immediately, PrechargeCardNo is submitted as if OK were pressed, and OpenTableCno is
		/// only filled in.
		/// </summary>
		private void MemberCard_Loaded(object sender, RoutedEventArgs e)
		{
			//fastfood不支持开门店储值卡
			if (Public.OpenSshStoreCard == 1 && this.Source != null && this.Source.Params != null && (this.Source.Params as MemberCardPaySourceParms).TableNo != FastFoodClass.KCtableNo)
			{
				// The store-card tab needs OpenSshStoreCard set to 1, non-null Params, and a table
				// other than the fast-food table number. Otherwise it stays collapsed.
				txtStoreCard.Visibility = Visibility.Visible;
			}
			else
			{
				txtStoreCard.Visibility = Visibility.Collapsed;
			}
			// Label printing is hidden for yzorwsh 7 before any preset lookup starts.
			SetMemberTag();
			if (this.Source != null)
			{
				MemberCardPaySourceParms mcpsp = this.Source.Params as MemberCardPaySourceParms;
				if (mcpsp != null)
				{
					// activity is set even when no preset number is given, so later lookups pass
					// the pre-bill discount on to the payment controls.
					this.activity = mcpsp.PreBillDis;
					if (!string.IsNullOrEmpty(mcpsp.PreBillCardNumber))
					{
						// A pre-bill card number takes priority and goes straight to Prebill on a
						// background thread, skipping the text box flow.
						this.BeginLoadMember(mcpsp);
					}
					else if (!string.IsNullOrEmpty(mcpsp.PrechargeCardNo))
					{
						this.TxtCardNo.Text = mcpsp.PrechargeCardNo;
						// Only reached when PreBillCardNumber is empty. With the default choice of
						// 0 this runs the member-card lookup for the pre-charge number.
						this.BtnOk_Click(null, null);
					}
					else if (!string.IsNullOrEmpty(mcpsp.OpenTableCno))
					{
						// An open-table number is only shown in the box. The cashier still has to
						// confirm it.
						this.TxtCardNo.Text = mcpsp.OpenTableCno;
					}
				}
			}
			// Without the manual-entry privilege, the keypad area and buttons are hidden. Input
			// then comes only through the invisible 1x1 TxtHideCardNo, which accepts swipes and
			// scans and refuses paste.
			if (this.IsDenyInputCardNo())
			{
				// This flag has to be set before the reader thread starts, because the thread
				// reads it to decide where toasts appear.
				this._IsDenyInputCardNo = true;
				this.mainWrap.Visibility = Visibility.Collapsed;
				this.grdBtn.Visibility = Visibility.Collapsed;
				this.btnOk.IsEnabled = false;

				this.ImgHideCard.Visibility = Visibility.Visible;
				this.imgClose.Visibility = Visibility.Visible;
				this.TxtHideCardNo.Visibility = Visibility.Visible;
				this.TxtHideCardNo.Focus();
				this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
					System.Windows.Input.Keyboard.Focus(this.TxtHideCardNo);
				}));
			}
			// Starts the IC-card polling thread. The cancel, close and account-found paths stop it
			// through the shared flag and Abort.
			if (Public.IsStartFindICCard)
			{
				//开启读卡
				this.threadFindCard = new Thread(new ThreadStart(this.FindICCard));
				// The thread is started only when IsStartFindICCard is set. It may begin a lookup
				// while a preset lookup from above is still running.
				this.threadFindCard.Start();

			}

		}
		#endregion

		#region 【取消】按钮按下事件
		/// <summary>
		/// Stops the reader thread, closes the host window, and then reports IsCancel through
		/// OnPaySuccessful. This relies on the control sitting in a Grid that is the window's
		/// content.
		/// </summary>
		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// The reader is stopped before the window closes, so it cannot write into a
				// control that is being torn down.
				if (this.threadFindCard != null)
				{
					PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
					try
					{
						this.threadFindCard.Abort();
					}
					catch (Exception)
					{
					}
				}
				PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
				resultInfo.IsCancel = true;

				// The control must sit directly in a Grid that is the Window's content. Any other
				// parent makes this cast chain fail, and the error is caught and logged below.
				System.Windows.Window baseWindow = (this.Parent as Grid).Parent as Window;
				// 关闭当前窗口
				baseWindow.Close();
				// 执行支付成功事件处理程序，传递取消结果
				this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
			}
			catch (Exception ex)
			{
				Api.WriteLog("MemberCard", "BtnCancel_Click出错" + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Same as cancel, but without an outer try. A parent that is not a Grid inside a Window
		/// throws to the caller.
		/// </summary>
		private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (this.threadFindCard != null)
			{
				PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
				try
				{
					this.threadFindCard.Abort();
				}
				catch (Exception)
				{
				}
			}
			PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
			resultInfo.IsCancel = true;

			System.Windows.Window baseWindow = (this.Parent as Grid).Parent as Window;
			// 关闭当前窗口
			baseWindow.Close();
			// 执行支付成功事件处理程序，传递取消结果
			this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
		}
		#endregion

		#region 验证会员卡号是否为重复卡号
		/// <summary>
		/// 验证会员卡号是否为重复卡号
		/// </summary>
		/// <param name="cno">卡号</param>
		/// <returns></returns>
		private bool ValidCardNumber(string cno)
		{
			// This method is called from the reader thread as well as the UI thread, so the toast
			// is queued through the Dispatcher rather than shown directly.
			if (ListMemCard.Contains(cno))
			{
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_ThismembercardhasbeenusedPleasereplaceothermembercards").ToString()).show();
				}));
				return false;
			}
			return true;
		}

		/// <summary>
		/// 获取优惠券信息
		/// </summary>
		/// <param name="mcpsp"></param>
		private void GetUserInfoByCoupon(MemberCardPaySourceParms mcpsp)
        {
			// Runs on the UI thread, because Prebill calls it from inside Dispatcher.Invoke.
			// Because of that, the lookup here also blocks the UI.
			string c2u = mcpsp.PreBillCardNumber;
			bool isBlock = false;
			string errMsg = "";
			string getc2uCode = "";
			var member = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserGetc2uinfo(c2u, out errMsg, out getc2uCode, isBlock, (this.choice == 2 || this.Source.isStoreCard == 1) ? 1 : 0);
			if (getc2uCode == "0" && member != null)
			{
				// success is set before re-running Prebill, so a second failure there shows the
				// message instead of coming back here.
				success = true;
				mcpsp.PreBillCardNumber = member.cno.ToString();// 将优惠券兑成会员信息成功
				// Prebill is now running on the UI thread, so its own Dispatcher.Invoke calls
				// execute inline.
				this.Prebill(mcpsp);
			}
			else
			{
				Toast.makeText(this.mainWrap, Application.Current.TryFindResource("NoMemberInformationIsFound").ToString()).show();
				// The inputs disabled by BeginLoadMember are turned back on only on failure. On
				// success the control is replaced.
				this.setIsEnabledtrue();
			}
		}
		#endregion
		#region 预结算
		/// <summary>
		/// Runs on a thread-pool thread started by BeginLoadMember, so every UI step goes through
		/// Dispatcher.Invoke. A failed lookup tries the coupon fallback once; a found account
		/// clears success for the next lookup.
		/// </summary>
		private void Prebill(MemberCardPaySourceParms mcpsp)
		{
			string msg = "";
			string wsh_shop_id = "";
			string code;
			List<UserAccountInfo> uc = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserAccount(mcpsp.PreBillCardNumber, out msg, out code, out wsh_shop_id, false, (this.choice == 2 || this.Source.isStoreCard == 1) ? 1 : 0);
			// A non-"0" code, a null list or an empty list all count as not found. Unlike the
			// other lookups, accounts are not filtered by in_effect here.
			if (code != "0" || uc == null || uc.Count < 1)
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					if (!success)
					{
						GetUserInfoByCoupon(mcpsp);

					}
					else
					{
						Toast.makeText(this.mainWrap, msg).show();
						this.setIsEnabledtrue();
					}
				}));
				return;
			}
			success = false;
			// Once an account is found, any reader thread is stopped before the handover, so two
			// handovers cannot race.
			if (this.threadFindCard != null)
			{
				PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
				try
				{
					this.threadFindCard.Abort();
				}
				catch (Exception)
				{
				}
			}
			if (uc[0].group_company != null && Source.isStoreCard == 0)
			{
				var c = uc[0].group_company;
				if (c.in_effect && c.type == 1)
				{
					// Example: on the fast-food table number with an in-effect type-1 company, the
					// toast is shown, the inputs are re-enabled, and no payment control is built.
					if ((Source.Params as MemberCardPaySourceParms).TableNo != FastFoodClass.KCtableNo)
					{
						this.Dispatcher.Invoke(new Action(() =>
						{
							MemberChargeAccount memberCharge = new MemberChargeAccount(this.Source, OnPaySuccessful, uc[0], Money, wsh_shop_id, this.OnDiscountChanged);
							Grid baseParentGrid = this.Parent as Grid;
							this.Eventreduction();
							baseParentGrid.Children.Clear();
							baseParentGrid.Children.Add(memberCharge);
						}));
						return;
					}
					else
					{
						this.Dispatcher.BeginInvoke(new Action(() => { Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Fastfooddoesnotsupportregisteredmembershipcards").ToString()).show(); this.setIsEnabledtrue(); }));
						return;
                    }
                }
                else
                {

					this.Dispatcher.Invoke(new Action(() =>
					{
						// Pre-bill handover passes PreBillCardNumber itself, not the cno/acno
						// choice, and skips the already-used check.
						MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, mcpsp.PreBillCardNumber, uc[0], wsh_shop_id, mcpsp.PreBillDis, this.OnDiscountChanged);
						Grid baseParentGrid = this.Parent as Grid;
						this.Eventreduction();
						baseParentGrid.Children.Clear();
						baseParentGrid.Children.Add(memberCardPay);
					}));
				}
            }
			else
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					// Without a group company, isStoreCard selects store-card payment or
					// member-card payment.
					if (this.Source.isStoreCard == 0)
					{
						MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, mcpsp.PreBillCardNumber, uc[0], wsh_shop_id, mcpsp.PreBillDis, this.OnDiscountChanged);
						Grid baseParentGrid = this.Parent as Grid;
						this.Eventreduction();
						baseParentGrid.Children.Clear();
						baseParentGrid.Children.Add(memberCardPay);
					}
					else {
						MemberStoreCardControl storememberCardPay = new MemberStoreCardControl(this.Source, OnPaySuccessful, mcpsp.PreBillCardNumber, uc[0], wsh_shop_id, mcpsp.PreBillDis, this.OnDiscountChanged);
						Grid baseParentGrid = this.Parent as Grid;
						this.Eventreduction();
						baseParentGrid.Children.Clear();
						baseParentGrid.Children.Add(storememberCardPay);
					}
				}));
			}
		}
        #endregion
        #region 预结算界面收集会员账户信息
        //要处理的会员卡号
        private void BeginLoadMember(MemberCardPaySourceParms mcpsp)
		{
			// The box shows the number being loaded while inputs stay disabled until Prebill
			// either hands over or fails.
			this.TxtCardNo.Text = mcpsp.PreBillCardNumber;
			// 设置输入文本框和【取消】【确定】按钮为非激活状态
			this.setIsEnabledfalse();
			// 加载会员界面的异步调用句柄
			var userDelegte = new LoadMemberInfoHandler(Prebill);
			// 执行加载会员操作-> 跳转到会员支付界面
			userDelegte.BeginInvoke(mcpsp, endLoadMemeber, userDelegte);

		}
		/// <summary>
		/// Lets Prebill run through the delegate's BeginInvoke/EndInvoke asynchronous pattern.
		/// </summary>
		public delegate void LoadMemberInfoHandler(MemberCardPaySourceParms mcpsp);
		// 设置输入文本框和【取消】【确定】按钮为非激活状态
		private void setIsEnabledfalse()
		{
			// Both boxes are disabled and made unfocusable regardless of mode, so neither a
			// keystroke nor a swipe can start a second lookup.
			this.TxtHideCardNo.IsEnabled = false;
			this.TxtHideCardNo.Focusable = false;
			this.TxtCardNo.IsEnabled = false;
			this.TxtCardNo.Focusable = false;

			this.btnCancel.IsEnabled = false;
			this.btnOk.IsEnabled = false;
		}
		// 设置输入文本框和【取消】【确定】按钮为激活状态
		private void setIsEnabledtrue()
		{
			// Only the box for the current input mode is re-enabled and focused. The other stays
			// disabled.
			this.btnCancel.IsEnabled = true;
			this.btnOk.IsEnabled = true;
			if (this._IsDenyInputCardNo)
			{
				this.TxtHideCardNo.IsEnabled = true;
				this.TxtHideCardNo.Focusable = true;
				this.TxtHideCardNo.Focus();
			}
			else
			{
				this.TxtCardNo.IsEnabled = true;
				this.TxtCardNo.Focusable = true;
				this.TxtCardNo.Focus();
			}
		}
		/// <summary>
		/// EndInvoke completes the asynchronous delegate call and rethrows any exception raised
		/// inside Prebill.
		/// </summary>
		private void endLoadMemeber(IAsyncResult ar)
		{
			// The delegate instance was passed as the async state in BeginLoadMember, so it is
			// recovered here to call EndInvoke.
			var userDelegte = (LoadMemberInfoHandler)ar.AsyncState;
			userDelegte.EndInvoke(ar);
		}

		/// <summary>
		/// 判断是否禁止输入卡号
		/// </summary>
		/// <returns></returns>
		private bool IsDenyInputCardNo()
		{
			// 验证是否有直接输入会员卡权限
			if (!APICommons.ValidatePrivilege("PreEnterMemberNumber"))
			{
				// No PreEnterMemberNumber privilege means swipe or scan only.
				return true;
			}
			return false;
		}

		#endregion

		#region 禁止复制粘贴事件
		/// <summary>
		/// Left empty. The CanExecute handler below is what matters.
		/// </summary>
		private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}

		private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// 禁止复制粘贴
			if (e != null)
			{
				// Marking CanExecute handled without setting CanExecute to true keeps the bound
				// commands unavailable, so they never execute.
				e.Handled = true;
			}
		}
		#endregion

		#region 会员账户信息请求
		// 会员账户信息请求的异步回调方法
		public delegate void GetUserAccountListHandler(string cno, bool isBlock);

		// 会员账户信息请求
		private void BeginGetUserAccountList(string cno, TextBox textBox)
		{
			// The spinner is anchored to whichever panel is visible in the current input mode.
			if (_IsDenyInputCardNo)
			{
				loading = Loading.makeLoading(this.ImgHideCard);
			}
			else
			{
				loading = Loading.makeLoading(this.mainWrap);
			}
			loading.show();
			setIsEnabledfalse();
			// The whole control is disabled until GetUserAccountList re-enables it on the UI
			// thread after the request returns.
			this.IsEnabled = false;
			// 加载会员账户信息的异步调用句柄
			var userDelegte = new GetUserAccountListHandler(GetUserAccountList);
			// 执行加载会员账户信息操作
			userDelegte.BeginInvoke(cno, false, EndGetUserAccountList, userDelegte);
		}

		private void EndGetUserAccountList(IAsyncResult ar)
		{
			// The delegate instance was passed as the async state, so it is recovered here to
			// finish the call and rethrow any exception from the lookup.
			var userDelegte = (GetUserAccountListHandler)ar.AsyncState;
			userDelegte.EndInvoke(ar);
		}
		/// <summary>
		/// 通过优惠券获取会员信息
		/// </summary>
		/// <param name="cno"></param>
		/// <param name="text"></param>
		/// <param name="MsgPanel"></param>
		/// <param name="isBlock"></param>
		private void GetUserInfoByCoupon(string cno, TextBox text, FrameworkElement MsgPanel, bool isBlock = true)
		{
			// Runs on the UI thread from inside GetUserAccountList's Dispatcher.Invoke, so this
			// coupon lookup blocks the UI while it is pending.
			bool isBlock2 = isBlock;
			string errMsg = "";
			string getc2uCode = "";
			var member = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserGetc2uinfo(cno, out errMsg, out getc2uCode, isBlock2, (this.choice == 2||this.Source.isStoreCard==1)? 1 : 0);
			if (getc2uCode == "0" && member != null)
			{
				success = true;

				// With success now true, the repeated GetUserAccountList shows a message on
				// failure instead of coming back here. Its Dispatcher.Invoke runs inline because
				// this is already the UI thread.
				GetUserAccountList(member.cno.ToString(), isBlock);
			}
			else
			{
				// A coupon code that resolves to no member clears and refocuses the box passed in,
				// which is the box for the current input mode.
				Toast.makeText(MsgPanel, Application.Current.TryFindResource("NoMemberInformationIsFound").ToString()).show();
				text.Focus();
				text.Text = "";
			}
		}

		/// <summary>
		/// Called on a pool thread. The lookup runs there, and everything after it runs on the UI
		/// thread. Outside store-card mode, a failed or empty result tries the coupon fallback
		/// once, guarded by success.
		/// </summary>
		private void GetUserAccountList(string cno, bool isBlock = true)
		{
			string msg = "";
			string code;
			string wsh_shop_id = "";
			// The blocking request runs on the calling pool thread. Only the result handling below
			// is marshalled to the UI thread.
			var uc = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserAccount(cno, out msg, out code, out wsh_shop_id, isBlock, (this.choice == 2 || this.Source.isStoreCard == 1) ? 1 : 0);
			this.Dispatcher.Invoke(new Action(() =>
			{
				TextBox text = new TextBox();
				FrameworkElement MsgPanel = new FrameworkElement();
				// The control as a whole is re-enabled before any branch runs, so every outcome,
				// including the fallback, leaves it usable.
				this.IsEnabled = true;
				if (_IsDenyInputCardNo)
				{
					text = TxtHideCardNo;
					MsgPanel = ImgHideCard;
				}
				else
				{
					text = TxtCardNo;
					MsgPanel = this.mainWrap;
					// In swipe-only mode the buttons stay hidden, so only the hidden box is turned
					// back on just below.
					setIsEnabledtrue();
				}
				text.IsEnabled = true;
				text.Focusable = true;

				// The spinner is hidden before the branch, so no later outcome has to hide it.
				loading.hide();
				// In store-card mode a failed code skips the coupon fallback and goes to the
				// result handling below.
				if (code != "0" && choice != 2)
				{
					// 如果会员信息读取失败 去通过优惠券读取失败的情况 
					// 优惠券有一定概率优惠券查不到会员信息
					if (!success)
					{
						GetUserInfoByCoupon(cno, text, MsgPanel, isBlock);
						return;
					}
					else
					{
						Toast.makeText(MsgPanel, msg).show();
					}
					text.Focus();
					text.Text = "";
				}
				else
				{
					if (uc != null && uc.Count() > 0)
					{
						// A non-empty list resets success, so the next lookup gets its own coupon
						// fallback.
						success = false;
						// Accounts not in effect are dropped before counting, so a list of only
						// such accounts ends in the invalid-card dialog.
						uc.RemoveAll(u => !u.in_effect);

						// With more than one in-effect account, the cashier picks one. A closed
						// picker leaves user null and nothing happens.
						if (uc != null && uc.Count() > 1)
						{
							// 关闭线程，防止出现UI挂起
							if (this.threadFindCard != null)
							{
								PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
								try
								{
									this.threadFindCard.Abort();
								}
								catch (Exception)
								{
								}
							}
							UserAccountInfo user = null;
							// The picker is shown modally. Its event stores the chosen account,
							// and a closed picker leaves user null.
							PelvaVia.Catering.UIs.WpfPos.member.MemberSelect memberSelect = new PelvaVia.Catering.UIs.WpfPos.member.MemberSelect(uc, 1);
							memberSelect.IsEnabled = false;
							memberSelect.MemberSelectEvent += (userTmp) =>
							{
								if (userTmp != null)
								{
									user = userTmp;
								}
							};
							Window baseWindow = (this.Parent as Grid).Parent as Window;
							memberSelect.Owner = baseWindow;
							memberSelect.ShowInTaskbar = false;
							// 添加透明度，不遮挡背景
							memberSelect.Background.Opacity = 0.1;
							// The picker is owned by the host window, so it stays above the
							// payment window while modal.
							memberSelect.ShowDialog();
							if (user != null)
							{
								string memberCardNumber = "";
								if (user.type.Equals("wx") || user.type.Equals("dp") || user.type.Equals("kb"))
								{
									memberCardNumber = user.cno;
								}
								else
								{
									memberCardNumber = user.acno;
								}
								// This path checks choice instead of Source.isStoreCard. In
								// store-card mode a group company is ignored and the store-card
								// branch below is used.
								if (user.group_company != null && choice != 2)
								{
									var c = user.group_company;
									if (c.in_effect && c.type == 1)
									{
										if ((Source.Params as MemberCardPaySourceParms).TableNo != FastFoodClass.KCtableNo)
										{
											MemberChargeAccount memberCharge = new MemberChargeAccount(this.Source, OnPaySuccessful, user, Money, wsh_shop_id, this.OnDiscountChanged);
											Grid baseParentGrid = this.Parent as Grid;
											this.Eventreduction();
											baseParentGrid.Children.Clear();
											baseParentGrid.Children.Add(memberCharge);
										}
										else
										{
											this.Dispatcher.BeginInvoke(new Action(() =>
											{
												Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Fastfooddoesnotsupportregisteredmembershipcards").ToString()).show();
											}));
										}
									}
									else
									{
										if (ValidCardNumber(memberCardNumber))
										{
											MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, user, wsh_shop_id, this.activity, this.OnDiscountChanged);
											Grid baseParentGrid = this.Parent as Grid;
											this.Eventreduction();
											baseParentGrid.Children.Clear();
											baseParentGrid.Children.Add(memberCardPay);
										}
									}
								}
								else
								{
									if (ValidCardNumber(memberCardNumber))
									{
										// After the already-used check, choice 2 hands over to the
										// store-card control and any other choice to member-card
										// payment.
										if (choice != 2)
										{
											MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, user, wsh_shop_id, this.activity, this.OnDiscountChanged);
											Grid baseParentGrid = this.Parent as Grid;
											this.Eventreduction();
											baseParentGrid.Children.Clear();
											baseParentGrid.Children.Add(memberCardPay);
                                        }
                                        else
                                        {
											MemberStoreCardControl storememberCardPay = new MemberStoreCardControl(this.Source, OnPaySuccessful, memberCardNumber, user, wsh_shop_id, this.activity, this.OnDiscountChanged);
											Grid baseParentGrid = this.Parent as Grid;
											this.Eventreduction();
											baseParentGrid.Children.Clear();
											baseParentGrid.Children.Add(storememberCardPay);
										}
									}
								}
							}
						}
						else if (uc.Count == 1)
						{
							// 关闭线程，防止出现UI挂起
							if (this.threadFindCard != null)
							{
								PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
								try
								{
									this.threadFindCard.Abort();
								}
								catch (Exception)
								{
								}
							}
							string memberCardNumber = "";
							if (uc[0].type.Equals("wx") || uc[0].type.Equals("dp") || uc[0].type.Equals("kb"))
							{
								memberCardNumber = uc[0].cno;
							}
							else
							{
								memberCardNumber = uc[0].acno;
							}
							if (uc[0].group_company != null && choice != 2)
							{
								var c = uc[0].group_company;
								if (c.in_effect && c.type == 1)
								{
									if ((Source.Params as MemberCardPaySourceParms).TableNo != FastFoodClass.KCtableNo)
									{
										MemberChargeAccount memberCharge = new MemberChargeAccount(this.Source, OnPaySuccessful, uc[0], Money, wsh_shop_id, this.OnDiscountChanged);
										Grid baseParentGrid = this.Parent as Grid;
										this.Eventreduction();
										baseParentGrid.Children.Clear();
										baseParentGrid.Children.Add(memberCharge);
									}
									else
									{
										this.Dispatcher.BeginInvoke(new Action(() => { Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_Fastfooddoesnotsupportregisteredmembershipcards").ToString()).show(); }));
									}
								}
								else
								{
									if (ValidCardNumber(memberCardNumber))
									{
										MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, uc[0], wsh_shop_id, this.activity, this.OnDiscountChanged);
										Grid baseParentGrid = this.Parent as Grid;
										this.Eventreduction();
										baseParentGrid.Children.Clear();
										baseParentGrid.Children.Add(memberCardPay);
									}
								}
							}
							else
							{
								// Only member-card payment checks the already-used list.
								// Store-card payment hands over directly.
								if (choice != 2 )
								{
									if (ValidCardNumber(memberCardNumber))
									{
										MemberCardPay memberCardPay = new MemberCardPay(this.Source, OnPaySuccessful, memberCardNumber, uc[0], wsh_shop_id, this.activity, this.OnDiscountChanged);
										Grid baseParentGrid = this.Parent as Grid;
										this.Eventreduction();
										baseParentGrid.Children.Clear();
										baseParentGrid.Children.Add(memberCardPay);
									}
								}
								else
								{
									MemberStoreCardControl storememberCardPay = new MemberStoreCardControl(this.Source, OnPaySuccessful, memberCardNumber, uc[0], wsh_shop_id, this.activity, this.OnDiscountChanged);
									Grid baseParentGrid = this.Parent as Grid;
									this.Eventreduction();
									baseParentGrid.Children.Clear();
									baseParentGrid.Children.Add(storememberCardPay);

								}
							}
						}
						else
                        {
							// Reached when all accounts were filtered out as not in effect. The
							// box is cleared for a new attempt once the dialog closes.
							InvalidCardHint invalidCardHintWindow = new InvalidCardHint();
							invalidCardHintWindow.Owner = this.Parent as Window;
							invalidCardHintWindow.ShowInTaskbar = false;
							invalidCardHintWindow.ShowDialog();
							text.Focus();
							text.Text = "";
						}
					}
					else
					{
						// An empty list gets the coupon fallback too, but in store-card mode the
						// not-found message is shown directly.
						if (!success && choice != 2)
						{
							GetUserInfoByCoupon(cno, text, MsgPanel, isBlock);
							return;
						}
						Toast.makeText(MsgPanel, Application.Current.TryFindResource("str_Thecardnumberyouentereddoesnotexistpleasereenter").ToString()).show();
						text.Focus();
						text.Text = "";
					}
				}
			}));
		}

		#endregion

		#region 数字键盘单击事件
		/// <summary>
		/// Edits whichever TextBox last received focus, at the caret. Backspace at position 0 does
		/// nothing. A key is inserted at the caret, and the caret moves past it by key.Length.
		/// </summary>
		private void KeyBoardForMember_KeyClick(object sender, CalculatorArgs e)
		{
			// 测试输入控制句柄
			if (this.txt_input != null)
			{
				// Every key event must carry text in Num, even DeleteAll and Delete, or the keypad
				// press is ignored.
				string key = e.Num;
				if (string.IsNullOrEmpty(key))
				{
					return;
				}
				switch (e.KeyType)
				{
					case CalculatorKeyType.DeleteAll:
						this.txt_input.Clear();
						break;
					case CalculatorKeyType.Delete:
						// 光标位置
						int selectionStart = this.txt_input.SelectionStart;
						if (selectionStart == 0)
						{
							break;
						}
						// Example: text "12345" with the caret at 3 becomes "12"+"45" = "1245",
						// and the caret moves to 2.
						this.txt_input.Text = this.txt_input.Text.Substring(0, selectionStart - 1) + this.txt_input.Text.Substring(selectionStart);
						selectionStart--;
						this.txt_input.Select(selectionStart, 0);
						break;
					case CalculatorKeyType.Num: // 数字
					case CalculatorKeyType.Letter: // 符号       
					case CalculatorKeyType.Point: // 符号 
						// 获取光标位置
						int selectionStartTmp = this.txt_input.SelectionStart;
						// 在光标位置点插入输入的内容
						this.txt_input.Text = this.txt_input.Text.Substring(0, selectionStartTmp) + key + this.txt_input.Text.Substring(selectionStartTmp);
						// 刷新光标位置 
						selectionStartTmp = selectionStartTmp + key.Length;
						// Example: inserting "7" into "1245" at caret 2 gives "12745", and the
						// caret moves to 3. A key longer than one character moves the caret by its
						// full length.
						this.txt_input.Select(selectionStartTmp, 0);
						break;
					default:
						break;
				}
			}
		}
		#endregion

		#region TxtMemberCardNumber_GotFocus
		// 记录当前获取焦点的文本框
		private void TxtMemberCardNumber_GotFocus(object sender, RoutedEventArgs e)
		{
			// A sender that is not a TextBox sets txt_input to null, which turns the keypad off.
			this.txt_input = sender as TextBox;
		}
		#endregion

		#region UserControl_Unloaded
		/// <summary>
		/// 页面卸载事件
		/// </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// 会员标签打印点击事件
		/// </summary>
		private void BtnMemberTag_Click(object sender, RoutedEventArgs e)
		{
			if (null != e)
			{
				//标记事件已处理
				e.Handled = true;
			}
			
			try
			{
				bool isAgree = false;//是否已选择会员（选择多个会员账户）
				UserAccountInfo userinfo = null;//保存选择的会员账户
				// Label printing always reads the visible box, not the hidden swipe box.
				if (string.IsNullOrEmpty(this.TxtCardNo.Text.Trim()))
				{
					Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_PleaseEnterTheCardNumberOrMobileNumber").ToString()).show();
					return;
				}
				string cno = this.TxtCardNo.Text.ToString().Trim();
				bool isBlock = true;
				string msg;//提示信息
				string code;//请求结果
				string wsh_shop_id;
				// isBlock is true here, unlike the payment lookups, which pass false.
				var userList = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon.UserAccount(cno,out msg,out code, out wsh_shop_id, isBlock, (this.choice == 2 || this.Source.isStoreCard == 1) ? 1 : 0);
				// The empty-result check comes before the code check, so a failed request that
				// returns no list shows "member does not exist".
				if (userList == null || userList.Count == 0)
				{
					Toast.makeText(this.mainWrap, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
					return;
				}
				// A non-"0" code with a non-empty list shows msg and clears the box.
				if (code != "0")
				{
					Toast.makeText(this.mainWrap, msg).show();
					this.TxtCardNo.Text = "";
					this.TxtCardNo.Focus();
				}
				else
				{
					if (userList.Count > 1)
					{
						// 检索到多个用户账户状态
						MemberSelect memberSelect = new MemberSelect(userList, 1);
						//接收选择的会员账户
						memberSelect.MemberSelectEvent += delegate(UserAccountInfo user) { userinfo = user; };
						memberSelect.Topmost = true;
						memberSelect.ShowInTaskbar = false;
						// Only a dialog result of true counts as agreement. A closed picker skips
						// printing even if an account was chosen.
						if (memberSelect.ShowDialog().Value)
						{
							isAgree = true;
						}
					}
					else
					{
						//检索到1个会员账户
						userinfo = userList[0];
						isAgree = true;
					}
					//如果成功返回了会员账户信息
					if (isAgree)
					{
						//通过插件机制打印标签
						try
						{
							// Printing is done by the MembershipLabel plugin, if one is present.
							// With no plugin, nothing happens and no message is shown.
							IPlugger tag = Public.GetPluginByType("MembershipLabel");
							if (tag != null)
							{
								//推送会员信息到标签打印
								tag.Register(new Object[] { userList,userinfo});
								System.Windows.Window winNew = tag.GetContentControl() as Window;
								winNew.Owner = Window.GetWindow(this);
								winNew.Background.Opacity = 0.3;
								winNew.ShowInTaskbar = false;
								winNew.ShowDialog();
							}
						}
						catch (Exception ex)
						{
							Api.WriteLog("MemberCard, BtnMemberTag_Click[错误]:", ex.Message + ex.StackTrace);
						}
					}
				}
			}
			catch (Exception)
			{ }
		}
		#endregion

		/// <summary>
		/// 点击优惠券 数据保留
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtCoupon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
			// The coupon tab is drawn white and the other two grey. The border thicknesses make
			// the active tab look joined to the panel below.
			this.txtStoreCard.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
			this.txtStoreCard.BorderThickness = new Thickness(1, 1, 0, 1);
			this.txtCoupon.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("White"));
			this.txtCoupon.BorderThickness = new Thickness(0, 1, 0, 0);
			this.txtMember.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
			this.txtMember.BorderThickness = new Thickness(1, 1, 1, 1);

			// The box label, the watermark and choice all change together, and the box is cleared
			// so a number typed in another mode is not reused.
			this.lblMembercard.Content = Application.Current.TryFindResource("str_CouponCode").ToString();
			this.TxtCardNo.Text = "";
			//更改卡号输入框提示信息
			VisualBrush txtBrush = (VisualBrush)this.TxtCardNo.FindResource("HelpBrush");
			if (txtBrush != null)
			{
				if (((TextBlock)txtBrush.Visual) != null)
				{
					((TextBlock)txtBrush.Visual).Text = Application.Current.TryFindResource("str_txt_watermark1").ToString();
				}
			}
			// From now on OK sends the text to CouponWriteOff instead of an account lookup.
			choice = 1;
		}
		/// <summary>
		/// 点击会员卡 数据保留
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtMember_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.txtStoreCard.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
            this.txtStoreCard.BorderThickness = new Thickness(1, 1, 0, 1);
            this.txtCoupon.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
			this.txtCoupon.BorderThickness = new Thickness(1, 1, 0, 1); ;
			this.txtMember.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("White"));
			this.txtMember.BorderThickness = new Thickness(1, 1, 0, 0);

			this.lblMembercard.Content = Application.Current.TryFindResource("str_Membercard").ToString();
			this.TxtCardNo.Text = "";
			//更改卡号输入框提示信息
			VisualBrush txtBrush = (VisualBrush)this.TxtCardNo.FindResource("HelpBrush");
			if (txtBrush != null)
			{
				if (((TextBlock)txtBrush.Visual) != null)
				{
					((TextBlock)txtBrush.Visual).Text = Application.Current.TryFindResource("str_txt_watermark").ToString();
				}
			}
			// Back to the default member-card lookup path, including the coupon fallback.
			choice = 0;
		}
		/// <summary>
		/// 券核销
		/// </summary>
		/// <param name="strNo">传入的inputStr</param>
		private void CouponWriteOff(string strNo)
		{
			if (string.IsNullOrEmpty(strNo))
			{
				// The prompt wording depends on the input mode. Focus is returned to the visible
				// box either way.
				Toast.makeText(this.mainWrap, _IsDenyInputCardNo ? Application.Current.TryFindResource("str_PleaseScanTheCouponCode").ToString() : Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
					System.Windows.Input.Keyboard.Focus(this.TxtCardNo);
					this.TxtCardNo.Select(this.TxtCardNo.Text.Length, 0);
				}));
				return;
			}
			string resStr = "";//接收子窗口的操作结果
			PaySuccessfulResultInfo resultInfo = null;//接收子窗口核销、取消的结果

			//参数实体类
			UseCouponCodeClass uccClass = new UseCouponCodeClass();
			// The request starts with no deal, a cashier id of -1, source 0, and both verification
			// and repeal turned off. The write-off window receives it in this state.
			uccClass.coupon_code = strNo;
			uccClass.deal_id = "";
			uccClass.cashier_id = -1;
			uccClass.from = 0;
			uccClass.is_verification = false;
			uccClass.repeal = false;
			//微生活平台请求
			if (PelvaVia.Catering.Commons.Public.yzorwsh == 7)
			{
				//设置参数
				uccClass.biz_id = WindowCommon.GetBizid((Source.Params as MemberCardPaySourceParms).BillInfo.billno);
				// The bill total is sent in cents. Example: 12.34 becomes 1234.
				uccClass.orderAmount = Convert.ToInt32((Source.Params as MemberCardPaySourceParms).BillInfo.totalconsume * 100);

			}
			// For yzorwsh 7 the request also carries biz_id from the bill number and the order
			// amount in cents. Otherwise those fields keep their defaults.
			CouponWriteOffWindow couponWriteOffWindow = new PelvaVia.Catering.UIs.WpfPos.member.CouponWriteOffWindow(this.Source,uccClass, activity, OnPaySuccessfulForWshCoupon, OnDiscountChanged);
			Window baseWindow = (this.Parent as Grid).Parent as Window;
			//设置为透明不遮挡背景
			couponWriteOffWindow.Owner = baseWindow;
			couponWriteOffWindow.ShowInTaskbar = false;
			couponWriteOffWindow.Background.Opacity = 0.1;
			// The window reports a message and a result through this event before it closes. Both
			// are read after ShowDialog returns.
			couponWriteOffWindow.OnSuccessed += (msgs, result) =>
			{
				//获取子窗口操作结果
				resStr = msgs;
				resultInfo = result;
			};
			//窗口关闭后
			if (couponWriteOffWindow.ShowDialog().Value)
			{
				// On a true dialog result the host window is closed first, and then the coupon
				// callback receives the result reported by the window.
				Window Win = (this.Parent as Grid).Parent as Window;
				Win.Close();
				OnPaySuccessfulForWshCoupon(this.Source, new PaySuccessfulEventArgs(resultInfo));
			}
			else if (!string.IsNullOrEmpty(resStr))
			{
				//失败的结果文字显示
				Toast.makeText(this.mainWrap, resStr).show();
			}
			// The box is cleared on every path, including after a failed write-off.
			this.TxtCardNo.Text = "";
		}

		/// <summary>
		/// A touch focuses the box, which also makes it the keypad target through the GotFocus
		/// handler.
		/// </summary>
		private void TxtCardNo_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
		{
			(sender as TextBox).Focus();
		}

		#region 会员标签打印,
		/// <summary>
		/// 会员标签打印,微生活会员隐藏会员标签打印按钮
		/// </summary>
		private void SetMemberTag()
		{
			//微生活会员 隐藏会员标签打印按钮
			if(Public .yzorwsh == 7)
			{
				// Hidden, not Collapsed, keeps the button's layout space, so neighbouring controls
				// do not move.
				BtnMemberTag.Visibility = Visibility.Hidden;	
			}
			else
			{
				BtnMemberTag.Visibility = Visibility.Visible;				
			}
		}
		#endregion

		#region 门店储值卡
		/// <summary>
		/// Switches the tab highlight, label and watermark to store-card mode and clears the input.
		/// choice 2 changes the lookup flag and skips the coupon fallback.
		/// </summary>
		private void txtStoreCard_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.txtCoupon.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
			this.txtCoupon.BorderThickness = new Thickness(1, 1, 0, 1);
			this.txtMember.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EFF3F5"));
			this.txtMember.BorderThickness = new Thickness(1, 1, 0, 1);
			this.txtStoreCard.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("White"));
			this.txtStoreCard.BorderThickness = new Thickness(1, 1, 0, 0);
			// The store-card label has a colon appended here, unlike the other two tab labels.
			this.lblMembercard.Content = Application.Current.TryFindResource("m_202209071027").ToString() + "：";
			this.TxtCardNo.Text = "";
			//更改卡号输入框提示信息
			VisualBrush txtBrush = (VisualBrush)this.TxtCardNo.FindResource("HelpBrush");
			if (txtBrush != null)
			{
				if (((TextBlock)txtBrush.Visual) != null)
				{
					((TextBlock)txtBrush.Visual).Text = Application.Current.TryFindResource("m_202209071028").ToString();
				}
			}
			// choice 2 sends the store-card flag as 1 on every lookup and routes found accounts to
			// MemberStoreCardControl.
			choice = 2;
		}
		#endregion
	}
}
