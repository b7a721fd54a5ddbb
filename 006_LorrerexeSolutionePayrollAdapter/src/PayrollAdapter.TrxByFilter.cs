/*
 * Builds the tables behind a payroll report and adds them to DbConn.dbDataSet, which the caller
 * reads after a true return. Transaction rows loaded into "Temp" by getGBTempSQL are read twice.
 * The first pass turns earnings and employer amounts into one row each, per employee, in a keyed
 * table. Year-to-date wage sums are merged into that table, which is then sorted. The second pass
 * writes deductions and net pay into blank slots beside those rows, so it must run after the sort.
 * Allowance/deduction summaries, a company total from a stored procedure, and an
 * allowance/deduction total are then built from P_HTRX, or P_HTRX_TEMP when IsNewMethod is set.
 * Filters come from itemPayroll and the session's EPayrollToken.
 */
#region References

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Report;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Security;
using Lorrerex.PayrollCore;
using ObjectLayer;
#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Summary description for PayrollAdapter.
    /// </summary>
    public partial class PayrollAdapter
    {
        /// <summary>
        /// OpenTrxTableByFilter
        /// </summary>
        public bool OpenTrxTableByFilter(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable, string ZeroEMP)
        {
            string sSQL = string.Empty;
            string strSQL;
            // sPaycode_Wages is pasted straight in front of 'ANLV_CUR' in three NOT IN lists
            // below, so it must be empty or a list of quoted codes ending in a comma. If the call
            // leaves an error in DbConn.ErrMsg, the method returns false at once and adds no
            // table.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
                return false;

            // "Temp" holds the per-employee transaction rows that both the earnings pass and the
            // deduction pass walk. Each row must carry EMPCODE, TRANSTYPE, DESC, PAYCODE, DAY,
            // HOUR, NPL_Freq, AMT_EE, AMT_ER, EARNING_ID and PAYCODE_SORT, and SORTING for
            // rest-day rows.
            sSQL = getGBTempSQL(itemPayroll, ZeroEMP, "NOGB");
            // The Replace is plain text, so every occurrence of P_HTRX, as a table name or as a
            // column prefix, is pointed at P_HTRX_TEMP.
            if (IsNewMethod)
                sSQL = sSQL.Replace("P_HTRX", "P_HTRX_TEMP");

            // On failure the connection's error is copied into ErrMsg and the method stops before
            // any report table has been added to the dataset.
            if (!DbConn.OpenTable(sSQL, bWithTrans, "Temp" /*=TableName*/))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // This is the report row: one earning with its amount on the left, and one deduction
            // with its amount and the net pay on the right. The earnings pass fills the left side
            // here. The deduction columns stay empty until the second pass fills them on the
            // sorted copy.
            DataTable dt = new DataTable(sTableName);

            dt.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            dt.Columns.Add("DAY", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("HOURS", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("EARNING", System.Type.GetType("System.String"));
            dt.Columns.Add("AMOUNT1", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("DEDUCTION", System.Type.GetType("System.String"));
            dt.Columns.Add("NPL_Freq", System.Type.GetType("System.String"));
            dt.Columns.Add("AMOUNT2", System.Type.GetType("System.Decimal"));

            dt.Columns.Add("NETPAY", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("ID", System.Type.GetType("System.Int32"));

            // DataColumnCollection.Add(string) with no type creates String columns, so INTSORT
            // through EARNING_ID hold text. This includes AMT_EE and AMT_ER, even though the
            // decimals written into them are numeric.
            dt.Columns.Add("INTSORT");
            dt.Columns.Add("PAYCODE_SORT");
            dt.Columns.Add("TRANSTYPE");
            dt.Columns.Add("AMT_EE");
            dt.Columns.Add("AMT_ER");
            dt.Columns.Add("EARNING_ID");

            dt.Rows.Clear();
            // Rows.Find in the YTD merge depends on this three-part key. Adding a second row with
            // the same EMPCODE, EARNING and EARNING_ID throws a ConstraintException, and key
            // columns do not accept nulls.
            dt.PrimaryKey = new DataColumn[3] {
                dt.Columns[ "EMPCODE" ],
                dt.Columns[ "EARNING" ],
                dt.Columns[ "EARNING_ID" ] 
            };

            DataTable dtClone = new DataTable();
            // Clone copies the columns, the key and the table name but no rows. This empty copy is
            // what gets added to the dataset when "Temp" is empty; otherwise it is replaced by the
            // sorted table.
            dtClone = dt.Clone();
            dtClone.Rows.Clear();


            string code;
            DataRow dr = null;
            string DescTemp;
            // With no transaction rows, both passes and the YTD merge are skipped. Only the empty
            // copy is added, and the allowance/deduction and total tables are still built below.
            if ( DbConn.dbDataSet.Tables[ "Temp" ].Rows.Count > 0 )
            {

                //const int
                int iBasic = 0;
                int iGross = 1;
                int iWages = 2;
                int iSDF = 3;
                int iCPF = 4;
                int iBank = 5;
                int iChque = 6;
                int iCash = 7;
                int iFWL = 8;
                int iMSO = 9;
                int iOT = 10;
                int iESSOcso = 12;
                int iMSOBAL = 99;
                //

                DataRow dr1;
                for (int i = 0; i < DbConn.dbDataSet.Tables[ "Temp" ].Rows.Count; i++)
                {
                    dr1 = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    // A fresh PayrollProfileItem is made for each source row, so no Earning, Sort
                    // or amount carries over from the previous row.
                    PayrollProfileItem ppi = new PayrollProfileItem();

                    code = dr1[ "EMPCODE" ].ToString().Trim();
                    string sTransType = dr1[ "TRANSTYPE" ].ToString().Trim();
                    // For ALLOW rows with a non-blank DESC, the description is passed to GetDesc.
                    // In every other case PAYCODE is used. For example, an ALLOW row with DESC
                    // "Transport" uses "Transport", while a CPF row with PAYCODE "CPF_WAGE" uses
                    // "CPF_WAGE". The result is the code that all the branches below compare
                    // against.
                    DescTemp = GetDesc( ( ( ( ( dr1[ "DESC" ].ToString().Trim() == "" ) || ( sTransType != "ALLOW" ) ) ? dr1[ "PAYCODE" ] : dr1[ "DESC" ] ).ToString().Trim() ) );
                    // A blank field, including DBNull (whose ToString is empty), counts as 0. Text
                    // that is not numeric makes Convert.ToDecimal throw a FormatException, which
                    // ends the whole method.
                    decimal amtDay = ( dr1[ "DAY" ].ToString().Trim() == "" ? 0 : Convert.ToDecimal( dr1[ "DAY" ].ToString().Trim() ) );
                    decimal amtHour = ( dr1[ "HOUR" ].ToString().Trim() == "" ? 0 : Convert.ToDecimal( dr1[ "HOUR" ].ToString().Trim() ) );
                    string sNPLFreq = (dr1["NPL_Freq"].ToString().Trim() == "" ? "" : dr1["NPL_Freq"].ToString().Trim());
                    // AMT_EE and AMT_ER follow the same blank-as-zero rule and are parsed with
                    // decimal.Parse, which also throws on text that is not numeric.
                    decimal amtEE = (dr1["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(dr1["AMT_EE"].ToString().Trim());
                    decimal amtER = dr1["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr1["AMT_ER"].ToString().Trim());
                    string EaID = dr1["EARNING_ID"].ToString().Trim();
                    string PCID = dr1[ "PAYCODE_SORT" ].ToString().Trim();

                    #region earning
                    // Codes in this list produce no row in the earnings pass. The deduction pass
                    // skips the same list plus GROSS_WAGE and CPF_WAGE, so these codes never reach
                    // the report table.
                    if ((DescTemp != "VOLCPF") && (DescTemp != "HOURLY_RATE") && (DescTemp != "NPL_AMT") && (DescTemp != "ABSENT_AMT")
                        && (DescTemp != "BASICNVC") && (DescTemp != "TOTAL_ALLOWANCE") && (DescTemp != "TOTAL_DEDUCTION") && (DescTemp != "TOTAL_CPF")
                        && (DescTemp != "LATENESS_AMT") && (DescTemp != "ANLV_YTD") && (DescTemp != "TOTAL_NPL") && (DescTemp != "DAILY_RATE")
                        && (DescTemp != "OTAMT") && (DescTemp != "BANKAMT") && (DescTemp != "CASHAMT") && (DescTemp != "CHEQAMT")
                        && (DescTemp != "SHIFTAMT") && (DescTemp != "SICKLV_YTD"))
                    {
                        // Codes that have their own blocks below bypass the generic path here.
                        // SOCSO is not in this list, so a SOCSO row can take the generic path and
                        // also add its employer row further down.
                        if (DescTemp != "BASIC" && DescTemp != "SDF" && DescTemp != "CPFEMP" && DescTemp != "NETT_WAGE" && DescTemp != "FWL" && DescTemp != "ANLV_BAL" && DescTemp != "JKN" && DescTemp != "JMP")
                        {
                            // Only positive AMT_EE amounts become ordinary earnings. Negative ones
                            // for the same generic codes are picked up as deductions in the second
                            // pass.
                            if (amtEE > 0)
                            {
                                ppi.AmtEE = amtEE;
                                if (DescTemp == "GROSS_WAGE")
                                {
                                    ppi.Earning = "Gross Salary";
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iWages;
                                }
                                else if (DescTemp == "CPF_WAGE")
                                {
                                    ppi.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iSDF;
                                }
                                else if (DescTemp.Length > 2 && DescTemp.Substring(0, 2) == "OT")
                                {
                                    ppi.Earning = DescTemp;
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iMSO;
                                }
                                else if (DescTemp.Length > 3 && DescTemp.Substring(0, 3) == "NPL")
                                {
                                    ppi.Earning = DescTemp;
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iOT;
                                }
                                else
                                {
                                    // Rest-day rows use the raw DESC as the label when the
                                    // session's Country, not itemPayroll.Country, is SINGAPORE.
                                    // Other codes have underscores turned into spaces, so
                                    // "MEAL_ALLOW" is shown as "MEAL ALLOW" with ID 1.
                                    ppi.Earning = ((sTransType == "RESTDAY" && PayrollSession.Country == "SINGAPORE") ? dr1["DESC"].ToString().Trim() : DescTemp.Replace("_", " "));
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iGross;
                                }

                                dr = dt.NewRow();
                                dr["EMPCODE"] = code;
                                dr["HOURS"] = amtHour;
                                dr["DAY"] = amtDay;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["EARNING"] = ppi.Earning;
                                dr["AMOUNT1"] = ppi.AmtEE;
                                // For the same Singapore rest-day case, the row takes its ID from
                                // the source SORTING column. A blank SORTING makes Convert.ToInt32
                                // throw a FormatException.
                                dr["ID"] = (((sTransType == "RESTDAY") && (PayrollSession.Country == "SINGAPORE")) ? Convert.ToInt32(dr1["SORTING"].ToString().Trim()) : ppi.Sort);
                                dr["PAYCODE_SORT"] = PCID;
                                dr["TRANSTYPE"] = sTransType;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = EaID;
                                // Rows.Add checks the three-part key. A second source row with the
                                // same employee, label and EARNING_ID throws instead of being
                                // summed.
                                dt.Rows.Add(dr);
                            }
                            else
                            {
                                // This branch is for zero or negative AMT_EE. Only the two wage
                                // totals are labelled here; every other code produces no earnings
                                // row.
                                ppi.AmtEE = amtEE;
                                if (DescTemp == "GROSS_WAGE")
                                {
                                    ppi.Earning = "Gross Salary";
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iWages;
                                }
                                if (DescTemp == "CPF_WAGE")
                                {
                                    ppi.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    ppi.Descr = ppi.Earning;
                                    ppi.Sort = iSDF;
                                }
                                // A row is added only for CPF_WAGE with a non-zero amount, which
                                // here means negative, or for GROSS_WAGE at zero or below. For
                                // example, a GROSS_WAGE of 0 still shows a "Gross Salary" line of
                                // 0, but a CPF_WAGE of 0 is dropped.
                                if (((ppi.AmtEE != 0) && (DescTemp == "CPF_WAGE")) || ((ppi.AmtEE <= 0) && (DescTemp == "GROSS_WAGE")))
                                {
                                    dr = dt.NewRow();
                                    dr["EMPCODE"] = code;
                                    dr["HOURS"] = amtHour;
                                    dr["DAY"] = amtDay;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = ppi.Earning;
                                    dr["AMOUNT1"] = ppi.AmtEE;
                                    dr["ID"] = ppi.Sort;
                                    dr["PAYCODE_SORT"] = PCID;
                                    dr["TRANSTYPE"] = sTransType;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = EaID;
                                    dt.Rows.Add(dr);
                                }
                            }
                        }

                        // Basic pay appears only when positive. Its ID of 0 is the lowest value
                        // written to ID.
                        if ( DescTemp == "BASIC" && amtEE > 0 )
                        {
                            ppi.Earning = "Basic Salary";
                            ppi.Descr = ppi.Earning;
                            ppi.AmtEE = amtEE;
                            ppi.Sort = iBasic;

                            dr = dt.NewRow();
                            dr["EMPCODE"] = code;
                            dr["HOURS"] = amtHour;
                            dr["DAY"] = amtDay;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = ppi.Earning;
                            dr["AMOUNT1"] = ppi.AmtEE;
                            dr["ID"] = ppi.Sort;
                            dr["PAYCODE_SORT"] = PCID;
                            dr["TRANSTYPE"] = sTransType;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = EaID;
                            dt.Rows.Add(dr); 
                        }

                        // SDF is reported from the AMT_ER amount, which goes into AMOUNT1. The
                        // AMT_EE column keeps the employee amount as read.
                        if ( DescTemp == "SDF" && amtER != 0 )
                        {
                            ppi.Earning = (itemPayroll.Country == "INDONESIA" ? "Jaminan kesihatan JST" : DescTemp);
                            ppi.Descr = ppi.Earning;
                            ppi.AmtEE = amtER;
                            ppi.Sort = iBank;
                            dr = dt.NewRow();
                            dr["EMPCODE"] = code;
                            dr["HOURS"] = ppi.Hour;
                            dr["DAY"] = amtDay;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = ppi.Earning;
                            dr["AMOUNT1"] = ppi.AmtEE;
                            dr["ID"] = ppi.Sort;
                            dr["PAYCODE_SORT"] = PCID;
                            dr["TRANSTYPE"] = sTransType;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = EaID;
                            dt.Rows.Add(dr);
                        }

                        // A non-zero ANLV_BAL is shown under the fixed label "MSO" with ID 99. The
                        // amount can be negative here because the test is for non-zero, not
                        // positive.
                        if ( DescTemp == "ANLV_BAL" && amtEE != 0 )
                        {
                            ppi.Earning = "MSO";
                            ppi.Descr = ppi.Earning;
                            ppi.AmtEE = amtEE;
                            ppi.Sort = iMSOBAL;
                            dr = dt.NewRow();
                            dr["EMPCODE"] = code;
                            dr["HOURS"] = ppi.Hour;
                            dr["DAY"] = amtDay;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = ppi.Earning;
                            dr["AMOUNT1"] = ppi.AmtEE;
                            dr["ID"] = ppi.Sort;
                            dr["PAYCODE_SORT"] = PCID;
                            dr["TRANSTYPE"] = sTransType;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = EaID;
                            dt.Rows.Add(dr);
                        }

                        // FWL is added when AMT_EE is non-zero, and for INDONESIA it takes the
                        // fixed label "Function".
                        if ( DescTemp == "FWL" && amtEE != 0 )
                        {
                            ppi.Earning = (itemPayroll.Country == "INDONESIA" ? "Function" : DescTemp);
                            ppi.Descr = ppi.Earning;
                            ppi.AmtEE = amtEE;
                            ppi.Sort = iESSOcso;
                            dr = dt.NewRow();

                            dr["EMPCODE"] = code;
                            dr["HOURS"] = ppi.Hour;
                            dr["DAY"] = amtDay;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = ppi.Earning;
                            dr["AMOUNT1"] = ppi.AmtEE;
                            dr["ID"] = ppi.Sort;
                            dr["PAYCODE_SORT"] = PCID;
                            dr["TRANSTYPE"] = sTransType;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = EaID;
                            dt.Rows.Add( dr );
                        }

                        // Only the AMT_ER part of CPFEMP becomes an earnings-side line. The AMT_EE
                        // part of the same source row is written as a deduction in the second
                        // pass.
                        if ( DescTemp == "CPFEMP" )
                        {
                            if (amtER != 0)
                            {
                                ppi.Earning = (itemPayroll.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF");
                                ppi.Descr = ppi.Earning;
                                ppi.AmtEE = amtER;
                                ppi.Sort = iCPF;
                                dr = dt.NewRow();
                                dr["EMPCODE"] = code;
                                dr["HOURS"] = ppi.Hour;
                                dr["DAY"] = amtDay;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["EARNING"] = ppi.Earning;
                                dr["AMOUNT1"] = ppi.AmtEE;
                                dr["ID"] = ppi.Sort;
                                dr["PAYCODE_SORT"] = PCID;
                                dr["TRANSTYPE"] = sTransType;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = EaID;
                                dt.Rows.Add(dr);
                            }
                        }

                        // JKN, JMP
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (amtER != 0)
                            {
                                if (DescTemp == "JKN")
                                {
                                    ppi.Earning = "Employer JKN";
                                    ppi.Descr = ppi.Earning;
                                    ppi.AmtEE = amtER;
                                    ppi.Sort = iCPF;
                                    dr = dt.NewRow();
                                    dr["EMPCODE"] = code;
                                    dr["HOURS"] = ppi.Hour;
                                    dr["DAY"] = amtDay;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = ppi.Earning;
                                    dr["AMOUNT1"] = ppi.AmtEE;
                                    dr["ID"] = ppi.Sort;
                                    dr["PAYCODE_SORT"] = "CPFEMP";
                                    dr["TRANSTYPE"] = sTransType;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = EaID;
                                    dt.Rows.Add(dr);
                                }

                                if (DescTemp == "JMP")
                                {
                                    ppi.Earning = "Employer JP";
                                    ppi.Descr = ppi.Earning;
                                    ppi.AmtEE = amtER;
                                    ppi.Sort = iCPF;
                                    dr = dt.NewRow();
                                    dr["EMPCODE"] = code;
                                    dr["HOURS"] = ppi.Hour;
                                    dr["DAY"] = amtDay;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = ppi.Earning;
                                    dr["AMOUNT1"] = ppi.AmtEE;
                                    dr["ID"] = ppi.Sort;
                                    dr["PAYCODE_SORT"] = "CPFEMP";
                                    dr["TRANSTYPE"] = sTransType;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = EaID;
                                    dt.Rows.Add(dr);
                                }
                            }
                        }

                        // The employer part of SOCSO is added when AMT_ER is non-zero, labelled
                        // "Employer SOCSO" with ID iCPF.
                        if (DescTemp == "SOCSO")
                        {
                            if (amtER != 0)
                            {
                                ppi.Earning = "Employer SOCSO";
                                ppi.Descr = ppi.Earning;
                                ppi.AmtEE = amtER;
                                ppi.Sort = iCPF;
                                dr = dt.NewRow();
                                dr["EMPCODE"] = code;
                                dr["HOURS"] = ppi.Hour;
                                dr["DAY"] = amtDay;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["EARNING"] = ppi.Earning;
                                dr["AMOUNT1"] = ppi.AmtEE;
                                dr["ID"] = ppi.Sort;
                                dr["PAYCODE_SORT"] = PCID;
                                dr["TRANSTYPE"] = sTransType;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = EaID;
                                dt.Rows.Add(dr);
                            }
                        }
                    }

                    #endregion
                }
                #region insertYTD
                // Each employee gets one row holding the period's sums of three YTDEMPL columns,
                // joined to EMPSERV on period and employee and to EMPLOYEE on employee.
                // Query.Decrypt wraps each column expression according to
                // PayrollSession.IsEncrypt. Every row carries the literal EARNING_ID 'YTD'.
                strSQL = "select EMP_CODE,sum("+Query.Decrypt("CPFOWWAGE",PayrollSession.IsEncrypt)+")CPFOWWAGE,\r\n" +
                    "sum(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                    "sum(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,'YTD' AS EARNING_ID \r\n"+
                    "from YTDEMPL,EMPSERV,EMPLOYEE \r\n"+
                    "where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO " +
                    "AND YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO \r\n" +
                    "and YTDEMPL.PERIOD='" + EscapeSqlValue(itemPayroll.Period) + "' and YTDEMPL.CYCLE in ('" + itemPayroll.Cycle + "') \r\n";

                // EmployeeIn and DepFromTo go into IN (...) unchanged, so they must already be
                // comma-separated lists of quoted values. Cycle is likewise placed inside the
                // quotes as given.
                if (itemPayroll.EmpNoFrom != "")
                    strSQL += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";

                if (itemPayroll.DepFromTo != "")
                    strSQL += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

                // for specific company selected
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    strSQL = strSQL + "and EMPSERV.COMPANY='" + EscapeSqlValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "'";

                strSQL = strSQL + " group by EMP_CODE";

                // If this query fails, the method returns false, and none of the report tables has
                // been added to the dataset yet.
                if (!DbConn.OpenTable(strSQL, bWithTrans, "YTD" /*=TableName*/))
                    return false;

                DataRow drYTD = null, existYTD;
                for (int i = 0; i < DbConn.dbDataSet.Tables["YTD"].Rows.Count; i++)
                {
                    DataRow drTrx = DbConn.dbDataSet.Tables["YTD"].Rows[i];
                    // Blank sums are skipped, and zero sums are skipped after decimal.Parse, so an
                    // employee with no ordinary wages gets no "CPF Ordinary Wages" line.
                    if (drTrx["CPFOWWAGE"].ToString().Trim() != "" && decimal.Parse(drTrx["CPFOWWAGE"].ToString()) != 0)
                    {
                        // The lookup uses the employee, the fixed label and the EARNING_ID that
                        // the YTD query returned. When a row is found, its AMOUNT1 is increased in
                        // place; when none is found, a new row is appended.
                        existYTD = dt.Rows.Find(new object[3] {
                    drTrx[ "EMP_CODE" ].ToString().Trim(),
                    "CPF Ordinary Wages", drTrx["EARNING_ID"].ToString().Trim()
                });
                        if (existYTD == null)
                        {
                            drYTD = dt.NewRow();
                            drYTD["EMPCODE"] = drTrx["EMP_CODE"].ToString().Trim();
                            drYTD["EARNING"] = "CPF Ordinary Wages";
                            drYTD["AMOUNT1"] = decimal.Parse(drTrx["CPFOWWAGE"].ToString().Trim());
                            // New YTD rows carry only EMPCODE, EARNING, AMOUNT1, ID (6 here) and
                            // PAYCODE_SORT, with the column name as their EARNING_ID. HOURS, DAY
                            // and the deduction columns are left null.
                            drYTD["ID"] = iChque;
                            drYTD["PAYCODE_SORT"] = "CPFOWWAGE";
                            drYTD["EARNING_ID"] = "CPFOWWAGE";
                            dt.Rows.Add(drYTD);
                        }
                        else
                            existYTD["AMOUNT1"] = decimal.Parse(existYTD["AMOUNT1"].ToString()) + decimal.Parse(drTrx["CPFOWWAGE"].ToString());

                    }

                    if (drTrx["CPFAWWAGE"].ToString().Trim() != "" && decimal.Parse(drTrx["CPFAWWAGE"].ToString()) != 0)
                    {
                        existYTD = dt.Rows.Find(new object[3] {
                    drTrx[ "EMP_CODE" ].ToString().Trim(),
                    "CPF Additional Wages",
                    drTrx["EARNING_ID"].ToString().Trim()
                });
                        if (existYTD == null)
                        {
                            drYTD = dt.NewRow();
                            drYTD["EMPCODE"] = drTrx["EMP_CODE"].ToString().Trim();
                            drYTD["EARNING"] = "CPF Additional Wages";
                            drYTD["AMOUNT1"] = decimal.Parse(drTrx["CPFAWWAGE"].ToString().Trim());
                            // The additional-wages line follows the same pattern with ID 7 and
                            // CPFAWWAGE as its PAYCODE_SORT and EARNING_ID.
                            drYTD["ID"] = iCash;
                            drYTD["PAYCODE_SORT"] = "CPFAWWAGE";
                            drYTD["EARNING_ID"] = "CPFAWWAGE";
                            dt.Rows.Add(drYTD);
                        }
                        else
                            existYTD["AMOUNT1"] = decimal.Parse(existYTD["AMOUNT1"].ToString()) + decimal.Parse(drTrx["CPFAWWAGE"].ToString());
                    }

                    if (drTrx["ACTUAL_AW_PAID"].ToString().Trim() != "" && decimal.Parse(drTrx["ACTUAL_AW_PAID"].ToString()) != 0)
                    {
                        existYTD = dt.Rows.Find(new object[3] { 
                    drTrx["EMP_CODE"].ToString().Trim(), 
                    "CPFAdditional Earned Wages",
                    drTrx["EARNING_ID"].ToString().Trim()
                });
                        if (existYTD == null)
                        {
                            drYTD = dt.NewRow();
                            drYTD["EMPCODE"] = drTrx["EMP_CODE"].ToString().Trim();
                            drYTD["EARNING"] = "Additional Earned Wages";
                            drYTD["AMOUNT1"] = decimal.Parse(drTrx["ACTUAL_AW_PAID"].ToString().Trim());
                            // The paid additional-wages line is labelled "Additional Earned Wages"
                            // with ID 8 and ACTUAL_AW_PAID as its PAYCODE_SORT and EARNING_ID.
                            drYTD["ID"] = iFWL;
                            drYTD["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                            drYTD["EARNING_ID"] = "ACTUAL_AW_PAID";
                            dt.Rows.Add(drYTD);
                        }
                        else
                            existYTD["AMOUNT1"] = decimal.Parse(existYTD["AMOUNT1"].ToString()) + decimal.Parse(drTrx["ACTUAL_AW_PAID"].ToString());
                    }
                }

                //排序处理
                dtClone = ReportEngine.Sorting(dt, "EMPCODE", "Earning");

                //删除NVC
                DataRow[] nvcDRs = dtClone.Select("EARNING = 'NVC'");
                // Rows labelled exactly "NVC" are dropped from the sorted table before any
                // deductions are attached to it.
                for (int j = 0; j < nvcDRs.Length; j++)
                {
                    nvcDRs[j].Delete();
                }
                // AcceptChanges removes rows still marked deleted and sets the rest to unchanged.
                // The loops below then meet no deleted rows, whose values cannot be read.
                dtClone.AcceptChanges();
                #endregion

                #region deduct
                // The second walk over "Temp" attaches deductions and net pay to rows already in
                // the sorted table. A deduction lands on the employee's first row in that order
                // that has an empty DEDUCTION.
                for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {
                    DataRow drTrx = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    code = drTrx["EMPCODE"].ToString().Trim();
                    string sTransType = drTrx["TRANSTYPE"].ToString().Trim();
                    // DescTemp is derived exactly as in the first pass, so a code handled on the
                    // earnings side matches the same code here.
                    DescTemp = GetDesc(((drTrx["DESC"].ToString().Trim() == "" || sTransType != "ALLOW") ? drTrx["PAYCODE"] : drTrx["DESC"]).ToString().Trim());
                    // Here the amount is read as a double, not a decimal. Blank or DBNull counts
                    // as 0, and text that is not numeric throws.
                    double ded = drTrx[ "AMT_EE" ].ToString().Trim() == "" ? 0 : double.Parse( drTrx[ "AMT_EE" ].ToString().Trim() );
                    string sNPLFreq = (drTrx["NPL_Freq"].ToString().Trim() == "" ? "" : drTrx["NPL_Freq"].ToString().Trim());
                    // GROSS_WAGE and CPF_WAGE are added to the first pass's exclusion list because
                    // both are only ever shown as earnings.
                    if ((DescTemp != "VOLCPF") && (DescTemp != "HOURLY_RATE") && (DescTemp != "NPL_AMT")
                        && (DescTemp != "ABSENT_AMT") && (DescTemp != "BASICNVC") && (DescTemp != "TOTAL_ALLOWANCE")
                        && (DescTemp != "TOTAL_DEDUCTION") && (DescTemp != "TOTAL_CPF") && (DescTemp != "LATENESS_AMT")
                        && (DescTemp != "ANLV_YTD") && (DescTemp != "TOTAL_NPL") && (DescTemp != "DAILY_RATE")
                        && (DescTemp != "OTAMT") && (DescTemp != "BANKAMT") && (DescTemp != "CASHAMT") && (DescTemp != "CHEQAMT")
                        && (DescTemp != "SHIFTAMT") && (DescTemp != "SICKLV_YTD") && (DescTemp != "GROSS_WAGE")
                        && (DescTemp != "CPF_WAGE"))
                    {
                        // Generic codes with a zero amount are skipped here. Only negative amounts
                        // are used below, since positive ones were already written as earnings.
                        if (DescTemp != "BASIC" && DescTemp != "SDF" && DescTemp != "CPFEMP" && DescTemp != "NETT_WAGE" && DescTemp != "FWL" && DescTemp != "ANLV_BAL" && ded != 0 && DescTemp != "JKN" && DescTemp != "JMP")
                        {
                            if (ded < 0)
                            {
                                int flagDeduct = 0;

                                // The employee's first row with an empty DEDUCTION takes this
                                // deduction. For example, if employee E1 has Basic Salary and
                                // Gross Salary rows in that order, a LOAN of -100 fills the Basic
                                // Salary row and a later ADVANCE of -50 fills the Gross Salary
                                // row. The amounts stay negative.
                                foreach (DataRow drRow in dtClone.Rows)
                                {
                                    if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drRow["DEDUCTION"] = TitleCase(DescTemp);
                                        drRow["NPL_Freq"] = sNPLFreq;
                                        drRow["AMOUNT2"] = ded;
                                        flagDeduct = 1;
                                        break;
                                    }
                                    else
                                        if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == DescTemp)
                                        {
                                            // When a row for the employee already carries this
                                            // deduction name, the amount is added to it, so -100
                                            // and -20 under the same code show as -120.
                                            drRow["AMOUNT2"] = double.Parse(drRow["AMOUNT2"].ToString()) + ded;
                                            break;
                                        }
                                }

                                // flagDeduct is set only when an empty slot was filled. When it
                                // stays 0, a new row with only the deduction side is appended
                                // after the employee's earnings rows.
                                if (flagDeduct == 0)
                                {
                                    dr = dtClone.NewRow();
                                    // EARNING and EARNING_ID are set to empty strings rather than
                                    // left null, so the new row has values in dt's key columns,
                                    // which the copy inherits.
                                    dr[ "EARNING" ] = String.Empty;
                                    dr[ "EARNING_ID" ] = String.Empty;
                                    dr["EMPCODE"] = code;
                                    dr["DEDUCTION"] = DescTemp;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["AMOUNT2"] = ded;
                                    dtClone.Rows.Add(dr);
                                }
                            }
                        }

                        // Net pay goes into the NETPAY column of the employee's first row that has
                        // none yet. NETT_WAGE is outside the generic branch, so its amount is used
                        // whatever its sign.
                        if (DescTemp == "NETT_WAGE")
                        {
                            foreach (DataRow dnew in dtClone.Rows)
                            {
                                if (dnew["EMPCODE"].ToString().Trim() == code && dnew["NETPAY"].ToString().Trim() == "")
                                {
                                    dnew["NETPAY"] = ded;
                                    break;
                                }
                            }
                        }

                        // The AMT_EE part of CPFEMP becomes "Employee CPF", or "Employee JHT" for
                        // INDONESIA, in the first empty slot. Unlike the generic case, no new row
                        // is added when the employee has no empty slot.
                        if (DescTemp == "CPFEMP")
                        {
                            if (ded != 0)
                            {
                                foreach (DataRow drRow in dtClone.Rows)
                                {
                                    if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drRow["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                        drRow["NPL_Freq"] = sNPLFreq;
                                        drRow["AMOUNT2"] = ded;
                                        break;
                                    }
                                    else
                                        if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == DescTemp)
                                        {
                                            drRow["AMOUNT2"] = double.Parse(drRow["AMOUNT2"].ToString().Trim()) + ded;
                                            break;
                                        }
                                }
                            }
                        }

                        // For INDONESIA, the JKN and JMP employee amounts either fill the first
                        // empty DEDUCTION slot or, when there is none, get a new deduction-only
                        // row, as generic deductions do.
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (ded != 0)
                            {
                                if (DescTemp == "JKN")
                                {
                                    int flagDeduct = 0;
                                    foreach (DataRow drRow in dtClone.Rows)
                                    {
                                        if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            drRow["DEDUCTION"] = "Employee JKN";
                                            drRow["NPL_Freq"] = sNPLFreq;
                                            drRow["AMOUNT2"] = ded;
                                            flagDeduct = 1;
                                            break;
                                        }
                                    }

                                    if (flagDeduct == 0)
                                    {
                                        dr = dtClone.NewRow();
                                        dr[ "EARNING" ] = String.Empty;
                                        dr[ "EARNING_ID" ] = String.Empty;
                                        dr["EMPCODE"] = code;
                                        dr["DEDUCTION"] = "Employee JKN";
                                        dr["NPL_Freq"] = sNPLFreq;
                                        dr["AMOUNT2"] = ded;
                                        dtClone.Rows.Add(dr);
                                    }
                                }

                                if (DescTemp == "JMP")
                                {
                                    int flagDeduct = 0;
                                    foreach (DataRow drRow in dtClone.Rows)
                                    {
                                        if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            drRow["DEDUCTION"] = "Employee JP";
                                            drRow["NPL_Freq"] = sNPLFreq;
                                            drRow["AMOUNT2"] = ded;
                                            flagDeduct = 1;
                                            break;
                                        }
                                    }

                                    if (flagDeduct == 0)
                                    {
                                        dr = dtClone.NewRow();
                                        dr[ "EARNING" ] = String.Empty;
                                        dr[ "EARNING_ID" ] = String.Empty;
                                        dr["EMPCODE"] = code;
                                        dr["DEDUCTION"] = "Employee JP";
                                        dr["NPL_Freq"] = sNPLFreq;
                                        dr["AMOUNT2"] = ded;
                                        dtClone.Rows.Add(dr);
                                    }
                                }
                            }
                        }

                        // The SOCSO employee amount fills the first empty slot as "Employee
                        // SOCSO", or is added to a row already holding "SOCSO". No new row is
                        // added when neither exists.
                        if (DescTemp == "SOCSO")
                        {
                            if (ded != 0)
                            {
                                foreach (DataRow drRow in dtClone.Rows)
                                {
                                    if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drRow["DEDUCTION"] = "Employee SOCSO";
                                        drRow["NPL_Freq"] = sNPLFreq;
                                        drRow["AMOUNT2"] = ded;
                                        break;
                                    }
                                    else
                                        if (drRow["EMPCODE"].ToString().Trim() == code && drRow["DEDUCTION"].ToString().Trim() == DescTemp)
                                        {
                                            drRow["AMOUNT2"] = double.Parse(drRow["AMOUNT2"].ToString().Trim()) + ded;
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // Adding a table whose name is already in dbDataSet throws a DuplicateNameException.
            // When "Temp" was empty, this is the empty copy named sTableName.
            DbConn.dbDataSet.Tables.Add(dtClone);

            //===========================Add AD&ADTOTAL TABLE=======================
            //Add AD Table========>
            strSQL = "SELECT * FROM (SELECT PAYCODE,SUM(AMT_EE)AMT_EE,[DESC],IS_FUND FROM (" +
                "select P_HTRX.PAYCODE,sum("+Query.Decrypt("AMT_EE",PayrollSession.IsEncrypt)+") AS AMT_EE," +
                "B.[DESC],B.IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE " +
                "and P_HTRX.PERIOD='" + EscapeSqlValue(itemPayroll.Period) + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            // ReportEngine.UQuery appends a condition built from the given column mapping between
            // EMPLOYEE and P_HTRX.
            strSQL += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            // Extra filters stored in the session token are appended as raw SQL text, so each must
            // begin with its own AND.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // sHideWage and WQuery are fields of the adapter, refreshed from the session before
            // each of the three allowance queries.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" adds EMP_NO='', which leaves only employees with a blank number, so the totals
            // come out empty for normal data.
            if (sHideWage == "Y") // to hide wage
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            // "Q" excludes every employee matched by WQuery, which must be SQL text starting with
            // its own AND or OR.
            if (sHideWage == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                strSQL = strSQL + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
                      

            if (itemPayroll.DepFromTo != "")
                strSQL = strSQL + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            // The year is the first four characters of Period, so a Period shorter than four
            // characters makes Substring throw an ArgumentOutOfRangeException.
            strSQL = strSQL + "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSqlValue(itemPayroll.Period.Substring(0, 4)) + "'";
            strSQL = strSQL + "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ">0";
            // Besides the codes in sPaycode_Wages, the three fixed codes ANLV_CUR, SICKLV_CUR and
            // TOTAL_GROSS_WAGE are never counted as allowances.
            strSQL = strSQL + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') ";
            // The inner query groups per employee and amount. The middle query then sums those
            // groups per paycode, so an allowance paid to three employees becomes one row with the
            // total.
            strSQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,EMPCODE,AMT_EE)A GROUP BY PAYCODE,[DESC],IS_FUND";
            // The two halves can never return the same row, because one keeps only positive sums
            // and the other only negative ones.
            strSQL += "\r\n UNION";
            strSQL = strSQL + "\r\n SELECT PAYCODE,SUM(AMT_EE)AMT_EE,[DESC],IS_FUND FROM (" +
                "select P_HTRX.PAYCODE,sum("+Query.Decrypt("AMT_EE",PayrollSession.IsEncrypt)+") AS AMT_EE," +
                "B.[DESC],B.IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE " +
                "and P_HTRX.PERIOD='" + EscapeSqlValue(itemPayroll.Period) + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            strSQL += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y") // to hide wage
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                strSQL = strSQL + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            

            if (itemPayroll.DepFromTo != "")
                strSQL = strSQL + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";


            // With IsNewMethod, the negative half is limited to the current session user's rows.
            // The Replace below turns P_HTRX.USERID into P_HTRX_TEMP.USERID as well.
            if (IsNewMethod)
                strSQL = strSQL + " AND P_HTRX.USERID = '" + EscapeSqlValue(PayrollSession.sUserId) + "' ";

            strSQL = strSQL + "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSqlValue(itemPayroll.Period.Substring(0, 4)) + "'";
            strSQL = strSQL + "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + "<0";
            strSQL = strSQL + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
            // The closing aliases B and C wrap the whole UNION, so ORDER BY DESC applies to
            // allowances and deductions together.
            strSQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,EMPCODE,AMT_EE)B GROUP BY PAYCODE,[DESC],IS_FUND) C ORDER BY C.[DESC]";
            if (IsNewMethod)
                strSQL = strSQL.Replace("P_HTRX", "P_HTRX_TEMP");
            // "ADTemp" holds one row per paycode and sign, with its summed AMT_EE, DESC and
            // IS_FUND.
            if (!DbConn.OpenTable(strSQL, bWithTrans, "ADTemp"))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Allowances fill the left three columns and deductions are paired into the right
            // three on the same rows. The two lists can differ in length, so some rows have only
            // one side filled.
            dt = new DataTable(sADTableName);
            dt.Columns.Add( "Allowance", System.Type.GetType( "System.String" ) );
            dt.Columns.Add( "Amount1", System.Type.GetType( "System.Decimal" ) );
            dt.Columns.Add( "IsFund1", System.Type.GetType( "System.String" ) );
            dt.Columns.Add( "Deduction", System.Type.GetType( "System.String" ) );
            dt.Columns.Add( "Amount2", System.Type.GetType( "System.Decimal" ) );
            dt.Columns.Add( "IsFund2", System.Type.GetType( "System.String" ) );
            dt.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            dt.Rows.Clear();

            #region logic v1.0
            // With no ADTemp rows, the empty table is still added, so the report always finds it.
            if (DbConn.dbDataSet.Tables["ADTemp"].Rows.Count > 0)
            {
                int flagDeduct = 0;

                for (int i = 0; i < DbConn.dbDataSet.Tables["ADTemp"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["ADTemp"].Rows[i];
                    // double.Parse reads the summed amount and would throw on a blank value. Zero
                    // amounts match neither this test nor the negative one, so they are dropped.
                    if (double.Parse(dr1["AMT_EE"].ToString()) > 0)
                    {
                        int f = 0;
                        foreach (DataRow drRow in dt.Rows)
                        {
                            // Both sides have their quotes doubled the same way, so the match
                            // amounts to plain equality of DESC and PAYCODE.
                            if (drRow["Allowance"].ToString().Trim().Trim().Replace("'", "''") == dr1["DESC"].ToString().Trim().Replace("'", "''") 
                                //同时比较PAYCODE, 否则相同名字的allowance会合并
                                && drRow["PAYCODE"].ToString().Trim().Trim() == dr1["PAYCODE"].ToString().Trim())
                            {
                                drRow["Amount1"] = double.Parse(drRow["Amount1"].ToString().Trim()) + double.Parse(dr1["AMT_EE"].ToString());
                                f = 1;
                                break;
                            }
                        }
                        // A new allowance gets its own row. Amount1 is assigned the trimmed text
                        // and stored in the Decimal column.
                        if (f == 0)
                        {
                            DataRow dnew = dt.NewRow();
                            dnew["Allowance"] = dr1["DESC"].ToString().Trim();
                            dnew["Amount1"] = dr1["AMT_EE"].ToString().Trim();
                            dnew["IsFund1"] = dr1["IS_FUND"].ToString().Trim();
                            dnew["PAYCODE"] = dr1["PAYCODE"].ToString().Trim();
                            dt.Rows.Add(dnew);
                        }
                    }
                }

                flagDeduct = 0;
                // Deductions are placed only after every allowance row exists, so they fill from
                // the top of the allowance list downward.
                for (int i = 0; i < DbConn.dbDataSet.Tables["ADTemp"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["ADTemp"].Rows[i];
                    if (double.Parse(dr1["AMT_EE"].ToString()) < 0)
                    {
                        flagDeduct = 0;
                        foreach (DataRow drRow in dt.Rows)
                        {
                            // The first row with an empty Deduction takes this one. For example,
                            // with Transport 200 and Meal 50 already listed, a Loan of -100 pairs
                            // with Transport and the next deduction pairs with Meal.
                            if (drRow["Deduction"].ToString().Trim() == "")
                            {
                                drRow["Deduction"] = dr1["DESC"].ToString().Trim();
                                drRow["Amount2"] = dr1["AMT_EE"].ToString().Trim();
                                drRow["IsFund2"] = dr1["IS_FUND"].ToString().Trim();
                                flagDeduct = 1;
                                break;
                            }
                            else
                                if (drRow["Deduction"].ToString().Trim() == dr1["DESC"].ToString().Trim())
                                {
                                    drRow["Amount2"] = double.Parse(drRow["Amount2"].ToString()) + double.Parse(dr1["AMT_EE"].ToString());
                                    flagDeduct = 1;
                                    break;
                                }
                        }
                        // Once every allowance row holds a deduction, later deductions get rows of
                        // their own with empty allowance columns.
                        if (flagDeduct == 0)
                        {
                            DataRow dnew = dt.NewRow();
                            dnew["Deduction"] = dr1["DESC"].ToString().Trim();
                            dnew["Amount2"] = dr1["AMT_EE"].ToString().Trim();
                            dnew["IsFund2"] = dr1["IS_FUND"].ToString().Trim();
                            dt.Rows.Add(dnew);
                        }
                    }
                }
            }
            //======<

            #endregion

            DbConn.dbDataSet.Tables.Add(dt);

            // The parameter dictionary stored under "Param3" in the session is passed to the
            // stored procedure. Dictionary.Add throws if "IncludePayItem" is already present, so
            // the key has to be removed again after the call.
            Dictionary<string, object> dic = (Dictionary<string, object>)HttpContext.Current.Session["Param3"];
            dic.Add("IncludePayItem", itemPayroll.isNonPayrollItem);
            // The IsNewMethod flag chooses between the two stored procedures. Either one loads its
            // result into dbDataSet under sCampanyTotalTable.
            if (IsNewMethod)
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, dic);
            else
                DbConn.ExecuteStoredProcedure("PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, dic);

            // Removing the key leaves the session dictionary as it was, so the next call can add
            // it again without a duplicate-key error.
            dic.Remove("IncludePayItem");
            dt = new DataTable();
            // The copy is an independent table renamed to sTotalTableName, so the same company
            // totals appear under two names. A single DataTable cannot be added to the dataset
            // twice.
            dt = DbConn.dbDataSet.Tables[sCampanyTotalTable].Copy();
            dt.TableName = sTotalTableName;
            DbConn.dbDataSet.Tables.Add(dt);

            //修改AD TOTAL数据
            strSQL = "select P_HTRX.PAYCODE,SUM("+Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt)+") AS AMT_EE," +
                "B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE " +
                "and P_HTRX.PERIOD='" + EscapeSqlValue(itemPayroll.Period) + "' and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            // The hide-wage rules match the summary query's rules, but here they are appended
            // before the UQuery condition.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y") // to hide wage
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            strSQL += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                strSQL = strSQL + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }

            if (itemPayroll.DepFromTo != "")
                strSQL = strSQL + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            // The ALLOW and year conditions complete the filter. This query places the cycle
            // condition at its start rather than here, and Period again needs at least four
            // characters.
            strSQL = strSQL + "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSqlValue(itemPayroll.Period.Substring(0, 4)) + "'";

            if ( IsNewMethod )
                strSQL = strSQL + " AND P_HTRX.USERID = '" + EscapeSqlValue(PayrollSession.sUserId) + "' ";

            strSQL = strSQL + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            strSQL = strSQL + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') ";

            // Grouping keeps EMPCODE and AMT_EE, so one paycode can return several rows that the
            // loops below sum.
            strSQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,EMPCODE,AMT_EE";
            strSQL += "\r\n ORDER BY B.[DESC]\r\n";

            // The whole statement is rewritten to P_HTRX_TEMP for IsNewMethod, including the
            // USERID filter added above.
            if (IsNewMethod)
                strSQL = strSQL.Replace("P_HTRX", "P_HTRX_TEMP");
            if (!DbConn.OpenTable(strSQL, bWithTrans, "ADTotalTemp"))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            // The table has the same six report columns plus PAYCODE as the summary table, so the
            // report can lay out both the same way.
            dt = new DataTable(sADTotalTable);
            dt.Columns.Add("Allowance", System.Type.GetType("System.String"));
            dt.Columns.Add("Amount1", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("IsFund1", System.Type.GetType("System.String"));

            dt.Columns.Add("Deduction", System.Type.GetType("System.String"));
            dt.Columns.Add("Amount2", System.Type.GetType("System.Decimal"));
            dt.Columns.Add("IsFund2", System.Type.GetType("System.String"));
            dt.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            dt.Rows.Clear();

            // Allowances are built first and deductions paired beside them afterwards. Rows with a
            // zero amount match neither pass and are ignored.
            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
            {
                int flagDeduct = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[i];
                    // Each employee-level group with a positive amount is merged into the
                    // allowance with the same DESC and PAYCODE. For example, groups of 120 and 80
                    // under Transport become a single row of 200.
                    if (double.Parse(dr1["AMT_EE"].ToString()) > 0)
                    {
                        int f = 0;
                        foreach (DataRow drRow in dt.Rows)
                        {
                            // The doubled quotes on both sides cancel out, so the match is plain
                            // equality of description and paycode.
                            if (drRow["Allowance"].ToString().Trim().Trim().Replace("'", "''") == dr1["DESC"].ToString().Trim().Replace("'", "''")
                                //同时比较PAYCODE, 否则相同名字的allowance会合并
                                && drRow["PAYCODE"].ToString().Trim().Trim() == dr1["PAYCODE"].ToString().Trim())

                            {
                                drRow["Amount1"] = double.Parse(drRow["Amount1"].ToString().Trim()) + double.Parse(dr1["AMT_EE"].ToString());
                                f = 1;
                                break;
                            }
                        }
                        if (f == 0)
                        {
                            DataRow dnew = dt.NewRow();
                            dnew["Allowance"] = dr1["DESC"].ToString().Trim();
                            dnew["Amount1"] = dr1["AMT_EE"].ToString().Trim();
                            dnew["IsFund1"] = dr1["IS_FUND"].ToString().Trim();
                            dnew["PAYCODE"] = dr1["PAYCODE"].ToString().Trim();
                            dt.Rows.Add(dnew);
                        }
                    }
                }
                flagDeduct = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[i];
                    // Negative groups fill the first empty Deduction slot, or are added to a row
                    // whose Deduction has the same DESC. Otherwise they get a row of their own.
                    if (double.Parse(dr1["AMT_EE"].ToString()) < 0)
                    {
                        flagDeduct = 0;
                        foreach (DataRow drRow in dt.Rows)
                        {
                            // Slots are filled in the order the allowance rows were added, which
                            // follows the query's ORDER BY DESC.
                            if (drRow["Deduction"].ToString().Trim() == "")
                            {
                                drRow["Deduction"] = dr1["DESC"].ToString().Trim();
                                drRow["Amount2"] = dr1["AMT_EE"].ToString().Trim();
                                drRow["IsFund2"] = dr1["IS_FUND"].ToString().Trim();
                                flagDeduct = 1;
                                break;
                            }
                            else
                                if (drRow["Deduction"].ToString().Trim() == dr1["DESC"].ToString().Trim())
                                {
                                    drRow["Amount2"] = double.Parse(drRow["Amount2"].ToString()) + double.Parse(dr1["AMT_EE"].ToString());
                                    flagDeduct = 1;
                                    break;
                                }
                        }
                        // No empty slot and no deduction with the same name leaves flagDeduct at
                        // 0, so a deduction-only row is appended.
                        if (flagDeduct == 0)
                        {
                            DataRow dnew = dt.NewRow();
                            dnew["Deduction"] = dr1["DESC"].ToString().Trim();
                            dnew["Amount2"] = dr1["AMT_EE"].ToString().Trim();
                            dnew["IsFund2"] = dr1["IS_FUND"].ToString().Trim();
                            dt.Rows.Add(dnew);
                        }
                    }
                }
            }
            // sADTotalTable must differ from every table name already added, or the Add throws a
            // DuplicateNameException.
            DbConn.dbDataSet.Tables.Add(dt);

            // True means every table named by the parameters is now in dbDataSet, including those
            // built empty from empty query results.
            return true;
        }

        /// <summary>
        /// Doubles each single quote so that a value can sit inside a quoted SQL literal; for
        /// example, A'B becomes A''B. A null input is returned as null, and an empty string comes
        /// back unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
