/*
 * Turns rows of payroll tables that already sit in the connection's shared DataSet into a list of
 * pay codes for a SQL filter. Each method looks up one or more tables by name and takes the rows
 * whose IS_TAX column matches a fixed code. It joins their ALLOWNCE values with the separator
 * "','", doubling any single quote, and drops the trailing separator. Wrapping the result in
 * single quotes then gives a list such as 'A','B'. The methods share only the class field bResult
 * and read nothing from the database.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        #region GC

        /// <summary>
        /// Collects the ALLOWNCE codes of tempPCAllow_LastYear rows whose IS_TAX is '62' into
        /// sPayCode. If the table or matching rows are missing, sPayCode comes back empty.
        /// </summary>
        public Boolean GetEntertainmentPayCode_LY(ref DbConnect DbConn,
                                       Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            // bResult is a field shared by the partial class; every path here sets it to true and
            // returns it, so the return value never signals failure.
            bResult = true;
            sPayCode = "";

            // The DataSet's table indexer returns null for an unknown name, so this check lets a
            // missing table yield an empty result instead of throwing.
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                // Select parses the filter as a DataTable expression, so the code must stay quoted
                // exactly as the other methods quote theirs.
                dr = table.Select("IS_TAX='62'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        // Each code is trimmed, its single quotes are doubled for a SQL literal,
                        // and the separator is appended. For rows "ENT1 " and "O'T" this builds
                        // "ENT1','O''T','". A DBNull value becomes an empty entry.
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // Every appended entry ends with the three-character separator, so a non-empty string
            // is at least three long. Cutting three characters removes only the final separator:
            // "ENT1','O''T','" becomes "ENT1','O''T".
            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            // Callers should test sPayCode for emptiness rather than the returned flag, which is
            // true whether or not codes were found.
            return bResult;
        }

        /// <summary>
        /// Gathers IS_TAX '63' codes from four tables in a fixed order: tempPCAllow_LastYear,
        /// tempOtAllow, tempSfAllow, then tempRdAllow. All of them go into one string, and a code
        /// found in two tables appears twice.
        /// </summary>
        public Boolean GetOtherAllowPayCode_LY(ref DbConnect DbConn,
                                      Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // This block only appends to what the first table produced. sPayCode is reset just
            // once, at the start, so the separators chain across tables.
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempOtAllow"];
                dr = table.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // Like the block before it, this one is skipped when tempSfAllow is absent or empty,
            // and the other tables still contribute.
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempSfAllow"];
                dr = table.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // Last of the four sources. Any table missing here simply leaves the list without its
            // codes.
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempRdAllow"];
                dr = table.Select("IS_TAX='63'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // One trim at the end covers entries from all four tables, because only the very last
            // entry's separator is left dangling.
            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Same pattern as the other single-table methods, reading tempPCAllow_LastYear with the
        /// filter IS_TAX='71'.
        /// </summary>
        public Boolean GetGratuityPayCode_LY(ref DbConnect DbConn,
                                             Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='71'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '72', quoted and separated for an
        /// SQL list, or an empty string.
        /// </summary>
        public Boolean GetCompensionPayCode_LY(ref DbConnect DbConn,
                                     Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='72'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '73', built the same way as the
        /// methods above.
        /// </summary>
        public Boolean GetNoticePayPayCode_LY(ref DbConnect DbConn,
                                     Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='73'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '74', built the same way as the
        /// methods above.
        /// </summary>
        public Boolean GetExGratiaPayCode_LY(ref DbConnect DbConn,
                                    Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='74'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '75', built the same way as the
        /// methods above.
        /// </summary>
        public Boolean GetOtherLumpSumPayCode_LY(ref DbConnect DbConn,
                                   Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='75'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Builds two lists from the IS_TAX '12' rows of tempPCAllow_LastYear: ALLOWNCE codes in
        /// sPayCode and BFIELD values in sBField. Both lists follow the same row order.
        /// </summary>
        public Boolean GetBenefitInKind_LY(ref DbConnect DbConn, Boolean bWithTrans, CommonClass item, ref String sPayCode, ref String sBField)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            // Only sPayCode is cleared here. sBField keeps whatever the caller passed in, and this
            // method's entries are appended after it.
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='12'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                        // BFIELD is trimmed and separated like the pay code, so entry n of sBField
                        // belongs to the same row as entry n of sPayCode.
                        sBField += dr[i]["BFIELD"].ToString().Trim() + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            // This trims sBField separately, so it drops the last separator this method added. For
            // rows with BFIELD "X" and "Y" it yields "X','Y".
            if (sBField != String.Empty)
                sBField = sBField.Substring(0, sBField.Length - 3);
            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '99', using the same filter,
        /// escaping and trim steps.
        /// </summary>
        public Boolean GetOtherFundContribution_LY(ref DbConnect DbConn,
                                       Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='99'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        /// <summary>
        /// Returns the tempPCAllow_LastYear codes whose IS_TAX is '98', using the same filter,
        /// escaping and trim steps.
        /// </summary>
        public Boolean GetLifeInsurancePremiumsDeductionFromSalaried_LY(ref DbConnect DbConn,
                                           Boolean bWithTrans, CommonClass item, ref String sPayCode)
        {
            DataTable table;
            DataRow[] dr;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                table = new DataTable();
                table = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                dr = table.Select("IS_TAX='98'");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        sPayCode += dr[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != String.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

            return bResult;
        }

        #endregion GC
    }
}
