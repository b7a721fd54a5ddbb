/*
 * Builds the DataSet for the CP22A report from several queries that run after one database
 * connection is opened from the access token. Employee rows are changed in place: a tax-exempt
 * amount is subtracted from TextLine6, years of service are filled in, and identifier strings are
 * split into one character per column. Statutory rows get a zero-padded ten-cell split of
 * TRANSVALUE. The yearly-income table gets per-employee row numbers plus a placeholder row for
 * each employee it lacks. The param dictionary is passed to the address lookup and to each DAL
 * query and is changed along the way, and the connection is closed on both the success path and
 * the failure path.
 */
using Lorrerex.PayrollCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Dynamic;
using FlexCel.Core;
using System.Web;
using FlexCel.Report;
using Ionic.Zip;
using System.Net.Mail;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        #region -- Report Service part --


        /// <summary>
        /// Stores a newly opened connection in this.dbConnect before any query runs and closes it
        /// before returning or rethrowing. param must hold ER_INCO_NO and Year. It must not already
        /// hold CompanyIn, Period1, Period3 or LoginYear, because Dictionary.Add throws on a
        /// duplicate key. The result holds the address table, Statutory, Report, REPORT_EMP_CP22A
        /// and REPORT_EMP_CP22AC, in that order.
        /// </summary>
        public DataSet GetCP22A(Dictionary<String, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // The token built from accessTokenDB opens the connection, and IsEncrypt is copied
                // from the access token before OpenConnection so the setting is in place when the
                // connection opens.
                DbToken sqlServerDbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                this.dbConnect = new DbConnect();
                this.dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                this.dbConnect.OpenConnection(sqlServerDbToken);
                DataSet dataSet = new DataSet();
                StatutoryBAL statutoryBAL = new StatutoryBAL();

                // The company value is looked up first and stored under CompanyIn so the address
                // lookup and the later DAL calls can read it from param. The key is never removed,
                // so it is still in the caller's dictionary after return.
                string companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", companyIn);

                DataTable dth = this.GetAddress(param, "Addresses");
                // Each data step is followed by a check of dbConnect.ErrMsg. A non-empty message
                // becomes an exception, which the catch below answers by closing the connection
                // and rethrowing.
                if (!String.IsNullOrEmpty(this.dbConnect.ErrMsg))
                {
                    throw new Exception(this.dbConnect.ErrMsg);
                }
                // dth is replaced by the table UpdateDataToUpperCase returns, so that returned
                // table is the one added to the result.
                dth = UpdateDataToUpperCase(dth, "Addresses", "CP22A");

                LhdnDAL lhdnDAL = new LhdnDAL();
                // Employee rows for the report. Only YOS1 and YOS2 are added to this table here,
                // so every other column written in the loop below must already exist in the query
                // result; the DataRow string indexer throws on an unknown column name.
                DataTable dtb = lhdnDAL.GetCP22A(this.dbConnect, param);

                // Short-typed columns for years of service. They stay DBNull on rows where the
                // matching amount below is zero.
                dtb.Columns.Add("YOS1", typeof(Int16));
                dtb.Columns.Add("YOS2", typeof(Int16));

                if (!String.IsNullOrEmpty(this.dbConnect.ErrMsg))
                {
                    throw new Exception(this.dbConnect.ErrMsg);
                }
                // With no employee rows, the exemption query and all character splitting are
                // skipped, but the statutory and yearly-income tables are still fetched and
                // returned.
                if (dtb.Rows.Count > 0)
                {
                    DataTable dtr = new DataTable();
                    IncomeTaxReportDAL incomeTaxReportDAL = new IncomeTaxReportDAL();
                    //MARK: tax exemption calculation
                    param.Add("Period1", (param["Year"].ToString() + "01"));
                    // A Year of 2023 gives Period1 202301 and Period3 202312, so the exemption
                    // query covers periods 202301 to 202312, with LoginYear 2023.
                    param.Add("Period3", (param["Year"].ToString() + "12"));
                    param.Add("LoginYear", (param["Year"].ToString()));

                    dtr = incomeTaxReportDAL.GetTaxExemption(this.dbConnect, param);
                    // The three keys are removed right after the exemption query, so the later DAL
                    // calls receive param without them.
                    param.Remove("Period1");
                    param.Remove("Period3");
                    param.Remove("LoginYear");

                    foreach (DataRow dr in dtb.Rows)
                    {
                        if (dtr.Rows.Count > 0)
                        {
                            // Every exemption row whose EMPCODE equals this row's EMP_NO is
                            // subtracted, so two matching rows take both amounts off. A TextLine6
                            // of 5000 with one exemption of 1200 becomes 3800. An empty TextLine6
                            // is left unchanged.
                            foreach (DataRow dra in dtr.Rows)
                            {
                                if (dra["EMPCODE"].ToString() == dr["EMP_NO"].ToString())
                                {
                                    if (!String.IsNullOrEmpty(dr["TextLine6"].ToString()))
                                    {
                                        string TextLine6 = dr["TextLine6"].ToString();
                                        // Both values are parsed with decimal.Parse under the
                                        // current culture, and the decimal difference is written
                                        // back into TextLine6.
                                        dr["TextLine6"] = decimal.Parse(TextLine6) - decimal.Parse(dra["TAX_EXEMPT_AMT"].ToString());
                                    }
                                }
                            }
                        }

                        // Years of service are set only for rows with a nonzero TextLine41 (into
                        // YOS1) or a nonzero TextLine51 (into YOS2). Both use the same HIRED_DATE
                        // and TERMINATION_DATE, so when both amounts are nonzero, YOS1 and YOS2
                        // hold the same number.
                        if (Convert.ToDecimal(dr["TextLine41"].ToString()) != 0)
                        {
                            // Both dates are read as trimmed text and parsed with
                            // Convert.ToDateTime before CalculateServiceYear receives them.
                            int service_year = this.CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                            dr["YOS1"] = service_year;
                        }

                        if (Convert.ToDecimal(dr["TextLine51"].ToString()) != 0)
                        {
                            int service_year_kt = this.CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                            dr["YOS2"] = service_year_kt;
                        }
                        //MARK: Spilt Account Number - Start
                        String IncomeTaxAcNo = dr["INCOME_TAX_AC_NO"].ToString();
                        String IncomeTaxNo = dr["INCOME_TAX_NO"].ToString();
                        String NoRujikan = dr["NoRujikan"].ToString();

                        // These flags record whether the first and second characters are letters.
                        // Their four combinations choose how the characters are laid into the
                        // thirteen cells. The same flags are reused for INCOME_TAX_NO below.
                        bool SpltIndex0True = false;
                        bool SpltIndex1True = false;

                        // The value is processed only when non-empty. Removepunctuation and the
                        // removal of spaces run before the letter test, so the characters tested
                        // are the first two left after that cleanup.
                        if (IncomeTaxAcNo != string.Empty && IncomeTaxAcNo != DBNull.Value.ToString())
                        {
                            IncomeTaxAcNo = this.Removepunctuation(IncomeTaxAcNo, false).Replace(" ", "");
                            SpltIndex0True = !string.IsNullOrEmpty(IncomeTaxAcNo) && Char.IsLetter(IncomeTaxAcNo[0]);
                            SpltIndex1True = !string.IsNullOrEmpty(IncomeTaxAcNo) && Char.IsLetter(IncomeTaxAcNo[1]);
                            // Two leading letters: characters go straight into cells 1 to 13, so
                            // SG12345678 gives S, G, 1, 2 and so on. Cells past the string length
                            // are set to empty, and any characters beyond the thirteenth are
                            // dropped.
                            if (SpltIndex0True && SpltIndex1True)
                            {
                                char[] SpltIMMNo = IncomeTaxAcNo.ToCharArray();
                                dr["INCOME_TAX_AC_NO_1"] = SpltIMMNo?.Length > 0 ? SpltIMMNo[0].ToString() : "";
                                dr["INCOME_TAX_AC_NO_2"] = SpltIMMNo?.Length > 1 ? SpltIMMNo[1].ToString() : "";
                                dr["INCOME_TAX_AC_NO_3"] = SpltIMMNo?.Length > 2 ? SpltIMMNo[2].ToString() : "";
                                dr["INCOME_TAX_AC_NO_4"] = SpltIMMNo?.Length > 3 ? SpltIMMNo[3].ToString() : "";
                                dr["INCOME_TAX_AC_NO_5"] = SpltIMMNo?.Length > 4 ? SpltIMMNo[4].ToString() : "";
                                dr["INCOME_TAX_AC_NO_6"] = SpltIMMNo?.Length > 5 ? SpltIMMNo[5].ToString() : "";
                                dr["INCOME_TAX_AC_NO_7"] = SpltIMMNo?.Length > 6 ? SpltIMMNo[6].ToString() : "";
                                dr["INCOME_TAX_AC_NO_8"] = SpltIMMNo?.Length > 7 ? SpltIMMNo[7].ToString() : "";
                                dr["INCOME_TAX_AC_NO_9"] = SpltIMMNo?.Length > 8 ? SpltIMMNo[8].ToString() : "";
                                dr["INCOME_TAX_AC_NO_10"] = SpltIMMNo?.Length > 9 ? SpltIMMNo[9].ToString() : "";
                                dr["INCOME_TAX_AC_NO_11"] = SpltIMMNo?.Length > 10 ? SpltIMMNo[10].ToString() : "";
                                dr["INCOME_TAX_AC_NO_12"] = SpltIMMNo?.Length > 11 ? SpltIMMNo[11].ToString() : "";
                                dr["INCOME_TAX_AC_NO_13"] = SpltIMMNo?.Length > 12 ? SpltIMMNo[12].ToString() : "";
                            }
                            else if (!SpltIndex0True && !SpltIndex1True)
                            {
                                // No leading letter: cells 1 and 2 are blanked and the string
                                // starts in cell 3. For example, 1234567890 fills cells 3 to 12
                                // and leaves cell 13 empty. Only 11 characters fit.
                                char[] SpltIMMNo2 = IncomeTaxAcNo.ToCharArray();
                                dr["INCOME_TAX_AC_NO_1"] = string.Empty;
                                dr["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dr["INCOME_TAX_AC_NO_3"] = SpltIMMNo2?.Length > 0 ? SpltIMMNo2[0].ToString() : "";
                                dr["INCOME_TAX_AC_NO_4"] = SpltIMMNo2?.Length > 1 ? SpltIMMNo2[1].ToString() : "";
                                dr["INCOME_TAX_AC_NO_5"] = SpltIMMNo2?.Length > 2 ? SpltIMMNo2[2].ToString() : "";
                                dr["INCOME_TAX_AC_NO_6"] = SpltIMMNo2?.Length > 3 ? SpltIMMNo2[3].ToString() : "";
                                dr["INCOME_TAX_AC_NO_7"] = SpltIMMNo2?.Length > 4 ? SpltIMMNo2[4].ToString() : "";
                                dr["INCOME_TAX_AC_NO_8"] = SpltIMMNo2?.Length > 5 ? SpltIMMNo2[5].ToString() : "";
                                dr["INCOME_TAX_AC_NO_9"] = SpltIMMNo2?.Length > 6 ? SpltIMMNo2[6].ToString() : "";
                                dr["INCOME_TAX_AC_NO_10"] = SpltIMMNo2?.Length > 7 ? SpltIMMNo2[7].ToString() : "";
                                dr["INCOME_TAX_AC_NO_11"] = SpltIMMNo2?.Length > 8 ? SpltIMMNo2[8].ToString() : "";
                                dr["INCOME_TAX_AC_NO_12"] = SpltIMMNo2?.Length > 9 ? SpltIMMNo2[9].ToString() : "";
                                dr["INCOME_TAX_AC_NO_13"] = SpltIMMNo2?.Length > 10 ? SpltIMMNo2[10].ToString() : "";
                            }
                            else if (SpltIndex0True && !SpltIndex1True)
                            {
                                // One leading letter: it goes to cell 1, cell 2 is blanked, and
                                // the rest starts at cell 3. For example, S12345 gives S, empty,
                                // 1, 2, 3, 4, 5. Up to 12 characters fit.
                                char[] SpltIMMNo3 = IncomeTaxAcNo.ToCharArray();
                                dr["INCOME_TAX_AC_NO_1"] = SpltIMMNo3?.Length > 0 ? SpltIMMNo3[0].ToString() : "";
                                dr["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dr["INCOME_TAX_AC_NO_3"] = SpltIMMNo3?.Length > 1 ? SpltIMMNo3[1].ToString() : "";
                                dr["INCOME_TAX_AC_NO_4"] = SpltIMMNo3?.Length > 2 ? SpltIMMNo3[2].ToString() : "";
                                dr["INCOME_TAX_AC_NO_5"] = SpltIMMNo3?.Length > 3 ? SpltIMMNo3[3].ToString() : "";
                                dr["INCOME_TAX_AC_NO_6"] = SpltIMMNo3?.Length > 4 ? SpltIMMNo3[4].ToString() : "";
                                dr["INCOME_TAX_AC_NO_7"] = SpltIMMNo3?.Length > 5 ? SpltIMMNo3[5].ToString() : "";
                                dr["INCOME_TAX_AC_NO_8"] = SpltIMMNo3?.Length > 6 ? SpltIMMNo3[6].ToString() : "";
                                dr["INCOME_TAX_AC_NO_9"] = SpltIMMNo3?.Length > 7 ? SpltIMMNo3[7].ToString() : "";
                                dr["INCOME_TAX_AC_NO_10"] = SpltIMMNo3?.Length > 8 ? SpltIMMNo3[8].ToString() : "";
                                dr["INCOME_TAX_AC_NO_11"] = SpltIMMNo3?.Length > 9 ? SpltIMMNo3[9].ToString() : "";
                                dr["INCOME_TAX_AC_NO_12"] = SpltIMMNo3?.Length > 10 ? SpltIMMNo3[10].ToString() : "";
                                dr["INCOME_TAX_AC_NO_13"] = SpltIMMNo3?.Length > 11 ? SpltIMMNo3[11].ToString() : "";
                            }
                            else if (!SpltIndex0True && SpltIndex1True)
                            {
                                // A letter in second place only is laid out the same way as the
                                // one-letter case: the first character goes to cell 1, cell 2 is
                                // blank, and cell 3 onward holds the rest. For example, 1A234
                                // gives 1, empty, A, 2, 3, 4.
                                char[] SpltIMMNo4 = IncomeTaxAcNo.ToCharArray();
                                dr["INCOME_TAX_AC_NO_1"] = SpltIMMNo4?.Length > 0 ? SpltIMMNo4[0].ToString() : "";
                                dr["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dr["INCOME_TAX_AC_NO_3"] = SpltIMMNo4?.Length > 1 ? SpltIMMNo4[1].ToString() : "";
                                dr["INCOME_TAX_AC_NO_4"] = SpltIMMNo4?.Length > 2 ? SpltIMMNo4[2].ToString() : "";
                                dr["INCOME_TAX_AC_NO_5"] = SpltIMMNo4?.Length > 3 ? SpltIMMNo4[3].ToString() : "";
                                dr["INCOME_TAX_AC_NO_6"] = SpltIMMNo4?.Length > 4 ? SpltIMMNo4[4].ToString() : "";
                                dr["INCOME_TAX_AC_NO_7"] = SpltIMMNo4?.Length > 5 ? SpltIMMNo4[5].ToString() : "";
                                dr["INCOME_TAX_AC_NO_8"] = SpltIMMNo4?.Length > 6 ? SpltIMMNo4[6].ToString() : "";
                                dr["INCOME_TAX_AC_NO_9"] = SpltIMMNo4?.Length > 7 ? SpltIMMNo4[7].ToString() : "";
                                dr["INCOME_TAX_AC_NO_10"] = SpltIMMNo4?.Length > 8 ? SpltIMMNo4[8].ToString() : "";
                                dr["INCOME_TAX_AC_NO_11"] = SpltIMMNo4?.Length > 9 ? SpltIMMNo4[9].ToString() : "";
                                dr["INCOME_TAX_AC_NO_12"] = SpltIMMNo4?.Length > 10 ? SpltIMMNo4[10].ToString() : "";
                                dr["INCOME_TAX_AC_NO_13"] = SpltIMMNo4?.Length > 11 ? SpltIMMNo4[11].ToString() : "";
                            }
                        }
                        // INCOME_TAX_NO gets the same cleanup and the same four layouts into
                        // INCOME_TAX_NO_1 to INCOME_TAX_NO_13. Both flags are recomputed inside
                        // this block, so the values left over from the account number do not steer
                        // it.
                        if (IncomeTaxNo != string.Empty && IncomeTaxNo != DBNull.Value.ToString())
                        {
                            IncomeTaxNo = this.Removepunctuation(IncomeTaxNo, false).Replace(" ", "");
                            SpltIndex0True = !string.IsNullOrEmpty(IncomeTaxNo) && Char.IsLetter(IncomeTaxNo[0]);
                            SpltIndex1True = !string.IsNullOrEmpty(IncomeTaxNo) && Char.IsLetter(IncomeTaxNo[1]);
                            if (SpltIndex0True && SpltIndex1True)
                            {

                                char[] SpltIMMNo5 = IncomeTaxNo.ToCharArray();
                                dr["INCOME_TAX_NO_1"] = SpltIMMNo5?.Length > 0 ? SpltIMMNo5[0].ToString() : "";
                                dr["INCOME_TAX_NO_2"] = SpltIMMNo5?.Length > 1 ? SpltIMMNo5[1].ToString() : "";
                                dr["INCOME_TAX_NO_3"] = SpltIMMNo5?.Length > 2 ? SpltIMMNo5[2].ToString() : "";
                                dr["INCOME_TAX_NO_4"] = SpltIMMNo5?.Length > 3 ? SpltIMMNo5[3].ToString() : "";
                                dr["INCOME_TAX_NO_5"] = SpltIMMNo5?.Length > 4 ? SpltIMMNo5[4].ToString() : "";
                                dr["INCOME_TAX_NO_6"] = SpltIMMNo5?.Length > 5 ? SpltIMMNo5[5].ToString() : "";
                                dr["INCOME_TAX_NO_7"] = SpltIMMNo5?.Length > 6 ? SpltIMMNo5[6].ToString() : "";
                                dr["INCOME_TAX_NO_8"] = SpltIMMNo5?.Length > 7 ? SpltIMMNo5[7].ToString() : "";
                                dr["INCOME_TAX_NO_9"] = SpltIMMNo5?.Length > 8 ? SpltIMMNo5[8].ToString() : "";
                                dr["INCOME_TAX_NO_10"] = SpltIMMNo5?.Length > 9 ? SpltIMMNo5[9].ToString() : "";
                                dr["INCOME_TAX_NO_11"] = SpltIMMNo5?.Length > 10 ? SpltIMMNo5[10].ToString() : "";
                                dr["INCOME_TAX_NO_12"] = SpltIMMNo5?.Length > 11 ? SpltIMMNo5[11].ToString() : "";
                                dr["INCOME_TAX_NO_13"] = SpltIMMNo5?.Length > 12 ? SpltIMMNo5[12].ToString() : "";
                            }
                            else if (!SpltIndex0True && !SpltIndex1True)
                            {
                                // As with the account number, having no leading letter shifts the
                                // whole string two cells to the right.
                                char[] SpltIMMNo6 = IncomeTaxNo.ToCharArray();
                                dr["INCOME_TAX_NO_1"] = string.Empty;
                                dr["INCOME_TAX_NO_2"] = string.Empty;
                                dr["INCOME_TAX_NO_3"] = SpltIMMNo6?.Length > 0 ? SpltIMMNo6[0].ToString() : "";
                                dr["INCOME_TAX_NO_4"] = SpltIMMNo6?.Length > 1 ? SpltIMMNo6[1].ToString() : "";
                                dr["INCOME_TAX_NO_5"] = SpltIMMNo6?.Length > 2 ? SpltIMMNo6[2].ToString() : "";
                                dr["INCOME_TAX_NO_6"] = SpltIMMNo6?.Length > 3 ? SpltIMMNo6[3].ToString() : "";
                                dr["INCOME_TAX_NO_7"] = SpltIMMNo6?.Length > 4 ? SpltIMMNo6[4].ToString() : "";
                                dr["INCOME_TAX_NO_8"] = SpltIMMNo6?.Length > 5 ? SpltIMMNo6[5].ToString() : "";
                                dr["INCOME_TAX_NO_9"] = SpltIMMNo6?.Length > 6 ? SpltIMMNo6[6].ToString() : "";
                                dr["INCOME_TAX_NO_10"] = SpltIMMNo6?.Length > 7 ? SpltIMMNo6[7].ToString() : "";
                                dr["INCOME_TAX_NO_11"] = SpltIMMNo6?.Length > 8 ? SpltIMMNo6[8].ToString() : "";
                                dr["INCOME_TAX_NO_12"] = SpltIMMNo6?.Length > 9 ? SpltIMMNo6[9].ToString() : "";
                                dr["INCOME_TAX_NO_13"] = SpltIMMNo6?.Length > 10 ? SpltIMMNo6[10].ToString() : "";
                            }
                            else if (SpltIndex0True && !SpltIndex1True)
                            {
                                char[] SpltIMMNo7 = IncomeTaxNo.ToCharArray();
                                dr["INCOME_TAX_NO_1"] = SpltIMMNo7?.Length > 0 ? SpltIMMNo7[0].ToString() : "";
                                dr["INCOME_TAX_NO_2"] = string.Empty;
                                dr["INCOME_TAX_NO_3"] = SpltIMMNo7?.Length > 1 ? SpltIMMNo7[1].ToString() : "";
                                dr["INCOME_TAX_NO_4"] = SpltIMMNo7?.Length > 2 ? SpltIMMNo7[2].ToString() : "";
                                dr["INCOME_TAX_NO_5"] = SpltIMMNo7?.Length > 3 ? SpltIMMNo7[3].ToString() : "";
                                dr["INCOME_TAX_NO_6"] = SpltIMMNo7?.Length > 4 ? SpltIMMNo7[4].ToString() : "";
                                dr["INCOME_TAX_NO_7"] = SpltIMMNo7?.Length > 5 ? SpltIMMNo7[5].ToString() : "";
                                dr["INCOME_TAX_NO_8"] = SpltIMMNo7?.Length > 6 ? SpltIMMNo7[6].ToString() : "";
                                dr["INCOME_TAX_NO_9"] = SpltIMMNo7?.Length > 7 ? SpltIMMNo7[7].ToString() : "";
                                dr["INCOME_TAX_NO_10"] = SpltIMMNo7?.Length > 8 ? SpltIMMNo7[8].ToString() : "";
                                dr["INCOME_TAX_NO_11"] = SpltIMMNo7?.Length > 9 ? SpltIMMNo7[9].ToString() : "";
                                dr["INCOME_TAX_NO_12"] = SpltIMMNo7?.Length > 10 ? SpltIMMNo7[10].ToString() : "";
                                dr["INCOME_TAX_NO_13"] = SpltIMMNo7?.Length > 11 ? SpltIMMNo7[11].ToString() : "";
                            }
                            else if (!SpltIndex0True && SpltIndex1True)
                            {
                                char[] SpltIMMNo8 = IncomeTaxNo.ToCharArray();
                                dr["INCOME_TAX_NO_1"] = SpltIMMNo8?.Length > 0 ? SpltIMMNo8[0].ToString() : "";
                                dr["INCOME_TAX_NO_2"] = string.Empty;
                                dr["INCOME_TAX_NO_3"] = SpltIMMNo8?.Length > 1 ? SpltIMMNo8[1].ToString() : "";
                                dr["INCOME_TAX_NO_4"] = SpltIMMNo8?.Length > 2 ? SpltIMMNo8[2].ToString() : "";
                                dr["INCOME_TAX_NO_5"] = SpltIMMNo8?.Length > 3 ? SpltIMMNo8[3].ToString() : "";
                                dr["INCOME_TAX_NO_6"] = SpltIMMNo8?.Length > 4 ? SpltIMMNo8[4].ToString() : "";
                                dr["INCOME_TAX_NO_7"] = SpltIMMNo8?.Length > 5 ? SpltIMMNo8[5].ToString() : "";
                                dr["INCOME_TAX_NO_8"] = SpltIMMNo8?.Length > 6 ? SpltIMMNo8[6].ToString() : "";
                                dr["INCOME_TAX_NO_9"] = SpltIMMNo8?.Length > 7 ? SpltIMMNo8[7].ToString() : "";
                                dr["INCOME_TAX_NO_10"] = SpltIMMNo8?.Length > 8 ? SpltIMMNo8[8].ToString() : "";
                                dr["INCOME_TAX_NO_11"] = SpltIMMNo8?.Length > 9 ? SpltIMMNo8[9].ToString() : "";
                                dr["INCOME_TAX_NO_12"] = SpltIMMNo8?.Length > 10 ? SpltIMMNo8[10].ToString() : "";
                                dr["INCOME_TAX_NO_13"] = SpltIMMNo8?.Length > 11 ? SpltIMMNo8[11].ToString() : "";
                            }
                        }
                        if (NoRujikan != string.Empty && NoRujikan != DBNull.Value.ToString())
                        {
                            // NoRujikan has no letter check. After the same cleanup, its
                            // characters fill NoRujikan1 to NoRujikan12 in order, so characters
                            // from the thirteenth onward are dropped and a shorter value leaves
                            // the trailing cells empty.
                            NoRujikan = this.Removepunctuation(NoRujikan, false).Replace(" ", "");
                            char[] SpltIMMNo1 = NoRujikan.ToCharArray();
                            dr["NoRujikan1"] = SpltIMMNo1?.Length > 0 ? SpltIMMNo1[0].ToString() : "";
                            dr["NoRujikan2"] = SpltIMMNo1?.Length > 1 ? SpltIMMNo1[1].ToString() : "";
                            dr["NoRujikan3"] = SpltIMMNo1?.Length > 2 ? SpltIMMNo1[2].ToString() : "";
                            dr["NoRujikan4"] = SpltIMMNo1?.Length > 3 ? SpltIMMNo1[3].ToString() : "";
                            dr["NoRujikan5"] = SpltIMMNo1?.Length > 4 ? SpltIMMNo1[4].ToString() : "";
                            dr["NoRujikan6"] = SpltIMMNo1?.Length > 5 ? SpltIMMNo1[5].ToString() : "";
                            dr["NoRujikan7"] = SpltIMMNo1?.Length > 6 ? SpltIMMNo1[6].ToString() : "";
                            dr["NoRujikan8"] = SpltIMMNo1?.Length > 7 ? SpltIMMNo1[7].ToString() : "";
                            dr["NoRujikan9"] = SpltIMMNo1?.Length > 8 ? SpltIMMNo1[8].ToString() : "";
                            dr["NoRujikan10"] = SpltIMMNo1?.Length > 9 ? SpltIMMNo1[9].ToString() : "";
                            dr["NoRujikan11"] = SpltIMMNo1?.Length > 10 ? SpltIMMNo1[10].ToString() : "";
                            dr["NoRujikan12"] = SpltIMMNo1?.Length > 11 ? SpltIMMNo1[11].ToString() : "";

                        }
                        //MARK: Spilt Account Number - End
                    }
                }

                //Transtype data only
                StatutoryDAL statutoryDAL = new StatutoryDAL();
                // Statutory rows are fetched whether or not any employee rows were found, and
                // their split cells are written into columns that must already exist in this
                // result.
                DataTable hri = statutoryDAL.GetByTransType(this.dbConnect, param);
                if (!String.IsNullOrEmpty(this.dbConnect.ErrMsg))
                {
                    throw new Exception(this.dbConnect.ErrMsg);
                }
                if (hri.Rows.Count > 0)
                {
                    foreach (DataRow dr in hri.Rows)
                    {
                        String TransValue = dr["TRANSVALUE"].ToString();
                        bool SpltIndex0True = false;
                        // TRANSVALUE is cleaned, a single leading letter is dropped, and the rest
                        // is left-padded with zeros to ten characters. Unlike the identifiers
                        // above, spaces are not removed here. For example, A12345 becomes 12345
                        // and then 0000012345, giving TRANSVALUE1 to TRANSVALUE10 as 0, 0, 0, 0,
                        // 0, 1, 2, 3, 4, 5.
                        if (TransValue != string.Empty && TransValue != DBNull.Value.ToString())
                        {
                            TransValue = this.Removepunctuation(TransValue, false);
                            // Only the first character is tested, so AB123 loses A but keeps B.
                            SpltIndex0True = !string.IsNullOrEmpty(TransValue) && Char.IsLetter(TransValue[0]);
                            if (SpltIndex0True)
                            {
                                TransValue = TransValue.Substring(1);
                            }
                            // Values already ten characters or longer are not padded or cut, and
                            // only their first ten characters reach the cells.
                            if (TransValue.Length < 10)
                            {
                                TransValue = TransValue.PadLeft(10,'0');
                            }
                            char[] TransValueXXX = TransValue.ToCharArray();
                            dr["TRANSVALUE1"] = TransValueXXX?.Length > 0 ? TransValueXXX[0].ToString() : "";
                            dr["TRANSVALUE2"] = TransValueXXX?.Length > 1 ? TransValueXXX[1].ToString() : "";
                            dr["TRANSVALUE3"] = TransValueXXX?.Length > 2 ? TransValueXXX[2].ToString() : "";
                            dr["TRANSVALUE4"] = TransValueXXX?.Length > 3 ? TransValueXXX[3].ToString() : "";
                            dr["TRANSVALUE5"] = TransValueXXX?.Length > 4 ? TransValueXXX[4].ToString() : "";
                            dr["TRANSVALUE6"] = TransValueXXX?.Length > 5 ? TransValueXXX[5].ToString() : "";
                            dr["TRANSVALUE7"] = TransValueXXX?.Length > 6 ? TransValueXXX[6].ToString() : "";
                            dr["TRANSVALUE8"] = TransValueXXX?.Length > 7 ? TransValueXXX[7].ToString() : "";
                            dr["TRANSVALUE9"] = TransValueXXX?.Length > 8 ? TransValueXXX[8].ToString() : "";
                            dr["TRANSVALUE10"] = TransValueXXX?.Length > 9 ? TransValueXXX[9].ToString() : "";
                        }
                    }
                }

                //LHDN DATA
                DataTable dtc = lhdnDAL.Get_EMPCP22A_Report(this.dbConnect, param);
                if (!String.IsNullOrEmpty(this.dbConnect.ErrMsg))
                {
                    throw new Exception(this.dbConnect.ErrMsg);
                }
                // The table names set here and below are the names under which the returned
                // DataSet exposes each table.
                dtc.TableName = "REPORT_EMP_CP22A";

                //yearlyincome
                DataTable dtz = lhdnDAL.Get_EMPCP22AC(this.dbConnect, param);
                if (!String.IsNullOrEmpty(this.dbConnect.ErrMsg))
                {
                    throw new Exception(this.dbConnect.ErrMsg);
                }

                int RowNo_Grp = 0;
                if (dtz != null)
                {
                    dtz.Columns.Add("RowID", typeof(Int32));
                    // RowID numbers each employee's rows 1, 2, 3 in table order and restarts
                    // whenever EMP_NO differs from the previous row's. For example, EMP_NO values
                    // A, A, B give 1, 2, 1. Rows of one employee that are not adjacent start a
                    // fresh count, so the numbering depends on the query returning them grouped.
                    for (int index = 0; index < dtz.Rows.Count; index++)
                    {
                        DataRow dr = dtz.Rows[index];
                        if (index == 0)
                        {
                            dr["RowID"] = RowNo_Grp + 1;
                        }
                        else
                        {
                            if (dr["EMP_NO"].ToString() == dtz.Rows[index - 1]["EMP_NO"].ToString())
                            {
                                // The counter is incremented before use, so the second row of a
                                // run gets 2 and the third gets 3.
                                dr["RowID"] = ++RowNo_Grp + 1;
                            }
                            else
                            {
                                RowNo_Grp = 0;
                                dr["RowID"] = RowNo_Grp + 1;
                            }
                        }
                        
                    }

                    // Each REPORT_EMP_CP22A employee with no yearly-income row, compared by
                    // upper-cased and trimmed EMP_NO, gets one placeholder row with RowNo 1, the
                    // Year from param and empty income fields. Each check scans all of dtz,
                    // including placeholders just added, so an EMP_NO repeated in dtc gets only
                    // one placeholder. These rows are added after the numbering loop, so their
                    // RowID stays empty.
                    foreach (DataRow dr in dtc.Rows)
                    {
                        bool DtzExist = dtz.Select().ToList().Exists(row => row["EMP_NO"].ToString().ToUpper().Trim() == dr["EMP_NO"].ToString().ToUpper().Trim());
                        if (DtzExist == false)
                        {
                            DataRow newdr = dtz.NewRow();
                            newdr["RowNo"] = 1;
                            newdr["EMP_NO"] = dr["EMP_NO"].ToString();
                            newdr["YEAR"] = param["Year"].ToString();
                            newdr["INCOME_TYPE"] = string.Empty;
                            newdr["INCOME_YEAR"] = string.Empty;
                            newdr["HideWage"] = string.Empty;
                            dtz.Rows.Add(newdr);
                        }
                    }
                }
                else
                {
                    foreach (DataRow dr in dtc.Rows)
                    {
                        DataRow newdr = dtz.NewRow();
                        newdr["RowNo"] = 1;
                        newdr["EMP_NO"] = dr["EMP_NO"].ToString();
                        newdr["YEAR"] = "2022";
                        newdr["INCOME_TYPE"] = string.Empty;
                        newdr["INCOME_YEAR"] = string.Empty;
                        newdr["INCOME_TOTAL"] = string.Empty;
                        newdr["CONTRIBUTION"] = string.Empty;
                        newdr["HideWage"] = string.Empty;
                        dtz.Rows.Add(newdr);
                    }
                }
                dtz.TableName = "REPORT_EMP_CP22AC";

                // The employee table is exposed as Report and the statutory table as Statutory.
                // The address table keeps whatever name it came back with.
                dtb.TableName = "Report";
                hri.TableName = "Statutory";
                dataSet.Tables.Add(dth);
                dataSet.Tables.Add(hri);
                dataSet.Tables.Add(dtb);
                dataSet.Tables.Add(dtc);
                dataSet.Tables.Add(dtz);

                // Dispose on a DataTable does not clear its rows, so the tables attached above
                // still carry their data in the returned DataSet.
                dtb.Dispose();
                hri.Dispose();
                dth.Dispose();
                // The connection is closed only after every table is built, since each query above
                // runs on it.
                this.dbConnect.CloseConnection();
                return dataSet;
            }
            catch
            {
                // The connection is closed on any failure, including the exceptions raised from
                // ErrMsg above. The bare throw rethrows the same exception with its original stack
                // trace.
                this.dbConnect.CloseConnection();
                throw;
            }
        }//GetCP22A();
        #endregion
    }
}
