using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// The text bank file (GIRO) written from the bank's template: the OUTDSK_D rows of the chosen
    /// bank code lay out each record (FIELDTYPE H.. header, D.. one per paid account, F.. footer;
    /// A../Z.. extra records around the details) by columns COL_FROM..COL_TO, and the OUTDSK_FML
    /// row of a field's FORMULA_CODE says where its value comes from (PROCESSTYPE FIX: the field's
    /// VALUE; COMPONENT: the page input VALUE_SRC names; SYSTEM: the employee's or company's value;
    /// SPECIAL: a control total, see getSpecialValue).
    /// </summary>
    public partial class BankExportEngine
    {
        protected MemoryStream _memoryStream;
        protected StreamWriter _streamWriter;
        private DataRow _currentRow;

        public void setStaticParams(StaticParams sp)
        {
            _staticParams = sp;
        }

        public void setEngineParams(EngineParams ep)
        {
            _engineParams = ep;
        }

        /// <summary>
        /// The cycle codes of the chosen cycle as " IN ( 'M' , 'B' ) ": the cycle itself, then the
        /// claim, bonus and special runs asked for, and for the month cycles (0 to 2) the weeks.
        /// </summary>
        public string GetShortFormCycle()
        {
            string[] cycles = { "'M'", "'E'", "'E', 'M'", "'S'", "'B'", "'1'", "'2'", "'3'", "'4'", "'5'" };
            if (_staticParams.Cycle < 0 || _staticParams.Cycle >= cycles.Length)
                return "";
            string result = "( " + cycles[_staticParams.Cycle] + " ";
            if (_staticParams.Claim1) result = result + ", 'C' ";
            if (_staticParams.Claim2) result = result + ", 'D' ";
            if (_staticParams.IncludeBonus) result = result + ", 'B' ";
            if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
            if (_staticParams.Cycle <= 2)
            {
                if (_staticParams.IncludeWeek1) result = result + ", '1' ";
                if (_staticParams.IncludeWeek2) result = result + ", '2' ";
                if (_staticParams.IncludeWeek3) result = result + ", '3' ";
                if (_staticParams.IncludeWeek4) result = result + ", '4' ";
                if (_staticParams.IncludeWeek5) result = result + ", '5' ";
            }
            return " IN " + result + ") ";
        }

        /// <summary>
        /// The pay history cycle condition that closes the period condition the caller opened:
        /// "(P_HTRX.PERIOD = '..' AND " + getCycle() + "...".
        /// </summary>
        public string getCycle()
        {
            return "P_HTRX.CYCLE" + GetShortFormCycle() + ") AND ";
        }

        /// <summary>
        /// The bank accounts a bank code pays: POSB only POSB, POSB2 the POSB GIRO banks, POSB3 every
        /// bank, any other code every bank but POSB; cash, cheque, held and resigned never.
        /// </summary>
        private string getAddQryByBankCode()
        {
            if (_staticParams.PBankCode == "POSB")
                return "(BANKTRX.[BANK_ID] = 'POSB') ";
            if (_staticParams.PBankCode == "POSB2")
                return "((BANKTRX.[BANK_ID] = 'POSB') OR (BANKTRX.[BANK_ID] = '7171') OR (BANKTRX.[BANK_ID] = '9812')) ";
            if (_staticParams.PBankCode == "POSB3")
                return "(BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
            return "(BANKTRX.[BANK_ID] <> 'POSB' AND BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
        }

        /// <summary>
        /// The company and its paying bank account (COMPANIES, COMPANIES_BANKS; the employer
        /// account chosen on the page when there is one).
        /// </summary>
        protected bool preparePayPara()
        {
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            _engineParams.company = (_staticParams.CSelectCompany ?? string.Empty).Trim();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("COMPANYCODE", _engineParams.company);
            dic.Add("ACCOUNTNO", _staticParams.EmployerBankAcc ?? string.Empty);
            _engineParams.sSQL = "SELECT C.CompanyName, B.BANK_ID, B.BANK_BRANCH, B.AccountNumber FROM COMPANIES C LEFT JOIN COMPANIES_BANKS B ON B.CompanyCode = C.CompanyCode " +
                "AND (@ACCOUNTNO = '' OR B.AccountNumber = @ACCOUNTNO) WHERE C.CompanyCode = @COMPANYCODE";
            _engineParams.retVal = dbCon.OpenTable(_engineParams.sSQL, "COMPANYBANK", dic);
            if (_engineParams.retVal && dbCon.dbDataSet.Tables["COMPANYBANK"].Rows.Count > 0)
            {
                DataRow dr = dbCon.dbDataSet.Tables["COMPANYBANK"].Rows[0];
                _engineParams.CompanyName = dr["CompanyName"].ToString().Trim();
                _engineParams.companyBankCode = dr["BANK_ID"].ToString().Trim();
                _engineParams.companyBankBranch = dr["BANK_BRANCH"].ToString().Trim();
                _engineParams.companyBankAccountNo = dr["AccountNumber"].ToString().Trim();
            }
            dbCon.CloseConnection();
            return _engineParams.retVal;
        }

        /// <summary>
        /// One row per employee bank account paid in the period and cycles (BANKTRX), with the
        /// employee's name, NRIC, pay group and the account's branch, share and BIC (EMP_BNK).
        /// </summary>
        protected string getMainQry()
        {
            string companyQry = _staticParams.CSelectCompany == null || _staticParams.CSelectCompany == "ALL" ? "" :
                "AND EMPLOYEE.COMPANYCODE = '" + _staticParams.CSelectCompany.Replace("'", "''") + "' ";
            return "SELECT BANKTRX.EMP_NO AS EMPCODE, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.PAY_GROUP, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.INC_DATE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.IS_SOCSO_OLD, " +
                "BANKTRX.BANK_ID, BANKTRX.BANK_AC_NO, EMP_BNK.BANK_BRANCH, EMP_BNK.PERCENT_, EMP_BNK.B_BANK_SWIFTCODE AS EmpBIC, SUM(BANKTRX.BANK_AMT) AS NETT_WAGE " +
                "FROM BANKTRX INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = BANKTRX.EMP_NO " +
                "LEFT JOIN EMP_BNK ON EMP_BNK.EMP_NO = BANKTRX.EMP_NO AND EMP_BNK.BANK_ID = BANKTRX.BANK_ID AND EMP_BNK.BANK_AC_NO = BANKTRX.BANK_AC_NO " +
                "WHERE BANKTRX.PERIOD = '" + _staticParams.CPeriod.Replace("'", "''") + "' AND BANKTRX.CYCLE" + GetShortFormCycle() + "AND " + getAddQryByBankCode() + companyQry +
                "GROUP BY BANKTRX.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.PAY_GROUP, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.INC_DATE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.IS_SOCSO_OLD, " +
                "BANKTRX.BANK_ID, BANKTRX.BANK_AC_NO, EMP_BNK.BANK_BRANCH, EMP_BNK.PERCENT_, EMP_BNK.B_BANK_SWIFTCODE " +
                "ORDER BY BANKTRX.EMP_NO, BANKTRX.BANK_AC_NO";
        }

        protected void loopQuery(DbConnect dbconn)
        {
            loopHeaderControl(ref dbconn);
            loopOtherDetail("A", ref dbconn);
            loopDetailControl(ref dbconn);
            loopOtherDetail("Z", ref dbconn);
            loopFooterDetail(ref dbconn);
        }

        protected List<string> loopHeaderControl(ref DbConnect dbconn)
        {
            return writeRecords("H", null, dbconn);
        }

        protected List<string> loopFooterDetail(ref DbConnect dbconn)
        {
            return writeRecords("F", null, dbconn);
        }

        protected List<string> loopOtherDetail(string type, ref DbConnect dbconn)
        {
            return writeRecords(type, null, dbconn);
        }

        /// <summary>One detail record per employee bank account with a positive amount.</summary>
        protected List<string> loopDetailControl(ref DbConnect dbconn)
        {
            List<string> lines = new List<string>();
            DataTable dtEmployee = new DataTable();
            if (!dbconn.OpenTable(_engineParams.sMainQuery, dtEmployee))
                return lines;
            return loopDetailRows(dtEmployee, dbconn);
        }

        protected List<string> loopDetailRows(DataTable dtEmployee, DbConnect dbconn)
        {
            List<string> lines = new List<string>();
            _engineParams.nRec = 0;
            foreach (DataRow dr in dtEmployee.Rows)
            {
                _engineParams.empCode = dr["EMPCODE"].ToString().Trim();
                _engineParams.empName = dr["EMP_NAME"].ToString().Trim();
                _engineParams.empNewIC = dr["NEW_IC"].ToString().Trim();
                _engineParams.bankId = dr["BANK_ID"].ToString().Trim();
                _engineParams.bankBranch = dr["BANK_BRANCH"].ToString().Trim();
                _engineParams.bankAC = dr["BANK_AC_NO"].ToString().Trim();
                _engineParams.empBIC = dr["EmpBIC"].ToString().Trim();
                _engineParams.payGroup = dr["PAY_GROUP"].ToString().Trim();
                _engineParams.lastPayDate = dr["LAST_PAYMENT_DATE"].ToString().Trim();
                _engineParams.nettWage = dr["NETT_WAGE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["NETT_WAGE"]);
                if (_engineParams.nettWage <= 0)
                    continue;
                _engineParams.nRec++;
                lines.AddRange(writeRecords("D", dr, dbconn));
            }
            return lines;
        }

        /// <summary>
        /// Lays out the records of one type: one line per FIELDTYPE group letter, its fields placed
        /// at their columns, aligned (R: right, else left), filled with REPLICATEVALUE, cut to width.
        /// </summary>
        private List<string> writeRecords(string type, DataRow employee, DbConnect dbconn)
        {
            List<string> lines = new List<string>();
            _currentRow = employee;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("CODE", _staticParams.PBankCode);
            dic.Add("TYPE", type);
            DataTable dtField = new DataTable();
            dbconn.OpenTable("SELECT FIELDTYPE, FORMULA_CODE, [VALUE], COL_FROM, COL_TO, ALIGNMENT, CHARACTERCASE, REPLICATEVALUE, NUMFORMAT, DATEFORMAT, [DESC] " +
                "FROM OUTDSK_D WHERE CODE = @CODE AND LEFT(FIELDTYPE, 1) = @TYPE ORDER BY FIELDTYPE", dtField, dic);
            if (dtField.Rows.Count == 0)
                return lines;

            StringBuilder line = new StringBuilder();
            List<string> values = new List<string>();
            foreach (DataRow field in dtField.Rows)
            {
                int colFrom = field["COL_FROM"] == DBNull.Value ? line.Length + 1 : Convert.ToInt32(field["COL_FROM"]);
                int colTo = field["COL_TO"] == DBNull.Value ? colFrom : Convert.ToInt32(field["COL_TO"]);
                int width = colTo - colFrom + 1;
                string fill = field["REPLICATEVALUE"].ToString();
                char fillChar = fill.Length > 0 ? fill[0] : ' ';
                string value = getFieldValue(field, dbconn);
                if (field["CHARACTERCASE"].ToString().Trim() == "U")
                    value = value.ToUpper();
                // An XML file takes each field as "tag path|value", the tag path in the row's DESC.
                if (_staticParams.FileFormat == "XML")
                {
                    lines.Add(field["DESC"].ToString().Trim() + "|" + value);
                    continue;
                }
                values.Add(value.Trim());
                value = field["ALIGNMENT"].ToString().Trim() == "R" ? value.PadLeft(width, fillChar) : value.PadRight(width, fillChar);
                if (value.Length > width)
                    value = value.Substring(0, width);
                if (line.Length < colFrom - 1)
                    line.Append(' ', colFrom - 1 - line.Length);
                line.Remove(colFrom - 1, Math.Min(width, line.Length - (colFrom - 1)));
                line.Insert(colFrom - 1, value);
            }
            if (_staticParams.FileFormat == "XML")
                return lines;
            lines.Add(line.ToString());
            if (_streamWriter != null)
                _streamWriter.WriteLine(line.ToString());
            else
            {
                // The workbook formats: one row per record, one cell per field.
                int row = cell.MaxDataRow + 1;
                for (int col = 0; col < values.Count; col++)
                    cell[row, col].PutValue(values[col]);
            }
            return lines;
        }

        private string getFieldValue(DataRow field, DbConnect dbconn)
        {
            string processType = "FIX";
            string valueSrc = string.Empty;
            if (field["FORMULA_CODE"].ToString().Trim() != "")
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("FormulaCode", field["FORMULA_CODE"].ToString().Trim());
                DataTable dtFml = new DataTable();
                dbconn.OpenTable("SELECT TOP 1 PROCESSTYPE, VALUE_SRC FROM OUTDSK_FML WHERE FORMULA_CODE=@FormulaCode", dtFml, dic);
                if (dtFml.Rows.Count > 0)
                {
                    processType = dtFml.Rows[0]["PROCESSTYPE"].ToString().Trim().ToUpper();
                    valueSrc = dtFml.Rows[0]["VALUE_SRC"].ToString().Trim();
                }
            }

            object value;
            switch (processType)
            {
                case "COMPONENT":
                    value = typeof(StaticParams).GetProperty(valueSrc)?.GetValue(_staticParams);
                    break;
                case "SYSTEM":
                    if (_currentRow != null && _currentRow.Table.Columns.Contains(valueSrc))
                        value = _currentRow[valueSrc];
                    else
                        value = typeof(EngineParams).GetProperty(valueSrc)?.GetValue(_engineParams);
                    break;
                case "SPECIAL":
                    value = getSpecialValue(valueSrc, dbconn);
                    break;
                default:
                    value = GetFixValue(field["VALUE"].ToString());
                    break;
            }

            if (value == null || value == DBNull.Value)
                return string.Empty;
            string dateFormat = field["DATEFORMAT"].ToString().Trim();
            string numFormat = field["NUMFORMAT"].ToString().Trim();
            if (value is DateTime && dateFormat != "")
                return ((DateTime)value).ToString(dateFormat, CultureInfo.InvariantCulture);
            double number;
            if (numFormat != "" && double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                return number.ToString(numFormat, CultureInfo.InvariantCulture);
            return value.ToString().Trim();
        }

        /// <summary>
        /// The file's control values over the accounts paid (positive amounts): NRN2 the number of
        /// records, CRD the total credited in cents, ACL the hash total of the account numbers.
        /// </summary>
        public string getSpecialValue(string code, DbConnect dbconn)
        {
            DataTable dtEmployee = new DataTable();
            dbconn.OpenTable(_engineParams.sMainQuery, dtEmployee);
            long count = 0;
            decimal cents = 0;
            decimal hash = 0;
            foreach (DataRow dr in dtEmployee.Rows)
            {
                decimal amount = dr["NETT_WAGE"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["NETT_WAGE"]);
                if (amount <= 0)
                    continue;
                count++;
                cents += Math.Round(amount * 100, 0, MidpointRounding.AwayFromZero);
                decimal account;
                if (decimal.TryParse(System.Text.RegularExpressions.Regex.Replace(dr["BANK_AC_NO"].ToString(), "[^0-9]", ""), out account))
                    hash += account;
            }
            switch (code)
            {
                case "NRN2":
                    return count.ToString(CultureInfo.InvariantCulture);
                case "CRD":
                    return cents.ToString("0", CultureInfo.InvariantCulture);
                case "ACL":
                    return hash.ToString("0", CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }
    }
}
