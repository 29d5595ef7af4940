/*
 * Edits a paged grid of function buttons: each cell record holds page, row, column, spans, font
 * size, background, a function code and display names, and the current page is drawn as Labels in
 * gdMain. On Loaded the global Public.functionContolConfig is cloned into configDataTemp; every
 * editing method changes that working copy, then rebuilds through Init and BindData or patches the
 * selected Label. Label clicks fill the shared selectLabel list and xy corners according to State
 * and raise the events, and Merge, Split and the binding methods act on that selection. Save
 * writes the copy to JSON; GetTemplate and SavaTemplate exchange it with FastFoodService.
 */
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.FastFood.FastFood
{
    /// <summary>
    /// FunctionControlDemo.xaml 的交互逻辑
    /// </summary>
    public partial class FunctionControlDemo : UserControl
    {

        public FunctionControlDemo()
        {
            InitializeComponent();
            // The grid is built on Loaded rather than in the constructor because Init sizes
            // columns from ActualWidth, which is only set once the control has been laid out; the
            // global config is also read at that moment.
            this.Loaded += (s, e) =>
            {
                configData = Public.functionContolConfig;
                // Editing works on a clone so the global configuration stays unchanged until Save
                // writes and reloads it; Reset replaces both objects.
                configDataTemp = configData.Clone();
                Init(configDataTemp);
            };
        }
        /// <summary>
        /// 功能面板选择一个格子
        /// </summary>
        public event Select FunctionSelect;

        /// <summary>
        /// xy is the (row, column) of the clicked Label; canSplit is true when row span plus column
        /// span exceeds 2, i.e. the cell covers more than one grid cell (a 1x2 cell gives 3).
        /// </summary>
        public delegate void Select(Tuple<int, int> xy, int fontSize, bool canSplit);

        /// <summary>
        /// 功能面板取消选择
        /// </summary>
        public event CancelSelect FunctionCancelSelect;
        /// <summary>
        /// Raised when the only selected Label is clicked again and deselected.
        /// </summary>
        public delegate void CancelSelect();

        /// <summary>
        /// 功能面板多选
        /// </summary>
        public event MoreSelect FunctionMoreSelect;
        /// <summary>
        /// x and y are the top-left and bottom-right (row, column) corners computed by getXY, both
        /// inclusive.
        /// </summary>
        public delegate void MoreSelect(Tuple<int, int> x, Tuple<int, int> y);

        /// <summary>
        /// 选择单个功能
        /// </summary>
        public event SelectFunction SelectOneFunction;
        /// <summary>
        /// Receives the clicked Label's Tag, which is the cell record for Labels built by BindData
        /// and null for the temporary Labels that Merge adds.
        /// </summary>
        public delegate void SelectFunction(FunctionControlConfigDataViewModel data);

        /// <summary>
        /// 点击了上一页下一页
        /// </summary>
        public event PageClick PageClickEvent;
        /// <summary>
        /// Raised after the pager has already rebound the grid to the previous or next page.
        /// </summary>
        public delegate void PageClick();

        /// <summary>
        /// Page
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// 状态 0已选择 1被选中 2可选择
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 配置
        /// </summary>
        private FunctionControlConfigViewModel configData = new FunctionControlConfigViewModel();
        /// <summary>
        /// 配置文件的临时副本
        /// </summary>
        private FunctionControlConfigViewModel configDataTemp = new FunctionControlConfigViewModel();
        /// <summary>
        /// 选中的Label
        /// </summary>
        private List<Label> selectLabel = new List<Label>();
        /// <summary>
        /// 选中格子的
        /// </summary>
        private List<Tuple<int, int>> xy = new List<Tuple<int, int>>();
        /// <summary>
        /// 设置面板的布局
        /// </summary>
        /// <param name="page">有几页</param>
        /// <param name="row">几行</param>
        /// <param name="col">几列</param>
        public void SetPanel(int page, int row, int col)
        {
            // Out-of-range values (each must be 1 to 9) make the whole call a no-op. The layout is
            // adjusted in three passes, pages, rows, columns, each either deleting cells outside
            // the new bounds or adding default cells for positions that have no record yet.
            if (page <= 9 && page >= 1 && row <= 9 && row >= 1 && col <= 9 && col >= 1)
            {
                // Shrinking pages deletes every cell on the dropped pages; growing adds a full
                // new-row by new-col grid for each new page.
                if (configDataTemp.page > page)
                {
                    //当前页面数比要设置的页面大
                    configDataTemp.data.RemoveAll(s => s.page > page);
                }
                else
                {
                    //当前页面数比要设置的页面小, 添加新的数据
                    for (var i = configDataTemp.page + 1; i <= page; i++)
                    {
                        for (var x = 0; x < row; x++)
                        {
                            for (var y = 0; y < col; y++)
                            {
                                // The existence check keeps a position from getting a second
                                // record when a later pass covers the same cell again.
                                if (configDataTemp.data.Where(s => s.page == i && s.row == x && s.col == y).Count() == 0)
                                {
                                    configDataTemp.data.Add(getDefaultConfigData(i, x, y));
                                }
                            }
                        }
                    }
                }
                // Row removal runs over all pages; growth adds rows from the old row count up to
                // the new one on every page, so pages added above are skipped by the existence
                // test. Example: 2 pages of 3x3 to 3 pages of 4x2 adds all 8 cells of page 3, then
                // row 3 columns 0-1 on pages 1 and 2, then the column pass deletes column 2
                // everywhere.
                if (configDataTemp.row > row)
                {
                    //当前行数比要设置的行数大
                    configDataTemp.data.RemoveAll(s => s.row >= row);
                }
                else
                {
                    //当前行数比要设置的行数小, 添加新的数据
                    for (var i = 1; i <= page; i++)
                    {
                        for (var x = configDataTemp.row; x < row; x++)
                        {
                            for (var y = 0; y < col; y++)
                            {
                                if (configDataTemp.data.Where(s => s.page == i && s.row == x && s.col == y).Count() == 0)
                                {
                                    configDataTemp.data.Add(getDefaultConfigData(i, x, y));
                                }
                            }
                        }
                    }
                }
                // Column growth adds the new columns for every row 0 to row-1 of every page;
                // removal again covers all pages.
                if (configDataTemp.col > col)
                {
                    //当前列数比要设置的列数大
                    configDataTemp.data.RemoveAll(s => s.col >= col);
                }
                else
                {
                    //当前列数比要设置的列数小, 添加新的数据
                    for (var i = 1; i <= page; i++)
                    {
                        for (var x = 0; x < row; x++)
                        {
                            for (var y = configDataTemp.col; y < col; y++)
                            {
                                if (configDataTemp.data.Where(s => s.page == i && s.row == x && s.col == y).Count() == 0)
                                {
                                    configDataTemp.data.Add(getDefaultConfigData(i, x, y));
                                }
                            }
                        }
                    }
                }
                // The stored sizes change only after the three passes, because the loops above
                // start from the old page, row and column counts.
                configDataTemp.page = page;
                configDataTemp.row = row;
                configDataTemp.col = col;
                // Init redraws the grid; the current page is kept when it still exists.
                Init(configDataTemp);
            }
        }
        /// <summary>
        /// Each selected Label is matched to its cell record by its grid row and column on the
        /// current page; Labels with no record are skipped. An empty selection does nothing;
        /// otherwise the selection is cleared and the grid rebuilt.
        /// </summary>
        public void SetFontSize(int fontSize)
        {
            if (selectLabel.Count < 1)
            {
                return;
            }
            foreach (var lb in selectLabel)
            {
                // Throughout this class x is a grid row and y a grid column.
                var x = Grid.GetRow(lb);
                var y = Grid.GetColumn(lb);
                var data = configDataTemp.data.Where(s => s.row == x && s.col == y && s.page == pageIndex).FirstOrDefault();
                if (data != null)
                {
                    data.fontSize = fontSize;
                }
            }
            selectLabel.Clear();
            Init(configDataTemp);
        }
        //设置背景颜色
        public void SetBackground(string color)
        {
            if (selectLabel.Count < 1)
            {
                return;
            }
            foreach (var lb in selectLabel)
            {
                var x = Grid.GetRow(lb);
                var y = Grid.GetColumn(lb);
                var data = configDataTemp.data.Where(s => s.row == x && s.col == y && s.page == pageIndex).FirstOrDefault();
                if (data != null)
                {
                    // The colour string is stored as given and parsed later by ColorConverter in
                    // BindData, so it must be in a form that converter accepts, such as "#6fa6bb".
                    data.background = color;
                }
            }
            selectLabel.Clear();
            Init(configDataTemp);
        }
        /// <summary>
        /// 清除边框高亮
        /// </summary>
        public void ClearLabelBorder()
        {
            // Resets every Label in gdMain, selected or not, to the unselected white 1-pixel
            // border and empties the selection; the pager panel is not a Label and is left alone.
            foreach (var item in gdMain.Children)
            {
                if (item is Label l)
                {
                    l.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                    l.BorderThickness = new Thickness(1, 1, 1, 1);
                }
            }
            selectLabel.Clear();
        }
        /// <summary>
        /// 合并
        /// </summary>
        public void Merge()
        {
            // Needs at least two selected Labels and the xy corners stored by the last
            // multi-select click. First every selected merged cell is split back into 1x1 cells;
            // for the cells the split uncovered, plain Labels with no Tag are added to gdMain so
            // the rectangle test below can find and select them before the grid is redrawn.
            if (selectLabel.Count < 2)
            {
                return;
            }
            List<Label> newLabels = new List<Label>();
            foreach (var lb in selectLabel)
            {
                var lbList = Split(lb);
                // Spans are reset after Split has read them, so the original Label now covers only
                // its own top-left cell.
                Grid.SetColumnSpan(lb, 1);
                Grid.SetRowSpan(lb, 1);
                if (lbList != null)
                {
                    foreach (var item in lbList)
                    {
                        // The first entry from Split is the Label's own top-left cell, which
                        // already has a Label, so only the other cells get new ones.
                        if (item.col != Grid.GetColumn(lb) || item.row != Grid.GetRow(lb))
                        {
                            //新建Label
                            Label newLb = new Label()
                            {
                                Name = $"label_{item.row}_{item.col}",
                                Tag = null,
                            };
                            gdMain.Children.Add(newLb);
                            Grid.SetRow(newLb, item.row);
                            Grid.SetColumn(newLb, item.col);
                            Grid.SetRowSpan(newLb, 1);
                            Grid.SetColumnSpan(newLb, 1);
                            configDataTemp.data.Add(getDefaultConfigData(pageIndex, item.row, item.col));
                            newLabels.Add(newLb);
                        }
                    }
                }
            }
            foreach (var lb in newLabels)
            {
                SelectLabelBorder(lb);
            }
            // The selection is rebuilt from the rectangle alone: every Label whose start cell lies
            // between xy[0] and xy[1] is selected, including the new ones.
            selectLabel.Clear();
            selectLabelBorder(xy[0], xy[1]);
            foreach (var lb in selectLabel)
            {
                var tempX = Grid.GetRow(lb);
                var tempY = Grid.GetColumn(lb);
                // Every selected cell except the top-left corner loses its record, so after the
                // rebuild it is covered by the merged cell instead of drawn as its own Label.
                if (tempX != xy[0].Item1 || tempY != xy[0].Item2)
                {
                    configDataTemp.data.RemoveAll(s => s.col == tempY && s.row == tempX && s.page == pageIndex);
                }
            }
            selectLabel.Clear();
            var data = configDataTemp.data.Where(s => s.row == xy[0].Item1 && s.col == xy[0].Item2 && s.page == pageIndex).FirstOrDefault();
            // When no record exists at the top-left corner the merge is refused with a message,
            // and all selection state, including xy, is reset.
            if (data == null)
            {
                new SimpleReminder("不符合合并的条件.", 3).ShowDialog();
                selectLabel.Clear();
                ClearLabelBorder();
                xy = new List<Tuple<int, int>>();
                return;
            }
            // Spans come from the inclusive corners; e.g. xy (1,0) to (2,2) gives rowSpan 2 and
            // colSpan 3.
            data.rowSpan = xy[1].Item1 - xy[0].Item1 + 1;
            data.colSpan = xy[1].Item2 - xy[0].Item2 + 1;
            Init(configDataTemp);
        }
        /// <summary>
        /// 拆分
        /// </summary>
        public void Split()
        {
            // Only a single selected Label can be split; a 1x1 Label passes through Split
            // unchanged, while a merged one gets default records for its other cells, which Init
            // then draws as separate Labels.
            if (selectLabel.Count != 1)
            {
                return;
            }
            var lb = selectLabel[0];
            Split(lb);
            selectLabel.Clear();
            Init(configDataTemp);
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            selectLabel.Clear();
            // Both the base config and the working copy are replaced by the default layout from
            // PublicTool; the global config and the saved file stay as they are until Save.
            configData = PublicTool.GetDefaultFunctionControlConfig();
            configDataTemp = configData.Clone();
            Init(configDataTemp);
        }
        //保存
        public int Save()
        {
            // Serializes the working copy with Json.NET and overwrites
            // Config/User/FunctionControlConfig.json under the application base directory.
            string configJson = Newtonsoft.Json.JsonConvert.SerializeObject(configDataTemp);
            System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "/Config/User/FunctionControlConfig.json", configJson);
            // Deserializing the same JSON gives the global config its own objects, so later edits
            // to configDataTemp do not reach it before the next Save.
            Public.functionContolConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<FunctionControlConfigViewModel>(configJson);
            // Returns 1 whenever the write completes; a failed write throws from File.WriteAllText
            // instead of returning a code.
            return 1;
        }
        public int GetTemplate()
        {
            // Fetches the server template with arguments 1 and true; it counts as found only when
            // code is "0" and the first list entry is non-blank text.
            var rt = new FastFoodService().GetFunctionControlConfig(1, true);
            if (rt != null && rt.code == "0" && rt.list != null && rt.list.Count > 0 && rt.list[0].Trim() != "")
            {
                selectLabel.Clear();
                // The template replaces only the working copy and the selection; configData and
                // the saved file stay as they were.
                configDataTemp = Newtonsoft.Json.JsonConvert.DeserializeObject<FunctionControlConfigViewModel>(rt.list[0]);
                // When Public.IsOpenDeposit is 0, the first cells bound to function codes "17" and
                // "18" are turned back into blank default cells (background "#6fa6bb", size 18, no
                // function, no names); their position and spans stay.
                if (Public.IsOpenDeposit == 0)
                {
                    var cz = configDataTemp.data.Where(s => s.data == "17").FirstOrDefault();
                    if (cz != null)
                    {
                        cz.background = "#6fa6bb";
                        cz.fontSize = 18;
                        cz.pluginName = "";
                        cz.command = "";
                        cz.data = "";
                        cz.viewName = "";
                        cz.viewName_cht = "";
                        cz.viewName_en = "";
                        cz.viewName_other = "";
                        cz.viewName_zh = "";
                    }
                    cz = configDataTemp.data.Where(s => s.data == "18").FirstOrDefault();
                    if (cz != null)
                    {
                        cz.background = "#6fa6bb";
                        cz.fontSize = 18;
                        cz.pluginName = "";
                        cz.command = "";
                        cz.data = "";
                        cz.viewName = "";
                        cz.viewName_cht = "";
                        cz.viewName_en = "";
                        cz.viewName_other = "";
                        cz.viewName_zh = "";
                    }
                }
                // Likewise the first cells bound to "19" and "20" are blanked when a first
                // electronic scale entry exists and its electronicscalebrand is not 1.
                if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0 && Public.gElectronicScaleCls[0].electronicscalebrand != 1)
                {
                    var cz = configDataTemp.data.Where(s => s.data == "19").FirstOrDefault();
                    if (cz != null)
                    {
                        cz.background = "#6fa6bb";
                        cz.fontSize = 18;
                        cz.pluginName = "";
                        cz.command = "";
                        cz.data = "";
                        cz.viewName = "";
                        cz.viewName_cht = "";
                        cz.viewName_en = "";
                        cz.viewName_other = "";
                        cz.viewName_zh = "";
                    }
                    cz = configDataTemp.data.Where(s => s.data == "20").FirstOrDefault();
                    if (cz != null)
                    {
                        cz.background = "#6fa6bb";
                        cz.fontSize = 18;
                        cz.pluginName = "";
                        cz.command = "";
                        cz.data = "";
                        cz.viewName = "";
                        cz.viewName_cht = "";
                        cz.viewName_en = "";
                        cz.viewName_other = "";
                        cz.viewName_zh = "";
                    }
                }
                Init(configDataTemp);
                // Returns 1 after drawing the template, or 0 when the service gave nothing usable,
                // in which case the grid and working copy are unchanged.
                return 1;
            }
            return 0;
        }
        public int SavaTemplate()
        {
            // The layout is saved locally first and the same working copy is then uploaded with
            // arguments 1 and true. Result codes: 1 both saved, 2 saved locally but the service
            // returned null or a code other than "0", 0 when Save did not report 1.
            if (Save() == 1)
            {
                var rt = new FastFoodService().UpdateFunctionControlConfig(1, Newtonsoft.Json.JsonConvert.SerializeObject(configDataTemp), true);
                if (rt != null && rt.code == "0")
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            return 0;
        }
        /// <summary>
        /// 绑定功能
        /// </summary>
        /// <param name="tag"></param>
        public int BindFunction(string tag)
        {
            // Needs exactly one selected Label with a record on the current page; otherwise
            // returns 0 and changes nothing.
            var data = getSelectConfigData();
            if (data == null)
            {
                return 0;
            }
            data.pluginName = "functionControl";
            data.data = tag;
            // The display name is the resource text for a known two-digit code, or the tag itself
            // when getLabelName has no case for it; command and the per-language names are left as
            // they were.
            data.viewName = getLabelName(tag);
            // Only the selected Label's text is updated; the grid is not rebuilt, so the selection
            // stays in place.
            selectLabel[0].Content = data.viewName;
            return 1;
        }
        /// <summary>
        /// 解除绑定
        /// </summary>
        public int UnBindFunction()
        {
            var data = getSelectConfigData();
            if (data == null)
            {
                return 0;
            }
            data.pluginName = "";
            data.command = "";
            data.data = "";
            // The cell keeps its position, spans, colour and font; only the binding and all five
            // names are cleared.
            data.viewName = data.viewName_cht = data.viewName_en = data.viewName_other = data.viewName_zh = "";
            selectLabel[0].Content = "";
            return 1;
        }
        /// <summary>
        /// 设置显示名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetViewName(string value)
        {
            // Returns 0 unless exactly one selected Label has a record on the current page.
            var data = getSelectConfigData();
            if (data == null)
            {
                return 0;
            }
            // The Label shows the base name only where BindData would: when multilingual mode is
            // off, or when the current language's own name is empty; otherwise the localized name
            // keeps showing and only the record changes.
            data.viewName = value;
            //优先原语种
            if (Public.multilingual == 0)
            {
                selectLabel[0].Content = value;
            }
            else if (Public.LanguageId == "1")
            {
                if (string.IsNullOrEmpty(data.viewName_zh))
                {
                    selectLabel[0].Content = value;
                }
            }
            else if (Public.LanguageId == "2")
            {
                if (string.IsNullOrEmpty(data.viewName_cht))
                {
                    selectLabel[0].Content = value;
                }
            }
            else if (Public.LanguageId == "3")
            {
                if (string.IsNullOrEmpty(data.viewName_en))
                {
                    selectLabel[0].Content = value;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(data.viewName_other))
                {
                    selectLabel[0].Content = value;
                }
            }
            return 1;
        }
        /// <summary>
        /// 设置显示名称
        /// </summary>
        /// <param name="zh"></param>
        /// <param name="cht"></param>
        /// <param name="en"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public int SetViewName(string zh, string cht, string en, string other)
        {
            var data = getSelectConfigData();
            if (data == null)
            {
                return 0;
            }
            data.viewName_zh = zh;
            data.viewName_cht = cht;
            data.viewName_en = en;
            data.viewName_other = other;
            // LanguageId picks which of the four names to show, the same mapping as BindData: "1"
            // zh, "2" cht, "3" en, anything else other.
            if (Public.LanguageId == "1")
            {
                selectLabel[0].Content = data.viewName_zh;
            }
            else if (Public.LanguageId == "2")
            {
                selectLabel[0].Content = data.viewName_cht;
            }
            else if (Public.LanguageId == "3")
            {
                selectLabel[0].Content = data.viewName_en;
            }
            else
            {
                selectLabel[0].Content = data.viewName_other;
            }
            //如果此时显示的文本为空，就显示原语言
            if (selectLabel[0].Content.ToString() == "")
            {
                selectLabel[0].Content = data.viewName;
            }
            return 1;
        }
        /// <summary>
        /// 已选择的ViewModel
        /// </summary>
        public FunctionControlConfigViewModel FunctionControlData
        {
            get
            {
                // Returns the working copy itself, the object that the editing methods change and
                // Save writes.
                return configDataTemp;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="config"></param>
        private void Init(FunctionControlConfigViewModel config)
        {
            // The grid structure is rebuilt from scratch: children and all row and column
            // definitions are removed before new ones are added.
            if (gdMain.Children.Count > 0)
            {
                gdMain.Children.RemoveRange(0, gdMain.Children.Count);
            }
            if (gdMain.RowDefinitions.Count > 0)
            {
                gdMain.RowDefinitions.RemoveRange(0, gdMain.RowDefinitions.Count);
            }
            if (gdMain.ColumnDefinitions.Count > 0)
            {
                gdMain.ColumnDefinitions.RemoveRange(0, gdMain.ColumnDefinitions.Count);
            }
            // Columns get a fixed pixel width of ActualWidth / col, e.g. 600 / 4 = 150; rows keep
            // the default star height and share the available height. If ActualWidth is still 0,
            // every column is 0 wide.
            double width = this.ActualWidth / config.col;
            for (var x = 0; x < config.row; x++)
            {
                RowDefinition row = new RowDefinition();
                gdMain.RowDefinitions.Add(row);
                for (var y = 0; y < config.col; y++)
                {
                    ColumnDefinition col = new ColumnDefinition()
                    {
                        Width = new GridLength(width)
                    };
                    gdMain.ColumnDefinitions.Add(col);
                }
            }
            // A paged layout gets one more 30-pixel row at index config.row, which BindData fills
            // with the pager.
            if (config.page > 1)
            {
                //最后一行
                RowDefinition row = new RowDefinition()
                {
                    Height = new GridLength(30)
                };
                gdMain.RowDefinitions.Add(row);
                for (var y = 0; y < config.col; y++)
                {
                    ColumnDefinition col = new ColumnDefinition()
                    {
                        Width = new GridLength(width)
                    };
                    gdMain.ColumnDefinitions.Add(col);
                }
            }
            // The current page is kept when it still exists; when the layout now has fewer pages,
            // page 1 is shown.
            BindData(pageIndex > config.page ? 1 : pageIndex);
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="page"></param>
        private void BindData(int page)
        {
            // Out-of-range pages wrap around: below 1 goes to the last page, above the page count
            // goes to page 1. With 3 pages, Previous on page 1 calls BindData(0) and shows page 3;
            // Next on page 3 calls BindData(4) and shows page 1.
            pageIndex = page;
            if (page < 1)
            {
                pageIndex = configDataTemp.page;
            }
            if (page > configDataTemp.page)
            {
                pageIndex = 1;
            }
            // Only the children are cleared here, because the pager calls BindData directly and
            // the row and column definitions built by Init stay valid.
            gdMain.Children.Clear();
            var pageItems = configDataTemp.data.Where(s => s.page == pageIndex).ToList();
            if (pageItems != null && pageItems.Count > 0)
            {
                foreach (var item in pageItems)
                {
                    string viewName = "";
                    // An empty base name is filled from the function code and written back into
                    // the record, so it is kept by later saves; an empty code yields an empty
                    // name.
                    if (string.IsNullOrEmpty(item.viewName))
                    {
                        item.viewName = getLabelName(item.data);
                    }
                    //判断语种
                    if (Public.multilingual == 0)
                    {
                        viewName = item.viewName;
                    }
                    else if (Public.LanguageId == "1")
                    {
                        viewName = item.viewName_zh;
                    }
                    else if (Public.LanguageId == "2")
                    {
                        viewName = item.viewName_cht;
                    }
                    else if (Public.LanguageId == "3")
                    {
                        viewName = item.viewName_en;
                    }
                    else
                    {
                        viewName = item.viewName_other;
                    }
                    //如果此时显示的文本为空，就显示原语言
                    if (string.IsNullOrEmpty(viewName))
                    {
                        viewName = item.viewName;
                    }
                    // Name encodes the start cell as label_row_col and is what selection uses to
                    // tell Labels apart; Tag carries the record. The background string must be one
                    // ColorConverter can parse, or building the Label throws.
                    Label lb = new Label()
                    {
                        Name = $"label_{item.row}_{item.col}",
                        Content = viewName,
                        Tag = item,
                        BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")),
                        FontSize = item.fontSize,
                        Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")),
                        Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.background)),
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                        BorderThickness = new Thickness(1, 1, 1, 1)
                    };
                    // Mouse and touch presses go to the same handler, which marks the event
                    // handled.
                    lb.MouseLeftButtonDown += Label_MouseLeftButtonUp;
                    lb.TouchDown += Label_MouseLeftButtonUp;
                    gdMain.Children.Add(lb);
                    // Position and spans come straight from the record, so a merged cell covers
                    // rowSpan by colSpan grid cells.
                    Grid.SetRow(lb, item.row);
                    Grid.SetColumn(lb, item.col);
                    Grid.SetRowSpan(lb, item.rowSpan);
                    Grid.SetColumnSpan(lb, item.colSpan);
                }
                // The pager is built only when the current page has at least one cell, because it
                // sits inside the pageItems check.
                if (configDataTemp.page > 1)
                {
                    //上一页下一页按钮
                    var sp = new StackPanel()
                    {
                        Height = 30,
                        Width = this.ActualWidth,
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                        Margin = new Thickness(0, 2, 0, 0)
                    };
                    var up = new System.Windows.Controls.Image()
                    {
                        Height = 30,
                        Width = 60,
                        Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left.png", UriKind.Relative))
                    };
                    // MouseDown and MouseUp only swap the arrow to and from its pressed image.
                    up.MouseDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left-on.png", UriKind.Relative));
                    };
                    up.MouseUp += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left.png", UriKind.Relative));
                    };
                    // Previous clears the selection, since its Labels belong to the page being
                    // left, then rebinds; the decrement may reach 0, which BindData wraps to the
                    // last page.
                    up.MouseLeftButtonDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        selectLabel.Clear();
                        BindData(--pageIndex);
                        if (PageClickEvent != null)
                        {
                            PageClickEvent();
                        }
                    };
                    // Touch does the same as the left mouse button.
                    up.TouchDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        selectLabel.Clear();
                        BindData(--pageIndex);
                        if (PageClickEvent != null)
                        {
                            PageClickEvent();
                        }
                    };
                    sp.Children.Add(up);
                    // The middle label fills the width left by the two 60-pixel arrows and shows
                    // current/total pages.
                    sp.Children.Add(new Label()
                    {
                        Height = 30,
                        Width = this.ActualWidth - 120,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                        Content = $"{pageIndex}/{configDataTemp.page}",
                        FontSize = 18,
                        FontWeight = FontWeights.Bold,
                        Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"))
                    });
                    var down = new System.Windows.Controls.Image()
                    {
                        Height = 30,
                        Width = 60,
                        Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right.png", UriKind.Relative)),
                    };
                    // Next may move past the last page, which BindData wraps to page 1.
                    down.MouseLeftButtonDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        selectLabel.Clear();
                        BindData(++pageIndex);
                        if (PageClickEvent != null)
                        {
                            PageClickEvent();
                        }
                    };
                    down.TouchDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        selectLabel.Clear();
                        BindData(++pageIndex);
                        if (PageClickEvent != null)
                        {
                            PageClickEvent();
                        }
                    };
                    down.MouseDown += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right-on.png", UriKind.Relative));
                    };
                    down.MouseUp += (s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right.png", UriKind.Relative));
                    };
                    sp.Children.Add(down);
                    gdMain.Children.Add(sp);
                    // The pager sits in the extra row Init adds after the last cell row and spans
                    // all cell columns.
                    Grid.SetRow(sp, configDataTemp.row);
                    Grid.SetColumn(sp, 0);
                    Grid.SetRowSpan(sp, 1);
                    Grid.SetColumnSpan(sp, configDataTemp.col);
                }
            }
        }
        /// <summary>
        /// 点击Lable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            //阻止向父级传递事件
            if (e != null)
            {
                e.Handled = true;
            }
            // What a click does depends on State: 0 ignores it, 1 builds a layout selection of one
            // Label or the rectangle between two, and any other value selects a single Label for
            // function binding.
            if (sender is Label lb)
            {
                if (State == 0)
                {
                    //已选择的状态下 不做任何事情
                    return;
                }
                else if (State == 1)
                {
                    if (selectLabel.Count < 2)
                    {
                        // Labels are compared by their label_row_col Name; clicking the only
                        // selected Label again deselects it.
                        if (selectLabel.Count == 1 && selectLabel[0].Name == lb.Name)
                        {
                            //存在一个 且是当前点击的
                            CancelSelectLabelBorder(selectLabel[0]);
                            FunctionCancelSelect?.Invoke();
                        }
                        else
                        {
                            // A second distinct Label turns the selection into a rectangle: getXY
                            // finds its corners, every Label starting inside it is highlighted and
                            // added, and the corners are kept in xy for Merge.
                            SelectLabelBorder(lb);
                            if (selectLabel.Count > 1)
                            {
                                xy = getXY();
                                selectLabelBorder(xy[0], xy[1]);
                                FunctionMoreSelect?.Invoke(xy[0], xy[1]);
                            }
                            else
                            {
                                // With a single Label selected, its start cell, font size and
                                // whether it spans more than one cell are reported.
                                var x = Grid.GetRow(lb);
                                var y = Grid.GetColumn(lb);
                                FunctionSelect?.Invoke(new Tuple<int, int>(x, y), (int)lb.FontSize, Grid.GetRowSpan(lb) + Grid.GetColumnSpan(lb) > 2 ? true : false);
                            }
                        }
                    }
                    else
                    {
                        //存在两个了 清除,增加一个
                        ClearLabelBorder();
                        // Reached whenever the selection already holds two or more Labels, which
                        // includes a finished rectangle, so the next click always starts a new
                        // single selection.
                        SelectLabelBorder(lb);
                        var x = Grid.GetRow(lb);
                        var y = Grid.GetColumn(lb);
                        FunctionSelect?.Invoke(new Tuple<int, int>(x, y), (int)lb.FontSize, Grid.GetRowSpan(lb) + Grid.GetColumnSpan(lb) > 2 ? true : false);
                    }
                }
                else
                {
                    //选择了某一个功能
                    ClearLabelBorder();
                    SelectLabelBorder(lb);
                    // Tag is null for the temporary Labels from Merge, so subscribers must accept
                    // null.
                    SelectOneFunction?.Invoke(lb.Tag != null ? lb.Tag as FunctionControlConfigDataViewModel : null);
                }
            }
        }
        /// <summary>
        /// 获取选中的两个Label
        /// </summary>
        /// <returns></returns>
        private List<Tuple<int, int>> getXY()
        {
            // Uses only the first two selected Labels, with their start cells and spans.
            int x1 = Grid.GetRow(selectLabel[0]), y1 = Grid.GetColumn(selectLabel[0]), x1Span = Grid.GetRowSpan(selectLabel[0]), y1Span = Grid.GetColumnSpan(selectLabel[0]),
            x2 = Grid.GetRow(selectLabel[1]), y2 = Grid.GetColumn(selectLabel[1]), x2Span = Grid.GetRowSpan(selectLabel[1]), y2Span = Grid.GetColumnSpan(selectLabel[1]);
            // Orders the two so the first starts earlier in row-major order: an upper row, or the
            // same row further left.
            if (x1 > x2 || (x1 == x2 && y1 > y2))
            {
                int tempX = x1, tempY = y1, tempL = x1Span, tempRow = y1Span;
                x1 = x2;
                y1 = y2;
                x1Span = x2Span;
                y1Span = y2Span;
                x2 = tempX;
                y2 = tempY;
                x2Span = tempL;
                y2Span = tempRow;
            }
            // If the upper Label still lies to the right, the columns are swapped so the first
            // corner is top-left, and the right edge then comes from the upper Label's column
            // span. Example: upper (0,3) 1x2 and lower (2,1) 1x1 give corners (0,1) and (2,4).
            if (y1 > y2)
            {
                //确保起始位置 一定在结束位置左上角外
                var temp = y1;
                y1 = y2;
                y2 = temp;
                x2 += (x2Span - 1);
                y2 += (y1Span - 1);
            }
            else
            {
                // Otherwise the second Label's spans give the bottom-right; e.g. (1,0) and (2,2)
                // with rowSpan 2 give corners (1,0) and (3,2).
                x2 += (x2Span - 1);
                y2 += (y2Span - 1);
            }
            return new List<Tuple<int, int>>() { new Tuple<int, int>(x1, y1), new Tuple<int, int>(x2, y2) };
        }
        /// <summary>
        /// 选中所有格子
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void selectLabelBorder(Tuple<int, int> x, Tuple<int, int> y)
        {
            // Selects every Label whose start cell lies inside the inclusive rectangle; spans are
            // not considered, and non-Label children such as the pager are skipped.
            foreach (var item in gdMain.Children)
            {
                if (item is Label l)
                {
                    var startRow = Grid.GetRow(l);
                    var startCol = Grid.GetColumn(l);
                    if (startRow >= x.Item1 && startCol >= x.Item2 && startRow <= y.Item1 && startCol <= y.Item2)
                    {
                        SelectLabelBorder(l);
                    }
                }
            }
        }
        /// <summary>
        /// 选中格子
        /// </summary>
        /// <param name="lb"></param>
        private void SelectLabelBorder(Label lb)
        {
            // Highlights with a dark 2-pixel border; the Name check keeps a position from being
            // added twice, even by a different Label object with the same label_row_col Name.
            lb.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#19566E"));
            lb.BorderThickness = new Thickness(2, 2, 2, 2);
            if (selectLabel.Where(s => s.Name == lb.Name).Count() < 1)
            {
                selectLabel.Add(lb);
            }
        }
        /// <summary>
        /// 取消选中格子
        /// </summary>
        /// <param name="lb"></param>
        private void CancelSelectLabelBorder(Label lb)
        {
            // Restores the white 1-pixel border and removes this exact Label object from the
            // selection.
            lb.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            lb.BorderThickness = new Thickness(1, 1, 1, 1);
            selectLabel.Remove(lb);
        }
        /// <summary>
        /// 获取功能名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string getLabelName(string key)
        {
            // Maps the two-digit function codes "00" to "20" to application resource strings; any
            // other key, including an empty one, is returned unchanged. A missing resource makes
            // FindResource throw.
            switch (key)
            {
                case "00":
                    return Application.Current.FindResource("str_Quantity").ToString();
                case "01":
                    return Application.Current.FindResource("m_0").ToString();
                case "02":
                    return Application.Current.FindResource("str_Coupon").ToString();
                case "03":
                    return Application.Current.FindResource("str_Reprint").ToString();
                case "04":
                    return Application.Current.FindResource("str_PlaceOrder").ToString();
                case "05":
                    return Application.Current.FindResource("str_GetbillOrder").ToString();
                case "06":
                    return Application.Current.FindResource("str_Deleteorder1").ToString();
                case "07":
                    return Application.Current.FindResource("str_Writeoff").ToString();
                case "08":
                    return Application.Current.FindResource("m_1").ToString();
                case "09":
                    return Application.Current.FindResource("m_3").ToString();
                case "10":
                    return Application.Current.FindResource("m_2").ToString();
                case "11":
                    return Application.Current.FindResource("str_Gift").ToString();
                case "12":
                    return Application.Current.FindResource("str_halfprice").ToString();
                case "13":
                    return Application.Current.FindResource("discount_2").ToString();
                case "14":
                    return Application.Current.FindResource("str_refund").ToString();
                case "15":
                    return Application.Current.FindResource("str_Recharge").ToString();
                case "16":
                    return Application.Current.FindResource("m_202106071102").ToString();
                case "17":
                    return Application.Current.FindResource("m_202111151010").ToString();
                case "18":
                    return Application.Current.FindResource("m_202111151012").ToString();
                case "19":
                    return Application.Current.FindResource("m_202206271008").ToString();
                case "20":
                    return Application.Current.FindResource("m_202206271009").ToString();
            }
            return key;
        }
        /// <summary>
        /// 获取默认的按钮功能数据
        /// </summary>
        /// <param name="page"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private FunctionControlConfigDataViewModel getDefaultConfigData(int page, int row, int col)
        {
            // A blank 1x1 cell: background "#6fa6bb", font size 18, no function and empty names;
            // GetTemplate blanks cells to the same values.
            return new FunctionControlConfigDataViewModel()
            {
                background = "#6fa6bb",
                col = col,
                colSpan = 1,
                fontSize = 18,
                page = page,
                row = row,
                rowSpan = 1,
                pluginName = "",
                command = "",
                data = "",
                viewName = "",
                viewName_cht = "",
                viewName_en = "",
                viewName_other = "",
                viewName_zh = "",
            };
        }
        /// <summary>
        /// Unmerges one Label's cell in the data only: returns null for a 1x1 Label, otherwise
        /// resets its record to 1x1, adds a default record for every other cell it covered, and
        /// returns the covered coordinates with the top-left first. Example: a 2x2 Label at (1,2)
        /// yields (1,2), (1,3), (2,2), (2,3). Callers redraw or add Labels themselves.
        /// </summary>
        private List<FunctionControlConfigDataViewModel> Split(Label lb)
        {
            //做拆分
            var tempX = Grid.GetRow(lb);
            var tempY = Grid.GetColumn(lb);
            var rowSpan = Grid.GetRowSpan(lb);
            var colSpan = Grid.GetColumnSpan(lb);
            // A span sum below 3 means 1x1; 1x2 or 2x1 already give 3.
            if (rowSpan + colSpan < 3)
            {
                return null;
            }
            //重设现存的数据
            List<FunctionControlConfigDataViewModel> result = new List<FunctionControlConfigDataViewModel>();
            // First throws if the current page has no record at the Label's start cell.
            var firstData = configDataTemp.data.Where(s => s.row == tempX && s.col == tempY && s.page == pageIndex).First();
            firstData.rowSpan = 1;
            firstData.colSpan = 1;
            // Result entries carry only row and column; they are coordinates, not records stored
            // in the config.
            result.Add(new FunctionControlConfigDataViewModel() { row = firstData.row, col = firstData.col });
            for (int x = tempX; x < tempX + rowSpan; x++)
            {
                for (int y = tempY; y < tempY + colSpan; y++)
                {
                    if (firstData.row != x || firstData.col != y)
                    {
                        configDataTemp.data.Add(getDefaultConfigData(pageIndex, x, y));
                        result.Add(new FunctionControlConfigDataViewModel() { row = x, col = y });
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获取选中的ConfigData
        /// </summary>
        /// <returns></returns>
        private FunctionControlConfigDataViewModel getSelectConfigData()
        {
            // Returns null unless exactly one Label is selected; the record is looked up by that
            // Label's start cell on the current page, and null is returned when none exists.
            if (selectLabel.Count != 1)
            {
                return null;
            }
            var x = Grid.GetRow(selectLabel[0]);
            var y = Grid.GetColumn(selectLabel[0]);
            var data = configDataTemp.data.Where(s => s.row == x && s.col == y && s.page == pageIndex).FirstOrDefault();
            if (data != null)
            {
                return data;
            }
            return null;
        }
    }
}
