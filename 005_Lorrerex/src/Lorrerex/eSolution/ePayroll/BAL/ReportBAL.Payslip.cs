/*
 * Builds the data sets behind the payslip reports on the shared DbConnect field zo. Each method
 * opens zo only when it is still null, and none of them closes it. LoadPayslip pulls employee,
 * middle-section, year-to-date and bank tables through EmployeeDAL. It then prunes and pads them
 * so that employees and their payslip lines agree, and adds sick-leave, pay-date and locale
 * details before returning the four named tables. CheckColumnsExist joins six field values from a
 * DAL query. LoadPayslipChecking_SG builds a two-table employee and Mid set and reports DAL errors
 * through reportUtil.Remarks instead of throwing.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL:BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        /// <summary>
        /// Returns either a one-table set named "Result" (when group allowances are found) or four
        /// tables in the order dtEmployee, dtMid, dtYTD, dtBank. Later steps rely on
        /// reportUtil.EmpNo being set from the employee table before Mid and YTD are loaded.
        /// </summary>
        public DataSet LoadPayslip(ReportUtility reportUtil, Period period, Cycle cycle,Query query, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool fConnectDB = false;
            ePayroll.DAL.EmployeeDAL employeeDAL = new ePayroll.DAL.EmployeeDAL();
            DataSet dtListing = new DataSet();
            DataTable Earning;
            DataTable GrpAlw;
            DataTable Emp;
            DataTable Mid;
            DataTable YTD;
            DataTable Bank;
            try
            {
                // zo is an instance field shared by every method of this class, so an already open
                // connection is reused as it stands.
                if (zo == null)
                {
                    fConnectDB = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // The encryption flag is copied on every call, even when the connection was
                // reused, so each DAL query below follows this token's setting.
                zo.IsEncrypt = accesstoken.IsEncrypt;

                Earning = new DataTable();
   
                // Any row returned here stops the build: the caller receives only this "Result"
                // table and no payslip tables.
                GrpAlw = employeeDAL.CheckGroupAlw(reportUtil, period, cycle, query, zo);
                if (GrpAlw.Rows.Count > 0)
                {
                    GrpAlw.TableName = "Result";
                    dtListing.Tables.Add(GrpAlw);
                    return dtListing;
                }

                // Collapses doubled quote separators in the cycle list, so "'',''" becomes "','".
                // The cycle-letter checks further down look for exactly "','" followed by a
                // letter.
                cycle.sCycle = cycle.sCycle.Replace("'',''", "','");

                //start EMP
                Emp = employeeDAL.loadPayslipEMP(reportUtil, period, cycle, query, zo, accesstoken);
                Emp.TableName = "dtEmployee";

                // Comma-joined list of the loaded employee codes, with no quotes around each code,
                // e.g. "E01,E02". The Mid, CYB, leave and bank loaders receive reportUtil after
                // this point.
                reportUtil.EmpNo = String.Join(",", Emp.AsEnumerable().Select(x => x.Field<string>("EMPCODE").ToString()).ToArray());
                //end EMP

                //start MID
                Mid = employeeDAL.loadPayslipMid(reportUtil, period, cycle, query, zo);

                //Get SALARY based on last month
                if (cycle.sCycle.Contains("','M") || cycle.sCycle.Contains("','B") || cycle.sCycle.Contains("','S"))
                {
                    // Basic-salary rows computed from Mid and Emp replace, per employee, whatever
                    // Mid already holds for that employee.
                    DataTable dtSalary = DistinctBasicSalary(reportUtil, period, cycle, query, zo, Mid, Emp);
      
                    if (dtSalary.Rows.Count > 0)
                    {
                        List<String> _empNo = dtSalary.AsEnumerable().Select(x => x["EMPCODE"].ToString()).Distinct().ToList();

                        if(_empNo.Count>0)
                        {
                            for(int i=0; i<_empNo.Count; i++)
                            {
                                // Every existing Mid row of an employee found in dtSalary is
                                // removed, so the merge below leaves that employee with only the
                                // dtSalary rows.
                                DataRow[] _deleteRow = Mid.Select("EMPCODE ='" + _empNo[i].ToString().Trim() + "'");

                                foreach (var row in _deleteRow)
                                {
                                    // Remove the row from the DataTable
                                    row.Delete();
                                }
                            }

                            // Commits the deletions so the deleted rows are gone before dtSalary
                            // is merged in.
                            Mid.AcceptChanges();
                        }              

                        Mid.Merge(dtSalary);
                    }
                }

                Mid.TableName = "dtMid";
                //end MID

                //PH/MY START
                //CHECK FOR EMP
                DataTable dtCopyEmp;
                dtCopyEmp = new DataTable();
                // Deletions are made on a copy, because Emp itself is being indexed by the loop
                // below.
                dtCopyEmp = Emp.Copy();

                if(Emp.Rows.Count >0) {

                    for (int i = 0; i < Emp.Rows.Count; i++)
                    {
                        string _empCode = Emp.Rows[i]["EMPCODE"].ToString().Trim();
                        // Counts the Mid rows checked before a match. It reaches Mid.Rows.Count
                        // only when the employee has no Mid row at all.
                        int _forBreak = 0;

                        if (Mid.Rows.Count > 0)
                        {
                            for(int z = 0; z < Mid.Rows.Count; z++)
                            {
                                string _empCodeMID = Mid.Rows[z]["EMPCODE"].ToString().Trim();

                                if(_empCode == _empCodeMID)
                                {
                                    break;
                                }
                                else
                                {
                                    _forBreak += 1;
                                }
                            }
                        }

                        // Example: Mid has 3 rows and the code appears in none of them, so
                        // _forBreak is 3 and the employee is dropped. A match at index 1 leaves
                        // _forBreak at 1 and the employee is kept. With an empty Mid, 0 equals 0
                        // and every employee is dropped.
                        if(_forBreak==Mid.Rows.Count)
                        {
                            List<DataRow> _deleteRow = dtCopyEmp.Select("EMPCODE='" + _empCode + "'").ToList();
                            _deleteRow.ForEach(x => x.Delete());
                            dtCopyEmp.AcceptChanges();
                        }
                    }
                }

                // Emp is replaced only when at least one employee was dropped. The copy keeps the
                // table name "dtEmployee".
                if (Emp.Rows.Count != dtCopyEmp.Rows.Count)
                {
                    Emp.Clear();
                    Emp = dtCopyEmp.Copy();
                }
                
                // When AddPHMY returns rows, they become the employee table in place of the
                // filtered Emp.
                DataTable PHMY = AddPHMY(reportUtil, period, cycle, query, zo, Mid, Emp);
                if(PHMY.Rows.Count > 0)
                {
                    Emp = null;
                    Emp = PHMY.Copy();
                    Emp.TableName = "dtEmployee";
                }
                //PH/MY END

                //start CYB YTD
                YTD = employeeDAL.loadPayslipCYB(reportUtil, period, cycle, query, zo, accesstoken);

                //employer epf special case for voluntary EPF
                if (accesstoken.Country == "MALAYSIA")
                {
                    if (reportUtil.isEPFVOL)
                    {
                        // Voluntary-EPF employer rows are added only for Malaysian tokens with
                        // isEPFVOL set.
                        YTD.Merge(employeeDAL.loadPayslipEmployerEPFVOLMY(reportUtil, period, cycle, query, zo));

                        // to move sick data and leave data to the back
                        DataTable dtTemp = YTD.Clone();
                        // Select returns an array, so rows can be deleted while looping over it.
                        // Annual Leave rows are moved first and Sick Leave rows second, and they
                        // are re-merged in that order.
                        foreach (DataRow row in YTD.Select("DESC = 'Annual Leave'"))
                        {
                            dtTemp.ImportRow(row);
                            row.Delete();
                        }
                        YTD.AcceptChanges();

                        foreach (DataRow row in YTD.Select("DESC = 'Sick Leave'"))
                        {
                            dtTemp.ImportRow(row);
                            row.Delete();
                        }
                        YTD.AcceptChanges();

                        YTD.Merge(dtTemp);
                    }
                }

                // Leave rows are merged for every country, after the EPF reordering above.
                YTD.Merge(employeeDAL.loadPayslipLeave(reportUtil, period, cycle, query, zo));
                YTD.TableName = "dtYTD";
                //end CYB

                //start special leave
                if(reportUtil.LeaveCode.Contains("SICKEXT"))
                {
                    if(YTD.Rows.Count>0)
                    {
                        string sQuery = String.Empty;

                        if (Emp.Rows.Count>0)
                        {
                            for (int i = 0; i < Emp.Rows.Count; i++)
                            {
                                // period.Value is read as year followed by a two-digit month:
                                // Substring(4) is the month and Remove(Length - 2) is the year.
                                // For "202403" this gives "2024" and "03".
                                if (period.Value.Substring(4) != "01")
                                {
                                    string sPeriod = String.Empty;

                                    // Maps the month to the one before it within the same year,
                                    // e.g. "03" to "02". January takes the else branch, so no
                                    // previous-year lookup is made.
                                    if (period.Value.Substring(4) == "02")
                                    {
                                        sPeriod = "01";
                                    }
                                    else if (period.Value.Substring(4) == "03")
                                    {
                                        sPeriod = "02";
                                    }
                                    else if (period.Value.Substring(4) == "04")
                                    {
                                        sPeriod = "03";
                                    }
                                    else if (period.Value.Substring(4) == "05")
                                    {
                                        sPeriod = "04";
                                    }
                                    else if (period.Value.Substring(4) == "06")
                                    {
                                        sPeriod = "05";
                                    }
                                    else if (period.Value.Substring(4) == "07")
                                    {
                                        sPeriod = "06";
                                    }
                                    else if (period.Value.Substring(4) == "08")
                                    {
                                        sPeriod = "07";
                                    }
                                    else if (period.Value.Substring(4) == "09")
                                    {
                                        sPeriod = "08";
                                    }
                                    else if (period.Value.Substring(4) == "10")
                                    {
                                        sPeriod = "09";
                                    }
                                    else if (period.Value.Substring(4) == "11")
                                    {
                                        sPeriod = "10";
                                    }
                                    else if (period.Value.Substring(4) == "12")
                                    {
                                        sPeriod = "11";
                                    }

                                    sQuery = "SELECT * FROM EMP_LVTX WHERE EMPCODE = '" + Emp.Rows[i]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' AND LEAVE_CODE = 'SICK' AND YEAR = '" + period.Value.Remove(period.Value.Length - 2).Replace("'", "''") + "' AND MONTH = '" + sPeriod + "'";

                                    // OpenTable loads the result into zo.dbDataSet under the given
                                    // name. A false return is turned into an exception carrying
                                    // zo.ErrMsg.
                                    bool fExist = zo.OpenTable(sQuery, false, "dtSickSG");
                                    if (!fExist) { throw new Exception(zo.ErrMsg); }

                                    sQuery = "SELECT * FROM EMP_LVTX WHERE EMPCODE = '" + Emp.Rows[i]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' AND LEAVE_CODE = 'SICK' AND YEAR = '" + period.Value.Remove(period.Value.Length - 2).Replace("'", "''") + "' AND MONTH = '" + period.Value.Substring(4).Replace("'", "''") + "'";

                                    bool fExist2 = zo.OpenTable(sQuery, false, "dtSickTotal");
                                    if (!fExist2) { throw new Exception(zo.ErrMsg); }
                                    
                                    // A row is added only when both the previous and the current
                                    // month have a SICK record. Otherwise this employee gets no
                                    // extra sick line.
                                    if (zo.dbDataSet.Tables["dtSickSG"].Rows.Count>0 && zo.dbDataSet.Tables["dtSickTotal"].Rows.Count > 0)
                                    {
                                        DataRow drsick = zo.dbDataSet.Tables["dtSickSG"].Rows[0];
                                        DataRow drsicktotal = zo.dbDataSet.Tables["dtSickTotal"].Rows[0];

                                        DataRow dtr = null;
                                        dtr = YTD.NewRow();

                                        dtr["ID"] = 12;
                                        dtr["EMPCODE"] = Emp.Rows[i]["EMPCODE"].ToString().Trim();
                                        dtr["DESC"] = "Sick Leave";

                                        // CURRENT is the current month's TXTAKE minus the previous
                                        // month's. Example: 5 in March and 3 in February gives 2.
                                        // YEARLY and BALANCE are taken from the current month's
                                        // record only.
                                        dtr["CURRENT"] = double.Parse(drsicktotal["TXTAKE"].ToString().Trim()) - double.Parse(drsick["TXTAKE"].ToString().Trim());
                                        dtr["YEARLY"] = (drsicktotal["TXTAKE"].ToString().Trim());
                                        dtr["BALANCE"] = (drsicktotal["TXBALANCE"].ToString().Trim());

                                        YTD.Rows.Add(dtr);
                                    }

                                    // Both lookup tables are removed from the shared dbDataSet so
                                    // that the next employee's queries, which use the same names,
                                    // load into fresh tables.
                                    zo.dbDataSet.Tables.Remove(zo.dbDataSet.Tables["dtSickSG"]);
                                    zo.dbDataSet.Tables.Remove(zo.dbDataSet.Tables["dtSickTotal"]);
                                }
                                else
                                {
                                    // In January only the current month is read, and its TXTAKE
                                    // fills both CURRENT and YEARLY.
                                    sQuery = "SELECT * FROM EMP_LVTX WHERE EMPCODE = '" + Emp.Rows[i]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' AND LEAVE_CODE = 'SICK' AND YEAR = '" + period.Value.Remove(period.Value.Length - 2).Replace("'", "''") + "' AND MONTH = '" + period.Value.Substring(4).Replace("'", "''") + "'";

                                    bool fExist3 = zo.OpenTable(sQuery, false, "dtSickTotal");
                                    if (!fExist3) { throw new Exception(zo.ErrMsg); }

                                    if (zo.dbDataSet.Tables["dtSickTotal"].Rows.Count > 0)
                                    {
                                        DataRow drsicktotal = zo.dbDataSet.Tables["dtSickTotal"].Rows[0];

                                        DataRow dtrr = null;
                                        dtrr = YTD.NewRow();

                                        dtrr["ID"] = 12;
                                        dtrr["EMPCODE"] = Emp.Rows[i]["EMPCODE"].ToString().Trim();
                                        dtrr["DESC"] = "Sick Leave";
                                        dtrr["CURRENT"] = (drsicktotal["TXTAKE"].ToString().Trim());
                                        dtrr["YEARLY"] = (drsicktotal["TXTAKE"].ToString().Trim());
                                        dtrr["BALANCE"] = (drsicktotal["TXBALANCE"].ToString().Trim());
                                        YTD.Rows.Add(dtrr);
                                    }

                                    zo.dbDataSet.Tables.Remove(zo.dbDataSet.Tables["dtSickTotal"]);
                                }
                               
                            }
                        }
                        
                    }
                    
                }
                //end special leave

                if (!reportUtil.PrintZeroPayEmployee)
                {
                    // Distinct trimmed employee codes of each table. The two sets are compared
                    // against Mid to find employees with no payslip lines.
                    var result = Emp.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).Distinct();
                    var result2 = YTD.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).Distinct();
                    var result3 = Mid.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).Distinct();

                    HashSet<string> notMatch = new HashSet<string>();
                    // The Except is taken only when the source has more distinct codes than Mid.
                    // Example: Emp {A,B,C} against Mid {A,B} marks C.
                    if (result.Count() > result3.Count())
                    {
                        foreach(var s in result.Except(result3))
                        {
                            notMatch.Add(s);
                        }                       
                    }
                    if (result2.Count() > result3.Count())
                    {
                        foreach (var s in result2.Except(result3))
                        {
                            notMatch.Add(s);
                        }
                    }

                    // Each marked employee is removed from both Emp and YTD. Mid is left unchanged
                    // in this branch.
                    foreach (var emp in notMatch)
                    {
                        Emp.Select("EMPCODE='" + emp + "'").ToList()
                        .ForEach(x => x.Delete());

                        YTD.Select("EMPCODE='" + emp + "'").ToList()
                        .ForEach(x => x.Delete());
                    }

                    Emp.AcceptChanges();
                    YTD.AcceptChanges();
                }
                else
                {
                    // When zero-pay employees are printed, employees without Mid rows are kept and
                    // given blank lines in Mid instead.
                    var result = Emp.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).Distinct();
                    var result3 = Mid.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).Distinct();

                    HashSet<string> notMatch = new HashSet<string>();
                    if (result.Count() > result3.Count())
                    {
                        foreach (var s in result.Except(result3))
                        {
                            notMatch.Add(s);
                        }

                        foreach (var emp in notMatch)
                        {
                            // Adds noOfLine minus one placeholder lines per employee. For "5" this
                            // gives four rows numbered 0 to 3. A non-numeric noOfLine makes
                            // Convert.ToInt32 throw.
                            for(int i=0; i < (Convert.ToInt32(reportUtil.noOfLine.Trim())-1); i++)
                            {
                                DataRow dr = Mid.NewRow();
                                // Seventeen values are assigned by position, so they must line up
                                // with Mid's column order: line index, employee code, 99, an empty
                                // string, then thirteen nulls.
                                dr.ItemArray = new object[] { i, emp, 99, "", 
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,                                                              
                                                                Convert.DBNull,
                                                                Convert.DBNull,
                                                                Convert.DBNull
                                                             };
                                Mid.Rows.Add(dr);
                            }
                        }
                    }

                    Mid.AcceptChanges();
                }

                // PAY_DATE is added to every employee table but filled only when a print date is
                // supplied. Otherwise it stays null.
                Emp.Columns.Add("PAY_DATE", typeof(string));

                if (!String.IsNullOrEmpty(reportUtil.printPayDate))
                {
                    if (Emp.Rows.Count > 0)
                    {
                        for (int i = 0; i < Emp.Rows.Count; i++)
                        {
                            Emp.Rows[i]["PAY_DATE"] = reportUtil.printPayDate;
                        }
                    }
                }

                // The BM locale rewrites apply to all three tables together, and only when at
                // least one employee remains.
                if (reportUtil.LocaleBM)
                {
                    if (Emp.Rows.Count > 0)
                    {
                        LocaleBMEmp(reportUtil, period, cycle, query, zo, Emp);
                        LocaleBMMid(reportUtil, period, cycle, query, zo, Mid);
                        LocaleBMYTD(reportUtil, period, cycle, query, zo, YTD);
                    }
                }

                //start bank
                Bank = employeeDAL.loadPayslipBank(reportUtil, period, cycle, query, zo, accesstoken.Country);
                // Bank rows are loaded after all the filtering above and are not pruned against
                // the final employee list.
                Bank.TableName = "dtBank";
                //end bank

                dtListing.Tables.Add(Emp);
                // Tables are added in a fixed order, and each carries the name the report looks
                // up.
                dtListing.Tables.Add(Mid);
                dtListing.Tables.Add(YTD);
                dtListing.Tables.Add(Bank);

                return dtListing;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens or reuses zo in the same way as LoadPayslip, but leaves the IsEncrypt flag
        /// unchanged.
        /// </summary>
        public string CheckColumnsExist(AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool fConnectDB = false;
            ePayroll.DAL.EmployeeDAL employeeDAL = new ePayroll.DAL.EmployeeDAL();
            DataSet dtListing = new DataSet();

            try
            {
                if (zo == null)
                {
                    fConnectDB = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dtelements = employeeDAL.CheckColumnsExist(zo);

                string selectedelements = string.Empty;

                // Each row overwrites the previous result, so the last row's six fields joined
                // together are returned. With no rows, the result is String.Empty.
                foreach (DataRow dr in dtelements.Rows)
                {
                    selectedelements = dr["FIRSTFIELD"].ToString() + dr["SECONDFIELD"].ToString() + dr["THIRDFIELD"].ToString() + dr["FORTHFIELD"].ToString() + dr["FIFTHFIELD"].ToString() + dr["SIXTHFIELD"].ToString();
                }

                return selectedelements;
  
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// reportUtil is passed by ref, so the caller sees the EmpIn, Name, EmpNo and Remarks
        /// values set here. A null return means an error, and its message is in reportUtil.Remarks.
        /// </summary>
        public DataSet LoadPayslipChecking_SG(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool fConnectDB = false;
            ePayroll.DAL.EmployeeDAL employeeDAL = new ePayroll.DAL.EmployeeDAL();
            EmployeeBAL empBAL = new EmployeeBAL();
            
            DataSet dtListing = new DataSet();
            DataTable Emp;
            DataTable Mid;

            try
            {
                if (zo == null)
                {
                    fConnectDB = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    // A timeout of 0 is applied only when this method opens the connection itself.
                    // A reused connection keeps its current timeout.
                    zo.Timeout = 0;
                }
                zo.IsEncrypt = accesstoken.IsEncrypt;

                Emp = new DataTable();
                Mid = new DataTable();

                // EmpIn is built from the period and the employee range before the employee query
                // runs.
                reportUtil.EmpIn = empBAL.GetEmployeeInQuery(period.Value,reportUtil.EmpFrom, reportUtil.EmpTo, query);

                //Emp
                Emp = employeeDAL.loadPayslipCheckingReportEmp_SG(reportUtil, period, cycle, query, zo, accesstoken);

                // DAL failures here show up as a non-empty zo.ErrMsg rather than an exception, so
                // the message is passed to the caller through Remarks and the method returns null.
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    reportUtil.Remarks = zo.ErrMsg;
                    return null;
                }

                reportUtil.Name = accesstoken.Customize_Company;
                // Codes are joined with "','" so that the Mid loader can wrap the list in quotes
                // as an IN list, e.g. "E01','E02". This differs from the plain comma list that
                // LoadPayslip uses.
                reportUtil.EmpNo = String.Join("','", Emp.AsEnumerable().Select(x => x.Field<string>("EMPCODE").ToString()).ToArray());

                //Mid
                Mid = employeeDAL.loadPayslipCheckingReportMid_SG(reportUtil, period, cycle, query, zo);

                // The same ErrMsg check is repeated after the Mid load, so no partial data set is
                // returned.
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    reportUtil.Remarks = zo.ErrMsg;
                    return null;
                }
                 
                Emp.TableName = "dtEmployee";
                Mid.TableName = "dtMid";

                dtListing.Tables.Add(Emp);
                dtListing.Tables.Add(Mid);

                return dtListing;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
