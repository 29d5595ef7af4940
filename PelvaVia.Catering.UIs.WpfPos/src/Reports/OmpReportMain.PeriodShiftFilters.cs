/*
 * Builds and tracks the filter choices of a report window: checkbox groups for period times and
 * shift types, and radio groups for printers and their document types. Period and printer data
 * come from BasicDataService calls, and each list gets an All entry first. The same period list is
 * shown in three panels, while the number of shift boxes depends on Public.shiftflag. Each
 * Checked/Unchecked handler rebuilds a shared id list and a comma-ended name string from the
 * checked boxes in the sender's WrapPanel. Touch handlers toggle a box and then call the matching
 * handler directly. Checking All unchecks the other boxes, and checking any other box unchecks
 * All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports;

/// <summary>
/// OmpReportMain.xaml 的交互逻辑
/// </summary>
public partial class OmpReportMain : Window
{
	/// <summary>
	/// Rebuilds yyrb_blids, yyrb_blidname and yyrb_blnames from every checked CheckBox in the
	/// sender's WrapPanel. Every child there must be a CheckBox whose Tag parses as an int.
	/// Example: with boxes tagged 2 and 4 still checked, the ids become [2, 4] and both name
	/// strings end with a comma, as "A,B,".
	/// </summary>
	private void Cb_Yyrb_Unchecked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		yyrb_blids = new List<int>();
		yyrb_blidname = "";
		yyrb_blnames = "";
		CheckBox checkBox = sender as CheckBox;
		WrapPanel wrapPanel = checkBox.Parent as WrapPanel;
		// The All box is recognised by both its localized caption and Tag "0". When it is the box
		// being unchecked, the fields stay empty and the rebuild is skipped. A box with the same
		// caption but another Tag falls through to the rebuild.
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && checkBox.Tag.ToString() == "0")
		{
			return;
		}
		foreach (object child in wrapPanel.Children)
		{
			CheckBox checkBox2 = child as CheckBox;
			if (checkBox2.IsChecked.Value)
			{
				int item = int.Parse(checkBox2.Tag.ToString());
				yyrb_blids.Add(item);
				yyrb_blidname = yyrb_blidname + checkBox2.Content.ToString() + ",";
				yyrb_blnames = yyrb_blnames + checkBox2.Content.ToString() + ",";
			}
		}
	}

	/// <summary>
	/// Same rebuild as Cb_Yyrb_Unchecked, but it writes only cpxs_blids and cpxs_blnames.
	/// </summary>
	private void Cb_Cpxs_Unchecked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		cpxs_blnames = "";
		cpxs_blids = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		WrapPanel wrapPanel = checkBox.Parent as WrapPanel;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && checkBox.Tag.ToString() == "0")
		{
			return;
		}
		foreach (object child in wrapPanel.Children)
		{
			CheckBox checkBox2 = child as CheckBox;
			if (checkBox2.IsChecked.Value)
			{
				int item = int.Parse(checkBox2.Tag.ToString());
				cpxs_blids.Add(item);
				cpxs_blnames = cpxs_blnames + checkBox2.Content.ToString() + ",";
			}
		}
	}

	/// <summary>
	/// Same rebuild as Cb_Yyrb_Unchecked, but it writes only zdcx_blids and zdcx_blnames.
	/// </summary>
	private void Cb_Zdcx_Unchecked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		zdcx_blnames = "";
		zdcx_blids = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		WrapPanel wrapPanel = checkBox.Parent as WrapPanel;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && checkBox.Tag.ToString() == "0")
		{
			return;
		}
		foreach (object child in wrapPanel.Children)
		{
			CheckBox checkBox2 = child as CheckBox;
			if (checkBox2.IsChecked.Value)
			{
				int item = int.Parse(checkBox2.Tag.ToString());
				zdcx_blids.Add(item);
				zdcx_blnames = zdcx_blnames + checkBox2.Content.ToString() + ",";
			}
		}
	}

	/// <summary>
	/// Handles a newly checked box and keeps All and the specific entries mutually exclusive.
	/// Setting IsChecked to true makes a direct call still leave the sender checked.
	/// </summary>
	private void Cb_Yyrb_Checked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		yyrb_blids = new List<int>();
		yyrb_blidname = "";
		yyrb_blnames = "";
		CheckBox checkBox = sender as CheckBox;
		checkBox.IsChecked = true;
		// Choosing All unchecks every other box. Each of those boxes raises its own Unchecked
		// handler, which rewrites the shared fields. For that reason the All result is assigned
		// only after this loop: the All caption in the name fields and an empty id list.
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
		{
			foreach (object child in (checkBox.Parent as WrapPanel).Children)
			{
				if (child is CheckBox checkBox2 && !(checkBox2.Content.ToString() == Application.Current.TryFindResource("str_All").ToString()))
				{
					checkBox2.IsChecked = false;
				}
			}
			// The string was cleared above, so this += leaves yyrb_blidname equal to the caption.
			yyrb_blidname += checkBox.Content.ToString();
			yyrb_blnames = checkBox.Content.ToString();
			yyrb_blids = new List<int>();
			return;
		}
		foreach (object child2 in (checkBox.Parent as WrapPanel).Children)
		{
			if (!(child2 is CheckBox checkBox3) || !checkBox3.IsChecked.Value)
			{
				continue;
			}
			// Checking a specific box while All is still checked unchecks All and throws away
			// anything gathered so far. The nested Unchecked call also writes these fields, which
			// is why they are reset here. Example with All first in the panel: All is checked,
			// then the box tagged 3 is checked; the loop reaches All, unchecks it and resets, then
			// collects [3] and "X,".
			if (checkBox3.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
			{
				checkBox3.IsChecked = false;
				yyrb_blids = new List<int>();
				yyrb_blidname = "";
				yyrb_blnames = "";
				continue;
			}
			int item = int.Parse(checkBox3.Tag.ToString());
			yyrb_blids.Add(item);
			yyrb_blidname = yyrb_blidname + checkBox3.Content.ToString() + ",";
			yyrb_blnames = yyrb_blnames + checkBox3.Content.ToString() + ",";
		}
	}

	/// <summary>
	/// Same mutual-exclusion logic as Cb_Yyrb_Checked, but it writes only cpxs_blnames and
	/// cpxs_blids.
	/// </summary>
	private void Cb_Cpxs_Checked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		cpxs_blnames = "";
		cpxs_blids = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		checkBox.IsChecked = true;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
		{
			foreach (object child in (checkBox.Parent as WrapPanel).Children)
			{
				if (child is CheckBox checkBox2 && !(checkBox2.Content.ToString() == Application.Current.TryFindResource("str_All").ToString()))
				{
					checkBox2.IsChecked = false;
				}
			}
			// Assigned after the uncheck loop because the other boxes' Unchecked handlers reset
			// these fields while the loop runs.
			cpxs_blnames = Application.Current.TryFindResource("str_All").ToString();
			cpxs_blids = new List<int>();
			return;
		}
		foreach (object child2 in (checkBox.Parent as WrapPanel).Children)
		{
			if (!(child2 is CheckBox checkBox3) || !checkBox3.IsChecked.Value)
			{
				continue;
			}
			if (checkBox3.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
			{
				cpxs_blids = new List<int>();
				checkBox3.IsChecked = false;
				cpxs_blnames = "";
				continue;
			}
			int item = int.Parse(checkBox3.Tag.ToString());
			cpxs_blids.Add(item);
			cpxs_blnames = cpxs_blnames + checkBox3.Content.ToString() + ",";
		}
	}

	/// <summary>
	/// Same mutual-exclusion logic as Cb_Yyrb_Checked, but it writes only zdcx_blnames and
	/// zdcx_blids.
	/// </summary>
	private void Cb_Zdcx_Checked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		zdcx_blnames = "";
		zdcx_blids = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		checkBox.IsChecked = true;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
		{
			foreach (object child in (checkBox.Parent as WrapPanel).Children)
			{
				if (child is CheckBox checkBox2 && !(checkBox2.Content.ToString() == Application.Current.TryFindResource("str_All").ToString()))
				{
					checkBox2.IsChecked = false;
				}
			}
			zdcx_blnames = Application.Current.TryFindResource("str_All").ToString();
			zdcx_blids = new List<int>();
			return;
		}
		zdcx_blnames = "";
		zdcx_blids = new List<int>();
		foreach (object child2 in (checkBox.Parent as WrapPanel).Children)
		{
			if (!(child2 is CheckBox checkBox3) || !checkBox3.IsChecked.Value)
			{
				continue;
			}
			if (checkBox3.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
			{
				checkBox3.IsChecked = false;
				zdcx_blnames = "";
				zdcx_blids = new List<int>();
				continue;
			}
			int item = int.Parse(checkBox3.Tag.ToString());
			zdcx_blids.Add(item);
			zdcx_blnames = zdcx_blnames + checkBox3.Content.ToString() + ",";
		}
	}

	/// <summary>
	/// Fetches printer info with getPrintInfo(false). When the code is "0", it stores
	/// printerinfobill in listDTA as a side effect and returns the printer list. Otherwise it shows
	/// the response message in a dialog and returns null. An exception also returns null, with no
	/// dialog and with listDTA unchanged.
	/// </summary>
	private List<PrinterInfo> ApigetPrinterAndDocumentType()
	{
		try
		{
			PrintInfoModel printInfo = new BasicDataService().getPrintInfo(false);
			if (printInfo != null && printInfo.code == "0")
			{
				listDTA = printInfo.printerinfobill;
				return printInfo.list;
			}
			// printInfo?.msg passes null as the message when the service returned nothing, instead
			// of throwing.
			new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), printInfo?.msg, MsgBoxButton.OK, MsgBoxImage.None)
			{
				Owner = this,
				ShowInTaskbar = false
			}.ShowDialog();
			return null;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Fills wp_dyrzPrint with one radio button per printer, then shows the document types for the
	/// All entry. A null or empty result returns early, so neither the printer panel nor the
	/// document-type panel is built.
	/// </summary>
	private void LoadPrinterAndDocumentType()
	{
		listPrinterInfo = ApigetPrinterAndDocumentType();
		if (listPrinterInfo == null || listPrinterInfo.Count() <= 0)
		{
			return;
		}
		// The All entry goes into listPrinterInfo itself, so LoadDocumentType sees it when it
		// looks printers up by pdguid. Its empty pdguid is what selects the show-everything path
		// there.
		listPrinterInfo.Insert(0, new PrinterInfo
		{
			pdguid = "",
			pdname = Application.Current.TryFindResource("str_All").ToString()
		});
		foreach (PrinterInfo item in listPrinterInfo)
		{
			RadioButton radioButton = new RadioButton();
			radioButton.Content = item.pdname;
			radioButton.Tag = item.pdguid;
			radioButton.Uid = "0";
			radioButton.Style = (Style)FindResource("rb_styleReport");
			// The Checked and TouchDown events both go to rdo_printer_Checked, which takes the
			// TouchEventArgs as a RoutedEventArgs.
			radioButton.Checked += rdo_printer_Checked;
			radioButton.TouchDown += rdo_printer_Checked;
			wp_dyrzPrint.Children.Add(radioButton);
		}
		// Checking the first (All) button raises its Checked handler, which already loads the
		// document types for an empty printer ID. The explicit call below then builds the same
		// panel again, because LoadDocumentType clears the panel first.
		if (wp_dyrzPrint.Children.Count > 0)
		{
			(wp_dyrzPrint.Children[0] as RadioButton).IsChecked = true;
		}
		LoadDocumentType("");
	}

	/// <summary>
	/// Rebuilds wp_dyrzDocumentType for one printer. It adds an All radio with an empty Tag first.
	/// For an empty printerID it then adds every document type in listDTA; otherwise it adds the
	/// printerdevicetypebillList of the first printer whose pdguid matches. An unmatched ID leaves
	/// only the All button. The first button is selected, and these buttons get no event handlers.
	/// Exceptions are logged, and the panel keeps whatever was added before the failure.
	/// </summary>
	private void LoadDocumentType(string printerID)
	{
		try
		{
			wp_dyrzDocumentType.Children.Clear();
			RadioButton radioButton = new RadioButton();
			radioButton.Content = Application.Current.TryFindResource("str_All").ToString();
			radioButton.Tag = "";
			radioButton.Uid = "0";
			radioButton.Style = (Style)FindResource("rb_styleReport");
			wp_dyrzDocumentType.Children.Add(radioButton);
			if (printerID == "")
			{
				if (listDTA != null && listDTA.Count > 0)
				{
					foreach (DocumentTypeAll item in listDTA)
					{
						RadioButton radioButton2 = new RadioButton();
						radioButton2.Content = item.pibaliasname;
						radioButton2.Tag = item.pibguid;
						radioButton2.Uid = "0";
						radioButton2.Style = (Style)FindResource("rb_styleReport");
						wp_dyrzDocumentType.Children.Add(radioButton2);
					}
				}
			}
			else if (listPrinterInfo != null && listPrinterInfo.Count() > 0)
			{
				foreach (PrinterInfo item2 in listPrinterInfo)
				{
					if (!(item2.pdguid == printerID))
					{
						continue;
					}
					foreach (DocumentType printerdevicetypebill in item2.printerdevicetypebillList)
					{
						RadioButton radioButton3 = new RadioButton();
						radioButton3.Content = printerdevicetypebill.pibaliasname;
						radioButton3.Tag = printerdevicetypebill.pibguid;
						radioButton3.Uid = "0";
						radioButton3.Style = (Style)FindResource("rb_styleReport");
						wp_dyrzDocumentType.Children.Add(radioButton3);
					}
					break;
				}
			}
			if (wp_dyrzDocumentType.Children.Count > 0)
			{
				(wp_dyrzDocumentType.Children[0] as RadioButton).IsChecked = true;
			}
		}
		catch (Exception ex)
		{
			WriteLog("LoadDocumentType出错：" + ex.Message + ex.StackTrace);
		}
	}

	/// <summary>
	/// Serves both Checked and TouchDown of the printer buttons; setting IsChecked covers the touch
	/// path. The Tag holds the printer's pdguid, empty for All, and is passed on to
	/// LoadDocumentType.
	/// </summary>
	private void rdo_printer_Checked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		(sender as RadioButton).IsChecked = true;
		string printerID = (sender as RadioButton).Tag.ToString();
		LoadDocumentType(printerID);
	}

	/// <summary>
	/// Fetches period times with GetPeriodTime(true). A null response returns null without a
	/// message. A code other than "0" shows its message in a dialog and returns null. An exception
	/// also returns null; otherwise the list is returned unchanged.
	/// </summary>
	private List<GetPeriodTimeReturn> ApigetPeriodTime()
	{
		try
		{
			PeriodResponseModel periodTime = new BasicDataService().GetPeriodTime(true);
			if (periodTime == null)
			{
				return null;
			}
			if (periodTime.code != "0")
			{
				new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), periodTime.msg, MsgBoxButton.OK, MsgBoxImage.None)
				{
					Owner = this,
					ShowInTaskbar = false
				}.ShowDialog();
				return null;
			}
			return periodTime.list;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Builds the period-time checkbox groups, then the shift-type groups. Only the first returned
	/// record is used. It has five slots, ptid/ptname through ptid5/ptname5, which become five list
	/// entries, so a successful response always gives five periods plus All.
	/// </summary>
	private void LoadPeriodTime()
	{
		periodTimeReturns = ApigetPeriodTime();
		periodTimes = new List<PeriodTimeListItem>();
		if (periodTimeReturns != null && periodTimeReturns.Count() > 0)
		{
			GetPeriodTimeReturn getPeriodTimeReturn = periodTimeReturns[0];
			periodTimes.Add(new PeriodTimeListItem
			{
				ptid = getPeriodTimeReturn.ptid,
				ptname = getPeriodTimeReturn.ptname
			});
			periodTimes.Add(new PeriodTimeListItem
			{
				ptid = getPeriodTimeReturn.ptid2,
				ptname = getPeriodTimeReturn.ptname2
			});
			periodTimes.Add(new PeriodTimeListItem
			{
				ptid = getPeriodTimeReturn.ptid3,
				ptname = getPeriodTimeReturn.ptname3
			});
			periodTimes.Add(new PeriodTimeListItem
			{
				ptid = getPeriodTimeReturn.ptid4,
				ptname = getPeriodTimeReturn.ptname4
			});
			periodTimes.Add(new PeriodTimeListItem
			{
				ptid = getPeriodTimeReturn.ptid5,
				ptname = getPeriodTimeReturn.ptname5
			});
		}
		// periodTimes was created above, so this branch always runs. If the API failed, each panel
		// gets only the All box. The All entry has no ptid set, so its Tag is the default value of
		// that field.
		if (periodTimes != null)
		{
			periodTimes.Insert(0, new PeriodTimeListItem
			{
				ptname = Application.Current.TryFindResource("str_All").ToString()
			});
			// Each period gets three separate CheckBox instances, one per panel, because a WPF
			// element can have only one parent. The wp_zdxcpt boxes use the cpxs period handlers
			// for Checked and Unchecked but have their own touch handler.
			foreach (PeriodTimeListItem item in periodTimes)
			{
				CheckBox checkBox = new CheckBox();
				checkBox.Content = item.ptname;
				checkBox.Tag = item.ptid;
				checkBox.Uid = "0";
				checkBox.Style = (Style)FindResource("cb_styleReport");
				checkBox.Checked += cb_yyrbpt_Checked;
				checkBox.Unchecked += cb_yyrbpt_Unchecked;
				checkBox.TouchDown += Cb_yyrbpt_TouchDown;
				wp_yyrbpt.Children.Add(checkBox);
				CheckBox checkBox2 = new CheckBox();
				checkBox2.Content = item.ptname;
				checkBox2.Tag = item.ptid;
				checkBox2.Uid = "0";
				checkBox2.Style = (Style)FindResource("cb_styleReport");
				checkBox2.Checked += cb_cpxspt_Checked;
				checkBox2.Unchecked += cb_cpxspt_Unchecked;
				checkBox2.TouchDown += Cb_cpxspt_TouchDown;
				wp_cpxspt.Children.Add(checkBox2);
				CheckBox checkBox3 = new CheckBox();
				checkBox3.Content = item.ptname;
				checkBox3.Tag = item.ptid;
				checkBox3.Uid = "0";
				checkBox3.Style = (Style)FindResource("cb_styleReport");
				checkBox3.Checked += cb_cpxspt_Checked;
				checkBox3.Unchecked += cb_cpxspt_Unchecked;
				checkBox3.TouchDown += Cb_zdxcpt_TouchDown;
				wp_zdxcpt.Children.Add(checkBox3);
			}
			// Checking the first (All) box in each panel raises its Checked handler, which sets
			// the initial all-periods selection.
			if (wp_yyrbpt.Children.Count > 0)
			{
				(wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;
			}
			if (wp_cpxspt.Children.Count > 0)
			{
				(wp_cpxspt.Children[0] as CheckBox).IsChecked = true;
			}
			if (wp_zdxcpt.Children.Count > 0)
			{
				(wp_zdxcpt.Children[0] as CheckBox).IsChecked = true;
			}
		}
		// The shift-type controls are made visible only when shiftflag is at least 1. A failure
		// here is ignored, and LoadClassType still runs.
		if (Public.shiftflag >= 1)
		{
			try
			{
				rbClassType.Visibility = Visibility.Visible;
				rb_cpxsct.Visibility = Visibility.Visible;
			}
			catch
			{
			}
		}
		LoadClassType();
	}

	/// <summary>
	/// Touch toggle for the wp_zdxcpt boxes. Marking the touch as handled stops WPF from promoting
	/// it to a mouse press, so the box is flipped once here and not again by its click logic.
	/// Setting IsChecked already raises the subscribed handler, and the explicit call runs it a
	/// second time.
	/// </summary>
	private void Cb_zdxcpt_TouchDown(object sender, TouchEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		try
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.Value)
				{
					checkBox.IsChecked = false;
					cb_cpxspt_Unchecked(checkBox, e);
				}
				else
				{
					checkBox.IsChecked = true;
					cb_cpxspt_Checked(checkBox, e);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Same toggle as Cb_zdxcpt_TouchDown, used for the wp_cpxspt boxes.
	/// </summary>
	private void Cb_cpxspt_TouchDown(object sender, TouchEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		try
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.Value)
				{
					checkBox.IsChecked = false;
					cb_cpxspt_Unchecked(checkBox, e);
				}
				else
				{
					checkBox.IsChecked = true;
					cb_cpxspt_Checked(checkBox, e);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Same toggle pattern, used for the wp_yyrbpt boxes and calling the yyrbpt period handlers.
	/// </summary>
	private void Cb_yyrbpt_TouchDown(object sender, TouchEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		try
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.Value)
				{
					checkBox.IsChecked = false;
					cb_yyrbpt_Unchecked(checkBox, e);
				}
				else
				{
					checkBox.IsChecked = true;
					cb_yyrbpt_Checked(checkBox, e);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Creates the shift-type checkboxes in wp_yyrbct and wp_cpxsct. Each panel first gets an All
	/// box tagged with the string "0". With shiftflag 1 it then gets two shifts tagged 1 and 3;
	/// with 2, three shifts tagged 1, 2 and 3; any other value leaves only the All boxes. Shift
	/// tags are boxed ints and the All tag is a string, but the handlers call Tag.ToString(), so
	/// both parse. At the end, the first box in each panel is checked, which raises the All
	/// handlers.
	/// </summary>
	private void LoadClassType()
	{
		CheckBox checkBox = new CheckBox();
		checkBox.Tag = "0";
		checkBox.Style = (Style)FindResource("cb_styleReport");
		checkBox.Content = Application.Current.TryFindResource("str_All").ToString();
		checkBox.Checked += cb_yyrbct_Checked;
		checkBox.Unchecked += cb_yyrbct_Unchecked;
		checkBox.TouchDown += CbAll_TouchDown;
		wp_yyrbct.Children.Add(checkBox);
		CheckBox checkBox2 = new CheckBox();
		checkBox2.Tag = "0";
		checkBox2.Style = (Style)FindResource("cb_styleReport");
		checkBox2.Content = Application.Current.TryFindResource("str_All").ToString();
		checkBox2.Checked += cb_cpxsct_Checked;
		checkBox2.Unchecked += cb_cpxsct_Unchecked;
		checkBox2.TouchDown += CbAll_cpxs_TouchDown;
		wp_cpxsct.Children.Add(checkBox2);
		if (Public.shiftflag == 1)
		{
			for (int i = 1; i <= 2; i++)
			{
				CheckBox checkBox3 = new CheckBox();
				CheckBox checkBox4 = new CheckBox();
				if (i == 1)
				{
					checkBox3.Tag = i;
					checkBox3.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
					checkBox4.Tag = i;
					checkBox4.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
				}
				if (i == 2)
				{
					// The night shift gets id 3 (i + 1 with i = 2), the same id it has in
					// three-shift mode, so id 2 is not used in two-shift mode.
					checkBox3.Tag = i + 1;
					checkBox3.Content = Application.Current.TryFindResource("str_NightShift").ToString();
					checkBox4.Tag = i + 1;
					checkBox4.Content = Application.Current.TryFindResource("str_NightShift").ToString();
				}
				checkBox3.Style = (Style)FindResource("cb_styleReport");
				checkBox4.Style = (Style)FindResource("cb_styleReport");
				checkBox3.Checked += cb_yyrbct_Checked;
				checkBox3.Unchecked += cb_yyrbct_Unchecked;
				checkBox3.TouchDown += CbAll_TouchDown;
				wp_yyrbct.Children.Add(checkBox3);
				checkBox4.Checked += cb_cpxsct_Checked;
				checkBox4.Unchecked += cb_cpxsct_Unchecked;
				checkBox4.TouchDown += CbAll_cpxs_TouchDown;
				wp_cpxsct.Children.Add(checkBox4);
			}
		}
		if (Public.shiftflag == 2)
		{
			for (int j = 1; j <= 3; j++)
			{
				CheckBox checkBox5 = new CheckBox();
				CheckBox checkBox6 = new CheckBox();
				checkBox5.Tag = j;
				checkBox6.Tag = j;
				if (j == 1)
				{
					checkBox5.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
					checkBox6.Content = Application.Current.TryFindResource("str_MorningShift").ToString();
				}
				if (j == 2)
				{
					checkBox5.Content = Application.Current.TryFindResource("str_MiddleShift").ToString();
					checkBox6.Content = Application.Current.TryFindResource("str_MiddleShift").ToString();
				}
				if (j == 3)
				{
					checkBox5.Content = Application.Current.TryFindResource("str_NightShift").ToString();
					checkBox6.Content = Application.Current.TryFindResource("str_NightShift").ToString();
				}
				checkBox5.Style = (Style)FindResource("cb_styleReport");
				checkBox6.Style = (Style)FindResource("cb_styleReport");
				checkBox5.Checked += cb_yyrbct_Checked;
				checkBox5.Unchecked += cb_yyrbct_Unchecked;
				checkBox5.TouchDown += CbAll_TouchDown;
				wp_yyrbct.Children.Add(checkBox5);
				checkBox6.Checked += cb_cpxsct_Checked;
				checkBox6.Unchecked += cb_cpxsct_Unchecked;
				checkBox6.TouchDown += CbAll_cpxs_TouchDown;
				wp_cpxsct.Children.Add(checkBox6);
			}
		}
		if (wp_yyrbct.Children.Count > 0)
		{
			(wp_yyrbct.Children[0] as CheckBox).IsChecked = true;
		}
		if (wp_cpxsct.Children.Count > 0)
		{
			(wp_cpxsct.Children[0] as CheckBox).IsChecked = true;
		}
	}

	/// <summary>
	/// Touch toggle for every box in wp_cpxsct; it follows the same pattern as the period toggles
	/// and calls the cpxsct handlers.
	/// </summary>
	private void CbAll_cpxs_TouchDown(object sender, TouchEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		try
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.Value)
				{
					checkBox.IsChecked = false;
					cb_cpxsct_Unchecked(checkBox, e);
				}
				else
				{
					checkBox.IsChecked = true;
					cb_cpxsct_Checked(checkBox, e);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Touch toggle for every box in wp_yyrbct, the All box and each shift box alike, calling the
	/// yyrbct handlers.
	/// </summary>
	private void CbAll_TouchDown(object sender, TouchEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		try
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.Value)
				{
					checkBox.IsChecked = false;
					cb_yyrbct_Unchecked(checkBox, e);
				}
				else
				{
					checkBox.IsChecked = true;
					cb_yyrbct_Checked(checkBox, e);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Rebuilds yyrbct_stid and yyrb_ctnames from the checked boxes in the sender's panel.
	/// Unchecking the All box (Tag "0") leaves both empty. Example in three-shift mode: with
	/// Morning and Night still checked, the ids are [1, 3] and the names are the two localized
	/// captions, each followed by a comma.
	/// </summary>
	private void cb_yyrbct_Unchecked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		yyrb_ctnames = "";
		yyrbct_stid = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		WrapPanel wrapPanel = checkBox.Parent as WrapPanel;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && checkBox.Tag.ToString() == "0")
		{
			return;
		}
		foreach (object child in wrapPanel.Children)
		{
			CheckBox checkBox2 = child as CheckBox;
			if (checkBox2.IsChecked.Value)
			{
				int item = int.Parse(checkBox2.Tag.ToString());
				yyrbct_stid.Add(item);
				yyrb_ctnames = yyrb_ctnames + checkBox2.Content.ToString() + ",";
			}
		}
	}

	/// <summary>
	/// Same rebuild as cb_yyrbct_Unchecked, but it writes cpxsct_stid and cpxs_ctnames from the
	/// boxes in wp_cpxsct.
	/// </summary>
	private void cb_cpxsct_Unchecked(object sender, RoutedEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}
		txt_focus.Focus();
		cpxs_ctnames = "";
		cpxsct_stid = new List<int>();
		CheckBox checkBox = sender as CheckBox;
		WrapPanel wrapPanel = checkBox.Parent as WrapPanel;
		if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString() && checkBox.Tag.ToString() == "0")
		{
			return;
		}
		foreach (object child in wrapPanel.Children)
		{
			CheckBox checkBox2 = child as CheckBox;
			if (checkBox2.IsChecked.Value)
			{
				int item = int.Parse(checkBox2.Tag.ToString());
				cpxsct_stid.Add(item);
				cpxs_ctnames = cpxs_ctnames + checkBox2.Content.ToString() + ",";
			}
		}
	}
}
