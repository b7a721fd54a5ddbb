/*
 * Builds the payroll GL header layout as three parallel string arrays: column codes, a "D" or "C"
 * marker per column, and a readable description per column. DefaultHardCode assembles each array
 * from three sources. These are fixed entries, entries chosen by EPayrollSession.Country and by
 * the client code in glid (passed by ref to GetCODE first), and rows read from the PPARA_OT,
 * PPARA_SF, PPARA_RD, CODE, P_HTRX and GLPARA tables through the Get* helpers. Each helper appends
 * to whichever of its builders are non-null, and a caller sends the outputs it does not want into
 * a scratch builder. Element i of every array describes the same column, so the three lists must
 * grow in step. A two-column OBLAZA claim variant writes rows into the GLHEADER_NEW_NEW table, and
 * CreateTable builds a result table with a debit and a credit column per category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using System.Data;
using Microsoft.SqlServer.Server;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.Common;

    namespace Lorrerex.eSolution.ePayroll.Adapter
    {
        public partial class GLAdapter
        {
            /// <summary>
            /// Fills array1 with codes, array2 with markers and array3 with descriptions by
            /// building three comma-terminated strings. Each string is built in its own pass over
            /// the same sequence of branches: fixed base columns, country columns, five fixed
            /// amount columns, client-specific columns, three payout columns, database OT, shift
            /// and rest-day rows, then the GALLAVAN extras. Each pass runs the database helpers
            /// again, so the arrays line up only while every query succeeds and returns the same
            /// rows in the same order in all three passes. Any change to the order in one pass must
            /// be copied into the other two.
            /// </summary>
            private void DefaultHardCode(ref DbConnect DbConn, ref string[] array1, ref string[] array2, ref string[] array3)
            {
                // glid is handed to GetCODE by ref, and every client branch in all three passes
                // reads it afterwards, so this call must stay ahead of the first glid test.
                GetCODE(ref DbConn, ref glid);

                // sb is only a sink for helper outputs a pass does not need, such as the
                // descriptions during the code pass; its content is never turned into an array.
                StringBuilder sb = new StringBuilder();
                // Every entry is appended with a trailing comma, and the final comma is stripped
                // just before the split. Each append, including every helper append, must
                // therefore end with exactly one comma.
                StringBuilder sbParameter = new StringBuilder();

                //Hard code first row which is description of payroll
                sbParameter.Append("ANLV_BAL,");
                sbParameter.Append("BASIC,");
                // Any Country other than "INDONESIA", including an unknown or empty one, falls
                // through to "FWL" here.
                sbParameter.Append((EPayrollSession.Country == "INDONESIA" ? "Function," : "FWL,"));
                sbParameter.Append("RESTAMT,");
                // Three-way choice: "INDONESIA" gives JST, "MALAYSIA" gives HRD, and every other
                // value gives SDF. The next two lines choose the employee and employer
                // contribution codes the same way, so a Singapore run yields SDF, SHIFTAMT, CPFEE,
                // CPFER.
                sbParameter.Append((EPayrollSession.Country == "INDONESIA" ? "JST," : (EPayrollSession.Country == "MALAYSIA" ? "HRD," : "SDF,")));
                sbParameter.Append("SHIFTAMT,");
                sbParameter.Append((EPayrollSession.Country == "INDONESIA" ? "JHT_EE," : (EPayrollSession.Country == "MALAYSIA" ? "EPF_EE," : "CPFEE,")));
                sbParameter.Append((EPayrollSession.Country == "INDONESIA" ? "JHT_ER," : (EPayrollSession.Country == "MALAYSIA" ? "EPF_ER," : "CPFER,")));
                // The three country blocks test Country against different strings, so at most one
                // of them adds columns. A Country matching none of them adds nothing here, while
                // the lines above still produced the default SDF and CPF codes.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    sbParameter.Append("JKN_EE,");
                    sbParameter.Append("JKN_ER,");
                    sbParameter.Append("JP_EE,");
                    sbParameter.Append("JP_ER,");
                    sbParameter.Append("JKK_ER,");
                    sbParameter.Append("JKM_ER,");

                }
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sbParameter.Append("EIS_EE,");
                    sbParameter.Append("EIS_ER,");
                    sbParameter.Append("SOCSO_EE,");
                    sbParameter.Append("SOCSO_ER,");
                }
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    sbParameter.Append("VOLEECPF,");
                    sbParameter.Append("VOLERCPF,");
                    sbParameter.Append("BONUCPF,");
                }
                

                // These five columns are added for every country and client, between the country
                // columns and the client columns.
                sbParameter.Append("NPL_AMT,");
                sbParameter.Append("ABSENT_AMT,");
                sbParameter.Append("LATENESS_AMT,");
                sbParameter.Append("CHEQ,");
                sbParameter.Append("CASH,");

                // SOLVATOR and DRAVOVEX are exclusive branches. The other client blocks are
                // separate ifs and run only when glid matches exactly, so the checks are
                // case-sensitive.
                if (glid == "SOLVATOR")
                {
                    sbParameter.Append("BONUACCRU,");
                    sbParameter.Append("EXBONUACCRU,");
                    sbParameter.Append("ANNUACCRU,");
                }
                else if (glid == "DRAVOVEX")
                {
                    sbParameter.Append("BONUACCRU,");
                    sbParameter.Append("ANNUACCRU,");
                }

                // SELDEVO and GARVOVAN share one block, so both get the same three bonus columns,
                // which the marker pass labels D, C, D.
                if (glid == "SELDEVO" || glid == "GARVOVAN")
                {
                    sbParameter.Append("BONUCPFEE,");
                    sbParameter.Append("BONUCPFER,");
                    sbParameter.Append("BONUSDF,");
                }

                // DMES adds ten columns, all marked D in the second pass. The description pass
                // words some of them differently from the codes; only their positions tie the
                // lists together.
                if (glid == "DMES")
                {
                    sbParameter.Append("BONUCPFEE,");
                    sbParameter.Append("BONUCPFER,");
                    sbParameter.Append("PRVLEAVCPFER,");
                    sbParameter.Append("PRVLEAV,");
                    sbParameter.Append("PRVBONUCPFER,");
                    sbParameter.Append("PRVBONU,");
                    sbParameter.Append("&ANLCPFEE,");
                    sbParameter.Append("&ANLCPFER,");
                    sbParameter.Append("OTAMT,");
                    sbParameter.Append("TOTAL_NPL,");
                }

                // BRH mixes fixed columns with database rows in this order: NPL paycodes, their
                // hour columns, leave codes, their hour columns, ANNU_BALANCE and three fixed OT
                // hour columns, then one hours column and one amount column per OT description. In
                // this pass the helpers write codes into sbParameter and send markers and
                // descriptions into sb.
                if (glid == "BRH")
                {
                    sbParameter.Append("CASUAL,");
                    sbParameter.Append("REGULAR_WORK_HOUR,");
                    sbParameter.Append("NO_PAY_LEAVE_HOUR,");
                    // The name passed is the dataset table the helper reads after OpenTable.
                    // NPL_CODE and NPL_CODE_HOURS are reused by all three passes, while the leave
                    // and OT lookups use a different name per pass.
                    GetNPLCode(ref DbConn, "NPL_CODE", ref sbParameter, ref sb, ref sb);
                    GetNPLCodeHours(ref DbConn, "NPL_CODE_HOURS", ref sbParameter, ref sb, ref sb);
                    GetLeaveCode(ref DbConn, "LEAVE_CODE", ref sbParameter, ref sb, ref sb);
                    GetLeaveCodeHours(ref DbConn, "LEAVE_CODE_HOURS", ref sbParameter, ref sb, ref sb);
                    sbParameter.Append("ANNU_BALANCE,");
                    sbParameter.Append("OT10_HOUR,");
                    sbParameter.Append("OT15_HOUR,");
                    sbParameter.Append("OT20_HOUR,");
                    GetOTCodeHours(ref DbConn, "OT_HOURS1", ref sbParameter, ref sb, ref sb);
                    GetOTCodeHourAmt(ref DbConn, "OT_HOURS_AMT1", ref sbParameter, ref sb, ref sb);
                }

                if (glid == "SDIC")
                {
                    sbParameter.Append("OWCPFER,");
                    sbParameter.Append("AWCPFER,");
                    sbParameter.Append("OWMSO,");
                    sbParameter.Append("AWMSO,");
                    sbParameter.Append("MEDISAVE_CPFAMT,");
                }

                if (glid == "YORK")
                {
                    sbParameter.Append("AWSCPFER,");
                    // The number of YORK columns after AWSCPFER depends on the GLPARA row keyed
                    // SPLIT_ER: one column per comma-separated entry, or none when no row is
                    // found.
                    GetParameterSplitPaycode(ref DbConn, "SPLIT_ER", ref sbParameter, ref sb, ref sb);
                }

                if (glid == "LPMK")
                {
                    sbParameter.Append("BONUCPFEE,");
                    sbParameter.Append("BONUCPFER,");
                }

                if (glid == "SCC")
                {
                    sbParameter.Append("BONUCPFEE,");
                    sbParameter.Append("BONUCPFER,");
                    sbParameter.Append("SPECPFEE,");
                    sbParameter.Append("SPECPFER,");
                }

                if (glid == "SASS")
                {
                    sbParameter.Append("CLAIM_GST,");
                    sbParameter.Append("OTAMT,");
                }

                // OBLAZA gets a single extra column in the default layout; its separate claim
                // layout is built by OBLAZA_ClaimGLHeaderHardCode below.
                if (glid == "OBLAZA")
                {
                    sbParameter.Append("MAP_NETT_WAGE,");

                }

                if (glid == "PLPP")
                {
                    sbParameter.Append("TOTAL_CPF,");
                }

                if (glid == "WELRINEX")

                {
                    sbParameter.Append("HEADER_ROW,");
                }

                if (glid == "TLM")
                {
                    sbParameter.Append("NEGATIVE_NETT_WAGE,");
                }

                if (glid == "IXMEZO")
                {
                    sbParameter.Append("AWS_ACCRUAL,");
                    sbParameter.Append("STIP_ACCRUAL,");
                }
                

                // KDF adds seven provision columns; the marker pass gives all seven a D, and the
                // description pass names them in the same order.
                if(glid == "KDF")
                {
                    sbParameter.Append("PRVAWS,");
                    sbParameter.Append("PRVVARBONU,");
                    sbParameter.Append("PRVLV,");
                    sbParameter.Append("PRVAWSCPFER,");
                    sbParameter.Append("PRVVARBONUCPFER,");
                    sbParameter.Append("PRVLVCPFER,");
                    sbParameter.Append("PRVSDF,");
                }

                if(glid == "UCT")
                {
                    sbParameter.Append("ANNU_ACCRUAL,");
                    sbParameter.Append("ANNU_ACCRUAL_CPFER,");
                }

                if (glid == "HNF")
                {
                    sbParameter.Append("HEADCOUNT,");
                }

                // Cash, bank and cheque payout columns come after all client blocks and before the
                // database-driven rows, for every client.
                sbParameter.Append("CASHAMT,");
                sbParameter.Append("BANKAMT,");
                sbParameter.Append("CHEQAMT,");

                // The OT, shift and rest-day columns come from the database. They are added after
                // the fixed payment columns and before the GALLAVAN extras, and the second and
                // third lists repeat them at the same point.
                GetOT(ref DbConn, "PPARA_OT1", ref sbParameter, ref sb);
                // GetOT, GetShift and GetRD each append one entry per distinct row of their
                // parameter table. Here the codes go to sbParameter and the markers go to the
                // scratch builder.
                GetShift(ref DbConn, "PPARA_SF1", ref sbParameter, ref sb);
                GetRD(ref DbConn, "PPARA_RD1", ref sbParameter, ref sb);

                // The GALLAVAN columns are the only ones placed after the database rows, so their
                // index varies with the number of OT, shift and rest-day rows.
                if (glid == "GALLAVAN")
                {
                    sbParameter.Append("OTAMT,");                   
                    sbParameter.Append("NEGATIVE_NETT_WAGE,");
                }

                // Strips the trailing comma and splits, e.g. "BASIC,FWL," becomes "BASIC,FWL" and
                // then ["BASIC","FWL"]. A database value that itself contains a comma would split
                // into extra elements and shift every later column.
                string str1 = sbParameter.ToString().Remove(sbParameter.Length - 1, 1);
                array1 = str1.ToString().Split(',');

                //Hard code second row which is debit/credit of payroll
                StringBuilder sbDebitCredit = new StringBuilder();

                // Markers follow the column order of the first list. ANLV_BAL, BASIC, FWL or
                // Function, RESTAMT, the JST/HRD/SDF column, SHIFTAMT and the employee
                // contribution get D; the eighth, the employer contribution, gets C.
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("C,");
                // Indonesia: D for JKN_EE, C for JKN_ER, D for JP_EE, C for JP_ER, D for JKK_ER, C
                // for JKM_ER.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                }
                // Malaysia: EIS_EE D, EIS_ER C, SOCSO_EE D, SOCSO_ER C.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                }
                // Singapore: VOLEECPF D, VOLERCPF C, BONUCPF C.
                if (EPayrollSession.Country=="SINGAPORE")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                    sbDebitCredit.Append("C,");
                }
                // NPL_AMT, ABSENT_AMT and LATENESS_AMT are marked C; the two D markers below
                // belong to CHEQ and CASH.
                sbDebitCredit.Append("C,");
                sbDebitCredit.Append("C,");
                sbDebitCredit.Append("C,");

                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");

                // One marker per client column, in the same order as the first pass. The count in
                // each block here must equal the append count in the matching first-pass block,
                // e.g. SOLVATOR 3 and DRAVOVEX 2.
                if (glid == "SOLVATOR")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }
                else if (glid == "DRAVOVEX")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "SELDEVO" || glid == "GARVOVAN")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("C,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "DMES")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    
                }

                // Second BRH pass: three D markers for the fixed columns, then the helpers append
                // one D per database row into sbDebitCredit while codes and descriptions go to sb.
                // Four more D markers follow for ANNU_BALANCE and the three fixed OT hour columns.
                if (glid == "BRH")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    GetNPLCode(ref DbConn, "NPL_CODE", ref sb, ref sbDebitCredit, ref sb);
                    GetNPLCodeHours(ref DbConn, "NPL_CODE_HOURS", ref sb, ref sbDebitCredit, ref sb);
                    GetLeaveCode(ref DbConn, "LEAVE_CODE2", ref sb, ref sbDebitCredit, ref sb);
                    GetLeaveCodeHours(ref DbConn, "LEAVE_CODE_HOURS2", ref sb, ref sbDebitCredit, ref sb);
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    GetOTCodeHours(ref DbConn, "OT_HOURS2", ref sb, ref sbDebitCredit, ref sb);
                    GetOTCodeHourAmt(ref DbConn, "OT_HOURS_AMT2", ref sb, ref sbDebitCredit, ref sb);
                    
                }

                if (glid == "SDIC")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                // One D for AWSCPFER, then one D per split entry, read again from GLPARA with the
                // same key as in the first pass.
                if (glid == "YORK")
                {
                    sbDebitCredit.Append("D,");
                    GetParameterSplitPaycode(ref DbConn, "SPLIT_ER", ref sb, ref sbDebitCredit, ref sb);
                }

                if (glid == "LPMK")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "SCC")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "SASS")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "OBLAZA")
                {
                    sbDebitCredit.Append("D,");
                }

                if (glid == "PLPP")
                {
                    sbDebitCredit.Append("D,");
                }

                if (glid == "WELRINEX")

                {
                    sbDebitCredit.Append("D,");
                }

                if (glid == "TLM")
                {
                    sbDebitCredit.Append("D,");
                }


                if (glid == "IXMEZO")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "KDF")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if(glid == "UCT")
                {
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                if (glid == "HNF")
                {
                    sbDebitCredit.Append("D,");
                }

                // Markers for CASHAMT, BANKAMT and CHEQAMT.
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("D,");

                // The second builder now receives the query's DEBIT_CREDIT column, which the SQL
                // sets as a constant: D for each OT row, C for each shift row and D for each
                // rest-day row.
                GetOT(ref DbConn, "PPARA_OT2", ref sb, ref sbDebitCredit);
                GetShift(ref DbConn, "PPARA_SF2", ref sb, ref sbDebitCredit);
                GetRD(ref DbConn, "PPARA_RD2", ref sb, ref sbDebitCredit);

                // Two D markers for OTAMT and NEGATIVE_NETT_WAGE, again placed after the database
                // rows.
                if (glid == "GALLAVAN")
                {
                   
                    sbDebitCredit.Append("D,");
                    sbDebitCredit.Append("D,");
                }

                

                // Same trailing-comma strip and split as the first list. array2 has the length of
                // array1 only while every helper query above returned the same number of rows as
                // in the first pass.
                string str2 = sbDebitCredit.ToString().Remove(sbDebitCredit.Length - 1, 1);
                array2 = str2.ToString().Split(',');

                //Hard code third row which is description of parameter
                StringBuilder sbEmpty = new StringBuilder();

                // Description pass, element for element with array1. Some entries repeat the code,
                // such as ANLV_BAL and RESTAMT, and others are readable text.
                sbEmpty.Append("ANLV_BAL,");
                sbEmpty.Append("Basic Salary,");
                // Same country choices as the code pass, so the first eight descriptions sit
                // beside the first eight codes.
                sbEmpty.Append((EPayrollSession.Country == "INDONESIA" ? "Function," : "FWL,"));
                sbEmpty.Append("RESTAMT,");
                sbEmpty.Append((EPayrollSession.Country == "INDONESIA" ? "JST," : (EPayrollSession.Country == "MALAYSIA" ? "HRD," : "SDF,")));
                sbEmpty.Append("SHIFTAMT,");
                sbEmpty.Append((EPayrollSession.Country == "INDONESIA" ? "JHT_EE DESCRIPTION," : (EPayrollSession.Country == "MALAYSIA" ? "EPF_EE DESCRIPTION," : "CPFEE DESCRIPTION,")));
                sbEmpty.Append((EPayrollSession.Country == "INDONESIA" ? "JHT_ER DESCRIPTION," : (EPayrollSession.Country == "MALAYSIA" ? "EPF_ER DESCRIPTION," : "CPFER DESCRIPTION,")));
                if (EPayrollSession.Country == "INDONESIA")
                {
                    sbEmpty.Append("JKN_EE DESCRIPTION,");
                    sbEmpty.Append("JKN_ER DESCRIPTION,");
                    sbEmpty.Append("JP_EE DESCRIPTION,");
                    sbEmpty.Append("JP_ER DESCRIPTION,");
                    sbEmpty.Append("Jaminan Kecelakaan Kerja,");
                    sbEmpty.Append("Jaminan kematian,");

                }
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sbEmpty.Append("EIS_EE DESCRIPTION,");
                    sbEmpty.Append("EIS_ER DESCRIPTION,");
                    sbEmpty.Append("SOCSO_EE DESCRIPTION,");
                    sbEmpty.Append("SOCSO_ER DESCRIPTION,");
                }
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    sbEmpty.Append("VOLEECPF DESCRIPTION,");
                    sbEmpty.Append("VOLERCPF DESCRIPTION,");
                    sbEmpty.Append("BONUS CPF,");
                }

                
                // Descriptions for the five fixed amount columns; position alone ties "TOTAL_NPL"
                // to the NPL_AMT code.
                sbEmpty.Append("TOTAL_NPL,");
                sbEmpty.Append("TOTAL ABSENT,");
                sbEmpty.Append("TOTAL LATENESS,");
                sbEmpty.Append("CHEQ PAYMENT,");
                sbEmpty.Append("CASH PAYMENT,");

                if (glid == "SOLVATOR")
                {
                    sbEmpty.Append("BONUS ACCRUAL,");
                    sbEmpty.Append("EXTRA BONUS ACCRUAL,");
                    sbEmpty.Append("ANNUAL LEAVE ACCRUAL,");
                }
                else if (glid == "DRAVOVEX")
                {
                    sbEmpty.Append("BONUS ACCRUAL,");
                    sbEmpty.Append("ANNUAL LEAVE ACCRUAL,");
                }

                if (glid == "SELDEVO" || glid == "GARVOVAN")
                {
                    sbEmpty.Append("BONUCPFEE DESCRIPTION,");
                    sbEmpty.Append("BONUCPFER DESCRIPTION,");
                    sbEmpty.Append("BONUSDF DESCRIPTION,");
                }

                if (glid == "DMES")
                {
                    sbEmpty.Append("BONUCPFEE DESCRIPTION,");
                    sbEmpty.Append("BONUCPFER DESCRIPTION,");
                    sbEmpty.Append("PRVLEAVCPFER DESCRIPTION,");
                    sbEmpty.Append("PRVLEAV DESCRIPTION,");
                    sbEmpty.Append("PRVBONULEAVCPFER DESCRIPTION,");
                    sbEmpty.Append("PRVBONULEAV DESCRIPTION,");
                    sbEmpty.Append("Leave Encash CPF Employee,");
                    sbEmpty.Append("Leave Encash CPF Employer,");
                    sbEmpty.Append("OT Amount,");
                    sbEmpty.Append("Total no pay Leave Amount,");
                }

                // Third BRH pass: codes and markers go to sb and only descriptions go to sbEmpty.
                // Leave codes show their DESC text, while NPL paycodes show the paycode itself.
                if (glid == "BRH")
                {
                    sbEmpty.Append("CASUAL TRANSACTION,");
                    sbEmpty.Append("TOTAL WORK HOURS,");
                    sbEmpty.Append("TOTAL NO PAY LEAVE HOURS,");
                    GetNPLCode(ref DbConn, "NPL_CODE", ref sb, ref sb, ref sbEmpty);
                    GetNPLCodeHours(ref DbConn, "NPL_CODE_HOURS", ref sb, ref sb, ref sbEmpty);
                    GetLeaveCode(ref DbConn, "LEAVE_CODE3", ref sb, ref sb, ref sbEmpty);
                    GetLeaveCodeHours(ref DbConn, "LEAVE_CODE_HOURS3", ref sb, ref sb, ref sbEmpty);
                    sbEmpty.Append("ANNUAL LEAVE BALANCE,");
                    sbEmpty.Append("OT1.0 (Total Hours),");
                    sbEmpty.Append("OT1.5 (Total Hours),");
                    sbEmpty.Append("OT2.0 (Total Hours),");
                    GetOTCodeHours(ref DbConn, "OT_HOURS3", ref sb, ref sb, ref sbEmpty);
                    GetOTCodeHourAmt(ref DbConn, "OT_HOURS_AMT3", ref sb, ref sb, ref sbEmpty);
                }

                if (glid == "SDIC")
                {
                    sbEmpty.Append("OWCPFEMPER DESCRIPTION,");
                    sbEmpty.Append("AWCPFEMPER DESCRIPTION,");
                    sbEmpty.Append("OWMSO DESCRIPTION,");
                    sbEmpty.Append("AWMSO DESCRIPTION,");
                    sbEmpty.Append("MEDISAVE Top Up CPF AMT,");
                }

                if (glid == "YORK")
                {
                    sbEmpty.Append("Split Aws Cpf ER Amount,");
                    // One "SPLIT <entry> CPFER" description per split entry, e.g. entry AWS gives
                    // "SPLIT AWS CPFER".
                    GetParameterSplitPaycode(ref DbConn, "SPLIT_ER", ref sb, ref sb, ref sbEmpty);
                }

                if (glid == "LPMK")
                {
                    sbEmpty.Append("BONUCPFEE DESCRIPTION,");
                    sbEmpty.Append("BONUCPFER DESCRIPTION,");
                }

                if (glid == "SCC")
                {
                    sbEmpty.Append("BONUCPFEE DESCRIPTION,");
                    sbEmpty.Append("BONUCPFER DESCRIPTION,");
                    sbEmpty.Append("SPECPFEE DESCRIPTION,");
                    sbEmpty.Append("SPECPFER DESCRIPTION,");
                }

                if (glid == "SASS")
                {
                    sbEmpty.Append("CLAIM INPUT TAX,");
                    sbEmpty.Append("SUM OF OT AMT,");
                }

                if (glid == "OBLAZA")
                {
                    sbEmpty.Append("Payroll Mapped MAP_NETT_WAGE,");

                }

                if (glid == "PLPP")
                {
                    sbEmpty.Append("Total CPF,");
                }

                if (glid == "WELRINEX")
                {
                    sbEmpty.Append("HEADER ROW Indicator,");
                }

                if (glid == "TLM")
                {
                    sbEmpty.Append("NEGATIVE_NETT_WAGE Handling,");
                }

                if (glid == "IXMEZO")
                {
                    sbEmpty.Append("13th AWS accrual,");
                    sbEmpty.Append("STIP target accrual,");
                }

                if(glid == "KDF")
                {
                    sbEmpty.Append("Provision AWS,");
                    sbEmpty.Append("Provision Variable Bonus,");
                    sbEmpty.Append("Provision Leave Balance,");
                    sbEmpty.Append("Provision AWS CPFER,");
                    sbEmpty.Append("Provision Variable Bonus CPFER,");
                    sbEmpty.Append("Provision Leave Balance CPFER,");
                    sbEmpty.Append("Provision SDF,");
                }

                if(glid == "UCT")
                {
                    sbEmpty.Append("Annual Leave Accrual,");
                    sbEmpty.Append("Annual Leave Accrual CPF Employer,");
                }

                // The HNF description is the last client entry before the three payout
                // descriptions, matching HEADCOUNT in the code list.
                if (glid == "HNF")
                {
                    sbEmpty.Append("HEADCOUNT Row for no payroll but need retrieve,");
                }

                sbEmpty.Append("CASH Payout,");
                sbEmpty.Append("BANK Payout,");
                sbEmpty.Append("CHEQ Payout,");

                // Here sbEmpty is the first builder, so the descriptions for the OT, shift and
                // rest-day columns are the same OT_DESC, trimmed SHIFT_DESC and RESTDAY_TYPE
                // values used as codes.
                GetOT(ref DbConn, "PPARA_OT3", ref sbEmpty, ref sb);
                GetShift(ref DbConn, "PPARA_SF3", ref sbEmpty, ref sb);
                GetRD(ref DbConn, "PPARA_RD3", ref sbEmpty, ref sb);

                if (glid == "GALLAVAN")
                {
                    sbEmpty.Append("Total Ot Amount,");
                    sbEmpty.Append("NEGATIVE NETT WAGE,");
                }

                // Strip and split as for the other two lists.
                string str3 = sbEmpty.ToString().Remove(sbEmpty.Length - 1, 1);
                array3 = str3.ToString().Split(',');

            }

            /// <summary>
            /// Adds one row per OBLAZA claim code to the dataset table GLHEADER_NEW_NEW. Each row
            /// carries the given Category, the code as Allow_Code, its description, and empty debit
            /// and credit accounts.
            /// </summary>
            private void InsertOBLAZA_ClaimHardCode_GLHeaderNew(ref DbConnect DbConn, string Category)
            {
                DataTable dtNPLSPLIT = null;
                DataTable dtNPLMaternity = null;
                DataTable tableNoOfDays = null;
                // The table must already be in the dataset, because Remove by name further down
                // throws ArgumentException when no table has that name.
                DataTable dtTable = DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"];
                string[] arr1 = null;
                string[] arr2 = null;
                string[] arr3 = null;

                // Only arr1 and arr3 are read below; they are indexed together, so they must have
                // the same length.
                OBLAZA_ClaimGLHeaderHardCode(ref DbConn, ref arr1, ref arr2, ref arr3);
                Dictionary<string, object> arrValues = new Dictionary<string, object>();

                for (int i = 0; i < arr1.Length; i++)
                {
                    // The dictionary is reused for every code. It must be cleared after each
                    // insert because Add throws on a key that is already present, which would fail
                    // on the second code.
                    arrValues.Add("Category",Category);
                    arrValues.Add("Allow_Code", arr1[i].ToString());
                    arrValues.Add("Description", arr3[i].ToString());
                    arrValues.Add("Dr_Account", "");
                    arrValues.Add("Cr_Account", "");

                    // The three other tables are passed as null references and dtTable by ref, so
                    // the call may leave dtTable pointing at a different instance.
                    InsertIntoTempDataTable(ref tableNoOfDays, ref dtNPLMaternity, ref dtNPLSPLIT, ref dtTable, arrValues);
                    arrValues.Clear();
                }
                // Removing the name and adding dtTable back makes the dataset hold whatever table
                // dtTable refers to after the inserts.
                DbConn.dbDataSet.Tables.Remove("GLHEADER_NEW_NEW");
                DbConn.dbDataSet.Tables.Add(dtTable);
            }

            /// <summary>
            /// Fixed layout for the OBLAZA claim header: codes CPFEE and CPFER with matching
            /// descriptions. It uses the same comma-join, strip and split steps as DefaultHardCode.
            /// </summary>
            private void OBLAZA_ClaimGLHeaderHardCode(ref DbConnect DbConn, ref string[] array1, ref string[] array2, ref string[] array3)
            {
               
                GetCODE(ref DbConn, ref glid);

                StringBuilder sbParameter = new StringBuilder();

                //Hard code first row which is description of payroll
                sbParameter.Append("CPFEE,");
                sbParameter.Append("CPFER,");
                string str1 = sbParameter.ToString().Remove(sbParameter.Length - 1, 1);
                array1 = str1.ToString().Split(',');

                //Hard code second row which is debit/credit of payroll
                StringBuilder sbDebitCredit = new StringBuilder();
                // Four markers, D, C, D, C, which produce a four-element array2.
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("C,");
                sbDebitCredit.Append("D,");
                sbDebitCredit.Append("C,");
                string str2 = sbDebitCredit.ToString().Remove(sbDebitCredit.Length - 1, 1);
                array2 = str2.ToString().Split(',');

                //Hard code third row which is description of parameter
                StringBuilder sbEmpty = new StringBuilder();

                
                sbEmpty.Append("CPFEE DESCRIPTION,");
                sbEmpty.Append("CPFER DESCRIPTION,");
                string str3 = sbEmpty.ToString().Remove(sbEmpty.Length - 1, 1);
                array3 = str3.ToString().Split(',');

            }

            /// <summary>
            /// Appends one entry per distinct OT_DESC in PPARA_OT: the description to sbFirst and
            /// the constant 'D' to sbSecond. A null builder is skipped.
            /// </summary>
            private void GetOT(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond)
            {
                string strSQL;
                // Neither the SQL nor the C# trims OT_DESC, so any padding in the column stays in
                // the code, unlike GetOTCodeHours, which applies RTRIM.
                strSQL = "SELECT DISTINCT OT_DESC, 'D' DEBIT_CREDIT FROM PPARA_OT";

                // When OpenTable reports failure, nothing is appended in this pass only. Since the
                // other passes query again, a failure in one pass leaves the lists with different
                // lengths.
                if (!DbConn.OpenTable(strSQL, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["OT_DESC"].ToString() + ",");
                    if (sbSecond != null) sbSecond.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["DEBIT_CREDIT"].ToString() + ",");
                }
            }

            /// <summary>
            /// Same steps for the distinct SHIFT_DESC values in PPARA_SF, with 'C' as the marker
            /// and both values trimmed in C#.
            /// </summary>
            private void GetShift(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond)
            {
                string strSQL;
                strSQL = "SELECT DISTINCT SHIFT_DESC, 'C' DEBIT_CREDIT FROM PPARA_SF";

                if (!DbConn.OpenTable(strSQL, true, sTableName)) return;
                foreach (DataRow row in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    if (sbFirst != null) sbFirst.Append(row["SHIFT_DESC"].ToString().Trim() + ",");
                    if (sbSecond != null) sbSecond.Append(row["DEBIT_CREDIT"].ToString().Trim() + ",");
                }
            }

            /// <summary>
            /// Same steps for the distinct RESTDAY_TYPE values in PPARA_RD, with the marker 'D';
            /// the values are not trimmed.
            /// </summary>
            private void GetRD(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond)
            {
                string strSQL;
                strSQL = "SELECT DISTINCT RESTDAY_TYPE, 'D' DEBIT_CREDIT FROM PPARA_RD";

                if (!DbConn.OpenTable(strSQL, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["RESTDAY_TYPE"].ToString() + ",");
                    if (sbSecond != null) sbSecond.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["DEBIT_CREDIT"].ToString() + ",");
                }
            }

            /// <summary>
            /// For each distinct right-trimmed OT_DESC, appends three parallel entries. For
            /// example, OT15 gives code "OT15_HOURS", marker "D" and description "OT15 (Total
            /// Hours)".
            /// </summary>
            private void GetOTCodeHours(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                string strSQL;
                strSQL = "SELECT DISTINCT RTRIM(OT_DESC) as OT_DESC, 'D' DEBIT_CREDIT FROM PPARA_OT";

                if (!DbConn.OpenTable(strSQL, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["OT_DESC"].ToString() + "_HOURS,");
                    // The marker here is the literal D; the query's DEBIT_CREDIT column is not
                    // read.
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["OT_DESC"].ToString() + " (Total Hours),");
                }
            }

            /// <summary>
            /// Reads the comma-separated list stored in GLPARA.PARAMETER under the given key, then
            /// appends one employer-CPF column per entry to each non-null builder.
            /// </summary>
            private void GetParameterSplitPaycode(ref DbConnect DbConn, string key, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                Dictionary<string, object> par;
                var sql = @"SELECT
 DISTINCT RTRIM(PARAMETER) as PARAMETER
 FROM GLPARA 
 WHERE
 [KEY]=@KEY";
                // Every "@" in the SQL becomes the connection's parameter prefix, and the
                // parameter name is built from the same prefix, so the placeholder and the
                // dictionary key match.
                sql = sql.Replace("@", DbConn.ParamSyntax);
                par = new Dictionary<string, object> { { DbConn.ParamSyntax + "KEY", key } };
                DataTable dtDetail = new DataTable();
                try
                {
                    // FillTable runs in the connection's current transaction. A non-empty ErrMsg
                    // afterwards becomes an exception carrying that message, which the catch
                    // passes on.
                    DbConn.FillTable(sql, DbConn.dbTrans, dtDetail, par);
                    if (string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                    {
                    }
                    else
                    {
                        throw new Exception(DbConn.ErrMsg.Trim());
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The finally runs whether or not the query failed, and only drops the
                    // reference to par.
                    par = null;
                }
                // When no GLPARA row has the key, this pass adds no columns at all.
                if (dtDetail.Rows.Count < 1) return;
                // Only the first row is used. Its PARAMETER is trimmed and split on commas without
                // trimming each piece, so "AWS,BONUS" gives AWS and BONUS, "AWS, BONUS" gives "
                // BONUS" with a leading space, and an empty value gives one empty entry.
                List<string> result = dtDetail.Rows[0]["PARAMETER"].ToString().Trim() != null ? dtDetail.Rows[0]["PARAMETER"].ToString().Trim().Split(',').ToList() : new List<string>();
                foreach (var i in result)
                {
                    // AWS becomes code "AWSCPFER", marker "D" and description "SPLIT AWS CPFER";
                    // an empty entry becomes code "CPFER".
                    if (sbFirst != null) sbFirst.Append(i + "CPFER,");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append("SPLIT " + i + " CPFER,");
                }
            }

            /// <summary>
            /// Same as GetOTCodeHours but with an amount suffix: OT15 gives "OT15_HOUR_AMT", "D"
            /// and "OT15 (Total Hour Amount)".
            /// </summary>
            private void GetOTCodeHourAmt(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                string strSQL;
                strSQL = "SELECT DISTINCT RTRIM(OT_DESC) as OT_DESC, 'D' DEBIT_CREDIT FROM PPARA_OT";

                if (!DbConn.OpenTable(strSQL, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["OT_DESC"].ToString() + "_HOUR_AMT,");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["OT_DESC"].ToString() + " (Total Hour Amount),");
                }
            }

            /// <summary>
            /// Appends each distinct right-trimmed pair of CODE and DESC from the CODE table with
            /// category LEA: CODE to sbFirst, D to sbSecond and DESC to sbThird. Because DISTINCT
            /// applies to the pair, a code stored with two descriptions appears twice.
            /// </summary>
            private void GetLeaveCode(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                String strSql = "SELECT DISTINCT RTRIM(CODE) AS [CODE],RTRIM([DESC]) as [DESC] FROM CODE where CATEGORY ='LEA'";

                if (!DbConn.OpenTable(strSql, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + ",");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["DESC"].ToString() + ",");
                }
            }

            /// <summary>
            /// Hours variant of the leave columns: code AL gives "AL_HOURS", "D" and "&lt;its
            /// DESC&gt; (Total Hours)".
            /// </summary>
            private void GetLeaveCodeHours(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                String strSql = "SELECT DISTINCT RTRIM(CODE) AS [CODE] ,RTRIM([DESC]) as [DESC] FROM CODE where CATEGORY ='LEA'";

                if (!DbConn.OpenTable(strSql, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + "_HOURS,");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["DESC"].ToString() + " (Total Hours),");
                }
            }

            /// <summary>
            /// Appends each distinct paycode that starts with "npl" in P_HTRX transactions of type
            /// NPL_HOUR or NPL_DAY. The code serves as both the column code and the description.
            /// </summary>
            private void GetNPLCode(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                String strSql = @"select distinct RTRIM(PAYCODE) AS CODE from P_HTRX where paycode like 'npl%' and TRANSTYPE in ('NPL_HOUR','NPL_DAY') ";
               
                if (!DbConn.OpenTable(strSql, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + ",");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + ",");
                }
            }

            /// <summary>
            /// Hours variant of the NPL columns: code NPL1 gives "NPL1_HOURS", "D" and "NPL1 (Total
            /// Hours)".
            /// </summary>
            private void GetNPLCodeHours(ref DbConnect DbConn, string sTableName, ref StringBuilder sbFirst, ref StringBuilder sbSecond, ref StringBuilder sbThird)
            {
                String strSql = @"select distinct RTRIM(PAYCODE) AS CODE from P_HTRX where paycode like 'npl%' and TRANSTYPE in ('NPL_HOUR','NPL_DAY') ";
                

                if (!DbConn.OpenTable(strSql, true, sTableName)) return;
                for (int i = 0; i <= DbConn.dbDataSet.Tables[sTableName].Rows.Count - 1; i++)
                {
                    if (sbFirst != null) sbFirst.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + "_HOURS,");
                    if (sbSecond != null) sbSecond.Append("D,");
                    if (sbThird != null) sbThird.Append(DbConn.dbDataSet.Tables[sTableName].Rows[i]["CODE"].ToString() + " (Total Hours),");
                }
            }


            /// <summary>
            /// Builds an empty table named Result with Type and Description columns, then adds two
            /// string columns per row of the dataset table CATEGORY, which must already be loaded.
            /// </summary>
            private DataTable CreateTable(ref DbConnect DbConn)
            {
                DataTable table = new DataTable("Result");
                table.Columns.Add("Type", typeof(string));
                table.Columns.Add("Description", typeof(string));
                foreach (DataRow row in DbConn.dbDataSet.Tables["CATEGORY"].Rows)
                {
                    // The trimmed CODE gets a "d" and a "c" suffix, e.g. "ADM " gives ADMd and
                    // ADMc. A repeated CODE makes Columns.Add throw DuplicateNameException.
                    table.Columns.Add(row["CODE"].ToString().Trim() + "d", typeof(string));
                    table.Columns.Add(row["CODE"].ToString().Trim() + "c", typeof(string));
                }

                return table;
            }
        }
    }
