/*
 * Filters the employees a user may see, binds the employee selector, sets button visibility from
 * the user's permission rows, and writes audit entries when an employee's details are inserted,
 * updated or deleted. AccessControl and UserAccess shape the XQuery and UQuery filter fragments,
 * and empddlDatabinding uses them to load the employee list. empddlDatabinding also copies both
 * fragments into session, and the static GetEmployeeSearchID page method reads those copies
 * instead of the query arguments sent by the client. The selection handlers open DbConn, reload
 * the chosen employee's details and close it, and Page_Unload calls CloseDB at the end of each
 * request. The three audit methods build their entries on DbConn's current connection and
 * transaction, so they must run while that transaction is open.
 */
#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Caching;
using Lorrerex.eSolution.ePayroll.Core; 
using System.Web;
using AjaxControlToolkit;
using System.Runtime.Remoting;
using System.Text;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.Web.Services;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.InterfaceReport;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Web.UI.WebControls;
using WebControl = Lorrerex.WebUtil.WebControl;
#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {
        #region EVENT HANDLERS
        /// <summary>
        /// Applies the access restrictions of the current user to the employee query
        /// and binds the employee list.
        /// </summary>
        protected void AccessControl()
        {
            // UQuery is a fragment of a WHERE clause that starts with AND or OR, so it is appended
            // to the employee query built elsewhere. With sIsResUser "Y" and empID "E001", the
            // first branch appends AND EMP_NO <> 'E001' to any filter UQuery already holds, which
            // hides the user's own record.
            try
            {
                //ResUser Consolidation  
                if (sIsResUser == "Y")
                    UQuery += String.Format("AND EMP_NO <> '{0}'", empID);
                else if (sIsAccessQuery == "N")
                {
                    UQuery = "" + String.Format("OR EMP_NO = '{0}'", empID);
                    UQuery = "";
                }
                else if (XQuery != String.Empty)
                    UQuery = String.Empty;
                // When both flags are set this way, the earlier branch has already appended the
                // exclusion, so UQuery is reset first. The result holds only the single AND EMP_NO
                // <> clause, and any prior global filter is dropped.
                if (sIsAccessQuery == "N" && sIsResUser == "Y")
                {
                    UQuery = String.Empty;
                    UQuery += String.Format("AND EMP_NO <> '{0}'", empID);
                }
                // If either fragment holds a filter, the list binds with it at once. The
                // own-record fallback below does not run, and empID keeps its value.
                if (XQuery != String.Empty || UQuery != string.Empty)
                {
                    empddlDatabinding();
                    return;
                }
                // When EPayrollSession.IsUserLogin is "1", the list binds with the current filters
                // and the own-record fallback below is skipped.
                if (EPayrollSession.IsUserLogin == "1")
                {
                    empddlDatabinding();
                    return;
                }
                // Only reached when both fragments are empty. ADMIN, compared without regard to
                // case, sees every employee; any other user is limited to the single record
                // matching empID.
                if (userID.ToUpper() == "ADMIN")
                    UQuery = String.Empty;
                else
                    UQuery += String.Format("AND EMP_NO = '{0}'", empID);
                empddlDatabinding();
                // Both the session copy and the field are cleared only after binding, because
                // empddlDatabinding reads Session["empID"] and empID while it runs.
                Session["empID"] = null;
                empID = String.Empty;
            }
            catch (Exception ex)
            {
                // Both fragments are cleared before the error is shown, so a later bind does not
                // reuse a half-built filter.
                XQuery = "";
                UQuery = "";
                MsgBox.ErrCatch(Page, ex);
            }
        }

        /// <summary>
        /// Runs at the end of every request, including postbacks that never open the connection, so
        /// CloseDB must tolerate a connection that is already closed.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Loads the global employee filter into UQuery, then sets the detail buttons from the
        /// permission rows held in the session token. With no token, only UQuery changes and every
        /// button keeps its current visibility.
        /// </summary>
        private void UserAccess()
        {
            UQuery = adtEmsGlobal.EmsGlobalQuery();

            if (Session["EPayrollToken"] != null)
            {
                // DtUserAccess holds one row per node with T or F flags. Each RowFilter below
                // selects a single node, and only the first matching row is read.
                EPayrollToken oSecurity = ((EPayrollToken)Session["EPayrollToken"]);
                dtUserAccess = oSecurity.DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);

                //detail tab
                dvUserAccess.RowFilter = "NODE_ID = '200010'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {

                    // In the detail-tab rules, ALLOW_ADD T shows New. ALLOW_ADD F hides both New
                    // and Cancel, but the edit block below can show Cancel again.
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        this.btnDetailNew.Visible = true;
                    }
                    else
                    {
                        this.btnDetailNew.Visible = false;
                        this.btnDetailCancel.Visible = false;
                    }

                    if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        this.btnDetailDelete.Visible = true;
                    }
                    else
                    {
                        this.btnDetailDelete.Visible = false;
                    }

                    // With ALLOW_EDIT T and ALLOW_ADD F, Save and Cancel are shown and New is
                    // hidden. With both flags T, New stays visible and Save and Cancel keep their
                    // current state.
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            this.btnDetailSave.Visible = true;
                            this.btnDetailNew.Visible = false;
                            this.btnDetailCancel.Visible = true;
                        }
                    }
                    else
                    {
                        this.btnDetailSave.Visible = false;
                        this.btnDetailCancel.Visible = false;

                        // Without edit rights, Save and Cancel are shown only while New's
                        // CommandArgument is AddNew, so a user who may add but not edit can still
                        // save a new record.
                        if (this.btnDetailNew.CommandArgument == "AddNew")
                        {
                            this.btnDetailSave.Visible = true;
                            this.btnDetailCancel.Visible = true;
                        }
                        else
                        {
                            this.btnDetailSave.Visible = false;
                            this.btnDetailCancel.Visible = false;
                        }
                    }
                }

                //active resign node id
                dvUserAccess.RowFilter = "NODE_ID = '60010'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    // For this node and the two below, only an explicit F hides the button. Any
                    // other value, or a missing row, leaves the button's visibility as it was.
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        this.btnActiveResign.Visible = false;
                    }
                }

                //copy function  node id
                dvUserAccess.RowFilter = "NODE_ID = '60020'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        this.btnCopyFunction.Visible = false;
                    }
                }

                //change employee id node id
                dvUserAccess.RowFilter = "NODE_ID = '60030'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        this.btnChange.Visible = false;
                    }                   
                }
            }
        }

        /// <summary>
        /// Returns false and shows a warning when a restricted user targets their own record, so a
        /// write handler can stop when this returns false. Both employee numbers are trimmed and
        /// upper-cased, so E001 and " e001 " count as the same record.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                return false;
            }
            return true;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Page method called from client script to find an employee who already uses an identity
        /// number. It returns "0" for empty input or no match, EMP_NO$EMP_NAME$NEW_IC$FUND_AC_NO
        /// for a match, and null if the lookup throws.
        /// </summary>
        [WebMethod]
        public static string GetDuplicateNRIC(string newic)
        {
            string[] ar = new string[4];
            string results = "0";

            if (String.IsNullOrEmpty(newic))
            {
                return results;
            }

            DbConnect dbConn = new DbConnect();
            // The connection token comes from session state, so the method only works while the
            // caller has a live session holding DbToken.
            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            IDataReader dataReader = null;
            try
            {
                // Single quotes are doubled so the value stays inside the SQL string literal.
                string sqlQuery = "SELECT EMP_NO,EMP_NAME,NEW_IC,FUND_AC_NO FROM EMPLOYEE WHERE NEW_IC='" + newic.Replace("'", "''") + "'";

                // On failure the error is shown, and the method returns "0", the same value as no
                // match.
                if (!dbConn.FillReader(sqlQuery, false, ref dataReader))
                {
                    MsgBox.MsgPrompt(null, dbConn.ErrMsg);
                    dbConn.CloseConnection();
                    return results;
                    
                }

                // Each row overwrites the array, so only the last matching row is reported.
                // GetString throws on a NULL column, and the catch then returns null.
                while (dataReader.Read())
                {
                    ar[0] = dataReader.GetString(0).Trim();
                    ar[1] = dataReader.GetString(1).Trim();
                    ar[2] = dataReader.GetString(2).Trim();
                    ar[3] = dataReader.GetString(3).Trim();
                }

                dbConn.CloseConnection();

                // The stored value is trimmed before this exact comparison. For input A123, a
                // stored "A123 " matches and gives E001$NAME$A123$F9, but input with a trailing
                // space never matches and gives "0".
                if (ar[2] == newic)
                {
                    results = ar[0] + "$" + ar[1] + "$" + ar[2] + "$" + ar[3];
                }
                else
                {
                    results = "0";
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                // Runs on every exit path, including the early return and the catch, so the
                // connection and reader are released even when the query fails.
                dbConn.CloseConnection();
                dbConn.Dispose();
                dbConn = null;
                if (dataReader != null && !dataReader.IsClosed)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                    dataReader = null;
                }
            }

            return results;
        }

        /// <summary>
        /// The xQuery and uQuery arguments are not used. The filters come from the session copies
        /// written by empddlDatabinding, so this returns an empty string until that method has run
        /// in the same session.
        /// </summary>
        [WebMethod(EnableSession = true), System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(String xQuery, String uQuery, string startdate, string enddate, string loginyear)
        {
            var results = string.Empty;

            var session = HttpContext.Current.Session;
            string serverXQuery = session == null ? null : session["EMSDetailsXQuery"] as string;
            string serverUQuery = session == null ? null : session["EMSDetailsUQuery"] as string;
            if (serverXQuery == null || serverUQuery == null)
                return results;

            results = EMSGlobal.GetEmployeeSearchID(serverXQuery, serverUQuery, startdate, enddate, loginyear);

            return results;            
        }
      
        /// <summary> Writes all fields with empty content into AUDIT table
        /// </summary>
        private void AuditTrailInsert()
        {
            // Each entry is built on the page's open connection and transaction. In Add, the
            // arguments are table, column, type, three key arguments and the new value; for a new
            // record the key arguments are empty, whereas AuditTrailUpdate passes EMP_NO and
            // empID.
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
          
            auditmain.Add("EMPLOYEE", "EMP_NO", "STRING", "", "", "", txtEmployeeID.Text.Trim());
            auditmain.Add("EMPLOYEE", "EMP_NAME", "STRING", "", "", "", txtFullName.Text.Trim());

            auditmain.Add("EMPLOYEE", "SURNAME", "STRING", "", "", "", txtLastName.Text.Trim());
            auditmain.Add("EMPLOYEE", "MIDDLENAME", "STRING", "", "", "", txtMiddleName.Text.Trim());
            auditmain.Add("EMPLOYEE", "FIRSTNAME", "STRING", "", "", "", txtFirstName.Text.Trim());
            auditmain.Add("EMPLOYEE", "EMP_ALIAS", "STRING", "", "", "", txtAlias.Text.Trim());
            auditmain.Add("EMPLOYEE", "EMP_NATIVE_NAME", "STRING", "", "", "", txtNativeName.Text.Trim());
            auditmain.Add("EMPLOYEE", "SEX", "STRING", "", "", "", ddlGender.SelectedValue);
            auditmain.Add("EMPLOYEE", "SEX_TITLE", "STRING", "", "", "", ddlTitle.SelectedValue);
            auditmain.Add("EMPLOYEE", "MARITAL_STATUS", "STRING", "", "", "", ddlMartialStatus.SelectedValue);

            // Dates are recorded as the raw text-box text, unlike AuditTrailUpdate, which
            // reformats them. The passport dates are recorded even when they are empty.
            auditmain.Add("EMPLOYEE", "DOB", "STRING", "", "", "", dtpDateofBirth.Text.Trim());
            auditmain.Add("EMPLOYEE", "EDUCATION_CODE", "STRING", "", "", "", ddlEducation.SelectedValue);
            auditmain.Add("EMPLOYEE", "BLOOD_TYPE", "STRING", "", "", "", ddlBloodType.SelectedValue);
            auditmain.Add("EMPLOYEE", "RACE_CODE", "STRING", "", "", "", ddlRace.SelectedValue);
            auditmain.Add("EMPLOYEE", "RELIGION_CODE", "STRING", "", "", "", ddlReligion.SelectedValue);
            auditmain.Add("EMPLOYEE", "CITIZEN_CODE", "STRING", "", "", "", ddlCitizenship.SelectedValue);
            auditmain.Add("EMPLOYEE", "NATIONAL_CODE", "STRING", "", "", "", ddlNationality.SelectedValue);
            auditmain.Add("EMPLOYEE", "PASSPORT_NO", "STRING", "", "", "", txtPassport.Text.Trim());
            auditmain.Add("EMPLOYEE", "PASSPORT_PLACE_ISSUE", "", "", "", "", txtPlaceOfIssue.Text.ToUpper().Trim());          
            auditmain.Add("EMPLOYEE", "PASSPORT_ISSUE_DATE", "STRING", "", "", "", dtpPassportIssueDate.Text);
            auditmain.Add("EMPLOYEE", "PASSPORT_EXPIRE_DATE", "STRING", "", "", "", dtpPassportExpDate.Text);
            
            if (dtpHiredDateDetail.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "HIRED_DATE", "STRING", "", "", "", dtpHiredDateDetail.Text);
            
            if (dtpOriginalHiredDate.Text != String.Empty)
             auditmain.Add("EMPLOYEE", "ORI_HIRED_DATE", "STRING", "", "", "", dtpOriginalHiredDate.Text);
            
            auditmain.Add("EMPLOYEE", "BATCH_NO", "STRING", "", "", "", txtBatchNo.Text);

            // IS_EPF_OLD stores T or F according to chkIsSupervisor.
            if (chkIsSupervisor.Checked)
                auditmain.Add("EMPLOYEE", "IS_EPF_OLD", "STRING", "", "", "", "T");
            else
                auditmain.Add("EMPLOYEE", "IS_EPF_OLD", "STRING", "", "", "", "F");

            auditmain.Add("EMPLOYEE", "SPOKEN_1", "STRING", "", "", "", ddlSpoken1.SelectedValue);
            auditmain.Add("EMPLOYEE", "SPOKEN_2", "STRING", "", "", "", ddlSpoken2.SelectedValue);
            auditmain.Add("EMPLOYEE", "SPOKEN_3", "STRING", "", "", "", ddlSpoken3.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_1", "STRING", "", "", "", ddlWritten1.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_2", "STRING", "", "", "", ddlWritten2.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_3", "STRING", "", "", "", ddlWritten3.SelectedValue);

            auditmain.Add("EMPLOYEE", "HOBBY_1", "STRING", "", "", "", ddlHobby1.SelectedValue);
            auditmain.Add("EMPLOYEE", "HOBBY_2", "STRING", "", "", "", ddlHobby2.SelectedValue);
            auditmain.Add("EMPLOYEE", "HOBBY_3", "STRING", "", "", "", ddlHobby3.SelectedValue);

            // When an identity number is present, it is also recorded as the income tax account
            // number, with the fund account taken from the hidden field. Otherwise only a blank
            // FUND_AC_NO is recorded, and NEW_IC is skipped.
            if (txtNRIC.Text.Trim() != String.Empty) {
                auditmain.Add("EMPLOYEE", "NEW_IC", "STRING", "", "", "", txtNRIC.Text.Trim());
                auditmain.Add("EMPLOYEE", "FUND_AC_NO", "STRING", "", "", "", hfFundAccNum.Value);
                auditmain.Add("EMPLOYEE", "INCOME_TAX_AC_NO", "STRING", "", "", "", txtNRIC.Text.Trim());
            }
            else
            {
                auditmain.Add("EMPLOYEE", "FUND_AC_NO", "STRING", "", "", "", "");
            }

            //Need because of rank and pay feature
            auditmain.Add("EMPLOYEE", "PAY_GROUP", "STRING", "", "", "", sPaygroup);

            auditmain.Add("EMPLOYEE", "DAYRATE_FMLR_CODE", "STRING", "", "", "", dailyRateFormula);
            auditmain.Add("EMPLOYEE", "NPLRATE_FMLR_CODE", "STRING", "", "", "", nplDailyFormula);
            // Both values pass through ConvertObjToDouble before being stored as text, so the
            // audit holds their numeric form.
            auditmain.Add("EMPLOYEE", "HRS_WORK_PERYEAR", "DOUBLE", "", "", "", DataUtil.ConvertUtil.ConvertObjToDouble(hrWorkPerYear).ToString());
            auditmain.Add("EMPLOYEE", "DAY_WORK_PERWEEK", "DOUBLE", "", "", "", DataUtil.ConvertUtil.ConvertObjToDouble(dayWorkperWeek).ToString());
            auditmain.Add("EMPLOYEE", "BONUS_FACTOR", "STRING", "", "", "", "1");

            auditmain.Add("EMPLOYEE", "IS_SEMI_MTH", "STRING", "", "", "", "F");
            auditmain.Add("EMPLOYEE", "NOTICE_PRD", "STRING", "", "", "", iPbPrd.ToString());
            auditmain.Add("EMPLOYEE", "NOTICE_BY", "STRING", "", "", "", "M");

            // These entries record the default rows for a new hire: a FJOIN progression dated at
            // the hire date with placeholder review dates, plus default misc, bank and employment
            // rows. They are keyed by the empID field, not txtEmployeeID, so empID must already
            // hold the new number.
            auditmain.Add("EMP_PROS", "CODE", "STRING", "", "", "", "FJOIN");
            auditmain.Add("EMP_PROS", "PROGRESSION_DATE", "STRING", "", "", "", dtpHiredDateDetail.Text.Trim());
            auditmain.Add("EMP_PROS", "PAY_EFFECTIVE_DATE", "STRING", "", "", "", dtpHiredDateDetail.Text.Trim());
            auditmain.Add("EMP_PROS", "INCRE_REVIEW_DATE", "STRING", "", "", "", "01/01/1900");
            auditmain.Add("EMP_PROS", "NEXT_INCR_DATE", "STRING", "", "", "", "01/01/1900");
            auditmain.Add("EMP_PROS", "PERCENTAMT", "DOUBLE", "", "", "", "100");
            auditmain.Add("EMP_PROS", "SALARY_SCALE", "STRING", "", "", "", "NONE");
            auditmain.Add("EMP_PROS", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("EMP_PROS", "IS_DELETE", "STRING", "", "", "", "0");

            auditmain.Add("EMPMISC", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("EMPMISC", "IR21", "STRING", "", "", "", "0");
            auditmain.Add("EMPMISC", "DEMERIT_INDICATOR", "STRING", "", "", "", "N");

            auditmain.Add("EMP_BNK", "BANK_AC_NO", "STRING", "", "", "", "");
            auditmain.Add("EMP_BNK", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("EMP_BNK", "AMOUNT", "DOUBLE", "", "", "", "0");
            auditmain.Add("EMP_BNK", "PERCENT_", "DOUBLE", "", "", "", "0");
            auditmain.Add("EMP_BNK", "IS_DELETE", "STRING", "", "", "", "0");
            auditmain.Add("EMP_BNK", "BANK_ID", "STRING", "", "", "", "CHEQ");
            auditmain.Add("EMP_BNK", "BANK_ID", "STRING", "", "", "", "CASH");
            auditmain.Add("EMP_BNK", "BANK_BRANCH", "STRING", "", "", "", "000");

            auditmain.Add("EMPLOYMT", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("EMPLOYMT", "FESTIVAL_ADVANCE", "STRING", "", "", "", "N");
            auditmain.Add("EMPLOYMT", "IS_DELETE", "STRING", "", "", "", "0");
            auditmain.Add("EMPLOYMT", "RESTRAINT", "STRING", "", "", "", "N");

            // Writes the collected entries under the current user, time, employee, period and
            // cycle. The field is then cleared, so each audit method starts with a new AUDIT
            // object.
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>Update the AUDIT table for all fields in EMSDetails a panel
        /// </summary>
        private void AuditTrailUpdate()
        {
            // Each entry is keyed on EMP_NO = empID, so empID must still hold the record's current
            // number, even when txtEmployeeID holds a changed one.
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
    
            auditmain.Add("EMPLOYEE", "EMP_NO", "STRING", "EMP_NO", empID, "STRING", txtEmployeeID.Text);
            auditmain.Add("EMPLOYEE", "EMP_NAME", "STRING", "EMP_NO", empID, "STRING", txtFullName.Text);

            auditmain.Add("EMPLOYEE", "SURNAME", "STRING", "EMP_NO", empID, "STRING", txtLastName.Text.Trim());
            auditmain.Add("EMPLOYEE", "MIDDLENAME", "STRING", "EMP_NO", empID, "STRING", txtMiddleName.Text.Trim());
            auditmain.Add("EMPLOYEE", "FIRSTNAME", "STRING", "EMP_NO", empID, "STRING", txtFirstName.Text.Trim());
            auditmain.Add("EMPLOYEE", "EMP_ALIAS", "STRING", "EMP_NO", empID, "STRING", txtAlias.Text.Trim());
            auditmain.Add("EMPLOYEE", "EMP_NATIVE_NAME", "STRING", "EMP_NO", empID, "STRING", txtNativeName.Text.Trim());
            auditmain.Add("EMPLOYEE", "SEX", "STRING", "EMP_NO", empID, "STRING", ddlGender.SelectedValue);
            auditmain.Add("EMPLOYEE", "SEX_TITLE", "STRING", "EMP_NO", empID, "STRING", ddlTitle.SelectedValue);
            auditmain.Add("EMPLOYEE", "MARITAL_STATUS", "STRING", "EMP_NO", empID, "STRING", ddlMartialStatus.SelectedValue);

            // An empty date is skipped, not recorded as blank. A non-empty date is parsed and
            // reformatted in the server culture, so text that cannot be parsed throws
            // FormatException. For example, 01/02/2020 is recorded as that DateTime's ToString
            // output.
            if (dtpDateofBirth.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "DOB", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDateofBirth.Text).ToString());
            
            auditmain.Add("EMPLOYEE", "EDUCATION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlEducation.SelectedValue);
            auditmain.Add("EMPLOYEE", "BLOOD_TYPE", "STRING", "EMP_NO", empID, "STRING", ddlBloodType.SelectedValue);
            auditmain.Add("EMPLOYEE", "RACE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlRace.SelectedValue);
            auditmain.Add("EMPLOYEE", "RELIGION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlReligion.SelectedValue);
            auditmain.Add("EMPLOYEE", "CITIZEN_CODE", "STRING", "EMP_NO", empID, "STRING", ddlCitizenship.SelectedValue);
            auditmain.Add("EMPLOYEE", "NATIONAL_CODE", "STRING", "EMP_NO", empID, "STRING", ddlNationality.SelectedValue);
            if (dtpHiredDateDetail.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "HIRED_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpHiredDateDetail.Text).ToString());
            if (dtpOriginalHiredDate.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "ORI_HIRED_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpOriginalHiredDate.Text).ToString());
            auditmain.Add("EMPLOYEE", "BATCH_NO", "STRING", "EMP_NO", empID, "STRING", txtBatchNo.Text.Trim());

            if (chkIsSupervisor.Checked)
                auditmain.Add("EMPLOYEE", "IS_EPF_OLD", "STRING", "EMP_NO", empID, "STRING", "T");
            else
                auditmain.Add("EMPLOYEE", "IS_EPF_OLD", "STRING", "EMP_NO", empID, "STRING", "F");
            
            auditmain.Add("EMPLOYEE", "PASSPORT_NO", "STRING", "EMP_NO", empID, "STRING", txtPassport.Text.Trim());
            auditmain.Add("EMPLOYEE", "PASSPORT_PLACE_ISSUE", "STRING", "EMP_NO", empID, "STRING", txtPlaceOfIssue.Text.ToUpper().Trim());
            // Same rule as in AuditTrailInsert: the identity number also fills the income tax
            // account, and an empty one records only a blank FUND_AC_NO.
            if (txtNRIC.Text.Trim() != String.Empty)
            {
                auditmain.Add("EMPLOYEE", "NEW_IC", "STRING", "EMP_NO", empID, "STRING", txtNRIC.Text.Trim());
                auditmain.Add("EMPLOYEE", "INCOME_TAX_AC_NO", "STRING", "EMP_NO", empID, "STRING", txtNRIC.Text.Trim());
                auditmain.Add("EMPLOYEE", "FUND_AC_NO", "STRING", "EMP_NO", empID, "STRING", hfFundAccNum.Value);
            }
            else
            {
                auditmain.Add("EMPLOYEE", "FUND_AC_NO", "STRING", "EMP_NO", empID, "STRING", "");
            }
            
            if (dtpPassportIssueDate.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "PASSPORT_ISSUE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpPassportIssueDate.Text).ToString());
           
            if (dtpPassportExpDate.Text != String.Empty)
                auditmain.Add("EMPLOYEE", "PASSPORT_EXPIRE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpPassportExpDate.Text).ToString());

            auditmain.Add("EMPLOYEE", "SPOKEN_1", "STRING", "EMP_NO", empID, "STRING", ddlSpoken1.SelectedValue);
            auditmain.Add("EMPLOYEE", "SPOKEN_2", "STRING", "EMP_NO", empID, "STRING", ddlSpoken2.SelectedValue);
            auditmain.Add("EMPLOYEE", "SPOKEN_3", "STRING", "EMP_NO", empID, "STRING", ddlSpoken3.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_1", "STRING", "EMP_NO", empID, "STRING", ddlWritten1.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_2", "STRING", "EMP_NO", empID, "STRING", ddlWritten2.SelectedValue);
            auditmain.Add("EMPLOYEE", "WRITTEN_3", "STRING", "EMP_NO", empID, "STRING", ddlWritten3.SelectedValue);

            auditmain.Add("EMPLOYEE", "HOBBY_1", "STRING", "EMP_NO", empID, "STRING", ddlHobby1.SelectedValue);
            auditmain.Add("EMPLOYEE", "HOBBY_2", "STRING", "EMP_NO", empID, "STRING", ddlHobby2.SelectedValue);
            auditmain.Add("EMPLOYEE", "HOBBY_3", "STRING", "EMP_NO", empID, "STRING", ddlHobby3.SelectedValue);

            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>Writes all fields with DELETE flag for all fields in EMSDetails panel.
        /// </summary>
        private void AuditTrailDelete()
        {
            // A deletion is recorded as one DELETE entry for the EMPLOYEE row, not one entry per
            // field. The description joins number and name, so E001 and NAME give "E001 - NAME".
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("EMPLOYEE", "EMP_NO", empID + " - " + empName, "", 
                                epayrollUserID, DateTime.Now, empID, 
                                "DELETE", "DELETE-EMS DETAIL", "", sPeriod, sCycle);
            auditmain = null;
        }

        /// <summary>Populates Form fields from a datasource (table) queried from HR Employee module.                   
        /// </summary>
        private void empddlDatabinding()
        {
            // These copies are the only source of filters for GetEmployeeSearchID. A null fragment
            // is stored as empty, and GetEmployeeSearchID treats a missing key as no data.
            Session["EMSDetailsXQuery"] = XQuery ?? string.Empty;
            Session["EMSDetailsUQuery"] = UQuery ?? string.Empty;
            // When the flag is F, the dropdowns are hidden and the list is kept as a sorted table
            // for record-by-record navigation. With any other value, both dropdowns are filled
            // from the same filters.
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                ddlEmployeeID.Items.Clear();
                ddlEmployeeName.Items.Clear();
                // GetActiveEmployee leaves its rows in DbConn.dbDataSet under dtTemp, and the sort
                // by EMP_NO sets the navigation order.
                new WebControl().GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, syear);
                if (DbConn != null)
                {
                    if (DbConn.dbDataSet.Tables["dtTemp"] != null)
                    {
                        dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                        DataView dvTemp = new DataView(dtTemp);
                        dvTemp.Sort = "EMP_NO";
                        dtTemp = dvTemp.ToTable();
                    }
                }

                // If the dtTemp table was not produced, the dtTemp field keeps whatever it held
                // before, and that older table is what gets counted here.
                if (dtTemp.Rows.Count > 0)
                {
                    // A selection carried in session takes priority. Otherwise the first employee
                    // in sorted order is shown.
                    if (Session["empIDSelected"] != null)
                        empID = (string)Session["empIDSelected"];
                    else
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();

                    // Each dropdown receives just the current employee number, because in this
                    // mode they are hidden and navigation uses the cached table.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;

                    this.ViewState["dtTemp"] = dtTemp;
                    // The starting position comes from the first row's SRNO unless a session index
                    // exists. The index and total are saved in ViewState so postbacks can move
                    // through the cached table.
                    if (Session["intCurIndex"] == null)
                        intCurIndex = dtTemp.Rows[0]["SRNO"].ToInt();
                    else
                        intCurIndex = (int)Session["intCurIndex"];
                    this.ViewState["intCurIndex"] = intCurIndex;
                    intTotalcount = dtTemp.Rows.Count;
                    this.ViewState["intTotalcount"] = intTotalcount;
                    HasEmployee();
                }
                else
                {
                    ddlEmployeeID.DataSource = null;
                    ddlEmployeeID.DataBind();
                    this.ViewState["dtTemp"] = null;
                }
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;
                //EmployeeID
                WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, syear);
                WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, syear);

                if (ddlEmployeeID == null || ddlEmployeeID.Items.Count <= 0)
                {
                    Session["empID"] = null;
                }
                else
                {
                    // An empty session selection falls back to the first item in the ID dropdown.
                    if (Session["empID"] == null || Session["empID"].ToString() == String.Empty)
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                }

                //Check Session empID record still in current status.
                if (Session["empID"] != null)
                {
                    // If the employee in session is no longer in the filtered list, it is replaced
                    // with empID. For example, a stored E005 that falls outside the current
                    // filters is dropped.
                    bool bFound = false;
                    for (int x = 0; x < ddlEmployeeID.Items.Count; x++)
                    {
                        if (ddlEmployeeID.Items[x].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            bFound = true;
                            break;
                        }
                    }
                    
                    if (!bFound)
                        Session["empID"] = empID;
                }
                else
                    Session["empID"] = empID;
            }
        }

        /// <summary>
        /// DetailDataBind reads from DbConn, so the connection is opened first and closed after the
        /// form is loaded. The name dropdown is set to the same number to keep both selectors in
        /// step.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            DetailDataBind(empID);
            SetDirtyOff();
            MoveButtonDisable();
            // The valid-year choice is enabled only once a passport issue date is loaded.
            if (dtpPassportIssueDate.Text == String.Empty)
            {
                ddlValidYear.Enabled = false;
            }
            else
            {
                ddlValidYear.Enabled = true;
            }
             
            CloseDB();
        }

        /// <summary>
        /// The selected value of the name dropdown is used as an employee number: it sets the ID
        /// dropdown and loads the details, so both lists must share EMP_NO values.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empName = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empName;
            DetailDataBind(empName);
            SetDirtyOff();
            MoveButtonDisable();

            if (dtpPassportIssueDate.Text == String.Empty)
            {
                ddlValidYear.Enabled = false;
            }
            else
            {
                ddlValidYear.Enabled = true;
            }

            CloseDB();
        }

        #region DDLForm
        /// <summary>
        /// Each lookup dropdown is filled from the code table by category, limited to active codes.
        /// It must run before selected values are set from an employee record.
        /// </summary>
        private void empDetailDataBinding()
        {
            WebControl.FillDropDownList(DbConn, ddlTitle, "Code", "Code", "Desc", "Category", "SEX", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlRace, "Code", "Code", "Desc", "Category", "RAC", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlReligion, "Code", "Code", "Desc", "Category", "REL", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlNationality, "Code", "Code", "Desc", "Category", "NAT", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlEducation, "Code", "Code", "Desc", "Category", "EDU", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlMartialStatus, "Code", "Code", "Desc", "Category", "MAS", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlBloodType, "Code", "Code", "Desc", "Category", "BLT", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlCountryofBirth, "Code", "Code", "Desc", "Category", "COB", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlCitizenship, "Code", "Code", "Desc", "Category", "CTY", "IsActive", "1", true);
            // A blank first item lets a field show no value when the record has none. Gender and
            // valid year are not filled here but still get the blank item.
            ddlRace.Items.Insert(0, new ListItem("", ""));
            ddlReligion.Items.Insert(0, new ListItem("", ""));
            ddlNationality.Items.Insert(0, new ListItem("", ""));
            ddlEducation.Items.Insert(0, new ListItem("", ""));
            ddlBloodType.Items.Insert(0, new ListItem("", ""));
            ddlCountryofBirth.Items.Insert(0, new ListItem("", ""));
            ddlCitizenship.Items.Insert(0, new ListItem("", ""));
            ddlMartialStatus.Items.Insert(0, new ListItem("", ""));
            ddlGender.Items.Insert(0, new ListItem("", ""));
            ddlTitle.Items.Insert(0, new ListItem("", ""));
            ddlValidYear.Items.Insert(0, new ListItem("", ""));
           
        }

        #endregion //DDLForm

        #endregion //METHODS       
    }
}
