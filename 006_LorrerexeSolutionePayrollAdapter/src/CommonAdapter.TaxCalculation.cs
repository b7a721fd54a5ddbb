/*
 * Builds the pay-code lists that the tax calculation splices into SQL IN clauses. Each list is a
 * string of codes joined by ',' with no outer quotes, such as A','B, so a caller can write IN
 * ('...') around it. The full-tax getters pick rows by one IS_TAX value from allowance tables
 * already cached in DbConn.dbDataSet under tempPCAllow, tempOtAllow, tempSfAllow and tempRdAllow.
 * The last-year methods query P_HTRX history for the employees and period range in the CommonClass
 * item, and GetAllAllownace_LY must run before the bonus, director, commission, pension and
 * transport _LY getters, because they only filter the tempPCAllow_LastYear table it loads. Results
 * and errors pass through the class's shared bResult, sSQL and sErrMsg fields, and EscapeSqlValue
 * and EscapeSqlList double single quotes in values placed into SQL text.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        #region Full Tax Calculation
        #region Taxable Allowance
        //6 : OTHERALLOW - Other Taxable Allowance
        public bool GetOtherAllowPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            // Nothing below sets bResult to false, so this getter returns true even when no table
            // is cached. An empty sPayCode is the only sign that no code matched.
            bResult = true;
            sPayCode = "";

            // Each of the four cached tables is read only if it exists and has rows. A missing or
            // empty table adds nothing, so the list may come from any subset of the four.
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // Only rows whose IS_TAX is 63 are kept. A code found in more than one table is
                // appended once per table, because nothing removes duplicates.
                dr = dtTbl.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        // Each code is trimmed, any single quote in it is doubled for SQL, and ','
                        // is appended. For codes A and O'B the string grows to A','O''B','.
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The overtime table follows the same exists-and-has-rows guard, and its codes land
            // after those from tempPCAllow.
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // Cutting the last three characters drops the trailing ',' so A','B',' becomes A','B.
            // With no match the string stays empty and is not cut, which avoids a negative length.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //7 : GRATUITY - Gratuity
        public bool GetGratuityPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            // This method scans the same four tables in the same PC, OT, SF, RD order as the
            // other-allowance getter, so codes come out grouped by source table.
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 71 selects the codes gathered here.
                dr = dtTbl.Select("IS_TAX='71'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='71'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='71'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The rest-day table is scanned last, so its codes end the list.
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='71'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // The trim turns X','Y',' into X','Y. An empty result stays "" and the method still
            // returns true.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //8 : COMPENSATE - Compensation
        public bool GetCompensionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 72 selects the codes here. Apart from that value, the four-table scan
                // matches the getters above.
                dr = dtTbl.Select("IS_TAX='72'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='72'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='72'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // If only the rest-day table holds matching rows, the list contains just those codes.
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='72'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // For one match C the string goes from C',' to C. Three characters are always removed
            // because each code added exactly three.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //9 : NOTICE_PAY - Notice Pay
        public bool GetNoticePayPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 73 selects the codes here, collected from all four cached tables.
                dr = dtTbl.Select("IS_TAX='73'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='73'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='73'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='73'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // The trailing ',' is removed only when at least one code was appended.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //10 : EX_GRATIA - Ex-Gratia
        public bool GetExGratiaPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 74 selects the codes here. The same code appearing in both tempPCAllow
                // and tempOtAllow would be listed twice.
                dr = dtTbl.Select("IS_TAX='74'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='74'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='74'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='74'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // The final separator is trimmed, giving a string ready to sit between the quotes of
            // IN ('...').
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //11 : OTHERLUMPSUM - Other Lump Sum Payment
        public bool GetOtherLumpSumPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 75 selects the codes here, with the same per-table guards and ordering as
                // the getters above.
                dr = dtTbl.Select("IS_TAX='75'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = dtTbl.Select("IS_TAX='75'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = dtTbl.Select("IS_TAX='75'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = dtTbl.Select("IS_TAX='75'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }

                }
            }
            // With no match sPayCode is returned as "", together with a true result.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        #endregion

        #region Benefit in Kind
        //12 :DPSACCCA - Benefit in Kind Calculation Basic
        public bool GetBenefitInKind(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode, ref string sBField)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // Only tempPCAllow is scanned here, for IS_TAX 12. The overtime, shift and
                // rest-day tables are not consulted.
                dr = dtTbl.Select("IS_TAX='12'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                        // Each BFIELD value is appended in step with its code, so the nth entry of
                        // sBField belongs to the nth entry of sPayCode. For rows (A, F1) and (B,
                        // F2) the lists become A','B and F1','F2 after trimming.
                        sBField = sBField + (dr[i]["BFIELD"].ToString().Trim() + "','");
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            // sBField gets the same three-character trim as sPayCode, which drops its final ','.
            if (sBField != string.Empty)
                sBField = sBField.Substring(0, sBField.Length - 3);

            return bResult;
        }
        #endregion

        #region Fixed Tax
        //18 :OTHERFUND - Other Provident Funds Contribution
        public bool GetOtherFundContribution(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 99 selects the codes here, read from tempPCAllow only.
                dr = dtTbl.Select("IS_TAX='99'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The trailing ',' is trimmed, and an empty list stays empty.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        //19 :LIFE_INS - Life Insurance Premiums Deduction From Salaried
        public bool GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // IS_TAX 98 selects the codes here, again from tempPCAllow only.
                dr = dtTbl.Select("IS_TAX='98'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        //20 :BFITBAS - Benefit in Kind
        public bool GetBenefitInKindTax(ref DbConnect DbConn, string Year, ref string sPayCode, ref string sBField)
        {
            DataTable dtTbl = new DataTable();

            // Unlike the cached getters, this one queries ALLOWNCE directly for the given year and
            // takes the IS_TAX 12 codes with their BFIELD. The RTRIM aliases name the result
            // columns ALLOWNCE and BFIELD, which the loop below reads.
            sSQL = "SELECT RTRIM(ALLOW_CODE)ALLOWNCE,RTRIM(BFIELD)BFIELD FROM ALLOWNCE WHERE [YEAR]='" + EscapeSqlValue(Year) + "' AND IS_TAX='12' ";

            bResult = true;
            // FillTable fills a local table, so nothing is stored in DbConn.dbDataSet. On failure
            // DbConn.ErrMsg is copied to sErrMsg and false is returned before either list is
            // touched.
            bResult = DbConn.FillTable(sSQL, false, ref dtTbl);
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (dtTbl != null && dtTbl.Rows.Count > 0)
            {
                for (int i = 0; i < dtTbl.Rows.Count; i++)
                {
                    // Codes and BFIELD values are appended in pairs in row order. Quotes in the
                    // code are doubled, and each entry gets a ',' separator that is trimmed below.
                    sPayCode = sPayCode + (dtTbl.Rows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    sBField = sBField + (dtTbl.Rows[i]["BFIELD"].ToString().Trim() + "','");
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            if (sBField != string.Empty)
                sBField = sBField.Substring(0, sBField.Length - 3);

            return bResult;
        }
        #endregion

        #endregion

        #region LESSER tax calculation

        public bool GetGrossSalaryPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();

            // BASIC and TOTAL_NPL always head the list, so the final trim always runs and the
            // result is never empty. If HOUSING is the only taxable allowance found, the list ends
            // as BASIC','TOTAL_NPL','HOUSING.
            sPayCode = "BASIC','TOTAL_NPL','";
            // A last-year allowance with IS_TAX 1 counts only if P_HTRX holds an ALLOW transaction
            // for one of the listed employees within the period range. GROUP BY returns each code
            // once, however many transactions it has.
            sSQL = "\r\n SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P \r\n WHERE [YEAR]='" + item.iLastYear + @"' AND A.IS_TAX = '1'
 AND A.ALLOW_CODE = P.PAYCODE
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')
 GROUP BY ALLOW_CODE";

            // The result is opened under the name tempPCAllow, the name the full-tax getters above
            // read from. What those getters return therefore depends on whether this method ran
            // before them.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Every row of the query result is a taxable code, so no IS_TAX filtering is needed
            // here, unlike in the cached getters.
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                for (int i = 0; i < dtTbl.Rows.Count; i++)
                {
                    sPayCode = sPayCode + (dtTbl.Rows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                }
            }

            // Overtime codes come from PPARA_OT for the item's profile, limited to IS_TAX 1 and to
            // OVERTIME transactions in the same employee and period window.
            sSQL = @"SELECT OT_DESC FROM PPARA_OT,P_HTRX P 
 WHERE PPARA_OT.OT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'OVERTIME'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')
 AND PPARA_OT.PROFILECODE ='" + EscapeSqlValue(item.sProfileCode) + @"'
 AND IS_TAX = '1'
 GROUP BY PPARA_OT.OT_DESC";
            // Each query step returns false at once on a database error, with DbConn.ErrMsg in
            // sErrMsg, and the later code groups are not added.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            dtTbl = new DataTable();
            if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCOT"];
                for (int i = 0; i < dtTbl.Rows.Count; i++)
                {
                    // Overtime codes are appended after the allowance codes, with quotes doubled
                    // and a ',' separator.
                    sPayCode = sPayCode + (dtTbl.Rows[i]["OT_DESC"].ToString().Trim().Replace("'", "''") + "','");
                }
            }

            // Shift codes come from PPARA_SF for the same profile, IS_TAX 1, and SHIFT
            // transactions in the window.
            sSQL = @"SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P
 WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'SHIFT'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')
 AND PPARA_SF.PROFILECODE ='" + EscapeSqlValue(item.sProfileCode) + @"'
 AND IS_TAX = '1'
 GROUP BY PPARA_SF.SHIFT_DESC";
            // This step reuses the name tempPCOT. The overtime rows have already been appended to
            // sPayCode before the name is reused.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            dtTbl = new DataTable();
            if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCOT"];
                for (int i = 0; i < dtTbl.Rows.Count; i++)
                {
                    sPayCode = sPayCode + (dtTbl.Rows[i]["SHIFT_DESC"].ToString().Trim().Replace("'", "''") + "','");
                }
            }

            // Rest-day codes are taxable by PPARA_RD where that table exists, else by the DEFAULT
            // profile's RESTDAY_TAX in PAYPARA1, as for the current year.
            int iExists = 0;
            // The count of sys.tables rows whose object_id matches PPARA_RD is 1 when that table
            // exists. A value of 1 selects the per-profile rest-day query, and any other value
            // selects the PAYPARA1 fallback.
            bResult = DbConn.ExecuteScalar("SELECT Count(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'PPARA_RD')", bWithTrans, ref iExists);
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (iExists == 1)
                sSQL = @"SELECT PPARA_RD.RESTDAY_TYPE PAYCODE FROM PPARA_RD,P_HTRX P
 WHERE PPARA_RD.RESTDAY_TYPE = P.PAYCODE
 AND P.TRANSTYPE = 'RESTDAY'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')
 AND PPARA_RD.PROFILECODE ='" + EscapeSqlValue(item.sProfileCode) + @"'
 AND RESTDAY_TAX = '1'
 GROUP BY PPARA_RD.RESTDAY_TYPE";
            else
                sSQL = @"SELECT distinct PAYCODE FROM P_HTRX P
 WHERE P.TRANSTYPE = 'RESTDAY'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT')= '1'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')";
            // Rest-day results go to tempPCRS and are read through a PAYCODE column. Both query
            // variants supply that column, the PPARA_RD query by alias.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCRS");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            dtTbl = new DataTable();
            if (DbConn.dbDataSet.Tables["tempPCRS"] != null && DbConn.dbDataSet.Tables["tempPCRS"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCRS"];
                for (int i = 0; i < dtTbl.Rows.Count; i++)
                {
                    // Rest-day codes come last, after allowance, overtime and shift codes.
                    sPayCode = sPayCode + (dtTbl.Rows[i]["PAYCODE"].ToString().Trim().Replace("'", "''") + "','");
                }
            }

            // Because the list starts with BASIC and TOTAL_NPL, this condition always holds here,
            // and only the last ',' is removed.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// Loads into tempPCAllow_LastYear every last-year allowance code that the listed employees
        /// received in the period range, with its IS_TAX and BFIELD. The _LY category getters below
        /// only filter this table.
        /// </summary>
        public bool GetAllAllownace_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dtTbl = new DataTable();

            // The IN list fixes which categories can be found later. An allowance with any other
            // IS_TAX, such as 1, never reaches the cached table, and GROUP BY gives one row per
            // code, category and BFIELD combination.
            sSQL = @"SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE A,P_HTRX P 
 WHERE [YEAR]='" + item.iLastYear + @"' AND A.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99')
 AND A.ALLOW_CODE = P.PAYCODE
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + EscapeSqlValue(item.sFromLastPeriod) + "' AND '" + EscapeSqlValue(item.sToLastPeriod) + @"'
 AND P.EMPCODE IN ('" + EscapeSqlList(item.sEmployeeList) + @"')
 GROUP BY ALLOW_CODE,IS_TAX,BFIELD";

            // The method's result is OpenTable's success flag, and sErrMsg is set when it fails.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow_LastYear");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        //2 : ALLOWBONUS - Bonus
        public bool GetBonusPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // Bonus codes are the IS_TAX 2 rows of the last-year cache. If GetAllAllownace_LY
                // has not run, the table is missing and the list is empty.
                dr = dtTbl.Select("IS_TAX='2'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        // Codes beginning with BONUSP are skipped, compared after trimming and
                        // upper-casing. For example, bonusp01 is left out and BONUS01 is kept.
                        if (dr[i]["ALLOWNCE"].ToString().Trim().ToUpper().StartsWith("BONUSP"))
                        { }
                        else
                            sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The trailing ',' is trimmed when any bonus code was kept. If every match began with
            // BONUSP, the result is "".
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //3 : ALLOWDIRECT - Director Fee
        public bool GetDirectorPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // IS_TAX 3 rows from the last-year cache are collected. A code can repeat only if
                // it was cached with more than one BFIELD, because the loading query groups by
                // both.
                dr = dtTbl.Select("IS_TAX='3'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The last separator is removed, giving D1','D2 for two director codes.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //4 : COMMISSION - Commission
        public bool GetCommisionPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // IS_TAX 4 rows from the last-year cache are collected, in the cache's row order.
                dr = dtTbl.Select("IS_TAX='4'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // An empty list stays "", and the method still returns true.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //5 : PENSION - Pension
        public bool GetPensionPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // IS_TAX 5 rows from the last-year cache are collected.
                dr = dtTbl.Select("IS_TAX='5'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The trailing ',' is trimmed so the list can go straight into IN ('...').
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        //61 : TRANSPORT - Transport
        public bool GetTransportPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dtTbl = new DataTable();
            DataRow[] dr = null;
            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dtTbl = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // IS_TAX 61 rows from the last-year cache are collected. The cache also holds
                // IS_TAX 62, but that value is not read here.
                dr = dtTbl.Select("IS_TAX='61'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode = sPayCode + (dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','");
                    }
                }
            }

            // The final ',' is dropped only when at least one transport code was found.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal, turning O'B into
        /// O''B. A null input comes back as null, which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes a list already joined as A','B and escapes each item without doubling quotes that
        /// are already doubled.
        /// </summary>
        private static string EscapeSqlList(string value)
        {
            if (value == null)
                return null;
            // Splitting on ',' separates the items. Each item has '' collapsed to ' and is then
            // escaped again, so E1','O''B and E1','O'B both come out as E1','O''B.
            string[] items = value.Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++)
                items[i] = EscapeSqlValue(items[i].Replace("''", "'"));
            // Rejoining with ',' restores the separators, and the caller still supplies the outer
            // quotes of IN ('...').
            return string.Join("','", items);
        }
    }
}
