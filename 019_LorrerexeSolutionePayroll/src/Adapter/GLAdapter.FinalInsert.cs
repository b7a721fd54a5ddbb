/*
 * Builds the general-ledger template tables in memory inside the DbConnect's dataset, then writes
 * them to the database. The in-memory tables are GLLINE_NEW, GLBODY_NEW, GLHEADER_NEW and
 * GLHEADER_NEW_NEW, and their rows come from pay items, categories and a default code list.
 * InsertIntoTempDataTable is the shared row builder: callers pass null for any table they do not
 * want filled, and they fill a reused dictionary with fixed key names. Each builder ends by
 * removing its table from the dataset and adding the same object back. FinalInsertIntoDatabase
 * then clears the database tables and saves the body, old-header and new-header rows from the
 * dataset, stopping at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Insert GLHEADER_NEW, GLLINE_NEW, GLWORK into database <br />
        /// As for GLHEADER_NEW, it handling old data (isert into Temp data table)
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="bResult">Cancel Rollback if return false</param>
        private void FinalInsertIntoDatabase(ref DbConnect DbConn, ref bool bResult, string Category)
        {
            // The first four statements empty GLHEADER, GLBODY, GLWORK and GLErrorLog completely,
            // but only the GLHEADER_NEW rows of this category are deleted. A null Category becomes
            // an empty string, and quotes are doubled so that A'B is written as 'A''B' inside the
            // literal.
            string deleteQuery = "DELETE FROM GLHEADER " +
                                 "DELETE FROM GLBODY " +
                                 "DELETE FROM GLWORK " +
                                 "DELETE FROM GLErrorLog " +
                                 "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + (Category ?? string.Empty).Replace("'", "''") + "'";

            // If the delete batch fails, nothing is inserted: ErrMsg takes DbConn's message and
            // bResult is set false.
            if (!DbConn.ExecuteNonQuery(deleteQuery, true))
            {
                ErrMsg = DbConn.ErrMsg;
                bResult = false;
            }
            else
            {
                bResult = true;
                // One dictionary is reused for every row. Dictionary.Add throws ArgumentException
                // on a key already present, so each iteration must end with Clear before the next
                // row adds its keys.
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                //---Insert into GlBody_New, GlLine_New Table
                foreach (DataRow dr in DbConn.dbDataSet.Tables["GLBODY_NEW"].Rows)
                {
                    // Quotes are doubled because InsertIntoGLBody concatenates each value into a
                    // single-quoted SQL literal.
                    parameter.Add("Line", dr["LINE"].ToString().Trim().Replace("'", "''"));
                    parameter.Add("Allow_Ded_Code", dr["ALLOW_DED_CODE"].ToString().Trim().Replace("'", "''"));
                    parameter.Add("Debit_Credit", dr["DEBIT_CREDIT"].ToString().Trim().Replace("'", "''"));
                    parameter.Add("CHANGES", dr["CHANGES"].ToString().Trim().Replace("'", "''"));
                    // InsertIntoGLBody overwrites bResult with the outcome of its own insert.
                    InsertIntoGLBody(ref DbConn, parameter, ref bResult);

                    // The first failed body insert ends the method. Rows already inserted stay,
                    // and both header steps below are skipped.
                    if (bResult == false) return;

                    parameter.Clear();
                }

                //-------------------------------
                //Insert into GlHeader Old Table
                //-------------------------------
                DataRow drGLReport = GetGLParamValueBYKEY(ref DbConn, "GLREPORT");
                // Old-format header rows are saved only when the GLREPORT parameter row exists and
                // its PARAMETER is anything other than GLHEADER_NEW. A missing row skips this
                // block.
                if (drGLReport != null && drGLReport["PARAMETER"].ToString().Trim() != "GLHEADER_NEW")
                {
                    // These rows have the GLHeader column shape (LINE, GLCODE, PROFIT_CENTER,
                    // ASSIGNMENT), which LoopCategory puts into the in-memory GLHEADER_NEW table.
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["GLHEADER_NEW"].Rows)
                    {
                        parameter.Add("Category", dr["CATEGORY"].ToString().Trim());
                        parameter.Add("Debit_Credit", dr["DEBIT_CREDIT"].ToString().Trim());
                        parameter.Add("GLCode", dr["GLCODE"].ToString().Trim());
                        parameter.Add("Line", dr["LINE"].ToString());
                        parameter.Add("Profit_Center", dr["PROFIT_CENTER"].ToString().Trim());
                        parameter.Add("Assignment", dr["ASSIGNMENT"].ToString().Trim());
                        parameter.Add("CHANGES", dr["CHANGES"].ToString().Trim());
                        // A false return ends the method with bResult false. ErrMsg is not set at
                        // this point.
                        if (!GLHeader_SaveTable(ref DbConn, false, parameter))
                        {
                            bResult = false;
                            return;
                        }
                        parameter.Clear();
                    }
                }

                //-------------------
                //Insert into GlHeader New Table
                //-------------------
                foreach (DataRow dr in DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"].Rows)
                {
                    // The economy type and its SUBCODE setting are fetched again for every row.
                    // Together they decide which optional columns are added further down.
                    string economyType = string.Empty;
                    GetCODE(ref DbConn, ref economyType);
                    string GLParaType = string.Empty;
                    // GLParaType receives the SUBCODE parameter for this economy type. The
                    // sub-code ids are saved only when that value, trimmed and upper-cased, equals
                    // SUBCODE.
                    GLPara_GetParameter(ref DbConn, economyType, "SUBCODE", ref GLParaType);

                    parameter.Add("Category", dr["CATEGORY"].ToString().Trim());
                    parameter.Add("Allow_Code", dr["ALLOW_CODE"].ToString().Trim().Replace("'","''"));
                    // Quotes in the description are doubled first, and the result then passes
                    // through RemoveUnwantedText.
                    parameter.Add("Description", RemoveUnwantedText(dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")));
                    parameter.Add("Dr_Account", dr["DR_ACCOUNT"].ToString());
                    parameter.Add("Cr_Account", dr["CR_ACCOUNT"].ToString().Trim());
                    parameter.Add("CHANGES", dr["CHANGES"].ToString().Trim());
                    // CREATEDUSERID is saved empty. CREATEDDATE comes from GetTodayDateTimeFormat
                    // when each row is built.
                    parameter.Add("CREATEDUSERID", "");
                    parameter.Add("CREATEDDATE", GetTodayDateTimeFormat());
                    parameter.Add("Dr_Ctr", dr["DRCtr"].ToString().Trim());
                    parameter.Add("Cr_Ctr", dr["CRCtr"].ToString().Trim());
                    parameter.Add("Dr_Profit", dr["DRProfit"].ToString().Trim());
                    parameter.Add("Cr_Profit", dr["CRProfit"].ToString().Trim());
                    parameter.Add("DRBreak", dr["DRBreak"].ToString().Trim());
                    parameter.Add("DRLineID", dr["DRLineID"].ToString().Trim());
                    parameter.Add("CRBreak", dr["CRBreak"].ToString().Trim());
                    parameter.Add("CRLineID", dr["CRLineID"].ToString().Trim());

                    // Each economy-type code adds its own extra columns. The comparisons are exact
                    // and case-sensitive, and economyType holds a single value, so at most one of
                    // these blocks runs. Any other code saves only the base columns.
                    if (economyType == "BS")
                    {
                        parameter.Add("DR_COSTCTR", dr["DR_COSTCTR"].ToString().Trim());
                        parameter.Add("CR_COSTCTR", dr["CR_COSTCTR"].ToString().Trim());
                        parameter.Add("FUNCTIONAL_AREA", dr["FUNCTIONAL_AREA"].ToString().Trim());
                    }

                    if (GLParaType.Trim().ToUpper() == "SUBCODE")
                    {
                        parameter.Add("DRSubCodeID", dr["DRSubCodeID"].ToString().Trim());
                        parameter.Add("CRSubCodeID", dr["CRSubCodeID"].ToString().Trim());
                    }

                    if (economyType == "SEA")
                        parameter.Add("CompanySplit", dr["CompanySplit"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);

                    if (economyType == "RAKUTEN")
                    {
                        parameter.Add("WELFARE", dr["WELFARE"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                        parameter.Add("REIMBURSE", dr["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                        parameter.Add("BENEFIT", dr["BENEFIT"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                        parameter.Add("DEPOSIT", dr["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                    }

                    if (economyType == "EXCLITAS")
                    {
                        parameter.Add("DRACCOUNT_ID", dr["DRACCOUNT_ID"].ToString().Trim());
                        parameter.Add("CRACCOUNT_ID", dr["CRACCOUNT_ID"].ToString().Trim());
                        parameter.Add("DR_CostCentre", dr["DR_CostCentre"].ToString().Trim());
                        parameter.Add("CR_CostCentre", dr["CR_CostCentre"].ToString().Trim());
                    }

                    if (economyType == "RES")
                    {
                        parameter.Add("TRANSFER", dr["TRANSFER"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                        parameter.Add("DEP_MAPCODE", dr["DEP_MAPCODE"].ToString().Trim());
                    }

                    if (economyType == "APBS")
                    {
                        parameter.Add("PayItemGroupCode", dr["PayItemGroupCode"].ToString().ToUpper().Trim());
                        parameter.Add("DRGLRemark", dr["DRGLRemark"].ToString().Trim());
                        parameter.Add("CRGLRemark", dr["CRGLRemark"].ToString().Trim());
                    }

                    if (economyType == "DMES")
                    {
                        parameter.Add("DR_VENDOR_CODE", dr["DR_VENDOR_CODE"].ToString().Trim());
                        parameter.Add("CR_VENDOR_CODE", dr["CR_VENDOR_CODE"].ToString().Trim());
                    }

                    if (economyType == "WLE")
                    {
                        parameter.Add("DR_CUSTOMCODE1", dr["DR_CUSTOMCODE1"].ToString().Trim());
                        parameter.Add("DR_CUSTOMCODE2", dr["DR_CUSTOMCODE2"].ToString().Trim());
                        parameter.Add("CR_CUSTOMCODE1", dr["CR_CUSTOMCODE1"].ToString().Trim());
                        parameter.Add("CR_CUSTOMCODE2", dr["CR_CUSTOMCODE2"].ToString().Trim());
                        // IS_SPLIT is passed as trimmed text and is not turned into 1 or 0 like
                        // the other flags.
                        parameter.Add("IS_SPLIT", dr["IS_SPLIT"].ToString().Trim());
                    }

                    if (economyType == "SMIT")
                    {
                        parameter.Add("DR_EXCLUDE", dr["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                        parameter.Add("CR_EXCLUDE", dr["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                    }

                    if (economyType == "GARVOVAN")
                    {
                        parameter.Add("SAP_INTERNAL_CODE", dr["SAP_INTERNAL_CODE"].ToString().Trim());
                    }

                    // A false return ends the method with bResult false. Header rows saved before
                    // it remain.
                    if (!GLHeaderNew_SaveTable(ref DbConn, false, parameter))
                    {
                        bResult = false;
                        return;
                    }
                    parameter.Clear();
                }
            }
        }

        private void Map_GLHEADER_NEW(ref DbConnect DbConn, DataTable dtOld, DataTable dtNew)
        {
            // For each new row, looks in dtOld for rows with the same CATEGORY and ALLOW_CODE. The
            // first match's description and accounts are sent to GLHeaderNew_UpdateTable. New rows
            // without a match are left alone, and the update's return value is not examined.
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            foreach (DataRow dr in dtNew.Rows)
            {
                // The filter is built from the trimmed CATEGORY and ALLOW_CODE values, each placed
                // inside single quotes in DataTable.Select syntax.
                DataRow[] foundRows = dtOld.Select("CATEGORY = '" + dr["CATEGORY"].ToString().Trim() + "' AND ALLOW_CODE = '" + dr["ALLOW_CODE"].ToString().Trim() + "' ");

                if (foundRows.Length > 0)
                {
                    parameter.Add("Category", foundRows[0]["CATEGORY"].ToString().Trim());
                    parameter.Add("Allow_Code", foundRows[0]["ALLOW_CODE"].ToString().Trim());
                    parameter.Add("Description", foundRows[0]["DESCRIPTION"].ToString().Trim());
                    parameter.Add("Dr_Account", foundRows[0]["DR_ACCOUNT"].ToString().Trim());
                    parameter.Add("Cr_Account", foundRows[0]["CR_ACCOUNT"].ToString().Trim());
                    GLHeaderNew_UpdateTable(ref DbConn, false, parameter);
                    parameter.Clear();
                }
            }
        }

        /// <summary>
        /// Insert GLBody & GLLine New (Temp data) into database <br />
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="dtAllownce">PayItem Data Table</param>
        /// <param name="startLineNo">Line No store in database</param>
        private void LoopAllownce(ref DbConnect DbConn, DataTable dtAllownce, int startLineNo)
        {
            // Only the dataset's GLLINE_NEW and GLBODY_NEW tables are passed with a value, so
            // InsertIntoTempDataTable adds one line row and one body row per pay item.
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            DataTable dtGLLINE = DbConn.dbDataSet.Tables["GLLINE_NEW"];
            DataTable dtGLBODY = DbConn.dbDataSet.Tables["GLBODY_NEW"];
            DataTable dtGLHEADER = null;
            DataTable dtGLHEADER_NEW = null;
            // LINE values count up from startLineNo, and each line row and its body row share the
            // same value. For example, startLineNo 1003 with three pay items gives 1003, 1004 and
            // 1005.
            int line = startLineNo;

            foreach (DataRow dr in dtAllownce.Rows)
            {
                parameter.Add("Line", line);
                parameter.Add("LineDesc", dr["DESC"].ToString());
                // IS_DEDUCTION "T" or "t" gives D; every other value gives C.
                parameter.Add("Debit_Credit", CheckDebitOrCredit(dr["IS_DEDUCTION"].ToString()));
                parameter.Add("Allow_Ded_Code", dr["ALLOW_CODE"].ToString());
                // For these two tables, InsertIntoTempDataTable reads only Line, LineDesc,
                // Debit_Credit and Allow_Ded_Code. LOCK, CAT and FLAG are among the keys
                // InsertIntoGLWork reads.
                parameter.Add("LOCK", "0");
                parameter.Add("CAT", "");
                parameter.Add("FLAG", "0");
                line++;

                //Insert into TempDataTable
                InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER, ref dtGLHEADER_NEW, parameter);
                parameter.Clear();
            }

            // The rows were added to the very objects already held by the dataset. A DataSet
            // refuses to add a table it already contains, so each Remove must come before its Add.
            // Afterwards the dataset holds the same two tables at the end of its collection.
            DbConn.dbDataSet.Tables.Remove("GLLINE_NEW");
            DbConn.dbDataSet.Tables.Remove("GLBODY_NEW");
            DbConn.dbDataSet.Tables.Add(dtGLLINE);
            DbConn.dbDataSet.Tables.Add(dtGLBODY);
        }

        /// <summary>
        /// Insert GLBody & GLLine & GLHeader & GLHeader_New New (Temp data)<br />
        /// </summary>
        /// <param name="dtGLLINE">Data Table GLLine</param>
        /// <param name="dtGLBODY">Data Table GLBody</param>
        /// <param name="dtGLHEADER">Data Table GLHeader</param>
        /// <param name="dtGLHEADER_NEW">Data Table GLHeader New</param>
        /// <param name="parameter">Data that need to combine</param>
        /// <remarks>
        /// Use object into data table for manipulate
        /// </remarks>
        private void InsertIntoTempDataTable(ref DataTable dtGLLINE, ref DataTable dtGLBODY, ref DataTable dtGLHEADER, ref DataTable dtGLHEADER_NEW, Dictionary<string, object> parameter)
        {
            //With Cheking
            //Insert into GLLine template
            if (dtGLLINE != null)
            {
                // A table passed as null is skipped. For a table that is filled, every key it
                // reads must be in the dictionary, or the indexer throws KeyNotFoundException.
                // Each value is converted with ToString and trimmed before it is stored. The ref
                // tables are never reassigned here.
                DataRow dr = dtGLLINE.NewRow();
                dr["LINE"] = parameter["Line"].ToString().Trim();
                dr["DESC"] = parameter["LineDesc"].ToString().Trim();
                dr["DEBIT_CREDIT"] = parameter["Debit_Credit"].ToString().Trim();
                dr["ITEMTEXT"] = "";
                // Every new row starts with CHANGES false, and a line row also starts with an
                // empty ITEMTEXT.
                dr["CHANGES"] = false;
                dtGLLINE.Rows.Add(dr);
            }

            //With Cheking
            //Insert into GLBody template
            if (dtGLBODY != null)
            {
                DataRow dr = dtGLBODY.NewRow();
                dr["DEBIT_CREDIT"] = parameter["Debit_Credit"].ToString().Trim();
                dr["LINE"] = parameter["Line"].ToString().Trim();
                dr["ALLOW_DED_CODE"] = parameter["Allow_Ded_Code"].ToString().Trim();
                dr["CHANGES"] = false;
                dtGLBODY.Rows.Add(dr);
            }

            //With Cheking
            //Insert into GLHeader template
            if (dtGLHEADER != null)
            {
                // Besides Line and Debit_Credit, a header row needs Category, GLCode,
                // Profit_Center and Assignment. These are exactly the keys LoopCategory supplies.
                DataRow dr = dtGLHEADER.NewRow();
                dr["LINE"] = parameter["Line"].ToString().Trim();
                dr["DEBIT_CREDIT"] = parameter["Debit_Credit"].ToString().Trim();
                dr["CATEGORY"] = parameter["Category"].ToString().Trim();
                dr["GLCODE"] = parameter["GLCode"].ToString().Trim();
                dr["PROFIT_CENTER"] = parameter["Profit_Center"].ToString().Trim();
                dr["ASSIGNMENT"] = parameter["Assignment"].ToString().Trim();
                dr["CHANGES"] = false;
                dtGLHEADER.Rows.Add(dr);
            }

            //With Cheking
            //Insert into GLHeader_New template
            if (dtGLHEADER_NEW != null)
            {
                // A header-new row needs Category, Allow_Code, Description, Dr_Account and
                // Cr_Account. The account columns usually start as empty strings supplied by the
                // callers.
                DataRow dr = dtGLHEADER_NEW.NewRow();
                dr["CATEGORY"] = parameter["Category"].ToString().Trim();
                dr["ALLOW_CODE"] = parameter["Allow_Code"].ToString().Trim();
                dr["DESCRIPTION"] = parameter["Description"].ToString().Trim();
                dr["DR_ACCOUNT"] = parameter["Dr_Account"].ToString().Trim();
                dr["CR_ACCOUNT"] = parameter["Cr_Account"].ToString().Trim();
                dr["CHANGES"] = false;
                dtGLHEADER_NEW.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Loop for manipulate table and combine data
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="dtCategory">Category</param>
        /// <param name="dtGLLine">Data after combine gltemplate with paytem</param>
        /// <remarks>
        /// Loop Category -> Loop Line
        /// </remarks>
        private void LoopCategory(ref DbConnect DbConn, DataTable dtCategory, DataTable dtGLLine)
        {
            DataTable dtGLLINE = null;
            DataTable dtGLBODY = null;
            // The dataset's GLHEADER_NEW table is passed in the GLHeader position, so its rows get
            // LINE, DEBIT_CREDIT and CATEGORY. GLCODE, PROFIT_CENTER and ASSIGNMENT are left
            // empty.
            DataTable dtGLHEADER_NEW = DbConn.dbDataSet.Tables["GLHEADER_NEW"];
            DataTable dtGLHEADER_NEW_NEW = null;
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            // Every category is paired with every line, with CATEGORY taken from the category
            // row's CODE. For example, 2 categories and 3 lines give 6 rows.
            foreach (DataRow dr in dtCategory.Rows)
            {
                foreach (DataRow row in dtGLLine.Rows)
                {
                    //With Cheking
                    //Insert into GLHeader template
                    parameter.Add("Line", row["LINE"].ToString());
                    parameter.Add("Debit_Credit", row["DEBIT_CREDIT"].ToString());
                    parameter.Add("Category", dr["CODE"].ToString());
                    parameter.Add("GLCode", "");
                    parameter.Add("Profit_Center", "");
                    parameter.Add("Assignment", "");

                    InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER_NEW, ref dtGLHEADER_NEW_NEW, parameter);
                    parameter.Clear();
                }
            }
            // The same table object is removed and added back, as in LoopAllownce.
            DbConn.dbDataSet.Tables.Remove("GLHEADER_NEW");
            DbConn.dbDataSet.Tables.Add(dtGLHEADER_NEW);
        }

        /// <summary>
        /// If PayItem.IsDeduction = T then D <br />
        /// Else Generic character is C
        /// </summary>
        /// <param name="IS_DEDUCTION"></param>
        /// <returns></returns>
        private string CheckDebitOrCredit(string IS_DEDUCTION)
        {
            string DEBIT_CREDIT = "";
            // Because of ToUpper, "t" also matches. Values such as "", "F" or "Y" all give C. A
            // null argument throws NullReferenceException on ToUpper.
            switch (IS_DEDUCTION.ToUpper())
            {
                case "T":
                    DEBIT_CREDIT = "D";
                    break;
                default:
                    DEBIT_CREDIT = "C";
                    break;
            }
            return DEBIT_CREDIT;
        }

        /// <summary>
        /// Insert GLLine into DB
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="parameter">Manipulator Data</param>
        /// <param name="bResult">Return the result</param>
        private void InsertIntoGLLine(ref DbConnect DbConn, Dictionary<string, object> parameter, ref bool bResult)
        {
            // Reads the keys Line, Desc, Debit_Credit and CHANGES, and always writes ITEMTEXT as
            // empty. Each value goes into a single-quoted literal as is, so the caller must double
            // any quotes.
            string insertQuery = "INSERT INTO GLLINE (LINE, [DESC], DEBIT_CREDIT, ITEMTEXT, [CHANGES]) " +
                "VALUES ('" + parameter["Line"] + "', '" + parameter["Desc"] + "', '" + parameter["Debit_Credit"] + "', '', '" + parameter["CHANGES"] + "')";

            // bResult is overwritten with the execution result. ErrMsg is updated only when the
            // insert fails.
            bResult = DbConn.ExecuteNonQuery(insertQuery, true);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;
        }

        /// <summary>
        /// Insert GLBody into DB
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="parameter">Manipulator Data</param>
        /// <param name="bResult">Return the result</param>
        private void InsertIntoGLBody(ref DbConnect DbConn, Dictionary<string, object> parameter, ref bool bResult)
        {
            // Reads the keys Debit_Credit, Line, Allow_Ded_Code and CHANGES. The values are
            // concatenated as is, which is why FinalInsertIntoDatabase doubles quotes before
            // calling.
            string insertQuery = "INSERT INTO GLBODY (DEBIT_CREDIT, LINE, ALLOW_DED_CODE, [CHANGES]) " +
                "VALUES ('" + parameter["Debit_Credit"] + "', '" + parameter["Line"] + "', '" + parameter["Allow_Ded_Code"] + "', '" + parameter["CHANGES"] + "')";

            bResult = DbConn.ExecuteNonQuery(insertQuery, true);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;
        }

        private void InsertIntoGLWork(ref DbConnect DbConn, Dictionary<string, object> parameter, bool bResult)
        {
            // Reads LOCK, CAT, Allow_Ded_Code (stored as CODE), LineDesc (stored as DESC), FLAG
            // and CHANGES.
            string insertQuery = "INSERT INTO GLWORK (LOCK, CAT, CODE, [DESC], FLAG, [CHANGES]) " +
                "VALUES ('" + parameter["LOCK"] + "', '" + parameter["CAT"] + "', '" + parameter["Allow_Ded_Code"] + "', '" + parameter["LineDesc"] + "', '" + parameter["FLAG"] + "', '" + parameter["CHANGES"] + "')";

            // bResult is a value parameter, so this assignment never reaches the caller. A failure
            // is visible only through ErrMsg.
            bResult = DbConn.ExecuteNonQuery(insertQuery, true);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;
        }

        /// <summary>
        /// Insert GLHeader into Database
        /// </summary>
        /// <param name="DbConn">DbConnect</param>
        /// <param name="parameter">Manipulator Data</param>
        private void InsertIntoGLHeader(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            // PROFIT_CENTER and ASSIGNMENT are written as empty text, whatever the dictionary
            // holds for them.
            string insertQuery = "INSERT INTO GLHEADER (CATEGORY, DEBIT_CREDIT, GLCODE, LINE, PROFIT_CENTER, ASSIGNMENT, [CHANGES]) " +
                "VALUES ('" + parameter["Category"] + "', '" + parameter["Debit_Credit"] + "', '" + parameter["GLCode"] + "', '" + parameter["Line"] + "', '', '', '" + parameter["CHANGES"] + "')";

            // The result stays local; a failure shows only in ErrMsg.
            bool bResult = DbConn.ExecuteNonQuery(insertQuery, true);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;
        }

        private void InsertIntoGLHeaderNew(ref DbConnect DbConn, DataTable dtAllownce, DataTable dtCategory)
        {
            DataTable dtGLLINE = null;
            DataTable dtGLBODY = null;
            DataTable dtGLHEADER_NEW = null;
            DataTable dtGLHEADER_NEW_NEW = null;
            // dtTest is fetched once. InsertHardCode_GLHeaderNew removes and re-adds this same
            // object, so the reference still points at the dataset's table after each call.
            DataTable dtTest = DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"];

            foreach (DataRow dr in dtCategory.Rows)
            {
                //GLHEADER_NEW_NEW
                //** Work Around **//
                //For manipulation when new category is added.
                //Must add before loop with allownce to avoid duplicate key
                InsertHardCode_GLHeaderNew(ref DbConn, dr["Code"].ToString().Trim());

                // Each category gets its default rows first and then one row per pay item, with no
                // existence check. For example, 2 categories, 3 pay items and 4 defaults give 14
                // rows.
                foreach (DataRow drAllownce in dtAllownce.Rows)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>();
                    parameter.Add("Category", dr["Code"].ToString().Trim());
                    parameter.Add("Allow_Code", drAllownce["ALLOW_CODE"].ToString().Trim());
                    parameter.Add("Description", drAllownce["DESC"].ToString().Trim());
                    parameter.Add("Dr_Account", "");
                    parameter.Add("Cr_Account", "");

                    //Insert into TempDataTable
                    InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER_NEW, ref dtTest, parameter);
                }
            }
            DbConn.dbDataSet.Tables.Remove("GLHEADER_NEW_NEW");
            DbConn.dbDataSet.Tables.Add(dtTest);
        }

        private void InsertIntoGLHeaderNew(ref DbConnect DbConn, DataTable dtAllownce, string Category)
        {
            string economyType = string.Empty;
            DataRow[] foundRows;

            //Get Code (tm_economyType)
            GetCODE(ref DbConn, ref economyType);

            DataTable dtGLLINE = null;
            DataTable dtGLBODY = null;
            DataTable dtGLHEADER_NEW = null;
            DataTable dtGLHEADER_NEW_NEW = null;
            DataTable dtTest = DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"];

            // The length passed to Substring is capped at 6, so a shorter Category does not throw.
            // For example, "CLAIM" is compared whole and does not equal "CLAIM_". Claim categories
            // of the one tested economy type use the claim-specific default routine, and all
            // others use the standard defaults. A null Category throws.
            if (Category.Substring(0, Category.Length < 6 ? Category.Length : 6) == "CLAIM_" && economyType == "SNCF")
            {
                InsertOBLAZA_ClaimHardCode_GLHeaderNew(ref DbConn, Category);
            }
            else
            {
                //GLHEADER_NEW_NEW
                //** Work Around **//
                //For manipulation when new category is added.
                //Must add before loop with allownce to avoid duplicate key
                InsertHardCode_GLHeaderNew(ref DbConn, Category);
            }

            foreach (DataRow drAllownce in dtAllownce.Rows)
            {
                //** WorkAround **//
                //Auto Add if Not Exists
                foundRows = dtTest.Select("ALLOW_CODE='" + drAllownce["ALLOW_CODE"].ToString().Trim().Replace("'", "''") + "'");
                if (foundRows.Length == 0)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>();
                    parameter.Add("Category", Category);
                    parameter.Add("Allow_Code", drAllownce["ALLOW_CODE"].ToString().Trim().Replace("'", "''"));
                    parameter.Add("Description", drAllownce["DESC"].ToString().Trim().Replace("'", "''"));
                    parameter.Add("Dr_Account", "");
                    parameter.Add("Cr_Account", "");

                    //Insert into TempDataTable
                    InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER_NEW, ref dtTest, parameter);
                }
                //Allow GST Code For GL Excel
                if ((glid == "SDIC" || glid == "STRACO"))
                {
                    foundRows = dtTest.Select("ALLOW_CODE='" + drAllownce["ALLOW_CODE"].ToString().Trim().Replace("'", "''") + "_GST'");

                    if (foundRows.Length == 0)
                    {
                        Dictionary<string, object> parameter = new Dictionary<string, object>();
                        parameter.Add("Category", Category);
                        parameter.Add("Allow_Code", drAllownce["ALLOW_CODE"].ToString().Trim().Replace("'", "''") + "_GST");
                        parameter.Add("Description", drAllownce["DESC"].ToString().Trim().Replace("'", "''") + "_GST");
                        parameter.Add("Dr_Account", "");
                        parameter.Add("Cr_Account", "");

                        //Insert into TempDataTable
                        InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER_NEW, ref dtTest, parameter);
                    }
                }
            }
            // The same table object is removed and added back, as in LoopAllownce.
            DbConn.dbDataSet.Tables.Remove("GLHEADER_NEW_NEW");
            DbConn.dbDataSet.Tables.Add(dtTest);
        }

        /// <summary>
        /// For checking. When national code no input, gl excel will fail because no this allow code. 
        /// Hard code to set default value. 
        /// </summary>
        private int InsertHardCode(ref DbConnect DbConn)
        {
            // Fills the dataset's line and body tables with the default codes; the header slots
            // are passed as null.
            DataTable dtGLLINE = DbConn.dbDataSet.Tables["GLLINE_NEW"];
            DataTable dtGLBODY = DbConn.dbDataSet.Tables["GLBODY_NEW"];
            DataTable dtGLHEADER = null;
            DataTable dtGLHEADER_NEW = null;


            string[] AllowCodeArr = null;
            string[] DebitorCreditArr = null;
            string[] DescArr = null;
            // DefaultHardCode fills three parallel arrays that are read by the same index. The
            // loop runs to AllowCodeArr.Length, so the other two arrays must be at least that
            // long, or an IndexOutOfRangeException follows.
            DefaultHardCode(ref DbConn, ref AllowCodeArr, ref DebitorCreditArr, ref DescArr);

            //Prepare Data
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            // Default codes are numbered from 1000. For example, 3 defaults use 1000, 1001 and
            // 1002, and the method returns 1003, the next unused value.
            int line = 1000;

            for (int i = 0; i < AllowCodeArr.Length; i++)
            {
                parameter.Add("Line", line);
                parameter.Add("Debit_Credit", DebitorCreditArr[i].ToString());
                parameter.Add("Allow_Ded_Code", AllowCodeArr[i].ToString());
                parameter.Add("LineDesc", DescArr[i].ToString());
                parameter.Add("LOCK", "");
                parameter.Add("CAT", "");
                parameter.Add("FLAG", 0);

                InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER, ref dtGLHEADER_NEW, parameter);
                parameter.Clear();
                line++;
            }

            //Change Old datatable to new
            DbConn.dbDataSet.Tables.Remove("GLLINE_NEW");
            DbConn.dbDataSet.Tables.Remove("GLBODY_NEW");
            DbConn.dbDataSet.Tables.Add(dtGLLINE);
            DbConn.dbDataSet.Tables.Add(dtGLBODY);

            return line;
        }

        private void InsertHardCode_GLHeaderNew(ref DbConnect DbConn, string Category)
        {
            DataTable dtGLLINE = null;
            DataTable dtGLBODY = null;
            DataTable dtGLHEADER_NEW = null;
            // Adds one GLHEADER_NEW_NEW row for Category per default code, with empty debit and
            // credit accounts.
            DataTable dtGLHEADER_NEW_NEW = DbConn.dbDataSet.Tables["GLHEADER_NEW_NEW"];

            string[] AllowCodeArr = null;
            string[] DebitorCreditArr = null;
            string[] DescArr = null;
            DefaultHardCode(ref DbConn, ref AllowCodeArr, ref DebitorCreditArr, ref DescArr);

            //Prepare Data
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            for (int i = 0; i < AllowCodeArr.Length; i++)
            {
                parameter.Add("Category", Category);
                parameter.Add("Allow_Code", AllowCodeArr[i].ToString());
                parameter.Add("Description", DescArr[i].ToString());
                parameter.Add("Dr_Account", "");
                parameter.Add("Cr_Account", "");

                InsertIntoTempDataTable(ref dtGLLINE, ref dtGLBODY, ref dtGLHEADER_NEW, ref dtGLHEADER_NEW_NEW, parameter);

                parameter.Clear();
            }
            // The same table object is removed and added back, so callers holding a reference to
            // it, like InsertIntoGLHeaderNew, keep a valid one.
            DbConn.dbDataSet.Tables.Remove("GLHEADER_NEW_NEW");
            DbConn.dbDataSet.Tables.Add(dtGLHEADER_NEW_NEW);
        }
    }
}
