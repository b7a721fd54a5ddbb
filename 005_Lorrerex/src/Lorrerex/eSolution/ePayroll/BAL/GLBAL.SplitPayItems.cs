/*
 * Moves bank-transaction amounts out of the credit rows of a GL posting DataTable and into new
 * rows. For each cash or cheque allowance code, a header lookup gives the credit account.
 * DataTable.Select then finds the matching credit rows ('C' rows on that GLCode). The bank
 * transactions are totalled per employee, per cost-centre share or in full, subtracted from
 * ShowCredit, and written into a clone of the source row; a source row left at exactly zero is
 * deleted. The GL code picks the variant: APBS, KDF, CBM, OMD, STRACO and UCT in SplitPayItems;
 * TSA_SAP, TSA_DIS and WICA in SplitBankPaymentRecord; UEMS in
 * SplitPayItemsExcludeNegativeNettPay, which also nets out negative net pay. All three change dt
 * in place and read the class members CHEQ_ACC, COMMAPList and nDBnum.
 */
using Renci.SshNet;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Lorrerex.eSolution.ePayroll;
using ObjectLayer;
using DataAccess;
using Lorrerex.Misc;
using Lorrerex.Misc2;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL:BaseBAL,EpayrollServiceLibrary.IGLBAL
    {

        #region "Private methods and Functions"

        /// <summary>
        /// Splits the credit rows that match each allowance code's credit account; the new rows are
        /// gathered in dr and added to dt only after every code is processed. Nothing happens when
        /// dt is null or empty or allowCodes is null. ShowCredit must hold decimal values, since it
        /// is unboxed with a direct cast, and glObj.Category must be non-null because it is
        /// trimmed.
        /// </summary>
        private void SplitPayItems(List<string> allowCodes, ref DataTable dt, Period period, Cycle cycle, string empInList, GL glObj, Query query, AccessToken accessToken,Lorrerex.DbUtil.DbConnect dbConn)
        {
            int intonly = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                GlheadernewDAL oGlheadernewDAL = new GlheadernewDAL();
                BankTrxDAL oBankTrxDAL = new BankTrxDAL();
                
                
                if (allowCodes != null)
                {
                    // Clones made by dt.NewRow stay detached until the final loop, so the
                    // dt.Select calls for later allowance codes and rows never match them.
                    List<DataRow> dr = new List<DataRow>();

                    

                    foreach (string allowCode in allowCodes)
                    {
                        // The header key pairs the report's category with one allowance code, such
                        // as the category with "CHEQ".
                        GL objgl = new GL()
                        {
                            Category = glObj.Category.Trim(),
                            Allow_Code = allowCode.Trim()
                        };

                        // Only the first header row is read; a code whose header is missing or has
                        // a blank CR_ACCOUNT is skipped.
                        DataTable dtHeader = oGlheadernewDAL.GLHeaderNew_GetByCategoryAllow_Code(objgl, dbConn);
                        if (dtHeader != null && dtHeader.Rows.Count > 0 && dtHeader.Rows[0]["CR_ACCOUNT"].ToString().Trim() != String.Empty)
                        {
                            DataRow[] drRows = null;
                            string LineDesc = string.Empty;
                            // With GL lines, a credit row must also carry the trimmed description
                            // of the header's DRLineID as LineDesc, so only that line's rows are
                            // split.
                            if (glObj.HasGLLine)
                            {
                                LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'");
                            }
                            else
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "'");

                            // When no credit row matches, this allowance code adds nothing and no
                            // bank transactions are loaded.
                            if (drRows != null && drRows.Count() > 0)
                            {
                              
                                // UCT only stores the cash/cheque total in the totalCashCheqAmt
                                // member. The APBS test below is a separate if, so UCT then also
                                // runs the general branch at the bottom.
                                if (glObj.CODE == "UCT")
                                {
                                    DataTable objDT = new DataTable();
                                    objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, empInList, nDBnum,false);
                                    totalCashCheqAmt = objDT.Compute("Sum(TRAN_AMT)", "");
                                }
                                #region "APBS GL Special Handling"
                                // APBS takes money from drRows[0] alone, adding one new row for
                                // each employee in empInList whose transactions total something
                                // other than "0".
                                if (glObj.CODE == "APBS")
                                {
                                    DataTable objDT = new DataTable();
                                    objDT = oBankTrxDAL.LoadBankTrxByAccNoByEMPNameAndTerminationDate(allowCode.Trim(), period, cycle, empInList, nDBnum);
                                    if (objDT != null && objDT.Rows.Count > 0)
                                    {
                                        // Each comma-separated entry of empInList is placed as-is
                                        // in the Select filter, so every entry must already be a
                                        // valid filter literal for EMP_NO.
                                        List<string> xx = empInList.Split(',').ToList();
                                        foreach (string emp in xx)
                                        {
                                            DataRow[] drSelectEmp = objDT.Select("EMP_NO=" + emp);
                                            if (drSelectEmp != null && drSelectEmp.Count() > 0)
                                            {
                                                DataTable dt2 = drSelectEmp.CopyToDataTable();
                                                // Compute returns DBNull when it sums no rows, and
                                                // DBNull's ToString is empty; the test below skips
                                                // that case and a total of "0".
                                                object TotalTranAmt = dt2.Compute("Sum(TRAN_AMT)", "");
                                                if (!string.IsNullOrEmpty(TotalTranAmt.ToString()) && TotalTranAmt.ToString() != "0")
                                                {
                                                    // Example: ShowCredit 1000 and an employee total of
                                                    // 250 leave 750 on the source row and give a new row
                                                    // of 250.
                                                    drRows[0]["ShowCredit"] = (decimal)drRows[0]["ShowCredit"] - decimal.Parse(TotalTranAmt.ToString());
                                                    DataRow dr1 = dt.NewRow();
                                                    // The clone starts as a full copy of the source row,
                                                    // so every column not overwritten below keeps the
                                                    // source row's value.
                                                    dr1.ItemArray = drRows[0].ItemArray.Clone() as object[];
                                                    string COMPANY = "";
                                                    // Each COMMAPList entry is split on ':'. When its
                                                    // first part equals the employee's COMPANY, the
                                                    // second part becomes the prefix; the last match
                                                    // wins, and the prefix stays empty when nothing
                                                    // matches. For example, "X:Y" with COMPANY X gives
                                                    // "Y." followed by CHEQ_ACC. A matching entry
                                                    // without ':' throws, since yy[1] is read.
                                                    foreach (string obj in COMMAPList)
                                                    {
                                                        List<string> yy = obj.Split(':').ToList();
                                                        if (drSelectEmp[0]["COMPANY"].ToString().Trim() == yy[0].ToString().Trim())
                                                            COMPANY = yy[1].ToString().Trim();
                                                    }
                                                    // The new row is booked to the CHEQ_ACC code under
                                                    // the mapped company prefix, instead of the header's
                                                    // credit account.
                                                    dr1["GL_Account"] = COMPANY + "." + CHEQ_ACC.ToString().Trim();
                                                    dr1["ShowCredit"] = decimal.Parse(TotalTranAmt.ToString());
                                                    dr1["GLCode"] = CHEQ_ACC.ToString().Trim();
                                                    dr1["GL_Account"] = COMPANY + "." + CHEQ_ACC.ToString().Trim();
                                                    dr1["CO4MovementType_Channel"] = "808";
                                                        GLCodeDAL oGLCodeDAL = new GLCodeDAL();
                                                        glObj.GLCODE = CHEQ_ACC.ToString().Trim();
                                                        // Load_GL_CODE_ByID reads glObj.GLCODE, which is set
                                                        // to CHEQ_ACC just above and stays set afterwards;
                                                        // if no code is found, GLCodeDesc is left empty.
                                                        DataTable dtGL = oGLCodeDAL.Load_GL_CODE_ByID(glObj, nDBnum);
                                                        dr1["GLCodeDesc"] = dtGL.Rows.Count > 0 ? dtGL.Rows[0]["DESC"].ToString().Trim() : "";
                                                        if (glObj.HasGLLine)
                                                        {
                                                            // The clone takes the description of the header's
                                                            // CRLineID, while the source row was matched on the
                                                            // DRLineID description.
                                                            string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                                            dr1["LineDesc"] = LineDesc1.Trim();
                                                        }
                                                        // CHEQ and CASH build the same REMARK: category and
                                                        // employee name joined by underscores, plus the
                                                        // termination date as "dd MMM yyyy" when one is
                                                        // present. Any other allowance code keeps the REMARK
                                                        // copied from the source row.
                                                        if (allowCode.Trim() == "CHEQ")
                                                        {
                                                            if (drSelectEmp[0]["TERMINATION_DATE"].ToString().Trim() != string.Empty)
                                                                dr1["REMARK"] = drSelectEmp[0]["CATEGORY"].ToString().Trim() + "_" + drSelectEmp[0]["EMP_NAME"].ToString().Trim() + "_" + Convert.ToDateTime(drSelectEmp[0]["TERMINATION_DATE"].ToString()).ToString("dd MMM yyyy");
                                                            else
                                                                dr1["REMARK"] = drSelectEmp[0]["CATEGORY"].ToString().Trim() + "_" + drSelectEmp[0]["EMP_NAME"].ToString().Trim();
                                                        }
                                                        else if (allowCode.Trim() == "CASH")
                                                        {
                                                            if (drSelectEmp[0]["TERMINATION_DATE"].ToString().Trim() != string.Empty)
                                                                dr1["REMARK"] = drSelectEmp[0]["CATEGORY"].ToString().Trim() + "_" + drSelectEmp[0]["EMP_NAME"].ToString().Trim() + "_" + Convert.ToDateTime(drSelectEmp[0]["TERMINATION_DATE"].ToString()).ToString("dd MMM yyyy");
                                                            else
                                                                dr1["REMARK"] = drSelectEmp[0]["CATEGORY"].ToString().Trim() + "_" + drSelectEmp[0]["EMP_NAME"].ToString().Trim();
                                                        }
                                                    dr.Add(dr1);
                                                }
                                            }
                                        }
                                        // drRows[0] is tested once, after every employee. If its
                                        // credit is then exactly zero it is deleted.
                                        decimal creditValue = (decimal)drRows[0]["ShowCredit"];
                                        if (creditValue == 0)
                                            drRows[0].Delete();
                                    }
                                }
                                #endregion
                                #region "KDF GL Special Handling"
                                else if (glObj.CODE == "KDF" && !glObj.IsCustomGLReport)
                                {
                                    // KDF splits each bank transaction across the employee's cost
                                    // centres by D_PERCENT and takes each share from the credit
                                    // rows of that cost centre.
                                    CostctrDAL oCostctrDAL = new CostctrDAL();
                                    DataTable objDT = new DataTable();
                                    objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, empInList, nDBnum,false);
                                    if (objDT != null && objDT.Rows.Count > 0)
                                    {
                                        foreach (DataRow drBank in objDT.Rows)
                                        {
                                            // dt2 holds the employee's cost-centre rows for the
                                            // period; each row has a MAPCODE and a D_PERCENT.
                                            DataTable dt2 = oCostctrDAL.GetCOSTCTR_WithMapcode(new Employee { No = drBank["EMP_NO"].ToString().Trim() }, period, nDBnum);
                                            int intonlytime = 0;
                                            int intcounttime = dt2.Rows.Count;
                                            // totalPercent adds up the rounded amounts already
                                            // handed out, not percentages.
                                            decimal totalPercent;
                                            totalPercent = 0;
                                            decimal currentBankAmt = decimal.Parse(drBank["TRAN_AMT"].ToString().Trim());
                                            decimal calBankAmt;
                                            calBankAmt = 0;
                                            foreach (DataRow dtRow in dt2.Rows)
                                            {
                                                intonlytime++;
                                                decimal percent = decimal.Parse(dtRow["D_PERCENT"].ToString().Trim());
                                                // Every cost centre but the last gets its percentage
                                                // of TRAN_AMT, rounded to two places away from zero;
                                                // the last gets what remains, so the shares add up
                                                // to TRAN_AMT exactly. Example: 10.00 split
                                                // 33.33/33.33/33.34 gives 3.33, 3.33 and 10.00 -
                                                // 6.66 = 3.34. With one cost centre the whole amount
                                                // goes to it, and with none the transaction is not
                                                // split.
                                                if (intonlytime != intcounttime)
                                                {
                                                    calBankAmt = Math.Round((percent / 100) * currentBankAmt, 2, MidpointRounding.AwayFromZero);
                                                    totalPercent += calBankAmt;
                                                }
                                                else
                                                {
                                                    calBankAmt = currentBankAmt - totalPercent;
                                                }
                                                // With GL lines, the match narrows to the cost
                                                // centre's MAPCODE and the DRLineID description.
                                                // Without them, every credit row on the account
                                                // matches, whatever its cost centre.
                                                if (glObj.HasGLLine)
                                                {
                                                    LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                                    drRows = dt.Select("Debit_Credit='C' AND COST_CENTRE_MAPCODE ='" + dtRow["MAPCODE"].ToString().Trim() + "'  AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'");
                                                }
                                                else
                                                    drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "'");
                                                // The share is taken from every matching row, and
                                                // each of those rows gets its own clone carrying
                                                // calBankAmt.
                                                foreach (DataRow dtRow1 in drRows)
                                                {
                                                    dtRow1["ShowCredit"] = (decimal)dtRow1["ShowCredit"] - calBankAmt;

                                                    DataRow dr1 = dt.NewRow();
                                                    dr1.ItemArray = dtRow1.ItemArray.Clone() as object[];
                                                    dr1["ShowCredit"] = calBankAmt;
                                                    if (glObj.HasGLLine)
                                                    {
                                                        string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                                        dr1["LineDesc"] = LineDesc1.Trim();
                                                    }
                                                    // CUSTOM_LINE_DESCRIPTION joins the period end
                                                    // month, formatted "MMMyy", a space and the source
                                                    // row's LineDesc.
                                                    dr1["CUSTOM_LINE_DESCRIPTION"] = period.EndDate.ToString("MMMyy").Trim() + " " + dtRow1["LineDesc"].ToString().Trim();
                                                    dr.Add(dr1);
                                                    // A source row reaching exactly zero is deleted.
                                                    // DataTable.Select leaves deleted rows out, so later
                                                    // shares and transactions no longer find it.
                                                    decimal creditValue = (decimal)dtRow1["ShowCredit"];
                                                    if (creditValue == 0)
                                                        dtRow1.Delete();
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion                              
                                else
                                {
  
                                    // The general branch loads bank transactions for each matching
                                    // credit row in turn and takes their total from that row.
                                    foreach (DataRow dtRow in drRows)
                                    {
                                        DataTable objDT = new DataTable();
                                        // CBM limits the employees to those that PHtrx lists for
                                        // the row's DEPARTMENT and glObj.COMPANY in this period
                                        // and cycle; OMD below does the same with COSTCENTER and
                                        // the row's COST_CENTRE.
                                        if (glObj.CODE == "CBM")
                                        {
                                            PHtrxDAL oPHtrxDAL = new PHtrxDAL();
                                           List<string> oFilters = new List<string>() { " AND DEPARTMENT = '" + dtRow["DEPARTMENT"].ToString().Trim() + "' ",
                                                 " AND COMPANY = '" + (!string.IsNullOrEmpty(glObj.COMPANY) ? glObj.COMPANY.Trim(): "") + "'" };
                                            // empInList becomes an extra filter only when the
                                            // query carries a UQuery or XQuery. Both must be
                                            // non-null, since Trim is called on each.
                                            if (!string.IsNullOrEmpty(query.UQuery.Trim()) || !string.IsNullOrEmpty(query.XQuery.Trim()))
                                                oFilters.Add(" AND EMPCODE IN (" + empInList + ") ");
                                            DataTable fillterEmp = oPHtrxDAL.GetColumnValue(period.Value, cycle.sCycle, "EMPCODE", oFilters, "", dbConn);
                                            string strEmployees = string.Empty;
                                            // When PHtrx returns nothing or no rows, strEmployees
                                            // stays empty and is passed as the employee list to
                                            // the bank transaction load.
                                            if (fillterEmp != null)
                                            {
                                                string strTemp = string.Empty;
                                                foreach (DataRow drRow in fillterEmp.Rows)
                                                    strTemp += "'" + drRow["EMPCODE"].ToString().Trim() + "', ";
                                                if (fillterEmp.Rows.Count > 0)
                                                {
                                                    strTemp += strTemp.Substring(0, strTemp.Length - 2);
                                                    strEmployees = strTemp;
                                                }

                                            }
                                            objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, strEmployees, nDBnum, false);
                                        }
                                        else if (glObj.CODE == "OMD")
                                        {
                                            PHtrxDAL oPHtrxDAL = new PHtrxDAL();
                                            List<string> oFilters = new List<string>() { " AND COSTCENTER = '" + dtRow["COST_CENTRE"].ToString().Trim() + "' ",
                                                 " AND COMPANY = '" + (!string.IsNullOrEmpty(glObj.COMPANY) ? glObj.COMPANY.Trim(): "") + "'" };
                                            if (!string.IsNullOrEmpty(query.UQuery.Trim()) || !string.IsNullOrEmpty(query.XQuery.Trim()))
                                                oFilters.Add(" AND EMPCODE IN (" + empInList + ") ");
                                            DataTable fillterEmp = oPHtrxDAL.GetColumnValue(period.Value, cycle.sCycle, "EMPCODE", oFilters, "", dbConn);
                                            string strEmployees = string.Empty;
                                            if (fillterEmp != null)
                                            {
                                                string strTemp = string.Empty;
                                                foreach (DataRow drRow in fillterEmp.Rows)
                                                    strTemp += "'" + drRow["EMPCODE"].ToString().Trim() + "', ";
                                                if (fillterEmp.Rows.Count > 0)
                                                {
                                                    strTemp += strTemp.Substring(0, strTemp.Length - 2);
                                                    strEmployees = strTemp;
                                                }

                                            }
                                            objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, strEmployees, nDBnum, false);
                                        }
                                        else
                                            objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, empInList, nDBnum,false);
                                        if (objDT != null && objDT.Rows.Count > 0)
                                        {
                                            // OMD goes through empInList one employee at a time
                                            // and picks that employee's rows from the transactions
                                            // loaded above.
                                            if (glObj.CODE == "OMD")
                                            {
                                                List<string> xx = empInList.Split(',').ToList();
                                                foreach (string emp in xx)
                                                {
                                                    DataRow[] drSelectEmp = objDT.Select("EMP_NO=" + emp);
                                                    if (drSelectEmp != null && drSelectEmp.Count() > 0)
                                                    {
                                                        DataTable dt2 = drSelectEmp.CopyToDataTable();
                                                        object TotalTranAmt = dt2.Compute("Sum(TRAN_AMT)", "");
                                                        if (!string.IsNullOrEmpty(TotalTranAmt.ToString()) && TotalTranAmt.ToString() != "0")
                                                        {
                                                            // dtRow's ShowCredit falls by each employee's total
                                                            // in turn. The zero test below runs only once, after
                                                            // the last employee.
                                                            dtRow["ShowCredit"] = (decimal)dtRow["ShowCredit"] - decimal.Parse(TotalTranAmt.ToString());
                                                            DataRow dr1 = dt.NewRow();
                                                            dr1.ItemArray = dtRow.ItemArray.Clone() as object[];
                                                            dr1["ShowCredit"] = decimal.Parse(TotalTranAmt.ToString());
                                                            if (glObj.HasGLLine)
                                                            {
                                                                string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                                                dr1["LineDesc"] = LineDesc1.Trim();
                                                            }
                                                            if (glObj.CODE == "OMD")
                                                            {
                                                                if (allowCode.Trim() == "CHEQ")
                                                                {
                                                                    // NARRATION joins "PYR", the period start as MMMyy,
                                                                    // the payment kind and the employee entry without
                                                                    // its first character, keeping Length-2 characters.
                                                                    // For example, the entry "'A12'" gives A12.
                                                                    dr1["NARRATION"] = "PYR " + Convert.ToDateTime(period.StartDate.ToString()).ToString("MMMyy") + "-Amt paid by cheque-" + emp.Trim().Substring(1, (emp.Length - 2));
                                                                    // The clone takes its cost centre code and
                                                                    // description from the source row it was split from.
                                                                    dr1["COST_CENTRE"] = dtRow["COST_CENTRE"].ToString().Trim();
                                                                    dr1["COST_CENTRE_DESC"] = dtRow["COST_CENTRE_DESC"].ToString().Trim();
                                                                }
                                                                else if (allowCode.Trim() == "CASH")
                                                                {
                                                                    dr1["NARRATION"] = "PYR " + Convert.ToDateTime(period.StartDate.ToString()).ToString("MMMyy") + "-Amt paid by cash-" + emp.Trim().Substring(1, (emp.Length - 2));
                                                                    dr1["COST_CENTRE"] = dtRow["COST_CENTRE"].ToString().Trim();
                                                                    dr1["COST_CENTRE_DESC"] = dtRow["COST_CENTRE_DESC"].ToString().Trim();
                                                                }
                                                            }
                                                            dr.Add(dr1);
                                                        }
                                                    }
                                                }
                                                // This check runs once, after every employee.
                                                decimal creditValue = (decimal)dtRow["ShowCredit"];
                                                if (creditValue == 0)
                                                    dtRow.Delete();

                                            }
                                            else
                                            {
                                                // Other codes move the total of all loaded
                                                // transactions in one step. No rows give DBNull,
                                                // which the empty-string check below skips.
                                                object TotalTranAmt = objDT.Compute("Sum(TRAN_AMT)", "");

                                                if (!string.IsNullOrEmpty(TotalTranAmt.ToString()) && TotalTranAmt.ToString() != "0")
                                                {
                                                    // Example: ShowCredit 800 and a total of 800 leave
                                                    // 0, so the source row is deleted below and the
                                                    // clone carries the 800.
                                                    dtRow["ShowCredit"] = (decimal)dtRow["ShowCredit"] - decimal.Parse(TotalTranAmt.ToString());
                                                    DataRow dr1 = dt.NewRow();
                                                    dr1.ItemArray = dtRow.ItemArray.Clone() as object[];
                                                    dr1["ShowCredit"] = decimal.Parse(TotalTranAmt.ToString());
                                                    if (glObj.HasGLLine)
                                                    {
                                                        string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                                        dr1["LineDesc"] = LineDesc1.Trim();
                                                    }
                                                    // STRACO clones receive extra description text from
                                                    // renderStracoAddDescription1, which is given the
                                                    // clone by ref.
                                                    if (glObj.CODE == "STRACO")
                                                    {
                                                        renderStracoAddDescription1(ref dr1, glObj);
                                                    }
                                                    dr.Add(dr1);
                                                }
                                                
                                                 // Here the zero test runs for every matching row,
                                                 // even when the transaction total was skipped.
                                                 decimal creditValue = (decimal)dtRow["ShowCredit"];
                                                if (creditValue == 0)
                                                    dtRow.Delete();
                                            }
                                           
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }

                    // The clones keep the source row's Debit_Credit and GLCode unless a branch
                    // above changed them. They join dt only here.
                    foreach (DataRow drDR in dr)
                        dt.Rows.Add(drDR);
                }
            }
        }
        /// <summary>
        /// Acts only for TSA_SAP, TSA_DIS and WICA. It takes each positive CASH or CHEQ transaction
        /// off the credit rows of a header chosen by the employee's own fields, moving on to the
        /// next row when one row cannot cover the amount. dtEmployee needs EMP_CODE plus the fields
        /// used for the category.
        /// </summary>
        private void SplitBankPaymentRecord(ref DataTable dt, Period period, Cycle cycle, string empInList, GL GLObj, Query query, AccessToken accessToken,Lorrerex.DbUtil.DbConnect dbConn, DataTable dtEmployee)
        {
            // All CASH transactions are processed before any CHEQ transaction.
            List<string> allowCodes = new List<string>();
            allowCodes.Add("CASH");
            allowCodes.Add("CHEQ");
            GlheadernewDAL oGlheadernewDAL = new GlheadernewDAL();
            BankTrxDAL oBankTrxDAL = new BankTrxDAL();
            // intonly makes sure only one new row is created per transaction while its amount is
            // being taken from a run of source rows. It is reset once a source row is left at
            // zero or above.
            int intonly = 0;
            foreach (string allowCode in allowCodes)
            {
                // The transactions are loaded for each allowance code even when dt is empty or the
                // GL code is not handled.
                DataTable objDT = oBankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycle, empInList, nDBnum, true);
                List<DataRow> dr = new List<DataRow>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    // For any other GL code, nothing in dt is changed.
                    if (GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "WICA")
                    {
                        string strField1 = "";
                        string strField2 = "";
                        // The header category comes from the employee row. TSA_SAP uses
                        // BRANCH_CODE; WICA joins COMPANY and SECTION with '+', so "C1" and "S2"
                        // give "C1+S2"; TSA_DIS uses an empty category.
                        if (GLObj.CODE == "TSA_SAP")
                            strField1 = "BRANCH_CODE";
                        if (GLObj.CODE == "WICA")
                        {
                            strField1 = "COMPANY";
                            strField2 = "SECTION";
                        }
                        foreach (DataRow objDTRow in objDT.Rows)
                        {
                            decimal decTranAmt = decimal.Parse(objDTRow["TRAN_AMT"].ToString());
                            // Zero and negative transactions are skipped, so decTranAmt always
                            // starts above zero.
                            if (decTranAmt <= decimal.Zero)
                                continue;
                            // The employee is matched on EMP_CODE. A transaction whose EMP_NO has
                            // no row in dtEmployee is skipped, and when several rows match, the
                            // first is used.
                            DataRow[] drEmp = dtEmployee.Select("EMP_CODE = '" + objDTRow["EMP_NO"].ToString().Trim() + "'");
                            if (drEmp.Length == 0)
                                continue;
                            GL objgl;
                            if (strField1 != "" && strField2 == "")
                                objgl = new GL()
                                {
                                    Category = drEmp[0][strField1].ToString().Trim(),
                                    Allow_Code = allowCode.Trim()
                                };
                            else if (strField1 != "" && strField2 != "")
                                objgl = new GL()
                                {
                                    Category = drEmp[0][strField1].ToString().Trim() + "+" + drEmp[0][strField2].ToString().Trim(),
                                    Allow_Code = allowCode.Trim()
                                };
                            else
                                objgl = new GL()
                                {
                                    Category = "",
                                    Allow_Code = allowCode.Trim()
                                };

                            // The header is looked up once per transaction, because the category
                            // can differ from one employee to the next.
                            DataTable dtHeader = oGlheadernewDAL.GLHeaderNew_GetByCategoryAllow_Code(objgl, dbConn);
                            if (dtHeader == null || dtHeader.Rows.Count == 0 || dtHeader.Rows[0]["CR_ACCOUNT"].ToString().Trim() == String.Empty)
                                continue;
                            DataRow[] drRows = null;
                            string LineDesc = string.Empty;
                            // TSA_DIS and WICA always match on LineDesc, even without GL lines.
                            // They also match a column built by their helper: CUSTOM_DESCRIPTION
                            // from getTSADIS_CUSTOM_DESCRIPTION, or TRANSACTION_TEXT from
                            // processWICATransactionText with an empty last argument.
                            if (GLObj.CODE == "TSA_DIS")
                            {
                                LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'  AND CUSTOM_DESCRIPTION = '" + getTSADIS_CUSTOM_DESCRIPTION(LineDesc, drEmp[0], period) + "'");
                            }
                            else if (GLObj.CODE == "WICA")
                            {
                                LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'  AND TRANSACTION_TEXT = '" + processWICATransactionText(LineDesc, period, "") + "'");
                            }
                            else if (GLObj.HasGLLine)
                            {
                                LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'");
                            }
                            else
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "'");
                            // A transaction with no matching credit row is skipped without
                            // creating a new row.
                            if (drRows == null || drRows.Count() == 0)
                                continue;
                            foreach (DataRow drRow in drRows)
                            {
                                // The whole transaction amount is taken from each matching row in
                                // turn until one is left at zero or above.
                                drRow["ShowCredit"] = (decimal)drRow["ShowCredit"] - decTranAmt;
                                // Only the first row reached is cloned. The clone carries the full
                                // transaction amount, because decTranAmt is only lowered later, in
                                // the negative case.
                                if (intonly == 0)
                                {
                                    intonly = intonly + 1;
                                    DataRow dr1 = dt.NewRow();
                                    dr1.ItemArray = drRow.ItemArray.Clone() as object[];
                                    dr1["ShowCredit"] = decTranAmt;
                                    // The TSA_SAP, TSA_DIS and WICA description helpers run only
                                    // when the report has GL lines; they rewrite the clone by ref
                                    // using the employee row.
                                    if (GLObj.HasGLLine)
                                    {
                                        string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                        dr1["LineDesc"] = LineDesc1.Trim();

                                        if (GLObj.CODE == "TSA_SAP")
                                            renderTSASAPDescription(ref dr1, drEmp[0], true);
                                        if (GLObj.CODE == "TSA_DIS")
                                            renderTSADIS_CUSTOM_DESCRIPTION(ref dr1, drEmp[0], period);
                                        if (GLObj.CODE == "WICA")
                                            renderWICATransactionText(ref dr1, period, drEmp[0]["EMP_ALIAS"].ToString().Trim());
                                    }
                                    dr.Add(dr1);
                                }
                                decimal creditValue = (decimal)drRow["ShowCredit"];

                                // Exactly zero: the row is used up, so it is deleted and the walk
                                // stops.
                                if (creditValue == 0)
                                {
                                    drRow.Delete();
                                    intonly = 0;
                                    break;
                                }

                                // A negative result means the row could not cover the rest. It is
                                // deleted, and the shortfall becomes the amount taken from the
                                // next matching row. Example: a transaction of 150 against rows of
                                // 100 and 80 deletes the first (100 - 150 = -50), leaves 30 on the
                                // second, and makes one clone of 150.
                                if (creditValue < 0)
                                {
                                    drRow.Delete();
                                    decTranAmt = Math.Abs(creditValue);
                                }

                                // A positive result means the row still has credit left. It stays,
                                // and the walk stops.
                                if (creditValue > 0)
                                {
                                    intonly = 0;
                                    break;
                                }
                            }

                            // New rows are appended after each transaction and the list is
                            // cleared, so each clone is in dt before the next transaction's Select
                            // runs.
                            foreach (DataRow drDR in dr)
                                dt.Rows.Add(drDR);
                            dr.Clear();
                        }
                    }
                }
            }
        }
        
       
        /// <summary>
        /// Works like the APBS case, but only for UEMS. Each employee's bank total is first reduced
        /// by the sum of AMT_EE over that employee's rows in drNegativeNetPay, and only the rest is
        /// moved to the new row. drNegativeNetPay must be non-null, because its Length is read, and
        /// its rows need EMPCODE and AMT_EE; it is passed by ref but never reassigned.
        /// </summary>
        private void SplitPayItemsExcludeNegativeNettPay(List<string> allowCodes, ref DataTable dt, ref DataRow[] drNegativeNetPay, Period period, Cycle cycle, string empInList, GL glObj, Query query, AccessToken accessToken,Lorrerex.DbUtil.DbConnect dbConn)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                GlheadernewDAL oGlheadernewDAL = new GlheadernewDAL();
                BankTrxDAL oBankTrxDAL = new BankTrxDAL();
                if (allowCodes != null)
                {
                    List<DataRow> dr = new List<DataRow>();
                    foreach (string allowCode in allowCodes)
                    {
                        GL objgl = new GL()
                        {
                            Category = glObj.Category.Trim(),
                            Allow_Code = allowCode.Trim()
                        };
                        DataTable dtHeader = oGlheadernewDAL.GLHeaderNew_GetByCategoryAllow_Code(objgl, dbConn);
                        if (dtHeader != null && dtHeader.Rows.Count > 0 && dtHeader.Rows[0]["CR_ACCOUNT"].ToString().Trim() != String.Empty)
                        {
                            DataRow[] drRows = null;
                            string LineDesc = string.Empty;
                            if (glObj.HasGLLine)
                            {
                                // Credit rows are matched the same way as in SplitPayItems:
                                // GLCode, plus the DRLineID description when the report has GL
                                // lines.
                                LineDesc = GetGLLINEDescByID(dtHeader.Rows[0]["DRLineID"].ToString(), accessToken).Trim();
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + LineDesc + "'");
                            }
                            else
                                drRows = dt.Select("Debit_Credit='C' AND GLCode='" + dtHeader.Rows[0]["CR_ACCOUNT"].ToString() + "'");

                            if (drRows != null && drRows.Count() > 0)
                            {
                                
                                #region "UEMS Special Handling"
                                // UEMS is the only code handled; for any other code, the matched
                                // rows are left unchanged.
                                if (glObj.CODE == "UEMS")
                                {
                                    DataTable objDT = new DataTable();
                                    objDT = oBankTrxDAL.LoadBankTrxByAccNoByEMPNameAndTerminationDate(allowCode.Trim(), period, cycle, empInList, nDBnum);
                                    if (objDT != null && objDT.Rows.Count > 0)
                                    {
                                        // Each comma-separated entry of empInList is used as-is in
                                        // both the EMPCODE and the EMP_NO filters.
                                        List<string> xx = empInList.Split(',').ToList();
                                        foreach (string emp in xx)
                                        {
                                           
                                            decimal amtToSubstract;
                                            amtToSubstract = 0;
                                            DataRow[] drSelectEmpFilterDataFromList;
                                            // The negative-pay rows are copied into a table for
                                            // every employee, so that Select can filter them by
                                            // EMPCODE. With no entries, amtToSubstract stays 0.
                                            if (drNegativeNetPay.Length != 0)
                                            {
                                                DataTable dtTemp = drNegativeNetPay.CopyToDataTable();
                                                drSelectEmpFilterDataFromList = dtTemp.Select("EMPCODE=" + emp);
                                                if (drSelectEmpFilterDataFromList.Length != 0)
                                                {
                                                    foreach (DataRow dtRow in drSelectEmpFilterDataFromList)
                                                        amtToSubstract += decimal.Parse(dtRow["AMT_EE"].ToString().Trim());

                                                }
                                            }

                                            // An employee with negative-pay amounts but no bank
                                            // transactions changes nothing.
                                            DataRow[] drSelectEmp = objDT.Select("EMP_NO=" + emp);
                                            if (drSelectEmp != null && drSelectEmp.Count() > 0)
                                            {
                                                DataTable dt2 = drSelectEmp.CopyToDataTable();
                                                
                                                object TotalTranAmt = dt2.Compute("Sum(TRAN_AMT)", "");
                                                if (!string.IsNullOrEmpty(TotalTranAmt.ToString()) && TotalTranAmt.ToString() != "0")
                                                {
                                                    // Example: a bank total of 500 and AMT_EE of 120
                                                    // reduce drRows[0] by 380 and give a clone of 380.
                                                    // The zero check on TotalTranAmt looks at the bank
                                                    // total only, before the AMT_EE is taken off.
                                                    drRows[0]["ShowCredit"] = (decimal)drRows[0]["ShowCredit"] - decimal.Parse(TotalTranAmt.ToString()) + amtToSubstract;
                                                    DataRow dr1 = dt.NewRow();
                                                    dr1.ItemArray = drRows[0].ItemArray.Clone() as object[];
                                                    dr1["ShowCredit"] = decimal.Parse(TotalTranAmt.ToString()) - amtToSubstract;
                                                    // The clone is re-booked to CHEQ_ACC. GLTYPE and the
                                                    // description come from Load_GL_CODE_ByID, which
                                                    // reads glObj.GLCODE after it is set here; a missing
                                                    // code leaves both empty.
                                                    dr1["GLCode"] = CHEQ_ACC.ToString().Trim();
                                                    GLCodeDAL oGLCodeDAL = new GLCodeDAL();
                                                    glObj.GLCODE = CHEQ_ACC.ToString().Trim();
                                                    DataTable dtGL = oGLCodeDAL.Load_GL_CODE_ByID(glObj, nDBnum);
                                                    dr1["GLTYPE"] = dtGL.Rows.Count > 0 ? dtGL.Rows[0]["GLTYPE"].ToString().Trim() : "";
                                                    dr1["GLCodeDesc"] = dtGL.Rows.Count > 0 ? dtGL.Rows[0]["DESC"].ToString().Trim() : "";
                                                    // Cost_Centre comes from the employee's first
                                                    // transaction row.
                                                    dr1["Cost_Centre"] = drSelectEmp[0]["COST_CENTRE"].ToString().Trim();
                                                    if (glObj.HasGLLine)
                                                    {
                                                        string LineDesc1 = GetGLLINEDescByID(dtHeader.Rows[0]["CRLineID"].ToString(), accessToken);
                                                        dr1["LineDesc"] = LineDesc1.Trim();
                                                    }
                                                    dr.Add(dr1);
                                                }
                                            }
                                        }
                                        // drRows[0] is tested once, after every employee. It is
                                        // deleted only at exactly zero; a row ending above or
                                        // below zero stays.
                                        decimal creditValue = (decimal)drRows[0]["ShowCredit"];
                                        if (creditValue == 0)
                                            drRows[0].Delete();
                                    }
                                }
                                #endregion
                               
                               
                            }
                        }
                    }
                    // The clones join dt only after all allowance codes, so no Select above ever
                    // matches them.
                    foreach (DataRow drDR in dr)
                        dt.Rows.Add(drDR);
                }
            }
        }
        #endregion
    }
}
