/*
 * Builds mail-merge data for payroll reports, and also sends mail and clears stored documents.
 * OpenEmpTrxTableByMailMerge reads a report's field rows and turns them into one SQL query over
 * EMPLOYEE, its related tables, CODE lookups and P_HTRX pay codes. It then folds the result into a
 * new string-typed DataTable in the caller's DbConnect dataset, with one row per employee.
 * GetEmailAddress and SendMailBySmtp fetch an address and send one HTML message with an
 * attachment. GetBeginDate and GetEndDate turn a yyyyMM period into date strings, and
 * DeleteEdocumentByMailMerge removes a mail merge's documents and returns the file names.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Summary description for MailMerge
    /// </summary>
    public class MailMergeAdapter
    {
        public MailMergeAdapter() { }
        /// <summary>
        /// Holds the last database error text; in this class only DeleteEdocumentByMailMerge
        /// assigns it.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }
        /// <summary>
        /// Open Employee Transaction Table by Report Query
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itemReportWriter"></param>
        /// <param name="sDataTable"></param>
        /// <returns></returns>
        public bool OpenEmpTrxTableByMailMerge(ref DbConnect DbConn,
                                        bool bWithTrans,
                                        ReportWriterProfileItem itemReportWriter,
                                        string sDataTable,
                                        string sEmpCode,
                                        GridView gv,
                                        string xQuery,
                                        string uQuery,
                                        string WQuery,
                                        string sHideWage)
        {
            // Works in two passes over the report's field rows. The first pass adds one column per
            // field to the new table and builds the SELECT text and the joins. The second pass
            // copies the query rows into that table, one row per employee, spreading pay-code
            // amounts into their columns. Returns true only when field rows exist, every query
            // succeeds and the employee query returns rows. The table is added to DbConn.dbDataSet
            // before any check, so it stays there even when false is returned.
            ReportWriterAdapter adapter = new ReportWriterAdapter();
            string PeriodFrom = itemReportWriter.PeriodFrom;
            string PeriodTo = itemReportWriter.PeriodTo;
            //添加表
            string Cycle = itemReportWriter.Cycle;
            string ReportType = itemReportWriter.ReportType;
            string sJoinTable = "", sJoinTable2 = "";
            // DataSet.Tables.Add throws DuplicateNameException if the dataset already holds a
            // table called sDataTable, so each call needs a name not already used in that dataset.
            DataTable dtMailTable = new DataTable(sDataTable);
            DbConn.dbDataSet.Tables.Add(dtMailTable);
            // Every field appends an "expression as 'alias'," piece to this text. The trailing
            // comma is cut off before FROM is added. EMPLOYEE.EMP_NO under the Employee_EMP_NO
            // alias is the key the rows are matched on later.
            string colNames = "select DISTINCT Employee.EMP_NO as 'Employee_EMP_NO',";

            // Collects the "left join CODE as <category>" clauses for coded fields; they are
            // placed after the fixed joins in the FROM clause.
            string fjoin = "";
            // Field definitions come back ordered by FIELDID, so the loop index z, which becomes
            // part of the names of duplicate columns, follows FIELDID order. Rows with DelFlag 1
            // are skipped.
            string szQuery = "select * from REPORTDTL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DelFlag <> 1 order by FIELDID";
            bool bOk = DbConn.OpenTable(szQuery, bWithTrans, "MAILTEMP");
            // REPORTDETAIL is read into the same MAILTEMP name only when REPORTDTL has no live
            // rows for this report.
            if (DbConn.dbDataSet.Tables["MAILTEMP"].Rows.Count == 0)
            {
                szQuery = "select * from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DelFlag <> 1 order by FIELDID";
                bOk = DbConn.OpenTable(szQuery, bWithTrans, "MAILTEMP");
            }
            if (!bOk)
                return false;
            // A report with no field rows returns false without running the employee query.
            if (DbConn.dbDataSet.Tables["MAILTEMP"].Rows.Count > 0)
            {
                dtMailTable.Columns.Add("Employee_EMP_NO", typeof(string));
                // Counts EMP_NO/EMPCODE fields so that each extra copy gets a numbered column,
                // e.g. EMPLOYEE_EMP_NO1, EMPLOYEE_EMP_NO2.
                int iCount = 0;
                ////add to prevent duplicate
                System.Collections.Generic.List<string> addedColumns = new System.Collections.Generic.List<string>();
                // One list per code family (job grade, department, section, cost centre, division,
                // occupation, category). Once a family has a join, its sibling names are added
                // too, so another spelling of the same field does not join the same CODE alias
                // again.
                System.Collections.Generic.List<string> jobgradecolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> departmentcolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> sectioncolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> costcolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> divisioncolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> occupationcolumns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> categorycolumns = new System.Collections.Generic.List<string>();
                // Maps a report code to the P_HTRX pay code it stands for, as found in
                // REPORTCODE_M. The second pass uses it to find the right column for a query row's
                // pay code.
                System.Collections.Generic.Dictionary<string, string> mappedPayCodes = new System.Collections.Generic.Dictionary<string, string>();
                // z is the field's position in MAILTEMP; names that clash get it as a suffix, and
                // the second pass rebuilds the same names from the same z.
                for (int z = 0; z < DbConn.dbDataSet.Tables["MAILTEMP"].Rows.Count; z++)
                {
                    DataRow rReportWriter = DbConn.dbDataSet.Tables["MAILTEMP"].Rows[z];
                    string TableName = rReportWriter["TableName"].ToString().Trim();
                    string ColumnName = rReportWriter["ColumnName"].ToString().Trim();
                    // HOURLYRATE and DAILYRATE are read under the names HOURLY_RATE and
                    // DAILY_RATE. The MAILTEMP row keeps the original text unless the field is
                    // coded and rewritten below.
                    if (rReportWriter["ColumnName"].ToString().Trim() == "HOURLYRATE")
                        ColumnName = "HOURLY_RATE";
                    if (rReportWriter["ColumnName"].ToString().Trim() == "DAILYRATE")
                        ColumnName = "DAILY_RATE";

                    // The caller's itemReportWriter is changed in place; after the loop it holds
                    // the ColumnName and FieldValue of the last field row.
                    itemReportWriter.ColumnName = ColumnName.Trim();
                    itemReportWriter.FieldValue = rReportWriter["FieldValue"].ToString().Trim();
                    // CodeFlag 1 or 2 marks a field stored as a code. It is joined to CODE so that
                    // its description is selected; with flag 2 the code is also put in front of
                    // the description.
                    if (rReportWriter["CodeFlag"].ToString() == "1" || rReportWriter["CodeFlag"].ToString() == "2")
                    {
                        bool istable_added = false;
                        if (addedColumns.Contains(rReportWriter["TableName"].ToString().Trim() + "_" + rReportWriter["ColumnName"].ToString().Trim()))
                        {
                            istable_added = true;
                        }

                        //通过ColumnName再到数据库表查询所要的Tablename
                        string outputvalue = "";
                        string sqlcommand = string.Empty;
                        // Picks the CODE query that finds the lookup Category for this column.
                        // Family columns match by substring in CODE_COMPLETE1 or CODE_COMPLETE2;
                        // any other column must match one of them exactly.
                        if (itemReportWriter.ColumnName == "JOBGRADE")
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1]='JOB_GRADE' OR [CODE_COMPLETE2]='JOB_GRADE' ";
                        else if (itemReportWriter.ColumnName.Contains("DEPARTMENT"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%DEPARTMENT%' OR [CODE_COMPLETE2] LIKE '%DEPARTMENT%' ";
                        else if (itemReportWriter.ColumnName.Contains("SECTION"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%SECTION%' OR [CODE_COMPLETE2] LIKE '%SECTION%' ";
                        else if (itemReportWriter.ColumnName.Contains("COSTCENTRE") || itemReportWriter.ColumnName.Contains("COST_CENTRE"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%COSTCENTRE%' OR [CODE_COMPLETE2] LIKE '%COSTCENTRE%' OR [CODE_COMPLETE1] LIKE '%COST_CENTRE%' OR [CODE_COMPLETE2] LIKE '%COST_CENTRE]%' ";
                        else if (itemReportWriter.ColumnName.Contains("DIVISION"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%DIVISION%' OR [CODE_COMPLETE2] LIKE '%DIVISION%' ";
                        else if (itemReportWriter.ColumnName.Contains("OCCUPATION"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%OCCUPATION%' OR [CODE_COMPLETE2] LIKE '%OCCUPATION%' ";
                        else if (itemReportWriter.ColumnName.Contains("CATEGORY"))
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1] LIKE '%CATEGORY%' OR [CODE_COMPLETE2] LIKE '%CATEGORY%' ";
                        else
                            sqlcommand = "SELECT Category FROM CODE WHERE [CODE_COMPLETE1]='" + itemReportWriter.ColumnName + "' OR [CODE_COMPLETE2]='" + itemReportWriter.ColumnName + "' ";
                        // The Category found goes into outputvalue. It is used both as the join
                        // alias and as the Category filter, and later as the field's new
                        // TableName.
                        DbConn.ExecuteScalar(sqlcommand, false, ref outputvalue);

                        // Example: a DEPARTMENT field on EMPLOYEE whose category is DEPT adds "
                        // left join CODE as DEPT on DEPT.Category='DEPT' and
                        // DEPT.code=EMPLOYEE.DEPARTMENT". Only the first field of each family adds
                        // such a join.
                        if (!istable_added) // 避免join重复
                        {
                            if (jobgradecolumns.Count == 0 && (itemReportWriter.ColumnName == "JOBGRADE"))
                            {
                                jobgradecolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (departmentcolumns.Count == 0 && ((itemReportWriter.ColumnName == "DEPARTMENT") || (itemReportWriter.ColumnName == "DEPARTMENT_CODE")))
                            {
                                departmentcolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (sectioncolumns.Count == 0 && ((itemReportWriter.ColumnName == "SECTION") || (itemReportWriter.ColumnName == "SECTION_CODE")))
                            {
                                sectioncolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (costcolumns.Count == 0 && (itemReportWriter.ColumnName == "COST_CENTRE_CODE" || itemReportWriter.ColumnName == "COST_CENTRE" || (itemReportWriter.ColumnName == "COSTCENTER")))
                            {
                                costcolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (divisioncolumns.Count == 0 && (itemReportWriter.ColumnName == "DIVISION"))
                            {
                                divisioncolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (occupationcolumns.Count == 0 && (itemReportWriter.ColumnName == "OCCUPATION"))
                            {
                                occupationcolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                            if (categorycolumns.Count == 0 && (itemReportWriter.ColumnName == "CATEGORY" || itemReportWriter.ColumnName == "CATEGORY_CODE"))
                            {
                                categorycolumns.Add(itemReportWriter.ColumnName);
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }


                            // After the first family member is joined, its other spellings are
                            // added to the list. Example: DEPARTMENT joins first, and the list
                            // becomes DEPARTMENT and DEPARTMENT_CODE. A later DEPARTMENT_CODE
                            // field fails the Count == 0 test and is found in the list by the
                            // generic test below, so the DEPT alias is not declared twice.
                            if (jobgradecolumns.Contains("JOBGRADE") && !jobgradecolumns.Contains("JOBGRADE_CODE"))
                                jobgradecolumns.Add("JOBGRADE_CODE");
                            if (jobgradecolumns.Contains("JOBGRADE_CODE") && !jobgradecolumns.Contains("JOBGRADE"))
                                jobgradecolumns.Add("JOBGRADE");

                            
                            if (departmentcolumns.Contains("DEPARTMENT") && !departmentcolumns.Contains("DEPARTMENT_CODE"))
                                departmentcolumns.Add("DEPARTMENT_CODE");
                            if (departmentcolumns.Contains("DEPARTMENT_CODE") && !departmentcolumns.Contains("DEPARTMENT"))
                                departmentcolumns.Add("DEPARTMENT");

                            if (sectioncolumns.Contains("SECTION") && !sectioncolumns.Contains("SECTION_CODE"))
                                sectioncolumns.Add("SECTION_CODE");
                            if (sectioncolumns.Contains("SECTION_CODE") && !sectioncolumns.Contains("SECTION"))
                                sectioncolumns.Add("SECTION");

                            // The cost-centre family has three spellings, so whichever of
                            // COST_CENTRE_CODE, COST_CENTRE or COSTCENTER is joined first brings
                            // in the other two.
                            if (costcolumns.Contains("COST_CENTRE_CODE") && !costcolumns.Contains("COST_CENTRE") && !costcolumns.Contains("COSTCENTER"))
                            {
                                costcolumns.Add("COST_CENTRE");
                                costcolumns.Add("COSTCENTER");
                            }
                            if (costcolumns.Contains("COST_CENTRE") && !costcolumns.Contains("COST_CENTRE_CODE") && !costcolumns.Contains("COSTCENTER"))
                            {
                                costcolumns.Add("COST_CENTRE_CODE");
                                costcolumns.Add("COSTCENTER");
                            }
                            if (costcolumns.Contains("COSTCENTER") && !costcolumns.Contains("COST_CENTRE_CODE") && !costcolumns.Contains("COST_CENTRE"))
                            {
                                costcolumns.Add("COST_CENTRE_CODE");
                                costcolumns.Add("COST_CENTRE");
                            }
                            if (divisioncolumns.Contains("DIVISION") && !divisioncolumns.Contains("DIVISION_CODE"))
                                divisioncolumns.Add("DIVISION_CODE");
                            if (divisioncolumns.Contains("DIVISION_CODE") && !divisioncolumns.Contains("DIVISION"))
                                divisioncolumns.Add("DIVISION");
                            if (occupationcolumns.Contains("OCCUPATION") && !occupationcolumns.Contains("OCCUPATION_CODE"))
                                occupationcolumns.Add("OCCUPATION_CODE");
                            if (occupationcolumns.Contains("OCCUPATION_CODE") && !occupationcolumns.Contains("OCCUPATION"))
                                occupationcolumns.Add("OCCUPATION");

                            
                            if (categorycolumns.Contains("CATEGORY") && !categorycolumns.Contains("CATEGORY_CODE"))
                                categorycolumns.Add("CATEGORY_CODE");
                            if (categorycolumns.Contains("CATEGORY_CODE") && !categorycolumns.Contains("CATEGORY"))
                                categorycolumns.Add("CATEGORY");


                            // A coded column outside every family gets its own CODE join, aliased
                            // by its category, OLD_-prefixed when the column name holds OLD_.
                            if (!jobgradecolumns.Contains(itemReportWriter.ColumnName) && !sectioncolumns.Contains(itemReportWriter.ColumnName)
                                && !departmentcolumns.Contains(itemReportWriter.ColumnName) && !costcolumns.Contains(itemReportWriter.ColumnName)
                                && !divisioncolumns.Contains(itemReportWriter.ColumnName) && !occupationcolumns.Contains(itemReportWriter.ColumnName)
                                && !categorycolumns.Contains(itemReportWriter.ColumnName))
                            {
                                if (itemReportWriter.ColumnName.Contains("OLD_"))
                                    fjoin += " left join CODE as OLD_" + outputvalue.Trim() + " on OLD_" + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and OLD_" + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                                else
                                    fjoin += " left join CODE as " + outputvalue.Trim() + " on " + outputvalue.Trim() + ".Category='" + outputvalue.Trim() + "' and " + outputvalue.Trim() + ".code=" + TableName + "." + itemReportWriter.ColumnName;
                            }
                        }
                        // Records the field's original table and column before they are replaced,
                        // so a repeat of the same coded field skips the join step.
                        addedColumns.Add(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim());

                        // Rewrites the field to read <category>.Desc. The MAILTEMP row itself is
                        // changed, so the branches below and the second pass both see the category
                        // table and the Desc column, not the stored code.
                        TableName = outputvalue.Trim();

                        ColumnName = "Desc";
                        rReportWriter["TableName"] = TableName;
                        rReportWriter["ColumnName"] = ColumnName;
                    }
                    // Upper-cased so that DATETIME, FLOAT and VARBINARY match however the type was
                    // stored.
                    string FIELDTYPE = rReportWriter["FIELDTYPE"].ToString().Trim().ToUpper();
                    // EMP_NO and EMPCODE fields always get a numbered column and alias, e.g. the
                    // second one on EMPLOYEE becomes EMPLOYEE_EMP_NO2. The unnumbered EMPLOYEE key
                    // column is then never duplicated.
                    if (ColumnName == "EMP_NO" || ColumnName == "EMPCODE")
                    {
                        iCount++;
                        if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName + iCount.ToString()))
                            continue;
                        dtMailTable.Columns.Add(TableName + "_" + ColumnName + iCount.ToString(), typeof(string));
                        colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + ColumnName + iCount.ToString() + "',";
                    }
                    else if (TableName == "EMPLOYEE" && FIELDTYPE != "DATETIME")
                    {
                        string SameColumn = "";
                        if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName))
                        {
                            SameColumn = ColumnName + "_" + z.ToString();
                        }

                        if (FIELDTYPE == "FLOAT")
                            dtMailTable.Columns.Add(TableName + "_" + (SameColumn == "" ? ColumnName : SameColumn), typeof(string));
                        else
                            if (SameColumn == "")
                            dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                        else
                            dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));

                        if (SameColumn != "")
                            colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + SameColumn + "',";
                        else
                            colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + ColumnName + "',";
                    }
                    else if (TableName == "EMPLOYEE" && FIELDTYPE == "DATETIME")
                    {
                        string SameColumn = "";
                        if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName))
                        {
                            SameColumn = ColumnName + "_" + z.ToString();
                        }

                        if (SameColumn == "")
                            dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                        else
                            dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));


                        // CONVERT style 103 turns the date into dd/mm/yyyy text of at most 12
                        // characters, so dates reach the merge already formatted.
                        if (SameColumn != "")
                            colNames += "Convert(varchar(12)," + TableName + "." + ColumnName + ",103) as '" + TableName + "_" + SameColumn + "',";
                        else
                            colNames += "Convert(varchar(12)," + TableName + "." + ColumnName + ",103) as '" + TableName + "_" + ColumnName + "',";
                    }
                    else if (TableName == "P_HTRX")
                    {
                        // P_HTRX fields add no SELECT expression. Their pay codes go into
                        // sJoinTable, and the query returns one row per employee and pay code. The
                        // second pass spreads those rows into the columns created here.
                        string sSameColumn = "";
                        if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName))
                        {
                            sSameColumn = ColumnName + "_" + z.ToString();
                        }

                        // A field whose name is itself a pay code found in P_HTRX (any period)
                        // gets a column named after it, and the name goes into the pay-code list.
                        string strSql = "SELECT DISTINCT PAYCODE FROM P_HTRX WHERE PAYCODE='" + ColumnName + "' ORDER BY PAYCODE";
                        bool bRet = DbConn.OpenTable(strSql, bWithTrans, "PAYCODE_LIST");
                        if (!bRet)
                            return false;
                        if (DbConn.dbDataSet.Tables["PAYCODE_LIST"].Rows.Count > 0)
                        {
                            if (sSameColumn == "")
                                dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                            else
                                dtMailTable.Columns.Add(TableName + "_" + sSameColumn, typeof(string));

                            // Builds a quoted, comma-separated IN list, e.g. "'BASIC','OT'," after
                            // two fields; the last comma is removed before use.
                            sJoinTable += "'" + ColumnName + "',";
                        }
                        else
                        {
                            // If the name is not a pay code in P_HTRX, REPORTCODE_M is checked for
                            // a mapping from this report code to a real pay code.
                            strSql = "select DISTINCT CODE,PAYCODE from REPORTCODE_M where Code='" + ColumnName + "' and PAYCODE IS NOT NULL";
                            bool bRetM = DbConn.OpenTable(strSql, bWithTrans, "PAYCODE_REPORTM");
                            if (!bRetM)
                                return false;
                            DataRow[] drA = DbConn.dbDataSet.Tables["PAYCODE_REPORTM"].Select("CODE='" + ColumnName + "'");
                            string hColName = "";
                            if (drA.Length > 0)
                            {
                                // Only the first mapping row is used; the mapping is kept so that
                                // query rows with that pay code can later be matched back to this
                                // field.
                                mappedPayCodes[ColumnName] = drA[0]["PAYCODE"].ToString().Trim();
                                bool breplace = false;
                                if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName) || dtMailTable.Columns.Contains(TableName + "_" + drA[0]["PAYCODE"].ToString().Trim()))
                                {
                                    breplace = true;
                                }
                                // When the column name is already taken, the new column gets the z
                                // suffix. Both CPF codes map to CPFEMP, whose one row carries the
                                // employee share in AMT_EE and the employer share in AMT_ER. So
                                // EMPLOYEECPF is named CPFEE and EMPLOYERCPF is named CPFER rather
                                // than CPFEMP.
                                if (breplace)
                                {
                                    if ((drA[0]["PAYCODE"].ToString().Trim() == "CPFEMP") && (ColumnName == "EMPLOYEECPF"))
                                        hColName = "CPFEE_" + z.ToString();
                                    else if ((drA[0]["PAYCODE"].ToString().Trim() == "CPFEMP") && (ColumnName == "EMPLOYERCPF"))
                                        hColName = "CPFER_" + z.ToString();
                                    else
                                        hColName = drA[0]["PAYCODE"].ToString().Trim() + "_" + z.ToString();
                                    dtMailTable.Columns.Add(TableName + "_" + hColName, typeof(string));
                                    sJoinTable += "'" + drA[0]["PAYCODE"].ToString().Trim() + "',";
                                }
                                else
                                {
                                    // With no clash the column is named after the mapped pay code,
                                    // e.g. P_HTRX_<paycode>. The CPF columns still check for an
                                    // existing P_HTRX_CPFEE or P_HTRX_CPFER, because both map to
                                    // the same pay code.
                                    if ((drA[0]["PAYCODE"].ToString().Trim() == "CPFEMP") && (ColumnName == "EMPLOYEECPF"))
                                        if (dtMailTable.Columns.Contains("P_HTRX_CPFEE"))
                                            hColName = "CPFEE_" + z.ToString();
                                        else
                                            hColName = "CPFEE";
                                    else if ((drA[0]["PAYCODE"].ToString().Trim() == "CPFEMP") && (ColumnName == "EMPLOYERCPF"))
                                        if (dtMailTable.Columns.Contains("P_HTRX_CPFER"))
                                            hColName = "CPFER_" + z.ToString();
                                        else
                                            hColName = "CPFER";
                                    else
                                        hColName = drA[0]["PAYCODE"].ToString().Trim();
                                    dtMailTable.Columns.Add(TableName + "_" + hColName, typeof(string));
                                    sJoinTable += "'" + drA[0]["PAYCODE"].ToString().Trim() + "',";
                                }
                            }
                            else
                            {
                                // With no pay code and no mapping, the column and IN-list entry
                                // still use the field name, so its column stays empty unless a
                                // query row has that pay code.
                                bool bReplace = false;
                                if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName))
                                    bReplace = true;
                                if (!bReplace)
                                    dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                                else
                                    dtMailTable.Columns.Add(TableName + "_" + ColumnName + "_" + z.ToString().Trim(), typeof(string));
                                sJoinTable += "'" + ColumnName + "',";
                            }
                        }
                    }
                    else
                    {
                        // Other tables follow the same naming rule for clashes: the first use gets
                        // Table_Column and later uses get Table_Column_z.
                        string SameColumn = "";
                        if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName))
                        {
                            SameColumn = ColumnName + "_" + z.ToString();
                        }

                        if (FIELDTYPE == "DATETIME")
                        {
                            if (SameColumn == "")
                                dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                            else
                                dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));

                            colNames += "Convert(varchar(12)," + TableName + "." + ColumnName + ",103) as '" + TableName + "_" + (SameColumn == "" ? ColumnName : SameColumn) + "',";
                        }
                        else
                        {
                            if (FIELDTYPE == "FLOAT")
                            {
                                if (SameColumn == "")
                                    dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                                else
                                    dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));

                                colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + (SameColumn == "" ? ColumnName : SameColumn) + "',";
                            }
                            else if (FIELDTYPE == "VARBINARY")
                            {
                                if (SameColumn == "")
                                    dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                                else
                                    dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));

                                // Query.Decrypt wraps the column in the SQL that reads the stored
                                // value, depending on the session's IsEncrypt flag, so encrypted
                                // fields arrive as text.
                                colNames += Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(TableName + "." + ColumnName, Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " as '" + TableName + "_" + (SameColumn == "" ? ColumnName : SameColumn) + "',";
                            }
                            else
                            {
                                if (SameColumn == "")
                                    dtMailTable.Columns.Add(TableName + "_" + ColumnName, typeof(string));
                                else
                                    dtMailTable.Columns.Add(TableName + "_" + SameColumn, typeof(string));

                                // Desc fields come from a CODE join renamed earlier. With CodeFlag
                                // 2 they are output as "code - description", e.g. "D01 - Finance",
                                // with the code right-trimmed.
                                if (ColumnName == "Desc")
                                {
                                    // A repeated Desc for the same category reads from the
                                    // OLD_-prefixed CODE alias, under the z-suffixed name.
                                    if (SameColumn == "")
                                    {
                                        // 增加支持輸出CODE + DESC
                                        if (rReportWriter["CodeFlag"].ToString() == "2")
                                            colNames += "RTRIM(" + TableName + ".CODE) +' - '+" + TableName + ".[" + ColumnName + "] as '" + TableName + "_" + ColumnName + "',";
                                        else
                                            colNames += TableName + ".[" + ColumnName + "] as '" + TableName + "_" + ColumnName + "',";
                                    }
                                    else
                                    {
                                        // 增加支持輸出CODE + DESC
                                        if (rReportWriter["CodeFlag"].ToString() == "2")
                                            colNames += "RTRIM(OLD_" + TableName + ".CODE) +' - '+ OLD_" + TableName + ".[" + ColumnName + "] as '" + TableName + "_" + SameColumn + "',";
                                        else
                                            colNames += "OLD_" + TableName + ".[" + ColumnName + "] as '" + TableName + "_" + SameColumn + "',";
                                    }
                                }
                                else
                                {
                                    // Plain columns are selected as they are; the alias uses the
                                    // suffixed name when the column name was already taken.
                                    if (SameColumn == "")
                                        colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + ColumnName + "',";
                                    else
                                        colNames += TableName + "." + ColumnName + " as '" + TableName + "_" + SameColumn + "',";
                                }
                            }
                        }
                    }
                }
                //Set to Primary Key
                DataColumn[] pk = new DataColumn[1];
                // DataColumnCollection lookup falls back to a case-insensitive match, so this
                // finds the Employee_EMP_NO column added earlier. Rows.Find later uses this key to
                // merge rows of the same employee.
                pk[0] = dtMailTable.Columns["EMPLOYEE_EMP_NO"];
                dtMailTable.PrimaryKey = pk;
                dtMailTable.Rows.Clear();

                // Removes the trailing comma left by the last SELECT piece and the last IN-list
                // entry.
                if (colNames.Length > 0)
                {
                    colNames = colNames.Substring(0, colNames.Length - 1);
                }
                if (sJoinTable.Length > 0)
                {
                    sJoinTable = sJoinTable.Substring(0, sJoinTable.Length - 1);
                }
                if (sJoinTable.Length > 0)
                {
                    // Only when P_HTRX fields exist, the pay code and both amounts (through
                    // Decrypt) are added. DISTINCT then gives one row per employee and pay code,
                    // not one per employee.
                    colNames += " ,P_HTRX.PAYCODE P_HTRX_PAYCODE," + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(@"P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AMT_EE, " + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(@"P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AMT_ER";
                }
                colNames += " from EMPLOYEE";
                // Period must start with a four-digit year and a two-digit month; otherwise
                // Substring or int.Parse throws before any employee query runs.
                DateTime dtCurrStart = new DateTime(int.Parse(itemReportWriter.Period.Substring(0, 4)), int.Parse(itemReportWriter.Period.Substring(4, 2)), 1);
                dtCurrStart.AddMonths(1);
                // Single quotes are doubled because both periods are put inside quoted SQL
                // literals.
                string sPeriodLiteral = itemReportWriter.Period.Replace("'", "''");
                string sLoginPeriodLiteral = (LoginSession.Period ?? "").Replace("'", "''");
                if (sJoinTable.Length > 0)
                {
                    // P_HTRX rows are joined only for the listed pay codes of exactly this period,
                    // so an employee with none of them still appears with null pay-code values.
                    colNames += " left join P_HTRX on  EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE in (" + sJoinTable + ") and P_HTRX.PERIOD='" + sPeriodLiteral + "' ";

                    // The IN-list entries start with a quote, so "'BONU" matches any pay code
                    // starting with BONU. Example: "'BASIC','BONUS'" admits cycles B, E and S; a
                    // list without such a code admits only cycle E.
                    if (sJoinTable.Contains("'BONU"))
                        colNames += " and P_HTRX.CYCLE IN ('B','E','S') ";
                    else
                        colNames += " and P_HTRX.CYCLE='E' ";

                    // EMP_PROS rows are numbered per employee by CAREERID descending; the later
                    // Row#='1' filter keeps only the highest CAREERID. With pay codes, EMPSERV
                    // must match the period exactly.
                    colNames += "left join (SELECT ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY CAREERID DESC ) AS Row# ,* FROM EMP_PROS ) AS EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO left join EMPMISC on EMPMISC.EMP_NO=EMPLOYEE.EMP_NO left join EMPSERV on EMPSERV.EMP_NO=EMPLOYEE.EMP_NO left join FAMILY on FAMILY.EMP_NO=EMPLOYEE.EMP_NO left join EMP_ALW on EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO left join EMPLOYMT on EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO " + fjoin + " where EMPSERV.PERIOD='" + sPeriodLiteral + "' ";
                }
                else
                {
                    colNames += " left join (SELECT ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY CAREERID DESC ) AS Row# ,* FROM EMP_PROS ) AS EMP_PROS on EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO left join EMPMISC on EMPMISC.EMP_NO=EMPLOYEE.EMP_NO  left join EMPSERV on EMPSERV.EMP_NO=EMPLOYEE.EMP_NO left join FAMILY on FAMILY.EMP_NO=EMPLOYEE.EMP_NO left join EMP_ALW on EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO left join EMPLOYMT on EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO " + fjoin + "  where ((  EMPSERV.PERIOD>='" + sPeriodLiteral + "' ";
                }
                // The brackets differ between the two forms. With pay codes the filter is
                // PERIOD='p' AND (termination test OR resign test). Without pay codes it is
                // ((PERIOD>='p' AND termination test) OR resign test). In both, the ")" added in
                // the final filter step closes the group left open here.
                if (sJoinTable.Length > 0)
                    colNames += " AND (EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + sLoginPeriodLiteral + "'+'01',103) ";
                else
                    colNames += " AND (EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + sLoginPeriodLiteral + "'+'01',103)) )";

                // With IncludeResign "1", employees with status RE or TD and a termination date in
                // or after the period's year are also kept, even when the termination test fails.
                if (itemReportWriter.IncludeResign == "1")
                    colNames += "OR ( EMPLOYEE.TERMINATION_STATUS IN( 'RE','TD')  AND EMPLOYEE.TERMINATION_DATE IS NOT NULL  AND YEAR(TERMINATION_DATE) >= '" + itemReportWriter.Period.ToString().Substring(0, 4) + "')";
                // Final filters: non-blank EMP_NO, the latest EMP_PROS row, the wage filter from
                // ReportEngine.HideWage, xQuery and uQuery appended as given, and, when sEmpCode
                // is set, an IN list of codes. Rows are ordered by EMP_NO.
                colNames += ") AND EMPLOYEE.EMP_NO<>'' AND EMP_PROS.Row#='1' " + ReportEngine.HideWage() + xQuery + uQuery + (sEmpCode.Length > 0 ? " and EMPLOYEE.EMP_NO in ('" + QuoteCodeList(sEmpCode) + "')" : "") + " ORDER BY EMPLOYEE.EMP_NO";
                // A failed query returns false; an empty result returns false later, so callers
                // cannot tell the two apart from the result.
                bOk = DbConn.OpenTable(colNames, bWithTrans, "QueryTemp");
                if (!bOk)
                    return false;
                if (DbConn.dbDataSet.Tables["QueryTemp"].Rows.Count > 0)
                {
                    // Folds the query rows into the mail table. The first row of an employee
                    // creates the table row; each later row with the same EMP_NO only adds its
                    // pay-code amount.
                    for (int y = 0; y < DbConn.dbDataSet.Tables["QueryTemp"].Rows.Count; y++)
                    {
                        DataRow rMailMerge = DbConn.dbDataSet.Tables["QueryTemp"].Rows[y];
                        string sEmpNo = rMailMerge["EMPLOYEE_EMP_NO"].ToString().Trim();
                        object[] obj = new object[] { sEmpNo };
                        // Rows.Find uses the primary key set above. A hit means this employee
                        // already has a row, and only the amounts of this row's pay code are
                        // copied in.
                        DataRow rMailTable = dtMailTable.Rows.Find(obj);
                        if (rMailTable != null)
                        {
                            // P_HTRX_PAYCODE exists only when the query joined P_HTRX. Without it,
                            // later rows for an already-added employee are ignored, so the first
                            // row's values win.
                            if (DbConn.dbDataSet.Tables["QueryTemp"].Columns.Contains("P_HTRX_PAYCODE"))
                            {
                                // SDF is filled from the employer amount AMT_ER.
                                if (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == "SDF")
                                {
                                    rMailTable["P_HTRX_SDF"] = rMailMerge["AMT_ER"].ToString();
                                    // Copies of a pay-code column carry a numeric suffix, so
                                    // suffixes 0 up to the column count minus one are probed, and
                                    // each existing copy gets the same amount.
                                    for (int col = 0; col < dtMailTable.Columns.Count; col++)
                                    {
                                        if (dtMailTable.Columns.Contains("P_HTRX_SDF_" + col.ToString()))
                                            rMailTable["P_HTRX_SDF_" + col.ToString()] = rMailMerge["AMT_ER"].ToString();
                                    }
                                }
                                else if (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == "CPFEMP")
                                {
                                    // One CPFEMP row fills both CPF columns: CPFEE from AMT_EE and
                                    // CPFER from AMT_ER, plus any suffixed copies.
                                    rMailTable["P_HTRX_CPFEE"] = rMailMerge["AMT_EE"].ToString();
                                    rMailTable["P_HTRX_CPFER"] = rMailMerge["AMT_ER"].ToString();
                                    for (int col = 0; col < dtMailTable.Columns.Count; col++)
                                    {
                                        if (dtMailTable.Columns.Contains("P_HTRX_CPFEE_" + col.ToString()))
                                            rMailTable["P_HTRX_CPFEE_" + col.ToString()] = rMailMerge["AMT_EE"].ToString();
                                        if (dtMailTable.Columns.Contains("P_HTRX_CPFER_" + col.ToString()))
                                            rMailTable["P_HTRX_CPFER_" + col.ToString()] = rMailMerge["AMT_ER"].ToString();
                                    }
                                }
                                else
                                {
                                    // Any other pay code fills P_HTRX_<paycode> from AMT_EE. The
                                    // column must exist: it is created for direct pay codes and
                                    // for mapped ones without a clash.
                                    rMailTable["P_HTRX_" + rMailMerge["P_HTRX_PAYCODE"].ToString().Trim()] = rMailMerge["AMT_EE"].ToString();
                                    for (int col = 0; col < dtMailTable.Columns.Count; col++)
                                    {
                                        if (dtMailTable.Columns.Contains("P_HTRX_" + rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() + "_" + col.ToString()))
                                            rMailTable["P_HTRX_" + rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() + "_" + col.ToString()] = rMailMerge["AMT_EE"].ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Creates the employee's row by walking the field rows again. It reads
                            // the TableName and ColumnName as rewritten in the first pass, so
                            // coded fields now point to <category>_Desc.
                            DataRow rNewRow = dtMailTable.NewRow();
                            // Tracks the Table_Column keys already seen in this row, so a repeated
                            // field is written to its z-suffixed column, as in the first pass.
                            System.Collections.Generic.List<string> addedColumns2 = new System.Collections.Generic.List<string>();
                            for (int z = 0; z < DbConn.dbDataSet.Tables["MAILTEMP"].Rows.Count; z++)
                            {
                                DataRow rReport = DbConn.dbDataSet.Tables["MAILTEMP"].Rows[z];
                                string TableName = rReport["TableName"].ToString().Trim();
                                string ColumnName = rReport["ColumnName"].ToString().Trim();
                                string ColumnDescr = rReport["ColumnDescr"].ToString().Trim();
                                ColumnName = ColumnName.Replace("[", "").Replace("]", "");


                                rNewRow["EMPLOYEE_EMP_NO"] = rMailMerge["EMPLOYEE_EMP_NO"].ToString().Trim();
                                if (TableName != "P_HTRX")
                                {
                                    // Every numbered EMP_NO column found by probing suffixes gets
                                    // the value of the Table_EMP_NO column from the query row.
                                    if (ColumnName == "EMP_NO")
                                    {
                                        for (int col = 0; col < dtMailTable.Columns.Count; col++)
                                        {
                                            if (dtMailTable.Columns.Contains(TableName + "_" + ColumnName + col.ToString()))
                                            {
                                                rNewRow[TableName + "_" + ColumnName + col.ToString()] = rMailMerge[TableName + "_" + ColumnName].ToString().Trim();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (ColumnDescr.Contains("OLD_")) // 兼容兩種code輸出方式:CODE列/CODE&DESC列, 兩個都有OLD_.
                                        {
                                            if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()))
                                                rNewRow[TableName + "_" + ColumnName + "_" + z.ToString()] = rMailMerge[TableName + "_" + ColumnName + "_" + z.ToString()].ToString().Trim();
                                            else
                                                rNewRow[TableName + "_" + ColumnName] = rMailMerge[TableName + "_" + ColumnName].ToString().Trim();

                                        }
                                        else
                                        {
                                            // A field met for the second time in this row reads
                                            // and writes the Table_Column_z name, the same suffix
                                            // the first pass gave its column and alias.
                                            if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()))
                                                rNewRow[TableName + "_" + ColumnName + "_" + z.ToString()] = rMailMerge[TableName + "_" + ColumnName + "_" + z.ToString()].ToString().Trim();
                                            else
                                                rNewRow[TableName + "_" + ColumnName] = rMailMerge[TableName + "_" + ColumnName].ToString().Trim();
                                        }

                                    }
                                }
                                else
                                {

                                    // Repeats the first pass's renaming so the P_HTRX names match
                                    // the columns it created.
                                    if (ColumnName.ToString().Trim() == "HOURLYRATE")
                                        ColumnName = "HOURLY_RATE";
                                    else if (ColumnName.ToString().Trim() == "DAILYRATE")
                                        ColumnName = "DAILY_RATE";
                                    // The first query row of an employee carries one pay code.
                                    // Only the P_HTRX field matching that pay code gets a value
                                    // here; the employee's other pay codes arrive through the
                                    // Rows.Find branch.
                                    if (TableName == "P_HTRX" && ColumnName == "EMPLOYEECPF" && (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == "CPFEMP"))
                                    {

                                        if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()) && ColumnName != "EMP_NO")
                                            rNewRow["P_HTRX_CPFEE_" + z.ToString()] = rMailMerge["AMT_EE"].ToString();
                                        else
                                            rNewRow["P_HTRX_CPFEE"] = rMailMerge["AMT_EE"].ToString();
                                    }
                                    else if (TableName == "P_HTRX" && ColumnName == "EMPLOYERCPF" && (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == "CPFEMP"))
                                    {
                                        if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()) && ColumnName != "EMP_NO")
                                            rNewRow["P_HTRX_CPFER_" + z.ToString()] = rMailMerge["AMT_ER"].ToString();
                                        else
                                            rNewRow["P_HTRX_CPFER"] = rMailMerge["AMT_ER"].ToString();
                                    }
                                    else if (TableName == "P_HTRX" && ColumnName == "SDF" && (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == "SDF"))
                                    {
                                        // SDF takes the employer amount AMT_ER, like in the
                                        // Rows.Find branch.
                                        if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()) && ColumnName != "EMP_NO")
                                            rNewRow[TableName + "_" + ColumnName + "_" + z.ToString()] = rMailMerge["AMT_ER"].ToString();
                                        else
                                            rNewRow[TableName + "_" + ColumnName] = rMailMerge["AMT_ER"].ToString();
                                    }
                                    else if (TableName == "P_HTRX" && (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == ColumnName.ToString().Trim()))
                                    {
                                        // A field named exactly as the row's pay code takes AMT_EE
                                        // into its own or z-suffixed column.
                                        if (addedColumns2.Contains(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim()) && ColumnName != "EMP_NO")
                                            rNewRow[TableName + "_" + ColumnName + "_" + z.ToString()] = rMailMerge["AMT_EE"].ToString();
                                        else
                                            rNewRow[TableName + "_" + ColumnName] = rMailMerge["AMT_EE"].ToString();
                                    }
                                    else if (TableName == "P_HTRX" && mappedPayCodes.ContainsKey(ColumnName) && (rMailMerge["P_HTRX_PAYCODE"].ToString().Trim() == mappedPayCodes[ColumnName]))
                                    {
                                        // For a mapped field, the column name is built from the
                                        // pay code, not from the field name. So the suffixed form
                                        // is chosen by testing whether that column exists, not by
                                        // using addedColumns2.
                                        if (dtMailTable.Columns.Contains(TableName + "_" + mappedPayCodes[ColumnName] + "_" + z.ToString()))
                                            rNewRow[TableName + "_" + mappedPayCodes[ColumnName] + "_" + z.ToString()] = rMailMerge["AMT_EE"].ToString();
                                        else
                                            rNewRow[TableName + "_" + mappedPayCodes[ColumnName]] = rMailMerge["AMT_EE"].ToString();
                                    }
                                }
                                // The key is recorded after the value is written, so the first
                                // occurrence of a field uses the plain name and only later ones
                                // use the suffix.
                                addedColumns2.Add(TableName.ToString().Trim() + "_" + ColumnName.ToString().Trim());
                            }
                            // The new row carries the key, so later query rows for this employee
                            // are found by Rows.Find.
                            dtMailTable.Rows.Add(rNewRow);
                        }
                    }
                }
                else
                {
                    // No matching employees counts as failure, even though the table was created
                    // and added.
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects codes already joined as A','B','C (the caller wraps the result in outer quotes).
        /// It splits on the "','" separator, doubles any quote left inside a code, and joins again.
        /// Example: "E01','O'NEIL" becomes "E01','O''NEIL". The caller only calls it when the text
        /// is not empty.
        /// </summary>
        private static string QuoteCodeList(string sCodes)
        {
            string[] parts = sCodes.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Replace("'", "''");
            return string.Join("','", parts);
        }

        /// <summary>
        /// Get Employee eMail Address
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public string GetEmailAddress(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // Returns the trimmed EMAIL_AC_NO of the first matching employee; a failed query or no
            // match both give "". A null sEmpNo is treated as an empty code.
            string strSql = "select EMP_NO,EMAIL_AC_NO as Email from Employee where EMP_NO='" + (sEmpNo ?? "").Replace("'", "''") + "'";
            bool bRet = DbConn.OpenTable(strSql, bWithTrans, "EmailTemp");
            if (!bRet)
                return "";
            else if (DbConn.dbDataSet.Tables["EmailTemp"].Rows.Count > 0)
            {
                DataRow rMailAdd = DbConn.dbDataSet.Tables["EmailTemp"].Rows[0];
                return rMailAdd["Email"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Send E-Mail By Using Smtp Server
        /// </summary>
        /// <param name="sSmtpServer"></param>
        /// <param name="sFrom"></param>
        /// <param name="sTo"></param>
        /// <param name="sSubject"></param>
        /// <param name="sBody"></param>
        /// <param name="sAttachment"></param>
        /// <returns></returns>
        public bool SendMailBySmtp(string sSmtpServer,
                                            string sFrom,
                                            string sTo,
                                            string sSubject,
                                            string sBody,
                                            string sAttachment)
        {
            // Sends one HTML message with UTF-8 body from sFrom to sTo through the given server on
            // port 25, with the file at sAttachment attached. Any exception, such as a bad
            // address, a missing file or a refused connection, is caught and returns false. ErrMsg
            // is not set.
            System.Net.Mail.Attachment data = null;

            try
            {
                System.Net.Mail.MailMessage mailMessage = new System.Net.Mail.MailMessage();
                // add attachment


                mailMessage = new System.Net.Mail.MailMessage(sFrom, sTo);
                mailMessage.Subject = sSubject;
                mailMessage.Body = sBody;

                mailMessage.BodyEncoding = System.Text.Encoding.UTF8;

                mailMessage.IsBodyHtml = true;
                // A path is required. The attachment is built from the file at this path, and a
                // path that cannot be read ends in the catch block with false.
                data = new System.Net.Mail.Attachment(sAttachment);
                mailMessage.Attachments.Add(data);

                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(sSmtpServer, 25);
                client.Send(mailMessage);
                // Disposing the attachment releases the file it was read from, on success here and
                // on failure in the catch block.
                data.Dispose();
                GC.Collect();
                return true;
            }
            catch (Exception expMail)
            {
                if (data != null)
                    data.Dispose();
                GC.Collect();
                return false;
            }
        }
        /// <summary>
        /// Takes the first six characters of a yyyyMM period and returns the first day as
        /// yyyy-MM-dd, e.g. "202402" gives "2024-02-01". A shorter or non-numeric period throws.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sDate = string.Empty;
            // A month outside 1 to 12 matches no case and leaves no suffix, so "202413" returns
            // just "2024".
            switch (iMonth)
            {
                case 1:
                    sDate = "-01-01";
                    break;
                case 2:
                    {
                        sDate = "-02-01";
                        break;
                    }
                case 3:
                    {
                        sDate = "-03-01";
                        break;
                    }
                case 4:
                    {
                        sDate = "-04-01";
                        break;
                    }
                case 5:
                    {
                        sDate = "-05-01";
                        break;
                    }
                case 6:
                    {
                        sDate = "-06-01";
                        break;
                    }
                case 7:
                    {
                        sDate = "-07-01";
                        break;
                    }
                case 8:
                    {
                        sDate = "-08-01";
                        break;
                    }
                case 9:
                    {
                        sDate = "-09-01";
                        break;
                    }
                case 10:
                    {
                        sDate = "-10-01";
                        break;
                    }
                case 11:
                    {
                        sDate = "-11-01";
                        break;
                    }
                case 12:
                    {
                        sDate = "-12-01";
                        break;
                    }
            }
            return iYear.ToString() + sDate;
        }
        /// <summary>
        /// Returns the last day of the period's month as yyyy-MM-dd, e.g. "202404" gives
        /// "2024-04-30". The same input rules apply as for the begin date, including the year-only
        /// result for a month outside 1 to 12.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sDate = string.Empty;
            switch (iMonth)
            {
                case 1:
                    sDate = "-01-31";
                    break;
                case 2:
                    // February depends on DateTime.IsLeapYear: "202402" gives "2024-02-29" and
                    // "202302" gives "2023-02-28".
                    if (DateTime.IsLeapYear(iYear))
                        sDate = "-02-29";
                    else
                        sDate = "-02-28";
                    break;
                case 3:
                    {
                        sDate = "-03-31";
                        break;
                    }
                case 4:
                    {
                        sDate = "-04-30";
                        break;
                    }
                case 5:
                    {
                        sDate = "-05-31";
                        break;
                    }
                case 6:
                    {
                        sDate = "-06-30";
                        break;
                    }
                case 7:
                    {
                        sDate = "-07-31";
                        break;
                    }
                case 8:
                    {
                        sDate = "-08-31";
                        break;
                    }
                case 9:
                    {
                        sDate = "-09-30";
                        break;
                    }
                case 10:
                    {
                        sDate = "-10-31";
                        break;
                    }
                case 11:
                    {
                        sDate = "-11-30";
                        break;
                    }
                case 12:
                    {
                        sDate = "-12-31";
                        break;
                    }
            }
            return iYear.ToString() + sDate;
        }
        /// <summary>
        /// Delete the e-documents of a mail merge; optionally also delete the linked CFG_DOC records
        /// and return their file names
        /// </summary>
        /// <param name="db"></param>
        /// <param name="MailMergeName"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<string> DeleteEdocumentByMailMerge(ref DbConnect db,string MailMergeName, bool IsUseCfgDoc = false)
        {
            // Deletes a mail merge's EDOCUMENT rows. With IsUseCfgDoc it first deletes the CFG_DOC
            // rows they point to and collects those rows' FILE values. The method removes only
            // database rows and returns the names of the files that were linked. Failures do not
            // stop it: each one copies db.ErrMsg into ErrMsg and the next step still runs. ErrMsg
            // is not cleared first, so a message from an earlier call stays unless a new failure
            // overwrites it.
            System.Collections.Generic.List<string> filelistToBeDel = new System.Collections.Generic.List<string>();

            DataTable dtTempExsitingFile = new DataTable();
            string sqlcommand = string.Empty;
            System.Collections.Generic.Dictionary<string, object> paramsDict = new System.Collections.Generic.Dictionary<string, object>();
            if (IsUseCfgDoc)
            {
                // Only EDOCUMENT rows with a non-zero FK_CFG_DOC are read; a null key is turned
                // into 0 and excluded.
                sqlcommand = "SELECT ISNULL(FK_CFG_DOC,0)FK_CFG_DOC " +
                    " FROM EDOCUMENT WHERE MAILMERGE =@MAILMERGE AND ISNULL(FK_CFG_DOC,0) !=0";
                paramsDict.Add("MAILMERGE", MailMergeName);

                // If the read fails, the error is kept and the empty table skips the CFG_DOC step,
                // but the EDOCUMENT delete below still runs.
                if (!db.FillTable(sqlcommand, true, ref dtTempExsitingFile, paramsDict))
                {
                    this.sErrMsg = db.ErrMsg;                    
                }
                if (dtTempExsitingFile != null && dtTempExsitingFile.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTempExsitingFile.Rows)
                    {
                        string tmpEdocFileNameTobeDeleted = string.Empty;
                        // OUTPUT deleted.[FILE] returns the file name of the row being deleted, so
                        // ExecuteScalar gets the name in the same statement that removes the row.
                        sqlcommand = "DELETE FROM CFG_DOC OUTPUT deleted.[FILE] WHERE ID =@ID";
                        paramsDict = new System.Collections.Generic.Dictionary<string, object>();
                        paramsDict.Add("ID", Convert.ToInt32(dr["FK_CFG_DOC"]));
                        if (!db.ExecuteScalar(sqlcommand, true, ref tmpEdocFileNameTobeDeleted, paramsDict))
                        {
                            this.sErrMsg = db.ErrMsg;                            
                        }

                        // Blank names are not added, so the list holds only non-blank, trimmed
                        // file names, one per CFG_DOC row deleted.
                        if (tmpEdocFileNameTobeDeleted.Trim() != string.Empty)
                            filelistToBeDel.Add(tmpEdocFileNameTobeDeleted.Trim());                        
                    }
                }
            }
            
            // EDOCUMENT rows are deleted only after the CFG_DOC step, because that step reads its
            // keys from these rows.
            sqlcommand = "DELETE FROM EDOCUMENT WHERE MAILMERGE =@MAILMERGE";
            paramsDict = new System.Collections.Generic.Dictionary<string, object>();
            paramsDict.Add("MAILMERGE", MailMergeName);
            
            if (!db.ExecuteNonQuery(sqlcommand, true, paramsDict))
            {
                this.sErrMsg = db.ErrMsg;
            }
            // The list is empty when IsUseCfgDoc is false or no linked CFG_DOC row gave a file
            // name.
            return filelistToBeDel;
        }
    }
}
