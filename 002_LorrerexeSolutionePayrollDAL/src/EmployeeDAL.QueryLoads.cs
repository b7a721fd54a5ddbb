/*
 * Runs payroll report queries against EMPLOYEE and the payroll transaction tables and returns the
 * rows as DataTables: employee lists, chart counts, matrix selections, allowance listings and
 * period pay totals. Each public method builds its SQL from fixed text, the caller's raw Query
 * fragments (UQuery, XQuery, WQuery and similar) and generated placeholders written with "@". Most
 * of them then rewrite "@" into dbconn.ParamSyntax and fill a DataTable through
 * DbConnect.FillTable on the current dbTrans. They throw when dbconn.ErrMsg is non-blank
 * afterwards. Methods that assign param without declaring it share the class-level dictionary and
 * set it to null in finally, so two such calls must not overlap on one instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns Emp_No and CompanyCode for every employee with a non-empty number, narrowed only
        /// by query.XQuery. XQuery is appended verbatim with no parameters, so it must be empty or
        /// start with a connector such as AND.
        /// </summary>
        public DataTable LoadEmployeeCodeandCompanybyXQuery(Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "Select Emp_No,CompanyCode From EMPLOYEE where EMP_NO <> '' "
            + query.XQuery;
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                // FillTable reports failure through ErrMsg, so a message that is non-blank after
                // trimming becomes an exception here. ErrMsg must not be null, because Trim is
                // called on it.
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch(Exception e){
                throw e;
				}
            return dt;
        }
        
         /// <summary>
         /// Same result as the XQuery-only variant, but UQuery is appended before XQuery. Each one
         /// is raw SQL that must be empty or begin with a connector.
         /// </summary>
         public DataTable LoadEmployeeCodeandCompanybyUXQuery(Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "Select Emp_No,CompanyCode From EMPLOYEE where EMP_NO <> '' "
            + query.UQuery + query.XQuery;
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
				}
            catch(Exception e){
                throw e;
				}
            return dt;
        } 
        
        #region LoadCodeDescriptionandSumRowbyGraphicGroupUXQuery
        /// <summary>
        /// Counts employees per CODE description for a chart. ReportType names the employee date
        /// column tested against PeriodFrom.StartDate and PeriodTo.EndDate. The GroupBy search type
        /// picks the employee column joined to CODE, and SearchParam lists the values allowed in
        /// that column. Counts are grouped by the trimmed description.
        /// </summary>
        public DataTable LoadCodeDescriptionandSumRowbyGraphicGroupUXQuery(Query query,GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            
             
 
            // searchcode is a column name placed unquoted in both the join and the generated
            // filter. It is also the stem of the generated parameter names.
            string searchcode=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType)) ;
              string condition="";
            // SearchParam is split on commas without trimming, so "A, B" yields the value " B"
            // with its space. An empty SearchParam still yields one empty value, so the filter
            // always has at least one term.
            string[]arrastr=graphicgroup.GroupBy.SearchParam.Split(',');
            
            // The cleaned ReportType is written back onto the caller's graphicgroup, so the caller
            // sees the cleaned value after this call.
            graphicgroup.ReportType = MiscDAL.RemoveAllKeyValue(graphicgroup.ReportType);
            // For LAST_PAYMENT_DATE the period test is widened to also count employees with no
            // last payment, the 01/01/1900 value, or a last payment in or after the start year.
            if (graphicgroup.ReportType == "LAST_PAYMENT_DATE")
            {
            		  condition=" OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR year(@periodfrom)<=YEAR(LAST_PAYMENT_DATE) ";
            }            		 
            // {Condition} is a marker filled after the loop below builds the OR list. The literal
            // "and" before it means the marker must always be replaced with a non-empty list.
            string sql = "select RTRIM([DESC]) ITEM, count(*)AMT "
            + "from EMPLOYEE left join CODE on CODE.Code=EMPLOYEE." + searchcode
            + " and CODE.Category=@Category where ("+QuoteIdentifier(graphicgroup.ReportType)+" between @periodfrom and @periodto "+ condition +") "
            + query.UQuery+ query.XQuery + "and {Condition}  "
            + "group by [DESC]";
            string search_param="";   
  
            
            // Keys already carry ParamSyntax, while the SQL text still uses "@" until the rewrite
            // below. Category gets the raw SearchType, not the cleaned value passed to
            // GetFieldNamebyCode.
            param= new Dictionary<string, object>
            {           
                {dbconn.ParamSyntax + "periodfrom", graphicgroup.PeriodFrom.StartDate},
                {dbconn.ParamSyntax + "Category", graphicgroup.GroupBy.SearchType},
                {dbconn.ParamSyntax + "periodto", graphicgroup.PeriodTo.EndDate}
                

            };
            
           try
            {
             // Builds one bracketed OR list with a parameter per value. Example: SearchParam "A,B"
             // and column DEPT give "(EMPLOYEE.DEPT=@DEPT0 OR EMPLOYEE.DEPT=@DEPT1 ) ". The
             // parameters DEPT0 = "A" and DEPT1 = "B" are stored under ParamSyntax.
             for(int i=0;i<arrastr.Length;i++)
             {
               if(i==0)
               {
                 search_param="(";
               }
                
                search_param=search_param+ "EMPLOYEE." + searchcode+"=@"+searchcode+i.ToString();
                if(arrastr.Length==i+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                   search_param+=" OR ";
                }
                   // The index suffix keeps repeated values on distinct keys, so a value listed
                   // twice just produces two equal terms.
                   param.Add(dbconn.ParamSyntax + searchcode + i.ToString(), arrastr[i]);  
               }
               
            // The marker is filled before "@" is rewritten, so the placeholders it introduces are
            // converted too. Every "@" in the statement is rewritten, including any inside UQuery
            // or XQuery.
            sql=sql.Replace("{Condition}",search_param);
            sql=sql.Replace("@", dbconn.ParamSyntax);
              dbconn.FillTable(sql, dbconn.dbTrans, dt,param); 
            
            if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
                   
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the shared dictionary in finally drops the parameters whether FillTable
                // succeeded or threw.
                param = null;
 
            }
            return dt;
        }
        #endregion 
        
         /// <summary>
         /// Same chart count, but grouped by company name from Companies, joined on
         /// EMPLOYEE.Company_Code. The SearchParam filter still applies to the GroupBy column.
         /// </summary>
         public DataTable LoadCompanyNameandSumRowbyGraohpicGroupandUXQuery(Query query,GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string searchcode=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType)) ;
            string condition="",condition2="";
            string[]arrastr=graphicgroup.GroupBy.SearchParam.Split(',');
            
            graphicgroup.ReportType = MiscDAL.RemoveAllKeyValue(graphicgroup.ReportType);
            // For LAST_PAYMENT_DATE, condition2 also requires HIRED_DATE on or before the period
            // end. Employees hired after the period are excluded even when the last-payment test
            // passes.
            if (graphicgroup.ReportType == "LAST_PAYMENT_DATE")
            {
            		  condition=" OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR year(@periodfrom)<=YEAR(LAST_PAYMENT_DATE) ";
            		  condition2="AND EMPLOYEE.HIRED_DATE <= @periodto ";           
            }              
            
            // condition2 sits after the closing bracket of the period test and begins with AND, so
            // an empty condition2 leaves valid SQL.
            string sql = "select RTRIM([CompanyName]) ITEM, count(*)AMT "
            + "from EMPLOYEE left join Companies on Companies.CompanyCode=EMPLOYEE.Company_Code  where ("+QuoteIdentifier(graphicgroup.ReportType)+" between @periodfrom and @periodto "+ condition +" )" + condition2
            + query.UQuery+ query.XQuery + "and {Condition}  "
            + "group by [CompanyName]";
            
            string search_param="";   
                   
            // No Category parameter is needed here because this query has no CODE join.
            param= new Dictionary<string, object>
            {           
                {dbconn.ParamSyntax + "periodfrom", graphicgroup.PeriodFrom.StartDate},
                {dbconn.ParamSyntax + "periodto", graphicgroup.PeriodTo.EndDate}
            };
            
           try
            {
             for(int i=0;i<arrastr.Length;i++)
             {
               if(i==0)
               {
                 search_param="(";
               }
                
                search_param=search_param+ "EMPLOYEE." + searchcode+"=@"+searchcode+i.ToString();
                if(arrastr.Length==i+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                   search_param+=" OR ";
                }
                param.Add(dbconn.ParamSyntax + searchcode + i.ToString(), arrastr[i]);   
               }
               sql=sql.Replace("{Condition}",search_param);
               sql=sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dt,param);
            
            if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
                   
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
 
            }
            return dt;
        }
        #region GetRegularPaybyPeriod
        /// <summary>
        /// Returns one row whose sPeriod column totals BASIC employee amounts for one period across
        /// the listed cycles, excluding trial runs. The inner query sums AMT_EE per distinct AMT_EE
        /// value, and the outer SUM adds those partial sums. The result equals a plain total:
        /// amounts 100, 100 and 50 give groups 200 and 50, and sPeriod is 250.
        /// </summary>
        public DataTable GetRegularPaybyPeriod(Period period, Query query, DataTable dtReportPaging, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            // The statement is left open after the BASIC filter. Company, wage-access and query
            // filters can then be appended before the closing "GROUP by AMT_EE)A".
            string sql = "SELECT SUM(ISNULL(A.AMT_EE1,0)) sPeriod FROM (SELECT SUM(ISNULL(AMT_EE,0)) AMT_EE1 \r\n" +
                           "FROM EMPLOYEE,P_HTRX \r\n" +
                           "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and PERIOD = @Period and CYCLE in('E','M','S','B','1','2','3','4','5') \r\n" +
                           "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                           "AND P_HTRX.PAYCODE ='BASIC' \r\n" ;
            
            // "@" is rewritten before the company filter is added. Those placeholders are built
            // with ParamSyntax directly, so they need no rewrite, but any "@" in UQuery, XQuery or
            // WQuery appended later stays as written.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "Period", period.Value}
            };

            // When dtReportPaging has rows it must have a CmpCode column. Each trimmed CmpCode
            // becomes a numbered parameter, so two rows give "P_HTRX.COMPANY in
            // (CmpCode0,CmpCode1)", each name prefixed with ParamSyntax.
            DataTable dtSelect = dtReportPaging;
            string strCondition = "";

            if (dtSelect != null && dtSelect.Rows.Count > 0)
            {
                for (int r = 0; r < dtSelect.Rows.Count; r++)
                {
                    string cmpParam = dbconn.ParamSyntax + "CmpCode" + r.ToString();
                    strCondition = strCondition + cmpParam + ",";
                    param.Add(cmpParam, dtSelect.Rows[r]["CmpCode"].ToString().Trim());
                }
                // Removes the trailing comma. The string is never empty here, because this branch
                // requires at least one row.
                strCondition = strCondition.Substring(0, strCondition.Length - 1);
                sql = sql + " and P_HTRX.COMPANY in (" + strCondition + ")";
                sql = sql + " and P_HTRX.COMPANY<>'' ";
            }
            // "Y" keeps only rows whose EMPLOYEE.EMP_NO is empty, and "Q" removes employees
            // matched by WQuery. "N" and any other value add no filter.
            if (query.WageQuery == "Y")
                sql = sql + " and EMPLOYEE.EMP_NO='' ";
            else if (query.WageQuery == "Q")
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") ";
            else if (query.WageQuery == "N") { }
            if (query.UQuery != "")
                sql = sql + query.UQuery;
            if (query.XQuery != "")
                sql = sql + query.XQuery;
            // Grouping by AMT_EE closes derived table A, which the outer SUM reads.
            sql = sql + " GROUP by AMT_EE)A " + "\r\n";     
            try
            {
                bool bOK = dbconn.FillTable(sql, dbconn.dbTrans, dtResult, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtResult;
        }
        #endregion
        /// <summary>
        /// Adds a table named ADTEMP to ds listing allowance transactions (TRANSTYPE ALLOW,
        /// non-zero AMT_EE, not trial runs). Rows come from periodlst[0] through periodlst[1] for
        /// the single cycle.Code, with descriptions taken from ALLOWNCE for the first period's
        /// year. periodlst needs at least two entries. Nothing is returned; the caller reads the
        /// rows from ds.
        /// </summary>
        public void OpenTablePaymentProfile(Query query, Cycle cycle, List<Period> periodlst, List<PayGroup> paygrouplst, List<Employee> employeelst,
                           Period period, ReportUtility reportUtil, DataSet ds, DbConnect dbconn)
        {       
      
            // This local param hides the class-level field, so this method leaves the shared
            // dictionary untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (ds == null) ds = new DataSet();
            string sql = string.Empty;
            
            try
            {
                 
                string sGroup = string.Empty;
                Dictionary<string, object> listParam = new Dictionary<string, object>();
                 
                #region SQL
                // With SumAllow, amounts are totalled per employee, period and pay code, and the
                // GROUP BY is added further down. Without it, each transaction is its own row.
                if (reportUtil.SumAllow == true)
                {
                    sql = "SELECT CONVERT(INT, '0') ORDER_NUM, EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, P_HTRX.PERIOD, P_HTRX.PAYCODE, \r\n" +
                          "ALLOWNCE.[DESC], SUM(ISNULL(P_HTRX.AMT_EE,0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER,0)) AMT_ER " ;
                }
                else
                {
                    sql = "SELECT CONVERT(INT, '0') ORDER_NUM, EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, P_HTRX.PERIOD, P_HTRX.PAYCODE, \r\n" +
                          "ALLOWNCE.[DESC], ISNULL(P_HTRX.AMT_EE,0) AMT_EE, ISNULL(P_HTRX.AMT_ER,0) AMT_ER ";
                }

                // IGroups sets how many P_HTRX columns are added as GRP1 and GRP2 and collected in
                // sGroup. With one group, a blank GroupBy1 falls back to GroupBy2, and the choice
                // is written back to reportUtil. Any other IGroups value adds no grouping columns.
                if (reportUtil.IGroups == 1)
                {
                    
                    reportUtil.GroupBy1 = ((string.IsNullOrEmpty(reportUtil.GroupBy1.Trim()) == false) ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim());
                    sql += ", P_HTRX." + QuoteIdentifier(reportUtil.GroupBy1) + " GRP1 ";
                    sGroup = " P_HTRX." + QuoteIdentifier(reportUtil.GroupBy1);
                }
                else if (reportUtil.IGroups == 2)
                {
                    sql += ", P_HTRX." + QuoteIdentifier(reportUtil.GroupBy1) + " GRP1, ";
                    sql += " P_HTRX." + QuoteIdentifier(reportUtil.GroupBy2) + " GRP2 ";
                    sGroup = " P_HTRX." + QuoteIdentifier(reportUtil.GroupBy1) + ", P_HTRX." + QuoteIdentifier(reportUtil.GroupBy2);
                }
                // @Cycle receives cycle.Code as a single parameter, so IN (@Cycle) matches that
                // one code only.
                sql += "\r\nFROM EMPLOYEE, ALLOWNCE, P_HTRX\r\n" +
                       "WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE \r\n" +
                       "AND ALLOWNCE.[YEAR]=@Year \r\n" +
                       "AND P_HTRX.PERIOD BETWEEN @PeriodFrom AND @PeriodTo \r\n" +
                       "AND AMT_EE <> 0 AND P_HTRX.CYCLE IN (@Cycle) \r\n" +
                       "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                // Line breaks inside UQuery are removed before appending, and a UQuery that is
                // exactly "\r\n" is skipped.
                if (string.IsNullOrEmpty(query.UQuery) == false && query.UQuery != "\r\n")
                    sql += "\r\n" + query.UQuery.Trim().Replace("\r\n", "");
                if (string.IsNullOrEmpty(query.XQuery) == false)
                    sql += "\r\n" + query.XQuery;
                if (string.IsNullOrEmpty(query.QueryParamTRX) == false)
                    sql += "\r\n" + query.QueryParamTRX;
                // AccessQuery uses the same values as WageQuery elsewhere: "Y" keeps only empty
                // employee numbers, and "Q" excludes employees matched by WQuery.
                if (query.AccessQuery == "Y")
                    sql += "\r\n AND EMPLOYEE.EMP_NO='' ";
                else if (query.AccessQuery == "Q")
                    sql += "\r\n AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + query.WQuery + ") ";
                // Pay code and employee lists become numbered parameters through BuildInList.
                // Their values go into listParam and are merged into param before the query runs.
                if (string.IsNullOrEmpty(reportUtil.Spaycodescript) == false)
                    sql += "\r\n AND P_HTRX.PAYCODE IN (" + BuildInList(reportUtil.Spaycodescript, "PaycodeList", listParam, dbconn) + ") ";
                if (string.IsNullOrEmpty(reportUtil.Sempcodescript) == false)
                    sql += "\r\n AND EMPLOYEE.EMP_NO IN (" + BuildInList(reportUtil.Sempcodescript, "EmpCodeList", listParam, dbconn) + ") ";
                // When IncludeFlag is set, the four listed allowance codes are left out of the
                // result.
                if (reportUtil.IncludeFlag == true)
                    sql += "\r\n AND ALLOWNCE.ALLOW_CODE NOT IN('MOSQ', 'CDAC', 'EUCF', 'SINDA') ";
                sql += "\r\nAND P_HTRX.TRANSTYPE='ALLOW' ";
                // The inner conditional is inside the SumAllow branch, so it always yields " " and
                // the amount columns never join the GROUP BY. sGroup is appended so GRP1 and GRP2
                // stay valid under aggregation.
                if (reportUtil.SumAllow == true)
                    sql += "\r\nGROUP BY\r\nEMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P_HTRX.PERIOD, P_HTRX.PAYCODE, ALLOWNCE.[DESC]" +
                            ((reportUtil.SumAllow == true) ? " " : ",P_HTRX.AMT_EE,P_HTRX.AMT_ER") +
                            ((string.IsNullOrEmpty(sGroup) == false && string.IsNullOrEmpty(sGroup.Trim()) == false) ? "," + sGroup : " ");

                // Rows are ordered by the grouping columns first, then pay code, then the EMPLOYEE
                // column named by OrderBy in brackets. OrderBy must be non-null, because
                // QuoteIdentifier trims it.
                sql += "\r\nORDER BY " + ((string.IsNullOrEmpty(sGroup) == false && string.IsNullOrEmpty(sGroup.Trim()) == false) ? sGroup + ", " : " ") + "P_HTRX.PAYCODE, EMPLOYEE." + QuoteIdentifier(reportUtil.OrderBy);
                #endregion
                
                // This rewrite comes after every placeholder, including those from BuildInList,
                // has been written, so all of them take ParamSyntax.
                sql = sql.Replace("@", dbconn.ParamSyntax); 
                // Year is the first four characters of the trimmed first period value. PeriodFrom
                // and PeriodTo are the trimmed first and second entries.
                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Groupby1", reportUtil.GroupBy1},
                    {dbconn.ParamSyntax + "Groupby2", reportUtil.GroupBy2},
                    {dbconn.ParamSyntax + "Year", periodlst[0].Value.Trim().Substring(0,4).ToString()},
                    {dbconn.ParamSyntax + "PeriodFrom", periodlst[0].Value.Trim()},
                    {dbconn.ParamSyntax + "PeriodTo", periodlst[1].Value.Trim()},
                    {dbconn.ParamSyntax + "Cycle", cycle.Code},
                    {dbconn.ParamSyntax + "SPaycodeScript", reportUtil.Spaycodescript},
                    {dbconn.ParamSyntax + "SEmpCodeScript", reportUtil.Sempcodescript},
                    {dbconn.ParamSyntax + "sGroupScript", sGroup},
                    {dbconn.ParamSyntax + "Orderby", reportUtil.OrderBy}

                };
                // BuildInList keys are prefixed PaycodeList or EmpCodeList, so they do not clash
                // with the fixed keys added above.
                foreach (KeyValuePair<string, object> item in listParam)
                    param.Add(item.Key, item.Value);
                
                DataTable dtResult = new DataTable("ADTEMP");
                dbconn.FillTable(sql, dbconn.dbTrans, dtResult,param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
                // DataSet.Tables.Add throws if ds already holds a table named ADTEMP.
                ds.Tables.Add(dtResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region LoadEmployeeCodeAndNamebyQueryandYear
        public DataTable LoadEmployeeCodeAndNamebyQueryandYear(Query query, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                // The inner DISTINCT carries PAY_GROUP and LAST_PAYMENT_DATE only so the outer
                // join and filter can use them. They are dropped from the final columns.
                string sel = "SELECT A.EMP_NO,A.EMP_NAME,A.HIRED_DATE FROM (SELECT DISTINCT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,HIRED_DATE, PAY_GROUP, LAST_PAYMENT_DATE FROM EMPLOYEE WHERE EMP_NO<>'' "
                + query.XQuery + query.UQuery + ") A\r\n LEFT JOIN (SELECT PAY_GROUP, START_DATE, END_DATE FROM PGRP_TRX WHERE PERIOD = @Year + '01' AND WEEKNUMBER IN (0, 1)) PGRP_TRX \r\n"
                +" ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP\r\n"
                +" WHERE (LAST_PAYMENT_DATE IS NULL \r\n"
                +" OR LAST_PAYMENT_DATE = '1900-01-01' \r\n"
                +" OR START_DATE <= LAST_PAYMENT_DATE)\r\n"
                +" ORDER BY EMP_NO";
                sel = sel.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Year", period.Year}
                };
                dbconn.FillTable(sel, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion
        /// <summary>
        /// Returns trimmed number and name of employees whose COMPANYCODE equals query.CompanyCode,
        /// after XQuery and UQuery. Their last payment must be unset, the 1900-01-01 value, or fall
        /// in or after period.Year.
        /// </summary>
        public DataTable GetEmp_By_Comp_Query_Year(Query query, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string sel = "SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME FROM EMPLOYEE WHERE COMPANYCODE=@COMPANYCODE AND EMP_NO<>'' "
                + query.XQuery + query.UQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <=YEAR(LAST_PAYMENT_DATE))";
 
                  // The class-level param dictionary is filled here with the keys Year and
                  // COMPANYCODE, and cleared in finally.
                  param = new Dictionary<string, object>();
                    param.Add("Year", period.Year);
                    param.Add("COMPANYCODE",query.CompanyCode);
                  dbconn.FillTable(sel, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        #region LoadResignEmployeeCodeAndNamebyQueryandYear
        /// <summary>
        /// Returns employees (trimmed number and name, NEW_IC, hire date) with a termination date
        /// in the month period.Month of year period.Year, after XQuery and UQuery. Employees with
        /// no termination date are excluded.
        /// </summary>
        public DataTable LoadResignEmployeeCodeAndNamebyQueryandYear(Query query, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sel = "SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,NEW_IC,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO<>'' "
                + query.XQuery + query.UQuery + "\r\n AND (\r\n TERMINATION_DATE IS NOT NULL AND YEAR(TERMINATION_DATE)=@Year AND MONTH(TERMINATION_DATE)=@Month )";

                sel = sel.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Year", period.Year},
                    {dbconn.ParamSyntax + "Month", period.Month}
                };
 
                  dbconn.FillTable(sel, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
         #endregion
        
        #region LoadCodeandCodesandHiredDateandTerminationDatebyMatrixandQueryandPeriodandCompany        
        /// <summary>
        /// Returns EMP_NO, the AxisX and AxisY columns, the RowA and RowB columns when they map to
        /// a field name, and the hire and termination dates. Each extra column is aliased by its
        /// search type with spaces removed. Results cover company.Code, or every company when it is
        /// 'All', and the filter is an AND of one OR list per axis.
        /// </summary>
        public DataTable LoadCodeandCodesandHiredDateandTerminationDatebyMatrixandQueryandPeriodandCompany(Query query,Period period,Matrix matrix,Company company, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string searchcodex=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.AxisX.SearchType));
            string searchcodey=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.AxisY.SearchType));
            string searchcodera=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.RowA.SearchType));
            string searchcoderb=GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(matrix.RowB.SearchType));
            
             // Each value longer than one character loses its first and last characters, so "'HR'"
             // becomes HR and one-character values stay as they are. There is no trimming, so "
             // 'HR'" after a comma-space becomes "'HR".
             string[]arraystrx=(from d in matrix.AxisX.SearchParam.Split(',') select (d.Length>1)?d.Substring(1,d.Length-2):d).ToArray();
             string[]arraystry=(from d in matrix.AxisY.SearchParam.Split(',') select (d.Length>1)?d.Substring(1,d.Length-2):d).ToArray();
             string[]arraystrra=(from d in matrix.RowA.SearchParam.Split(',') select (d.Length>1)?d.Substring(1,d.Length-2):d).ToArray();
             string[]arraystrrb=(from d in matrix.RowB.SearchParam.Split(',') select (d.Length>1)?d.Substring(1,d.Length-2):d).ToArray();
             string sql="select EMP_NO,";
             
             sql=sql+""+searchcodex+" as "+QuoteIdentifier(matrix.AxisX.SearchType.Replace(" ", ""))+",";
             sql=sql+""+searchcodey+" as "+QuoteIdentifier(matrix.AxisY.SearchType.Replace(" ", ""))+",";
             // RowA and RowB columns, and later their filters, are added only when
             // GetFieldNamebyCode returns a non-blank name.
             if (searchcodera.Trim() != "")
           		{
             		sql=sql+""+searchcodera+" as "+QuoteIdentifier(matrix.RowA.SearchType.Replace(" ", ""))+",";
           		}
             if (searchcoderb.Trim() != "")
           		{
             		sql=sql+""+searchcoderb+" as "+QuoteIdentifier(matrix.RowB.SearchType.Replace(" ", ""))+",";
           		}
             
             // The CASE makes 'All' compare CompanyCode with itself, so every company passes.
             // @period is the year compared against YEAR(LAST_PAYMENT_DATE).
             sql=sql+"HIRED_DATE,TERMINATION_DATE from EMPLOYEE where CompanyCode=case when @CompanyCode='All' then CompanyCode else @CompanyCode end and  (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR @period<=YEAR(LAST_PAYMENT_DATE))"
             +query.UQuery+ query.XQuery + "and {Condition} ";
             
            string search_param="";   
                  
            param= new Dictionary<string, object>
            {           
                {dbconn.ParamSyntax + "period", period.Year},
                {dbconn.ParamSyntax + "CompanyCode", company.Code}
            };
            
           try
            {
             for(int i=0;i<arraystrx.Length;i++)
             {
               if(i==0)
               {
                 search_param="(";
               }
               search_param=search_param+ "EMPLOYEE."+searchcodex+"=@"+searchcodex+i.ToString();
                if(arraystrx.Length==i+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                  search_param+=" OR ";
                }
                   param.Add(dbconn.ParamSyntax +searchcodex+i.ToString(), arraystrx[i]);
               }
               
             // Each later list is joined with " and (" when text already exists, or opens with "("
             // otherwise. Example: X values a,b and Y value c give "(EMPLOYEE.X=@X0 OR
             // EMPLOYEE.X=@X1 ) and (EMPLOYEE.Y=@Y0 ) ".
             for(int j=0;j<arraystry.Length;j++)
             {
               if(j==0)
               {
                 if(search_param.Trim().Length==0)
                {
                 search_param="(";
                }
                else{
                  search_param+=" and (";
                }
               }
                
                search_param=search_param+ "EMPLOYEE."+searchcodey+"=@"+searchcodey+j.ToString();
                if(arraystry.Length==j+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                  search_param+=" OR ";
                }
                   // Keys are built from the column name plus index. If two axes map to the same
                   // column, the same key is added twice and Dictionary.Add throws
                   // ArgumentException.
                   param.Add(dbconn.ParamSyntax + searchcodey+j.ToString(), arraystry[j]);
               }
               
               if (searchcodera.Trim() != "")
           			{
               			for(int j=0;j<arraystrra.Length;j++)
               			{
                 			if(j==0)
               				{
                 				if(search_param.Trim().Length==0)
                					{
                 						search_param="(";
                					}
                				else{
                  						search_param+=" and (";
                					}
               					}
                
                search_param=search_param+ "EMPLOYEE."+searchcodera+"=@"+searchcodera+j.ToString();
                if(arraystrra.Length==j+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                  search_param+=" OR ";
                }
                   param.Add(dbconn.ParamSyntax + searchcodera+j.ToString(), arraystrra[j]);
               }
           			}
               if (searchcoderb.Trim() != "")
           			{
               			for(int j=0;j<arraystrrb.Length;j++)
               			{
                 			if(j==0)
               				{
                 				if(search_param.Trim().Length==0)
                					{
                 						search_param="(";
                					}
                				else{
                  						search_param+=" and (";
                					}
               					}
                
                search_param=search_param+ "EMPLOYEE."+searchcoderb+"=@"+searchcoderb+j.ToString();
                if(arraystrrb.Length==j+1)
                {
                  search_param+=" ) ";
                }
                else
                {
                  search_param+=" OR ";
                }
                   param.Add(dbconn.ParamSyntax + searchcoderb+j.ToString(), arraystrrb[j]);
               }
           			}
               // The marker is replaced before "@" is rewritten, so the generated placeholders
               // also take ParamSyntax.
               sql=sql.Replace("{Condition}",search_param);
               sql=sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dt,param);
            if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) != true)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
 
            }
            return dt;
        }
        #endregion
        
        /// <summary>
        /// Wraps the trimmed name in square brackets and doubles any "]" inside it, so "A]B"
        /// becomes "[A]]B]". A null name throws from Trim.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Trim().Replace("]", "]]") + "]";
        }

        private static string BuildInList(string script, string name, Dictionary<string, object> values, DbConnect dbconn)
        {
            string[] items = script.Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                // Only items wrapped in single quotes are unwrapped, and doubled quotes inside
                // them become single. Unquoted items are kept as trimmed text.
                if (item.Length > 1 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                names[i] = "@" + name + i.ToString();
                values.Add(dbconn.ParamSyntax + name + i.ToString(), item);
            }
            return string.Join(",", names);
        }

        private string MapRangeQuery(string RangeType, DbConnect dbconn)
        {
        	switch (RangeType)
        	{
        		case "AGE":
        			return
        					"E.AGE RANGEVALUE from EMPLOYEE left join EMPSERV E on EMPLOYEE.EMP_NO=E.EMP_NO where  E.PERIOD=@period and ";
        	      case "SERVICEYEAR":
        	    		  return
        					"E.LEN_OF_SVS_YRS RANGEVALUE from EMPLOYEE left join EMPSERV E on EMPLOYEE.EMP_NO=E.EMP_NO where  E.PERIOD=@period and ";
        	         case "SERVICEMONTH":
        	                return
        					"E.LEN_OF_SVS_MTH RANGEVALUE from EMPLOYEE left join EMPSERV E on EMPLOYEE.EMP_NO=E.EMP_NO where  E.PERIOD=@period and ";
        		      default:
        		             // Any RangeType other than the three service values reads the BASIC
        		             // P_HTRX amount. That amount goes through Query.Decrypt with
        		             // dbconn.IsEncrypt before being aliased RANGEVALUE.
        		             return Query.Decrypt("P_HTRX.AMT_EE ", dbconn.IsEncrypt) + " RANGEVALUE from EMPLOYEE left join P_HTRX on " +
        					" EMPLOYEE.EMP_NO=P_HTRX.EMPCODE where  P_HTRX.PAYCODE='BASIC' and P_HTRX.PERIOD=@period and ";
        	}
}
        
    }
}
