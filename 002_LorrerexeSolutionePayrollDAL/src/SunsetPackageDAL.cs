using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for SUNSET_PACKAGE, the sunset package setup of each year: per employment type,
    /// scheme and tier, the allowance code and amount.
    /// </summary>
    public class SunsetPackageDAL
    {
        public const string tablename = "SUNSET_PACKAGE";
        public SunsetPackageDAL() { }

        /// <summary>
        /// The year's packages with the description of their allowance.
        /// </summary>
        public DataTable LoadWithDesc(string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT S.AUTOID, S.[YEAR], S.EMPLOYMENT_TYPE, S.SCHEME, S.TIER, S.ALLOW_CODE, " +
                " (SELECT TOP 1 [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = S.ALLOW_CODE AND A.[YEAR] = S.[YEAR]) ALLOW_DESC, S.AMOUNT " +
                " FROM SUNSET_PACKAGE S WHERE S.[YEAR] = @YEAR ORDER BY S.EMPLOYMENT_TYPE, S.SCHEME, S.TIER, S.ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadByID(int AutoID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM SUNSET_PACKAGE WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "AUTOID", AutoID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// How many other packages of the year have the same employment type, scheme, tier and
        /// allowance.
        /// </summary>
        public int ChekDuplicate(Sunset obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM SUNSET_PACKAGE WHERE [YEAR] = @YEAR AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND SCHEME = @SCHEME " +
                " AND TIER = @TIER AND ALLOW_CODE = @ALLOW_CODE AND AUTOID <> @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "AUTOID", obj.AUTOID);
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public void Insert(Sunset obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO SUNSET_PACKAGE ([YEAR], EMPLOYMENT_TYPE, SCHEME, TIER, ALLOW_CODE, AMOUNT) " +
                " VALUES (@YEAR, @EMPLOYMENT_TYPE, @SCHEME, @TIER, @ALLOW_CODE, @AMOUNT)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateByID(Sunset obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE SUNSET_PACKAGE SET [YEAR] = @YEAR, EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE, SCHEME = @SCHEME, TIER = @TIER, " +
                " ALLOW_CODE = @ALLOW_CODE, AMOUNT = @AMOUNT WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "AUTOID", obj.AUTOID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteByAutoID(int AutoID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM SUNSET_PACKAGE WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "AUTOID", AutoID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetParam(Sunset obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", obj.Period.Year}
                        ,{dbconn.ParamSyntax + "EMPLOYMENT_TYPE", obj.EMPLOYMENT_TYPE}
                        ,{dbconn.ParamSyntax + "SCHEME", obj.SCHEME}
                        ,{dbconn.ParamSyntax + "TIER", obj.TIER}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE}
                        ,{dbconn.ParamSyntax + "AMOUNT", obj.AMOUNT}
            };
        }
    }
}
