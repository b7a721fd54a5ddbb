using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for FW_LEVY, the fund and foreign worker levy classes of each year: CLASS,
    /// CATEGORY ("L" for the local fund classes), description, daily rate, monthly maximum, the
    /// levy tiers and the period part they apply to.
    /// </summary>
    public class FWLevyDAL
    {
        public const string tablename = "FW_LEVY";
        public FWLevyDAL() { }

        private DataTable Fill(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private int Count(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            int count = 0;
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        private void Execute(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> Year(Period period, DbConnect dbconn)
        {
            return new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year } };
        }

        private const string CodeList = "SELECT RTRIM(CLASS) Code, RTRIM([DESCRIPTION]) + ' [' + RTRIM(CLASS) + ']' CodeShow, CATEGORY, TIER1, TIER2 FROM FW_LEVY ";

        /// <summary>
        /// The year's local fund classes (CATEGORY "L").
        /// </summary>
        public DataTable LoabyYearForLocal(Period period, DbConnect dbconn)
        {
            return Fill(CodeList + " WHERE [YEAR] = @YEAR AND CATEGORY = 'L' ORDER BY CLASS", Year(period, dbconn), dbconn);
        }

        public DataTable LoabyYearForLocalLORREVEX(Period period, DbConnect dbconn)
        {
            return LoabyYearForLocal(period, dbconn);
        }

        /// <summary>
        /// The year's foreign worker levy classes (any CATEGORY but "L").
        /// </summary>
        public DataTable LoabyYearForNonLocal(Period period, DbConnect dbconn)
        {
            return Fill(CodeList + " WHERE [YEAR] = @YEAR AND ISNULL(CATEGORY, '') <> 'L' ORDER BY CLASS", Year(period, dbconn), dbconn);
        }

        public DataTable LoadClassandDescriptionbyYear(Period period, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CLASS) CLASS, RTRIM([DESCRIPTION]) [DESCRIPTION] FROM FW_LEVY WHERE [YEAR] = @YEAR ORDER BY CLASS", Year(period, dbconn), dbconn);
        }

        public DataTable LoadDescAndCodeByYear(Period period, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CLASS) CODE, RTRIM([DESCRIPTION]) [DESC] FROM FW_LEVY WHERE [YEAR] = @YEAR ORDER BY CLASS", Year(period, dbconn), dbconn);
        }

        public DataTable LoadPeriodPartClassandDescriptionbyYear(string Year, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CLASS) CLASS, RTRIM([DESCRIPTION]) [DESCRIPTION], PERIOD_PART FROM FW_LEVY WHERE [YEAR] = @YEAR ORDER BY CLASS",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", Year } }, dbconn);
        }

        public DataTable GetDataByID(FundLevy obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM FW_LEVY WHERE ID = @ID", new Dictionary<string, object> { { dbconn.ParamSyntax + "ID", obj.ID } }, dbconn);
        }

        public int GetRowCountByCodeAndYear(FundLevy obj, Period period, DbConnect dbconn)
        {
            return Count("SELECT COUNT(*) FROM FW_LEVY WHERE [YEAR] = @YEAR AND CLASS = @CLASS",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year }, { dbconn.ParamSyntax + "CLASS", obj.CLASS } }, dbconn);
        }

        public int GetRowCountByCodeAndYearSearch(FundLevy obj, Period period, DbConnect dbconn)
        {
            return Count("SELECT COUNT(*) FROM FW_LEVY WHERE [YEAR] = @YEAR AND CLASS LIKE @CLASS",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year }, { dbconn.ParamSyntax + "CLASS", obj.CLASS + "%" } }, dbconn);
        }

        public int GetRowCountByDescAndYearSearch(FundLevy obj, Period period, DbConnect dbconn)
        {
            return Count("SELECT COUNT(*) FROM FW_LEVY WHERE [YEAR] = @YEAR AND [DESCRIPTION] LIKE @DESCRIPTION",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year }, { dbconn.ParamSyntax + "DESCRIPTION", "%" + obj.DESCRIPTION + "%" } }, dbconn);
        }

        /// <summary>
        /// Rows rowrange.Start to rowrange.End (1-based, with RANK) of the year's classes starting
        /// with obj.CLASS.
        /// </summary>
        public IDataReader LoadByYearAndCodeAndRange(FundLevy obj, Period period, RowRange rowrange, DbConnect dbconn)
        {
            return Fill("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY CLASS) AS [RANK], * FROM FW_LEVY WHERE [YEAR] = @YEAR AND CLASS LIKE @CLASS) A " +
                " WHERE [RANK] BETWEEN @START AND @END ORDER BY [RANK]",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year }, { dbconn.ParamSyntax + "CLASS", obj.CLASS + "%" },
                    { dbconn.ParamSyntax + "START", rowrange.Start }, { dbconn.ParamSyntax + "END", rowrange.End } }, dbconn).CreateDataReader();
        }

        /// <summary>
        /// As LoadByYearAndCodeAndRange, for descriptions containing obj.DESCRIPTION.
        /// </summary>
        public IDataReader LoadByYearAndDescAndRange(FundLevy obj, Period period, RowRange rowrange, DbConnect dbconn)
        {
            return Fill("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY CLASS) AS [RANK], * FROM FW_LEVY WHERE [YEAR] = @YEAR AND [DESCRIPTION] LIKE @DESCRIPTION) A " +
                " WHERE [RANK] BETWEEN @START AND @END ORDER BY [RANK]",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.Year }, { dbconn.ParamSyntax + "DESCRIPTION", "%" + obj.DESCRIPTION + "%" },
                    { dbconn.ParamSyntax + "START", rowrange.Start }, { dbconn.ParamSyntax + "END", rowrange.End } }, dbconn).CreateDataReader();
        }

        public void Insert(FundLevy obj, Period period, DbConnect dbconn)
        {
            Execute("INSERT INTO FW_LEVY ([YEAR], CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART) " +
                " VALUES (@YEAR, @CLASS, @CATEGORY, @DESCRIPTION, @DAILY_RATE, @MAX_PER_MTH, @PERIOD_PART)", GetParam(obj, period, dbconn), dbconn);
        }

        public void Update(FundLevy obj, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> param = GetParam(obj, period, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            Execute("UPDATE FW_LEVY SET [YEAR] = @YEAR, CLASS = @CLASS, CATEGORY = @CATEGORY, [DESCRIPTION] = @DESCRIPTION, DAILY_RATE = @DAILY_RATE, " +
                " MAX_PER_MTH = @MAX_PER_MTH, PERIOD_PART = @PERIOD_PART WHERE ID = @ID", param, dbconn);
        }

        public void Delete(FundLevy obj, DbConnect dbconn)
        {
            Execute("DELETE FROM FW_LEVY WHERE ID = @ID", new Dictionary<string, object> { { dbconn.ParamSyntax + "ID", obj.ID } }, dbconn);
        }

        /// <summary>
        /// Copies the previous year's classes into the year period.IniYear when it has none yet.
        /// </summary>
        public void InitializeFWLLevy(Period period, DbConnect dbconn)
        {
            Execute("IF NOT EXISTS (SELECT 1 FROM FW_LEVY WHERE [YEAR] = @YEAR) INSERT INTO FW_LEVY ([YEAR], CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART, TIER1, TIER2) " +
                " SELECT @YEAR, CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART, TIER1, TIER2 FROM FW_LEVY WHERE [YEAR] = @PREVYEAR",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", period.IniYear.ToString() }, { dbconn.ParamSyntax + "PREVYEAR", (period.IniYear - 1).ToString() } }, dbconn);
        }

        private Dictionary<string, object> GetParam(FundLevy obj, Period period, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.Year}
                        ,{dbconn.ParamSyntax + "CLASS", obj.CLASS}
                        ,{dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION}
                        ,{dbconn.ParamSyntax + "DAILY_RATE", obj.DAILY_RATE}
                        ,{dbconn.ParamSyntax + "MAX_PER_MTH", obj.MAX_PER_MTH}
                        ,{dbconn.ParamSyntax + "PERIOD_PART", obj.PERIOD_PART}
            };
        }
    }
}
