/*
 * Builds and checks general ledger posting rows for payroll pay items. It checks that GL mini
 * totals per pay code agree with payroll transaction amounts, returns GL code and allowance code
 * lookup tables, and expands an employee's payroll row into GL rows taken from GL mini records, GL
 * header and GL code settings, or e-claim records. The methods share the zo connection field: each
 * one that opens zo itself closes it and resets it to null, so a call made inside another reuses
 * the caller's connection. The Process methods add rows to a caller's list passed by ref, and log
 * problems through GLErrorLogDAL on zo instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BAL;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Core;
using Lorrerex.PayrollCore;
using System.ServiceModel;

using static Lorrerex.eSolution.Class.QueryBuilder;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        /// <summary>
        /// Validate Pay Elements with PHTRX amount total
        /// </summary>
        /// <param name="accessToken"></param>
        private bool ValidatePayElementsAmount(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg)
        {
            // The token is built on every call, but it is used only when no shared connection is
            // open yet.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            GLMiniDAL glminiDal = new GLMiniDAL();
            // isclosed set to true means this method opened zo and must close it; otherwise zo
            // belongs to a caller and stays open.
            bool isclosed = false;
            bool returnStatus = true;

            try
            {
                //Connect to DB
                if (zo == null)
                {
                    isclosed = true;
                    //Connect to DB
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                PhtrxBAL phBal = new PhtrxBAL();
                // Payroll transactions are fetched using only the first GL mini entry, so glMinis
                // must hold at least one entry; an empty list makes this indexer throw
                // ArgumentOutOfRangeException.
                DataSet dsPhtrx = phBal.Get(glMinis[0], accessToken);
                DataTable dt = null;
                if (dsPhtrx != null && dsPhtrx.Tables.Count > 0)
                {
                    dt = dsPhtrx.Tables[0];
                    // Split rows go into a copy because adding rows to dt while its Rows
                    // collection is being enumerated throws InvalidOperationException; the copy
                    // also keeps every original row.
                    DataTable dtClone = dt.Copy();

                    // PH has only one pay item called 
                    // CPF Net Contribution (CPF_NET)
                    // this need to be split to Employee Part (CPFEE) and Employer Part (CPFER)
                    // same goes to Voluntary CPF
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A CPFEMP row becomes two extra rows, each holding one side only: with
                        // AMT_EE 500 and AMT_ER 680 it adds CPFEE (500, 0) and CPFER (0, 680).
                        if (dr["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            //new row
                            var newToPayNormalNeralRow = dtClone.NewRow();
                            // Cloning the item array carries every other column of the source row
                            // over before the pay code and amounts are overwritten.
                            newToPayNormalNeralRow.ItemArray = dr.ItemArray.Clone() as object[];
                            newToPayNormalNeralRow["PAYCODE"] = "CPFEE";
                            newToPayNormalNeralRow["AMT_EE"] = dr["AMT_EE"];
                            newToPayNormalNeralRow["AMT_ER"] = 0;
                            dtClone.Rows.Add(newToPayNormalNeralRow);
                            newToPayNormalNeralRow = dtClone.NewRow();
                            newToPayNormalNeralRow.ItemArray = dr.ItemArray.Clone() as object[];
                            newToPayNormalNeralRow["PAYCODE"] = "CPFER";
                            newToPayNormalNeralRow["AMT_ER"] = dr["AMT_ER"];
                            newToPayNormalNeralRow["AMT_EE"] = 0;
                            dtClone.Rows.Add(newToPayNormalNeralRow);
                        }
                        else if (dr["PAYCODE"].ToString().Trim() == "VOLCPF")
                        {
                            //new row
                            var newToPayNormalNeralRow = dtClone.NewRow();
                            // VOLCPF is split the same way into VOLEECPF for the employee side and
                            // VOLERCPF for the employer side.
                            newToPayNormalNeralRow.ItemArray = dr.ItemArray.Clone() as object[];
                            newToPayNormalNeralRow["PAYCODE"] = "VOLEECPF";
                            newToPayNormalNeralRow["AMT_EE"] = dr["AMT_EE"];
                            newToPayNormalNeralRow["AMT_ER"] = 0;
                            dtClone.Rows.Add(newToPayNormalNeralRow);
                            newToPayNormalNeralRow = dtClone.NewRow();
                            newToPayNormalNeralRow.ItemArray = dr.ItemArray.Clone() as object[];
                            newToPayNormalNeralRow["PAYCODE"] = "VOLERCPF";
                            newToPayNormalNeralRow["AMT_ER"] = dr["AMT_ER"];
                            newToPayNormalNeralRow["AMT_EE"] = 0;
                            dtClone.Rows.Add(newToPayNormalNeralRow);
                        }
                    }

                    // Only the first match of each code is used below, so if several CPFEMP or
                    // VOLCPF rows exist, only the first split pair is adjusted.
                    DataRow[] voleecpfRow = dtClone.Select("PAYCODE = 'VOLEECPF'");
                    DataRow[] volercpfRow = dtClone.Select("PAYCODE = 'VOLERCPF'");
                    DataRow[] cpfeeRow = dtClone.Select("PAYCODE = 'CPFEE'");
                    DataRow[] cpfecpfRow = dtClone.Select("PAYCODE = 'CPFER'");

                    if (
                            voleecpfRow != null && voleecpfRow.Count() > 0 && 
                            cpfeeRow != null && cpfeeRow.Count() > 0
                        )
                    {
                        // Deducts the voluntary employee part from CPFEE: CPFEE 500 and VOLEECPF
                        // 100 leave CPFEE at 400. This runs only when both rows exist.
                        cpfeeRow[0]["AMT_EE"] = decimal.Parse(cpfeeRow[0]["AMT_EE"].ToString()) - decimal.Parse(voleecpfRow[0]["AMT_EE"].ToString());
                    }

                    if (
                            volercpfRow != null && volercpfRow.Count() > 0 && 
                            cpfecpfRow != null && cpfecpfRow.Count() > 0
                        )
                    {
                        // Deducts the voluntary employer part from CPFER in the same way: CPFER
                        // 680 and VOLERCPF 80 leave 600.
                        cpfecpfRow[0]["AMT_ER"] = decimal.Parse(cpfecpfRow[0]["AMT_ER"].ToString()) - decimal.Parse(volercpfRow[0]["AMT_ER"].ToString());
                    }


                    // Sums the GL mini entries per allowance code: two CPFER entries crediting 300
                    // and 380 become one CPFER entry with credit 680.
                    List<GLMini> _allowDeds = (from ac in glMinis
                                                 group ac by new
                                                 {
                                                     ac.AllowCode
                                                 } into g
                                                 select new GLMini()
                                                 {
                                                     AllowCode = g.Key.AllowCode,
                                                     CreditAmount = g.Sum(acs => acs.CreditAmount),
                                                     DebitAmount = g.Sum(acs => acs.DebitAmount)

                                                 }
                                               ).ToList();

                    //pay code containing ee and er part
                    var ERAllowances = new List<string>() { "CPFER", "VOLERCPF", "FWL", "SDF" };

                    // exclude list pay codes
                    var strExcludedAllowDedsFromPhTrx = GLPara_GetParameter(
                                new GL() { CODE = GetCODE(accessToken), KEY = "EXCL_CHK" }, accessToken
                                );
                    // EXCL_CHK holds comma-separated pay codes. The parts are not trimmed, so each
                    // must match AllowCode exactly; a null parameter excludes nothing.
                    var excludedAllowDedsFromPhTrx = strExcludedAllowDedsFromPhTrx != null ? strExcludedAllowDedsFromPhTrx.Split(',').ToList() : new List<string>();

                    foreach (var dedAllow in _allowDeds)
                    {
                        // An excluded code skips every check, including the not-found check below.
                        if (excludedAllowDedsFromPhTrx.Contains(dedAllow.AllowCode)) { continue; }

                        // dtClone holds both the original and the split rows, so derived codes
                        // such as CPFEE or VOLERCPF can be matched here; only the first matching
                        // row is compared.
                        DataRow[] dtCurAllow = dtClone.Select("PAYCODE = '" + dedAllow.AllowCode + "'");
                        if (dtCurAllow != null && dtCurAllow.Count() > 0)
                        {
                            //if ER pay items
                            if (ERAllowances.Contains(dedAllow.AllowCode))
                            {
                                // The employer amount is unboxed as double and converted to
                                // decimal so it can be compared with the summed GL mini amounts.
                                decimal? amt_er = (dtCurAllow[0]["AMT_ER"] != null) ? (decimal?)new decimal((double)dtCurAllow[0]["AMT_ER"]) : null;
                                // The credit total and the debit total must each equal the same
                                // employer amount. With credit 680, debit 600 and AMT_ER 680, only
                                // the debit message is added.
                                if (dedAllow.CreditAmount != amt_er)
                                {
                                    // A mismatch does not stop the loop, so statusMsg gathers one
                                    // line for every failing code and side.
                                    returnStatus = false;
                                    statusMsg += "Total Credit Amount (CR) for " + dedAllow.AllowCode + " entered ($" + dedAllow.CreditAmount + ") is not tally with payroll transaction ($" + dtCurAllow[0]["AMT_ER"].ToString() + "). \n";
                                }

                                if (dedAllow.DebitAmount != amt_er)
                                {
                                    returnStatus = false;
                                    statusMsg += "Total Debit Amount (DR) for " + dedAllow.AllowCode + "  entered ($" + dedAllow.DebitAmount + ") is not tally with payroll transaction ($" + dtCurAllow[0]["AMT_ER"].ToString() + "). \n";
                                }
                            }
                            else
                            {
                                // Pay codes outside the employer list are compared with the
                                // employee amount instead.
                                decimal? amt_ee = (dtCurAllow[0]["AMT_EE"] != null) ? (decimal?)new decimal((double)dtCurAllow[0]["AMT_EE"]) : null;
                                if (dedAllow.CreditAmount != amt_ee)
                                {
                                    returnStatus = false;
                                    statusMsg += "Total Credit Amount (CR) for " + dedAllow.AllowCode + "  entered ($" + dedAllow.CreditAmount + ") is not tally with payroll transaction ($" + dtCurAllow[0]["AMT_EE"].ToString() + "). \n";
                                }

                                if (dedAllow.DebitAmount != amt_ee)
                                {
                                    returnStatus = false;
                                    statusMsg += "Total Debit Amount (DR) for " + dedAllow.AllowCode + "  entered ($" + dedAllow.DebitAmount + ") is not tally with payroll transaction ($" + dtCurAllow[0]["AMT_EE"].ToString() + "). \n";
                                }
                            }
                        }
                        else
                        {
                            // A selected code with no row in the payroll transactions fails
                            // validation on its own.
                            returnStatus = false;
                            statusMsg += "Selected Pay Elements : " + dedAllow.AllowCode + " is not found in payroll transaction. \n";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace; the finally block still releases a
                // connection opened here.
                throw;
            }
            finally
            {
                //Disconnect DB if OpenConnectoion locally
                if (isclosed)
                {
                    // Resetting zo to null lets the next call open its own connection instead of
                    // reusing a closed one.
                    zo.CloseConnection();
                    zo = null;
                }
            }
            // The result is true only when no code failed. If the payroll dataset is null or has
            // no tables, nothing is checked and the result is true.
            return returnStatus;
        }

        /// <summary>
        /// Returns a new DataSet holding one table of all GL codes, read over zo or over a
        /// connection opened just for this call.
        /// </summary>
        public DataSet GetAllGLCode(AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            GLCodeDAL glcodeDal = new GLCodeDAL();
            bool isclosed = false;
            DataSet returnDs = new DataSet();

            try
            {
                //Connect to DB
                if (zo == null)
                {
                    isclosed = true;
                    //Connect to DB
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }

                // The table from the DAL is added as it is, so callers read it at Tables[0].
                returnDs.Tables.Add(glcodeDal.GetAllCode(zo));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //Disconnect DB if OpenConnectoion locally
                if (isclosed)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return returnDs;
        }

        /// <summary>
        /// Same connection pattern as GetAllGLCode, returning one table of allowance codes and
        /// their descriptions.
        /// </summary>
        public DataSet GetAllAllowCodesAndDesc(AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            GlheadernewDAL glHeaderBal = new GlheadernewDAL();
            bool isclosed = false;
            DataSet returnDs = new DataSet();

            try
            {
                //Connect to DB
                if (zo == null)
                {
                    isclosed = true;
                    //Connect to DB
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }

                returnDs.Tables.Add(glHeaderBal.GetAllAllowCodesAndDesc(zo));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //Disconnect DB if OpenConnectoion locally
                if (isclosed)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return returnDs;
        }

        /// <summary>
        /// for custom cpfgl requirement. the default source is from GL Mini. If unable to get, get from glheader allow code
        /// if still unable to get, check with specific "SKIP_CHK" gl parameter's paycode. can only skip if employee
        /// doesn't have the pay item in PHEDT
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="drGlHeaderNew"></param>
        /// <param name="period"></param>
        /// <param name="glObj"></param>
        /// <param name="drs"></param>
        /// <param name="accessToken"></param>
        private void ProcessCustomInsert(DataRow dr,DataRow drGlHeaderNew, Period period, GL glObj, ref List<DataRow> drs, AccessToken accessToken)
        {
            // Loads the GL mini rows for this employee and period; only the first table of the
            // result is read.
            DataTable dtGLMini = Load(accessToken, new GLMini() 
                { 
                    EmpNo = dr["EMPCODE"].ToString(),
                    Period = period.Value
                }).Tables[0];

            if (dtGLMini != null && dtGLMini.Rows.Count > 0)
            {
                List<DataRow> drGLMinis = new List<DataRow>();
                // Matches GL mini rows on the transaction row's pay code.
                DataRow[] drGlMiniPayCodes = dtGLMini.Select("ALLOW_CODE = '" + dr["PayCode"].ToString() + "'");


                if (drGlMiniPayCodes != null && drGlMiniPayCodes.Count() > 0)
                {
                    drGLMinis.AddRange(drGlMiniPayCodes);

                    foreach (DataRow drGLMini in drGLMinis)
                    {
                        // NewRow creates a row that is not attached to any table; it only lives in
                        // drs. Its values start as a copy of dr and are then overwritten with the
                        // GL mini account fields.
                        DataRow drNew = dr.Table.NewRow();
                        drNew.ItemArray = dr.ItemArray.Clone() as object[];

                        // The description column receives the account code as well.
                        drNew["GLCode"] = drGLMini["ACC_CODE"];
                        drNew["GLCodeDesc"] = drGLMini["ACC_CODE"];
                        drNew["TAXCODE"] = drGLMini["TAX_CODE"];
                        drNew["ASSIGNMENT"] = drGLMini["ASSIGNMENT"];
                        drNew["TEXT"] = drGLMini["TEXT"] ;
                        drNew["Cost_Centre"] = drGLMini["COST_CENTRE"];
                        drNew["BUSINESSAREA"] = drGLMini["BUSINESS_AREA"];
                        drNew["FUNCTIONALAREA"] = drGLMini["FUNCTIONAL_AREA"];
                        drNew["BASELINEDATE"] = drGLMini["BASELINE_DATE"];
                        drNew["PKEY"] = drGLMini["POST_KEY"] ;

                        // A debit-side row takes a nonzero AMT_DR and a credit-side row takes a
                        // nonzero AMT_CR. A GL mini row with both amounts zero is kept at 0.
                        // Otherwise the row is skipped: for example, a D row whose GL mini has
                        // AMT_DR 0 and AMT_CR 50.
                        if ( dr["Debit_Credit"].ToString().Trim() == "D" && double.Parse(drGLMini["AMT_DR"].ToString()) != 0.0 )
                        {
                            drNew["Amount1"] = drGLMini["AMT_DR"];
                            CheckDebitCredit(ref drNew, glObj);
                            drs.Add(drNew);
                        }
                        else if ( dr["Debit_Credit"].ToString().Trim() == "C" && double.Parse(drGLMini["AMT_CR"].ToString()) != 0.0 )
                        {
                            drNew["Amount1"] = drGLMini["AMT_CR"];
                            CheckDebitCredit(ref drNew, glObj);
                            drs.Add(drNew);
                        }
                        else if (double.Parse(drGLMini["AMT_DR"].ToString()) == 0.0 && double.Parse(drGLMini["AMT_CR"].ToString()) == 0.0)
                        {
                            drNew["Amount1"] = 0.0;
                            CheckDebitCredit(ref drNew, glObj);
                            drs.Add(drNew);
                        }
                        else
                            continue;

                        
                    }

                    // check after allowance/ded accounting have completed
                    if (trxRowIndex == totalTrxRows - 1 && currGlHeaderIndex == glHeaderRowCount - 1)
                    {
                        // This runs only when the shared index fields show the last transaction
                        // row and the last GL header row. It then adds the GL mini rows of every
                        // pay code in payCodesToSkipValidation that CurrEmployeePayItems lacks.
                        drGLMinis = new List<DataRow>();
                        foreach (var payCode in payCodesToSkipValidation)
                        {
                            // A skip-validation code is posted from GL mini only when the employee
                            // has no such pay item.
                            if (!CurrEmployeePayItems.Contains(payCode))
                            {
                                DataRow[] drGlMiniPayCodes2 = dtGLMini.Select("ALLOW_CODE = '" + payCode + "'");
                                
                                if (drGlMiniPayCodes2 != null && drGlMiniPayCodes2.Count() > 0)
                                    drGLMinis.AddRange(drGlMiniPayCodes2);
                            }
                        }

                        foreach (DataRow drGLMini in drGLMinis)
                        {
                            DataRow drNew = dr.Table.NewRow();
                            drNew.ItemArray = dr.ItemArray.Clone() as object[];
                            
                            drNew["GLCode"] = drGLMini["ACC_CODE"];
                            drNew["GLCodeDesc"] = drGLMini["ACC_CODE"];
                            drNew["TAXCODE"] = drGLMini["TAX_CODE"];
                            drNew["ASSIGNMENT"] = drGLMini["ASSIGNMENT"];
                            drNew["TEXT"] = drGLMini["TEXT"];
                            drNew["Cost_Centre"] = drGLMini["COST_CENTRE"];
                            drNew["BUSINESSAREA"] = drGLMini["BUSINESS_AREA"];
                            drNew["FUNCTIONALAREA"] = drGLMini["FUNCTIONAL_AREA"];
                            drNew["BASELINEDATE"] = drGLMini["BASELINE_DATE"];
                            drNew["PKEY"] = drGLMini["POST_KEY"];
                            // This first amount is replaced further down, once the side has been
                            // derived from the GL mini row.
                            drNew["Amount1"] = dr["Debit_Credit"].ToString().Trim() == "D" ? drGLMini["AMT_DR"] : drGLMini["AMT_CR"];


                            // The row takes the skipped pay code from GL mini instead of keeping
                            // the pay code of dr.
                            drNew["PayCode"] = drGLMini["ALLOW_CODE"];
                            // The side comes from the GL mini amounts, not from dr: AMT_DR 0 and
                            // AMT_CR 120 give C with Amount1 120. DEBIT_CREDIT and Debit_Credit
                            // resolve to the same column because DataRow falls back to a
                            // case-insensitive name match.
                            drNew["DEBIT_CREDIT"] = double.Parse(drGLMini["AMT_DR"].ToString()) != 0.0 ? "D" : "C";
                            drNew["Amount1"] = drNew["Debit_Credit"].ToString().Trim() == "D" ? drGLMini["AMT_DR"] : drGLMini["AMT_CR"];
                            
                            CheckDebitCredit(ref drNew, glObj);
                            drs.Add(drNew);
                        }
                    }
                }
                else
                {
                    // With no GL mini match, nothing is added to drs. A zero-amount row is dropped
                    // silently; a nonzero one is logged.
                    if (double.Parse(dr["Amount1"].ToString()) != 0.0)
                    {
                        GLErrorLogDAL glerrorDAL = new GLErrorLogDAL();

                        // The message names the mapped glObj.PAYCODE, not the PayCode value of dr.
                        glObj.GLErrorMsg = "Employee: " + dr["EMPCODE"].ToString() + " Unable to locate GLCode (Account Code) for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                           + " for Category: " + glObj.Category + " DR/CR: " + dr["Debit_Credit"].ToString().Trim() + " from GL Mini";

                        glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
                    }

                }
            }
            else
            {
                // With no GL mini data for the employee, the header's DR or CR cost centre is used
                // according to the row's side, and the row's own cost centre is kept when the
                // header's is blank.
                if ( dr["Debit_Credit"].ToString().Trim() == "D" )
                    dr["Cost_Centre"] = (drGlHeaderNew["DR_COSTCTR"] != null && drGlHeaderNew["DR_COSTCTR"].ToString().Trim() != "")
                                        ? drGlHeaderNew["DR_COSTCTR"]
                                        : dr["Cost_Centre"];
                else
                    dr["Cost_Centre"] = (drGlHeaderNew["CR_COSTCTR"] != null && drGlHeaderNew["CR_COSTCTR"].ToString().Trim() != "")
                                        ? drGlHeaderNew["CR_COSTCTR"]
                                        : dr["Cost_Centre"];





                // The functional area is always replaced by the header's value, even when that
                // value is blank.
                dr["FUNCTIONALAREA"] = drGlHeaderNew["FUNCTIONAL_AREA"];

                // A non-blank functional area leaves MAPCODE as it is. Only category code BS looks
                // MAPCODE up in dtCode by the row's cost centre, and nothing changes when no code
                // matches.
                if (dr["FUNCTIONALAREA"] != null && dr["FUNCTIONALAREA"].ToString().Trim() != "")
                { }
                else if (glObj.CODE == "BS")
                {
                    DataRow[] drMatchCosting = dtCode.Select("CODE='" + dr["Cost_Centre"].ToString().Trim() + "'");
                    if (drMatchCosting.Length != 0)
                        dr["MAPCODE"] = drMatchCosting[0]["MAPCODE"];
                }

                // Writing GLCODE changes the shared glObj, so its later users see this row's GL
                // code.
                glObj.GLCODE = dr["GLCode"].ToString();

                // Tables["GLCODE"] returns null when no table has that name, and the check below
                // covers that.
                DataSet ds = LoadGLCode(glObj, accessToken);
                DataTable dt = ds.Tables["GLCODE"];

                if (dt != null && dt.Rows.Count > 0)
                {
                    dr["TAXCODE"] = dt.Rows[0]["TAX_CODE"];
                    // The posting key from the GL code is used only when it is present and not
                    // blank; otherwise the row keeps its own.
                    dr["PKEY"] = dt.Rows[0]["POSTING_KEY"] != DBNull.Value && dt.Rows[0]["POSTING_KEY"].ToString().Trim() != ""
                                      ? dt.Rows[0]["POSTING_KEY"]
                                      : dr["PKEY"];
                }
                
                // In this branch the original row itself is changed and added, not a copy.
                drs.Add(dr);
            }
        }

        /// <summary>
        /// Expands one payroll row into one row per e-claim record when the pay code is marked as a
        /// claim GL item for the period's year; other pay codes pass through unchanged.
        /// </summary>
        private void ProcessGLClaimByPayCode(DataRow dr, Period period, GL glObj, ref List<DataRow> drs, AccessToken accesstoken)
        {
            // A DBNull value gives an empty string here; an empty pay code or employee code skips
            // the whole method, so dr is not added to drs.
            String paycode = dr["PayCode"] != null ? dr["PayCode"].ToString() : "";
            String empCode = dr["EMPCODE"] != null ? dr["EMPCODE"].ToString() : "";
            
            if (paycode != "" && empCode != "")
            {
                AllowanceBAL allowBAL = new AllowanceBAL();
                // IS_CLAIM_GL is read from the allowance record for this pay code and year; only
                // the value "T" turns on the claim split.
                String isClaimGL = (String)allowBAL.GetFieldValue("IS_CLAIM_GL", new Dictionary<string, object>() { { "ALLOW_CODE", paycode }, { "YEAR", period.Year } }, accesstoken);
            
                if (isClaimGL != null && isClaimGL == "T" )
                { 
                    GLErrorLogDAL glerrorDAL = new GLErrorLogDAL();


                    ClaimBAL claimBAL = new ClaimBAL();

                    


                    // Reads the claims for this employee and pay code that are set to transfer in
                    // this period.
                    DataTable claimPackageList = claimBAL.Get(new BO.Claim()
                    {
                        EmpCode = empCode,
                        AllowDedCode = paycode,
                        PeriodToTransfer = period.Value
                    }
                                       
                    , accesstoken);

                    // With no claims, nothing is added and no amount check runs, so the payroll
                    // row is left out of drs.
                    if ( claimPackageList.Rows.Count > 0 )
                    {
                    
                        decimal amountFromEClaim = 0;

                        foreach ( DataRow drClaim in claimPackageList.Rows)
                        {
                            // Each claim gets its own detached copy of the payroll row.
                            DataRow drNew = dr.Table.NewRow();
                            drNew.ItemArray = dr.ItemArray.Clone() as object[];



                            // A missing account code is logged twice, once for each side, but the
                            // row is still added with the GL code copied from dr.
                            if (drClaim["ACCOUNT_CODE"] != null && !(drClaim["ACCOUNT_CODE"] is DBNull))
                                drNew["GLCode"] = drClaim["ACCOUNT_CODE"];
                            else
                            {
                                glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate ACCOUNT CODE (GL Code) from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                       + " for Category: " + glObj.Category
                                       + " DR/CR: C";

                                glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);

                                glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate ACCOUNT CODE (GL Code) from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                       + " for Category: " + glObj.Category
                                       + " DR/CR: D";

                                glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
                            }
                                
                            
                            
                            // A missing cost centre is handled the same way: two log lines, and
                            // the cost centre of dr is kept.
                            if (drClaim["COST_CENTRE"] != null && !(drClaim["COST_CENTRE"] is DBNull))
                            {
                                drNew["Cost_Centre"] = drClaim["COST_CENTRE"];
                                drNew["COST_CENTRE_DESC"] = drClaim["CST_DESC"];

                            }
                            else
                            {
                                glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate COST CENTRE from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                       + " for Category: " + glObj.Category
                                       + " DR/CR: C";

                                glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);

                                glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate COST CENTRE from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                       + " for Category: " + glObj.Category
                                       + " DR/CR: D";

                                glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
                            }


                               
                           
                           if (drClaim["EMPLOYER_AMOUNT"] != null && !(drClaim["EMPLOYER_AMOUNT"] is DBNull))
                            {
                                // CheckDebitCredit runs before the total is read, and that total
                                // comes from the row's ShowDebit and ShowCredit columns. For
                                // example, claims of 40 and 60 give 100.
                                drNew["Amount1"] = drClaim["EMPLOYER_AMOUNT"];
                                
                                CheckDebitCredit(ref drNew, glObj);
                                amountFromEClaim += (decimal)drNew["ShowDebit"] + (decimal)drNew["ShowCredit"];
                            }
                           else
                           {
                               // A claim without an employer amount adds nothing to the e-claim
                               // total, so the check below will also report a mismatch unless the
                               // payroll amount is zero.
                               glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate EMPLOYER AMOUNT from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                      + " for Category: " + glObj.Category
                                      + " DR/CR: C";

                               glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);

                               glObj.GLErrorMsg = "Employee: " + empCode + " Unable to locate EMPLOYER AMOUNT from E-CLAIM for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                      + " for Category: " + glObj.Category
                                      + " DR/CR: D";

                               glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
                           }

                            // The row is added whatever was logged above.
                            drs.Add(drNew);

                      
                        }

                        // employer amount validation - to ensure closing ph has the right amount
                        var amountFromPH = (dr["ShowDebit"] != null && !(dr["ShowDebit"] is DBNull)) ? (decimal)dr["ShowDebit"] : decimal.Zero;
                              // The payroll side is the sum of ShowDebit and ShowCredit on dr,
                              // with DBNull counted as zero.
                              amountFromPH += (dr["ShowCredit"] != null && !(dr["ShowCredit"] is DBNull)) ? (decimal)dr["ShowCredit"] : decimal.Zero;

                        // A mismatch such as 100 from e-claim against 90 from payroll only adds
                        // two log lines; the claim rows already added stay in drs.
                        if (amountFromEClaim != amountFromPH)
                        {
                            glObj.GLErrorMsg = "Employee: " + empCode + " total claim amount from E-CLAIM (" + amountFromEClaim.ToString() + ") is not tally with the amount from payroll system (" + amountFromPH.ToString() + ") for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                   + " for Category: " + glObj.Category
                                   + " DR/CR: C";

                            glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);

                            glObj.GLErrorMsg = "Employee: " + empCode + " total claim amount from E-CLAIM (" + amountFromEClaim.ToString() + ") is not tally with the amount from payroll system (" + amountFromPH.ToString() + ") for PAYCODE: " + INDO_Mapping(glObj, glObj.PAYCODE)
                                   + " for Category: " + glObj.Category
                                   + " DR/CR: D";

                            glerrorDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
                        }
                        
                    }
                }
                else
                {
                    // Pay codes not flagged for claim GL are passed through unchanged.
                    drs.Add(dr);
                }

            }
        }
    }
}
