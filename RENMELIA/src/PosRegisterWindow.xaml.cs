/*
 * Runs a two-stage POS registration dialog that the host loads as a plugin: the user enters a
 * merchant code, picks one of that merchant's stores, then registers or synchronizes it. The title
 * text marks the stage, so BtnInquire_Click either fetches the store list or re-fetches it with
 * the saved code and filters it by name. Each store becomes a radio button whose Tag holds its
 * record. Confirming sends the chosen record to registerOrgInfo on a worker thread and applies the
 * result on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PelvaVia.Catering.WpfControls;
using System.Reflection;
using PelvaVia.Catering.Plugger;
using System.ComponentModel.Composition;
using System.Linq;

namespace RENMELIA
{
    /// <summary>
    /// POS机注册窗体
    /// </summary>
	[ExportMetadata("IsPlugger", "True")]
	[ExportMetadata("PluginName", "PosRegisterContorl")]//插件名称：格式:插槽区域+|+PosRegisterContorl
	[ExportMetadata("PluginType", "PosRegister")]
	[ExportMetadata("Version", "1.0.0")]
	public partial class PosRegisterWindow : Window, IPlugger
	{
		#region 初始化窗口
		//异步注销/注册
		private delegate void DoPayAsync(shopSearchdataReturn shopSearchdataTmp, string btnTag);
		/// <summary>
		/// Holds the last store button clicked; its Tag carries the shopSearchdataReturn used for
		/// registration, and it is cleared when the list is rebuilt.
		/// </summary>
		RadioButton SelectRadioButton;
		/// <summary>
		/// Text colour for every store radio button, in both the first list and the filtered list.
		/// </summary>
		Color colorFF666666 = (Color)ColorConverter.ConvertFromString("#FF666666");
		public string PluggerName { get; set; } = "PosRegisterContorl";
		public string PluginType { get; set; } = "PosRegister";
		/// <summary>
		/// Set by Register(IPluginHost) and cleared by Unregister; the sync path in Registration
		/// looks up a method on it by reflection.
		/// </summary>
		public IPluginHost _host;
		ServiceClass ServiceCls = new ServiceClass();
		private Popup popupKeyboards;
		private TextBox focusedTextBox;
		/// <summary>
		/// Trimmed merchant code from the first stage. GetstoreSearch needs it because merchantNo
		/// is emptied and then reused as the store-name filter.
		/// </summary>
		string shopNember = "";

		/// <summary>
		/// 构造函数
		/// </summary>
		public PosRegisterWindow()
		{
			InitializeComponent();

			//取消调整大小
			this.ResizeMode = System.Windows.ResizeMode.NoResize;

			// 窗口宽度等于屏幕宽度
			this.Width = SystemParameters.PrimaryScreenWidth;

			//窗口位置
			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

			//窗口背景颜色
			this.Background = new System.Windows.Media.SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
			this.Background.Opacity = 0.7;

			//窗口边框样式
			this.WindowStyle = System.Windows.WindowStyle.None;

			//透明：应用于使用自定义边框样式的窗口
			this.AllowsTransparency = true;

			//窗口最大化
			this.WindowState = WindowState.Maximized;
		}

		/// <summary>
		/// 获取弹出框内容控件
		/// </summary>
		public ContentControl GetContentControl()
		{
			// The host shows the window itself as the dialog content.
			return this;
		}

		/// <summary>
		/// 开始注册压栈
		/// </summary>
		public void Register(IPluginHost host)
		{
			_host = host;
		}
		#endregion

		#region 执行完方法后卸载插件
		public void Unregister()
		{
			// Unregister does nothing if Register(IPluginHost) was never called.
			if (_host == null)
			{
				return;
			}
			this.DataContext = null;
			_host = null;
		}
		#endregion

		#region 不需要关联主进程用的方法
		public string Command { get; set; }
		public List<PluginCommand> Commands { get; private set; }
		public void Execute(string cmd)
		{
		}
		public void Register(params object[] obj)
		{
		}
		#endregion

		#region 注销事件
		private void PosRegisterWin_Unloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Stops the loading animation and removes every child of WindowShowDialog,
				// including any keyboard popups added by CreateKeyboards; any exception is
				// swallowed.
				this.Dispatcher.Invoke(() =>
				{
					SpWaitHiddenGrdFailVisible();
					this.WindowShowDialog.Children.Clear();
				});
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region 键盘
		private void MerchantNo_GotFocus(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;
			(sender as TextBox).Uid = "1";
			// A new popup and keyboard, bound to this text box, are built whenever no popup is
			// open.
			if (popupKeyboards == null || !popupKeyboards.IsOpen)
				CreateKeyboards(sender as TextBox);
			OpenKeyboards(sender as TextBox);
		}

		private void MerchantNo_LostFocus(object sender, RoutedEventArgs e)
		{
			CloseKeyboards();
		}

		private void MerchantNo_PreviewMouseDown(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).Focus();
		}

		private void OpenKeyboards(TextBox tb)
		{
			// Closing before moving PlacementTarget and reopening makes the popup appear below the
			// newly focused box.
			popupKeyboards.IsOpen = false;
			popupKeyboards.PlacementTarget = tb;
			focusedTextBox = tb;
			popupKeyboards.IsOpen = true;
			// When StaysOpen is false, a click outside the popup closes it.
			popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
		}

		private void CloseKeyboards()
		{
			if (popupKeyboards != null)
				popupKeyboards.IsOpen = false;
		}

		private void CreateKeyboards(TextBox textBox)
		{
			popupKeyboards = new Popup();
			popupKeyboards.AllowsTransparency = true;
			popupKeyboards.Placement = PlacementMode.Bottom;
			popupKeyboards.PopupAnimation = PopupAnimation.Slide;
			popupKeyboards.IsOpen = false;

			// The keyboard is tied to the box it was created for, and its Close event routes to
			// CloseKeyboards.
			KeyBoards qwer = new KeyBoards(textBox);
			qwer.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
			popupKeyboards.Child = qwer;
			WindowShowDialog.Children.Add(popupKeyboards);
		}

		private void KeyBoards_Close()
		{
			CloseKeyboards();
		}

		private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;
			(sender as TextBox).Focus();
			// Reopens an existing closed popup only; creating one is left to MerchantNo_GotFocus.
			if (popupKeyboards != null && !popupKeyboards.IsOpen)
			{
				OpenKeyboards(sender as TextBox);
			}
		}

		private void Text_LostFocus(object sender, RoutedEventArgs e)
		{
			CloseKeyboards();
		}
		#endregion

		#region 确定按钮
		/// <summary>
		/// “确定”按钮-加载中
		/// </summary>
		/// <param name="sender">事件的源。</param>
		/// <param name="e">事件数据。</param>
		private void Queding_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;

			// With no store chosen, confirming does nothing and shows no message.
			if (SelectRadioButton == null || SelectRadioButton.Tag == null)
			{
				return;
			}

			this.Dispatcher.Invoke(() =>
			{
				GrdMain.Visibility = Visibility.Hidden;
				// Tag "1" means register and any other value means synchronize; the same tag later
				// picks the result handling in Registration.
				if ((sender as Button).Tag.ToString() == "1")
				{
					lblGifContent.Content = System.Windows.Application.Current.TryFindResource("str_strRegisteringpleasewait").ToString();
				}
				else
				{
					lblGifContent.Content = System.Windows.Application.Current.TryFindResource("str_strSynchronizingbasefiles").ToString();
				}
				spGif.Visibility = Visibility.Visible;
				GifLoad.AnimatedGIFControlLoaded(2);
				GifLoad.StartAnimate();
			});
			shopSearchdataReturn shopSearchdataTmp = SelectRadioButton.Tag as shopSearchdataReturn;
			DoPayAsync d = new DoPayAsync(Registration);
			// Registration runs on a thread-pool thread so the loading animation keeps running.
			// The delegate is passed as state so EndRegistration can call EndInvoke on it.
			IAsyncResult result = d.BeginInvoke(shopSearchdataTmp, (sender as Button).Tag.ToString(), new AsyncCallback(EndRegistration), d);
		}

		/// <summary>
		/// 注册
		/// </summary>
		/// <param name="shopSearchdataTmp">注册信息</param>
		/// <param name="btnTag">按钮的值1：注册 其他：同步</param>
		private void Registration(shopSearchdataReturn shopSearchdataTmp, string btnTag)
		{
			// Maps the store record onto the request; the store's id becomes ognId. This blocking
			// call runs on the worker thread.
			PelvaVia.Catering.Models.Common.ApiModel registerOrgInfo = ServiceCls.registerOrgInfo(new registerOrgInfoRequestsModel() { accessDomain = shopSearchdataTmp.access_domain, pos_type = shopSearchdataTmp.pos_type, merchantId = shopSearchdataTmp.merchant_id, brandId = shopSearchdataTmp.brand_id, ognId = shopSearchdataTmp.id, merchantCode = shopSearchdataTmp.merchant_code });
			// Control updates must run on the UI thread, so results are marshalled back here.
			this.Dispatcher.Invoke(() =>
			{
				//等待控件隐藏
				SpWaitHiddenGrdFailVisible();
				GrdMain.Visibility = Visibility.Hidden;
				// Only code "0" counts as success. A null result, including any exception
				// swallowed by the service layer, shows the error panel and the retry buttons.
				if (registerOrgInfo != null && registerOrgInfo.code == "0")
				{
					if (btnTag == "1")//注册
					{
						spResultOk.Visibility = Visibility.Visible;
						spResultError.Visibility = Visibility.Hidden;
						SpBtn.Visibility = Visibility.Hidden;
					}
					else
					{
						// The sync path closes the window, then calls the host's parameterless
						// PosRegisterInvokeMethod if it exists. A null host or a failing call is
						// swallowed by the catch.
						this.Close();
						try
						{
							//关闭（执行注销方法）
							MethodInfo theMethodInfo = _host.GetType().GetMethod("PosRegisterInvokeMethod");
							if (theMethodInfo != null)
							{
								theMethodInfo.Invoke(_host, new object[] { });
							}
						}
						catch (Exception)
						{
						}
					}
				}
				else
				{
					spResultOk.Visibility = Visibility.Hidden;
					spResultError.Visibility = Visibility.Visible;
					SpBtn.Visibility = Visibility.Visible;
				}
			});
		}

		private void EndRegistration(IAsyncResult ar)
        {
			DoPayAsync d = (DoPayAsync)ar.AsyncState;
			// EndInvoke completes the asynchronous call and rethrows any exception that
			// Registration raised, here on the callback thread.
			d.EndInvoke(ar);
		}

		/// <summary>
		/// 等待控件隐藏
		/// </summary>
		private void SpWaitHiddenGrdFailVisible()
		{
			GifLoad.StopAnimate();
			spGif.Visibility = Visibility.Hidden;
		}
		#endregion

		#region 点击关闭
		private void BtnIGotIt_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;

			this.Close();//关闭
		}
		#endregion

		#region 查询
		/// <summary>
		/// “查询”事件
		/// </summary>
		/// <param name="sender">事件的源。</param>
		/// <param name="e">事件数据。</param>
		private void BtnInquire_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;

			// While the title still shows the merchant-number label the dialog is in the first
			// stage; otherwise the typed text is a store-name filter.
			if (title.Text == System.Windows.Application.Current.FindResource("str_strMerchantnumber").ToString())
			{
				GetshopSearchVoid();
			}
			else
			{
				GetstoreSearch();
			}
		}

		/// <summary>
		/// 获取shopSearch数据方法
		/// </summary>
		void GetshopSearchVoid()
		{
			#region 验证
			// The check runs on the untrimmed text, so "  " passes it and the service is queried
			// with an empty code.
			if (string.IsNullOrEmpty(merchantNo.Text))
			{
				ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_strPleaseenterthecorrectregistrationinformationtoreregister").ToString()).show();
				return;
			}
			// Saved before the service call, so a failed lookup still replaces the code used by
			// later name searches.
			shopNember = merchantNo.Text.Trim();
			#endregion

			shopSearchReturnModel shopSearch = ServiceCls.shopSearch(new shopSearchRequestsModel() { merchant_code = merchantNo.Text.Trim() });
			// Each failure level shows a toast: null, a non-"0" code, no list, success false
			// (which shows the server's message), or no stores.
			if (shopSearch != null && shopSearch.code == "0")
			{
				if (shopSearch.list != null)
				{
					if (shopSearch.list.success == true)
					{
						if (shopSearch.list.data != null && shopSearch.list.data.Count > 0)
						{
							// Moves to the second stage. Each resource of merchantNo must be a
							// VisualBrush whose Visual is a TextBlock, or the casts throw.
							title.Text = System.Windows.Application.Current.FindResource("m_202204251100").ToString();
							foreach (var item in merchantNo.Resources.Values)
							{
								((TextBlock)((VisualBrush)item).Visual).Text = System.Windows.Application.Current.FindResource("m_202204251101").ToString();
							}
							merchantNo.Text = "";

							RadioButton rb_tmp = new RadioButton();
							WPOgn.Children.Clear();
							// The old buttons are gone, so the selection must not point at one of
							// them.
							SelectRadioButton = null;

							grdImg.Visibility = Visibility.Collapsed;
							spOgn.Visibility = Visibility.Visible;
							foreach (shopSearchdataReturn item in shopSearch.list.data)
							{
								rb_tmp = new RadioButton();
								rb_tmp.Content = item.shop_full_name;
								rb_tmp.Foreground = new SolidColorBrush(colorFF666666);
								rb_tmp.FontSize = 18;
								rb_tmp.Style = (Style)FindResource("rb_style");
								rb_tmp.Click += RbOng_Click;
								// TouchDown goes to the same handler so a touch also selects the
								// store.
								rb_tmp.TouchDown += RbOng_Click;
								rb_tmp.Margin = new Thickness(5, 5, 0, 5);
								rb_tmp.HorizontalAlignment = HorizontalAlignment.Left;
								// The full store record rides on the button and is read back by
								// Queding_Click.
								rb_tmp.Tag = item;
								WPOgn.Children.Add(rb_tmp);
							}
						}
						else
						{
							ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_strPleaseenterthecorrectregistrationinformationtoreregister").ToString()).show();
							return;
						}
						return;
					}
					else
					{
						ToastControlsClass.makeText(this.GrdMain, shopSearch.list.message).show();
						return;
					}
				}
				else
				{
					ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_strPleaseenterthecorrectregistrationinformationtoreregister").ToString()).show();
					return;
				}
			}
			else
			{
				ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_strPleaseenterthecorrectregistrationinformationtoreregister").ToString()).show();
				return;
			}
		}

		/// <summary>
		/// 门店列表单选按钮点击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RbOng_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;
			// Each click simply replaces the selection; nothing checks that the button is still in
			// the list.
			SelectRadioButton = sender as RadioButton;
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;

			this.Close();//关闭
		}

		/// <summary>
		/// Retry from the error panel. It passes its own sender, so this button's Tag decides
		/// between register and sync.
		/// </summary>
		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;
			spResultError.Visibility = Visibility.Hidden;
			btnIGotIt.Visibility = Visibility.Visible;
			SpBtn.Visibility = Visibility.Collapsed;
			Queding_Click(sender, e);
		}
		#endregion

		#region 返回到上一步
		/// <summary>
		/// Returns to the first stage but keeps WPOgn's buttons and SelectRadioButton as they were.
		/// </summary>
		private void btnUp_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
				e.Handled = true;
			title.Text = System.Windows.Application.Current.FindResource("str_strMerchantnumber").ToString();
			foreach (var item in merchantNo.Resources.Values)
			{
				((TextBlock)((VisualBrush)item).Visual).Text = System.Windows.Application.Current.FindResource("str_strPleaseenterthemerchantnumber").ToString();
			}
			merchantNo.Text = "";
			spOgn.Visibility = Visibility.Hidden;
			grdImg.Visibility = Visibility.Visible;
		}
		#endregion

		#region 商户门店查询
		/// <summary>
		/// 按门店名称筛选shopSearch数据方法
		/// </summary>
		void GetstoreSearch()
		{
			// Queries with the code saved in the first stage, not with the current text, which is
			// now a name filter.
			shopSearchReturnModel shopSearch = ServiceCls.shopSearch(new shopSearchRequestsModel() { merchant_code = shopNember });
			if (shopSearch != null && shopSearch.code == "0")
			{
				if (shopSearch.list != null)
				{
					if (shopSearch.list.success == true)
					{
						if (shopSearch.list.data != null && shopSearch.list.data.Count > 0)
						{
							// The list is cleared before filtering, so a filter that matches
							// nothing leaves it empty.
							WPOgn.Children.Clear();
							SelectRadioButton = null;
							// Culture-sensitive, case-sensitive substring match on the full name
							// or the namespell field. Empty filter text matches every store, since
							// IndexOf("") is 0. For example, "Cafe" matches "Cafe North" but not
							// "cafe north".
							shopSearch.list.data = shopSearch.list.data.Where(s => s.shop_full_name.IndexOf(merchantNo.Text.Trim()) > -1 || s.shop_namespell.IndexOf(merchantNo.Text.Trim()) > -1).ToList();
							if (shopSearch.list.data == null || shopSearch.list.data.Count == 0)
							{
								ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
								return;
							}

							RadioButton rb_tmp = new RadioButton();
							grdImg.Visibility = Visibility.Collapsed;
							spOgn.Visibility = Visibility.Visible;
							foreach (shopSearchdataReturn item in shopSearch.list.data)
							{
								rb_tmp = new RadioButton();
								rb_tmp.Content = item.shop_full_name;
								rb_tmp.Foreground = new SolidColorBrush(colorFF666666);
								rb_tmp.FontSize = 18;
								rb_tmp.Style = (Style)FindResource("rb_style");
								rb_tmp.Click += RbOng_Click;
								rb_tmp.TouchDown += RbOng_Click;
								rb_tmp.Margin = new Thickness(5, 5, 0, 5);
								rb_tmp.HorizontalAlignment = HorizontalAlignment.Left;
								rb_tmp.Tag = item;
								WPOgn.Children.Add(rb_tmp);
							}
						}
						else
						{
							ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
							return;
						}
						return;
					}
					else
					{
						ToastControlsClass.makeText(this.GrdMain, shopSearch.list.message).show();
						return;
					}
				}
				else
				{
					ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
					return;
				}
			}
			else
			{
				ToastControlsClass.makeText(this.GrdMain, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
				return;
			}
		}
		#endregion
	}
}
