/*
 * Splits one flat imported employee sheet into separate DataTables, one per payroll target table,
 * and provides the helpers the import uses. A template table drives the split: each template row
 * names a target table (TDTableName), an internal column (TDColumnName) and the sheet header
 * (TDExternalColumnName). Each target starts as a full copy of the raw sheet, keeps only the
 * columns the template lists, and renames them to upper-case internal names, with the sheet header
 * kept as the caption. Bank, employment and termination tables are built from fixed headers
 * instead, and the _Cust variant emits only the tables the template covers.
 * InsertEmpProsLastRecord maps one imported row into a progression record and inserts it through
 * the DAL on the class's dbconn connection.
 */
#region NameSpaces

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {

        #region Additional Functions

        /// <summary>
        /// Inserts the employee's last progression record into EMP_PROS
        /// </summary>
        protected void InsertEmpProsLastRecord(EMPPROS_KEY emppros_key, DataRow row, PHeader pheader, ImportModuleDAL DAL,ref int CareerID)
        {
            // Builds the progression object from the key (code, dates, employee number) plus the
            // row's organisation and pay columns, inserts it, and returns the new record id
            // through CareerID. For numeric columns, DBNull and empty text both give an empty
            // ToString, so they fall back to a default (0, or 100 for PERCENTAMT). Non-numeric
            // text makes Convert throw FormatException. Every column read unconditionally must
            // exist in the row, or the indexer throws.
            EMPPROS_OBJ obj = new EMPPROS_OBJ();
            obj.CODE = emppros_key.CODE;
            obj.PROGRESSION_DATE = emppros_key.PROGRESSION_DATE;
            obj.PAY_EFFECTIVE_DATE = emppros_key.PAY_EFFECTIVE_DATE;
            obj.EMP_NO = emppros_key.EMP_NO;
            obj.DEPARTMENT = row["DEPARTMENT"].ToString();
            obj.SALARY_SCALE = row["SALARY_SCALE"].ToString();
            obj.SECTION = row["SECTION"].ToString();
            obj.JOBGRADE = row["JOBGRADE"].ToString();
            obj.JOBLEVEL = row["JOBLEVEL"].ToString();
            obj.CATEGORY = row["CATEGORY"].ToString();
            obj.OCCUPATION = row["OCCUPATION"].ToString();
            obj.GRADE = row["GRADE"].ToString();
            obj.COSTCENTRE = row["COST_CENTRE"].ToString();
            obj.DIVISION = row["DIVISION"].ToString();
            obj.CLASSIFICATION_CODE = row["CLASSIFICATION_CODE"].ToString();

            // Only the company code is trimmed here; the organisation columns above are stored
            // exactly as they appear in the row.
            obj.COMPANYCODE = row["COMPANYCODE"].ToString().Trim();

            // The company-specific branches read their columns only for matching CUSTOMIZE_COMPANY
            // values. Imports for other companies therefore need no SUPERVISOR_CODE or REF_SALARY
            // column.
            if (pheader.CUSTOMIZE_COMPANY == "CHEERS") obj.SUPERVISOR_CODE = row["SUPERVISOR_CODE"].ToString().Trim();
            if (pheader.CUSTOMIZE_COMPANY == "ZENNETOR")
            {
                obj.CUSTOM1 = "Y";
                obj.CUSTOM2 = "Y";
            }

            if (pheader.CUSTOMIZE_COMPANY == "CALRILIO" || pheader.CUSTOMIZE_COMPANY == "DRAVOVEX")
            {
                // REF_SALARY is converted as decimal, unlike the double conversions below. An
                // empty value gives 0.
                obj.RefSalary = (string.IsNullOrEmpty(row["REF_SALARY"].ToString()) ? 0 : Convert.ToDecimal(row["REF_SALARY"]));
            }

            // A DBNull date leaves the property at whatever EMPPROS_OBJ initialises it to. Blank
            // text or the literal "01/01/1900" becomes default(DateTime). Any other text must
            // parse as a date under the current culture.
            if (row["INCRE_REVIEW_DATE"] != DBNull.Value)
            {
                obj.INCRE_REVIEW_DATE = (string.IsNullOrEmpty(row["INCRE_REVIEW_DATE"].ToString().Trim()) || row["INCRE_REVIEW_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(row["INCRE_REVIEW_DATE"]);
            }

            if (row["NEXT_INCR_DATE"] != DBNull.Value)
            {
                obj.NEXT_INCR_DATE = (string.IsNullOrEmpty(row["NEXT_INCR_DATE"].ToString().Trim()) || row["NEXT_INCR_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(row["NEXT_INCR_DATE"]);
            }
            // NEW_SALARY and OLD_SALARY are both read from the NEW_SALARY column and INCREMENT_AMT
            // is 0. A row with NEW_SALARY 5000 therefore yields old 5000, new 5000 and increment
            // 0.
            obj.NEW_SALARY = (string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(row["NEW_SALARY"]));
            obj.INCREMENT_AMT = 0;
            obj.OLD_SALARY = (string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(row["NEW_SALARY"]));
            obj.SALTYPE = row["SALTYPE"].ToString();
            // An empty PERCENTAMT defaults to 100, not 0. For example, a blank cell gives 100 and
            // "80" gives 80.
            obj.PERCENTAMT = (string.IsNullOrEmpty(row["PERCENTAMT"].ToString()) ? 100 : Convert.ToDouble(row["PERCENTAMT"]));
            obj.IS_DELETE = "0";
            obj.PAY_GROUP = row["PAY_GROUP"].ToString();
            obj.NVC = (string.IsNullOrEmpty(row["NVC"].ToString()) ? 0 : Convert.ToDouble(row["NVC"]));
            obj.NVCACCUM = (string.IsNullOrEmpty(row["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(row["NVCACCUM"]));
            obj.NVCPERCENT = (string.IsNullOrEmpty(row["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(row["NVCPERCENT"]));
            obj.AIPERCENT = (string.IsNullOrEmpty(row["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(row["AIPERCENT"]));
            obj.ANNUALINC = (string.IsNullOrEmpty(row["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(row["ANNUALINC"]));
            obj.NVCMAX = (string.IsNullOrEmpty(row["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(row["NVCMAX"]));

            obj.EXTRA_SALARY1 = (string.IsNullOrEmpty(row["EXTRA_SALARY1"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY1"]));
            obj.EXTRA_SALARY2 = (string.IsNullOrEmpty(row["EXTRA_SALARY2"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY2"]));
            obj.EXTRA_SALARY3 = (string.IsNullOrEmpty(row["EXTRA_SALARY3"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY3"]));
            obj.EXTRA_SALARY4 = (string.IsNullOrEmpty(row["EXTRA_SALARY4"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY4"]));
            obj.EXTRA_SALARY5 = (string.IsNullOrEmpty(row["EXTRA_SALARY5"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY5"]));
            obj.EXTRA_SALARY6 = (string.IsNullOrEmpty(row["EXTRA_SALARY6"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY6"]));
            obj.EXTRA_SALARY7 = (string.IsNullOrEmpty(row["EXTRA_SALARY7"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY7"]));
            obj.EXTRA_SALARY8 = (string.IsNullOrEmpty(row["EXTRA_SALARY8"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY8"]));
            obj.EXTRA_SALARY9 = (string.IsNullOrEmpty(row["EXTRA_SALARY9"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY9"]));
            obj.EXTRA_SALARY10 = (string.IsNullOrEmpty(row["EXTRA_SALARY10"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY10"]));
            obj.EXTRA_SALARY11 = (string.IsNullOrEmpty(row["EXTRA_SALARY11"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY11"]));
            obj.EXTRA_SALARY12 = (string.IsNullOrEmpty(row["EXTRA_SALARY12"].ToString()) ? 0 : Convert.ToDouble(row["EXTRA_SALARY12"]));
            obj.GROSSWAGE = (string.IsNullOrEmpty(row["GROSS_PAY"].ToString()) ? 0 : Convert.ToDouble(row["GROSS_PAY"]));
            // The application flag is true only when the header's customize value is exactly the
            // string "1"; any other value, including empty, gives false.
            if (pheader.IS_TORMENEX_CUSTOMIZE == "1")
            {
                obj.IS_TORMENEX_APPLICATION = obj.IS_TORMENEX_APPLICATION = true;
            }
            else
            {
                obj.IS_TORMENEX_APPLICATION = obj.IS_TORMENEX_APPLICATION = false;
            }
            // The creation date is the pay effective date from the key, not the time of import.
            // The import time goes only into LASTUPDATEDATE.
            obj.CREATION_DATE = emppros_key.PAY_EFFECTIVE_DATE;
            obj.LASTUPDATEDATE = System.DateTime.Now;
            obj.CustomizeCompany = pheader.CUSTOMIZE_COMPANY;
            // The connection is the class's dbconn field, not a parameter, so the caller must have
            // it open before calling. The id the DAL returns is handed back through the ref
            // parameter.
            CareerID = DAL.INSERT_EMPPROS_COMPLETE(obj, dbconn);
            obj = null;

        }

        /// <summary>
        /// Produces six tables in this order: EMPLOYEE, EMP_PROS, EMP_ALW, EMP_BNK, EMPLOYMT,
        /// TERMINATION. Raw headers are matched to the template's TDExternalColumnName. Each Select
        /// below must match at least one template row, because CopyToDataTable throws
        /// InvalidOperationException on an empty set.
        /// </summary>
        private DataSet SplitToMultipleTableFromSingleTable(DataTable dtRaw, DataTable dtTemplate)
        {

            DataSet Dset = new DataSet();
            DataTable dtTargetTable_EMPLOYEE = dtTemplate.Select("TDTableName='EMPLOYEE' AND TDColumnName<>''").CopyToDataTable();
            DataTable dtTargetTable_EMP_PROS = dtTemplate.Select("TDTableName='EMP_PROS' AND TDColumnName<>''").CopyToDataTable();
            DataTable dtTargetTable_EMP_ALW = dtTemplate.Select("TDTableName='EMP_ALW' AND TDColumnName<>''").CopyToDataTable();

            // Every target gets its own copy of the whole raw sheet, so dropping or renaming
            // columns in one target never affects another.
            DataTable dtTable_EMPLOYEE = dtRaw.Copy();
            DataTable dtTable_EMP_PROS = dtRaw.Copy();
            DataTable dtTable_EMP_ALW = dtRaw.Copy();
            DataTable dtTable_EMP_BANK = dtRaw.Copy();
            DataTable dtTable_EMPLOYMENT = dtRaw.Copy();
            DataTable dtTable_TERMINATION = dtRaw.Copy();

            int irawColumnCount = dtTable_EMPLOYEE.Columns.Count;
            // Walks columns from last to first so that RemoveAt only shifts columns already
            // visited. A header is kept when it equals some template external name, ignoring case
            // and surrounding spaces. For example, " person number " matches "Person Number" and
            // the column becomes the upper-cased TDColumnName with caption "Person Number". If two
            // headers map to the same internal name, the second rename throws, because DataTable
            // column names must be unique.
            while (irawColumnCount-- > 0)
            {
                bool ValidColumn = false;
                for (int i = 0; i < dtTargetTable_EMPLOYEE.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                {
                    if (dtTable_EMPLOYEE.Columns[irawColumnCount].ToString().Trim().ToUpper() == dtTargetTable_EMPLOYEE.Rows[i]["TDExternalColumnName"].ToString().Trim().ToUpper())
                    {
                        dtTable_EMPLOYEE.Columns[irawColumnCount].ColumnName = dtTargetTable_EMPLOYEE.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                        dtTable_EMPLOYEE.Columns[irawColumnCount].Caption = dtTargetTable_EMPLOYEE.Rows[i]["TDExternalColumnName"].ToString().Trim();
                        ValidColumn = true;
                        break;
                    }
                }
                if (!ValidColumn)
                    dtTable_EMPLOYEE.Columns.RemoveAt(irawColumnCount);
            }
            // EMP_NAME is added after row cleanup so the new, still-empty column plays no part in
            // deciding which rows are empty.
            RemoveAllEmptyRowExceptEmpNo(dtTable_EMPLOYEE, null);
            dtTable_EMPLOYEE.Columns.Add("EMP_NAME", typeof(string)).Caption = "Employee FullName";
            dtTable_EMPLOYEE.AcceptChanges();

            #region Add employee fullname

            for (int iCount = 0; iCount < dtTable_EMPLOYEE.Rows.Count; iCount++)
            {
                // Any pay type other than exactly "HR1" after trimming, including an empty cell,
                // is rewritten to "SN".
                string pay_type = dtTable_EMPLOYEE.Rows[iCount]["PAY_TYPE"].ToString().Trim();
                if (pay_type != "HR1") dtTable_EMPLOYEE.Rows[iCount]["PAY_TYPE"] = "SN";

                // PAY_TYPE, BANK_ID, BANK_BRANCH_CODE, BANK_AC_NO, FIRSTNAME and SURNAME must
                // survive the template filter, or the row indexer throws. MIDDLENAME is the only
                // optional column.
                string bank_id = dtTable_EMPLOYEE.Rows[iCount]["BANK_ID"].ToString().Trim();
                string bank_branch_code = dtTable_EMPLOYEE.Rows[iCount]["BANK_BRANCH_CODE"].ToString().Trim();
                string bank_ac_no = dtTable_EMPLOYEE.Rows[iCount]["BANK_AC_NO"].ToString().Trim();

                string midname = "";
                if (dtTable_EMPLOYEE.Columns.Contains("MIDDLENAME")) midname = dtTable_EMPLOYEE.Rows[iCount]["MIDDLENAME"].ToString().Trim();

                string fname = dtTable_EMPLOYEE.Rows[iCount]["FIRSTNAME"].ToString().Trim();
                string surname = dtTable_EMPLOYEE.Rows[iCount]["SURNAME"].ToString().Trim();

                // Joins the non-empty parts with single spaces. First "Ann", middle "" and surname
                // "Lee" give "Ann Lee". An empty first name with surname "Lee" gives " Lee", with
                // a leading space.
                string empname = string.Empty;
                if (fname != string.Empty) empname = fname;
                if (midname != string.Empty) empname = empname + " " + midname;
                if (surname != string.Empty) empname = empname + " " + surname;
                dtTable_EMPLOYEE.Rows[iCount]["EMP_NAME"] = empname;

                // Bank details are all-or-nothing. If any of id, branch or account number is
                // blank, all three are cleared, so a partial set is never kept.
                if (bank_id == "" || bank_branch_code == "" || bank_ac_no == "")
                {
                    dtTable_EMPLOYEE.Rows[iCount]["BANK_ID"] = "";
                    dtTable_EMPLOYEE.Rows[iCount]["BANK_BRANCH_CODE"] = "";
                    dtTable_EMPLOYEE.Rows[iCount]["BANK_AC_NO"] = "";
                }
            }
            #endregion

            dtTable_EMPLOYEE.TableName = "EMPLOYEE";
            dtTable_EMPLOYEE.AcceptChanges();

            // Puts an EMP_NO / "Person Number" mapping at the front of the EMP_PROS template. The
            // employee number column then survives the filter and keys each progression row, even
            // when the template lists only progression fields.
            DataRow row = dtTargetTable_EMP_PROS.NewRow();
            row["TDColumnName"] = "EMP_NO";
            row["TDExternalColumnName"] = "Person Number";
            dtTargetTable_EMP_PROS.Rows.InsertAt(row, 0);
            dtTargetTable_EMP_PROS.AcceptChanges();

            int irawColumnCount_EMP_PROS = dtTable_EMP_PROS.Columns.Count;
            while (irawColumnCount_EMP_PROS-- > 0)
            {
                bool ValidColumn = false;
                for (int i = 0; i < dtTargetTable_EMP_PROS.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                {
                    if (dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].ToString().Trim().ToUpper() == dtTargetTable_EMP_PROS.Rows[i]["TDExternalColumnName"].ToString().Trim().ToUpper())
                    {
                        dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].ColumnName = dtTargetTable_EMP_PROS.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                        dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].Caption = dtTargetTable_EMP_PROS.Rows[i]["TDExternalColumnName"].ToString().Trim();
                        ValidColumn = true;
                        break;
                    }
                }
                if (!ValidColumn)
                    dtTable_EMP_PROS.Columns.RemoveAt(irawColumnCount_EMP_PROS);
            }

            if (dtTable_EMP_PROS != null && dtTable_EMP_PROS.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable_EMP_PROS.Rows.Count; i++)
                {
                    // Both values are read before either write, so the two checks use the original
                    // cells. If only one date is present, it is copied into the other. If both are
                    // present or both empty, nothing changes. PAY_EFFECTIVE_DATE and
                    // PROGRESSION_DATE must both exist here, or the indexer throws.
                    object PAY_EFFECTIVE_DATE = dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"];
                    object PROGRESSION_DATE = dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"];
                    if (PAY_EFFECTIVE_DATE.ToString() == string.Empty && PROGRESSION_DATE.ToString() != string.Empty) dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"] = dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"];
                    if (PAY_EFFECTIVE_DATE.ToString() != string.Empty && PROGRESSION_DATE.ToString() == string.Empty) dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"] = dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"];
                }
            }

            // Row cleanup runs after the date fill, so a row whose only content is one of the two
            // dates still counts as having data.
            dtTable_EMP_PROS = RemoveAllEmptyRowExceptEmpNo(dtTable_EMP_PROS, "EMP_PROS");
            dtTable_EMP_PROS.TableName = "EMP_PROS";
            dtTable_EMP_PROS.AcceptChanges();

            // Same EMP_NO injection as for EMP_PROS, so each allowance row keeps its employee
            // number.
            DataRow rowEMP_ALW = dtTargetTable_EMP_ALW.NewRow();
            rowEMP_ALW["TDColumnName"] = "EMP_NO";
            rowEMP_ALW["TDExternalColumnName"] = "Person Number";
            dtTargetTable_EMP_ALW.Rows.InsertAt(rowEMP_ALW, 0);
            dtTargetTable_EMP_ALW.AcceptChanges();

            int iTable_EMP_ALW = dtTable_EMP_ALW.Columns.Count;
            while (iTable_EMP_ALW-- > 0)
            {
                bool ValidColumn = false;
                for (int i = 0; i < dtTargetTable_EMP_ALW.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                {
                    if (dtTable_EMP_ALW.Columns[iTable_EMP_ALW].ToString().Trim().ToUpper() == dtTargetTable_EMP_ALW.Rows[i]["TDExternalColumnName"].ToString().Trim().ToUpper())
                    {
                        dtTable_EMP_ALW.Columns[iTable_EMP_ALW].ColumnName = dtTargetTable_EMP_ALW.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                        dtTable_EMP_ALW.Columns[iTable_EMP_ALW].Caption = dtTargetTable_EMP_ALW.Rows[i]["TDExternalColumnName"].ToString().Trim();
                        ValidColumn = true;
                        break;
                    }
                }
                if (!ValidColumn)
                    dtTable_EMP_ALW.Columns.RemoveAt(iTable_EMP_ALW);
            }
            dtTable_EMP_ALW = RemoveAllEmptyRowExceptEmpNo(dtTable_EMP_ALW, null);
            // STARTDATE is added as a DateTime column and filled from EFFDATE on every row.
            // EFFDATE must survive the filter, and each value must convert to DateTime or the
            // assignment throws.
            dtTable_EMP_ALW.Columns.Add("STARTDATE", typeof(DateTime)).Caption = "Start Date";
            if (dtTable_EMP_ALW != null && dtTable_EMP_ALW.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable_EMP_ALW.Rows.Count; i++)
                {
                    dtTable_EMP_ALW.Rows[i]["STARTDATE"] = dtTable_EMP_ALW.Rows[i]["EFFDATE"];
                }
            }
            dtTable_EMP_ALW.TableName = "EMP_ALW";
            dtTable_EMP_ALW.AcceptChanges();



            // The bank table ignores the template and reads fixed raw headers by name, so dtRaw
            // must contain all six of them. The "IBAN" header feeds BANK_ID.
            DataTable dtEMP_BNK = CreateEmpBank();
            for (int i = 0; i < dtTable_EMP_BANK.Rows.Count; i++)
            {
                DataRow r = dtEMP_BNK.NewRow();
                r["EMP_NO"] = dtTable_EMP_BANK.Rows[i]["Person Number"];
                r["PERCENT_"] = dtTable_EMP_BANK.Rows[i]["Payment Percentage"];
                r["CURR_CODE"] = dtTable_EMP_BANK.Rows[i]["Currency Code - Employee Bank"];
                r["BANK_ID"] = dtTable_EMP_BANK.Rows[i]["IBAN"];
                r["BANK_BRANCH"] = dtTable_EMP_BANK.Rows[i]["Bank Branch Number"];
                r["BANK_AC_NO"] = dtTable_EMP_BANK.Rows[i]["Account Number"];
                dtEMP_BNK.Rows.Add(r);
            }
            dtTable_EMP_BANK = RemoveAllEmptyRowExceptEmpNo(dtEMP_BNK, "EMP_BNK");
            // Captions are set back to the raw header names, matching how template-built tables
            // carry the sheet header as caption.
            dtTable_EMP_BANK.Columns["EMP_NO"].Caption = "Person Number";
            dtTable_EMP_BANK.Columns["PERCENT_"].Caption = "Payment Percentage";
            dtTable_EMP_BANK.Columns["CURR_CODE"].Caption = "Currency Code - Employee Bank";
            dtTable_EMP_BANK.Columns["BANK_ID"].Caption = "IBAN";
            dtTable_EMP_BANK.Columns["BANK_BRANCH"].Caption = "Bank Branch Number";
            dtTable_EMP_BANK.Columns["BANK_AC_NO"].Caption = "Account Number";
            dtTable_EMP_BANK.TableName = "EMP_BNK";
            dtTable_EMP_BANK.AcceptChanges();

            // Employment is built from fixed headers too. "Assignment Category" feeds TENURE_SERV,
            // and the table is named "EMPLOYMT".
            DataTable dtEMPLOYMENT = CreateEmployment();
            for (int i = 0; i < dtTable_EMPLOYMENT.Rows.Count; i++)
            {
                DataRow r = dtEMPLOYMENT.NewRow();
                r["EMP_NO"] = dtTable_EMPLOYMENT.Rows[i]["Person Number"];
                r["TENURE_SERV"] = dtTable_EMPLOYMENT.Rows[i]["Assignment Category"];
                r["CURR_CODE"] = dtTable_EMPLOYMENT.Rows[i]["Currency Code - Employment"];
                dtEMPLOYMENT.Rows.Add(r);
            }
            dtTable_EMPLOYMENT = RemoveAllEmptyRowExceptEmpNo(dtEMPLOYMENT, null);
            dtTable_EMPLOYMENT.Columns["EMP_NO"].Caption = "Person Number";
            dtTable_EMPLOYMENT.Columns["TENURE_SERV"].Caption = "Assignment Category";
            dtTable_EMPLOYMENT.Columns["CURR_CODE"].Caption = "Currency Code - Employment";
            dtTable_EMPLOYMENT.TableName = "EMPLOYMT";
            dtTable_EMPLOYMENT.AcceptChanges();


            DataTable dtTERMINATION = CreateTermination();
            for (int i = 0; i < dtTable_TERMINATION.Rows.Count; i++)
            {
                DataRow r = dtTERMINATION.NewRow();
                r["EMP_NO"] = dtTable_TERMINATION.Rows[i]["Person Number"];
                // Each date that is blank or "01/01/1900" becomes default(DateTime). Otherwise it
                // is parsed, formatted as a short date and parsed again, which drops any time of
                // day. For example, "2/3/2020 14:30" is stored as midnight of that date under the
                // current culture's format.
                DateTime TENDER_DATE = (string.IsNullOrEmpty(dtTable_TERMINATION.Rows[i]["Notification Date"].ToString().Trim()) || dtTable_TERMINATION.Rows[i]["Notification Date"].ToString() == "01/01/1900") ? default(DateTime) : System.Convert.ToDateTime(System.Convert.ToDateTime(dtTable_TERMINATION.Rows[i]["Notification Date"]).ToShortDateString());
                DateTime TERMINATION_DATE = (string.IsNullOrEmpty(dtTable_TERMINATION.Rows[i]["Termination Date"].ToString().Trim()) || dtTable_TERMINATION.Rows[i]["Termination Date"].ToString() == "01/01/1900") ? default(DateTime) : System.Convert.ToDateTime(System.Convert.ToDateTime(dtTable_TERMINATION.Rows[i]["Termination Date"]).ToShortDateString());
                DateTime LAST_PAYMENT_DATE = (string.IsNullOrEmpty(dtTable_TERMINATION.Rows[i]["Last Standard Process Date"].ToString().Trim()) || dtTable_TERMINATION.Rows[i]["Last Standard Process Date"].ToString() == "01/01/1900") ? default(DateTime) : System.Convert.ToDateTime(System.Convert.ToDateTime(dtTable_TERMINATION.Rows[i]["Last Standard Process Date"]).ToShortDateString());
                DateTime LAST_DAY_WORK = (string.IsNullOrEmpty(dtTable_TERMINATION.Rows[i]["Final Close Date"].ToString().Trim()) || dtTable_TERMINATION.Rows[i]["Final Close Date"].ToString() == "01/01/1900") ? default(DateTime) : System.Convert.ToDateTime(System.Convert.ToDateTime(dtTable_TERMINATION.Rows[i]["Final Close Date"]).ToShortDateString());

                r["TENDER_DATE"] = TENDER_DATE;
                r["TERMINATION_DATE"] = TERMINATION_DATE;
                r["LAST_PAYMENT_DATE"] = LAST_PAYMENT_DATE;
                r["LAST_DAY_WORK"] = LAST_DAY_WORK;
                r["REASON_TERMINATE_CODE"] = dtTable_TERMINATION.Rows[i]["Termination Action"];
                dtTERMINATION.Rows.Add(r);
            }
            dtTable_TERMINATION = RemoveAllEmptyRowExceptEmpNo(dtTERMINATION, null);
            dtTable_TERMINATION.Columns["EMP_NO"].Caption = "Person Number"; // PERSON NUMBER=EMP_NO
            dtTable_TERMINATION.Columns["TENDER_DATE"].Caption = "Notification Date"; //NOTIFICATION_DATE=TENDER_DATE
            dtTable_TERMINATION.Columns["TERMINATION_DATE"].Caption = "Termination Date"; //TERMINATE_DATE=TERMINATION_DATE
            dtTable_TERMINATION.Columns["LAST_PAYMENT_DATE"].Caption = "Last Standard Process Date"; //PROCESS_DATE=LAST_PAYMENT_DATE
            dtTable_TERMINATION.Columns["LAST_DAY_WORK"].Caption = "Final Close Date"; //FINAL_CLOSE_DATE=LAST_DAY_WORK
            dtTable_TERMINATION.Columns["REASON_TERMINATE_CODE"].Caption = "Termination Action";
            dtTable_TERMINATION.TableName = "TERMINATION";
            dtTable_TERMINATION.AcceptChanges();

            // Tables are added in a fixed order, and callers can find each by its TableName.
            Dset.Tables.Add(dtTable_EMPLOYEE);
            Dset.Tables.Add(dtTable_EMP_PROS);
            Dset.Tables.Add(dtTable_EMP_ALW);
            Dset.Tables.Add(dtTable_EMP_BANK);
            Dset.Tables.Add(dtTable_EMPLOYMENT);
            Dset.Tables.Add(dtTable_TERMINATION);


            return Dset;
        }

        /// <summary>
        /// Differs from SplitToMultipleTableFromSingleTable in three ways. Raw headers must already
        /// be internal column names, and a missing template section is allowed. EMPMISC is
        /// supported, while bank, employment, termination and the name, pay-type and bank
        /// normalisation are absent. EMPLOYEE is always returned; each other table appears only
        /// when the template has rows for it, so callers must check before use.
        /// </summary>
        private DataSet SplitToMultipleTableFromSingleTable_Cust(DataTable dtRaw, DataTable dtTemplate)
        {

            DataSet Dset = new DataSet();

            DataTable dtTargetTable_EMPLOYEE = new DataTable();
            DataTable dtTargetTable_EMP_PROS = new DataTable();
            DataTable dtTargetTable_EMP_ALW = new DataTable();
            DataTable dtTargetTable_EMPMISC = new DataTable();

            // Any() guards CopyToDataTable, which throws on an empty set. A section with no
            // template rows keeps its empty, column-less DataTable, which later skips that table.
            DataRow[] drs = dtTemplate.Select("TDTableName='EMPLOYEE' AND TDColumnName<>''");
            if (drs.Any()) dtTargetTable_EMPLOYEE = drs.CopyToDataTable();

            drs = dtTemplate.Select("TDTableName='EMP_PROS' AND TDColumnName<>''");
            if (drs.Any()) dtTargetTable_EMP_PROS = drs.CopyToDataTable();
            
            drs = dtTemplate.Select("TDTableName='EMP_ALW' AND TDColumnName<>''");
            if (drs.Any()) dtTargetTable_EMP_ALW = drs.CopyToDataTable();

            drs = dtTemplate.Select("TDTableName='EMPMISC' AND TDColumnName<>''");
            if (drs.Any()) dtTargetTable_EMPMISC = drs.CopyToDataTable();

            DataTable dtTable_EMPLOYEE = dtRaw.Copy();
            DataTable dtTable_EMP_PROS = dtRaw.Copy();
            DataTable dtTable_EMP_ALW = dtRaw.Copy();
            DataTable dtTable_EMPMISC = dtRaw.Copy();


            int irawColumnCount = dtTable_EMPLOYEE.Columns.Count;
            while (irawColumnCount-- > 0)
            {
                bool ValidColumn = false;
                for (int i = 0; i < dtTargetTable_EMPLOYEE.Rows.Count; i++) 
                {
                    // Matching here is against TDColumnName, so the rename only upper-cases a
                    // header that already has the internal name. The caption still comes from the
                    // template's external name. If the EMPLOYEE section is empty, no column
                    // matches and the table ends with no columns.
                    if (dtTable_EMPLOYEE.Columns[irawColumnCount].ToString().Trim().ToUpper() == dtTargetTable_EMPLOYEE.Rows[i]["TDColumnName"].ToString().Trim().ToUpper())
                    {
                        dtTable_EMPLOYEE.Columns[irawColumnCount].ColumnName = dtTargetTable_EMPLOYEE.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                        dtTable_EMPLOYEE.Columns[irawColumnCount].Caption = dtTargetTable_EMPLOYEE.Rows[i]["TDExternalColumnName"].ToString().Trim();
                        ValidColumn = true;
                        break;
                    }                        
                }
                if (!ValidColumn)
                    dtTable_EMPLOYEE.Columns.RemoveAt(irawColumnCount);
            }
            RemoveAllEmptyRowExceptEmpNo(dtTable_EMPLOYEE, null);
            dtTable_EMPLOYEE.AcceptChanges();

            dtTable_EMPLOYEE.TableName = "EMPLOYEE";
            dtTable_EMPLOYEE.AcceptChanges();
            Dset.Tables.Add(dtTable_EMPLOYEE);

            // When the EMP_PROS section is empty, the template table has no columns, so nothing
            // here runs and no EMP_PROS table is returned.
            if (dtTargetTable_EMP_PROS.Rows.Count>0)
            {
                // EMP_NO is injected as an internal name. Because this variant matches on
                // TDColumnName, the raw sheet must have a column called EMP_NO, not "Person
                // Number", for it to survive.
                DataRow row = dtTargetTable_EMP_PROS.NewRow();
                row["TDColumnName"] = "EMP_NO";
                row["TDExternalColumnName"] = "Person Number";
                dtTargetTable_EMP_PROS.Rows.InsertAt(row, 0);
                dtTargetTable_EMP_PROS.AcceptChanges();

                int irawColumnCount_EMP_PROS = dtTable_EMP_PROS.Columns.Count;
                while (irawColumnCount_EMP_PROS-- > 0)
                {
                    bool ValidColumn = false;
                    for (int i = 0; i < dtTargetTable_EMP_PROS.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                    {
                        if (dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].ToString().Trim().ToUpper() == dtTargetTable_EMP_PROS.Rows[i]["TDColumnName"].ToString().Trim().ToUpper())
                        {
                            dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].ColumnName = dtTargetTable_EMP_PROS.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                            dtTable_EMP_PROS.Columns[irawColumnCount_EMP_PROS].Caption = dtTargetTable_EMP_PROS.Rows[i]["TDExternalColumnName"].ToString().Trim();
                            ValidColumn = true;
                            break;
                        }
                    }
                    if (!ValidColumn)
                        dtTable_EMP_PROS.Columns.RemoveAt(irawColumnCount_EMP_PROS);
                }

                if (dtTable_EMP_PROS != null && dtTable_EMP_PROS.Rows.Count > 0)
                {
                    // Unlike the non-custom split, the date fill runs only when PAY_EFFECTIVE_DATE
                    // survived. PROGRESSION_DATE is added as a string column if missing, so the
                    // fill below always has both columns. For example, a row with pay date
                    // "01/05/2021" and no progression column gets PROGRESSION_DATE "01/05/2021".
                    if (dtTable_EMP_PROS.Columns.Contains("PAY_EFFECTIVE_DATE"))
                    {
                        if (!dtTable_EMP_PROS.Columns.Contains("PROGRESSION_DATE"))
                        {
                            dtTable_EMP_PROS.Columns.Add(new DataColumn("PROGRESSION_DATE", typeof(string)));
                        }

                        for (int i = 0; i < dtTable_EMP_PROS.Rows.Count; i++)
                        {
                            object PAY_EFFECTIVE_DATE = dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"];
                            object PROGRESSION_DATE = dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"];
                            if (PAY_EFFECTIVE_DATE.ToString() == string.Empty && PROGRESSION_DATE.ToString() != string.Empty) dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"] = dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"];
                            if (PAY_EFFECTIVE_DATE.ToString() != string.Empty && PROGRESSION_DATE.ToString() == string.Empty) dtTable_EMP_PROS.Rows[i]["PROGRESSION_DATE"] = dtTable_EMP_PROS.Rows[i]["PAY_EFFECTIVE_DATE"];
                        }
                    }
                }

                dtTable_EMP_PROS = RemoveAllEmptyRowExceptEmpNo(dtTable_EMP_PROS, "EMP_PROS");
                dtTable_EMP_PROS.TableName = "EMP_PROS";
                dtTable_EMP_PROS.AcceptChanges();
                Dset.Tables.Add(dtTable_EMP_PROS);
            }

            if (dtTargetTable_EMP_ALW.Rows.Count>0)
            {
                DataRow rowEMP_ALW = dtTargetTable_EMP_ALW.NewRow();
                rowEMP_ALW["TDColumnName"] = "EMP_NO";
                rowEMP_ALW["TDExternalColumnName"] = "Person Number";
                dtTargetTable_EMP_ALW.Rows.InsertAt(rowEMP_ALW, 0);
                dtTargetTable_EMP_ALW.AcceptChanges();

                int iTable_EMP_ALW = dtTable_EMP_ALW.Columns.Count;
                while (iTable_EMP_ALW-- > 0)
                {
                    bool ValidColumn = false;
                    for (int i = 0; i < dtTargetTable_EMP_ALW.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                    {
                        // The EMP_ALW step in this variant matches on TDColumnName, like the
                        // EMPLOYEE, EMP_PROS and EMPMISC steps around it, so an allowance header
                        // must be the internal name.
                        if (dtTable_EMP_ALW.Columns[iTable_EMP_ALW].ToString().Trim().ToUpper() == dtTargetTable_EMP_ALW.Rows[i]["TDColumnName"].ToString().Trim().ToUpper())
                        {
                            dtTable_EMP_ALW.Columns[iTable_EMP_ALW].ColumnName = dtTargetTable_EMP_ALW.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                            dtTable_EMP_ALW.Columns[iTable_EMP_ALW].Caption = dtTargetTable_EMP_ALW.Rows[i]["TDExternalColumnName"].ToString().Trim();
                            ValidColumn = true;
                            break;
                        }
                    }
                    if (!ValidColumn)
                        dtTable_EMP_ALW.Columns.RemoveAt(iTable_EMP_ALW);
                }

                dtTable_EMP_ALW = RemoveAllEmptyRowExceptEmpNo(dtTable_EMP_ALW, null);
                // STARTDATE is copied from EFFDATE as in the other split. Here EFFDATE must be an
                // internal column name in the raw sheet and listed in the template.
                dtTable_EMP_ALW.Columns.Add("STARTDATE", typeof(DateTime)).Caption = "Start Date";
                if (dtTable_EMP_ALW != null && dtTable_EMP_ALW.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTable_EMP_ALW.Rows.Count; i++)
                    {
                        dtTable_EMP_ALW.Rows[i]["STARTDATE"] = dtTable_EMP_ALW.Rows[i]["EFFDATE"];
                    }
                }
                dtTable_EMP_ALW.TableName = "EMP_ALW";
                dtTable_EMP_ALW.AcceptChanges();
                Dset.Tables.Add(dtTable_EMP_ALW);
            }

            // EMPMISC follows the same pattern: inject EMP_NO, keep columns named in the template,
            // remove empty rows, then add the table.
            if (dtTargetTable_EMPMISC.Rows.Count >0) //EMPMISC
            {
                DataRow rowEMPMISC = dtTargetTable_EMPMISC.NewRow();
                rowEMPMISC["TDColumnName"] = "EMP_NO";
                rowEMPMISC["TDExternalColumnName"] = "Person Number";
                dtTargetTable_EMPMISC.Rows.InsertAt(rowEMPMISC, 0);
                dtTargetTable_EMPMISC.AcceptChanges();

                int idtTable_EMPMISC = dtTable_EMPMISC.Columns.Count;
                while (idtTable_EMPMISC-- > 0)
                {
                    bool ValidColumn = false;
                    for (int i = 0; i < dtTargetTable_EMPMISC.Rows.Count; i++) // CHECK VALID COLUMNNAME from Template
                    {
                        if (dtTable_EMPMISC.Columns[idtTable_EMPMISC].ToString().Trim().ToUpper() == dtTargetTable_EMPMISC.Rows[i]["TDColumnName"].ToString().Trim().ToUpper())
                        {
                            dtTable_EMPMISC.Columns[idtTable_EMPMISC].ColumnName = dtTargetTable_EMPMISC.Rows[i]["TDColumnName"].ToString().Trim().ToUpper();
                            dtTable_EMPMISC.Columns[idtTable_EMPMISC].Caption = dtTargetTable_EMPMISC.Rows[i]["TDExternalColumnName"].ToString().Trim();
                            ValidColumn = true;
                            break;
                        }
                    }
                    if (!ValidColumn)
                        dtTable_EMPMISC.Columns.RemoveAt(idtTable_EMPMISC);
                }

                dtTable_EMPMISC = RemoveAllEmptyRowExceptEmpNo(dtTable_EMPMISC, "EMPMISC");
                dtTable_EMPMISC.TableName = "EMPMISC";
                dtTable_EMPMISC.AcceptChanges();
                Dset.Tables.Add(dtTable_EMPMISC);
            }
            return Dset;

        }
        #region Private Function

        /// <summary>
        /// Returns the code itself, trimmed, unless the map id's category is "CTY". In that case it
        /// returns the trimmed description that GetDescByCode finds for the code. Both lookups go
        /// through SQLDAL on the given connection.
        /// </summary>
        private string GetDescriptionByMCID(string MCID, string Code, DbConnect dbconn)
        {
            SQLDAL dalCommon = new SQLDAL();
            string category = dalCommon.GetCategoryByMapID(MCID, dbconn);
            string codeDesc = Code;
            if (category == "CTY")
            {
                codeDesc = dalCommon.GetDescByCode(Code, dbconn);
            }
            return codeDesc.Trim();
        }

        protected bool IsShareField(string shareType)
        {
            // Exact, case-sensitive membership test: only the single listed value returns true,
            // and null or any other string returns false.
            string[] FieldList = new string[] { "A_ESOP" };
            int pos = Array.IndexOf(FieldList, shareType);
            if (pos > -1)
            {
                return true;
            }
            return false;
        }

        protected bool IsShareTypeField(string shareType)
        {
            // Same exact-match test as IsShareField, over its own two-value list. For example,
            // "ESOP" gives true while "esop" gives false.
            string[] FieldList = new string[] { "ESOW", "ESOP" };
            int pos = Array.IndexOf(FieldList, shareType);
            if (pos > -1)
            {
                return true;
            }
            return false;
        }

        protected bool IsImportEmployeeAddress(string ColumnName)
        {
            // Exact, case-sensitive test for address, contact, emergency-contact, spouse and
            // company-code column names. Callers must pass the upper-case internal name, because a
            // differently cased name returns false.
            string[] FieldList = new string[] { "DOBCTRY", "ADDR1", "ADDR2", "ADDR3", "EMAIL_AC_NO", "MOBILE_PHONE", "TEL_NO", "TEL_EXT", "TEL_NO_HOME", "POSTAL_CODE", "EMG_ADDRESS1", "EMG_ADDRESS2", "EMG_ADDRESS3", "EMG_POSTAL", "EMG_CONTACT_RELATION", "EMG_TEL", "EMERGENCY_CONTACT", "EMERGENCY_CONTACT2", "EMG_ID", "EMG_ALIAS", "EMG_TEL2", "EMG_ADDR21", "EMG_ADDR22", "EMG_ADDR23", "EMG_POSTAL2", "ADDRO1", "ADDRO2", "ADDRO3", "SPOUSE_ADDRESS1", "SPOUSE_ADDRESS2", "SPOUSE_ADDRESS3", "SPOUSE_EMAIL", "SPOUSE_FAX", "SPOUSE_MPHONE", "SPOUSE_NAME", "SPOUSE_PHONE", "SPOUSE_POSTAL", "COMPANY_CODE", "EMG_MOBILE1", "EMG_MOBILE2" };
            int pos = Array.IndexOf(FieldList, ColumnName);
            if (pos > -1)
            {
                return true;
            }
            return false;
        }


        #endregion
        #endregion
    }
}
