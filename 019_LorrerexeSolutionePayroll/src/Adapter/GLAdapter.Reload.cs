/*
 * Rebuilds in-memory general-ledger mapping tables inside DbConn.dbDataSet for the current CODE,
 * then overlays entries already marked as changed in the database. GL_Reload creates four empty
 * tables, adding extra header columns that depend on CODE and on the SUBCODE parameter. It then
 * loads the period's allowance codes, adjusts them with fixed rows, and loads categories in a way
 * chosen by the GL_TYPE parameter. Next it calls the generation helpers in a fixed order:
 * InsertHardCode, LoopAllownce, LoopCategory and InsertIntoGLHeaderNew. Mapping then copies stored
 * rows flagged CHANGES = 1 over the generated rows, and FinalInsertIntoDatabase writes the result.
 * All of these helpers share state only through tables that they look up by name in
 * DbConn.dbDataSet.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Returns true only when every step succeeds and FinalInsertIntoDatabase sets GL_Changes
        /// to true. When a query fails, ErrMsg is taken from DbConn. When any step inside the try
        /// block throws, ErrMsg is taken from the exception. When GL_Changes stays false, the
        /// method returns false without touching ErrMsg itself.
        /// </summary>
        public bool GL_Reload(ref DbConnect DbConn, string sTable, string Category, string sPeriod)
        {
            // CODE is read once here and decides both the optional header columns and the fixed
            // allowance rows added below. Mapping reads CODE again on its own, so both reads must
            // agree for the column set to match.
            string CODE = string.Empty;
            GetCODE(ref DbConn, ref CODE);
            string PARAMETER = string.Empty;
            // PARAMETER is compared after Trim and ToUpper, so a stored value such as " subcode "
            // still turns on the DR/CR sub-code columns below.
            GLPara_GetParameter(ref DbConn, CODE, "SUBCODE", ref PARAMETER);

            // GLLINE
            DataTable dtGLLINE = new DataTable("GLLINE_NEW");
            // GLLINE_NEW holds the generated lines. Its CHANGES flag is set to true only in
            // Mapping, for rows taken from or matched to stored changed lines.
            dtGLLINE.Columns.Add("LINE", typeof(String));
            dtGLLINE.Columns.Add("DESC", typeof(String));
            dtGLLINE.Columns.Add("DEBIT_CREDIT", typeof(String));
            dtGLLINE.Columns.Add("ITEMTEXT", typeof(String));
            dtGLLINE.Columns.Add("CHANGES", typeof(Boolean));

            // GLBODY
            DataTable dtGLBODY = new DataTable("GLBODY_NEW");
            // GLBODY_NEW links an allowance or deduction code to a line and side. Mapping matches
            // rows on all three of these key columns.
            dtGLBODY.Columns.Add("DEBIT_CREDIT", typeof(String));
            dtGLBODY.Columns.Add("LINE", typeof(String));
            dtGLBODY.Columns.Add("ALLOW_DED_CODE", typeof(String));
            dtGLBODY.Columns.Add("CHANGES", typeof(Boolean));

            // GLHEADER
            DataTable dtGLHEADER = new DataTable("GLHEADER_NEW");
            // This table takes the name GLHEADER_NEW even though it mirrors the database table
            // GLHEADER. Mapping relies on these exact names when it looks the tables up.
            dtGLHEADER.Columns.Add("CATEGORY", typeof(String));
            dtGLHEADER.Columns.Add("DEBIT_CREDIT", typeof(String));
            dtGLHEADER.Columns.Add("GLCODE", typeof(String));
            dtGLHEADER.Columns.Add("LINE", typeof(String));
            dtGLHEADER.Columns.Add("PROFIT_CENTER", typeof(String));
            dtGLHEADER.Columns.Add("ASSIGNMENT", typeof(String));
            dtGLHEADER.Columns.Add("CHANGES", typeof(Boolean));

            // GLHEADER_NEW_NEW is the in-memory copy of the database table GLHEADER_NEW. The
            // doubled suffix is needed only because the name GLHEADER_NEW is already taken by the
            // table above.
            DataTable dtGLHEADER_NEW = new DataTable("GLHEADER_NEW_NEW");
            dtGLHEADER_NEW.Columns.Add("CATEGORY", typeof(String));
            dtGLHEADER_NEW.Columns.Add("ALLOW_CODE", typeof(String));
            dtGLHEADER_NEW.Columns.Add("DESCRIPTION", typeof(String));
            dtGLHEADER_NEW.Columns.Add("DR_ACCOUNT", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CR_ACCOUNT", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CHANGES", typeof(Boolean));
            dtGLHEADER_NEW.Columns.Add("DRCtr", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CRCtr", typeof(String));
            dtGLHEADER_NEW.Columns.Add("DRProfit", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CRProfit", typeof(String));
            dtGLHEADER_NEW.Columns.Add("DRBreak", typeof(String));
            dtGLHEADER_NEW.Columns.Add("DRLineID", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CRBreak", typeof(String));
            dtGLHEADER_NEW.Columns.Add("CRLineID", typeof(String));

            // Each optional column group here is matched by the same CODE or PARAMETER condition
            // in Mapping. If Mapping writes a column that was not added here, the DataRow indexer
            // throws ArgumentException, so any new group must be added in both places.
            if (CODE == "BS")
            {
                dtGLHEADER_NEW.Columns.Add("DR_COSTCTR", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CR_COSTCTR", typeof(String));
                dtGLHEADER_NEW.Columns.Add("FUNCTIONAL_AREA", typeof(String));
            }
            if (PARAMETER.Trim().ToUpper() == "SUBCODE")
            {
                dtGLHEADER_NEW.Columns.Add("DRSubCodeID", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CRSubCodeID", typeof(String));
            }

            // The CompanySplit flag and the other Boolean columns are filled in Mapping by
            // comparing the stored text with "TRUE", ignoring case.
            if (CODE == "SEA")
                dtGLHEADER_NEW.Columns.Add("CompanySplit", typeof(Boolean));

            if (CODE == "RAKUTEN")
            {
                dtGLHEADER_NEW.Columns.Add("WELFARE", typeof(Boolean));
                dtGLHEADER_NEW.Columns.Add("REIMBURSE", typeof(Boolean));
                dtGLHEADER_NEW.Columns.Add("BENEFIT", typeof(Boolean));
                dtGLHEADER_NEW.Columns.Add("DEPOSIT", typeof(Boolean));
            }
            if (CODE == "EXCLITAS")
            {
                dtGLHEADER_NEW.Columns.Add("DRACCOUNT_ID", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CRACCOUNT_ID", typeof(String));
                dtGLHEADER_NEW.Columns.Add("DR_CostCentre", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CR_CostCentre", typeof(String));
            }
            if (CODE == "RES")
            {
                dtGLHEADER_NEW.Columns.Add("TRANSFER", typeof(Boolean));
                dtGLHEADER_NEW.Columns.Add("DEP_MAPCODE", typeof(String));
            }
            if (CODE == "APBS")
            {
                dtGLHEADER_NEW.Columns.Add("PayItemGroupCode", typeof(String));
                dtGLHEADER_NEW.Columns.Add("DRGLRemark", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CRGLRemark", typeof(String));
            }
            if (CODE == "DMES")
            {
                dtGLHEADER_NEW.Columns.Add("DR_VENDOR_CODE", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CR_VENDOR_CODE", typeof(String));
            }
            if (CODE == "WLE")
            {
                dtGLHEADER_NEW.Columns.Add("DR_CUSTOMCODE1", typeof(String));
                dtGLHEADER_NEW.Columns.Add("DR_CUSTOMCODE2", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CR_CUSTOMCODE1", typeof(String));
                dtGLHEADER_NEW.Columns.Add("CR_CUSTOMCODE2", typeof(String));
                dtGLHEADER_NEW.Columns.Add("IS_SPLIT", typeof(String));
            }
            if (CODE == "SMIT")
            {
                dtGLHEADER_NEW.Columns.Add("DR_EXCLUDE", typeof(Boolean));
                dtGLHEADER_NEW.Columns.Add("CR_EXCLUDE", typeof(Boolean));
            }
            if (CODE == "GARVOVAN")
            {
                dtGLHEADER_NEW.Columns.Add("SAP_INTERNAL_CODE", typeof(String));
            }


            // DataTableCollection.Add throws DuplicateNameException when a table with the same
            // name already exists. Removing the tables first lets GL_Reload run again on the same
            // DbConn.
            if (DbConn.dbDataSet.Tables[dtGLLINE.TableName] != null)
                DbConn.dbDataSet.Tables.Remove(dtGLLINE.TableName);
            if (DbConn.dbDataSet.Tables[dtGLBODY.TableName] != null)
                DbConn.dbDataSet.Tables.Remove(dtGLBODY.TableName);
            if (DbConn.dbDataSet.Tables[dtGLHEADER.TableName] != null)
                DbConn.dbDataSet.Tables.Remove(dtGLHEADER.TableName);
            if (DbConn.dbDataSet.Tables[dtGLHEADER_NEW.TableName] != null)
                DbConn.dbDataSet.Tables.Remove(dtGLHEADER_NEW.TableName);

            // The tables must be in the DataSet before the helper calls below run, because those
            // helpers find them by name.
            DbConn.dbDataSet.Tables.Add(dtGLLINE);
            DbConn.dbDataSet.Tables.Add(dtGLBODY);
            DbConn.dbDataSet.Tables.Add(dtGLHEADER);
            DbConn.dbDataSet.Tables.Add(dtGLHEADER_NEW);

            // Single quotes in the period are doubled so the value stays inside the SQL literal. A
            // null period becomes an empty string, so the query then matches YEAR = ''.
            string sSql = "SELECT RTRIM(ALLOW_CODE) ALLOW_CODE, [DESC], IS_DEDUCTION FROM ALLOWNCE WHERE [YEAR] = '" + (sPeriod ?? "").Replace("'", "''") + "'";
            if (CODE == "SNCF")
            {
                // The Substring length is capped at the string length, so short categories do not
                // throw. For example, "CPF" compares as "CPF", while "CLAIM_MED" compares its
                // first six characters, "CLAIM_".
                if (Category.Substring(0, Category.Length < 6 ? Category.Length : 6) == "CLAIM_")
                {
                    // SQL gives AND higher precedence than OR. This condition therefore reads as
                    // category = 'SUB' OR (category = 'MED' AND the MAPFIELD tests).
                    sSql += "and ALLOW_CODE IN(select MAPFIELD from code where category = 'SUB' or category = 'MED' and ( MAPFIELD <> NULL or MAPFIELD <> ''))";
                }
            }
            // On failure, nothing has been added to sTable yet, and the four empty tables created
            // above stay in the DataSet.
            if (!DbConn.OpenTable(sSql, true, sTable))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            // Select returns every row whose code is "CPFEMP", but only the first one found is
            // removed.
            DataRow[] rows_temp = DbConn.dbDataSet.Tables[sTable].Select("ALLOW_CODE = 'CPFEMP'");
            if (rows_temp.Length != 0)
                DbConn.dbDataSet.Tables[sTable].Rows.Remove(rows_temp[0]);
            // These rows are added only to the in-memory allowance table, never to the ALLOWNCE
            // database table. Their empty IS_DEDUCTION value separates them from the rows loaded
            // by the query.
            if (CODE == "YKGW" || CODE == "APBS" || CODE =="UEMS")
            {
                DataRow row1 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row1["ALLOW_CODE"] = "#AWCPFEMPER";
                row1["DESC"] = "CPF EMPLOYER(AW)";
                row1["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row1);

                DataRow row2 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row2["ALLOW_CODE"] = "#OWCPFEMPER";
                row2["DESC"] = "CPF EMPLOYER(OW)";
                row2["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row2);

                // The third fixed row is added only for this one CODE, after the two rows it
                // shares with the other two codes.
                if (CODE == "UEMS")
                {
                    DataRow row3 = DbConn.dbDataSet.Tables[sTable].NewRow();
                    row3["ALLOW_CODE"] = "NEGATIVE_NETT_PAY";
                    row3["DESC"] = "NEGATIVE NETT PAY";
                    row3["IS_DEDUCTION"] = "";
                    DbConn.dbDataSet.Tables[sTable].Rows.Add(row3);
                }
            }

            // ok can become false only in the final Category_OpenTable branch. The branches that
            // return a DataTable leave ok as true.
            bool ok = true;
            // These synthetic codes give the later steps a row to map for totals that do not exist
            // as rows in the ALLOWNCE database table.
            if (CODE == "AMORE")
            {
                DataRow row5 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row5["ALLOW_CODE"] = "TOTAL_CPF";
                row5["DESC"] = "TOTAL CPF";
                row5["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row5);

                DataRow row7 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row7["ALLOW_CODE"] = "OTAMT";
                row7["DESC"] = "OTAMT";
                row7["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row7);
            }
            if (CODE == "SMIT")
            {
                DataRow row5 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row5["ALLOW_CODE"] = "TOTAL_CPF";
                row5["DESC"] = "TOTAL CPF";
                row5["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row5);

                DataRow row6 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row6["ALLOW_CODE"] = "GROSS_WAGE";
                row6["DESC"] = "GROSS WAGE";
                row6["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row6);

                DataRow row7 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row7["ALLOW_CODE"] = "GROSS_CPFER_SDL";
                row7["DESC"] = "GROSS_WAGE,CPFER & SDL";
                row7["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row7);

                DataRow row8 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row8["ALLOW_CODE"] = "NETT_WAGE";
                row8["DESC"] = "Net Salary";
                row8["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row8);
            }
            if (CODE == "BEYONICS")
            {
                DataRow row9 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row9["ALLOW_CODE"] = "TOTAL_CPF";
                row9["DESC"] = "TOTAL CPF";
                row9["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row9);
                DataRow row10 = DbConn.dbDataSet.Tables[sTable].NewRow();
                row10["ALLOW_CODE"] = "NETT_WAGE";
                row10["DESC"] = "Net Salary";
                row10["IS_DEDUCTION"] = "";
                DbConn.dbDataSet.Tables[sTable].Rows.Add(row10);
            }
            // CategoryDT stays an empty table when the plain CATEGORY table is used. In that case
            // LoopCategory reads Tables["CATEGORY"] instead.
            DataTable CategoryDT = new DataTable();
            // rowQuery is null when no GL_TYPE parameter exists, and then the plain
            // Category_OpenTable path is used.
            DataRow rowQuery = GetGLParamValueBYKEY(ref DbConn, "GL_TYPE");
            // The parameter is split on '+'. "A+B+C" gives three parts and uses the three-level
            // load. "A+B" gives two parts and "A+B+C+D" gives four; both fail this test, and
            // because they contain '+' they use the two-level load.
            if (rowQuery != null && rowQuery["PARAMETER"].ToString().Split('+').Length == 3) 
            { 
                CategoryDT = MainCategory_OpenTable_ThreeLevel_GLTYPE(ref DbConn,CODE);
            }
            else if (rowQuery != null && rowQuery["PARAMETER"].ToString().Contains('+')) { CategoryDT = MainCategory_OpenTable_TwoLevel_GLTYPE(ref DbConn, CODE); }
            else if (CODE == "SDIC") { CategoryDT = MainCategory_OpenTable_Special_GLTYPE(ref DbConn, CODE, true); }
            else ok = Category_OpenTable(ref DbConn, true, "CATEGORY");
            // This check only matters for the Category_OpenTable branch, since the other branches
            // never set ok to false.
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            try
            {
                // InsertHardCode returns the next free line number. LoopAllownce continues
                // numbering from it, so allowance lines follow the hard-coded lines.
                int NextLine = InsertHardCode(ref DbConn);
                // This reads the table named "ALLOWNCE", not sTable. It therefore works on the
                // rows loaded and adjusted above only when the caller passed "ALLOWNCE" as sTable.
                LoopAllownce(ref DbConn, DbConn.dbDataSet.Tables["ALLOWNCE"], NextLine);
                // This uses the same '+' test as the category loading above, so the two-level and
                // three-level results both go through this branch with CategoryDT.
                if (rowQuery != null && rowQuery["PARAMETER"].ToString().Contains('+')) { 
                    LoopCategory(ref DbConn, CategoryDT, DbConn.dbDataSet.Tables["GLLINE_NEW"]); 
                }
                else if (CODE == "SDIC") 
                { 
                    // The renaming happens after LoopCategory has already used the original
                    // category. Only InsertIntoGLHeaderNew and FinalInsertIntoDatabase receive the
                    // format names.
                    LoopCategory(ref DbConn, CategoryDT, DbConn.dbDataSet.Tables["GLLINE_NEW"]);
                    // The comparisons are trimmed but case-sensitive. For example, " Payroll "
                    // becomes "FORMAT1", while "payroll" is passed on unchanged.
                    if (Category.ToString().Trim() == "Payroll")
                        Category = "FORMAT1";
                    if (Category.ToString().Trim() == "CPF")
                        Category = "FORMAT2";
                    if (Category.ToString().Trim() == "Medisave Topup")
                        Category = "FORMAT3";
                }
                else LoopCategory(ref DbConn, DbConn.dbDataSet.Tables["CATEGORY"], DbConn.dbDataSet.Tables["GLLINE_NEW"]);
                // Header rows are built from the ALLOWNCE table and the possibly renamed category.
                InsertIntoGLHeaderNew(ref DbConn, DbConn.dbDataSet.Tables["ALLOWNCE"], Category);

                // Mapping has to run after every generated row exists, so that stored changed rows
                // can match those rows and override them.
                Mapping(ref DbConn);

                bool GL_Changes = false;
                // GL_Changes is passed by ref, so FinalInsertIntoDatabase reports through it
                // whether a write happened. A false value makes the whole reload return false.
                FinalInsertIntoDatabase(ref DbConn, ref GL_Changes, Category);
                if (!GL_Changes) return false;
            }
            catch (Exception ex)
            {
                // Any exception from the generation helpers, from Mapping or from the final insert
                // ends up here with only its message kept.
                ErrMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the rows flagged CHANGES = 1 from the four stored GL tables and merges them into
        /// the matching in-memory tables. For lines, bodies and headers, a matching row is updated
        /// and a missing one is appended. For GLHEADER_NEW, only matching rows are updated.
        /// </summary>
        private void Mapping(ref DbConnect DbConn)
        {
            DataTable dtGLLINE_NEW = DbConn.dbDataSet.Tables["GLLINE_NEW"];
            DataTable dtGLBODY_NEW = DbConn.dbDataSet.Tables["GLBODY_NEW"];
            DataTable dtGLHEADER_NEW = DbConn.dbDataSet.Tables["GLHEADER_NEW"];
            DataTable dtGLHEADER_NEW_NEW = DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"];

            // Only rows flagged as changed are loaded, so unchanged stored rows have no effect on
            // the generated tables.
            string sSql = "SELECT * FROM GLLINE WHERE [CHANGES] = 1";
            // A failed load returns without any error report, leaving the generated tables as they
            // are. GL_Reload then goes on to FinalInsertIntoDatabase.
            if (!DbConn.OpenTable(sSql, true, "GLLINE_OLD")) return;

            sSql = "SELECT * FROM GLBODY WHERE [CHANGES] = 1";
            if (!DbConn.OpenTable(sSql, true, "GLBODY_OLD")) return;

            sSql = "SELECT * FROM GLHEADER WHERE [CHANGES] = 1";
            if (!DbConn.OpenTable(sSql, true, "GLHEADER_OLD")) return;

            sSql = "SELECT * FROM GLHEADER_NEW WHERE [CHANGES] = 1";
            if (!DbConn.OpenTable(sSql, true, "GLHEADER_NEW_OLD")) return;

            DataTable dtGLLINE_OLD = DbConn.dbDataSet.Tables["GLLINE_OLD"];
            DataTable dtGLBODY_OLD = DbConn.dbDataSet.Tables["GLBODY_OLD"];
            DataTable dtGLHEADER_OLD = DbConn.dbDataSet.Tables["GLHEADER_OLD"];
            DataTable dtGLHEADER_NEW_OLD = DbConn.dbDataSet.Tables["GLHEADER_NEW_OLD"];

            if (dtGLLINE_OLD.Rows.Count > 0)
            {
                foreach (DataRow row in dtGLLINE_OLD.Rows)
                {
                    // Quotes are doubled so the values fit the DataColumn expression syntax.
                    // Tables inside a DataSet compare strings without case by default, so "Salary"
                    // matches "SALARY", and the assignments below then take the stored spelling.
                    DataRow[] tmpRow = dtGLLINE_NEW.Select("LINE = '" + row["LINE"].ToString().Trim().Replace("'", "''") + "' "
                        + "AND DESC = '" + row["DESC"].ToString().Trim().Replace("'", "''") + "' AND DEBIT_CREDIT = '" + row["DEBIT_CREDIT"].ToString().Trim().Replace("'", "''") + "'");
                    if (tmpRow.Length != 0)
                    {
                        tmpRow[0]["LINE"] = row["LINE"].ToString().Trim();
                        tmpRow[0]["DESC"] = row["DESC"].ToString().Trim();
                        tmpRow[0]["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        // A matched row keeps its generated ITEMTEXT. Only the key values and the
                        // flag are taken from the stored row.
                        tmpRow[0]["CHANGES"] = true;
                    }
                    else
                    {
                        // A stored line with no generated match is appended. Its ITEMTEXT is set
                        // to an empty string, because the GLLINE row is not read for that column.
                        DataRow _row = dtGLLINE_NEW.NewRow();
                        _row["LINE"] = row["LINE"].ToString().Trim();
                        _row["DESC"] = row["DESC"].ToString().Trim();
                        _row["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        _row["ITEMTEXT"] = "";
                        _row["CHANGES"] = true;
                        dtGLLINE_NEW.Rows.Add(_row);
                    }
                }
            }

            if (dtGLBODY_OLD.Rows.Count > 0)
            {
                foreach (DataRow row in dtGLBODY_OLD.Rows)
                {
                    // The key here is line, allowance or deduction code, and side. This is the
                    // same combination of values that GLBODY_NEW is built on.
                    DataRow[] tmpRow = dtGLBODY_NEW.Select("LINE = '" + row["LINE"].ToString().Trim() + "' "
                        + "AND ALLOW_DED_CODE = '" + row["ALLOW_DED_CODE"].ToString().Trim() + "' AND DEBIT_CREDIT = '" + row["DEBIT_CREDIT"].ToString().Trim() + "'");
                    if (tmpRow.Length != 0)
                    {
                        tmpRow[0]["LINE"] = row["LINE"].ToString().Trim();
                        tmpRow[0]["ALLOW_DED_CODE"] = row["ALLOW_DED_CODE"].ToString().Trim();
                        tmpRow[0]["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        tmpRow[0]["CHANGES"] = true;

                    }
                    else
                    {
                        // A stored body link with no generated match is kept by appending it, so
                        // changes made earlier still appear in the result.
                        DataRow _row = dtGLBODY_NEW.NewRow();
                        _row["ALLOW_DED_CODE"] = row["ALLOW_DED_CODE"].ToString().Trim();
                        _row["LINE"] = row["LINE"].ToString().Trim();
                        _row["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        _row["CHANGES"] = true;
                        dtGLBODY_NEW.Rows.Add(_row);

                    }

                }
            }

            if (dtGLHEADER_OLD.Rows.Count > 0)
            {
                foreach (DataRow row in dtGLHEADER_OLD.Rows)
                {
                    // The five columns form the match key. ASSIGNMENT is not part of the key, so a
                    // matched row gets its ASSIGNMENT overwritten from the stored row.
                    DataRow[] tmpRow = dtGLHEADER_NEW.Select("CATEGORY = '" + row["CATEGORY"].ToString().Trim() + "' "
                        + "AND DEBIT_CREDIT = '" + row["DEBIT_CREDIT"].ToString().Trim() + "' AND GLCODE = '" + row["GLCODE"].ToString().Trim() + "' AND LINE = '" + row["LINE"].ToString().Trim() + "' AND PROFIT_CENTER = '" + row["PROFIT_CENTER"].ToString().Trim() + "'");
                    if (tmpRow.Length != 0)
                    {
                        tmpRow[0]["CATEGORY"] = row["CATEGORY"].ToString().Trim();
                        tmpRow[0]["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        tmpRow[0]["GLCODE"] = row["GLCODE"].ToString().Trim();
                        tmpRow[0]["LINE"] = row["LINE"].ToString().Trim();
                        tmpRow[0]["PROFIT_CENTER"] = row["PROFIT_CENTER"].ToString().Trim();
                        tmpRow[0]["ASSIGNMENT"] = row["ASSIGNMENT"].ToString().Trim();
                        tmpRow[0]["CHANGES"] = true;

                    }
                    else
                    {
                        // An unmatched stored header is appended with all six values and flagged
                        // as changed.
                        DataRow _row = dtGLHEADER_NEW.NewRow();
                        _row["CATEGORY"] = row["CATEGORY"].ToString().Trim();
                        _row["DEBIT_CREDIT"] = row["DEBIT_CREDIT"].ToString().Trim();
                        _row["GLCODE"] = row["GLCODE"].ToString().Trim();
                        _row["LINE"] = row["LINE"].ToString().Trim();
                        _row["PROFIT_CENTER"] = row["PROFIT_CENTER"].ToString().Trim();
                        _row["ASSIGNMENT"] = row["ASSIGNMENT"].ToString().Trim();
                        _row["CHANGES"] = true;
                        dtGLHEADER_NEW.Rows.Add(_row);

                    }
                }
            }

            if (dtGLHEADER_NEW_OLD.Rows.Count > 0)
            {
                // CODE and PARAMETER are read again here. They decide which optional columns to
                // copy, and they must give the same answer as in GL_Reload for those columns to
                // exist.
                string CODE = string.Empty;
                GetCODE(ref DbConn, ref CODE);

                string PARAMETER = string.Empty;
                GLPara_GetParameter(ref DbConn, CODE, "SUBCODE", ref PARAMETER);
                foreach (DataRow row in dtGLHEADER_NEW_OLD.Rows)
                {
                    // The key is category plus allowance code. Unlike the three loops above, this
                    // loop has no else branch, so stored rows with no generated match are not
                    // added.
                    DataRow[] tmpRow = dtGLHEADER_NEW_NEW.Select("CATEGORY = '" + row["CATEGORY"].ToString().Trim() + "' "
                        + "AND ALLOW_CODE = '" + row["ALLOW_CODE"].ToString().Trim() + "'");
                    if (tmpRow.Length != 0)
                    {
                        tmpRow[0]["CATEGORY"] = row["CATEGORY"].ToString().Trim();
                        tmpRow[0]["ALLOW_CODE"] = row["ALLOW_CODE"].ToString().Trim();
                        tmpRow[0]["DR_ACCOUNT"] = row["DR_ACCOUNT"].ToString().Trim();
                        tmpRow[0]["CR_ACCOUNT"] = row["CR_ACCOUNT"].ToString().Trim();
                        // DESCRIPTION is not copied, so a matched row keeps the description that
                        // was generated for it.
                        tmpRow[0]["CHANGES"] = true; ;
                        tmpRow[0]["DRCtr"] = row["DRCtr"].ToString().Trim();
                        tmpRow[0]["CRCtr"] = row["CRCtr"].ToString().Trim();
                        tmpRow[0]["DRProfit"] = row["DRProfit"].ToString().Trim();
                        tmpRow[0]["CRProfit"] = row["CRProfit"].ToString().Trim();
                        tmpRow[0]["DRBreak"] = row["DRBreak"].ToString().Trim();
                        tmpRow[0]["DRLineID"] = row["DRLineID"].ToString().Trim();
                        tmpRow[0]["CRBreak"] = row["CRBreak"].ToString().Trim();
                        tmpRow[0]["CRLineID"] = row["CRLineID"].ToString().Trim();

                        // Each optional block copies exactly the columns that GL_Reload added
                        // under the same condition.
                        if (CODE == "BS")
                        {
                            tmpRow[0]["DR_COSTCTR"] = row["DR_COSTCTR"].ToString().Trim();
                            tmpRow[0]["CR_COSTCTR"] = row["CR_COSTCTR"].ToString().Trim();
                            tmpRow[0]["FUNCTIONAL_AREA"] = row["FUNCTIONAL_AREA"].ToString().Trim();
                        }
                        if (PARAMETER.Trim().ToUpper() == "SUBCODE")
                        {
                            tmpRow[0]["DRSubCodeID"] = row["DRSubCodeID"].ToString().Trim();
                            tmpRow[0]["CRSubCodeID"] = row["CRSubCodeID"].ToString().Trim();
                        }

                        if (CODE == "SEA")
                            tmpRow[0]["CompanySplit"] = row["CompanySplit"].ToString().ToUpper().Trim() == "TRUE" ? true : false;

                        if (CODE == "RAKUTEN")
                        {
                            // All four flags use the same rule: the text "TRUE" in any case gives
                            // true, and any other value gives false.
                            tmpRow[0]["WELFARE"] = row["WELFARE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                            tmpRow[0]["REIMBURSE"] = row["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                            tmpRow[0]["BENEFIT"] = row["BENEFIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                            tmpRow[0]["DEPOSIT"] = row["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        }
                        if (CODE == "EXCLITAS")
                        {
                            tmpRow[0]["DRACCOUNT_ID"] = row["DRACCOUNT_ID"].ToString().Trim();
                            tmpRow[0]["CRACCOUNT_ID"] = row["CRACCOUNT_ID"].ToString().Trim();
                            tmpRow[0]["DR_CostCentre"] = row["DR_CostCentre"].ToString().Trim();
                            tmpRow[0]["CR_CostCentre"] = row["CR_CostCentre"].ToString().Trim();
                        }
                        if (CODE == "RES")
                        {
                            // TRANSFER is converted with the same text rule, while DEP_MAPCODE is
                            // copied as trimmed text.
                            tmpRow[0]["TRANSFER"] = row["TRANSFER"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                            tmpRow[0]["DEP_MAPCODE"] = row["DEP_MAPCODE"].ToString().Trim();
                        }
                        if (CODE == "APBS")
                        {
                            tmpRow[0]["PayItemGroupCode"] = row["PayItemGroupCode"].ToString().Trim();
                            tmpRow[0]["DRGLRemark"] = row["DRGLRemark"].ToString().Trim();
                            tmpRow[0]["CRGLRemark"] = row["CRGLRemark"].ToString().Trim();
                        }

                        if (CODE == "DMES")
                        {
                            tmpRow[0]["DR_VENDOR_CODE"] = row["DR_VENDOR_CODE"].ToString().Trim();
                            tmpRow[0]["CR_VENDOR_CODE"] = row["CR_VENDOR_CODE"].ToString().Trim();
                        }
                        if (CODE == "WLE")
                        {
                            tmpRow[0]["DR_CUSTOMCODE1"] = row["DR_CUSTOMCODE1"].ToString().Trim();
                            tmpRow[0]["DR_CUSTOMCODE2"] = row["DR_CUSTOMCODE2"].ToString().Trim();
                            tmpRow[0]["CR_CUSTOMCODE1"] = row["CR_CUSTOMCODE1"].ToString().Trim();
                            tmpRow[0]["CR_CUSTOMCODE2"] = row["CR_CUSTOMCODE2"].ToString().Trim();
                            // IS_SPLIT was added as a String column, so it is copied as trimmed
                            // text rather than converted to a Boolean.
                            tmpRow[0]["IS_SPLIT"] = row["IS_SPLIT"].ToString().Trim();
                        }
                        if (CODE == "SMIT")
                        {
                            // Both exclude flags use the same "TRUE" text test as the other
                            // Boolean columns.
                            tmpRow[0]["DR_EXCLUDE"] = row["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                            tmpRow[0]["CR_EXCLUDE"] = row["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        }
                        if (CODE == "GARVOVAN")
                        {
                            // This column exists only when GL_Reload added it under the same CODE
                            // condition.
                            tmpRow[0]["SAP_INTERNAL_CODE"] = row["SAP_INTERNAL_CODE"].ToString().Trim();
                        }

                        
                    }
                }
            }
        }
    }
}
