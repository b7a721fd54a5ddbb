/*
 * Stores chart definitions in GRAPHIC_GROUP and builds the data behind each chart from the
 * EMPLOYEE and P_HTRX tables. The read and write methods build their SQL by joining strings. Text
 * values pass through SqlText, and the chart code, which is used as a column name, must first pass
 * IsColumnName. OpenGraphicTablebyProfile chooses a query by the chart option and loads the
 * results into DbConn's dataset. For salary bands it also counts employees into ranges in memory.
 * GetBeginDate and GetEndDate turn a yyyyMM period into the first and last dates of that month for
 * the date-based queries.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class GraphicsAdapter
    {
		protected string sErrMsg;
		public string ErrMsg
		{
			get
			{ return sErrMsg; }
			set
			{ sErrMsg = value; }
		}

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, turning O'Brien
        /// into O''Brien. A null stays null, and string concatenation then adds nothing.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Accepts only letters, digits, '_' and '.', so EMPLOYEE.DEPT passes but DEPT;x or an
        /// empty string does not. It is used on values that go into SQL as identifiers, without
        /// quotes.
        /// </summary>
        private static bool IsColumnName(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return false;
            }
            return true;
        }

        public bool OpenUserGroupMain(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string sql = "select * from GROUP_PROFILE_MASTER";

            bool bResult= DbConn.OpenTable(sql, bWithTrans, sTableName);
			if (!bResult)
				ErrMsg = DbConn.ErrMsg;

			return bResult;
        }
        /// <summary>
        /// The group id is quoted through SqlText, so a group id containing an apostrophe still
        /// gives a valid literal.
        /// </summary>
        public bool OpenGraphicbyGroupId(ref DbConnect DbConn, bool bWithTrans, string sGroupId, string sTableName)
        {
            string sql = "select * from GRAPHIC_GROUP where GroupId='" + SqlText(sGroupId) + "'";

            bool bResult = DbConn.OpenTable(sql, bWithTrans, sTableName);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        public bool OpenGraphicSetting(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string sql = "select * from GRAPHICS";

            bool bResult = DbConn.OpenTable(sql, bWithTrans, sTableName);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// The id is an int, so it goes into the SQL unquoted with no escaping needed.
        /// </summary>
        public bool DeleteGraphicbyID(ref DbConnect DbConn, bool bWithTrans, int id)
        {
            string sql = "delete from GRAPHIC_GROUP where ID=" + id.ToString();

            bool bResult = DbConn.ExecuteNonQuery(sql, bWithTrans);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;

        }
        /// <summary>
        /// ChartType and ChartId are added unquoted as numbers, while every text field is escaped
        /// and quoted. The row to update is picked only by ChartId.
        /// </summary>
        public bool UpdateGraphicbyFilter(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            string sql = "update GRAPHIC_GROUP set Options='" + SqlText(itemPayhis.ChartOption) + "',OptionDescr='" + SqlText(itemPayhis.ChartOptionDescr) + "',Detail='" + SqlText(itemPayhis.ChartDescr) + "',Range='" + SqlText(itemPayhis.ChartRange) + "',PeriodFrom='" + SqlText(itemPayhis.PeriodFrom) + "',ChartType=" + itemPayhis.ChartType.ToString() + ",PeriodTo='" + SqlText(itemPayhis.PeriodTo) + "' where ID=" + itemPayhis.ChartId.ToString();

            bool bResult = DbConn.ExecuteNonQuery(sql, bWithTrans);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;

        }
        /// <summary>
        /// Adds a new GRAPHIC_GROUP row from the profile item, with the column list and the value
        /// order matching one to one.
        /// </summary>
        public bool InsertGraphicTable(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            string sql = "insert into GRAPHIC_GROUP (GroupId,Code,Descr,Detail,ChartType,Options,OptionDescr,PeriodFrom,PeriodTo) values (" +
                "'" + SqlText(itemPayhis.ChartGroup) + "'" +
                ",'" + SqlText(itemPayhis.ChartCode) + "'" +
                ",'" + SqlText(itemPayhis.ChartCodeDescr) + "'" +
                ",'" + SqlText(itemPayhis.ChartDescr) + "'" +
                "," + itemPayhis.ChartType.ToString() +
                ",'" + SqlText(itemPayhis.ChartOption) + "'" +
                ",'" + SqlText(itemPayhis.ChartOptionDescr) + "'" +
				",'" + SqlText(itemPayhis.PeriodFrom) + "'" +
				",'" + SqlText(itemPayhis.PeriodTo) + "')";

            bool bResult = DbConn.ExecuteNonQuery(sql, bWithTrans);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Builds the query for itemPayhis.ChartOption, loads it into sTableName, and returns
        /// DbConn's result. The result is ITEM/AMT pairs grouped by the ChartCode column.
        /// </summary>
        public bool OpenGraphicTablebyProfile(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis,string sTableName,Query query)
        {
            string sql = "";
            bool bResult = false;
            string ItemName = "";
            string ItemCode = "";

            CompanynameAdapter comAdp = new CompanynameAdapter();
           

            // Starts with " and", so it can be added after other conditions. XQuery and UQuery are
            // added as they are, without escaping.
            string whereClause = " and EMP_NO <> '' " + query.XQuery + query.UQuery;

            string AllSelected="";
            // Builds the inside of an IN list. "A,B" becomes "A','B','", and cutting the last
            // three characters leaves "A','B", which in ('...') turns into ('A','B'). An empty
            // ChartDescr gives in ('').
            string[] strItems = itemPayhis.ChartDescr.Split(',');

            foreach (string itemCode in strItems)
            {
                AllSelected = AllSelected + SqlText(itemCode) + "','";
            }

            AllSelected = AllSelected.Substring(0,AllSelected.Length-3);

            // ChartCode is pasted unquoted into SELECT, IN and GROUP BY. It is checked before any
            // SQL is built, and a bad code sets ErrMsg and returns false without querying.
            if (!IsColumnName(itemPayhis.ChartCode))
            {
                ErrMsg = "Invalid chart code.";
                return false;
            }

            // Amount options map to a column (PAYCODE or TRANSTYPE) and the value to match in it.
            // An option not listed here leaves both strings empty.
            if (itemPayhis.ChartOption == "BasicSalary")
            {
                ItemName = "BASIC";
                ItemCode = "PAYCODE";
            }
            else if (itemPayhis.ChartOption == "GrossWage")
            {
                ItemCode = "PAYCODE";
                ItemName = "GROSS_WAGE";
            }
            else if (itemPayhis.ChartOption == "CPFWage")
            {
                ItemCode = "PAYCODE";
                ItemName = "CPF_WAGE";
            }
            else if (itemPayhis.ChartOption == "OvertimeAmount")
            {
                ItemCode = "TRANSTYPE";
                ItemName = "OVERTIME";
            }
            else if (itemPayhis.ChartOption == "ShiftAmount")
            {
                ItemCode = "TRANSTYPE";
                ItemName = "SHIFT";
            }
            else if (itemPayhis.ChartOption == "AbsentAmount")
            {
                ItemCode = "TRANSTYPE";
                ItemName = "ABSENT";
            }
            else if (itemPayhis.ChartOption == "NPLDayAmount")
            {
                ItemCode = "TRANSTYPE";
                ItemName = "NPL_DAY";
            }
            else if (itemPayhis.ChartOption == "NPLHourAmount")
            {
                ItemCode = "TRANSTYPE";
                ItemName = "NPL_HOUR";
            }
            // The AMT_EE sum query is built only when WageQuery is not "Y". The branches below may
            // replace it for frequency and count options.
            if (query.WageQuery != "Y")
            {
            sql = "select " + itemPayhis.ChartCode + " as ITEM,Sum(AMT_EE)AMT from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and " + ItemCode + "='" + ItemName + "' " + whereClause;
            }
            // These options sum FREQUENCY rather than AMT_EE, and they replace sql whatever
            // WageQuery is.
            if (itemPayhis.ChartOption == "NPLDay")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM,Sum(FREQUENCY)AMT from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and TRANSTYPE='NPL_DAY' " + whereClause;
            }
            else if (itemPayhis.ChartOption == "OvertimeHour")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM,Sum(FREQUENCY)AMT from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and TRANSTYPE='OVERTIME' " + whereClause;
            }
            else if (itemPayhis.ChartOption == "Absent")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM,Sum(FREQUENCY)AMT from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and TRANSTYPE='ABSENT' " + whereClause;
            }
            else if (itemPayhis.ChartOption == "NPLHour")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM,Sum(FREQUENCY)AMT from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and TRANSTYPE='NPL_HOUR' " + whereClause;
            }
            // The period filter, the 'E' cycle filter and the grouping are added only when a
            // P_HTRX query exists. PERIOD is compared as text between PeriodFrom and PeriodTo.
            if (sql.Trim().Length > 0)
            {
                sql = sql + "and PERIOD between '" + SqlText(itemPayhis.PeriodFrom) + "' and '" + SqlText(itemPayhis.PeriodTo) + "' and CYCLE in ('E') and " + itemPayhis.ChartCode + " in ('" + AllSelected + "') group by " + itemPayhis.ChartCode ;
            }

            // Count options query EMPLOYEE alone and fully replace any sql built above. Their
            // yyyyMM periods become dates, so 202401 to 202403 covers 2024-01-01 to 2024-03-31.
            // HeadCount also counts employees with no LAST_PAYMENT_DATE, with the value
            // '01/01/1900', or paid in or after the start year.
            if (itemPayhis.ChartOption == "HeadCount")
            {
				sql = "select " + itemPayhis.ChartCode + " as ITEM, count(*)AMT from EMPLOYEE where (LAST_PAYMENT_DATE BETWEEN '" + SqlText(GetBeginDate(itemPayhis.PeriodFrom)) + "' AND '" + SqlText(GetEndDate(itemPayhis.PeriodTo)) + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR year('" + SqlText(GetBeginDate(itemPayhis.PeriodFrom)) + "')<=YEAR(LAST_PAYMENT_DATE)) and " + itemPayhis.ChartCode + " in ('" + AllSelected + "') " + whereClause + "group by " + itemPayhis.ChartCode;
            }
            else if (itemPayhis.ChartOption == "NewHire")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM, count(*)AMT from EMPLOYEE where HIRED_DATE between '" + SqlText(GetBeginDate(itemPayhis.PeriodFrom)) + "' and '" + SqlText(GetEndDate(itemPayhis.PeriodTo)) + "' and " + itemPayhis.ChartCode + " in ('" + AllSelected + "') " + whereClause + "group by " + itemPayhis.ChartCode;
            }
            else if (itemPayhis.ChartOption == "Resigned")
            {
                sql = "select " + itemPayhis.ChartCode + " as ITEM, count(*)AMT from EMPLOYEE where TERMINATION_DATE between '" + SqlText(GetBeginDate(itemPayhis.PeriodFrom)) + "' and '" + SqlText(GetEndDate(itemPayhis.PeriodTo)) + "' and " + itemPayhis.ChartCode + " in ('" + AllSelected + "') " + whereClause + "group by " + itemPayhis.ChartCode;
            }

            // Runs whichever query the branches above produced into sTableName, before the
            // HeadCountSalary step below replaces bResult.
            bResult = DbConn.OpenTable(sql, bWithTrans, sTableName);
			if (!bResult)
			    ErrMsg = DbConn.ErrMsg;

            if (itemPayhis.ChartOption == "HeadCountSalary")
            {
                // Grouping by ChartCode and EMP_NO gives one row per employee, holding that
                // employee's BASIC total over the period.
                sql = "select " + itemPayhis.ChartCode + " as ITEM, sum(AMT_EE)as AMT from EMPLOYEE,P_HTRX where EMPLOYEE.EMP_NO = P_HTRX.EMPCODE and PAYCODE='BASIC' and PERIOD between '" + SqlText(itemPayhis.PeriodFrom) + "' and '" + SqlText(itemPayhis.PeriodTo) + "' and CYCLE in ('E') and " + itemPayhis.ChartCode + " in ('" + AllSelected + "') " + whereClause  +"group by " + itemPayhis.ChartCode + ", EMPLOYEE.EMP_NO";

                // The per-employee totals go into a "Temp" table in DbConn.dbDataSet and are read
                // back below.
                bResult = DbConn.OpenTable(sql, bWithTrans, "Temp");
                System.Data.DataTable dtAll = new DataTable();
                dtAll.TableName = sTableName;
                dtAll.Columns.Add("ITEM", typeof(string));
                dtAll.Columns.Add("From", typeof(string));
                dtAll.Columns.Add("To", typeof(string));
                dtAll.Columns.Add("AMT", typeof(double));
                // ChartRange holds bands as "from~to" separated by '|', for example
                // "0~1000|1000~2000|2000~". Each band becomes a row whose count starts at 0 and
                // whose ITEM is the full band text. A band without '~' throws at index 1.
                string[] strItemss = itemPayhis.ChartRange.Split('|');
                foreach (string itemCodes in strItemss)
                {
                    DataRow dr = dtAll.NewRow();
                    dr["ITEM"] = itemCodes;
                    string[] strItemRange = itemCodes.Split('~');

                    dr["From"] = strItemRange[0];
                    dr["To"] = strItemRange[1];
                    dr["AMT"] = 0;
                    dtAll.Rows.Add(dr);
                }
                // Each employee's total adds 1 to every band where From <= total < To, or where
                // From <= total if To is blank. With the bands above, a total of 1000 counts only
                // in 1000~2000, because lower bounds are inclusive and upper bounds exclusive.
                for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[i];

                    double sm;
                    sm = double.Parse(dr["AMT"].ToString());
                    for (int j = 0; j < dtAll.Rows.Count; j++)
                    {
                        if (dtAll.Rows[j]["To"].ToString().Trim() != "")
                        {
                            if (sm >= double.Parse(dtAll.Rows[j]["From"].ToString()) && sm < double.Parse(dtAll.Rows[j]["To"].ToString()))
                                dtAll.Rows[j]["AMT"] = (double.Parse(dtAll.Rows[j]["AMT"].ToString()) + 1);
                        }
                        if (dtAll.Rows[j]["To"].ToString().Trim() == "")
                        {
                            if (sm >= double.Parse(dtAll.Rows[j]["From"].ToString()))
                                dtAll.Rows[j]["AMT"] = (double.Parse(dtAll.Rows[j]["AMT"].ToString()) + 1);
                        }
                    }
                }
                // The band counts are added to DbConn's dataset under sTableName, and the returned
                // bResult is the result of the "Temp" query.
                DbConn.dbDataSet.Tables.Add(dtAll);
            }
            return bResult;

        }
        /// <summary>
        /// Takes the first four characters as the year and the next two as the month, so "202403"
        /// gives "2024-03-01". A month outside 1–12 keeps its raw digits ("202413" gives "202413").
        /// Non-digits, or input shorter than six characters, throw.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            string year, month;
            year = sPeriod.Substring(0, 4);
            month = sPeriod.Substring(4, 2);
            int monthI = int.Parse(month);
            switch (monthI)
            {
                case 1: month = "-01-01"; break;
                case 2: month = "-02-01"; break;
                case 3: month = "-03-01"; break;
                case 4: month = "-04-01"; break;
                case 5: month = "-05-01"; break;
                case 6: month = "-06-01"; break;
                case 7: month = "-07-01"; break;
                case 8: month = "-08-01"; break;
                case 9: month = "-09-01"; break;
                case 10: month = "-10-01"; break;
                case 11: month = "-11-01"; break;
                case 12: month = "-12-01"; break;
            }
            return year + month;
        }
        /// <summary>
        /// Gives the last day of the month, and for February uses DateTime.IsLeapYear, so "202402"
        /// gives "2024-02-29" and "202302" gives "2023-02-28". It has the same input rules as
        /// GetBeginDate.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string year, month;
            year = sPeriod.Substring(0, 4);
            month = sPeriod.Substring(4, 2);
            int yearI = int.Parse(year);
            int monthI = int.Parse(month);
            switch (monthI)
            {
                case 1: month = "-01-31"; break;
                case 2: if (DateTime.IsLeapYear(yearI)) month = "-02-29"; else month = "-02-28"; break;
                case 3: month = "-03-31"; break;
                case 4: month = "-04-30"; break;
                case 5: month = "-05-31"; break;
                case 6: month = "-06-30"; break;
                case 7: month = "-07-31"; break;
                case 8: month = "-08-31"; break;
                case 9: month = "-09-30"; break;
                case 10: month = "-10-31"; break;
                case 11: month = "-11-30"; break;
                case 12: month = "-12-31"; break;
            }
            return year + month;
        }
       
    }
}
