/*
 * Hosts the tag picker control in a dialog and adds the picked tags to one member card. The card
 * number given to the constructor goes into the request. OK collects the names of the picker's
 * selected tags and sends them to the member service. When the reply code is "0", it raises
 * OnSuccessed with those names and closes with DialogResult true. Cancel raises OnSuccessed with
 * null and closes with DialogResult false.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Member;
using System;
using System.Collections.Generic;
using System.Windows;
using Toast = PelvaVia.Catering.WpfControls.ToastControlsClass;
using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace MembershipLabelContorl
{
    /// <summary>
    /// MembershipTagAdd.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipTagAdd : Window
    {
        MembershipTagControl membershipTagControl;
        string cno="";
        public delegate void OnSuccessHandler(List<string> tagList);

        /// <summary>
        /// Raised with the list of added tag names on success and with null on cancel, so handlers
        /// must accept a null list.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        public MembershipTagAdd(string cardno)
        {
            InitializeComponent();
            LoadMembershipTagControl();
            // cno is stored after the picker is built, which is fine because the picker never
            // reads it; it is used only when OK builds the request.
            cno = cardno;
        }


        /// <summary>
        /// Creating the picker runs its constructor, so categories and tags are loaded from the
        /// shared tag list before this window shows.
        /// </summary>
        private void LoadMembershipTagControl()
        {
            membershipTagControl = new MembershipTagControl();
            gdMemberTag.RegisterName("MembershipTagCtl", membershipTagControl);
            gdMemberTag.Children.Add(membershipTagControl);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;//关闭路由事件
                }
                this.DialogResult = false;
                OnSuccessHandler OnSuccess;
                OnSuccess = OnSuccessed;
                OnSuccess(null);
                this.Close();
            }
            catch (Exception ex)
            {
                Api.WriteLog("btn_cancel_Click出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            try
            {
                string msg = "";
                string code = "";
                List<string> addTagList =new List<string>();
                
                // Only tag names go into the request; the ids stored as dictionary values are not
                // used here.
                if (membershipTagControl != null && membershipTagControl.CheckMembershipTagTmp.Count > 0)
                {
                    foreach (var item in  membershipTagControl.CheckMembershipTagTmp.Keys  )
                    {
                        addTagList.Add(item.name);
                    }
                    MembershipTagDeleteOrAddClass reqTagDeleteOrAddClass = new MembershipTagDeleteOrAddClass();
                    reqTagDeleteOrAddClass.category = 5;//添加标签
                    reqTagDeleteOrAddClass.cno = this.cno;
                    reqTagDeleteOrAddClass.tags = addTagList;
                    // A null reply leaves code empty, so it falls to the failure branch like any
                    // code other than "0"; the server message is only logged, while the toast
                    // shows a fixed resource string.
                    MembershipTagDeleteOrAddReturnClass retTagDeleteOrAddClass = new MemberService().GetTagTouser(reqTagDeleteOrAddClass, true);
                    if (retTagDeleteOrAddClass != null)
                    {
                        msg = retTagDeleteOrAddClass.msg;
                        code = retTagDeleteOrAddClass.code;
                    }
                    if (code == "0")//添加成功
                    {
                        this.DialogResult = true;
                        OnSuccessHandler OnSuccess;
                        OnSuccess = OnSuccessed;
                        OnSuccess(addTagList);
                        this.Close();
                    }
                    else
                    {
                        Toast.makeText(gdMembershipTagAdd, Application.Current.TryFindResource("str_FailedToAddLabel").ToString()).show();
                        Api.WriteLog("btn_ok_Click出错:", msg);
                    }
                }
                else
                {
                    Toast.makeText(gdMembershipTagAdd, Application.Current.TryFindResource("str_PleaseSelectLabels").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("btn_ok_Click出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
