using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for ALLOWNCE, the pay items of each year: per ALLOW_CODE and YEAR the
    /// description, the statutory and payroll flags (IS_FUND, IS_OT, IS_NPL, ... as "T"/"F"), the
    /// formula, rate and day-rate formula codes.
    /// </summary>
    public class AllowanceDAL
    {
        public const string tablename = "ALLOWNCE";
        public AllowanceDAL() { }

        /// <summary>
        /// The year of obj: Period.Year, or the first four characters of Period.Value (yyyyMM)
        /// when Year is not set.
        /// </summary>
        private string GetYear(Allowance obj)
        {
            if (!string.IsNullOrEmpty(obj.Period.Year)) return obj.Period.Year;
            return (obj.Period.Value ?? string.Empty).Length >= 4 ? obj.Period.Value.Substring(0, 4) : string.Empty;
        }

        /// <summary>
        /// The given columns of the allowance obj.Code in its year; no rows when it has no master
        /// row that year.
        /// </summary>
        private DataTable LoadColumnsByCodeAndYear(Allowance obj, string columns, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT " + columns + " FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public bool LoadIsFundByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "IS_FUND", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.Fund = dt.Rows[0]["IS_FUND"].ToString().Trim();
            return true;
        }

        public bool LoadIsNplByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "IS_NPL", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.NPL = dt.Rows[0]["IS_NPL"].ToString().Trim();
            return true;
        }

        public bool LoadFormulaCodeByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "FORMULA_CODE", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.FormulaCode = dt.Rows[0]["FORMULA_CODE"].ToString().Trim();
            return true;
        }

        public bool LoadRateByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "RATE", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.Rate = dt.Rows[0]["RATE"] == DBNull.Value ? 0 : Convert.ToDecimal(dt.Rows[0]["RATE"]);
            return true;
        }

        public bool LoadDayRateFmlrCodeByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "DAYRATE_FMLR_CODE", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.DayrateFmlyCode.CODE = dt.Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
            return true;
        }

        public bool LoadMultiCurrencyByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "MULTI_CURR", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.MultiCurrency.CODE = dt.Rows[0]["MULTI_CURR"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// Fills the description and the flags the leave lines take over (fund, tax, OT, NSP, NPL,
        /// group) of the allowance in its year.
        /// </summary>
        public bool LoadDescriptionByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "[DESC], IS_FUND, IS_TAX, IS_OT, IS_NSP, IS_NPL, IS_GRP", dbconn);
            if (dt.Rows.Count == 0) return false;
            DataRow dr = dt.Rows[0];
            obj.Desc = dr["DESC"].ToString().Trim();
            obj.Fund = dr["IS_FUND"].ToString().Trim();
            obj.Tax = dr["IS_TAX"].ToString().Trim();
            obj.OT = dr["IS_OT"].ToString().Trim();
            obj.NSP = dr["IS_NSP"].ToString().Trim();
            obj.NPL = dr["IS_NPL"].ToString().Trim();
            obj.GRP = dr["IS_GRP"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// Fills the flags the payroll run sums wages by: NP item, prorate, OT, fund, voluntary
        /// CPF, NPL, group, PCB, gross, rest day, GRHR and salary component.
        /// </summary>
        public bool LoadIsNpItemIsProrateIsOtIsFundIsVolIsNplIsGrpIsPcbIsGrossbyCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "IS_NPITEM, IS_PRORATE, IS_OT, IS_FUND, IS_VOL, IS_NPL, IS_GRP, IS_PCB, IS_GROSS, IS_RD, IS_GRHR, IS_SALARY_COMPONENT", dbconn);
            if (dt.Rows.Count == 0) return false;
            DataRow dr = dt.Rows[0];
            obj.NPItem = dr["IS_NPITEM"].ToString().Trim();
            obj.isProRate = dr["IS_PRORATE"].ToString().Trim();
            obj.OT = dr["IS_OT"].ToString().Trim();
            obj.Fund = dr["IS_FUND"].ToString().Trim();
            obj.VOL = dr["IS_VOL"].ToString().Trim();
            obj.NPL = dr["IS_NPL"].ToString().Trim();
            obj.GRP = dr["IS_GRP"].ToString().Trim();
            obj.PCB = dr["IS_PCB"].ToString().Trim();
            obj.Gross = dr["IS_GROSS"].ToString().Trim();
            obj.ISRD = dr["IS_RD"].ToString().Trim();
            obj.IsGRHR = dr["IS_GRHR"].ToString().Trim();
            obj.Is_SalaryComponent = dr["IS_SALARY_COMPONENT"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// The allowance codes of the year marked as bonus (IS_BONUS "T").
        /// </summary>
        public DataTable GetIsBonusAllowance(string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR AND IS_BONUS = 'T' ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadByCodeAndYear(Allowance obj, DbConnect dbconn)
        {
            return LoadColumnsByCodeAndYear(obj, "*", dbconn);
        }

        public DataTable LoadByAutoID(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM ALLOWNCE WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.AutoID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Every allowance of the year period.Year, in code order.
        /// </summary>
        public DataTable LoadByYear(Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadCodeandDescriptionbyYear(Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// One row with the latest year that has allowances (column YEAR).
        /// </summary>
        public DataTable GetLatestYearFromAllownace(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT MAX([YEAR]) AS [YEAR] FROM ALLOWNCE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable GetDescriptionByAllowCodeAndYear(Allowance obj, DbConnect dbconn)
        {
            return LoadColumnsByCodeAndYear(obj, "ALLOW_CODE, [DESC], BMDESC", dbconn);
        }

        /// <summary>
        /// The description of the allowance in the year, or "" when it has none.
        /// </summary>
        public string GetAllowanceDescriptionDB(string AllowCode, string Year, DbConnect dbconn)
        {
            object result = null;
            string strSQL = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", AllowCode}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        public int GetRowCountByCodeAndYear(Allowance obj, DbConnect dbconn)
        {
            return GetRowCountByCodeAndYear(obj.Code, GetYear(obj), dbconn);
        }

        public int GetRowCountByCodeAndYear(string Code, string Year, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", Code}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// Deletes the allowance obj.Code of its year.
        /// </summary>
        public void Delete(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateIsActive(string IsActive, int AutoID, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET IS_ACTIVE = @IS_ACTIVE WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IS_ACTIVE", IsActive}
                        ,{dbconn.ParamSyntax + "ID", AutoID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Sets IS_ACTIVE of every allowance of the year.
        /// </summary>
        public void UpdateAllToSetF(string IsActive, string Year, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET IS_ACTIVE = @IS_ACTIVE WHERE [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IS_ACTIVE", IsActive}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The active flag of every allowance of the year.
        /// </summary>
        public DataTable LoadIsActive(int Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, ALLOW_CODE, [DESC], IS_ACTIVE FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year.ToString()}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
