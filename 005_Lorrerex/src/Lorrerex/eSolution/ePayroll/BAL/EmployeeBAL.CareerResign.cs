/*
 * Career and resignation routines for the employee business layer. Every method shares the
 * inherited db connection in the same way. If db is null, the method opens its own connection and
 * transaction, commits on success and closes in finally. Otherwise it works inside whatever
 * transaction the caller already holds and leaves commit and close to that caller. Data moves from
 * DAL queries that return DataTables, into Employee, EmployeeProgression, Mvc or Audit objects,
 * and back out through DAL insert and update calls.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.PayrollCore;
using Lorrerex.Misc;
using Newtonsoft.Json;
using EpayrollServiceLibrary;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL , EpayrollServiceLibrary.IEmployeeBAL, System.IDisposable
    {
        /// <summary>
        /// Builds an Mvc from the first row of the company MVC parameters, then may override nvcmax
        /// and mvcdefault from profile rows. The override needs two matches: the employee's tenure
        /// service equals the MVC_CODE of a 'T' row whose MVC_AMT is "1", and the employee's
        /// category equals the MVC_CODE of a 'C' row with a non-empty MVC_AMT. Example: tenure "A"
        /// matches a 'T' row ("A", "1"), and category "X" matches a 'C' row whose MVC_AMT is
        /// "12.5". Then nvcmax and mvcdefault both become 12.5. When the progression's application
        /// flag is false, a new Mvc with default field values is returned.
        /// </summary>
        public Mvc LoadDefaultMVCSetting(Employee employee, CompanyCountry ccobj, AccessToken accesstoken)
        {
            CompanyCountryDAL dalcc = new CompanyCountryDAL();
            TormenexMvcDAL dalmvc = new TormenexMvcDAL();
            PayPara1DAL dalpp = new PayPara1DAL();
            EmploymentDAL dalemp = new EmploymentDAL();
            DataTable dt = new DataTable();
            Mvc mvc = new Mvc();
            Company company = new Company();
            Profile profile = new Profile();
            bool isresign = false;
            String tenureserv = String.Empty; String tenurecode = String.Empty;
            String ptype = String.Empty;
            // Records whether this call opened db itself. Only then does it commit, roll back and
            // close, so a borrowed connection's transaction stays under the caller's control.
            Boolean IsTransactionOpen = false;

            try
            {
                if (db == null)
                {
                    DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                    IsTransactionOpen = true;
                    OpenDB(dbtoken);
                    db.TransBegin();
                }
                // The encryption flag is copied onto the connection on every call, including a
                // borrowed one.
                db.IsEncrypt = accesstoken.IsEncrypt;
                // If no profile row is found, profile.Code keeps its initial value and that value
                // is what the profile lookup below receives.
                dt = dalpp.LoadProfileCodeByCountryAndCompany(ccobj, db);
                if (dt != null && dt.Rows.Count > 0)
                {
                    profile.Code = dt.Rows[0]["PROFILECODE"].ToString();
                }

                if (employee.Progression.IsTORMENEXApplication)
                {
                    dt = dalcc.GetMVCParam(ccobj, db);
                    // Only the first parameter row is read. With no rows, the Mvc keeps its
                    // default values.
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        mvc.mvcscheme = dr["MVC"].ToString().Trim();
                        mvc.mvcmethod = dr["CODE9"].ToString().Trim();
                        if (dr["NVCCAP"].ToString() == String.Empty) dr["NVCCAP"] = 0;
                        mvc.nvcmax = Convert.ToDouble(dr["NVCCAP"]);
                        mvc.smvcround = dr["NVCROUND"].ToString().Trim();
                        if (dr["DEF_MVCP"].ToString() == String.Empty) dr["DEF_MVCP"] = 0;
                        mvc.mvcdefault = Convert.ToDouble(dr["DEF_MVCP"]);

                        // When the scheme text is exactly "0", the profile lookup is skipped and
                        // the company-level cap and default are returned unchanged.
                        if (mvc.mvcscheme != "0")
                        {
                            // Both views wrap this table. Reassigning dt to the tenure result
                            // afterwards does not change what the views filter.
                            dt = dalmvc.PayparTORMENEXByProfileCode(profile, db);
                            DataView dvc = new DataView(dt);
                            dvc.RowFilter = "CODETYPE = 'C'";
                            DataView dvt = new DataView(dt);
                            dvt.RowFilter = "CODETYPE = 'T'";

                            // Only the first row's TENURE_SERV is used. With no row, tenureserv
                            // stays empty and no override can happen.
                            dt = dalemp.GetTenureServiceByEmpNo(employee, db);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                tenureserv = dt.Rows[0]["TENURE_SERV"].ToString();
                            }

                            if (!String.IsNullOrEmpty(tenureserv) )
                            {
                                // Scans the 'T' rows in view order. A row counts only when its
                                // trimmed MVC_AMT is "1" and its trimmed MVC_CODE equals the
                                // untrimmed tenure text. The first such row ends the scan.
                                for (int i = 0; i < dvt.Count; i++)
                                {
                                    ptype = dvt[i]["MVC_AMT"].ToString().Trim();
                                    tenurecode = dvt[i]["MVC_CODE"].ToString().Trim();
                                    if (ptype == "1")
                                    {
                                        if (tenureserv == tenurecode)
                                        {
                                            isresign = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (isresign)
                            {
                                // An empty category skips the override, leaving the company-level
                                // values in place.
                                if (!String.IsNullOrEmpty(employee.Category.Value))
                                {
                                    for (int i = 0; i < dvc.Count; i++)
                                    {
                                        string stype = dvc[i]["MVC_AMT"].ToString().Trim();
                                        string catecode = dvc[i]["MVC_CODE"].ToString().Trim();
                                        if ( employee.Category.Value == catecode)
                                        {
                                            if (stype != "")
                                            {
                                                mvc.nvcmax = Convert.ToDouble(stype);
                                                mvc.mvcdefault = Convert.ToDouble(stype);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (IsTransactionOpen)
                {
                    db.TransCommit();
                }
            }
            catch (Exception e)
            {
                // Rolls back only a transaction this call began, then rethrows to the caller.
                if (IsTransactionOpen)
                {
                    db.TransRollback();
                }
                throw e;
            }
            finally
            {
                dalcc = null;
                // The connection is closed only when this call opened it, so a caller's open db
                // stays usable after return.
                if (IsTransactionOpen)
                {
                    CloseDB();
                }
            }
            return mvc;
        }

        /// <summary>
        /// Walks the employee's progression rows in the order the DAL returns them. Every row's
        /// PROGRESSION_DATE is assigned to empobj.Hireddate. UpdateEmployeeHiredDate is called only
        /// for rows whose code is FJOIN, FSTART, REJOIN or REHIRED. Example: rows FJOIN d1, REJOIN
        /// d2, PROMO d3 store d1 and then d2, so d2 is left in the database, while empobj.Hireddate
        /// ends as d3.
        /// </summary>
        public void UpdateHiredDate(Employee empobj, AccessToken accesstoken)
        {
            // The token is built even when an existing db is reused. In that case it is simply not
            // used.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL dal = new EmployeeProgressionDAL();
            EmployeeDAL dalemp = new EmployeeDAL();
            Boolean IsTransactionOpen = false;
            DataTable dt = new DataTable();
	 
            try {
                if (db == null) { IsTransactionOpen = true; OpenDB(dbtoken); db.TransBegin(); }
                dt = dal.LoadProgressionDateByEmpNo(empobj.Progression, db);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string scode;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Code is trimmed and upper-cased before comparison, so " rejoin" also
                        // matches.
                        scode = dt.Rows[i]["CODE"].ToString().Trim().ToUpper();
                        // A DBNull PROGRESSION_DATE makes Convert.ToDateTime throw. That rolls
                        // back an owned transaction and rethrows.
                        empobj.Hireddate = Convert.ToDateTime(dt.Rows[i]["PROGRESSION_DATE"]);
                        if ((scode == "FJOIN") || (scode == "FSTART") || (scode == "REJOIN") || (scode == "REHIRED"))
                        {
                            dalemp.UpdateEmployeeHiredDate(empobj, db);
                        }
                    }
                }
                if (IsTransactionOpen)
                { db.TransCommit(); }
            }
            catch (Exception e) { if (IsTransactionOpen) { db.TransRollback(); } throw e; }
            finally { dal = null; dalemp = null; if (IsTransactionOpen) { CloseDB(); } }
    
        }

        /// <summary>
        /// Rebuilds the salary chain of the employee's progression rows. The first row's NEW_SALARY
        /// is the fixed base. Each later row gets OLD_SALARY equal to the previous row's
        /// NEW_SALARY, and NEW_SALARY equal to that plus its own INCREMENT_AMT. Every row except
        /// the first is then written back by CAREERID. Example: a base of 1000, then increments of
        /// 100 and 50, give (old 1000, new 1100) and (old 1100, new 1150). The result depends on
        /// the row order the DAL query returns.
        /// </summary>
        public void ReCalculateSalary(Employee empobj, AccessToken accesstoken) 
        {
            EmployeeProgressionDAL dalepros = new EmployeeProgressionDAL();
            Boolean IsTransactionOpen = false;
            DataTable dt = new DataTable() ;
            Double sOldSalary = 0;

            try
            {

                DbToken dbtoken;
                if (db == null)
                {
                    IsTransactionOpen = true;
                    dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                    OpenDB(dbtoken); db.TransBegin();
                }
                // Also applies the encryption flag when the connection was borrowed from a caller.
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                dt = dalepros.LoadProgressionForRecalculateSalaryAll(empobj.Progression, db);

                sOldSalary = empobj.Progression.Newslary;


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NEW_SALARY"] == DBNull.Value || dt.Rows[i]["NEW_SALARY"].ToString() == String.Empty) dt.Rows[i]["NEW_SALARY"] = 0;
                    if (dt.Rows[i]["INCREMENT_AMT"] == DBNull.Value || dt.Rows[i]["INCREMENT_AMT"].ToString() == String.Empty) dt.Rows[i]["INCREMENT_AMT"] = 0;
                    if (dt.Rows[i]["OLD_SALARY"] == DBNull.Value || dt.Rows[i]["OLD_SALARY"].ToString() == String.Empty) dt.Rows[i]["OLD_SALARY"] = 0;
                }

                // Each step writes into row i+1, and the next step reads that value as row i. This
                // makes the totals cumulative down the chain.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Double newsalary = 0, newansalary = 0;
                    Double increamount = 0;
                    Double oldsalary = 0;
                    // The last row has no successor to update, so the loop ends there. A one-row
                    // table produces no changes.
                    if (dt.Rows.Count == (i + 1))
                    {
                        break;
                    }
                    oldsalary = Convert.ToDouble(dt.Rows[i]["NEW_SALARY"]);
                    increamount = Convert.ToDouble(dt.Rows[i + 1]["INCREMENT_AMT"]);
                    newsalary = oldsalary + increamount;
                    dt.Rows[i + 1]["NEW_SALARY"] = newsalary;
                    dt.Rows[i + 1]["OLD_SALARY"] = oldsalary;
                }
                // Accepts the edits in the DataTable only. Persistence happens through
                // UpdateSalaryRecalculate in the next loop.
                dt.AcceptChanges();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Double newsalary = 0, newansalary = 0;
                    Double oldsalary = 0;
                    Double iamt = 0;
                    // The first row is the base and is never written back.
                    if (i == 0)
                        continue;

                    newsalary = Convert.ToDouble(dt.Rows[i]["NEW_SALARY"]);
                    oldsalary = Convert.ToDouble(dt.Rows[i]["OLD_SALARY"]);
                    iamt = Convert.ToDouble(dt.Rows[i]["INCREMENT_AMT"]);
                    // Recomputes new salary from the chained OLD_SALARY and the row's own
                    // increment, which gives the same value the first pass stored.
                    newsalary = oldsalary + iamt;
                    // CAREERID must convert to an int. A failure throws and rolls back an owned
                    // transaction.
                    dalepros.UpdateSalaryRecalculate(newsalary, oldsalary, Convert.ToInt32(dt.Rows[i]["CAREERID"]), db);
                }
                if (IsTransactionOpen)
                {
                    db.TransCommit();
                }
            }
            catch (Exception e) { if (IsTransactionOpen) { db.TransRollback(); } throw e; }
            finally { dalepros = null;  if (IsTransactionOpen) { CloseDB(); } }
        }

        /// <summary>
        /// Creates the resignation progression record, dated at the termination date. When
        /// obj.AutoID is positive, the latest row tied to that ID is looked up first. If one exists
        /// and no progression TerID is set, that existing termination row is updated in place and
        /// nothing is inserted. If none exists, or obj.Progression.TerID is positive, the latest
        /// row is re-read without a termination ID. Its department, grade, salary and allowance
        /// values are then copied into a new record with zero increment and inserted. With neither
        /// ID positive, nothing is written.
        /// </summary>
        public void LoadCareerLatestAndInsertResignRecord(Employee obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL dalepros = new EmployeeProgressionDAL();
            DataTable dt = new DataTable();
            EmployeeProgression epros = new EmployeeProgression(obj);
            Boolean IsTransactionOpen = false;

            try
            {
                if (db == null)
                {
                    IsTransactionOpen = true;
                    OpenDB(dbtoken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.TransBegin();
                }

                // Both the progression date and the pay effective date of the new record are the
                // termination date. The month checks below compare against this value.
                epros.ProgressionDate = obj.TerminationDate;
                epros.PayeffectiveDate = obj.TerminationDate;
                // isTempTen marks an AutoID that found no row. payid then keeps AutoID, and the
                // second lookup runs.
                Boolean isTempTen = false;
                int payid = 0;

                // dosalary stays empty unless the pay-date fallback below fires. When set, it
                // holds the four-digit year followed by the two-digit month.
                string dosalary = "";

                if (obj.AutoID > 0)
                {
                    epros.TerID = obj.AutoID;

                    // One customization value uses its own query. That path never applies the
                    // pay-date fallback, so dosalary stays empty there.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        dt = dalepros.LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(epros, db);
                    }
	                else { 
                        dt = dalepros.LoadLatestRecordByEmpNoOrderByEffDateAndID(epros, db); 

                        if (dt.Rows.Count > 0)
                        {
                            DataTable dt1 = dalepros.LoadLatestPayEffectiveDate(epros.Employee.No, db);
                            if (dt1.Rows.Count > 0)
                            {
                                // A DBNull pay effective date becomes default(DateTime), year 1,
                                // which fails the year test for any real termination date and
                                // skips the fallback.
                                DateTime dlatestpaydate = dt1.Rows[0]["PAY_EFFECTIVE_DATE"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(dt1.Rows[0]["PAY_EFFECTIVE_DATE"]);
                                // When the newest pay effective date falls in the same year and
                                // month as the termination but after it, the record before the
                                // resign date is used instead. Example: a month-7 termination
                                // yields the year followed by "07".
                                if ((dlatestpaydate.Year == epros.PayeffectiveDate.Year) && (dlatestpaydate.Month == epros.PayeffectiveDate.Month) && dlatestpaydate > epros.PayeffectiveDate)
                                {
                                    dt = dalepros.LoadLatestRecordBeforeResignDate(epros, db);
                                    dosalary = epros.PayeffectiveDate.Year.ToString() + epros.PayeffectiveDate.Month.ToString().PadLeft(2, '0');
                                }
                            }
                        }
                    }

                    // No row for the given AutoID switches to the temporary path and remembers
                    // AutoID as the ID to stamp on the insert.
                    if (dt.Rows.Count == 0) { isTempTen = true; payid = obj.AutoID; }
                }

                // The non-short-circuit | gives the same result as ||, since both sides are plain
                // booleans.
                if (obj.Progression.TerID > 0 | isTempTen)
                {
                    if (!isTempTen)
                    {
                        payid = obj.Progression.TerID;
                    }
                    // TerID is cleared for this lookup and set to payid again just before the
                    // insert.
                    epros.TerID = 0;

                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        dt = dalepros.LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(epros, db);
                    }
                    else
                    {
                        dt = dalepros.LoadLatestRecordByEmpNoOrderByEffDateAndID(epros, db);

                        if (dt.Rows.Count > 0)
                        {
                            DataTable dt1 = dalepros.LoadLatestPayEffectiveDate(epros.Employee.No, db);
                            if (dt1.Rows.Count > 0)
                            {
                                DateTime dlatestpaydate = dt1.Rows[0]["PAY_EFFECTIVE_DATE"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(dt1.Rows[0]["PAY_EFFECTIVE_DATE"]);
                                if ((dlatestpaydate.Year == epros.PayeffectiveDate.Year) && (dlatestpaydate.Month == epros.PayeffectiveDate.Month) && dlatestpaydate > epros.PayeffectiveDate)
                                {
                                    dt = dalepros.LoadLatestRecordBeforeResignDate(epros, db);
                                    dosalary = epros.PayeffectiveDate.Year.ToString() + epros.PayeffectiveDate.Month.ToString().PadLeft(2, '0');
                                }
                            }
                        }
                    }
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    epros.Employee.No = obj.No;
                    epros.CreationDate = obj.ResignCreationDate;
                    epros.LastupdateDate = System.DateTime.Now;
                    epros.Code = dt.Rows[0]["CODE"].ToString().Trim();
                    // An AutoID that found its row, without the temporary path, means the
                    // termination record is updated in place. Replacing dt with an empty table
                    // makes the insert block below skip.
                    if (!isTempTen && obj.AutoID > 0)
                    {
                        dalepros.UpdateFromTerminationRecordByAutoID(epros, db);
                        dt = new DataTable();
                    }

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        epros.TerID = payid;

                        // The employee object is overwritten with the organisational values of the
                        // source row. These are the values InsertAuditEmpPros later records.
                        obj.Department.Value = dt.Rows[0]["DEPARTMENT"].ToString();
                        obj.SalaryRange = dt.Rows[0]["SALARY_SCALE"].ToString();
                        obj.Section.Value = dt.Rows[0]["SECTION"].ToString();
                        obj.JobGrade.Value = dt.Rows[0]["JOBGRADE"].ToString();
                        obj.JobLevel.Value = dt.Rows[0]["JOBLEVEL"].ToString();
                        obj.Category.Value = dt.Rows[0]["CATEGORY"].ToString();
                        obj.Occupation.Value = dt.Rows[0]["OCCUPATION"].ToString();
                        obj.Grade.Value = dt.Rows[0]["GRADE"].ToString();
                        // Requires obj.EmployeeCostCentre to hold at least one entry. Index 0
                        // throws otherwise.
                        obj.EmployeeCostCentre[0].CostCentre.Value = dt.Rows[0]["COST_CENTRE"].ToString();
                        obj.Division.Value = dt.Rows[0]["DIVISION"].ToString();
                        obj.Classification.Value = dt.Rows[0]["CLASSIFICATION_CODE"].ToString();
                        obj.Company.Code = dt.Rows[0]["COMPANYCODE"].ToString().Trim();

                        // The extra columns read here must exist in the source row whenever the
                        // token carries this customization value.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            obj.Esetup0.Customize_Company = accesstoken.Customize_Company;
                            epros.EmploymentType = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                            epros.WorkGroup = dt.Rows[0]["WORKGROUP"].ToString();
                            epros.Scheme = dt.Rows[0]["SCHEME"].ToString();
                            epros.ComputedAmount = string.IsNullOrEmpty(dt.Rows[0]["COMPUTED_AMT"].ToString()) ? 0 : Convert.ToDecimal(dt.Rows[0]["COMPUTED_AMT"]);
                            // A DBNull date leaves the property unchanged. An empty value or the
                            // placeholder date text maps to default(DateTime). The placeholder
                            // test compares the value's ToString text. The same rule applies to
                            // the three other date columns.
                            if (dt.Rows[0]["AWS_DATE"] != DBNull.Value)
                                epros.AWS_DATE = ((string.IsNullOrEmpty(dt.Rows[0]["AWS_DATE"].ToString().Trim())) ||(dt.Rows[0]["AWS_DATE"].ToString() == "01/01/1900")) ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]);
                            if (dt.Rows[0]["NEXT_AWS_DATE"] != DBNull.Value)
                                epros.NEXT_AWS_DATE = ((string.IsNullOrEmpty(dt.Rows[0]["NEXT_AWS_DATE"].ToString().Trim())) ||(dt.Rows[0]["NEXT_AWS_DATE"].ToString() == "01/01/1900")) ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]);
                        }

                        if (dt.Rows[0]["INCRE_REVIEW_DATE"] != DBNull.Value)
                            epros.IncrementReviewDate = ((string.IsNullOrEmpty(dt.Rows[0]["INCRE_REVIEW_DATE"].ToString().Trim())) ||(dt.Rows[0]["INCRE_REVIEW_DATE"].ToString() == "01/01/1900")) ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]);
                        if (dt.Rows[0]["NEXT_INCR_DATE"] != DBNull.Value)
                            epros.NextincrementDate = ((string.IsNullOrEmpty(dt.Rows[0]["NEXT_INCR_DATE"].ToString().Trim())) ||(dt.Rows[0]["NEXT_INCR_DATE"].ToString() == "01/01/1900")) ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["NEXT_INCR_DATE"]);

                        // Only an empty string falls back to "RESIGNED". A null code is not equal
                        // to string.Empty and is copied as is.
                        epros.Code = obj.Progression.Code == string.Empty ? "RESIGNED" : obj.Progression.Code;
                        // The salary is carried forward unchanged: old and new both equal the
                        // source row's NEW_SALARY, and the increment is 0.
                        epros.Oldsalary = string.IsNullOrEmpty(dt.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]);
                        epros.Incrementsalary = 0;
                        epros.Newslary = epros.Oldsalary;

                        epros.SalaryType.Value = dt.Rows[0]["SALTYPE"].ToString();
                        epros.SalarRange.Value = dt.Rows[0]["SALARY_SCALE"].ToString();
                        epros.Percent = 100;

                        epros.Isdelete = "0";
                        // Each MVC figure defaults to 0 when blank and is stored twice, in
                        // epros.Mvc and in the matching flat field.
                        epros.Mvc.nvc = string.IsNullOrEmpty(dt.Rows[0]["NVC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVC"]);
                        epros.Mvc.nvcaccum = string.IsNullOrEmpty(dt.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCACCUM"]);
                        epros.Mvc.nvcpercent = string.IsNullOrEmpty(dt.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCPERCENT"]);
                        epros.Mvc.annualIncPer = string.IsNullOrEmpty(dt.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["AIPERCENT"]);
                        epros.Mvc.annualAmt = string.IsNullOrEmpty(dt.Rows[0]["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["ANNUALINC"]);
                        epros.Mvc.nvcmax = string.IsNullOrEmpty(dt.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCMAX"]);
                        epros.Nvc = epros.Mvc.nvc;
                        epros.Nvcaccum = epros.Mvc.nvcaccum;
                        epros.Nvcpercent = epros.Mvc.nvcpercent;
                        epros.Aipercent = epros.Mvc.annualIncPer;
                        epros.Annualinc = epros.Mvc.annualAmt;
                        epros.Nvcmax = epros.Mvc.nvcmax;

                        epros.Allow1 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY1"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY1"]);
                        epros.Allow2 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY2"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY2"]);
                        epros.Allow3 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY3"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY3"]);
                        epros.Allow4 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY4"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY4"]);
                        epros.Allow5 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY5"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY5"]);
                        epros.Allow6 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY6"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY6"]);
                        epros.Allow7 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY7"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY7"]);
                        epros.Allow8 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY8"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY8"]);
                        epros.Allow9 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY9"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY9"]);
                        epros.Allow10 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY10"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY10"]);
                        epros.Allow11 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY11"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY11"]);
                        epros.Allow12 = string.IsNullOrEmpty(dt.Rows[0]["EXTRA_SALARY12"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["EXTRA_SALARY12"]);
                        epros.GrossWage = string.IsNullOrEmpty(dt.Rows[0]["GROSS_PAY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["GROSS_PAY"]);
                        epros.IsTORMENEXApplication = true;

                        //FTE related attributes
                        if (obj.Esetup0.Customize_Company == "ZENNETOR" )
                        {
                            epros.FTE_EMP_TYPE = dt.Rows[0]["FTE_EMP_TYPE"].ToString().Trim();
                            epros.FTE_INC_TYPE = dt.Rows[0]["FTE_INC_TYPE"].ToString().Trim();
                            // The FTE increment is zeroed and old equals new, matching the flat
                            // salary carry-forward.
                            epros.FTE_INC_AMT= 0;
                            epros.FTE_NEW_SAL = string.IsNullOrEmpty(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim()) ? 0 : Convert.ToDecimal(dt.Rows[0]["FTE_NEW_SAL"].ToString().Trim());
                            epros.FTE_OLD_SAL = epros.FTE_NEW_SAL;
                            epros.FTE_PT_HR = string.IsNullOrEmpty(dt.Rows[0]["FTE_PT_HR"].ToString().Trim()) ? 0 : Convert.ToDecimal(dt.Rows[0]["FTE_PT_HR"].ToString().Trim());
                            epros.FTE_FT_HR = string.IsNullOrEmpty(dt.Rows[0]["FTE_FT_HR"].ToString().Trim()) ? 0 : Convert.ToDecimal(dt.Rows[0]["FTE_FT_HR"].ToString().Trim());
                        }

                        dalepros.InsertEmpPros(epros, db);

                        // A non-empty dosalary means the pay-date fallback fired. The employee
                        // service row is then updated with that year-month, and the employee is
                        // refreshed with the termination pay date.
                        if (dosalary != "")
                        {
                            EmpServDAL dalemps = new EmpServDAL();
                            dalemps.UpdateEmpServ3(epros.Employee.No, dosalary, db);
                            UpdateEmployeeFromResign(epros.Employee.No, epros.PayeffectiveDate, accesstoken);
                        }
                    }
                }
                // Commits only a transaction this call began. On an exception, finally still
                // closes an owned connection before the exception propagates.
                if (IsTransactionOpen)
                {
                    db.TransCommit();
                }
            }
            catch (Exception e) { throw e; }
            finally
            {
                if (IsTransactionOpen)
                {
                    CloseDB();
                }
                dalepros = null;
            }
        }

        /// <summary>
        /// Returns the hired date the DAL reports for obj.No. dattmp starts as default(DateTime)
        /// and is replaced by the DAL result.
        /// </summary>
        protected DateTime GetOldHiredDate(Employee obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalemp = new EmployeeDAL();
            DateTime dattmp = new DateTime(); 
            Boolean IsTransactionOpen = false;
            try
            {
                if (db == null)
                {
                    IsTransactionOpen = true;
                    OpenDB(dbtoken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.TransBegin();
                }
                // Repeats the encryption setting so a borrowed connection gets it too.
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
                dattmp = dalemp.GetHiredDateByEmpNo(obj.No, db);
                if (IsTransactionOpen)
                {
                    db.TransCommit();
                }
            }
            catch (Exception e) { throw e; }
            finally { if (IsTransactionOpen) { CloseDB(); } dalemp = null; }

            return dattmp;
        }

        /// <summary>
        /// Writes one audit row per career field, reusing a single Audit object. Operation,
        /// Description, user, period, cycle and table name stay fixed while FieldName and NewValue
        /// change before each insert. The dbtoken argument is used only when this call has to open
        /// db itself.
        /// </summary>
        public void InsertAuditEmpPros(Employee obj, AccessToken accesstoken, DbToken dbtoken)
        {
             
            Boolean IsTransactionOpen = false;
            try
            {
                if (db == null)
                {
                    IsTransactionOpen = true;
                    OpenDB(dbtoken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.TransBegin();
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL dalaudit = new AuditDAL();
                Audit audit = new Audit();
                int transid = 0;
                // For this customization value, a header row is written first. The ID returned
                // through ref becomes TransID on every audit row that follows. Otherwise TransID
                // keeps its default value.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader ampHeader = new AuditMainHeader();
                    ampHeader.EMP_NO = obj.No;
                    ampHeader.STATUS = 'P';
                    ampHeader.REMARKS = "Create New Career";
                    dalaudit.UpdateAndReturnID(ampHeader, ref transid, db);
                    audit.TransID = transid;
                }
                audit.NewValue = obj.Progression.Code;
                audit.Operation = "INSERT";
                audit.Description = "Career";
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.No;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "EMP_PROS";
                audit.FieldName = "CODE";
                dalaudit.InsertWithEmpNo(audit, db);
                // Recalculation adds a second CODE row. Otherdesciption is never reset afterwards,
                // so it stays on every later row from this call.
                if (obj.Progression.bIsRecalculateSalary)
                {
                    audit.FieldName = "CODE";
                    audit.Otherdesciption = "Recalculate Salary (INSERT)";
                    dalaudit.InsertWithEmpNo(audit, db);
                }

                audit.FieldName = "PAY_EFFECTIVE_DATE";
                // Dates are written with ToShortDateString, so the stored text follows the current
                // culture's short date format.
                audit.NewValue = obj.Progression.PayeffectiveDate.ToShortDateString();
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "PROGRESSION_DATE";
                audit.NewValue = obj.Progression.ProgressionDate.ToShortDateString();
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "NEW_SALARY";
                // Numbers are stored as double.ToString text, also culture dependent.
                audit.NewValue = obj.Progression.Newslary.ToString();
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "INCREMENT_AMT";
                audit.NewValue = obj.Progression.Incrementsalary.ToString();
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "OLD_SALARY";
                audit.NewValue = obj.Progression.Oldsalary.ToString();
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "DEPARTMENT";
                audit.NewValue = obj.Department.Value;
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "CATEGORY";
                audit.NewValue = obj.Category.Value;
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "OCCUPATION";
                audit.NewValue = obj.Occupation.Value;
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "COMPANYCODE";
                audit.NewValue = obj.Company.Code;
                dalaudit.InsertWithEmpNo(audit, db);

                audit.FieldName = "DIVISION";
                audit.NewValue = obj.Division.Value;
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "COST_CENTRE";
                // Reads the first cost centre only. An empty EmployeeCostCentre list throws here.
                audit.NewValue = obj.EmployeeCostCentre[0].CostCentre.Value;
                dalaudit.InsertWithEmpNo(audit, db);
                audit.FieldName = "CLASSIFICATION_CODE";
                audit.NewValue = obj.Classification.Value;
                dalaudit.InsertWithEmpNo(audit, db);

                // Commits only an owned transaction. A borrowed one commits with the caller's
                // other work.
                if (IsTransactionOpen)
                {
                    db.TransCommit();
                }
            }
            catch (Exception e) { throw e; }
            finally { if (IsTransactionOpen) { CloseDB(); } }

        }
    }
}
