/*
 * Maintains MEDISAVE rows per employee and period, and reads the employee and medical-claim data
 * used to fill them. The loaders return the table's schema only, the rows for one employee, period
 * or ID, or a year's rows joined with employee names. Insert, Update and the two delete methods
 * change rows. Several statements append obj.Query.XQuery, a raw SQL fragment, after their own
 * conditions, so it must start with a connective such as AND. Where a MediSaveForm supplies the
 * period, its Year is what is compared with the PERIOD column.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MediSaveDAL
    {
        public const string tablename = "MEDISAVE";
        /// <summary>
        /// Both fields are overwritten by each method. The write and delete methods and the last
        /// two readers reset param to null in finally.
        /// </summary>
        private Dictionary<string, object> param = null;
        private string sql = "";

        public MediSaveDAL()
        {
        }

        public DataTable LoadEmpty(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // WHERE 1=0 matches no row, so dt receives MEDISAVE's columns with no rows.
            sql = "SELECT * FROM MEDISAVE WHERE 1=0";

            try
            {
                dbconn.FillTable(sql,dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable LoadAll(MediSaveForm obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The PERIOD column is compared with the period's Year, so this returns a whole year's
            // rows.
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"PERIOD", obj.Period.Year}};

            // The comma join on EMPCODE = EMP_NO drops MEDISAVE rows that have no matching
            // employee; XQuery is appended after EMP_NO <> '' and filters further.
            sql = "SELECT MEDISAVE.*,EMPLOYEE.EMP_NAME FROM MEDISAVE,EMPLOYEE WHERE MEDISAVE.EMPCODE = EMPLOYEE.EMP_NO AND MEDISAVE.PERIOD= @PERIOD AND EMPLOYEE.EMP_NO <> '' " + obj.Query.XQuery;

            try
            {
                dbconn.FillTable(sql,dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable LoadByEmpNo(DbConnect dbconn, MediSave obj)
        {
            DataTable dt = new DataTable();

            sql = "SELECT * FROM MEDISAVE WHERE EMPCODE=@EMPCODE";
            // Every '@' becomes dbconn.ParamSyntax, so the placeholder matches the key built
            // below.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"EMPCODE", obj.EmpCode}};

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable LoadByPeriod(DbConnect dbconn, MediSave obj)
        {
            DataTable dt = new DataTable();

            sql = "SELECT * FROM MEDISAVE WHERE PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"PERIOD", obj.Period}};

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable LoadByID(DbConnect dbconn, MediSave obj)
        {
            DataTable dt = new DataTable();

            sql = "SELECT * FROM MEDISAVE WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"ID", obj.ID}};

            try
            {
                dbconn.FillTable(sql,dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public void Insert(MediSave obj, DbConnect dbconn)
        {
            sql = @" INSERT INTO MEDISAVE
 ([EMPCODE]
 ,[PERIOD]
 ,[MEDISAVE]
 ,[BF]
 ,[CONSUME],[CPFAMT])
 VALUES
 (@EMPCODE,
 @PERIOD,
 @MEDISAVE,
 @BF,
 @CONSUME,@CPFAMT)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // tablename is "MEDISAVE", so this key is the prefixed name of the @MEDISAVE
            // placeholder; changing the constant would unbind that value.
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMPCODE", obj.EmpCode},
                { dbconn.ParamSyntax+"PERIOD", obj.Period},
                { dbconn.ParamSyntax+tablename, obj.MediSaveAmt},
                 { dbconn.ParamSyntax+"BF", obj.BF},
                {dbconn.ParamSyntax+"CONSUME", obj.Consume},
                 {dbconn.ParamSyntax+"CPFAMT", obj.CpfAmt}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }

        public void Update(MediSave obj, DbConnect dbconn)
        {
            // Only BF, CONSUME and MEDISAVE change. EMPCODE, PERIOD and CPFAMT keep their stored
            // values, and an ID with no matching row updates nothing.
            sql = @" UPDATE MEDISAVE
 SET [BF] = @BF,
 [CONSUME] = @CONSUME,
 MEDISAVE = @MEDISAVE
 WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax+"BF", obj.BF},
                {dbconn.ParamSyntax+"CONSUME", obj.Consume},
                { dbconn.ParamSyntax+tablename, obj.MediSaveAmt},
                { dbconn.ParamSyntax+"ID", obj.ID}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        public void Delete(MediSave obj, DbConnect dbconn)
        {
            // Removes the rows whose ID equals obj.ID; if there are none, nothing is deleted and
            // no error follows from that.
            string sql = @"DELETE FROM MEDISAVE
WHERE
[ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"ID", obj.ID}};

            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }

        public void DeleteByEmpNoAndYear(MediSaveForm obj, DbConnect dbconn)
        {
            // Deletes the year's rows for every employee selected by the XQuery-filtered EMPLOYEE
            // subquery. With an empty XQuery, that is every employee with a non-blank EMP_NO.
            string sql = @"DELETE FROM MEDISAVE
WHERE
EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + obj.Query.XQuery + ") AND PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"PERIOD", obj.Period.Year}};

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }

        public DataTable GetEmployeeForMsoMedisave(MediSaveForm obj, DbConnect dbconn)
        {
            string sql = String.Empty;

            sql = @" SELECT EMP_NO, FUND_LEVY, EMP_NAME, PR_APPROVE_DATE, PAY_GROUP, HIRED_DATE, LAST_PAYMENT_DATE, TERMINATION_DATE FROM EMPLOYEE ";

            // The else branch adds a condition that holds for every employee with an EMP_NO, so
            // each clause below can start with AND.
            if (obj.FilterBy == "MSO")
                sql = sql + " WHERE BENEFIT_SCHEME = 'MSO'";
            else
                sql = sql + " WHERE EMPLOYEE.EMP_NO IS NOT NULL ";


            // "PR" keeps PR and PR_ER levy rows, and "CLASS1" keeps CLASS1 only. Any other value,
            // including null or empty, keeps all three levy types.
            if (obj.Classification == "PR")
                sql = sql + " AND(FUND_LEVY = 'PR' or FUND_LEVY = 'PR_ER') ";
            else if (obj.Classification == "CLASS1")
                sql = sql + " AND  FUND_LEVY = 'CLASS1' ";
            else
                sql = sql + " AND(FUND_LEVY = 'CLASS1' OR FUND_LEVY = 'PR' OR FUND_LEVY = 'PR_ER')";

            // XQuery lands between the levy condition and ORDER BY, so it must be a predicate
            // fragment with no ORDER BY of its own.
            sql = sql + obj.Query.XQuery + " ORDER BY EMPLOYEE.EMP_NO";
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dt;
        }

        public DataTable GetMedical(MediSaveForm obj, DbConnect dbconn)
        {
            // Sums EMPLOYER_AMOUNT per employee for approved claims whose MEDICAL_DATE lies
            // between FromDate and ToDate, both ends included.
            string sql = @"SELECT EMPCODE,SUM(EMPLOYER_AMOUNT) AS AMOUNT  FROM MEDICAL 
 WHERE MEDICAL_DATE >= @FromDate  AND MEDICAL_DATE <= @ToDate   AND CLAIM_APPROVED = 1 ";

            // The code list depends on which codes are filled. A Code3 other than empty uses all
            // three codes; otherwise a Code2 other than empty uses Code1 and Code2; otherwise
            // Code1 is used alone. A null Code3 is not equal to string.Empty, so it also takes the
            // three-code branch.
            if (obj.Code3 != string.Empty)
                sql = sql + @"  AND(MEDICAL.ALLW_DED_CODE = @Code1 OR MEDICAL.ALLW_DED_CODE = @Code2  OR MEDICAL.ALLW_DED_CODE = @Code3)";
            else if (obj.Code2 != string.Empty)
                sql = sql + " AND(MEDICAL.ALLW_DED_CODE = @Code1 OR MEDICAL.ALLW_DED_CODE = @Code2) ";
            else
                sql = sql + " AND(MEDICAL.ALLW_DED_CODE = @Code1)";

            sql = sql + " GROUP BY EMPCODE ORDER BY EMPCODE";

            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                // All five values are bound on every call, including codes that the chosen branch
                // does not reference.
                param = new Dictionary<string, object>{{dbconn.ParamSyntax+"FromDate", obj.FromDate}, {dbconn.ParamSyntax+"ToDate", obj.ToDate}, {dbconn.ParamSyntax+"Code1", obj.Code1}, { dbconn.ParamSyntax+"Code2", obj.Code2}, { dbconn.ParamSyntax+"Code3", obj.Code3}};

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dt;
        }
    }
}
