/*
 * Business-layer methods for employees: listing, rates, calendars, pay-group and weekly-setting
 * changes, and the miscellaneous employee record. Every instance method follows one pattern: build
 * a DbToken from the access token, call OpenDB only when zo is null, delegate to DAL classes, and
 * call CloseDB in finally only if this call opened it. Writing methods also call zo.TransBegin,
 * TransCommit and TransRollback only in that case. Once zo is set, nested calls such as
 * InsertAuditCalendar skip their own OpenDB and commit, so the outer method's commit or rollback
 * covers their work. Sorting is a static helper that ranks payroll rows through an added integer
 * column.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL :  BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Thin pass-through to EmployeeDAL.GetNSPEmployee; the returned DataTable is whatever the
        /// DAL builds for the period and employee list.
        /// </summary>
        public DataTable GetNSPEmployee(Period period, List<Employee> emplst, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            // isOpenDb records whether this call opened zo, so the finally block closes only what
            // this method opened and leaves a caller's zo open.
            bool isOpenDb = false;
            if (zo == null)
            {
                isOpenDb = true;
                this.OpenDB(dbToken);
            }
            try
            {
                EmployeeDAL d = new EmployeeDAL();
                
                return d.GetNSPEmployee(period, emplst , zo);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
        }
        /// <summary>
        /// Adds an INTSORT rank to every row from TRANSTYPE and PAYCODE_SORT, then returns a new
        /// table sorted ascending by INTSORT and then the two given columns. dt itself keeps the
        /// added column and its original row order.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SecondSortColumn, string ThirdSortColumn)
        {
            // Ranks run from 1000 to 1017 in display order; rows sharing a rank are ordered only
            // by the second and third columns.
            int PayCodeSortID_BASIC = 1000;
            int PayCodeSortID_NPL = 1001;
            int PayCodeSortID_ABSENT = 1002;
            int PayCodeSortID_MAIN = 1003;
            int PayCodeSortID_SHIFT = 1004;
            int PayCodeSortID_REST = 1005;
            int PayCodeSortID_ALLOW_POS = 1006;
            int PayCodeSortID_ALLOW_NEG = 1007;
            int PayCodeSortID_GROSS_WG = 1008;
            int PayCodeSortID_CPFAW_WG = 1009;
            int PayCodeSortID_CPFEMP = 1011;
            // 11012 is larger than every other rank here, so NETT_WAGE rows sort after all other
            // ranked rows, including ACTUAL_AW_PAID at 1017.
            int PayCodeSortID_NETT_PAY = 11012;
            int PayCodeSortID_SDF = 1013;
            int PayCodeSortID_FWL = 1014;
            int PayCodeSortID_CPFOW_WG = 1015;
            int PayCodeSortID_CPFAW_WG2 = 1016;
            int PayCodeSortID_AW_PAID = 1017;

            // Removing any existing INTSORT column first lets the same table be sorted again
            // without Add failing on a duplicate column name.
            if (dt.Columns.Contains("INTSORT"))
                dt.Columns.Remove("INTSORT");

            dt.Columns.Add("INTSORT", typeof(System.Int32));


            for (int idx = 0; idx < dt.Rows.Count; idx++)
            {
                DataRow Row = dt.Rows[idx];
                
                // Values are trimmed before matching, so padded codes such as "WAGES  " still
                // match; matching is case-sensitive.
                switch (Row["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        
                        // A WAGES row whose PAYCODE_SORT matches none of these cases gets no
                        // assignment, so its INTSORT stays DBNull rather than 0.
                        switch (Row["PAYCODE_SORT"].ToString().Trim())
                        {
                            case ("BASIC"):
                                Row["INTSORT"] = PayCodeSortID_BASIC;
                                break;

                            case ("NETT_WAGE"):
                                Row["INTSORT"] = PayCodeSortID_NETT_PAY;
                                break;

                            case ("GROSS_WAGE"):
                                Row["INTSORT"] = PayCodeSortID_GROSS_WG;
                                break;

                            case ("CPFEMP"):
                                Row["INTSORT"] = PayCodeSortID_CPFEMP;
                                break;

                            case ("CPF_WAGE"):
                                Row["INTSORT"] = PayCodeSortID_CPFAW_WG;
                                break;


                            case ("SDF"):
                                Row["INTSORT"] = PayCodeSortID_SDF;
                                break;

                            case ("FWL"):
                                Row["INTSORT"] = PayCodeSortID_FWL;
                                break;
                            case ("RESTAMT"):
                                Row["INTSORT"] = PayCodeSortID_REST;
                                break;
                        }

                        break;

                    // NPL_DAY and NPL_HOUR share rank 1001, and RESTDAY below shares 1005 with the
                    // RESTAMT wage code, so those rows interleave by the secondary columns.
                    case "NPL_DAY":
                        Row["INTSORT"] = PayCodeSortID_NPL;
                        break;
                    
                    case "NPL_HOUR":
                        Row["INTSORT"] = PayCodeSortID_NPL;
                        break;
                    case "ABSENT":
                        Row["INTSORT"] = PayCodeSortID_ABSENT;
                        break;

                    case "OVERTIME":
                        Row["INTSORT"] = PayCodeSortID_MAIN;
                        break;

                    case "SHIFT":
                        Row["INTSORT"] = PayCodeSortID_SHIFT;
                        break;

                    case "RESTDAY":
                        Row["INTSORT"] =  PayCodeSortID_REST;
                        break;

                    case "ALLOW":

                        // The sign of AMT_EE splits allowances: "12.50" gives 1006, while "0" or
                        // "-5" gives 1007. An empty AMT_EE makes decimal.Parse throw, which ends
                        // the whole sort.
                        if (decimal.Parse(Row["AMT_EE"].ToString()) > 0)
                            Row["INTSORT"] = PayCodeSortID_ALLOW_POS;
                        else
                            Row["INTSORT"] = PayCodeSortID_ALLOW_NEG;
                        break;

                    default:
                        // Any other TRANSTYPE is ranked by PAYCODE_SORT alone; unmatched codes
                        // fall to 0 and sort before every ranked row.
                        switch (Row["PAYCODE_SORT"].ToString().Trim())
                        {
                            case ("CPFOWWAGE"):
                                Row["INTSORT"] = PayCodeSortID_CPFOW_WG;
                                break;

                            case ("CPFAWWAGE"):
                                Row["INTSORT"] = PayCodeSortID_CPFAW_WG2;
                                break;

                            case ("ACTUAL_AW_PAID"):
                                Row["INTSORT"] = PayCodeSortID_AW_PAID;
                                break;

                            default:
                                Row["INTSORT"] = 0;
                                break;
                        }

                        break;

                }
              }

            DataView dataView = new DataView(dt);
            // The column names are inserted as given into the DataView sort expression, so they
            // must be existing column names of dt.
            dataView.Sort = "INTSORT" + "," + SecondSortColumn + "," + ThirdSortColumn;
            return dataView.ToTable();
        }

        /// <summary>
        /// Returns one EmpNoAndEmpName per row, trimmed; an empty result yields an empty list, not
        /// null.
        /// </summary>
        public List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            DataSet ds = new DataSet();
            List<EmpNoAndEmpName> listEmp = new List<EmpNoAndEmpName>();
            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                }

                // The DAL table is wrapped in a new DataSet, so Tables[0] below is always that
                // table.
                ds.Tables.Add(dal.LoadEmployeeCodeAndNamebyQueryandYear(query, period,zo));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    IDataReader rdr = ds.Tables[0].CreateDataReader();
                    while (rdr.Read())
                    {
                        EmpNoAndEmpName tempEmp = new EmpNoAndEmpName();
                        // A DBNull field leaves that property at its default, but the entry is
                        // still added, so the list keeps one entry per row.
                        if (rdr["EMP_NO"] != DBNull.Value)
                        {
                            tempEmp.No = rdr["EMP_NO"].ToString().Trim();
                        }
                        if (rdr["EMP_NAME"] != DBNull.Value)
                        {
                            tempEmp.EmpName = rdr["EMP_NAME"].ToString().Trim();
                        }

                        listEmp.Add(tempEmp);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;
                period = null;
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
            return listEmp;
        }
        /// <summary>
        /// Returns a rate for the employee: from the department salary table when BatchNo is set,
        /// otherwise from the latest progression record. It returns 0 when nothing is found.
        /// </summary>
        public double GetLatestSalaryByEmpNo(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL dal = new EmployeeProgressionDAL();
            CasualDAL casdal = new CasualDAL();
            DataSet ds = new DataSet();    
            bool isOpenDb = false;
            double hourlyrate = 0;
            if (zo == null)
            {
                isOpenDb = true;
                this.OpenDB(dbToken);
            }
            try
            {
                // A null BatchNo also differs from string.Empty and so takes this branch; only an
                // exact empty string goes to the progression lookup.
                if (obj.BatchNo != string.Empty)
                {
                    DataTable dt = casdal.GetDepartmentSalaryByEmpNoAndDepartment(obj.No,obj.Department.Value,zo);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        hourlyrate = dt.Rows[0]["HR_RATE"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["HR_RATE"]);
                    }

                }
                else
                    hourlyrate = dal.GetLatesSalaryByEmpNo(obj,zo);
                  
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
            return hourlyrate;
        }

        /// <summary>
        /// Maps each calendar row to a Calendar holding its trimmed WORKCODE and DATE; no rows
        /// gives an empty list.
        /// </summary>
        public List<Calendar> LoadEmployeeCalendar(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCalendarDAL dal = new EmployeeCalendarDAL();
            List<Calendar> listcldr = new List<Calendar>();
            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                }
                DataTable dt = dal.GetEmployeeCalendar(obj,zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    IDataReader rdr = dt.CreateDataReader();
                    while (rdr.Read())
                    {
                        Calendar tempcldr = new Calendar();
                        if (rdr["WORKCODE"] != DBNull.Value)
                        {
                            tempcldr.WorkCode = rdr["WORKCODE"].ToString().Trim();
                        }
                        if (rdr["DATE"] != DBNull.Value)
                        {
                            // A whitespace-only DATE gives new DateTime() (January 1 of year 1),
                            // while DBNull leaves Date as the Calendar constructor set it.
                            tempcldr.Date = ((rdr["DATE"].ToString().Trim() != "") ? Convert.ToDateTime(rdr["DATE"]) : new DateTime());
                        }

                        listcldr.Add(tempcldr);
                    }
                }
               

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
            return listcldr;
        }

        /// <summary>
        /// Moves the employee from oldpg to obj.PayGroup: it removes the old pay-group details,
        /// generates the new ones, and reloads the new master. It then updates the employee and
        /// latest progression rows, rebuilds the calendar and writes a "CPG" audit, all under one
        /// commit when this call opened zo.
        /// </summary>
        public void ChangeEmployeePayGroup(Employee obj, PayGroup oldpg, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isOpenDb = false;
            PayGroup pg = new PayGroup();
            
            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeProgressionDAL empprogdal = new EmployeeProgressionDAL();
            EmployeeCalendarDAL empcalendardal = new EmployeeCalendarDAL();
            Employee temp = new Employee();
            try
            {
                // TransBegin runs only when this call opened zo; with a caller's zo, committing or
                // rolling back is left to the caller.
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();
                }

                string isEmsApproval = accesstoken.EmsApproval;

                DataSet dsExisting = new DataSet();
                SearchBy searchby = new SearchBy();
                List<SearchBy> listsearchby = new List<SearchBy>();
                DataTable dtAudit = new DataTable();
                bool isemployeelsttbl = false;


                // With approval on, the existing data is captured before any change, so the
                // snapshot reflects the pre-change rows when it is passed to
                // ProcessAuditForApprovalStandard at the end.
                if (isEmsApproval == "Y")
                {
                    searchby.ColumnName = "EMP_NO";
                    searchby.ColumnValue = obj.No.ToString();
                    searchby.TableName = "EMPLOYEE";
                    listsearchby.Add(searchby);

                    dsExisting = this.GetExistingDataByAuditSetting(obj.No, "Calendar", accesstoken.User.Role, listsearchby, ref dtAudit, ref isemployeelsttbl, zo);
                }

                PayGroupBAL paygroupbal = new PayGroupBAL(zo);
              
                // Deleting the old pay group comes before generating the new one; the PayGroupBAL
                // is built on the same zo, so both steps join this transaction.
                paygroupbal.DeleteEmployeePayGroup(oldpg, accesstoken);
                paygroupbal.GenerateEmployeePayGroupDetails(obj.PayGroup, accesstoken);
                // Code and year are the lookup keys; LoadPayGroupMasterByPayGroupAndYear fills the
                // rest of pg through ref.
                pg.Code = obj.PayGroup.Code;
                pg.Period.Year = obj.PayGroup.Period.Year;
                paygroupbal.LoadPayGroupMasterByPayGroupAndYear(ref pg, accesstoken); 

                

                // temp carries only the reloaded master's formulas, work figures and date range
                // plus the employee number. It is used both for UpdateEmployeePayGroup and as the
                // key for the calendar check below.
                temp.PayGroup.Code = pg.Code;
                temp.PayGroup.DailyRateFormula = pg.DailyRateFormula;
                temp.PayGroup.NplFormula = pg.NplFormula;
                temp.PayGroup.HourWorkPerYear = pg.HourWorkPerYear;
                temp.PayGroup.DayWorkPerWeek = pg.DayWorkPerWeek;
                temp.No = obj.No;
                temp.PayGroup.StartDate = pg.StartDate;
                temp.PayGroup.EndDate = pg.EndDate;

                empdal.UpdateEmployeePayGroup(temp, zo);

                // The last progression ID is stored on obj so UpdatePayGroupByID targets only the
                // employee's latest progression row.
                int id = empprogdal.GetLastIDByEmpNo(obj,zo);
                obj.Progression.AutoID = id;
                obj.PayGroup.Code = pg.Code;

                empprogdal.UpdatePayGroupByID(obj,zo);
                // This flag is set before the calendar step so GenerateEmployeeCalendar sees the
                // pay-group change on obj.
                obj.IsChangePayGroup = true;

                // If the new pay group already has working-calendar rows in its StartDate to
                // EndDate range, the employee calendar is updated from them. Otherwise it is
                // generated from obj.
                DataTable dtOldCalendar = empcalendardal.LoadEmpCldByFromToTemp(temp.PayGroup.Code, temp.PayGroup.StartDate, temp.PayGroup.EndDate, zo);
                if (dtOldCalendar != null && dtOldCalendar.Rows.Count > 0)
                {
                    empcalendardal.UpdateEmployeeCalendarFromWorkingCalendar(temp, zo);
                }
                else
                {
                    GenerateEmployeeCalendar(obj, accesstoken);
                }
 
                // Runs with zo already set, so InsertAuditCalendar neither opens nor commits and
                // its insert is part of this transaction.
                InsertAuditCalendar(obj, "CPG", accesstoken,dbToken);

                if (isEmsApproval == "Y")
                {    
                    ProcessAuditForApprovalStandard(dsExisting, dtAudit, listsearchby, obj.No, "Calendar", false, accesstoken.User.UserID, isemployeelsttbl, accesstoken.IsEmsApprovalAdmin, zo);
                }
                 

                if (isOpenDb==true)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Rollback happens only when this call began the transaction; the exception is
                // rethrown in both cases.
                if (isOpenDb == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
                        
        }

        /// <summary>
        /// Writes each supplied pay-group detail, flags obj as changed, regenerates the employee
        /// calendar and writes a "CWS" audit, committing once if this call opened zo.
        /// </summary>
        public void ChangeWeeklySetting(Employee obj,List<PayGroup> listPg, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isOpenDb = false;
            PayGroup pg = new PayGroup();
         
            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeProgressionDAL empprogdal = new EmployeeProgressionDAL();
            EmployeePaygroupDetailDAL emppaygroupdetaildal = new EmployeePaygroupDetailDAL();
            Employee temp = new Employee();
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();
                }
                PayGroupBAL paygroupbal = new PayGroupBAL(zo);

                // An empty listPg updates nothing, but the calendar is still regenerated and
                // audited below.
                for (int i = 0; i < listPg.Count; i++)
                {
                    emppaygroupdetaildal.UpdateEmployeePayGroupDetailsByID(listPg[i],zo);
                }
               
                
                // Both flags are set before GenerateEmployeeCalendar reads obj.
                obj.IsChangeEmpWeekly = true;
                obj.IsChangePayGroup = true;
              
                GenerateEmployeeCalendar(obj, accesstoken);
                InsertAuditCalendar(obj, "CWS", accesstoken, dbToken);

                if (isOpenDb == true)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isOpenDb == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }

        }

        /// <summary>
        /// Updates each calendar entry by its ID and writes one "CCS" audit for the first entry's
        /// employee.
        /// </summary>
        public void ChangeCalendarSetting(List<Calendar> listcld, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isOpenDb = false;
            PayGroup pg = new PayGroup();

            EmployeeCalendarDAL empcalendardal = new EmployeeCalendarDAL();
           
            Employee obj = new Employee();
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();
                }
                PayGroupBAL paygroupbal = new PayGroupBAL(zo);

                
                // Each UpdateCalendarByID runs on the same zo, so with a transaction begun here a
                // failure on any entry rolls back all earlier entries.
                for (int i = 0; i < listcld.Count; i++)
                {
                    empcalendardal.UpdateCalendarByID(listcld[i],zo);
                }

                // The audit uses listcld[0].Employee only; an empty list throws
                // ArgumentOutOfRangeException here, after no updates, and the catch rolls back if
                // this call began the transaction.
                InsertAuditCalendar(listcld[0].Employee, "CCS", accesstoken ,dbToken);

                if (isOpenDb == true)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isOpenDb == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }

        }

        /// <summary>
        /// Writes one audit row for an employee-calendar change. When called inside another
        /// method's open zo it joins that work; on its own it opens, begins, commits and closes.
        /// </summary>
        public void InsertAuditCalendar(Employee obj,string updatetype , AccessToken accesstoken, DbToken dbToken)
        {
            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }
                // IsEncrypt is set from the token whether or not this call opened zo, so a
                // caller's zo also gets the token's setting.
                if (zo != null)  zo.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auddl = new AuditDAL();
                Audit aud = new Audit();
                // Only the "CPG" update type copies obj.NewValue and obj.OldValue into the audit;
                // other types leave them unset.
                if (updatetype == "CPG")
                {
                    aud.NewValue = obj.NewValue;
                    aud.OldValue = obj.OldValue;
                }

                int ID = 0;

                // For one specific company code, a header row with STATUS 'P' is written first and
                // its ID is returned through ref. For every other company ID stays 0.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader auditMainHeader = new AuditMainHeader();
                    auditMainHeader.EMP_NO = obj.No;
                    auditMainHeader.STATUS = 'P';

                    auddl.UpdateAndReturnID(auditMainHeader, ref ID, zo);
                }

                aud.Operation = "UPDATE";
                aud.Description = "Calendar";
                aud.TranStamp = System.DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Empno = obj.No;
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.Code;
                aud.Otherdesciption = obj.AuditCalendar;
                // TransID links the audit row to the header ID from above, or is 0 when no header
                // was written.
                aud.TransID = ID;
                aud.TableName = "EMP_CLD";
                aud.FieldName = "EMP_CLD";

                // The audit row names table and field EMP_CLD, carries the current local time and
                // the user from the token, and takes period, cycle and AuditCalendar text from
                // obj.
                auddl.InsertWithEmpNo(aud,zo,false);

                if (isOpenDb == true)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isOpenDb == true)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns true when the DAL count for the pay group over the date range is above zero; no
        /// row returned gives false.
        /// </summary>
        public bool IsWorkingCalendar(string PayGroup,DateTime FromDate,DateTime ToDate, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCalendarDAL empcalendardal = new EmployeeCalendarDAL();
            bool isWk = false;

            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                }
                DataTable dt = empcalendardal.GetCountByPayGroupAndFromToDate(PayGroup,FromDate,ToDate,zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The count is read from a column named ID in the first row; only a value
                    // above 0 sets isWk.
                    if (Convert.ToInt32(dt.Rows[0]["ID"]) > 0) isWk = true;
                   

                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empcalendardal = null;
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
            return isWk;
        }
        /// <summary>
        /// Fills obj in place from its misc record and its profile, then returns the same instance.
        /// </summary>
        public Employee LoadEmpMiscByEmpNo(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpMiscDAL empmiscdal = new EmpMiscDAL();
            DataTable dt = new DataTable();
            PayPara1DAL paypara1dal = new PayPara1DAL();
            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                }
                // CheckAndInsert is keyed by obj.No and runs before the load, which is keyed by
                // obj.EmpMisc.
                empmiscdal.CheckAndInsert(obj.No,zo);

                dt = empmiscdal.LoadEmpMiscByEmpNo(obj.EmpMisc,zo);

                // Each row overwrites the same obj fields, so with several rows the last one wins;
                // DBNull columns leave whatever obj already held.
                if (dt.Rows.Count > 0)
                {
                    IDataReader rdr = dt.CreateDataReader();
                    while (rdr.Read())
                    {
                        if (rdr["VOLNTRY_DESC"] != DBNull.Value) { obj.VOLNTRY_DESC = rdr["VOLNTRY_DESC"].ToString().Trim(); }
                        if (rdr["CATEGORY"] != DBNull.Value) { obj.CATEGORY = rdr["CATEGORY"].ToString().Trim(); }
                        if (rdr["NK_NO"] != DBNull.Value) { obj.Nk_no = rdr["NK_NO"].ToString().Trim(); }
                        if (rdr["FUND_CLASS"] != DBNull.Value) { obj.Fund_class = rdr["FUND_CLASS"].ToString().Trim(); }
                        if (rdr["IS_SOCSO_OLD"] != DBNull.Value) { obj.IS_SOCSO_OLD = rdr["IS_SOCSO_OLD"].ToString().Trim(); }
                        if (rdr["ER_VOLNTRY_FUND"] != DBNull.Value) { obj.ER_VOLNTRY_FUND = rdr["ER_VOLNTRY_FUND"].ToString().Trim(); }
                        if (rdr["EE_VOLNTRY_FUND"] != DBNull.Value) { obj.EE_VOLNTRY_FUND = rdr["EE_VOLNTRY_FUND"].ToString().Trim(); }
                        // Numeric and date fields are converted from their trimmed string form, so
                        // the conversions follow the current culture's number and date formats.
                        if (rdr["SERVICE_POINT"] != DBNull.Value) { obj.SERVICE_POINT = Convert.ToDouble(rdr["SERVICE_POINT"].ToString().Trim()); }
                        if (rdr["SERVICE_CODE"] != DBNull.Value) { obj.SERVICE_CODE = rdr["SERVICE_CODE"].ToString().Trim(); }
                        if (rdr["CORPID"] != DBNull.Value) { obj.CORPID = rdr["CORPID"].ToString().Trim(); }
                        if (rdr["POINT_AMT"] != DBNull.Value) { obj.POINT_AMT = Convert.ToDouble(rdr["POINT_AMT"].ToString().Trim()); }
                        if (rdr["TOTAL_SERVAMT"] != DBNull.Value) { obj.TOTAL_SERVAMT = Convert.ToDouble(rdr["TOTAL_SERVAMT"].ToString().Trim()); }
                        if (rdr["SVS_PERIOD"] != DBNull.Value) { obj.SVS_PERIOD = rdr["SVS_PERIOD"].ToString().Trim(); }
                        if (rdr["SVS_PERCENT"] != DBNull.Value) { obj.SVS_PERCENT = rdr["SVS_PERCENT"].ToString().Trim(); }
                        if (rdr["CVP_SCHEME"] != DBNull.Value) { obj.CVP_SCHEME = rdr["CVP_SCHEME"].ToString().Trim(); }
                        if (rdr["INC_DATE"] != DBNull.Value) { obj.INC_DATE = Convert.ToDateTime(rdr["INC_DATE"].ToString().Trim()); }
                        if (rdr["UNION_JOIN"] != DBNull.Value) { obj.Employment.UNION_JOIN = Convert.ToDateTime(rdr["UNION_JOIN"].ToString().Trim()); }
                        if (rdr["UNION_LEFT"] != DBNull.Value) { obj.Employment.UNION_LEFT = Convert.ToDateTime(rdr["UNION_LEFT"].ToString().Trim()); }
                        if (rdr["NO_SDF"] != DBNull.Value) { obj.EmpMisc.No_sdf = rdr["NO_SDF"].ToString().Trim(); }
                        if (rdr["LOCATION_CODE"] != DBNull.Value) { obj.LocationCode.Value = rdr["LOCATION_CODE"].ToString().Trim(); }
                        if (rdr["BRANCH_CODE"] != DBNull.Value) { obj.Branch.Value = rdr["BRANCH_CODE"].ToString().Trim(); }

                        if (rdr["LEVYDESC"] != DBNull.Value) { obj.Old_fund_Desc = rdr["LEVYDESC"].ToString().Trim(); }                       

                    }
                }

                // Profile lookup is keyed by obj.ProfileCode; only the first row's OEA_IRA is
                // used, and no rows leaves FundInitial unchanged.
                Profile aProf = new Profile();
                DataTable dtprof = new DataTable();
                aProf.Code = obj.ProfileCode;
                dtprof = paypara1dal.LoadAllProfileByProfileCode(aProf,zo);
                if (dtprof != null && dtprof.Rows.Count > 0)
                {
                    obj.FundInitial = dtprof.Rows[0]["OEA_IRA"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
            }
            return obj;
        }
        /// <summary>
        /// Saves the misc edits across the employee, employment and misc tables, writing audits
        /// first from obj compared with oldobj, and commits once when this call opened zo.
        /// </summary>
        public void SaveEmpMisc(Employee obj,Employee oldobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            EmploymentDAL emplydal = new EmploymentDAL();
            EmpMiscDAL empmiscdal = new EmpMiscDAL();
            bool isOpenDb = false;
            try
            {
                if (zo == null)
                {
                    isOpenDb = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();
                }
                string isEmsApproval = accesstoken.EmsApproval;

                DataSet dsExisting = new DataSet();
                SearchBy searchby = new SearchBy();
                List<SearchBy> listsearchby = new List<SearchBy>();
                DataTable dtAudit = new DataTable();
                bool isemployeelsttbl = false;


                // With approval on, the existing data is captured before the audits and updates
                // run, so it holds the pre-save state.
                if (isEmsApproval == "Y")
                {
                    searchby.ColumnName = "EMP_NO";
                    searchby.ColumnValue = obj.No.ToString();
                    searchby.TableName = "EMPLOYEE";
                    listsearchby.Add(searchby);

                    dsExisting = this.GetExistingDataByAuditSetting(obj.No, "Misc", accesstoken.User.Role, listsearchby, ref dtAudit, ref isemployeelsttbl, zo);
                }


                // Both audit calls receive the new and old values and run on the already-open zo,
                // before the three table updates below.
                AuditUpdateEmpMisc(obj, oldobj, accesstoken, dbToken);
                AuditUpdateEmpMiscNoSdf(obj.EmpMisc, oldobj.EmpMisc, accesstoken, dbToken);                
                // Each update takes its own slice of obj: the employee itself, obj.Employment and
                // obj.EmpMisc.
                empdal.UpdateEmpMiscEmployeeData(obj, zo);
                emplydal.UpdateEmpMiscEmploymentData(obj.Employment, zo);              
                empmiscdal.UpdateEmpMisc(obj.EmpMisc, zo);

                // Approval processing runs after all updates, using the snapshot taken at the
                // start of this method.
                if (isEmsApproval == "Y")
                {
                    ProcessAuditForApprovalStandard(dsExisting, dtAudit, listsearchby, obj.No, "Misc", false, accesstoken.User.UserID, isemployeelsttbl, accesstoken.IsEmsApprovalAdmin, zo);
                }

                // Commit only when this call began the transaction; with a caller's zo the caller
                // decides.
                if (isOpenDb == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOpenDb == true)
                {
                    this.CloseDB();
                }
                empdal = null;
                emplydal = null;
                empmiscdal = null;
            }
        }
    }
}
