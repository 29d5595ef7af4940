/*
 * Decides whether the payment methods chosen for a member may be combined in one settlement. The
 * caller first passes a setDealMutual object through Register(params), which resets passBool and
 * builds the pmids list. Execute("getDealMutualinfo") then stores the server's rule number in
 * DealMutualType. Execute("checkDealMutual") tests pmids against that rule, clearing passBool and
 * showing a toast on a conflict. Both commands work on the single dealMutual field and run only
 * when Public.yzorwsh is 1, 4 or 5.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace MemberDealMutual
{
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "MemberDealMutualControl")]
    [ExportMetadata("PluginType", "Member")]
    [ExportMetadata("Version", "1.0.0")]
    public class DealMutualMain : IPlugger
    {
        public string PluggerName { get; set; } = "MemberDealMutualControl";

        public string PluginType { get; set; } = "Member";

        public string Command { get; set; }

        // 页面主控件
        public IPluginHost _host;

        private ServiceClass ServiceCls = new ServiceClass();

        /// <summary>
        /// Register(params) replaces this instance, so commands run before that call act on a fresh
        /// object with default values.
        /// </summary>
        private setDealMutual dealMutual=new setDealMutual();
        // 命令绑定

        private List<PluginCommand> commands = new List<PluginCommand>();

        public List<PluginCommand> Commands
        {
            get { return commands; }
        }

        public ContentControl GetContentControl()
        {
            // There is no UI of its own: the plugin works only through commands and the host's
            // controls.
            return null;
        }

        public void Execute(string cmd)
        {
            // Any other yzorwsh value, and any unknown command, does nothing, leaving passBool as
            // Register set it.
            switch (Public.yzorwsh)
            {
                case 1:
                case 4:
                case 5:
                    switch (cmd)
                    {
                        case "checkDealMutual":
                            checkDealMutualResult(dealMutual);
                            break;
                        case "getDealMutualinfo":
                            getDealMutualinfoVoid(dealMutual);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        private void getDealMutualinfoVoid(setDealMutual dealMutual)
        {
            // This is an exact runtime-type comparison, so a host derived from
            // MemberStoreCardControl counts as not a store card and sends isstorecard 0.
            bool iswallet = _host.GetType() == typeof(MemberStoreCardControl);//储值卡
            // Uses the blocking default of GetDealMutual. A null result, an empty or non-"0" code,
            // or a non-zero errcode leaves DealMutualType unchanged, so the previous rule stays in
            // effect.
            var results = ServiceCls.GetDealMutual(iswallet ? 1 : 0);
            if (results != null && results.list != null)
            {
                if (string.IsNullOrEmpty(results?.code))
                {
                }
                else
                {
                    if (results?.code == "0")
                    {
                        //正确返回请求数据
                        if (results.list.errcode == 0)
                        {
                            dealMutual.DealMutualType = results.list.res.rule;
                        }
                    }
                    else
                    {

                    }
                }
            }
        }
        private void checkDealMutualResult(setDealMutual dealMutual)
        {
            try
            {
                // passBool is only ever cleared here, never set to true. The reset happens in
                // Register(params), so each check needs a fresh Register call first.
                if (dealMutual != null)
                {
                    switch (dealMutual.DealMutualType)
                    {
                        // Rule 1 and any unlisted rule number impose no restriction.
                        case 1:
                            break;
                        // Rule 2 fails when Pmid1002 or Pmid802 appears together with Pmid1001 or
                        // Pmid1003. For example, [Pmid802, Pmid1003] fails, while [Pmid802,
                        // Pmid1002] passes.
                        case 2://优惠券、抵值券，积分、储值
                            if (dealMutual.pmids.Contains(PublicClass.Pmid1002) //优惠券
                                || dealMutual.pmids.Contains(PublicClass.Pmid802) //资金券
                                )
                            {
                                if (dealMutual.pmids.Contains(PublicClass.Pmid1001) //积分
                                    || dealMutual.pmids.Contains(PublicClass.Pmid1003) //储值
                                    )
                                {
                                    dealMutual.passBool = false;
                                    dealMutual.DealMutualMsg = Application.Current.TryFindResource("str_CouponsCannotBeUsedWithPointsOrPreDeposit").ToString();
                                }
                            }
                            break;
                        // Rule 3 centres on Pmid1001: it fails only if Pmid1001 appears with
                        // Pmid1002, Pmid1003 or Pmid802. [Pmid1002, Pmid1003] without Pmid1001
                        // passes.
                        case 3://积分，优惠券、抵值券，储值、资金券
                            if (dealMutual.pmids.Contains(PublicClass.Pmid1001)
                                )
                            {
                                if (dealMutual.pmids.Contains(PublicClass.Pmid1002) //优惠券
                                    || dealMutual.pmids.Contains(PublicClass.Pmid1003) //储值 
                                    || dealMutual.pmids.Contains(PublicClass.Pmid802) //资金券
                                    )
                                {
                                    dealMutual.passBool = false;
                                    dealMutual.DealMutualMsg = Application.Current.TryFindResource("str_PointsCanNotBeUsedTogetherWithDiscountOrDeposit").ToString();
                                }
                            }
                            break;
                        // Rule 4 has the same shape around Pmid1003, rejecting it alongside
                        // Pmid1002, Pmid802 or Pmid1001.
                        case 4://储值，优惠券、抵值券，积分
                            if (dealMutual.pmids.Contains(PublicClass.Pmid1003)
                                )
                            {
                                if (dealMutual.pmids.Contains(PublicClass.Pmid1002) //优惠券
                                    || dealMutual.pmids.Contains(PublicClass.Pmid802) //资金券
                                    || dealMutual.pmids.Contains(PublicClass.Pmid1001) //积分 
                                    )
                                {
                                    dealMutual.passBool = false;
                                    dealMutual.DealMutualMsg = Application.Current.TryFindResource("str_PreDepositCannotBeUsedTogetherWithDiscountOrBonus").ToString();
                                }
                            }
                            break;
                        case 5://积分，储值  ，优惠券、抵值券
                            // Rule 5 allows no mixing at all: any second entry fails, whatever its
                            // value.
                            if (dealMutual.pmids.Count > 1)
                            {
                                dealMutual.passBool = false;
                                dealMutual.DealMutualMsg = Application.Current.TryFindResource("str_PointsPreDepositAndCouponsCannotBeUsedAtTheSameTime").ToString();
                            }
                            break;
                        default:
                            break;
                    }

                    // The toast appears only when the host has an element named grdMember that is
                    // a Grid. Otherwise passBool is still false but nothing is shown. A host that
                    // is not a UserControl throws in the cast, and the catch turns that into the
                    // same failed result.
                    if (dealMutual.passBool == false)
                    {
                        if (_host != null)
                        {
                            var grdMemberList = ((UserControl)_host).FindName("grdMember") as Grid;
                            if (grdMemberList != null)
                            {
                                ToastControlsClass.makeText(grdMemberList, dealMutual.DealMutualMsg).show();
                            }
                        }


                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as ToString on a string resource that was not found, fails
                // the check rather than letting it pass.
                dealMutual.passBool = false;
            }
        }

        public void Register(IPluginHost host)
        {
            _host = host;
        }
        /// <summary>
        /// obj[0] is the setDealMutual to fill; null gets a new one. It is followed by the chosen
        /// pmid and the flags bShowPointsMix, bShowPreDepositMix and bShowCouponsMix.
        /// </summary>
        public void Register(params object[] obj)
        {
            dealMutual = (setDealMutual)obj[0];
            if (dealMutual == null)
            {
                dealMutual = new setDealMutual();
            }
            dealMutual.passBool = true;

            // With two or fewer arguments the object's existing pmids and DealMutualMsg are kept,
            // and only passBool is reset.
            if (obj.Count() > 2)
            {
                dealMutual.pmids = new List<int>();
                dealMutual.DealMutualMsg = "";
                int pmid = (int)obj[1];
                bool bShowPointsMix = (bool)obj[2];
                bool bShowPreDepositMix = (bool)obj[3];
                bool bShowCouponsMix = (bool)obj[4];
                dealMutual.pmids.Add(pmid);
                // For Pmid1002 or Pmid802 the coupons flag is ignored. For Pmid1003 the
                // pre-deposit flag is ignored: with the points and coupons flags set it gives
                // [Pmid1003, Pmid1001, Pmid1002]. Any other pmid gets Pmid1003 from the
                // pre-deposit flag and Pmid1002 from the coupons flag.
                if (pmid == PublicClass.Pmid1002 || pmid == PublicClass.Pmid802)
                {//优惠券
                    if (bShowPointsMix)
                    {
                        dealMutual.pmids.Add(PublicClass.Pmid1001);//积分
                    }

                    if (bShowPreDepositMix)
                    {
                        dealMutual.pmids.Add(PublicClass.Pmid1003);//"储值";
                    }
                }
                else
                {
                    if (pmid == PublicClass.Pmid1003)
                    {//储值
                        if (bShowPointsMix)
                        {
                            dealMutual.pmids.Add(PublicClass.Pmid1001);//积分
                        }
                    }
                    else
                    {
                        if (bShowPreDepositMix)
                        {
                            dealMutual.pmids.Add(PublicClass.Pmid1003);//"储值";
                        }
                    }
                    if (bShowCouponsMix)
                    {//优惠券
                        dealMutual.pmids.Add(PublicClass.Pmid1002);
                    }
                }
            }
        }

        public void Unregister()
        {
            // Only the host reference is dropped; dealMutual and its results remain in the field.
            if (_host == null)
                return;
            _host = null;
        }
    }
}
