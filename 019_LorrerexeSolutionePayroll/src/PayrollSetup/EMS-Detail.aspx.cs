/*
 * Runs the employee detail page. It deletes an employee, either as profile and service rows inside
 * one transaction, or as a progress task that clears the employee from every table and column pair
 * the adapter lists, and then selects a neighbouring employee. Navigation has two modes set by
 * sShowDropdownList: "F" walks a DataTable cached in ViewState["dtTemp"] by a ViewState index, and
 * any other value walks the ddlEmployeeID list. Most handlers call OpenDB, change the selection,
 * call DetailDataBind for the chosen employee, call MoveButtonDisable to sync the First, Previous,
 * Next and Last buttons, and end with CloseDB. It also derives a passport expiry date from the
 * issue date and the years of validity.
 */
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
	#region Declare Libraries
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Xml.Linq;
	using System.Collections.Generic;
	using Lorrerex.eSolution.ePayroll;
	using Lorrerex.eSolution.ePayroll.Adapter;
	using Lorrerex.DataUtil;
	using Lorrerex.Solution.Common;
	using Lorrerex.Solution.Shared;
	using Lorrerex.eSolution.ePayroll.Core;
	using Lorrerex.WebUtil;
	using Lorrerex.eSolution.Adapter;
	using Lorrerex.eSolution.Class;
	#endregion

	public partial class EMSDetails : EPayrollBasePage
	{
		#region Events

		#region Employee Profile Update Functions
		/// <summary>
		/// Updates the stored age through the adapter. The key is built from the page fields empID
		/// and sPeriod, so the method relies on an open DbConn and a transaction already begun by
		/// the caller; on failure it rolls that transaction back and shows the connection's error.
		/// </summary>
		protected void UpdateEmpAge(string empid)
		{
			Dictionary<string, object> sFind = new Dictionary<string, object>();
			sFind.Add("EMP_NO", empID);
			sFind.Add("PERIOD", sPeriod);
			if (!adtEmp.UpdateEmployeeAge(ref DbConn, true, sFind))
			{
				DbConn.TransRollback();
				MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
				return;
			}
		}
		#endregion
		/// <summary>
		/// Deletes the current employee's profile and service rows in one transaction, then selects
		/// the previous employee. It shows an empty state when no employee is left.
		/// </summary>
		protected void btnDetailDelete_Click(object sender, EventArgs e)
		{

			#region Access Right
			if (!RestrictedUser())
			{
				return;
			}
			#endregion
			// Index of the record to show after the delete; it stays 0 when the deleted record was
			// the first.
			int iValue = 0;
			try
			{
				if (sShowDropdownList == "F")
				{
					empID = txtEmployeeID.Text.Trim();
					empName = txtFullName.Text.Trim();
				}
				else
				{
					empID = ddlEmployeeID.SelectedValue;
					empName = txtFullName.Text.Trim();
				}
				// AuditTrailDelete runs after the connection opens but before TransBegin, using
				// the empID and empName read just above.
				OpenDB();
				AuditTrailDelete();
				DbConn.TransBegin();

				Dictionary<string, object> sAD = new Dictionary<string, object>();
				sAD.Add("EMP_NO", empID);
				// Both deletes run before either result is checked, so a failure in one rolls back
				// the other as well.
				bool result = adtEmp.DeleteEmpProfile(ref DbConn, true, sAD);

				Dictionary<string, object> sSD = new Dictionary<string, object>();
				sSD.Add("EMP_NO", empID);
				bool result1 = adtEmp.DeleteEmpServe(ref DbConn, true, sSD);

				if (!result || !result1)
				{
					MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
					DbConn.TransRollback();
					lblErrorMsg.Text = "Problem in deleting EMPSERV";
					return;
				}

				DbConn.TransCommit();

				Session["empID"] = null;

				lblDetailMessage.Text = "DATA DELETED";
				JqueryMsgBox(this.Page, true, MsgBoxMessageType.Delete, "EMS-DETAILS", false);

				Session["empIDSelected"] = null;
				// Rebuilds UQuery before empddlDatabinding reloads the list, so the cached table
				// no longer holds the deleted employee.
				UQuery = adtEmsGlobal.EmsGlobalQuery();

				if (sShowDropdownList == "F")
				{
					if (this.ViewState["intCurIndex"] != null)
					{
						intCurIndex = (int)ViewState["intCurIndex"];
					}

					// Steps back one row, so a delete at index 3 shows the record now at row 2; a
					// delete at index 0 keeps iValue at 0 and shows the new first row.
					if (intCurIndex > 0)
					{
						iValue = intCurIndex - 1;
					}

					empddlDatabinding();
					dtTemp = (DataTable)ViewState["dtTemp"];

					// A null cached table means no employees remain, so the search boxes are
					// emptied and made read-only and the list is cleared before returning.
					if (dtTemp == null)
					{
						DetailDataBind(empID);
						JqueryMsgBox(this.Page, false, "Employee record not found", "EMS-DETAILS", false);
						DetailClearData();
						lblDetailMessage.Text = "";
						txtEmployeeIDSearch.Text = "";
						txtEmployeeSearchName.Text = "";
						txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
						txtEmployeeSearchName.Attributes.Add("readonly", "readonly");
						ddlEmployeeID.Items.Clear();
						HasEmployee();
						return;
					}
					if (intCurIndex == 0)
					{
						empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
					}
					else
					{
						empID = dtTemp.Rows[iValue]["EMP_NO"].ToString().Trim();
					}

					if (string.IsNullOrEmpty(empID))
					{
						JqueryMsgBox(this.Page, false, "Employee record not found", "EMS-DETAILS", false);
						DetailClearData();
					}
					else
					{
						DetailDataBind(empID);
						ViewState["vsEmpNo"] = empID;
					}
					AccessControl();
				}
				else
				{
					// In dropdown mode the deleted entry is removed from the list itself. With 3
					// items and index 2 selected, removal leaves 2 items and item 1 is shown; a
					// single item is cleared instead.
					if (ddlEmployeeID.Items.Count > 1)
					{
						int previousvalue = ddlEmployeeID.SelectedIndex;
						ddlEmployeeID.Items.RemoveAt(previousvalue);

						if (previousvalue > 0)
						{
							iValue = previousvalue - 1;
						}

						empID = ddlEmployeeID.Items[iValue].Value;
						DetailDataBind(empID);
						ddlEmployeeName.SelectedValue = empID;
						ddlEmployeeID.SelectedValue = empID;
					}
					else
					{
						ddlEmployeeID.Items.Clear();
						JqueryMsgBox(this.Page, false, "Employee record not found.", "EMS-DETAILS", false);
						DetailClearData();
					}
				}
				MoveButtonDisable();
				HasEmployee();
			}
			catch (Exception g)
			{
				// Any exception after TransBegin rolls back the open transaction; the finishing
				// calls below still run either way.
				MsgBox.ErrCatch(this.Page, g);
				DbConn.TransRollback();
			}
			UserAccess();
			if (this.Page.IsValid)
			{
				SetDirtyOff();
			}

			MoveButtonDisable();
			CloseDB();
		}
		/// <summary>
		/// Runs in the progress control's task. It checks a password, then deletes the employee
		/// from every table and column pair returned by SearchTableAndColumn and reports progress
		/// as it goes.
		/// </summary>
		protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
		{
			#region Access Right
			if (!RestrictedUser())
			{
				e.UpdateProgress(100, "Modify Record is denied by access control.");
				EMSMasterPage.bSkipCheck = true;
				CloseDB();
				return;
			}
			#endregion
			int value = 0;
			string PasswordToCheck = "";
			string sEncryptedTxtPassword = "";
			DataTable dt = new DataTable();
			string tableName = "";
			string columnName = "";

			OpenDB();
			// Users other than ADMIN or ADMINISTRATOR (case-insensitive) must enter their own
			// password, which is encrypted with CryptorEngine and compared with the stored value.
			if (userID.ToUpper() != "ADMIN" && userID.ToUpper() != "ADMINISTRATOR")
			{
				if (txtPassword.Text == string.Empty)
				{
					e.UpdateProgress(0, "Password Required!");
					return;
				}
				if (!adtEmp.GetPassword(ref DbConn, userID, "", false, ref PasswordToCheck))
				{
					MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
					CloseDB();

					return;
				}
				sEncryptedTxtPassword = CryptorEngine.Encrypt(txtPassword.Text.Trim(), true);
				if (PasswordToCheck != sEncryptedTxtPassword)
				{
					e.UpdateProgress(0, "Invalid Password!");
					return;
				}
			}
			// Admin users are checked against the password of the company profile taken from
			// ePayrollToken, using the Rijndael encryption helper instead.
			if (userID.ToUpper() == "ADMIN" || userID.ToUpper() == "ADMINISTRATOR")
			{
				sCompanyProfileCode = ePayrollToken.SCompanyProfileCode;
				if (!adtEmp.GetPassword(ref DbConn, "", sCompanyProfileCode, true, ref PasswordToCheck))
				{
					MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
					CloseDB();

					return;
				}
				sEncryptedTxtPassword = new RijndaelEncrypt().Encrypting(txtPassword.Text.Trim());
				if (sEncryptedTxtPassword != PasswordToCheck && PasswordToCheck != txtPassword.Text.Trim())
				{
					e.UpdateProgress(0, "Invalid Password!");
					return;
				}
			}


			if (sShowDropdownList == "F")
			{
				empID = txtEmployeeID.Text.Trim();
				empName = txtFullName.Text.Trim();
			}
			else
			{
				empID = ddlEmployeeID.SelectedValue;
				empName = txtFullName.Text.Trim();
			}

			// The audit entry is written before any table is touched, using the employee read from
			// the text box or the dropdown according to the mode.
			AuditTrailDelete();

			//delete running
			if (!adtEmp.SearchTableAndColumn(ref DbConn, ref dt))
			{
				MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
				CloseDB();

				return;
			}
			// Each row names one table and the column holding the employee number; SearchAndDelete
			// removes the employee's rows there, and the first failure stops the loop with an
			// error.
			if (dt != null && dt.Rows.Count > 0)
			{
				e.UpdateProgress(1, "Processing...");
				for (int delID = 0; delID < dt.Rows.Count; delID++)
				{
					tableName = dt.Rows[delID]["TABLE_NAME"].ToString().Trim();
					columnName = dt.Rows[delID]["COLUMN_NAME"].ToString().Trim();
					if (!adtEmp.SearchAndDelete(ref DbConn, empID, tableName, columnName))
					{
						MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
						CloseDB();

						return;
					}
					// Progress is the share of rows before the current one, scaled to
					// pbProgress.Maximum. With 4 rows and a maximum of 100 it reports 0, 25, 50
					// and 75, then "Completed" at 100.
					value = Convert.ToInt32((Convert.ToDouble(delID) / Convert.ToDouble(dt.Rows.Count)) * pbProgress.Maximum);
					e.UpdateProgress(value, "Deleting: " + tableName.ToUpper());
				}
			}
			e.UpdateProgress(100, "Completed");
			// bSkipCheck is set only after a finished run or an access denial; the password
			// failures above return without setting it.
			EMSMasterPage.bSkipCheck = true;
			CloseDB();
		}
		/// <summary>
		/// Finishes a delete confirmed from the popup. It lowers the head count stored in the
		/// session token, then reselects an employee the same way as btnDetailDelete_Click, with no
		/// database delete of its own.
		/// </summary>
		protected void btnPopupDetailOk_Click(object sender, EventArgs e)
		{
			#region Access Right
			if (!RestrictedUser())
			{
				return;
			}
			#endregion
			OpenDB();
			int intNewIndex = 0;
			if (sShowDropdownList == "F")
			{
				empID = txtEmployeeID.Text.Trim();
			}
			else
			{
				empID = ddlEmployeeID.SelectedValue;
			}
			// The decremented count is written back to the token in Session["EpayrollToken"], so
			// other pages read the reduced head count.
			iTotalCountInUsed--;
			((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iTotalCountInUsed;

			Session["empID"] = null;

			lblDetailMessage.Text = "DATA DELETED";
			JqueryMsgBox(this.Page, true, MsgBoxMessageType.Delete, "EMS-DETAILS", false);

			Session["empIDSelected"] = null;
			UQuery = adtEmsGlobal.EmsGlobalQuery();

			if (sShowDropdownList == "F")
			{
				if (this.ViewState["intCurIndex"] != null)
				{
					intCurIndex = (int)ViewState["intCurIndex"];
				}

				if (intCurIndex > 0)
				{
					intNewIndex = intCurIndex - 1;
				}

				empddlDatabinding();
				dtTemp = (DataTable)ViewState["dtTemp"];

				if (dtTemp == null)
				{
					DetailDataBind(empID);
					JqueryMsgBox(this.Page, false, "Employee record not found", "EMS-DETAILS", false);
					DetailClearData();
					lblDetailMessage.Text = "";
					txtEmployeeIDSearch.Text = "";
					txtEmployeeSearchName.Text = "";
					txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
					txtEmployeeSearchName.Attributes.Add("readonly", "readonly");
					ddlEmployeeID.Items.Clear();
					HasEmployee();
					return;
				}
				if (intCurIndex == 0)
				{
					empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
				}
				else
				{
					empID = dtTemp.Rows[intNewIndex]["EMP_NO"].ToString().Trim();
				}

				if (string.IsNullOrEmpty(empID))
				{
					JqueryMsgBox(this.Page, false, "Employee record not found", "EMS-DETAILS", false);
					DetailClearData();
				}
				else
				{
					DetailDataBind(empID);
					ViewState["vsEmpNo"] = empID;
				}
				AccessControl();
			}
			else
			{
				if (ddlEmployeeID.Items.Count > 1)
				{
					int previousvalue = ddlEmployeeID.SelectedIndex;
					ddlEmployeeID.Items.RemoveAt(previousvalue);

					if (previousvalue > 0)
					{
						intNewIndex = previousvalue - 1;
					}

					empID = ddlEmployeeID.Items[intNewIndex].Value;
					DetailDataBind(empID);
					ddlEmployeeName.SelectedValue = empID;
					ddlEmployeeID.SelectedValue = empID;
				}
				else
				{
					ddlEmployeeID.Items.Clear();
					JqueryMsgBox(this.Page, false, "Employee record not found.", "EMS-DETAILS", false);
					DetailClearData();
				}
			}
			MoveButtonDisable();
			HasEmployee();
			UserAccess();
			if (Page.IsValid)
			{
				SetDirtyOff();
			}
			MoveButtonDisable();
			CloseDB();
		}
		#endregion
		#region Method
		/// <summary>
		/// Hides every employee menu node on the master page except the first one; each node id
		/// must exist there or the property set fails.
		/// </summary>
		protected void ShowFirstMenuOnly()
		{
			HtmlAnchor New = (HtmlAnchor)Master.FindControl("node_1005010_200010");
			HtmlAnchor Address = (HtmlAnchor)Master.FindControl("node_1005010_200011");
			HtmlAnchor Serve = (HtmlAnchor)Master.FindControl("node_1005010_200012");
			HtmlAnchor Bank = (HtmlAnchor)Master.FindControl("node_1005010_200013");
			HtmlAnchor Allowance = (HtmlAnchor)Master.FindControl("node_1005010_200014");
			HtmlAnchor Deduction = (HtmlAnchor)Master.FindControl("node_1005010_200015");
			HtmlAnchor Assets = (HtmlAnchor)Master.FindControl("node_1005010_200016");
			HtmlAnchor OTLawThreshold = (HtmlAnchor)Master.FindControl("node_1005010_200017");
			HtmlAnchor OTSetup = (HtmlAnchor)Master.FindControl("node_1005010_200018");
			HtmlAnchor OtherSetup = (HtmlAnchor)Master.FindControl("node_1005010_200019");

			New.Visible = true;
			Address.Visible = false;
			Serve.Visible = false;
			Bank.Visible = false;
			Allowance.Visible = false;
			Deduction.Visible = false;
			Assets.Visible = false;
			OTLawThreshold.Visible = false;
			OTSetup.Visible = false;
			OtherSetup.Visible = false;
		}
		/// <summary>
		/// Turns the employee controls on or off based on whether ddlEmployeeID has any item, and
		/// records the result in Session["NoEmp"] as "0" or "1". It does nothing unless the master
		/// page holds cpEMS.
		/// </summary>
		private void HasEmployee()
		{
			if (Master.FindControl("cpEMS") != null)
			{
				HtmlAnchor New = (HtmlAnchor)Master.FindControl("node_1005010_200010");
				if (ddlEmployeeID.Items.Count > 0)
				{
					New.Visible = true;
					ddlEnableDisable(true);
					btnNoData(true);
					Session["NoEmp"] = "0";
				}
				else
				{
					ShowFirstMenuOnly();
					ddlEnableDisable(false);
					btnNoData(false);
					chkLanHob.Checked = false;
					imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
					Session["NoEmp"] = "1";
				}
			}
		}
		/// <summary>
		/// Leaves new or edit mode and rebinds the employee who was shown before.
		/// </summary>
		protected void btnDetailCancel_Click(object sender, EventArgs e)
		{
			OpenDB();
			CheckForDataChanges = true;
			ddlEnableDisable(true);
			btnNoData(true);
			if (sShowDropdownList == "F")
			{
				// In list mode the employee comes from the search box; when that box is empty, it
				// falls back to the number and name saved in ViewState, and stops with a message
				// if none was saved.
				empID = txtEmployeeIDSearch.Text;
				if (!string.IsNullOrEmpty(empID))
				{
					ViewState["vsEmpNo"] = empID;
				}
				if (string.IsNullOrEmpty(empID))
				{
					if (this.ViewState["vsEmpNo"] != null)
					{
						empID = (string)ViewState["vsEmpNo"];
					}
					else
					{
						JqueryMsgBox(this.Page, false, "Employee ID not found.", "EMS-DETAILS", false);
						return;
					}
					if (this.ViewState["vsEmpName"] != null)
					{
						empName = this.ViewState["vsEmpName"].ToString();
					}
					txtEmployeeIDSearch.Text = empID;
					txtEmployeeSearchName.Text = empName;
				}
				txtEmployeeIDSearch.Attributes.Clear();
				txtEmployeeSearchName.Attributes.Clear();
			}

			// CommandArgument "AddNew" marks that a new record was being entered. The blank
			// entries in both dropdowns are removed before the previous employee is rebound.
			if (btnDetailNew.CommandArgument == "AddNew")
			{
				//Select Value
				if (sShowDropdownList != "F")
				{
					if (this.ViewState["vsEmpNo"] != null)
					{
						empID = this.ViewState["vsEmpNo"].ToString();
					}
					else
					{
						if (string.IsNullOrEmpty(empID))
						{
							// With nothing saved, the second list item is taken, so this path
							// needs at least two items in ddlEmployeeID.
							empID = ddlEmployeeID.Items[1].Value;
						}
					}
				}
				if (ddlEmployeeID.Items.Count > 0)
				{
					ddlEmployeeID.Attributes.Clear();
					ddlEmployeeName.Attributes.Clear();

					if (ddlEmployeeID.Items.FindByValue("") != null)
					{
						ddlEmployeeID.Items.Remove("");
					}
					if (ddlEmployeeName.Items.FindByValue("") != null)
					{
						ddlEmployeeName.Items.Remove("");
					}
					DetailDataBind(empID);
					btnDetailNew.Enabled = true;
				}
				else
				{
					empID = null;
					lblErrorMsg.Text = " Employe record not found.";
					DetailClearData();
					btnNoData(false);
					btnDetailNew.Enabled = true;
					return;
				}
				btnDetailNew.CommandArgument = "";
				btnDetailNew.Enabled = true;

				if (sShowDropdownList != "F")
				{
					ddlEmployeeID.SelectedValue = empID;
					ddlEmployeeName.SelectedValue = empID;
				}
			}
			else
			{
				if (sShowDropdownList != "F")
				{
					empID = ddlEmployeeID.SelectedValue;
				}
				DetailDataBind(empID);
			}
			UserAccess();
			if (Page.IsValid)
			{
				SetDirtyOff();
			}

			// Clears the add-new markers so that MoveButtonDisable treats the page as browsing
			// again.
			btnDetailNew.CommandArgument = string.Empty;
			hfNewAdd.Value = string.Empty;
			MoveButtonDisable();
			CloseDB();
			// The years-of-validity list is usable only while an issue date is set, since the
			// expiry date is derived from it.
			if (dtpPassportIssueDate.Text == string.Empty)
			{
				ddlValidYear.Enabled = false;
			}
			else
			{
				ddlValidYear.Enabled = true;
			}


		}


		/// <summary>
		/// Loads the pay group master for sPaygroup and year, then copies the formulas, the hours
		/// and days worked, and the start and end dates from the first row into page fields.
		/// </summary>
		private void getPayGroupMasterByPayGroup()
		{
			if (!adtEmp.getPayGroupMasterByPayGroupAndYear(ref DbConn, "dtPayGroupMaster", sPaygroup, year))
			{
				MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
				return;
			}
			DataRow dr = DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows[0];
			dailyRateFormula = dr["DAILYRATEFORMULA"].ToString().Trim();
			nplDailyFormula = dr["NPLFORMULA"].ToString().Trim();
			hrWorkPerYear = ConvertUtil.ConvertObjToInt(dr["HOURWORKPERYEAR"]);
			dayWorkperWeek = ConvertUtil.ConvertObjToInt(dr["DAYWORKPERWEEK"]);
			FromDate = ConvertUtil.ConvertObjToDateTime(dr["STARTDATE"]);
			ToDate = ConvertUtil.ConvertObjToDateTime(dr["ENDDATE"]);
		}

		/// <summary>
		/// Registers a startup script that sets the client hidden field BP_bIsDirty to 'false', so
		/// the page does not report unsaved changes after a save, delete or cancel.
		/// </summary>
		public void SetDirtyOff()
		{
			string script = "";
			script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
			script += "dty.value='false';isClean=false;\r\n";
			ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
		}
		#endregion
		#region PassportExpireyDate
		/// <summary>
		/// Sets the expiry to the issue date plus the chosen years, minus one day. An issue on the
		/// 15th with 10 years gives an expiry on the 14th of the same month ten years later.
		/// </summary>
		protected void ddlValidYear_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ddlValidYear.SelectedValue == string.Empty)
			{
				return;
			}
			int iValiYear = Convert.ToInt32(ddlValidYear.SelectedValue);
			if (dtpPassportIssueDate.Text != string.Empty)
			{
				DateTime issueDay = ConvertUtil.ConvertObjToDateTime(dtpPassportIssueDate.Text);
				DateTime ResultedDate = issueDay.AddYears(iValiYear);
				DateTime LastCalculate = ResultedDate.AddDays(-1);
				dtpPassportExpDate.Text = LastCalculate.ToShortDateString();
			}
		}
		protected void chkLanHob_CheckedChanged(object sender, EventArgs e)
		{
			if (chkLanHob.Checked)
			{
				showlanguagehobby.Visible = true;
			}
			else
			{
				showlanguagehobby.Visible = false;
			}
		}
		/// <summary>
		/// A new issue date resets the validity to 5 years and recomputes the expiry with the same
		/// minus-one-day rule.
		/// </summary>
		protected void dtpPassportIssueDate_TextChanged(object sender, EventArgs e)
		{
			if (dtpPassportIssueDate.Text == string.Empty)
			{
				ddlValidYear.Enabled = false;
			}
			else
			{
				ddlValidYear.Enabled = true;
			}

			if (dtpPassportIssueDate.Text != string.Empty)
			{
				DateTime issueDay = Convert.ToDateTime(dtpPassportIssueDate.Text);
				DateTime ResultedDate = issueDay.AddYears(5);
				DateTime LastCalculate = ResultedDate.AddDays(-1);
				ddlValidYear.SelectedValue = "5";
				dtpPassportExpDate.Text = LastCalculate.ToShortDateString();
			}
		}
		#endregion
		/// <summary>
		/// Jumps to the employee number placed in hfGetEmpNo by the client.
		/// </summary>
		protected void btnHidden_Click(object sender, EventArgs e)
		{
			OpenDB();
			empID = hfGetEmpNo.Value.Trim();
			if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
			{
				dtTemp = (DataTable)ViewState["dtTemp"];
				DataView dView = new DataView(dtTemp);
				// Single quotes are doubled so that an ID containing an apostrophe still forms a
				// valid RowFilter string literal.
				dView.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
				if (dView == null || dView.Count == 0)
				{
					JqueryMsgBox(this.Page, false, HttpUtility.HtmlEncode(empID) + " id not found. Please type correct ID.", "EMS-DETAILS", false);
					ViewState["vsEmpNo"] = null;
					return;
				}
				// The SRNO of the matched row becomes the current index that Paginate and
				// MoveButtonDisable read from ViewState.
				intCurIndex = dView[0]["SRNO"].ToInt();
				empName = dView[0]["EMP_NAME"].ToString().Trim();
				ViewState["intCurIndex"] = intCurIndex;
			}
			if (!string.IsNullOrEmpty(empID))
			{
				if (sShowDropdownList == "F")
				{
					txtEmployeeIDSearch.Text = empID;
				}
				else
				{
					ddlEmployeeID.SelectedValue = empID;
					ddlEmployeeName.SelectedValue = empID;
				}
				DetailDataBind(empID);
			}
			SetDirtyOff();
			MoveButtonDisable();
			CloseDB();
		}
		/// <summary>
		/// Moves to the first, previous, next or last employee according to the command argument.
		/// </summary>
		protected void Paginate(Object sender, CommandEventArgs e)
		{
			OpenDB();
			if (sShowDropdownList != "F")
			{
				// In dropdown mode the selected index is the position, and the name list is kept
				// in step with the ID list.
				intCurIndex = ddlEmployeeID.SelectedIndex;
				intTotalcount = ddlEmployeeID.Items.Count;

				switch (e.CommandArgument.ToString().ToLower())
				{
					case "first":
						ddlEmployeeID.SelectedIndex = 0;
						intCurIndex = 0;
						break;
					case "prev":
						if (intTotalcount > 0)
						{
							ddlEmployeeID.SelectedIndex = intCurIndex - 1;
						}
						break;
					case "next":
						if (intCurIndex < intTotalcount - 1)
						{
							ddlEmployeeID.SelectedIndex = intCurIndex + 1;
						}
						break;
					case "last":
						ddlEmployeeID.SelectedIndex = intTotalcount - 1;
						intCurIndex = intTotalcount - 1;
						break;
				}
				empID = ddlEmployeeID.SelectedValue.Trim();
				ddlEmployeeName.SelectedValue = empID;
			}

			if (sShowDropdownList == "F")
			{
				// In list mode the index and the total come from ViewState, and the employee
				// number is read from the cached table row at the new index.
				intCurIndex = (int)ViewState["intCurIndex"];
				intTotalcount = (int)ViewState["intTotalcount"];

				dtTemp = (DataTable)ViewState["dtTemp"];
				switch (e.CommandArgument.ToString().ToLower())
				{
					case "first":
						intCurIndex = 0;
						break;
					case "prev":
						if (intTotalcount > 0)
						{
							intCurIndex--;
						}
						break;
					case "next":
						if (intCurIndex < intTotalcount - 1)
						{
							intCurIndex++;
						}
						break;
					case "last":
						intCurIndex = intTotalcount - 1;
						break;
				}
				ViewState["intCurIndex"] = intCurIndex;

				empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
				txtEmployeeIDSearch.Text = empID;
			}
			MoveButtonDisable();
			DetailDataBind(empID);
			if (dtpPassportIssueDate.Text == string.Empty)
			{
				ddlValidYear.Enabled = false;
			}
			else
			{
				ddlValidYear.Enabled = true;
			}

			CloseDB();
			UserAccess();

			// The selection is stored in the session; list mode also stores the index and the
			// name, so the choice carries over to other pages.
			Session["empIDSelected"] = empID;
			if (sShowDropdownList == "F")
			{
				Session["intCurIndex"] = intCurIndex;
				Session["empNameSelected"] = txtEmployeeSearchName.Text.Trim();
			}
		}
		/// <summary>
		/// Enables or greys out the navigation buttons from the current index and the total count.
		/// At index 0 or -1, First and Previous are off; at the last index, Next and Last are off.
		/// </summary>
		private void MoveButtonDisable()
		{
			if (sShowDropdownList == "F")
			{
				if (this.ViewState["intCurIndex"] != null)
				{
					intCurIndex = (int)ViewState["intCurIndex"];
					intTotalcount = (int)ViewState["intTotalcount"];
				}
				else
				{
					// In list mode with no saved index, the buttons are left as they are.
					return;
				}
			}
			else
			{
				intCurIndex = ddlEmployeeID.SelectedIndex;
				intTotalcount = ddlEmployeeID.Items.Count;
			}

			// While a new record is being added, all four buttons are disabled.
			if (btnDetailNew.CommandArgument == "AddNew")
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
				if ((intCurIndex == 0) || (intCurIndex == -1))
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
				if (intCurIndex == (intTotalcount - 1))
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

			if (sShowDropdownList == "F")
			{
				// In list mode an index equal to the total also disables Next and Last, and a
				// total of 1 disables all four buttons.
				if (intCurIndex == intTotalcount)
				{
					btnLast.Enabled = false;
					btnLast.CssClass = "moveLastBw";
					btnNext.Enabled = false;
					btnNext.CssClass = "moveNextBw";
				}

				if (intTotalcount == 1)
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
			}
		}
		/// <summary>
		/// Loads one employee profile into the "sCopyEmp" table and returns its first row. It
		/// returns null when the load fails or throws, after showing the error.
		/// </summary>
		protected DataRow GetCopyEmplopyee(string sempid)
		{
			DataRow dr0 = null;

			try
			{
				if (!adtEmp.OpenTableEmpProfile(ref DbConn, true, "sCopyEmp", sempid))
				{
					MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

					return dr0;
				}
				dr0 = DbConn.dbDataSet.Tables["sCopyEmp"].Rows[0];
				return dr0;
			}
			catch (Exception ex)
			{
				MsgBox.ErrCatch(this.Page, ex);
			}
			return dr0;
		}
	}
}
