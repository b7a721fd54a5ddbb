/*
 * Works out per-employee bonus, allowance and salary-increment amounts for one category code and
 * year, and turns the results into spreadsheets and database records. SetCodeSetup fills the
 * shared dt field, which GenerateSetup then relabels and writes into a FlexCel workbook, so
 * SetCodeSetup must run first. Process loads employees and code setup and prorates days worked and
 * leave over the category's period. It fills a temporary table whose columns depend on the
 * category, lets Calculation derive TOTAL, then replaces the stored rows for that category and
 * year. GenerateReport and Transfer read those stored rows back: the first into a workbook, the
 * second into bonus reference rows or new progression records.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.BonusAPS.Builders;
using IEpayroll.Interface.BonusAPS.Handlers;
using IEpayroll.Handlers.BonusAPS;
using IEpayroll.Interfaces;

namespace IEpayroll.Builders.BonusAPS
{
    /// <summary>
    /// Apart from the dt field used by the setup pair, every method creates its own handlers and
    /// tables on each call, so Process, GenerateReport and Transfer share results only through what
    /// Process stored in the database.
    /// </summary>
    public class BonusAPSBuilder : IBonusAPSBuilder
    {
        /// <summary>
        /// Starts as an empty table, so calling GenerateSetup before SetCodeSetup returns a blank
        /// one-sheet workbook. GenerateSetup renames this table's columns in place, so each
        /// GenerateSetup call needs a fresh SetCodeSetup first; otherwise the lookups by the
        /// original column names find nothing.
        /// </summary>
        DataTable dt = new DataTable();

        /// <summary>
        /// Replaces the shared table with whatever the code setup handler returns for this category
        /// and year; the type string chosen here should match the one later passed to
        /// GenerateSetup, since that call picks its column labels from it.
        /// </summary>
        public void SetCodeSetup(IDBMS idbms, IQueryModel query, string type,string year)
        {
            ICodeSetupHandler handler = new CodeSetupHandler();
            dt = handler.LoadCodeSetup(idbms, query, type, year);
        }

        /// <summary>
        /// Builds a one-sheet workbook with column names in row 1 and one spreadsheet row per data
        /// row from row 2 on; when the loaded table has no rows, only the empty sheet is returned.
        /// </summary>
        public ExcelFile GenerateSetup(string type)
        {
            XlsFile excel = new XlsFile(true);
            excel.NewFile(1);

            if (dt.Rows.Count > 0)
            {
                // Drops the key column so it is not written as the first spreadsheet column; the
                // check lets the removal be skipped when the column is absent.
                if (dt.Columns.Contains("ID")) dt.Columns.Remove("ID");

                // Each category expects its own database columns: the DataColumnCollection name
                // indexer returns null for a missing column, so renaming fails with a
                // NullReferenceException if the loaded table lacks any of them. Types other than
                // the listed ones keep their raw column names.
                if (type == "PB") {
                    dt.Columns["SUB_CODE"].ColumnName = "Subgrade";
                    dt.Columns["CODE"].ColumnName = "Appraisal Grades";
                    dt.Columns["QUANTUM"].ColumnName = "Academic Quamtum (Months)";
                    dt.Columns["QUANTUM_NON"].ColumnName = "Non Academic Quamtum (Months)";
                }
                else if (type == "JUL" || type == "DEC" || type == "NPA")
                {
                    dt.Columns["YEAR"].ColumnName = "Year";
                    dt.Columns["CODE"].ColumnName = "Allowance Code";
                    dt.Columns["QUANTUM"].ColumnName = "Quamtum (In Months)";                    
                }
                else if (type == "MI" || type == "PI") {
                    dt.Columns["CODE"].ColumnName = "Job Grade";
                    dt.Columns["SUB_CODE"].ColumnName = "Appraisal Grades";
                    dt.Columns["QUANTUM"].ColumnName = "Salary Range (MIN)(SGD)";
                    dt.Columns["QUANTUM_NON"].ColumnName = "Salary Range (MAX)(SGD)";
                    dt.Columns["MI_PERCENT"].ColumnName = "MI Percent (%)";
                    dt.Columns["MI_AMT"].ColumnName = "MI Amount (SGD)";
                    dt.Columns["PI_PERCENT"].ColumnName = "PI Percent (%)";
                    dt.Columns["PI_AMT"].ColumnName = "PI Amount (SGD)";
                    dt.Columns["SUB_PROMOTED"].ColumnName = "Promoted Subgrade";
                }

                // Rows are written one table row per spreadsheet row, offset by one for the
                // header: table row 0, column 0 lands in cell (2,1). The header is written only
                // while the first table row is processed, so it appears once.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (j == 0)
                        {
                            excel.SetCellValue(j + 1, i + 1, dt.Columns[i].ColumnName);
                        }
                        excel.SetCellValue(j + 2, i + 1, dt.Rows[j][i]);
                        // Every column after the first gets a two-decimal number format; the first
                        // column keeps the default format, so it shows its codes as they are.
                        if (i != 0)
                        {
                            // Reads the cell's current format, changes only its number format
                            // string, then registers the result with AddFormat and applies the
                            // returned format index to the same cell.
                            TFlxFormat format = excel.GetCellVisibleFormatDef(j + 2, i + 1);
                            format.Format = "0.00";
                            excel.SetCellFormat(j + 2, i + 1, excel.AddFormat(format));
                        }
                        // Runs once per cell, so the column's final width comes from the call made
                        // after its last row is written.
                        excel.AutofitCol(i + 1, false, 1.1f);
                    }
                }
            }            

            return excel;
        }

        /// <summary>
        /// Calculates and stores one category's amounts for query.Year. The day count and leave
        /// period come from the category, quantum is looked up in code setup, and Calculation
        /// derives TOTAL. Any earlier stored rows for the category and year are replaced only when
        /// at least one employee produced a row. Every failure is logged and rethrown.
        /// </summary>
        public void Process(IDBMS idbms, IQueryModel query, string type)
        {
            try
            {
                IEmployeeHandler empHandler = new EmployeeHandler();
                ICodeSetupHandler codeHandler = new CodeSetupHandler();
                // The temp table's columns depend on type, and the row writes further down only
                // touch columns CreateTempTable added for that same type.
                DataTable dtTemp = CreateTempTable(type);

                DataTable dtEmp = new DataTable();
                DataTable dtCode = new DataTable();
                DataTable dtTableRef = new DataTable();
                // Default period is the whole of query.Year: 2024 gives 366 days and 2023 gives
                // 365. query.Year must parse as a four-digit year, otherwise int.Parse or
                // ParseExact throws and the catch below logs and rethrows.
                double total = DateTime.IsLeapYear(int.Parse(query.Year)) ? 366 : 365;
                // endReview and start bound the days-worked count; DEC, NPA and PI keep these
                // calendar-year defaults.
                DateTime endReview = DateTime.ParseExact(query.Year + "-12-31", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                DateTime start = DateTime.ParseExact(query.Year + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);

                // PB assesses the year before query.Year: for Year 2024, start is 2023-01-01,
                // endReview is 2023-12-31 and total is 365.
                if (type == "PB")
                {
                    total = DateTime.IsLeapYear(int.Parse(query.Year) - 1) ? 366 : 365;
                    endReview = DateTime.ParseExact((int.Parse(query.Year) - 1).ToString() + "-12-31", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    start = DateTime.ParseExact((int.Parse(query.Year) - 1).ToString() + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else if (type == "JUL")
                {
                    // JUL covers only the first half-year; the difference is inclusive, so the +1
                    // gives 181 days in a common year and 182 in a leap year.
                    DateTime s = DateTime.ParseExact(query.Year + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    DateTime t = DateTime.ParseExact(query.Year + "-06-30", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    total = (t - s).TotalDays + 1;
                    endReview = DateTime.ParseExact(query.Year + "-06-30", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else if (type == "MI")
                {
                    // MI moves only endReview to 31 March; start and total stay at 1 January and
                    // the full calendar-year length of query.Year.
                    endReview = DateTime.ParseExact(query.Year + "-03-31", "yyyy-MM-dd", CultureInfo.InvariantCulture);                    
                }

                // When no employees come back, nothing else happens: no code setup check, no
                // delete, so rows stored by an earlier run stay as they were.
                dtEmp = empHandler.LoadEmployee(idbms, query, type);
                if (dtEmp.Rows.Count > 0)
                {
                    // Code setup is required only once there are employees; an empty result aborts
                    // the whole run with the message below, which the catch logs before
                    // rethrowing.
                    dtCode = codeHandler.LoadCodeSetup(idbms, query, type,query.Year);
                    if (dtCode.Rows.Count == 0)
                        throw new Exception("Process Failed. There is no data in CODE_SETUP table for Year:" + query.Year + " and Category:" + type);

                    // The stored JUL results are loaded once before the loop so each DEC
                    // employee's July amount can be found and subtracted in Calculation.
                    if (type == "DEC")
                        dtTableRef = empHandler.LoadTableRefAPS_Jul(idbms, query);
                    // Each employee either adds exactly one row to dtTemp or is skipped, either by
                    // the MI/PI flag check or when no record is found for the cut-off date.
                    foreach (DataRow dr in dtEmp.Rows)
                    {
                        string newType = string.Empty;
                        // MI and PI split employees by flag columns into a percentage subtype and
                        // a fixed-amount subtype. The first flag wins when both are "Y", and
                        // employees with neither flag are skipped entirely. newType is what
                        // Calculation and the inserts later dispatch on.
                        if (type == "MI") {
                            if (dr["MIP"].ToString() == "Y") newType = "MIP";
                            else if (dr["MIF"].ToString() == "Y") newType = "MIF";
                            else continue;
                        }
                        else if (type == "PI") {
                            if (dr["PIP"].ToString() == "Y") newType = "PIP";
                            else if (dr["PIF"].ToString() == "Y") newType = "PIF";
                            else continue;
                        }
                        else newType = type;

                        // A fresh table per employee, so a record found for one employee never
                        // carries over to the next.
                        DataTable dtEmpPro = new DataTable();
                        // A blank TERMINATION_DATE falls back to the current time. The day-count
                        // branches below test the raw column for emptiness rather than this value.
                        DateTime hiredDate = Convert.ToDateTime(dr["HIRED_DATE"]);
                        DateTime terminationDate = string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? DateTime.Now : Convert.ToDateTime(dr["TERMINATION_DATE"]);
                        string endDate = string.Empty;
                        // Only a termination inside query.Year replaces the category cut-off. For
                        // PB with Year 2024, a 2024-03-15 termination gives "03/15/2024", while no
                        // termination gives "12/31/2023".
                        if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) && terminationDate.Year == int.Parse(query.Year)) endDate = terminationDate.ToString("MM/dd/yyyy");
                        else
                        {
                            if (type == "PB") endDate = "12/31/" + (int.Parse(query.Year) - 1).ToString();
                            else if (type == "JUL") endDate = "06/30/" + query.Year;
                            else if (type == "DEC" || type == "NPA") endDate = "12/31/" + query.Year;
                            else endDate = "04/01/" + query.Year;
                        }
                        // Loads the employee's record as of endDate under the subtype; the first
                        // returned row supplies grade, job grade and salary below, and an empty
                        // result skips the employee.
                        dtEmpPro = empHandler.LoadEmpPro(idbms, query, dr["EMP_NO"].ToString(), newType, endDate);
                        if (dtEmpPro.Rows.Count > 0)
                        {
                            // dtCode2 and drTemp are per employee; drTemp is only added to dtTemp
                            // once all its fields are set.
                            DataTable dtCode2 = new DataTable();
                            DataRow drTemp = dtTemp.NewRow();
                            // Both stay 0 when no lookup or day-count branch applies, such as a
                            // hire after the assessed year or a termination before it.
                            double quantum = 0, totalWorked = 0;
                            string yearTmp = query.Year;
                            // yearTmp is the year whose days are counted; it differs from
                            // query.Year only for PB.
                            if (type == "PB") {
                                yearTmp = (int.Parse(query.Year) - 1).ToString();
                            }
                            // Employees hired before the assessed year and not terminated by its
                            // end get the full `total`.
                            if ((string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) || terminationDate.Year > int.Parse(yearTmp)) && hiredDate.Year < int.Parse(yearTmp))
                            {
                                totalWorked = total;
                            }
                            else if ((string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) || terminationDate.Year > int.Parse(yearTmp)) && hiredDate.Year == int.Parse(yearTmp))
                            {
                                // Hired in the assessed year and still employed after it: the
                                // count is inclusive from the hire date to endReview. PB Year 2024
                                // with a hire on 2023-10-01 gives 91 + 1 = 92 days.
                                totalWorked = (endReview - hiredDate).TotalDays + 1;
                            }
                            else if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) && hiredDate.Year == int.Parse(yearTmp) && terminationDate.Year == int.Parse(yearTmp))
                            {
                                // Hired and terminated in the assessed year: the count stops at
                                // whichever comes first, termination or endReview. JUL 2024 with a
                                // hire on 2024-02-01 and termination on 2024-09-30 stops at 30
                                // June, giving 150 + 1 = 151 days.
                                if (terminationDate < endReview) totalWorked = (terminationDate - hiredDate).TotalDays + 1;
                                else totalWorked = (endReview - hiredDate).TotalDays + 1;
                            }
                            else if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) && hiredDate.Year < int.Parse(yearTmp) && terminationDate.Year == int.Parse(yearTmp))
                            {
                                // Hired earlier and terminated in the assessed year: the count
                                // runs from start, not from the hire date. DEC 2023 with a
                                // termination on 2023-03-31 gives 89 + 1 = 90 days.
                                if (terminationDate < endReview) totalWorked = (terminationDate - start).TotalDays + 1;
                                else totalWorked = (endReview - start).TotalDays + 1;
                            }

                            // PB matches code setup on CODE against the appraisal GRADE and
                            // SUB_CODE against JOBGRADE. Both sides are trimmed so padded database
                            // values still match.
                            if (type == "PB")
                            {
                                var query1 = from z in dtCode.AsEnumerable() where z.Field<string>("CODE").Trim() == dtEmpPro.Rows[0]["GRADE"].ToString().Trim() && z.Field<string>("SUB_CODE").Trim() == dtEmpPro.Rows[0]["JOBGRADE"].ToString().Trim() select z;
                                // CopyToDataTable throws on an empty sequence, so the Any check
                                // keeps a missing match as an empty table and quantum at 0.
                                if (query1.Any()) dtCode2 = query1.CopyToDataTable();

                                if (dtCode2.Rows.Count > 0)
                                {
                                    // The quantum column is chosen by classification; any
                                    // classification other than the two listed leaves quantum at
                                    // 0, which makes TOTAL 0.
                                    if (dr["CLASSIFICATION_CODE"].ToString().Trim() == "ACADEMIC") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["QUANTUM"]);
                                    else if (dr["CLASSIFICATION_CODE"].ToString().Trim() == "NON-ACAD") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["QUANTUM_NON"]);
                                }

                                // These two values are written only for PB rows, the only category
                                // whose temp table has the CLASSIFICATION_CODE column.
                                drTemp["APPRAISAL_GRADE"] = dtEmpPro.Rows[0]["GRADE"].ToString().Trim();
                                drTemp["CLASSIFICATION_CODE"] = dr["CLASSIFICATION_CODE"].ToString().Trim();
                            }
                            else if (type == "JUL" || type == "NPA")
                            {
                                // JUL and NPA use one flat quantum per category and year, taken
                                // from the first code setup row regardless of grade.
                                quantum = Utilities.ConvertToDouble(dtCode.Rows[0]["QUANTUM"]);
                            }
                            else if (type == "DEC")
                            {
                                // DEC adds a first-half part, built from the July record and the
                                // JUL quantum, to the second-half part, then subtracts what was
                                // already stored for JUL; Calculation combines the three values
                                // stored here.
                                DataTable dtEmpProDec = new DataTable();
                                DataTable dtCodeJul = new DataTable();
                                DataTable dtRefTemp = new DataTable();
                                string endDateJul = string.Empty;
                                // The July record is read at the termination date when the
                                // employee left in query.Year before July, otherwise at 30 June.
                                if (terminationDate.Year == int.Parse(query.Year) && terminationDate.Month < 7) endDateJul = terminationDate.ToString("MM/dd/yyyy");
                                else endDateJul = "06/30/" + query.Year;

                                quantum = Utilities.ConvertToDouble(dtCode.Rows[0]["QUANTUM"]);
                                // Reloaded for each DEC employee; its arguments do not depend on
                                // the employee, and only its first row's QUANTUM is used.
                                dtCodeJul = codeHandler.LoadCodeSetup(idbms, query, "JUL", query.Year);
                                // The July cut-off record is loaded under the DEC type, and its
                                // NEW_SALARY becomes SALARY_OLD.
                                dtEmpProDec = empHandler.LoadEmpPro(idbms, query, dr["EMP_NO"].ToString(), type, endDateJul);
                                // SALARY_OLD is left unset when no July record is found.
                                if (dtEmpProDec.Rows.Count > 0) drTemp["SALARY_OLD"] = dtEmpProDec.Rows[0]["NEW_SALARY"];
                                drTemp["QUANTUM_OLD"] = Utilities.ConvertToDouble(dtCodeJul.Rows[0]["QUANTUM"]);
                                // Defaults to 0 and is replaced by the employee's stored JUL VALUE
                                // when one is found; the first matching reference row is used.
                                drTemp["TOTAL_OLD"] = 0;
                                if (dtTableRef.Rows.Count > 0)
                                {
                                    // Matches on the trimmed employee number, so padding
                                    // differences between the two sources do not matter.
                                    var query1 = from z in dtTableRef.AsEnumerable() where z.Field<string>("EMP_NO").Trim() == dr["EMP_NO"].ToString().Trim() select z;
                                    if (query1.Any()) dtRefTemp = query1.CopyToDataTable();
                                    if (dtRefTemp.Rows.Count > 0)
                                    {
                                        drTemp["TOTAL_OLD"] = Utilities.ConvertToDouble(dtRefTemp.Rows[0]["VALUE"]);
                                    }
                                }
                            }
                            else if (type == "MI")
                            {
                                // MI matches the reverse way round from PB: CODE against JOBGRADE
                                // and SUB_CODE against GRADE, the pairing that GenerateSetup
                                // labels Job Grade and Appraisal Grades for MI.
                                var query1 = from z in dtCode.AsEnumerable() where z.Field<string>("CODE").Trim() == dtEmpPro.Rows[0]["JOBGRADE"].ToString().Trim() && z.Field<string>("SUB_CODE").Trim() == dtEmpPro.Rows[0]["GRADE"].ToString().Trim() select z;
                                if (query1.Any()) dtCode2 = query1.CopyToDataTable();

                                if (dtCode2.Rows.Count > 0)
                                {
                                    // The percentage subtype takes MI_PERCENT and the fixed
                                    // subtype takes MI_AMT. QUANTUM_NON supplies the salary
                                    // ceiling, which the setup sheet labels Salary Range (MAX).
                                    if (newType == "MIP") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["MI_PERCENT"]);
                                    else if (newType == "MIF") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["MI_AMT"]);
                                    drTemp["SALARY_MAX"] = Utilities.ConvertToDouble(dtCode2.Rows[0]["QUANTUM_NON"]);
                                }
                                else drTemp["SALARY_MAX"] = 0;

                                drTemp["JOB_GRADE"] = dtEmpPro.Rows[0]["JOBGRADE"].ToString().Trim();
                                drTemp["APPRAISAL_GRADE"] = dtEmpPro.Rows[0]["GRADE"].ToString().Trim();
                            }
                            else if (type == "PI")
                            {
                                // PI matches on job grade alone; when several setup rows share it,
                                // the first row supplies the quantum and the promoted grade.
                                var query1 = from z in dtCode.AsEnumerable() where z.Field<string>("CODE").Trim() == dtEmpPro.Rows[0]["JOBGRADE"].ToString().Trim() select z;
                                if (query1.Any()) dtCode2 = query1.CopyToDataTable();

                                if (dtCode2.Rows.Count > 0)
                                {
                                    if (newType == "PIP") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["PI_PERCENT"]);
                                    else if (newType == "PIF") quantum = Utilities.ConvertToDouble(dtCode2.Rows[0]["PI_AMT"]);
                                    // PROMOTED is only set on a match; Transfer later uses it as
                                    // the new job grade.
                                    drTemp["PROMOTED"] = dtCode2.Rows[0]["SUB_PROMOTED"].ToString();
                                }

                                drTemp["JOB_GRADE"] = dtEmpPro.Rows[0]["JOBGRADE"].ToString().Trim();
                            }

                            // Fields common to every category. TYPE holds the subtype, so
                            // Calculation sees MIP/MIF/PIP/PIF rather than MI/PI.
                            drTemp["EMP_NO"] = dr["EMP_NO"].ToString();
                            drTemp["HIRED_DATE"] = hiredDate.ToString("MM/dd/yyyy");
                            drTemp["TYPE"] = newType;
                            // SALARY is the salary on the record found at the cut-off date.
                            drTemp["SALARY"] = dtEmpPro.Rows[0]["NEW_SALARY"];
                            drTemp["QUANTUM"] = quantum;
                            // Placeholder only: Calculation fills TOTAL after all employees are
                            // collected.
                            drTemp["TOTAL"] = 0;

                            // Every category except PI gets day counts and leave, matching the
                            // temp table, which gives PI no such columns.
                            if (type == "PB" || type == "JUL" || type == "NPA" || type == "DEC" || type == "MI")
                            {
                                drTemp["NO_DAYS_WORKED"] = totalWorked;
                                drTemp["TOTAL_DAYS"] = total;
                                string startDate = string.Empty;
                                string endDate2 = string.Empty;
                                // Leave periods are yyyyMM strings. For Year 2024: PB gives 202301
                                // to 202312, JUL 202401 to 202406, DEC and NPA 202401 to 202412,
                                // and MI 202304 to 202403.
                                if (type == "PB")
                                {
                                    startDate = (int.Parse(query.Year) - 1).ToString() + "01";
                                    endDate2 = (int.Parse(query.Year) - 1).ToString() + "12";
                                }
                                else if (type == "JUL")
                                {
                                    startDate = query.Year + "01";
                                    endDate2 = query.Year + "06";
                                }
                                else if (type == "DEC" || type == "NPA")
                                {
                                    startDate = query.Year + "01";
                                    endDate2 = query.Year + "12";
                                }
                                else if (type == "MI")
                                {
                                    startDate = (int.Parse(query.Year) - 1).ToString() + "04";
                                    endDate2 = query.Year + "03";
                                }
                                // The leave count is subtracted from days worked in Calculation.
                                drTemp["NPL"] = empHandler.LoadEmpLeave(idbms, query, dr["EMP_NO"].ToString(), newType, startDate, endDate2);                                
                            }

                            dtTemp.Rows.Add(drTemp);
                        }
                    }

                    // The delete runs only when at least one row was built. It comes before the
                    // inserts so a rerun for the same category and year replaces earlier results
                    // rather than adding to them.
                    if (dtTemp.Rows.Count > 0)
                    {
                        // TOTAL and, for MI, FINAL_TOTAL must be computed before the inserts,
                        // which read them.
                        Calculation(ref dtTemp);
                        empHandler.DeleteTableRefAPS(idbms, query, type, query.Year);
                        foreach (DataRow dr in dtTemp.Rows)
                        {
                            // Each category sends its own parameter set to the same insert; the
                            // key sets differ, so a new category needs its own branch here as well
                            // as in CreateTempTable and Calculation.
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            if (type == "PB")
                            {
                                // PB sends the category code as field, plus appraisal grade,
                                // classification, days and leave.
                                param = new Dictionary<string, object>
                                {
                                    { ":userid", query.cUserID },
                                    { ":table_name", "P_DTRXAW" },
                                    { ":field", type },
                                    { ":value", dr["TOTAL"].ToString() },
                                    { ":emp_no", dr["EMP_NO"].ToString() },
                                    { ":year", query.Year },
                                    { ":salary", dr["SALARY"].ToString() },
                                    { ":hired_date", dr["HIRED_DATE"].ToString() },
                                    { ":appraisal_grade", dr["APPRAISAL_GRADE"].ToString() },
                                    { ":classification_code", dr["CLASSIFICATION_CODE"].ToString() },
                                    { ":quantum", dr["QUANTUM"].ToString() },
                                    { ":job_grade", dr["JOB_GRADE"].ToString() },                                    
                                    { ":no_days_worked", dr["NO_DAYS_WORKED"].ToString() },
                                    { ":total_npl", dr["NPL"].ToString() },
                                    { ":total_days", dr["TOTAL_DAYS"].ToString() }, 
                                    { ":period", query.Year + query.Month },
                                    { ":cycle", query.Cycle }
                                };
                            }
                            else if (type == "JUL" || type == "NPA")
                            {
                                // JUL and NPA send only the common and day-count fields.
                                param = new Dictionary<string, object>
                                {
                                    { ":userid", query.cUserID },
                                    { ":table_name", "P_DTRXAW" },
                                    { ":field", type },
                                    { ":value", dr["TOTAL"].ToString() },
                                    { ":emp_no", dr["EMP_NO"].ToString() },
                                    { ":year", query.Year },
                                    { ":salary", dr["SALARY"].ToString() },
                                    { ":hired_date", dr["HIRED_DATE"].ToString() },
                                    { ":quantum", dr["QUANTUM"].ToString() },
                                    { ":no_days_worked", dr["NO_DAYS_WORKED"].ToString() },
                                    { ":total_npl", dr["NPL"].ToString() },
                                    { ":total_days", dr["TOTAL_DAYS"].ToString() }, 
                                    { ":period", query.Year + query.Month },
                                    { ":cycle", query.Cycle }
                                };
                            }
                            else if (type == "DEC")
                            {
                                // DEC additionally sends the first-half salary, the quantum and
                                // the stored JUL amount used in its TOTAL.
                                param = new Dictionary<string, object>
                                {
                                    { ":userid", query.cUserID },
                                    { ":table_name", "P_DTRXAW" },
                                    { ":field", type },
                                    { ":value", dr["TOTAL"].ToString() },
                                    { ":emp_no", dr["EMP_NO"].ToString() },
                                    { ":year", query.Year },
                                    { ":salary", dr["SALARY"].ToString() },
                                    { ":hired_date", dr["HIRED_DATE"].ToString() },
                                    { ":quantum", dr["QUANTUM"].ToString() },
                                    { ":no_days_worked", dr["NO_DAYS_WORKED"].ToString() },
                                    { ":total_npl", dr["NPL"].ToString() },
                                    { ":total_days", dr["TOTAL_DAYS"].ToString() }, 
                                    { ":period", query.Year + query.Month },
                                    { ":cycle", query.Cycle },
                                    { ":salary_old", dr["SALARY_OLD"].ToString() },
                                    { ":quantum_old", dr["QUANTUM_OLD"].ToString() },
                                    { ":total_old", dr["TOTAL_OLD"].ToString() }
                                };
                            }
                            else if (type == "MI")
                            {
                                // MI sends the subtype as field and includes both the raw TOTAL
                                // and the capped FINAL_TOTAL; GenerateReport and Transfer later
                                // read the latter as FINAL_VALUE.
                                param = new Dictionary<string, object>
                                {
                                    { ":userid", query.cUserID },
                                    { ":table_name", "P_DTRXAW" },
                                    { ":field", dr["TYPE"].ToString() },
                                    { ":value", dr["TOTAL"].ToString() },
                                    { ":emp_no", dr["EMP_NO"].ToString() },
                                    { ":year", query.Year },
                                    { ":salary", dr["SALARY"].ToString() },
                                    { ":appraisal_grade", dr["APPRAISAL_GRADE"].ToString() },
                                    { ":quantum", dr["QUANTUM"].ToString() },
                                    { ":job_grade", dr["JOB_GRADE"].ToString() },
                                    { ":salary_max", dr["SALARY_MAX"].ToString() },
                                    { ":final_value", dr["FINAL_TOTAL"].ToString() },
                                    { ":no_days_worked", dr["NO_DAYS_WORKED"].ToString() },
                                    { ":total_npl", dr["NPL"].ToString() },
                                    { ":total_days", dr["TOTAL_DAYS"].ToString() }, 
                                    { ":period", query.Year + query.Month },
                                    { ":cycle", query.Cycle }
                                };
                            }
                            else if (type == "PI")
                            {
                                // PI has no day or leave fields, and sends the promoted grade that
                                // Transfer later writes as the new job grade.
                                param = new Dictionary<string, object>
                                {
                                    { ":userid", query.cUserID },
                                    { ":table_name", "P_DTRXAW" },
                                    { ":field", dr["TYPE"].ToString() },
                                    { ":value", dr["TOTAL"].ToString() },
                                    { ":emp_no", dr["EMP_NO"].ToString() },
                                    { ":year", query.Year },
                                    { ":salary", dr["SALARY"].ToString() },
                                    { ":quantum", dr["QUANTUM"].ToString() },
                                    { ":job_grade", dr["JOB_GRADE"].ToString() },
                                    { ":promoted", dr["PROMOTED"].ToString() },
                                    { ":period", query.Year + query.Month },
                                    { ":cycle", query.Cycle }
                                };
                            }
                            // The insert is keyed by the row's TYPE, so MI and PI rows go in under
                            // their subtype.
                            empHandler.InsertTableRefAPS(idbms, query, dr["TYPE"].ToString(), param);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs every failure in the run, including the empty code setup exception thrown
                // above, then rethrows to the caller.
                Utilities.WriteToDebugLog("Process Error:", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Columns must match exactly what Process writes and Calculation reads for the type,
        /// because assigning to a column that was not added throws. Every type shares the first six
        /// columns. All types except PI add days worked, period length and leave, and PB, DEC and
        /// MI add their own extra columns.
        /// </summary>
        private DataTable CreateTempTable(string type)
        {
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("EMP_NO",typeof(string));
            dtTemp.Columns.Add("TYPE", typeof(string));
            dtTemp.Columns.Add("HIRED_DATE", typeof(string));
            dtTemp.Columns.Add("SALARY", typeof(double));
            dtTemp.Columns.Add("QUANTUM", typeof(double));
            dtTemp.Columns.Add("TOTAL", typeof(double));
            // Only PI skips the day-count columns; JUL and NPA get just those three on top of the
            // shared set.
            if (type != "PI")
            {
                dtTemp.Columns.Add("NO_DAYS_WORKED", typeof(double));
                dtTemp.Columns.Add("TOTAL_DAYS", typeof(double));
                dtTemp.Columns.Add("NPL", typeof(double));

                if (type == "PB")
                {
                    dtTemp.Columns.Add("APPRAISAL_GRADE", typeof(string));
                    dtTemp.Columns.Add("CLASSIFICATION_CODE", typeof(string));
                    dtTemp.Columns.Add("JOB_GRADE", typeof(string));                    
                }
                else if (type == "DEC")
                {
                    dtTemp.Columns.Add("SALARY_OLD", typeof(double));
                    dtTemp.Columns.Add("QUANTUM_OLD", typeof(double));
                    dtTemp.Columns.Add("TOTAL_OLD", typeof(double));
                }
                else if (type == "MI")
                {
                    dtTemp.Columns.Add("JOB_GRADE", typeof(string));
                    dtTemp.Columns.Add("APPRAISAL_GRADE", typeof(string));
                    dtTemp.Columns.Add("SALARY_MAX", typeof(double));
                    dtTemp.Columns.Add("FINAL_TOTAL", typeof(double));
                }
            }
            else if (type == "PI") {
                dtTemp.Columns.Add("JOB_GRADE", typeof(string));
                dtTemp.Columns.Add("PROMOTED", typeof(string));
            }

            return dtTemp;
        }

        /// <summary>
        /// Sets TOTAL per row by its subtype and rounds it to two decimals; for MI subtypes it also
        /// derives the capped FINAL_TOTAL.
        /// </summary>
        private void Calculation(ref DataTable dt) {
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["TYPE"].ToString() == "PB" || dr["TYPE"].ToString() == "JUL" || dr["TYPE"].ToString() == "NPA")
                {
                    // Prorated salary months: (days worked − leave) / period days × quantum ×
                    // salary. PB with 92 days, 2 days of leave, 365 days, quantum 1.5 and salary
                    // 4000 gives 90/365 × 6000 ≈ 1479.45.
                    dr["TOTAL"] = (Utilities.ConvertToDouble(dr["NO_DAYS_WORKED"]) - Utilities.ConvertToDouble(dr["NPL"])) / Utilities.ConvertToDouble(dr["TOTAL_DAYS"]) * Utilities.ConvertToDouble(dr["QUANTUM"]) * Utilities.ConvertToDouble(dr["SALARY"]);
                }
                else if (dr["TYPE"].ToString() == "DEC")
                {
                    // Both half-year parts share the same proration, then the stored July amount
                    // is taken off. A full year (365/365) with July quantum 1 and salary 3000,
                    // December quantum 1 and salary 3200, and 3000 already stored gives 6200 −
                    // 3000 = 3200.
                    dr["TOTAL"] = ((Utilities.ConvertToDouble(dr["NO_DAYS_WORKED"]) - Utilities.ConvertToDouble(dr["NPL"])) / Utilities.ConvertToDouble(dr["TOTAL_DAYS"]))
                                 * (Utilities.ConvertToDouble(dr["QUANTUM_OLD"]) * Utilities.ConvertToDouble(dr["SALARY_OLD"])
                                 + Utilities.ConvertToDouble(dr["QUANTUM"]) * Utilities.ConvertToDouble(dr["SALARY"]))
                                 - Utilities.ConvertToDouble(dr["TOTAL_OLD"]);
                }
                else if (dr["TYPE"].ToString() == "MIP" || dr["TYPE"].ToString() == "MIF")
                {
                    // Prorates the quantum first; the percentage subtype then applies it to
                    // salary. For example, 365/365 × 5 = 5, then 5/100 × 4000 = 200, while the
                    // fixed subtype keeps the prorated amount as is.
                    double TOTAL = (Utilities.ConvertToDouble(dr["NO_DAYS_WORKED"]) - Utilities.ConvertToDouble(dr["NPL"])) / Utilities.ConvertToDouble(dr["TOTAL_DAYS"]) * Utilities.ConvertToDouble(dr["QUANTUM"]);
                    if (dr["TYPE"].ToString() == "MIP") TOTAL = TOTAL/100 * Utilities.ConvertToDouble(dr["SALARY"]);
                    dr["TOTAL"] = TOTAL;
                    // FINAL_TOTAL caps the increment at the salary ceiling. A zero ceiling or zero
                    // TOTAL gives 0. A positive TOTAL that would push salary past the ceiling
                    // gives ceiling − salary: salary 4000, TOTAL 200 and ceiling 4100 give 100.
                    // Anything else, including a negative TOTAL, passes through unchanged.
                    if (Utilities.ConvertToDouble(dr["SALARY_MAX"]) == 0 || TOTAL == 0)
                    {
                        dr["FINAL_TOTAL"] = 0;
                    }
                    else if (TOTAL > 0 && (Utilities.ConvertToDouble(dr["SALARY"]) + TOTAL) > Utilities.ConvertToDouble(dr["SALARY_MAX"]))
                    {
                        dr["FINAL_TOTAL"] = Utilities.ConvertToDouble(dr["SALARY_MAX"]) - Utilities.ConvertToDouble(dr["SALARY"]);
                    }
                    else
                    {
                        dr["FINAL_TOTAL"] = TOTAL;
                    }
                    // Math.Round with two digits uses the default to-even midpoint rule.
                    dr["FINAL_TOTAL"] = Math.Round(Utilities.ConvertToDouble(dr["FINAL_TOTAL"]),2);
                }
                else if (dr["TYPE"].ToString() == "PIP")
                {
                    // The percentage subtype is not prorated: salary 4000 and quantum 3 give 120.
                    dr["TOTAL"] = Utilities.ConvertToDouble(dr["SALARY"]) * Utilities.ConvertToDouble(dr["QUANTUM"]) / 100;
                }
                else if (dr["TYPE"].ToString() == "PIF")
                {
                    // The fixed subtype pays the quantum as is.
                    dr["TOTAL"] = Utilities.ConvertToDouble(dr["QUANTUM"]);
                }
                // Applied to every row, including subtypes not matched above, whose TOTAL keeps
                // its placeholder 0.
                dr["TOTAL"] = Math.Round(Utilities.ConvertToDouble(dr["TOTAL"]),2);
            }
        }

        /// <summary>
        /// Reads the stored rows with the "R" flag, relabels columns by category and writes one
        /// workbook row per stored row. A column named FIELD is shown as a computed new salary
        /// instead of its own value.
        /// </summary>
        public ExcelFile GenerateReport(IDBMS idbms, IQueryModel query, string type)
        {
            IEmployeeHandler empHandler = new EmployeeHandler();
            DataTable dtReport = empHandler.LoadTableRefAPS(idbms, query, type,"R");

            XlsFile excel = new XlsFile(true);
            excel.NewFile(1);

            if (dtReport.Rows.Count > 0)
            {
                // These two columns are renamed for every category, so the loaded result must
                // contain them or the rename fails with a null reference.
                dtReport.Columns["EMP_NO"].ColumnName = "Emp No";
                dtReport.Columns["EMP_NAME"].ColumnName = "Name";

                if (type == "PB" || type == "JUL" || type == "DEC" || type == "NPA")
                {
                    dtReport.Columns["SALARY"].ColumnName = "Current Salary";
                    dtReport.Columns["HIRED_DATE"].ColumnName = "Hired Date";
                    dtReport.Columns["QUANTUM"].ColumnName = "Quantum";
                    if (type == "PB")
                    {
                        dtReport.Columns["APPRAISAL_GRADE"].ColumnName = "Appraisal Grade";
                        dtReport.Columns["CLASSIFICATION_CODE"].ColumnName = "Classification Code";
                        dtReport.Columns["VALUE"].ColumnName = "PB Amount";
                    }
                    else if (type == "JUL") dtReport.Columns["VALUE"].ColumnName = "JUL AVC Amount";
                    else if (type == "DEC") dtReport.Columns["VALUE"].ColumnName = "DEC AVC Amount";
                    else if (type == "NPA") dtReport.Columns["VALUE"].ColumnName = "NAPP Amount";
                }
                else if (type == "MI")
                {
                    dtReport.Columns["JOB_GRADE"].ColumnName = "Job Grade";
                    dtReport.Columns["APPRAISAL_GRADE"].ColumnName = "Appraisal Grades";
                    dtReport.Columns["SALARY_MAX"].ColumnName = "Salary Range (MAX)(SGD)";
                    dtReport.Columns["SALARY"].ColumnName = "Old Salary (SGD)";
                    dtReport.Columns["Q_P"].ColumnName = "MI Quantum (%)";
                    dtReport.Columns["Q_A"].ColumnName = "MI Quantum (SGD)";
                    dtReport.Columns["VALUE"].ColumnName = "Total MI";
                    dtReport.Columns["FINAL_VALUE"].ColumnName = "Final Increment (SGD)";
                }
                else if (type == "PI")
                {
                    dtReport.Columns["JOB_GRADE"].ColumnName = "Current Job Grade";
                    dtReport.Columns["SALARY"].ColumnName = "Old Salary (SGD)";
                    dtReport.Columns["Q_P"].ColumnName = "PI Quantum (%)";
                    dtReport.Columns["Q_A"].ColumnName = "PI Quantum (SGD)";
                    dtReport.Columns["VALUE"].ColumnName = "Increment (SGD)";
                    dtReport.Columns["PROMOTED"].ColumnName = "Promoted Job Grade";
                }

                for (int j = 0; j < dtReport.Rows.Count; j++)
                {
                    // Reset for each row. It sums the old salary and increment columns met so far
                    // in column order, so the FIELD cell only sees columns to its left. Old salary
                    // 4000 and final increment 100 give 4100. Categories with none of these labels
                    // leave the sum at 0.
                    double totalSalaryMI = 0;
                    for (int i = 0; i < dtReport.Columns.Count; i++)
                    {
                        if (j == 0)
                        {
                            // The FIELD column's header is replaced with a fixed label.
                            if (dtReport.Columns[i].ColumnName == "FIELD")
                                excel.SetCellValue(j + 1, i + 1, "New Salary (SGD)");
                            else
                                excel.SetCellValue(j + 1, i + 1, dtReport.Columns[i].ColumnName);
                        }

                        if (dtReport.Columns[i].ColumnName == "Old Salary (SGD)" || dtReport.Columns[i].ColumnName == "Final Increment (SGD)" || dtReport.Columns[i].ColumnName == "Increment (SGD)")
                        {
                            totalSalaryMI += Utilities.ConvertToDouble(dtReport.Rows[j][i]);
                        }

                        if (dtReport.Columns[i].ColumnName == "FIELD")
                        {
                            excel.SetCellValue(j + 2, i + 1, Math.Round(totalSalaryMI));
                            // The blanked cells are located by offset from the FIELD column, whose
                            // Excel column is i+1: i−3 is four columns to its left, i−2 three and
                            // i−1 two. Reordering the result columns changes which cells get
                            // cleared.
                            if (dtReport.Rows[j][i].ToString().Trim() == "MIF") excel.SetCellValue(j + 2, i - 3, ""); //remove MI FIX AMT
                            else if (dtReport.Rows[j][i].ToString().Trim() == "MIP") excel.SetCellValue(j + 2, i - 2, ""); //remove MI PERCENT
                            else if (dtReport.Rows[j][i].ToString().Trim() == "PIF") excel.SetCellValue(j + 2, i - 2, ""); //remove PI FIX AMT
                            else if (dtReport.Rows[j][i].ToString().Trim() == "PIP") excel.SetCellValue(j + 2, i - 1, ""); //remove PI PERCENT
                        }                        
                        else
                            excel.SetCellValue(j + 2, i + 1, dtReport.Rows[j][i]);

                        // Every data cell gets a number format. The Hired Date column gets a
                        // day-first date pattern instead, and unlike GenerateSetup the first
                        // column is formatted too.
                        TFlxFormat format = excel.GetCellVisibleFormatDef(j + 2, i + 1);
                        if (dtReport.Columns[i].ColumnName == "Hired Date") format.Format = "dd/MM/yyyy";
                        else format.Format = "0.00";
                        excel.SetCellFormat(j + 2, i + 1, excel.AddFormat(format));
                        // Runs once per cell, so the width left after the last row is what the
                        // sheet keeps.
                        excel.AutofitCol(i + 1, false, 1.2f);
                    }
                }
            }

            return excel;
        }

        /// <summary>
        /// Pushes stored results into payroll, reading them with the "T" flag instead of
        /// GenerateReport's "R". Bonus categories add one reference row each. MI and PI add a new
        /// progression record effective 1 April of query.Year, copied from the employee's current
        /// record with new salary and grades.
        /// </summary>
        public void Transfer(IDBMS idbms, IQueryModel query, string type)
        {
            IEmployeeHandler empHandler = new EmployeeHandler();
            DataTable dtReport = empHandler.LoadTableRefAPS(idbms, query, type, "T");
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (dtReport.Rows.Count > 0)
            {
                foreach (DataRow dr in dtReport.Rows)
                {
                    // The category is mapped to a payroll field code; the user id is a fixed
                    // string rather than query.cUserID, and the period is query.Year followed by
                    // query.Month.
                    if (type == "PB" || type == "JUL" || type == "DEC" || type == "NPA")
                    {
                        string TblRef = string.Empty;
                        if (type == "PB") TblRef = "BONUPB";
                        else if (type == "JUL") TblRef = "BONUJAV";
                        else if (type == "DEC") TblRef = "BONUDAV";
                        else if (type == "NPA") TblRef = "BONUNPAA";

                        param = new Dictionary<string, object>
                        {
                            { ":USERID", "APSUSER" },
                            { ":TABLE_NAME", "P_DTRXAW" },
                            { ":FIELD", TblRef },
                            { ":VALUE", dr["VALUE"] },
                            { ":EMP_NO", dr["EMP_NO"] },
                            { ":PERIOD", query.Year + query.Month },
                            { ":CYCLE", query.Cycle },
                        };
                        // One reference row per stored result, with no check for an existing row.
                        empHandler.InsertTableRef(idbms, query, param);
                    }
                    else 
                    {
                        // Reached by MI, PI and any other type outside the four bonus categories.
                        // The date is both pay effective date and progression date.
                        DataTable dtPro = new DataTable();
                        string endDate = "04/01/" + query.Year;
                        dtPro = empHandler.LoadEmpProAll(idbms, query, dr["EMP_NO"].ToString(), endDate);
                        // Employees without a record at that date are skipped silently, and only
                        // the first returned row is copied.
                        if (dtPro.Rows.Count > 0)
                        {
                            string CODE = string.Empty;
                            string OLD_JOBGRADE = string.Empty;
                            string JOBGRADE = string.Empty;
                            double INCREMENT_AMT = 0;
                            double NEW_SALARY = 0;
                            // An increment keeps the record's job grades and adds the stored
                            // FINAL_VALUE, rounded to whole units with the to-even rule.
                            // FINAL_VALUE 100.4 and a record salary of 4000 give increment 100 and
                            // new salary 4100.
                            if (type == "MI")
                            {
                                CODE = "INCR";
                                OLD_JOBGRADE = dtPro.Rows[0]["OLD_JOBGRADE"].ToString();
                                JOBGRADE = dtPro.Rows[0]["JOBGRADE"].ToString();
                                INCREMENT_AMT = Math.Round(Utilities.ConvertToDouble(dr["FINAL_VALUE"]));
                                NEW_SALARY = INCREMENT_AMT + Utilities.ConvertToDouble(dtPro.Rows[0]["NEW_SALARY"]);
                            }
                            else {
                                // A promotion moves the current job grade to the old slot, takes
                                // the promoted grade from the stored row and adds the stored
                                // VALUE, rounded to whole units.
                                CODE = "PROM";
                                OLD_JOBGRADE = dtPro.Rows[0]["JOBGRADE"].ToString();
                                JOBGRADE = dr["PROMOTED"].ToString();
                                INCREMENT_AMT = Math.Round(Utilities.ConvertToDouble(dr["VALUE"]));
                                NEW_SALARY = INCREMENT_AMT + Utilities.ConvertToDouble(dtPro.Rows[0]["NEW_SALARY"]);
                            }

                            // Apart from employee code, dates, code, salaries and job grades,
                            // every field is copied unchanged from the record's first row, and
                            // OLD_SALARY is that record's NEW_SALARY. Each listed column must
                            // exist in the loaded result, because the DataRow name indexer throws
                            // for a missing column.
                            param = new Dictionary<string, object>
                            {
                                { ":EMP_CODE", dtPro.Rows[0]["EMP_CODE"].ToString() },
                                { ":PAY_EFFECTIVE_DATE", endDate },
                                { ":CODE", CODE },
                                { ":PROGRESSION_DATE", endDate },
                                { ":COST_CENTRE", dtPro.Rows[0]["COST_CENTRE"] },
                                { ":DEPARTMENT", dtPro.Rows[0]["DEPARTMENT"] },
                                { ":CATEGORY", dtPro.Rows[0]["CATEGORY"] },
                                { ":OCCUPATION", dtPro.Rows[0]["OCCUPATION"] },
                                { ":SECTION", dtPro.Rows[0]["SECTION"] },
                                { ":LEAVE_TYPE", dtPro.Rows[0]["LEAVE_TYPE"] },
                                { ":OLD_SALARY", dtPro.Rows[0]["NEW_SALARY"] },
                                { ":INCREMENT_AMT", INCREMENT_AMT },
                                { ":NEW_SALARY", NEW_SALARY },
                                { ":REASONS", dtPro.Rows[0]["REASONS"] },
                                { ":REMARKS", dtPro.Rows[0]["REMARKS"] },
                                { ":NVC", dtPro.Rows[0]["NVC"] },
                                { ":ANNUALINC", dtPro.Rows[0]["ANNUALINC"] },
                                { ":AIPERCENT", dtPro.Rows[0]["AIPERCENT"] },
                                { ":NVCPERCENT", dtPro.Rows[0]["NVCPERCENT"] },
                                { ":NVCACCUM", dtPro.Rows[0]["NVCACCUM"] },
                                { ":NVCMAX", dtPro.Rows[0]["NVCMAX"] },
                                { ":NEXT_INCR_DATE", dtPro.Rows[0]["NEXT_INCR_DATE"] },
                                { ":GROSS_PAY", dtPro.Rows[0]["GROSS_PAY"] },
                                { ":SALARY_SCALE", dtPro.Rows[0]["SALARY_SCALE"] },
                                { ":HOLDER_INDICATOR", dtPro.Rows[0]["HOLDER_INDICATOR"] },
                                { ":CONFIDENTIAL", dtPro.Rows[0]["CONFIDENTIAL"] },
                                { ":SCALE_INDICATOR", dtPro.Rows[0]["SCALE_INDICATOR"] },
                                { ":MVP_INDICATOR", dtPro.Rows[0]["MVP_INDICATOR"] },
                                { ":NEXT_INCR_VALUE", dtPro.Rows[0]["NEXT_INCR_VALUE"] },
                                { ":MKT_ADJ_INDICATOR", dtPro.Rows[0]["MKT_ADJ_INDICATOR"] },
                                { ":MAA_AMOUNT", dtPro.Rows[0]["MAA_AMOUNT"] },
                                { ":INCRE_REVIEW_DATE", dtPro.Rows[0]["INCRE_REVIEW_DATE"] },
                                { ":COMPANY", dtPro.Rows[0]["COMPANY"] },
                                { ":MVP", dtPro.Rows[0]["MVP"] },
                                { ":MVP2000", dtPro.Rows[0]["MVP2000"] },
                                { ":GROSS_WAGE", dtPro.Rows[0]["GROSS_WAGE"] },
                                { ":NEXT_INCR_PAY", dtPro.Rows[0]["NEXT_INCR_PAY"] },
                                { ":MVP2000_INDICATOR", dtPro.Rows[0]["MVP2000_INDICATOR"] },
                                { ":SALTYPE", dtPro.Rows[0]["SALTYPE"] },
                                { ":PERCENT", dtPro.Rows[0]["PERCENT"] },
                                { ":STEP", dtPro.Rows[0]["STEP"] },
                                { ":REV_NEW_SALARY", dtPro.Rows[0]["REV_NEW_SALARY"] },
                                { ":JOBGRADE", JOBGRADE },
                                { ":SVC", dtPro.Rows[0]["SVC"] },
                                { ":SVCTOTAL", dtPro.Rows[0]["SVCTOTAL"] },
                                { ":GRADE", dtPro.Rows[0]["GRADE"] },
                                { ":DIVISION", dtPro.Rows[0]["DIVISION"] },
                                { ":OLD_DIVISION", dtPro.Rows[0]["OLD_DIVISION"] },
                                { ":OLD_CATEGORY", dtPro.Rows[0]["OLD_CATEGORY"] },
                                { ":OLD_DEPARTMENT", dtPro.Rows[0]["OLD_DEPARTMENT"] },
                                { ":OLD_COMPANY", dtPro.Rows[0]["OLD_COMPANY"] },
                                { ":OLD_SECTION", dtPro.Rows[0]["OLD_SECTION"] },
                                { ":OLD_COST_CENTRE", dtPro.Rows[0]["OLD_COST_CENTRE"] },
                                { ":OLD_PROGRESSION", dtPro.Rows[0]["OLD_PROGRESSION"] },
                                { ":OLD_SCALE", dtPro.Rows[0]["OLD_SCALE"] },
                                { ":OLD_OCCUPATION", dtPro.Rows[0]["OLD_OCCUPATION"] },
                                { ":OLD_GRADE", dtPro.Rows[0]["OLD_GRADE"] },
                                { ":OLD_JOBGRADE", OLD_JOBGRADE },
                                { ":POINT_AMT", dtPro.Rows[0]["POINT_AMT"] },
                                { ":END_DATE", dtPro.Rows[0]["END_DATE"] },
                                { ":SUPERVISOR_CODE", dtPro.Rows[0]["SUPERVISOR_CODE"] },
                                { ":SUPERVISOR_CODE2", dtPro.Rows[0]["SUPERVISOR_CODE2"] },
                                { ":SUPERVISOR_CODE3", dtPro.Rows[0]["SUPERVISOR_CODE3"] },
                                { ":CLASSIFICATION_CODE", dtPro.Rows[0]["CLASSIFICATION_CODE"] },
                                { ":STIN", dtPro.Rows[0]["STIN"] },
                                { ":STIN2", dtPro.Rows[0]["STIN2"] },
                                { ":STIN3", dtPro.Rows[0]["STIN3"] },
                                { ":PAY_GROUP", dtPro.Rows[0]["PAY_GROUP"] },
                                { ":FCURR_CODE", dtPro.Rows[0]["FCURR_CODE"] },
                                { ":E_STATUS", dtPro.Rows[0]["E_STATUS"] },
                                { ":LEVEL", dtPro.Rows[0]["LEVEL"] },
                                { ":JOBLEVEL", dtPro.Rows[0]["JOBLEVEL"] },
                                { ":FORM_CODE", dtPro.Rows[0]["FORM_CODE"] },
                                { ":PERIOD", dtPro.Rows[0]["PERIOD"] },
                                { ":TRANSFER_BY", dtPro.Rows[0]["TRANSFER_BY"] },
                                { ":REVIEW_TIME", dtPro.Rows[0]["REVIEW_TIME"] },
                                { ":REASONS1", dtPro.Rows[0]["REASONS1"] },
                                { ":REMARKS1", dtPro.Rows[0]["REMARKS1"] },
                                { ":MODIFY_DATE", dtPro.Rows[0]["MODIFY_DATE"] },
                                { ":M_REC_ID", dtPro.Rows[0]["M_REC_ID"] },
                                { ":REC_ID", dtPro.Rows[0]["REC_ID"] },
                            };
                            // One new progression record per stored result with a found record;
                            // rerunning Transfer inserts again.
                            empHandler.InsertEmpPro(idbms, query, param);
                        }
                    }
                }
            }
        }
    }
}
