/*
 * Works out an employee's age from their date of birth against a yyyyMM payroll period, and keeps
 * the per-period service records in step with the employee's career progression rows. Age is a
 * month count: period year×12 + month, minus birth year×12 + month, plus one, divided by 12. The
 * service-record methods read progression rows and existing service rows and write updated or new
 * rows through EmpServDAL, using GetAgeByDOB for the age. The methods share the inherited DbConn
 * field: a method that finds it null opens it, and all but GetAgeByDOB also start a transaction.
 * That method then commits or rolls back and closes only what it opened, so a nested call reuses
 * the caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Data;
using System.Web.UI;
using System.Web.Script.Serialization;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Web.Util;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns age in fractional years at employee.Progression.EffectivePeriod, ignoring day of
        /// month; e.g. period "202403" gives 3 + 2024×12 = 24291, DOB July 1990 gives 1990×12 + 7 =
        /// 23887, so (24291 − 23887 + 1) / 12 = 405 / 12 = 33.75. myAge is a double, so the
        /// division keeps the fraction.
        /// </summary>
        public double GetAgeByDOB(Employee employee, AccessToken accesstoken)
        {
            double myAge = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            DbToken Dtoken = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.initsqlserverDbToken(accesstoken);
            bool boolOpenDB = false;
            try
            {
                // Opens a connection only when none is active; the flag makes the finally block
                // close just a connection this call opened. No transaction is started here.
                if (DbConn == null)
                {
                    boolOpenDB = true;

                    OpenDB(Dtoken);
                }
                // A default DateTime means the DOB has not been loaded yet. After the lookup it is
                // stored on the employee, so later calls with the same object skip the database
                // read.
                if (employee.DateOfBirth == new DateTime())
                {
                    EmployeeDAL eDAL = new EmployeeDAL();
                    dt = eDAL.GetDOBByEmpNo(employee, DbConn);
                    // An employee with no DOB row gets age 0 rather than an error; the finally
                    // block still runs.
                    if (dt == null || dt.Rows.Count == 0)
                        return 0;
                    // A row whose DOB is null or empty throws, so the caller sees a message
                    // instead of a conversion failure.
                    if (dt.Rows[0]["DOB"].ToString() == string.Empty)
                        throw new Exception("Date of birth not found. Please update in Employee Detail tab.");

                    //for check date and month purpose
                    string strTempDate = Convert.ToDateTime(dt.Rows[0]["DOB"]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    // The round trip through a dd/MM/yyyy string keeps only the calendar date. The
                    // single-letter parse pattern also accepts the two-digit day and month just
                    // produced.
                    employee.DateOfBirth = DateTime.ParseExact(strTempDate, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                // EffectivePeriod must be at least six characters in yyyyMM form. Characters 0–3
                // are the year and 4–5 the month; a shorter string throws
                // ArgumentOutOfRangeException.
                int PeriodMonthMonthIndex = Convert.ToInt32(employee.Progression.EffectivePeriod.Substring(4, 2)) +
                                            Convert.ToInt32(employee.Progression.EffectivePeriod.Substring(0, 4)) * 12;

                //payday yg year ni akan ditukar jadi month (multiply by 12)


                int dobMonthIndex = Convert.ToDateTime(employee.DateOfBirth).Year * 12;
                //orang yg dob year ni akan diukur year tu year lalu berapa bulan
                double MB4 = PeriodMonthMonthIndex - (dobMonthIndex + Convert.ToDateTime(employee.DateOfBirth).Month);
                //kemudian bulan lalu tadi ditambah dengan bulan dlm year.. katalah year tu jadi 12, amg plak jd 11- jadi possible to - 0.
                myAge = MB4;
                // Adding one counts the period month itself, so a period in the birth month of the
                // birth year gives 1 month, not 0.
                myAge++; //get the month right
                //then dibagi 12 untuk jadikan month lalu jadi year... hoors!
                myAge = myAge / 12;

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                // Closes only a connection this call opened, so a caller's connection stays
                // usable.
                if (boolOpenDB)
                {
                    CloseDB();
                }
            }

            return myAge;
        }

        /// <summary>
        /// Recomputes and saves an age for every service row of the employee, one per PERIOD, using
        /// the same month formula as GetAgeByDOB. Whether the division by 12 keeps a fraction
        /// depends on the type of Myage.
        /// </summary>
        public void UpdateEmployeeAge(Employee employee, AccessToken accesstoken)
        {
            DbToken Dtoken = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL eDAL = new EmployeeDAL();
            EmpServDAL empDAL = new EmpServDAL();
            System.Data.DataTable dt = new System.Data.DataTable();
            bool boolOpenDB = false;
            try
            {
                if (DbConn == null)
                {
                    boolOpenDB = true;
                    OpenDB(Dtoken);
                    // The transaction is started only when this call owns the connection, so all
                    // UpdateAge writes commit or roll back together. Under a caller's connection,
                    // the caller's transaction governs.
                    DbConn.TransBegin();
                }
                if (employee.DateOfBirth == new DateTime())
                {
                    // Unlike GetAgeByDOB, there is no empty-table check here: a missing row makes
                    // Rows[0] throw, and the catch rolls back.
                    employee.DateOfBirth = Convert.ToDateTime(eDAL.GetDOBByEmpNo(employee, DbConn).Rows[0]["DOB"]);
                }

                dt = empDAL.LoadDataByEmpNo(employee, DbConn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Setting Period.Value to the row's yyyyMM text is what the Month and Year
                        // read on the next line come from.
                        employee.Period.Value = dt.Rows[i]["PERIOD"].ToString();
                        int PeriodMonthMonthIndex = Convert.ToInt32(employee.Period.Month) +
                                                    Convert.ToInt32(employee.Period.Year) * 12;
                        //payday yg year ni akan ditukar jadi month (multiply by 12)

                        int dobMonthIndex = (employee.DateOfBirth).Year * 12;
                        //orang yg dob year ni akan diukur year tu year lalu berapa bulan
                        employee.Myage = (PeriodMonthMonthIndex - (dobMonthIndex + (employee.DateOfBirth).Month));
                        //kemudian bulan lalu tadi ditambah dengan bulan dlm year.. katalah year tu jadi 12, amg plak jd 11- jadi possible to - 0.
                        employee.Myage = employee.Myage + 1;
                        //then dibagi 12 untuk jadikan month lalu jadi year... hoors!
                        employee.Myage = employee.Myage / 12;

                        // The employee object now carries this row's period and age, so each
                        // service row is written with the age for its own period.
                        empDAL.UpdateAge(employee, DbConn);
                    }
                }
                if (boolOpenDB)
                {
                    // Commits only a transaction this call began.
                    DbConn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (boolOpenDB)
                {
                    // Rolls back only a transaction this call began, then rethrows.
                    DbConn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                eDAL = null;
                empDAL = null;
                if (boolOpenDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Picks a service period and returns the PERIOD of the first row that the DAL finds for
        /// empobj. dobMonthIndex actually holds StartYear's year, not a month index. Uses the
        /// DbConn parameter and opens nothing itself.
        /// </summary>
        public string GetPeriodForEmpServeUpdate(Employee empobj, DbConnect DbConn)
        {
            int dobMonthIndex = Convert.ToInt32(empobj.StartYear.Year);
            string DOBmonth = "";
            string ServePeriod = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            EmpServDAL empservDAL = new EmpServDAL();

            try
            {
                // The period stays empty unless StartYear's year is non-zero and a pay effective
                // date is set.
                if (dobMonthIndex != 0)
                {
                    if (empobj.Progression.PayeffectiveDate != new DateTime())
                    {
                        // A start year after the pay effective year gives January of the start
                        // year: StartYear 2025 with pay date March 2024 gives "202501". Otherwise
                        // the pay date's own month is used: StartYear 2023 with March 2024 gives
                        // "202403".
                        if (dobMonthIndex > empobj.Progression.PayeffectiveDate.Year)
                        {
                            DOBmonth = dobMonthIndex + "01";
                        }
                        else
                        {
                            DOBmonth = empobj.Progression.PayeffectiveDate.Year.ToString() + empobj.Progression.PayeffectiveDate.Month.ToString().PadLeft(2, '0');

                        }

                        
                    }
                }

                // This writes to the caller's empobj.Period, and that value is the one the DAL
                // query receives.
                empobj.Period.Value = DOBmonth;
                dt = empservDAL.GetPeriodByEmpNoAndEffectivePeriod(empobj, DbConn);
                // An empty result makes Rows[0] throw; the exception passes to the caller.
                ServePeriod = dt.Rows[0]["PERIOD"].ToString();

            }
            catch (Exception ex)
            {
                throw ex;   
            }
            finally
            {
                empservDAL = null;
            }
            return ServePeriod;
        }

        /// <summary>
        /// Rewrites service records from the employee's career progression rows. For each row it
        /// builds an EmployeeProgression with new values, old values from the last service record,
        /// a status date and the current age, then saves it with UpdateEmpServ2.
        /// </summary>
        public void UpdateEmpServeTable(Employee empobj, AccessToken accesstoken)
        {
            DataTable dt = new DataTable();
            DataTable empServDt = new DataTable();
            EmployeeProgressionDAL empProgDAL = new EmployeeProgressionDAL();
            EmployeeProgression empprog = new EmployeeProgression();
            EmpServDAL empServDAL = new EmpServDAL();
            Period period = new Period();
            bool throwerror = false;

            try
            {
                if (DbConn != null)
                {
                    // IsEncrypt is copied from the token on both paths, before any DAL call uses
                    // the connection.
                    DbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (DbConn == null)
                {
                    // Despite its name, this flag marks that this call owns the connection and
                    // transaction.
                    throwerror = true;

                    DbToken Dtoken = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.initsqlserverDbToken(accesstoken);

                    OpenDB(Dtoken);
                    DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    DbConn.TransBegin();
                }

                dt = empProgDAL.LoadCareerDataForEmpServByEmpNo(empobj.Progression, DbConn);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow drx = dt.Rows[i];

                    // Besides returning a period, this call sets empobj.Period.Value, which empobj
                    // carries into LoadLastRecordByPeriod.
                    period.Value = GetPeriodForEmpServeUpdate(empobj, DbConn);

                    empServDt = empServDAL.LoadLastRecordByPeriod(empobj, DbConn);

                    // empprog is one object reused for every row. Fields not assigned in an
                    // iteration keep the previous row's values.
                    empprog.Code = drx["CODE"].ToString().Trim();
                    empprog.Newslary = string.IsNullOrEmpty(drx["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(drx["NEW_SALARY"]);
                    empprog.Oldsalary = string.IsNullOrEmpty(drx["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(drx["OLD_SALARY"]);
                    empprog.Incrementsalary = string.IsNullOrEmpty(drx["INCREMENT_AMT"].ToString()) ? 0d : Convert.ToDouble(drx["INCREMENT_AMT"]);
                    empprog.Employee.EmployeeCostCentre[0].CostCentre.Value = drx["COST_CENTRE"].ToString();
                    empprog.Employee.Category.Value = drx["CATEGORY"].ToString();
                    empprog.Employee.Company.Code = drx["COMPANYCODE"].ToString();
                    empprog.Employee.Department.Value = drx["DEPARTMENT"].ToString();
                    empprog.Employee.Occupation.Value = drx["OCCUPATION"].ToString();
                    empprog.Employee.Section.Value = drx["SECTION"].ToString();
                    empprog.Employee.Division.Value = drx["DIVISION"].ToString();
                    empprog.Employee.Grade.Value = drx["GRADE"].ToString();
                    empprog.Employee.JobGrade.Value = drx["JOBGRADE"].ToString();
                    empprog.GrossWage = string.IsNullOrEmpty(drx["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(drx["GROSS_WAGE"]);

                    empprog.ProgressionDate = string.IsNullOrEmpty(drx["PROGRESSION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(drx["PROGRESSION_DATE"]);
                    empprog.PayeffectiveDate = string.IsNullOrEmpty(drx["PAY_EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(drx["PAY_EFFECTIVE_DATE"]);

                    // Old* values are copied only when a last service record exists; otherwise the
                    // previous iteration's old values remain.
                    if (empServDt.Rows.Count > 0)
                    {
                        empprog.OdlDivision = empServDt.Rows[0]["OLD_DIVISION"].ToString();
                        empprog.OldCategory = empServDt.Rows[0]["CATEGORY"].ToString();
                        empprog.OldDepartment = empServDt.Rows[0]["DEPARTMENT"].ToString();
                        empprog.OldCompany = empServDt.Rows[0]["COMPANY"].ToString();
                        empprog.OldSection = empServDt.Rows[0]["SECTION"].ToString();
                        empprog.OldCostCenter = empServDt.Rows[0]["COST_CENTRE"].ToString();
                        empprog.OldOccupation = empServDt.Rows[0]["OCCUPATION"].ToString();
                        empprog.OldGrade = empServDt.Rows[0]["GRADE"].ToString();
                        empprog.OldJobGrade = empServDt.Rows[0]["JOB_GRADE"].ToString();
                    }

                    // With no creation date, the status date falls back to the pay effective date
                    // parsed above.
                    if (string.IsNullOrEmpty(drx["CREATION_DATE"].ToString()))
                    {
                        empprog.Status_update = empprog.PayeffectiveDate;
                    }
                    else
                    {
                        empprog.Status_update = string.IsNullOrEmpty(drx["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(drx["CREATION_DATE"]);
                    }

                    // GetAgeByDOB runs on the open DbConn, so it neither opens nor closes a
                    // connection here. It reads empobj's EffectivePeriod, not this row's dates.
                    empprog.Employee.Myage = GetAgeByDOB(empobj, accesstoken);
                    empServDAL.UpdateEmpServ2(empprog, DbConn);

                }
                if (throwerror)
                {
                    DbConn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (throwerror)
                {
                    DbConn.TransRollback();
                }

                throw ex;
            }
            finally
            {
                if (throwerror)
                {
                    CloseDB();
                }
            }
        }




        /// <summary>
        /// Builds service records for each period between StartYear and EndYear. For each period
        /// that has a pay-group transaction row, it picks a progression row and fills a new
        /// EmployeeProgression with current and previous values. It then updates the existing
        /// service row for that period, or inserts one at or after the first pay effective period,
        /// and refreshes the service year and month.
        /// </summary>
        public void GenerateEmpServe(Employee employee, AccessToken accesstoken)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable dt0 = new System.Data.DataTable();
            System.Data.DataTable dtCheckData = new System.Data.DataTable();
            List<Period> lPeriod = new List<Period>();
            PayGroupTrxDAL paygrouptrxdal = new PayGroupTrxDAL();

            EmployeeProgressionDAL EmpProgDAL = new EmployeeProgressionDAL();
            EmpServDAL empServDAL = new EmpServDAL();
            DataRow[] drs;
            string DataStartPeriod = string.Empty;

            bool throwerror = false;

            try
            {
                if (DbConn != null)
                {
                    DbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (DbConn == null)
                {
                    throwerror = true;

                    DbToken Dtoken = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.initsqlserverDbToken(accesstoken);

                    OpenDB(Dtoken);
                    DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    DbConn.TransBegin();
                }

                PeriodBAL PeriodBAL = new PeriodBAL(DbConn);
                lPeriod = PeriodBAL.PeriodInYearRange(employee.StartYear, employee.EndYear);

                string PayGroupCode = employee.PayGroup.Code;

                // WEEKLY employees are looked up under the STD pay group. The original code is put
                // back only after the commit step, so if an exception escapes, the object keeps
                // STD.
                if (employee.PayGroup.Code == "WEEKLY")
                    employee.PayGroup.Code = "STD";

                dt = paygrouptrxdal.LoadByPeriodAndPayGroup(employee.PayGroup, DbConn);

                employee.Esetup0.Customize_Company = accesstoken.Customize_Company;

                dt0 = EmpProgDAL.LoadDataByEmpNoAndPayEffectiveDate(employee.Progression, DbConn);
                // The first progression row's pay effective date sets the start period; e.g. 15
                // July 2022 gives "202207". If there are no rows, DataStartPeriod stays empty, but
                // then the progression selections below are empty and the int.Parse comparison is
                // never reached.
                if (dt0 != null && dt0.Rows.Count > 0)
                {
                    DateTime dtPrgdate = Convert.ToDateTime(dt0.Rows[0]["PAY_EFFECTIVE_DATE"]);
                    employee.Period.Value = dtPrgdate.Year.ToString() + dtPrgdate.Month.ToString().PadLeft(2, '0');
                    DataStartPeriod = employee.Period.Value;
                }

                // Existing service rows are loaded once before the loop. Rows inserted during the
                // loop are not in this table, so each period decides update or insert against what
                // existed at the start.
                DataTable dtEmpServ = empServDAL.LoadDataAllByPeriodAndEmpNo(employee.No, employee.Period.Value, DbConn);

                for (int k = 0; k < lPeriod.Count; k++)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        employee.Progression.EffectivePeriod = lPeriod[k].Value;
                        // EffectivePeriod is set first because GetAgeByDOB reads it. The first
                        // call also caches the DOB on the employee for later periods.
                        employee.Myage = GetAgeByDOB(employee, accesstoken);

                        DataRow[] drs1 = dt.Select("PERIOD = '" + lPeriod[k].Value + "'");

                        // Periods with no pay-group transaction row are skipped entirely: nothing
                        // is written and no service year update runs.
                        if (drs1.Length == 0)
                            continue;

                        DataTable dt1 = drs1.CopyToDataTable();

                        // The pay group's END_DATE for this period sets the cut-off used by the
                        // progression filter below.
                        employee.PayGroup.EndDate = Convert.ToDateTime(dt1.Rows[0]["END_DATE"]);
                        employee.Period.Value = lPeriod[k].Value;

                        if (employee.IsGenerate2ndYear) //to allow move the next cycle in the very first cycle pay effective month
                        {
                            drs = dt0.Select("EMP_NO = '" + employee.No + "'");
                        }
                        else
                        {
                            // Without the IsGenerate2ndYear flag, only progression rows with a pay
                            // effective date on or before the period end apply. Values come from
                            // the first such row in dt0's order.
                            drs = dt0.Select("PAY_EFFECTIVE_DATE <= '" + employee.PayGroup.EndDate.ToString() + "'");
                        }

                        // A new object is built for each period, so the Old* values assigned for
                        // one period are not carried to the next.
                        EmployeeProgression EmpProg1 = new EmployeeProgression(employee);


                        if (drs.Length != 0)
                        {
                            DataTable dt2 = drs.CopyToDataTable();

                            EmpProg1.Code = dt2.Rows[0]["CODE"].ToString().Trim();
                            EmpProg1.Newslary = string.IsNullOrEmpty(dt2.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["NEW_SALARY"]);
                            EmpProg1.Oldsalary = string.IsNullOrEmpty(dt2.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["OLD_SALARY"]);
                            EmpProg1.Incrementsalary = string.IsNullOrEmpty(dt2.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["INCREMENT_AMT"]);
                            EmpProg1.Employee.EmployeeCostCentre[0].CostCentre.Value = dt2.Rows[0]["COST_CENTRE"].ToString();
                            EmpProg1.Employee.Category.Value = dt2.Rows[0]["CATEGORY"].ToString();
                            EmpProg1.Employee.Company.Code = dt2.Rows[0]["COMPANYCODE"].ToString();
                            EmpProg1.Employee.Department.Value = dt2.Rows[0]["DEPARTMENT"].ToString();
                            EmpProg1.Employee.Occupation.Value = dt2.Rows[0]["OCCUPATION"].ToString();
                            EmpProg1.Employee.Section.Value = dt2.Rows[0]["SECTION"].ToString();
                            EmpProg1.Employee.Division.Value = dt2.Rows[0]["DIVISION"].ToString();
                            EmpProg1.Employee.Grade.Value = dt2.Rows[0]["GRADE"].ToString();
                            EmpProg1.Employee.JobGrade.Value = dt2.Rows[0]["JOBGRADE"].ToString();
                            EmpProg1.GrossWage = string.IsNullOrEmpty(dt2.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dt2.Rows[0]["GROSS_WAGE"]);
                            EmpProg1.ProgressionDate = string.IsNullOrEmpty(dt2.Rows[0]["PROGRESSION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["PROGRESSION_DATE"]);
                            EmpProg1.PayeffectiveDate = string.IsNullOrEmpty(dt2.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            EmpProg1.Status_update = string.IsNullOrEmpty(dt2.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["CREATION_DATE"]);

                            // Company-specific columns are read only for the matching
                            // Customize_Company value, so other companies' result sets need not
                            // contain them.
                            if (accesstoken.Customize_Company == "ZENNETOR")
                            {
                                EmpProg1.PROFESSION_CODE = dt2.Rows[0]["PROFESSION_CODE"].ToString();
                                EmpProg1.JOB_BAND_CODE = dt2.Rows[0]["JOB_BAND_CODE"].ToString();
                            }

                            if (accesstoken.Customize_Company == "LORREVEX")
                            {
                                EmpProg1.EmploymentType = dt2.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                            }

                            // drs is reused: from here on it holds the existing service row for
                            // this period, and the update-or-insert choice below uses this value.
                            drs = dtEmpServ.Select("PERIOD = '" + employee.Period.Value + "'");

                            if (drs != null && drs.Length!=0)
                            {
                                EmpProg1.OldDepartment = drs[0]["DEPARTMENT"].ToString().Trim();
                                EmpProg1.OdlDivision = drs[0]["DIVISION"].ToString().Trim();
                                EmpProg1.OldCategory = drs[0]["CATEGORY"].ToString().Trim();
                                EmpProg1.OldCompany = drs[0]["COMPANY"].ToString().Trim();
                                EmpProg1.OldSection = drs[0]["SECTION"].ToString().Trim();
                                EmpProg1.OldCostCenter = drs[0]["COST_CENTRE"].ToString().Trim();
                                EmpProg1.OldCode = drs[0]["CODE"].ToString().Trim();
                                EmpProg1.OldOccupation = drs[0]["OCCUPATION"].ToString().Trim();
                                EmpProg1.OldGrade = drs[0]["GRADE"].ToString().Trim();
                                EmpProg1.OldJobGrade = drs[0]["JOB_GRADE"].ToString().Trim();

                                // Profession and job band old values are read for every company,
                                // so the service table must always supply these columns.
                                EmpProg1.OLD_PROFESSION_CODE = drs[0]["PROFESSION_CODE"].ToString().Trim();
                                EmpProg1.OLD_JOB_BAND_CODE = drs[0]["JOB_BAND_CODE"].ToString().Trim();

                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    EmpProg1.Old_EmploymentType = drs[0]["EMPLOYMENT_TYPE"].ToString();
                                }
                            }

                            EmpProg1.Status_update = string.IsNullOrEmpty(dt2.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dt2.Rows[0]["CREATION_DATE"]);

                            EmpProg1.Customize_Company = accesstoken.Customize_Company;

                            if (drs.Length != 0)
                            {
                                empServDAL.UpdateEmpServ(EmpProg1, DbConn);
                            }
                            else
                            {
                                // Periods with no service row are inserted only from the start
                                // period onward; with start "202207", "202205" is skipped and
                                // "202208" is inserted. Both values are six-digit yyyyMM strings,
                                // so the integer comparison follows calendar order.
                                if ((int.Parse(employee.Period.Value) >= int.Parse(DataStartPeriod)))
                                {
                                    empServDAL.InsertEmpServ(EmpProg1, DbConn);
                                }
                            }
                            // Runs for every period that reached this point, whether a row was
                            // updated, inserted or neither.
                            empServDAL.UpdateServiceYearAndMonth(employee.No, lPeriod[k].Value, DbConn);
                        }
                    }
                }


                // Commits only when this call opened the connection; otherwise the caller's
                // transaction decides.
                if (throwerror)
                {
                    DbConn.TransCommit();
                }

                employee.PayGroup.Code = PayGroupCode;
            }
            catch (Exception ex)
            {
                if (throwerror)
                {
                    // Rolls back only its own transaction before rethrowing.
                    DbConn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (throwerror)
                {
                    // Closes only a connection this call opened.
                    CloseDB();
                }
            }
        }
    }
}
