/*
 * Shows one ordered dish from a MenuClass with its count and weight. The name is indented for
 * package entries. Small icons show the weighing, status, special-offer and free flags, and a
 * remark panel appears when any of six remark strings is set. Menu_Load also writes empty strings
 * back into null remark fields of the object passed in. It then narrows the name by the width of
 * each visible icon. The constructor calls Menu_Load before storing the object, and the Unloaded
 * handler clears the stored references.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// WeiXinOrderEditControl.xaml 的交互逻辑
    /// </summary>
    public partial class WeiXinOrderEditControl : UserControl
    {
        /// <summary>
        /// Set by the constructor after Menu_Load runs and nulled on unload. Menu_Load itself reads
        /// only its parameter.
        /// </summary>
        public MenuClass menuclass;
        public WeiXinOrderEditControl(MenuClass menuClass)
        {
            // Creates the named elements that Menu_Load writes, so it has to run first.
            InitializeComponent();
            Menu_Load(menuClass);
            this.menuclass = menuClass;
        }


        /// <summary>
        /// 赋菜品值
        /// </summary>
        /// <param name="menuClass"></param>
        public void Menu_Load(MenuClass menuClass)
        {
            // With a null menuClass all field updates are skipped. The width narrowing at the end
            // still runs, using the icons' current visibility.
            if (menuClass != null)
            {
                txtbEcou.Text = menuClass.count.ToString();
                txtbEcoucz.Text = menuClass.czCount.ToString();
                // Any nonzero packageZfFlag indents the name 18 units; zero removes the indent.
                // The text is the same in both branches.
                if (menuClass.packageZfFlag != 0)
                {
                    lblName.Text = menuClass.dishesname;
                    lblName.Margin = new Thickness(18, 0, 0, 0);
                }
                else
                {
                    lblName.Text = menuClass.dishesname;
                    lblName.Margin = new Thickness(0, 0, 0, 0);
                } 
                // The weighing icon shows only when isNoWeighing is nonzero and czCount is zero.
                // For example, isNoWeighing 1 with czCount 0 shows it, and with czCount 2 hides
                // it.
                if (menuClass.isNoWeighing == 0)
                {
                    imgPicHeavry.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (menuClass.czCount != 0)    //重量不为0
                    {
                        imgPicHeavry.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        imgPicHeavry.Visibility = Visibility.Visible;
                    }
                }
                // Any nonzero detailStatus shows this icon.
                if (menuClass.detailStatus == 0)
                {
                    imgPicDeng.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imgPicDeng.Visibility = Visibility.Visible;
                }

                //特价状态 0不可打折不是特价菜 1是特价菜 2不可打折是特价菜
                if (menuClass.specialOffer == 0)
                {
                    // Only specialOffer 1 shows the icon. A value other than 0, 1 or 2 leaves its
                    // visibility as it was.
                    imgPicTe.Visibility = Visibility.Collapsed;
                }
                else if (menuClass.specialOffer == 1)
                {
                    imgPicTe.Visibility = Visibility.Visible;
                }
                else if (menuClass.specialOffer == 2)
                {
                    imgPicTe.Visibility = Visibility.Collapsed;
                }

              
                // Any nonzero freeflag shows the free icon.
                if (menuClass.freeflag == 0)
                {
                    imgPicZeng.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imgPicZeng.Visibility = Visibility.Visible;
                }

                // These null checks change the caller's MenuClass, turning each null remark into
                // an empty string. The labels and the != "" test below then never meet null.
                if (menuClass.remark == null)
                {
                    menuClass.remark = "";
                }
                if (menuClass.remarkTemp == null)
                {
                    menuClass.remarkTemp = "";
                }
                if (menuClass.remarkZheng == null)
                {
                    menuClass.remarkZheng = "";
                }
                if (menuClass.remarkZhengTemp == null)
                {
                    menuClass.remarkZhengTemp = "";
                }
                if (menuClass.TaoCanRemark == null)
                {
                    menuClass.TaoCanRemark = "";
                }
                if (menuClass.TaoCanRemarkTemp == null)
                {
                    menuClass.TaoCanRemarkTemp = "";
                }
                lblBzs.Content = menuClass.remark;
                lblBzTemps.Content = menuClass.remarkTemp;
                lblBzZhengs.Content = menuClass.remarkZheng;
                lblBzZhengTemps.Content = menuClass.remarkZhengTemp;
                lblTaoCanBzs.Content = menuClass.TaoCanRemark;
                lblTaoCanBzTemps.Content = menuClass.TaoCanRemarkTemp;
                // The remark panel shows if any one of the six strings is non-empty. It collapses
                // only when all six are empty.
                if (menuClass.remark != "" || menuClass.remarkTemp != ""
                    || menuClass.remarkZheng != "" || menuClass.remarkZhengTemp != ""
                    || menuClass.TaoCanRemark != "" || menuClass.TaoCanRemarkTemp != "")
                {
                    spBeiZhu.Visibility = Visibility.Visible;

                }
                else
                {
                    spBeiZhu.Visibility = Visibility.Collapsed;
                }
            }
            //名称
            if (imgPicHeavry.Visibility == Visibility.Visible)
            {
                // Each visible icon takes its own width off the name's current width. For example,
                // a name 200 wide with the special and free icons visible, each 20 wide, ends at
                // 160.
                lblName.Width = lblName.Width - imgPicHeavry.Width;
            }
            if (imgPicDeng.Visibility == Visibility.Visible)
            {
                lblName.Width = lblName.Width - imgPicDeng.Width;
            }
            if (imgPicTe.Visibility == Visibility.Visible)
            {
                lblName.Width = lblName.Width - imgPicTe.Width;
            }
            if (imgPicZeng.Visibility == Visibility.Visible)
            {
                lblName.Width = lblName.Width - imgPicZeng.Width;
            }
        }

        /// <summary>
        /// On unload, clears the control's references to its icons, remark labels, name, count
        /// texts, buttons and menuclass. All of these fields are null afterwards.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (imgPicDeng != null)
            {
                imgPicDeng = null;
            }
            if (imgPicHeavry != null)
            {
                imgPicHeavry = null;
            }
            if (imgPicTe != null)
            {
                imgPicTe = null;
            }
            if (imgPicZeng != null)
            {
                imgPicZeng = null;
            }
            if (lblBz != null)
            {
                lblBz = null;
            }
            if (lblBzs != null)
            {
                lblBzs = null;
            }
            if (lblBzTemps != null)
            {
                lblBzTemps = null;
            }
            if (lblBzZhengs != null)
            {
                lblBzZhengs = null;
            }
            if (lblBzZhengTemps != null)
            {
                lblBzZhengTemps = null;
            }
            if (lblName != null)
            {
                lblName = null;
            }
            if (menuclass != null)
            {
                menuclass = null;
            }
            if (txtbEcou != null)
            {
                txtbEcou = null;
            }
            if (txtbEcoucz != null)
            {
                txtbEcoucz = null;
            }
            if (txtbJia != null)
            {
                txtbJia = null;
            }
            if (txtbJian != null)
            {
                txtbJian = null;
            }
        }
    }
}
