/*
 * Maintains one employee's yearly IRDX8A record with REC_ID "O" (director fee, fund details,
 * gains, bonus payment and optional contribution amounts), picked from a dropdown or stepped
 * through with paging buttons. Page_Load fills the shared `item` from the login and payroll
 * session tokens, works out the current employee from the query string or session, caches the IR21
 * employee list in Session["TempEmployee"] and binds the dropdown and form. The session keys
 * IR21.EMP_NO and TempEmployee carry the selection and the list across postbacks, and the list's
 * ROWNO column drives paging. Save updates or inserts inside a transaction, and a first insert
 * also seeds IR8AREC rows from the IR8ATBL template; Delete removes the IRDX8A and IR8AREC rows
 * for the employee and year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Xml.XPath;
using System.Web.Services;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Infragistics.WebUI.UltraWebChart;
using CrystalDecisions.Web;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using ObjectLayer;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
	public partial class IR8A_IRASAdditionalRec : EPayrollBasePage
	{
		#region Declaration
		/// <summary>
		/// Rebuilt on every request by Page_Load; its sYear is the YEAR key for every read, write
		/// and delete on this page.
		/// </summary>
		CommonClass item = new CommonClass();
		/// <summary>
		/// Shared between Paginate and MoveButtonDisable; holds the most recent DataTable.Select
		/// result over the cached employee list.
		/// </summary>
		DataRow[] dr = null;
		IRASAdapter irasAdapter = null;
		LoginToken loginToken;
		EPayrollToken ePayrollToken;

		/// <summary>
		/// iCalendarYear comes from CommonAdapter.CalendarDays and is written into the DAY column
		/// of seeded IR8AREC rows. intCurIndex is the selected employee's ROWNO; each request gets
		/// a new page instance, so it is 0 until MoveButtonDisable sets it.
		/// </summary>
		int iCalendarYear = 0, intCurIndex = 0, intTotalcount = 0;

		protected DateTime fromDate;
		protected DateTime toDate;

		/// <summary>
		/// Returns the session value, or an empty string when the key is missing or empty, so
		/// callers never see null.
		/// </summary>
		private string EMP_NO
		{
			get
			{
				if (Session["IR21.EMP_NO"] != null)
				{
					if (Session["IR21.EMP_NO"].ToString() != string.Empty)
						return Session["IR21.EMP_NO"].ToString();
				}

				return string.Empty;
			}
		}

		private string EDIT_EMP_NO
		{
			get
			{
				if (Session["IR21.EDIT_EMP_NO"] != null)
				{
					if (Session["IR21.EDIT_EMP_NO"].ToString() != string.Empty)
						return Session["IR21.EDIT_EMP_NO"].ToString();
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// "main" makes Page_Load take the branch that loads the dropdown's current employee; a
		/// missing parameter gives an empty string.
		/// </summary>
		private string link
		{
			get
			{
				if (Request.QueryString["link"] != null)
					return Request.QueryString["link"];
				else
					return string.Empty;
			}
		}
		#endregion

		#region Event Handler Block
		protected void Page_Load(object sender, EventArgs e)
		{
			// The master page control is cast without a null check, so a master page without
			// "tab1" throws on the next line.
			HtmlAnchor lnkbtn = (HtmlAnchor)this.Master.FindControl("tab1");
			lnkbtn.Attributes.Add("class", "pressed");

			try
			{
				#region Begin

				//Begin login token processing
				loginToken = Session["LoginToken"] as LoginToken;
				ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

				EMSGlobal emsGlobal = new EMSGlobal();
				// A company code of "ALL" means no single company is chosen, so a data-selection
				// dialog is shown and the rest of the load is skipped.
				item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

				if (item.sCompanyCode.ToUpper() == "ALL")
				{
					JQueryDialogDataSelection();
					return;
				}

				// Employee priority: the Edit_EmpNo query value first, then
				// Session["add_new_emp_no"], then IR21.EDIT_EMP_NO. The chosen number is copied
				// into IR21.EMP_NO, which the EMP_NO property reads later.
				if (Request.QueryString["Edit_EmpNo"] != null)
				{
					item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
					Session["IR21.EMP_NO"] = item.UDEditEmpNo;
					Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
				}
				else
				{
					if (Session["add_new_emp_no"] != null)
					{
						Session["IR21.EMP_NO"] = (string)Session["add_new_emp_no"];
						item.UDEditEmpNo = (string)Session["add_new_emp_no"];
						item.IsAddNew = true;
					}
					else if (Session["IR21.EDIT_EMP_NO"] != null)
					{
						item.UDEditEmpNo = (string)Session["IR21.EDIT_EMP_NO"];
						Session["IR21.EMP_NO"] = item.UDEditEmpNo;
						Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
					}
				}
				
				if (Session["LoginToken"] != null)
				{
					item.sYear = loginToken.Year;
					// The IRAS year is the payroll year plus one, so a payroll year Y gives Y + 1.
					item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
					item.sMonth = loginToken.Month;
					item.sEmpNo = loginToken.EmpNo;
					item.sCycle = loginToken.Cycle;
					item.sPeriod = loginToken.Period;
					// The start date is parsed from a "01/MM/YYYY" string, so it needs a culture
					// that reads the first part as the day. The end date is the first of the month
					// plus one month minus one day; for month 2 of a leap year that gives the
					// 29th.
					item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
					item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

					// Period keys join the year with "01" and "12"; the last-year pair subtracts
					// one from the year first.
					item.sFromPeriod = item.sYear + "01";
					item.sToPeriod = item.sYear + "12";
					item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
					item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
				}

				// Stays 0 when no year is known, and seeded IR8AREC rows then get DAY 0.
				if (item.sYear != string.Empty)
					iCalendarYear = CommonAdapter.CalendarDays(item.sYear);

				if ((EPayrollToken) Session["EPayrollToken"] != null)
				{
					item.sXquery = ePayrollToken.XQuery;
					item.sUserID = ePayrollToken.SUserId;

					// When the token has no user id, the employee number is used instead.
					if (string.IsNullOrEmpty(item.sUserID))
					{
						item.sUserID = item.sEmpNo;
					}

					item.sCompanyCode = ePayrollToken.SCompanyCode;
					item.sCountryName = ePayrollToken.Country;

					// Only "SINGAPORE" maps to a currency code; any other country leaves
					// sCountryCode unchanged.
					switch (item.sCountryName)
					{
						case "SINGAPORE": item.sCountryCode = "SGD"; break;
					}
				}

				item.sUquery = emsGlobal.EmsGlobalQuery();

				//End login token processing

				#endregion

				if (!Page.IsPostBack)
				{
					// On first load Save works as an update until New switches it to insert mode.
					btnSave.CommandArgument = "Edit";
					OpenDB();
					
					if (link == "main")
					{
						irasAdapter = new IRASAdapter();

						// Loads the employee into DbConn's "Temp" table; if the lookup fails, the
						// adapter's message is shown and loading stops.
						if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
						{
							MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
							CloseDB();
							return;
						}

						// Employee_GetAll must run before ddlEmployee_DataBind, because the
						// binding reads the Session["TempEmployee"] cache it writes.
						Employee_GetAll();
						ddlEmployee_DataBind();

						// If the remembered employee is in the list it is selected; otherwise the
						// session follows the dropdown's default (first) item.
						if (ddlEmployee.Items.Count > 0)
						{
							if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
								ddlEmployee.SelectedValue = EMP_NO;
							else
								Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
						}

						TabPanel1_DataBind();
					}
					else if (link != "main" && EMP_NO != string.Empty)
					{
						irasAdapter = new IRASAdapter();

						if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
						{
							MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
							CloseDB();
							return;
						}

						Employee_GetAll();

						ddlEmployee_DataBind();

						// The row count comes from the "Temp" table filled by the lookup above, so
						// the remembered employee is selected only if it was found and is listed.
						if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0 && ddlEmployee.Items.FindByValue(EMP_NO) != null)
						{
							ddlEmployee.SelectedValue = EMP_NO;
						}

						TabPanel1_DataBind();
					}

					// Runs on every first load. When neither branch bound the list, the dropdown
					// is empty, its SelectedValue is "" and all four paging buttons are disabled.
					MoveButtonDisable();
					
					if (ddlEmployee != null)
						lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

					CloseDB();
				}

				// Checked on every request: with no employees listed, every edit button is
				// disabled.
				if (ddlEmployee.Items.Count == 0)
				{
					btnNew.Enabled = false;
					btnSave.Enabled = false;
					btnCancel.Enabled = false;
					btnDelete.Enabled = false;
				}
			}
			catch (Exception Ex)
			{
				// Only the message is kept; the original exception type and stack trace are lost.
				throw new Exception(Ex.Message);
			}

			JqueryConfirmDialog(85); 
		}


		/// <summary>
		/// Reloads the dropdown's current employee, stores its number in IR21.EMP_NO and rebinds
		/// the form; the paging buttons are left as they were.
		/// </summary>
		protected void btnHidden_Click(object sender, EventArgs e)
		{
			OpenDB();

			irasAdapter = new IRASAdapter();
			if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
				CloseDB();
				return;
			}

			if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
			{
				Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
			}

			TabPanel1_DataBind();

			CloseDB();
		}

		/// <summary>
		/// Also refreshes the TempEmployee cache before MoveButtonDisable, which reads the ROWNO
		/// values from that cache.
		/// </summary>
		protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenDB();

			irasAdapter = new IRASAdapter();
			if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
				CloseDB();
				return;
			}

			if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
			{
				Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
			}

			Employee_GetAll();

			TabPanel1_DataBind();
			MoveButtonDisable();

			CloseDB();
		}

		protected void btnNew_Click(object sender, EventArgs e)
		{
			// Switches Save to insert mode. TabPanel1_Clear disables Panel3, so it is enabled
			// again afterwards to let the user type.
			btnSave.CommandArgument = "Save";
			btnSave.Enabled = true;
			btnNew.Enabled = false;
			btnDelete.Enabled = false;
			TabPanel1_Clear();
			Panel3.Enabled = true;
		}

		/// <summary>
		/// Blank or whitespace-only text becomes "0" so decimal.Parse accepts it. Any other text is
		/// returned untrimmed, and non-numeric text still throws in decimal.Parse.
		/// </summary>
		protected string CheckEmpty(TextBox obj)
		{
			if (obj.Text.Trim() == string.Empty)
			{
				return "0";
			}
			else
			{
				return obj.Text;
			}
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			#region IRDX8A
			// Each control maps to an IRDX8A column of a different name; TabPanel1_DataBind reads
			// the same columns back, so both mappings must change together. Empty date boxes are
			// stored as DBNull, and other dates are parsed in the current culture.
			Dictionary<string, object> dicColumns = new Dictionary<string, object>();

			if (string.IsNullOrEmpty(txtIR21_DirectorFeeDate.Text))
			{
				dicColumns.Add("OVERSEA_FROM", DBNull.Value);
			}
			else
			{
				dicColumns.Add("OVERSEA_FROM", DateTime.Parse(txtIR21_DirectorFeeDate.Text));
			}
			dicColumns.Add("DIRECTOR_FEE", decimal.Parse(CheckEmpty(txtIR21_DIRECTOR_FEE)));
			dicColumns.Add("FUND_DESC", txtIR21_Retirement.Text);
			if (string.IsNullOrEmpty(txtDatePayment.Text))
			{
				dicColumns.Add("DATEPAYMENT", DBNull.Value);
			}
			else
			{
				dicColumns.Add("DATEPAYMENT", DateTime.Parse(txtDatePayment.Text));
			}
			dicColumns.Add("ACCRUED_2", decimal.Parse(CheckEmpty(txtIR21_AmountAccuredTo)));
			dicColumns.Add("DETAIL_SHARE", txtIR21_NameOfFund.Text);
			dicColumns.Add("FUND_PAID_EMPLOYER", decimal.Parse(CheckEmpty(txtIR21_Contribution)));
			// Stored as "1" or "0"; TabPanel1_DataBind ticks the box only when the trimmed value
			// equals "1".
			dicColumns.Add("ID_NOS", chkIR21_GainProfilts.Checked ? "1" : "0");
			dicColumns.Add("PROFIT", decimal.Parse(CheckEmpty(txtIR21_GainProfits)));
			dicColumns.Add("GRATUITY_REMARK", txtIR21_Fund.Text);
			dicColumns.Add("S45", ddlIR21_BonusPayment.SelectedValue);
			// REC_ID "O" is part of the key in every IRDX8A and IR8AREC read, update and delete on
			// this page.
			dicColumns.Add("REC_ID", "O");
			if (string.IsNullOrEmpty(txtIR21_BonusDeclaredDate.Text))
			{
				dicColumns.Add("OVERSEA_TO", DBNull.Value);
			}
			else
			{
				dicColumns.Add("OVERSEA_TO", DateTime.Parse(txtIR21_BonusDeclaredDate.Text));
			}
			// When the box is unticked, both amounts are stored as 0 whatever the text boxes hold,
			// and the section is hidden.
			if (chkIR21_VoluntaryContribution.Checked)
			{
				dicColumns.Add("VALUE_OF_FURNITURE", decimal.Parse(CheckEmpty(txtIR21_AdjEmpContri)));
				dicColumns.Add("TOTAL_OF_FURNITURE", decimal.Parse(CheckEmpty(txtIR21_AdjEmperContri)));
			}
			else
			{
				dicColumns.Add("VALUE_OF_FURNITURE", 0);
				dicColumns.Add("TOTAL_OF_FURNITURE", 0);
				divIR21_Contribute.Attributes.Add("style", "display:none");
			}
			dicColumns.Add("YEAR", item.sYear);
			#endregion

			OpenDB();

			//Begin Transaction
			DbConn.TransBegin();

			irasAdapter = new IRASAdapter();
			CommonAdapter commAdapter = new CommonAdapter();

			#region Save
			// "Edit" updates the row keyed by EMPCODE, YEAR and REC_ID; "Save" inserts a new row.
			if (btnSave.CommandArgument == "Edit")
			{
				Dictionary<string, object> dicWhere = new Dictionary<string, object>();
				
				dicWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
				dicWhere.Add("YEAR", item.sYear);
				dicWhere.Add("REC_ID", "O");

				if (!irasAdapter.IRDX8A_Update(ref DbConn, dicColumns, dicWhere, true))
				{
					MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
					CloseDB();
					return;
				}

				MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
			}
			else if (btnSave.CommandArgument == "Save")
			{
				// EMPCODE is added only when inserting, because an update takes it from the where
				// dictionary instead.
				dicColumns.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
				dicColumns.Add("FURNITURE_INDICATOR", "N");

				if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dicColumns))
				{
					MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
					DbConn.TransRollback();
					CloseDB();
					return;
				}

				// After the insert, IR8AREC is checked for rows for this employee and year. If
				// there are none, one row is added per IR8ATBL template row, with UNIT and TOTAL
				// at 0 and DAY set to iCalendarYear. Any failure rolls back the whole transaction,
				// including the IRDX8A insert.
				bool isHaveRecord = false;
				EMSGlobal emsGlobal = new EMSGlobal();
				DataTable dt = new DataTable();
				emsGlobal.CheckHasRecord(ref DbConn, true, ref isHaveRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, item.sYear);

				if (!isHaveRecord)
				{
					if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dt))
					{
						MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
						DbConn.TransRollback();
						CloseDB();
						return;
					}

					foreach (DataRow dr in dt.Rows)
					{
						Dictionary<string, object> dicColumnsIR8AREC = new Dictionary<string, object>();
						dicColumnsIR8AREC.Add("CODE", dr["CODE"]);
						dicColumnsIR8AREC.Add("DESC", dr["DESC"]);
						dicColumnsIR8AREC.Add("UNIT", 0);
						dicColumnsIR8AREC.Add("EMPCODE", ddlEmployee.SelectedValue);
						dicColumnsIR8AREC.Add("YEAR", item.sYear);
						dicColumnsIR8AREC.Add("DAY", iCalendarYear);
						dicColumnsIR8AREC.Add("TOTAL", 0);
						dicColumnsIR8AREC.Add("REC_ID", "O");

						if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", dicColumnsIR8AREC))
						{
							MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
							DbConn.TransRollback();
							CloseDB();
							return;
						}
					}
				}

				MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
			}
			#endregion

			//End Transaction
			DbConn.TransCommit();

			// Rebinding after the commit shows the stored values in their database formatting.
			TabPanel1_DataBind();

			CloseDB();
			// All three keys take the value already held in IR21.EMP_NO. Since add_new_emp_no is
			// now set, a later load without Edit_EmpNo takes the add-new branch of Page_Load.
			Session["IR21.EMP_NO"] = EMP_NO;
			Session["IR21.EDIT_EMP_NO"] = EMP_NO;
			Session["add_new_emp_no"] = EMP_NO;
			// Returns the page to update mode, now that a row exists.
			btnSave.CommandArgument = "Edit";
			btnNew.Enabled = false;
			btnDelete.Enabled = true;
			btnSave.Enabled = true;
		}

		protected void btnDelete_Click(object sender, EventArgs e)
		{
			// The same three keys select the rows in both tables. IRDX8A is deleted first and
			// IR8AREC second, and the commit happens only after both succeed.
			Dictionary<string, object> dicColumns = new Dictionary<string, object>();
			dicColumns.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
			dicColumns.Add("YEAR", item.sYear);
			dicColumns.Add("REC_ID", "O");

			OpenDB();

			//Begin Transaction
			DbConn.TransBegin();

			irasAdapter = new IRASAdapter();

			if (!irasAdapter.IRDX8A_Delete(ref DbConn, dicColumns, true))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
				CloseDB();
				return;
			}

			if (!irasAdapter.IR8AREC_Delete(ref DbConn, dicColumns, true))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
				DbConn.TransRollback();
				CloseDB();
				return;
			}

			//End Transaction
			DbConn.TransCommit();

			MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
			TabPanel1_DataBind();

			CloseDB();
		}

		/// <summary>
		/// Throws away unsaved edits by rebinding the form from the database.
		/// </summary>
		protected void btnCancel_Click(object sender, EventArgs e)
		{
			OpenDB();
			TabPanel1_DataBind();
			CloseDB();

			Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
		}

		protected void btnImport_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Rebinds the form from the database for the selected employee.
		/// </summary>
		protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenDB();
			TabPanel1_DataBind();
			CloseDB();
		}

		/// <summary>
		/// Only the section's inline display style changes; the amounts in its text boxes are kept.
		/// </summary>
		protected void chkIR21_CheckedChanged(object sender, EventArgs e)
		{
			if (chkIR21_VoluntaryContribution.Checked)
				divIR21_Contribute.Attributes.Add("style", "display:block");
			else
				divIR21_Contribute.Attributes.Add("style", "display:none");
		}
		#endregion

		#region Method Block

		/// <summary>
		/// Uses the TempEmployee cache when present; otherwise it loads the list with
		/// GetAllEmployee into a local table that is not cached. If that load fails, the dropdown
		/// stays empty.
		/// </summary>
		private void ddlEmployee_DataBind()
		{
			DataTable dtbl = new DataTable();
			ddlEmployee.Items.Clear();


			if (Session["TempEmployee"] == null)
			{
				CommonAdapter comadapter = new CommonAdapter();
				if (!comadapter.GetAllEmployee(ref DbConn, false, item, ref dtbl))
				{
					MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
					return;
				}
			}
			else
			{
				dtbl = (DataTable)Session["TempEmployee"];
			}
			List<EMPCODELIST> employeelist = new List<EMPCODELIST>();

			foreach (DataRow dr in dtbl.Rows)
			{
				EMPCODELIST emp = new EMPCODELIST();

				emp.EMPNO = dr["EMP_NO"].ToString().Trim();
				emp.EMPNAME = dr["EMP_NAME"].ToString().Trim();
				employeelist.Add(emp);
			}

			foreach (EMPCODELIST emp in employeelist)
			{
				string s;
				// The number is padded to 12 characters with non-breaking spaces to line up the
				// names; "E01" becomes "E01" plus 9 of them, then "|" and the name. PadRight(0)
				// leaves the name unchanged. The item value is the trimmed employee number.
				s = string.Format("{0}|{1}", (emp.EMPNO).PadRight(12, '\xA0'), (emp.EMPNAME).PadRight(0, '\xA0'));
				ddlEmployee.Items.Add(new ListItem(s, emp.EMPNO.ToString()));
			}
		}

		/// <summary>
		/// Caches the IR21 employee list with EMP_NO as primary key. Paging expects its ROWNO
		/// column to run from 1 to the row count. If the load fails, the previous cache is left as
		/// it was.
		/// </summary>
		private void Employee_GetAll()
		{
			CommonAdapter ca = new CommonAdapter();
			DataTable dtbl = new DataTable();

			if (!ca.GetAllEmployee_IR21(ref DbConn, false, item, ref dtbl))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
			}
			else
			{
				//set primary key
				DataColumn[] key = new DataColumn[1];
				key[0] = dtbl.Columns["EMP_NO"];
				dtbl.PrimaryKey = key;

				Session["TempEmployee"] = dtbl;
			}
		}

		/// <summary>
		/// Fills the form from the IRDX8A row for the selected employee, year and REC_ID "O". If no
		/// row exists, the form is cleared and only New is enabled.
		/// </summary>
		private void TabPanel1_DataBind()
		{
			try
			{
				irasAdapter = new IRASAdapter();
				OpenDB();

				if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(),
					item.sYear,
					"", "", "O"))
				{
					MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
					CloseDB();
					return;
				}

				DataRow drIR8A = null;

				if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
				{
					drIR8A = DbConn.dbDataSet.Tables["Temp"].Rows[0];

					txtIR21_DirectorFeeDate.Text = drIR8A["OVERSEA_FROM"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(drIR8A["OVERSEA_FROM"].ToString()) : "";
					// Amounts use the "n2" format, so 1234.5 shows as "1,234.50" in a culture that
					// uses a comma for thousands; an empty column shows "0.00".
					txtIR21_DIRECTOR_FEE.Text = drIR8A["DIRECTOR_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drIR8A["DIRECTOR_FEE"].ToString().Trim())) : "0.00";
					txtIR21_Retirement.Text = drIR8A["FUND_DESC"].ToString();
					txtDatePayment.Text = drIR8A["DATEPAYMENT"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(drIR8A["DATEPAYMENT"].ToString()) : "";
					txtIR21_AmountAccuredTo.Text = drIR8A["ACCRUED_2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drIR8A["ACCRUED_2"].ToString().Trim())) : "0.00";
					txtIR21_NameOfFund.Text = drIR8A["DETAIL_SHARE"].ToString();
					txtIR21_Contribution.Text = drIR8A["FUND_PAID_EMPLOYER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drIR8A["FUND_PAID_EMPLOYER"].ToString().Trim())) : "0.00";
					chkIR21_GainProfilts.Checked = drIR8A["ID_NOS"].ToString().Trim() == "1" ? true : false;
					txtIR21_GainProfits.Text = drIR8A["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drIR8A["PROFIT"].ToString().Trim())) : "0.00";
					txtIR21_Fund.Text = drIR8A["GRATUITY_REMARK"].ToString();
					// The stored S45 value is selected only if the list contains it; otherwise the
					// empty value is selected.
					if (ddlIR21_BonusPayment.Items.FindByValue(drIR8A["S45"].ToString()) != null)
					{
						ddlIR21_BonusPayment.SelectedValue = drIR8A["S45"].ToString();
					}
					else
					{
						ddlIR21_BonusPayment.SelectedValue = "";
					}
					txtIR21_BonusDeclaredDate.Text = drIR8A["OVERSEA_TO"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(drIR8A["OVERSEA_TO"].ToString()) : "";
					// An empty, zero or negative stored amount is shown as "0.00".
					if (!string.IsNullOrEmpty(drIR8A["VALUE_OF_FURNITURE"].ToString()))
					{
						if (decimal.Parse(drIR8A["VALUE_OF_FURNITURE"].ToString()) > 0)
						{
							txtIR21_AdjEmpContri.Text = string.Format("{0:n2}", Convert.ToDouble(drIR8A["VALUE_OF_FURNITURE"].ToString().Trim()));
						}
						else
						{
							txtIR21_AdjEmpContri.Text = "0.00";
						}
					}
					else txtIR21_AdjEmpContri.Text = "0.00";
					if (!string.IsNullOrEmpty(drIR8A["TOTAL_OF_FURNITURE"].ToString()))
					{
						if (decimal.Parse(drIR8A["TOTAL_OF_FURNITURE"].ToString()) > 0)
						{
							txtIR21_AdjEmperContri.Text = string.Format("{0:n2}", Convert.ToDouble(drIR8A["TOTAL_OF_FURNITURE"].ToString().Trim()));
						}
						else
						{
							txtIR21_AdjEmperContri.Text = "0.00";
						}
					}
					else txtIR21_AdjEmperContri.Text = "0.00";
					// A row exists, so New is disabled and Save and Delete are enabled.
					btnNew.Enabled = false;
					btnSave.Enabled = true;
					btnDelete.Enabled = true;
					Panel3.Enabled = true;
				}
				else
				{
					TabPanel1_Clear();
					btnNew.Enabled = true;
					btnSave.Enabled = false;
					btnDelete.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Numeric boxes get "0" and text and date boxes get "". The contribution section is hidden
		/// and Panel3 is disabled; callers that need an editable form, such as btnNew_Click, enable
		/// Panel3 again.
		/// </summary>
		private void TabPanel1_Clear()
		{
			txtIR21_DirectorFeeDate.Text = "";
			txtIR21_DIRECTOR_FEE.Text = "0";
			txtIR21_Retirement.Text = "";
			txtIR21_AmountAccuredTo.Text = "0";
			txtIR21_NameOfFund.Text = "";
			txtIR21_Contribution.Text = "0";
			chkIR21_GainProfilts.Checked = false;
			txtIR21_GainProfits.Text = "0";
			txtIR21_Fund.Text = "";
			ddlIR21_BonusPayment.Text = "";
			txtIR21_BonusDeclaredDate.Text = "";
			chkIR21_VoluntaryContribution.Checked = false;
			txtIR21_AdjEmpContri.Text = "0";
			txtIR21_AdjEmperContri.Text = "0";
			chkIR21_VoluntaryContribution.Checked = false;
			divIR21_Contribute.Attributes.Add("style", "display:none");
			Panel3.Enabled = false;
		}

		/// <summary>
		/// Steps through the cached list by ROWNO. "first" selects ROWNO 1 and "last" selects ROWNO
		/// equal to the row count; "prev" and "next" look up the current employee's ROWNO and move
		/// by one, so from ROWNO 3 of 5 "next" selects ROWNO 4. Apostrophes are doubled so employee
		/// numbers are valid inside the filter string.
		/// </summary>
		protected void Paginate(object sender, CommandEventArgs e)
		{
			irasAdapter = new IRASAdapter();

			intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

			switch (e.CommandArgument.ToString().ToLower())
			{
				case "first":
					dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
					break;
				case "prev":
					if (intTotalcount > 0)
					{
						dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
						dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
					}
					break;
				case "next":
					if (intCurIndex < intTotalcount - 1)
					{
						dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
						dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
					}
					break;
				case "last":
					dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
					break;
				default:
					break;
			}

			// If no case set dr, the selection becomes "".
			ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

			OpenDB();
			TabPanel1_DataBind();
			CloseDB();

			OpenDB();

			irasAdapter = new IRASAdapter();

			// Stores the newly selected employee's number in IR21.EMP_NO, then updates the paging
			// buttons.
			if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
			{
				MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
			}
			else
			{
				if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
				{
					Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
				}

				CloseDB();
				MoveButtonDisable();
			}
		}

		/// <summary>
		/// An empty selection, or New's CommandArgument being "AddNew", disables all four buttons.
		/// Otherwise First and Previous are disabled at ROWNO 1, and Next and Last when ROWNO
		/// equals the row count; with 5 employees at ROWNO 5, only First and Previous stay enabled.
		/// Class names ending in "Bw" give the disabled look.
		/// </summary>
		private void MoveButtonDisable()
		{
			if (ddlEmployee.SelectedValue == "")
			{
				btnFirst.Enabled = false;
				btnFirst.CssClass = "moveFirstBw";
				btnPrevious.Enabled = false;
				btnPrevious.CssClass = "movePreviousBw";
				btnLast.Enabled = false;
				btnLast.CssClass = "moveLastBw";
				btnNext.Enabled = false;
				btnNext.CssClass = "moveNextBw";
			}
			else
			{
				if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
					dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

				if (ddlEmployee.SelectedValue.Trim() != string.Empty)
					intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
				else
					intCurIndex = 0;

				intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

				if (btnNew.CommandArgument == "AddNew")
				{
					btnFirst.Enabled = false;
					btnFirst.CssClass = "moveFirstBw";
					btnPrevious.Enabled = false;
					btnPrevious.CssClass = "movePreviousBw";
					btnLast.Enabled = false;
					btnLast.CssClass = "moveLastBw";
					btnNext.Enabled = false;
					btnNext.CssClass = "moveNextBw";
				}
				else
				{
					if (intCurIndex == 1 || intCurIndex == -1)
					{
						btnFirst.Enabled = false;
						btnFirst.CssClass = "moveFirstBw";
						btnPrevious.Enabled = false;
						btnPrevious.CssClass = "movePreviousBw";
					}
					else
					{
						btnFirst.Enabled = true;
						btnFirst.CssClass = "moveFirst";
						btnPrevious.Enabled = true;
						btnPrevious.CssClass = "movePrevious";
					}

					if (intCurIndex == intTotalcount)
					{
						btnLast.Enabled = false;
						btnLast.CssClass = "moveLastBw";
						btnNext.Enabled = false;
						btnNext.CssClass = "moveNextBw";
					}
					else
					{
						btnLast.Enabled = true;
						btnLast.CssClass = "moveLast";
						btnNext.Enabled = true;
						btnNext.CssClass = "moveNext";
					}
				}
			}
		}
		#endregion
	}
}
