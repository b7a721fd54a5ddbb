/*
 * Builds employee data sets for reporting, ad hoc query pickers and payslip emailing, and stores
 * payslip passwords, as part of EmployeeBAL. Each method that touches the database follows the
 * same pattern. If zo is null, it calls OpenDB with a token built from the access token, records
 * newConn, and calls CloseDB in finally. When zo is already set, it is passed through and left
 * open. DAL classes return DataTables that the methods then reshape: aggregating staff movement by
 * two grouping keys, merging multi-company employee lists, adding a free-field employee number, or
 * encrypting and decrypting passwords. UpdateEpassbyCodeList is the only method that begins,
 * commits or rolls back a transaction, and it writes its audit rows by bulk copy inside that
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.Data;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        #region mobileView 
        /// <summary>
        /// Produces one row per distinct (GB1, GB2) pair, taken from the source columns named by
        /// reportutil.GroupBy1 and GroupBy2. periodlist[0] acts as the earlier period and
        /// periodlist[1] as the later one, so periodlist needs at least two entries whenever the
        /// DAL returns rows. The period argument is used only for the DAL call and is then
        /// overwritten per row. With no source rows the result holds an empty StaffMovement table.
        /// </summary>
        public DataSet OpenStaffMovement(Company company, ReportUtility reportutil, Query query, Period period, List<Period> periodlist, AccessToken accesstoken)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet outDataSet = new DataSet();
            EmployeeDAL empdal = new EmployeeDAL();   

            DataTable dt = new DataTable("StaffMovement");
            dt.Columns.Add("GB1", typeof(string));
            dt.Columns.Add("GB2", typeof(string));
            dt.Columns.Add("Head1", typeof(double));
            dt.Columns.Add("TransferIn", typeof(double));
            dt.Columns.Add("TransferOut", typeof(double));
            dt.Columns.Add("NewHired", typeof(double));
            dt.Columns.Add("Resign1", typeof(double));
            dt.Columns.Add("Head2", typeof(double));
            dt.Columns.Add("Resign2", typeof(double));
            dt.Columns.Add("TurnoverRate", typeof(double));
            // TurnoverRate is assigned only for the four Option/Method pairs handled at the end,
            // so any other pair leaves it at this default of 0 rather than DBNull.
            dt.Columns["Head1"].DefaultValue = 0;
            dt.Columns["TransferIn"].DefaultValue = 0;
            dt.Columns["TransferOut"].DefaultValue = 0;
            dt.Columns["NewHired"].DefaultValue = 0;
            dt.Columns["Resign1"].DefaultValue = 0;
            dt.Columns["Head2"].DefaultValue = 0;
            dt.Columns["Resign2"].DefaultValue = 0;
            dt.Columns["TurnoverRate"].DefaultValue = 0;

            // The composite key lets Rows.Find locate a group's accumulator row; finding before
            // adding also avoids the constraint error a second row with the same pair would raise.
            DataColumn[] pk = new DataColumn[2];
            pk[0] = dt.Columns["GB1"];
            pk[1] = dt.Columns["GB2"];
            dt.PrimaryKey = pk;

            bool newConn = false;
            try
            {
                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);                   
                }

                DataTable dtStaffMovement = new DataTable();
                // The DAL table must supply EMP_NO, HIRED_DATE, TERMINATION_DATE, PERIOD and both
                // group-by columns; a missing column throws when the row is read.
                dtStaffMovement = empdal.OpenStaffMovement(company,reportutil,query,period,periodlist,zo);

                if (dtStaffMovement.Rows.Count > 0)
                {
                    // These carry state across rows: the first* values remember the group and
                    // employee of the most recent periodlist[0] row. Transfer detection therefore
                    // relies on an employee's first-period row being the latest first-period row
                    // read before that employee's second-period row.
                    string firstGB1 = string.Empty;
                    string firstEmpNo = string.Empty;
                    string firstGB2 = string.Empty;
                    string secondGB1 = string.Empty;
                    string secondGB2 = string.Empty;
                    for (int x = 0; x < dtStaffMovement.Rows.Count; x++)
                    {
                        DataRow dr = dtStaffMovement.Rows[x];
                        string sEmpNo = dr["EMP_NO"].ToString();
                        string sHiredDate = dr["HIRED_DATE"].ToString();
                        string sTermDate = dr["TERMINATION_DATE"].ToString();
                        // A fresh Period is built from the row's PERIOD text and supplies the
                        // StartDate and EndDate used below. That text is compared untrimmed
                        // against trimmed periodlist values, so trailing spaces in PERIOD stop a
                        // match.
                        period = new Period();
                        period.Value = dr["PERIOD"].ToString();
                        string groupby1 = dr[reportutil.GroupBy1].ToString().Trim();
                        string groupby2 = dr[reportutil.GroupBy2].ToString().Trim();

                        int iHead1 = 0;
                        int iResign1 = 0;
                        int iNewHired = 0;
                        int iHead2 = 0;
                        int iResign2 = 0;
                        int iTransIn = 0;
                        int iTransOut = 0;
                        if (period.Value == periodlist[0].Value.Trim())
                        {
                            firstGB1 = groupby1;
                            firstGB2 = groupby2;
                            firstEmpNo = sEmpNo;
                        }
                        // For a second-period row whose employee differs from the last
                        // first-period employee, the remembered group is reset to the current one,
                        // so no transfer is counted. Otherwise a change in either key counts a
                        // move. For example, EMP_NO 7 in (A, X) then in (A, Y) adds 1 to
                        // TransferOut of (A, X) here and 1 to TransferIn of (A, Y) below.
                        if (period.Value == periodlist[1].Value.Trim())
                        {
                            secondGB1 = groupby1;
                            secondGB2 = groupby2;
                            if (sEmpNo != firstEmpNo)
                            {
                                firstGB1 = groupby1;
                                firstGB2 = groupby2;
                            }
                            if ((groupby1 != firstGB1) || (groupby2 != firstGB2))
                            {
                                object[] objPk = { firstGB1, firstGB2 };
                                DataRow drTransOut = dt.Rows.Find(objPk);
                                // If the old group has no accumulator row yet, the TransferOut is
                                // not recorded anywhere.
                                if (drTransOut != null)
                                {
                                    drTransOut["TransferOut"] = double.Parse(drTransOut["TransferOut"].ToString().Trim()) + 1;
                                }
                            }
                        }

                        // HIRED_DATE must parse as a date or the whole report aborts; an empty
                        // TERMINATION_DATE stands for no termination.
                        DateTime sPayDate = Convert.ToDateTime(sHiredDate);
                        DateTime sStartDate = period.StartDate;
                        DateTime sEndDate = period.EndDate;

                        // Both branches below compute the same per-row 0/1 counters and differ
                        // only in whether they add to an existing group row or create one.
                        object[] pkVal = { groupby1, groupby2 };
                        DataRow drMovement = dt.Rows.Find(pkVal);
                        if (drMovement != null)
                        {
                            if (period.Value == periodlist[0].Value.Trim())
                            {
                                // Headcount counts people hired strictly before StartDate with no
                                // termination or one strictly after EndDate. Resignation needs a
                                // termination strictly between StartDate and EndDate, so a
                                // termination falling exactly on EndDate or StartDate is counted
                                // as neither.
                                if ((sPayDate < sStartDate && sTermDate == "") || (sPayDate < sStartDate && sTermDate != "" && Convert.ToDateTime(sTermDate) > sEndDate))
                                {
                                    iHead1++;
                                }
                                if (sTermDate != "" && Convert.ToDateTime(sTermDate) > sStartDate && Convert.ToDateTime(sTermDate) < sEndDate)
                                {
                                    iResign1++;
                                }
                            }
                            if (period.Value == periodlist[1].Value.Trim())
                            {
                                // New hires need a hire date strictly inside the later period;
                                // someone hired exactly on StartDate is counted neither as a new
                                // hire nor in Head2.
                                if (sPayDate > sStartDate && sPayDate < sEndDate)
                                {
                                    iNewHired++;
                                }
                                if ((sPayDate < sStartDate && sTermDate == "") || (sPayDate < sStartDate && sTermDate != "" && Convert.ToDateTime(sTermDate) > sEndDate))
                                {
                                    iHead2++;
                                }
                                if (sTermDate != "" && Convert.ToDateTime(sTermDate) > sStartDate && Convert.ToDateTime(sTermDate) < sEndDate)
                                {
                                    iResign2++;
                                }
                                // The comparison is against the first-period group captured above;
                                // for an employee with no first-period row the reset keeps them
                                // equal, so only a real group change counts.
                                if ((groupby1 != firstGB1) || (groupby2 != firstGB2))
                                {
                                    iTransIn++;
                                }
                            }

                            // This row's 0/1 counters are added to the group's running totals by
                            // reading the stored values back as text and parsing them.
                            drMovement["Head1"] = double.Parse(drMovement["Head1"].ToString().Trim()) + iHead1;
                            drMovement["TransferIn"] = double.Parse(drMovement["TransferIn"].ToString().Trim()) + iTransIn;
                            drMovement["TransferOut"] = double.Parse(drMovement["TransferOut"].ToString().Trim()) + iTransOut;
                            drMovement["NewHired"] = double.Parse(drMovement["NewHired"].ToString().Trim()) + iNewHired;
                            drMovement["Resign1"] = double.Parse(drMovement["Resign1"].ToString().Trim()) + iResign1;
                            drMovement["Head2"] = double.Parse(drMovement["Head2"].ToString().Trim()) + iHead2;
                            drMovement["Resign2"] = double.Parse(drMovement["Resign2"].ToString().Trim()) + iResign2;
                        }
                        else
                        {
                            // Same classification as the existing-row branch, applied to a group
                            // seen for the first time.
                            if (period.Value == periodlist[0].Value.Trim())
                            {
                                if ((sPayDate < sStartDate && sTermDate == "") || (sPayDate < sStartDate && sTermDate != "" && Convert.ToDateTime(sTermDate) > sEndDate))
                                {
                                    iHead1++;
                                }
                                if (sTermDate != "" && Convert.ToDateTime(sTermDate) > sStartDate && Convert.ToDateTime(sTermDate) < sEndDate)
                                {
                                    iResign1++;
                                }
                            }
                            if (period.Value == periodlist[1].Value.Trim())
                            {
                                if (sPayDate > sStartDate && sPayDate < sEndDate)
                                {
                                    iNewHired++;
                                }
                                if ((sPayDate < sStartDate && sTermDate == "") || (sPayDate < sStartDate && sTermDate != "" && Convert.ToDateTime(sTermDate) > sEndDate))
                                {
                                    iHead2++;
                                }
                                if (sTermDate != "" && Convert.ToDateTime(sTermDate) > sStartDate && Convert.ToDateTime(sTermDate) < sEndDate)
                                {
                                    iResign2++;
                                }
                                if ((groupby1 != firstGB1) || (groupby2 != firstGB2))
                                {
                                    iTransIn++;
                                }
                            }

                            // Creating the row now means later TransferOut lookups for this group
                            // can find it.
                            DataRow newMovement = dt.NewRow();
                            newMovement["GB1"] = groupby1;
                            newMovement["GB2"] = groupby2;
                            newMovement["Head1"] = iHead1;
                            newMovement["TransferIn"] = iTransIn;
                            newMovement["TransferOut"] = iTransOut;
                            newMovement["NewHired"] = iNewHired;
                            newMovement["Resign1"] = iResign1;
                            newMovement["Head2"] = iHead2;
                            newMovement["Resign2"] = iResign2;
                            dt.Rows.Add(newMovement);
                        }
                    }
                }

                // The key is removed once accumulation ends, so the returned table carries no
                // primary key constraint.
                dt.PrimaryKey = null;
                for (int x = 0; x < dt.Rows.Count; x++)
                {
                    DataRow drmovement = dt.Rows[x];
                    // Option S divides by one period's headcount and A by the average of Head1 and
                    // Head2. Method L uses Resign1 and C uses Resign2, with S/L using Head1 and
                    // S/C using Head2. A zero denominator gives 0. For example, A/L with Head1 40,
                    // Head2 60 and Resign1 5 gives 5 / ((40 + 60) / 2) = 0.1.
                    if (reportutil.Option == "S" && reportutil.Method == "L")
                    {
                        if (float.Parse(drmovement["Head1"].ToString()) == 0) { drmovement["TurnoverRate"] = 0; }
                        else { drmovement["TurnoverRate"] = float.Parse(drmovement["Resign1"].ToString()) / float.Parse(drmovement["Head1"].ToString()); }
                    }
                    if (reportutil.Option == "S" && reportutil.Method == "C")
                    {
                        if (float.Parse(drmovement["Head2"].ToString()) == 0) { drmovement["TurnoverRate"] = 0; }
                        else { drmovement["TurnoverRate"] = float.Parse(drmovement["Resign2"].ToString()) / float.Parse(drmovement["Head2"].ToString()); }
                    }
                    if (reportutil.Option == "A" && reportutil.Method == "L")
                    {
                        if ((float.Parse(drmovement["Head1"].ToString()) + float.Parse(drmovement["Head2"].ToString())) / 2 == 0)
                        {
                            drmovement["TurnoverRate"] = 0;
                        }
                        else
                        {
                            drmovement["TurnoverRate"] = float.Parse(drmovement["Resign1"].ToString()) / ((float.Parse(drmovement["Head1"].ToString()) + float.Parse(drmovement["Head2"].ToString())) / 2);
                        }
                    }
                    if (reportutil.Option == "A" && reportutil.Method == "C")
                    {
                        if ((float.Parse(drmovement["Head1"].ToString()) + float.Parse(drmovement["Head2"].ToString())) / 2 == 0)
                        {
                            drmovement["TurnoverRate"] = 0;
                        }
                        else
                        {
                            drmovement["TurnoverRate"] = float.Parse(drmovement["Resign2"].ToString()) / ((float.Parse(drmovement["Head1"].ToString()) + float.Parse(drmovement["Head2"].ToString())) / 2);
                        }
                    }
                }

                // The table reaches the DataSet only on success; an exception propagates after
                // finally closes any connection opened here.
                outDataSet.Tables.Add(dt);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (newConn)
                {
                    CloseDB();
                }
            }

            return outDataSet;
        }

        #endregion

        /// <summary>
        /// Returns code/description pairs for an ad hoc query filter list, choosing the loader by
        /// category and by whether company.Code is exactly ALL. Category TEN uses the
        /// tenure-of-service loaders. PAYGROUP loads pay groups by year with the same call in both
        /// branches, ignoring company. Other categories load codes filtered by period and query,
        /// unless showAllCode requests every code via LoadAllCodeNDesc, which takes only the
        /// category.
        /// </summary>
        public List<EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Category category, Company company, Period period, Query query, AccessToken accesstoken,bool showAllCode = false)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            PayGroupMasterDAL paygroupdal = new PayGroupMasterDAL();
            DataTable dt = new DataTable();
            List<EmpNoAndEmpName> listtosend = new List<EmpNoAndEmpName>();
            bool newConn = false;
            try
            {
                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                }
                if (company.Code == "ALL")
                {
                    if (category.Code == "TEN")
                    {
                        dt = empdal.LoadEmployeeByCodeTypeAndTenureService(category, period,query,zo);
                    }
                    else if (category.Code == "PAYGROUP")
                    {
                        dt = paygroupdal.LoadPayGroupByYear(period, zo);
                    }
                    else
                    {
                        if (!showAllCode)
                            dt = empdal.LoadEmployeeByCodeType(category,period,query, zo); 
                        else
                            dt = empdal.LoadAllCodeNDesc(category, zo);
                    }
                }
                else
                {
                    if (category.Code == "TEN")
                    {
                        dt = empdal.LoadEmployeeByCodeTypeAndCompanyCodeAndTenureService(category, company, period, query, zo);
                    }
                    else if (category.Code == "PAYGROUP")
                    {
                        dt = paygroupdal.LoadPayGroupByYear(period, zo);
                    }
                    else
                    {
                        if (!showAllCode)
                            dt = empdal.LoadEmployeeByCodeTypeAndCompanyCode(category, company, period, query, zo);     
                        else
                            dt = empdal.LoadAllCodeNDesc(category, zo);
                    }

                }

                // Pay group tables expose PAYGROUP and PAYGROUPDESC, all others CODE and DESC. A
                // DBNull key leaves the matching property at its default, but every source row
                // still yields one list entry.
                foreach (DataRow dr in dt.Rows)
                {
                    EmpNoAndEmpName emp = new EmpNoAndEmpName();
                    if (category.Code == "PAYGROUP")
                    {
                        if (dr["PAYGROUP"] != DBNull.Value)
                        {
                            emp.No = dr["PAYGROUP"].ToString().Trim();
                        }
                        if (dr["PAYGROUP"] != DBNull.Value)
                        {
                            emp.EmpName = dr["PAYGROUPDESC"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (dr["CODE"] != DBNull.Value)
                        {
                            emp.No = dr["CODE"].ToString().Trim();
                        }
                        if (dr["DESC"] != DBNull.Value)
                        {
                            emp.EmpName = dr["DESC"].ToString().Trim();
                        }
                    }
                    listtosend.Add(emp);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return listtosend;
        }
        /// <summary>
        /// Returns employee number/name pairs for the ad hoc query picker. ALL loads across
        /// companies; a single company uses LoadEmpNoAndNameByCompany. When company.IsMcoVersion is
        /// set, it instead merges the company's MCO list with the rows from
        /// GetMultiCompanyEmployee.
        /// </summary>
        public List<EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Company company, Period period, Query query, AccessToken accesstoken)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();    
            DataTable dt = new DataTable();
            List<EmpNoAndEmpName> listtosend = new List<EmpNoAndEmpName>();
            bool newConn = false;
            try
            {

                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                }

                if (company.Code == "ALL")
                {
                    dt = empdal.LoadEmpNoAndName(period, query, zo);
                }
                else
                {
                    // START for MCO
                    if (company.IsMcoVersion)
                    {
                        // The year is widened to a whole-year pair of strings, e.g. Year 2023
                        // gives 202301 and 202312.
                        string startDate = period.Year + "01";
                        string endDate = period.Year + "12";

                        DataTable dtEmp;
                        dtEmp = empdal.GetMultiCompanyEmployee(startDate, endDate, (company.Code), query.XQuery, zo);

                        dt = empdal.LoadEmpNoAndNameByCompanyMCO(company, period, query, zo);
                        // Each multi-company employee replaces any row with the same CODE. The
                        // first match is deleted, and AcceptChanges physically removes it so
                        // Rows.Count and the last-row lookup see the table without it. The
                        // appended row gets only CODE, DESC and ROWNO. ROWNO is the current last
                        // row's value plus one, or 1 for an empty table; e.g. rows numbered 1, 2,
                        // 3 with row 2 replaced gives 4.
                        if (dtEmp != null && dtEmp.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtEmp.Rows.Count; i++)
                            {
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    if (dt.Select("CODE='" + dtEmp.Rows[i]["CODE"]?.ToString() + "'").Length > 0)
                                    {
                                        dt.Select("CODE='" + dtEmp.Rows[i]["CODE"]?.ToString() + "'")[0].Delete();
                                        dt.AcceptChanges();
                                    }
                                }

                                DataRow row = dt.NewRow();

                                row["CODE"] = dtEmp.Rows[i]["CODE"];
                                row["DESC"] = dtEmp.Rows[i]["DESC"];
                                
                                if (dt.Rows.Count == 0)
                                    row["ROWNO"] = 1;
                                else
                                    row["ROWNO"] = (Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1);
                                dt.Rows.Add(row);
                            }

                            // DefaultView.ToTable returns a new table ordered by CODE, so appended
                            // rows end up interleaved with the rest while their ROWNO values stay
                            // as assigned.
                            dt.DefaultView.Sort = "CODE ASC";
                            dt = dt.DefaultView.ToTable();
                        }
                    }
                    else
                    {
                        dt = empdal.LoadEmpNoAndNameByCompany(company, period, query, zo);
                    }
                    // END for MCO
                }

                // When query.QueryParamTRX is NRIC, NEW_IC is shown instead of CODE. Rows appended
                // from the multi-company list carry no NEW_IC value, so their No stays unset.
                foreach (DataRow dr in dt.Rows)
                {
                    EmpNoAndEmpName emp = new EmpNoAndEmpName();
                    if (query.QueryParamTRX == "NRIC")
                    {
                        if (dr["NEW_IC"] != DBNull.Value)
                        {
                            emp.No = dr["NEW_IC"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (dr["CODE"] != DBNull.Value)
                        {
                            emp.No = dr["CODE"].ToString().Trim();
                        }
                    }
                    if (dr["DESC"] != DBNull.Value)
                    {
                        emp.EmpName = dr["DESC"].ToString().Trim();
                    }
                    listtosend.Add(emp);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return listtosend;
        }
        /// <summary>
        /// Returns the number of employees the ad hoc query would list. The ALL test here reads
        /// query.CompanyCode, while the multi-company test reads company.IsMcoVersion, so both
        /// objects must describe the same company. The multi-company path repeats the merge of
        /// GetAllEmployeeForAddHoqQuery, so a code present in both lists counts once.
        /// </summary>
        public int GetEmpCountForAdHodQuery(Company company, Period period, Query query, AccessToken accesstoken)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            DataTable dt = new DataTable();
            List<EmpNoAndEmpName> listtosend = new List<EmpNoAndEmpName>();
            bool newConn = false;
            try
            {

                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                }

                if (query.CompanyCode == "ALL")
                {
                    return empdal.GetCountForAdHocQuery(period, query, zo);
                }
                else
                {
                    // START for MCO
                    if (company.IsMcoVersion)
                    {
                        string startDate = period.Year + "01";
                        string endDate = period.Year + "12";

                        DataTable dtEmp;
                        dtEmp = empdal.GetMultiCompanyEmployee(startDate, endDate, (company.Code), query.XQuery, zo);
                        dt = empdal.LoadEmpNoAndNameByCompanyMCO(company, period, query, zo);
                        if (dtEmp != null && dtEmp.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtEmp.Rows.Count; i++)
                            {
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    if (dt.Select("CODE='" + dtEmp.Rows[i]["CODE"]?.ToString() + "'").Length > 0)
                                    {
                                        dt.Select("CODE='" + dtEmp.Rows[i]["CODE"]?.ToString() + "'")[0].Delete();
                                        dt.AcceptChanges();
                                    }
                                }

                                DataRow row = dt.NewRow();

                                row["CODE"] = dtEmp.Rows[i]["CODE"];
                                row["DESC"] = dtEmp.Rows[i]["DESC"];

                                if (dt.Rows.Count == 0)
                                    row["ROWNO"] = 1;
                                else
                                    row["ROWNO"] = (Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1);
                                dt.Rows.Add(row);
                            }

                            // Both returns give the merged row count; ROWNO values and ordering do
                            // not affect the result.
                            return dt.Rows.Count;
                        }
                        return dt.Rows.Count;
                    }
                    else
                    {
                        return empdal.GetCountForAdHocQueryAndCompany(period, query, zo);
                    }
                    // END for MCO
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return 0;
        }
       
        /// <summary>
        /// Builds the recipient table for emailing. A non-empty Type selects the EmailIras loaders,
        /// with a separate loader for MALAYSIA; an empty Type selects the payslip loader. For two
        /// customized-company codes an FF_EMPNO column is filled from the free-field CHAR1 value.
        /// On every path except MALAYSIA the returned table ends up with an FF_EMPNO column,
        /// possibly empty.
        /// </summary>
        public DataSet GetAllEmployeeForEmailPayslip(string Type, Category groupby, Category filterby, Company company, Period period, Query query, AccessToken accesstoken)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            DataSet dsTable = new DataSet();
            bool newConn = false;

            ESETUP0DAL esetup0Dal = new ESETUP0DAL();
            DataTable dtFreefield = new DataTable();
            DataTable dtLoadTable = new DataTable();
            try
            {

                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                }

                // The setting is read up front but used only on the payslip path, where the value
                // 1 sends the table through GetPasswordByDobAndNric.
                string isNewPasswordFormat = esetup0Dal.GetValueByParameterAndCategory("ePayroll", "new_password_format", zo);
                // The free-field table is loaded only for these customized-company codes;
                // elsewhere dtFreefield stays an empty table, which is fine because the matching
                // loops run only for the same codes.
                if (accesstoken.Customize_Company.ToUpper().Trim() == "G3JANEST" || accesstoken.Customize_Company.ToUpper().Trim() == "STE")
                {
                    FreeFieldDAL freefieldDal = new FreeFieldDAL();
                    dtFreefield = freefieldDal.LoadChar1(zo);
                }
                if (Type != string.Empty)
                {
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        dtLoadTable = empdal.LoadEmpNoAndNameForEmailIrasMY(Type, groupby, filterby, company, period, query, zo);
                        // With EmsApprovalEmail set to send_to_personal, the table returned by
                        // ReplacePersonalEmail is used in place of the loaded one.
                        if (accesstoken.EmsApprovalEmail == "send_to_personal")
                            dtLoadTable = empdal.ReplacePersonalEmail(dtLoadTable, query.UQuery, zo);
                        dsTable.Tables.Add(dtLoadTable);
                    }
                    else
                    {
                        dtLoadTable = empdal.LoadEmpNoAndNameForEmailIras(Type, groupby, filterby, company, period, query, accesstoken.Customize_Company, zo);
                        if (accesstoken.Customize_Company.ToUpper().Trim() == "G3JANEST" || accesstoken.Customize_Company.ToUpper().Trim() == "STE")
                        {
                            dtLoadTable.Columns.Add("FF_EMPNO", typeof(string));
                            if (dtLoadTable != null && dtLoadTable.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtLoadTable.Rows)
                                {
                                    // The employee number column differs by loader, so CODE is
                                    // preferred, then EMPCODE, then EMP_NO. No free-field match or
                                    // a blank CHAR1 leaves FF_EMPNO as DBNull; continue only skips
                                    // the rest of this row.
                                    string sEmpno = string.Empty;
                                    if (dtLoadTable.Columns.Contains("CODE"))
                                        sEmpno = dr["CODE"].ToString().Trim();
                                    else if (dtLoadTable.Columns.Contains("EMPCODE"))
                                        sEmpno = dr["EMPCODE"].ToString().Trim();
                                    else
                                        sEmpno = dr["EMP_NO"].ToString().Trim();                                     
                                    DataRow[] drselect = dtFreefield.Select("EMP_NO = '" + sEmpno + "'");
                                    if (drselect.Length > 0)
                                    {
                                        if (drselect[0]["CHAR1"].ToString().Trim() == string.Empty)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            dr["FF_EMPNO"] = drselect[0]["CHAR1"].ToString().Trim();
                                        }
                                    }
                                }
                            }
                        }
                        // Ensures callers always find the column, including when the
                        // customized-company block did not run.
                        if (!dtLoadTable.Columns.Contains("FF_EMPNO"))
                            dtLoadTable.Columns.Add("FF_EMPNO", typeof(string));
                        dsTable.Tables.Add(dtLoadTable);
                    }
                }
                else
                {
                    dtLoadTable = empdal.LoadEmpNoAndNameForEmailPayslip(groupby, filterby, company, period, query, zo);
                    // Personal email replacement runs before password generation, and each call
                    // returns the table that replaces the previous one, so the password step sees
                    // the replaced emails.
                    if (accesstoken.EmsApprovalEmail == "send_to_personal")
                        dtLoadTable = empdal.ReplacePersonalEmail(dtLoadTable, query.UQuery, zo);
                    if (isNewPasswordFormat == "1")
                        dtLoadTable = empdal.GetPasswordByDobAndNric(dtLoadTable, query.UQuery, zo);
                    if (accesstoken.Customize_Company.ToUpper().Trim() == "G3JANEST" || accesstoken.Customize_Company.ToUpper().Trim() == "STE")
                    {
                        dtLoadTable.Columns.Add("FF_EMPNO", typeof(string));
                        if (dtLoadTable != null && dtLoadTable.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtLoadTable.Rows)
                            {
                                string sEmpno = string.Empty;
                                if (dtLoadTable.Columns.Contains("CODE"))
                                    sEmpno = dr["CODE"].ToString().Trim();
                                else if (dtLoadTable.Columns.Contains("EMPCODE"))
                                    sEmpno = dr["EMPCODE"].ToString().Trim();
                                else
                                    sEmpno = dr["EMP_NO"].ToString().Trim(); 
                                // Same lookup as the IRAS path: CODE, then EMPCODE, then EMP_NO
                                // decides which value is matched against the free-field EMP_NO.
                                DataRow[] drselect = dtFreefield.Select("EMP_NO = '" + sEmpno + "'");
                                if (drselect.Length > 0)
                                {
                                    if (drselect[0]["CHAR1"].ToString().Trim() == string.Empty)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        dr["FF_EMPNO"] = drselect[0]["CHAR1"].ToString().Trim();
                                    }
                                }
                            }
                        }
                    }
                    if (!dtLoadTable.Columns.Contains("FF_EMPNO"))
                        dtLoadTable.Columns.Add("FF_EMPNO", typeof(string));
                    dsTable.Tables.Add(dtLoadTable);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return dsTable;
        }
        /// <summary>
        /// Joins the trimmed code values into one string, each followed by ',' (e.g. A and B give
        /// A','B','), and hands it to the DAL as a Code. The DAL builds an exclude subquery when
        /// query.IsBoolean is true and an include subquery otherwise. An empty list passes an empty
        /// string, and no connection is opened here.
        /// </summary>
        public string GetSubQueryByCategoryAndColumnName(Category category, Query query, List<Code> listcode)
        {
            EmployeeDAL empdal = new EmployeeDAL();
            string listofcode = string.Empty;
            try
            {
                for (int i = 0; i < listcode.Count; i++)
                {
                    listofcode = listofcode + listcode[i].Value.Trim() + "','";
                }
                Code code = new Code();
                code.Value = listofcode;
                if (query.IsBoolean)
                {
                    listofcode = empdal.GenerateSubQueryFromAdHocQueryExclude(category, code);
                }
                else
                {
                    listofcode = empdal.GenerateSubQueryFromAdHocQueryInclude(category, code);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;
            }
            return listofcode;
        }
        /// <summary>
        /// Stores a payslip password for each entry, where No holds the employee number and EmpName
        /// the plain password, and adds one AUDITMAIN row per employee. Returns 0 on success; a
        /// failure is rethrown after any rollback.
        /// </summary>
        public int UpdateEpassbyCodeList(List<EmpNoAndEmpName> emplist, Period obj, AccessToken accesstoken)
        {
            int iRet = 0;
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            List<Employee> listemp = new List<Employee>();
            bool newConn = false;
            AuditDAL auditdal = new AuditDAL();

            try
            {

                // A transaction is begun only when this method opens the connection, and commit
                // and rollback below are limited to that same case; with zo already set, no
                // transaction is started or ended here.
                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                    zo.TransBegin();
                }

                zo.IsEncrypt = accesstoken.IsEncrypt;
                DataTable dtAudit = auditdal.CreateAuditTable(zo);
                string epass = string.Empty;
                string empno = string.Empty;
                for (int i = 0; i < emplist.Count; i++)
                {
                    empno = emplist[i].No;
                    epass = emplist[i].EmpName;
                    string sourceepass = epass;
                    // The first entry's settings choose the mode for every entry: PwdEncrypt 1
                    // uses RijndaelEncrypt, IsEncryptEpass or PwdEncrypt 2 uses
                    // EncryptUtil.AesEncrypt, anything else stores the value as given. A non-empty
                    // result shorter than 15 characters is replaced by the original text.
                    // LoadCodeAndNameAndEPassbyCode only decrypts values longer than 15
                    // characters.
                    if (emplist[0].PwdEncrypt == "1")
                    {
                        RijndaelEncrypt encrypt = new RijndaelEncrypt();
                        epass = encrypt.Encrypting(epass);
                    }
                    else if (emplist[0].IsEncryptEpass || emplist[0].PwdEncrypt == "2")
                    {
                        epass = EncryptUtil.AesEncrypt(epass);
                    }
                    if (epass != string.Empty)
                    {
                        if (epass.Length < 15)
                        {
                            epass = sourceepass;
                        }
                    }
                    empdal.UpdateEpassbyCode(epass, empno, zo);

                    //  Audit Trail
                    DataRow drAuditMain = dtAudit.NewRow();
                    drAuditMain["TABLENAME"] = "EMPLOYEE";
                    drAuditMain["FIELDNAME"] = "Payslip Password";
                    // NEW_VALUE is filled only when IsEncrypt is not T. An ID of -999 on the first
                    // entry labels every audit row as an update, any other ID as a reset.
                    if (zo.IsEncrypt != "T")
                        drAuditMain["NEW_VALUE"] = emplist[0].ID == -999 ? "Update Password" : "Reset Password";
                    drAuditMain["USERID"] = accesstoken.User.UserID;
                    drAuditMain["TRANSTAMP"] = DateTime.Now;
                    drAuditMain["EMP_NO"] = empno;
                    drAuditMain["OP"] = emplist[0].ID == -999 ? "Update Password" : "Reset";
                    drAuditMain["PERIOD"] = obj.Value;
                    drAuditMain["CYCLE"] = obj.sCycle;
                    dtAudit.Rows.Add(drAuditMain);

                }

                //  Audit Trail
                if (dtAudit != null && dtAudit.Rows.Count > 0)
                {

                    // The bulk copy runs on zo's connection and transaction, so audit rows commit
                    // or roll back with the password updates when this method owns the
                    // transaction. CheckConstraints and FireTriggers keep the checks and triggers
                    // that SqlBulkCopy otherwise skips. Columns map by identical name, so every
                    // CreateAuditTable column must exist in AUDITMAIN.
                    SqlBulkCopy bulkCopyTranx = new SqlBulkCopy((SqlConnection)zo.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)zo.dbTrans);
                    bulkCopyTranx.DestinationTableName = "AUDITMAIN";

                    foreach (var column in dtAudit.Columns)
                        bulkCopyTranx.ColumnMappings.Add(column.ToString(), column.ToString());

                    // write the data in the "dataTable"
                    bulkCopyTranx.WriteToServer(dtAudit);
                    bulkCopyTranx.Close();
                }

                if (newConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rollback applies only to a transaction started here, before the exception
                // propagates to the caller.
                iRet = 1;
                if (newConn)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return iRet;
        }
        /// <summary>
        /// Loads code, name and stored password for the employees listed by mNo and decrypts the
        /// passwords for export. splitSQLParam turns the number list into parallel lists of
        /// subquery text and parameter dictionaries, one pair per chunk, and each chunk's result is
        /// merged into one table.
        /// </summary>
        public DataSet LoadCodeAndNameAndEPassbyCode(List<ReportUtility> reportutillist, AccessToken accesstoken)
        {
            DbToken sDBUtil = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            DataSet dsEmployee = new DataSet();
            bool newConn = false;
            try
            {

                if (zo == null)
                {
                    newConn = true;
                    OpenDB(sDBUtil);
                }

                List<string> no = new List<string>();
                for (int i = 0; i < reportutillist.Count; i++)
                {
                    no.Add(reportutillist[i].mNo);
                }

                Tuple<List<string>, List<Dictionary<string, object>>> splitResult = splitSQLParam(no, "EMP_NO");
                var splitParamSub = splitResult.Item1;
                var splitParamSqlParam = splitResult.Item2;
                DataTable dtEmployee = new DataTable();
                for (int i = 0; i < splitParamSub.Count; i++)
                {
                    DataTable dtTempEmployee = new DataTable();
                    dtTempEmployee = empdal.LoadCodeAndNameAndEPassbyCode(splitParamSub[i], splitParamSqlParam[i], zo);
                    dtEmployee.Merge(dtTempEmployee);
                }
                // decrypt for export excel
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEmployee.Rows.Count; i++)
                    {
                        string epass = dtEmployee.Rows[i]["E_PASS"].ToString().Trim();
                        // Values of 15 characters or fewer are returned as stored. Longer ones are
                        // decrypted in the mode set by the first report entry: PwdEncrypt 1 for
                        // Rijndael, IsEncrypt or PwdEncrypt 2 for AES. AcceptChanges after each
                        // decrypted row leaves no pending changes in the returned table.
                        if (epass != null && epass.Length > 15)
                        {
                            if (reportutillist[0].PwdEncrypt == "1")
                            {
                                RijndaelEncrypt encrypt = new RijndaelEncrypt();
                                dtEmployee.Rows[i]["E_PASS"] = encrypt.Decrypting(dtEmployee.Rows[i]["E_PASS"].ToString().Trim());
                            }
                            else if (reportutillist[0].IsEncrypt || reportutillist[0].PwdEncrypt == "2")
                            {
                                dtEmployee.Rows[i]["E_PASS"] = EncryptUtil.AesDecrypt(dtEmployee.Rows[i]["E_PASS"].ToString().Trim());
                            }
                            dtEmployee.AcceptChanges();
                        }
                    }
                }
                dsEmployee.Tables.Add(dtEmployee);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;

                if (newConn)
                {
                    CloseDB();
                }
            }
            return dsEmployee;
        }
    }
}
