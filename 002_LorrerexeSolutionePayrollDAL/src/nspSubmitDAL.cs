/*
 * Maintains the NSP_ESUBMIT table: DeleteNSPSubmit empties it, InsertNSPSubmit adds one employee
 * row, and LoadNSPSubmit reads rows for a period, an employer and a list of employees. The load
 * derives each employee's first Saturday off in a month from EMP_CLD instead of returning the
 * stored DATE_SAT_OFF value.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class nspSubmitDAL
    {
        private Dictionary<string, object> param;

        public const string tablename = "NSP_ESUBMIT";


        public nspSubmitDAL() { }

        /// <summary>
        /// Deletes every row with no filter, whatever its period or employer.
        /// </summary>
        public void DeleteNSPSubmit(DbConnect dbconn)
        {
            string sql = "DELETE FROM NSP_ESUBMIT";
           
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
         }

        public void InsertNSPSubmit(nsp Obj, DbConnect dbconn)
        {
            string sql = @"INSERT INTO NSP_ESUBMIT
 (EMPR_CODE, EMP_NO, EMP_NAME, F_CODE,F_CAT, DATE_SAT_OFF, REMARKS,PERIOD) 
 VALUES 
  (@EmprCode,@EmpNo,@EmpName,@F_Code,@F_Cat,@SatDate,@Remarks,@LoginPeriod)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

             param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "EmprCode",Obj.EmprCode},
                {dbconn.ParamSyntax + "EmpNo",Obj.EmpNo},
                {dbconn.ParamSyntax + "EmpName",Obj.EmpName},
                {dbconn.ParamSyntax + "F_Code",Obj.F_Code},
                {dbconn.ParamSyntax + "F_Cat",Obj.F_Cat},
                {dbconn.ParamSyntax + "SatDate",Obj.SatDate},
                {dbconn.ParamSyntax + "Remarks",Obj.Remarks},
                {dbconn.ParamSyntax + "LoginPeriod",Obj.LoginPeriod},
             };

            try
            {
              dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// EmpFromTo holds employee numbers joined by "','"; each one becomes its own parameter, so
        /// no number is placed in the SQL text.
        /// </summary>
        public DataTable LoadNSPSubmit(DbConnect dbconn, nsp nspObj)
        {
            DataTable dt = new DataTable();

            // For example, "E01','E02" splits into "E01" and "E02", giving IN(@EmpNo0,@EmpNo1)
            // bound to those values. A null EmpFromTo becomes one empty string, so the IN list
            // asks for EMP_NO ''.
            string[] empNos = (nspObj.EmpFromTo ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            string[] empNoParams = new string[empNos.Length];
            for (int i = 0; i < empNos.Length; i++)
            {
                empNoParams[i] = "@EmpNo" + i;
            }

            // DATE_SAT_OFF is the earliest EMP_CLD date in the given year and month that DATENAME
            // reports as 'Saturday' and whose WORKCODE is 'O', formatted by style 103 as
            // dd/mm/yyyy. It is NULL when no such day exists. FORMULA_CODE is F_CAT followed by
            // F_CODE.
            string sql = @"SELECT EMP_NO,EMP_NAME,(F_CAT+F_CODE) AS FORMULA_CODE,
 CONVERT(VARCHAR,(select TOP 1 DATE from EMP_CLD WHERE EMP_CLD.EMP_NO=NSP_ESUBMIT.EMP_NO AND YEAR(DATE)=@year AND MONTH(DATE)=@month
 AND datename(dw,DATE)='Saturday' AND WORKCODE='O' ORDER BY DATE),103) AS DATE_SAT_OFF,
 REMARKS,F_CODE,F_CAT
 FROM NSP_ESUBMIT WHERE PERIOD=@LoginPeriod AND EMP_NO IN(" + string.Join(",", empNoParams) + ") AND EMPR_CODE=@EmprCode";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "year",nspObj.year},
                {dbconn.ParamSyntax + "month",nspObj.month},
                {dbconn.ParamSyntax + "LoginPeriod",nspObj.LoginPeriod},
                {dbconn.ParamSyntax + "EmprCode",nspObj.EmprCode},
             };

            // The keys use the same index order as the placeholders built above, so EmpNo0 binds
            // to the first number.
            for (int i = 0; i < empNos.Length; i++)
            {
                param.Add(dbconn.ParamSyntax + "EmpNo" + i, empNos[i]);
            }

            dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

            return dt;
        }
    }

}
