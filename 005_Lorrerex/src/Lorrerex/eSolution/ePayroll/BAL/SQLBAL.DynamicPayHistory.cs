/*
 * Turns one imported pay-history row into pay transaction rows and a year-to-date row for the
 * Malaysian run, and serves the history-import screens with template columns and earlier import
 * records. RunDynamicPayHistory_MY reads the first import row column by column. Statutory
 * contribution columns fill five zero-amount placeholder transactions created up front, and
 * wage-base columns feed the year-to-date row. Most remaining columns become their own
 * transaction, typed by GetTransType from fixed code lists and then the default profile's
 * overtime, rest-day and shift setup. CheckArrayString and ReturnArrayValue share one trimmed,
 * case-insensitive matching rule, and all methods work through the shared dao connection field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EpayrollServiceLibrary;
using System.Data.Common;
using System.Net.Mail;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        #region dynamic Pay History
        /// <summary>
        /// Builds finaldt and finalytd from the first row of dt only; later rows are never read.
        /// Both ref tables are replaced with new tables at the start, so anything the caller passed
        /// in is discarded. Returns an empty string on success, or a line break followed by the
        /// exception message on failure. After a failure, finaldt and finalytd keep whatever rows
        /// were added before the error.
        /// </summary>
        private string RunDynamicPayHistory_MY(DataTable dt, ref DataTable finaldt, ref DataTable finalytd, string sPeriod, string tablename, AccessToken accesstoken)
        {
            // Reuses the shared connection when one is already set; otherwise it opens one through
            // OpenDB from the caller's access token, so the DAL loads below have a dao to run on.
            if (dao == null)
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                OpenDB(dbToken);
            }
            string sresult = "";
            finaldt = new DataTable();
            finalytd = new DataTable();

            DataTable dtOverTime = new DataTable();
            DataTable dtRestDay = new DataTable();
            DataTable dtShift = new DataTable();

            // The three setup tables are loaded before the try block, so a failure here reaches
            // the caller as an exception instead of being turned into the returned message.
            PayparaOverTimeDAL ObjectPayparaOverTimeDAL = new PayparaOverTimeDAL();
            dtOverTime = ObjectPayparaOverTimeDAL.LoadPayparaOverTimeByDefaultProfileCode(dao);

            PayparaRestDayDAL ObjectPayparaRestDayDAL = new PayparaRestDayDAL();
            // Rest days are read for the literal profile code DEFAULT, in line with the
            // default-profile loads used for overtime and shift.
            dtRestDay = ObjectPayparaRestDayDAL.LoadRestDayByProflieCode("DEFAULT", dao);

            PayparaShiftDAL ObjectPayparaShiftDAL = new PayparaShiftDAL();
            dtShift = ObjectPayparaShiftDAL.LoadPayparaShiftByDefaultProfileCode(dao);
            try
            {
                SQLDAL objsqldal = new SQLDAL();
                // The empty tables supply the transaction and year-to-date schemas, so rows made
                // with NewRow have every column assigned below.
                finaldt = objsqldal.LoadEmptyPhTrx(false, dao);
                finalytd = objsqldal.LoadEmptyYtd_MY(dao);

                // A single year-to-date row gathers values from all columns and is added once
                // after the loop.
                DataRow drytd = finalytd.NewRow();
                DataRow drtrxf = finaldt.NewRow();
                int ctx = 0;
                // Only row index 0 is imported. An empty dt throws here, inside the try, and comes
                // back as the returned error message.
                DataRow drimport = dt.Rows[ctx];

                // Placeholder rows for EPF_EMP, VOLEPF, EIS_EMP, SOCSO_EMP and HRD are added first
                // with zero amounts. Contribution columns met later, in any order, can then find
                // them with Select and overwrite AMT_EE or AMT_ER. A contribution missing from the
                // import stays at zero.
                drtrxf["EMPCODE"] = drimport["EMPCODE"];
                drtrxf["PERIOD"] = drimport["PERIOD"];
                drtrxf["CYCLE"] = drimport["CYCLE"];
                drtrxf["BATCH_GROUP"] = "DEFAULT";
                drtrxf["PAYCODE"] = "EPF_EMP";
                drtrxf["AMT_EE"] = 0;
                drtrxf["AMT_ER"] = 0;
                drtrxf["RATE"] = 0;
                drtrxf["TRANSTYPE"] = "WAGES";
                drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                drtrxf["CATEGORY"] = drimport["CATEGORY"];
                drtrxf["DIVISION"] = drimport["DIVISION"];
                drtrxf["SECTION"] = drimport["SECTION"];
                drtrxf["COMPANY"] = drimport["COMPANY"];
                drtrxf["TRIAL_RUN"] = "F";
                drtrxf["FREQUENCY"] = 0;
                finaldt.Rows.Add(drtrxf);
                drtrxf = finaldt.NewRow();
                drtrxf["EMPCODE"] = drimport["EMPCODE"];
                drtrxf["PERIOD"] = drimport["PERIOD"];
                drtrxf["CYCLE"] = drimport["CYCLE"];
                drtrxf["BATCH_GROUP"] = "DEFAULT";
                drtrxf["PAYCODE"] = "VOLEPF";
                drtrxf["AMT_EE"] = 0;
                drtrxf["AMT_ER"] = 0;
                drtrxf["RATE"] = 0;
                drtrxf["TRANSTYPE"] = "WAGES";
                drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                drtrxf["CATEGORY"] = drimport["CATEGORY"];
                drtrxf["DIVISION"] = drimport["DIVISION"];
                drtrxf["SECTION"] = drimport["SECTION"];
                drtrxf["COMPANY"] = drimport["COMPANY"];
                drtrxf["TRIAL_RUN"] = "F";
                drtrxf["FREQUENCY"] = 0;
                finaldt.Rows.Add(drtrxf);
                drtrxf = finaldt.NewRow();
                drtrxf["EMPCODE"] = drimport["EMPCODE"];
                drtrxf["PERIOD"] = drimport["PERIOD"];
                drtrxf["CYCLE"] = drimport["CYCLE"];
                drtrxf["BATCH_GROUP"] = "DEFAULT";
                drtrxf["PAYCODE"] = "EIS_EMP";
                drtrxf["AMT_EE"] = 0;
                drtrxf["AMT_ER"] = 0;
                drtrxf["RATE"] = 0;
                drtrxf["TRANSTYPE"] = "WAGES";
                drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                drtrxf["CATEGORY"] = drimport["CATEGORY"];
                drtrxf["DIVISION"] = drimport["DIVISION"];
                drtrxf["SECTION"] = drimport["SECTION"];
                drtrxf["COMPANY"] = drimport["COMPANY"];
                drtrxf["TRIAL_RUN"] = "F";
                drtrxf["FREQUENCY"] = 0;
                finaldt.Rows.Add(drtrxf);
                drtrxf = finaldt.NewRow();
                drtrxf["EMPCODE"] = drimport["EMPCODE"];
                drtrxf["PERIOD"] = drimport["PERIOD"];
                drtrxf["CYCLE"] = drimport["CYCLE"];
                drtrxf["BATCH_GROUP"] = "DEFAULT";
                drtrxf["PAYCODE"] = "SOCSO_EMP";
                drtrxf["AMT_EE"] = 0;
                drtrxf["AMT_ER"] = 0;
                drtrxf["RATE"] = 0;
                drtrxf["TRANSTYPE"] = "WAGES";
                drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                drtrxf["CATEGORY"] = drimport["CATEGORY"];
                drtrxf["DIVISION"] = drimport["DIVISION"];
                drtrxf["SECTION"] = drimport["SECTION"];
                drtrxf["COMPANY"] = drimport["COMPANY"];
                drtrxf["TRIAL_RUN"] = "F";
                drtrxf["FREQUENCY"] = 0;
                finaldt.Rows.Add(drtrxf);
                drtrxf = finaldt.NewRow();
                drtrxf["EMPCODE"] = drimport["EMPCODE"];
                drtrxf["PERIOD"] = drimport["PERIOD"];
                drtrxf["CYCLE"] = drimport["CYCLE"];
                drtrxf["BATCH_GROUP"] = "DEFAULT";
                drtrxf["PAYCODE"] = "HRD";
                drtrxf["AMT_EE"] = 0;
                drtrxf["AMT_ER"] = 0;
                drtrxf["RATE"] = 0;
                drtrxf["TRANSTYPE"] = "WAGES";
                drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                drtrxf["CATEGORY"] = drimport["CATEGORY"];
                drtrxf["DIVISION"] = drimport["DIVISION"];
                drtrxf["SECTION"] = drimport["SECTION"];
                drtrxf["COMPANY"] = drimport["COMPANY"];
                drtrxf["TRIAL_RUN"] = "F";
                drtrxf["FREQUENCY"] = 0;
                finaldt.Rows.Add(drtrxf);
                // drtrxf is now a fresh detached row for the loop to fill; only the catch-all
                // branch further down adds it to finaldt.
                drtrxf = finaldt.NewRow();
                // Walks every column of the import row. Each pass restamps the employee, period,
                // cycle and organisation fields onto the working row, because that row is replaced
                // after each add or placeholder update.
                for (int ctr = 0; ctr < dt.Columns.Count; ctr++)
                {
                    drtrxf["EMPCODE"] = drimport["EMPCODE"];
                    drtrxf["PERIOD"] = drimport["PERIOD"];
                    drtrxf["CYCLE"] = drimport["CYCLE"];
                    drtrxf["BATCH_GROUP"] = "DEFAULT";
                    drtrxf["TRIAL_RUN"] = "F";
                    drtrxf["DEPARTMENT"] = drimport["DEPARTMENT"];
                    drtrxf["COSTCENTER"] = drimport["COSTCENTER"];
                    drtrxf["CATEGORY"] = drimport["CATEGORY"];
                    drtrxf["DIVISION"] = drimport["DIVISION"];
                    drtrxf["SECTION"] = drimport["SECTION"];
                    drtrxf["COMPANY"] = drimport["COMPANY"];
                    // The year-to-date key fields are rewritten on every pass with the same
                    // values, so they are set even when no column reaches a year-to-date branch.
                    drytd["EMP_CODE"] = drimport["EMPCODE"];
                    drytd["PERIOD"] = drimport["PERIOD"];
                    drytd["CYCLE"] = drimport["CYCLE"];
                    // These three names are compared exactly as written. The organisation names
                    // below are compared after ToUpper and Trim.
                    if (drimport.Table.Columns[ctr].ColumnName != "PERIOD" &&
                       drimport.Table.Columns[ctr].ColumnName != "CYCLE" &&
                       drimport.Table.Columns[ctr].ColumnName != "EMPCODE")   //skip all the default column
                    {
                        // Organisation columns are already copied onto every transaction row, so
                        // they produce no transaction of their own.
                        if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "DEPARTMENT")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "COSTCENTER")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "CATEGORY")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "DIVISION")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "SECTION")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "COMPANY")
                            continue;
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "CPFOWWAGE")
                        {
                            // CPF wage bases and ACTUAL_AW_PAID go to the year-to-date row only.
                            // If any of the three stays blank, GetYTDCPF is called after the loop.
                            drytd["CPFOWWAGE"] = drimport[dt.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "CPFAWWAGE")
                        {
                            drytd["CPFAWWAGE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "ACTUAL_AW_PAID")
                        {
                            drytd["ACTUAL_AW_PAID"] = drimport[dt.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EPF_EE")
                        {
                            ///update epf_emp 
                            DataRow[] foundRowsX;
                            // Writes into the first EPF_EMP placeholder. EPF_EE and EPF_ER also
                            // fill EMPLOYEE_EPF and EMPLOYER_EPF on the year-to-date row.
                            foundRowsX = finaldt.Select("PAYCODE='EPF_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            // Replaces the working row without adding it, so the next column
                            // starts from a fresh row.
                            drtrxf = finaldt.NewRow();
                            drytd["EMPLOYEE_EPF"] = drimport[dt.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EPF_ER")
                        {
                            ///update epf_emp 
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='EPF_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();

                            drytd["EMPLOYER_EPF"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "VOLEPF_EE")
                        {
                            // Voluntary EPF only updates the VOLEPF placeholder and writes nothing
                            // to the year-to-date row.
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='VOLEPF'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "VOLEPF_ER")
                        {
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='VOLEPF'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EIS_EE")
                        {
                            // EIS and SOCSO follow the EPF pattern: the placeholder gets the
                            // amount, and the year-to-date row gets EIS_EE/EIS_ER or
                            // SOCSO_EE/SOCSO_ER.
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='EIS_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();
                            drytd["EIS_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EIS_ER")
                        {
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='EIS_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();

                            drytd["EIS_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "SOCSO_EE")
                        {
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='SOCSO_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();

                            drytd["SOCSO_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "SOCSO_ER")
                        {
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='SOCSO_EMP'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();
                            drytd["SOCSO_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "HRD")
                        {
                            // HRD is taken as an employer amount, so only AMT_ER on the HRD
                            // placeholder is set and its AMT_EE stays at zero.
                            DataRow[] foundRowsX;
                            foundRowsX = finaldt.Select("PAYCODE='HRD'");
                            if (foundRowsX != null && foundRowsX.Length > 0)
                            {
                                foundRowsX[0]["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                            }
                            drtrxf = finaldt.NewRow();
                            drytd["HRD"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                        }
                        else
                        {
                            // SDF is stored as an employer amount with type WAGES and does not go
                            // through GetTransType. Every other remaining column becomes a
                            // transaction whose pay code is the column name as spelled in the
                            // import, with the value as the employee amount.
                            if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "SDF")
                            {
                                drtrxf["PAYCODE"] = "SDF";
                                drtrxf["AMT_ER"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                                drtrxf["TRANSTYPE"] = "WAGES";
                            }
                            else
                            {
                                drtrxf["PAYCODE"] = drimport.Table.Columns[ctr].ColumnName;
                                drtrxf["AMT_EE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                                // Typing uses the setup tables loaded earlier. For example, a
                                // column named OT1.5C gives OVERTIME, and a name found in no list
                                // or setup table gives ALLOW.
                                drtrxf["TRANSTYPE"] = GetTransType(drimport.Table.Columns[ctr].ColumnName, dtOverTime, dtRestDay, dtShift, accesstoken.Country);

                                // EPF_WAGE, SOCSO_WAGE and EIS_WAGE are posted as WAGES
                                // transactions and are also copied to the year-to-date row.
                                if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EPF_WAGE")
                                {
                                    drytd["EPF_WAGE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                                }
                                else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "SOCSO_WAGE")
                                {
                                    drytd["SOCSO_WAGE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                                }
                                else if (drimport.Table.Columns[ctr].ColumnName.ToUpper().Trim() == "EIS_WAGE")
                                {
                                    drytd["EIS_WAGE"] = drimport[drimport.Table.Columns[ctr].ColumnName];
                                }
                            }
                            if (drtrxf["AMT_EE"].ToString().Trim() == string.Empty) drtrxf["AMT_EE"] = "0";
                            if (drtrxf["AMT_ER"].ToString().Trim() == string.Empty) drtrxf["AMT_ER"] = "0";

                            // Rows typed ALLOW get NO set to -1. The zero-amount test further down
                            // may still drop them.
                            if (drtrxf["TRANSTYPE"].ToString() == "ALLOW")
                            {
                                drtrxf["NO"] = "-1";
                            }
                            // NPL, absent, overtime and shift rows are always added, even at zero
                            // amount, with NO set to 0. Their pay code is rewritten to the list
                            // spelling where GetPayCodeFromArray has one; for example, npl day-c
                            // becomes NPL Day-C.
                            if (drtrxf["TRANSTYPE"].ToString() == "NPL_DAY" ||
                               drtrxf["TRANSTYPE"].ToString() == "NPL_HOUR" ||
                               drtrxf["TRANSTYPE"].ToString() == "ABSENT" ||
                               drtrxf["TRANSTYPE"].ToString() == "OVERTIME" ||
                               drtrxf["TRANSTYPE"].ToString() == "SHIFT")
                            {
                                drtrxf["PAYCODE"] = GetPayCodeFromArray(drtrxf["PAYCODE"].ToString().Trim());
                                drtrxf["NO"] = "0";
                                finaldt.Rows.Add(drtrxf);
                            }
                            else
                            {
                                // All other rows are added except allowances with a zero employee
                                // amount. For example, an allowance column holding 0 yields no
                                // row, while a WAGES or RESTDAY column holding 0 still does.
                                if (!(drtrxf["TRANSTYPE"].ToString() == "ALLOW" && Convert.ToDouble(drtrxf["AMT_EE"]) == 0))
                                    finaldt.Rows.Add(drtrxf);
                            }
                            // A new working row is needed because the one just built may now
                            // belong to finaldt.
                            drtrxf = finaldt.NewRow();
                        }
                    }                   
                }
                
                if (drytd != null)
                {
                    // Each flag is 1 when its CPF field was filled from the import and 0 when it
                    // was blank. Example: CPFOWWAGE and CPFAWWAGE are given but ACTUAL_AW_PAID is
                    // not, so ctv is 0. GetYTDCPF then receives the transactions built so far, and
                    // its returned row replaces drytd.
                    int ctt = 1, ctu = 1, ctv = 1;
                    if (drytd["CPFOWWAGE"] == null || drytd["CPFOWWAGE"].ToString() == string.Empty) ctt = 0;
                    if (drytd["CPFAWWAGE"] == null || drytd["CPFAWWAGE"].ToString() == string.Empty) ctu = 0;
                    if (drytd["ACTUAL_AW_PAID"] == null || drytd["ACTUAL_AW_PAID"].ToString() == string.Empty) ctv = 0;

                    if ((ctt == 0 || ctu == 0) || (ctv == 0))
                        drytd = GetYTDCPF(finaldt, drytd, false, accesstoken, false);
                }
                // The year-to-date row is added exactly once, whether or not GetYTDCPF ran.
                finalytd.Rows.Add(drytd);

            }
            catch (Exception exx)
            {
                // sresult is still empty here, so the caller receives a line break followed by the
                // exception message instead of an exception.
                return sresult = sresult + "\r\n" + exx.Message;
            }
            return string.Empty;
        }
        /// <summary>
        /// Types a pay code by trying the fixed lists in this order: NPL day, NPL hour, absent,
        /// rest day, wages, overtime, shift, allowance. Matching is trimmed and case-insensitive.
        /// After the lists it tries the default setup tables. The first match wins, so a code found
        /// in a fixed list is never checked against setup. For example, shift 3 returns SHIFT, and
        /// a code found nowhere returns ALLOW.
        /// </summary>
        protected string GetTransType(string PayCode, DataTable dtOverTime, DataTable dtRestDay, DataTable dtShift, string Country)
        {
            string[] ArrNPLDAY = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
            string[] ArrNPLHOUR = new string[] { "NPL Hr-L", "NPL Hr-C" };
            string[] ArrABSENT = new string[] { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
            string[] ArrRESTDAY = new string[] { "0.5D Day", "1.0D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "2.0LDay#", "0.5LDay", "1.0LDay", "2.0LDay" };

            // Because SDF and the EPF, EIS and SOCSO wage and contribution names are listed here,
            // such import columns are typed WAGES before any setup lookup.
            string[] ArrWAGES = new string[] { "BASIC", "BASICNVC", "NVC", "GROSS_WAGE", "TOTAL_GROSS_WAGE", "LATENESS_AMT", "ABSENT_AMT", "NPL_AMT", "TOTAL_NPL", "OTAMT", "RESTAMT", "SHIFTAMT", "CPF_WAGE", "TOTAL_CPF", "CPF_EE", "CPF_ER", "VOLCPF_EE", "VOLCPF_ER", "FWL", "SDF", "TOTAL_ALLOWANCE", "TOTAL_DEDUCTION", "TOTAL_BONUS", "NETT_WAGE", "EPF_EE", "EPF_ER", "TOTAL_EPF", "EPF_WAGE", "EIS_EE", "EIS_ER", "TOTAL_EIS", "EIS_WAGE", "SOCSO_EE", "SOCSO_ER", "TOTAL_SOCSO", "SOCSO_WAGE", "HRD" };
            string[] ArrOVERTIME = new string[] { "OT1.0C", "OT1.5C", "OT2.0C", "OT3.0C", "OT1.0L", "OT1.5L", "OT2.0L", "OT3.0L" };
            string[] ArrSHIFT = new string[] { "SHIFT 1", "SHIFT 2", "SHIFT 3", "SHIFT 4", "SHIFT 5", "SHIFT 6", "SHIFT 7", "SHIFT 8", "SHIFT 9", "SHIFT 10" };
            string[] arrALLOW = new string[] { "EUCF", "SINDA", "CDAC", "MOSQ" };

            if (CheckArrayString(ArrNPLDAY, PayCode.Trim()) == true) return "NPL_DAY";
            else if (CheckArrayString(ArrNPLHOUR, PayCode.Trim()) == true) return "NPL_HOUR";
            else if (CheckArrayString(ArrABSENT, PayCode.Trim()) == true) return "ABSENT";
            else if (CheckArrayString(ArrRESTDAY, PayCode.Trim()) == true) return "RESTDAY";
            else if (CheckArrayString(ArrWAGES, PayCode.Trim()) == true) return "WAGES";
            else if (CheckArrayString(ArrOVERTIME, PayCode.Trim()) == true) return "OVERTIME";
            else if (CheckArrayString(ArrSHIFT, PayCode.Trim()) == true) return "SHIFT";
            else if (CheckArrayString(arrALLOW, PayCode.Trim()) == true) return "ALLOW";
            else
            {
                DataRow[] foundRows;
                // Each setup lookup is a DataTable.Select filter on the trimmed, upper-cased code.
                // Single quotes are doubled, so a code such as O'T stays inside the string
                // literal. A null or empty setup table is skipped.
                if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                {
                    foundRows = dtOverTime.Select("OT_DESC = '" + PayCode.Trim().ToUpper().Replace("'", "''") + "'");
                    if (foundRows != null && foundRows.Length > 0) return "OVERTIME";
                }
                if (dtRestDay != null && dtRestDay.Rows.Count > 0)
                {
                    // A code that reaches this point is classed as RESTDAY only when it matches a
                    // rest-day setup row; otherwise the shift lookup and the ALLOW fallback follow.
                    foundRows = dtRestDay.Select("RESTDAY_TYPE = '" + PayCode.Trim().ToUpper().Replace("'", "''") + "'");
                    if (foundRows != null && foundRows.Length > 0) return "RESTDAY";
                }
                if (dtShift != null && dtShift.Rows.Count > 0)
                {
                    foundRows = dtShift.Select("SHIFT_DESC = '" + PayCode.Trim().ToUpper().Replace("'", "''") + "'");
                    if (foundRows != null && foundRows.Length > 0) return "SHIFT";
                }
                return "ALLOW";
            }
        }
        /// <summary>
        /// Linear search that trims and upper-cases both sides, so " ot1.0c" matches "OT1.0C". It
        /// stops at the first hit, and an empty array gives false.
        /// </summary>
        protected bool CheckArrayString(string[] sArray, string sElement)
        {
            bool bFound = false;
            foreach (string e in sArray)
            {
                if (e.Trim().ToUpper() == sElement.Trim().ToUpper())
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Maps a code to the spelling used in the NPL, absent and rest-day lists; for example, NPL
        /// HR-L becomes NPL Hr-L. Codes outside this list, including overtime and shift codes, come
        /// back exactly as passed.
        /// </summary>
        protected string GetPayCodeFromArray(string CappedValue)
        {
            string[] Arrays = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O", "NPL Hr-L", "NPL Hr-C", "Absent-C", "Absent-L", "Absent-N", "Absent-O", "0.5D Day", "1.0D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "2.0LDay#", "0.5LDay", "1.0LDay", "2.0LDay" };
            return ReturnArrayValue(Arrays, CappedValue);
        }
        /// <summary>
        /// Returns the trimmed array entry at the first case-insensitive match. When nothing
        /// matches, it returns sElement unchanged and untrimmed.
        /// </summary>
        protected string ReturnArrayValue(string[] sArray, string sElement)
        {
            foreach (string e in sArray)
            {
                if (e.Trim().ToUpper() == sElement.Trim().ToUpper())
                {
                    return (e.Trim());
                }
            }
            return sElement;
        }
        #endregion
        #region History Import
        /// <summary>
        /// Returns a DataSet holding the single table that PHeaderDAL loads for tablename. When dao
        /// is null on entry, the method opens its own connection and closes and clears it in
        /// finally, even on error. When a caller already holds dao, that connection is used and
        /// left open.
        /// </summary>
        public DataSet LoadColumnFromTemplateTable(string tablename, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL objTableDAL = new PHeaderDAL();
            bool blnought = false;
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            try
            {
                if (dao == null)
                {
                    // blnought records that this call created the connection, so finally closes
                    // only a connection opened here.
                    blnought = true;
                    dao = new DbConnect();
                    dao.OpenConnection(dbToken);
                }
                ds.Tables.Add(objTableDAL.LoadTemplateTableByTable(tablename, dao));
            }
            catch (Exception exx)
            {
                // Errors reach the caller, and the finally block still runs before they leave.
                throw exx;
            }
            finally
            {
                if (blnought)
                {
                    dao.CloseConnection();
                    dao = null;
                }
                objTableDAL = null;
            }
            return ds;
        }

        /// <summary>
        /// Uses the same connection pattern as LoadColumnFromTemplateTable. Returns, wrapped in a
        /// DataSet, the import history that GetImportHistoryByUserId selects for obj.
        /// </summary>
        public DataSet GetImportHisotyrData(HistoryImport obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            HistoryImportDAL objTableDAL = new HistoryImportDAL();
            bool blnought = false;
            DataSet ds = new DataSet();
            try
            {
                if (dao == null)
                {
                    blnought = true;
                    dao = new DbConnect();
                    dao.OpenConnection(dbToken);
                }
                // Only one table is added, so callers read the history from Tables[0].
                ds.Tables.Add(objTableDAL.GetImportHistoryByUserId(obj, dao));
            }
            catch (Exception exx)
            {
                throw exx;
            }
            finally
            {
                if (blnought)
                {
                    // Closing and nulling dao here hands the shared field back in the state it had
                    // on entry, so a later call opens its own connection again.
                    dao.CloseConnection();
                    dao = null;
                }
                objTableDAL = null;
            }
            return ds;
        }
        #endregion
    }
}
