/*
 * Payroll helper routines for the employee screens. They build the employee filter fragments that
 * callers append to SQL WHERE clauses from session tokens, record resignations in the career
 * (EMP_PROS) and employment (EMPLOYMT) history tables, run generic existence checks, and colour
 * the ASP.NET employee pickers. Most instance methods take a DbConnect by ref and run SQL through
 * it; they return success as a bool, copy DbConn.ErrMsg into ErrMsg on failure, and read result
 * rows back from DbConn.dbDataSet under fixed table names. AddResignRecordInCareer and
 * UpdateRecordByResignDate finish by calling GenerateTerReJoinRecord, which hands the employee, a
 * yyyyMM period and a date to a stored procedure. The career loaders and InsertEmpPros vary their
 * column lists by Customize_Company and country, and pass salary-type columns through
 * Query.Decrypt and Query.Encrypt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll;
using System.Collections;
using System.Web;
using Lorrerex.Solution.Shared;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Drawing;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// EMSGlobal ServiceLibrary
    /// </summary>
    public class EMSGlobal
    {
        /// <summary>
        /// Filter and identity values that GetEmployeeQuery copies from the session's EPayrollToken
        /// and EmsGlobalQuery reads. XQuery and UQuery hold WHERE-clause fragments, empID holds the
        /// profile employee number, sIsAccessQuery holds the query-access flag, and sCompanySelect
        /// holds a company code or the word ALL.
        /// </summary>
        private string empID;
        private string XQuery;
        private string UQuery;
        private string sIsResUser;
        private string sIsAccessQuery;
        private string isAutoPromtRpt;
        private string sCompanySelect;
        /// <summary>
        /// Only GetEmployeeQuery assigns these, and only when the session holds a LoginToken; until
        /// then both token fields stay null.
        /// </summary>
        private Lorrerex.WebUtil.LoginToken loginToken;
        eSolution.ePayroll.EPayrollToken ePayrollToken;
        protected string sErrMsg;
        /// <summary>
        /// Shared success flag that most instance methods overwrite before returning it, so its
        /// value means something only right after the call that set it. The sSQL field below is
        /// reused the same way and holds the last SQL text built.
        /// </summary>
        private bool bResult = false;
        private string sSQL = "";
        /// <summary>
        /// Employee adapter that performs the EMPLOYMT inserts and updates and the EMP_PROS career
        /// updates for the resignation methods.
        /// </summary>
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        /// <summary>
        /// Set from DbConn.ErrMsg when a step fails, just before the method returns false; nothing
        /// in this class resets it after a success.
        /// </summary>
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; } }
        /// <summary>
        /// Loads the token fields from the ASP.NET session. loginToken and ePayrollToken are read
        /// only when a LoginToken is present. The filter fields are then copied from ePayrollToken
        /// when the session also holds an EPayrollToken; otherwise they keep their earlier values,
        /// which are null on a fresh instance.
        /// </summary>
        public void GetEmployeeQuery()
        {
            if ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"] != null)
            {
                loginToken = HttpContext.Current.Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
                ePayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            }

            if ((eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
            {
                sIsResUser = ePayrollToken.SIsResUser;
                XQuery = ePayrollToken.XQuery;
                UQuery = ePayrollToken.UQUERY;
                empID = ePayrollToken.ProfileEmpNo;
                sIsAccessQuery = ePayrollToken.SIsQuery;
                isAutoPromtRpt = ePayrollToken.IsAutoPromRpt;
                sCompanySelect = ePayrollToken.SCompanyCode;
            }
        }
        /// <summary>
        /// Returns the employee filter fragment for the current session user, built from the fields
        /// GetEmployeeQuery has just loaded. XQuery only decides which branch runs; the returned
        /// text is UQuery, optionally extended with an employee number and a company clause. Any
        /// exception clears both fragment fields and is rethrown to the caller.
        /// </summary>
        public string EmsGlobalQuery()
        {

            GetEmployeeQuery();
            try
            {


                // When the query-access flag is N, the user fragment ends up empty, so the later
                // branches alone decide the result.
                if (sIsAccessQuery == "N")
                {
                    UQuery = string.Format("OR EMPLOYEE.EMP_NO = '{0}'", empID);
                    UQuery = "";
                }


                // A non-empty XQuery or UQuery means a filter is already defined. UQuery is
                // returned as it is when the selected company is ALL (compared
                // case-insensitively); otherwise an EMPLOYEE.COMPANYCODE condition is appended.
                if (XQuery != string.Empty || UQuery != string.Empty)
                {
                    if (sCompanySelect.ToUpper() == "ALL")
                    {
                        return UQuery;
                    }
                    else
                    {
                        return (UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCompanySelect));
                    }

                }
                else
                {
                    // Both fragments are empty here. A token with IsUserLogin equal to 1 gets no
                    // employee restriction, only the company clause when a specific company is
                    // selected.
                    if (ePayrollToken.IsUserLogin == "1")
                    {
                        if (sCompanySelect.ToUpper() == "ALL")
                        {
                            return UQuery;
                        }
                        else
                        {
                            return (UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCompanySelect));
                        }

                    }
                    else
                    {
                        // Any other login is narrowed to the profile employee number. For example,
                        // empID E01 with company ALL returns AND EMPLOYEE.EMP_NO = 'E01'. An empty
                        // empID leaves only the company clause.
                        if (empID != string.Empty)
                        {
                            UQuery += string.Format("AND EMPLOYEE.EMP_NO = '{0}'", empID); ;
                        }

                        // Clears the session's empID entry and the field once the employee number
                        // has been folded into the fragment.
                        HttpContext.Current.Session["empID"] = null;
                        empID = string.Empty;
                        if (sCompanySelect.ToUpper() == "ALL")
                        {
                            return UQuery;
                        }
                        else
                        {
                            return UQuery = UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCompanySelect);
                        }

                    }


                }
            }
            catch (Exception)
            {
                // Resets both fragments before rethrowing, so the instance holds no half-built
                // filter after a failure. A null sCompanySelect, for instance, fails at ToUpper
                // and ends up here.
                XQuery = "";
                UQuery = "";
                throw;
            }
            return "";

        }


        /// <summary>
        /// Static counterpart of EmsGlobalQuery that reads the same values from EPayrollSession
        /// instead of the token. It applies the same branch rules and returns UQuery plus any
        /// employee and company clauses. It has no exception handler, so a null company code
        /// reaches the caller.
        /// </summary>
        public static string UserQuery()
        {
            string XQuery = EPayrollSession.XQuery;
            string UQuery = EPayrollSession.UQuery;
            string empID = EPayrollSession.ProfileEmpNo;
            string sIsAccessQuery = EPayrollSession.sIsQuery;
            string sCCompanyCode = EPayrollSession.sCompanyCode;




            if (sIsAccessQuery == "N")
            {
                UQuery = string.Format("OR EMPLOYEE.EMP_NO = '{0}'", empID);
                UQuery = "";
            }


            if (XQuery != string.Empty || UQuery != string.Empty)
            {
                if (sCCompanyCode.ToUpper() == "ALL")
                {
                    return UQuery;
                }
                else
                {
                    return (UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCCompanyCode));
                }

            }
            else
            {
                if (EPayrollSession.IsUserLogin == "1")
                {
                    if (sCCompanyCode.ToUpper() == "ALL")
                    {
                        return UQuery;
                    }
                    else
                    {
                        return (UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCCompanyCode));
                    }

                }
                else
                {
                    if (empID != string.Empty)
                    {
                        UQuery += string.Format("AND EMPLOYEE.EMP_NO = '{0}'", empID); ;
                    }

                    // Clears the session's empID entry just as EmsGlobalQuery does; empID here is
                    // a local copy, so resetting it changes no shared state.
                    HttpContext.Current.Session["empID"] = null;
                    empID = string.Empty;
                    if (sCCompanyCode.ToUpper() == "ALL")
                    {
                        return UQuery;
                    }

                    else
                    {
                        return UQuery = UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", sCCompanyCode);

                    }

                }


            }
        }

        /// <summary>
        /// Sorts the values of one column and rebuilds the table in that order. The input table
        /// itself is cleared, refilled and returned, so the caller's reference sees the change.
        /// Only the sortValue column is set on the rebuilt rows; every other column keeps its
        /// default.
        /// </summary>
        public System.Data.DataTable SortEmployee(System.Data.DataTable empDataTable, string sortValue)
        {
            System.Data.DataTable TempemployeeDetails = empDataTable;

            DataRow employeeDR;

            List<string> employeeIDList = new List<string>();

            for (int i = 0; i < TempemployeeDetails.Rows.Count; i++)
            {
                // Values are trimmed before sorting; a DBNull cell becomes an empty string through
                // ToString.
                employeeIDList.Add(TempemployeeDetails.Rows[i][sortValue].ToString().Trim());
            }

            var sortedEmployeeID = employeeIDList.ToArray();
            // Array.Sort orders the trimmed values in place with the
            // PayrollCore.Lib.AlphanumComparatorFast comparer. Duplicates are kept, and each one
            // produces its own row.
            Array.Sort(sortedEmployeeID, new PayrollCore.Lib.AlphanumComparatorFast());
            // All rows are removed and the table state is committed before the sorted values are
            // added back as new rows.
            TempemployeeDetails.Clear();
            TempemployeeDetails.AcceptChanges();

            foreach (string d in sortedEmployeeID)
            {
                employeeDR = TempemployeeDetails.NewRow();
                employeeDR[sortValue] = d.Trim();
                TempemployeeDetails.Rows.Add(employeeDR);
            }

            return TempemployeeDetails;
        }
        /// <summary>
        /// Appends a resignation row to an employee's EMP_PROS career history, then calls
        /// GenerateTerReJoinRecord. The row copies the latest career record and carries the
        /// resignation code and the termination date. It returns true without writing anything when
        /// the latest record is already RESIGNED or PURGE, or when no record is found.
        /// sTerminateDate must parse as a date, because it is converted before any query runs.
        /// </summary>
        public bool AddResignRecordInCareer(ref DbConnect DbConn, bool bWithTrans, string empid, int TerID, string sTerminateDate, string sResignCode)
        {
            string today = DateTime.Now.ToShortDateString();
            string sLastUpdate = string.Empty;


            bResult = true;
            DataTable dt = new DataTable();
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            Dictionary<string, object> htEmpParam;

            htEmpParam = new Dictionary<string, object>();
            htEmpParam.Add(DbConn.ParamSyntax + "EMP_NO", empid);
            htEmpParam.Add(DbConn.ParamSyntax + "PAY_EFFECTIVE_DATE", Convert.ToDateTime(sTerminateDate));
            // One customized company uses the MCD loader, which adds employment type, work group,
            // scheme, computed amount, AWS dates and the old cost centre and occupation. Every
            // other company uses the standard loader, with the company code passed on for its FTE
            // columns. A TerID of 0 makes both loaders select by employee number.
            if (EPayrollSession.Customize_Company == "LORREVEX")
                dt = LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(empid, 0, ref DbConn);
            else
                dt = LoadLatestRecordByEmpNoOrderByEffDateAndID(empid, EPayrollSession.Customize_Company, 0, ref DbConn);
            // Each loader returns at most one row: TOP 1 by latest pay effective date, then
            // highest CAREERID. This guard and the one below therefore test that same row, and a
            // resignation or purge already on top means nothing is added again.
            if (dt != null && dt.Rows.Count > 0)
            {
                string sLastLoadCode = dt.Rows[0]["CODE"].ToString().ToUpper().Trim();
                if (sLastLoadCode == "RESIGNED" || sLastLoadCode == "PURGE")
                {
                    dt = null;
                    return bResult;
                }
            }
            Dictionary<string, object> htCar;
            htCar = new Dictionary<string, object>();
            // Count == 1 holds whenever the loader found a record, because of TOP 1. An employee
            // with no career history skips the insert and still returns true.
            if (bResult && dt != null && dt.Rows.Count == 1)
            {
                string scode = dt.Rows[0]["CODE"].ToString().ToUpper().Trim();
                if (scode == "RESIGNED" || scode == "PURGE")
                {
                    dt = null;
                    return bResult;
                }


                // Extra columns for the customized company. The AWS dates follow the same rule as
                // the review dates below: a null, blank or year-1900 value is stored as DBNull,
                // and anything else as the parsed date.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    htParam.Add("EMPLOYMENT_TYPE", dt.Rows[0]["EMPLOYMENT_TYPE"].ToString());
                    htParam.Add("WORKGROUP", dt.Rows[0]["WORKGROUP"].ToString());
                    htParam.Add("SCHEME", dt.Rows[0]["SCHEME"].ToString());
                    htParam.Add("COMPUTED_AMT", string.IsNullOrEmpty(dt.Rows[0]["COMPUTED_AMT"].ToString()) ? 0.00M : Convert.ToDecimal(dt.Rows[0]["COMPUTED_AMT"]));
                    if (dt.Rows[0]["AWS_DATE"] != System.DBNull.Value && dt.Rows[0]["AWS_DATE"].ToString().Trim() != string.Empty && Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]).Year > 1900)
                        htParam.Add("AWS_DATE", Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]));
                    else
                        htParam.Add("AWS_DATE", System.DBNull.Value);

                    if (dt.Rows[0]["NEXT_AWS_DATE"] != System.DBNull.Value && dt.Rows[0]["NEXT_AWS_DATE"].ToString().Trim() != string.Empty && Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]).Year > 1900)
                        htParam.Add("NEXT_AWS_DATE", Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]));
                    else
                        htParam.Add("NEXT_AWS_DATE", System.DBNull.Value);
                    htParam.Add("PRO_TYPE", "");
                    htParam.Add("OLD_COST_CENTRE", dt.Rows[0]["OLD_COST_CENTRE"].ToString());
                    htParam.Add("OLD_OCCUPATION", dt.Rows[0]["OLD_OCCUPATION"].ToString());
                }

                // The remaining values copy the latest record's organisational fields, so the
                // resignation row keeps the last department, grade, cost centre and pay group. The
                // key names must match the parameter names that InsertEmpPros writes. The
                // salary-type keys must be present, because InsertEmpPros reads them directly by
                // key.
                htParam.Add("TER_ID", TerID);
                htParam.Add("EMP_NO", empid);
                htParam.Add("DEPARTMENT", dt.Rows[0]["DEPARTMENT"].ToString());
                htParam.Add("SALARY_SCALE", dt.Rows[0]["SALARY_SCALE"].ToString());
                htParam.Add("SECTION", dt.Rows[0]["SECTION"].ToString());
                htParam.Add("JOBGRADE", dt.Rows[0]["JOBGRADE"].ToString());
                htParam.Add("CATEGORY", dt.Rows[0]["CATEGORY"].ToString());
                htParam.Add("OCCUPATION", dt.Rows[0]["OCCUPATION"].ToString());
                htParam.Add("GRADE", dt.Rows[0]["GRADE"].ToString());
                htParam.Add("COST_CENTRE", dt.Rows[0]["COST_CENTRE"].ToString());
                htParam.Add("DIVISION", dt.Rows[0]["DIVISION"].ToString());
                htParam.Add("CLASSIFICATION_CODE", dt.Rows[0]["CLASSIFICATION_CODE"].ToString());
                htParam.Add("COMPANYCODE", dt.Rows[0]["COMPANYCODE"].ToString().Trim());
                htParam.Add("JOBLEVEL", dt.Rows[0]["JOBLEVEL"].ToString().Trim());
                // The Year > 1900 test treats the year-1900 placeholder as no date, so a stored
                // value in year 1900 becomes DBNull instead of a review date.
                if (dt.Rows[0]["INCRE_REVIEW_DATE"] != System.DBNull.Value && dt.Rows[0]["INCRE_REVIEW_DATE"].ToString().Trim() != string.Empty && Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]).Year > 1900)
                    htParam.Add("INCRE_REVIEW_DATE", Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]));
                else
                    htParam.Add("INCRE_REVIEW_DATE", System.DBNull.Value);
                if (dt.Rows[0]["NEXT_INCR_DATE"] != System.DBNull.Value && dt.Rows[0]["NEXT_INCR_DATE"].ToString().Trim() != string.Empty && Convert.ToDateTime(dt.Rows[0]["NEXT_INCR_DATE"]).Year > 1900)
                    htParam.Add("NEXT_INCR_DATE", Convert.ToDateTime(dt.Rows[0]["NEXT_INCR_DATE"]));
                else
                    htParam.Add("NEXT_INCR_DATE", System.DBNull.Value);
                // Lets the caller choose the code; a null or empty sResignCode falls back to
                // RESIGNED, which is also one of the codes the guards above treat as already
                // resigned.
                if (!string.IsNullOrEmpty(sResignCode))
                {
                    htParam.Add("CODE", sResignCode);
                }
                else
                {
                    htParam.Add("CODE", "RESIGNED");
                }
                // OLD_SALARY and NEW_SALARY both take the latest NEW_SALARY and INCREMENT_AMT is
                // 0, so the resignation row records no pay change. Empty values become 0.00.
                htParam.Add("OLD_SALARY", string.IsNullOrEmpty(dt.Rows[0]["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]));
                htParam.Add("INCREMENT_AMT", 0);
                htParam.Add("NEW_SALARY", string.IsNullOrEmpty(dt.Rows[0]["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]));
                htParam.Add("SALTYPE", dt.Rows[0]["SALTYPE"].ToString());
                htParam.Add("PERCENTAMT", dt.Rows[0]["PERCENTAMT"].ToString());
                htParam.Add("IS_DELETE", "0");
                htParam.Add("NVC", string.IsNullOrEmpty(dt.Rows[0]["NVC"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NVC"]));
                htParam.Add("NVCACCUM", string.IsNullOrEmpty(dt.Rows[0]["NVCACCUM"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NVCACCUM"]));
                htParam.Add("NVCPERCENT", string.IsNullOrEmpty(dt.Rows[0]["NVCPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NVCPERCENT"]));
                htParam.Add("AIPERCENT", string.IsNullOrEmpty(dt.Rows[0]["AIPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["AIPERCENT"]));
                htParam.Add("ANNUALINC", string.IsNullOrEmpty(dt.Rows[0]["ANNUALINC"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["ANNUALINC"]));
                htParam.Add("NVCMAX", string.IsNullOrEmpty(dt.Rows[0]["NVCMAX"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["NVCMAX"]));
                htParam.Add("EXTRA_SALARY1", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY1"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY1"]));
                htParam.Add("EXTRA_SALARY2", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY2"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY2"]));
                htParam.Add("EXTRA_SALARY3", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY3"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY3"]));
                htParam.Add("EXTRA_SALARY4", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY4"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY4"]));
                htParam.Add("EXTRA_SALARY5", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY5"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY5"]));
                htParam.Add("EXTRA_SALARY6", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY6"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY6"]));
                htParam.Add("EXTRA_SALARY7", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY7"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY7"]));
                htParam.Add("EXTRA_SALARY8", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY8"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY8"]));
                htParam.Add("EXTRA_SALARY9", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY9"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY9"]));
                htParam.Add("EXTRA_SALARY10", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY10"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY10"]));
                htParam.Add("EXTRA_SALARY11", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY11"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY11"]));
                htParam.Add("EXTRA_SALARY12", string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY12"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY12"]));
                htParam.Add("GROSS_PAY", string.IsNullOrEmpty(dt.Rows[0]["GROSS_PAY"].ToString()) ? 0.00 : Convert.ToDouble(dt.Rows[0]["GROSS_PAY"]));
                htParam.Add("PROFESSION_CODE", dt.Rows[0]["PROFESSION_CODE"].ToString());
                htParam.Add("JOB_BAND_CODE", dt.Rows[0]["JOB_BAND_CODE"].ToString());
                // FTE values are copied only for the company whose standard loader selects the FTE
                // columns. FTE_OLD_SAL is filled from FTE_NEW_SAL, matching the salary rule above,
                // and FTE_INC_AMT is 0.
                if (EPayrollSession.Customize_Company == "ZENNETOR")
                {
                    htParam.Add("FTE_EMP_TYPE", dt.Rows[0]["FTE_EMP_TYPE"].ToString().Trim());
                    htParam.Add("FTE_INC_TYPE", dt.Rows[0]["FTE_INC_TYPE"].ToString().Trim());
                    htParam.Add("FTE_INC_AMT", 0); 
                    htParam.Add("FTE_NEW_SAL", string.IsNullOrEmpty(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim()) ? 0.00M : Convert.ToDecimal(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim()));
                    htParam.Add("FTE_OLD_SAL", string.IsNullOrEmpty(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim()) ? 0.00M : Convert.ToDecimal(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim())); 
                    htParam.Add("FTE_PT_HR", string.IsNullOrEmpty(dt.Rows[0]["FTE_PT_HR"].ToString().Trim()) ? 0.00M : Convert.ToDecimal(dt.Rows[0]["FTE_PT_HR"].ToString().Trim()));
                    htParam.Add("FTE_FT_HR", string.IsNullOrEmpty(dt.Rows[0]["FTE_FT_HR"].ToString().Trim()) ? 0.00M : Convert.ToDecimal(dt.Rows[0]["FTE_FT_HR"].ToString().Trim()));
                }
                // The progression date and the pay effective date are both the termination date.
                // The creation and last-update dates are today's short date string converted back
                // to a DateTime.
                htParam.Add("PROGRESSION_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sTerminateDate));
                htParam.Add("PAY_EFFECTIVE_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sTerminateDate));
                htParam.Add("CREATION_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(today));
                htParam.Add("LASTUPDATEDATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(today));
                htParam.Add("PAY_GROUP", dt.Rows[0]["PAY_GROUP"].ToString());
                // LOCATION and BRANCH are read only for the MALAYSIA country setting.
                // InsertEmpPros adds the matching columns under the same condition, and the
                // standard loader selects them under it too.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    htParam.Add("LOCATION", dt.Rows[0]["LOCATION"].ToString());
                    htParam.Add("BRANCH", dt.Rows[0]["BRANCH"].ToString());
                }
                // Passing IsTormenex as true makes InsertEmpPros write EXTRA_SALARY1 to 12 and
                // GROSS_PAY, which this dictionary always supplies. A database error inside
                // InsertEmpPros is thrown as an exception and propagates out of this method.
                bResult = InsertEmpPros(htParam, EPayrollSession.Customize_Company, EPayrollSession.Country, true, ref DbConn);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                // The period is yyyyMM, with the month padded to two digits, so month 3 of year
                // 2021 gives 202103. The stored procedure receives that period with today's date
                // as its resign date.
                int iYear = Convert.ToDateTime(sTerminateDate).Year;
                int iMonth = Convert.ToDateTime(sTerminateDate).Month;
                string sPeriod = iYear.ToString() + iMonth.ToString().PadLeft(2, '0');
                bool bResult1 = GenerateTerReJoinRecord(ref DbConn, empid, sPeriod, today);
                if (!bResult1)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult1;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Adds an EMPLOYMT history row for a status change, copying the latest employment row and
        /// setting the new status effective from sTerminateDate. IsResigned decides which existing
        /// statuses count as already applied: RE, RD or TD for a resignation, and REJOIN or REHIRED
        /// otherwise. In those cases, or when the employee has no employment row, it returns true
        /// without inserting.
        /// </summary>
        public bool AddResignRecordEmloyment(ref DbConnect DbConn, bool bWithTrans, string empid, string sTerminateDate, string sEmploymentStatus, bool IsResigned)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> htEmpParam;
            Dictionary<string, object> htParam = new Dictionary<string, object>();



            htEmpParam = new Dictionary<string, object>();
            htEmpParam.Add(DbConn.ParamSyntax + "EMP_NO", empid);
            // TOP 1 ordered by EFFECTIVE_DATE and then ID, both descending, yields the current
            // employment row. The OpenTable call passes true as its transaction flag whatever
            // bWithTrans says.
            sSQL = "SELECT TOP 1 * FROM EMPLOYMT WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            bResult = DbConn.OpenTable(sSQL, true, "sTblGetEmpt", htEmpParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (bResult && DbConn.dbDataSet.Tables["sTblGetEmpt"] != null && DbConn.dbDataSet.Tables["sTblGetEmpt"].Rows.Count == 1)
            {
                dt = DbConn.dbDataSet.Tables["sTblGetEmpt"];
                string empstatus = dt.Rows[0]["EMPLOYMENT_STATUS"].ToString().Trim().ToUpper();
                if (IsResigned)
                {
                    if (empstatus == "RE" || empstatus == "RD" || empstatus == "TD")
                    {
                        dt = null;
                        return bResult;
                    } 
                }
                else
                {
                    if (empstatus == "REJOIN" || empstatus == "REHIRED")
                    {
                        dt = null;
                        return bResult;
                    }
                }

                // An empty sEmploymentStatus defaults to RE.
                if (!string.IsNullOrEmpty(sEmploymentStatus))
                {
                    htParam.Add("EMPLOYMENT_STATUS", sEmploymentStatus);
                }
                else
                {
                    htParam.Add("EMPLOYMENT_STATUS", "RE");
                }
                htParam.Add("EMP_NO", dt.Rows[0]["EMP_NO"].ToString());
                htParam.Add("EFFECTIVE_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sTerminateDate));
                htParam.Add("SUBTOCCP", dt.Rows[0]["SUBTOCCP"].ToString());
                htParam.Add("JOBLEVEL", dt.Rows[0]["JOBLEVEL"].ToString());
                htParam.Add("SERVICE_GRADE", dt.Rows[0]["SERVICE_GRADE"].ToString());
                htParam.Add("UNIT", dt.Rows[0]["UNIT"].ToString());
                htParam.Add("CURR_CODE", dt.Rows[0]["CURR_CODE"].ToString());
                htParam.Add("NSS_STATUS", dt.Rows[0]["NSS_STATUS"].ToString());

                // REAPPOINT_DATE, REEMPLOY_DATE and EXPIRY_DATE are copied when the stored text is
                // non-blank and written as DBNull when it is blank, so a missing date stays
                // missing in the new row.
                string sReappoint = dt.Rows[0]["REAPPOINT_DATE"].ToString().Trim();
                if (!string.IsNullOrEmpty(sReappoint))
                {
                    htParam.Add("REAPPOINT_DATE", Convert.ToDateTime(sReappoint));
                }
                else
                {
                    htParam.Add("REAPPOINT_DATE", System.DBNull.Value);
                }

                string sReemployed = dt.Rows[0]["REEMPLOY_DATE"].ToString().Trim();
                if (sReemployed == string.Empty)
                {

                    htParam.Add("REEMPLOY_DATE", System.DBNull.Value);
                }
                else
                {

                    htParam.Add("REEMPLOY_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sReemployed));
                }
                htParam.Add("RESTRAINT", dt.Rows[0]["RESTRAINT"].ToString());
                htParam.Add("TENURE_SERV", dt.Rows[0]["TENURE_SERV"].ToString());

                string sExpirydt = dt.Rows[0]["EXPIRY_DATE"].ToString().Trim();
                if (sExpirydt == string.Empty)
                {
                    htParam.Add("EXPIRY_DATE", System.DBNull.Value);
                }
                else
                {
                    htParam.Add("EXPIRY_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sExpirydt));
                }


                // The insert goes through EmployeeAdapter with the caller's bWithTrans; on
                // failure, ErrMsg takes DbConn.ErrMsg and false is returned.
                htParam.Add("IS_DELETE", 0);
                htParam.Add("LASTUPDATEDATE", System.DateTime.Now);
                bool bResult2 = adtEmp.InsertEmployment(ref DbConn, bWithTrans, htParam);
                if (!bResult2)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult2;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Moves an existing resignation to sNewResignedDate. It updates the dates on the first
        /// RESIGNED or PURGE career row, then the effective date on the first RE, RD or TD
        /// employment row, scanning each list newest first. If either row changed, it reruns
        /// GenerateTerReJoinRecord. With nothing to change, it returns the result of the last
        /// query.
        /// </summary>
        public bool UpdateRecordByResignDate(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sNewResignedDate)
        {
            string sSQL = string.Empty;
            bResult = false;
            bool bAlreadyUpdate = false;
            Dictionary<string, object> htParam, htEmpParam;
            Dictionary<string, object> htSelParam = new Dictionary<string, object>();
            htSelParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);

            string sCode = string.Empty;
            int sCareerID = 0;

            // Rows arrive newest first, so the first match is the most recent resignation or
            // purge. The break stops after that one update, and older resignation rows stay as
            // they are.
            sSQL = "SELECT CAREERID, CODE FROM EMP_PROS WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempEmpPros", htSelParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempEmpPros"] != null && DbConn.dbDataSet.Tables["sTempEmpPros"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["sTempEmpPros"].Rows.Count; i++)
                {
                    sCode = DbConn.dbDataSet.Tables["sTempEmpPros"].Rows[i]["CODE"].ToString().ToUpper().Trim();
                    sCareerID = Convert.ToInt32(DbConn.dbDataSet.Tables["sTempEmpPros"].Rows[i]["CAREERID"]);
                    if (sCode == "RESIGNED" || sCode == "PURGE")
                    {
                        htEmpParam = new Dictionary<string, object>();
                        htParam = new Dictionary<string, object>();
                        htEmpParam.Add("CAREERID", sCareerID);
                        htParam.Add("PROGRESSION_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sNewResignedDate));
                        htParam.Add("PAY_EFFECTIVE_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sNewResignedDate));

                        bResult = adtEmp.UpdateCareerProgression(ref DbConn, bWithTrans, htParam, htEmpParam);
                        if (!bResult)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            bAlreadyUpdate = true;
                            break;
                        }
                    }
                }
            }

            sSQL = string.Empty;
            sCode = string.Empty;
            sCareerID = 0;
            // Same pattern on EMPLOYMT: the newest row with status RE, RD or TD gets its
            // EFFECTIVE_DATE moved, and ID is the key passed to UpdateEmployment. The htSelParam
            // dictionary is reused for this second query.
            sSQL = "SELECT ID, EMPLOYMENT_STATUS FROM EMPLOYMT WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempEmpEmpT", htSelParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempEmpEmpT"] != null && DbConn.dbDataSet.Tables["sTempEmpEmpT"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["sTempEmpEmpT"].Rows.Count; i++)
                {
                    sCode = DbConn.dbDataSet.Tables["sTempEmpEmpT"].Rows[i]["EMPLOYMENT_STATUS"].ToString().ToUpper().Trim();
                    sCareerID = Convert.ToInt32(DbConn.dbDataSet.Tables["sTempEmpEmpT"].Rows[i]["ID"]);
                    if (sCode == "RE" || sCode == "RD" || sCode == "TD")
                    {
                        htEmpParam = new Dictionary<string, object>();
                        htParam = new Dictionary<string, object>();
                        htEmpParam.Add("ID", sCareerID);
                        htParam.Add("EFFECTIVE_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(sNewResignedDate));
                        bool bResult1 = adtEmp.UpdateEmployment(ref DbConn, bWithTrans, htParam, htEmpParam);
                        if (!bResult1)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bResult1;
                        }
                        else
                        {
                            bAlreadyUpdate = true;
                            break;
                        }
                    }
                }
            }

            if (bAlreadyUpdate)
            {
                string d = sNewResignedDate;
                // sNewResignedDate must be laid out as dd/MM/yyyy. Characters 3-4 give the month
                // and 6-9 the year, so the period becomes yyyyMM. Any other layout gives a
                // different period or an ArgumentOutOfRangeException.
                string sMonth = d.Substring(3, 2);
                string sYear = d.Substring(6, 4);
                d = sYear + sMonth;

                bResult = GenerateTerReJoinRecord(ref DbConn, sEmpNo, d, sNewResignedDate);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Passes the employee number, the yyyyMM period and the parsed resign date to
        /// SP_REUPDATE_EMP_STATUS_EMPSERV_TBL_EMPLOYEE inside DbConn's current transaction, and
        /// returns the call's success flag.
        /// </summary>
        public bool GenerateTerReJoinRecord(ref DbConnect DbConn, string sempno, string speriod, string stermination)
        {
            try
            {
                Dictionary<string, object> htKeyVal;
                htKeyVal = new Dictionary<string, object>();
                htKeyVal.Add("EMP_NO", sempno);
                htKeyVal.Add("PERIOD", speriod);
                htKeyVal.Add("RESIGN_DATE", Convert.ToDateTime(stermination));
                return DbConn.ExecuteStoredProcedure("SP_REUPDATE_EMP_STATUS_EMPSERV_TBL_EMPLOYEE", DbConn.dbTrans, htKeyVal);
            }
            catch (Exception err)
            {
                // Any exception, including a stermination that does not parse as a date, becomes a
                // false result with the full exception text in DbConn.ErrMsg, which callers then
                // copy into ErrMsg.
                DbConn.ErrMsg = err.ToString();
                return false;
            }
        }

        /// <summary>
        /// Sets EMP_STATUS and RESIGN_CREATION_DATE on every EMPSERV row of the employee whose
        /// PERIOD is at or after speriod. The comparison is on text, which orders fixed-width
        /// yyyyMM values correctly, for example 202103 &gt;= 202012. The date is passed on as the
        /// string given.
        /// </summary>
        public bool UpdateEmpserv(ref DbConnect DbConn, bool bWithTrans, string sempno, string speriod, string stermination, string empstatus)
        {
            bResult = false;
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("EMP_STATUS", empstatus);
            htParam.Add("RESIGN_CREATION_DATE", stermination);
            htParam.Add("PERIOD", speriod);
            htParam.Add("EMP_NO", sempno);
            sSQL = "UPDATE EMPSERV SET EMP_STATUS=" + DbConn.GetParamSyntax() + "EMP_STATUS, RESIGN_CREATION_DATE=" + DbConn.GetParamSyntax() + "RESIGN_CREATION_DATE WHERE PERIOD >= " + DbConn.GetParamSyntax() + "PERIOD AND EMP_NO IN (" + DbConn.GetParamSyntax() + "EMP_NO)";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, htParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult = true;
        }

        /// <summary>
        /// Same update as the overload above, with the status fixed to RE.
        /// </summary>
        public bool UpdateEmpserv(ref DbConnect DbConn, bool bWithTrans, string sempno, string speriod, string sNewResignedDate)
        {
            bResult = false;
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("RESIGN_CREATION_DATE", sNewResignedDate);
            htParam.Add("PERIOD", speriod);
            htParam.Add("EMP_NO", sempno);
            sSQL = "UPDATE EMPSERV SET EMP_STATUS='RE', RESIGN_CREATION_DATE=" + DbConn.GetParamSyntax() + "RESIGN_CREATION_DATE WHERE PERIOD >= " + DbConn.GetParamSyntax() + "PERIOD AND EMP_NO IN (" + DbConn.GetParamSyntax() + "EMP_NO)";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, htParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult = true;
        }
        /// <summary>
        /// Reports whether the directory's access rules, explicit and inherited, contain at least
        /// one Allow entry. The rights in that entry are not examined, so any allow rule for any
        /// account returns true. Any exception, such as a missing path or denied access to the ACL,
        /// yields false.
        /// </summary>
        public static bool CheckWriteAccess(string path)
        {
            bool foundRule = false;
            try
            {
                AuthorizationRuleCollection collection = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(NTAccount));
                foreach (FileSystemAccessRule rule in collection)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                    {
                        foundRule = true;
                        break;
                    }
                }
            }
            catch (UnauthorizedAccessException usa)
            {
                foundRule = false;
            }
            catch (Exception ex)
            {
                foundRule = false;
            }
            return foundRule;
        }

        /// <summary>
        /// Appends one rule to the directory's existing access control list and writes the list
        /// back, so earlier rules remain. The path must exist and the process must be allowed to
        /// change its ACL; otherwise the framework call throws to the caller.
        /// </summary>
        public void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            // Create a new DirectoryInfo object.
            DirectoryInfo dInfo = new DirectoryInfo(FileName);
            // Get a DirectorySecurity object that represents the 
            // current security settings.
            DirectorySecurity dSecurity = dInfo.GetAccessControl();

            // Add the FileSystemAccessRule to the security settings. 
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));

            // Set the new access settings.
            dInfo.SetAccessControl(dSecurity);
        }

        /// <summary>
        /// Looks for any row in sDbTblName whose sDbColumnName equals sValue. The value is bound as
        /// a parameter named after the column, so quotes in it need no escaping; the table and
        /// column names go into the SQL text as given. The return value is the query's success, and
        /// bHasRecord carries the answer.
        /// </summary>
        public bool CheckHasRecordWithSpecialChar(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sDbTblName, string sDbColumnName, string sValue)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + sDbColumnName, sValue);
            sSQL = "SELECT TOP 1 * FROM " + sDbTblName + "  WHERE " + sDbColumnName + "=" + DbConn.ParamSyntax + sDbColumnName;
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckWIthSpC", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["sTempCheckWIthSpC"] != null && DbConn.dbDataSet.Tables["sTempCheckWIthSpC"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Two-column version of the check above. It selects all matching rows instead of TOP 1,
        /// but only the presence of a row sets bHasRecord.
        /// </summary>
        public bool CheckHasRecordWithSpecialChar(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sDbTblName, string sDbColumnName, string sValue, string sDbColumnName2, string sValue2)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + sDbColumnName, sValue);
            htParam.Add(DbConn.ParamSyntax + sDbColumnName2, sValue2);
            sSQL = "SELECT * FROM " + sDbTblName + "  WHERE " + sDbColumnName + "=" + DbConn.ParamSyntax + sDbColumnName + " AND " + sDbColumnName2 + "=" + DbConn.ParamSyntax + sDbColumnName2;
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckWIthSpC2", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["sTempCheckWIthSpC2"] != null && DbConn.dbDataSet.Tables["sTempCheckWIthSpC2"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Existence test on two column equalities, with the values bound as COLVAL1 and COLVAL2.
        /// The guard requires the table, both column names and both values to be non-empty. When it
        /// fails, the SQL text stays empty and is still passed to OpenTable, so the outcome depends
        /// on how DbConnect handles an empty command.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sTblName, string sColName1, string sColName2, string sColVal1, string sColVal2)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2) && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                htParam.Add(DbConn.ParamSyntax + "COLVAL2", sColVal2);
                sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1 AND " + sColName2 + "=" + DbConn.ParamSyntax + "COLVAL2";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckTwoCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckTwoCol"] != null && DbConn.dbDataSet.Tables["sTempCheckTwoCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Three-column variant. The guard checks only the table, the first two column names and
        /// the first two values, so the third name and value are used as given.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sTblName, string sColName1, string sColName2, string sColName3, string sColVal1, string sColVal2, string sCoLVal3)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2) && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                htParam.Add(DbConn.ParamSyntax + "COLVAL2", sColVal2);
                htParam.Add(DbConn.ParamSyntax + "COLVAL3", sCoLVal3);
                sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1 AND " + sColName2 + "=" + DbConn.ParamSyntax + "COLVAL2 AND " + sColName3 + "=" + DbConn.ParamSyntax + "COLVAL3";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Four-column variant with the same guard as the three-column one. It reads its rows from
        /// the result table named sTempCheckThreeCol, the same name the three- and five-column
        /// variants use.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sTblName, string sColName1, string sColName2, string sColName3, string sColName4, string sColVal1, string sColVal2, string sCoLVal3, string sColVal4)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2) && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                htParam.Add(DbConn.ParamSyntax + "COLVAL2", sColVal2);
                htParam.Add(DbConn.ParamSyntax + "COLVAL3", sCoLVal3);
                htParam.Add(DbConn.ParamSyntax + "COLVAL4", sColVal4);
                sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1 AND " + sColName2 + "=" + DbConn.ParamSyntax + "COLVAL2 AND " + sColName3 + "=" + DbConn.ParamSyntax + "COLVAL3 AND " + sColName4 + "=" + DbConn.ParamSyntax + "COLVAL4";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }


        /// <summary>
        /// Five-column variant; as above, only the first two columns and values are checked before
        /// the SQL is built.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sTblName, string sColName1, string sColName2, string sColName3, string sColName4, string sColName5, string sColVal1, string sColVal2, string sCoLVal3, string sColVal4, string sColVal5)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2) && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                htParam.Add(DbConn.ParamSyntax + "COLVAL2", sColVal2);
                htParam.Add(DbConn.ParamSyntax + "COLVAL3", sCoLVal3);
                htParam.Add(DbConn.ParamSyntax + "COLVAL4", sColVal4);
                htParam.Add(DbConn.ParamSyntax + "COLVAL5", sColVal5);
                sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1 AND " + sColName2 + "=" + DbConn.ParamSyntax + "COLVAL2 AND " + sColName3 + "=" + DbConn.ParamSyntax + "COLVAL3 AND " + sColName4 + "=" + DbConn.ParamSyntax + "COLVAL4 AND " + sColName5 + "=" + DbConn.ParamSyntax + "COLVAL5";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// One-column existence test. Only the column name and the value are checked for emptiness,
        /// not the table name.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string sTblName, string sColName1, string sColVal1)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColVal1))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                // FORMIR21 gets an explicit column list so that LAST_SALARY and AMOUNT_TAX_CLEAR
                // pass through Query.Decrypt with the session's IsEncrypt flag and are aliased
                // back to their own names. Every other table is read with SELECT *.
                if (sTblName == "FORMIR21")
                {
                    sSQL = @"SELECT 
 ID,EMPCODE,S_NATIONAL_CODE,DATE_MARRIAGE,S_EMYER_NAME,S_EMYER_ADD1,S_EMYER_ADD2,S_EMYER_ADD3 ,
 DATE_ARRIVAL,DATE_REG_TENDERED,DATE_DEPARTURE,REASON_CESSATION,REASON_ONE_MONTH,LAST_PERIOD,
 LAST_DATE_PAYMENT,MONTHLY_PAY,PERIOD_BASIC_APP,REASON_NO_MONEY,BANK_NAME_CREDITED,
 BANK_ADD1_CREDITED,BANK_ADD2_CREDITED,BANK_ADD3_CREDITED,NAME_NEWEMYER,TEL_NEWEMYER,
 NAME_PREEMYER,TEL_PREEMYER,N_YEE_COMPUL_CPF,FULLY_BORNE,Period_borne_from,Period_borne_to,
 N_RETIRE_FUND,N_PENSION_FUND,D_RELEASE_SHARE,N_COMPANY_SHARE,NO_SHARE,DESTINATION_OF_LEAVE,
 N_OTHER_BENEFIT,Leave_month_payment,Director_D_appr,Bonus_contractual,Bonus_D_declare,MAIL_ADDR1,
 MAIL_ADDR2,COMM_PAYMENT,NO_YEE_SHR,OTHER_NAME,HOTEL_YEE_FROM,HOTEL_YEE_TO,HOTEL_WIFE_FROM,HOTEL_WIFE_TO,
 HOTEL_CHILD_FROM,HOTEL_CHILD_TO," + Query.Decrypt("LAST_SALARY",EPayrollSession.IsEncrypt) + @" LAST_SALARY,
 " + Query.Decrypt("AMOUNT_TAX_CLEAR", EPayrollSession.IsEncrypt) + @" AMOUNT_TAX_CLEAR ,
  BASIC_OF_ARRIVING,
  YEE_COMPUL_CPF, 
  P_OF_SHARE, 
  AMOUNT_PAID_EMYEE,
  AMT_OTHER_BENEFIT,
 Other_donation,
 OTHER_UNIT_$, 
 OTHER_UNIT 
 FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1";

                }
                else
                    sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckOneCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckOneCol"] != null && DbConn.dbDataSet.Tables["sTempCheckOneCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Same one-column check, but on a match the result table is handed back through dt. With
        /// no match, dt keeps whatever the caller passed in.
        /// </summary>
        public bool CheckHasRecord(ref DbConnect DbConn, bool bWithTrans,ref DataTable dt, ref bool bHasRecord, string sTblName, string sColName1, string sColVal1)
        {
            bResult = false;

            sSQL = "";
            Dictionary<string, object> htParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty( sColName1) && !string.IsNullOrEmpty(sColVal1))
            {
                htParam.Add(DbConn.ParamSyntax + "COLVAL1", sColVal1);
                sSQL = "SELECT * FROM " + sTblName + " WHERE " + sColName1 + "=" + DbConn.ParamSyntax + "COLVAL1";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckOneCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckOneCol"] != null && DbConn.dbDataSet.Tables["sTempCheckOneCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                dt = DbConn.dbDataSet.Tables["sTempCheckOneCol"];
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }
        /// <summary>
        /// Looks up the allowance with ALLOW_CODE in the given year and returns the trimmed DESC of
        /// the first row; sDescription is untouched when nothing matches. It reuses the
        /// sTempCheckOneCol result name of the one-column checks.
        /// </summary>
        public bool GetAllowDescByCode(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, ref string sDescription, string AllowCode, string sYear)
        {
            bResult = false;

            sSQL = "";

            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + "ALLOW_CODE", AllowCode);
            htParam.Add(DbConn.ParamSyntax + "YEAR", sYear);
            sSQL = "SELECT * FROM ALLOWNCE WHERE ALLOW_CODE=" + DbConn.ParamSyntax + "ALLOW_CODE AND YEAR=" + DbConn.ParamSyntax + "YEAR";


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckOneCol", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempCheckOneCol"] != null && DbConn.dbDataSet.Tables["sTempCheckOneCol"].Rows.Count > 0)
            {
                bHasRecord = true;
                sDescription = DbConn.dbDataSet.Tables["sTempCheckOneCol"].Rows[0]["DESC"].ToString().Trim();
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Checks whether renaming from sOldName to sNewName would collide with an existing value
        /// in sColumnName. bHasRecord has the opposite sense to the other checks: true means the
        /// new name is free, and false means a row already holds it. Names that differ only in case
        /// skip the query and return true with bHasRecord true.
        /// </summary>
        public bool CheckDuplicate(ref DbConnect DbConn, bool bWithTrans, string sOldName, string sNewName, string sTblName, string sColumnName, ref bool bHasRecord)
        {
            bResult = false;
            bHasRecord = true;
            // ToUpper is called on both names, so a null argument throws here.
            if (sOldName.ToUpper() != sNewName.ToUpper())
            {
                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add("NEW_NAME", sNewName);

                sSQL = "SELECT * FROM " + sTblName + "  WHERE  " + sColumnName + "=" + DbConn.ParamSyntax + "NEW_NAME";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTblName", htParam);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                if (DbConn.dbDataSet.Tables["sTblName"] != null && DbConn.dbDataSet.Tables["sTblName"].Rows.Count > 0)
                {
                    if (DbConn.dbDataSet.Tables["sTblName"].Rows.Count > 0)
                    {
                        bHasRecord = false;
                    }
                }
            }
            else
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Reports through bHasRecord whether the employee has any EMP_PROS row coded FSTART or
        /// FJOIN; the return value is the query's success.
        /// </summary>
        public bool CheckDuplicateFjoinFstart(ref DbConnect DbConn, bool bWithTrans, ref bool bHasRecord, string empno)
        {
            bResult = false;

            sSQL = "";

            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + "EMP_NO", empno);
            sSQL = "SELECT * FROM EMP_PROS WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND (CODE='FSTART' OR CODE = 'FJOIN')";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempCheckFstartFjoin", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["tempCheckFstartFjoin"] != null && DbConn.dbDataSet.Tables["tempCheckFstartFjoin"].Rows.Count > 0)
            {
                bHasRecord = true;
                return bResult;
            }
            else
            {
                bHasRecord = false;
                return bResult;
            }
        }

        /// <summary>
        /// Builds the text for an employee-ID search list: one line per employee, with EMP_NO
        /// trimmed, a dash, then EMP_NAME, ordered by EMP_NO. It opens its own connection from the
        /// session's DbToken and closes and disposes it in finally. A failed open or any exception
        /// returns null, and no matching rows return an empty string.
        /// </summary>
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string LoginYear)
        {
            DbConnect DbConn = new DbConnect();
            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            IDataReader myReader = null;

            string empIDAry = string.Empty;
            string getFullEmplyeeId = string.Empty;
            try
            {
                if (!DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add(DbConn.ParamSyntax + "STARTDATE", startdate);
                htParam.Add(DbConn.ParamSyntax + "ENDDATE", enddate);
                htParam.Add(DbConn.ParamSyntax + "LOGINYEAR", LoginYear);
                // xQuery and uQuery are inserted right after EMP_NO<>'', so each must be a
                // fragment that starts with AND or OR, like those from EmsGlobalQuery or
                // UserQuery. An employee is kept when the last payment date falls in the start-end
                // range, is null, equals the literal placeholder in the SQL, or lies in a year
                // after LoginYear.
                string sSQL = "SELECT EMP_NO,EMP_NAME FROM EMPLOYEE WHERE EMP_NO<>'' " + xQuery + uQuery + "AND (LAST_PAYMENT_DATE BETWEEN " + DbConn.ParamSyntax + "STARTDATE AND " + DbConn.ParamSyntax + "ENDDATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + DbConn.ParamSyntax + "LOGINYEAR<YEAR(LAST_PAYMENT_DATE)) ORDER BY EMP_NO";

                if (DbConn.OpenTable(sSQL, "sTblEmpSearchID", htParam) && DbConn.dbDataSet.Tables["sTblEmpSearchID"] != null)
                {
                    foreach (DataRow row in DbConn.dbDataSet.Tables["sTblEmpSearchID"].Rows)
                    {
                        // Each line ends with Environment.NewLine. For example, EMP_NO 'E01  '
                        // with EMP_NAME 'NAME1' adds the line E01 - NAME1.
                        getFullEmplyeeId = DataUtil.ConvertUtil.ConvertObjToStr(row["EMP_NO"]).Trim() + " - " + DataUtil.ConvertUtil.ConvertObjToStr(row["EMP_NAME"]);
                        empIDAry = empIDAry + getFullEmplyeeId + Environment.NewLine;

                    }

                }
            }
            catch
            {
                // Any failure while querying or reading returns null, so null signals an error,
                // while an empty string means no employee matched.
                return null;
            }
            finally
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
                DbConn = null;

                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                    myReader.Dispose();
                    myReader = null;
                }
            }
            return empIDAry;
        }

        /// <summary>
        /// Same query and filters as GetEmployeeSearchID, but each line puts the name first, then a
        /// dash and the trimmed employee number. The order is still by EMP_NO.
        /// </summary>
        public static string GetEmployeeSearchName(string xQuery, string uQuery, string startdate, string enddate, string LoginYear)
        {
            DbConnect DbConn = new DbConnect();
            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            IDataReader myReader = null;

            string empNameAry = string.Empty;
            string getEmployeeName = string.Empty;
            try
            {
                if (!DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add(DbConn.ParamSyntax + "STARTDATE", startdate);
                htParam.Add(DbConn.ParamSyntax + "ENDDATE", enddate);
                htParam.Add(DbConn.ParamSyntax + "LOGINYEAR", LoginYear);
                string sSQL = "SELECT EMP_NO,EMP_NAME FROM EMPLOYEE WHERE EMP_NO<>'' " + xQuery + uQuery + "AND (LAST_PAYMENT_DATE BETWEEN " + DbConn.ParamSyntax + "STARTDATE AND " + DbConn.ParamSyntax + "ENDDATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + DbConn.ParamSyntax + "LOGINYEAR<YEAR(LAST_PAYMENT_DATE)) ORDER BY EMP_NO";

                if (DbConn.OpenTable(sSQL, "sTblEmpSearchName", htParam) && DbConn.dbDataSet.Tables["sTblEmpSearchName"] != null)
                {
                    foreach (DataRow row in DbConn.dbDataSet.Tables["sTblEmpSearchName"].Rows)
                    {
                        getEmployeeName = DataUtil.ConvertUtil.ConvertObjToStr(row["EMP_NAME"]) + " - " + DataUtil.ConvertUtil.ConvertObjToStr(row["EMP_NO"]).Trim();
                        empNameAry = empNameAry + getEmployeeName + Environment.NewLine;
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
                DbConn = null;

                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                    myReader.Dispose();
                    myReader = null;
                }
            }
            return empNameAry;
        }

        /// <summary>
        /// Reads four statutory values for a company and country from STATUTORY into alStaturoy in
        /// a fixed order: CPFACCNO, CPFINCOMETAX, CPFVOLACC, MSOACCNO. The list is always replaced
        /// with a new one; with no matching rows it stays empty and the method still returns true.
        /// </summary>
        public bool GetEmployerCPF(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, string sCountry, ref ArrayList alStaturoy)
        {
            alStaturoy = new ArrayList();
            DataRow[] dr = null;
            DataRow[] dr1 = null;
            DataRow[] dr2 = null;
            DataRow[] dr3 = null;
            DataTable dt = null;
            bResult = false;

            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("COMPANYCODE", sCompanyCode);
            htParam.Add("COUNTRY", sCountry);
            sSQL = "SELECT * FROM STATUTORY WHERE COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE AND COUNTRY=" + DbConn.ParamSyntax + "COUNTRY";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTblTempEmpCPF", htParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTblTempEmpCPF"] != null && DbConn.dbDataSet.Tables["sTblTempEmpCPF"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["sTblTempEmpCPF"];

                dr = dt.Select("TRANSTYPE = 'CPFACCNO'");
                dr1 = dt.Select("TRANSTYPE = 'CPFINCOMETAX'");
                dr2 = dt.Select("TRANSTYPE = 'CPFVOLACC'");
                dr3 = dt.Select("TRANSTYPE = 'MSOACCNO'");

                // Each of the four TRANSTYPE values must have at least one row, because element 0
                // is read without a length check; a missing type throws IndexOutOfRangeException.
                // When several rows share a type, the first row returned by Select is used.
                alStaturoy.Add(dr[0]["TRANSVALUE"].ToString().Trim());
                alStaturoy.Add(dr1[0]["TRANSVALUE"].ToString().Trim());
                alStaturoy.Add(dr2[0]["TRANSVALUE"].ToString().Trim());
                alStaturoy.Add(dr3[0]["TRANSVALUE"].ToString().Trim());
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Returns through dtCreationDate the CREATION_DATE of the employee's latest career row
        /// that is already effective, meaning its PAY_EFFECTIVE_DATE is on or before today
        /// (formatted yyyy-MM-dd in the SQL). With no such row, the current time is used. With an
        /// empty sEmpNo nothing is queried, dtCreationDate is untouched and false is returned.
        /// </summary>
        public bool GetCreationDate(ref DbConnect DbConn, bool bWithTrans, ref DateTime dtCreationDate, string sEmpNo)
        {
            string dt_now = DateTime.Now.ToString("yyyy-MM-dd");
            bResult = false;

            if (!string.IsNullOrEmpty(sEmpNo))
            {
                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
                sSQL = "SELECT TOP 1 CREATION_DATE FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO AND PAY_EFFECTIVE_DATE<='" + dt_now + "' ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCreationDate", htParam);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                if (DbConn.dbDataSet.Tables["sTempCreationDate"] != null && DbConn.dbDataSet.Tables["sTempCreationDate"].Rows.Count > 0)
                {
                    dtCreationDate = Convert.ToDateTime(Lorrerex.eSolution.Class.Extensions.ToDateTime(DbConn.dbDataSet.Tables["sTempCreationDate"].Rows[0]["CREATION_DATE"]));
                }
                else
                {
                    dtCreationDate = Convert.ToDateTime(DateTime.Now);
                }
            }
            return bResult;
        }



        /// <summary>
        /// Period variant. sPeriod is yyyyMM, the cut-off is the last day of that month, and only
        /// rows whose CODE equals the trimmed sCode count. sPeriod is parsed before the
        /// empty-employee check, so a period shorter than six characters, or with non-digits,
        /// throws even when sEmpNo is empty.
        /// </summary>
        public bool GetCreationDate(ref DbConnect DbConn, bool bWithTrans, ref DateTime dtCreationDate, string sEmpNo, string sCode, string sPeriod)
        {
            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            int TempYear = Convert.ToInt32(sPeriod.Substring(0, 4));
            int TempMonth = Convert.ToInt32(sPeriod.Substring(4, 2));
            // The day part is the value from lib.DaysInMonth padded to two digits, so period
            // 202106 with a result of 30 gives 2021-06-30.
            string sExpiryDate = sPeriod.Substring(0, 4) + "-" + sPeriod.Substring(4, 2) + "-" + (lib.DaysInMonth(TempMonth, TempYear)).ToString().PadLeft(2, '0');

            bResult = false;

            if (!string.IsNullOrEmpty(sEmpNo))
            {
                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
                htParam.Add(DbConn.ParamSyntax + "CODE", sCode.Trim());
                sSQL = "SELECT TOP 1 CREATION_DATE FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO AND PAY_EFFECTIVE_DATE<='" + sExpiryDate + "'  AND [CODE]=" + DbConn.ParamSyntax + "CODE ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC ";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCreationDate", htParam);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                if (DbConn.dbDataSet.Tables["sTempCreationDate"] != null && DbConn.dbDataSet.Tables["sTempCreationDate"].Rows.Count > 0)
                {
                    dtCreationDate = Convert.ToDateTime(Lorrerex.eSolution.Class.Extensions.ToDateTime(DbConn.dbDataSet.Tables["sTempCreationDate"].Rows[0]["CREATION_DATE"]));
                }
                else
                {
                    dtCreationDate = Convert.ToDateTime(DateTime.Now);
                }
            }
            return bResult;


        }

        /// <summary>
        /// Maps nationality, race and religion codes to two fund codes, written to sFundCode1 and
        /// sFundCode2. All comparisons are exact and case-sensitive. Only the SING and SPR
        /// nationalities get race-based first codes; everyone else gets MOSQ first when the
        /// religion is MUSLIM and NONE otherwise, with NONE second.
        /// </summary>
        public void GetFundCode(string sNalitality, string sRace, string sReligion, ref string sFundCode1, ref string sFundCode2)
        {
            switch (sReligion)
            {
                // For MUSLIM, race decides the first code, and CHIN, INDI and EURA get MOSQ as the
                // second code. MALAY, NONE and any other race get MOSQ then NONE. The race code
                // tested here is MALAY, while the default branch below tests MALA.
                case "MUSLIM":
                    if (sNalitality == "SING" || sNalitality == "SPR")
                    {
                        if (sRace == "MALAY")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else if (sRace == "CHIN")
                        {
                            sFundCode1 = "CDAC";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "INDI")
                        {
                            sFundCode1 = "SINDA";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "EURA")
                        {
                            sFundCode1 = "EUCF";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "NONE")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                    }
                    else
                    {
                        sFundCode1 = "MOSQ";
                        sFundCode2 = "NONE";
                    }
                    break;

                // For any other religion, CHIN, MALA, INDI and EURA with nationality SING or SPR
                // map to CDAC, MOSQ, SINDA and EUCF. Every other combination gives NONE, and the
                // second code is always NONE.
                default:
                    if (sRace == "CHIN" && (sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        sFundCode1 = "CDAC";
                    }
                    else if (sRace == "MALA" && (sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        sFundCode1 = "MOSQ";
                    }
                    else if (sRace == "INDI" && (sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        sFundCode1 = "SINDA";
                    }
                    else if (sRace == "EURA" && (sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        sFundCode1 = "EUCF";
                    }
                    else
                    {
                        sFundCode1 = "NONE";
                    }
                    sFundCode2 = "NONE";
                    break;
            }
        }
        /// <summary>
        /// Colours the employee pickers to flag the selected employee's status. They turn light
        /// green when the employee was hired in the login month and is not terminated as TD or RE,
        /// and pink when a termination date on or before today is set. A sShowDropdownList of F
        /// styles the two search text boxes; any other value styles the two drop-down lists.
        /// </summary>
        public bool SetBgColorEmployeeDatabind(ref DbConnect DbConn, bool bWithTrans, string empno, DropDownList ddlEmployeeID, DropDownList ddlEmployeeName, string LoginMonth, string LoginYear, string sShowDropdownList, TextBox txtEmployeeIDSearch, TextBox txtEmployeeSearchName)
        {
            string Strempno = empno;
            string STerminationStatus = string.Empty;
            string STerminateDate = string.Empty;
            string sHiredDate = string.Empty;
            // LoginMonth must already be two digits, because it is compared with the padded hire
            // month followed by the year. For example, LoginMonth 03 and LoginYear 2021 form
            // 032021, which matches any hire date in that month.
            string LoginMandY = LoginMonth + LoginYear;



            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("EMP_NO", empno);
            sSQL = "SELECT TERMINATION_DATE,TERMINATION_STATUS,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";

            bResult = false;
            if (bWithTrans)
            {
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempResignData", htParam);
            }
            else
            {
                bResult = DbConn.OpenTable(sSQL, "sTempResignData", htParam);
            }

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["sTempResignData"] != null && DbConn.dbDataSet.Tables["sTempResignData"].Rows.Count > 0)
            {
                STerminationStatus = DbConn.dbDataSet.Tables["sTempResignData"].Rows[0]["TERMINATION_STATUS"].ToString().Trim();
                STerminateDate = DbConn.dbDataSet.Tables["sTempResignData"].Rows[0]["TERMINATION_DATE"].ToString().Trim();
                sHiredDate = DbConn.dbDataSet.Tables["sTempResignData"].Rows[0]["HIRED_DATE"].ToString().Trim();
            }

            // Styles are reset first so colours from a previous employee do not carry over. In
            // drop-down mode both lists need a selected item, since SelectedItem is used without a
            // null check.
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                txtEmployeeSearchName.Attributes.Add("style", "color:black");
            }
            else
            {
                //assign selected index color to white
                ddlEmployeeID.SelectedItem.Attributes.Clear();
                ddlEmployeeName.SelectedItem.Attributes.Clear();
                ddlEmployeeID.BackColor = Color.White;
                ddlEmployeeName.BackColor = Color.White;
            }

            // Without a hire date the method stops after the reset, leaving the pickers plain.
            if (string.IsNullOrEmpty(sHiredDate))
                return bResult;

            int iMHirChk = Convert.ToDateTime(sHiredDate).Month;
            int iYHirChk = Convert.ToDateTime(sHiredDate).Year;
            string sHireMYChk = iMHirChk.ToString().PadLeft(2, '0') + iYHirChk.ToString();
            if (LoginMandY.Trim() == sHireMYChk.Trim() && (STerminationStatus != "TD" && STerminationStatus != "RE"))
            {
                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Attributes.Add("style", "background-color:lightgreen");
                    txtEmployeeSearchName.Attributes.Add("style", "background-color:lightgreen");
                }
                else
                {
                    int iIndx = 0;
                    // FindByValue must find empno in the list, or reading Selected throws. If the
                    // item is found but not selected, iIndx stays 0 and the first item gets the
                    // colour. Every other item is set to white, and the list's own BackColor
                    // changes as well.
                    if (ddlEmployeeID.Items.FindByValue(Strempno).Selected)
                    {
                        iIndx = ddlEmployeeID.SelectedIndex;
                    }

                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (i == iIndx)
                        {
                            ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:lightgreen");
                            ddlEmployeeID.BackColor = Color.FromName("lightgreen");
                        }
                        else
                        {
                            ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:White");
                        }
                    }

                    // iIndx carries over from the ID list, so the name list uses that index unless
                    // its own matching item is selected.
                    if (ddlEmployeeName.Items.FindByValue(Strempno).Selected)
                    {
                        iIndx = ddlEmployeeName.SelectedIndex;
                    }
                    for (int i = 0; i < ddlEmployeeName.Items.Count; i++)
                    {
                        if (i == iIndx)
                        {
                            ddlEmployeeName.Items[i].Attributes.Add("style", "background-color:lightgreen");
                            ddlEmployeeName.BackColor = Color.FromName("lightgreen");
                        }
                        else
                        {
                            ddlEmployeeName.Items[i].Attributes.Add("style", "background-color:White");
                        }
                    }

                }
            }
            else
            {
                if (!string.IsNullOrEmpty(STerminateDate))
                {
                    STerminateDate = Convert.ToDateTime(STerminateDate).ToShortDateString();
                    // The short-date text is compared with 01/01/1900, the placeholder for no
                    // termination, and a match returns true at once without further styling. The
                    // match relies on the current culture's short date format writing the
                    // placeholder that way.
                    if (STerminateDate == "01/01/1900")
                        return true;

                    // Comparing against today's short date drops the time part, so a termination
                    // dated today already counts as past.
                    if (Convert.ToDateTime(STerminateDate) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        if (sShowDropdownList == "F")
                        {
                            txtEmployeeIDSearch.Attributes.Add("style", "background-color:pink");
                            txtEmployeeSearchName.Attributes.Add("style", "background-color:pink");
                        }
                        else
                        {
                            int iIndx = 0;
                            if (ddlEmployeeID.Items.FindByValue(Strempno).Selected)
                            {
                                iIndx = ddlEmployeeID.SelectedIndex;
                            }


                            for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                            {
                                if (i == iIndx)
                                {
                                    ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:pink");
                                    ddlEmployeeID.BackColor = Color.FromName("pink");
                                }
                                else
                                {
                                    ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:White");
                                }
                            }

                            if (ddlEmployeeName.Items.FindByValue(Strempno).Selected)
                            {
                                iIndx = ddlEmployeeName.SelectedIndex;
                            }

                            for (int i = 0; i < ddlEmployeeName.Items.Count; i++)
                            {
                                if (i == iIndx)
                                {
                                    ddlEmployeeName.Items[i].Attributes.Add("style", "background-color:pink");
                                    ddlEmployeeName.BackColor = Color.FromName("pink");
                                }
                                else
                                {
                                    ddlEmployeeName.Items[i].Attributes.Add("style", "background-color:White");
                                }
                            }
                        }
                    }
                    else
                    {
                        if (sShowDropdownList == "F")
                        {
                            txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                            txtEmployeeSearchName.Attributes.Add("style", "color:black");
                        }
                    }
                }
                else
                {
                    if (sShowDropdownList == "F")
                    {
                        txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                        txtEmployeeSearchName.Attributes.Add("style", "color:black");
                    }
                    else
                    {
                        //assign backcolor
                        ddlEmployeeID.SelectedItem.Attributes.Clear();
                        ddlEmployeeName.SelectedItem.Attributes.Clear();
                        ddlEmployeeID.BackColor = Color.White;
                        ddlEmployeeName.BackColor = Color.White;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Stores the chosen employee number in Session[empIDSelected]. In drop-down mode it takes
        /// the ID list's selected value; in text-box mode (F) it takes the typed ID text, falling
        /// back to the list's value when the text is empty.
        /// </summary>
        public static void GetSetSelectedID(DropDownList ddlEmployeeID, TextBox txtEmployeeIDSearch, string sShowDropdownList)
        {
            if (sShowDropdownList != "F")
            {
                HttpContext.Current.Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else
            {
                if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                {
                    HttpContext.Current.Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                }
                else
                {
                    HttpContext.Current.Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
            }
        }

        /// <summary>
        /// Formats the span between two dates as years, months and days, whichever date comes
        /// first. Zero parts are omitted and each part is followed by a space, as in 1Years 2Months
        /// 3Day. IsEndDateInclude adds one day so that both end dates count. Equal dates without
        /// that flag give an empty string.
        /// </summary>
        public static string DateDiffAsString(DateTime inDate1, DateTime inDate2, bool IsEndDateInclude)
        {
            int years = 0;
            int months = 0;
            int days = 0;
            DateTime MyMinDate = inDate1 <= inDate2 ? inDate1 : inDate2;
            DateTime MyMaxDate = inDate1 <= inDate2 ? inDate2 : inDate1;
            DateTime MyMaxRef;
            // MaxRef is the anniversary of the earlier date in the later date's year. A 29
            // February start with a non-leap end year uses 28 February instead, because that day
            // does not exist in the end year and the DateTime constructor would throw.
            if (System.DateTime.IsLeapYear(MyMinDate.Year) && System.DateTime.IsLeapYear(MyMaxDate.Year) == false
            && MyMinDate.Month == 2 && MyMinDate.Day == 29)
            {
                MyMaxRef = new DateTime(MyMaxDate.Year, MyMinDate.Month, MyMinDate.Day - 1);
            }
            else
            {
                MyMaxRef = new DateTime(MyMaxDate.Year, MyMinDate.Month, MyMinDate.Day);
            }
            // If the anniversary is still ahead, a year is taken off and 12 months are added.
            // Example: start in month 5 and end two years later in month 3 on a later day, giving
            // years = 2 - 1 = 1 and months = 3 - 5 + 12 = 10.
            years = MyMaxDate.Year - MyMinDate.Year - (MyMaxRef > MyMaxDate ? 1 : 0);
            months = MyMaxDate.Month - MyMinDate.Month + 12 * (MyMaxRef > MyMaxDate ? 1 : 0);
            days = MyMaxDate.Day - MyMinDate.Day;
            if (days < 0)
            {
                // A negative day count is normally borrowed from the previous month. When the end
                // date is the last day of its month and the start day is at least that month's
                // length, the span counts as whole months. Example: day 31 of month 1 to day 28 of
                // month 2 in a non-leap year gives days 28 - 31 = -3, reset to 0, so the output is
                // 1Months.
                if (MyMaxDate.Day == System.DateTime.DaysInMonth(MyMaxDate.Year, MyMaxDate.Month)
                    && (MyMinDate.Day >= System.DateTime.DaysInMonth(MyMaxDate.Year, MyMaxDate.Month)
                    || MyMinDate.Day >= System.DateTime.DaysInMonth(MyMaxDate.Year, MyMinDate.Month))
                )
                {
                    days = 0;
                }
                else
                {
                    // To borrow, one month is removed and the length of the month before the end
                    // month is added back. Example in a non-leap year: day 15 of month 1 to day 10
                    // of month 3 gives months 2 - 1 = 1 and days 10 - 15 + 28 = 23, so the output
                    // is 1Months 23Day.
                    months--;
                    if (System.DateTime.DaysInMonth(MyMaxDate.Year, MyMaxDate.Month) == System.DateTime.DaysInMonth(MyMinDate.Year, MyMinDate.Month)
                        && MyMaxDate.Month != MyMinDate.Month)
                    {
                        // For end month 1 the previous month is December, taken as 31 days here
                        // and through month 12 in the branch below.
                        int t_dt = MyMaxDate.Month - 1 > 0 ? System.DateTime.DaysInMonth(MyMaxDate.Year, MyMaxDate.Month - 1) : 31;
                        days = t_dt + days;
                    }
                    else
                    {
                        days = System.DateTime.DaysInMonth(MyMaxDate.Year,
                                               (MyMaxDate.Month == 1 ? 12 : MyMaxDate.Month - 1)
                                               ) + days;
                    }
                }
            }
            string ret = "";
            if (IsEndDateInclude) days++;
            if (years > 0) ret = ret + years.ToString() + "Years ";
            if (months > 0) ret = ret + months.ToString() + "Months ";
            if (days > 0) ret = ret + days.ToString() + "Day ";
            return ret;
        }

        /// <summary>
        /// Turns a from/to pair of drop-downs into a quoted, comma-separated list for a SQL IN
        /// clause. It takes values from the From list's selected index until an item equals the To
        /// list's selected value, or to the end of the list if none does. Single quotes are
        /// doubled. For items A, B, C, D with B and C selected, it returns 'B',  'C'.
        /// </summary>
        public static string SetFromToQuery(System.Web.UI.WebControls.DropDownList ddlFrom, System.Web.UI.WebControls.DropDownList ddlTo)
        {
            int iFromIndex;
            string sSQLSchemeCode = string.Empty;
            if (ddlFrom.SelectedValue.Trim() != "")
            {
                iFromIndex = ddlFrom.SelectedIndex;
                for (int i = iFromIndex; i < ddlFrom.Items.Count; i++)
                {
                    sSQLSchemeCode = sSQLSchemeCode + " '" + ddlFrom.Items[i].Value.Trim().Replace("'", "''") + "', ";
                    if (ddlFrom.Items[i].Value.Trim() == ddlTo.SelectedValue.Trim())
                    {
                        break;
                    }
                }
                // After trimming, the text ends in a comma, which is cut off. The loop always adds
                // at least one value once the From selection is non-empty, so the Substring call
                // never sees an empty string.
                sSQLSchemeCode = sSQLSchemeCode.Trim();
                if (sSQLSchemeCode.Substring(sSQLSchemeCode.Length - 1, 1) == ",")
                    sSQLSchemeCode = sSQLSchemeCode.Substring(0, sSQLSchemeCode.Length - 1);
            }
            return sSQLSchemeCode;
        }
        /// <summary>
        /// Same range walk as SetFromToQuery, returning the trimmed raw values as a list without
        /// quoting; an empty From selection gives an empty list.
        /// </summary>
        public static List<string> SetFromToQueryList(System.Web.UI.WebControls.DropDownList ddlFrom, System.Web.UI.WebControls.DropDownList ddlTo)
        {
            int iFromIndex;
            List<string> lst = new List<string>();
            if (ddlFrom.SelectedValue.Trim() != "")
            {
                iFromIndex = ddlFrom.SelectedIndex;
                for (int i = iFromIndex; i < ddlFrom.Items.Count; i++)
                {
                    lst.Add(ddlFrom.Items[i].Value.Trim());
                    if (ddlFrom.Items[i].Value.Trim() == ddlTo.SelectedValue.Trim())
                    {
                        break;
                    }
                }
            }
            return lst;
        }
        /// <summary>
        /// Same range walk, joined with plain commas and no quoting or escaping, so B and C give
        /// B,C for passing as a stored procedure parameter.
        /// </summary>
        public static string SetFromTo_SP_Para(System.Web.UI.WebControls.DropDownList ddlFrom, System.Web.UI.WebControls.DropDownList ddlTo)
        {
            int iFromIndex;
            string sSQLSchemeCode = string.Empty;
            if (ddlFrom.SelectedValue.Trim() != "")
            {
                iFromIndex = ddlFrom.SelectedIndex;
                for (int i = iFromIndex; i < ddlFrom.Items.Count; i++)
                {
                    sSQLSchemeCode = sSQLSchemeCode + ddlFrom.Items[i].Value.Trim() + ",";
                    if (ddlFrom.Items[i].Value.Trim() == ddlTo.SelectedValue.Trim())
                    {
                        break;
                    }
                }
                sSQLSchemeCode = sSQLSchemeCode.Trim();
                if (sSQLSchemeCode.Substring(sSQLSchemeCode.Length - 1, 1) == ",")
                    sSQLSchemeCode = sSQLSchemeCode.Substring(0, sSQLSchemeCode.Length - 1);
            }
            return sSQLSchemeCode;
        }

        /// <summary>
        /// Finds the local currency code of the pay profile linked to the employee's company for
        /// the given country, by joining EMPLOYEE to Companies_Countries on COMPANYCODE and to
        /// PAYPARA1 on PROFILECODE. sDefaultCurr is reset first and stays empty when nothing
        /// matches. The return value only reports whether the query ran.
        /// </summary>
        public static bool GetDefaultCurCodeByEmpNo(ref DbConnect DbConn, string empid, string country, ref string sDefaultCurr)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            sDefaultCurr = string.Empty;
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + "EMP_NO", empid);
            htParam.Add(DbConn.ParamSyntax + "COUNTRY", country);
            string sql = @"SELECT P.LOCAL_CURR_CODE FROM PAYPARA1 P,EMPLOYEE E, Companies_Countries C ";
            sql += " WHERE E.COMPANYCODE = C.COMPANYCODE AND P.PROFILECODE = C.PROFILECODE AND EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND COUNTRY=" + DbConn.ParamSyntax + "COUNTRY";
            bool IsSuccess = DbConn.OpenTable(sql, "sTblDefaultCurr", htParam);
            if (IsSuccess)
                dt = DbConn.dbDataSet.Tables["sTblDefaultCurr"];
            if (dt != null && dt.Rows.Count > 0)
            {
                sDefaultCurr = dt.Rows[0]["LOCAL_CURR_CODE"].ToString().Trim();
            }
            return IsSuccess;
        }

        /// <summary>
        /// Sets EMPLOYEE.HIRED_DATE from the career history. Rows are read newest progression date
        /// first, and the first row coded FJOIN, FSTART, REJOIN or REHIRED supplies the date, which
        /// is written and also returned through dHireDate. Every row visited needs a non-null
        /// PROGRESSION_DATE, because it is converted before the code test.
        /// </summary>
        public bool UpdateHiredDate(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, ref object dHireDate)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            Dictionary<string, object> htSelParam = new Dictionary<string, object>();
            htSelParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            sSQL = "SELECT PROGRESSION_DATE, CODE,CAREERID FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ORDER BY PROGRESSION_DATE DESC, CAREERID DESC";
            bResult = DbConn.OpenTable(sSQL, true, "sTblCareer", htSelParam);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            dt = DbConn.dbDataSet.Tables["sTblCareer"];
            if (dt != null && dt.Rows.Count > 0)
            {
                // dHireDate is assigned for each row visited, so when no code matches it ends as
                // the oldest row's date, EMPLOYEE is not changed, and the method returns the
                // query's success.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sCD = dt.Rows[i]["CODE"].ToString().Trim().ToUpper();
                    dHireDate = Convert.ToDateTime(dt.Rows[i]["PROGRESSION_DATE"]);
                    Dictionary<string, object> htEmpParam = new Dictionary<string, object>();
                    htEmpParam.Add("HIRED_DATE", dHireDate);
                    htEmpParam.Add("EMP_NO", sEmpNo);

                    if (sCD == "FJOIN" || sCD == "FSTART" || sCD == "REJOIN" || sCD == "REHIRED")
                    {
                        sSQL = "UPDATE EMPLOYEE SET HIRED_DATE = " + DbConn.GetParamSyntax() + "HIRED_DATE WHERE EMP_NO= " + DbConn.GetParamSyntax() + "EMP_NO";
                        bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, htEmpParam);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        return bResult;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Creates EMPSERV rows for an employee from year lpyear onward when none exist yet. Only
        /// then does it run SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER with the start year, followed by
        /// s_initialize_costctr for lpyear - 1 to lpyear. If rows already exist, it does nothing
        /// and returns true.
        /// </summary>
        public bool GenerateAdvanceYear(ref DbConnect DbConn, string empno, int lpyear, int year)
        {
            bool bSuccess = false;

            int lpyear1 = lpyear - 1;
            int lpyear2 = lpyear;
            Dictionary<string, object> htSelParam = new Dictionary<string, object>();
            htSelParam.Add(DbConn.ParamSyntax + "EMP_NO", empno);
            // An lpyear of 2021 makes the bound '202101', which is compared as text against the
            // yyyyMM PERIOD column.
            string sSQLtemp = "SELECT * FROM EMPSERV WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND PERIOD >= '" + lpyear.ToString() + "01'";

            bSuccess = DbConn.OpenTable(sSQLtemp, true, "tempempserv", htSelParam);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            if (DbConn.dbDataSet.Tables["tempempserv"] == null || DbConn.dbDataSet.Tables["tempempserv"].Rows.Count == 0)
            {
                Dictionary<string, object> htKeyVal;
                htKeyVal = new Dictionary<string, object>();
                htKeyVal.Add("EMP_NO", empno);
                htKeyVal.Add("STARTYEAR", lpyear.ToString());
                bSuccess = DbConn.ExecuteStoredProcedure("SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER", DbConn.dbTrans, htKeyVal);
                if (!bSuccess)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bSuccess;
                }

                htKeyVal = new Dictionary<string, object>();
                htKeyVal.Add("FROMYEAR", lpyear1);
                htKeyVal.Add("TOYEAR", lpyear2);
                bSuccess = DbConn.ExecuteStoredProcedure("s_initialize_costctr", DbConn.dbTrans, htKeyVal);
                if (!bSuccess)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bSuccess;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Loads EMP_NO and EMP_NAME, right-trimmed, for one employee into the dataset table named
        /// sTableName. SearchBy and SortBy are appended verbatim after the parameter, so each must
        /// supply its own leading space and keywords, such as SortBy ' ORDER BY EMP_NAME'.
        /// </summary>
        public bool Employee_GetByEMP_NO(ref DbConnect DbConn, bool bWithTrans, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DbConn.ParamSyntax + "EMP_NO", EMP_NO);
            string sSQL = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO " + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, bWithTrans, sTableName, htParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches the employee's latest EMP_PROS row, meaning latest PAY_EFFECTIVE_DATE and then
        /// highest CAREERID. Salary-type columns pass through Query.Decrypt or Query.Decrypt_Audit
        /// for the connection's IsEncrypt setting and are aliased back to their own names. FTE
        /// columns are added for one customized company, and LOCATION and BRANCH when the session
        /// country is MALAYSIA. An employee with no row gets an empty table.
        /// </summary>
        public DataTable LoadLatestRecordByEmpNoOrderByEffDateAndID(string EmpNo, string CustomizeCompany, int TerID, ref DbConnect dbconn)
        {
            string sqlcode = "";
            DataTable dt = new DataTable();

            sqlcode = "SELECT TOP 1 CODE,DEPARTMENT,PERCENTAMT,PROFESSION_CODE,JOB_BAND_CODE," + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + @" SALARY_SCALE,SECTION,JOBGRADE,CATEGORY,OCCUPATION,
 GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE,INCRE_REVIEW_DATE,NEXT_INCR_DATE,JOBLEVEL,"
                        + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,"
                        + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,"
                        + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP,"
                        + Query.Decrypt("NVC", dbconn.IsEncrypt) + @" NVC," + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + @" NVCACCUM,"
                        + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + @" NVCPERCENT," + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + @" AIPERCENT,"
                        + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + @" ANNUALINC," + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + @" NVCMAX,"
                        + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + @" EXTRA_SALARY1,"
                        + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + @" EXTRA_SALARY2,"
                        + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + @" EXTRA_SALARY3,"
                        + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + @" EXTRA_SALARY4,"
                        + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + @" EXTRA_SALARY5,"
                        + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + @" EXTRA_SALARY6,"
                        + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + @" EXTRA_SALARY7,"
                        + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + @" EXTRA_SALARY8,"
                        + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + @" EXTRA_SALARY9,"
                        + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + @" EXTRA_SALARY10,"
                        + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + @" EXTRA_SALARY11,"
                        + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + @" EXTRA_SALARY12,"
                        + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + @" GROSS_PAY";
            // FTE fields
            if (CustomizeCompany == "ZENNETOR")
                sqlcode += @",FTE_EMP_TYPE,FTE_INC_TYPE,FTE_INC_AMT,FTE_NEW_SAL,FTE_OLD_SAL,FTE_PT_HR,FTE_FT_HR ";


            // Malaysia location and branch
            if (EPayrollSession.Country == "MALAYSIA") { sqlcode += @",LOCATION,BRANCH "; }

            // A TerID above zero filters by TER_ID; otherwise the filter is by EMP_NO. Both
            // parameters are always supplied, even though the SQL names only one of them.
            sqlcode += @" FROM  EMP_PROS  WHERE " + (TerID > 0 ? "TER_ID=@TER_ID" : " EMP_NO = @EMP_NO") + " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            // Every @ in the assembled text becomes the provider's parameter prefix, including any
            // produced by the Query.Decrypt expressions, and the dictionary keys below use the
            // same prefix.
            sqlcode = sqlcode.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> htParam = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                { dbconn.ParamSyntax + "TER_ID", TerID }
            };
            DataTable retDt = new DataTable();
            try
            {
                dbconn.FillTable(sqlcode, dbconn.dbTrans, dt, htParam);
                // Failures are detected through dbconn.ErrMsg rather than a return value. Any
                // non-empty message after FillTable, including one left by an earlier call on the
                // same connection, is raised as an exception. ErrMsg must not be null, since Trim
                // is called on it.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                htParam = null;
            }
            return dt;
        }

        /// <summary>
        /// Variant for the customized company. It adds OLD_COST_CENTRE, OLD_OCCUPATION, the AWS
        /// dates, IS_AWS, EMPLOYMENT_TYPE, WORKGROUP, SCHEME and COMPUTED_AMT, but selects neither
        /// the FTE columns nor LOCATION and BRANCH. Filtering, ordering, parameter handling and
        /// error reporting match LoadLatestRecordByEmpNoOrderByEffDateAndID.
        /// </summary>
        public DataTable LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(string EmpNo, int TerID, ref DbConnect dbconn)
        {
            string sqlcode = "";
            DataTable dt = new DataTable();

            sqlcode = "SELECT TOP 1 CODE,DEPARTMENT,PERCENTAMT,PROFESSION_CODE,JOB_BAND_CODE,OLD_COST_CENTRE,OLD_OCCUPATION," + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + @" SALARY_SCALE,SECTION,JOBGRADE,CATEGORY,OCCUPATION,
 GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE,INCRE_REVIEW_DATE,NEXT_INCR_DATE,AWS_DATE,NEXT_AWS_DATE,IS_AWS,JOBLEVEL,"
                        + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,"
                        + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,"
                        + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP,"
                        + Query.Decrypt("NVC", dbconn.IsEncrypt) + @" NVC," + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + @" NVCACCUM,"
                        + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + @" NVCPERCENT," + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + @" AIPERCENT,"
                        + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + @" ANNUALINC," + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + @" NVCMAX,"
                        + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + @" EXTRA_SALARY1,"
                        + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + @" EXTRA_SALARY2,"
                        + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + @" EXTRA_SALARY3,"
                        + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + @" EXTRA_SALARY4,"
                        + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + @" EXTRA_SALARY5,"
                        + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + @" EXTRA_SALARY6,"
                        + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + @" EXTRA_SALARY7,"
                        + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + @" EXTRA_SALARY8,"
                        + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + @" EXTRA_SALARY9,"
                        + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + @" EXTRA_SALARY10,"
                        + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + @" EXTRA_SALARY11,"
                        + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + @" EXTRA_SALARY12,"
                        + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + @" GROSS_PAY,EMPLOYMENT_TYPE,WORKGROUP,SCHEME,COMPUTED_AMT ";


            sqlcode += @"FROM  EMP_PROS  WHERE " + (TerID > 0 ? "TER_ID=@TER_ID" : " EMP_NO = @EMP_NO") + " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            sqlcode = sqlcode.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> htParam = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                { dbconn.ParamSyntax + "TER_ID", TerID }
            };

            DataTable retDt = new DataTable();
            try
            {
                dbconn.FillTable(sqlcode, dbconn.dbTrans, dt, htParam);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                htParam = null;
            }
            return dt;
        }

        /// <summary>
        /// Inserts one EMP_PROS row from param. The column list and the VALUES list are built in
        /// two passes that must keep the same order and the same conditional blocks. MALAYSIA adds
        /// LOCATION and BRANCH, one customized company adds nine extra columns, another adds seven
        /// FTE columns, and IsTormenex adds EXTRA_SALARY1 to 12 and GROSS_PAY. A column added in
        /// one pass needs its value at the same position in the other.
        /// </summary>
        public bool InsertEmpPros(Dictionary<string, object> param, string CustomizeCompany, string Country, bool IsTormenex, ref DbConnect dbconn)
        {
            bResult = true;
            string SqlCode = @" INSERT INTO EMP_PROS 
 ([EMP_NO],
 [CODE],
 [DEPARTMENT],
 [SALARY_SCALE],
 [SECTION],
 [JOBGRADE],
 [CATEGORY],
 [OCCUPATION],
 [GRADE],
 [COST_CENTRE],
 [DIVISION],
 [CLASSIFICATION_CODE],
 [COMPANYCODE],
 [JOB_BAND_CODE],
 [PROFESSION_CODE],";
            SqlCode += @"
 [OLD_SALARY],
 [INCREMENT_AMT],
 [NEW_SALARY],";

            if (Country == "MALAYSIA")
            {
                SqlCode += @"
 [LOCATION],
 [BRANCH],";
            }

            if (CustomizeCompany == "LORREVEX")
            {
                SqlCode += @"
 [EMPLOYMENT_TYPE],
 [COMPUTED_AMT],
 [SCHEME],
 [WORKGROUP],
 [PRO_TYPE],
 [AWS_DATE],
 [NEXT_AWS_DATE],
 [OLD_COST_CENTRE],
 [OLD_OCCUPATION],";
            }

            if (CustomizeCompany == "ZENNETOR")
            {
                SqlCode += @"
 [FTE_EMP_TYPE],
 [FTE_INC_TYPE],
 [FTE_INC_AMT],
 [FTE_NEW_SAL],
 [FTE_OLD_SAL],
 [FTE_PT_HR],
 [FTE_FT_HR],";
            }
            SqlCode += @"
 [SALTYPE],
 [PERCENTAMT],
 [IS_DELETE],
 [CREATION_DATE],
 [LASTUPDATEDATE],TER_ID,";
            SqlCode += @"
 [NVC],
 [NVCACCUM],
 [NVCPERCENT],
 [AIPERCENT],
 [ANNUALINC],
 [NVCMAX],";
            SqlCode += @"
 [PROGRESSION_DATE],
 [PAY_EFFECTIVE_DATE],
 [INCRE_REVIEW_DATE],
 [NEXT_INCR_DATE],
 [JOBLEVEL],";
            if (IsTormenex)
            {
                SqlCode += @"[EXTRA_SALARY1],
  [EXTRA_SALARY2],
  [EXTRA_SALARY3],
  [EXTRA_SALARY4],
  [EXTRA_SALARY5],
  [EXTRA_SALARY6],
  [EXTRA_SALARY7],
  [EXTRA_SALARY8],
  [EXTRA_SALARY9],
  [EXTRA_SALARY10],
  [EXTRA_SALARY11],
  [EXTRA_SALARY12],
  [GROSS_PAY],";
            }
            // Salary-type values are not bound as parameters. Their string form from param is
            // embedded through Query.Encrypt or Query.Encrypt_Audit with the connection's
            // IsEncrypt setting, so those keys must exist in param or the indexer throws
            // KeyNotFoundException.
            SqlCode += @"
 [PAY_GROUP])
 VALUES (@EMP_NO,
 @CODE,
 @DEPARTMENT,
"+ Query.Encrypt_Audit(param["SALARY_SCALE"].ToString(),dbconn.IsEncrypt) + @",
 @SECTION,
 @JOBGRADE,
 @CATEGORY,
 @OCCUPATION,
 @GRADE,
 @COST_CENTRE,
 @DIVISION,
 @CLASSIFICATION_CODE,
 @COMPANYCODE,
 @JOB_BAND_CODE,
 @PROFESSION_CODE,";
            SqlCode += @"
" + Query.Encrypt(param["OLD_SALARY"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["INCREMENT_AMT"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["NEW_SALARY"].ToString(), dbconn.IsEncrypt) + @",";

            if (Country == "MALAYSIA")
            {
                SqlCode += @"
 @LOCATION,
 @BRANCH,";
            }

            if (CustomizeCompany == "LORREVEX")
            {
                SqlCode += @"
 @EMPLOYMENT_TYPE,
 @COMPUTED_AMT,
 @SCHEME,
 @WORKGROUP,
 @PRO_TYPE,
 @AWS_DATE,
 @NEXT_AWS_DATE,
 @OLD_COST_CENTRE,
 @OLD_OCCUPATION,";
            }

            if (CustomizeCompany == "ZENNETOR")
            {
                SqlCode += @"
 @FTE_EMP_TYPE,
 @FTE_INC_TYPE,
 @FTE_INC_AMT,
 @FTE_NEW_SAL,
 @FTE_OLD_SAL,
 @FTE_PT_HR,
 @FTE_FT_HR,";
            }
            SqlCode += @"
 @SALTYPE,
 @PERCENTAMT,
 @IS_DELETE,
 @CREATION_DATE,
 @LASTUPDATEDATE,@TER_ID,";
            SqlCode += @"
" + Query.Encrypt(param["NVC"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["NVCACCUM"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["NVCPERCENT"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["AIPERCENT"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["ANNUALINC"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["NVCMAX"].ToString(), dbconn.IsEncrypt) + @",";
            SqlCode += @"
 @PROGRESSION_DATE,
 @PAY_EFFECTIVE_DATE,
 @INCRE_REVIEW_DATE,
 @NEXT_INCR_DATE,
 @JOBLEVEL,";
            if (IsTormenex)
            {
                SqlCode += @"
" + Query.Encrypt(param["EXTRA_SALARY1"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY2"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY3"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY4"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY5"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY6"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY7"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY8"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY9"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY10"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY11"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["EXTRA_SALARY12"].ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(param["GROSS_PAY"].ToString(), dbconn.IsEncrypt) + @",";
            }
            SqlCode += @"
 @PAY_GROUP)";
            // As in the loaders, each @ becomes the provider's parameter prefix; the remaining
            // values are bound from param by key.
            SqlCode = SqlCode.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(SqlCode, dbconn.dbTrans, param);
                // A non-empty ErrMsg after the insert is raised as an exception, so failures reach
                // the caller that way; a normal finish returns true.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    bResult = false;
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return bResult;
        }
        /// <summary>
        /// Sets ISLOCK to IsLocked on every User_Profile whose USERID is linked to EmpNo in
        /// USER_ACCESS_PROFILE, inside dbconn's current transaction. As with the loaders, a
        /// non-empty ErrMsg after the update is raised as an exception; otherwise the method
        /// returns true.
        /// </summary>
        public bool UpdateIsLockedByEmpNo(string IsLocked, string EmpNo, ref DbConnect dbconn)
        {
            bool bResult = true;
            string SqlCode = @"UPDATE User_Profile 
SET
ISLOCK= @IsLocked 
 WHERE USERID IN ( 
 SELECT USERID FROM USER_ACCESS_PROFILE  
 WHERE EMP_NO = @EmpNO) ";
            SqlCode = SqlCode.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> htParam = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "IsLocked", IsLocked },
                { dbconn.ParamSyntax + "EmpNO", EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(SqlCode, dbconn.dbTrans, htParam);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    bResult = false;
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                htParam = null;
            }
            return bResult;
        }
    }
}
