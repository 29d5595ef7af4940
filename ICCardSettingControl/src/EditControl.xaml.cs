/*
 * Lets the user switch a card reader on or off and choose its brand, model, type, read mode, port
 * and baud rate, plus a list of sector rows for reading member numbers, all kept as appSettings
 * keys through OperationService. Init fills each combo box from a fixed list, selects the stored
 * value or falls back to the first item, rebuilds the sector rows from stored JSON, and then shows
 * or hides rows to match. The selection handlers keep that visibility in step as the user changes
 * choices, and the plus and minus events of each SectorControl add and remove rows in l7.
 * BtnOk_Click validates the rows, writes every key back and replaces the runtime reader settings
 * held in Public.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace ICCardSettingControl
{
    /// <summary>
    /// EditControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditControl : UserControl
    {
        public EditControl()
        {
            InitializeComponent();

            // Init runs on the first Loaded event only, because each run adds the items again. If
            // it ran again after an unload, every combo box would get duplicate entries and l7
            // extra sector rows.
            RoutedEventHandler onLoaded = null;
            onLoaded = (s, e) =>
            {
                // Unsubscribing inside the handler is what makes it one-shot, and the variable is
                // declared before the lambda so the lambda can refer to itself.
                this.Loaded -= onLoaded;
                Init();
            };
            this.Loaded += onLoaded;
        }


        #region c1
        /// <summary>
        /// Brand choices as (tag, text): the tag is what is stored under icCardReader_brand, and
        /// the text is what the combo box shows and what Init matches to select an item.
        /// </summary>
        List<Tuple<int, string>> c1list;
        #endregion
        #region c2
        /// <summary>
        /// Model choices, where Item2 is the tag stored under icCardReader_model and Item3 the
        /// shown text, while Item1 is not read anywhere in this class.
        /// </summary>
        List<Tuple<int, int, string>> c2list;
        #endregion
        #region c3
        /// <summary>
        /// Type choices: tag 1 hides the sector rows, and tag 2 turns on their validation and
        /// saving in BtnOk_Click.
        /// </summary>
        List<Tuple<int, string>> c3list;
        #endregion
        #region c4
        /// <summary>
        /// Read mode choices, stored by tag under icCardReader_pattern and passed on as pattern.
        /// </summary>
        List<Tuple<int, string>> c4list;
        #endregion
        #region c5
        /// <summary>
        /// Port choices, where tag 0 is USB, which hides the baud rate row and stores an empty bps
        /// value.
        /// </summary>
        List<Tuple<int, string>> c5list;
        #endregion
        #region c6
        /// <summary>
        /// Baud rates, kept as plain strings because their items carry no Tag, so the text itself
        /// is stored and parsed.
        /// </summary>
        List<string> c6list;
        #endregion
        /// <summary>
        /// Expects the named elements to exist, and runs once per control instance. Each combo box
        /// is handled the same way: items get the number in Tag and the label in Content, and the
        /// stored number is then looked up; setting Text to the matching label selects that item,
        /// while an empty or unknown stored value selects index 0. Example: icCardReader_port = "3"
        /// finds (3, "COM3") and selects COM3, but "12" finds nothing and selects USB.
        /// </summary>
        private void Init()
        {
            //读卡器品牌
            c1list = new List<Tuple<int, string>>() {
                new Tuple<int, string>(1,"明泰")
            };
            foreach (var t in c1list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = t.Item1;
                item.Content = t.Item2;
                this.c1.Items.Add(item);
            }
            string c1value = OperationService.GetConfigValue("icCardReader_brand", "");
            if (!string.IsNullOrEmpty(c1value))
            {
                var t = c1list.Where(s => s.Item1 == int.Parse(c1value)).FirstOrDefault();
                if (t != null)
                {
                    this.c1.Text = t.Item2;
                }
                else
                {
                    this.c1.SelectedIndex = 0;
                }
            }
            else
            {
                this.c1.SelectedIndex = 0;
            }
            //读卡器型号
            c2list = new List<Tuple<int, int, string>>() {
                new Tuple<int, int, string>(1,1,"URF"),
                new Tuple<int, int, string>(1,2,"MRF-35-MEM"),
                new Tuple<int, int, string>(1,3,"URF-R330")
            };
            foreach (var t in c2list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = t.Item2;
                item.Content = t.Item3;
                this.c2.Items.Add(item);
            }
            string c2value = OperationService.GetConfigValue("icCardReader_model", "");
            if (!string.IsNullOrEmpty(c2value))
            {
                // Matched on Item2, the model tag, and not on Item1.
                var t = c2list.Where(s => s.Item2 == int.Parse(c2value)).FirstOrDefault();
                if (t != null)
                {
                    this.c2.Text = t.Item3;
                }
                else
                {
                    this.c2.SelectedIndex = 0;
                }
            }
            else
            {
                this.c2.SelectedIndex = 0;
            }
            //读卡器类型
            c3list = new List<Tuple<int, string>>() {
                new Tuple<int, string>(1,"快充卡读卡器"),
                new Tuple<int, string>(2,"会员卡读卡器")
            };
            foreach (var t in c3list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = t.Item1;
                item.Content = t.Item2;
                this.c3.Items.Add(item);
            }
            string c3value = OperationService.GetConfigValue("icCardReader_type", "");
            if (!string.IsNullOrEmpty(c3value))
            {
                var t = c3list.Where(s => s.Item1 == int.Parse(c3value)).FirstOrDefault();
                if (t != null)
                {
                    this.c3.Text = t.Item2;
                }
                else
                {
                    this.c3.SelectedIndex = 0;
                }
            }
            else
            {
                this.c3.SelectedIndex = 0;
            }
            //读取模式
            c4list = new List<Tuple<int, string>>() {
                new Tuple<int, string>(1,"All"),
                new Tuple<int, string>(2,"Idle")
            };
            foreach (var t in c4list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = t.Item1;
                item.Content = t.Item2;
                this.c4.Items.Add(item);
            }
            string c4value = OperationService.GetConfigValue("icCardReader_pattern", "");
            if (!string.IsNullOrEmpty(c4value))
            {
                var t = c4list.Where(s => s.Item1 == int.Parse(c4value)).FirstOrDefault();
                if (t != null)
                {
                    this.c4.Text = t.Item2;
                }
                else
                {
                    this.c4.SelectedIndex = 0;
                }
            }
            else
            {
                this.c4.SelectedIndex = 0;
            }
            //串口识别
            c5list = new List<Tuple<int, string>>() {
                new Tuple<int, string>(0,"USB"),
                new Tuple<int, string>(1,"COM1"),
                new Tuple<int, string>(2,"COM2"),
                new Tuple<int, string>(3,"COM3"),
                new Tuple<int, string>(4,"COM4"),
                new Tuple<int, string>(5,"COM5"),
                new Tuple<int, string>(6,"COM6"),
                new Tuple<int, string>(7,"COM7"),
                new Tuple<int, string>(8,"COM8"),
                new Tuple<int, string>(9,"COM9")
            };
            foreach (var t in c5list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = t.Item1;
                item.Content = t.Item2;
                this.c5.Items.Add(item);
            }
            string c5value = OperationService.GetConfigValue("icCardReader_port", "");
            if (!string.IsNullOrEmpty(c5value))
            {
                var t = c5list.Where(s => s.Item1 == int.Parse(c5value)).FirstOrDefault();
                if (t != null)
                {
                    this.c5.Text = t.Item2;
                }
                else
                {
                    this.c5.SelectedIndex = 0;
                }
            }
            else
            {
                this.c5.SelectedIndex = 0;
            }
            //串口波特率 
            c6list = new List<string>() {
                "4800",
                "9600",
                "19200",
                "115200"
            };
            foreach (var t in c6list)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = t;
                c6.Items.Add(item);
            }
            string c6value = OperationService.GetConfigValue("icCardReader_bps", "");
            if (!string.IsNullOrEmpty(c6value))
            {
                // Applied as text, so a stored "19200" selects the third item in the same way the
                // other combo boxes are matched by label.
                this.c6.Text = c6value;
            }
            else
            {
                this.c6.SelectedIndex = 0;
            }
            #region 加载默认配置
            // c5 always has a selected item here, because every path above either sets Text to a
            // listed label or sets index 0.
            if (((ComboBoxItem)this.c5.SelectedItem).Content.ToString() == "USB")
            {
                l6.Visibility = Visibility.Collapsed;
                sp6.Visibility = Visibility.Collapsed;
            }
            else
            {
                l6.Visibility = Visibility.Visible;
                sp6.Visibility = Visibility.Visible;
            }
            //会员号读取规则区块
            string c7value = OperationService.GetConfigValue("icCardReader_sq", "");
            if (!string.IsNullOrEmpty(c7value))
            {
                // Stored as a JSON array in the same form BtnOk_Click writes, with each element
                // becoming one row in order. An empty array yields a list with no items, so no row
                // is added, unlike the missing-key branch below.
                var t = JsonConvert.DeserializeObject<List<ReadCardDeviceSectorAndareaClass>>(c7value);
                if (t != null && t.Count > 0)
                {
                    for (int i = 0; i < t.Count; i++)
                    {
                        // Row 0 gets false and later rows get true, the same flag
                        // SectorControl_Jia passes for the rows it adds.
                        SectorControl sectorControl = new SectorControl(t[i], i == 0 ? false : true);
                        sectorControl.Jia += new EventHandler(SectorControl_Jia);
                        sectorControl.Jian += new EventHandler(SectorControl_Jian);
                        // SectorControl_Jian finds the row to remove through this Tag, reading it
                        // from the Image it receives as sender.
                        sectorControl.jian.Tag = sectorControl;
                        l7.Children.Add(sectorControl);
                    }
                }
            }
            else
            {
                // With no stored rules, one empty row is added using the false flag of a first
                // row.
                SectorControl sectorControl = new SectorControl(null, false);
                sectorControl.Jia += new EventHandler(SectorControl_Jia);
                sectorControl.Jian += new EventHandler(SectorControl_Jian);
                sectorControl.jian.Tag = sectorControl;
                l7.Children.Add(sectorControl);
            }
            // Type tag 1 hides the sector rows, and any other type shows them.
            if (((ComboBoxItem)this.c3.SelectedItem).Tag.ToString() == "1")
            {
                l7.Visibility = Visibility.Collapsed;
            }
            else
            {
                l7.Visibility = Visibility.Visible;
            }
            #endregion
            // The stored switch value is used directly as the c0 index, so "0", also the default,
            // means off. The visibility is set below as well, because assigning an index the combo
            // box already holds raises no SelectionChanged.
            c0.SelectedIndex = int.Parse(OperationService.GetConfigValue("icCardReader_switch", "0"));
            // When off, every setting row from l1 to l7 is hidden, overriding the l6 and l7
            // choices made just above; when on, l1 to l5 are shown and l6 and l7 follow the port
            // and type.
            if (c0.SelectedIndex == 0)
            {
                l1.Visibility = Visibility.Collapsed;
                sp1.Visibility = Visibility.Collapsed;

                l2.Visibility = Visibility.Collapsed;
                sp2.Visibility = Visibility.Collapsed;

                l3.Visibility = Visibility.Collapsed;
                sp3.Visibility = Visibility.Collapsed;


                l4.Visibility = Visibility.Collapsed;
                sp4.Visibility = Visibility.Collapsed;

                l5.Visibility = Visibility.Collapsed;
                sp5.Visibility = Visibility.Collapsed;


                l6.Visibility = Visibility.Collapsed;
                sp6.Visibility = Visibility.Collapsed;
                l7.Visibility = Visibility.Collapsed;
            }
            else
            {
                l1.Visibility = Visibility.Visible;
                sp1.Visibility = Visibility.Visible;

                l2.Visibility = Visibility.Visible;
                sp2.Visibility = Visibility.Visible;

                l3.Visibility = Visibility.Visible;
                sp3.Visibility = Visibility.Visible;


                l4.Visibility = Visibility.Visible;
                sp4.Visibility = Visibility.Visible;

                l5.Visibility = Visibility.Visible;
                sp5.Visibility = Visibility.Visible;

                if (((ComboBoxItem)this.c5.SelectedItem).Content.ToString() == "USB")
                {
                    l6.Visibility = Visibility.Collapsed;
                    sp6.Visibility = Visibility.Collapsed;
                }
                else
                {
                    l6.Visibility = Visibility.Visible;
                    sp6.Visibility = Visibility.Visible;
                }
                if (((ComboBoxItem)this.c3.SelectedItem).Tag.ToString() == "1")
                {
                    l7.Visibility = Visibility.Collapsed;
                }
                else
                {
                    l7.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Validates the sector rows, then either clears the stored settings or writes the current
        /// choices, and replaces Public.ReadCardDeviceCls so the running reader settings change
        /// without rereading config. An exception is only logged, ends the method without the
        /// success reminder, and can leave some keys already written.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                //如果会员卡会员号读取规则且有会员号读取规则行时，进行验证
                if (((ComboBoxItem)c3.SelectedItem).Tag.ToString() == "2" && l7.Children.Count > 0)
                {
                    foreach (SectorControl sectorControl in l7.Children)
                    {
                        // Accepts 1 to 99 with no leading zero: "7" and "42" pass, while "0", "07"
                        // and "100" fail. The first failing row shows a message and returns before
                        // any key is written.
                        Regex r = new Regex("^([1-9])([0-9]?)$");
                        // t2 is saved below as areanumberstart and t3 as areabumberlength, so
                        // passing this check is what lets int.Parse succeed on them.
                        if (sectorControl.t2.Text.Trim() == "" || !r.IsMatch(sectorControl.t2.Text.Trim()))
                        {
                            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("m_202106031431").ToString(), 3).ShowDialog();
                            return;
                        }
                        if (sectorControl.t3.Text.Trim() == "" || !r.IsMatch(sectorControl.t3.Text.Trim()))
                        {
                            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("m_202106031432").ToString(), 3).ShowDialog();
                            return;
                        }
                    }
                }
                // Switching off clears every other key to an empty string, so the next Init
                // selects index 0 in each combo box and adds one blank sector row.
                if (c0.SelectedIndex == 0)
                {
                    OperationService.SetConfigValue("icCardReader_switch", "0");

                    OperationService.SetConfigValue("icCardReader_brand", "");
                    OperationService.SetConfigValue("icCardReader_model", "");
                    OperationService.SetConfigValue("icCardReader_type", "");

                    OperationService.SetConfigValue("icCardReader_pattern", "");
                    OperationService.SetConfigValue("icCardReader_port", "");
                    OperationService.SetConfigValue("icCardReader_bps", "");
                    OperationService.SetConfigValue("icCardReader_sq", "");
                    Public.IsStartFindICCard = false;
                }
                else
                {
                    OperationService.SetConfigValue("icCardReader_switch", "1");
                    // Tags are stored as text, so COM3 is saved as "3" and matched back with
                    // int.Parse by Init.
                    string c1value = ((ComboBoxItem)c1.SelectedItem).Tag.ToString();
                    string c2value = ((ComboBoxItem)c2.SelectedItem).Tag.ToString();
                    string c3value = ((ComboBoxItem)c3.SelectedItem).Tag.ToString();
                    string c4value = ((ComboBoxItem)c4.SelectedItem).Tag.ToString();
                    string c5value = ((ComboBoxItem)c5.SelectedItem).Tag.ToString();
                    string c6value = ((ComboBoxItem)c6.SelectedItem).Content.ToString();

                    OperationService.SetConfigValue("icCardReader_brand", c1value);
                    OperationService.SetConfigValue("icCardReader_model", c2value);
                    OperationService.SetConfigValue("icCardReader_type", c3value);

                    OperationService.SetConfigValue("icCardReader_pattern", c4value);
                    OperationService.SetConfigValue("icCardReader_port", c5value);
                    // Port tag "0" is the USB entry.
                    if (c5value == "0")//USB不走波特率设置
                    {
                        OperationService.SetConfigValue("icCardReader_bps", "");
                    }
                    else
                    {
                        OperationService.SetConfigValue("icCardReader_bps", c6value);
                    }
                    // Stays empty unless type is 2, and that empty list is what the runtime
                    // settings below receive.
                    List<ReadCardDeviceSectorAndareaClass> SectorAndareaList = new List<ReadCardDeviceSectorAndareaClass>();
                    if (((ComboBoxItem)c3.SelectedItem).Tag.ToString() == "2")
                    {
                        if (l7.Children.Count > 0)
                        {
                            foreach (SectorControl sectorControl in l7.Children)
                            {
                                ReadCardDeviceSectorAndareaClass readCardDevice = new ReadCardDeviceSectorAndareaClass();
                                readCardDevice.password = sectorControl.t.Text;
                                // t0 and t1 keep their numbers as item text, so the text is
                                // parsed, whereas t6 carries its value in Tag.
                                readCardDevice.sectornumber = int.Parse(((ComboBoxItem)sectorControl.t0.SelectedItem).Content.ToString());
                                readCardDevice.areanumber = int.Parse(((ComboBoxItem)sectorControl.t1.SelectedItem).Content.ToString());
                                readCardDevice.areanumberstart = int.Parse(sectorControl.t2.Text);
                                readCardDevice.areabumberlength = int.Parse(sectorControl.t3.Text);
                                readCardDevice.readingtype = int.Parse(((ComboBoxItem)sectorControl.t6.SelectedItem).Tag.ToString());
                                readCardDevice.prefix = sectorControl.t4.Text;
                                readCardDevice.suffix = sectorControl.t5.Text;
                                SectorAndareaList.Add(readCardDevice);
                            }
                            // Written only when at least one row exists.
                            OperationService.SetConfigValue("icCardReader_sq", JsonConvert.SerializeObject(SectorAndareaList));
                        }
                    }
                    else
                    {
                        OperationService.SetConfigValue("icCardReader_sq", "");
                    }
                    Public.IsStartFindICCard = true;
                    // The runtime object takes the baud rate from c6 even for USB, where only the
                    // stored key was cleared, and porttype is parsed as a short from the port tag.
                    Public.ReadCardDeviceCls = new List<ReadCardDeviceClass>() {
                    new ReadCardDeviceClass(){
                        pattern=int.Parse(c4value),
                        portbaudrate=int.Parse(c6value),
                        porttype=short.Parse(c5value),
                        readingcardbrand=int.Parse(c1value),
                        readingcardtype=int.Parse(c2value),
                        SectorAndareaList=SectorAndareaList
                     }
                    };
                }
                // Reached only when every write and parse above succeeded.
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Operatedsuccessfully").ToString(), 3).ShowDialog();
            }
            catch (Exception ex)
            {
                // Source, inner exception, message and stack trace are joined into one log string.
                WebUtils.WriteLog("ICCardSettingControl插件，", "BtnOk_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the same on/off visibility rules that Init uses at load. The l1 check returns
        /// when the event arrives before the named elements are assigned, as can happen while
        /// InitializeComponent is still running.
        /// </summary>
        private void c0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (l1 == null)
                return;
            if (c0.SelectedIndex == 0)
            {
                l1.Visibility = Visibility.Collapsed;
                sp1.Visibility = Visibility.Collapsed;

                l2.Visibility = Visibility.Collapsed;
                sp2.Visibility = Visibility.Collapsed;

                l3.Visibility = Visibility.Collapsed;
                sp3.Visibility = Visibility.Collapsed;


                l4.Visibility = Visibility.Collapsed;
                sp4.Visibility = Visibility.Collapsed;

                l5.Visibility = Visibility.Collapsed;
                sp5.Visibility = Visibility.Collapsed;


                l6.Visibility = Visibility.Collapsed;
                sp6.Visibility = Visibility.Collapsed;
                l7.Visibility = Visibility.Collapsed;
            }
            else
            {
                l1.Visibility = Visibility.Visible;
                sp1.Visibility = Visibility.Visible;

                l2.Visibility = Visibility.Visible;
                sp2.Visibility = Visibility.Visible;

                l3.Visibility = Visibility.Visible;
                sp3.Visibility = Visibility.Visible;


                l4.Visibility = Visibility.Visible;
                sp4.Visibility = Visibility.Visible;

                l5.Visibility = Visibility.Visible;
                sp5.Visibility = Visibility.Visible;

                // By the time Init sets c0 at its end, c5 and c3 already have selected items, so
                // these casts find an item.
                if (((ComboBoxItem)c5.SelectedItem).Content.ToString() == "USB")
                {
                    l6.Visibility = Visibility.Collapsed;
                    sp6.Visibility = Visibility.Collapsed;
                }
                else
                {
                    l6.Visibility = Visibility.Visible;
                    sp6.Visibility = Visibility.Visible;
                }
                if (((ComboBoxItem)c3.SelectedItem).Tag.ToString() == "1")
                {
                    l7.Visibility = Visibility.Collapsed;
                }
                else
                {
                    l7.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Only the baud rate label and panel pair depends on the port choice.
        /// </summary>
        private void c5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //串口为USB时不显示波特率
            if (((ComboBoxItem)c5.SelectedItem).Content.ToString() == "USB")
            {
                l6.Visibility = Visibility.Collapsed;
                sp6.Visibility = Visibility.Collapsed;
            }
            else
            {
                l6.Visibility = Visibility.Visible;
                sp6.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Type tag 1 keeps the sector rows in l7 hidden, and any other type shows them.
        /// </summary>
        private void c3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //读卡器类型快充卡时，不显示区块配置
            if (((ComboBoxItem)c3.SelectedItem).Tag.ToString() == "1")
            {
                l7.Visibility = Visibility.Collapsed;
            }
            else
            {
                l7.Visibility = Visibility.Visible;
            }
        }

        //加号时
        private void SectorControl_Jia(object sender, EventArgs e)
        {
            // Adds an empty row with the flag used for non-first rows, wired like the rows Init
            // builds so that its own plus and minus buttons work too.
            SectorControl sectorControl = new SectorControl(null, true);
            sectorControl.Jia += new EventHandler(SectorControl_Jia);
            sectorControl.Jian += new EventHandler(SectorControl_Jian);
            sectorControl.jian.Tag = sectorControl;
            l7.Children.Add(sectorControl);
        }

        //减号时
        private void SectorControl_Jian(object sender, EventArgs e)
        {
            // The sender must be the row's minus Image, whose Tag Init and SectorControl_Jia set
            // to the row itself.
            l7.Children.Remove((sender as System.Windows.Controls.Image).Tag as SectorControl);
        }
    }
}
