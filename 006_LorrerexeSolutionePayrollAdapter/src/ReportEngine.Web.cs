// The members of ReportEngine that only the ePayroll web application's copy (019 src/Adapter/ReportEngine.cs)
// held, joined here so that one ReportEngine serves every caller; that copy stays out of the 019 build.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportEngine
    {
        public static string XQuery(System.Collections.Generic.Dictionary<string, string> strSqlToReplace)
        {
            string query = XQuery();
            if (!string.IsNullOrEmpty(query.Trim()))
            {
                foreach (KeyValuePair<string, string> pair in strSqlToReplace)
                    query = query.Replace(pair.Key.ToString(), pair.Value.ToString());
            }

            return query;
        }

        public static DataTable Sorting_PayHistory_DetailedPayroll(DataTable dt, string SecondSortColumn)
        {
            const int BASIC = 1000;
            const int OVERTIME = 1010;
            const int SHIFT = 1020;
            const int RESTDAY = 1030;
            const int ALLOW_ADD = 1040;
            const int NPL_DAY_HOUR = 1050;
            const int ABSENT = 1060;
            const int ALLOW_DED = 1070;

            const int CPFEMP = 1080;
            const int VOLCPF = 1090;
            const int SOCSO_EMP = 1100;
            const int SDF = 1200;
            const int FWL = 1201;

            const int GROSS_WAGE = 1300;
            const int ALLOW_ADD_O = 1301;
            const int ALLOW_DED_O = 1302;
            const int ALLOW_PER = 1303;

            const int EIS_WAGE = 1304;
            const int CPF_WAGE = 1400;
            const int SOCSO_WAGE = 1401;
            const int EIS_EMP = 1402;
            const int NETT_WAGE = 1600;


            if (dt.Columns.Contains("INTSORT")) dt.Columns.Remove("INTSORT");
            dt.Columns.Add("INTSORT");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "BASIC":
                                dr["INTSORT"] = BASIC;
                                break;
                            case "NETT_WAGE":
                                dr["INTSORT"] = NETT_WAGE;
                                break;
                            case "GROSS_WAGE":
                                dr["INTSORT"] = GROSS_WAGE;
                                break;
                            case "EIS_WAGE":
                                dr["INTSORT"] = EIS_WAGE;
                                break;
                            case "CPF_WAGE":
                            case "EPF_WAGE":
                                dr["INTSORT"] = CPF_WAGE;
                                break;
                            case "SOCSO_WAGE":
                                dr["INTSORT"] = SOCSO_WAGE;
                                break;
                            case "EIS_EMP":
                                dr["INTSORT"] = EIS_EMP;
                                break;
                            case "CPFEMP":
                            case "EPF_EMP":
                                dr["INTSORT"] = CPFEMP;
                                break;
                            case "VOLCPF":
                            case "EPFVOL_EMP":
                            case "JKN":
                                dr["INTSORT"] = VOLCPF;
                                break;
                            case "SOCSO_EMP":
                            case "JMP":
                                dr["INTSORT"] = SOCSO_EMP;
                                break;
                            case "SDF":
                                dr["INTSORT"] = SDF;
                                break;
                            case "FWL":
                                dr["INTSORT"] = FWL;
                                break;
                            default:
                                dr["INTSORT"] = 9999;
                                break;
                        }
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "ABSENT":
                        dr["INTSORT"] = ABSENT;
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = OVERTIME;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = SHIFT;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = RESTDAY;
                        break;
                    case "ALLOW":
                        if (dr["PAYCODE_SORT"].ToString().Trim() == "CDAC" ||
                            dr["PAYCODE_SORT"].ToString().Trim() == "MOSQ" || dr["PAYCODE_SORT"].ToString().Trim() == "SINDA" || dr["PAYCODE_SORT"].ToString().Trim() == "EUCF" || dr["PAYCODE_SORT"].ToString().Trim() == "COMC")
                        {
                            dr["INTSORT"] = ALLOW_PER;
                        }
                        else
                        {
                            if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_ADD;
                                else
                                    dr["INTSORT"] = ALLOW_ADD_O;
                            }
                            else
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_DED;
                                else
                                    dr["INTSORT"] = ALLOW_DED_O;
                            }
                        }
                        break;
                    default:
                        dr["INTSORT"] = 0;
                        break;
                }
            }

            DataView dv = new DataView(dt);
            dv.Sort = "INTSORT," + SecondSortColumn;
            return dv.ToTable();
        }

        public static string GetEmployeeInQuery(string empFrom, string empTo, string depFromTo, string cstFromTo, Query query)
        {
            string queryString = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();

            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";

            queryString += query.XQuery + "\r\n" +
                @" AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";

            queryString += query.WageQuery;

            queryString += (!string.IsNullOrEmpty(empFrom) && !string.IsNullOrEmpty(empTo)) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' " :
                (!string.IsNullOrEmpty(empFrom)) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' " :
                (!string.IsNullOrEmpty(empTo)) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "";

            queryString += (!string.IsNullOrEmpty(depFromTo)) ? " AND EMPSERV.DEPARTMENT IN (" + depFromTo + ")" : "";

            queryString += (!string.IsNullOrEmpty(cstFromTo)) ? " AND EMPSERV.COST_CENTRE IN (" + cstFromTo + ")" : "";

            return queryString;
        }

        public static void CreateNewFieldIfNotExists(string tableName, string columnName, string dataType, bool isNullable, ref DbConnect dbConn)
        {
            string nullConstraint = (isNullable) ? "NULL" : "NOT NULL";

            string queryString = "IF NOT EXISTS(SELECT * FROM sys.columns WHERE[name] = N'" + columnName.Replace("'", "''") + "' AND [object_id] = OBJECT_ID(N'" + tableName.Replace("'", "''") + "')) " +
                "\nBEGIN " +
                "\nALTER TABLE " + tableName + " ADD[" + columnName + "] " + dataType + " " + nullConstraint + " " +
                "\nEND ";
            bool success = dbConn.ExecuteNonQuery(queryString, false);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg))
            {
                string errorMessage = "Failed to create new field in database: " + dbConn.ErrMsg.Trim();
                throw new Exception(errorMessage);
            }
        }

        public static bool AreFunctionExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            outputMsg = "Missing Function: <br/>";
            bool functionCheck = true;

            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in tableColumn)
                {
                    if (item.Key != null)
                    {
                        var isFunctionExist = "SELECT CASE WHEN NOT EXISTS (SELECT * FROM sys.objects WHERE RIGHT(type_desc, 8) = 'FUNCTION' AND NAME='" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_FUNCTION_EXISTS ";
                        int isTableResult = 1;
                        dbConn.ExecuteScalar(isFunctionExist, false, ref isTableResult);

                        if (isTableResult == 0)
                        {
                            outputMsg += "<br/> " + item.Key + " Table-valued Function ";
                            functionCheck = false;
                        }

                    }
                }
                outputMsg += "<br/><br/> Please contact support team for assistance.";
                return functionCheck;
            }
            else
            {
                return true;
            }
        }

        public static string TrackErrMsg(string err, string SQL)
        {
            string strErr = string.Empty;
            if (!string.IsNullOrEmpty(SQL) && err.Contains("String or binary data would be truncated."))
            {
                strErr = "Some input exceeded the max. length of the field in database. Please shorten the length & save again";
            }
            else if (!string.IsNullOrEmpty(SQL) && (err.Contains("Procedure or function '" + SQL + "' expects parameter") || err.Contains("Procedure or function " + SQL + " has too many arguments specified.")))
            {
                strErr = "System or Procedure '" + SQL + "' not updated. Please contact support for assistance.";
            }
            else if (!string.IsNullOrEmpty(SQL) && err.Contains("Could not find stored procedure '" + SQL + "'"))
            {
                strErr = "Missing stored procedure '" + SQL + "'. Please contact support for assistance.";
            }
            else
            {
                if (!string.IsNullOrEmpty(SQL) && err.Contains(SQL))
                    strErr = err;
                else
                    strErr = (string.IsNullOrEmpty(SQL)) ? err : "Stored procedure '" + SQL + "': " + err;
            }
            return strErr;
        }

    }
}
