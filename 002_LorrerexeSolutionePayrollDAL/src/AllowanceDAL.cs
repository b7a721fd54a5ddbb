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
    public partial class AllowanceDAL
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
            return LoadColumnsByCodeAndYear(obj, "ALLOW_CODE, [DESC], BMDESC, IS_TAX, IS_FUND, IS_EIS, IS_SOCSO, IS_DEDUCTION, IS_PRORATE, IS_FORMULA", dbconn);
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

        /// <summary>
        /// The ALLOWNCE columns of the allowance setup and their values from obj.
        /// </summary>
        private Dictionary<string, object> GetParam(Allowance obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            object[] values = {
                "ALLOW_CODE", obj.Code, "YEAR", GetYear(obj), "DESC", obj.Desc, "IS_FUND", obj.Fund, "IS_TAX", obj.Tax, "IS_SDF", obj.SDF,
                "BFIELD", obj.BField.CODE, "IS_OT", obj.OT, "IS_NSP", obj.NSP, "IS_NPL", obj.NPL, "IS_GRP", obj.GRP, "IS_GROSS_RATEPAY", obj.GrossRatePay.CODE,
                "IS_GROSS", obj.Gross, "IS_MSO", obj.MSO, "IS_UNION", obj.Union, "GLCODE", obj.GLCode, "GL_IDENTIFIER", obj.GLIdentifier,
                "GROUPCODE", obj.GroupCode, "RPTCODE", obj.RptCode, "BACKALLOW", obj.BankAllow, "IS_NPITEM", obj.NPItem, "IS_CUSTOM", obj.Custom,
                "IS_VOL", obj.VOL, "IS_SOCSO", obj.SOCSO, "IS_RECURRING", obj.Recurring, "IS_PCB", obj.PCB, "IS_PCB_FREQ", obj.PcbFreq,
                "IS_FORMULA", obj.Formula, "IS_SHIFT", obj.Shift, "IS_ANL", obj.ANL, "IS_SICK_LV", obj.SickLv, "IS_ABSENT", obj.Absent,
                "IS_PRORATE", obj.Prorate, "POPULATE", obj.Populate, "ACTUAL_FORMULA", obj.ActualFormula, "EA_IRA", obj.EAIRAS, "TRNNO", obj.TRNNO,
                "AMOUNT", obj.Amount, "RATE", obj.Rate, "PAYCODE", obj.PayCode, "FORMULA_CODE", obj.FormulaCode, "MULTI_CURR", obj.MultiCurrency.CODE,
                "CROSS_RATE", obj.CrossRate.CODE, "IS_HOURLY_WAGE", obj.HourlyWage, "IS_DEDUCTION", obj.Deduction, "DAYRATE_FMLR_CODE", obj.DayrateFmlyCode.CODE,
                "IS_EPF", obj.ISEPF, "IS_HRD", obj.ISHRD, "TAX_EXEMPT_CODE", obj.ExemptCode, "IS_BONUS", obj.ISBONUS, "IS_EIS", obj.IS_EIS, "IS_RD", obj.ISRD,
                "IS_GRHR", obj.IsGRHR, "FACTOR_UNIT", obj.FactorUnit, "IS_JKN", obj.IS_JKN, "IS_JP", obj.IS_JP, "IS_SALARY_COMPONENT", obj.Is_SalaryComponent,
                "IS_ZAKAT", obj.ISZAKAT, "IS_CLAIM_GST", obj.IS_CLAIM_GST, "BMDESC", obj.BMDesc, "CALC_TYPE", obj.CalcType, "IS_ACTIVE", obj.Is_Active };
            for (int i = 0; i < values.Length; i += 2)
                param.Add(dbconn.ParamSyntax + values[i].ToString(), values[i + 1] ?? DBNull.Value);
            return param;
        }

        /// <summary>
        /// Adds the allowance of its year with every setup column.
        /// </summary>
        public void Insert(Allowance obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = GetParam(obj, dbconn);
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            foreach (string key in param.Keys)
            {
                columns.Add("[" + key.Substring(dbconn.ParamSyntax.Length) + "]");
                values.Add(key);
            }
            string strSQL = "INSERT INTO ALLOWNCE (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", values) + ")";
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves every setup column of the allowance of its year.
        /// </summary>
        public void Update(Allowance obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = GetParam(obj, dbconn);
            List<string> sets = new List<string>();
            foreach (string key in param.Keys)
            {
                string column = key.Substring(dbconn.ParamSyntax.Length);
                if (column == "ALLOW_CODE" || column == "YEAR") continue;
                sets.Add("[" + column + "] = " + key);
            }
            string strSQL = "UPDATE ALLOWNCE SET " + string.Join(", ", sets) + " WHERE ALLOW_CODE = " + dbconn.ParamSyntax + "ALLOW_CODE AND [YEAR] = " + dbconn.ParamSyntax + "YEAR";
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Adds the allowance code of its year with its description only.
        /// </summary>
        public void InsertCodeAndYear(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@ALLOW_CODE, @YEAR, @DESC)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
                        ,{dbconn.ParamSyntax + "DESC", obj.Desc}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateAllowDesc(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET [DESC] = @DESC, BMDESC = @BMDESC WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESC", obj.Desc}
                        ,{dbconn.ParamSyntax + "BMDESC", obj.BMDesc}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the minimum and maximum amounts and the salary-component flag of the allowance.
        /// </summary>
        public void UpdateLorrevexColumn(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET MIN_AMT = @MIN_AMT, MAX_AMT = @MAX_AMT, IS_SALARY_COMPONENT = @IS_SALARY_COMPONENT WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "MIN_AMT", obj.MinAmount}
                        ,{dbconn.ParamSyntax + "MAX_AMT", obj.MaxAmount}
                        ,{dbconn.ParamSyntax + "IS_SALARY_COMPONENT", obj.Is_SalaryComponent}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateNSP(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET IS_NSP = @IS_NSP WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IS_NSP", obj.NSP}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateCustomizedIndicator(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET CUSTOMIZED_INDICATOR = @CUSTOMIZED_INDICATOR WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CUSTOMIZED_INDICATOR", obj.CUSTOMIZED_INDICATOR}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The allowance codes of the year whose NSP flag is set.
        /// </summary>
        public DataTable LoadAllowanceByNSPActive(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ALLOW_CODE, [DESC], IS_NSP FROM ALLOWNCE WHERE [YEAR] = @YEAR AND IS_NSP = 'T' ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable Load_As_Code_andDescriptionbyYear(Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT RTRIM(ALLOW_CODE) AS CODE, RTRIM([DESC]) AS [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable GetCodeAndDescription(string Year, DbConnect dbconn)
        {
            return Load_As_Code_andDescriptionbyYear(new Period { Year = Year }, dbconn);
        }

        /// <summary>
        /// Every allowance code of any year, once.
        /// </summary>
        public DataTable LoadUniqueAllowanceCode(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT RTRIM(ALLOW_CODE) AS ALLOW_CODE FROM ALLOWNCE ORDER BY 1";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadUniqueAllowanceCodeByYear(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT RTRIM(ALLOW_CODE) AS ALLOW_CODE, RTRIM([DESC]) AS [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY 1";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadUniqueAndActiveOnlyAllowanceCodeByYear(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT RTRIM(ALLOW_CODE) AS ALLOW_CODE, RTRIM([DESC]) AS [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR AND ISNULL(IS_ACTIVE, 'T') <> 'F' ORDER BY 1";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The allowance codes of the year that carry a rate.
        /// </summary>
        public DataTable LoadUniqueAllowanceCodeByYearAndRate(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DISTINCT RTRIM(ALLOW_CODE) AS ALLOW_CODE, RTRIM([DESC]) AS [DESC], RATE FROM ALLOWNCE WHERE [YEAR] = @YEAR AND ISNULL(RATE, 0) <> 0 ORDER BY 1";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// One row with MIN_AMT and MAX_AMT of the allowance in the year.
        /// </summary>
        public DataTable LoadMaxMinAmountByCode(string AllowCode, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT MIN_AMT, MAX_AMT FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", AllowCode}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The allowances of the year whose code starts with obj.Code.
        /// </summary>
        public int GetRowCountByCodeAndYearSearch(Allowance obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM ALLOWNCE WHERE [YEAR] = @YEAR AND ALLOW_CODE LIKE @ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code + "%"}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// The allowances of the year whose description contains obj.Desc.
        /// </summary>
        public int GetRowCountByDescAndYearSearch(Allowance obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM ALLOWNCE WHERE [YEAR] = @YEAR AND [DESC] LIKE @DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
                        ,{dbconn.ParamSyntax + "DESC", "%" + obj.Desc + "%"}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// Rows rowrange.Start to rowrange.End (1-based) of the year's allowances whose code starts
        /// with obj.Code, with their RANK.
        /// </summary>
        public DataTable LoadByAllowCodeAndYearRowRange(Allowance obj, RowRange rowrange, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ALLOW_CODE) AS [RANK], * FROM ALLOWNCE WHERE [YEAR] = @YEAR AND ALLOW_CODE LIKE @ALLOW_CODE) A " +
                " WHERE [RANK] BETWEEN @START AND @END ORDER BY [RANK]";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Code + "%"}
                        ,{dbconn.ParamSyntax + "START", rowrange.Start}
                        ,{dbconn.ParamSyntax + "END", rowrange.End}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// As LoadByAllowCodeAndYearRowRange, for descriptions containing obj.Desc.
        /// </summary>
        public DataTable LoadByAllowDescAndYearRowRange(Allowance obj, RowRange rowrange, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ALLOW_CODE) AS [RANK], * FROM ALLOWNCE WHERE [YEAR] = @YEAR AND [DESC] LIKE @DESC) A " +
                " WHERE [RANK] BETWEEN @START AND @END ORDER BY [RANK]";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
                        ,{dbconn.ParamSyntax + "DESC", "%" + obj.Desc + "%"}
                        ,{dbconn.ParamSyntax + "START", rowrange.Start}
                        ,{dbconn.ParamSyntax + "END", rowrange.End}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Copies the previous year's allowances into the year period.IniYear when that year has
        /// none yet.
        /// </summary>
        public void InitializeAllowance(Period period, DbConnect dbconn)
        {
            Allowance template = new Allowance();
            List<string> columns = new List<string>();
            foreach (string key in GetParam(template, dbconn).Keys)
            {
                string column = key.Substring(dbconn.ParamSyntax.Length);
                if (column != "YEAR") columns.Add("[" + column + "]");
            }
            string cols = string.Join(", ", columns);
            string strSQL = "IF NOT EXISTS (SELECT 1 FROM ALLOWNCE WHERE [YEAR] = @YEAR) " +
                " INSERT INTO ALLOWNCE ([YEAR], " + cols + ") SELECT @YEAR, " + cols + " FROM ALLOWNCE WHERE [YEAR] = @PREVYEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.IniYear.ToString()}
                        ,{dbconn.ParamSyntax + "PREVYEAR", (period.IniYear - 1).ToString()}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The column field of the allowances matching every condition (column name to value).
        /// </summary>
        public DataTable GetFieldValue(string field, Dictionary<string, object> condition, DbConnect dbconn)
        {
            return GetFieldValues(new List<string> { field }, condition, dbconn);
        }

        /// <summary>
        /// The listed columns of the allowances matching every condition (column name to value).
        /// </summary>
        public DataTable GetFieldValues(List<string> fieldNames, Dictionary<string, object> condition, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> columns = new List<string>();
            List<string> conds = new List<string>();
            foreach (string f in fieldNames) columns.Add("[" + f.Trim().Trim('[', ']') + "]");
            int i = 0;
            foreach (KeyValuePair<string, object> c in condition ?? new Dictionary<string, object>())
            {
                conds.Add("[" + c.Key.Trim().Trim('[', ']') + "] = " + dbconn.ParamSyntax + "C" + i.ToString());
                param.Add(dbconn.ParamSyntax + "C" + i.ToString(), c.Value ?? DBNull.Value);
                i++;
            }
            string strSQL = "SELECT " + string.Join(", ", columns) + " FROM ALLOWNCE" + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "");
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// One row with the CPF classification (IS_FUND) of the allowance in the year.
        /// </summary>
        public DataTable GetFundCode(string AllowCode, int Year, DbConnect dbconn)
        {
            Allowance obj = new Allowance { Code = AllowCode };
            obj.Period.Year = Year.ToString();
            return LoadColumnsByCodeAndYear(obj, "ALLOW_CODE, IS_FUND", dbconn);
        }

        /// <summary>
        /// The deduction allowances of the year among the codes listed in Codes (joined by "','").
        /// </summary>
        public DataTable GetDeductionAllowanceCode(string Codes, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", Year } };
            List<string> names = new List<string>();
            string[] codes = (Codes ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < codes.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "CODE" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CODE" + i.ToString(), codes[i]);
            }
            string strSQL = "SELECT ALLOW_CODE, [DESC], IS_DEDUCTION, IS_ACTIVE FROM ALLOWNCE WHERE [YEAR] = " + dbconn.ParamSyntax + "YEAR AND IS_DEDUCTION = 'T' AND ALLOW_CODE IN (" +
                string.Join(",", names) + ")";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The year's allowance codes with their descriptions in title case (udf_TitleCase).
        /// </summary>
        public DataTable GetTitleCaseDescByYear(Allowance obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT RTRIM(ALLOW_CODE) ALLOW_CODE, dbo.udf_TitleCase(RTRIM([DESC])) [DESC] FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", GetYear(obj)}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// One row with the fixed AMOUNT of the allowance in the year.
        /// </summary>
        public DataTable GetAmountByAllowanceCodeAndYear(string AllowCode, int Year, DbConnect dbconn)
        {
            Allowance obj = new Allowance { Code = AllowCode };
            obj.Period.Year = Year.ToString();
            return LoadColumnsByCodeAndYear(obj, "ALLOW_CODE, AMOUNT", dbconn);
        }

        /// <summary>
        /// The year's allowances chosen for casual (daily-rated) workers (IS_CASUAL "T"), with
        /// their rate.
        /// </summary>
        public DataTable LoadCasualAllowance(string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM([DESC]) [DESC], RATE, IS_HOURLY_WAGE FROM ALLOWNCE WHERE [YEAR] = @YEAR AND IS_CASUAL = 'T' ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public bool LoadRateTypeByCodeAndYear(ref Allowance obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj, "CALC_TYPE", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.RateType = dt.Rows[0]["CALC_TYPE"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// Fills the formula code and formula flag of the formula code's allowance in its year.
        /// </summary>
        public bool LoadFormulCodeByFormulaCodeAndYear(ref FormulaCode obj, DbConnect dbconn)
        {
            DataTable dt = LoadColumnsByCodeAndYear(obj.Allowance, "FORMULA_CODE, IS_FORMULA, ACTUAL_FORMULA", dbconn);
            if (dt.Rows.Count == 0) return false;
            obj.Allowance.FormulaCode = dt.Rows[0]["FORMULA_CODE"].ToString().Trim();
            obj.Allowance.Formula = dt.Rows[0]["IS_FORMULA"].ToString().Trim();
            obj.Allowance.ActualFormula = dt.Rows[0]["ACTUAL_FORMULA"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// Saves the formula code and formula flag of the formula code's allowance in its year.
        /// </summary>
        public void UpdateFormulaCodeIsFormulabyAllowCodeandYear(FormulaCode obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET FORMULA_CODE = @FORMULA_CODE, IS_FORMULA = @IS_FORMULA, ACTUAL_FORMULA = @ACTUAL_FORMULA WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "FORMULA_CODE", obj.Allowance.FormulaCode}
                        ,{dbconn.ParamSyntax + "IS_FORMULA", obj.Allowance.Formula}
                        ,{dbconn.ParamSyntax + "ACTUAL_FORMULA", obj.Allowance.ActualFormula}
                        ,{dbconn.ParamSyntax + "ALLOW_CODE", obj.Allowance.Code}
                        ,{dbconn.ParamSyntax + "YEAR", GetYear(obj.Allowance)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Every back-pay setting (ALLOWANCE_BACKPAY): per allowance code the pay code, factor,
        /// claim/leave type, transaction type and allow/deduct flag.
        /// </summary>
        public DataTable GetAllowanceBackPaySetting(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, ALLOW_CODE, PAYCODE, FACTOR, C_L_TYPE, TRANSTYPE, ALLOW_DEDUCT FROM ALLOWANCE_BACKPAY ORDER BY ALLOW_CODE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The back-pay setting of the allowance code.
        /// </summary>
        public DataTable GetAllowanceBackPaySetting(string AllowCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, ALLOW_CODE, PAYCODE, FACTOR, C_L_TYPE, TRANSTYPE, ALLOW_DEDUCT FROM ALLOWANCE_BACKPAY WHERE ALLOW_CODE = @ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", AllowCode}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void InsertAllownaceBackPaySetting(AllowBackPay obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO ALLOWANCE_BACKPAY (ALLOW_CODE, PAYCODE, FACTOR, C_L_TYPE, TRANSTYPE, ALLOW_DEDUCT) " +
                " VALUES (@ALLOW_CODE, @PAYCODE, @FACTOR, @C_L_TYPE, @TRANSTYPE, @ALLOW_DEDUCT)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetBackPayParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateAllowanceBackPaySetting(AllowBackPay obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWANCE_BACKPAY SET ALLOW_CODE = @ALLOW_CODE, PAYCODE = @PAYCODE, FACTOR = @FACTOR, C_L_TYPE = @C_L_TYPE, " +
                " TRANSTYPE = @TRANSTYPE, ALLOW_DEDUCT = @ALLOW_DEDUCT WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetBackPayParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteAllowanceBackPay(string AllowCode, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM ALLOWANCE_BACKPAY WHERE ALLOW_CODE = @ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", AllowCode}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetBackPayParam(AllowBackPay obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ALLOW_CODE", obj.AllowCode}
                        ,{dbconn.ParamSyntax + "PAYCODE", obj.PayCode}
                        ,{dbconn.ParamSyntax + "FACTOR", obj.Factor}
                        ,{dbconn.ParamSyntax + "C_L_TYPE", obj.CLType}
                        ,{dbconn.ParamSyntax + "TRANSTYPE", obj.TransType}
                        ,{dbconn.ParamSyntax + "ALLOW_DEDUCT", obj.IsAllowDeduct}
            };
        }

        /// <summary>
        /// Every allowance of the year with its casual flag (IS_CASUAL).
        /// </summary>
        public DataTable LoadDataAllwithCasual(string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM([DESC]) [DESC], ISNULL(IS_CASUAL, 'F') IS_CASUAL FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Clears the casual flag of every allowance of the year.
        /// </summary>
        public void UpdateCasualAllowanceFalse(string Year, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET IS_CASUAL = 'F' WHERE [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Sets the casual flag of the allowance row ID.
        /// </summary>
        public void UpdateCasualAllowance(int ID, DbConnect dbconn)
        {
            string strSQL = "UPDATE ALLOWNCE SET IS_CASUAL = 'T' WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
