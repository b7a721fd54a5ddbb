/*
 * Fills the computed columns of a general-ledger output row from the GL settings object, the
 * employee and transaction rows, and the pay period. Each Render method takes the output row by
 * ref and writes one or a few columns, mostly branching on glObj.CODE. Several look up reference
 * data through DAL classes using the class's accesstoken, and failures are written with
 * glErrorLogDAL rather than thrown. Some methods read columns that others write.
 * RenderIsEmpRefNoEmpty reads EmpRefNo, RenderACCTID reads SUBCODE, and RenderBaseAmount,
 * RenderTRANSAMT and RenderSCURNAMT read ShowDebit or ShowCredit, so those columns must already be
 * filled. RenderBaseAmount keeps exchange rates in the shared dtBookRate field across calls.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region "RenderColumns"

        /// <summary>
        /// Multiplies a leave balance in days by a daily rate and writes the result to ShowDebit or
        /// ShowCredit according to Debit_Credit. Every input is read with decimal.Parse, so a
        /// DBNull (whose text is empty) or non-numeric value throws a FormatException instead of
        /// being skipped.
        /// </summary>
        private void RenderAnnualLeaveAccrualAmt(ref DataRow dr, GL globj, DataRow drTransaction)
        {

            // Any STAFF value other than EXISTING, including an empty one, takes the join-month
            // formula in the else branch.
            if (drTransaction["STAFF"].ToString().Trim() == "EXISTING")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    // By precedence only Entitle is divided by 12 and multiplied by YTDMTH.
                    // Example: BF 2, Entitle 12, YTDMTH 6, TAKEN 3, Forfeit 0, Adjustment 1 gives
                    // 2 + 6 - 3 + 1 = 6 days. AMT_EE 5200 with DayWorkPerWeek 5 gives 5200 / 260 =
                    // 20 a day, so the result is 120. A DayWorkPerWeek of 0 throws
                    // DivideByZeroException.
                    dr["ShowDebit"] = (decimal.Parse(drTransaction["BF"].ToString()) + decimal.Parse(drTransaction["Entitle"].ToString()) / 12 * decimal.Parse(drTransaction["YTDMTH"].ToString()) - decimal.Parse(drTransaction["TAKEN"].ToString()) - decimal.Parse(drTransaction["Forfeit"].ToString()) + decimal.Parse(drTransaction["Adjustment"].ToString())) * (decimal.Parse(drTransaction["AMT_EE"].ToString()) / (52 * decimal.Parse(drTransaction["DayWorkPerWeek"].ToString())));
                }
                else
                {
                    // Same formula as the debit branch, written to the credit column.
                    dr["ShowCredit"] = (decimal.Parse(drTransaction["BF"].ToString()) + decimal.Parse(drTransaction["Entitle"].ToString()) / 12 * decimal.Parse(drTransaction["YTDMTH"].ToString()) - decimal.Parse(drTransaction["TAKEN"].ToString()) - decimal.Parse(drTransaction["Forfeit"].ToString()) + decimal.Parse(drTransaction["Adjustment"].ToString())) * (decimal.Parse(drTransaction["AMT_EE"].ToString()) / (52 * decimal.Parse(drTransaction["DayWorkPerWeek"].ToString())));
                }
            }
            else
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    // Entitlement is prorated by CURRMTHJOIN over MTHJOIN, and the daily rate
                    // divides by a fixed 260 instead of using DayWorkPerWeek. Example: BF 0,
                    // Entitle 14, MTHJOIN 7, CURRMTHJOIN 3, TAKEN 1 gives 14 / 7 * 3 - 1 = 5 days.
                    // AMT_EE 2600 gives 10 a day, so the result is 50. A MTHJOIN of 0 throws.
                    dr["ShowDebit"] = (decimal.Parse(drTransaction["BF"].ToString()) + decimal.Parse(drTransaction["Entitle"].ToString()) / decimal.Parse(drTransaction["MTHJOIN"].ToString()) * decimal.Parse(drTransaction["CURRMTHJOIN"].ToString()) - decimal.Parse(drTransaction["TAKEN"].ToString()) - decimal.Parse(drTransaction["Forfeit"].ToString()) + decimal.Parse(drTransaction["Adjustment"].ToString())) * (decimal.Parse(drTransaction["AMT_EE"].ToString()) / (260));
                }
                else
                {
                    dr["ShowCredit"] = (decimal.Parse(drTransaction["BF"].ToString()) + decimal.Parse(drTransaction["Entitle"].ToString()) / decimal.Parse(drTransaction["MTHJOIN"].ToString()) * decimal.Parse(drTransaction["CURRMTHJOIN"].ToString()) - decimal.Parse(drTransaction["TAKEN"].ToString()) - decimal.Parse(drTransaction["Forfeit"].ToString()) + decimal.Parse(drTransaction["Adjustment"].ToString())) * (decimal.Parse(drTransaction["AMT_EE"].ToString()) / (260));
                }
            }
        }

        /// <summary>
        /// Maps the transaction's PAYCODE to a bonus code and reads that employee's free field
        /// through EmpMiscDAL. It parses the figure and writes AMT_EE scaled by it to ShowDebit or
        /// ShowCredit. The row is left unchanged when no query runs, no row returns, the field is
        /// null or blank, or the text does not parse.
        /// </summary>
        private void RenderBonusAccrualAmt(ref DataRow dr, GL glObj, DataRow drTransaction)
        {
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            ReportUtility util = new ReportUtility();
            // The employee code set here selects whose free-field row the query returns.
            util.EmpNo = drTransaction["EMPCODE"].ToString().Trim();
            DataTable dtFreeField = null;

            string bonusCode = string.Empty;
            bool isBonuByPercent = false;

            // The comparison is trimmed and upper-cased. Any other pay code leaves bonusCode
            // empty, so no query branch matches and nothing is written.
            if (drTransaction["PAYCODE"].ToString().Trim().ToUpper() == "BONUACCRU")
                bonusCode = "TARGETBONUS";
            else if (drTransaction["PAYCODE"].ToString().Trim().ToUpper() == "EXBONUACCRU")
                bonusCode = "EXTRABONUS";


            // Only these three combinations of bonus type and ledger read a free field. An extra
            // bonus under DRAVOVEX, or any other ledger, queries nothing.
            if (bonusCode.ToUpper() == "TARGETBONUS" && glObj.CODE == "SOLVATOR")
            {
                // The alias makes the result column carry the bonusCode name, which is how the
                // value is read back further down.
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR4 AS " + bonusCode, accesstoken);

            }
            else if (bonusCode.ToUpper() == "TARGETBONUS" && glObj.CODE == "DRAVOVEX")
            {
                // Only DRAVOVEX also reads BOOLEAN3, which decides between the percentage formula
                // and the twelfths formula below.
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR3 AS " + bonusCode + ", BOOLEAN3 AS IsBonuByPercent ", accesstoken);

            }
            else if (bonusCode.ToUpper() == "EXTRABONUS" && glObj.CODE == "SOLVATOR")
            {
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR5 AS " + bonusCode, accesstoken);
            }
            // Only the first returned row is used.
            if (dtFreeField != null && dtFreeField.Rows.Count > 0)
            {
                if (glObj.CODE == "DRAVOVEX")
                {
                    if (dtFreeField.Rows[0]["IsBonuByPercent"] != DBNull.Value
                        && dtFreeField.Rows[0]["IsBonuByPercent"].ToString().Trim() != string.Empty)
                    {
                        // Only "T" after trimming and upper-casing turns the percent formula on.
                        // For example, "F" or "Y" leaves the twelfths formula in force.
                        isBonuByPercent = dtFreeField.Rows[0]["IsBonuByPercent"].ToString().Trim().ToUpper() == "T";
                    }

                }


                // The DBNull test comes first because DBNull's text is empty. A blank value writes
                // nothing.
                if (dtFreeField.Rows[0][bonusCode] != DBNull.Value && dtFreeField.Rows[0][bonusCode].ToString().Trim() != string.Empty)
                {

                    decimal result = new decimal();
                    // Text such as "NONE" fails to parse and leaves the row unchanged without a
                    // log entry, whereas HasBonus logs such values.
                    bool isSuccess = decimal.TryParse(dtFreeField.Rows[0][bonusCode].ToString(), out result);
                    if (isSuccess)
                    {
                        // SOLVATOR always treats the figure as a percent of AMT_EE. Example:
                        // AMT_EE 4000 with 15 gives 600.
                        if (isBonuByPercent || glObj.CODE == "SOLVATOR")
                        {


                            if (dr["Debit_Credit"].ToString().Trim() == "D")
                                dr["ShowDebit"] = decimal.Parse(drTransaction["AMT_EE"].ToString()) * (result / 100);
                            else
                                dr["ShowCredit"] = decimal.Parse(drTransaction["AMT_EE"].ToString()) * (result / 100);
                        }
                        else
                        {
                            // Reached only for DRAVOVEX with the percent flag off. Example: AMT_EE
                            // 4000 with a figure of 3 gives 4000 × 0.25 = 1000.
                            if (dr["Debit_Credit"].ToString().Trim() == "D")
                                dr["ShowDebit"] = decimal.Parse(drTransaction["AMT_EE"].ToString()) * (result / 12);
                            else
                                dr["ShowCredit"] = decimal.Parse(drTransaction["AMT_EE"].ToString()) * (result / 12);
                        }
                    }



                }
            }
        }

        /// <summary>
        /// Returns true only when the mapped free field holds a value that parses as a decimal. It
        /// logs any unparseable value except "NONE" and "NIL". It uses the same column mapping as
        /// RenderBonusAccrualAmt, except that the DRAVOVEX target bonus does not read the percent
        /// flag.
        /// </summary>
        private bool HasBonus(string empCode, string bonusCode, string glid)
        {
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            ReportUtility util = new ReportUtility();
            util.EmpNo = empCode;
            DataTable dtFreeField = null;
            bool hasBonus = false;
            // glid is compared case-sensitively, while bonusCode is compared in upper case.
            if (bonusCode.ToUpper() == "TARGETBONUS" && glid == "SOLVATOR")
            {
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR4 AS " + bonusCode, accesstoken);

            }
            else if (bonusCode.ToUpper() == "TARGETBONUS" && glid == "DRAVOVEX")
            {
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR3 AS " + bonusCode, accesstoken);
            }
            else if (bonusCode.ToUpper() == "EXTRABONUS" && glid == "SOLVATOR")
            {
                dtFreeField = empMiscDAL.GetGL_FreeFieldByColumnName(util, "CHAR5 AS " + bonusCode, accesstoken);
            }
            else if (bonusCode.ToUpper() == "EXTRABONUS" && glid == "DRAVOVEX")
            {
                // Nothing is queried here, so an extra bonus under DRAVOVEX returns false, as does
                // any glid or bonus code outside these four branches.
                hasBonus = false;
            }
            if (dtFreeField != null && dtFreeField.Rows.Count > 0)
            {

                // A null or blank field counts as no bonus and is not logged.
                if (dtFreeField.Rows[0][bonusCode] != DBNull.Value && dtFreeField.Rows[0][bonusCode].ToString().Trim() != string.Empty)
                {
                    decimal result = new decimal();
                    bool isSuccess = decimal.TryParse(dtFreeField.Rows[0][bonusCode].ToString(), out result);
                    if (!isSuccess)
                    {
                        // The text is trimmed and upper-cased, so "none" and " Nil " are also
                        // silent, while a value such as "N/A" is logged.
                        if (dtFreeField.Rows[0][bonusCode].ToString().Trim().ToUpper() != "NONE" &&
                            dtFreeField.Rows[0][bonusCode].ToString().Trim().ToUpper() != "NIL")
                        {

                            // Each call that meets such a value inserts its own log entry.
                            glErrorLogDAL.GLErrorLog_Insert("Bonus Accrual: Employee [" + empCode + "] with invalid " + bonusCode + " specified.", accesstoken);
                        }
                    }
                    else
                        hasBonus = true;

                }
            }
            return hasBonus;
        }

        /// <summary>
        /// Writes REF only for the two bonus accrual pay codes; other pay codes leave it unchanged.
        /// It takes characters 4–5 then 2–3 of period.Value, so a Value of "202403" gives "BONUS
        /// 0324". A Value shorter than six characters throws ArgumentOutOfRangeException.
        /// </summary>
        private void RenderREF(ref DataRow dr, GL glObj, DataRow drTransaction, Period period)
        {
            if (drTransaction["PAYCODE"].ToString().Trim().ToUpper() == "BONUACCRU")
                dr["REF"] = "BONUS " + period.Value.Substring(4, 2) + period.Value.Substring(2, 2);
            else if (drTransaction["PAYCODE"].ToString().Trim().ToUpper() == "EXBONUACCRU")
                dr["REF"] = "EXTRABONUS " + period.Value.Substring(4, 2) + period.Value.Substring(2, 2);


        }

        /// <summary>
        /// drEmployee defaults to null but is read in the else branch, so callers must pass it
        /// whenever the GL code is not one of the listed ones.
        /// </summary>
        private void RenderEmpReferenceNumber(ref DataRow dr, GL glObj, DataRow drEmployee = null)
        {
            if ((glObj.CODE == "SOLVATOR" && (dr["GLCode"].ToString().Trim() == "CSG099" || dr["GLCode"].ToString().Trim() == "5100318" || dr["GLCode"].ToString().Trim() == "5100317")) ||
                    (glObj.CODE == "DRAVOVEX" && (dr["GLCode"].ToString().Trim() == "0081200" || dr["GLCode"].ToString().Trim() == "0060000")))
            {

                // The empty string here makes RenderIsEmpRefNoEmpty set its flag to 1 for these
                // lines.
                dr["EmpRefNo"] = "";
            }
            else
                dr["EmpRefNo"] = drEmployee["EMP_REFNO"].ToString().Trim();

        }

        /// <summary>
        /// Reads EmpRefNo, so it has to run after RenderEmpReferenceNumber. The flag is 0 for
        /// non-blank text and 1 for DBNull, empty or whitespace-only text.
        /// </summary>
        private void RenderIsEmpRefNoEmpty(ref DataRow dr, GL glObj)
        {
            if (dr["EmpRefNo"] != DBNull.Value && !string.IsNullOrEmpty(dr["EmpRefNo"].ToString().Trim()))
            {
                dr["IsEmpRefNoEmpty"] = 0;
            }
            else
            {
                dr["IsEmpRefNoEmpty"] = 1;
            }
        }

        /// <summary>
        /// The indicator is left unchanged for GL codes other than SOLVATOR and DRAVOVEX, and for
        /// reports that are not custom.
        /// </summary>
        private void RenderGLAccIndicator(ref DataRow dr, GL glObj)
        {
            // This check has to come before the general custom-report rule, because it forces F99
            // for 6620900 on SOLVATOR payroll reports whatever the GLType is.
            if (glObj.CODE == "SOLVATOR" && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL" && dr["GLCode"].ToString().Trim() == "6620900")
            {
                dr["GLAccIndicator"] = "F99";
            }
            else if ((glObj.CODE == "SOLVATOR" || glObj.CODE == "DRAVOVEX") && glObj.IsCustomGLReport)
            {
                // GLType is compared without trimming, so only an exact "P" gives F99. Every other
                // value, such as "B", gives F40.
                dr["GLAccIndicator"] = (dr["GLType"].ToString() == "P") ? "F99" : "F40";
            }

        }

        /// <summary>
        /// The code lookup below passes the class field this.accesstoken rather than the
        /// accesstoken parameter. Non-custom reports and other GL codes leave the column unchanged.
        /// </summary>
        private void RenderClassificationDesc(ref DataRow dr, GL glObj, DataRow drEmployee, bool isBankdisbursementAcc, AccessToken accesstoken)
        {
            if ((glObj.CODE == "SOLVATOR" || glObj.CODE == "DRAVOVEX") && glObj.IsCustomGLReport)
            {
                // The listed GL codes get a fixed classification text and skip the lookup.
                if (glObj.CODE == "SOLVATOR" && ((dr["GLCode"].ToString().Trim() == "CSG099" || dr["GLCode"].ToString().Trim() == "5100318")
                     || dr["GLCode"].ToString().Trim() == "5100317"))
                    dr["Classification_Desc"] = "04749.S0001";
                else if (glObj.CODE == "DRAVOVEX" && (dr["GLCode"].ToString().Trim() == "0081200" || dr["GLCode"].ToString().Trim() == "0060000"))
                    dr["Classification_Desc"] = "L0005";
                else
                {

                    // Looks up the employee's CLASSIFICATION under category CLS. A missing row or
                    // a null DESC gives an empty string.
                    CodeDAL codeDAL = new CodeDAL();
                    Code codeObj = new Code();
                    codeObj.Category.Code = "CLS";
                    codeObj.CODE = drEmployee["CLASSIFICATION"].ToString().Trim();


                    DataTable dtCode = new DataTable();
                    dtCode = codeDAL.LoadCodeandDescriptionbyCategoryandCode(codeObj, this.accesstoken);
                    dr["Classification_Desc"] = (dtCode != null && dtCode.Rows.Count > 0 && !(dtCode.Rows[0]["DESC"] is System.DBNull)) ? dtCode.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                }
            }
        }
        /// <summary>
        /// Fills BaseAmount only for SOLVATOR or DRAVOVEX custom payroll reports. Other lines are
        /// converted with the book rate for the period, and any failure leaves BaseAmount unchanged
        /// and logs an entry.
        /// </summary>
        private void RenderBaseAmount(ref DataRow dr, string baseCurrency, GL glObj, Period period, AccessToken accessToken)
        {
            if ((glObj.CODE == "SOLVATOR" || glObj.CODE == "DRAVOVEX") && glObj.IsCustomGLReport && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
            {
                // RIL lines under SOLVATOR, and all DRAVOVEX lines, are already in the base
                // currency, so the amount is copied without conversion.
                if ((glObj.CODE == "SOLVATOR" && dr["COMPANY"].ToString().Trim() == "RIL") || glObj.CODE == "DRAVOVEX")
                {
                    if (dr["Debit_Credit"].ToString().Trim() == "D")
                        dr["BaseAmount"] = dr["ShowDebit"];
                    else
                        dr["BaseAmount"] = dr["ShowCredit"];

                }
                else
                {
                    // Converts from the line's contract currency into the baseCurrency argument.
                    string sourceCurrency = dr["CONTRACT_CURRENCY"].ToString().Trim(); ;
                    string targetCurrency = baseCurrency;

                    MultiCurrencyBAL multiCurrency = new MultiCurrencyBAL();

                    // dtBookRate is a class field that is loaded only while it is null. The period
                    // of the first call that needs it fixes the rates, and later calls reuse them
                    // as long as the field stays set.
                    if (dtBookRate == null)
                        dtBookRate = multiCurrency.GetExchangeRate(period.Value, accessToken);

                    if (dtBookRate != null && dtBookRate.Rows.Count > 0)
                    {
                        // The first matching rate row is used. Example: a USD-to-SGD rate of 1.35
                        // with ShowDebit 100 on a D line gives BaseAmount 135.
                        DataRow[] foundConversions = dtBookRate.Select("SOURCECURRENCY = '" + sourceCurrency
                            + "' AND TARGETCURRENCY = '" + targetCurrency + "' ");

                        if (foundConversions != null && foundConversions.Length != 0)
                        {
                            decimal result = new decimal();
                            // ShowDebit and ShowCredit are parsed with decimal.Parse below, so
                            // they must hold numeric text by this point.
                            bool isSuccess = decimal.TryParse(foundConversions[0]["BOOK_RATE"].ToString(), out result);
                            if (isSuccess)
                            {
                                if (dr["Debit_Credit"].ToString().Trim() == "D")
                                    dr["BaseAmount"] = decimal.Parse(dr["ShowDebit"].ToString()) * result;
                                else
                                    dr["BaseAmount"] = decimal.Parse(dr["ShowCredit"].ToString()) * result;
                            }
                            else
                            {
                                // An unparseable rate is logged and BaseAmount stays unchanged.
                                // The same happens when no rate row or no rate table is found.
                                glErrorLogDAL.GLErrorLog_Insert("Invalid Book Keeping Rate (" + foundConversions[0]["BOOK_RATE"].ToString() + ") of conversion from " + sourceCurrency + " to " + targetCurrency + ". ", accesstoken);
                            }
                        }
                        else
                        {
                            glErrorLogDAL.GLErrorLog_Insert("Unable to locate Book Keeping Rate from Source Currency: " + sourceCurrency + " to Target Currency: " + targetCurrency + ". ", accesstoken);
                        }
                    }
                    else
                    {
                        glErrorLogDAL.GLErrorLog_Insert("Unable to locate Book Keeping Rate for Period " + period.Value + ". ", accesstoken);
                    }
                }

            }

        }

        /// <summary>
        /// Runs only when the GL has sub-codes and writes the first row's GLSUBCODE. A null dataset
        /// or one with no tables leaves SubCode unchanged. RenderACCTID later reads this column.
        /// </summary>
        private void RenderSubCode(ref DataRow dr, GL glObj, int subCodeId, AccessToken accessToken)
        {
            if (glObj.HasSubCode)
            {
                DataSet dsSubCode = LoadSubCode_ByID(accessToken, subCodeId);
                if (dsSubCode != null && dsSubCode.Tables.Count > 0)
                {
                    DataTable dtSubCode = dsSubCode.Tables[0];
                    if (dtSubCode != null && dtSubCode.Rows.Count > 0)
                    {
                        dr["SubCode"] = dtSubCode.Rows[0]["GLSUBCODE"];
                    }
                    else
                    {
                        // An empty sub-code table gives APE a string of twenty zeros and every
                        // other GL an empty string.
                        if (glObj.CODE == "APE")
                            dr["SubCode"] = "00000000000000000000";
                        else

                            dr["SubCode"] = "";
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the GL's department. Only APE changes it: P lines take DEPARTMENT_CODE from
        /// the cost-centre mapping, B lines take "A", and any other GLType keeps the default.
        /// </summary>
        private void RenderDepartment(ref DataRow dr, GL glObj)
        {
            dr["DEPARTMENT"] = glObj.Department.Trim();

            if (glObj.CODE == "APE")
            {
                if (dr["GLType"].ToString().Trim() == "P")
                {
                    GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
                    DataTable dtGLCostDepCatMapping = glCstDepCatMappingDAL.Load(new GLCstDepCatMapping() { CostCentreCode = glObj.Cost_Centre.Trim() }, accesstoken);
                    // A missing row, a null value or a blank value falls back to the GL's own
                    // department.
                    if (dtGLCostDepCatMapping != null && dtGLCostDepCatMapping.Rows.Count > 0 && !(dtGLCostDepCatMapping.Rows[0]["DEPARTMENT_CODE"] is DBNull)
                        && !String.IsNullOrEmpty(dtGLCostDepCatMapping.Rows[0]["DEPARTMENT_CODE"].ToString().Trim()))
                        dr["DEPARTMENT"] = dtGLCostDepCatMapping.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    else
                        dr["DEPARTMENT"] = glObj.Department.Trim();
                }
                else if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["DEPARTMENT"] = "A";
                }
            }
        }

        /// <summary>
        /// Returns the category instead of writing it to the row. APE reads CATEGORY_CODE from the
        /// same cost-centre mapping that RenderDepartment uses, with a separate query per call, and
        /// falls back to glObj.Category.
        /// </summary>
        private string RenderCategory(GL glObj)
        {
            if (glObj.CODE == "APE")
            {
                GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
                DataTable dtGLCostDepCatMapping = glCstDepCatMappingDAL.Load(new GLCstDepCatMapping() { CostCentreCode = glObj.Cost_Centre.Trim() }, accesstoken);
                if (dtGLCostDepCatMapping != null && dtGLCostDepCatMapping.Rows.Count > 0 && !(dtGLCostDepCatMapping.Rows[0]["CATEGORY_CODE"] is DBNull)
                    && !String.IsNullOrEmpty(dtGLCostDepCatMapping.Rows[0]["CATEGORY_CODE"].ToString().Trim()))
                    return dtGLCostDepCatMapping.Rows[0]["CATEGORY_CODE"].ToString().Trim();
                else
                    return glObj.Category.Trim();
            }
            else
                return glObj.Category.Trim();
        }

        /// <summary>
        /// Only JCD is handled, and it needs drEmployee for the company. The mapping is keyed by
        /// company, the GL department and the activity "BLANKEMPTY". Only B lines receive the
        /// profit centre; P lines and lines with no mapping get an empty string.
        /// </summary>
        private void RenderProfitCentre(ref DataRow dr, GL glObj, DataRow drEmployee = null)
        {
            if (glObj.CODE == "JCD")
            {
                GLDepActCodeMappingDAL glDepActCodeMappingDAL = new GLDepActCodeMappingDAL();
                DataTable dtGLDepActCodeMapping = glDepActCodeMappingDAL.Load(new GLDepActCodeMapping() { CompanyCode = drEmployee["COMPANY"].ToString().Trim(), DepartmentCode = glObj.Department.Trim(), ActivityCode = "BLANKEMPTY" }, accesstoken);
                if (dtGLDepActCodeMapping != null && dtGLDepActCodeMapping.Rows.Count > 0 && !(dtGLDepActCodeMapping.Rows[0]["PROFITCENTRE_CODE"] is DBNull))
                    dr["PROFIT_CTR"] = (dr["GLType"].ToString() == "B") ? dtGLDepActCodeMapping.Rows[0]["PROFITCENTRE_CODE"].ToString().Trim() : "";
                else
                    dr["PROFIT_CTR"] = "";
            }
        }
        /// <summary>
        /// For JCD, one GL code gets F50 and the rest get an empty string. Other GL codes leave
        /// TrxType unchanged.
        /// </summary>
        private void RenderTransactionType(ref DataRow dr, GL glObj)
        {
            if (glObj.CODE == "JCD")
                dr["TrxType"] = (dr["GLCODE"].ToString().Trim() == "1513200000") ? "F50" : "";
        }

        /// <summary>
        /// Clears STATUS on every row, whatever the GL.
        /// </summary>
        private void RenderStatus(ref DataRow dr, GL glObj)
        {
            dr["STATUS"] = "";
        }

        /// <summary>
        /// SOAP maps three employee company codes to fixed codes, comparing trimmed and
        /// case-sensitively. Any other case copies the trimmed company code.
        /// </summary>
        private void RenderCOMPANY(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            if (glObj.CODE == "SOAP" && drEmployee["COMPANY"].ToString().Trim() == "SOAPAC")
            {
                dr["COMPANY"] = "9021";
            }
            else if (glObj.CODE == "SOAP" && drEmployee["COMPANY"].ToString().Trim() == "NORCE")
            {
                dr["COMPANY"] = "9026";
            }
            else if (glObj.CODE == "SOAP" && drEmployee["COMPANY"].ToString().Trim() == "FSSG")
            {
                dr["COMPANY"] = "500";
            }
            else
            {
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
            }
        }

        /// <summary>
        /// Example: StartDate in March 2024 gives "MAR24 Payroll". The month abbreviation follows
        /// the current culture.
        /// </summary>
        private void RenderTEXT(ref DataRow dr, GL glObj, Period period)
        {
            dr["TEXT"] = period.StartDate.ToString("MMMyy").ToUpper().Trim() + " Payroll";
        }

        /// <summary>
        /// Example with GL code 5100: sub-code 01 gives "5100-01", no sub-code on a B line gives
        /// "5100", and otherwise the untrimmed department and cost centre are appended, as in
        /// "5100-D1-C2".
        /// </summary>
        private void RenderACCTID(ref DataRow dr, GL glObj)
        {
            if (dr["SUBCODE"].ToString().Trim() != "")
                dr["ACCTID"] = dr["GLCODE"].ToString().Trim() + "-" + dr["SUBCODE"].ToString().Trim();
            else if (dr["GLTYPE"].ToString().Trim() == "B")
                dr["ACCTID"] = dr["GLCODE"].ToString().Trim();
            else
                dr["ACCTID"] = dr["GLCODE"].ToString().Trim() + "-" + glObj.Department + "-" + glObj.Cost_Centre;
        }

        /// <summary>
        /// Takes the absolute value of Amount1, so -250 on a D line gives JRNLDR 250 and JRNLCR 0.
        /// Any Debit_Credit other than "D" is treated as a credit.
        /// </summary>
        private void RenderJRNLDRCR(ref DataRow dr, GL glObj)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                dr["JRNLDR"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                dr["JRNLCR"] = 0;
            }
            else
            {
                dr["JRNLCR"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                dr["JRNLDR"] = 0;
            }
        }

        /// <summary>
        /// Unlike RenderJRNLDRCR, this keeps the sign. Debit_Credit values other than D or C leave
        /// TRANSAMT unchanged.
        /// </summary>
        private void RenderTRANSAMT(ref DataRow dr, GL glObj)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D")
                dr["TRANSAMT"] = decimal.Parse(dr["ShowDebit"].ToString());
            else if (dr["Debit_Credit"].ToString().Trim() == "C")
                dr["TRANSAMT"] = decimal.Parse(dr["ShowCredit"].ToString());
        }

        /// <summary>
        /// Same rule as RenderTRANSAMT, written to SCURNAMT.
        /// </summary>
        private void RenderSCURNAMT(ref DataRow dr, GL glObj)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D")
                dr["SCURNAMT"] = decimal.Parse(dr["ShowDebit"].ToString());
            else if (dr["Debit_Credit"].ToString().Trim() == "C")
                dr["SCURNAMT"] = decimal.Parse(dr["ShowCredit"].ToString());
        }

        /// <summary>
        /// The division is copied without trimming.
        /// </summary>
        private void RenderDivision(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            dr["DIVISION"] = drEmployee["DIVISION"].ToString();
        }

        /// <summary>
        /// DateTime.MinValue marks an unset posting date, which omits the date suffix. Example:
        /// "OPS", "Basic" and a posting date in March 2024 give "OPS-Basic-Mar24". With the default
        /// division the text starts with "-".
        /// </summary>
        private void RenderTRANSDESC(ref DataRow dr, GL glObj, string divisionDESC = "")
        {
            if (glObj.DateofPosting == DateTime.MinValue)
                dr["TRANSDESC"] = divisionDESC + "-" + dr["PayItemDesc"].ToString().Trim();
            else
                dr["TRANSDESC"] = divisionDESC + "-" + dr["PayItemDesc"].ToString().Trim() + "-" + glObj.DateofPosting.ToString("MMMyy");
        }

        /// <summary>
        /// For OMD, P lines prefix the cost centre, and B lines replace its last two characters
        /// with "00". For example, cost centre C1234 and code 600 give "C1200600". A cost centre
        /// shorter than two characters throws.
        /// </summary>
        private void RenderGLCode(ref DataRow dr, GL glObj)
        {
            if (glObj.CODE == "OMD")
            {
                if (dr["GLType"].ToString().Trim() == "P")
                    dr["GL_Code"] = (glObj.Cost_Centre.ToString().Trim() + dr["GLCode"].ToString().Trim());
                else if (dr["GLType"].ToString().Trim() == "B")
                    dr["GL_Code"] = (glObj.Cost_Centre.ToString().Trim().Substring(0, glObj.Cost_Centre.ToString().Trim().Length - 2) + "00" + dr["GLCode"].ToString().Trim());
            }
            else if (glObj.CODE == "ZALSAZO")
            {
                // ZALSAZO builds its code the same way as OMD for P lines but uses the bare code
                // for B lines. GLType values other than B or P leave GL_Code unchanged before the
                // 12-character cut.
                if (dr["GLType"].ToString().Trim() == "B")
                    dr["GL_Code"] = dr["GLCode"].ToString().Trim();
                else if (dr["GLType"].ToString().Trim() == "P")
                    dr["GL_Code"] = (glObj.Cost_Centre.ToString().Trim() + dr["GLCode"].ToString().Trim());

                // ZALSAZO codes are cut to the first 12 characters.
                if (dr["GL_Code"].ToString().Trim().Length > 12)
                    dr["GL_Code"] = dr["GL_Code"].ToString().Trim().Substring(0, 12);
            }
            else if (glObj.CODE == "ITSO")
            {
                // ITSO rewrites the source GLCode column, not GL_Code, so any later step reading
                // GLCode sees 5119000 for these job grades.
                if (dr["GLCode"].ToString().Trim() == "5111100" && (dr["JOB_GRADE"].ToString().Trim() == "INTERN" || dr["JOB_GRADE"].ToString().Trim() == "CONRGEN"))
                    dr["GLCode"] = "5119000";
            }
        }

        /// <summary>
        /// GL codes 5000 and 1101 get a fixed "-HC" narration. Other codes look up the allowance
        /// description for glObj.PAYCODE and the period year through the supplied connection.
        /// </summary>
        private void RenderNARRATION(ref DataRow dr, GL glObj, Period period, DataRow dremployee, DbConnect dbconn)
        {
            if (dr["GLCode"].ToString().Trim() == "5000" || dr["GLCode"].ToString().Trim() == "1101")
                dr["NARRATION"] = "PYR " + Convert.ToDateTime(period.StartDate.ToString()).ToString("MMMyy") + "-HC";
            else
            {
                AllowanceDAL allowanceDAL = new AllowanceDAL();
                string strAllowDesc = allowanceDAL.GetAllowanceDescriptionDB(glObj.PAYCODE, period.Year, dbconn);

                // The description is joined directly to EMP_CODE with no separator. Example: March
                // 2024, "Transport" and E01 give "PYR Mar24-TransportE01". An empty description
                // falls back to PayItemDesc.
                if (strAllowDesc != string.Empty)
                    dr["NARRATION"] = "PYR " + Convert.ToDateTime(period.StartDate.ToString()).ToString("MMMyy") + "-" + strAllowDesc.Trim() + dremployee["EMP_CODE"].ToString().Trim();
                else
                    dr["NARRATION"] = "PYR " + Convert.ToDateTime(period.StartDate.ToString()).ToString("MMMyy") + "-" + dr["PayItemDesc"].ToString().Trim();
            }
        }

        /// <summary>
        /// Looks up the employee's cost centre under category CST. A missing row or null DESC falls
        /// back to the cost-centre code itself.
        /// </summary>
        private void RenderCOSTCENTREDescription(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            CodeDAL codeDAL = new CodeDAL();
            Code codeObj = new Code();
            codeObj.Category.Code = "CST";
            codeObj.CODE = drEmployee["COSTCENTER"].ToString().Trim();

            DataTable dtCode = new DataTable();
            dtCode = codeDAL.LoadCodeandDescriptionbyCategoryandCode(codeObj, accesstoken);
            dr["COST_CENTRE_DESC"] = (dtCode != null && dtCode.Rows.Count > 0 && !(dtCode.Rows[0]["DESC"] is System.DBNull)) ? dtCode.Rows[0]["DESC"].ToString().Trim() : drEmployee["COSTCENTER"].ToString().Trim();

        }
        private void RenderLineDesc(ref DataRow dr, GL glObj, Period period)
        {
            // "\x27" is an apostrophe. Example: EndDate 31 March 2024 and "Salary" give "MAR'24
            // Salary".
            dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + "\x27" + period.EndDate.ToString("yy").ToUpper().Trim() + " " + dr["LineDesc"].ToString().Trim();
        }

        /// <summary>
        /// P lines get the MAPCODE of the row's CENTRE_CODE under category DEP, unless their GL
        /// code is in BLANKProgCommGLCodeList. B lines get an empty string, and other types are
        /// left unchanged.
        /// </summary>
        private void RenderCommCode(ref DataRow dr, GL glObj)
        {
            if (dr["GLType"].ToString().Trim() == "P")
            {
                if (BLANKProgCommGLCodeList.Contains(dr["GLCode"].ToString().Trim()))
                    dr["Comm_Code"] = "";
                else
                {
                    CodeDAL codeDAL = new CodeDAL();
                    Code codeObj = new Code();
                    codeObj.Category.Code = "DEP";
                    codeObj.CODE = dr["CENTRE_CODE"].ToString().Trim();

                    DataTable dtCode = new DataTable();
                    dtCode = codeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, accesstoken);
                    dr["Comm_Code"] = (dtCode != null && dtCode.Rows.Count > 0 && !(dtCode.Rows[0]["MAPCODE"] is System.DBNull)) ? dtCode.Rows[0]["MAPCODE"].ToString().Trim() : "";
                }
            }
            else if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["Comm_Code"] = "";
            }
        }

        /// <summary>
        /// Applies to every GLType. It takes the MAPCODE of the GL's cost centre under category
        /// CST, or an empty string when there is none, and runs a query on each call.
        /// </summary>
        private void RenderFundCode(ref DataRow dr, GL glObj)
        {
            CodeDAL codeDAL = new CodeDAL();
            Code codeObj = new Code();
            codeObj.Category.Code = "CST";
            codeObj.CODE = glObj.Cost_Centre.ToString().Trim();

            DataTable dtCode = new DataTable();
            dtCode = codeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, accesstoken);
            dr["Fund_Code"] = (dtCode != null && dtCode.Rows.Count > 0 && !(dtCode.Rows[0]["MAPCODE"] is System.DBNull)) ? dtCode.Rows[0]["MAPCODE"].ToString().Trim() : "";
        }

        /// <summary>
        /// Uses the same blank list and GLType rules as RenderCommCode, but P lines take the GL's
        /// cost-centre description instead of a lookup.
        /// </summary>
        private void RenderProgramCode(ref DataRow dr, GL glObj)
        {
            if (dr["GLType"].ToString().Trim() == "P")
            {
                if (BLANKProgCommGLCodeList.Contains(dr["GLCode"].ToString().Trim()))
                    dr["Program_Code"] = "";
                else
                {
                    dr["Program_Code"] = glObj.Cost_Centre_Desc.ToString().Trim();
                }
            }
            else if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["Program_Code"] = "";
            }
        }

        private void RenderDocNo(ref DataRow dr, GL glObj, Period period, AccessToken accessToken)
        {
            // The parameter is keyed by the code from GetCODE and the GL company. Only the text
            // before the first comma is kept, so "JV,XYZ" becomes "JV".
            string glParameterValue = GLPara_GetParameter(new GL() { CODE = GetCODE(accessToken), KEY = glObj.COMPANY.Trim() }, accessToken);

            if (glParameterValue.Contains(','))
            {
                string[] docCD = glParameterValue.Split(',');
                glParameterValue = docCD[0].ToString();
            }

            // Takes characters 2–3 then 4–5 of period.Value, the reverse of RenderREF, and adds a
            // fixed 00001. A Value of "202403" with prefix JV gives "JV-240300001".
            dr["DocNo"] = glParameterValue + "-" + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + "00001";
        }

        private void RenderDescription(ref DataRow dr, GL glObj, Period period)
        {
            // Uses the string forms of period.Month and period.Year.
            dr["Description"] = "Payroll " + period.Month + "-" + period.Year;
        }


        private void RenderDocumentHeader(ref DataRow dr, GL glObj, Period period)
        {
            // Reads the row's Category column, so it must be filled before this runs. Example:
            // "ADM" and "March" give "ADM STAFF SALARY (MARCH)".
            dr["DOC_HEADER"] = dr["Category"].ToString().Trim() + " STAFF SALARY (" + period.MonthName.Trim().ToUpper() + ")";
        }


        #endregion
    }
}
