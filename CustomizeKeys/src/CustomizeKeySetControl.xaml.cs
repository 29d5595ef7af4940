/*
 * Lets a logged-in user view and rebind quick keys in a paged grid, and is exported as a plugin
 * through MEF export metadata. GetSetUserQuickKeyList loads the user's keys from OperateService on
 * a background task into GetUserQuickKeysList, which stays untouched as the baseline.
 * GetUserQuickKeysCloneListVoid copies those keys into GetUserQuickKeysCloneList for editing.
 * GetUserQuickKeysListVoid filters that list by pagType into GetSelectUserQuickKeysList and shows
 * 10 rows per page. Key presses in the grid's text box are checked and written into the edited
 * copies. Saving, and the host's "IsExit" command, compare each copy with its baseline item by
 * pvno to find changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PelvaVia.Catering.Plugger;
using System.ComponentModel.Composition;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.WpfControls;
using System.Reflection;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;

namespace CustomizeKeys
{
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "CustomizeKeysSetControl")]
    [ExportMetadata("PluginType", "CustomizeKeys")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class CustomizeKeySetControl : UserControl, IPlugger
    {
        /// <summary>
        /// count is the size of the filtered list, pagecount is derived from count and pagesize,
        /// and pageindex is the zero-based page on screen; GetUserQuickKeysListVoid resets all
        /// three on every refilter.
        /// </summary>
        int count = 0;
        int pagecount = 0;
        int pageindex = 0;

        public string PluggerName { get; set; } = "CustomizeKeysSetControl";

        public string PluginType { get; set; } = "CustomizeKeys";

        /// <summary>
        /// Set by Register(IPluginHost); IsExitBool calls a method on it by reflection, so Register
        /// must run before Execute("IsExit").
        /// </summary>
        public IPluginHost _host;

        System.Windows.Media.Color colorWhite = (Color)System.Windows.Media.ColorConverter.ConvertFromString("White");
        System.Windows.Media.Color colorf2f2f2 = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#f2f2f2");

        OperateService operateService = new OperateService();
        /// <summary>
        /// Rows per page; the Tab/Return handling in TxtQuickKey_KeyDown also stops at
        /// SelectedIndex 9, the last row of a full page.
        /// </summary>
        int pagesize = 10;

        /// <summary>
        /// Baseline as returned by the service; it is never edited, so comparing against it by pvno
        /// shows which keys the user changed.
        /// </summary>
        List<GetUserQuickKeysReturn> GetUserQuickKeysList = new List<GetUserQuickKeysReturn>();

        /// <summary>
        /// Editable copies built with Clone(); the grid, the duplicate check and the save loop all
        /// work on this list.
        /// </summary>
        List<GetUserQuickKeysReturn> GetUserQuickKeysCloneList = new List<GetUserQuickKeysReturn>();

        /// <summary>
        /// The subset of the clone list for the current pagType; each page is a Skip/Take slice of
        /// it, and for a pagType other than 1 or 2 it is the clone list itself.
        /// </summary>
        List<GetUserQuickKeysReturn> GetSelectUserQuickKeysList = new List<GetUserQuickKeysReturn>();

        /// <summary>
        /// 1 selects items whose pvno is above 1000, 2 selects items below 1000; both filtering and
        /// the duplicate-key check follow it.
        /// </summary>
        int pagType = 1;

        /// <summary>
        /// Parameterless delegate used to queue GetSetUserQuickKeyList on the Dispatcher.
        /// </summary>
        private delegate void DelegateLoaded();

        public CustomizeKeySetControl()
        {
            InitializeComponent();
        }


        public System.Windows.Controls.ContentControl GetContentControl()
        {
            return this;
        }

        public void Register(IPluginHost host)
        {
            this._host = host;
        }

        /// <summary>
        /// Does nothing if Register never ran; otherwise drops the DataContext and the host
        /// reference.
        /// </summary>
        public void Unregister()
        {
            if (this._host == null) return;
            DataContext = null;
            _host = null;
        }

        public string Command
        {
            get;
            set;
        }

        public List<PluginCommand> Commands
        {
            get;
            private set;
        }

        /// <summary>
        /// Only the "IsExit" command is acted on; any other string is ignored.
        /// </summary>
        public void Execute(string cmd)
        {
            if (cmd == "IsExit")
            {
                IsExitBool();
            }
        }


        public void Register(params object[] obj)
        {

        }

        /// <summary>
        /// 是否存在不保存退出
        /// </summary>
        void IsExitBool()
        {
            // IsNoExitShow becomes true if any clone differs from its baseline in quickkeys or
            // keymodifiers; for example, a clone holding "F5" whose baseline holds "F6" triggers
            // the save prompt. ReturnBool true tells the host it may leave.
            bool IsNoExitShow = false;
            bool ReturnBool = false;

            foreach (GetUserQuickKeysReturn GetUserQuickKeysReturnTmp in GetUserQuickKeysCloneList)
            {
                if (GetUserQuickKeysReturnTmp.quickkeys != GetUserQuickKeysList.Where(o => o.pvno == GetUserQuickKeysReturnTmp.pvno).FirstOrDefault().quickkeys
                    || GetUserQuickKeysReturnTmp.keymodifiers != GetUserQuickKeysList.Where(o => o.pvno == GetUserQuickKeysReturnTmp.pvno).FirstOrDefault().keymodifiers)
                {
                    IsNoExitShow = true;
                }
            }

            if (IsNoExitShow)
            {
                ReturnBool = TipsWindowOpen();
            }
            else
            {
                ReturnBool = true;
            }

            // The host method is found by name at run time; if the host type has no public method
            // of that name, nothing is reported. ReturnBool is passed as its only argument.
            MethodInfo mif = _host.GetType().GetMethod("CheckOutCustomizeKeyIsExit");
            if (mif != null)
            {
                mif.Invoke(_host, new object[] { ReturnBool });
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgButtoncz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null) e.Handled = true;
                string msg = "";
                // Modal "please wait" box; the task below closes it through
                // Dispatcher.BeginInvoke, and that close is what lets ShowDialog return.
                MsgBoxUploading msgBoxUploading = new MsgBoxUploading(Application.Current.TryFindResource("str_Prompt").ToString(), Application.Current.TryFindResource("str_ItsbeingprocessedPleasewaitamoment").ToString(), true);
                msgBoxUploading.ShowInTaskbar = false;
                msgBoxUploading.Topmost = true;
                msgBoxUploading.Background.Opacity = 0.1;
                // The task is created unstarted so the dialog exists before the work can finish;
                // Start followed by ShowDialog blocks the UI thread until the work is done. msg is
                // captured by the closure and read only after ShowDialog returns.
                Task task = new Task(() =>
                {
                    // On success msg becomes the success text; on failure it keeps whatever
                    // DeleteUserQuickkeys put in it.
                    if (ShortcutkeyClass.DeleteUserQuickkeys(out msg))
                    {
                        msg = Application.Current.TryFindResource("str_Theoperationwassuccessfulandhasbeenrestoredtothedefaultshortcut").ToString();
                    }
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        msgBoxUploading.Close();
                    }));
                });
                task.Start();
                msgBoxUploading.ShowDialog();
                if (task.IsCompleted || task.IsFaulted)
                {
                    task.Dispose();
                }
                // An empty msg, such as a failure with no message, falls back to the retry prompt.
                if (string.IsNullOrEmpty(msg)) msg = Application.Current.TryFindResource("str_Pleasetryagainlater").ToString();
                Dispatcher.Invoke(new System.Action(() =>
                {
                    ToastControlsClass.makeText(grdColumn1, msg).show();
                }));
                // Clears the shared getfromWindowFlagClass._UserQuickkeys value, then queues a
                // reload so the grid shows the keys as they now stand on the server.
                getfromWindowFlagClass._UserQuickkeys = null;
                Dispatcher.BeginInvoke(new DelegateLoaded(GetSetUserQuickKeyList));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取快捷按键列表
        /// </summary>
        /// <returns></returns>
        //获取收银员可以使用的快捷键盘
        private List<GetUserQuickKeysReturn> GetUserQuickkeys()
        {
            // Uses Public.LoginNo as epno and discards the message and code outputs.
            return GetUserQuickkeys(new GetUserQuickKeysResquest()
            {
                epno = Public.LoginNo
            }, out _, out _);
        }

        /// <summary>
        /// 获取快捷按键列表
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        //获取收银员可以使用的快捷键盘
        private List<GetUserQuickKeysReturn> GetUserQuickkeys(GetUserQuickKeysResquest bizContent, out string msg, out string code)
        {
            // Never returns null: a null reply, a null list or an exception each yields an empty
            // list, and an exception's message goes into msg.
            msg = code = "";
            List<GetUserQuickKeysReturn> quickKeys = new List<GetUserQuickKeysReturn>();
            try
            {
                GetUserQuickKeysReturnModel res = operateService.GetUserQuickkeys(bizContent, true);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.list != null)
                    {
                        quickKeys = res.list;
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;

            }
            return quickKeys;
        }

        /// <summary>
        /// 下页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgUpButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Stops on the last page; for example, with 23 items pagecount is 3, so at pageindex 2
            // the guard returns.
            if (pageindex + 1 >= pagecount)
                return;
            imgUpButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-down-on.png", UriKind.Relative));
            pageindex++;
            // The label shows a 1-based page number, such as "3/3" at pageindex 2.
            pageText.Content = string.Format("{0}/{1}", pageindex + 1, pagecount);
            // Slice for the new page; at pageindex 2 with pagesize 10 this shows items 20 to 22 of
            // a 23-item list.
            KeyDatagrid.DataContext = GetSelectUserQuickKeysList.Skip(pageindex * pagesize).Take(pagesize).ToList();

        }

        /// <summary>
        /// 上页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDownButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Stops on the first page.
            if (pageindex == 0)
                return;
            imgDownButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-up-on.png", UriKind.Relative));
            pageindex--;
            pageText.Content = string.Format("{0}/{1}", pageindex + 1, pagecount);
            KeyDatagrid.DataContext = GetSelectUserQuickKeysList.Skip(pageindex * pagesize).Take(pagesize).ToList();

        }


        /// <summary>
        /// 所有cell获得焦点能被选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyDatagrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles up from child elements; only when the focus came from a
            // DataGridCell does the grid enter edit mode, so focusing a cell starts editing at
            // once.
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                if (sender is DataGrid)
                {
                    DataGrid grd = (DataGrid)sender;
                    grd.BeginEdit(e);
                }
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If OgnMudule contains both "1" and "2", pagType 1 is used and spLable is shown; if
            // it contains only one, spLable is hidden and that type is used; if it contains
            // neither, pagType keeps its current value, 1 when first loaded.
            if (Public.OgnMudule.Contains("1") && Public.OgnMudule.Contains("2"))
            {
                pagType = 1;
                spLable.Visibility = Visibility.Visible;
            }
            else
            {
                spLable.Visibility = Visibility.Collapsed;
                if (Public.OgnMudule.Contains("1"))
                {
                    pagType = 1;
                }
                else if (Public.OgnMudule.Contains("2"))
                {
                    pagType = 2;
                }
            }

            // Columns 0 to 2 cannot be edited; add or delete row is turned off too, so the list
            // size is fixed by the server data.
            KeyDatagrid.Columns[0].IsReadOnly = true;
            KeyDatagrid.Columns[1].IsReadOnly = true;
            KeyDatagrid.Columns[2].IsReadOnly = true;

            KeyDatagrid.CanUserDeleteRows = false;
            KeyDatagrid.CanUserAddRows = false;
            // The load is queued on the dispatcher instead of running inside the Loaded handler.
            Dispatcher.BeginInvoke(new DelegateLoaded(GetSetUserQuickKeyList));
        }

        private void GetSetUserQuickKeyList()
        {
            // The service call and cloning run on a thread-pool thread; only the radio-button
            // toggling is marshalled back to the UI thread through Dispatcher.Invoke.
            Task.Factory.StartNew(() =>
            {
                GetUserQuickKeysList = GetUserQuickkeys();

                GetUserQuickKeysCloneListVoid();

                Dispatcher.Invoke(new System.Action(() =>
                {
                    // Unchecking before checking makes the Checked event fire even when the button
                    // was already checked, for example on a reload after saving. The Checked
                    // handler then rebuilds the pages from the fresh clone list.
                    if (pagType == 1)
                    {
                        if (rb_ZhongCan.IsChecked.Value)
                        {
                            rb_ZhongCan.IsChecked = false;
                        }
                        rb_ZhongCan.IsChecked = true;
                    }
                    else
                    {
                        if (rb_KuaiCan.IsChecked.Value)
                        {
                            rb_KuaiCan.IsChecked = false;
                        }
                        rb_KuaiCan.IsChecked = true;
                    }
                }));
            });
        }


        private void GetUserQuickKeysCloneListVoid()
        {
            // Items whose pvno is "1002" or "2001" are left out, so they are never shown, edited,
            // saved, duplicate-checked or compared on exit.
            GetUserQuickKeysCloneList = GetUserQuickKeysList.Where(o => o.pvno != "1002" && o.pvno != "2001").Select(item => (GetUserQuickKeysReturn)item.Clone()).ToList();

            foreach (GetUserQuickKeysReturn GetUserQuickKeysReturnTmp in GetUserQuickKeysCloneList)
            {
                try
                {
                    // "A|B" gives pvnameNew "A" and pvexplain "B"; "A" gives "A" for both; "A|B|C"
                    // gives "A" and "B" and drops the rest. A null pvname throws inside the try,
                    // and the catch uses pvno for both fields.
                    var listpvname = GetUserQuickKeysReturnTmp.pvname.Split('|');
                    if (listpvname != null)
                    {
                        if (listpvname.Count() > 1)
                        {
                            GetUserQuickKeysReturnTmp.pvnameNew = listpvname[0];
                            GetUserQuickKeysReturnTmp.pvexplain = listpvname[1];
                        }
                        else
                        {
                            GetUserQuickKeysReturnTmp.pvnameNew = listpvname[0];
                            GetUserQuickKeysReturnTmp.pvexplain = listpvname[0];
                        }
                    }
                }
                catch (Exception)
                {
                    GetUserQuickKeysReturnTmp.pvnameNew = GetUserQuickKeysReturnTmp.pvno;
                    GetUserQuickKeysReturnTmp.pvexplain = GetUserQuickKeysReturnTmp.pvno;
                }
            }
        }

        /// <summary>
        /// 设置筛选结果
        /// </summary>
        /// <param name="typeflag"></param>
        private void GetUserQuickKeysListVoid(int typeflag)
        {
            try
            {
                // long.Parse throws on a non-numeric pvno, and the empty catch then leaves the
                // previous selection and paging unchanged. An item with pvno exactly 1000 matches
                // neither filter.
                if (typeflag == 1)
                {
                    GetSelectUserQuickKeysList = GetUserQuickKeysCloneList.Where(o => long.Parse(o.pvno) > 1000).ToList();
                }
                else if (typeflag == 2)
                {
                    GetSelectUserQuickKeysList = GetUserQuickKeysCloneList.Where(o => long.Parse(o.pvno) < 1000).ToList();
                }
                else
                {
                    GetSelectUserQuickKeysList = GetUserQuickKeysCloneList;
                }
                pageindex = 0;
                count = GetSelectUserQuickKeysList.Count();
                // Ceiling division: 23 items give 23 % 10 = 3, so 2 + 1 = 3 pages; 20 items give 2
                // pages; 0 items give 0 pages, and pagenum 0 makes the label read "0/0".
                pagecount = count % pagesize == 0 ? count / pagesize : count / pagesize + 1;
                int pagenum = count == 0 ? 0 : pageindex + 1;
                Dispatcher.Invoke(new System.Action(() =>
                {
                    pageText.Content = string.Format("{0}/{1}", pagenum, pagecount);
                    // Paging buttons are hidden only when there is exactly one page.
                    if (pagecount == 1)
                    {
                        spUpOrDown.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        spUpOrDown.Visibility = Visibility.Visible;
                    }
                    // Always starts on the first page after refiltering, matching the reset of
                    // pageindex to 0.
                    KeyDatagrid.DataContext = GetSelectUserQuickKeysList.Take(pagesize).ToList();
                }));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 取消修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Re-clones from the unchanged baseline, which discards every unsaved edit in both
            // categories, then refilters for the current pagType; no server call is made.
            if (e != null) e.Handled = true;
            GetUserQuickKeysCloneListVoid();
            GetUserQuickKeysListVoid(pagType);
            ToastControlsClass.makeText(grdColumn1, Application.Current.TryFindResource("str_strTheshortcutkeyhasbeenrestoredtoitsoriginalsettings").ToString()).show();
        }


        /// <summary>
        /// 弹窗是否保存
        /// </summary>
        /// <returns></returns>
        private bool TipsWindowOpen()
        {
            try
            {
                // winType stays 0 unless the dialog's OnSuccessed event reports another value.
                // After a confirmed dialog, 0 saves and returns true only if the save succeeded,
                // and any other value returns true without saving. A cancelled dialog returns
                // false, and an exception returns true.
                int winType = 0;
                TipsWindow win = new TipsWindow
                {
                    Topmost = true,
                    ShowInTaskbar = false,
                    Background =
                    {
                        Opacity = 0.7
                    }
                };
                win.OnSuccessed += winType_Saved => { winType = winType_Saved; };
                if (win.ShowDialog().Value)
                {
                    if (winType == 0)
                    {
                        // Saved without a reload because the control is about to be left.
                        if (SaveUserQuick(false))
                        {
                            getfromWindowFlagClass._UserQuickkeys = null;
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null) e.Handled = true;
                // Saves with a reload and clears the shared _UserQuickkeys value only when the
                // save reports success.
                if (SaveUserQuick(true))
                {
                    getfromWindowFlagClass._UserQuickkeys = null;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 保存快捷设置
        /// </summary>
        /// <param name="RefreshBool"></param>
        /// <returns></returns>
        private bool SaveUserQuick(bool RefreshBool)
        {
            try
            {
                // Uses the same blocking dialog pattern as the reset handler; returnTypeBool and
                // msg are written inside the task and read after ShowDialog returns.
                string msg = "";
                bool returnTypeBool = false;
                MsgBoxUploading msgBoxUploading = new MsgBoxUploading(Application.Current.TryFindResource("str_Prompt").ToString(), Application.Current.TryFindResource("str_ItsbeingprocessedPleasewaitamoment").ToString(), true);
                msgBoxUploading.ShowInTaskbar = false;
                msgBoxUploading.Topmost = true;
                msgBoxUploading.Background.Opacity = 0.1;
                Task task = new Task(() =>
                {
                    bool Flag = false;
                    bool anyFailed = false;
                    string failMsg = "";
                    // Only items that differ from their baseline are sent. Each one is first set
                    // to empty keys, and its new keys are written only if that clearing call
                    // succeeded. An item whose lookup or call throws is skipped without counting
                    // as a failure.
                    foreach (GetUserQuickKeysReturn GetUserQuickKeysReturnTmp in GetUserQuickKeysCloneList)
                    {
                        try
                        {
                            if (GetUserQuickKeysReturnTmp.quickkeys != GetUserQuickKeysList.Where(o => o.pvno == GetUserQuickKeysReturnTmp.pvno).FirstOrDefault().quickkeys
                            || GetUserQuickKeysReturnTmp.keymodifiers != GetUserQuickKeysList.Where(o => o.pvno == GetUserQuickKeysReturnTmp.pvno).FirstOrDefault().keymodifiers)
                            {
                                Flag = true;
                                returnTypeBool = ShortcutkeyClass.SetUserQuickkeys(GetUserQuickKeysReturnTmp.pvno, "", "", out msg);
                                if (returnTypeBool)
                                {
                                    returnTypeBool = ShortcutkeyClass.SetUserQuickkeys(GetUserQuickKeysReturnTmp.pvno, GetUserQuickKeysReturnTmp.quickkeys, GetUserQuickKeysReturnTmp.keymodifiers, out msg);
                                }
                                // Only the first failure's message is kept. For example, with
                                // three changed items where the second fails with message X and
                                // the third succeeds, returnTypeBool ends true but is forced back
                                // to false below, with msg X.
                                if (!returnTypeBool && !anyFailed)
                                {
                                    anyFailed = true;
                                    failMsg = msg;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    if (anyFailed)
                    {
                        returnTypeBool = false;
                        msg = failMsg;
                    }
                    // With nothing changed, the save counts as successful and shows the success
                    // text.
                    if (!Flag)
                    {
                        returnTypeBool = true;
                        msg = Application.Current.TryFindResource("str_SuccessfullyOperated").ToString();
                    }
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        msgBoxUploading.Close();
                    }));
                });
                task.Start();
                msgBoxUploading.ShowDialog();
                if (task.IsCompleted || task.IsFaulted)
                {
                    task.Dispose();
                }
                if (!returnTypeBool)
                {
                    // On failure a toast shows the kept message, or the retry prompt if that
                    // message is empty.
                    if (string.IsNullOrEmpty(msg)) msg = Application.Current.TryFindResource("str_Pleasetryagainlater").ToString();
                    Dispatcher.Invoke(new System.Action(() =>
                    {
                        ToastControlsClass.makeText(grdColumn1, msg).show();
                    }));
                    return false;
                }
                // On success the toast shows the last message from SetUserQuickkeys, or the
                // success text when nothing changed.
                Dispatcher.Invoke(new System.Action(() =>
                {
                    ToastControlsClass.makeText(grdColumn1, msg).show();
                }));
                if (RefreshBool)
                {
                    // The reload replaces both the baseline and the clones with server data, so
                    // the saved keys become the new baseline.
                    Dispatcher.BeginInvoke(new DelegateLoaded(GetSetUserQuickKeyList));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 中餐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rb_ZhongCan_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                ((System.Windows.Controls.RadioButton)sender).IsChecked = true;
                pagType = 1;
                GetUserQuickKeysListVoid(pagType);
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 快餐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rb_KuaiCan_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                ((System.Windows.Controls.RadioButton)sender).IsChecked = true;
                pagType = 2;
                GetUserQuickKeysListVoid(pagType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reads the edited text but stores nothing; key values are written by the KeyDown handler
        /// instead.
        /// </summary>
        private void KeyDatagrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var editingElement = (TextBox)e.EditingElement;
            var text = editingElement.Text;
        }

        #region 键盘值转string

        /// <summary>
        /// 当编辑框为空时，为快捷键赋空值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtQuickKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                // Emptying the text box clears both key fields of the current row's item, which
                // counts as a change if the item had a key.
                if (textBox != null && string.IsNullOrEmpty(textBox.Text))
                {
                    GetUserQuickKeysReturn model = (GetUserQuickKeysReturn)this.KeyDatagrid.CurrentItem;
                    model.keymodifiers = "";
                    model.quickkeys = "";
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 当编辑框获取焦点时，光标移动到文本框末尾.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtQuickKey_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox tBox)
                {
                    // Deferred to the dispatcher so it runs after WPF finishes its own focus
                    // handling; the text is fully selected, so the next accepted key replaces it.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(delegate
                        {
                            if (tBox != null)
                            {
                                System.Windows.Input.Keyboard.Focus(tBox);
                                tBox.SelectAll();
                            }
                        }));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 阻止多余字符输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtQuickKey_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                string ibbb = "";
                string keyTmp = "";
                // A bare Ctrl press returns without doing anything so the next key can complete
                // the combination. With Ctrl held, the later key gets the "Ctrl+" prefix.
                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (e.Key.ToString() == "LeftCtrl" || e.Key.ToString() == "RightCtrl")
                    {
                        return;
                    }
                    ibbb = "Ctrl+";
                }
                else if (e.Key >= Key.F2 && e.Key <= Key.F4)
                {

                }
                else if (e.Key >= Key.F6 && e.Key <= Key.F12)
                {

                }
                else if (e.Key == Key.Tab || e.Key == Key.Return)
                {

                }
                else if (e.Key == Key.System && e.SystemKey == Key.F10)
                {

                }
                else if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Decimal || e.Key == Key.Subtract || e.Key == Key.Add || e.Key == Key.Delete)
                {

                }
                else
                {
                    // Rejected keys are marked handled so they are not typed, and a toast names
                    // them. Except for D itself, "D" and "NumPad" are removed from the key name,
                    // so D5 and NumPad5 both show as "5".
                    if (e.Key == Key.D)
                    {
                        if (e != null) e.Handled = true;
                        ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), e.Key.ToString())).show();
                    }
                    else
                    {
                        if (e != null) e.Handled = true;
                        ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), e.Key.ToString().Replace("D", "").Replace("NumPad", ""))).show();
                    }
                    return;
                }

                // Builds the key name: F10 comes through SystemKey, numpad operators become
                // symbols such as "*" or "+", and other keys use their enum name, such as "F7",
                // "Tab" or "Delete".
                if (e.Key == Key.System)
                {
                    keyTmp = e.SystemKey.ToString();
                }
                else if (e.Key == Key.Multiply)
                {
                    keyTmp = "*";
                }
                else if (e.Key == Key.Divide)
                {
                    keyTmp = "/";
                }
                else if (e.Key == Key.Decimal)
                {
                    keyTmp = ".";
                }
                else if (e.Key == Key.Subtract)
                {
                    keyTmp = "-";
                }
                else if (e.Key == Key.Add)
                {
                    keyTmp = "+";
                }
                else
                {
                    keyTmp = e.Key.ToString();
                }

                // With Ctrl held, only letters A to Z are accepted, so Ctrl+S becomes "Ctrl+S".
                // Digits, function keys, numpad operators, Delete and any other non-letter key are
                // rejected with a toast.
                if (!string.IsNullOrEmpty(ibbb))
                {
                    if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
    (e.Key >= Key.F1 && e.Key <= Key.F9) || (e.Key >= Key.F11 && e.Key <= Key.F12) ||
    (e.Key == Key.System && e.SystemKey == Key.F10) ||
    (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Decimal || e.Key == Key.Subtract || e.Key == Key.Add || e.Key == Key.Delete))
                    {
                        if (e != null) e.Handled = true;
                        if (e.Key == Key.D)
                        {
                            ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), ibbb + keyTmp)).show();
                        }
                        else
                        {
                            ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), ibbb + keyTmp.ToString().Replace("D", "").Replace("NumPad", ""))).show();
                        }
                        return;
                    }
                    else if (!(e.Key >= Key.A && e.Key <= Key.Z))
                    {
                        if (e != null) e.Handled = true;
                        ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), ibbb + e.Key.ToString())).show();
                        return;
                    }
                    else
                    {
                        keyTmp = ibbb + keyTmp;
                    }

                }

                // Rebuilds each item's combination in the current category, so keymodifiers "Ctrl"
                // with quickkeys "S" gives "Ctrl+S", and compares it with keyTmp. The current row
                // is included, so pressing the key it already holds is reported as a duplicate.
                bool Flag = false;
                if (pagType == 1)
                {
                    if (GetUserQuickKeysCloneList.Where(o => long.Parse(o.pvno) > 1000
                && (string.IsNullOrEmpty(o.keymodifiers) ? "" : o.keymodifiers + "+")
                    + (o.quickkeys == null ? "" : o.quickkeys) == keyTmp).Count() > 0)
                    {
                        Flag = true;
                    }
                }
                else if (pagType == 2)
                {
                    if (GetUserQuickKeysCloneList.Where(o => long.Parse(o.pvno) < 1000
                && (string.IsNullOrEmpty(o.keymodifiers) ? "" : o.keymodifiers + "+")
                    + (o.quickkeys == null ? "" : o.quickkeys) == keyTmp).Count() > 0)
                    {
                        Flag = true;
                    }
                }
                if (!Flag)
                {
                    // Tab and Return are never stored. They move the selection to the next row
                    // unless it is on index 9, then focus the txtQuickKey text box found in that
                    // row's cell template.
                    if (e.Key == Key.Tab || e.Key == Key.Return)
                    {
                        if (KeyDatagrid.SelectedIndex != 9)
                        {
                            KeyDatagrid.SelectedIndex = KeyDatagrid.SelectedIndex + 1;
                        }
                        DataGridRow row = this.KeyDatagrid.ItemContainerGenerator.ContainerFromIndex(KeyDatagrid.SelectedIndex) as DataGridRow;
                        ContentPresenter contentpersonnter = (this.KeyDatagrid.SelectedCells[2].Column.GetCellContent(row) as ContentPresenter);
                        TextBox TxtTextBox1 = contentpersonnter.ContentTemplate.FindName("txtQuickKey", contentpersonnter) as TextBox;
                        TxtTextBox1.Focus();
                        if (e != null) e.Handled = true;
                        return;
                    }
                    else
                    {
                        // Stores the key on the current row's item: "Ctrl+S" becomes keymodifiers
                        // "Ctrl" and quickkeys "S", and "F7" becomes keymodifiers "" and quickkeys
                        // "F7".
                        GetUserQuickKeysReturn model = (GetUserQuickKeysReturn)this.KeyDatagrid.CurrentItem;
                        if (keyTmp.Contains("Ctrl+"))
                        {
                            model.keymodifiers = "Ctrl";
                            model.quickkeys = keyTmp.Replace("Ctrl+", "");
                        }
                        else
                        {
                            model.keymodifiers = "";
                            model.quickkeys = keyTmp;
                        }

                        if (sender is TextBox tbox)
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                new Action(delegate
                                {
                                    if (tbox != null)
                                    {
                                        System.Windows.Input.Keyboard.Focus(tbox);
                                        tbox.SelectAll();
                                    }
                                }));
                        }
                    }

                    // Marked handled so the text box does not also insert the typed character.
                    if (e != null) e.Handled = true;
                }
                else
                {
                    // The key is already used in this category; it is refused and a toast names
                    // it.
                    if (e != null) e.Handled = true;
                    ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strShortcutkeyalreadyexistsPleasereplaceanothershortcutkey").ToString(), keyTmp)).show();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 防止Ctrl+按键，被系统接管,和Delete按键的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtQuickKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Delete is sent to the KeyDown logic during the preview phase. That logic marks
                // the shared args as handled, so the bubbling KeyDown normally does not process
                // Delete a second time.
                if (e.Key == Key.Delete)
                {
                    TxtQuickKey_KeyDown(sender, e);
                }

                if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    // Ctrl+A, Z, X, C and V are stopped in preview so the text box's own
                    // select-all, undo, cut, copy and paste do not run; they are refused with a
                    // toast and never reach KeyDown.
                    if (e.Key == Key.A || e.Key == Key.Z || e.Key == Key.X || e.Key == Key.C || e.Key == Key.V)
                    {
                        var ibbb = "Ctrl+" + e.Key;
                        if (e != null) e.Handled = true;
                        ToastControlsClass.makeText(grdColumn1, string.Format(Application.Current.TryFindResource("str_strItisforbiddentosetasshortcutkeyPleasereplaceothershortcutkey").ToString(), ibbb)).show();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion



    }
}
