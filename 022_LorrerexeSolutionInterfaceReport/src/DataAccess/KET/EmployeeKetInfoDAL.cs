/*
 * Reads employee, pay-group, allowance, leave, medical and code records from the payroll database
 * and maps them into business objects for a report. Most methods follow one pattern: build an SQL
 * string, fill a fresh DataTable through DbConnect.FillTable on the connection's current
 * transaction dbTrans, copy each non-DBNull column into an object or list, then turn any non-empty
 * dbconn.ErrMsg into an Exception. Period strings start with a four-digit year and a two-digit
 * month (yyyyMM). The static helpers LastDateByPeriod and GetMonthFirstDate turn such a period
 * into the month's first and last day for the date-bounded lookups. VerifySQL is the one method
 * that reports failure as a false result instead of throwing.
 */
namespace Lorrerex.eSolution.InterfaceReport.DataAccess.KET
{
    using Lorrerex.eSolution.InterfaceReport.Application;
    using Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer;
    using Code = Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Code;
    using EmployeeInfo = Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.EmployeeInfo;
    using Allowance = Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Allowance;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DbUtil;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Has no fields, so every result depends only on the arguments and the passed connection, and
    /// one instance can serve any number of calls.
    /// </summary>
    public class EmployeeKetInfoDAL
    {
        public EmployeeKetInfoDAL() { }

        #region VerifySQL 2017-12-12
        /// <summary>
        /// Checks whether a filter fragment runs as SQL by appending query.QueryParamTRX after
        /// "EMP_NO &lt;&gt; ''" in a plain EMPLOYEE select. The fragment therefore has to begin
        /// with a connector such as AND. The method returns FillTable's own success flag. Any
        /// exception, including one from a malformed fragment, yields false rather than
        /// propagating.
        /// </summary>
        public bool VerifySQL(Query query, DbConnect DbConn)
        {
            bool isVerify = false;
            DataTable dt = new DataTable();
            try
            {
                // The selected rows land in dt and are never returned; only whether the statement
                // ran matters here.
                isVerify = DbConn.FillTable("SELECT * FROM EMPLOYEE WHERE EMP_NO <> '' " + query.QueryParamTRX, DbConn.dbTrans, dt);
            }
            catch
            {
                isVerify = false;
            }
            return isVerify;
        }
        #endregion VerifySQL 2017-12-12

        #region Get GetDataTable
        /// <summary>
        /// Returns distinct employees joined to their EMPSERV rows for the given periods, keeping
        /// only those not paid out before the period's year. XQuery, UQuery and WQuery are appended
        /// as-is after the base WHERE condition, so each must be empty or start with AND/OR. The
        /// method returns null, not an empty table, when nothing matches, so callers must test for
        /// null before reading Rows.
        /// </summary>
        public DataTable GetEntitledEmployee(string period, string cycle, DbConnect dbconn, string XQuery = "", string UQuery = "", string WQuery = "")
        {


            DataTable tbl = new DataTable();
            // The first four characters are taken as the year, e.g. "201803" gives "2018". A
            // period shorter than four characters throws ArgumentOutOfRangeException here.
            string year = period.Substring(0, 4);


            string strSQL = string.Empty;
            Dictionary<string, object> parms = new Dictionary<string, object>();

            // The whole trimmed period text is placed inside IN (...) verbatim, so it must already
            // be valid SQL list content. The LAST_PAYMENT_DATE test keeps an employee whose date
            // is NULL or 1900-01-01 (both treated as having no last payment). Otherwise the
            // payment year must be at least @Year. For example, with year 2018, a last payment on
            // 2019-03-31 is kept and one on 2017-12-31 is dropped.
            strSQL = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,NEW_IC,HIRED_DATE,PAY_TYPE,PAY_GROUP,COMPANY,OCCUPATION FROM EMPLOYEE " +
                                     "\r\n INNER JOIN EMPSERV ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO " +
                                     "\r\n WHERE EMPLOYEE.EMP_NO<>''  " + XQuery + UQuery + WQuery + 
                                     "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <=YEAR(LAST_PAYMENT_DATE)) AND EMPSERV.PERIOD IN (" + period.Trim() + ")";

            try
            {
                parms.Add("@Year",  year);
                // This is the only call in the class that passes the table by ref. The ErrMsg
                // check that follows raises database errors that FillTable reports without
                // throwing.
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref tbl, parms);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // A filled table with zero rows is collapsed to null here, so "no entitled employees"
            // and an empty result look the same to the caller.
            if (tbl != null && tbl.Rows.Count > 0)
            {
                return tbl;
            }
            else
                return null;
        }


        /// <summary>
        /// Lists ID, Code and Desc for category 'TEN' codes, with APY_MSG reduced to a known set.
        /// After RTRIM, a value of COL_VAL1, COL_VAL2 or empty is kept, and any other text becomes
        /// ''. For example, 'COL_VAL1  ' returns 'COL_VAL1' and 'OTHER' returns ''. A NULL APY_MSG
        /// makes the NOT IN test unknown, so it falls to ELSE and stays NULL.
        /// </summary>
        public DataTable LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(DbConnect dbconn)
        {


            string strsql = "Select ID," +
            "\r\n Code,[Desc]," +
  "\r\n (CASE WHEN RTRIM([APY_MSG]) NOT IN('COL_VAL1', 'COL_VAL2', '') THEN ''" +
  "\r\n ELSE RTRIM([APY_MSG]) END) As APY_MSG" +
"\r\nFrom CODE" +
"\r\nWhere" +
"\r\nCategory='TEN' ";

            DataTable dt = new DataTable();
            try
            {
                // The statement is fixed text with no parameters, so the parameterless FillTable
                // overload is used. Errors are raised from ErrMsg as in the other lookups.
                dbconn.FillTable(strsql, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Writes code.APY_MSG into the CODE row whose ID equals code.ID, restricted to CATEGORY
        /// 'TEN'. An ID that belongs to another category therefore updates no row and raises
        /// nothing. The update runs on dbconn.dbTrans like the reads, so it shares whatever
        /// transaction the caller opened on that connection.
        /// </summary>
        public void UpdateApyMsgbyID(Code code, DbConnect dbconn)
        {



            String query = "Update Code" +
                                "\r\nset" +
                                     "\r\n[APY_MSG]=@APY_MSG" +
                                "\r\nwhere" +
                                "\r\nCATEGORY='TEN' AND" +
                               "\r\n[ID]=@ID";


            // Every '@' in the statement text is swapped for the connection's ParamSyntax marker,
            // so placeholders follow the provider's syntax. The dictionary keys below keep the '@'
            // form. No other '@' may appear in this SQL, or it would be replaced too.
            query = query.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("@APY_MSG", code.APY_MSG);
            parms.Add("@ID", code.ID);
            try
            {


                // A failure reported only through ErrMsg is turned into an exception just below.
                // The finally block runs on both the success and the failure path.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parms);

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
                parms = null;
            }

        }


        #endregion Get GetDataTable

        #region GETCODEINFO
        /// <summary>
        /// Loads every CODE row across all categories with no filter and in database order. Each
        /// row becomes a Code object whose fields stay at their defaults wherever the column is
        /// NULL.
        /// </summary>
        public List<Code> GetCODEINFO(string period, string cycle, DbConnect dbconn)
        {


            DataTable tbl = new DataTable();
            List<Code> codeList = new List<Code>();


            string strSQL = "SELECT ID,CODE,[DESC],CATEGORY,[APY_MSG] FROM CODE ";

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl);

                foreach (DataRow row in tbl.Rows)
                {
                    Code code = new Code();
                    // The unboxing cast requires the ID column to come back as a 32-bit integer;
                    // any other numeric type throws InvalidCastException.
                    if (row["ID"] != DBNull.Value) { code.ID = (int)row["ID"]; }
                    // The CODE column is stored in KETCode. All text columns are trimmed, so
                    // padded values from fixed-width columns compare cleanly.
                    if (row["CODE"] != DBNull.Value) { code.KETCode = row["CODE"].ToString().Trim(); }
                    if (row["DESC"] != DBNull.Value) { code.DESC = row["DESC"].ToString().Trim(); }
                    if (row["CATEGORY"] != DBNull.Value) { code.CATEGORY = row["CATEGORY"].ToString().Trim(); }
                    if (row["APY_MSG"] != DBNull.Value)
                    {
                        code.APY_MSG = row["APY_MSG"].ToString().Trim();
                    }

                    codeList.Add(code);
                }
                // The error check runs after the loop, so a reported error discards the list built
                // so far by throwing.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return codeList;

        }
        #endregion GETCODEINFO


        #region GETCompanyNamebyCompanyCode
        /// <summary>
        /// Looks up CompanyName and Photograph for a company code and returns the first matching
        /// row. When none matches, it returns tbl.NewRow(): a detached row with the same two
        /// columns, each holding DBNull. Callers can therefore index the columns without a null
        /// check but must still test for DBNull.
        /// </summary>
        public DataRow GETCompanyNamebyCompanyCode(DbConnect dbconn, string companycode)
        {

            DataTable tbl = new DataTable();
            string strSQL = string.Empty;
            Dictionary<string, object> parms = new Dictionary<string, object>();
            strSQL = "SELECT CompanyName,Photograph FROM Companies where CompanyCode=@CompanyCode";
            parms.Add("@CompanyCode", companycode);

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                // An early return on a hit means ErrMsg is examined only when no row came back.
                if (tbl.Rows.Count > 0)
                    return tbl.Rows[0];
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return tbl.NewRow();

        }
        #endregion HDR

        #region GETEMPLOYMTbyEMPNO

        /// <summary>
        /// Returns the most recent employment record that took effect on or before the last day of
        /// the period's month. Place of work is resolved from the active 'LOC' code matching the
        /// employee's LOCATION_CODE. For example, with period "201802" the cutoff is 2018-02-28;
        /// records effective 2017-06-01 and 2018-03-01 yield the 2017-06-01 one. With no match, a
        /// default EmploymentInfo is returned.
        /// </summary>
        public EmploymentInfo GETEMPLOYMTbyEMPNO(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            EmploymentInfo empmtInfo = new EmploymentInfo();
            KETSERVICE service = new KETSERVICE();
            // LastDateByPeriod expects yyyyMM and throws on a shorter or non-numeric period,
            // before any query runs.
            DateTime enddateByPeriod = LastDateByPeriod(period);
            Dictionary<string, object> parms = new Dictionary<string, object>();


            // TOP 1 with EFFECTIVE_DATE DESC picks the latest qualifying row; ties on the same
            // date resolve in an order the database chooses.
            string strSQL = "SELECT TOP 1 EMPLOYMT.EMP_NO,EMPLOYMT.TENURE_SERV,EMPLOYMT.EFFECTIVE_DATE,EMPLOYMT.PROBATION_PRD,EMPLOYMT.EXPIRY_DATE,EMPLOYMT.CONFIRM_ON_DATE,EMPLOYMT.IC_CHECK_NO,(SELECT [DESC] FROM CODE where CODE = EMPLOYEE.LOCATION_CODE AND CATEGORY='LOC' AND ISACTIVE = 1) AS PlaceOfWork " +
                              "\r\nFROM EMPLOYEE, EMPLOYMT " +
                              "\r\nWhere EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO AND EMPLOYMT.EMP_NO = @EMP_NO AND EMPLOYMT.EFFECTIVE_DATE <= @EFFECTIVE_DATE " +
                              " Order by EMPLOYMT.EFFECTIVE_DATE DESC ";
            parms.Add("@EMP_NO", empcode);
            parms.Add("@EFFECTIVE_DATE",  enddateByPeriod);
            try
            {
                dbconn.FillTable(strSQL,dbconn.dbTrans,tbl,parms);
                if (tbl.Rows.Count > 0)
                {
                    if (tbl.Rows[0]["EMP_NO"] != DBNull.Value) { empmtInfo.EMP_NO = tbl.Rows[0]["EMP_NO"].ToString().Trim(); }
                    if (tbl.Rows[0]["TENURE_SERV"] != DBNull.Value) { empmtInfo.TENURE_SERV = tbl.Rows[0]["TENURE_SERV"].ToString().Trim(); }
                    if (tbl.Rows[0]["PROBATION_PRD"] != DBNull.Value) { empmtInfo.PROBATION_PRD = tbl.Rows[0]["PROBATION_PRD"].ToString().Trim(); }
                    // The date columns are unboxed directly, so they must be datetime columns.
                    // NULL columns leave the object's default values in place.
                    if (tbl.Rows[0]["EFFECTIVE_DATE"] != DBNull.Value) { empmtInfo.EFFECTIVE_DATE = (DateTime)tbl.Rows[0]["EFFECTIVE_DATE"]; }
                    if (tbl.Rows[0]["EXPIRY_DATE"] != DBNull.Value) { empmtInfo.EXPIRY_DATE = (DateTime)tbl.Rows[0]["EXPIRY_DATE"]; }
                    if (tbl.Rows[0]["CONFIRM_ON_DATE"] != DBNull.Value) { empmtInfo.CONFIRM_ON_DATE = (DateTime)tbl.Rows[0]["CONFIRM_ON_DATE"]; }
                    // The direct string casts require these columns to be character types. The
                    // place of work is stored in PALCEOFWORK.
                    if (tbl.Rows[0]["IC_CHECK_NO"] != DBNull.Value) { empmtInfo.IC_CHECK_NO = ((string)tbl.Rows[0]["IC_CHECK_NO"]); }
                    if (tbl.Rows[0]["PlaceOfWork"] != DBNull.Value) { empmtInfo.PALCEOFWORK = (string)tbl.Rows[0]["PlaceOfWork"]; }
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return empmtInfo;

        }
        #endregion GETEMPLOYMTbyEMPNO

        #region GetEmployeeInfoByEmpNo
        /// <summary>
        /// Maps the EMPLOYEE row for one employee number into EmployeeInfo. Every row is copied
        /// onto the same object, so if several rows matched, the last one's values win. With no
        /// match, the object keeps its defaults.
        /// </summary>
        public EmployeeInfo GetEmployeeInfoByEmpNo(string period, string cycle, DbConnect dbconn,string empno)
        {

            DataTable tbl = new DataTable();
            EmployeeInfo EmpInfo = new EmployeeInfo();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE,PAY_TYPE,PAY_GROUP " +
                               "FROM EMPLOYEE " +
                               "WHERE EMP_NO=@EMP_NO ";
            parms.Add("@EMP_NO", empno);


            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                foreach (DataRow row in tbl.Rows)
                {

                    if (row["EMP_NO"] != DBNull.Value) { EmpInfo.EMP_NO = row["EMP_NO"].ToString().Trim(); }
                    if (row["EMP_NAME"] != DBNull.Value) { EmpInfo.EMPNAME = row["EMP_NAME"].ToString().Trim(); }
                    if (row["NEW_IC"] != DBNull.Value) { EmpInfo.NEWIC = row["NEW_IC"].ToString().Trim(); }
                    if (row["HIRED_DATE"] != DBNull.Value) { EmpInfo.HIRED_DATE = (DateTime)row["HIRED_DATE"]; }
                    if (row["PAY_TYPE"] != DBNull.Value) { EmpInfo.PAY_TYPE = row["PAY_TYPE"].ToString().Trim(); }
                    if (row["PAY_GROUP"] != DBNull.Value) { EmpInfo.PAY_GROUP = row["PAY_GROUP"].ToString().Trim(); }

                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return EmpInfo;

        }
        #endregion GetEmployeeInfoByEmpNo


        #region GetPayGroupMasterByYear
        /// <summary>
        /// Reads a pay group's settings for one explicit year; the period is not used to derive it.
        /// The select returns literal empty strings for dateofsalarypayment, dateofovertimepayment
        /// and overtimeperiod, so those three properties always come back as "".
        /// </summary>
        public PayGroupMaster GetPayGroupMasterByYear(string period, string cycle, DbConnect dbconn, string paygroup, string year)
        {

            DataTable tbl = new DataTable();
            PayGroupMaster payGroupMaster = new PayGroupMaster();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT workinghours,DayWorkPerWeek,hourworkperyear,payGroup,''  dateofsalarypayment,'' dateofovertimepayment,'' overtimeperiod From PayGroupMaster where PayGroup=@paygroup and [Year]=@year";
                               




            try
            {

                parms.Add("@paygroup", paygroup);
                parms.Add("@year", year);



                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                // If a pay group has several rows for the year, later rows overwrite earlier ones
                // in the single returned object.
                foreach (DataRow row in tbl.Rows)
                {


                    // DataTable column lookup by name ignores case when no two columns differ only
                    // by case, so "WorkingHours" finds the lower-case workinghours column.
                    // WorkingHours is unboxed as a string and DayWorkPerWeek as a double, so those
                    // columns must have exactly those types.
                    if (row["WorkingHours"] != DBNull.Value) { payGroupMaster.WorkingHours = (string)row["WorkingHours"]; }
                    if (row["DayWorkPerWeek"] != DBNull.Value) { payGroupMaster.DayWorkPerWeek = (double)row["DayWorkPerWeek"]; }
                    // HourWorkPerYear goes through Convert.ToDecimal, so any numeric column type
                    // is accepted here.
                    if (row["HourWorkPerYear"] != DBNull.Value) { payGroupMaster.HourWorkPerYear = Convert.ToDecimal(row["HourWorkPerYear"]); }
                    if (row["PAYGROUP"] != DBNull.Value)
                    {
                        payGroupMaster.PAYGROUP = (string)row["PAYGROUP"];
                    }
                    if (row["DateOfSalaryPayment"] != DBNull.Value) { payGroupMaster.DateOfSalaryPayment = (string)row["DateOfSalaryPayment"]; }
                    if (row["DateOfOvertimePayment"] != DBNull.Value) { payGroupMaster.DateOfOvertimePayment = (string)row["DateOfOvertimePayment"]; }
                    if (row["OvertimePeriod"] != DBNull.Value) { payGroupMaster.OvertimePeriod = (string)row["OvertimePeriod"]; }

                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return payGroupMaster;

        }
        #endregion GetPayGroupMasterByYear

        #region GetEmployeeCarrerByEmpNo
        /// <summary>
        /// Returns the salary progression with the latest PROGRESSION_DATE among rows whose
        /// PAY_EFFECTIVE_DATE is on or before PayEffectiveDate. Selection filters on one date and
        /// orders by the other. For example, with a cutoff of 2018-06-30, a row paid from
        /// 2018-05-01 with progression 2018-04-15 beats one paid from 2018-01-01 with progression
        /// 2017-12-01. A row paid from 2018-07-01 is excluded.
        /// </summary>
        public EmployeeCareer GetEmployeeCarrerByEmpNo(string period, string cycle, DbConnect dbconn, string empno,DateTime PayEffectiveDate)
        {

            DataTable tbl = new DataTable();
            EmployeeCareer employeecareer = new EmployeeCareer();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT TOP 1 EMP_NO,NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE FROM EMP_PROS " +
                               "Where EMP_NO =@EMP_NO AND PAY_EFFECTIVE_DATE <=@PayEffectiveDate" +
                               " Order by PROGRESSION_DATE DESC";

            parms.Add("@EMP_NO", empno);
            parms.Add("@PayEffectiveDate", PayEffectiveDate);


            try
            {

                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                if (tbl.Rows.Count > 0)
                {

                    if (tbl.Rows[0]["EMP_NO"] != DBNull.Value) { employeecareer.EMP_NO = tbl.Rows[0]["EMP_NO"].ToString().Trim(); }
                    if (tbl.Rows[0]["PROGRESSION_DATE"] != DBNull.Value) { employeecareer.PROGRESSION_DATE = (DateTime)tbl.Rows[0]["PROGRESSION_DATE"]; }
                    if (tbl.Rows[0]["PAY_EFFECTIVE_DATE"] != DBNull.Value) { employeecareer.PAY_EFFECTIVE_DATE = (DateTime)tbl.Rows[0]["PAY_EFFECTIVE_DATE"]; }
                    // NEW_SALARY is unboxed as double, so the column must be a float type; a
                    // decimal column would throw InvalidCastException.
                    if (tbl.Rows[0]["NEW_SALARY"] != DBNull.Value) { employeecareer.NEW_SALARY = (double)tbl.Rows[0]["NEW_SALARY"]; }


                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return employeecareer;

        }
        #endregion GetEmployeeCarrerByEmpNo


        #region GetEmployeeAllowanceByEmpNo
        /// <summary>
        /// Returns every EMP_ALW row of the employee with no date or amount-sign filter, unlike the
        /// per-period allowance and deduction lookups below.
        /// </summary>
        public List<EmployeeAllowance> GetEmployeeAllowanceByEmpNo(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<EmployeeAllowance> allowanceList = new List<EmployeeAllowance>();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT EMP_NO,ALLOW_CODE,STARTDATE,ENDDATE,[AMT] FROM EMP_ALW " +
                              "Where EMP_NO= @EMP_NO ";
            parms.Add("@EMP_NO", empcode);

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    EmployeeAllowance empallow = new EmployeeAllowance();

                    if (row["EMP_NO"] != DBNull.Value) { empallow.EMP_NO = row["EMP_NO"].ToString().Trim(); }
                    if (row["ALLOW_CODE"] != DBNull.Value) { empallow.ALLOW_CODE = row["ALLOW_CODE"].ToString().Trim(); }
                    if (row["STARTDATE"] != DBNull.Value) { empallow.START_DATE = (DateTime)row["STARTDATE"]; }
                    if (row["ENDDATE"] != DBNull.Value) { empallow.END_DATE = (DateTime)row["ENDDATE"]; }
                    // AMT is unboxed as double here and in the two per-period lookups, so they all
                    // rely on the same float column type.
                    if (row["AMT"] != DBNull.Value) { empallow.AMT = (double)row["AMT"]; }



                    allowanceList.Add(empallow);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return allowanceList;

        }
        #endregion GetEmployeeAllowanceByEmpNo

        #region GetAllAllowance
        /// <summary>
        /// Reads the whole ALLOWNCE table: code, year and description of every allowance,
        /// unfiltered and in database order. DESC is kept untrimmed, unlike the other two text
        /// columns.
        /// </summary>
        public List<Allowance> GetAllAllowance(string period, string cycle, DbConnect dbconn)
        {

            DataTable tbl = new DataTable();
            List<Allowance> allowanceList = new List<Allowance>();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = " SELECT ALLOW_CODE,[YEAR],[DESC] FROM ALLOWNCE  ";
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl);

                foreach (DataRow row in tbl.Rows)
                {
                    Allowance allowance = new Allowance();

                    if (row["ALLOW_CODE"] != DBNull.Value) { allowance.Allow_Code = row["ALLOW_CODE"].ToString().Trim(); }
                    if (row["YEAR"] != DBNull.Value) { allowance.Year = row["YEAR"].ToString().Trim(); }
                    if (row["DESC"] != DBNull.Value) { allowance.DESC = ((string)row["DESC"]); }




                    allowanceList.Add(allowance);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return allowanceList;

        }
        #endregion GetAllAllowance


        #region GetFixedAllowancePerSalaryPeriod
        /// <summary>
        /// Returns the employee's positive allowances that cover the whole period month. STARTDATE
        /// must be on or before the 1st and ENDDATE on or after the last day, with NULL meaning
        /// open-ended. For example, with period "201804", start 2018-03-15 and no end is included.
        /// Start 2018-04-10 is excluded because it begins mid-month, and end 2018-04-20 is excluded
        /// because it stops before month end.
        /// </summary>
        public List<FixedAllowanceDeductionPerPeriod> GetFixedAllowancePerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<FixedAllowanceDeductionPerPeriod> allowAmtPerPeriodList = new List<FixedAllowanceDeductionPerPeriod>();
            KETSERVICE service = new KETSERVICE();


            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT EMP_NO,ALLOW_CODE,STARTDATE,ENDDATE,[AMT] FROM EMP_ALW " +
"Where EMP_NO= @EMP_NO AND ((STARTDATE IS NULL OR STARTDATE <=@START_DATE) AND (ENDDATE IS NULL OR ENDDATE >=@END_DATE)) AND [AMT] >0";


            parms.Add("@EMP_NO", empcode);
            parms.Add("@START_DATE",  GetMonthFirstDate(period));
           
            parms.Add("@END_DATE",  LastDateByPeriod(period));

            try
            {


                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                if (tbl != null)
                {
                    // OrderNo numbers the entries 1, 2, 3 in the order the rows came back; the
                    // query has no ORDER BY, so that order is the database's.
                    int orderNo = 0;
                    foreach (DataRow row in tbl.Rows)
                    {
                        orderNo += 1;
                        FixedAllowanceDeductionPerPeriod allowanceList = new FixedAllowanceDeductionPerPeriod();
                        allowanceList.OrderNo = orderNo;
                        if (row["EMP_NO"] != DBNull.Value) { allowanceList.Emp_No = row["EMP_NO"].ToString().Trim(); }
                        if (row["ALLOW_CODE"] != DBNull.Value) { allowanceList.PayItem = row["ALLOW_CODE"].ToString().Trim(); }
                        if (row["AMT"] != DBNull.Value) { allowanceList.AllowanceAmt = (double)row["AMT"]; }

                        allowAmtPerPeriodList.Add(allowanceList);
                    }
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return allowAmtPerPeriodList;

        }
        #endregion GetFixedAllowancePerSalaryPeriod


        #region GetFixedDeductionPerSalaryPeriod
        /// <summary>
        /// Mirrors GetFixedAllowancePerSalaryPeriod but keeps only AMT &lt; 0, so amounts stay
        /// negative in AllowanceAmt. Rows with AMT = 0 appear in neither list. The same whole-month
        /// window rule applies: started by the 1st, not ended before the last day.
        /// </summary>
        public List<FixedAllowanceDeductionPerPeriod> GETFixedDeductionPerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<FixedAllowanceDeductionPerPeriod> deductionPerPeriodList = new List<FixedAllowanceDeductionPerPeriod>();
            KETSERVICE service = new KETSERVICE();

            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT EMP_NO,ALLOW_CODE,STARTDATE,ENDDATE,[AMT] FROM EMP_ALW " +
                              "Where EMP_NO= @EMP_NO AND ((STARTDATE IS NULL OR STARTDATE <=@START_DATE) AND (ENDDATE IS NULL OR ENDDATE >=@END_DARE)) AND [AMT] <0";

            parms.Add("@EMP_NO", empcode);
            parms.Add("@START_DATE", GetMonthFirstDate(period));
            // The key @END_DARE must match the placeholder spelled the same way in strSQL;
            // renaming one without the other leaves the parameter unbound.
            parms.Add("@END_DARE",LastDateByPeriod(period));
            try
            {
                int orderNo = 0;
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                foreach (DataRow row in tbl.Rows)
                {
                    orderNo += 1;
                    FixedAllowanceDeductionPerPeriod allowanceList = new FixedAllowanceDeductionPerPeriod();
                    allowanceList.OrderNo = orderNo;
                    if (row["EMP_NO"] != DBNull.Value) { allowanceList.Emp_No = row["EMP_NO"].ToString().Trim(); }
                    if (row["ALLOW_CODE"] != DBNull.Value) { allowanceList.PayItem = row["ALLOW_CODE"].ToString().Trim(); }
                    if (row["AMT"] != DBNull.Value) { allowanceList.AllowanceAmt = (double)row["AMT"]; }

                    deductionPerPeriodList.Add(allowanceList);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return deductionPerPeriodList;

        }
        #endregion GetFixedDeductionPerSalaryPeriod


        #region GetCPF_Contribution_Payable
        /// <summary>
        /// Returns true when the employee's FUND_LEVY is one of the listed codes. COUNT(*) always
        /// yields exactly one row, so an unknown employee number gives 0 and therefore false rather
        /// than an error.
        /// </summary>
        public bool GetCPF_Contribution_Payable(string period, string cycle, DbConnect dbconn,string empno)
        {
            int cnt = 0;


            DataTable tbl = new DataTable();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT Count(*) FROM EMPLOYEE WHERE FUND_LEVY IN ('CLASS1','COW','CSM','NPE','MPF','FIX','VOL1','VOL2','VOL3','VOL4','VOL5','NPE','PEN','PR_ER','PR') and EMP_NO =@EMP_NO";
            parms.Add("@EMP_NO", empno);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                if (tbl.Rows.Count > 0 && tbl.Rows[0][0] != DBNull.Value)
                {
                    cnt = Convert.ToInt32(tbl.Rows[0][0]);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }

            if (cnt > 0)
                return true;
            else return false;


        }

        #endregion GetCPF_Contribution_Payable


        #region GetLeaveInfobyEmpNo
        /// <summary>
        /// Lists leave entitlements for the financial year taken from the first four characters of
        /// period, e.g. "201807" gives FIN_PERIOD "2018". ISNULL turns a NULL FULL into 0, so the
        /// FULL column never arrives as DBNull. It is still unboxed as double, so its type must be
        /// float.
        /// </summary>
        public List<EmployeeLeaveEntitlement> GetLeaveInfobyEmpNo(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<EmployeeLeaveEntitlement> entitleList = new List<EmployeeLeaveEntitlement>();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT EMPCODE,LEAVE_CODE,ISNULL([FULL],0) as [FULL],FIN_PERIOD FROM EMPENT " +
                            "WHERE EMPCODE=@EMPCODE AND FIN_PERIOD=@FIN_PERIOD";
            parms.Add("@EMPCODE", empcode);
            parms.Add("@FIN_PERIOD", period.Substring(0, 4));

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    EmployeeLeaveEntitlement leaveentitle = new EmployeeLeaveEntitlement();

                    if (row["EMPCODE"] != DBNull.Value) { leaveentitle.EMP_NO = row["EMPCODE"].ToString().Trim(); }
                    if (row["LEAVE_CODE"] != DBNull.Value) { leaveentitle.LEAVE_CODE = row["LEAVE_CODE"].ToString().Trim(); }
                    if (row["FULL"] != DBNull.Value) { leaveentitle.FULL = (double)row["FULL"]; }
                    if (row["FIN_PERIOD"] != DBNull.Value) { leaveentitle.FIN_PERIOD = row["FIN_PERIOD"].ToString().Trim(); }


                    entitleList.Add(leaveentitle);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return entitleList;

        }

        #endregion GetLeaveInfobyEmpNo

        #region GetPaidMedicalExaminationFee
        /// <summary>
        /// Returns true when a 'MED' medical row exists for the employee with an employer amount
        /// above 0. Only the first returned row is read; with several MED rows and no ORDER BY,
        /// which one counts is up to the database. A missing row, NULL or zero amount all give
        /// false.
        /// </summary>
        public bool GetPaidMedicalExaminationFee(string period, string cycle, DbConnect dbconn, string empcode)
        {


            
            double empamount = 0;
            

            DataTable tbl = new DataTable();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "Select EMPLOYER_AMOUNT from MEDICAL Where MEDICAL_CODE='MED' AND EMPCODE=@EMPCODE";
            parms.Add("@EMPCODE", empcode);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                if (tbl.Rows.Count > 0 && tbl.Rows[0][0] != DBNull.Value)
                {
                    empamount = Convert.ToDouble(tbl.Rows[0][0]);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }

            if (empamount > 0)
                return true;
            else return false;


        }

        #endregion GetPaidMedicalExaminationFee

        #region GetTerminationByEmpNo
        /// <summary>
        /// Maps the employee's TERMINATION row into EmployeeTermination. If more than one row
        /// matches, the last one read wins. With none, the default object is returned. NOTICE_PRD
        /// must be a float column for the double cast.
        /// </summary>
        public EmployeeTermination GetTerminationByEmpNo(string period, string cycle, DbConnect dbconn, string empno)
        {

            DataTable tbl = new DataTable();
            EmployeeTermination terminationInfo = new EmployeeTermination();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT EMP_NO,NOTICE_PRD,TENDER_TYPE FROM TERMINATION Where EMP_NO=@EMP_NO";
            parms.Add("@EMP_NO", empno);


            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    if (row["EMP_NO"] != DBNull.Value) { terminationInfo.EMP_NO = row["EMP_NO"].ToString().Trim(); }
                    if (row["NOTICE_PRD"] != DBNull.Value) { terminationInfo.NOTICE_PRD = (double)row["NOTICE_PRD"]; }
                    if (row["TENDER_TYPE"] != DBNull.Value) { terminationInfo.TENDER_TYPE = (string)row["TENDER_TYPE"]; }

                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return terminationInfo;

        }
        #endregion GetTermination

        #region GetEMPLOYEEDETAILbyEMPNO



        /// <summary>
        /// Reads company code and occupation from EMPSERV for one employee and period. PERIOD is
        /// compared for equality with the full period string, so here it must be a single value,
        /// not the IN-list text GetEntitledEmployee accepts. Multiple matches overwrite each other,
        /// last wins.
        /// </summary>
        public EmployeeDetails GetEMPLOYEEDETAILbyEMPNO(string period, string cycle, DbConnect dbconn, string empno)
        {

            DataTable tbl = new DataTable();
            EmployeeDetails empdetails = new EmployeeDetails();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT EMP_NO,COMPANY,OCCUPATION FROM EMPSERV WHERE EMP_NO=@EMP_NO AND PERIOD=@PERIOD";
            parms.Add("@EMP_NO", empno);
            parms.Add("@PERIOD", period);



            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {

                    if (row["EMP_NO"] != DBNull.Value) { empdetails.EMP_NO = row["EMP_NO"].ToString().Trim(); }
                    if (row["COMPANY"] != DBNull.Value) { empdetails.COMPANYCODE = row["COMPANY"].ToString().Trim(); }
                    if (row["OCCUPATION"] != DBNull.Value) { empdetails.OCCUPATION = (string)row["OCCUPATION"]; }

                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return empdetails;

        }




        #endregion GetEMPLOYEEDETAILbyEMPNO


        #region GetCPF_Contribution
        /// <summary>
        /// Returns true when the employee's FUND_LEVY equals any FW_LEVY category other than 'FWL'.
        /// A NULL FUND_LEVY matches nothing and gives false. SELECT * is used only to count
        /// matching rows. The result depends solely on that count, with no ErrMsg check in this
        /// method.
        /// </summary>
        public bool GetCPF_Contribution(string period, string cycle, DbConnect dbconn, string empno)
        {
            int cnt = 0;

            DataTable tbl = new DataTable();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT * FROM EMPLOYEE WHERE FUND_LEVY IN (select category from FW_LEVY wHERE CATEGORY <>'FWL') and EMP_NO= @EMP_NO";
            parms.Add("@EMP_NO", empno);




            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);
                cnt = tbl.Rows.Count;
                if (cnt > 0)
                { return true; }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }


        #endregion GetCPF_Contribution



        #region GetFormTextbyKetCode
        /// <summary>
        /// Builds the first day of the yyyyMM month, moves one month ahead and steps back a day.
        /// For example, "201802" gives 2018-02-01, then 2018-03-01, then 2018-02-28. "201612"
        /// crosses the year: 2017-01-01 becomes 2016-12-31. Characters after the sixth are ignored,
        /// and a month outside 01–12 throws ArgumentOutOfRangeException. The result is at midnight,
        /// so a stored datetime later on that last day compares as greater.
        /// </summary>
        public static DateTime LastDateByPeriod(string period)
        {
            DateTime enddateOfMonth;

            DateTime t = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);

            t = t.AddMonths(1);
            enddateOfMonth = t.AddDays(-1);


            return enddateOfMonth;

        }


        /// <summary>
        /// Returns midnight on the first day of the yyyyMM month, e.g. "201804" gives 2018-04-01.
        /// It has the same length and month-range exceptions as LastDateByPeriod, and it is used as
        /// the lower bound for allowance start dates.
        /// </summary>
        public static DateTime GetMonthFirstDate(string period)
        {
            DateTime enddateOfMonth = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
            return enddateOfMonth;

        }

      



        #endregion







        #region SETTING_GETEMPLOYEECAREERBYEMPNO
        /// <summary>
        /// Returns every EMP_PROS row for the employee, unfiltered and unordered, where
        /// GetEmployeeCarrerByEmpNo picks a single dated row. Date fields stay at their defaults
        /// when NULL.
        /// </summary>
        public List<EmployeeCareer> GETCAREERBYEMPNO(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<EmployeeCareer> employeecareerList = new List<EmployeeCareer>();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT EMP_NO,NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE FROM EMP_PROS " +
                              "Where EMP_NO= @EMP_NO ";
            parms.Add("@EMP_NO", empcode);

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    EmployeeCareer empcareer = new EmployeeCareer();

                    if (row["EMP_NO"] != DBNull.Value) { empcareer.EMP_NO = row["EMP_NO"].ToString().Trim(); }
                    if (row["PAY_EFFECTIVE_DATE"] != DBNull.Value) { empcareer.PAY_EFFECTIVE_DATE = (DateTime)row["PAY_EFFECTIVE_DATE"]; }
                    if (row["PROGRESSION_DATE"] != DBNull.Value) { empcareer.PROGRESSION_DATE = (DateTime)row["PROGRESSION_DATE"]; }
                    if (row["NEW_SALARY"] != DBNull.Value) { empcareer.NEW_SALARY = (double)row["NEW_SALARY"]; }



                    employeecareerList.Add(empcareer);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return employeecareerList;

        }
        #endregion SETTING_GETEMPLOYEECAREERBYEMPNO




        #region GETMEDICALAMOUNTBYEMPNO



        public List<MedicalClaim> GETMEDICALCLIMBYEMPNO(string period, string cycle, DbConnect dbconn, string empcode)
        {

            DataTable tbl = new DataTable();
            List<MedicalClaim> medicalList = new List<MedicalClaim>();
            Dictionary<string, object> parms = new Dictionary<string, object>();
            string strSQL = "SELECT EMPLOYER_AMOUNT,MEDICAL_CODE,EMPCODE FROM MEDICAL Where EMPCODE= @EMPCODE ";
            parms.Add("@EMPCODE", empcode);

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    MedicalClaim medical = new MedicalClaim();

                    if (row["EMPCODE"] != DBNull.Value) { medical.EMP_CODE = row["EMPCODE"].ToString().Trim(); }
                    if (row["MEDICAL_CODE"] != DBNull.Value) { medical.MEDICAL_CODE = (string)row["MEDICAL_CODE"]; }
                    if (row["EMPLOYER_AMOUNT"] != DBNull.Value) { medical.EMPLOYER_AMOUNT = Convert.ToDouble(row["EMPLOYER_AMOUNT"]); }




                    medicalList.Add(medical);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return medicalList;

        }
        #endregion GETMEDICALAMOUNTBYEMPNO



        #region GetPayGroupDetailsByYear
        /// <summary>
        /// Returns one PayGroupDetails per stored row for the pay group and year, each holding a
        /// week number and ten day columns as strings. The list keeps the database's row order, so
        /// callers needing week order must sort by WeekNumber.
        /// </summary>
        public List<PayGroupDetails> GetPayGroupDetailsByYear(string period, string cycle, DbConnect dbconn, string paygroup, string year)
        {

            DataTable tbl = new DataTable();
            List<PayGroupDetails> payGroupDetailsList = new List<PayGroupDetails>();
            Dictionary<string, object> parms = new Dictionary<string, object>();

            string strSQL = "SELECT PayGroup,[Year],WeekNumber,Day1,Day2,Day3,Day4,Day5,Day6,Day7,Day8,Day9,Day10 From PayGroupDetails where PayGroup=@paygroup and [Year]=@year";
                               




            try
            {

                parms.Add("@paygroup", paygroup);
                parms.Add("@year", year);



                dbconn.FillTable(strSQL, dbconn.dbTrans, tbl, parms);

                foreach (DataRow row in tbl.Rows)
                {
                    PayGroupDetails payGroupDetails = new PayGroupDetails();

                    if (row["PayGroup"] != DBNull.Value) { payGroupDetails.PayGroup = row["PayGroup"].ToString().Trim(); }
                    if (row["Year"] != DBNull.Value) { payGroupDetails.Year = row["Year"].ToString().Trim(); }
                    if (row["WeekNumber"] != DBNull.Value) { payGroupDetails.WeekNumber = Convert.ToDouble(row["WeekNumber"]); }
                    if (row["Day1"] != DBNull.Value) { payGroupDetails.Day1 = (string)row["Day1"]; }
                    if (row["Day2"] != DBNull.Value) { payGroupDetails.Day2 = (string)row["Day2"]; }
                    if (row["Day3"] != DBNull.Value) { payGroupDetails.Day3 = (string)row["Day3"]; }
                    if (row["Day4"] != DBNull.Value) { payGroupDetails.Day4 = (string)row["Day4"]; }
                    if (row["Day5"] != DBNull.Value) { payGroupDetails.Day5 = (string)row["Day5"]; }
                    if (row["Day6"] != DBNull.Value) { payGroupDetails.Day6 = (string)row["Day6"]; }
                    if (row["Day7"] != DBNull.Value) { payGroupDetails.Day7 = (string)row["Day7"]; }
                    if (row["Day8"] != DBNull.Value) { payGroupDetails.Day8 = (string)row["Day8"]; }
                    if (row["Day9"] != DBNull.Value) { payGroupDetails.Day9 = (string)row["Day9"]; }
                    if (row["Day10"] != DBNull.Value) { payGroupDetails.Day10 = (string)row["Day10"]; }



                    payGroupDetailsList.Add(payGroupDetails);
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return payGroupDetailsList;

        }
        #endregion GetPayGroupDetailsByYear

    }
}
