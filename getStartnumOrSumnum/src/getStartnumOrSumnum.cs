/*
 * Works out the starting quantity, step quantity and count to use when a dish is added, reduced or
 * edited, as a plugin exported with metadata for a host to discover. Register with four arguments
 * supplies the source type, the result object, the dish being edited and the grid of order rows.
 * Execute then reads the dish's startnum and sumnum and writes startnum, sumnum or count into the
 * result object. Register must come before Execute, or the fields' fresh default objects are used.
 * The edit path also scans the grid's rows to see whether the same dish is already ordered.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace getStartnumOrSumnum
{
    [global::System.ComponentModel.Composition.ExportMetadata("IsPlugger", "True")]
    [global::System.ComponentModel.Composition.ExportMetadata("PluginName", "StartnumOrSumnumControl")]
    [global::System.ComponentModel.Composition.ExportMetadata("PluginType", "StartnumOrSumnum")]
    [global::System.ComponentModel.Composition.ExportMetadata("Version", "1.0.0")]
    public class getStartnumOrSumnum : IPlugger
    {
        /// <summary>
        /// Result object: every branch of Execute writes into it, and the edit path reads back the
        /// startnum and sumnum it has just set.
        /// </summary>
        private StartnumOrSumnumClass StartnumOrSumnumCls = new StartnumOrSumnumClass();
        private PelvaVia.Catering.Models.MenuClass menuClass = new PelvaVia.Catering.Models.MenuClass();
       
        /// <summary>
        /// Only OrderEdit and fast-food OrderControl children are examined in the edit path; any
        /// other child is skipped.
        /// </summary>
        private System.Windows.Controls.Grid grd = new System.Windows.Controls.Grid();

        /// <summary>
        /// Holds what Clone returns for each collected row's menu item, so the comparison below
        /// works on those results and not on the rows' own items.
        /// </summary>
        private List<MenuClass> menuClsList=new List<MenuClass>();
        private int SourceType = 0;
        public string PluggerName { get; set; } = "StartnumOrSumnumControl";
        public string PluginType { get; set; } = "StartnumOrSumnum";
        public IPluginHost _host = null;

        public System.Windows.Controls.ContentControl GetContentControl()
        {
            return null;
        }

        public void Register(IPluginHost host)
        {
            this._host = host;
        }
        /// <summary>
        /// Arguments are taken only when exactly four are passed; any other count leaves all fields
        /// unchanged. A null slot keeps the current value, and a slot of the wrong type throws
        /// InvalidCastException from the cast.
        /// </summary>
        public void Register(params object[] obj)
        {
            if (obj.Length == 4)
            {
                if (obj[0] != null)
                    SourceType = (int)obj[0];
                if (obj[1] != null)
                    StartnumOrSumnumCls = (StartnumOrSumnumClass)obj[1];
                if (obj[2] != null)
                    menuClass = (PelvaVia.Catering.Models.MenuClass)obj[2];
                if (obj[3] != null)
                    grd = (System.Windows.Controls.Grid)obj[3];
            }

        }
        /// <summary>
        /// Drops the host reference; a second call finds it null and does nothing.
        /// </summary>
        public void Unregister()
        {
            if (this._host == null)
                return;
            this._host = null;
        }

        public string Command { get; set; }

        private List<PluginCommand> commands = new List<PluginCommand>();
        /// <summary>
        /// This class never adds to the list, so the host sees it empty unless it fills it itself.
        /// </summary>
        public List<PluginCommand> Commands
        {
            get { return this.commands; }
        }

        /// <summary>
        /// Any command other than plus or reduce, including null, takes the edit path in default.
        /// </summary>
        public void Execute(string cmd)
        {
            switch (cmd)
            {
                case "plus":
                    // 加菜
                    if (menuClass!= null)
                    {
                        // A dish whose start and step are both at most 1 needs no special
                        // quantity, so the result is reset to 1 and 1 and count is left as it was.
                        if (menuClass.startnum <= 1 && menuClass.sumnum <= 1)
                        {
                            setStartnumOrSumnumCls(1, 1);
                            return;
                        }
                        // Adding steps by sumnum: with startnum 2 and sumnum 1, count becomes 1.
                        StartnumOrSumnumClsCount(menuClass.sumnum);
                        return;
                    }
                    break;
                case "reduce":
                    // 减菜
                    if (menuClass!= null)
                    {
                        if (menuClass.startnum <= 1 && menuClass.sumnum <= 1)
                        {
                            setStartnumOrSumnumCls(1, 1);
                            return;
                        }
                        else
                        {
                            // Count is set back to startnum only when it has fallen to startnum or
                            // below. With startnum 3 and count 2 it becomes 3; with count 5
                            // nothing is written.
                            if (menuClass.count <= menuClass.startnum)
                            {
                                StartnumOrSumnumClsCount(menuClass.startnum);
                                return;
                            }
                        }
                    }
                    break;
                default:
                    // 改菜(修改菜的份数)
                    if (menuClass != null)
                    {
                        if (menuClass.startnum <= 1 && menuClass.sumnum <= 1)
                        {
                            setStartnumOrSumnumCls(1, 1);
                            return;
                        }
                        else
                        {
                            // A dish in dihsesListKd with the same id is treated as having no
                            // start or step if it is auto-loaded by people or by table, has a
                            // price with isyudingdishes equal to 1, or has istick equal to 1. Its
                            // result is reset to 1 and 1 and the grid scan is skipped.
                            if (PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd
                                .Where(o => o.dishesid == menuClass.dishesId 
                                && (o.isautoloadingpeople==1 || o.isautoloadingtable == 1 || o.dishesPrices.Where(s=>s.isyudingdishes==1).ToList().Count>0 || o.istick == 1)).Count() > 0)
                            {

                                setStartnumOrSumnumCls(1, 1);
                                return;
                            }
                            else
                            {
                                // Copies the dish's own values so the grid check below can read
                                // them back from the result object.
                                setStartnumOrSumnumCls(menuClass.startnum, menuClass.sumnum);
                            }
                        }
                    }

                    #region 快餐
                    // 改菜(修改菜的份数)
                    // The list is a field that is kept between calls, so entries from an earlier
                    // scan must be dropped first, even when the grid is now empty.
                    menuClsList.Clear();
                    if (grd != null && grd.Children.Count > 0)
                    {
                        for (int i = 0; i < grd.Children.Count; i++)
                        {
                            if (grd.Children[i] is PelvaVia.Catering.WpfControls.OrderEdit)
                            {
                                PelvaVia.Catering.WpfControls.OrderEdit nORew = (grd.Children[i] as PelvaVia.Catering.WpfControls.OrderEdit);
                                // A row's item is collected only when packageZfFlag is 0.
                                if (nORew != null && nORew.menuclass != null && nORew.menuclass.packageZfFlag == 0)
                                {
                                    menuClsList.Add((MenuClass)nORew.menuclass.Clone());
                                }
                            }
                            else if (grd.Children[i] is PelvaVia.Catering.FastFood.FastFoodControl.OrderControl)
                            {
                                PelvaVia.Catering.FastFood.FastFoodControl.OrderControl OrderMenu = (grd.Children[i] as PelvaVia.Catering.FastFood.FastFoodControl.OrderControl);
                                if (OrderMenu != null && OrderMenu.MenuCls != null && OrderMenu.MenuCls.packageZfFlag == 0)
                                {
                                    menuClsList.Add((MenuClass)OrderMenu.MenuCls.Clone());
                                }
                            }
                        }
                    }
                    // If the dish is already in the grid, count is the step; otherwise it is the
                    // start. With startnum 2 and sumnum 1, a matching row gives count 1 and no
                    // match gives 2.
                    if (menuClsList != null && menuClsList.Count > 0)
                    {
                        List<MenuClass> TmpmenuCls = menuClsList.Where(o => o.dishesId == menuClass.dishesId).ToList();
                        if (TmpmenuCls != null && TmpmenuCls.Count > 0)
                        {
                            StartnumOrSumnumClsCount(StartnumOrSumnumCls.sumnum);
                            break;
                        }
                        else
                        {
                            StartnumOrSumnumClsCount(StartnumOrSumnumCls.startnum);
                            break;
                        }
                    }
                    else
                    {
                        StartnumOrSumnumClsCount(StartnumOrSumnumCls.startnum);
                        break;
                    }
                    #endregion
            }
        }

        private void setStartnumOrSumnumCls(double startnum,double sumnum)
        {
            StartnumOrSumnumCls.startnum = startnum;
            StartnumOrSumnumCls.sumnum = sumnum;
        }

        private void StartnumOrSumnumClsCount(double countTmp)
        {
            StartnumOrSumnumCls.count = countTmp;
        }

        /// <summary>
        /// Compares two price lists by their practiceid values only. Each list is joined into a key
        /// such as "1,3,", and null and empty lists both give an empty key, so they match each
        /// other. Duplicates count, so [1,1] and [1] differ. Any exception gives false.
        /// </summary>
        private bool CheckEntity(List<disheprice> list1, List<disheprice> list2)
        {
            try
            {
                StringBuilder sb1 = new StringBuilder();
                StringBuilder sb2 = new StringBuilder();

                if (list1 != null && list1.Count > 0)
                {
                    // Sorting first makes order irrelevant, so [3,1] and [1,3] both give "1,3,".
                    list1 = list1.OrderBy(o => o.practiceid).ToList();
                    foreach (disheprice s in list1)
                    {
                        sb1.Append(s.practiceid + ",");
                    }
                }
                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.practiceid).ToList();
                    foreach (disheprice s in list2)
                    {
                        sb2.Append(s.practiceid + ",");
                    }
                }
                if (sb1.ToString() == sb2.ToString())
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like CheckEntity but is keyed on tpid and count, so the same topping in different
        /// amounts does not match.
        /// </summary>
        private bool CheckEntityToppingsNew(List<Toppings> list1, List<Toppings> list2,bool SameBool)
        {
            try
            {
                bool list1Bool = false;
                bool list2Bool = false;

                StringBuilder sb1 = new StringBuilder();
                StringBuilder sb2 = new StringBuilder();

                if (list1 != null && list1.Count > 0)
                {
                    list1 = list1.OrderBy(o => o.tpid).ToList();
                    foreach (Toppings s in list1)
                    {
                        sb1.Append(s.tpid + "," + s.count + ";");
                    }
                    list1Bool = true;
                }
                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.tpid).ToList();
                    foreach (Toppings s in list2)
                    {
                        sb2.Append(s.tpid + "," + s.count + ";");
                    }
                    list2Bool = true;
                }
                // With equal keys, SameBool set turns the result to false whenever either list has
                // items, so only two null or empty lists then compare as true. For example, [{tpid
                // 2, count 1}] against itself gives true when SameBool is false and false when it
                // is true.
                if (sb1.ToString() == sb2.ToString())
                {
                    if (SameBool && (list1Bool || list2Bool))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
