/*
 * Reads, for a set of employees, the ASSETS rows not returned by the termination date, each with
 * its trimmed description from CODE.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class AssetsDAL
    {
        public const string tablename = @"ASSETS";
        private Dictionary<string, object> param;
        public AssetsDAL() { }
        public DataTable LoadData_EmployeeAssetsResignation(Period period, List<Employee> emplst, ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt_Temp = new DataTable();
            // emplst[0].Value is taken as a comma-separated employee-number list and quoted by
            // BenefitDAL.QuoteEmpList; only the first list entry is used. A row qualifies when
            // DATE_RETURNED is null or later than TERMINATION_DATE, and the CODE.CATEGORY='AST'
            // filter drops assets with no matching code.
            string cmdstr = @"select EMPLOYEE.EMP_NO,ASSET_CODE,
RTRIM(CODE.[DESC]) [DESCRIPTION],
QUANTITY,DATE_ISSUED,DATE_RETURNED,COST 'AMOUNT' from ASSETS LEFT JOIN EMPLOYEE 
ON EMPLOYEE.EMP_NO=ASSETS.EMP_CODE
LEFT JOIN CODE
ON RTRIM(CODE.CODE)=RTRIM(ASSETS.ASSET_CODE)
WHERE (DATE_RETURNED>TERMINATION_DATE OR DATE_RETURNED is null)
and CODE.CATEGORY='AST'
AND EMPLOYEE.EMP_NO in (" + BenefitDAL.QuoteEmpList(emplst[0].Value) + ")";
            try
            {

                dbconn.FillTable(cmdstr, dbconn.dbTrans, ref dt_Temp);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt_Temp;

        }
    }
}
