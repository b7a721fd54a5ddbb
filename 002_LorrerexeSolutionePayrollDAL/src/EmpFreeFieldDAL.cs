/*
 * Stores and reads an employee's free-field values. SaveOrUpdateEmpFreeField sends every value of
 * an EmpFreeField to the Usp_EmpFreeField_InsertUpdate stored procedure. LoadData returns the
 * employee's EMP_FREEFIELD rows joined to FREEFIELD so that each row also carries CTLFIELD. Both
 * methods fill the shared param field with ParamSyntax-prefixed keys, raise DbConnect's ErrMsg as
 * an exception, and null the field afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class EmpFreeFieldDAL
    {
        private Dictionary<string, object> param = null;

        public const string tablename = "EMP_FREEFIELD";

        public EmpFreeFieldDAL(){}

        public void SaveOrUpdateEmpFreeField(EmpFreeField empFf, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", empFf.EmpNo },
                {dbconn.ParamSyntax + "FREEFIELD_ID", empFf.FreeFieldID },
                {dbconn.ParamSyntax + "FF_DESC", empFf.FFDesc },
                {dbconn.ParamSyntax + "FF_INDICATOR", empFf.FFIndicator },
                {dbconn.ParamSyntax + "FF_NUMERIC", empFf.FFNumeric },
                {dbconn.ParamSyntax + "FF_CODE", empFf.FFCode }
            };

            // An unset date, meaning the DateTime default, is sent as DBNull so the procedure
            // receives NULL instead of the minimum DateTime.
            if (empFf.FFDate == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "FF_Date", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "FF_Date", empFf.FFDate);
            }

            try
            {
                // Failure is detected through ErrMsg after the call, not through the returned
                // flag.
                bool isSuccess = dbconn.ExecuteStoredProcedure("Usp_EmpFreeField_InsertUpdate", param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }

            catch (Exception e)
            {
                throw e;
            }

            finally
            {
                param = null;
            }
        }

        public DataTable LoadData(Employee emp, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            // The IF EXISTS guard means no SELECT runs when EMP_FREEFIELD is absent. The INNER
            // JOIN drops any row whose FREEFIELD_ID has no matching FREEFIELD.ID.
            string sql = @"IF EXISTS (SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'EMP_FREEFIELD') 
                               SELECT [EMP_NO],[FREEFIELD_ID],[FF_DESC],[FF_INDICATOR],[FF_NUMERIC],[FF_DATE],[FF_CODE], CTLFIELD
                               FROM [dbo].[EMP_FREEFIELD] AS A
                               INNER JOIN dbo.FREEFIELD AS B
                               ON A.[FREEFIELD_ID] = B.ID
                               WHERE EMP_NO = @EMP_NO";
            // Rewrites the @EMP_NO marker so that it matches the key built with the same prefix
            // just below.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", emp.No }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }

            catch (Exception e)
            {
                throw e;
            }

            finally
            {
                param = null;
            }

            return data;
        }
    }
}
