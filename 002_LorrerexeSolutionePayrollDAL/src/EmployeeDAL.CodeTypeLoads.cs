/*
 * Loads employee-related result sets for payroll reports and selection lists by building SQL text,
 * binding values through a dictionary and handing both to the DbConnect helper. Most methods share
 * one flow: write placeholders as @name, replace every @ with dbconn.ParamSyntax, key the
 * parameters with that same prefix, run FillTable, ExecuteScalar or OpenTable, then turn a
 * non-empty dbconn.ErrMsg into an exception. Most methods keep their parameters in the param field
 * shared across the partial class, and most of those set it to null in a finally block. Filter
 * fragments carried by Query (UQuery, XQuery, WQuery, QueryParamTRX) are appended as raw SQL text.
 * Several column names come from GetFieldNamebyCode lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data Access Layer - PayrollAccessLayer
    /// </summary>
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Builds one row per employee for a matrix report. It selects EMP_NO, the X field, the Y
        /// field unless it is special, the optional row A and row B fields, and the hire and
        /// termination dates. The rows are limited to the company, to a last-payment year no
        /// earlier than the period's year, and to the value lists chosen on each axis. Each axis
        /// list becomes a bracketed OR group, and the groups are joined with AND.
        /// </summary>
        public DataTable LoadCodeandCodesandHiredDateandTerminationDateandWagebyMatrixandQueryandPeriodandCompany(Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Matrix matrix, Company company, DbConnect dbconn)
        {
            // When the Y axis maps to one of these names, the Y field is neither selected nor
            // filtered by value list. Its upper-cased name is passed to MapRangeQuery instead.
            List<String> specials = new List<String> { "SALARY", "AGE", "SERVICEYEAR" ,"SERVICEMONTH" };
            DataTable dt = new DataTable();
            // Column names come from the cleaned SearchType via GetFieldNamebyCode. The column
            // aliases further down use the raw SearchType with its spaces removed, so the alias
            // can differ from the column name.
            string xAxis = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.AxisX.SearchType));
            string yAxis = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.AxisY.SearchType));
            string rowA = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.RowA.SearchType));
            string rowB = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.RowB.SearchType));

            // Splits SearchParam on commas and drops the first and last character of every token
            // longer than one character. For example "'D01','D02'" becomes D01 and D02. A
            // one-character token is kept as it is, and an empty SearchParam yields a single empty
            // string.
            string[] xAxisList = matrix.AxisX.SearchParam.Split(',').Select(d => d.Length > 1 ? d.Substring(1, d.Length - 2) : d).ToArray();
            string[] yAxisList = matrix.AxisY.SearchParam.Split(',').Select(d => d.Length > 1 ? d.Substring(1, d.Length - 2) : d).ToArray();
            string[] rowAList = matrix.RowA.SearchParam.Split(',').Select(d => d.Length > 1 ? d.Substring(1, d.Length - 2) : d).ToArray();
            string[] rowBList = matrix.RowB.SearchParam.Split(',').Select(d => d.Length > 1 ? d.Substring(1, d.Length - 2) : d).ToArray();

            Boolean isSpecial = specials.Contains(yAxis.ToUpper());
            // For the special Y fields other than SALARY, the employee number is qualified with
            // the E alias. That alias must exist in the FROM clause that follows.
            string sql = (isSpecial && (yAxis.ToUpper() != "SALARY")) ? "select E.EMP_NO," : "select EMP_NO,";

            // For example, a SearchType of "Pay Type" gives the alias PayType.
            sql += xAxis + " as " + matrix.AxisX.SearchType.Replace(" ", "") + ",";
            if (!isSpecial)
            {
                sql += yAxis + " as " + matrix.AxisY.SearchType.Replace(" ", "") + ",";
            }
            // Row A and row B are optional. An empty mapped field name leaves them out of both the
            // column list and the conditions.
            if (rowA.Trim() != "")
            {
                sql += rowA + " as " + matrix.RowA.SearchType.Replace(" ", "") + ",";
            }
            if (rowB.Trim() != "")
            {
                sql += rowB + " as " + matrix.RowB.SearchType.Replace(" ", "") + ",";
            }
            // MapRangeQuery's text sits between the selected columns and the company condition, so
            // it must end where a WHERE condition can follow. A company code of 'All' matches
            // every CompanyCode. A NULL or 01/01/1900 last payment date counts as still active.
            // {Condition} is filled in only after the axis groups are built.
            sql += @"HIRED_DATE,TERMINATION_DATE," + MapRangeQuery(yAxis.ToUpper(), dbconn) + @"CompanyCode=case when @CompanyCode='All' then CompanyCode else @CompanyCode end and  (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR @periodyear<=YEAR(LAST_PAYMENT_DATE))" 
            + query.UQuery + query.XQuery + @"and "
            + "{Condition} ";

            
            // Collects the axis conditions. The X group always opens it, because Split always
            // returns at least one element.
            string addsql ="";

            // Stored in the shared param field. The keys already carry ParamSyntax, so they match
            // the placeholders after the @ replacement below.
            param = new Dictionary<String, object> {
                    { dbconn.ParamSyntax + "periodyear", period.Year },
                    { dbconn.ParamSyntax + "period", period.Value }, 
                    { dbconn.ParamSyntax + "CompanyCode", company.Code }
            };
            try
            {
                // For example, X field DEPARTMENT with values D01 and D02 produces
                // "(EMPLOYEE.DEPARTMENT=@DEPARTMENT0 OR EMPLOYEE.DEPARTMENT=@DEPARTMENT1 ) ".
                for (int i = 0; i < xAxisList.Length; i++)
                {
                    if (i == 0)
                    {
                        addsql = "(";
                    }
                    addsql += "EMPLOYEE." + xAxis + "=@" + xAxis + i.ToString();
                    if (xAxisList.Length != i + 1)
                    {
                        addsql += " OR ";
                    }
                    else
                    {
                        addsql += " ) ";
                    }
                    // Parameter names are the field name plus the index. If two axes map to the
                    // same field, Dictionary.Add throws ArgumentException on the repeated key, so
                    // the axes must name different fields.
                    param.Add(dbconn.ParamSyntax + xAxis + i.ToString(), xAxisList[i]);
                }
                // Special Y fields add no value filter here. Their handling rests on the
                // MapRangeQuery text.
                if(!isSpecial)
                {
                    for (int i = 0; i < yAxisList.Length; i++)
                    {
                        if (i == 0)
                        {
                            // The first group opens with a bare bracket and every later group is
                            // chained with " and (". The X group always exists, so in practice
                            // each later group takes the AND branch.
                            if (addsql.Trim().Length == 0) { addsql = "("; }
                            else { addsql += " and ("; }
                        }
                        addsql += "EMPLOYEE." + yAxis + "=@" + yAxis + i.ToString();
                        if (yAxisList.Length != i + 1)
                        {
                            addsql += " OR ";
                        }
                        else
                        {
                            addsql += " ) ";
                        }
                        param.Add(dbconn.ParamSyntax + yAxis + i.ToString(), yAxisList[i]);
                    }

                }
                if (rowA.Trim() != "")
                {
                    for (int i = 0; i < rowAList.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (addsql.Trim().Length == 0) { addsql = "("; }
                            else { addsql += " and ("; }
                        }
                        addsql += "EMPLOYEE." + rowA + "=@" + rowA + i.ToString();
                        if (rowAList.Length != i + 1)
                        {
                            addsql += " OR ";
                        }
                        else
                        {
                            addsql += " ) ";
                        }
                        param.Add(dbconn.ParamSyntax + rowA + i.ToString(), rowAList[i]);
                    }
                }
                if (rowB.Trim() != "")
                {
                    for (int i = 0; i < rowBList.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (addsql.Trim().Length == 0) { addsql = "("; }
                            else { addsql += " and ("; }
                        }
                        addsql += "EMPLOYEE." + rowB + "=@" + rowB + i.ToString();
                        if (rowBList.Length != i + 1)
                        {
                            addsql += " OR ";
                        }
                        else
                        {
                            addsql += " ) ";
                        }
                        param.Add(dbconn.ParamSyntax + rowB + i.ToString(), rowBList[i]);
                    }
                }

                sql = sql.Replace("{Condition}", addsql);
                // Rewrites every @ in the statement, including any inside the MapRangeQuery,
                // UQuery and XQuery text, so those fragments must use @ for their placeholders.
                sql = sql.Replace("@", dbconn.ParamSyntax);

                // Runs inside the connection's current transaction, dbconn.dbTrans. A failure is
                // reported through ErrMsg and checked just below.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
			}
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {                
                // Clears the shared field so the next method starts from a fresh dictionary.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns, for the given period, the service record and employee details of each employee
        /// whose Code appears in the list. Matches are joined on EMP_NO, and employees whose last
        /// payment fell in an earlier year are left out. This method keeps its parameters in a
        /// local dictionary instead of the shared field.
        /// </summary>
        public DataTable LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(List<Category> employees, Query query, Lorrerex.eSolution.ePayroll.BO.Period period, DbConnect dbconn)
        {
            String sqlCondition = String.Empty;
            Dictionary<string, object> some_parms = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            //TERMINATION_DATE is included so that reinstated employees are reported correctly
            String sql = "SELECT RTRIM(E.EMP_NO) EMP_NO,RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME,RTRIM(E.DEPARTMENT) DEPARTMENT,RTRIM(E.COMPANY) COMPANY,RTRIM(EMPLOYEE.NEW_IC) NEW_IC,RTRIM(E.CATEGORY) CATEGORY," + Query.Decrypt("E.NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY " +
                    @",RTRIM(EMPLOYEE.PAY_TYPE)PAY_TYPE,E.AGE,EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE";
            // EMPSERV rows are limited to the requested period, and UQuery is spliced in as raw
            // text before the join condition.
            sql += " FROM EMPSERV E,EMPLOYEE WHERE E.EMP_NO<>'' " + query.UQuery + " AND E.PERIOD=@period AND E.EMP_NO=EMPLOYEE.EMP_NO";
            // The employee numbers are inlined as quoted literals rather than bound. The list must
            // be non-empty for IN(...) to be valid SQL.
            sql += " AND EMPLOYEE.EMP_NO IN({Condition}) AND (";
            // Keeps employees with no final payment, with the 01/01/1900 value, or with a last
            // payment in the period's year or later. For example, Year 2024 keeps a last payment
            // in 2024-03 and drops one in 2023-12.
            sql += " LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR @Year <=YEAR(LAST_PAYMENT_DATE))";
            String str_empNos = "";

            try
            {
                some_parms = new Dictionary<string, object> { { dbconn.ParamSyntax + "Year", period.Year }, { dbconn.ParamSyntax + "period", period.Value } };
                // Wraps each code in quotes, doubles any embedded quote and treats null as empty.
                // For example, codes A1, O'B and null give 'A1','O''B',''.
                for (int i = 0; i < employees.Count; i++)
                {
                    str_empNos += "'" + (employees[i].Code ?? "").Replace("'", "''") + "'";
                    if (i != (employees.Count - 1)) str_empNos += ",";
                }
                sql = sql.Replace("{Condition}", str_empNos);
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dt, some_parms);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally 
            {
                some_parms = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the employee numbers matching the WQuery filter.
        /// </summary>
        public DataTable LoadEmployeeCodebyWQuery(Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // No parameters are passed and no @ rewriting happens here, so WQuery must be complete
            // literal SQL.
            String sql = "Select Emp_No From EMPLOYEE where EMP_NO <> '' " + query.WQuery;

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the search field plus any requested extra columns for the company's employees
        /// whose search field falls inside the date range. When SearchType is DOB, it matches the
        /// birth month against FromMonth and ToMonth instead. Resigned staff can be filtered out
        /// against a year and month.
        /// </summary>
        public DataTable LoadFieldandDateFieldbyCompanyandDateRangeandQuery(List<Code> codes, Company company, Search search, DateRange daterange, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Writes the cleaned value back into the caller's Search object, so the caller sees
            // the changed SearchType after the call.
            search.SearchType = MiscDAL.RemoveAllKeyValue(search.SearchType);
            // A company code of 'ALL' in upper case matches every company. {Column} receives the
            // extra column list.
            String sql = "Select " + search.SearchType + "{Column} From EMPLOYEE where CompanyCode=case when @CompanyCode='ALL' then CompanyCode else @CompanyCode end and " + (search.SearchType == "DOB" ? "MONTH(DOB)" : search.SearchType) + " between @from and @to " + query.UQuery + query.XQuery;
            
            // Applied when isExcludeResignedStaff is exactly the string "True", or always when
            // SearchType is DOB. With SearchParam 202403, an employee terminated in 2025-01 or
            // 2024-05 is kept and one terminated in 2023-12 is dropped.
            if (search.isExcludeResignedStaff == "True")
                sql += @" AND (TERMINATION_DATE IS NULL OR (YEAR(TERMINATION_DATE) > @SearchParam OR (YEAR(TERMINATION_DATE) >= @SearchParam AND MONTH(TERMINATION_DATE) >= @SearchParam2)))";
            else if(search.SearchType == "DOB")
                sql += @" AND (TERMINATION_DATE IS NULL OR (YEAR(TERMINATION_DATE) > @SearchParam OR (YEAR(TERMINATION_DATE) >= @SearchParam AND MONTH(TERMINATION_DATE) >= @SearchParam2)))";
            
            String addsql = "";


            // SearchParam must be at least six characters: the first four are the year and the
            // next two the month. These substrings are taken even when the termination filter is
            // not added, so a shorter value throws ArgumentOutOfRangeException before the query
            // runs.
            param = new Dictionary<String, object>{
                    {dbconn.ParamSyntax + "from", search.SearchType == "DOB"? daterange.FromMonth: daterange.Start.ToString("yyyy-MM-dd") },
                    {dbconn.ParamSyntax + "to", search.SearchType == "DOB"? daterange.ToMonth : daterange.End.ToString("yyyy-MM-dd")},
                    {dbconn.ParamSyntax + "CompanyCode", company.Code}, 
                    {dbconn.ParamSyntax + "SearchParam", search.SearchParam.Substring(0, 4)},
                    {dbconn.ParamSyntax + "SearchParam2", search.SearchParam.Substring(4, 2)}
            };

            try
            {
                // Each code value is cleaned and appended as ",COLUMN". An empty list leaves only
                // the search field selected.
                for (int i = 0; i < codes.Count; i++)
                {
                    // EMP_NAME is trimmed on both sides and then re-aliased with its own name, so
                    // the result column keeps the name EMP_NAME.
                    if (MiscDAL.RemoveAllKeyValue(codes[i].Value) == "EMP_NAME")
                        addsql += "," + "LTRIM(RTRIM(" + MiscDAL.RemoveAllKeyValue(codes[i].Value) + "))" + MiscDAL.RemoveAllKeyValue(codes[i].Value);
                    else
                        addsql += "," + MiscDAL.RemoveAllKeyValue(codes[i].Value);
                }
                sql = sql.Replace("{Column}", addsql);
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Reads one employee's date of birth by employee number through ExecuteScalar.
        /// </summary>
        public DateTime LoadDOBbyCode(Employee employee, DbConnect dbconn)
        {
            // Starts as default(DateTime), 0001-01-01. It is returned unchanged unless
            // ExecuteScalar assigns it through the ref argument.
            DateTime dob = new DateTime();
            String sql = @"Select DOB From EMPLOYEE where Emp_No=@Emp_No";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                {dbconn.ParamSyntax + "Emp_No", employee.No}
            };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref dob, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dob;
        }

        /// <summary>
        /// Lists each employee's EMPSERV rows for the first two periods in periodlist, ordered by
        /// employee and then period, so rows for the same employee sit next to each other for
        /// comparison. Two label columns, one for each grouping field, are added to each row.
        /// company.Code is inserted here as raw SQL text, not bound, so it must be a condition
        /// fragment or empty.
        /// </summary>
        public DataTable OpenStaffMovement(Company company, ReportUtility reportutil, Query query, Lorrerex.eSolution.ePayroll.BO.Period period, List<BO.Period> periodlist, DbConnect dbconn)
        {
            DataTable dt = new DataTable("StaffMoveTemp");
            // The grouping field names come from EmpServDAL's mapping, not from this class's own
            // GetFieldNamebyCode.
            string FirstField = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportutil.GroupBy1));
            string SecondField = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportutil.GroupBy2));
            
            // Each label reads "value (description)". The description comes from COMPANIES when
            // the field name is COMPANY, and otherwise from CODE using the grouping code as
            // CATEGORY. For example, D01 with description Finance gives "D01 (Finance)". If no
            // description is found, the + concatenation in SQL Server normally yields NULL for the
            // whole label.
            string sqlItem = "Select EMPLOYEE.EMP_NO,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE,EMPSERV.PERIOD" + Environment.NewLine +
                ",RTRIM(EMPSERV." + FirstField + ") + ' (' + (SELECT CASE @FirstColumn WHEN 'COMPANY'" + Environment.NewLine +
                "THEN (select RTRIM(COMPANYNAME) from COMPANIES where COMPANYCODE=EMPSERV." + FirstField + ") " + Environment.NewLine +
                "ELSE (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + FirstField + " and CATEGORY=@CATEGORY  ) END) +')' " +
                QuoteColumnAlias(reportutil.GroupBy1.Trim()) + Environment.NewLine +
                ",RTRIM(EMPSERV." + SecondField + ") + ' (' + (SELECT CASE @SecondColumn WHEN 'COMPANY'" + Environment.NewLine +
                "THEN (select RTRIM(COMPANYNAME) from COMPANIES where COMPANYCODE=EMPSERV." + SecondField + ") " + Environment.NewLine +
                "ELSE (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + SecondField + " and CATEGORY=@CATEGORY2 ) END) +')' " +
                QuoteColumnAlias(reportutil.GroupBy2.Trim()) + Environment.NewLine +
                "from EMPLOYEE,EMPSERV " + Environment.NewLine +
                "where EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD in (@VALUE,@VALUE2) " + Environment.NewLine +
                company.Code + Environment.NewLine +
                query.XQuery + Environment.NewLine +
                query.UQuery + Environment.NewLine +
                query.QueryParamTRX + Environment.NewLine +
                "order by EMPLOYEE.EMP_NO,EMPSERV.PERIOD";

            sqlItem = sqlItem.Replace("@", dbconn.ParamSyntax);
            // periodlist must hold at least two entries. Only indexes 0 and 1 are read, and a
            // shorter list throws ArgumentOutOfRangeException.
            param = new Dictionary<String, object>{
                            {dbconn.ParamSyntax + "FirstColumn", FirstField},
                            {dbconn.ParamSyntax + "SecondColumn", SecondField},
                            {dbconn.ParamSyntax + "CATEGORY", reportutil.GroupBy1},
                            {dbconn.ParamSyntax + "CATEGORY2", reportutil.GroupBy2},
                            {dbconn.ParamSyntax + "VALUE", periodlist[0].Value},
                            {dbconn.ParamSyntax + "VALUE2", periodlist[1].Value}
                };
            try
            {
                // OpenTable is given no transaction argument, unlike the FillTable calls
                // elsewhere.
                dbconn.OpenTable(sqlItem, dt, param);
                if(!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            return dt;
        }

        /// <summary>
        /// Turns an alias into a bracketed identifier and doubles any closing bracket. For example,
        /// Pay]Type becomes [Pay]]Type], and null becomes [].
        /// </summary>
        private static string QuoteColumnAlias(string alias)
        {
            return "[" + (alias ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns each distinct value the company's current employees hold in the field mapped
        /// from the category, paired with its CODE description and sorted by description.
        /// </summary>
        public DataTable LoadEmployeeByCodeTypeAndCompanyCode(Category category, Company company, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // An employee counts as current when the last payment date is on or after the first
            // date of the period's year, is NULL, or is 01/01/1900. The CODE join ties the
            // employee's field value to CODE.CODE within the same category.
            String sql = @"
 SELECT DISTINCT EMPLOYEE." + GetFieldNamebyCode(category.Code) + @" AS CODE,CODE.[DESC] FROM EMPLOYEE,CODE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
AND EMP_NO <>'' " + query.UQuery + @"
 AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(category.Code) + @" AND CODE.CATEGORY=@CATEGORY)
 GROUP BY EMPLOYEE." + GetFieldNamebyCode(category.Code) + @",CODE.[DESC] ORDER BY [DESC]";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "CATEGORY", category.Code},
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear},
                                {dbconn.ParamSyntax + "COMPANYCODE", company.Code}                
                            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns every code and description in the category, sorted by description, with no
        /// employee filter.
        /// </summary>
        public DataTable LoadAllCodeNDesc(Category category, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sql = @"
  SELECT CODE, [DESC] FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY [DESC];";
            
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "CATEGORY", category.Code}
                
                            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Same as the company version above, but it covers employees of any company with a
        /// non-empty company code.
        /// </summary>
        public DataTable LoadEmployeeByCodeType(Category category, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sql = @"
 SELECT DISTINCT EMPLOYEE." + GetFieldNamebyCode(category.Code) + @" AS CODE,CODE.[DESC] FROM EMPLOYEE,CODE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<>'' 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
AND EMP_NO <>'' " + query.UQuery + @"
 AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(category.Code) + @" AND CODE.CATEGORY=@CATEGORY)
 GROUP BY EMPLOYEE." + GetFieldNamebyCode(category.Code) + @",CODE.[DESC] ORDER BY [DESC]";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "CATEGORY", category.Code},
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear}
                            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Like the company code-type lookup, but the field comes from EMPLOYMT through
        /// EmploymentDAL's mapping. An employee counts as current when the last payment date is on
        /// or after the period's StartDate, is NULL, or is 01/01/1900.
        /// </summary>
        public DataTable LoadEmployeeByCodeTypeAndCompanyCodeAndTenureService(Category category, Company company, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The CODE.CODE comparison uses the unqualified field name, so that field must resolve
            // to a single table in this join.
            String sql = @"  SELECT DISTINCT EMPLOYMT." + EmploymentDAL.GetFieldNamebyCode(category.Code) + @" AS CODE,CODE.[DESC] FROM EMPLOYEE,EMPLOYMT,CODE
 WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE
 AND (LAST_PAYMENT_DATE >= @StartDate
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND (CODE.CODE=" + EmploymentDAL.GetFieldNamebyCode(category.Code) + @" AND CODE.CATEGORY=@CATEGORY)
 AND EMP_NO <>'' " + query.UQuery + @"
 AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO
 GROUP BY EMPLOYMT." + EmploymentDAL.GetFieldNamebyCode(category.Code) + @",CODE.[DESC] ORDER BY [DESC]";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "CATEGORY", category.Code},
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear},
                                {dbconn.ParamSyntax + "COMPANYCODE", company.Code},
                                { dbconn.ParamSyntax + "StartDate", period.StartDate}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Same as the method above without the company restriction. Any employee with a non-empty
        /// company code qualifies.
        /// </summary>
        public DataTable LoadEmployeeByCodeTypeAndTenureService(Category category, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sql = @"  SELECT DISTINCT EMPLOYMT." + EmploymentDAL.GetFieldNamebyCode(category.Code) + @" AS CODE,CODE.[DESC] FROM EMPLOYEE,EMPLOYMT,CODE
 WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<> ''
 AND (LAST_PAYMENT_DATE >= @StartDate
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
 AND (CODE.CODE=" + EmploymentDAL.GetFieldNamebyCode(category.Code) + @" AND CODE.CATEGORY=@CATEGORY)
 AND EMP_NO <>'' " + query.UQuery + @"
 AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO
 GROUP BY EMPLOYMT." + EmploymentDAL.GetFieldNamebyCode(category.Code) + @",CODE.[DESC] ORDER BY [DESC]";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "CATEGORY", category.Code},
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear},
                                 { dbconn.ParamSyntax + "StartDate", period.StartDate}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the company's current employees with number, IC, name, email account and E_PASS,
        /// ordered by employee number. An employee counts as current by the same first-of-year
        /// last-payment test used above.
        /// </summary>
        public DataTable LoadEmpNoAndNameByCompany(Company company, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // ROWNO is a zero-based position in EMP_NO order, so the first employee gets 0. The
            // GROUP BY over all selected columns folds identical rows together.
            String sql = @" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE,  RTRIM(NEW_IC)NEW_IC, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
AND EMPLOYEE.EMP_NO <>'' " + query.UQuery + @"
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.NEW_IC, EMPLOYEE.EMP_NAME,
 EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS 
 ORDER BY EMPLOYEE.EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear},
                                {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the same columns as the method above. It also requires an EMPSERV record for the
        /// company up to December of the following year, and it leaves out employees flagged with
        /// IR21 = '1' in EMPMISC.
        /// </summary>
        public DataTable LoadEmpNoAndNameByCompanyMCO(Company company, Period period, Lorrerex.eSolution.ePayroll.BO.Query query, DbConnect dbconn)
        {
            // Adds one to the period year and appends "12". For example, Year 2024 gives "202512".
            // The year must parse as an Int16.
            string future_period = (Convert.ToInt16(period.Year) + 1).ToString() + "12";
            DataTable dt = new DataTable();
            String sql = @" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, RTRIM(NEW_IC)NEW_IC, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS
 FROM EMPLOYEE
 WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')
AND EMPLOYEE.EMP_NO <>'' " + query.UQuery + @"
AND EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY=@COMPANYCODE AND PERIOD<=@future_period)
AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPMISC WHERE IR21 ='1') 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.NEW_IC, EMPLOYEE.EMP_NAME,
 EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS 
 ORDER BY EMPLOYEE.EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, object>{
                                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear},
                                {dbconn.ParamSyntax + "COMPANYCODE", company.Code},
                                {dbconn.ParamSyntax + "future_period", future_period}
                            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception dbex)
            {
                throw dbex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
    }
}
