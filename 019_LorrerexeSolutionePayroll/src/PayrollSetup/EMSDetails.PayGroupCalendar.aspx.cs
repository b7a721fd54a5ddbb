/*
 * Copies a pay group's weekly calendar rows to one employee and checks an uploaded photo for the
 * employee details page. CheckEmployeePayGroupDetails works out a start year from the hire date or
 * project year and walks each year between that and the login year. For each year that has pay
 * group calendar rows, it fetches the employee's own rows and calls setEmployeePayGroupDetails to
 * insert copies. The two methods share the fields year and sPaygroup, so year must be set before
 * each copy. Database errors are shown with MsgBox.ErrPrompt, and the methods stop there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Returns false only when a pay group lookup, employee lookup or delete fails, after
        /// showing the error. Errors inside setEmployeePayGroupDetails are shown there but do not
        /// change this result. Convert.ToDateTime throws if the hire date text cannot be parsed.
        /// </summary>
        bool CheckEmployeePayGroupDetails()
        {
            int iHiredDateYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
            year = ConvertUtil.ConvertObjToInt(loginToken.Year);
            DataTable dt = new DataTable();
            string sPayGroup = string.Empty;
            int iYear = 0;

            // Picks the start year. A project year wins when it is not earlier than the hire year,
            // for example project 2015 and hire 2012 give 2015. With no project year, hire years
            // before 2010 are raised to 2010, so a 2005 hire gives 2010. Convert.ToInt16 throws if
            // sProjectYear is not numeric.
            if (!string.IsNullOrEmpty(sProjectYear))
            {
                if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpHiredDateDetail.Text).Year)
                {
                    iHiredDateYear = Convert.ToInt32(sProjectYear);
                }
                else
                {
                    iHiredDateYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                }
            }
            else if (Convert.ToDateTime(dtpHiredDateDetail.Text).Year >= 2010)
            {
                iHiredDateYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
            }
            else
            {
                iHiredDateYear = 2010;
            }

            // Holds the absolute gap between the login year and the start year.
            int difference = 0;
            if (year > iHiredDateYear)
            {
                difference = year - iHiredDateYear;
            }
            else
            {
                difference = iHiredDateYear - year;
            }

            // A gap of 3 gives four passes (i = 0..3), so both end years are handled. For example,
            // start 2021 and login 2024 give 2021, 2022, 2023 and 2024.
            if (difference > 0)
            {
                for (int i = 0; i <= difference; i++)
                {
                    // When the login year is later, each pass sets year from the start year, so
                    // the passes cover start, start+1 and so on up to the login year. In the other
                    // case, i is added to the earlier of the login and start years.
                    if (year > iHiredDateYear)
                    {
                        year = iHiredDateYear + i;
                    }
                    else
                    {
                        year = Math.Min(ConvertUtil.ConvertObjToInt(loginToken.Year), iHiredDateYear) + i;
                    }
                    
                    // The lookup reads the fields sPaygroup and year, so the year assigned just
                    // above selects the calendar fetched.
                    if (!adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sPaygroup, year))
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    DataTable dtPayGroup = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];
                    dt = new DataTable();
                    // Only the first row's YEAR and PAYGROUP are used to look up the employee's
                    // rows.
                    if (dtPayGroup != null && dtPayGroup.Rows.Count > 0)
                    {
                        iYear = Convert.ToInt32(dtPayGroup.Rows[0]["YEAR"]);
                        sPayGroup = dtPayGroup.Rows[0]["PAYGROUP"].ToString().Trim();
                        String empNo = txtEmployeeID.Text.Trim();
                        if (!adtEmp.getEmpPayGroupDetails(ref DbConn, "EMPPAYGROUPDETAILS", true, sPayGroup, iYear, empNo))
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        dt = DbConn.dbDataSet.Tables["EMPPAYGROUPDETAILS"];
                        // Inserts a copy of the calendar for this year only when the employee has
                        // no rows for it yet. Existing rows are left alone in the loop.
                        if (dt.Rows.Count < 1)
                        {
                            setEmployeePayGroupDetails();
                        }
                    }
                    else if (dt != null && dt.Rows.Count > 0)
                    {
                        string sEmpPayGroup = dt.Rows[0]["PAYGROUP"].ToString().Trim();
                        Int32 iEmpYear = Convert.ToInt32(dt.Rows[0]["YEAR"]);
                        string sEmpNo = dt.Rows[0]["EMP_NO"].ToString().Trim();
                        if (iYear == iEmpYear || sPayGroup == sEmpPayGroup || sEmpNo == empID)
                        {
                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("EMP_NO", sEmpNo);
                            dic.Add("PAYGROUP", sEmpPayGroup);
                            dic.Add("YEAR", iEmpYear);
                            if (!adtEmp.DeleteEmpPayGroupDetails(ref DbConn, true, dic))
                            {
                                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                return false;
                            }
                        }
                        setEmployeePayGroupDetails();
                    }

                }

            }
            else
            {
                // With no gap, only the login year is checked.
                if (!adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sPaygroup, year))
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                DataTable dtPayGroup = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];
                // A pay group with no calendar for this year needs nothing copied, so this counts
                // as success.
                if (dtPayGroup == null || dtPayGroup.Rows.Count == 0)
                {
                    return true;
                }
                iYear = Convert.ToInt32(dtPayGroup.Rows[0]["YEAR"]);
                sPayGroup = dtPayGroup.Rows[0]["PAYGROUP"].ToString().Trim();
                String empNo = txtEmployeeID.Text.Trim();
                if (!adtEmp.getEmpPayGroupDetails(ref DbConn, "EMPPAYGROUPDETAILS", true, sPayGroup, iYear, empNo))
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                dt = DbConn.dbDataSet.Tables["EMPPAYGROUPDETAILS"];
                // If the employee has no rows, the calendar is copied in. Otherwise the matching
                // rows are deleted and then copied in again, which refreshes them from the pay
                // group.
                if (dt.Rows.Count < 1)
                {
                    setEmployeePayGroupDetails();
                }
                else
                {
                    string sEmpPayGroup = dt.Rows[0]["PAYGROUP"].ToString().Trim();
                    Int32 iEmpYear = Convert.ToInt32(dt.Rows[0]["YEAR"]);
                    string sEmpNo = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    // The rows are deleted when any one of year, pay group or employee number
                    // matches the first employee row, not only when all of them match.
                    if (iYear == iEmpYear || sPayGroup == sEmpPayGroup || sEmpNo == empID)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("EMP_NO", sEmpNo);
                        dic.Add("PAYGROUP", sEmpPayGroup);
                        dic.Add("YEAR", iEmpYear);
                        if (!adtEmp.DeleteEmpPayGroupDetails(ref DbConn, true, dic))
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            return false;
                        }
                    }
                    setEmployeePayGroupDetails();
                }
            }
            return true;
        }

        /// <summary>
        /// Re-reads the pay group calendar for the fields sPaygroup and year, then inserts one
        /// employee row per calendar row. Each row copies YEAR, PAYGROUP, WEEKNUMBER and the
        /// trimmed DAY1 to DAY10 strings, tagged with the employee number from txtEmployeeID.
        /// </summary>
        public void setEmployeePayGroupDetails()
        {
            if (!adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sPaygroup, year))
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            DataTable dtPayGroup = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];
            // Row 0 is read before the loop, so the lookup must return at least one row. An empty
            // result throws here.
            Int32 iYear = Convert.ToInt32(dtPayGroup.Rows[0]["YEAR"]);
            string sPayGroup = dtPayGroup.Rows[0]["PAYGROUP"].ToString().Trim();
            Int32 iWeekNum = Convert.ToInt32(dtPayGroup.Rows[0]["WEEKNUMBER"]);

            // Each pass builds a fresh dictionary, so no values carry over between weeks.
            for (int i = 0; i < dtPayGroup.Rows.Count; i++)
            {
                iYear = Convert.ToInt32(dtPayGroup.Rows[i]["YEAR"]);
                sPayGroup = dtPayGroup.Rows[i]["PAYGROUP"].ToString().Trim();
                iWeekNum = Convert.ToInt32(dtPayGroup.Rows[i]["WEEKNUMBER"]);
                string iHour1 = dtPayGroup.Rows[i]["DAY1"].ToString().Trim();
                string iHour2 = dtPayGroup.Rows[i]["DAY2"].ToString().Trim();
                string iHour3 = dtPayGroup.Rows[i]["DAY3"].ToString().Trim();
                string iHour4 = dtPayGroup.Rows[i]["DAY4"].ToString().Trim();
                string iHour5 = dtPayGroup.Rows[i]["DAY5"].ToString().Trim();
                string iHour6 = dtPayGroup.Rows[i]["DAY6"].ToString().Trim();
                string iHour7 = dtPayGroup.Rows[i]["DAY7"].ToString().Trim();
                string iHour8 = dtPayGroup.Rows[i]["DAY8"].ToString().Trim();
                string iHour9 = dtPayGroup.Rows[i]["DAY9"].ToString().Trim();
                string iHour10 = dtPayGroup.Rows[i]["DAY10"].ToString().Trim();

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("PAYGROUP", sPayGroup);
                dic.Add("YEAR", iYear);
                dic.Add("WEEKNUMBER", iWeekNum);
                dic.Add("EMP_NO", txtEmployeeID.Text.Trim());
                dic.Add("DAY1", iHour1);
                dic.Add("DAY2", iHour2);
                dic.Add("DAY3", iHour3);
                dic.Add("DAY4", iHour4);
                dic.Add("DAY5", iHour5);
                dic.Add("DAY6", iHour6);
                dic.Add("DAY7", iHour7);
                dic.Add("DAY8", iHour8);
                dic.Add("DAY9", iHour9);
                dic.Add("DAY10", iHour10);

                // Stops at the first failed insert. Any rows inserted before it are not removed
                // here.
                if (!adtEmp.InsertEmpPayGroupDetails(ref DbConn, true, dic))
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

            }
        }

        /// <summary>
        /// Runs the calendar calculation on the current connection and transaction. It passes the
        /// fields year and sPaygroup, so it uses whatever year was last assigned, such as the login
        /// year after CheckEmployeePayGroupDetails finishes its loop.
        /// </summary>
        private void GenerateEmployeeCalendar(string sPayGroup, string empID, DateTime FromDate, DateTime ToDate)
        {
            EMPLOYEE empEng = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            empEng.CalculateCalendar(year, sPaygroup, empID, FromDate, ToDate);
        }

        /// <summary>
        /// Returns true only for a .jpg, .jpeg or .bmp upload of at most 100000 bytes. On failure
        /// it writes the message to lblErrorMsg and shows it in a prompt.
        /// </summary>
        private Boolean bValidateFileType()
        {

            String sValidateSize;
            Boolean blnValidate = true;

            sValidateSize = System.IO.Path.GetExtension(emsPhotoUpload.PostedFile.FileName);
            sValidateSize = sValidateSize.ToLower();

            // The extension is lowercased first, so "Photo.JPG" passes. A file name with no
            // extension gives an empty string and is rejected.
            if (sValidateSize != ".jpg" && sValidateSize != ".jpeg" && sValidateSize != ".bmp")
            {
                lblErrorMsg.Text = "You can only upload JPEG,JPG,BMP file!";
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, lblErrorMsg.Text);
                blnValidate = false;
            }
            else
            {
                // The size is checked only after the type passes, so each rejection shows just one
                // message. A 100000-byte file passes and a 100001-byte file fails.
                if (emsPhotoUpload.PostedFile.ContentLength > 100000)
                {
                    lblErrorMsg.Text = "The Image should not be more than 100KB!";
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, lblErrorMsg.Text);
                    blnValidate = false;
                }
            }
            return blnValidate;
        }
    }
}
