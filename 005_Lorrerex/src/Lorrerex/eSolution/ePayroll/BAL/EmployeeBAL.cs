/*
 * Business-layer operations on employee payroll data. They wrap EmployeeDAL and a few other data
 * classes, and some also shape the rows into report tables. Every database method derives a
 * DbToken from the access token and opens the inherited connection zo only when none is open. A
 * local flag records that the method opened it, and the finally block closes it only in that case,
 * so a connection handed in by a caller stays under the caller's control. When
 * UpdateEmployerCpfRefbyCompany owns the connection it also begins, commits and rolls back its own
 * transaction. OpenTablePaymentProfile turns the DAL's ADTEMP rows into detail, grand-total,
 * run-count and paycode-count tables.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;
    using Lorrerex.WebUtil;

    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        private PayrollPasswordUtils payrollPasswordUtils = new PayrollPasswordUtils();
        private bool isNewPasswordSetting = false;

        public EmployeeBAL()
        {
        }

        /// <summary>
        /// Stores the caller's open connection so every method below finds zo set and skips opening
        /// and closing it, leaving the connection's lifetime and any transaction to the caller.
        /// </summary>
        public EmployeeBAL(DbConnect dbconnect) : base(dbconnect)
        {
            base.zo = dbconnect;
        }

        /// <summary>
        /// Returns the DAL's verdict on the query; the initial true is only the value before that
        /// call, and any exception from opening or verifying propagates unchanged.
        /// </summary>
        public bool VerifySQL(Query query, AccessToken accesstoken)
        {
            bool ret = true;
            EmployeeDAL odal = new EmployeeDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            // Set only when this call opened zo, so the finally block never closes a connection
            // supplied through the constructor.
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    base.OpenDB(dbtoken);
                    flag2 = true;
                }
                ret = odal.VerifySQL(query, base.zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                odal = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return ret;
        }

        /// <summary>
        /// Compares the company's statutory reference number with each employee's EMPLOYER_CPF_REF,
        /// writes an audit row for each employee whose stored value differs, and applies the
        /// company-wide update through EmployeeDAL.
        /// </summary>
        public void UpdateEmployerCpfRefbyCompany(Company company, AccessToken accesstoken, Dictionary<string, object> paramEmpPayItemMy)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            AuditDAL dal2 = new AuditDAL();
            StatutoryDAL dal3 = new StatutoryDAL();
            DataTable table3;
            bool flag2 = false;
            try
            {
                // On a caller-supplied connection the token's encryption flag is copied onto it; a
                // connection opened below is used as OpenDB sets it up.
                if (base.zo != null)
                {
                    base.zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                // When this method owns the connection it also begins a transaction, so the
                // employee updates and audit rows commit or roll back together.
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(token);
                    base.zo.TransBegin();
                }
                Audit audit = new Audit();
                Statutory statutory = new Statutory(company);
                // Chooses which statutory code holds the reference number by an exact,
                // case-sensitive country match: MALAYSIA uses CFUND_NO, INDONESIA uses JAMSOSTEK,
                // and every other value, including null, uses CPFACCNO.
                if (accesstoken.Country == "MALAYSIA")
                {
                    statutory.StatutoryCode.Code = "CFUND_NO";
                }
                else if (accesstoken.Country == "INDONESIA")
                {
                    statutory.StatutoryCode.Code = "JAMSOSTEK";
                }
                else
                {
                    statutory.StatutoryCode.Code = "CPFACCNO";
                }
                table3 = dal3.LoadTransValuebyCompanyandStatutoryCode(statutory, base.zo);
                if ((table3 != null) && (table3.Rows.Count > 0))
                {
                    // Only the first returned row's TransValue is taken as the new reference, even
                    // if several rows match.
                    audit.NewValue = table3.Rows[0]["TransValue"].ToString();
                    // table3 is reused to hold the company's employee rows, which must carry ID,
                    // EMP_NO and EMPLOYER_CPF_REF columns.
                    table3 = dal.LoadCPFREFbyCompanyCode(company, base.zo);
                    for (int i = 0; i < table3.Rows.Count; i++)
                    {
                        audit.OldValue = table3.Rows[i]["EMPLOYER_CPF_REF"].ToString();
                        // The values are trimmed before comparing, so "123 " and "123" count as
                        // equal and produce no audit row.
                        if (audit.OldValue.Trim() != audit.NewValue.Trim())
                        {
                            // The update is issued with the same company-wide arguments for every
                            // differing employee, and again after the loop, so the final update
                            // runs even when no employee differed.
                            dal.UpdateEmployerCpfRefbyCompany(accesstoken.Country, company, base.zo, paramEmpPayItemMy);
                            audit.RowID = table3.Rows[i]["ID"].ToString();
                            audit.TableName = "EMPLOYEE";
                            audit.FieldName = "EMPLOYER_CPF_REF";
                            audit.Operation = "Update";
                            audit.Description = "UpdateEmployerCpfRefbyCompany";
                            audit.User.UserID = accesstoken.User.UserID;
                            audit.TranStamp = DateTime.Now;
                            audit.Empno = table3.Rows[i]["EMP_NO"].ToString().Trim();
                            // The single Audit object is reused, and each field is overwritten
                            // before each insert, so each differing employee gets its own audit
                            // row stamped with the current user and time.
                            dal2.InsertWithEmpNo(audit, base.zo, false);
                        }
                    }
                    dal.UpdateEmployerCpfRefbyCompany(accesstoken.Country, company, base.zo, paramEmpPayItemMy);
                }
                else
                {
                    // A missing statutory value aborts the whole operation, and the catch block
                    // below rolls back when this method began the transaction.
                    throw new Exception("Statutory code not found.");
                }
                if (flag2)
                {
                    base.zo.TransCommit();
                }
            }
            catch (Exception exception2)
            {
                // Rolls back only a transaction this method began; a caller's transaction is left
                // for the caller to resolve, and the exception is rethrown either way.
                if (flag2)
                {
                    base.zo.TransRollback();
                }
                throw exception2;
            }
            finally
            {
                table3 = null;
                dal = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
        }

        /// <summary>
        /// Wraps the single table returned by the DAL in a new DataSet, so callers receive it as
        /// that set's first table.
        /// </summary>
        public DataSet LoadEmployeeNoandCompanyCodebyQuery(Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL odal = new EmployeeDAL();
            DataSet set = new DataSet();
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                set.Tables.Add(odal.LoadEmployeeCodeandCompanybyUXQuery(query, base.zo));
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Builds a payment-profile report DataSet. The DAL first fills it with at least an ADTEMP
        /// table, and this method then adds EMPDEPTABLE (one detail row per ADTEMP row), GT (the
        /// grand total), PAYCOUNT (counts of consecutive rows with the same pay description and
        /// groups) and COUNTTABLE (rows per paycode).
        /// </summary>
        public DataSet OpenTablePaymentProfile(Query query, Cycle cycle, List<Period> periodlst, List<PayGroup> paygrouplst, List<Employee> employeelst, Period period, ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet set = new DataSet();
            Code code = new Code();
            Company company = new Company();
            EmployeeDAL odal = new EmployeeDAL();
            CodeDAL ldal = new CodeDAL();
            CompanyDAL ldal2 = new CompanyDAL();
            bool flag2 = false;
            try
            {
                // IGroups is incremented on the caller's ReportUtility rather than reset, so
                // reusing one object across calls keeps raising it; the branches below act only
                // when it is exactly 1 or exactly 2.
                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                {
                    reportUtil.IGroups++;
                }
                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                {
                    reportUtil.IGroups++;
                }
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                // The DAL is expected to add an ADTEMP table to set, because it is indexed by name
                // below and a missing table would throw.
                odal.OpenTablePaymentProfile(query, cycle, periodlst, paygrouplst, employeelst, period, reportUtil, set, base.zo);
                DataTable table = new DataTable("EMPDEPTABLE");
                table.Columns.Add("ORDER_NUM", typeof(string));
                table.Columns.Add("EMPNO", typeof(string));
                table.Columns.Add("EMPNAME", typeof(string));
                table.Columns.Add("PERIOD", typeof(string));
                table.Columns.Add("PAYCODE", typeof(string));
                table.Columns.Add("DESCRIPTION", typeof(string));
                table.Columns.Add("AMTEE", typeof(double));
                table.Columns.Add("GROUPBY1", typeof(string));
                table.Columns.Add("DESCR1", typeof(string));
                table.Columns.Add("GROUPBY2", typeof(string));
                table.Columns.Add("DESCR2", typeof(string));
                set.Tables.Add(table);
                // GT holds one row whose Total defaults to 0, so the report still has a grand
                // total of zero when ADTEMP is empty.
                DataTable table2 = new DataTable();
                table2.TableName = "GT";
                table2.Columns.Add("Total", typeof(double));
                table2.Columns[0].DefaultValue = (object)0;
                DataRow row = table2.NewRow();
                table2.Rows.Add(row);
                set.Tables.Add(table2);
                // The GROUP2 column exists only when both groupings are set, and the rows below
                // write to it under the same condition.
                DataTable table3 = new DataTable("PAYCOUNT");
                table3.Columns.Add("PAY_DESC", typeof(string));
                table3.Columns.Add("GROUP1", typeof(string));
                if (reportUtil.IGroups == 2)
                {
                    table3.Columns.Add("GROUP2", typeof(string));
                }
                table3.Columns.Add("PAY_COUNT", typeof(int));
                set.Tables.Add(table3);
                // Detail, total and run-count rows are produced only when ADTEMP has data;
                // otherwise those tables stay empty apart from GT's zero row.
                if (set.Tables["ADTEMP"].Rows.Count > 0)
                {
                    string str = "";
                    string str2 = "";
                    string str3 = "";
                    double num = 0.0;
                    double num2 = 0.0;
                    string str4 = "";
                    string str5 = "";
                    int num3 = 0;
                    string str6 = string.Empty;
                    string str7 = string.Empty;
                    string str8 = string.Empty;
                    string str9 = string.Empty;
                    string str10 = string.Empty;
                    for (int i = 0; i < set.Tables["ADTEMP"].Rows.Count; i++)
                    {
                        DataRow row2 = set.Tables["ADTEMP"].Rows[i];
                        str = row2["EMP_NO"].ToString().Trim();
                        str2 = row2["EMP_NAME"].ToString().Trim();
                        str3 = row2["PERIOD"].ToString().Trim();
                        str4 = row2["PAYCODE"].ToString().Trim();
                        str5 = row2["DESC"].ToString().Trim();
                        // An indexed DataRow cell is not null, and DBNull converts to an empty
                        // string, so missing GRP1 values give "" here; with fewer than two
                        // groupings str10 is always "".
                        str9 = ((row2["GRP1"] != null) && !string.IsNullOrEmpty(row2["GRP1"].ToString())) ? row2["GRP1"].ToString() : "";
                        str10 = ((reportUtil.IGroups == 2) && ((row2["GRP2"] != null) && !string.IsNullOrEmpty(row2["GRP2"].ToString()))) ? row2["GRP2"].ToString() : "";
                        // An empty AMT_EE counts as 0; any other text goes through double.Parse,
                        // which throws on non-numeric text and aborts the whole report.
                        num = (row2["AMT_EE"].ToString() == "") ? 0.0 : double.Parse(row2["AMT_EE"].ToString());
                        num2 += num;
                        string str11 = "";
                        string str12 = "";
                        string str13 = "";
                        string str14 = row2["GRP1"].ToString().Trim();
                        // Maps the first grouping type to its code category (DEPARTMENT to DEP,
                        // COSTCENTER to CST, CATEGORY to CAT) for the description lookup; other
                        // grouping types leave str11 empty unless it is COMPANY.
                        if (reportUtil.GroupBy1 == "DEPARTMENT")
                        {
                            str13 = "DEP";
                        }
                        if (reportUtil.GroupBy1 == "COSTCENTER")
                        {
                            str13 = "CST";
                        }
                        if (reportUtil.GroupBy1 == "CATEGORY")
                        {
                            str13 = "CAT";
                        }
                        if ((reportUtil.GroupBy1 == "DEPARTMENT") || ((reportUtil.GroupBy1 == "COSTCENTER") || (reportUtil.GroupBy1 == "CATEGORY")))
                        {
                            code.Value = row2["GRP1"].ToString().Trim();
                            code.Category.Code = str13;
                            str11 = ldal.LoadDescriptionbyCodeandCategory(code, base.zo);
                        }
                        // Company groupings take their label from the company name instead of the
                        // code table.
                        if (reportUtil.GroupBy1 == "COMPANY")
                        {
                            company.Code = row2["GRP1"].ToString().Trim();
                            str11 = ldal2.LoadNamebyCode(company, base.zo).Trim();
                        }
                        // The raw second-group code is kept only when both groupings are active
                        // and feeds the GROUPBY2 column.
                        string str15 = (reportUtil.IGroups == 2) ? row2["GRP2"].ToString().Trim() : "";
                        // str13 is reused for the second grouping and is only read inside the
                        // matching lookup branch, so a leftover value from the first grouping is
                        // never used.
                        if (reportUtil.GroupBy2 == "DEPARTMENT")
                        {
                            str13 = "DEP";
                        }
                        if (reportUtil.GroupBy2 == "COSTCENTER")
                        {
                            str13 = "CST";
                        }
                        if (reportUtil.GroupBy2 == "CATEGORY")
                        {
                            str13 = "CAT";
                        }
                        if ((reportUtil.GroupBy2 == "DEPARTMENT") || ((reportUtil.GroupBy2 == "COSTCENTER") || (reportUtil.GroupBy2 == "CATEGORY")))
                        {
                            code.Value = row2["GRP2"].ToString().Trim();
                            code.Category.Code = str13;
                            str12 = ldal.LoadDescriptionbyCodeandCategory(code, base.zo).Trim();
                        }
                        if (reportUtil.GroupBy2 == "COMPANY")
                        {
                            company.Code = row2["GRP2"].ToString().Trim();
                            str12 = ldal2.LoadNamebyCode(company, base.zo).Trim();
                        }
                        // With one or two groupings, str9 becomes the first group's
                        // "code(description)" label, so it can be compared with the stored group
                        // label when checking for a new run.
                        if ((reportUtil.IGroups == 1) || (reportUtil.IGroups == 2))
                        {
                            // For example, GRP1 "D01" whose department description is "Sales"
                            // yields "D01(Sales)".
                            str9 = (((reportUtil.IGroups == 1) && ((row2["GRP1"] != null) || string.IsNullOrEmpty(row2["GRP1"].ToString()))) && !string.IsNullOrEmpty(str10)) ? (str10.Trim() + "(" + str12 + ")") : (str9.Trim() + "(" + str11 + ")");
                        }
                        // The first ADTEMP row always opens a new PAYCOUNT run with a count of 1.
                        if (i == 0)
                        {
                            num3 = 1;
                            str6 = str5;
                            str7 = ((row2["GRP1"] != null) && !string.IsNullOrEmpty(row2["GRP1"].ToString())) ? row2["GRP1"].ToString().Trim() : "";
                            str8 = ((reportUtil.IGroups == 2) && ((row2["GRP2"] != null) && !string.IsNullOrEmpty(row2["GRP2"].ToString()))) ? row2["GRP2"].ToString() : "";
                            DataRow row3 = table3.NewRow();
                            row3["PAY_DESC"] = str6;
                            row3["GROUP1"] = str7 + "(" + str11 + ")";
                            if (reportUtil.IGroups == 2)
                            {
                                row3["GROUP2"] = str8;
                            }
                            row3["PAY_COUNT"] = num3;
                            table3.Rows.Add(row3);
                        }
                        else if ((str6 != str5) || ((str7 + "(" + str11 + ")") != str9) || (str8 != str10))
                        {
                            num3 = 1;
                            str6 = str5;
                            str7 = ((row2["GRP1"] != null) && !string.IsNullOrEmpty(row2["GRP1"].ToString())) ? row2["GRP1"].ToString().Trim() : "";
                            str8 = ((reportUtil.IGroups == 2) && ((row2["GRP2"] != null) && !string.IsNullOrEmpty(row2["GRP2"].ToString()))) ? row2["GRP2"].ToString() : "";
                            DataRow row4 = table3.NewRow();
                            row4["PAY_DESC"] = str6;
                            row4["GROUP1"] = str7 + "(" + str11 + ")";
                            if (reportUtil.IGroups == 2)
                            {
                                row4["GROUP2"] = str8;
                            }
                            row4["PAY_COUNT"] = num3;
                            table3.Rows.Add(row4);
                        }
                        else
                        {
                            // Continuing a run raises the count and overwrites PAY_COUNT on the
                            // last PAYCOUNT row. For example, three consecutive "Basic" rows in
                            // "D01(Sales)" give one PAYCOUNT row with 3 and detail ORDER_NUM
                            // values 1, 2 and 3.
                            num3++;
                            table3.Rows[table3.Rows.Count - 1]["PAY_COUNT"] = num3;
                        }
                        DataRow row5 = table.NewRow();
                        // ORDER_NUM is the row's position within its run, stored as text in the
                        // string column.
                        row5["ORDER_NUM"] = num3;
                        row5["EMPNO"] = str;
                        row5["EMPNAME"] = str2;
                        row5["PERIOD"] = str3;
                        row5["PAYCODE"] = str4;
                        row5["DESCRIPTION"] = str5;
                        row5["AMTEE"] = num;
                        // GROUPBY1 combines the trimmed raw GRP1 code with its description, while
                        // GROUPBY2 holds only the raw second-group code and DESCR2 its
                        // description.
                        row5["GROUPBY1"] = str14 + "(" + str11 + ")";
                        row5["DESCR1"] = str11;
                        row5["GROUPBY2"] = str15;
                        row5["DESCR2"] = str12;
                        table.Rows.Add(row5);
                    }
                    // The running sum of every parsed AMT_EE is written into GT's single row.
                    set.Tables["GT"].Rows[0][0] = num2;
                }
                // COUNTTABLE is added even when ADTEMP was empty, in which case it has no rows.
                DataTable table4 = new DataTable();
                table4.TableName = "COUNTTABLE";
                table4.Columns.Add("PAYCODE", typeof(string));
                table4.Columns.Add("COUNT", typeof(int));
                set.Tables.Add(table4);
                ArrayList list = new ArrayList();
                // Collects each distinct trimmed paycode in order of first appearance, so
                // COUNTTABLE rows follow the detail order.
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    DataRow row6 = table.Rows[j];
                    if (!list.Contains(row6["PAYCODE"].ToString().Trim()))
                    {
                        list.Add(row6["PAYCODE"].ToString().Trim());
                    }
                }
                foreach (object obj2 in list)
                {
                    // Detail PAYCODE values were stored trimmed, so this equality filter matches
                    // every detail row for the paycode.
                    DataRow[] rowArray = table.Select("PAYCODE='" + obj2.ToString() + "'");
                    DataRow row7 = table4.NewRow();
                    row7["PAYCODE"] = obj2.ToString();
                    // The count is written as text and converted by the DataTable into the int
                    // COUNT column.
                    row7["COUNT"] = rowArray.Length.ToString();
                    table4.Rows.Add(row7);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Wraps the DAL's employee code-and-name table for the query and period in a new DataSet.
        /// </summary>
        public DataSet LoadEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL odal = new EmployeeDAL();
            DataSet set = new DataSet();
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                set.Tables.Add(odal.LoadEmployeeCodeAndNamebyQueryandYear(query, period, base.zo));
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Clearing the parameters drops only this method's references; the caller's Query
                // and Period objects are unaffected.
                query = null;
                period = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Wraps the DAL's employee table for the query and period in a new DataSet, following the
        /// same connection-ownership pattern as the other loaders.
        /// </summary>
        public DataSet GetEmp_By_Comp_Query_Year(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL odal = new EmployeeDAL();
            DataSet set = new DataSet();
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                set.Tables.Add(odal.GetEmp_By_Comp_Query_Year(query, period, base.zo));
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                query = null;
                period = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Wraps the DAL's resigned-employee table for the query and period in a new DataSet.
        /// </summary>
        public DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL odal = new EmployeeDAL();
            DataSet set = new DataSet();
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                set.Tables.Add(odal.LoadResignEmployeeCodeAndNamebyQueryandYear(query, period, base.zo));
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                query = null;
                period = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Loads the employee detail table and, for wage queries, overwrites NEW_SALARY for the
        /// employees the wage query selects before returning the table in a new DataSet.
        /// </summary>
        public DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(List<Category> employees, Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL odal = new EmployeeDAL();
            DataSet set = new DataSet();
            DataTable table;
            DataTable table2;
            DataRow[] rowArray;
            bool flag2 = false;
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                // The encryption flag is applied to zo here whether the connection was opened by
                // this call or supplied by the caller.
                base.zo.IsEncrypt = accesstoken.IsEncrypt;
                table = odal.LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(employees, query, period, base.zo);
                // Only a WageQuery of exactly "Q" triggers the overwrite; any other value returns
                // the DAL's table unchanged.
                if (query.WageQuery == "Q")
                {
                    table2 = odal.LoadEmployeeCodebyWQuery(query, base.zo);
                    string filter = "";
                    for (int i = 0; i < table2.Rows.Count; i++)
                    {
                        // Builds the list for an IN filter: each EMP_NO has its quotes doubled and
                        // gets a closing quote, and the codes are joined with ",'". For codes A1
                        // and B2 the filter becomes "A1','B2'", giving "Emp_No in ('A1','B2')"
                        // below.
                        filter = filter + table2.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                        if (i < (table2.Rows.Count - 1))
                        {
                            filter = filter + ",'";
                        }
                    }
                    // An empty wage-query result skips the Select, so no rows are changed.
                    if (filter != "")
                    {
                        rowArray = table.Select("Emp_No in ('" + filter + ")");
                        for (int j = 0; j < rowArray.Length; j++)
                        {
                            // Changes only the in-memory rows of the returned table; nothing here
                            // writes them back to the database.
                            rowArray[j]["NEW_SALARY"] = 0.1;
                        }
                    }
                }
                set.Tables.Add(table);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                odal = null;
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }

        /// <summary>
        /// Returns fixed text/value pairs for the employee sort options; the token is derived, but
        /// the database is never opened.
        /// </summary>
        public DataSet LoadQuickEmpOrderType(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ret = new DataSet();
            try
            {
                DataTable table = new DataTable();
                table.Columns.Add("textvalue");
                table.Columns.Add("valuevalue");
                table.Rows.Add(new object[] { "Employee Number", "EMP_NO" });
                table.Rows.Add(new object[] { "Employee Name", "EMP_NAME" });
                table.Rows.Add(new object[] { "Department", "DEPARTMENT" });
                table.Rows.Add(new object[] { "NRIC Number", "NEW_IC" });
                table.Rows.Add(new object[] { "Company Code", "COMPANY" });
                ret.Tables.Add(table);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// Returns fixed text/value pairs naming the employee date columns that can be selected,
        /// without any database access.
        /// </summary>
        public DataSet LoadDateType(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ret = new DataSet();
            try
            {
                DataTable table = new DataTable();
                table.Columns.Add("textvalue");
                table.Columns.Add("valuevalue");
                table.Rows.Add(new object[] { "Date of Birth", "DOB" });
                table.Rows.Add(new object[] { "Hired Date", "HIRED_DATE" });
                table.Rows.Add(new object[] { "Retire Date", "RETIRE_AGE_DATE" });
                table.Rows.Add(new object[] { "Confirm On Date", "CONFIRM_ON_DATE" });
                table.Rows.Add(new object[] { "Confirm Due Date", "CONFIRM_DUE_DATE" });
                table.Rows.Add(new object[] { "Termination Date", "TERMINATION_DATE" });
                table.Rows.Add(new object[] { "PR Approved Date", "PR_APPROVE_DATE" });
                table.Rows.Add(new object[] { "Passport Issued Date", "PASSPORT_ISSUE_DATE" });
                table.Rows.Add(new object[] { "Passport Expired Date", "PASSPORT_EXPIRE_DATE" });
                table.Rows.Add(new object[] { "Employment Issued Date", "EMP_PASS_ISSUE_DATE" });
                table.Rows.Add(new object[] { "Employment Expired Date", "EMP_PASS_EXPIRY" });
                table.Rows.Add(new object[] { "Last Payment Date", "LAST_PAYMENT_DATE" });
                ret.Tables.Add(table);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// Loads the requested employee fields for the company, date range and query. For coded
        /// columns in a fixed list, each stored code in the table is then replaced with its
        /// description looked up through CodeBAL.
        /// </summary>
        public DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(List<Code> codes, Company company, Search search, DateRange daterange, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet set = new DataSet();
            EmployeeDAL odal = new EmployeeDAL();
            DataTable table;
            bool flag2 = false;
            ReportCodeMaster master = new ReportCodeMaster();
            try
            {
                if (base.zo == null)
                {
                    flag2 = true;
                    base.OpenDB(dbtoken);
                }
                table = odal.LoadFieldandDateFieldbyCompanyandDateRangeandQuery(codes, company, search, daterange, query, base.zo);
                // CodeBAL is given this connection so its lookups run on the same connection, and
                // it is disposed when the block ends.
                using (CodeBAL rbal = new CodeBAL(this.zo))
                {
                    if (table.Rows.Count > 0)
                    {
                        for (int j = 0; j < codes.Count; j++)
                        {
                            // Only code values in this fixed list of coded columns are translated;
                            // any other requested field keeps the raw value the DAL returned.
                            if ((((codes[j].Value == "BLOOD_TYPE") || (codes[j].Value == "SEX")) || ((((codes[j].Value == "MARITAL_STATUS") || (codes[j].Value == "COMPANYCODE")) || ((codes[j].Value == "COMPANY_CODE") || (codes[j].Value == "DEPARTMENT_CODE"))) || ((((codes[j].Value == "OCCUPATION_CODE") || (codes[j].Value == "COST_CENTRE_CODE")) || ((codes[j].Value == "CATEGORY_CODE") || (codes[j].Value == "EDUCATION_CODE"))) || ((((codes[j].Value == "JOB_GRADE_CODE") || (codes[j].Value == "FUND_LEVY")) || ((codes[j].Value == "NATIONAL_CODE") || (codes[j].Value == "RACE_CODE"))) || (((codes[j].Value == "EP_TYPE") || (codes[j].Value == "PAY_TYPE")) || ((((codes[j].Value == "SPOKEN_1") || (codes[j].Value == "SPOKEN_2")) || (codes[j].Value == "SPOKEN_3")) || ((((codes[j].Value == "WRITTEN_1") || (codes[j].Value == "WRITTEN_2")) || (codes[j].Value == "WRITTEN_3")) || ((codes[j].Value == "HOBBY_1") || (codes[j].Value == "HOBBY_2"))))))))) || (codes[j].Value == "HOBBY_3"))
                            {
                                for (int i = 0; i < table.Rows.Count; i++)
                                {
                                    DataRow row = table.Rows[i];
                                    // The search parameter is replaced with a fresh Search for
                                    // each lookup, after the DAL has already used the caller's
                                    // original.
                                    search = new Search();
                                    search.SearchType = codes[j].Value;
                                    search.SearchParam = row[codes[j].Value].ToString().Trim();
                                    // The row must have a column named by the code value, or the
                                    // indexer throws. Each row costs one lookup per coded column,
                                    // so 100 rows with 3 coded columns make 300 calls.
                                    row[codes[j].Value] = rbal.LoadDescriptionbySearch(search, accesstoken);
                                }
                            }
                        }
                    }
                }
                set.Tables.Add(table);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (flag2)
                {
                    base.CloseDB();
                }
            }
            return set;
        }
    }
}
