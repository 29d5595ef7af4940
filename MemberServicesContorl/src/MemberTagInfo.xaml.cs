/*
 * Shows a table label and a member label from a MemberLevelTableInfo, filling them in the
 * constructor through Menu_Load. Menu_Load can also be called again to refresh them, and it sets
 * the search box's visibility from Public.yzorwsh.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;

namespace MemberServicesContorl
{
    /// <summary>
    /// MemberTagInfo.xaml 的交互逻辑
    /// </summary>
    public partial class MemberTagInfo : UserControl
    {
        public MemberTagInfo(MemberLevelTableInfo model)
        {
            InitializeComponent();
            Menu_Load(model);
        }

        public void Menu_Load(MemberLevelTableInfo model)
        {
            SetPublicyzorwshVisibility();
            StringBuilder sb = new StringBuilder();
            sb.Append(Application.Current.TryFindResource("str_Table").ToString());
            // For table "12" named "Hall" the text is the localized str_Table followed by
            // "12-Hall"; with no table name the dash is left out.
            sb.Append(model.tableno);
            if (!string.IsNullOrEmpty(model.tablename))
            {
                sb.Append("-");
                sb.Append(model.tablename);
            }

            this.txtTableNo.Text = sb.ToString();
            this.txtMemberNo.Text = model.membername + "-" + model.memberno;
            this.txtSearchMember.Tag = model.memberno;

        }

        private void SetPublicyzorwshVisibility()
        {
            int publicyzorwsh = Public.yzorwsh;
            // A value of 7 hides the search box while keeping its layout space, unlike Collapsed;
            // any other value shows it.
            if (publicyzorwsh == 7)
            {
                this.txtSearchMember.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            { 
                this.txtSearchMember.Visibility = System.Windows.Visibility.Visible;
            }
           
        }

    }
}
