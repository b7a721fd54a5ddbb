/*
 * Collects each employee's yearly income totals and fund-contribution splits from payroll history
 * for one tax year, and reads or deletes the year's stored rows in IR8A2022 and IRFUND2022. The
 * read and delete helpers first resolve employee numbers through GetEmpNoByQueryAll and join them
 * into a quoted IN list. ProcessPayrollData is the main path. It reads the year's IR8APARA row to
 * set the bonus windows, then builds one income query with a correlated subquery per pay-code
 * group. It fills the CPFEE-related columns through PayrollIRAdapter.GenerateIRAS and turns fund
 * deductions into rows of dtSplitFund. State passes through named tables in DbConn.dbDataSet and
 * through the sSQL, bResult and ErrMsg members used from AbstractAdapter; the helpers throw on
 * database errors, while ProcessPayrollData returns messages instead.
 */
#region name spaces
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
#endregion
namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Process
{
    /// <summary>
    /// Summary description for ProcessIrasAdapter.
    /// </summary>
    public class ProcessIrasAdapter : AbstractAdapter
    {
        /// <summary>
        /// Returns a one-column EMP_NO table of the company's employees that have an EMPMISC row
        /// whose IR21 is '0', NULL or empty. QueryAll is appended word for word after the company
        /// condition, so it must be empty or start with a connector such as " AND ...". Only
        /// CompanyCode is bound as a parameter. Every IN-list builder below starts from this
        /// result.
        /// </summary>
        private DataTable GetEmpNoByQueryAll(string QueryAll, string CompanyCode, DbUtil.DbConnect dbconn)
        {
            // The inner join to EMPMISC drops employees that have no EMPMISC row, and blank EMP_NO
            // values are skipped.
            string SQL = @"SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE,EMPMISC WHERE EMPLOYEE.EMP_NO<>'' 
 AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')
 AND EMPLOYEE.COMPANY_CODE=" + dbconn.ParamSyntax + "CompanyCode" + QueryAll + "";

            DataTable dt = new DataTable();

            try
            {
                // The query runs on the connection's current transaction object. FillTable reports
                // problems through dbconn.ErrMsg rather than by throwing, so the check below turns
                // a non-empty message into an exception for the caller.
                dbconn.FillTable(SQL, dbconn.dbTrans, ref dt, new Dictionary<string, object> { { dbconn.ParamSyntax + "CompanyCode", CompanyCode } });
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
        /// Returns EMP_NO, EMP_NAME and ISDIRTY from IR8A2022 for item.sYear and item.sCompanyCode,
        /// limited to the employees that GetEmpNoByQueryAll selects with item.sSubQuery.
        /// </summary>
        public DataTable GetIras2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            DataTable dtEmpIDs = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            // Builds the inner part of a quoted IN list. Each number is trimmed, its single quotes
            // are doubled, and the numbers are joined with "','", while the SQL text supplies the
            // outer quotes. Example: A1 and O'B give A1','O''B, which becomes IN ('A1','O''B').
            // With no employees the list becomes IN (''), which matches only an empty EMP_NO.
            string EmpIDs = string.Join("','", dtEmpIDs.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            string sSql = @"SELECT EMP_NO,EMP_NAME,ISDIRTY FROM IR8A2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN ('" + EmpIDs + "') AND COMPANYCODE = " + dbconn.ParamSyntax + "CompanyCode";
            // The table variable is reused to hold the query result returned to the caller.
            dtEmpIDs = new DataTable();
            try
            {
                dbconn.FillTable(sSql, dbconn.dbTrans, ref dtEmpIDs, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtEmpIDs;
        }
        /// <summary>
        /// Works like GetIras2022Data but reads only EMP_NO from IRFUND2022 for the same year,
        /// company and employee selection.
        /// </summary>
        public DataTable GetFund2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            DataTable dtEmpIDs = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            string EmpIDs = string.Join("','", dtEmpIDs.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            string sSql = @"SELECT EMP_NO FROM IRFUND2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN ('" + EmpIDs + "') AND COMPANYCODE=" + dbconn.ParamSyntax + "CompanyCode";
            dtEmpIDs = new DataTable();
            try
            {
                dbconn.FillTable(sSql, dbconn.dbTrans, ref dtEmpIDs, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtEmpIDs;
        }
        /// <summary>
        /// Deletes the year's IR8A2022 rows for the company, limited to the employees resolved from
        /// item.sSubQuery. It runs on dbconn.dbTrans, and nothing here commits or rolls back, so
        /// that is left to whoever owns the transaction.
        /// </summary>
        public void DeleteAllIras2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            DataTable dtEmpIDs = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            string EmpIDs = string.Join("','", dtEmpIDs.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            string sSql = @"DELETE FROM IR8A2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN ('" + EmpIDs + "') AND COMPANYCODE=" + dbconn.ParamSyntax + "CompanyCode";
            dtEmpIDs = new DataTable();
            try
            {
                // ExecuteNonQuery also signals failure through dbconn.ErrMsg, which the check
                // below turns into an exception.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works like DeleteAllIras2022Data, but deletes from IRFUND2022 for the same year, company
        /// and employee selection.
        /// </summary>
        public void DeleteAllFund2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            DataTable dtEmpIDs = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            string EmpIDs = string.Join("','", dtEmpIDs.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            string sSql = @"DELETE FROM IRFUND2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN ('" + EmpIDs + "') AND COMPANYCODE=" + dbconn.ParamSyntax + "CompanyCode";
            dtEmpIDs = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the IR8A2022 rows for one year and company whose EMP_NO matches the bound EmpNo
        /// parameter taken from item.sEmpNo. No subquery lookup is involved.
        /// </summary>
        public void DeleteByEmpNoIras2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            string sSql = @"DELETE FROM IR8A2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN (" + dbconn.ParamSyntax + "EmpNo) AND COMPANYCODE=" + dbconn.ParamSyntax + "CompanyCode";
            DataTable dtEmpIDs = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "EmpNo", item.sEmpNo }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Works like DeleteByEmpNoIras2022Data, but deletes from IRFUND2022 for the bound year,
        /// employee and company.
        /// </summary>
        public void DeleteByEmpNoFund2022Data(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            string sSql = @"DELETE FROM IRFUND2022 WHERE IRYEAR= " + dbconn.ParamSyntax + "Year AND EMP_NO IN (" + dbconn.ParamSyntax + "EmpNo) AND COMPANYCODE=" + dbconn.ParamSyntax + "CompanyCode";
            DataTable dtEmpIDs = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear }, { dbconn.ParamSyntax + "EmpNo", item.sEmpNo }, { dbconn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds employees who, from FromPeriod onward, appear in EMPSERV under more than one
        /// distinct company that is not empty and not 'NONE'. It returns their EMP_NO, PERIOD and
        /// COMPANY rows for the requested company between FromPeriod and ToPeriod.
        /// </summary>
        public DataTable McoEmployees(CommonClass item, ref DbUtil.DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            // The inner subquery has no upper period bound, so companies seen after ToPeriod still
            // count toward the "more than one" test. The outer GROUP BY removes duplicate period
            // rows. ORDER BY EMP_NO, PERIOD matters to ProcessPayrollData, which takes an
            // employee's first and last rows as the start and end of the range.
            sSQL = @"SELECT EMP_NO,PERIOD,COMPANY FROM EMPSERV WHERE EMP_NO IN( 
 SELECT EMP_NO FROM EMPSERV 
 WHERE  
 PERIOD >= " + DbConn.ParamSyntax + @"FromPeriod
 AND ISNULL(COMPANY,'')<>''  
 AND COMPANY <> 'NONE'  
 GROUP BY EMP_NO  
 HAVING COUNT(DISTINCT COMPANY)>1)  
 AND COMPANY = " + DbConn.ParamSyntax + @"CompanyCode  
 AND PERIOD BETWEEN " + DbConn.ParamSyntax + @"FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod  
 GROUP BY EMP_NO,COMPANY,PERIOD ORDER BY EMP_NO,PERIOD";
            // Runs without a transaction (false). On failure it only copies the message into
            // ErrMsg and still returns dt, which may be empty. It overwrites the shared sSQL and
            // bResult members.
            bResult = DbConn.FillTable(sSQL, false, ref dt, new Dictionary<string, object> { { DbConn.ParamSyntax + "FromPeriod", item.sFromPeriod }, { DbConn.ParamSyntax + "ToPeriod", item.sToPeriod }, { DbConn.ParamSyntax + "CompanyCode", item.sCompanyCode } });
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return dt;
        }
        /// <summary>
        /// Returns the employees from the requested set that exist in EMPLOYEE and have no IR8A2022
        /// row for item.sYear. The set comes from item.sEmployeeList when no subquery is given, and
        /// otherwise from GetEmpNoByQueryAll.
        /// </summary>
        public DataTable GetUnprocessedEmployees(CommonClass item, ref DbUtil.DbConnect dbconn)
        {
            string EmpIDs = "";
            DataTable dtEmpIDs = new DataTable();
            // sEmployeeList is expected to be the inner part of a quoted list, such as A1','B2.
            // Splitting on "','" and joining again leaves that unchanged apart from doubling
            // quotes inside each number. A null list becomes "", which gives IN ('') and so
            // returns no rows.
            if (item.sSubQuery == null || item.sSubQuery.ToString() == string.Empty)
                EmpIDs = string.Join("','", (item.sEmployeeList ?? "").Split(new[] { "','" }, StringSplitOptions.None).Select(x => x.Replace("'", "''")).ToArray());
            else
            {
                dtEmpIDs = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
                 EmpIDs = string.Join("','", dtEmpIDs.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            }
            // Numbers not present in EMPLOYEE drop out when the table variable is filled. The NOT
            // EXISTS test does not filter on company, so an IR8A2022 row for the year under any
            // company marks the employee as processed. The batch's result set is the final SELECT.
            string SQL = @" DECLARE @TEMP AS TABLE 
 ( 
    EMP_NO NVARCHAR(12) NOT NULL 
 ) 
 INSERT INTO @TEMP 
 (EMP_NO) 
 SELECT EMP_NO 
 FROM EMPLOYEE 
 WHERE EMP_NO IN('" + EmpIDs + @"') 
 SELECT D.EMP_NO 
 FROM   @TEMP D 
 WHERE NOT EXISTS(SELECT EMP_NO 
                   FROM   IR8A2022 P 
                   WHERE  P.EMP_NO = D.EMP_NO 
                   AND IRYEAR = " + dbconn.ParamSyntax + @"Year)";
            DataTable dt = new DataTable();

            try
            {
                // Only Year is bound; the employee list is already part of the SQL text.
                dbconn.FillTable(SQL, dbconn.dbTrans, ref dt, new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", item.sYear } });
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
        /// Fills dtMain with one row per employee in item.sEmployeeList, holding income totals plus
        /// CPFEE, VARIANCE_ER, VOLEMPER, VOLEMPEE, FUND1 and FUND2. It fills dtSplitFund with fund
        /// split rows. It returns early with a message only when the IR8APARA read fails or the CPF
        /// region throws. Other query failures just set ErrMsg, processing continues, and ErrMsg is
        /// returned at the end. It also writes several item fields (NSP codes, residence flag and
        /// MCO period data) that GenerateIRAS reads.
        /// </summary>
        public string ProcessPayrollData(DbUtil.DbConnect DbConn, bool bWithTrans, CommonClass item, DataTable dtMCO, ref DataTable dtMain, ref DataTable dtSplitFund)
        {
            dtMain = new DataTable();
            dtSplitFund = new DataTable();
            // Clearing the dataset drops named tables left from earlier calls, so each
            // Tables[name] lookup below sees only this run's results. dtMain and dtSplitFund are
            // later set to those dataset tables themselves.
            DbConn.dbDataSet.Tables.Clear();
            string sCompany = item.sCompanyCode;
            // This one dictionary is bound to every query below. The three bonus keys are added to
            // it after IR8APARA is read, and EmpNo carries item.sEmployeeList.
            Dictionary<string, object> dicParam = new Dictionary<string, object> { { DbConn.ParamSyntax + "CompanyCode", item.sCompanyCode }, { DbConn.ParamSyntax + "Year", item.sYear }, { DbConn.ParamSyntax + "RCBNo", item.sRCBNo }, { DbConn.ParamSyntax + "FromPeriod", item.sFromPeriod }, { DbConn.ParamSyntax + "ToPeriod", item.sToPeriod }, { DbConn.ParamSyntax + "EmpNo", item.sEmployeeList } };
            string bonupToPeriod = "";
            string bonusPeriodNext = "";
            string bonusFromPeriod = "";
            string bonusPaid1997 = "";
            string bonus1999 = "";
            // This is the LIKE pattern for the second bonus window in the BONUS column. It is
            // cleared when BONUS_PAID_1999 is F or empty, and LIKE '' matches only an empty
            // PAYCODE.
            string bonus1997 = "BONUSP%";
            PayrollIRAdapter a_IR = new PayrollIRAdapter();
            CommonAdapter a_Common = new CommonAdapter();
            DataTable dtIr = new DataTable();
            DataTable dtIr_MCO = new DataTable();
            DataTable dtSub = new DataTable();
            DataTable dt_3d = new DataTable();
            // Left empty, so every " + sNullConvert + (" in the income query becomes plain
            // parentheses around a sum.
            string sNullConvert = "";
            // Seeds the NSP pay-code list, to which NSP1 and NSP2 from IR8APARA are appended
            // below.
            string NSP = "NSP";

            // Reads the year's parameter row. When PayrollSession.IsMcoVersion is "1", years
            // before 2017 filter by company code and later years by CO_REG = RCBNo.
            // Convert.ToInt32 throws if sYear is not numeric.
            sSQL = " SELECT  TOP 1 [PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,METHOD, COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS  FROM IR8APARA  WHERE [YEAR]=" + DbConn.ParamSyntax + "Year";
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(item.sYear) < 2017)
                    sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "CompanyCode";
                else
                    sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCBNo";
            }
            // OpenTable stores the result in dbDataSet under "dt_Param". If it fails, the method
            // returns at once, leaving dtMain and dtSplitFund as the empty tables created above.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Param", dicParam);
            if (!bResult)
            {
                return DbConn.ErrMsg;
            }
            #region Bonus
            // If no parameter row is found, all the flags stay empty. The bonus window then runs
            // from sFromPeriod to sToPeriod and the LIKE pattern is cleared.
            if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
            {
                // Only the value "T" counts as true, both here and for the other IR8APARA flags
                // below.
                item.bAutoComputeResidentValue = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T") ? true : false;
                item.NSP_CODE1 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP1"].ToString().Trim();
                item.NSP_CODE2 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP2"].ToString().Trim();
                bonus1999 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PAID_1999"].ToString().Trim();
                bonusPeriodNext = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD_NEXT"].ToString();
                bonusFromPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
                bonusPaid1997 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
                // With PAID_1997_1998 = "T", the bonus start moves one month past BONUS_PERIOD, so
                // "202211" becomes "202212" and "202212" becomes "202301". ParseExact throws when
                // BONUS_PERIOD is not in yyyyMM form, and that exception leaves this method
                // uncaught.
                if (bonusPaid1997 == "T")
                {
                    DateTime dt = DateTime.ParseExact(bonusFromPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
                    bonusFromPeriod = dt.Year.ToString() + dt.Month.ToString().PadLeft(2, '0');
                }
            }
            // Without that flag, BONUS_PERIOD is ignored and the bonus window starts at the
            // requested FromPeriod.
            if (bonusPaid1997 != "T")
            {
                bonusFromPeriod = item.sFromPeriod;
            }
            // With BONUS_PAID_1999 = "T", the second window ends in February of iIrasYear, so 2023
            // gives "202302". Flag values other than T, F or empty keep BONUS_PERIOD_NEXT from the
            // table.
            if (bonus1999 == "T")
            {
                bonusPeriodNext = item.iIrasYear + "02";
            }
            if (bonus1999 == "F" || bonus1999 == "")
            {
                bonusPeriodNext = item.sToPeriod;
                bonus1997 = "";
            }

            // The second window starts in January of bonusPeriodNext's year, so "202302" gives
            // "202301". Substring throws if the value is shorter than four characters.
            if (bonusPeriodNext != string.Empty)
            {
                bonupToPeriod = bonusPeriodNext.Substring(0, 4) + "01";
            }
            // These keys are added once, after the fixed entries, so the income query can bind
            // them. Adding them again to the same dictionary would throw on the duplicate keys.
            dicParam.Add(DbConn.ParamSyntax + "BonusFromPeriod", bonusFromPeriod);
            dicParam.Add(DbConn.ParamSyntax + "BonusToPeriod", bonupToPeriod);
            dicParam.Add(DbConn.ParamSyntax + "BonusPeriodNext", bonusPeriodNext);
            // Example: NSP1 "N1" and NSP2 "N2" turn NSP into NSP','N1','N2, which is later wrapped
            // as IN ('NSP','N1','N2').
            if (item.NSP_CODE1 != string.Empty) NSP = NSP + "','" + item.NSP_CODE1;
            if (item.NSP_CODE2 != string.Empty) NSP = NSP + "','" + item.NSP_CODE2;
            #endregion
            #region SQL
            // Each column is a correlated subquery that sums AMT_EE (wrapped by Query.Decrypt when
            // IsEncrypt is set) over non-trial P_HTRX rows in a period window, for the given
            // transaction types and pay codes. The item.sPayCode* strings are inner parts of
            // quoted lists. In MCO mode each subquery also filters P.COMPANY. BONUS adds the
            // sPayCodeBonus sum from BonusFromPeriod to ToPeriod to the sum for codes LIKE
            // bonus1997 from BonusToPeriod to BonusPeriodNext. LIPD and OTHER_FUND sum absolute
            // values, and ISNULL turns "no rows" into 0.
            sSQL = @"SELECT EMP_NO,EMP_NAME,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)GROSSWAGE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,
 " + sNullConvert + @"((ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "BonusFromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeBonus + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))+
 (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BONUS 
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO " + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "BonusToPeriod AND " + DbConn.ParamSyntax + "BonusPeriodNext " +
 "AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME') " +
 "AND P.PAYCODE " +
 "LIKE '" + bonus1997 + @"'
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))BONUS, 
 ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0) NSP
 FROM P_HTRX P 
 WHERE P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + NSP + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)NSP,
 ISNULL((SELECT " + sNullConvert + @"(ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)) DIRECTORFEE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)DIRECTORFEE,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)COMMISSIONAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)PENSIONAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodePension + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))PENSIONAMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)TRANSAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeTransPort + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))TRANSAMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)ENTERAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ENTERAMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)OTHERAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeOther + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERAMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)GRATUITY_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeGratuity + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GRATUITY_AMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)NOTICEPAY_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)COMPENSATION_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeCompensation + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)EX_GRATIA_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeExGratia + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)OTHERS_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERS_AMT,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BENEFIT_IN_KIND
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @")),0)LIPD
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sLifeInsuranceDeduction + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))LIPD,
 " + sNullConvert + @"(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @")),0)OTHER_FUND
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO" + (item.IsMcoVersion == true ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "CompanyCode)" : "") + @"
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('" + item.sPayCodeOtherFundContribution + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHER_FUND";
            // Limits the result to the non-blank employees bound by EmpNo. Grouping on EMP_NO and
            // EMP_NAME gives one row per employee, ordered by number.
            sSQL += @"
 FROM EMPLOYEE
 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN (" + DbConn.ParamSyntax + @"EmpNo)
 GROUP BY EMP_NO,EMP_NAME
 ORDER BY EMP_NO";
            // In multi-currency mode a plain text replace swaps every P.AMT_EE in the finished
            // query for P.CV_AMT_EE, so the converted amount column is summed instead. The fund
            // queries further down use their own field text and are not touched.
            if (PayrollSession.sMultiCurrency == "MULTI")
            {
                sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
            }
            // A failure here only records the message. The method continues and reads the table by
            // name on the next line.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME", dicParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            #endregion
            // dtMain is the dataset table itself. The six result columns are added only if the
            // query did not already return CPFEE.
            dtMain = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            if (!dtMain.Columns.Contains("CPFEE"))
            {
                // New Double columns start as DBNull in every row. The later "CPFEE IS NULL" check
                // relies on this to find rows the MCO pass did not fill.
                dtMain.Columns.Add(new DataColumn("CPFEE", typeof(Double)));
                dtMain.Columns.Add(new DataColumn("VARIANCE_ER", typeof(Double)));
                dtMain.Columns.Add(new DataColumn("VOLEMPER", typeof(Double)));
                dtMain.Columns.Add(new DataColumn("VOLEMPEE", typeof(Double)));
                dtMain.Columns.Add(new DataColumn("FUND1", typeof(Double)));
                dtMain.Columns.Add(new DataColumn("FUND2", typeof(Double)));
            }
            // Becomes true once any dtMain employee is found in dtMCO. It decides whether the
            // general pass below must skip the MCO employees.
            bool bIr21 = false;
            #region CPF CALCULATE
            try
            {
                // The adapter gets the second bonus window, from January of the year to
                // bonusPeriodNext, before any GenerateIRAS call.
                a_IR.BonuSPFromPeriod = bonupToPeriod;
                a_IR.BonuSPToPeriod = bonusPeriodNext;

                // MCO path: for each dtMain employee that has dtMCO rows, the employee's period
                // range and company are written into item. GenerateIRAS is then run over only
                // those periods.
                if (dtMCO != null && dtMCO.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        DataRow[] drMCO = dtMCO.Select("EMP_NO='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                        if (drMCO.Length > 0)
                        {
                            bIr21 = true;
                            // dtMCO is ordered by EMP_NO and PERIOD, so the first matched row
                            // gives the earliest period and the last row gives the latest.
                            item.FromPeriod_MCO = drMCO[0]["PERIOD"].ToString();
                            item.ToPeriod_MCO = drMCO[drMCO.Length - 1]["PERIOD"].ToString();
                            item.EmpNo_MCO = drMCO[0]["EMP_NO"].ToString().Trim();
                            item.sCompany_MCO = drMCO[0]["COMPANY"].ToString().Trim();
                            DataTable dt = drMCO.CopyToDataTable();
                            string sPeriodList = "";
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                // Example: periods 202301 and 202302 build "202301','202302','".
                                // Cutting the last three characters leaves 202301','202302, ready
                                // to sit inside quotes.
                                sPeriodList = sPeriodList + dt.Rows[j]["PERIOD"].ToString().Trim() + "','";
                            }
                            if (sPeriodList != string.Empty) sPeriodList = sPeriodList.Substring(0, sPeriodList.Length - 3);
                            try
                            {
                                // After each MCO call, every dtMain row found in the result has
                                // its four CPF values copied, not just the current employee's row.
                                // A later employee's call can therefore overwrite earlier values.
                                // An exception here is stored in ErrMsg and the loop moves on to
                                // the next employee.
                                dtIr_MCO = a_IR.GenerateIRAS(true, item, false, sPeriodList, true);
                                foreach (DataRow drMain in dtMain.Rows)
                                {
                                    if (dtIr_MCO != null && dtIr_MCO.Rows.Count > 0)
                                    {
                                        DataRow[] drr = dtIr_MCO.Select("EMP_NO='" + drMain["EMP_NO"].ToString().Replace("'", "''") + "'");
                                        if (drr.Length > 0)
                                        {
                                            drMain["CPFEE"] = drr[0]["CPFEE"];
                                            drMain["VOLEMPER"] = drr[0]["VOLEMPER"];
                                            drMain["VOLEMPEE"] = drr[0]["VOLEMPEE"];
                                            drMain["VARIANCE_ER"] = drr[0]["VARIANCE_ER"];
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrMsg = ex.Message;
                            }
                        }
                    }
                }
                // The general pass runs when no employee matched dtMCO, or when some row still has
                // a null CPFEE. It calls GenerateIRAS once for the whole sEmployeeList.
                if (!bIr21 || dtMain.Select("CPFEE IS NULL").Length > 0)
                {
                    dtSub = a_IR.GenerateIRAS(bWithTrans, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, "", item.sCycle, false, item.sRCBNo, "", item.sBatchIndicator, false, true);
                    foreach (DataRow dr in dtMain.Rows)
                    {
                        // When the MCO pass ran, its employees keep their values. Their FUND1 and
                        // FUND2 are not zeroed here and stay null.
                        if (bIr21 && dtMCO.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'").Length > 0) continue;
                        // The other rows are reset to zero first, so an employee missing from
                        // dtSub ends with zeros rather than nulls.
                        dr["CPFEE"] = 0;
                        dr["VOLEMPER"] = 0;
                        dr["VOLEMPEE"] = 0;
                        dr["VARIANCE_ER"] = 0;
                        dr["FUND1"] = 0;
                        dr["FUND2"] = 0;
                        if (dtSub != null && dtSub.Rows.Count > 0)
                        {
                            DataRow[] drr = dtSub.Select("EMP_NO='" + dr["EMP_NO"].ToString().Replace("'", "''") + "'");
                            if (drr.Length > 0)
                            {
                                dr["CPFEE"] = drr[0]["CPFEE"];
                                dr["VOLEMPER"] = drr[0]["VOLEMPER"];
                                dr["VOLEMPEE"] = drr[0]["VOLEMPEE"];
                                dr["VARIANCE_ER"] = drr[0]["VARIANCE_ER"];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in this region ends the method. dtMain is already assigned, and
                // dtSplitFund is still the empty table created at the start.
                return ex.Message;
            }
            #endregion
            #region FUND
            string sEmp1 = string.Empty;
            string sEmp2 = string.Empty;
            
            #region FUND-HISTORY
            // Gathers the distinct pairs of employee and fund pay code (MOSQ, CDAC, SINDA, EUCF,
            // COMC; ALLOW only) in the period. It keeps only employees with more than one code and
            // pivots their first two codes in alphabetical order into RFUND_CODE1 and RFUND_CODE2.
            // For example, CDAC, MOSQ and SINDA give CDAC and MOSQ. The result, "dt_2Donate",
            // lists the employees who pay into several funds.
            sSQL = @" DECLARE @FUNDCONTRIBUE TABLE 
   ( 
      EMPCODE VARCHAR (12), 
      PAYCODE NVARCHAR(12) 
   ) 
 INSERT INTO @FUNDCONTRIBUE 
             (EMPCODE, 
              PAYCODE) 
 SELECT DISTINCT EMPCODE, 
                 PAYCODE 
 FROM   P_HTRX 
 WHERE  ( P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ) 
        AND PAYCODE IN ( 'MOSQ', 'CDAC', 'SINDA', 'EUCF', 'COMC' ) 
        AND TRANSTYPE = 'ALLOW' 
        AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod 
        AND EMPCODE IN ( " + DbConn.ParamSyntax + @"EmpNo) 
        AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion == true ? " AND COMPANY = " + DbConn.ParamSyntax + "CompanyCode" : "") + @"
 SELECT EMPCODE      AS EMP_NO, 
        Max(( CASE 
                WHEN ROWNUMBER = 1 THEN PAYCODE 
                ELSE '' 
              END )) AS RFUND_CODE1, 
        Max(( CASE 
                WHEN ROWNUMBER = 2 THEN PAYCODE 
                ELSE '' 
              END )) AS RFUND_CODE2 
 FROM   (SELECT EMPCODE, 
                PAYCODE, 
                Row_number() 
                  OVER( 
                    partition BY EMPCODE 
                    ORDER BY PAYCODE ASC) AS ROWNUMBER 
         FROM   @FUNDCONTRIBUE 
         WHERE  EMPCODE IN (SELECT EMPCODE 
                            FROM   @FUNDCONTRIBUE 
                            GROUP  BY EMPCODE 
                            HAVING Count(*) > 1) 
         GROUP  BY EMPCODE, 
                   PAYCODE)AS TBL 
 GROUP  BY EMPCODE";
            // A failure only sets ErrMsg. The dtDonate.Rows loop near the end expects this table
            // to exist.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate", dicParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            DataTable dtDonate = DbConn.dbDataSet.Tables["dt_2Donate"];
            
            string sEmpNoIR8A = string.Empty;
            // Builds the inner quoted list of these multi-fund employees, with quotes doubled. It
            // is used to send each employee to exactly one of the two fund passes below.
            if (dtDonate != null && dtDonate.Rows.Count > 0)
            {
                for (int i = 0; i < dtDonate.Rows.Count; i++)
                {
                    sEmpNoIR8A = sEmpNoIR8A + dtDonate.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "','";
                }
                if (sEmpNoIR8A != string.Empty) sEmpNoIR8A = sEmpNoIR8A.Substring(0, sEmpNoIR8A.Length - 3);
            }
            DataTable dtDeduct = new DataTable();
            // An empty table variable is selected only to get a typed schema (EMP_NO, FUND, FUND1,
            // FUND2, IRYEAR) for "dt_Deduct", which later becomes dtSplitFund.
            sSQL = @"
  DECLARE @PERIOD VARCHAR(6); 
   DECLARE @FINAL TABLE ( 
       EMP_NO VARCHAR(12), 
       FUND   VARCHAR(12), 
       FUND1  DECIMAL(10,2), 
       FUND2  DECIMAL(10,2),IRYEAR NVARCHAR(4) 
   ); SELECT * FROM  @FINAL";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            // Same decryption wrapper as in the income query, but applied to the unqualified
            // AMT_EE column of P_HTRX.
            string sFieldName = Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt);
            DataTable dt_IR3d = new DataTable();
            // First pass: totals per employee, pay code and period (absolute value of the sum) for
            // employees in EmpNo that are not in the multi-fund list. The LEFT JOIN keeps
            // employees with no fund rows; their PAYCODE is null, so none of the Select filters
            // below match them. Grouping per period lets the MOSQ split apply its bracket month by
            // month.
            sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + sFieldName + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion == true ? " AND COMPANY = " + DbConn.ParamSyntax + "CompanyCode" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN (" + DbConn.ParamSyntax + @"EmpNo) 
        AND  EMPLOYEE.EMP_NO NOT IN ('" + sEmpNoIR8A + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
            // The result goes into the local dt_IR3d table rather than into the dataset.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_IR3d, dicParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            // COMPANYCODE is added in code because the schema query does not declare it. Every row
            // added later sets it to item.sCompanyCode.
            dtSplitFund = DbConn.dbDataSet.Tables["dt_Deduct"];
            dtSplitFund.Columns.Add(new DataColumn("COMPANYCODE", typeof(string)));
            // For each dtMain employee, at most one split row is added per fund code found, in the
            // order MOSQ, CDAC, SINDA, EUCF, COMC.
            if (dt_IR3d != null && dt_IR3d.Rows.Count > 0)
            {
                double fFUnd1 = 0;
                double fFUnd2 = 0;
                for (int i = 0; i < dtMain.Rows.Count; i++)
                {
                    fFUnd1 = 0;
                    fFUnd2 = 0;
                    // Each month's MOSQ total is split by brackets. FUND2 gets a fixed part and
                    // FUND1 gets the rest, with different brackets up to 201605 and after it.
                    // Example: 20 in 201604 gives FUND1 +9.25 and FUND2 +10.75, while 25 in 201701
                    // falls in the ≥24 bracket and gives FUND1 +9 and FUND2 +16. Below 3.5 before
                    // the cut-off, the amount is split in half.
                    DataRow[] dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='MOSQ'");
                    if (dr3d.Length > 0)
                    {
                        double dAmt = 0;
                        string sPeriod = "";
                        foreach (DataRow dr in dr3d)
                        {
                            dAmt = Convert.ToDouble(dr["AMT_EE"]);
                            sPeriod = dr["PERIOD"].ToString();
                            // PERIOD is compared as a yyyyMM number, so 201605 and earlier use the
                            // first table.
                            if (Convert.ToInt32(sPeriod) <= 201605)
                            {
                                if (dAmt >= 16)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 10.75);
                                    fFUnd2 = fFUnd2 + 10.75;
                                }
                                else if (dAmt >= 12.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 8);
                                    fFUnd2 = fFUnd2 + 8;
                                }
                                else if (dAmt >= 5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 3.6);
                                    fFUnd2 = fFUnd2 + 3.6;
                                }
                                else if (dAmt >= 3.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 2.25);
                                    fFUnd2 = fFUnd2 + 2.25;
                                }
                                else if (dAmt >= 0)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - (dAmt / 2));
                                    fFUnd2 = fFUnd2 + (dAmt / 2);
                                }
                                else
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 1.75);
                                    fFUnd2 = fFUnd2 + 1.75;
                                }
                            }
                            else
                            {
                                if (dAmt >= 26)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 17.5);
                                    fFUnd2 = fFUnd2 + 17.5;
                                }
                                else if (dAmt >= 24)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 16);
                                    fFUnd2 = fFUnd2 + 16;
                                }
                                else if (dAmt >= 22)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 14.5);
                                    fFUnd2 = fFUnd2 + 14.5;
                                }
                                else if (dAmt >= 19.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 13.5);
                                    fFUnd2 = fFUnd2 + 13.5;
                                }
                                else if (dAmt >= 15)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 11);
                                    fFUnd2 = fFUnd2 + 11;
                                }
                                else if (dAmt >= 6.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 5);
                                    fFUnd2 = fFUnd2 + 5;
                                }
                                else if (dAmt >= 4.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 3);
                                    fFUnd2 = fFUnd2 + 3;
                                }
                                else if (dAmt >= 0)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 1.75);
                                    fFUnd2 = fFUnd2 + 1.75;
                                }
                                else
                                {
                                    fFUnd1 = 0;
                                    fFUnd2 = 0;
                                }
                            }
                        }
                        DataRow dr1 = dtSplitFund.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "MOSQ";
                        // With bIsFundRound set, each yearly total is rounded up, so 9.25 becomes
                        // 10. Otherwise the raw sum is stored.
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(fFUnd2) : fFUnd2;
                        dr1["IRYEAR"] = item.sYear;
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    // For CDAC and each code after it, all of the employee's amounts go to FUND1
                    // and FUND2 is written as 0. fFUnd1 is reset before each code so totals do not
                    // carry over between codes.
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='CDAC'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtSplitFund.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "CDAC";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dr1["IRYEAR"] = item.sYear;
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='SINDA'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtSplitFund.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "SINDA";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dr1["IRYEAR"] = item.sYear;
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='EUCF'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtSplitFund.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "EUCF";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dr1["IRYEAR"] = item.sYear;
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='COMC'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtSplitFund.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "COMC";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dr1["IRYEAR"] = item.sYear;
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dr1);
                    }
                }
            }
            #endregion
            // Second pass: the same per-period totals, but only for the multi-fund employees. When
            // that list is empty, IN ('') matches no employee.
            dt_IR3d = new DataTable();
            sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + sFieldName + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + "FromPeriod AND " + DbConn.ParamSyntax + @"ToPeriod
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion == true ? " AND COMPANY = " + DbConn.ParamSyntax + "CompanyCode" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + sEmpNoIR8A + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_IR3d, dicParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            // The schema-only table "dt_Deduct_Fund1" holds per-fund rows before they are merged.
            // It has no IRYEAR or COMPANYCODE columns.
            sSQL = @"
  DECLARE @PERIOD VARCHAR(6); 
   DECLARE @FINAL TABLE ( 
       EMP_NO VARCHAR(12), 
       FUND   VARCHAR(12), 
       FUND1  DECIMAL(10,2), 
       FUND2  DECIMAL(10,2) 
   ); SELECT * FROM  @FINAL";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            dtDeduct = DbConn.dbDataSet.Tables["dt_Deduct_Fund1"];
            // Uses the same MOSQ brackets and per-code sums as the first pass, but writes to
            // dtDeduct. In the pre-201605 table, a negative month resets both totals to 0 instead
            // of subtracting 1.75.
            if (dt_IR3d != null && dt_IR3d.Rows.Count > 0)
            {
                double fFUnd1 = 0;
                double fFUnd2 = 0;
                for (int i = 0; i < dtMain.Rows.Count; i++)
                {
                    fFUnd1 = 0;
                    fFUnd2 = 0;
                    DataRow[] dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='MOSQ'");
                    if (dr3d.Length > 0)
                    {
                        double dAmt = 0;
                        string sPeriod = "";
                        foreach (DataRow dr in dr3d)
                        {
                            dAmt = Convert.ToDouble(dr["AMT_EE"]);
                            sPeriod = dr["PERIOD"].ToString();
                            if (Convert.ToInt32(sPeriod) <= 201605)
                            {
                                if (dAmt >= 16)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 10.75);
                                    fFUnd2 = fFUnd2 + 10.75;
                                }
                                else if (dAmt >= 12.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 8);
                                    fFUnd2 = fFUnd2 + 8;
                                }
                                else if (dAmt >= 5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 3.6);
                                    fFUnd2 = fFUnd2 + 3.6;
                                }
                                else if (dAmt >= 3.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 2.25);
                                    fFUnd2 = fFUnd2 + 2.25;
                                }
                                else if (dAmt >= 0)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - (dAmt / 2));
                                    fFUnd2 = fFUnd2 + (dAmt / 2);
                                }
                                else
                                {
                                    fFUnd1 = 0;
                                    fFUnd2 = 0;
                                }
                            }
                            else
                            {
                                if (dAmt >= 26)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 17.5);
                                    fFUnd2 = fFUnd2 + 17.5;
                                }
                                else if (dAmt >= 24)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 16);
                                    fFUnd2 = fFUnd2 + 16;
                                }
                                else if (dAmt >= 22)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 14.5);
                                    fFUnd2 = fFUnd2 + 14.5;
                                }
                                else if (dAmt >= 19.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 13.5);
                                    fFUnd2 = fFUnd2 + 13.5;
                                }
                                else if (dAmt >= 15)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 11);
                                    fFUnd2 = fFUnd2 + 11;
                                }
                                else if (dAmt >= 6.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 5);
                                    fFUnd2 = fFUnd2 + 5;
                                }
                                else if (dAmt >= 4.5)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 3);
                                    fFUnd2 = fFUnd2 + 3;
                                }
                                else if (dAmt >= 0)
                                {
                                    fFUnd1 = fFUnd1 + (dAmt - 1.75);
                                    fFUnd2 = fFUnd2 + 1.75;
                                }
                                else
                                {
                                    fFUnd1 = 0;
                                    fFUnd2 = 0;
                                }
                            }
                        }
                        // Without IRYEAR and COMPANYCODE, these rows are only intermediate values
                        // and are never added to dtSplitFund directly.
                        DataRow dr1 = dtDeduct.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "MOSQ";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(fFUnd2) : fFUnd2;
                        dtDeduct.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='CDAC'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtDeduct.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "CDAC";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dtDeduct.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='SINDA'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtDeduct.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "SINDA";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dtDeduct.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='EUCF'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtDeduct.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "EUCF";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dtDeduct.Rows.Add(dr1);
                    }
                    fFUnd1 = 0;
                    dr3d = dt_IR3d.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='COMC'");
                    if (dr3d.Length > 0)
                    {
                        foreach (DataRow dr in dr3d)
                        {
                            fFUnd1 = fFUnd1 + Convert.ToDouble(dr["AMT_EE"]);
                            fFUnd2 = 0;
                        }
                        DataRow dr1 = dtDeduct.NewRow();
                        dr1["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        dr1["FUND"] = "COMC";
                        dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(fFUnd1) : fFUnd1;
                        dr1["FUND2"] = 0;
                        dtDeduct.Rows.Add(dr1);
                    }
                }
            }
            // Merge step: for each dt_2Donate employee, the dtDeduct rows are combined into a
            // single dtSplitFund row. FUND1 and FUND2 are summed, and the fund codes are joined
            // with "-" and then mapped to a combined code.
            string empno = string.Empty;
            string sFund = string.Empty;
            decimal dFund1 = 0;
            decimal dFund2 = 0;
            DataRow[] dr1_2DonateS = null;
            // dtDonate is read without a null check. It is the table stored by the "dt_2Donate"
            // query above.
            foreach (DataRow dr in dtDonate.Rows)
            {
                empno = "";
                sFund = "";
                dFund1 = 0;
                dFund2 = 0;
                dr1_2DonateS = null;
                // If dtDeduct has no rows at all, no merged row is added for any multi-fund
                // employee.
                if (dtDeduct != null && dtDeduct.Rows.Count > 0)
                {
                    dr1_2DonateS = dtDeduct.Select("EMP_NO='" + dr["EMP_NO"].ToString().Replace("'", "''") + "'");
                    foreach (DataRow d in dr1_2DonateS)
                    {
                        empno = d["EMP_NO"].ToString().Trim();
                        sFund = sFund + d["FUND"].ToString().Trim() + "-";
                        dFund1 = dFund1 + Convert.ToDecimal(d["FUND1"]);
                        dFund2 = dFund2 + Convert.ToDecimal(d["FUND2"]);
                    }
                    if (dtSplitFund != null)
                    {
                        // The trailing "-" is removed. Example: MOSQ and CDAC rows give
                        // "MOSQ-CDAC", and their FUND1 and FUND2 values are summed as decimals.
                        if (sFund != string.Empty) sFund = sFund.Substring(0, sFund.Length - 1);
                        DataRow dRow = dtSplitFund.NewRow();
                        dRow["EMP_NO"] = empno;
                        if (sFund != string.Empty)
                        {
                            // Both orders are accepted for each pair. A pair maps to a two-letter
                            // code, so "MOSQ-CDAC" gives "CM". The listed three-code sets map to
                            // "1" through "7". Any other combination keeps the joined text, such
                            // as "MOSQ-CDAC-SINDA".
                            if (sFund == "CDAC-MOSQ" || sFund == "MOSQ-CDAC") sFund = "CM";
                            else if (sFund == "CDAC-EUCF" || sFund == "EUCF-CDAC") sFund = "CE";
                            else if (sFund == "CDAC-SINDA" || sFund == "SINDA-CDAC") sFund = "CS";
                            else if (sFund == "CDAC-COMC" || sFund == "COMC-CDAC") sFund = "CC";
                            else if (sFund == "MOSQ-SINDA" || sFund == "SINDA-MOSQ") sFund = "MS";
                            else if (sFund == "MOSQ-EUCF" || sFund == "EUCF-MOSQ") sFund = "ME";
                            else if (sFund == "SINDA-EUCF" || sFund == "EUCF-SINDA") sFund = "SE";
                            else if (sFund == "MOSQ-COMC" || sFund == "COMC-MOSQ") sFund = "MC";
                            else if (sFund == "SINDA-COMC" || sFund == "COMC-SINDA") sFund = "SC";
                            else if (sFund == "EUCF-COMC" || sFund == "COMC-EUCF") sFund = "EC";

                            else if (sFund.Contains("CDAC") && sFund.Contains("MOSQ") && sFund.Contains("COMC")) sFund = "1";
                            else if (sFund.Contains("CDAC") && sFund.Contains("EUCF") && sFund.Contains("COMC")) sFund = "2";
                            else if (sFund.Contains("CDAC") && sFund.Contains("SINDA") && sFund.Contains("COMC")) sFund = "3";
                            else if (sFund.Contains("MOSQ") && sFund.Contains("EUCF") && sFund.Contains("COMC")) sFund = "4";
                            else if (sFund.Contains("MOSQ") && sFund.Contains("SINDA") && sFund.Contains("COMC")) sFund = "5";
                            else if (sFund.Contains("EUCF") && sFund.Contains("SINDA") && sFund.Contains("COMC")) sFund = "6";
                            else if (sFund.Contains("MOSQ") && sFund.Contains("CDAC") && sFund.Contains("EUCF")) sFund = "7";
                        }
                        // The merged row carries the year and company like the single-fund rows,
                        // so dtSplitFund holds both kinds of row side by side.
                        dRow["FUND"] = sFund;
                        dRow["FUND1"] = dFund1;
                        dRow["FUND2"] = dFund2;
                        dRow["IRYEAR"] = item.sYear;
                        dRow["COMPANYCODE"] = item.sCompanyCode;
                        dtSplitFund.Rows.Add(dRow);
                    }
                }
            }
            #endregion  
            // Returns whatever ErrMsg holds. Non-fatal query or GenerateIRAS failures are reported
            // here, while dtMain and dtSplitFund still hold whatever was built.
            return ErrMsg;

        }
    }
}
