/*
 * Builds and runs the database queries and stored-procedure calls behind the payslip,
 * payslip-checking, IR8A and XML payslip reports, and each call returns a DataTable. Every
 * stored-procedure method first overwrites the shared param dictionary with keys prefixed by
 * dbconn.ParamSyntax. It then passes that dictionary and a fresh DataTable to the DbConnect
 * helper, so param holds only the arguments of the most recent call. Cycle codes arrive as quoted
 * lists such as E','M; they are passed through unchanged and are also reduced to flags and labels.
 * Failure handling differs by method: some append the procedure name to dbconn.ErrMsg and return
 * null, the XML loaders return the table and set ErrMsg when it has no columns, and a few do not
 * check the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {

        /// <summary>
        /// Reads personal, job and pass details for the IR8A report from the table named by
        /// tableName. The WHERE text is param["EMPNO"] and the tail is param["SortBy"], both
        /// inserted verbatim, so callers must supply a complete condition and any ORDER BY clause
        /// themselves. The same dictionary is then given to FillTable for any placeholders those
        /// fragments contain.
        /// </summary>
        public DataTable GetEmployeeInfoforIR8AReport(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // Dates use CONVERT style 103, which gives dd/mm/yyyy text. Coded values are turned
            // into descriptions through the CODE table by category (NAT, MAS, GEN, DEP, OCU). An
            // ID starting with G, F or M is returned as FIN_NO along with the pass expiry date;
            // any other ID gets empty strings for both. The fund account number appears as
            // CPF_ACC_NO only when PR_APPROVE_DATE is set, and Id is always an empty string.
            string sqlCmd = " SELECT  '' AS Id,EMP_NO,EMP_NAME,NEW_IC,ADDR1,ADDR2,ADDR3,POSTAL_CODE, \n" +
                        " NATIONAL_CODE, \n" +
                        " (SELECT [DESC] FROM CODE WHERE CATEGORY='NAT' AND CODE=NATIONAL_CODE) AS NATIONALITY, \n" +
                        " CONVERT(CHAR(10),DOB,103) AS DOB, \n" +
                        " MARITAL_STATUS, \n" +
                        " (SELECT [DESC] FROM CODE WHERE CATEGORY='MAS' AND CODE=MARITAL_STATUS) AS MARITAL_STATUS_DESC, \n" +
                        " SEX, \n" +
                        " (SELECT [DESC] FROM CODE WHERE CATEGORY='GEN' AND CODE=SEX) AS SEX_DESC, \n" +
                        " DEPARTMENT_CODE, \n" +
                        " (SELECT [DESC] FROM CODE WHERE CATEGORY='DEP' AND CODE=DEPARTMENT_CODE) AS DEPARTMENT, \n" +
                        " OCCUPATION_CODE,  \n" +
                        " (SELECT [DESC] FROM CODE WHERE CATEGORY='OCU' AND CODE=OCCUPATION_CODE) AS DESIGNATION,   \n" +
                        " CONVERT(CHAR(10),HIRED_DATE,103) AS HIRED_DATE, CONVERT(CHAR(10),TERMINATION_DATE,103) AS TERMINATION_DATE,   \n" +
                        " (CASE WHEN (NEW_IC LIKE 'G%' or NEW_IC LIKE 'F%' or NEW_IC LIKE 'M%') THEN NEW_IC   \n" +
                        " ELSE '' END)AS FIN_NO, \n" +
                        " (CASE WHEN (NEW_IC LIKE 'G%' or NEW_IC LIKE 'F%' or NEW_IC LIKE 'M%') THEN CONVERT(CHAR(10),EMP_PASS_EXPIRY,103)   \n" +
                        " ELSE '' END)AS PASS_EXPIRY_DATE,  \n" +
                        " CONVERT(CHAR(10),PR_APPROVE_DATE,103) AS PR_APPROVE_DATE,  \n" +
                        " (CASE WHEN (PR_APPROVE_DATE IS NOT NULL ) THEN FUND_AC_NO  \n" +
                        " ELSE '' END) AS CPF_ACC_NO \n" +
                        " FROM dbo." + tableName + "\n" +
                        " WHERE " + param["EMPNO"].ToString() + "\n" +
                        param["SortBy"].ToString();

            DataTable dt = new DataTable(tableName);
            // FillTable receives the table by ref, so the instance it leaves in dt is the one
            // returned; its outcome is not checked.
            dbconn.FillTable(sqlCmd, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Runs PAYSLIP_CHECK_GROUP_ALW for the report's employee code, period and cycle, with the
        /// wage-hiding filter. On failure it appends the procedure name between pipes to
        /// dbconn.ErrMsg and returns null, so callers must check for null before reading rows.
        /// </summary>
        public DataTable CheckGroupAlw(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable dt_CheckAlw = new DataTable();
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                    { dbconn.ParamSyntax + "HideWage", query.WageQuery }

                };
            bool result = dbconn.ExecuteStoredProcedure("PAYSLIP_CHECK_GROUP_ALW", dt_CheckAlw, param);

            if (result == false)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|PAYSLIP_CHECK_GROUP_ALW|";
                return null;
            }
            else
                return dt_CheckAlw;
        }
        /// <summary>
        /// Loads payslip employee rows and passes the cycle's Name directly as CYC_DESC, where
        /// loadPayslipEMP_SG derives a label instead. PRINTZEROPAY is sent as upper-cased bool
        /// text, TRUE or FALSE.
        /// </summary>
        public DataTable loadPayslipEMP(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "CYC_DESC", cycle.Name },
                { dbconn.ParamSyntax + "G_MESSAGE", reportUtil.PrintGlobalMessage },
                { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                { dbconn.ParamSyntax + "PayCycle",  reportUtil.EPayCycle},
                { dbconn.ParamSyntax + "PRINTZEROPAY",  reportUtil.PrintZeroPayEmployee.ToString().ToUpper()}
            };
            bool result = false;

            // One customization code routes to a dedicated procedure with the eleven parameters
            // above. Every other code uses PAYSLIP_EMPLOYEE and also gets a COUNTRY entry, which
            // is added without the ParamSyntax prefix.
            switch (accesstoken.Customize_Company)
            {
                case "MSELMY":
                    result = dbconn.ExecuteStoredProcedure("PAYSLIP_EMPLOYEE_LORVEBEX", pl, param);
                    break;
                default:
                    param.Add("COUNTRY", reportUtil.Country);
                    result = dbconn.ExecuteStoredProcedure("PAYSLIP_EMPLOYEE", pl, param);
                    break;
            }
            // The procedure's outcome is not checked and ErrMsg is left unchanged, so pl is
            // returned whether or not the call succeeded.
            return pl;
        }

        /// <summary>
        /// Loads employee rows for the payslip-checking report through PAYSLIPCHECKING_EMPLOYEE,
        /// with CasualLabor carrying reportUtil.Condition. On failure it appends "|" and the
        /// procedure name to ErrMsg and returns null.
        /// </summary>
        public DataTable loadPayslipCheckingReportEmp_SG(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable dtemployee = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "PRINTZEROPAY", reportUtil.PrintZeroPayEmployee.ToString().ToUpper() },
                { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                { dbconn.ParamSyntax + "CasualLabor", reportUtil.Condition }
            };
            string spname = "PAYSLIPCHECKING_EMPLOYEE";

            bool result = dbconn.ExecuteStoredProcedure(spname, dtemployee, param);

            if (result == false)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + spname;
                return null;
            }
            else return dtemployee;

        }

        /// <summary>
        /// Runs PAYSLIPCHECKING_MID for the checking report. HideWage comes from query.WQuery here,
        /// not WageQuery as in the other methods. PRINTZEROPAY is the bool's default text
        /// (True/False), while PRINT_BENEFIT_IN_KIND, PRINTCPFTYPE and SUM_SAME_ALW are
        /// upper-cased.
        /// </summary>
        public DataTable loadPayslipCheckingReportMid_SG(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "PRINT_BENEFIT_IN_KIND", reportUtil.IncludeBenefitInKind.ToString().ToUpper() },
                { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                { dbconn.ParamSyntax + "MVC", reportUtil.MvcOpt},
                { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                { dbconn.ParamSyntax + "HideWage", query.WQuery },
                { dbconn.ParamSyntax + "CasualLabor", reportUtil.Condition },
                { dbconn.ParamSyntax + "PRINTZEROPAY", reportUtil.PrintZeroPayEmployee.ToString() },
                { dbconn.ParamSyntax + "PRINTCPFTYPE", reportUtil.PrintCPFType.ToString().ToUpper()  },
                { dbconn.ParamSyntax + "SUM_SAME_ALW", reportUtil.SumAllow.ToString().ToUpper()  },
                { dbconn.ParamSyntax + "ISPPARA_LV", reportUtil.ISPPARA_LV  },

            };
            string spname = "PAYSLIPCHECKING_MID";

            // Follows the same null-on-failure contract as the employee counterpart above, tagging
            // ErrMsg with PAYSLIPCHECKING_MID.
            bool result = dbconn.ExecuteStoredProcedure(spname, pl, param);

            if (result == false)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + spname;
                return null;
            }
            else return pl;

        }

        /// <summary>
        /// Loads payslip employee rows. Before the call it derives three values from cycle.sCycle:
        /// a WeekNumber SQL fragment, a FullMonth flag and a CYC_DESC label. It then picks the
        /// stored procedure by customization code.
        /// </summary>
        public DataTable loadPayslipEMP_SG(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            string f = string.Empty;
            string _weeknum = string.Empty;
            // Only a single week digit from 1 to 5 selects one week. For sCycle "3" the fragment
            // becomes AND WEEKNUMBER = (SELECT CASE WHEN EMPLOYEE.PAY_GROUP = 'WEEKLY' THEN '3'
            // ELSE '1' END ), so weekly staff get week 3 and others week 1. Any other value,
            // including lists like E','M, matches weeks 0 and 1. The fragment is passed as a text
            // parameter.
            if ((cycle.sCycle == "1") || (cycle.sCycle == "2") || (cycle.sCycle == "3") || (cycle.sCycle == "4") || (cycle.sCycle == "5"))
                _weeknum = "AND WEEKNUMBER = (SELECT CASE WHEN EMPLOYEE.PAY_GROUP = 'WEEKLY' THEN '" + cycle.sCycle + "' ELSE '1' END )";
            else
                _weeknum = "AND WEEKNUMBER IN('0','1')";

            // FullMonth is T when the cycle list contains both E and M, for example E','M or
            // E','M','B; otherwise it is F.
            if (cycle.sCycle.Contains("E") && cycle.sCycle.Contains("M"))
                f = "T";
            else
                f = "F";

            string cycle_v = string.Empty;
            
            // Removes trailing B and S entries before matching. E','M','B','S reduces to E','M and
            // maps to MID & END, and E','B reduces to E. A value that matches no case, such as
            // 1','E, leaves cycle_v empty at this point.
            switch(cycle.sCycle.Replace("','B','S", "").Replace("','B","").Replace("','S", ""))
            {
                case "1":
                    cycle_v = "WK1";
                    break;
                case "2":
                    cycle_v = "WK2";
                    break;
                case "3":
                    cycle_v = "WK3";
                    break;
                case "4":
                    cycle_v = "WK4";
                    break;
                case "5":
                    cycle_v = "WK5";
                    break;
                case "E":
                    cycle_v = "END";
                    break;
                case "M":
                    cycle_v = "MID";
                    break;
                case "S":
                    cycle_v = "SPE";
                    break;
                case "B":
                    cycle_v = "BONUS";
                    break;
                case "E','M":
                    cycle_v = "MID & END";
                    break;
            }

            // Any list containing E, M, S or B is checked again. Without the exact E','M sequence,
            // E sets END and M then overrides it, so M','E ends as MID and 1','E as END. A lone S
            // or B keeps SPE or BONUS from the switch.
            if (cycle.sCycle.Contains("E") || cycle.sCycle.Contains("M") || cycle.sCycle.Contains("S") || cycle.sCycle.Contains("B"))
            {
                if (!cycle.sCycle.Contains("E','M"))
                {
                    if (cycle.sCycle.Contains("E")) cycle_v = "END";
                    if (cycle.sCycle.Contains("M")) cycle_v = "MID";
                }
                else
                    cycle_v = "MID & END";
            }

            // A list naming all of E, M, S, B and weeks 1 to 5 overrides everything above with
            // FULL. The checks test characters anywhere in the string, not list entries.
            if (cycle.sCycle.Contains("E") && cycle.sCycle.Contains("M") && cycle.sCycle.Contains("S") && cycle.sCycle.Contains("B") && cycle.sCycle.Contains("1") && cycle.sCycle.Contains("2") && cycle.sCycle.Contains("3") && cycle.sCycle.Contains("4") && cycle.sCycle.Contains("5"))
                cycle_v = "FULL";

            DataTable pl = new DataTable();

            // CASUAL_PAY_FROM and CASUAL_PAY_TO are sent as yyyy-MM-dd text rather than DateTime
            // values, and are included for every customization.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "FullMonth", f },
                { dbconn.ParamSyntax + "PayCycle",  reportUtil.EPayCycle},
                { dbconn.ParamSyntax + "CYC_DESC", cycle_v },
                { dbconn.ParamSyntax + "G_MESSAGE", reportUtil.PrintGlobalMessage },
                { dbconn.ParamSyntax + "PRINTZEROPAY",  reportUtil.PrintZeroPayEmployee.ToString().ToUpper()},
                { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                { dbconn.ParamSyntax + "WeekNumber", _weeknum },
                { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                { dbconn.ParamSyntax + "CasualLabor", reportUtil.Condition },
                { dbconn.ParamSyntax + "CasualPayment",  reportUtil.METHOD  },
                { dbconn.ParamSyntax + "CASUAL_PAY_FROM",  reportUtil.startDate.ToString("yyyy-MM-dd")  },
                { dbconn.ParamSyntax + "CASUAL_PAY_TO",  reportUtil.endDate.ToString("yyyy-MM-dd")  }
            };
            bool result = false;

            string spname = string.Empty;
            // The first customization code sends EmpIn under EMPIN. Every other branch, including
            // the default PAYSLIP_EMPLOYEE, sends COUNTRY instead. These added keys carry no
            // ParamSyntax prefix.
            if(accesstoken.Customize_Company == "CHEERS")
            {
                spname = "PAYSLIP_EMPLOYEE_CHEERS";
                param.Add("EMPIN", reportUtil.EmpIn);
            }
            else if(accesstoken.Customize_Company == "LORVEBEX")
            {
                spname = "PAYSLIP_EMPLOYEE_LORVEBEX";
                param.Add("COUNTRY", reportUtil.Country);
            }
            else if (accesstoken.Customize_Company == "GARVOVAN")
            {
                spname = "PAYSLIP_EMPLOYEE_GARVOVAN";
                param.Add("COUNTRY", reportUtil.Country);
            }
            else if (accesstoken.Customize_Company == "LORREVEX")
            {
                spname = "PAYSLIP_EMPLOYEE_LORREVEX";
                param.Add("COUNTRY", reportUtil.Country);
            }
            else
            {
                spname = "PAYSLIP_EMPLOYEE";
                param.Add("COUNTRY", reportUtil.Country);
            }

            result = dbconn.ExecuteStoredProcedure(spname, pl, param);

            // Returns null on failure after appending "|" and the chosen procedure name to ErrMsg,
            // so the message shows which variant failed.
            if (result == false)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + spname;
                return null;
            }
            else
                return pl;
        }

        
        /// <summary>
        /// Checks sys.columns for the message columns PAY_MESSAGE3 to PAY_MESSAGE5 on PAYPARA1 and
        /// MESSAGE3 to MESSAGE5 on EMPLOYEE. The single result row has six columns. Each holds the
        /// bracketed column name when that column is missing and an empty string when it exists;
        /// for example, FORTHFIELD is [MESSAGE3] if EMPLOYEE lacks MESSAGE3.
        /// </summary>
        public DataTable CheckColumnsExist(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlcmd = string.Empty;

            sqlcmd = "SELECT \r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'PAY_MESSAGE3' AND object_id = object_id(N'PAYPARA1'))= 0\r\n THEN '[PAY_MESSAGE3]' ELSE '' END AS FIRSTFIELD,\r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'PAY_MESSAGE4' AND object_id = object_id(N'PAYPARA1'))= 0\r\n THEN '[PAY_MESSAGE4]' ELSE '' END AS SECONDFIELD,\r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'PAY_MESSAGE5' AND object_id = object_id(N'PAYPARA1'))= 0\r\n THEN '[PAY_MESSAGE5]' ELSE '' END AS THIRDFIELD,\r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'MESSAGE3' AND object_id = object_id(N'EMPLOYEE'))= 0\r\n THEN '[MESSAGE3]' ELSE '' END AS FORTHFIELD,\r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'MESSAGE4' AND object_id = object_id(N'EMPLOYEE'))= 0\r\n THEN '[MESSAGE4]' ELSE '' END AS FIFTHFIELD,\r\n CASE WHEN\r\n (SELECT count(*) FROM sys.columns WHERE NAME = N'MESSAGE5' AND object_id = object_id(N'EMPLOYEE'))= 0\r\n THEN '[MESSAGE5]' ELSE '' END AS SIXTHFIELD";

            bool result = dbconn.FillTable(sqlcmd, false, ref dt);

            // No columns means the query produced nothing. The text is appended after a comma if
            // ErrMsg already holds something; otherwise it becomes the whole message. The table is
            // returned either way.
            if (dt.Columns.Count == 0)
                dbconn.ErrMsg += ((dbconn.ErrMsg != "") ? " ,MESSAGE datatable" : "Error found in MESSAGE datatable");
            return dt;
        }

        public DataTable Employee_GetPayslipMessage(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dtEmployee = new DataTable();
            string cmdstring = string.Empty;

            // When Name is PAYPARA1, rows are filtered by PROFILECODE. Any other Name is used as
            // the table for employee messages, with EmpIn inserted as the IN list and OrderBy as
            // the sort, so both must already be valid SQL text.
            cmdstring = reportUtil.Name == "PAYPARA1" ? "SELECT PAY_MESSAGE3, PAY_MESSAGE4, PAY_MESSAGE5 FROM " + reportUtil.Name + " WHERE PROFILECODE=@PROFILECODE" : "SELECT EMP_NO,EMP_NAME,MESSAGE3, MESSAGE4, MESSAGE5 FROM " + reportUtil.Name +  " WHERE EMP_NO IN(" +reportUtil.EmpIn+ ") ORDER BY "+reportUtil.OrderBy ;
            // Converts the @ placeholder to the provider's parameter prefix. The replacement
            // covers the whole command, including any @ that came in through EmpIn or OrderBy.
            cmdstring = cmdstring.Replace("@", dbconn.ParamSyntax);
            // PROFILECODE is supplied on both paths, though only the PAYPARA1 query refers to it.
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "PROFILECODE", reportUtil.profilecode } };
            bool result = dbconn.FillTable(cmdstring, false, ref dtEmployee, param);

            // A failed call returns null with ErrMsg as FillTable left it. An empty result also
            // returns null but replaces ErrMsg with a not-found message naming the table, which
            // discards any earlier text.
            if (result == false)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }
            else if (dtEmployee.Rows.Count == 0)
            {
                dbconn.ErrMsg = "Message3, 4, 5 records not found under " + reportUtil.Name;
                return null;
            }
            else
                return dtEmployee;
        }

        /// <summary>
        /// Loads the header table for XML payslip output through PAYSLIP_XML_HEADER. WeekNumber and
        /// FullMonth are built exactly as in loadPayslipEMP_SG, but no cycle label or customization
        /// routing is used.
        /// </summary>
        public DataTable loadPayslipHeader_XML(ReportUtility reportUtil, Period period, Cycle cycle,Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            string f = string.Empty;
            string _weeknum = string.Empty;
            if ((cycle.sCycle == "1") || (cycle.sCycle == "2") || (cycle.sCycle == "3") || (cycle.sCycle == "4") || (cycle.sCycle == "5"))
                _weeknum = "AND WEEKNUMBER = (SELECT CASE WHEN EMPLOYEE.PAY_GROUP = 'WEEKLY' THEN '" + cycle.sCycle + "' ELSE '1' END )";
            else
                _weeknum = "AND WEEKNUMBER IN('0','1')";

            if (cycle.sCycle.Contains("E") && cycle.sCycle.Contains("M"))
                f = "T";
            else
                f = "F";

            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "FullMonth", f },
                { dbconn.ParamSyntax + "PayCycle",  reportUtil.EPayCycle},
                { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                { dbconn.ParamSyntax + "WeekNumber", _weeknum }
            };
            bool result = false;
            result = dbconn.ExecuteStoredProcedure("PAYSLIP_XML_HEADER", pl, param);
            
            // This and the other XML loaders never return null. They return pl and signal failure
            // only by an empty column set, which overwrites ErrMsg instead of appending to it.
            if (pl.Columns.Count == 0)
                dbconn.ErrMsg = "Error found in Employee datatable";
            return pl;
        }


        /// <summary>
        /// Loads payment lines for XML output through PAYSLIP_XML_PAYMENTS, filtered only by
        /// employee, period, cycle and wage-hiding. The other reportUtil settings and accesstoken
        /// are not used.
        /// </summary>
        public DataTable loadPayslipPayment_XML(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery }
            };
            bool result = false;
            result = dbconn.ExecuteStoredProcedure("PAYSLIP_XML_PAYMENTS", pl, param);

            if (pl.Columns.Count == 0)
                dbconn.ErrMsg = "Error found in PAYMENTS datatable";
            return pl;
        }

        /// <summary>
        /// Deduction counterpart of the payments loader; it calls PAYSLIP_XML_DEDUCTIONS with the
        /// same four parameters.
        /// </summary>
        public DataTable loadPayslipDeduction_XML(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery }
            };
            bool result = false;
            result = dbconn.ExecuteStoredProcedure("PAYSLIP_XML_DEDUCTIONS", pl, param);

            if (pl.Columns.Count == 0)
                dbconn.ErrMsg = "Error found in DEDUCTIONS datatable";
            return pl;
        }

        /// <summary>
        /// Employer contribution counterpart; it calls PAYSLIP_XML_EMPLOYERCONTRI with the same
        /// four parameters.
        /// </summary>
        public DataTable loadPayslipEmployerContri_XML(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery }
            };
            bool result = false;
            result = dbconn.ExecuteStoredProcedure("PAYSLIP_XML_EMPLOYERCONTRI", pl, param);

            if (pl.Columns.Count == 0)
                dbconn.ErrMsg = "Error found in EMPLOYERCONTRI datatable";
            return pl;
        }

        /// <summary>
        /// Pay summary counterpart; it calls PAYSLIP_XML_PAYSUMMARY. As with the others, an empty
        /// result leaves an ErrMsg naming its own table.
        /// </summary>
        public DataTable loadPayslipPaySummary_XML(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", period.Value  },
                { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                { dbconn.ParamSyntax + "HideWage", query.WageQuery }
            };
            bool result = false;
            result = dbconn.ExecuteStoredProcedure("PAYSLIP_XML_PAYSUMMARY", pl, param);

            if (pl.Columns.Count == 0)
                dbconn.ErrMsg = "Error found in PAYSUMMARY datatable";
            return pl;
        }

        /// <summary>
        /// Reads the code and photograph of every company with no filter, so callers must pick the
        /// logo that matches the payslip's company. The OpenTable outcome is not checked.
        /// </summary>
        public DataTable loadCompanyLogoPayslip(DbConnect dbconn)
        {
            DataTable pl = new DataTable();
            string sqlcmd = "SELECT CompanyCode,PHOTOGRAPH FROM COMPANIES";
            dbconn.OpenTable(sqlcmd, pl);
            return pl;
        }

        /// <summary>
        /// Runs PAYSLIP_MID with the report's grouping, decimal, profile, expiry, line-count and
        /// benefit settings. ZeroPay is the bool's default text (True/False), and PrintCPFType is
        /// passed as its own value rather than as upper-cased text.
        /// </summary>
        public DataTable loadPayslipMid(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable pl = new DataTable();

            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                    { dbconn.ParamSyntax + "PERIOD", period.Value  },
                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                    { dbconn.ParamSyntax + "BENEFIT_IN_KIND", reportUtil.BenefitInKind },
                    { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                    { dbconn.ParamSyntax + "SUM_AMT_EE", reportUtil.SUM_ALW },
                    { dbconn.ParamSyntax + "GROUPBY", reportUtil.GroupBy },
                    { dbconn.ParamSyntax + "GROUPBY_R", reportUtil.D_GroupBy },
                    { dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode },
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                    { dbconn.ParamSyntax + "ISEXP", reportUtil.PayslipExpire},
                    { dbconn.ParamSyntax + "Line", reportUtil.noOfLine},
                    { dbconn.ParamSyntax + "MVC", reportUtil.MvcOpt},
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", reportUtil.PrintZeroPayEmployee.ToString() },
                    { dbconn.ParamSyntax + "PrintCPFType", reportUtil.PrintCPFType }
                };

            // Returns pl whatever the procedure's outcome; ErrMsg is not changed here.
            bool result = dbconn.ExecuteStoredProcedure("PAYSLIP_MID", pl, param);

            return pl;
        }
    }
}
