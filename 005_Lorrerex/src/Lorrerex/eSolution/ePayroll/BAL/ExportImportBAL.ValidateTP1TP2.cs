/*
 * Checks imported spreadsheet rows for four payroll imports before they are saved: IR8A
 * adjustments, employee bank account updates, and TP1 and TP2 entries. Each method walks the rows
 * of a DataTable, matches columns by their upper-cased names, and adds line-numbered messages to
 * one string that it returns. An empty string means no problems were found. The IR8A and bank
 * methods look up employee data through SQLDAL. The TP1 and TP2 methods first add columns to the
 * imported table and fill them from reference codes fetched through EmpPcbEntryDAL, so they change
 * the caller's table as well as checking it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using Microsoft.CSharp;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Checks IR8A adjustment rows. Required columns must be present, required cells must not
        /// be empty, and each employee number must appear in the IRAS employee list, which is
        /// loaded once for the period's year. Returns the collected messages; an empty result means
        /// the data passed.
        /// </summary>
        protected string ValidateIR8A_ADJ(BO.PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string strValidationMessage = string.Empty;
            BO.ERROR_OBJ oErrorObj = new BO.ERROR_OBJ();
            string strValidationCriteria = string.Empty;

            string sColumnName;
            string strEmpNo, strIRYear, strBatchInd, strCompanyCode, strIRASYear;
            string sDuplicatedValues = string.Empty;

            DataTable dtEmp = new DataTable();

            bool bIsEmpnoAvlbl, bIsIRYearAvlbl, bIsBatchIndAvlbl, bIsCompanyCodeAvlbl, bIsIRASYearAvlbl;
            int iHeaderIndex = 0;
            BO.Search objSearch = new BO.Search();
            List<BO.Search> lstSearch = new List<BO.Search>();
            
            try
            {
                // The presence flags are set while scanning columns and are never cleared between
                // rows, so they record whether each column exists in the table rather than
                // anything about a single row.
                bIsEmpnoAvlbl = bIsIRYearAvlbl = bIsBatchIndAvlbl = bIsCompanyCodeAvlbl = bIsIRASYearAvlbl = false;
                Lorrerex.eSolution.ePayroll.DAL.SQLDAL oSQLDAL = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();
                // The IRAS year is the year after the payroll period's year: a PERIOD starting
                // with 2023 gives IRAS_YEAR "2024", while iIrasYear keeps 2023. This writes into
                // pheader, so the caller sees the new value. PERIOD must start with four digits,
                // or Substring or Convert throws.
                pheader.IRAS_YEAR = (Convert.ToInt16(pheader.PERIOD.Substring(0, 4)) + 1).ToString();
                int iIrasYear = Convert.ToInt16(pheader.PERIOD.Substring(0, 4));
                // Loaded once before the row loop, so each employee number is checked against this
                // in-memory table instead of by a query per row.
                dtEmp = oSQLDAL.GetIRASEmployee(DbConn, pheader.IRAS_YEAR, iIrasYear);

                for (int iRowIndex = 0; iRowIndex < importData.Rows.Count; iRowIndex++)
                {
                    // Per-row values are cleared here so a value from the previous row is not
                    // reused when this row lacks the column.
                    strEmpNo = strIRYear = strBatchInd = strCompanyCode = strIRASYear = string.Empty;

                    for (int iColIndex = 0; iColIndex < importData.Columns.Count; iColIndex++)
                    {
                        // The reported column position defaults to the import position. It is
                        // replaced below when the Excel header mapping has a row for this column,
                        // so messages follow the spreadsheet's own column order.
                        iHeaderIndex = iColIndex;
                        sColumnName = importData.Columns[iColIndex].ColumnName.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            // Finds the header row whose TDExternalColumnName equals the
                            // upper-cased column name. That row's index within importExcelHeader
                            // becomes the position passed to GetColumnName.
                            DataRow[] dr = importExcelHeader.Select("TDExternalColumnName = '" + sColumnName + "'");
                            if (dr != null && dr.Length > 0)
                                iHeaderIndex = importExcelHeader.Rows.IndexOf(dr[0]);
                        }
                        // Writes back the trimmed upper-case name, so later comparisons, and any
                        // caller reading the table afterwards, see the normalised column name.
                        importData.Columns[iColIndex].ColumnName = sColumnName;

                        if (sColumnName == "EMPCODE")
                        {
                            bIsEmpnoAvlbl = true;
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                strEmpNo = importData.Rows[iRowIndex][iColIndex].ToString().Trim();
                                // Single quotes are doubled so that an employee number containing
                                // an apostrophe still forms a valid filter expression; for example
                                // O'NEIL becomes EMP_NO='O''NEIL'.
                                DataRow[] rRow = dtEmp.Select("EMP_NO='" + strEmpNo.Replace("'", "''") + "'");

                                if (rRow == null || rRow.Length == 0)
                                {
                                    strValidationCriteria += "\r\nLine " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - employee number [" + strEmpNo + "] does not exist in employee table.";
                                }
                                rRow = null;
                            }
                        }

                        if (sColumnName == "IRYEAR")
                        {
                            bIsIRYearAvlbl = true;
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - year  cannot be empty.";
                            }
                        }

                        if (sColumnName == "BATCH_IND")
                        {
                            bIsBatchIndAvlbl = true;
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - Batch indicator ('O' for Original and 'A' for Amendment  cannot be empty.";
                            }
                        }

                        if (sColumnName == "COMPANYCODE")
                        {
                            bIsCompanyCodeAvlbl = true;
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - company code  cannot be empty.";
                            }
                        }

                        if (sColumnName == "TYPE")
                        {
                            bIsIRASYearAvlbl = true;
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iHeaderIndex, null) + "] - Iras Year (Current (C) or Last (L))  cannot be empty.";
                            }
                        }
                    }

                    // By the end of the first row's column scan the flags already cover every
                    // column, so checking them only at row 0 reports each missing column once
                    // instead of once per row. strEmpNo here is the first row's employee number
                    // and is used only as context in the message. With no rows the loop never
                    // runs, and no missing-column message is produced.
                    if (iRowIndex == 0)
                    {
                        if (!bIsEmpnoAvlbl)
                            strValidationCriteria += "\r\nEmployee column [EMPCODE] is required";
                        if (!bIsIRYearAvlbl)
                            strValidationCriteria += "\r\n" + (bIsEmpnoAvlbl == true ? "Emp No [" + strEmpNo + "]" : "") + " IRYEAR value cannot be blank.";
                        if (!bIsBatchIndAvlbl)
                            strValidationCriteria += "\r\n" + (bIsEmpnoAvlbl == true ? "Emp No [" + strEmpNo + "]" : "") + " Batch Indicator column [BATCH_IND] is required";
                        if (!bIsCompanyCodeAvlbl)
                            strValidationCriteria += "\r\n" + (bIsEmpnoAvlbl == true ? "Emp No [" + strEmpNo + "]" : "") + " Company Code column [COMPANYCODE] is required";
                        if (!bIsIRASYearAvlbl)
                            strValidationCriteria += "\r\n" + (bIsEmpnoAvlbl == true ? "Emp No [" + strEmpNo + "]" : "") + " Iras Year (Current (C) or Last (L))  cannot be empty.";
                    }

                    dtEmp.Dispose();
                    // Once any message exists, a blank line is added after every row, including
                    // rows with no errors of their own; this separates row groups in the output.
                    if (strValidationCriteria != string.Empty)
                        strValidationCriteria += "\r\n";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strValidationCriteria;
        }


        /// <summary>
        /// Checks bank details row by row. An account number is required unless BANK_ID is CASH or
        /// CHEQ, BANK_ID and BANK_BRANCH_CODE are required, and Singapore and Malaysia have format
        /// rules. Header flags decide the result: messages are returned, written into each row's
        /// ValidationMessage, or cleared, and failing rows may be removed.
        /// </summary>
        protected string ValidateUpdateBankAccountNumber(BO.PHeader pheader, DataTable importData, DataTable importExcelHeader, string Country, DbConnect DbConn)
        {
            string strValidationMessage = string.Empty;
            List<DataRow> invalidData = new List<DataRow>();
            for (int iRowIndex = 0; iRowIndex < importData.Rows.Count; iRowIndex++)
            {
                if (pheader.InterfaceCompanies == "Oracle" && importData.Columns.Contains("EMP_NO"))
                {
                    BO.Search objSearch = new BO.Search();
                    List<BO.Search> lstSearch = new List<BO.Search>();

                    Lorrerex.eSolution.ePayroll.DAL.SQLDAL oSQLDAL = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();

                    objSearch.SearchType = "EMP_NO";
                    objSearch.SearchParam = importData.Rows[iRowIndex]["EMP_NO"].ToString();

                    lstSearch.Add(objSearch);
                    bool bExisitngEmp = oSQLDAL.HasRecord(DbConn, lstSearch, "EMPLOYEE");

                    if (bExisitngEmp)
                    {
                        break;
                    }
                    else
                    {
                        lstSearch = new List<BO.Search>();
                        objSearch = new BO.Search();
                    }
                }
                string strValidationCriteria = string.Empty;
                // EMP_NO, BANK_ID, BANK_BRANCH_CODE and BANK_AC_NO are read by name, so the table
                // must contain all four columns; otherwise the DataRow indexer throws an
                // ArgumentException.
                string strEmpNo = importData.Rows[iRowIndex]["EMP_NO"].ToString().Trim();
                string strBankID = importData.Rows[iRowIndex]["BANK_ID"].ToString().Trim();

                string strBankCode = importData.Rows[iRowIndex]["BANK_BRANCH_CODE"].ToString().Trim();
                string strReqData = string.Empty;
                string strInvalidReqData = string.Empty;
                // An empty account number counts as an error only when the bank ID is not CASH or
                // CHEQ. The comparison is upper-cased, so a row with BANK_ID 'cash' and no account
                // number passes this check.
                if (importData.Rows[iRowIndex]["BANK_AC_NO"].ToString().Trim() == string.Empty && !(strBankID.ToUpper() == "CASH" || strBankID.ToUpper() == "CHEQ"))
                {
                    strReqData = "Bank Account";
                }

                if (strBankID == string.Empty)
                {
                    // strReqData builds a comma-separated list of the names of missing fields, for
                    // example 'Bank Account, Bank ID', so one message names every empty field in
                    // the row.
                    if (strReqData != string.Empty)
                        strReqData += ", ";
                    strReqData += "Bank ID";
                }
                else
                {
                    int bankId = 0;
                    // For Singapore the bank ID must be exactly four characters that parse as an
                    // integer: '7171' passes, while '717' and '71A1' fail. This CASH/CHEQ
                    // exclusion compares exact case, unlike the account check above.
                    if (pheader.COUNTRY == "SINGAPORE" && (!(strBankID == "CASH") && !(strBankID == "CHEQ")))
                    {
                        if (!int.TryParse(strBankID, out bankId) || !(strBankID.Length == 4))
                        {
                            strInvalidReqData += "Bank ID[" + strBankID + "]";
                        }
                    }
                }

                if (strBankCode == string.Empty)
                {
                    if (strReqData != string.Empty)
                        strReqData += ", ";
                    strReqData += "Bank Branch Code";
                }
                else
                {
                    // Singapore and Malaysia branch codes must be exactly three characters long.
                    // Only the length is checked, so 'A1B' passes and '0012' fails.
                    if ((pheader.COUNTRY == "SINGAPORE" || pheader.COUNTRY == "MALAYSIA") && !(strBankCode.Length == 3))
                    {
                        if (strInvalidReqData != string.Empty)
                            strInvalidReqData += ", ";
                        strInvalidReqData += "Bank Branch.[" + strBankCode + "]";
                    }
                }

                // Each row with problems gets a heading line, then separate lines for missing and
                // invalid fields, then a blank line.
                if (strReqData != string.Empty || strInvalidReqData != string.Empty)
                    strValidationMessage += "\r\nEmployee Bank Validation Line " + (iRowIndex + 1).ToString();

                if (strReqData != string.Empty)
                    strValidationMessage += "\r\nLine: " + (iRowIndex + 1).ToString() + " Emp No: " + strEmpNo + " : " + strReqData + " cannot be empty.";

                if (strInvalidReqData != string.Empty)
                    strValidationMessage += "\r\nLine: " + (iRowIndex + 1).ToString() + " Emp No: " + strEmpNo + " : " + strInvalidReqData + " is invalid.";

                if (strReqData != string.Empty || strInvalidReqData != string.Empty)
                    strValidationMessage += "\r\n";

                // For the two customisation settings tested here, when the header name contains
                // NVALID, failing rows are collected so they can be removed after the loop.
                // Removing them inside this index-based loop would shift the rows that follow.
                if((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID") && (strReqData != string.Empty || strInvalidReqData != string.Empty))
                    invalidData.Add(importData.Rows[iRowIndex]);
                if (strValidationMessage != string.Empty)
                {
                    // When invalid data is skipped, the message gathered so far is stored on this
                    // row and then reset. Each row's ValidationMessage therefore holds only its
                    // own text, and the returned string stays empty for these rows. The table must
                    // already have a ValidationMessage column.
                    if (pheader.SkipInvalidData)
                    {
                        importData.Rows[iRowIndex]["ValidationMessage"] = strValidationMessage;
                        strValidationMessage = string.Empty;
                    }
                }
            }

            if((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
            {
                // Rows are removed only after the loop has finished with them. AcceptChanges then
                // marks the remaining rows unchanged, including any ValidationMessage values
                // written above.
                foreach(DataRow rw in invalidData)
                    importData.Rows.Remove(rw);
                importData.AcceptChanges();
            }
            if (strValidationMessage != string.Empty)
                strValidationMessage += "\r\n";

            // SkipValidation clears every message at the end. All checks, ValidationMessage writes
            // and row removals still take place, but the caller receives no error text.
            if (pheader.SkipValidation)
            {
                strValidationMessage = string.Empty;
            }
            return strValidationMessage;
        }

        /// <summary>
        /// Adds YEAR, REMARKS, STATUS and APPROVAL columns to the named table in the dataset and
        /// fills them for each row from PERIOD and the active TP1 reference codes. It then checks
        /// EMPCODE, PERIOD and REFUND_CODE cells row by row. Both passes add to one returned
        /// message string, and the table is changed in place even when messages are returned.
        /// </summary>
        protected string ValidateTP1(BO.PHeader pheader, ref DataSet importDataSet, string tableName, DataTable importExcelHeader, DbConnect DbConn)
        {
            string validationMessage = string.Empty;
            BO.ERROR_OBJ oErrorObj = new BO.ERROR_OBJ();
            string strValidationCriteria = string.Empty;
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add("STATUS", "A");
            criteria.Add("CATEGORY", "TP1");
            Lorrerex.eSolution.ePayroll.DAL.EmpPcbEntryDAL oPcbDal = new Lorrerex.eSolution.ePayroll.DAL.EmpPcbEntryDAL();

            // Active TP1 codes are loaded once. Each row's REFUND_CODE is then looked up in this
            // table together with the year taken from its PERIOD.
            DataTable dtPcbCode = oPcbDal.PcbRef_Tbl_My_Get2(DbConn, criteria);

            DataTable importData = importDataSet.Tables[tableName];


            DataColumn col = null;
            // Each added column gets a SQL type name as its Caption and a size as its MaxLength.
            // Adding a column name that already exists throws DuplicateNameException, so this can
            // run only once on a given table.
            col = new DataColumn("YEAR", typeof(string));
            col.Caption = "NCHAR";
            col.MaxLength = 4;
            importData.Columns.Add(col);

            col = new DataColumn("REMARKS", typeof(string));
            col.Caption = "NVARCHAR";
            col.MaxLength = 200;
            importData.Columns.Add(col);
            col = new DataColumn("STATUS", typeof(string));
            col.Caption = "NVARCHAR";
            col.MaxLength = 12;
            importData.Columns.Add(col);
            col = new DataColumn("APPROVAL", typeof(string));
            col.Caption = "NVARCHAR";
            col.MaxLength = 50;
            importData.Columns.Add(col);
            
            foreach (DataRow dr in importData.Rows)
            {
                var period22 = dr["PERIOD"].ToString();
                string code = dr["REFUND_CODE"].ToString();
                string year = string.Empty;
                // YEAR is the first four characters of PERIOD, so '202403' gives '2024'. A PERIOD
                // shorter than four characters throws. An empty PERIOD leaves YEAR unset and the
                // lookup below uses an empty year.
                if (!string.IsNullOrEmpty(period22)) {
                    year = period22.Substring(0, 4);
                    dr["YEAR"] = year;
                }
                if(!string.IsNullOrEmpty(code))
                {
                    // A code is valid only when an active TP1 reference row has the same
                    // REFUND_CODE and YEAR, and the first matching DESCRIPTION becomes the row's
                    // remark. The same code under a different year is reported as invalid.
                    var description = dtPcbCode.AsEnumerable().Where(row => row.Field<string>("REFUND_CODE") ==  code 
                    && row.Field<string>("YEAR") == year && row.Field<string>("CATEGORY") == "TP1" && row.Field<string>("STATUS") == "A").Select(row => row.Field<string>("DESCRIPTION")).FirstOrDefault();
                    if(string.IsNullOrEmpty(description))
                    {
                        strValidationCriteria += "Invalid REFUND CODE\r\n==========================" + code + "\r\n";
                    }
                    else{
                        dr["REMARKS"] = description;
                    }
                }
                else
                {
                    strValidationCriteria += "\r\n\r\nInvalid Refund Code.\r\n=========================";
                }
                // Every imported row is marked active and approved, whatever the outcome of its
                // checks.
                dr["STATUS"] = "A";
                dr["APPROVAL"] = "Y";
            }
            
            string columnName;
            string sEmpno, strMsg;

            BO.Search objSearch = new BO.Search();
            List<BO.Search> lstSearch = new List<BO.Search>();
            bool bIsValid = false;
            try
            {
                CategoryDAL objCategoryDAL = new DAL.CategoryDAL();
                CodeDAL objCodeDAL = new DAL.CodeDAL();
                SQLDAL objSQLDAL = new DAL.SQLDAL();

                List<BO.CODE_OBJ> objCodeList_Eth = new List<BO.CODE_OBJ>();
                List<BO.CODE_OBJ> objCodeList = new List<BO.CODE_OBJ>();

                
                for (int iRowIndex = 0; iRowIndex < importData.Rows.Count; iRowIndex++)
                {
                    sEmpno = string.Empty;
                    lstSearch = new List<BO.Search>();
                    objSearch = new BO.Search();
                    // This second pass checks cells by column name. Each non-empty EMPCODE is
                    // checked with its own HasRecord query. Column positions in messages follow
                    // the import order directly, without the Excel header mapping.
                    for (int iColIndex = 0; iColIndex < importData.Columns.Count; iColIndex++)
                    {
                        columnName = importData.Columns[iColIndex].ColumnName.ToString().Trim().ToUpper();

                        if (columnName == "EMPCODE")
                        {
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                sEmpno = importData.Rows[iRowIndex][iColIndex].ToString().Trim();
                                objSearch.SearchType = "EMP_NO";
                                objSearch.SearchParam = sEmpno;
                                lstSearch.Add(objSearch);
                                bIsValid = objSQLDAL.HasRecord(DbConn, lstSearch, "EMPLOYEE");
                                if (!bIsValid)
                                {
                                    strValidationCriteria += "\r\nLine " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - Employee number not found in EMPLOYEE table.";
                                }
                                // The search list is rebuilt after each lookup, so the next query
                                // carries a single EMP_NO condition.
                                lstSearch = new List<BO.Search>();
                                objSearch = new BO.Search();
                            }
                        }

                        if (columnName == "PERIOD")
                        {
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - Period  cannot be empty.";
                            }
                        }

                        if (columnName == "REFUND_CODE")
                        {
                            if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                            {
                                strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - Refund code  cannot be empty.";
                            }
                        }                        
                    }

                    // A blank line follows each row once any message exists, matching the layout
                    // of the IR8A messages.
                    if (strValidationCriteria != string.Empty)
                        strValidationCriteria += "\r\n";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strValidationCriteria;
        }

        /// <summary>
        /// Works like ValidateTP1 but for TP2 codes held in CODE. It adds YEAR, REMARK, CREATEDATE
        /// and CREATEUSER columns and fills them for each row. The whole import is rejected if any
        /// EMP_NO, PERIOD and CODE combination repeats; otherwise required cells and employee
        /// existence are checked row by row.
        /// </summary>
        protected string ValidateTP2(BO.PHeader pheader, ref DataSet importDataSet, string tableName, string user, DataTable importExcelHeader, DbConnect DbConn)
        {
            string validationMessage = string.Empty;
            BO.ERROR_OBJ oErrorObj = new BO.ERROR_OBJ();
            string strValidationCriteria = string.Empty;
            // Taken once, so every row in this import gets the same creation time.
            DateTime executionDate = DateTime.Now;
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add("STATUS", "A");
            criteria.Add("CATEGORY", "TP2");
            Lorrerex.eSolution.ePayroll.DAL.EmpPcbEntryDAL oPcbDal = new Lorrerex.eSolution.ePayroll.DAL.EmpPcbEntryDAL();

            DataTable dtPcbCode = oPcbDal.PcbRef_Tbl_My_Get2(DbConn, criteria);

            DataTable importData = importDataSet.Tables[tableName];


            DataColumn col = null;
            col = new DataColumn("YEAR", typeof(string));
            col.Caption = "NCHAR";
            col.MaxLength = 4;
            importData.Columns.Add(col);

            col = new DataColumn("REMARK", typeof(string));
            col.Caption = "NVARCHAR";
            col.MaxLength = 200;
            importData.Columns.Add(col);
            col = new DataColumn("CREATEDATE", typeof(DateTime));
            col.Caption = "DATETIME";
            importData.Columns.Add(col);
            col = new DataColumn("CREATEUSER", typeof(string));
            col.Caption = "NVARCHAR";
            col.MaxLength = 50;
            importData.Columns.Add(col);
            
            foreach (DataRow dr in importData.Rows)
            {
                var period22 = dr["PERIOD"].ToString();
                // The first pass reads PERIOD and CODE by name, so both columns must exist before
                // any checks run.
                string code = dr["CODE"].ToString();
                string year = string.Empty;
                if (!string.IsNullOrEmpty(period22)) {
                    year = period22.Substring(0, 4);
                    dr["YEAR"] = year;
                }
                if(!string.IsNullOrEmpty(code))
                {
                    // TP2 codes are matched against the reference REFUND_CODE column, with the
                    // same year and active-status rules as TP1.
                    var description = dtPcbCode.AsEnumerable().Where(row => row.Field<string>("REFUND_CODE") ==  code 
                    && row.Field<string>("YEAR") == year && row.Field<string>("CATEGORY") == "TP2" && row.Field<string>("STATUS") == "A").Select(row => row.Field<string>("DESCRIPTION")).FirstOrDefault();
                    if(string.IsNullOrEmpty(description))
                    {
                        strValidationCriteria += "Invalid BIK CODE\r\n==========================" + code + "\r\n";
                    }
                    else{
                        dr["REMARK"] = description;
                    }
                }
                else
                {
                    strValidationCriteria += "\r\n\r\nInvalid Refund Code.\r\n=========================";
                }
                // The value comes from the single executionDate, so all rows share it, and each
                // row also records the importing user.
                dr["CREATEDATE"] = executionDate.ToString("yyyy-MM-dd HH:mm:ss");
                dr["CREATEUSER"] = user;
            }
            
            string columnName;
            string sEmpno, strMsg;

            BO.Search objSearch = new BO.Search();
            List<BO.Search> lstSearch = new List<BO.Search>();
            bool bIsValid = false;
            try
            {
                CategoryDAL objCategoryDAL = new DAL.CategoryDAL();
                CodeDAL objCodeDAL = new DAL.CodeDAL();
                SQLDAL objSQLDAL = new DAL.SQLDAL();

                List<BO.CODE_OBJ> objCodeList_Eth = new List<BO.CODE_OBJ>();
                List<BO.CODE_OBJ> objCodeList = new List<BO.CODE_OBJ>();

                

                    // Rows are grouped on EMP_NO, PERIOD and CODE exactly as stored, without
                    // trimming, and any group with more than one row counts as a duplicate. For
                    // example, two rows with E001, 202403 and B01 produce one duplicate key.
                    // Field<string> requires these columns to hold string values.
                    var dtDuplicatesViaLinq = from l in importData.AsEnumerable()
                            group l by new { EMP_NO = l.Field<string>("EMP_NO"), PERIOD = l.Field<string>("PERIOD"), CODE = l.Field<string>("CODE") } into g
                            where g.Count() > 1
                            select new { EMP_NO = g.Key.EMP_NO, PERIOD = g.Key.PERIOD, CODE = g.Key.CODE };
                    var dupData = dtDuplicatesViaLinq.ToList();

                    // Per-row checks run only when no duplicates exist.
                    if(dupData.Count == 0)
                    {
                        for (int iRowIndex = 0; iRowIndex < importData.Rows.Count; iRowIndex++)
                        {
                            sEmpno = string.Empty;
                            lstSearch = new List<BO.Search>();
                            objSearch = new BO.Search();
                            for (int iColIndex = 0; iColIndex < importData.Columns.Count; iColIndex++)
                            {
                                columnName = importData.Columns[iColIndex].ColumnName.ToString().Trim().ToUpper();

                                // TP2 expects the employee column to be named EMP_NO, whereas TP1
                                // uses EMPCODE.
                                if (columnName == "EMP_NO")
                                {
                                    if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                                    {
                                        strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - employee number  cannot be empty.";
                                    }
                                    else
                                    {
                                        sEmpno = importData.Rows[iRowIndex][iColIndex].ToString().Trim();
                                        objSearch.SearchType = "EMP_NO";
                                        objSearch.SearchParam = sEmpno;
                                        lstSearch.Add(objSearch);
                                        // One HasRecord query per non-empty employee number checks
                                        // it against the EMPLOYEE table.
                                        bIsValid = objSQLDAL.HasRecord(DbConn, lstSearch, "EMPLOYEE");
                                        if (!bIsValid)
                                        {
                                            strValidationCriteria += "\r\nLine " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - Employee number not found in EMPLOYEE table.";
                                        }
                                        lstSearch = new List<BO.Search>();
                                        objSearch = new BO.Search();
                                    }
                                }

                                if (columnName == "PERIOD")
                                {
                                    if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                                    {
                                        strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - Period  cannot be empty.";
                                    }
                                }

                                if(columnName == "CODE")
                                {
                                    if (importData.Rows[iRowIndex][iColIndex].ToString().Trim() == string.Empty)
                                    {
                                        strValidationCriteria += "\r\nLine: " + (iRowIndex + 1).ToString() + " Column[" + GetColumnName(iColIndex, null) + "] - CODE cannot be empty.";
                                    }
                                }                        
                            }

                            if (strValidationCriteria != string.Empty)
                                strValidationCriteria += "\r\n";
                        }
                    }
                    else
                    {
                        // On duplicates, this message replaces any invalid-code text gathered in
                        // the first pass instead of being added to it, and no per-row checks are
                        // made.
                        strValidationCriteria = "Employee with same code and period is not allowed.";
                    }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns an empty string only when the first pass found every code and no duplicate
            // or cell check failed.
            return strValidationCriteria;
        }
    }
}
