/*
 * Prepares payroll report tables and claim data. AddPHMY returns a copy of the employee table with
 * a count, per employee, of public holidays in the period for that employee's latest recorded
 * state. LocaleBMEmp, LocaleBMMid and LocaleBMYTD overwrite English descriptions in the employee,
 * detail and year-to-date tables in place, using BMDESC values from the CODE and ALLOWNCE tables
 * where these exist and fixed label pairs otherwise. UpdateClaimPaymentPeriod runs on the caller's
 * connection and transaction. It works out the claim window for the cycle and flags approved
 * medical claims of bank-paid employees for transfer into the login period. The remaining members
 * are small helpers for rounding up to five cents, stripping characters from strings and counting
 * whole years of service.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns a new table and leaves dtEmployee unchanged. The latest EMPLOYMT state of each
        /// employee decides which PUBLIC rows count: a blank or null state counts holidays that
        /// have no state, and any other state counts that state's holidays. Example: a period
        /// covering one month, and a state with two PUBLIC rows dated inside it whose FINPERIOD
        /// equals the period year, gives PHoliday 2. An employee with no EMPLOYMT row gets 0.
        /// </summary>
        public DataTable AddPHMY(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, DataTable dtMid, DataTable dtEmployee)
        {
            DataTable dtpHMY = new DataTable();
            // Copy brings both schema and data, so the PHoliday column added next sits after all
            // employee columns, and the source table gains nothing.
            dtpHMY = dtEmployee.Copy();

            DataColumn dc = new DataColumn("PHoliday", typeof(int));
            dtpHMY.Columns.Add(dc);

            string sql = string.Empty;

            for (int i = 0; i < dtEmployee.Rows.Count; i++)
            {
                // The same index addresses the copy and the source, which works because Copy keeps
                // the row order.
                DataRow dr = dtpHMY.Rows[i];

                DataTable dt = new DataTable();
                DataTable dt1 = new DataTable();

                // Only the most recently updated employment row is read, so an employee who moved
                // state is counted against the newest state only. The code is trimmed and its
                // single quotes are doubled so it fits inside the quoted literal.
                sql = "SELECT TOP 1 [STATE] FROM EMPLOYMT WHERE EMP_NO = '" + dtEmployee.Rows[i]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' ORDER BY LASTUPDATEDATE DESC";
                bool flg = dbconn.FillTable(sql, false, ref dt);
                if (!flg) { throw new Exception(dbconn.ErrMsg); }

                if(dt.Rows.Count > 0)
                {
                    // The period dates are rendered as yyyy-MM-dd, so both comparisons below
                    // include the first and the last day of the period.
                    DateTime dd = System.Convert.ToDateTime(period.StartDate.ToString());
                    DateTime dd1 = System.Convert.ToDateTime(period.EndDate.ToString());
                    string date = dd.ToString("yyyy-MM-dd");
                    string date1 = dd1.ToString("yyyy-MM-dd");

                    // A DBNull STATE converts to an empty string, so a null state and a blank
                    // state both take this branch and select only holidays whose STATE is null.
                    if (string.IsNullOrEmpty(dt.Rows[0]["STATE"].ToString().Trim()))
                    {
                        sql = @"SELECT * FROM [PUBLIC] WHERE FINPERIOD = '" + period.Year + "' AND STATE IS NULL AND STATE IS NULL AND ([DATE] >= '" + date + "' AND[DATE] <= '" + date1 + "')";
                    }
                    else
                    {
                        sql = @"SELECT * FROM [PUBLIC] WHERE FINPERIOD = '" + period.Year + "' AND (STATE = '" + dt.Rows[0]["STATE"].ToString().Trim().Replace("'", "''") + "') AND ([DATE] >= '" + date + "' AND [DATE] <= '" + date1 + "')";
                    }

                    // dt1 is a fresh table on each iteration, so its Rows.Count is exactly this
                    // employee's holiday rows.
                    flg = dbconn.FillTable(sql, false, ref dt1);
                    if (!flg) { throw new Exception(dbconn.ErrMsg); }

                    if (dt1.Rows.Count > 0)
                    {
                        // Each matching PUBLIC row counts once, so two rows with the same date
                        // count as two days.
                        dr.SetField<int>("PHoliday", dt1.Rows.Count);
                    }
                    else
                    {
                        dr.SetField<int>("PHoliday", 0);
                    }
                }
                else
                {
                    // DataTable column lookup by name falls back to a case-insensitive match, so
                    // this writes the same PHoliday column added above.
                    dr.SetField<int>("PHOLIDAY", 0);
                }
            }
            return dtpHMY;
        }

        /// <summary>
        /// Overwrites descriptions in dtEmployee in place and returns nothing. Three independent
        /// passes each read one CODE category that has a non-empty BMDESC and copy that text into
        /// every employee row carrying the code. Codes without BMDESC leave the existing
        /// description as it was. The table must have the code and description columns named below,
        /// or Select and SetField throw.
        /// </summary>
        public void LocaleBMEmp(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, DataTable dtEmployee)
        {
            DataTable dtDepBM = new DataTable();
            DataTable dtCatBM = new DataTable();
            DataTable dtOccuBM = new DataTable();

            string sqlDepBM = string.Empty, sqlCatBM = string.Empty, sqlOccuBM = string.Empty;

            #region Department
            // Rows come back ordered by code, so when one code appears more than once, the text of
            // the row read last is the one that remains.
            sqlDepBM = @"SELECT [CODE], [DESC], BMDESC FROM CODE WHERE CATEGORY = 'DEP' AND (BMDESC IS NOT NULL AND BMDESC != '') ORDER BY CATEGORY, CODE";
            bool flg = dbconn.FillTable(sqlDepBM, false, ref dtDepBM);
            if (!flg) { throw new Exception(dbconn.ErrMsg); }

            if (dtDepBM.Rows.Count > 0)
            {

                for (int i = 0; i < dtDepBM.Rows.Count; i++)
                {
                    DataRow[] rows = null;

                    // This filter is a DataTable expression, not SQL. The trimmed code is embedded
                    // as a quoted literal, and matching follows the table's CaseSensitive setting,
                    // which is false by default.
                    rows = dtEmployee.Select("DEPARTMENT_CODE = '" + dtDepBM.Rows[i]["CODE"].ToString().Trim() + "'");
                    if (rows.Length > 0)
                    {
                        for (int j = 0; j < rows.Length; j++)
                        {
                            // Every employee with this department code gets the same trimmed
                            // BMDESC text.
                            rows[j].SetField<string>("DEPT_DESC", dtDepBM.Rows[i]["BMDESC"].ToString().Trim());
                        }
                    }
                }
            }
            #endregion
            #region Category
            // Uses the same pattern as departments, here for category codes written into
            // CATEGORY_DESC.
            sqlCatBM = @"SELECT [CODE], [DESC], BMDESC FROM CODE WHERE CATEGORY = 'CAT' AND (BMDESC IS NOT NULL AND BMDESC != '') ORDER BY CATEGORY, CODE";
            flg = dbconn.FillTable(sqlCatBM, false, ref dtCatBM);
            if (!flg) { throw new Exception(dbconn.ErrMsg); }

            if (dtCatBM.Rows.Count > 0)
            {

                for (int i = 0; i < dtCatBM.Rows.Count; i++)
                {
                    DataRow[] rows = null;

                    rows = dtEmployee.Select("CATEGORY_CODE = '" + dtCatBM.Rows[i]["CODE"].ToString().Trim() + "'");
                    if (rows.Length > 0)
                    {
                        for (int j = 0; j < rows.Length; j++)
                        {
                            rows[j].SetField<string>("CATEGORY_DESC", dtCatBM.Rows[i]["BMDESC"].ToString().Trim());
                        }
                    }
                }
            }
            #endregion
            #region Occupation
            // Uses the same pattern again, for occupation codes written into OCU_DESC.
            sqlOccuBM = @"SELECT [CODE], [DESC], BMDESC FROM CODE WHERE CATEGORY = 'OCU' AND (BMDESC IS NOT NULL AND BMDESC != '') ORDER BY CATEGORY, CODE";
            flg = dbconn.FillTable(sqlOccuBM, false, ref dtOccuBM);
            if (!flg) { throw new Exception(dbconn.ErrMsg); }

            if (dtOccuBM.Rows.Count > 0)
            {

                for (int i = 0; i < dtOccuBM.Rows.Count; i++)
                {
                    DataRow[] rows = null;

                    rows = dtEmployee.Select("OCCUPATION_CODE = '" + dtOccuBM.Rows[i]["CODE"].ToString().Trim() + "'");
                    if (rows.Length > 0)
                    {
                        for (int j = 0; j < rows.Length; j++)
                        {
                            rows[j].SetField<string>("OCU_DESC", dtOccuBM.Rows[i]["BMDESC"].ToString().Trim());
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Changes dtMid in place, in two stages. First, each ALLOWNCE row for the period year that
        /// has a BMDESC replaces matching DESC and DESC2 values. Then fixed English labels are
        /// replaced with set strings. Because the stages run in this order, a label already renamed
        /// by an allowance row is no longer found by the fixed mappings.
        /// </summary>
        public void LocaleBMMid(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, DataTable dtMid)
        {
            DataTable dtAllocBM = new DataTable();

            string sqlAllocBM = string.Empty;

            // Only allowances of the period year are read, and ordering by ALLOW_CODE sets the
            // order in which the replacements apply.
            sqlAllocBM = @"SELECT [DESC], BMDESC FROM ALLOWNCE WHERE YEAR = '" + period.Year + "' AND (BMDESC IS NOT NULL AND BMDESC != '') ORDER BY ALLOW_CODE";
            bool flg = dbconn.FillTable(sqlAllocBM, false, ref dtAllocBM);
            if (!flg) { throw new Exception(dbconn.ErrMsg); }

            if (dtAllocBM.Rows.Count > 0)
            {

                for (int i = 0; i < dtAllocBM.Rows.Count; i++)
                {
                    DataRow[] rowsDesc = null;
                    DataRow[] rowsDesc2 = null;

                    // Replacements are sequential within dtMid, so a value written here can be
                    // matched again by a later allowance. If allowance A maps X to Y and a later
                    // allowance B has DESC Y, rows that started as X end up with B's BMDESC.
                    rowsDesc = dtMid.Select("[DESC] = '" + dtAllocBM.Rows[i]["DESC"].ToString().Trim() + "'");
                    if (rowsDesc.Length > 0)
                    {
                        for (int j = 0; j < rowsDesc.Length; j++)
                        {
                            rowsDesc[j].SetField<string>("DESC", dtAllocBM.Rows[i]["BMDESC"].ToString().Trim());
                        }
                    }

                    // DESC2 is matched against the same allowance DESC, so a description is
                    // translated whichever of the two columns holds it.
                    rowsDesc2 = dtMid.Select("DESC2 = '" + dtAllocBM.Rows[i]["DESC"].ToString().Trim() + "'");
                    if (rowsDesc2.Length > 0)
                    {
                        for (int j = 0; j < rowsDesc2.Length; j++)
                        {
                            rowsDesc2[j].SetField<string>("DESC2", dtAllocBM.Rows[i]["BMDESC"].ToString().Trim()); // "DESC2" is a column in "Mid" table
                        }
                    }
                }
            }


            DataRow[] forAllocBM;

            #region For columns DESC, DESC2, BMDESC not in Database (hardcoded; no way around it)
            // Only this fixed pair acts on the DESC column; every other fixed pair below acts on
            // DESC2.
            forAllocBM = dtMid.Select("[DESC] = 'BASIC WAGE'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "GAJI");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employer EPF'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "KWSP MAJIKAN");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employee EPF'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "CARUMAN KWSP"); 
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employer EPF'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "KWSP MAJIKAN");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employee SOCSO'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "CARUMAN SOCSO");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employer SOCSO'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "SOCSO MAJIKAN");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employee EIS'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "CARUMAN EIS");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'Employer EIS'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "SIP MAJIKAN");
                }
            }

            // This label and EMPLOYEE EPFVOL below map to the same text, so either spelling ends
            // up identical in the report.
            forAllocBM = dtMid.Select("[DESC2] = 'Employee Voluntary'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "CARUMAN KWSP TAMBAHAN");
                }
            }

            // Labels must match exactly, except for case under the default CaseSensitive setting.
            // A label with extra spaces or different wording stays in English.
            forAllocBM = dtMid.Select("[DESC2] = 'PCB Deduction'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "Potongan Cukai Bulanan");
                }
            }

            forAllocBM = dtMid.Select("[DESC2] = 'EMPLOYEE EPFVOL'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC2", "CARUMAN KWSP TAMBAHAN");
                }
            }
            #endregion
        }

        /// <summary>
        /// Renames fixed English labels in the DESC column of dtYTD in place, without touching the
        /// database. Each pass selects all rows carrying one exact label and writes the replacement
        /// to every one of them, so several rows sharing a label are all renamed. Rows whose DESC
        /// matches none of the labels are left unchanged.
        /// </summary>
        public void LocaleBMYTD(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, DataTable dtYTD)
        {
            DataRow[] forAllocBM;
            

            #region For columns DESC, DESC2, BMDESC not in Database (hardcoded; no way around it)
            // Select returns an empty array when nothing matches, so each block does nothing for
            // labels absent from this table.
            forAllocBM = dtYTD.Select("[DESC] = 'Nett Wage'");
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Gaji Bersih");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Gross Wage'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Gaji Kasar");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Income Tax'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Cukai Pendapatan");
                }
            }

            // The texts used here differ from those used for dtMid. For example, Employer EPF
            // becomes KWSP Majikan here but KWSP MAJIKAN there, so a change to one list does not
            // carry over to the other.
            forAllocBM = dtYTD.Select("[DESC] = 'Employer EPF'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "KWSP Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employee EPF'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "KWSP Pekerja");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employer EPF'"); 
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "KWSP Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employee SOCSO'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SOCSO Pekerja");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employer SOCSO'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SOCSO Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employee EIS'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SIP Pekerja");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'EMPLOYEE EPFVOL'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Caruman KWSP Tambahan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employer EIS'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SIP Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employee '");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SIP Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employer EIS'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "SIP Majikan");
                }
            }

            // Leave labels go through the same DESC mappings as wage and contribution labels.
            forAllocBM = dtYTD.Select("[DESC] = 'Annual Leave'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Cuti Tahunan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Sick Leave'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Cuti Sakit EXT");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Public Holiday'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Cuti Umum");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'PCB Deduction'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "Potongan Cukai Bulanan");
                }
            }

            // The spelling EPF VOL, with a space, differs from EPFVOL above, so each spelling
            // needs its own mapping.
            forAllocBM = dtYTD.Select("[DESC] = 'Employer EPF VOL'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "KWSP Tambahan Majikan");
                }
            }

            forAllocBM = dtYTD.Select("[DESC] = 'Employee EPF VOL'");  
            if (forAllocBM.Length > 0)
            {
                for (int j = 0; j < forAllocBM.Length; j++)
                {
                    forAllocBM[j].SetField<string>("DESC", "KWSP Tambahan Pekerja");
                }
            }
            #endregion
        }

        

        /// <summary>
        /// Rounds a positive amount up to the next multiple of 0.05 and leaves amounts already on a
        /// five-cent step unchanged. The fraction is scaled by ten, so its first decimal digit
        /// becomes the whole part. A remainder below one half lifts it to .5, and a remainder above
        /// one half lifts it to the next whole number. Example: 12.34 gives 3.4, remainder 0.4,
        /// which becomes 3.5, scaled back to 0.35, so the result is 12.35. For 12.37, 3.7 becomes
        /// 4, giving 12.40. Likewise 12.341 gives 12.35.
        /// </summary>
        private double RTF_Highest5Cent(double aValue)
        {
            // The digit arithmetic runs in decimal rather than double, so it avoids binary
            // rounding error. Both the parse here and the parse at the return use the current
            // culture, matching the ToString calls.
            decimal cents = decimal.Parse(aValue.ToString());
            decimal valueDec = (cents - Math.Truncate(cents)) * 10;
            decimal valueDec2 = valueDec - Math.Truncate(valueDec);
            // A remainder of exactly 0.5 takes neither branch, which is why 12.35 stays as it is.
            // For a negative amount the remainder is negative, so neither branch applies and, for
            // example, -1.23 comes back unchanged.
            if (valueDec2 > 0 && valueDec2 < 0.5M)
            {
                valueDec = Math.Truncate(valueDec) + 0.5M;
            }
            else
            {
                if (valueDec2 > 0.5M)
                {
                    valueDec = Math.Truncate(valueDec) + 1;
                }
            }
            valueDec = valueDec * 0.10M;

            return double.Parse((Math.Truncate(cents) + valueDec).ToString());
        }

        /// <summary>
        /// Keeps only the ASCII digits 0 to 9, and null or empty input gives an empty string.
        /// Example: "A-12.5" becomes "125", so a decimal point is dropped rather than kept.
        /// </summary>
        public string RemoveNonDigit(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return System.Text.RegularExpressions.Regex.Replace(str, "[^0-9]", string.Empty);
        }
        /// <summary>
        /// Removes every character that is neither a word character (a Unicode letter, digit or
        /// underscore) nor whitespace. Example: "O'Neil, J." becomes "ONeil J". Null or empty input
        /// gives an empty string.
        /// </summary>
        public string Removepunctuation(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return System.Text.RegularExpressions.Regex.Replace(str, "[^\\w\\s]", string.Empty);
        }

        /// <summary>
        /// Returns the text before the first dot, without rounding. "123.99" gives "123", a string
        /// without a dot comes back whole, and ".5" gives an empty string. Unlike the two helpers
        /// above, this method has no null check, so a null argument throws NullReferenceException
        /// at Split.
        /// </summary>
        public string RemoveDecimalFromString(string str)
        {
            string[] verificationIDParts = str.Split('.');
            string temputshaid = verificationIDParts[0];

            return temputshaid;
        }

        /// <summary>
        /// Flags approved medical claims for payroll transfer in the login period. It reads the
        /// keys Cycle, LoginPeriod, XQuery, UQuery, IsWageHides, WQuery and, inside the loop,
        /// SolutionVersion from param, and a missing key throws KeyNotFoundException when reached.
        /// All data objects share the caller's connection and transaction, and the method neither
        /// commits nor rolls back.
        /// </summary>
        public void UpdateClaimPaymentPeriod(ref System.Data.IDbConnection DbConn, ref System.Data.IDbTransaction dbTrans, Dictionary<string, object> param)
        {

            _PGRP_TRX objPGRPTRX = new _PGRP_TRX(DbConn, dbTrans);
            _CODETABLE ctbl = new _CODETABLE(DbConn, dbTrans);
            _MEDICAL objMC = new _MEDICAL(DbConn, dbTrans);
            _EMPLOYEE objEmp = new _EMPLOYEE(DbConn, dbTrans);

            string cycle = param["Cycle"].ToString();
            string period = param["LoginPeriod"].ToString();
            string glcode = "";
            string empno = "";
            DateTime lastDate = new DateTime();
            DateTime txtCompanySD = new DateTime();
            DateTime txtCompanyED = new DateTime();
            DateTime startdt = new DateTime();
            DateTime enddt = new DateTime();
            DateTime saveStartDate = new DateTime();
            DateTime saveEndDate = new DateTime();


            // Cycles 1 to 5 take their window from the WEEKLY pay group row for this period and
            // cycle. Every other cycle builds its window from the EAPP and ECLAIM rows.
            if (cycle == "1" || cycle == "2" || cycle == "3" || cycle == "4" || cycle == "5")
            {
                if (!objPGRPTRX.LoadByKey("WEEKLY", period, cycle))
                {
                    MESSAGELOG msglog = new MESSAGELOG(DbConn, dbTrans);
                    // The log entry is written before the exception so that the failure stays
                    // recorded. empno is still empty at this point.
                    msglog.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", period, cycle, "SYSTEM-P_HTRX", "PROCESS");
                    msglog = null;
                    throw new Exception("Unable to locate: 'Weekly' period!");
                }

                txtCompanySD = objPGRPTRX.START_DATE;
                txtCompanyED = objPGRPTRX.END_DATE;

                // A start date in year 1900 or earlier counts as not set, so a loaded row without
                // a real start date also stops the run.
                if (!(txtCompanySD.Year > 1900)) throw new Exception("Unable to locate: 'Weekly' cycle!");

                startdt = txtCompanySD;
                enddt = txtCompanyED;
            }
            else
            {
                if (!objPGRPTRX.LoadByKey("EAPP", period))
                {
                    MESSAGELOG msglog = new MESSAGELOG(DbConn, dbTrans);
                    msglog.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", period, cycle, "SYSTEM-P_HTRX", "PROCESS");
                    msglog = null;
                    throw new Exception("Unable to locate Approval Period!  Paygroup : EAPP");
                }

                // Cycles M and S use MID_DATE and all others use END_DATE. The EAPP date becomes
                // the window end, and the ECLAIM date read below becomes its start.
                if (cycle == "M" || cycle == "S") saveEndDate = objPGRPTRX.MID_DATE; else saveEndDate = objPGRPTRX.END_DATE;

                // The dataset is cleared before the second LoadByKey on the same object so that
                // the ECLAIM load does not mix with the EAPP row just read.
                if (objPGRPTRX.RowCount > 0) objPGRPTRX.ClearDataSet();

                if (!objPGRPTRX.LoadByKey("ECLAIM", period))
                {
                    MESSAGELOG msglog = new MESSAGELOG(DbConn, dbTrans);
                    msglog.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", period, cycle, "SYSTEM-P_HTRX", "PROCESS");
                    msglog = null;
                    throw new Exception("Unable to locate: 'ECLAIM' period!");
                }
                if (cycle == "M" || cycle == "S") saveStartDate = objPGRPTRX.MID_DATE; else saveStartDate = objPGRPTRX.END_DATE;
                startdt = saveStartDate;
                enddt = saveEndDate;
            }

            string sqlGL = string.Empty;
            string xQuery = param["XQuery"].ToString();
            string uQuery = param["UQuery"].ToString();
            string hideWage = param["IsWageHides"].ToString();
            string wQuery = param["WQuery"].ToString();
            // IsWageHides decides the wage filter. Y adds a condition that EMP_NO is empty, Q
            // wraps WQuery in NOT so it excludes the employees it would otherwise select, and N
            // drops the filter. Any other value keeps WQuery as passed.
            if (hideWage == "Y")
                wQuery = " AND EMPLOYEE.EMP_NO = '' ";
            else if (hideWage == "Q")
                wQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + wQuery + ") ";
            else if (hideWage == "N")
                wQuery = "";

            // LoginPeriod must be in yyyyMM form. Appending 01 gives the first day of the period,
            // and the first four characters give the year whose 31 December bounds the hire date.
            DateTime dt = DateTime.ParseExact(period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            DateTime endDT = Convert.ToDateTime(period.Substring(0, 4) + "-12-31");
            // An employee qualifies when hired by the end of the period year and either paid on or
            // after the period's first day or with a last payment date that is NULL or 01/01/1900.
            // XQuery and UQuery are appended unchanged.
            string wQueryCus = " AND EMPLOYEE.HIRED_DATE <= '" + (endDT).ToString("yyyy-MM-dd")
                    + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + (dt).ToString("yyyy-MM-dd")
                    + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                    + xQuery + uQuery;

            // Only employees with a non-empty BANK_ID other than CASH or CHEQ are selected, so
            // claims of cash and cheque employees are not flagged by this method.
            string condition = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' AND (ISNULL(BANK_ID,'') <>'' and BANK_ID <> 'CASH' and BANK_ID <> 'CHEQ') ";
            DataTable res = new DataTable();

            // If the custom load fails, res stays an empty table and no claim is updated.
            if (objEmp.LoadCustomScript(condition, wQueryCus, wQuery))
            {
                res = objEmp.GetDataSet.Tables[0];
            }
            bool blnOK = false;

            if (res != null && res.Rows.Count > 0)
            {
                for (int i = 0; i < res.Rows.Count; i++)
                {
                    DataRow dr = res.Rows[i];
                    // An empty termination date, or the text 01/01/1900, counts as no termination.
                    // The check compares the string form, so it depends on how the column converts
                    // to text.
                    if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                        if (dr["TERMINATION_DATE"].ToString() != "01/01/1900")
                            lastDate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                        else lastDate = new DateTime();
                    else lastDate = new DateTime();

                    // For a terminated employee, both ends of the window become the current time
                    // instead of the period window. This affects only non-weekly cycles, because
                    // the weekly branch passes the WEEKLY dates directly.
                    if (lastDate.Year > 1900)
                    {
                        saveEndDate = System.DateTime.Now;
                        saveStartDate = System.DateTime.Now;
                    }
                    else
                    {
                        saveEndDate = enddt;
                        saveStartDate = startdt;
                    }


                    empno = dr["EMP_NO"].ToString().Trim();

                    // The medical object is reused across employees, so its previous rows are
                    // cleared before each load.
                    if (objMC.RowCount > 0) objMC.ClearDataSet();
                    if (!(cycle == "1" || cycle == "2" || cycle == "3" || cycle == "4" || cycle == "5"))
                    {
                        // SolutionVersion pro3 selects the loader variant without sub code. The
                        // window is passed end date first, then start date.
                        if (param["SolutionVersion"].ToString() == "pro3")
                            blnOK = objMC.LoadByKeyClaimWithMedicalApprovedWithOutSubCode(empno, period, cycle, saveEndDate, saveStartDate);
                        else
                            blnOK = objMC.LoadByKeyClaimWithMedicalApproved(empno, period, cycle, saveEndDate, saveStartDate);


                        if (blnOK)
                        {
                            // Rewind puts the cursor on the first loaded row. The loop then walks
                            // RowCount rows, and every path must call MoveNext or the same row
                            // would be read again.
                            if (objMC.RowCount > 0) objMC.Rewind();

                            for (int k = 0; k < objMC.RowCount; k++)
                            {
                                Dictionary<string, object> fields = new Dictionary<string, object>();
                                Dictionary<string, object> wheres = new Dictionary<string, object>();
                                Dictionary<string, object> upfields = new Dictionary<string, object>();
                                Dictionary<string, object> upwheres = new Dictionary<string, object>();
                                string sql = string.Empty;

                                // Claims already coded to something other than $CLMGIRO are left
                                // alone. Blank ones and those already coded $CLMGIRO are flagged,
                                // so a repeated run moves $CLMGIRO claims to the current period
                                // and cycle.
                                if (objMC.ALLW_DED_CODE.Trim() != "" && objMC.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    objMC.MoveNext();
                                    continue;
                                }

                                wheres.Clear();
                                wheres.Add("ID", objMC.ID);

                                upfields.Clear();
                                upfields.Add("TRANSFER_TO_PAYROLL", 1);
                                upfields.Add("PERIOD_TO_TRANSFER", period);
                                upfields.Add("ALLW_DED_CODE", "$CLMGIRO");
                                upfields.Add("CYCLE", cycle);
                                // ID is added to upfields only after the statement text is built,
                                // so it is not a SET column but its value is still passed with the
                                // parameters at execution.
                                sql = objMC.PrepareUpdateStatement("MEDICAL", upfields, wheres);
                                upfields.Add("ID", objMC.ID);

                                objMC.ExecutePreparedStatement(sql, upfields);

                                objMC.MoveNext();
                            }
                        }


                    }
                    else
                    {
                        // Weekly cycles use the WEEKLY start and end dates for every employee,
                        // terminated or not, passed start first and then end.
                        if (param["SolutionVersion"].ToString() == "pro3")
                            blnOK = objMC.LoadByKeyClaimWithMedicalApprovedWeeklyWithOutSubCode(empno, period, cycle, txtCompanySD, txtCompanyED);
                        else
                            blnOK = objMC.LoadByKeyClaimWithMedicalApprovedWeekly(empno, period, cycle, txtCompanySD, txtCompanyED);


                        if (blnOK)
                        {
                            if (objMC.RowCount > 0) objMC.Rewind();
                            for (int k = 0; k < objMC.RowCount; k++)
                            {
                                Dictionary<string, object> fields = new Dictionary<string, object>();
                                Dictionary<string, object> wheres = new Dictionary<string, object>();
                                Dictionary<string, object> upfields = new Dictionary<string, object>();
                                Dictionary<string, object> upwheres = new Dictionary<string, object>();
                                string sql = string.Empty;

                                // Performs the same update as the non-weekly branch: a claim
                                // carrying another code is skipped, and any other claim is flagged
                                // with the period, the cycle and $CLMGIRO.
                                if (objMC.ALLW_DED_CODE.Trim() != "" && objMC.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    objMC.MoveNext();
                                    continue;
                                }

                                wheres.Clear();
                                wheres.Add("ID", objMC.ID);

                                upfields.Clear();
                                upfields.Add("TRANSFER_TO_PAYROLL", 1);
                                upfields.Add("PERIOD_TO_TRANSFER", period);
                                upfields.Add("ALLW_DED_CODE", "$CLMGIRO");
                                upfields.Add("CYCLE", cycle);
                                sql = objMC.PrepareUpdateStatement("MEDICAL", upfields, wheres);
                                upfields.Add("ID", objMC.ID);

                                objMC.ExecutePreparedStatement(sql, upfields);


                                objMC.MoveNext();
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns completed years of service as whole months divided by 12, truncated. A default
        /// DateTime resign date means the employee is still employed and is replaced by the current
        /// time. Example: hired in March and resigning in February five years later gives 12*5 + 2
        /// - 3 + 1 = 60 months, so 5 years. Resigning in January instead gives 59 months, so 4
        /// years.
        /// </summary>
        public int CalculateServiceYear(DateTime ResignDate, DateTime HiredDate)
        {
            if (ResignDate == new DateTime()) ResignDate = System.DateTime.Now;
            int Months = GetMonthDifferent(ResignDate, HiredDate);

            int iYear = Months / 12;

            return iYear;
        }

        /// <summary>
        /// Counts months inclusively and ignores the day of the month, so the same month gives 1
        /// and consecutive months give 2. The absolute value keeps the result positive, but
        /// argument order still matters: a startDate two months before endDate gives |-2 + 1| = 1,
        /// while two months after gives 3.
        /// </summary>
        protected int GetMonthDifferent(DateTime startDate, DateTime endDate)
        {
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart + 1);
        }
    }
}
