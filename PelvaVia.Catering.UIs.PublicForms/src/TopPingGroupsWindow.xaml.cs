/*
 * Runs a modal WPF picker in which a dish's unit, cooking practices, toppings with portion counts,
 * remarks and a free-text note are chosen. The constructor seeds the selections from the caller's
 * lists and the saved order line. LoadInfo then picks one of four layouts and fills paged tile
 * grids through the four Load methods. Tile, plus and minus handlers edit the selection lists
 * unitList, practiceList, toppingsList and remaksList together with the tile marks, while arrow
 * handlers move a page counter and rebuild one grid. btnSure_Click checks the group rules before
 * raising OnSuccessed with the lists, and btnCancel_Click raises it with emptied lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls.DishesCon;
using System.Windows.Media;
using System.Windows.Controls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// TopPingGroupsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TopPingGroupsWindow: Window
    {
        /// <summary>
        /// Page count of the topping grid. LoadIngredientInfo sets it from the tile count, and
        /// imIngredient_MouseLeftButtonDown reads it to wrap back to the first page after the last.
        /// </summary>
        int ingredientPages = 0;
        /// <summary>
        /// Zero-based topping page being shown. LoadIngredientInfo never resets it, so the first
        /// load uses 0 and every later rebuild keeps the page the arrow moved to.
        /// </summary>
        int currentPage = 0;
        /// <summary>
        /// Row count of the topping grid, chosen by LoadInfo as 2, 3 or 4 depending on which other
        /// sections are visible. It also fixes the tiles per page at 5*rows-1, for example 14 for 3
        /// rows.
        /// </summary>
        int ingredientRows = 0;
        /// <summary>
        /// Dish type id from the caller. LoadRemarkInfo compares it with each category's rcid to
        /// decide whose remark groups the dish uses.
        /// </summary>
        int dishtypeid = 0;
        /// <summary>
        /// Categories supplied by the caller. EchodisplayRemarks reads only element 0, while
        /// LoadRemarkInfo searches the whole list by rcid.
        /// </summary>
        List<reportcategory> dishSecendList;

        /// <summary>
        /// Units the dish is sold in. More than one unit, outside package mode, shows the unit row,
        /// and btnSure_Click then insists that one is chosen.
        /// </summary>
        List<MenuDishesPrice> dishUnitsList = new List<MenuDishesPrice>();
        /// <summary>
        /// Unit page count, set by LoadUnitInfo at four units per page.
        /// </summary>
        int unitPages = 0;
        /// <summary>
        /// Zero-based unit page. LoadUnitInfo shows units from index page*4 onward, so page 1 shows
        /// units 4 to 7.
        /// </summary>
        int unitcurrentPage = 0;

        /// <summary>
        /// Every practice of the dish as passed in. Entries flagged isChoice 1 seed practiceList,
        /// and PracticeOrder writes groupOrder onto these same objects while sorting.
        /// </summary>
        List<disheprice> dishPracticeList = new List<disheprice>();

        /// <summary>
        /// Remark paging state: page count, grid rows and current page. remarkPages above 1 is what
        /// makes the two remark arrows appear.
        /// </summary>
        int remarkPages = 0;
        int remarkRows = 0;
        /// <summary>
        /// Zero-based remark page. imRemark_MouseLeftButtonDown and imRemarkUp_MouseLeftButtonDown
        /// move it forward and back with wrap-around, and LoadRemarkInfo reads it to pick the
        /// slice.
        /// </summary>
        int remarkcurrentPage = 0;
        /// <summary>
        /// Hold flag passed out through OnSuccessed. btnSure_Click sets it to 1 when the hold
        /// remark is chosen in winfromType 1. In the other modes the hold goes to
        /// dishesEditorFromcls.dishesstatus instead, and this field is not set.
        /// </summary>
        int dengJiaoFlag = 0;

        /// <summary>
        /// Practice paging: page count, zero-based current page and grid rows, which LoadInfo sets
        /// to 1 or 2. Each page holds 5*rows-1 practices, so 4 with one row and 9 with two.
        /// </summary>
        int practicePages = 0;
        int practiceCurrentPage = 0;
        int practiceRows = 0;

        /// <summary>
        /// Groups of the toppings on show, appended by GetToppinggroupsList. btnSure_Click checks
        /// their selectflag and selectcount, and LoadIngredientInfo uses their backcolor to
        /// recolour tiles that are not sold out.
        /// </summary>
        List<Toppinggroups> toppinggroupslist = new List<Toppinggroups>();
        /// <summary>
        /// Chosen toppings, one entry per portion, so a topping taken twice appears twice. The
        /// entries are the same instances that the topping tiles carry in Tag, which lets Remove
        /// match them.
        /// </summary>
        List<Toppings> toppingsList = new List<Toppings>();
        /// <summary>
        /// Toppings offered for this dish, sorted by remarkid (the topping group id). The name
        /// differs from toppingsList by one letter: this list holds what can be picked, not what
        /// was picked.
        /// </summary>
        List<Toppings> toppingList = new List<Toppings>();
        /// <summary>
        /// Toppings the caller already chose. They are replayed only when the saved order line
        /// carries no toppings of its own.
        /// </summary>
        List<Toppings> chosenToppingsList = new List<Toppings>();
        /// <summary>
        /// One tile per entry of toppingList, in the same order and across all pages. The plus and
        /// tile handlers search it by tpid to update other tiles' counters and marks.
        /// </summary>
        List<IngredientControl> ingredientControlList = new List<IngredientControl>();

        /// <summary>
        /// Chosen unit. bdUnit_MouseLeftButtonDown keeps it at one entry at most by replacing the
        /// old unit, and it starts empty on every window.
        /// </summary>
        List<MenuDishesPrice> unitList = new List<MenuDishesPrice>();
        /// <summary>
        /// Tiles for every unit on every page, rebuilt by each LoadUnitInfo call. The unit handler
        /// searches it for the tile of the unit being replaced.
        /// </summary>
        List<IngredientOtherControl> unitControlList = new List<IngredientOtherControl>();

        /// <summary>
        /// Remark groups of the dish's category, taken over by LoadRemarkInfo. When it holds
        /// groups, remarks are shown, toggled and validated per group. When it is empty, the flat
        /// dictionaryList is shown instead and nothing is required.
        /// </summary>
        List<Remarkgroups> remarkgroups = new List<Remarkgroups>();
        /// <summary>
        /// Every remark tile on every page, including the hold tile. The remark handler searches it
        /// to clear the mark of a remark displaced in a one-of group.
        /// </summary>
        List<IngredientOtherControl> remarkControlList = new List<IngredientOtherControl>();
        /// <summary>
        /// Chosen remarks. The synthetic hold remark lives here too until btnSure_Click takes it
        /// out and turns it into a flag.
        /// </summary>
        List<Remarks> remaksList = new List<Remarks>();
        /// <summary>
        /// Flat remark list built from the caller's dictionary entries and sorted by remarkid. It
        /// is shown and toggled only when the dish's category has no remark groups.
        /// </summary>
        List<Remarks> dictionaryList = new List<Remarks>();
        /// <summary>
        /// Remark types whose backcolor colours the dictionary remark tiles, matched by remarkid.
        /// </summary>
        List<dictionaryTypeClass> remarkTypeList = new List<dictionaryTypeClass>();
        /// <summary>
        /// Topping ids and default flags for this dish. LoadIngredientInfo looks each tpid up in
        /// the shared topping list, and a null list is allowed and skipped.
        /// </summary>
        List<DishesTpid> dishToppingList = new List<DishesTpid>();

        /// <summary>
        /// All practice categories. LoadPracticeInfo copies them from getPracticeCategory on every
        /// call and uses them to order, colour and group the practice tiles.
        /// </summary>
        List<practiceCategoryClass> practiceCategoryGroups = new List<practiceCategoryClass>();
        /// <summary>
        /// Only the categories that occur among this dish's practices, filled once by
        /// InitPracticeGroups. btnSure_Click checks the required-group rules against this list.
        /// </summary>
        List<practiceCategoryClass> currentPracticeCategoryGroups = new List<practiceCategoryClass>();
        /// <summary>
        /// Practice tiles in PracticeOrder order, on all pages. The practice handler searches it
        /// for the tile of a displaced pick.
        /// </summary>
        List<IngredientOtherControl> practiceControlList = new List<IngredientOtherControl>();
        /// <summary>
        /// Chosen practices. It holds the same objects as dishPracticeList, so the practice
        /// handler's Remove can find them.
        /// </summary>
        List<disheprice> practiceList = new List<disheprice>();

        /// <summary>
        /// Grey used for the names of sold-out unit, practice and topping tiles.
        /// </summary>
        System.Windows.Media.Color color999999 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999");

        /// <summary>
        /// Beyond the layout chosen in the constructor, mode 1 turns a chosen hold into
        /// dengJiaoFlag. Modes 1 and 3 replay the saved remarks, mode 3 only when WinTypeI is 1.
        /// </summary>
        int winfromType = 0;//0：快餐界面，大类左边进入 1：打菜界面，名称下方修改 2：款台界面;3 打菜界面大类左侧修改

        /// <summary>
        /// Second mode flag. A value of 1 hides the temporary-note link and may move the topping
        /// area, while 0 adds the hold tile to grouped remarks.
        /// </summary>
        int WinTypeI = 0;

        /// <summary>
        /// Result callback: chosen unit, practices, toppings, remarks, temporary note text and hold
        /// flag, in that order. Both confirm and cancel raise it.
        /// </summary>
        public delegate void OnSuccessHandler(List<MenuDishesPrice> unitList, List<disheprice> practiceList, List<Toppings> toppingsList, List<Remarks> remaksList, string remarkStrTmp, int dengJiaoFlag);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Practice categories from the caller. LoadPracticeInfo copies this reference into
        /// practiceCategoryGroups before ordering the tiles.
        /// </summary>
        List<practiceCategoryClass> getPracticeCategory = new List<practiceCategoryClass>();
        MenuClass MenuClsTaoCcanMingXiTmp;// 套餐子菜套餐明细信息对象

        /// <summary>
        /// Only builds the XAML. No lists are supplied and no loader runs, so every grid stays as
        /// declared.
        /// </summary>
        public TopPingGroupsWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds the dialog from the caller's lists. Remark display is replayed before LoadInfo
        /// runs, so the remark tiles LoadInfo creates can already show their marks. RemarkList,
        /// RemarkTypeList, units and dishesDps are read for Count with no null check, so each must
        /// be non-null.
        /// </summary>
        public TopPingGroupsWindow(List<Toppings> chosentoppingslist, List<DishesTpid> tpidList, List<dictionary> RemarkList, List<dictionaryTypeClass> RemarkTypeList, List<practiceCategoryClass> getpracticeCategoryCls, int WinType, int winfrom, List<reportcategory> dishSecendListTmp, List<MenuDishesPrice> units, List<disheprice> dishesDps, int rcid, String dishName, MenuClass MenuClsTmp, bool btnCancelDisplay)
        {
            // Named controls such as gdIngredient, lblRemarkTmp and txtDishName exist only after
            // InitializeComponent, so it has to come before any of the layout code below.
            InitializeComponent();
            winfromType = winfrom;
            this.WinTypeI = WinType;
            // The saved order line. Its remark, remarkTemp, toppingsList, count, detailStatus and
            // packageZfFlag drive replay and layout, and they are read without a null check on the
            // object itself.
            this.MenuClsTaoCcanMingXiTmp = MenuClsTmp;
            this.getPracticeCategory = getpracticeCategoryCls;
            // When RemarkList is empty, dictionaryList stays an empty list. The remark panel then
            // has no fallback tiles.
            if (RemarkList.Count > 0)
            {
                // GetRemark turns the dictionary entries into Remarks. Sorting by remarkid puts
                // remarks of one type next to each other on the remark grid.
                dictionaryList = PublicClass.GetRemark(RemarkList).OrderBy(t => t.remarkid).ToList();
            }
            if (RemarkTypeList.Count > 0)
            {
                // With an empty type list, remarkTypeList stays empty, and every dictionary remark
                // tile falls back to the default green in LoadRemarkInfo.
                remarkTypeList = RemarkTypeList;
            }
            // Later code reads toppingsList.Count with no null check, so an empty list replaces a
            // null one here.
            if (MenuClsTaoCcanMingXiTmp.toppingsList == null)
            {
                MenuClsTaoCcanMingXiTmp.toppingsList = new List<Toppings>();
            }

            // winfromType values follow the field comment: 1 and 2 use the narrow right-margin
            // layout. Only 1 replays saved remarks on this branch.
            if (winfromType == 1 || winfromType == 2)//1：打菜界面，名称下方修改
            {
                // Thickness runs left, top, right, bottom, so this keeps the topping area 370
                // units clear of the window's right edge.
                gdIngredient.Margin = new Thickness(20, 80, 370, 10);
                if (WinTypeI == 1)
                {
                    lblRemarkTmp.Visibility = Visibility.Hidden;
                }
                if (winfromType == 1)
                {
                    this.EchodisplayRemarks(dishSecendListTmp);
                }
            }
            else
            {
                // For winfromType 0 and 3, the margin and the hidden temporary-note link apply
                // only when WinTypeI is 1. Otherwise the XAML layout stands.
                if (this.WinTypeI == 1)
                {
                    // A 427 left margin keeps the topping area clear of the window's left side in
                    // this layout.
                    gdIngredient.Margin = new Thickness(427, 77, 20, 10);
                    lblRemarkTmp.Visibility = Visibility.Hidden;
                    if (winfromType == 3)
                    {
                        this.EchodisplayRemarks(dishSecendListTmp);
                    }
                }
            }
            // Both are the caller's own list objects, not copies. Later writes to their items,
            // such as groupOrder in PracticeOrder, are visible to the caller.
            dishUnitsList = units;
            dishPracticeList = dishesDps;
            // Practices flagged isChoice == 1 start out selected. LoadPracticeInfo marks every
            // practice already in practiceList.
            if (dishPracticeList.Count > 0)
            {
                for (int m = 0; m < dishPracticeList.Count; m++)
                {
                    if (dishPracticeList[m].isChoice == 1)
                    {
                        // The same disheprice objects are added, not copies, so they match the
                        // tiles' Tag values when the practice handler removes them.
                        practiceList.Add(dishPracticeList[m]);
                    }
                }
            }
            dishtypeid = rcid;
            // The caller's category list. EchodisplayRemarks has already read its first element
            // when a replay ran above.
            dishSecendList = dishSecendListTmp;
            txtDishName.Text = dishName;
            // tpidList may be null. LoadIngredientInfo then leaves toppingList as it is, which on
            // a new window means no topping tiles.
            dishToppingList = tpidList;
            // Read for Count only when the saved line has no toppings, and any exception inside
            // LoadIngredientInfo is caught and logged there.
            chosenToppingsList = chosentoppingslist;

            // LoadInfo must run after every field above is set. It reads the units, practices,
            // toppings and the dish type id.
            LoadInfo();

            // TryFindResource returns null for a missing key, and ToString on null throws. The
            // resource key must therefore exist in the application resources.
            lblRemarkTmp.Content = System.Windows.Application.Current.TryFindResource("str_Addtemporarynotes").ToString() + ">";
            // Only the visibility changes. Hidden keeps the button's space in the layout, so the
            // other buttons stay in place either way.
            if (btnCancelDisplay)
            {
                btnCancel.Visibility = Visibility.Visible;
            }
            else
            {
                btnCancel.Visibility = Visibility.Hidden;
            }
            //临时备注开关
            if (Public.IsOpenCustomRemarks == 0)
            {
                // Collapsed here overrides the Hidden set earlier for WinTypeI 1, so the switch
                // decides in every mode, and the link also gives up its space.
                lblRemarkTmp.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 回显保留菜(大类左侧修改)和快餐大类左侧进入(格式：名称 保留菜)
        /// </summary>
        /// <param name="dishSecendListTmp"></param>
        private void EchodisplayRemarks(List<reportcategory> dishSecendListTmp)
        {
            // A held dish is replayed as the synthetic remark with dnid 9999. If dictionaryList
            // has no such entry, the same hold remark the remark panel builds is added instead.
            if (dishesEditorFromcls.dishesstatus == 1 || MenuClsTaoCcanMingXiTmp.detailStatus == 1)//保留菜
            {
                Remarks holdRemark = dictionaryList.Where(o => o.dnid == 9999).FirstOrDefault();
                if (holdRemark == null)
                {
                    holdRemark = new Remarks();
                    holdRemark.dnid = 9999;
                    // The hold's name is the localized str_Hold text, and btnSure_Click later
                    // finds the hold by comparing names with that same text.
                    holdRemark.dnname = System.Windows.Application.Current.TryFindResource("str_Hold").ToString();//保留菜式；
                    holdRemark.dnno = "";
                    holdRemark.remarkid = -1;
                }
                // The hold entry goes in before any named remark. RemarkOrder later places it
                // after the grouped remarks when its remarkid is not above 0, as for the one built
                // here.
                remaksList.Add(holdRemark);
            }
            // Records whether the current saved name was found inside a group, so the group loop
            // can stop after the first hit.
            bool dishesFlag = false;
            if (!String.IsNullOrEmpty(MenuClsTaoCcanMingXiTmp.remark))//备注
            {
                // Saved remarks are one string split on the full-width semicolon '；'. Each part is
                // matched by name against the available remarks.
                foreach (string RemarkTmp in MenuClsTaoCcanMingXiTmp.remark.Split('；'))
                {
                    // Example: a saved remark "A；B" is checked as "A" and then as "B", and each
                    // name adds at most one remark.
                    dishesFlag = false;
                    // Only the first category in dishSecendListTmp is searched, so the list must
                    // hold at least one element. When that category has remark groups, a name is
                    // matched inside the groups. Otherwise it is matched against the flat
                    // dictionary.
                    if (dishSecendListTmp[0].remarkgroups.Count > 0)
                    {
                        for (int n = 0; n < dishSecendListTmp[0].remarkgroups.Count; n++)
                        {
                            dishesFlag = false;
                            for (int p = 0; p < dishSecendListTmp[0].remarkgroups[n].remarks.Count; p++)
                            {
                                if (dishSecendListTmp[0].remarkgroups[n].remarks[p].dnname == RemarkTmp)
                                {
                                    // The group's own Remarks instance is added. It has the dnid
                                    // of the tile LoadRemarkInfo builds for it, so that tile shows
                                    // its check mark.
                                    remaksList.Add(dishSecendListTmp[0].remarkgroups[n].remarks[p]);
                                    dishesFlag = true;
                                    break;
                                }
                            }
                            // Matching stops at the first group that holds the name, so one saved
                            // name adds at most one remark.
                            if (dishesFlag)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // In the flat dictionary the first entry with a matching name wins. A name
                        // with no match is dropped silently.
                        for (int i = 0; i < dictionaryList.Count; i++)
                        {
                            if (dictionaryList[i].dnname == RemarkTmp)
                            {
                                // Adding the dictionary's own instance keeps the chosen entry and
                                // the tile's Tag identical, so a later tap on that tile can remove
                                // it.
                                remaksList.Add(dictionaryList[i]);
                                break;
                            }
                        }
                    }
                }
            }

            // The saved temporary note is copied into the label here. setLblRemarkNameVisible only
            // shows it once the window has loaded.
            if (!String.IsNullOrEmpty(MenuClsTaoCcanMingXiTmp.remarkTemp))//临时备注
            {
                // remarkTemp is copied as it is. Trimming happens only when the note dialog opens.
                lblRemarkContent.Text = MenuClsTaoCcanMingXiTmp.remarkTemp;
            }
            else
            {
                // An empty saved note clears the label, so btnSure_Click returns an empty note
                // unless the user types one.
                lblRemarkContent.Text = "";
            }
        }

        /// <summary>
        /// Validates in a fixed order: unit, then practices, then toppings, then remarks. The first
        /// failing rule shows a toast and stops. Only a full pass raises OnSuccessed and closes
        /// with DialogResult true.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // Both Click and TouchDown are wired to this handler. Marking the event handled keeps
            // one tap from being processed twice as touch and as promoted mouse input.
            if (e != null)
            {
                e.Handled = true;
            }
            // A unit choice is required only when the dish has more than one unit. With one unit
            // or none, unitList may stay empty.
            if (dishUnitsList.Count > 1 && spUnitInfo.Visibility == Visibility.Visible)
            {
                // unitList is never seeded from the saved line. With several units the user must
                // tap one on every opening, even if the line already had a unit.
                if (unitList.Count == 0)
                {
                    ToastControlsClass.makeText(gdIngredient, System.Windows.Application.Current.TryFindResource("str_Pleaseselectunit").ToString()).show();
                    return;
                }
            }

            // Practice rules are checked only when the practice panel is visible, which LoadInfo
            // sets when the dish has any practice.
            if (spPracticeInfo.Visibility == Visibility.Visible)
            {
                // PracticeCount is the number of picks in the group under test, PracticeFlag the
                // running pass result, and PracticeChoose whether any group is required
                // (choiceflag 1).
                int PracticeCount = 0;
                bool PracticeFlag = false;
                bool PracticeChoose = false;
                // With practice groups present but none marked choiceflag 1, any single practice
                // is enough. With no practices chosen, the dialog asks for one.
                if (currentPracticeCategoryGroups.Count > 0)
                {
                    // Only the groups that occur among this dish's practices are tested, as
                    // collected by InitPracticeGroups.
                    for (int m = 0; m < currentPracticeCategoryGroups.Count; m++)
                    {
                        if (currentPracticeCategoryGroups[m].choiceflag == 1)
                        {
                            PracticeChoose = true;
                            break;
                        }
                    }
                    if (!PracticeChoose)
                    {
                        if (practiceList.Count > 0)
                        {
                            PracticeFlag = true;
                        }
                        else
                        {
                            ToastControlsClass.makeText(gdIngredient, System.Windows.Application.Current.TryFindResource("str_Pleasechoosetypeofpractice").ToString()).show();
                            return;
                        }
                    }
                    else
                    {
                        if (PracticeChoose)
                        {
                            // Required groups are tested in list order. A group with choiceflag 1
                            // but a choicetype other than 0 or 1 is not tested by either branch.
                            for (int i = 0; i < currentPracticeCategoryGroups.Count; i++)
                            {
                                // Rule for choicetype 0 (single choice): the group passes when
                                // practiceList holds a practice with that groupid.
                                if (currentPracticeCategoryGroups[i].choiceflag == 1 && currentPracticeCategoryGroups[i].choicetype == 0)
                                {
                                    // The loop stops at the first pick belonging to the group, so
                                    // any one practice from the group satisfies a single-choice
                                    // group.
                                    for (int j = 0; j < practiceList.Count; j++)
                                    {
                                        if (practiceList[j].groupid == currentPracticeCategoryGroups[i].groupid)
                                        {
                                            PracticeFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            PracticeFlag = false;
                                        }
                                    }
                                    // On failure the loop breaks with PracticeFlag false, and the
                                    // check after the loop returns. Later groups are not reported.
                                    if (!PracticeFlag)
                                    {
                                        ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechoosepractice").ToString(), currentPracticeCategoryGroups[i].practicetypename)).show();
                                        break;
                                    }
                                }
                                else if (currentPracticeCategoryGroups[i].choiceflag == 1 && currentPracticeCategoryGroups[i].choicetype == 1)
                                {
                                    // Reset so that each multi-choice group is counted on its own.
                                    PracticeCount = 0;
                                    for (int k = 0; k < practiceList.Count; k++)
                                    {
                                        if (practiceList[k].groupid == currentPracticeCategoryGroups[i].groupid)
                                        {
                                            // The count covers every pick in the group, not just
                                            // the matched entry. Example: selectcount 2 with three
                                            // picks in the group gives 3, the flag stays false,
                                            // and the cap toast names 2.
                                            PracticeCount = practiceList.Where(t => t.groupid == currentPracticeCategoryGroups[i].groupid).ToList().Count;
                                            if (currentPracticeCategoryGroups[i].selectcount > 0)//多选有设置最多可选择的做法数
                                            {
                                                // Both bounds must hold, at least one pick and no
                                                // more than selectcount. Example: selectcount 3 with
                                                // 2 picks passes.
                                                if (PracticeCount > 0 && PracticeCount <= currentPracticeCategoryGroups[i].selectcount)
                                                {
                                                    PracticeFlag = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    PracticeFlag = false;
                                                }
                                            }
                                            else//多选无设置最多可选择的做法数
                                            {
                                                // With selectcount 0 or below there is no cap, and
                                                // any pick from the group passes.
                                                if (PracticeCount > 0)
                                                {
                                                    PracticeFlag = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    PracticeFlag = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            PracticeFlag = false;
                                        }
                                    }
                                    // A count of zero means nothing was picked, which shows the
                                    // "please choose" toast. A positive count with a false flag
                                    // means the cap was exceeded.
                                    if (PracticeCount == 0 && !PracticeFlag)
                                    {
                                        ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechoosepractice").ToString(), currentPracticeCategoryGroups[i].practicetypename)).show();
                                        break;
                                    }
                                    else if (PracticeCount > 0 && !PracticeFlag)
                                    {
                                        //做法不允许超过选定件数
                                        ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("Practiceisnotallowedtoexceed").ToString(), currentPracticeCategoryGroups[i].practicetypename, currentPracticeCategoryGroups[i].selectcount)).show();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no practice categories at all, any one practice is enough.
                    if (practiceList.Count > 0)
                    {
                        PracticeFlag = true;
                    }
                    else
                    {
                        ToastControlsClass.makeText(gdIngredient, System.Windows.Application.Current.TryFindResource("str_Pleasechoosetypeofpractice").ToString()).show();
                        return;
                    }
                }
                // A failing group leaves PracticeFlag false after its toast, and confirm ends here
                // without touching the other sections.
                if (!PracticeFlag)
                {
                    return;
                }
            }

            // ToppingFlag is the running pass result. ListFlag records whether any topping group
            // is required at all.
            bool ToppingFlag = false;
            bool ListFlag = false;
            // Topping rules apply only when some group is required: selectflag 0 (exact count) or
            // 1 (one of the group). Groups with other flags never block confirmation.
            for (int n = 0; n < toppinggroupslist.Count; n++)
            {
                if (toppinggroupslist[n].selectflag == 0 || toppinggroupslist[n].selectflag == 1)
                {
                    ListFlag = true;
                    break;
                }
            }
            if (ListFlag)
            {
                for (int i = 0; i < toppinggroupslist.Count; i++)
                {
                    // For selectflag 0 the group must hold exactly selectcount toppings. Each list
                    // entry is one portion. Example: selectcount 3 with two of one topping and one
                    // of another passes, while two in total fails.
                    if (toppinggroupslist[i].selectflag == 0)
                    {
                        // An empty selection fails an exact-count group at once.
                        if (toppingsList.Count > 0)
                        {
                            for (int j = 0; j < toppingsList.Count; j++)
                            {
                                if (toppingsList[j].remarkid == toppinggroupslist[i].groupid)
                                {
                                    // Each matching entry reruns the group count, and the loop
                                    // stops at the first entry whose group total equals
                                    // selectcount.
                                    if (toppingsList.Where(t => t.remarkid == toppingsList[j].remarkid).ToList().Count == toppinggroupslist[i].selectcount)
                                    {
                                        ToppingFlag = true;
                                        break;
                                    }
                                    else
                                    {
                                        ToppingFlag = false;
                                    }
                                }
                                else
                                {
                                    ToppingFlag = false;
                                }
                            }
                        }
                        else
                        {
                            ToppingFlag = false;
                        }
                        // After a failure this toast shows once, and the break stops the loop. The
                        // shared check after the else-branch is reached only on later groups.
                        if (!ToppingFlag)
                        {
                            ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), toppinggroupslist[i].remarktypename)).show();
                            break;
                        }
                    }
                    else if (toppinggroupslist[i].selectflag == 1)
                    {
                        // selectflag 1 needs any one topping from the group. An empty selection
                        // leaves the flag false, and the group fails.
                        ToppingFlag = false;
                        if (toppingsList.Count > 0)
                        {
                            for (int k = 0; k < toppingsList.Count; k++)
                            {
                                if (toppingsList[k].remarkid == toppinggroupslist[i].groupid)
                                {
                                    ToppingFlag = true;
                                    break;
                                }
                                else
                                {
                                    ToppingFlag = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        ToppingFlag = true;
                    }
                    if (!ToppingFlag)
                    {
                        ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), toppinggroupslist[i].remarktypename)).show();
                        break;
                    }
                }
            }
            else
            {
                // When no group is required, toppings never block confirm.
                ToppingFlag = true;
            }

            // Toppings are returned sorted by order and then by tpno, whatever order they were
            // tapped in.
            if (!ToppingFlag)
            {
                return;
            }
            else
            {
                // Sorting here changes only the returned order. The portion count per topping is
                // kept, since every entry survives the sort.
                toppingsList = toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
                // The hold remark is not returned as a remark. When present it becomes
                // dengJiaoFlag in winfromType 1, or dishesEditorFromcls.dishesstatus in other
                // modes, and it is removed from remaksList. The flag is reset to 0 on each
                // non-hold entry examined before it.
                for (int k = 0; k < remaksList.Count; k++)
                {
                    // The hold is recognised by its localized name rather than by dnid 9999.
                    if (remaksList[k].dnname == System.Windows.Application.Current.TryFindResource("str_Hold").ToString())
                    {
                        if (winfromType == 1)
                        {
                            this.dengJiaoFlag = 1;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 1;//保留菜式
                        }
                        // Remove is followed by break, so the loop never reads past the shifted
                        // index.
                        remaksList.Remove(remaksList[k]);
                        break;
                    }
                    else
                    {
                        if (winfromType == 1)
                        {
                            this.dengJiaoFlag = 0;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 0;//默认
                        }
                        continue;
                    }
                }

                // Remark rules run only when the dish category defines remark groups.
                // Dictionary-only remarks have no required groups.
                if (remarkgroups.Count > 0)
                {
                    // RemarkFlag is the pass result, and RemarkSeleted records whether any remark
                    // group is required.
                    bool RemarkFlag = false;
                    bool RemarkSeleted = false;
                    for (int i = 0; i < remarkgroups.Count; i++)
                    {
                        if (remarkgroups[i].selectflag == 0 || remarkgroups[i].selectflag == 1)
                        {
                            RemarkSeleted = true;
                            break;
                        }
                    }
                    if (RemarkSeleted)
                    {
                        for (int i = 0; i < remarkgroups.Count; i++)
                        {
                            // Both selectflag 0 and selectflag 1 need at least one remark from the
                            // group. The hold remark never counts, because its remarkid is -1.
                            if (remarkgroups[i].selectflag == 0)
                            {
                                if (remaksList.Count > 0)
                                {
                                    for (int j = 0; j < remaksList.Count; j++)
                                    {
                                        if (remaksList[j].remarkid == remarkgroups[i].groupid)
                                        {
                                            RemarkFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            RemarkFlag = false;
                                        }
                                    }
                                }
                                else
                                {
                                    RemarkFlag = false;
                                }
                                if (RemarkFlag)
                                {
                                    // A passing group moves on to the next one. A failing group
                                    // breaks with the flag false, so the flag ends true only when
                                    // no required group failed.
                                    continue;
                                }
                                else
                                {
                                    ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechooseremark").ToString(), remarkgroups[i].remarktypename)).show();
                                    break;
                                }
                            }
                            else if (remarkgroups[i].selectflag == 1)
                            {
                                if (remaksList.Count > 0)
                                {
                                    for (int k = 0; k < remaksList.Count; k++)
                                    {
                                        if (remaksList[k].remarkid == remarkgroups[i].groupid)
                                        {
                                            RemarkFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            RemarkFlag = false;
                                        }
                                    }
                                }
                                else
                                {
                                    RemarkFlag = false;
                                }
                                if (!RemarkFlag)
                                {
                                    ToastControlsClass.makeText(gdIngredient, String.Format(System.Windows.Application.Current.TryFindResource("str_Pleasechooseremark").ToString(), remarkgroups[i].remarktypename)).show();
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When no remark group is required, remarks never block confirm.
                        RemarkFlag = true;
                    }

                    if (!RemarkFlag)
                    {
                        return;
                    }
                    else
                    {
                        // RemarkOrder runs only after validation passes, so the returned list is
                        // grouped and sorted.
                        remaksList = RemarkOrder();
                    }
                }

                // practiceamount is reset to the unit price of each chosen practice. Quantity is
                // not applied here.
                foreach (disheprice dp in practiceList)
                {
                    dp.practiceamount = dp.price;
                }

                // RemarkStr ends as the label's text, or an empty string when the label holds
                // none.
                string RemarkStr = "";
                if (String.IsNullOrEmpty(lblRemarkContent.Text))
                {
                    RemarkStr = "";
                }
                else
                {
                    RemarkStr = lblRemarkContent.Text;
                }
                // OnSuccessed is raised without a null check, so the caller must subscribe before
                // the dialog is shown.
                OnSuccessed(this.unitList, this.practiceList, this.toppingsList, this.remaksList, RemarkStr, dengJiaoFlag);
                // Setting DialogResult works only on a window opened with ShowDialog, so callers
                // must open this window modally. The caller then reads true for a confirmed
                // choice.
                DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Cancel empties the selection lists and still raises OnSuccessed with them and an empty
        /// note. Subscribers receive empty lists on cancel and must tell it apart by DialogResult
        /// false. The nulled fields are not read again, because the window closes right after.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The four lists handed to OnSuccessed are cleared rather than nulled, so subscribers
            // receive empty lists. The other collections are simply dropped by setting them to
            // null.
            toppingsList.Clear();
            toppinggroupslist = null;
            ingredientControlList = null;
            dishSecendList = null;
            unitList.Clear();
            unitControlList = null;
            remarkgroups = null;
            remarkControlList = null;
            remaksList.Clear();
            practiceCategoryGroups = null;
            practiceControlList = null;
            practiceList.Clear();
            this.OnSuccessed(this.unitList, this.practiceList, this.toppingsList, this.remaksList, "", dengJiaoFlag);
            // DialogResult false tells the caller of ShowDialog that the choice was cancelled,
            // which is the only thing telling this call apart from a confirm with nothing chosen.
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 加载界面
        /// </summary>
        private void LoadInfo()
        {
            // Each flag is 1 when its section is hidden, and the pair selects one of the four
            // layouts below.
            int spUnitFlag = 0;
            int sppracticeFlag = 0;
            if (dishUnitsList.Count > 1)
            {
                // In package mode (packageZfFlag not 0) the unit panel is hidden, even for dishes
                // with several units.
                if (MenuClsTaoCcanMingXiTmp.packageZfFlag == 0)
                {
                    spUnitInfo.Visibility = Visibility.Visible;
                    // lblIngredient captions the topping grid whenever another section sits above
                    // it, and the captions are set in the layout branches below.
                    lblIngredient.Visibility = Visibility.Visible;
                }
                else
                {
                    spUnitInfo.Visibility = Visibility.Collapsed;
                    spUnitFlag = 1;
                }
            }
            else
            {
                spUnitInfo.Visibility = Visibility.Collapsed;
                spUnitFlag = 1;
            }

            // Any practice at all makes the practice section appear, even when none is required.
            if (dishPracticeList.Count > 0)
            {
                spPracticeInfo.Visibility = Visibility.Visible;
                lblPractice.Visibility = Visibility.Visible;
                lblIngredient.Visibility = Visibility.Visible;
            }
            else
            {
                spPracticeInfo.Visibility = Visibility.Collapsed;
                sppracticeFlag = 1;
            }
            //只显示一种类型
            if (spUnitFlag == 1 && sppracticeFlag != 1)
            {
                // lblTypeName heads whichever section comes first. Here that is practices, so the
                // separate practice caption is collapsed.
                lblTypeName.Content = System.Windows.Application.Current.TryFindResource("str_PracticeInfo").ToString();
                lblPractice.Visibility = Visibility.Collapsed;
                lblIngredient.Content = System.Windows.Application.Current.TryFindResource("str_IngredientInfo").ToString();
                lblRemark.Content = System.Windows.Application.Current.TryFindResource("str_NoteInfo").ToString();
                // Practices get 2 rows (9 tiles a page), toppings 3 rows (14 a page) and remarks 2
                // rows (8 a page, two cells being arrows).
                ingredientRows = 3;//配料行数
                remarkRows = 2;//备注行数
                practiceRows = 2;//做法行数
                // Row and column definitions are added once per grid here. Page turns call only
                // the loaders, which reuse these definitions.
                BulidRowColumn(practiceRows, gdPracticeInfo);
                BulidRowColumn(ingredientRows, gdIngredientInfo);
                BulidRowColumn(remarkRows, gdRemarkInfo);
                // LoadPracticeInfo must run before InitPracticeGroups, because it is what copies
                // getPracticeCategory into practiceCategoryGroups. Called first,
                // InitPracticeGroups would see an empty list.
                LoadPracticeInfo(practiceRows);//做法
                InitPracticeGroups();
                LoadIngredientInfo(dishtypeid, dishSecendList, ingredientRows, true);//配料
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);//备注
            }
            else if (spUnitFlag != 1 && sppracticeFlag != 1)
            {
                // Units and practices both shown: one row of four units, one row of four practices
                // per page, and two rows each for toppings (9 a page) and remarks (8 a page).
                lblTypeName.Content = System.Windows.Application.Current.TryFindResource("str_UnitInfo").ToString();
                lblPractice.Content = System.Windows.Application.Current.TryFindResource("str_PracticeInfo").ToString();
                lblIngredient.Content = System.Windows.Application.Current.TryFindResource("str_IngredientInfo").ToString();
                lblRemark.Content = System.Windows.Application.Current.TryFindResource("str_NoteInfo").ToString();
                ingredientRows = 2;//配料行数
                remarkRows = 2;//备注行数
                practiceRows = 1;//做法行数
                BulidRowColumn(1, gdUnitInfo);
                BulidRowColumn(practiceRows, gdPracticeInfo);
                BulidRowColumn(ingredientRows, gdIngredientInfo);
                BulidRowColumn(remarkRows, gdRemarkInfo);
                LoadUnitInfo();//单位
                LoadPracticeInfo(practiceRows);//做法
                InitPracticeGroups();
                LoadIngredientInfo(dishtypeid, dishSecendList, ingredientRows, true);//配料
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);//备注
            }
            else if (spUnitFlag == 1 && sppracticeFlag == 1)
            {
                // Neither units nor practices: toppings head the page with 4 rows (19 a page), and
                // remarks get 3 rows (13 a page).
                lblTypeName.Content = System.Windows.Application.Current.TryFindResource("str_IngredientInfo").ToString();
                lblIngredient.Visibility = Visibility.Collapsed;
                lblRemark.Content = System.Windows.Application.Current.TryFindResource("str_NoteInfo").ToString();
                ingredientRows = 4;//配料行数
                remarkRows = 3;//备注行数                
                BulidRowColumn(ingredientRows, gdIngredientInfo);
                BulidRowColumn(remarkRows, gdRemarkInfo);
                LoadIngredientInfo(dishtypeid, dishSecendList, ingredientRows, true);//配料
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);//备注
            }
            else
            {
                // Units only: one unit row, then 3 topping rows (14 a page) and 3 remark rows (13
                // a page). The practice loader is not called because the dish has no practices.
                lblTypeName.Content = System.Windows.Application.Current.TryFindResource("str_UnitInfo").ToString();
                lblIngredient.Content = System.Windows.Application.Current.TryFindResource("str_IngredientInfo").ToString();
                lblRemark.Content = System.Windows.Application.Current.TryFindResource("str_NoteInfo").ToString();
                ingredientRows = 3;//配料行数
                remarkRows = 3;//备注行数
                BulidRowColumn(1, gdUnitInfo);
                BulidRowColumn(ingredientRows, gdIngredientInfo);
                BulidRowColumn(remarkRows, gdRemarkInfo);
                LoadUnitInfo();//单位
                LoadIngredientInfo(dishtypeid, dishSecendList, ingredientRows, true);//配料
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);//备注
            }
        }

        //一菜一法
        private void InitPracticeGroups()
        {
            // Without categories nothing is added, and btnSure_Click then accepts any one
            // practice.
            if (practiceCategoryGroups.Count > 0)
            {
                int GroupId = 0;
                // Practices are walked in their original order, not the order PracticeOrder
                // produces.
                List<disheprice> PGroups = dishPracticeList;
                for (int i = 0; i < PGroups.Count; i++)
                {
                    for (int j = 0; j < practiceCategoryGroups.Count; j++)
                    {
                        // A group is added when a practice's group matches and differs from the
                        // group added just before. Example: practices in groups 5, 5, 7 add groups
                        // 5 and 7.
                        if (PGroups[i].groupid == practiceCategoryGroups[j].groupid && GroupId != practiceCategoryGroups[j].groupid)
                        {
                            currentPracticeCategoryGroups.Add(practiceCategoryGroups[j]);
                            GroupId = practiceCategoryGroups[j].groupid;
                            // break stops at the first category with that groupid.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载单位
        /// </summary>
        private void LoadUnitInfo()
        {
            // Shows units four per page in columns 0 to 3. Column 4 holds the next-page arrow or a
            // blank filler.
            try
            {
                // Each call rebuilds every unit tile, so the marks and sold-out styling always
                // follow unitList and guqingflag as they are now.
                gdUnitInfo.Children.Clear();
                unitControlList.Clear();
                List<MenuDishesPrice> units = dishUnitsList;
                int count = units.Count;
                if (count > 0)
                {
                    IngredientOtherControl MdpMenuPriceTmp;
                    for (int i = 0; i < units.Count; i++)
                    {
                        // A tile is made for every unit, not only those on the current page, so
                        // the tap handler can reach an off-page tile's mark.
                        MdpMenuPriceTmp = new IngredientOtherControl(units[i].dnname, 0);
                        MdpMenuPriceTmp.MouseLeftButtonDown += bdUnit_MouseLeftButtonDown;//单位点击切换
                        MdpMenuPriceTmp.TouchDown += bdUnit_MouseLeftButtonDown;//单位点击切换
                        // Tag carries the MenuDishesPrice that bdUnit_MouseLeftButtonDown casts
                        // back.
                        MdpMenuPriceTmp.Tag = units[i];
                        // These parts are found by name inside the tile. A missing name would fail
                        // on the next member access, and the catch below would log it.
                        Border bdUnitName = MdpMenuPriceTmp.FindName("bdOtherIngredient") as Border;
                        StackPanel sp_Unit = MdpMenuPriceTmp.FindName("spOtherIngredient") as StackPanel;
                        sp_Unit.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        TextBlock dishesUnit = MdpMenuPriceTmp.FindName("dishesGuqing") as TextBlock;
                        TextBlock txtUnitName = MdpMenuPriceTmp.FindName("txtOtherName") as TextBlock;
                        Label lblchoose = bdUnitName.FindName("lblOtherChoice") as Label;
                        // unitList holds at most one unit; its dnid decides which tile carries the
                        // check mark.
                        if (unitList.Count > 0)
                        {
                            if (units[i].dnid == unitList[0].dnid)
                            {
                                lblchoose.Visibility = Visibility.Visible;
                            }
                        }
                        // guqingflag -2 marks a sold-out unit. The tile turns dark, its handlers
                        // are detached so it cannot be chosen, and any check mark is removed.
                        if (units[i].guqingflag == -2)
                        {
                            bdUnitName.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                            MdpMenuPriceTmp.MouseLeftButtonDown -= bdUnit_MouseLeftButtonDown;//单位点击切换
                            MdpMenuPriceTmp.TouchDown -= bdUnit_MouseLeftButtonDown;//单位点击切换
                            sp_Unit.Background.Opacity = 0.5;
                            txtUnitName.Foreground = new SolidColorBrush(color999999);
                            dishesUnit.Visibility = Visibility.Visible;
                            lblchoose.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            bdUnitName.Background = null;
                            dishesUnit.Visibility = Visibility.Collapsed;
                        }
                        unitControlList.Add(MdpMenuPriceTmp);
                    }
                    // Page count is count/4 rounded up. Example: 9 units gives 3 pages, with the
                    // last page showing 1 unit and 3 blanks.
                    int page = count % 4 == 0 ? count / 4 : count / 4 + 1;
                    // Stored so imUnit_MouseLeftButtonDown knows when to wrap. Example: 5 units
                    // give 2 pages, and a second tap on the arrow returns to page 0.
                    unitPages = page;
                    for (int j = 0; j < 4; j++)//小于4
                    {
                        // Slots past the last unit get grey placeholder tiles tagged "". Click
                        // handlers treat the "" tag as empty and ignore it.
                        if ((j + unitcurrentPage * 4) < count)
                        {
                            // Slot j shows unit j + page*4, so page 1 shows units 4 to 7 in
                            // columns 0 to 3.
                            gdUnitInfo.Children.Add(unitControlList[(j + unitcurrentPage * 4)]);
                            Grid.SetColumn(unitControlList[(j + unitcurrentPage * 4)], j);
                        }
                        else
                        {
                            MdpMenuPriceTmp = new IngredientOtherControl();
                            MdpMenuPriceTmp.Tag = "";
                            Border bdUnitName = MdpMenuPriceTmp.FindName("bdOtherIngredient") as Border;
                            bdUnitName.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                            gdUnitInfo.Children.Add(MdpMenuPriceTmp);
                            Grid.SetColumn(MdpMenuPriceTmp, j);
                        }
                    }
                    //箭头
                    if (page > 1)
                    {
                        // The arrow takes its height from the first tile's border so it lines up
                        // with the row.
                        Border bdChoose = unitControlList[0].FindName("bdOtherIngredient") as Border;
                        // Row 1 makes BuildLabel show ">" for the single unit row, and the height
                        // matches the first unit tile.
                        Label imChoose = this.BuildLabel(1, bdChoose.Height);
                        imChoose.MouseLeftButtonDown += imUnit_MouseLeftButtonDown;//单位左右切换
                        imChoose.TouchDown += imUnit_MouseLeftButtonDown;//单位左右切换
                        gdUnitInfo.Children.Add(imChoose);
                        // Column 4 is the fifth column added by BulidRowColumn and is kept for the
                        // arrow or a filler.
                        Grid.SetColumn(imChoose, 4);
                    }
                    else
                    {
                        MdpMenuPriceTmp = new IngredientOtherControl();
                        MdpMenuPriceTmp.Tag = "";
                        Border bdUnitName = MdpMenuPriceTmp.FindName("bdOtherIngredient") as Border;
                        bdUnitName.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                        gdUnitInfo.Children.Add(MdpMenuPriceTmp);
                        Grid.SetColumn(MdpMenuPriceTmp, 4);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed load leaves a partly built row
                // instead of closing the window.
                WriteLog("LoadUnitInfo加载单位出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private List<disheprice> PracticeOrder()
        {
            // practice collects the categorised practices, and practice1 collects those in group
            // 99999, which are appended last.
            List<disheprice> practice = new List<disheprice>();
            List<disheprice> practice1 = new List<disheprice>();
            // Without categories the first list stays empty, so only group-99999 practices are
            // shown.
            if (practiceCategoryGroups.Count > 0)
            {
                for (int i = 0; i < dishPracticeList.Count; i++)
                {
                    for (int j = 0; j < practiceCategoryGroups.Count; j++)
                    {
                        if (practiceCategoryGroups[j].groupid == dishPracticeList[i].groupid)
                        {
                            // The category's categoryorder is copied onto the practice object so
                            // the sort below can use it.
                            dishPracticeList[i].groupOrder = practiceCategoryGroups[j].categoryorder;
                            practice.Add(dishPracticeList[i]);
                            break;
                        }
                    }
                }
                // Sort keys: category order, then group id, then practice order, then practiceno.
                // Example: a practice in a category with order 1 comes before one in a category
                // with order 2, whatever their group ids.
                practice = practice.OrderBy(t => t.groupOrder).ThenBy(t => t.groupid).ThenBy(t => t.order).ThenBy(t => t.practiceno).ToList();
            }
            // A practice whose group is neither a known category nor 99999 lands in neither list
            // and so gets no tile.
            for (int k = 0; k < dishPracticeList.Count; k++)
            {
                if (dishPracticeList[k].groupid == 99999)
                {
                    practice1.Add(dishPracticeList[k]);
                }
            }
            if (practice1.Count > 0)
            {
                // Group-99999 practices are ordered only by their own order and practiceno.
                practice1 = practice1.OrderBy(t => t.order).ThenBy(t => t.practiceno).ToList();
                for (int l = 0; l < practice1.Count; l++)
                {
                    practice.Add(practice1[l]);
                }
            }
            return practice;
        }

        /// <summary>
        /// 加载做法
        /// </summary>
        /// <param name="row"></param>
        private void LoadPracticeInfo(int row)
        {
            try
            {
                // The grid and the tile list are rebuilt on every call, page turns included, and
                // the marks are recomputed from practiceList.
                gdPracticeInfo.Children.Clear();
                practiceControlList.Clear();
                // Refreshes the category reference before PracticeOrder reads it, which is also
                // what InitPracticeGroups relies on after the first load.
                practiceCategoryGroups = getPracticeCategory;
                IngredientOtherControl OthersIng;
                List<disheprice> practice = PracticeOrder();
                for (int j = 0; j < practice.Count; j++)
                {
                    // The tile is created inside the category loop and kept only when the group
                    // matches (or the group is 99999). Unmatched tiles are discarded.
                    for (int x = 0; x < Math.Max(practiceCategoryGroups.Count, 1); x++)
                    {
                        // The enclosing loop runs at least once through Math.Max, so group-99999
                        // practices still get a tile when there are no categories. A fresh tile is
                        // made on each pass.
                        OthersIng = new IngredientOtherControl(practice[j].practicename, practice[j].price);
                        OthersIng.MouseLeftButtonDown += bdPractice_MouseLeftButtonDown;//做法选中事件
                        OthersIng.TouchDown += bdPractice_MouseLeftButtonDown;//做法选中事件
                        // Tag holds the disheprice that bdPractice_MouseLeftButtonDown casts back.
                        OthersIng.Tag = practice[j];
                        Border bdOtherIng = OthersIng.FindName("bdOtherIngredient") as Border;
                        TextBlock dishesGuqing = OthersIng.FindName("dishesGuqing") as TextBlock;
                        TextBlock txtOtherName = OthersIng.FindName("txtOtherName") as TextBlock;
                        StackPanel sp_OtherIng = OthersIng.FindName("spOtherIngredient") as StackPanel;
                        if (practiceList.Count > 0)
                        {
                            for (int i = 0; i < practiceList.Count; i++)
                            {
                                // The mark comes from practiceList by practiceid, so a practice
                                // picked before a page turn stays marked when the grid is rebuilt.
                                if (practice[j].practiceid == practiceList[i].practiceid)
                                {
                                    Label lblchoose = sp_OtherIng.FindName("lblOtherChoice") as Label;
                                    lblchoose.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        // Tile colour comes from the category's backcolor, which must be a colour
                        // string ColorConverter accepts.
                        if (practiceCategoryGroups.Count > 0 && practice[j].groupid == practiceCategoryGroups[x].groupid)
                        {
                            sp_OtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(practiceCategoryGroups[x].backcolor));
                            if (practice[j].guqingflag == -2)
                            {
                                bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                                OthersIng.MouseLeftButtonDown -= bdPractice_MouseLeftButtonDown;//做法选中事件
                                OthersIng.TouchDown -= bdPractice_MouseLeftButtonDown;//做法选中事件
                                sp_OtherIng.Background.Opacity = 0.5;
                                txtOtherName.Foreground = new SolidColorBrush(color999999);
                                dishesGuqing.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                bdOtherIng.Background = null;
                                dishesGuqing.Visibility = Visibility.Collapsed;
                            }
                            practiceControlList.Add(OthersIng);
                            // break keeps one tile per practice once its category has matched.
                            break;
                        }
                        else if (practice[j].groupid == 99999)
                        {
                            // Uncategorised practices use the default green instead of a category
                            // colour.
                            sp_OtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            if (practice[j].guqingflag == -2)
                            {
                                bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                                OthersIng.MouseLeftButtonDown -= bdPractice_MouseLeftButtonDown;//做法选中事件
                                OthersIng.TouchDown -= bdPractice_MouseLeftButtonDown;//做法选中事件
                                sp_OtherIng.Background.Opacity = 0.5;
                                txtOtherName.Foreground = new SolidColorBrush(color999999);
                                dishesGuqing.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                bdOtherIng.Background = null;
                                dishesGuqing.Visibility = Visibility.Collapsed;
                            }
                            practiceControlList.Add(OthersIng);
                            break;
                        }
                    }
                }
                int counts = practiceControlList.Count;
                // Each page holds 5*row-1 tiles, because the last cell of the last row is kept for
                // the arrow. Example: row 2 gives 9 per page, so 20 practices make 3 pages.
                int remarkcounts = 5 * row - 1;
                if (counts > 0)
                {
                    int index = 0;
                    // Pages round up, and a full last page adds none. Example: with 4 per page, 8
                    // practices give 2 pages and 9 give 3.
                    int page = counts % remarkcounts == 0 ? counts / remarkcounts : counts / remarkcounts + 1;
                    practicePages = page;
                    for (int j = 0; j < row; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            if (j == row - 1 && i == 4)//如果是第row-1行第5个，直接退出
                                break;
                            // Index of cell (j,i) on the current page: i + page*perPage + j*5.
                            // Example: row 2, page 1, j 1, i 2 gives 2+9+5 = 16.
                            index = (i) + practiceCurrentPage * (remarkcounts) + j * (5);
                            // Slots past the last practice get grey placeholder tiles tagged "",
                            // which the tap handler ignores.
                            if (index < counts)
                            {
                                Grid.SetRow(practiceControlList[index], j);//行
                                Grid.SetColumn(practiceControlList[index], i);//列
                                gdPracticeInfo.Children.Add(practiceControlList[index]);
                            }
                            else
                            {
                                OthersIng = new IngredientOtherControl();
                                OthersIng.Tag = "";
                                Border bdOtherIng = OthersIng.FindName("bdOtherIngredient") as Border;
                                bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                                Grid.SetRow(OthersIng, j);//行
                                Grid.SetColumn(OthersIng, i);//列
                                gdPracticeInfo.Children.Add(OthersIng);
                            }
                        }
                    }
                    if (page > 1)
                    {
                        Border bdOtherIng = practiceControlList[0].FindName("bdOtherIngredient") as Border;
                        // BuildLabel shows ">" for one row and its default glyph for more, and the
                        // height follows the first tile's border.
                        Label image = this.BuildLabel(row, bdOtherIng.Height);
                        image.MouseLeftButtonDown += imPractice_MouseLeftButtonDown;
                        image.TouchDown += imPractice_MouseLeftButtonDown;
                        // row is one past the last row index. WPF clamps an out-of-range Grid.Row
                        // to the last row, so the arrow lands in the reserved cell at column 4 of
                        // the last row.
                        Grid.SetRow(image, row);//行
                        Grid.SetColumn(image, 4);//列
                        gdPracticeInfo.Children.Add(image);
                    }
                    else
                    {
                        // With a single page, a grey filler takes the arrow's cell so the last row
                        // still has five cells.
                        OthersIng = new IngredientOtherControl();
                        OthersIng.Tag = "";
                        Border bdOtherIng = OthersIng.FindName("bdOtherIngredient") as Border;
                        bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                        Grid.SetRow(OthersIng, row);//行
                        Grid.SetColumn(OthersIng, 4);//列
                        gdPracticeInfo.Children.Add(OthersIng);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadPracticeInfo加载做法出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 根据类型id获取类型描述
        /// </summary>
        /// <param name="toppinggroupsid"></param>
        /// <returns></returns>
        private Toppinggroups GetToppinggroups(int toppinggroupsid)
        {
            // A fresh Toppinggroups is returned when no group matches, so callers never receive
            // null.
            Toppinggroups toppinggroups = new Toppinggroups();
            // Scans the group list shared on setRequestsClass and returns the first entry whose
            // groupid equals the id.
            for (int i = 0; i < setRequestsClass.toppinggroups.Count; i++)
            {
                if (toppinggroupsid == setRequestsClass.toppinggroups[i].groupid)
                {
                    toppinggroups = setRequestsClass.toppinggroups[i];
                    break;
                }
            }
            return toppinggroups;
        }

        /// <summary>
        /// 获取配料类型列表
        /// </summary>
        private void GetToppinggroupsList()
        {
            // Collapses toppingList into one entry per run of equal remarkid. Because toppingList
            // is sorted by remarkid, each group appears once per call. Example: remarkids 3, 3, 5
            // give groups 3 and 5.
            List<Toppings> toppingstmp = new List<Toppings>();
            int toppingID = 0;
            for (int i = 0; i < toppingList.Count; i++)
            {
                if (toppingstmp.Count == 0)
                {
                    toppingstmp.Add(toppingList[i]);
                    toppingID = toppingList[i].remarkid;
                }
                else if (toppingID != toppingList[i].remarkid)//判断是否重复添加备注
                {
                    toppingstmp.Add(toppingList[i]);
                    toppingID = toppingList[i].remarkid;
                }
            }
            for (int i = 0; i < toppingstmp.Count; i++)
            {
                Toppinggroups toppinggroups = GetToppinggroups(toppingstmp[i].remarkid);
                // A group id that is not found still adds an entry, the fresh object returned by
                // GetToppinggroups.
                toppinggroupslist.Add(toppinggroups);
            }
        }

        /// <summary>
        /// 加载配料信息
        /// </summary>
        private void LoadIngredientInfo(int dishtypeid, List<reportcategory> dishSecendList, int row, bool checkFirst)
        {
            try
            {
                // Tiles are rebuilt on every call, and the selection lives in toppingsList, not in
                // the tiles.
                gdIngredientInfo.Children.Clear();
                ingredientControlList.Clear();
                IngredientControl IngredientTmp;
                if (dishToppingList != null)
                {
                    // With an empty tpid list, toppingList keeps what it held, so on a first load
                    // no topping tiles appear.
                    if (dishToppingList.Count > 0)
                    {
                        List<Toppings> toppingtmp = new List<Toppings>();
                        for (int i = 0; i < dishToppingList.Count; i++)
                        {
                            // The dish's toppingflag (default marker) is written onto the shared
                            // topping object, so the shared list carries the value of the last
                            // dish loaded.
                            for (int j = 0; j < setRequestsClass.toppingslist.Count; j++)
                            {
                                // Each tpid is compared with every shared topping, so a tpid
                                // listed twice for the dish adds the shared object twice.
                                if (dishToppingList[i].tpid == setRequestsClass.toppingslist[j].tpid)
                                {
                                    setRequestsClass.toppingslist[j].toppingflag = dishToppingList[i].toppingflag;
                                    // The shared object itself is added, so tiles and toppingsList
                                    // end up holding the same instances.
                                    toppingtmp.Add(setRequestsClass.toppingslist[j]);
                                }
                            }
                        }
                        // Sorting by remarkid keeps each group's tiles together, and
                        // GetToppinggroupsList depends on this order.
                        toppingList = toppingtmp.OrderBy(t => t.remarkid).ToList();
                    }

                }
                // Groups are appended to toppinggroupslist on every call, including page turns, so
                // the list can hold repeated groups.
                GetToppinggroupsList();//获取配料类型ID
                if (toppingList.Count > 0)
                {
                    for (int j = 0; j < toppingList.Count; j++)
                    {
                        //添加配料和备注前先判断下是否存在类型列表中
                        Toppinggroups toppinggroup = this.GetToppinggroups(toppingList[j].remarkid);
                        IngredientTmp = new IngredientControl(toppingList[j]);
                        // The tile's Tag is the topping. The sold-out pass below reads it, and
                        // placeholders use "" instead.
                        IngredientTmp.Tag = toppingList[j];
                        Border bdIngredient = IngredientTmp.FindName("bdIngredient") as Border;
                        StackPanel spIngredient = IngredientTmp.FindName("spIngredient") as StackPanel;
                        spIngredient.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(toppinggroup.backcolor));//设置颜色
                        //配料点击切换事件
                        bdIngredient.MouseLeftButtonDown += bdIngredient_MouseLeftButtonDown;
                        bdIngredient.TouchDown += bdIngredient_MouseLeftButtonDown;
                        bdIngredient.Tag = toppingList[j];
                        StackPanel spcount = IngredientTmp.FindName("SPcount") as StackPanel;
                        Label lblchoose = IngredientTmp.FindName("lblChoice") as Label;
                        // Minus and plus each carry the topping in Tag, so their handlers know
                        // which portion to remove or add.
                        TextBlock txtbjian = spcount.FindName("txtbJian") as TextBlock;
                        if (txtbjian != null)
                        {
                            txtbjian.Tag = toppingList[j];
                            txtbjian.MouseLeftButtonDown += jian_MouseLeftButtonDown;
                            txtbjian.TouchDown += jian_MouseLeftButtonDown;
                        }
                        TextBlock txtbjia = spcount.FindName("txtbJia") as TextBlock;
                        if (txtbjia != null)
                        {
                            txtbjia.Tag = toppingList[j];
                            txtbjia.MouseLeftButtonDown += jia_MouseLeftButtonDown;
                            txtbjia.TouchDown += jia_MouseLeftButtonDown;
                        }
                        if (spcount != null)
                        {
                            // checkFirst is true only on the first load from LoadInfo. Page turns
                            // pass false, so the replay does not add the same toppings again.
                            if (checkFirst)
                            {
                                // Replay order: the saved line's toppings come first, then search
                                // results, then the dish's default toppings. Only the first
                                // non-empty source is used.
                                if (MenuClsTaoCcanMingXiTmp.toppingsList.Count > 0)//回显临时配料
                                {
                                    // Saved toppings are stored per whole line. They are divided
                                    // back to per-portion counts by the line's count before being
                                    // replayed.
                                    List<Toppings> ToppingList = setYiFenListToppings(MenuClsTaoCcanMingXiTmp.toppingsList, MenuClsTaoCcanMingXiTmp.count);
                                    foreach (Toppings ToppingsTmp in ToppingList)
                                    {
                                        if (toppingList[j].tpid == ToppingsTmp.tpid)
                                        {
                                            // selectflag 1 groups never show a counter; only the
                                            // check mark is set.
                                            if (toppinggroup.selectflag != 1)
                                            {
                                                spcount.Visibility = Visibility.Visible;
                                                TextBlock txbcount = spcount.FindName("txtbEcou") as TextBlock;
                                                // number counts the per-portion entries of this
                                                // tpid. Example: a line of count 2 saved with tpid 7
                                                // four times replays 2 entries, and the counter
                                                // shows 2.
                                                int number = ToppingList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                                                txbcount.Text = number.ToString();
                                                // At the group maximum the plus button is greyed,
                                                // showing that no more can be added.
                                                if (number == toppinggroup.selectcount)
                                                {
                                                    txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                }
                                            }
                                            lblchoose.Visibility = Visibility.Visible;
                                            // One entry is added per matching saved entry, so a
                                            // topping replayed with count 2 appears twice in
                                            // toppingsList.
                                            toppingsList.Add(toppingList[j]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (chosenToppingsList.Count > 0)//搜索配料回显
                                    {
                                        for (int i = 0; i < chosenToppingsList.Count; i++)
                                        {
                                            if (toppingList[j].tpid == chosenToppingsList[i].tpid)
                                            {
                                                // One entry is added per matching chosen entry, so a
                                                // topping chosen twice counts as 2.
                                                toppingsList.Add(toppingList[j]);
                                                if (toppinggroup.selectflag != 1)
                                                {
                                                    spcount.Visibility = Visibility.Visible;
                                                    TextBlock txbcount = spcount.FindName("txtbEcou") as TextBlock;
                                                    // The count covers entries already added for this
                                                    // tpid, so the counter grows as further duplicates
                                                    // are met.
                                                    int number = toppingsList.Where(t => t.tpid == toppingList[j].tpid).ToList().Count;
                                                    txbcount.Text = number.ToString();
                                                    if (number == toppinggroup.selectcount)
                                                    {
                                                        txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                    }
                                                }
                                                lblchoose.Visibility = Visibility.Visible;
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // toppingflag 1 marks a dish default, which starts with
                                        // one portion.
                                        if (toppingList[j].toppingflag == 1)//设置默认配料
                                        {
                                            // The counter appears for exact-count groups, and for
                                            // optional groups whose cap is above 1 or 0 (no cap).
                                            // && binds tighter than ||, so the middle pair is one
                                            // condition.
                                            if (toppinggroup.selectflag == 0 || toppinggroup.selectflag == 2 && toppinggroup.selectcount > 1 || (toppinggroup.selectflag == 2 && toppinggroup.selectcount == 0))
                                            {
                                                spcount.Visibility = Visibility.Visible;
                                            }
                                            lblchoose.Visibility = Visibility.Visible;
                                            toppingsList.Add(toppingList[j]);
                                        }
                                        else
                                        {
                                            // A topping that is not a default starts with its
                                            // counter hidden.
                                            spcount.Visibility = Visibility.Collapsed;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // On page turns the marks and counters are rebuilt from
                                // toppingsList alone.
                                for (int i = 0; i < toppingsList.Count; i++)
                                {
                                    if (toppingList[j].tpid == toppingsList[i].tpid)
                                    {
                                        if (toppinggroup.selectflag != 1)
                                        {
                                            spcount.Visibility = Visibility.Visible;
                                            TextBlock txbcount = spcount.FindName("txtbEcou") as TextBlock;
                                            int number = toppingsList.Where(t => t.tpid == toppingList[j].tpid).ToList().Count;
                                            txbcount.Text = number.ToString();
                                            if (number == toppinggroup.selectcount)
                                            {
                                                txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                        }
                                        lblchoose.Visibility = Visibility.Visible;
                                        continue;
                                    }
                                }
                            }
                        }
                        // Every tile is stored, whether or not it lands on the current page, so
                        // handlers can reach off-page tiles.
                        ingredientControlList.Add(IngredientTmp);
                    }

                    bool isSoldOut = false;
                    // The shared sold-out list, in which only entries with guqingflag -2 count.
                    List<Toppingselloffs> toppingselloffs = setRequestsClass.toppingselloffsList;
                    // Sold-out marking runs after tiles are built. A sold-out topping loses its
                    // handlers and counter, and one copy is taken out of the current selection.
                    if (toppingselloffs.Count > 0)
                    {
                        for (int i = 0; i < ingredientControlList.Count; i++)
                        {
                            // The cast holds because only real topping tiles go into
                            // ingredientControlList, never placeholders.
                            Toppings ToppingsTmp = (Toppings)ingredientControlList[i].Tag;
                            Border bdIngredient = ingredientControlList[i].FindName("bdIngredient") as Border;
                            StackPanel spIngredient = ingredientControlList[i].FindName("spIngredient") as StackPanel;
                            StackPanel Spcount = ingredientControlList[i].FindName("SPcount") as StackPanel;
                            TextBlock dishesGuqing = ingredientControlList[i].FindName("dishesGuqing") as TextBlock;
                            TextBlock IngName = ingredientControlList[i].FindName("txtName") as TextBlock;
                            Label lblchoose = ingredientControlList[i].FindName("lblChoice") as Label;
                            for (int j = 0; j < toppingselloffs.Count; j++)
                            {
                                if (toppingselloffs[j].tpid == ToppingsTmp.tpid && toppingselloffs[j].guqingflag == -2)
                                {
                                    bdIngredient.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                                    bdIngredient.MouseLeftButtonDown -= bdIngredient_MouseLeftButtonDown;
                                    bdIngredient.TouchDown -= bdIngredient_MouseLeftButtonDown;
                                    spIngredient.Background.Opacity = 0.5;
                                    IngName.Foreground = new SolidColorBrush(color999999);
                                    Spcount.Visibility = Visibility.Collapsed;
                                    lblchoose.Visibility = Visibility.Collapsed;
                                    dishesGuqing.Visibility = Visibility.Visible;
                                    isSoldOut = true;
                                    if (toppingsList.Count > 0)
                                    {
                                        for (int m = 0; m < toppingsList.Count; m++)
                                        {
                                            if (ToppingsTmp.tpid == toppingsList[m].tpid)
                                            {
                                                // Only one matching entry is removed here, even if
                                                // the topping was selected more than once.
                                                toppingsList.Remove(ToppingsTmp);
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                }
                                else
                                {
                                    // Every non-matching entry resets the flag, so it ends true
                                    // only through the break after a match.
                                    isSoldOut = false;
                                }
                            }

                            // Tiles not sold out get their group colour again, along with their
                            // sold-out text hidden.
                            if (!isSoldOut)
                            {
                                for (int m = 0; m < toppinggroupslist.Count; m++)
                                {
                                    if (ToppingsTmp.remarkid == toppinggroupslist[m].groupid)
                                    {
                                        spIngredient.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(toppinggroupslist[m].backcolor));//设置颜色
                                    }
                                }
                                dishesGuqing.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    int counts1 = ingredientControlList.Count;
                    // Same paging as practices: 5*row-1 tiles per page. Example: row 3 gives 14
                    // per page, so 30 toppings make 3 pages.
                    int remarkcounts = 5 * row - 1;
                    if (counts1 > 0)
                    {
                        int index = 0;
                        // Pages round up, and a full last page adds none. Example: 14 per page and
                        // 28 toppings give exactly 2 pages.
                        int page = counts1 % remarkcounts == 0 ? counts1 / remarkcounts : counts1 / remarkcounts + 1;
                        ingredientPages = page;
                        for (int j = 0; j < row; j++)
                        {
                            for (int i = 0; i < 5; i++)
                            {
                                if (j == row - 1 && i == 4)//如果是第row-1行第5个   (>=4 && i==4)退出
                                    break;
                                // Same cell arithmetic as the practice grid: i +
                                // currentPage*perPage + j*5.
                                index = (i) + currentPage * (remarkcounts) + j * (5);
                                if (index < counts1)
                                {
                                    Grid.SetRow(ingredientControlList[index], j);//行
                                    Grid.SetColumn(ingredientControlList[index], i);//列
                                    gdIngredientInfo.Children.Add(ingredientControlList[index]);
                                }
                                else
                                {
                                    // IngredientControl(null) builds an empty tile. The "" Tags on
                                    // tile and border make the tap handler skip it.
                                    IngredientTmp = new IngredientControl(null);
                                    IngredientTmp.Tag = "";
                                    Border bdIngredient = IngredientTmp.FindName("bdIngredient") as Border;
                                    StackPanel spIngredient = IngredientTmp.FindName("spIngredient") as StackPanel;
                                    spIngredient.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));//设置背景颜色
                                    bdIngredient.Tag = "";
                                    Grid.SetRow(IngredientTmp, j);//行
                                    Grid.SetColumn(IngredientTmp, i);//列
                                    gdIngredientInfo.Children.Add(IngredientTmp);
                                }
                            }
                        }
                        if (page > 1)
                        {
                            Border bdIngredient = ingredientControlList[0].FindName("bdIngredient") as Border;
                            Label image = this.BuildLabel(row, bdIngredient.Height);
                            // Top alignment replaces BuildLabel's centring for the topping arrow
                            // only.
                            image.VerticalAlignment = VerticalAlignment.Top;
                            image.MouseLeftButtonDown += imIngredient_MouseLeftButtonDown;
                            image.TouchDown += imIngredient_MouseLeftButtonDown;
                            // The out-of-range row is clamped by WPF to the last row, so the arrow
                            // sits in the cell the layout loop skipped.
                            Grid.SetRow(image, row);//行
                            Grid.SetColumn(image, 4);//列
                            gdIngredientInfo.Children.Add(image);
                        }
                        else
                        {
                            IngredientTmp = new IngredientControl(null);
                            IngredientTmp.Tag = "";
                            Border bdIngredient = IngredientTmp.FindName("bdIngredient") as Border;
                            StackPanel spIngredient = IngredientTmp.FindName("spIngredient") as StackPanel;
                            spIngredient.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));//设置背景颜色
                            bdIngredient.Tag = "";
                            Grid.SetRow(IngredientTmp, row);//行
                            Grid.SetColumn(IngredientTmp, 4);//列
                            gdIngredientInfo.Children.Add(IngredientTmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadIngredientInfo加载配料出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 备注排序、保留到最后
        /// </summary>
        private List<Remarks> RemarkOrder()
        {
            List<Remarks> remarks = new List<Remarks>();
            List<Remarks> remarks1 = new List<Remarks>();
            // Remarks with remarkid above 0 are group remarks. The rest, such as the hold with -1,
            // go to remarks1 and end up last.
            for (int i = 0; i < remaksList.Count; i++)
            {
                if (remaksList[i].remarkid > 0)
                {
                    remarks.Add(remaksList[i]);
                }
                else
                {
                    remarks1.Add(remaksList[i]);
                }
            }
            // groupOrder is written onto the remark objects themselves, so the value persists on
            // shared instances.
            if (remarks.Count > 0)
            {
                for (int i = 0; i < remarks.Count; i++)
                {
                    for (int j = 0; j < remarkgroups.Count; j++)
                    {
                        if (remarkgroups[j].groupid == remarks[i].remarkid)
                        {
                            remarks[i].groupOrder = remarkgroups[j].order;
                            break;
                        }
                    }
                }

                // remarkid is sorted first, so groups come out in ascending id order, and
                // groupOrder, order and dnno then order the entries within a group.
                remarks = remarks.OrderBy(t => t.remarkid).ThenBy(t => t.groupOrder).ThenBy(t => t.order).ThenBy(t => t.dnno).ToList();
            }
            if (remarks1.Count > 0)
            {
                remarks1 = remarks1.OrderBy(t => t.order).ThenBy(t => t.dnno).ToList();
                for (int i = 0; i < remarks1.Count; i++)
                {
                    // Remarks without a group are appended after the grouped ones, ordered by
                    // order and then dnno.
                    remarks.Add(remarks1[i]);
                }
            }
            return remarks;
        }

        /// <summary>
        /// 加载备注信息
        /// </summary>
        private void LoadRemarkInfo(int dishtypeid, List<reportcategory> dishSecendList, int row)
        {
            try
            {
                IngredientOtherControl Remark;
                // Tiles are rebuilt on each call, so the marks always follow remaksList.
                gdRemarkInfo.Children.Clear();
                remarkControlList.Clear();
                // remarkgroups is taken from the category whose rcid equals the dish type. With no
                // match the field keeps its previous value.
                for (int i = 0; i < dishSecendList.Count; i++)
                {
                    if (dishtypeid == dishSecendList[i].rcid)
                    {
                        remarkgroups = dishSecendList[i].remarkgroups;
                        break;
                    }
                }
                if (remarkgroups.Count > 0)
                {
                    // The hold tile is offered only when WinTypeI is 0 and the category has remark
                    // groups. It has dnid 9999, remarkid -1 and the localized hold name.
                    if ((this.WinTypeI == 0))
                    {
                        //添加保留
                        Remarks remarktmp = new Remarks();
                        remarktmp.dnid = 9999;
                        remarktmp.dnname = System.Windows.Application.Current.TryFindResource("str_Hold").ToString();//保留菜式；
                        remarktmp.dnno = "";
                        remarktmp.remarkid = -1;
                        Remark = new IngredientOtherControl(remarktmp.dnname, 0);
                        Remark.MouseLeftButtonDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                        Remark.TouchDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                        // A new hold object is built on every load. When remaksList already holds
                        // a hold remark (dnid 9999), the tile carries that instance and shows its mark.
                        Remarks heldRemark = remaksList.Where(o => o.dnid == 9999).FirstOrDefault();
                        Remark.Tag = heldRemark != null ? heldRemark : remarktmp;
                        Border bdOtherIng = Remark.FindName("bdOtherIngredient") as Border;
                        bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        if (heldRemark != null)
                        {
                            Label lblchoose = bdOtherIng.FindName("lblOtherChoice") as Label;
                            lblchoose.Visibility = Visibility.Visible;
                        }
                        remarkControlList.Add(Remark);
                    }
                    for (int i = 0; i < remarkgroups.Count; i++)
                    {
                        for (int j = 0; j < remarkgroups[i].remarks.Count; j++)
                        {
                            // One tile per remark, in group order. Its Tag holds the group's own
                            // Remarks object.
                            Remark = new IngredientOtherControl(remarkgroups[i].remarks[j].dnname, 0);
                            Remark.MouseLeftButtonDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                            Remark.TouchDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                            Remark.Tag = remarkgroups[i].remarks[j];
                            Border bdOtherIng = Remark.FindName("bdOtherIngredient") as Border;
                            // The group's backcolor must be a colour string ColorConverter
                            // accepts, or the load stops and is logged.
                            bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(remarkgroups[i].backcolor));
                            if (remaksList.Count > 0)
                            {
                                for (int k = 0; k < remaksList.Count; k++)
                                {
                                    // Marks are matched by dnid, so a chosen remark shows its mark
                                    // even when remaksList holds a different instance.
                                    if (remaksList[k].dnid == remarkgroups[i].remarks[j].dnid)
                                    {
                                        Label lblchoose = bdOtherIng.FindName("lblOtherChoice") as Label;
                                        lblchoose.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                            remarkControlList.Add(Remark);
                        }
                    }

                }
                else
                {
                    // Without remark groups, every dictionary remark is shown, coloured by its
                    // remark type or by the default green.
                    bool hasTypeColor = false;
                    for (int i = 0; i < dictionaryList.Count; i++)
                    {
                        Remark = new IngredientOtherControl(dictionaryList[i].dnname, 0);
                        Remark.MouseLeftButtonDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                        Remark.TouchDown += bdRemark_MouseLeftButtonDown;//备注点击切换
                        Remark.Tag = dictionaryList[i];
                        Border bdOtherIng = Remark.FindName("bdOtherIngredient") as Border;
                        // The first remark type with the same remarkid supplies the colour.
                        for (int j = 0; j < remarkTypeList.Count; j++)
                        {
                            if (dictionaryList[i].remarkid == remarkTypeList[j].remarkid)
                            {
                                bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(remarkTypeList[j].backcolor));
                                hasTypeColor = true;
                                break;
                            }
                            // Reset on each non-matching type, so the flag is true after the loop
                            // only through the break.
                            hasTypeColor = false;
                        }
                        if (!hasTypeColor)
                        {
                            bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        }
                        if (remaksList.Count > 0)
                        {
                            for (int m = 0; m < remaksList.Count; m++)
                            {
                                if (remaksList[m].dnid == dictionaryList[i].dnid)
                                {
                                    Label lblchoose = bdOtherIng.FindName("lblOtherChoice") as Label;
                                    lblchoose.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        remarkControlList.Add(Remark);
                    }
                }
                if (remarkControlList.Count > 0)
                {
                    int remarkcount = remarkControlList.Count;
                    // Each page holds 5*row-2 remarks, because the last two cells of the last row
                    // hold the up and down arrows. Example: row 2 gives 8 per page, so 17 remarks
                    // make 3 pages.
                    int remarkcounts = 5 * row - 2;
                    if (remarkcount > 0)
                    {
                        int index = 0;
                        // Pages round up. Example: 8 per page and 16 remarks give exactly 2 pages,
                        // while 17 give 3.
                        int page1 = remarkcount % remarkcounts == 0 ? remarkcount / remarkcounts : remarkcount / remarkcounts + 1;
                        remarkPages = page1;
                        for (int j = 0; j < row; j++)
                        {
                            for (int i = 0; i < 5; i++)
                            {
                                // The loop stops at column 3 of the last row, leaving columns 3
                                // and 4 for the arrows.
                                if (j == row - 1 && i == 3)//如果是最后一行第4个，直接退出
                                    break;
                                // Example: row 3, page 0, j 2, i 2 gives index 12, the last of the
                                // 13 remark slots on that page.
                                index = (i) + remarkcurrentPage * (remarkcounts) + j * (5);
                                if (index < remarkcount)
                                {
                                    Grid.SetRow(remarkControlList[index], j);//行
                                    Grid.SetColumn(remarkControlList[index], i);//列
                                    gdRemarkInfo.Children.Add(remarkControlList[index]);
                                }
                                else
                                {
                                    Remark = new IngredientOtherControl();
                                    Remark.Tag = "";
                                    Border bdOtherIng = Remark.FindName("bdOtherIngredient") as Border;
                                    bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                                    Grid.SetRow(Remark, j);//行
                                    Grid.SetColumn(Remark, i);//列
                                    gdRemarkInfo.Children.Add(Remark);
                                }
                            }
                        }



                        // Two arrows appear only with more than one page. With row 1, BuildLabel
                        // shows ">" for both instead of the given glyph.
                        if (remarkPages > 1)
                        {
                            Border bdOtherIng = remarkControlList[0].FindName("bdOtherIngredient") as Border;
                            // The up arrow sits in column 3 and the down arrow in column 4. Their
                            // out-of-range row lands on the last row, as in the other grids.
                            Label imageU = this.BuildLabel(row, bdOtherIng.Height, "∧");
                            imageU.MouseLeftButtonDown += imRemarkUp_MouseLeftButtonDown;
                            imageU.TouchDown += imRemarkUp_MouseLeftButtonDown;
                            Grid.SetRow(imageU, row);//行
                            Grid.SetColumn(imageU, 3);//列
                            gdRemarkInfo.Children.Add(imageU);
                            Label image = this.BuildLabel(row, bdOtherIng.Height, "∨");
                            image.MouseLeftButtonDown += imRemark_MouseLeftButtonDown;//备注左右切换
                            image.TouchDown += imRemark_MouseLeftButtonDown;//备注左右切换
                            Grid.SetRow(image, row);//行
                            Grid.SetColumn(image, 4);//列
                            gdRemarkInfo.Children.Add(image);
                        }
                        else
                        {
                            // With a single page, only column 4 of the last row gets a filler, and
                            // column 3 there stays empty.
                            Remark = new IngredientOtherControl();
                            Remark.Tag = "";
                            Border bdOtherIng = Remark.FindName("bdOtherIngredient") as Border;
                            bdOtherIng.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                            Grid.SetRow(Remark, row);//行
                            Grid.SetColumn(Remark, 4);//列
                            gdRemarkInfo.Children.Add(Remark);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadNoteInfo加载备注出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 备注上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imRemarkUp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Steps back one page and wraps from the first page to the last. Example: with 3
                // pages, page 0 goes to page 2.
                remarkcurrentPage--;
                if (remarkcurrentPage < 0)
                {
                    remarkcurrentPage = remarkPages - 1;
                }
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);
            }
            catch (Exception ex)
            {
                WriteLog("imRemarkUp_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 加载行列
        /// </summary>
        /// <param name="row"></param>
        private void BulidRowColumn(int row, Grid grid)
        {
            // Rows and five equal star columns are appended, not replaced, so each grid must get
            // this call only once.
            for (int i = 0; i < row; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
            for (int j = 0; j < 5; j++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }

        #region 单位事件
        /// <summary>
        /// 单位下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imUnit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Advances one unit page and wraps to the first after the last.
                if (unitcurrentPage + 1 < unitPages)
                {
                    unitcurrentPage++;
                }
                else
                {
                    unitcurrentPage = 0;
                }
                // The rebuild redraws the marks from unitList, so a chosen unit stays marked
                // across pages.
                LoadUnitInfo();
            }
            catch (Exception ex)
            {
                WriteLog("imUnit_MouseLeftButtonDown:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 单位点击事件
        /// </summary>
        /// <param name="sender"></param>
        private void bdUnit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // sender is the whole tile, since LoadUnitInfo attaches the handlers to the
                // IngredientOtherControl itself.
                IngredientOtherControl OtherControl = sender as IngredientOtherControl;
                if (OtherControl != null)
                {
                    // Placeholder tiles carry the tag "" and are ignored.
                    if (OtherControl.Tag.ToString() != "")
                    {
                        MenuDishesPrice MdpMenuPriceTmp = (MenuDishesPrice)OtherControl.Tag;
                        // Single choice: a different unit replaces the chosen one, and tapping the
                        // chosen unit again keeps it. A unit can never be cleared by tapping.
                        if (unitList.Count > 0)
                        {
                            if (MdpMenuPriceTmp.dnid != unitList[0].dnid)
                            {
                                // The old unit's tile is found among all unit tiles, on any page,
                                // and its mark is cleared.
                                for (int i = 0; i < unitControlList.Count; i++)
                                {
                                    MenuDishesPrice MdpMenuPrice = (MenuDishesPrice)unitControlList[i].Tag;
                                    if (unitList[0].dnid == MdpMenuPrice.dnid)
                                    {
                                        Label lblChoose = unitControlList[i].FindName("lblOtherChoice") as Label;
                                        lblChoose.Visibility = Visibility.Collapsed;
                                        break;
                                    }
                                }
                                unitList.Remove(unitList[0]);
                                unitList.Add(MdpMenuPriceTmp);
                            }
                        }
                        else
                        {
                            // The first choice is simply added.
                            unitList.Add(MdpMenuPriceTmp);
                        }
                        Label lblcuont = OtherControl.FindName("lblOtherChoice") as Label;
                        if (OtherControl != null)
                        {
                            lblcuont.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("bdUnit_MouseLeftButtonDown:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 做法事件

        /// <summary>
        /// 做法下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imPractice_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (practiceCurrentPage + 1 < practicePages)
                {
                    practiceCurrentPage++;
                }
                else
                {
                    practiceCurrentPage = 0;
                }
                // practiceRows is the row count LoadInfo chose, so paging keeps the same layout.
                LoadPracticeInfo(practiceRows);
            }
            catch (Exception ex)
            {
                WriteLog("imPractice_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 做法点击事件
        /// </summary>
        /// <param name="sender"></param>
        private void bdPractice_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                IngredientOtherControl OtherControl = sender as IngredientOtherControl;
                if (OtherControl != null)
                {
                    if (OtherControl.Tag.ToString() != "")
                    {
                        Label lblchoose = OtherControl.FindName("lblOtherChoice") as Label;
                        // A fresh category stands in when the practice's group is not among the
                        // categories.
                        practiceCategoryClass groups = new practiceCategoryClass();
                        disheprice dishepri = (disheprice)OtherControl.Tag;
                        if (practiceList.Count > 0)
                        {
                            for (int i = 0; i < practiceCategoryGroups.Count; i++)
                            {
                                if (dishepri.groupid == practiceCategoryGroups[i].groupid)
                                {
                                    groups = practiceCategoryGroups[i];
                                    break;
                                }
                            }
                            // For a required single-choice group, the tap swaps the group's
                            // earlier pick for this one.
                            if (groups.choiceflag == 1 && groups.choicetype == 0)
                            {
                                // A new empty disheprice stands in when the group has no choice
                                // yet. Its practiceid is the type default, and the Remove call
                                // below finds nothing to take out.
                                disheprice oldpractice = new disheprice();
                                for (int i = 0; i < practiceList.Count; i++)
                                {
                                    if (dishepri.groupid == practiceList[i].groupid)
                                    {
                                        oldpractice = practiceList[i];
                                        break;
                                    }
                                }
                                // Tapping the chosen practice again changes nothing, so a required
                                // single choice cannot be cleared by tapping.
                                if (dishepri.practiceid != oldpractice.practiceid)
                                {
                                    // The earlier pick's mark is cleared on whichever tile carries
                                    // its practiceid, on any page.
                                    for (int m = 0; m < practiceControlList.Count; m++)
                                    {
                                        disheprice tmp = (disheprice)practiceControlList[m].Tag;
                                        if (oldpractice.practiceid == tmp.practiceid)
                                        {
                                            Label lblchoose1 = practiceControlList[m].FindName("lblOtherChoice") as Label;
                                            lblchoose1.Visibility = Visibility.Collapsed;
                                            break;
                                        }
                                    }
                                    lblchoose.Visibility = Visibility.Visible;
                                    practiceList.Remove(oldpractice);
                                    practiceList.Add(dishepri);
                                }
                            }
                            else
                            {
                                // Other groups toggle freely. No cap is applied here, since
                                // btnSure_Click checks selectcount at confirm.
                                if (lblchoose.Visibility == Visibility.Visible)
                                {
                                    lblchoose.Visibility = Visibility.Collapsed;
                                    practiceList.Remove(dishepri);
                                }
                                else
                                {
                                    lblchoose.Visibility = Visibility.Visible;
                                    practiceList.Add(dishepri);
                                }
                            }
                        }
                        else
                        {
                            // With nothing chosen yet, the first tap always selects, whatever the
                            // group rule.
                            lblchoose.Visibility = Visibility.Visible;
                            practiceList.Add(dishepri);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("bdPractice_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 配料事件
        /// <summary>
        /// 配料查看下页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imIngredient_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (currentPage + 1 < ingredientPages)
                {
                    currentPage++;
                }
                else
                {
                    currentPage = 0;
                }
                // false skips the replay, so a page turn only redraws the current selection.
                LoadIngredientInfo(dishtypeid, dishSecendList, ingredientRows, false);
            }
            catch (Exception ex)
            {
                WriteLog("imIngredient_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 配料切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdIngredient_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Border Ingredient = sender as Border;
                if (Ingredient != null)
                {
                    if (Ingredient.Tag.ToString() != "")
                    {
                        bool ChooseNew = true;
                        Label lblchoose = Ingredient.FindName("lblChoice") as Label;
                        Toppinggroups toppingcategory = new Toppinggroups();
                        Toppings toppingstmp = (Toppings)Ingredient.Tag;
                        // The topping's group decides the path: selectflag 1 is a one-of swap, and
                        // any other flag allows portion counts.
                        toppingcategory = GetToppinggroups(toppingstmp.remarkid);
                        if (toppingcategory.selectflag != 1)
                        {
                            // The counter panel is found through the tile's parent stack panel, so
                            // the tile template must keep the border inside it.
                            StackPanel spCount = (Ingredient.Parent as StackPanel).FindName("SPcount") as StackPanel;
                            // While the counter is showing, a tile tap does nothing, and further
                            // portions come from the plus button.
                            if (spCount.Visibility != Visibility.Visible)
                            {
                                // numberList collects the group's current entries in toppingsList
                                // order, oldest first.
                                List<Toppings> numberList = new List<Toppings>();
                                // An optional group with cap 1 shows no counter, since its
                                // quantity can only be one.
                                if (toppingcategory.selectflag == 0 || (toppingcategory.selectflag == 2 && toppingcategory.selectcount != 1))
                                {
                                    spCount.Visibility = Visibility.Visible;
                                }

                                lblchoose.Visibility = Visibility.Visible;
                                if (toppingsList.Count > 0)
                                {
                                    numberList = new List<Toppings>();
                                    for (int j = 0; j < toppingsList.Count; j++)
                                    {
                                        if (toppingstmp.remarkid == toppingsList[j].remarkid)
                                        {
                                            numberList.Add(toppingsList[j]);
                                        }
                                    }
                                    if (numberList.Count > 0)
                                    {
                                        if (toppingcategory.selectflag != 2)
                                        {
                                            // When adding one more would pass the group's limit,
                                            // the oldest entry of the group (first in
                                            // toppingsList) is dropped and its counter
                                            // decremented. Example: selectcount 2 with A and B
                                            // chosen; tapping C removes A and adds C.
                                            if (numberList.Count + 1 > toppingcategory.selectcount)
                                            {
                                                for (int m = 0; m < ingredientControlList.Count; m++)
                                                {
                                                    Toppings tmp = (Toppings)ingredientControlList[m].Tag;
                                                    if (numberList[0].tpid == tmp.tpid)
                                                    {
                                                        TextBlock txtbcount = ingredientControlList[m].FindName("txtbEcou") as TextBlock;
                                                        int number1 = Convert.ToInt32(txtbcount.Text);
                                                        if (number1 - 1 == 0)
                                                        {
                                                            // When the displaced tile's count would reach 0, its
                                                            // mark and counter are hidden instead of showing 0.
                                                            Label lblchoose1 = ingredientControlList[m].FindName("lblChoice") as Label;
                                                            lblchoose1.Visibility = Visibility.Collapsed;
                                                            StackPanel spCount1 = ingredientControlList[m].FindName("SPcount") as StackPanel;
                                                            spCount1.Visibility = Visibility.Collapsed;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // The displaced tile drops below its maximum, so its
                                                            // plus button returns to green.
                                                            TextBlock txtbjia = ingredientControlList[m].FindName("txtbJia") as TextBlock;
                                                            txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                            txtbcount.Text = (number1 - 1).ToString();
                                                            break;
                                                        }
                                                    }
                                                }
                                                ChooseNew = false;
                                                // Only the first, oldest entry of the group is
                                                // removed.
                                                toppingsList.Remove(numberList[0]);
                                            }
                                        }
                                        else
                                        {
                                            // Optional groups with selectcount 0 have no cap, so
                                            // nothing is displaced.
                                            if (toppingcategory.selectcount > 0 && (numberList.Count + 1 > toppingcategory.selectcount))
                                            {
                                                for (int m = 0; m < ingredientControlList.Count; m++)
                                                {
                                                    Toppings tmp = (Toppings)ingredientControlList[m].Tag;
                                                    if (numberList[0].tpid == tmp.tpid)
                                                    {
                                                        TextBlock txtbcount = ingredientControlList[m].FindName("txtbEcou") as TextBlock;
                                                        int number1 = Convert.ToInt32(txtbcount.Text);
                                                        if (number1 - 1 == 0)
                                                        {
                                                            Label lblchoose1 = ingredientControlList[m].FindName("lblChoice") as Label;
                                                            lblchoose1.Visibility = Visibility.Collapsed;
                                                            StackPanel spCount1 = ingredientControlList[m].FindName("SPcount") as StackPanel;
                                                            spCount1.Visibility = Visibility.Collapsed;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            TextBlock txtbjia = ingredientControlList[m].FindName("txtbJia") as TextBlock;
                                                            txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                            txtbcount.Text = (number1 - 1).ToString();
                                                            break;
                                                        }
                                                    }
                                                }
                                                ChooseNew = false;
                                                toppingsList.Remove(numberList[0]);
                                            }
                                        }
                                    }
                                }
                                // ChooseNew is false only after a displacement has happened.
                                if (ChooseNew)
                                {
                                    toppingsList.Add(toppingstmp);
                                }
                                else
                                {
                                    // After a displacement the new topping is added unless it is
                                    // the one just removed.
                                    if (numberList[0].tpid != toppingstmp.tpid)
                                    {
                                        toppingsList.Add(toppingstmp);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The new Toppings stands in when the group has no choice yet, so the
                            // tpid comparison below treats the tap as a new pick.
                            Toppings numberList = new Toppings();
                            for (int j = 0; j < toppingsList.Count; j++)
                            {
                                if (toppingstmp.remarkid == toppingsList[j].remarkid)
                                {
                                    numberList = toppingsList[j];
                                    break;
                                }
                            }
                            // Tapping the topping already chosen in a one-of group changes
                            // nothing.
                            if (toppingstmp.tpid != numberList.tpid)
                            {
                                for (int m = 0; m < ingredientControlList.Count; m++)
                                {
                                    Toppings tmp = (Toppings)ingredientControlList[m].Tag;
                                    if (numberList.tpid == tmp.tpid)
                                    {
                                        // The previous pick's mark is cleared on its tile, on any
                                        // page.
                                        Label lblchoose1 = ingredientControlList[m].FindName("lblChoice") as Label;
                                        lblchoose1.Visibility = Visibility.Collapsed;
                                        break;
                                    }
                                }
                                toppingsList.Remove(numberList);
                                toppingsList.Add(toppingstmp);
                                lblchoose.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("bdIngredient_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 备注事件
        /// <summary>
        /// 备注查看下页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imRemark_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Advances one remark page and wraps to the first after the last.
                if (remarkcurrentPage + 1 < remarkPages)
                {
                    remarkcurrentPage++;
                }
                else
                {
                    remarkcurrentPage = 0;
                }
                LoadRemarkInfo(dishtypeid, dishSecendList, remarkRows);
            }
            catch (Exception ex)
            {
                WriteLog("imRemark_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 备注点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdRemark_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                IngredientOtherControl OtherControl = sender as IngredientOtherControl;
                if (OtherControl != null)
                {
                    if (OtherControl.Tag.ToString() != "")
                    {
                        Label lblchoose = OtherControl.FindName("lblOtherChoice") as Label;
                        Remarks remarkstmp = (Remarks)OtherControl.Tag;
                        // Grouped mode applies when the category has remark groups, and otherwise
                        // dictionary mode if there are dictionary remarks.
                        if (remarkgroups.Count > 0)
                        {
                            Remarkgroups remarkgroup = new Remarkgroups();
                            if (remaksList.Count > 0)
                            {
                                if (remarkstmp.remarkid == -1)//如果是保留菜式
                                {
                                    // The hold toggles like a free remark. Its tile's Tag is the
                                    // instance already in remaksList when there is one, so Remove
                                    // finds it.
                                    if (lblchoose.Visibility == Visibility.Visible)
                                    {
                                        lblchoose.Visibility = Visibility.Collapsed;
                                        remaksList.Remove(remarkstmp);
                                    }
                                    else
                                    {
                                        lblchoose.Visibility = Visibility.Visible;
                                        remaksList.Add(remarkstmp);
                                    }
                                }
                                else
                                {
                                    // The remark's group is the one whose groupid equals its
                                    // remarkid.
                                    for (int i = 0; i < remarkgroups.Count; i++)
                                    {
                                        if (remarkstmp.remarkid == remarkgroups[i].groupid)
                                        {
                                            remarkgroup = remarkgroups[i];
                                            break;
                                        }
                                    }
                                    // Groups other than selectflag 1 toggle freely, and their
                                    // at-least-one rules are checked only at confirm.
                                    if (remarkgroup.selectflag != 1)
                                    {
                                        if (lblchoose.Visibility == Visibility.Visible)
                                        {
                                            lblchoose.Visibility = Visibility.Collapsed;
                                            remaksList.Remove(remarkstmp);
                                        }
                                        else
                                        {
                                            lblchoose.Visibility = Visibility.Visible;
                                            remaksList.Add(remarkstmp);
                                        }
                                    }
                                    else
                                    {
                                        // Tapping the chosen remark of a selectflag 1 group again
                                        // keeps it selected.
                                        lblchoose.Visibility = Visibility.Visible;
                                        // A fresh Remarks stands in when the group has no pick
                                        // yet, and removing it below finds nothing to remove.
                                        Remarks remarkstmptmp = new Remarks();
                                        for (int i = 0; i < remaksList.Count; i++)
                                        {
                                            if (remarkstmp.remarkid == remaksList[i].remarkid)
                                            {
                                                remarkstmptmp = remaksList[i];
                                                break;
                                            }
                                        }
                                        // A different remark of the same one-of group replaces the
                                        // earlier pick and clears that tile's mark.
                                        if (remarkstmp.dnid != remarkstmptmp.dnid)
                                        {
                                            for (int m = 0; m < remarkControlList.Count; m++)
                                            {
                                                Remarks tmp = (Remarks)remarkControlList[m].Tag;
                                                if (remarkstmptmp.dnid == tmp.dnid)
                                                {
                                                    Label lblchoose1 = remarkControlList[m].FindName("lblOtherChoice") as Label;
                                                    lblchoose1.Visibility = Visibility.Collapsed;
                                                    break;
                                                }
                                            }
                                            remaksList.Remove(remarkstmptmp);
                                            remaksList.Add(remarkstmp);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The first remark chosen is always selected, whatever its group's
                                // rule.
                                lblchoose.Visibility = Visibility.Visible;
                                remaksList.Add(remarkstmp);
                            }
                        }
                        else if (dictionaryList.Count > 0)
                        {
                            if (remaksList.Count > 0)
                            {
                                // Dictionary remarks have no groups, so each tap toggles.
                                if (lblchoose.Visibility == Visibility.Visible)
                                {
                                    lblchoose.Visibility = Visibility.Collapsed;
                                    remaksList.Remove(remarkstmp);
                                }
                                else
                                {
                                    lblchoose.Visibility = Visibility.Visible;
                                    remaksList.Add(remarkstmp);
                                }
                            }
                            else
                            {
                                lblchoose.Visibility = Visibility.Visible;
                                remaksList.Add(remarkstmp);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("bdRemark_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }

        #endregion


        #region 加法

        /// <summary>
        /// 配料数量减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jian_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                TextBlock txtjian = sender as TextBlock;
                // The minus button sits in the counter panel, which sits in the tile's panel, and
                // the mark is looked up from that outer panel.
                StackPanel parentspcount = txtjian.Parent as StackPanel;
                StackPanel parentsp = parentspcount.Parent as StackPanel;
                TextBlock txtcount = parentspcount.FindName("txtbEcou") as TextBlock;
                TextBlock txtjia = parentspcount.FindName("txtbJia") as TextBlock;
                if (txtcount != null)
                {
                    // The counter text is parsed as an integer. A non-numeric text throws, and the
                    // catch below logs it.
                    int number = Convert.ToInt32(txtcount.Text);
                    // At 1 the counter and mark are hidden, and the text stays at 1, which matches
                    // the single entry a later tile tap adds.
                    if (number - 1 == 0)
                    {
                        Label lblchoose = parentsp.FindName("lblChoice") as Label;
                        lblchoose.Visibility = Visibility.Collapsed;
                        parentspcount.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Below the maximum, the plus button returns from grey to the active
                        // colour.
                        txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        txtcount.Text = (number - 1).ToString();
                    }

                    if (toppingsList.Count > 0)
                    {
                        Toppings toppingstmp = (Toppings)txtjian.Tag;
                        // Only the first entry with this tpid is removed, taking away a single
                        // portion.
                        for (int i = 0; i < toppingsList.Count; i++)
                        {
                            if (toppingstmp.tpid == toppingsList[i].tpid)
                            {
                                toppingsList.Remove(toppingsList[i]);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("jian_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 配料数量加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jia_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // ChooseNew stays true while every entry of the group is this topping. Any other
                // topping in the group turns it false.
                bool ChooseNew = true;
                IngredientControl ingredientControl = new IngredientControl();
                List<Toppings> numberList = new List<Toppings>();
                TextBlock txtjia = sender as TextBlock;
                // The plus button's parent is the counter panel that holds the count text.
                StackPanel spcount = txtjia.Parent as StackPanel;
                TextBlock txtcount = spcount.FindName("txtbEcou") as TextBlock;
                if (txtcount != null)
                {
                    int number = Convert.ToInt32(txtcount.Text);
                    Toppinggroups toppingcategory = new Toppinggroups();
                    Toppings toppingstmp = (Toppings)txtjia.Tag;
                    toppingcategory = GetToppinggroups(toppingstmp.remarkid);
                    // With nothing chosen yet, the tap changes nothing.
                    if (toppingsList.Count > 0)
                    {
                        for (int i = 0; i < toppingsList.Count; i++)
                        {
                            if (toppingcategory.groupid == toppingsList[i].remarkid)
                            {
                                numberList.Add(toppingsList[i]);
                                if (toppingstmp.tpid != toppingsList[i].tpid)
                                {
                                    ChooseNew = false;
                                }
                            }
                        }
                        // numberList is empty when the group has no entry, and then the tap
                        // changes nothing. selectflag 1 groups match neither branch below, so plus
                        // does nothing for them.
                        if (numberList.Count > 0)
                        {
                            // Exact-count groups: if only this topping is chosen it may grow to
                            // selectcount, and if others are present the whole group total is
                            // capped.
                            if (toppingcategory.selectflag == 0)
                            {
                                if (ChooseNew)
                                {
                                    // Adding stops at selectcount. Example: selectcount 3 and
                                    // count 2 makes 3, and plus is greyed. A further tap does
                                    // nothing.
                                    if (number + 1 <= toppingcategory.selectcount)//选择的metailID的数量等于最大数量，并且已经选择过的不能在点加号添加
                                    {
                                        if (number + 1 == toppingcategory.selectcount)
                                        {
                                            txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                        txtcount.Text = (number + 1).ToString();
                                        toppingsList.Add(toppingstmp);
                                    }
                                }
                                else
                                {
                                    // With other toppings in the group and the group already full,
                                    // the oldest entry of the group is displaced before this one
                                    // is added. A group still under its limit just gains one.
                                    if (numberList.Count + 1 > toppingcategory.selectcount)
                                    {
                                        for (int i = 0; i < ingredientControlList.Count; i++)
                                        {
                                            Toppings tmp = (Toppings)ingredientControlList[i].Tag;
                                            if (numberList[0].tpid == tmp.tpid)
                                            {
                                                // When the oldest entry is another topping, that
                                                // topping's counter is decremented.
                                                if (numberList[0].tpid != toppingstmp.tpid)
                                                {
                                                    if (Convert.ToInt32(txtcount.Text) + 1 == toppingcategory.selectcount)
                                                    {
                                                        txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                    }
                                                    ingredientControl = ingredientControlList[i];
                                                    // Example: selectcount 3 with entries A, A, B in
                                                    // that order. Plus on B removes the first A, A's
                                                    // counter shows 1 and B's shows 2.
                                                    toppingsList.Remove(numberList[0]);
                                                    TextBlock txtbcount = ingredientControl.FindName("txtbEcou") as TextBlock;
                                                    TextBlock txtbjia = ingredientControl.FindName("txtbJia") as TextBlock;
                                                    int number1 = Convert.ToInt32(txtbcount.Text);
                                                    if (number1 - 1 == 0)
                                                    {
                                                        StackPanel spCount1 = ingredientControl.FindName("SPcount") as StackPanel;
                                                        spCount1.Visibility = Visibility.Collapsed;
                                                        Label lblchoose1 = ingredientControl.FindName("lblChoice") as Label;
                                                        lblchoose1.Visibility = Visibility.Collapsed;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        txtbcount.Text = (number1 - 1).ToString();
                                                        txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    // When the oldest entry is this same topping, the
                                                    // first entry of a different topping in the group is
                                                    // removed instead. The ChooseNew test guarantees
                                                    // such an entry exists.
                                                    Toppings numbert = numberList.Where(t => !(t.tpid == toppingstmp.tpid)).First();
                                                    // Example: selectcount 2 with entries B, A in that
                                                    // order. Plus on B removes A, and B's counter shows
                                                    // 2.
                                                    toppingsList.Remove(numbert);
                                                    for (int j = 0; j < ingredientControlList.Count; j++)
                                                    {
                                                        Toppings tmp1 = (Toppings)ingredientControlList[j].Tag;
                                                        if (numbert.tpid == tmp1.tpid)
                                                        {
                                                            TextBlock txtbcount1 = ingredientControlList[j].FindName("txtbEcou") as TextBlock;
                                                            int number1 = Convert.ToInt32(txtbcount1.Text);
                                                            if (number1 - 1 == 0)
                                                            {
                                                                StackPanel spCount1 = ingredientControlList[j].FindName("SPcount") as StackPanel;
                                                                spCount1.Visibility = Visibility.Collapsed;
                                                                Label lblchoose1 = ingredientControlList[j].FindName("lblChoice") as Label;
                                                                lblchoose1.Visibility = Visibility.Collapsed;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                txtbcount1.Text = (number1 - 1).ToString();
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        // The pressed topping's counter rises by one and turns
                                        // grey once it reaches the cap.
                                        txtcount.Text = (number + 1).ToString();
                                        if (Convert.ToInt32(txtcount.Text) == toppingcategory.selectcount)
                                        {
                                            txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                    }
                                    else
                                    {
                                        // Under the limit, the group simply gains one portion of
                                        // this topping.
                                        txtcount.Text = (number + 1).ToString();
                                        if (Convert.ToInt32(txtcount.Text) == toppingcategory.selectcount)
                                        {
                                            txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                    }
                                    // The new portion is appended, which makes it the newest entry
                                    // of the group.
                                    toppingsList.Add(toppingstmp);
                                }
                            }
                            else if (toppingcategory.selectflag == 2)
                            {
                                // Optional groups with cap 1 or 0 skip the limit checks and always
                                // add a portion.
                                if (toppingcategory.selectcount > 1)
                                {
                                    if (ChooseNew)
                                    {
                                        if (number + 1 <= toppingcategory.selectcount)//选择的metailID的数量等于最大数量，并且已经选择过的不能在点加号添加
                                        {
                                            if (number + 1 == toppingcategory.selectcount)
                                            {
                                                txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                            txtcount.Text = (number + 1).ToString();
                                            toppingsList.Add(toppingstmp);
                                        }
                                    }
                                    else
                                    {
                                        // Same displacement as for exact-count groups, applied
                                        // only when the cap is above 1.
                                        if (numberList.Count + 1 > toppingcategory.selectcount)
                                        {
                                            for (int i = 0; i < ingredientControlList.Count; i++)
                                            {
                                                Toppings tmp = (Toppings)ingredientControlList[i].Tag;
                                                if (numberList[0].tpid == tmp.tpid)
                                                {
                                                    if (numberList[0].tpid != toppingstmp.tpid)
                                                    {
                                                        if (Convert.ToInt32(txtcount.Text) + 1 == toppingcategory.selectcount)
                                                        {
                                                            txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                        }
                                                        ingredientControl = ingredientControlList[i];
                                                        toppingsList.Remove(numberList[0]);
                                                        TextBlock txtbcount = ingredientControl.FindName("txtbEcou") as TextBlock;
                                                        TextBlock txtbjia = ingredientControl.FindName("txtbJia") as TextBlock;
                                                        int number1 = Convert.ToInt32(txtbcount.Text);
                                                        if (number1 - 1 == 0)
                                                        {
                                                            StackPanel spCount1 = ingredientControl.FindName("SPcount") as StackPanel;
                                                            spCount1.Visibility = Visibility.Collapsed;
                                                            Label lblchoose1 = ingredientControl.FindName("lblChoice") as Label;
                                                            lblchoose1.Visibility = Visibility.Collapsed;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            txtbcount.Text = (number1 - 1).ToString();
                                                            txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Toppings numbert = numberList.Where(t => !(t.tpid == toppingstmp.tpid)).First();
                                                        toppingsList.Remove(numbert);
                                                        for (int j = 0; j < ingredientControlList.Count; j++)
                                                        {
                                                            Toppings tmp1 = (Toppings)ingredientControlList[j].Tag;
                                                            if (numbert.tpid == tmp1.tpid)
                                                            {
                                                                TextBlock txtbcount1 = ingredientControlList[j].FindName("txtbEcou") as TextBlock;
                                                                int number1 = Convert.ToInt32(txtbcount1.Text);
                                                                if (number1 - 1 == 0)
                                                                {
                                                                    StackPanel spCount1 = ingredientControlList[j].FindName("SPcount") as StackPanel;
                                                                    spCount1.Visibility = Visibility.Collapsed;
                                                                    Label lblchoose1 = ingredientControlList[j].FindName("lblChoice") as Label;
                                                                    lblchoose1.Visibility = Visibility.Collapsed;
                                                                    break;
                                                                }
                                                                else
                                                                {
                                                                    txtbcount1.Text = (number1 - 1).ToString();
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                            txtcount.Text = (number + 1).ToString();
                                            if (Convert.ToInt32(txtcount.Text) == toppingcategory.selectcount)
                                            {
                                                txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                        }
                                        else
                                        {
                                            txtcount.Text = (number + 1).ToString();
                                            if (Convert.ToInt32(txtcount.Text) == toppingcategory.selectcount)
                                            {
                                                txtjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                        }
                                        toppingsList.Add(toppingstmp);
                                    }
                                }
                                else
                                {
                                    // With selectcount 1 or 0 no limit check runs, and every tap
                                    // adds a portion.
                                    txtcount.Text = (number + 1).ToString();
                                    toppingsList.Add(toppingstmp);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("jia_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Builds a paging arrow as a green label of the given height. With a single row, the glyph
        /// is forced to "&gt;" to suggest sideways paging.
        /// </summary>
        private Label BuildLabel(int row, double height, String content = "∨")
        {
            Label imageU = new Label();
            if (row > 1)
            {
                imageU.Content = content;
            }
            else
            {
                imageU.Content = ">";
            }
            imageU.FontSize = 30;
            imageU.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
            imageU.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            imageU.VerticalAlignment = VerticalAlignment.Center;
            imageU.HorizontalContentAlignment = HorizontalAlignment.Center;
            imageU.VerticalContentAlignment = VerticalAlignment.Center; ;
            // The height matches the tile border passed in. If that border's Height is unset it is
            // NaN, and the label sizes itself.
            imageU.Height = height;
            imageU.Margin = new Thickness(0, 0, 5, 5);
            return imageU;
        }

        /// <summary>
        /// 套菜子菜加料数量 * 明细数量
        /// </summary> 
        /// <param name="ToppingList">明细相关配料</param>
        /// <param name="dishesCount">菜品数量</param>
        /// <returns></returns>
        private List<Toppings> setYiFenListToppings(List<Toppings> ToppingList, double dishesCount)
        {
            // A separate list is built so that the saved line's own list is left untouched.
            List<Toppings> tmpToppings = new List<Toppings>();

            //将明细中配料存到临时集合中
            for (int i = 0; i < ToppingList.Count; i++)
            {
                tmpToppings.Add(ToppingList[i]);
            }

            if (tmpToppings.Count > 0)
            {
                int TpIdTmp = 0;
                List<Toppings> ToppingsList = new List<Toppings>();
                foreach (Toppings ToppingsTmp in tmpToppings)
                {
                    // A tpid is skipped only when it equals the one just handled, so each run of
                    // equal tpid is counted once.
                    if (ToppingsTmp.tpid != TpIdTmp)
                    {
                        // TpCount is this tpid's total divided by the line count, and the loop
                        // adds one entry per whole or partial unit. Example: 4 entries with count
                        // 2 give 2, while 5 entries with count 2 give 2.5 and so 3.
                        double TpCount = tmpToppings.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count / dishesCount;
                        for (int j = 0; j < TpCount; j++)
                        {
                            ToppingsList.Add(ToppingsTmp);
                        }
                        TpIdTmp = ToppingsTmp.tpid;
                    }
                }
                tmpToppings.Clear();
                tmpToppings = ToppingsList;
            }
            // The result is ordered by order and then tpno.
            return tmpToppings.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
        }

        /// <summary>
        /// Writing the log must never raise from a UI handler, so any failure here is swallowed.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                // Every entry is written with the window name as its prefix.
                WebUtils.WriteLog("TopPingGroupsWindow：", content);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 临时备注点机事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblRemarkTmp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            //设置input弹出框信息
            string RemarkTmpStr = "";
            // The note dialog opens owned by this window, with the current note trimmed or empty.
            ToppingGroupsTemporaryRemarkWindow input = new ToppingGroupsTemporaryRemarkWindow(String.IsNullOrEmpty(lblRemarkContent.Text) ? "" : lblRemarkContent.Text.ToString().Trim()){
                                Owner = this,
                                ShowInTaskbar = false,
                                Background = { Opacity = 0.7 },
                            };
            // The handler only stores the text, which is applied below only if the dialog returns
            // true.
            input.OnSuccessed += (string RemarkTmps) =>
            {
                RemarkTmpStr = RemarkTmps;
            };

            // ShowDialog blocks until the dialog closes. On false the current note is kept and
            // nothing is redrawn.
            if (input.ShowDialog().Value)
            {
                lblRemarkContent.Text = RemarkTmpStr;
            }
            else
            {
                return;
            }
            // Shows or hides the note row for the new text and resizes it.
            setLblRemarkNameVisible();
        }

        /// <summary>
        /// 设定临时备注是否显示
        /// </summary>
        private void setLblRemarkNameVisible()
        {
            if (lblRemarkContent.Text.ToString().Trim().Length > 0)
            {
                lblRemarkName.Visibility = Visibility.Visible;
                lblRemarkContent.Visibility = Visibility.Visible;

                // ActualWidth is 0 before layout, which is why this also runs from Loaded and not
                // from the constructor.
                double TmpContentWidth = this.spRemarkInfo.ActualWidth - lblRemark.ActualWidth - lblRemarkName.ActualWidth - lblRemarkTmp.ActualWidth - 20;
                // Example: a panel 600 wide with captions of 80, 60 and 120 leaves
                // 600-80-60-120-20 = 320 for the note, and a negative result is clamped to 0.
                lblRemarkContent.MaxWidth = (TmpContentWidth < 0) ? 0 : TmpContentWidth;
            }
            else
            {
                // Hidden keeps the caption's space, so the row does not shift when a note appears.
                lblRemarkName.Visibility = Visibility.Hidden;
                lblRemarkContent.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 页面加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void topPingGroupsWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once layout exists, so a note replayed in the constructor is shown with a real
            // width.
            setLblRemarkNameVisible();
        }

        /// <summary>
        /// Clearing the root grid on unload detaches the built tiles and their event handlers from
        /// the closed window.
        /// </summary>
        private void TopPingGroupsWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowShowDialog.Children.Clear();
            }
            catch (Exception ex)
            {
                this.WriteLog("TopPingGroupsWin_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
