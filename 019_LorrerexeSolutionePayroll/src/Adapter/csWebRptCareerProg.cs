/*
 * Builds the data for an employee career-history report (salary and posting changes per employee)
 * and renders it into an Excel workbook with FlexCel. LoadData reads checkbox grids and range
 * dropdowns and composes SQL by string concatenation. It fills named tables into the DataSet of
 * the passed DbConnect, trims them and returns that DataSet, which CreateReport runs through a
 * FlexCel template. LoadCarrer and LoadCareer build a smaller table set from plain string
 * selections; GetFieldName must set CAT and CAT2 before their queries read them, and AddChecking
 * and GetTopGBQuery supply shared SQL fragments. The other helpers fill the pick lists, GetSqlIn
 * turns a dropdown range into an IN list, and every query depends on the login period and options
 * held in the ASP.NET session.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter {
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using System;
    using System.Data;
    using System.Web.UI.WebControls;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll;

    /// <summary>
    /// Holds no data between calls except CAT, CAT2 and the error message, so one instance can
    /// serve several report runs as long as GetFieldName runs before each query that reads CAT and
    /// CAT2.
    /// </summary>
    public class csWebRptCareerProg
    {
        private string Field = string.Empty;
        /// <summary>
        /// CODE-table category for the first grouping level, set by GetFieldName from the Group1
        /// label and read while LoadCarrer and LoadCareer build their GB1 lookups; it is reset to
        /// empty on every GetFieldName call.
        /// </summary>
        private string CAT = string.Empty;
        private string Field2 = string.Empty;
        /// <summary>
        /// CODE-table category for the second grouping level, filled the same way as CAT from the
        /// Group2 label and read when the GB2 lookup is built.
        /// </summary>
        private string CAT2 = string.Empty;
        /// <summary>
        /// Backing store for ErrMsg; LoadCarrer and LoadCareer copy the connection's message here
        /// just before they return null.
        /// </summary>
        private string sErrMsg = string.Empty;

        /// <summary>
        /// Callers read this after a null result from LoadCarrer or LoadCareer; LoadData and
        /// CreateReport leave it untouched.
        /// </summary>
        public string ErrMsg
        {
            set => this.sErrMsg = value;
            get => this.sErrMsg;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil and stays one literal. A null input gives null, and string
        /// concatenation in the callers then inserts nothing between the quotes.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps each dot-separated part of a name in square brackets so it can be placed in ORDER
        /// BY or a column position, e.g. "dbo.EMP_NAME" becomes "[dbo].[EMP_NAME]". The name must
        /// not be null, because Trim is called on it directly.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Splitting on the dot first keeps a schema-qualified name as separate bracketed parts
            // instead of one bracketed name that contains a dot.
            string[] parts = name.Trim().Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // A closing bracket inside a part is doubled, so "a]b" becomes "[a]]b]" and the
                // part cannot end the quoted name early; an empty part becomes "[]".
                parts[i] = "[" + parts[i].Trim().Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Builds five queries (group headers, employee rows, career rows, company header, user
        /// id), fills them into dbConn.dbDataSet under fixed table names, trims text columns and
        /// returns that DataSet. It returns null only when the career query fails to open. Grids
        /// may be null, in which case only the dropdown ranges filter; the dropdowns must not be
        /// null, because their selected values and items are read without checks.
        /// </summary>
        public DataSet LoadData(ref DbConnect dbConn, GridView GridViewEmployee, GridView GridViewProgCode, GridView GridViewCost, 
                               GridView GridViewDept, DropDownList DDLEmpFrom, DropDownList DDLEmpTo, DropDownList DDLCodeFrom, 
                               DropDownList DDLCodeTo, DropDownList DDLDeptFrom, DropDownList DDLDeptTo, DropDownList DDLGroup1, 
                               DropDownList DDLGroup2, DropDownList DDLGroup3, DropDownList DDLPrintBy, string WebDateTo, string WebDateFrom)
        {
            // Both values come from the EPayrollToken stored in session, which must be present or
            // the cast and member access throw; the hide-wage code decides extra WHERE text here
            // and the salary masking in the career query.
            string hideWageOpt = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string UQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string strHideWageOption = "";
            // "Y" adds a condition that the base WHERE already implies, so it keeps the same rows;
            // the salary masking for "Y" happens in the CASE columns of the career query. "Q"
            // excludes every employee returned by the session's own query text, and "N" or any
            // other value adds nothing.
            switch (hideWageOpt) {                 
                case "Y": 
                    strHideWageOption += " and EMPLOYEE.EMP_NO is not null ";
                    break;
                case "Q":
                    strHideWageOption = strHideWageOption + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + UQUERY + ") ";
                    break;
                case "N":
                    break;
            }
            // The empty-ish defaults matter because these strings are later concatenated
            // unconditionally into subqueries; a blank fragment simply contributes no condition.
            string EmpSearch = " ", ProSearch = " ", DeptSearch = "  ";
            ReportFlexAdapter adapter = new ReportFlexAdapter();
            string empNolist = "";
            string careerLIst = "";
            string costCodelist = "",deptList = "";
            bool selected = false;
            selected = false;
            int count = 0;
            count = 0;

            // Each checked row adds its trimmed, quote-escaped employee number to a comma list,
            // e.g. checking E001 and E002 gives "'E001' , 'E002'". A null grid, or a grid with
            // nothing checked, leaves the list empty so no IN clause is produced.
            if (GridViewEmployee != null)
            {
                foreach (GridViewRow row in GridViewEmployee.Rows)
                {
                    count++;

                    selected = ((CheckBox)row.FindControl("chkSelectedEmp")).Checked;

                    if (selected == true)
                    {
                        // The first selected value is written without a leading separator, and
                        // later ones get " , " in front, so the list never starts or ends with a
                        // comma.
                        if (empNolist == "")
                        {
                            empNolist = empNolist + "'" + SqlEscape(((Label)row.FindControl("lblEmpNo")).Text.ToString().TrimEnd()) + "'";
                        }
                        else
                        {
                            empNolist = empNolist + " , '" + SqlEscape(((Label)row.FindControl("lblEmpNo")).Text.ToString().TrimEnd()) + "'";
                        }
                    }
                }
            }

            // Only a non-empty list becomes an IN clause; an empty IN () would be invalid SQL, so
            // no selection means the employee range below is the only employee filter.
            if (empNolist != "")
            {
                empNolist = " and Employee.EMP_NO in ( " + empNolist + " ) ";
            }

            selected = false;
            count = 0;

            // Same collection as for employees, but for program codes taken from the code grid;
            // the resulting IN clause targets EMP_PROS.Code.
            if (GridViewProgCode != null)
            {
                foreach (GridViewRow row in GridViewProgCode.Rows)
                {
                    count++;

                    selected = ((CheckBox)row.FindControl("chkCode")).Checked;

                    if (selected == true)
                    {
                        if (careerLIst == "")
                        {
                            careerLIst = careerLIst + "'" + SqlEscape(((Label)row.FindControl("lblProgCode")).Text.ToString().TrimEnd()) + "'";
                        }
                        else
                        {
                            careerLIst = careerLIst + " , '" + SqlEscape(((Label)row.FindControl("lblProgCode")).Text.ToString().TrimEnd()) + "'";
                        }
                    }
                }
            }

            // The IN clause is qualified with EMP_PROS so it can be used inside the correlated
            // subqueries and the career query, both of which read EMP_PROS.
            if (careerLIst != "")
            {
                careerLIst = " and EMP_PROS.Code in ( " + careerLIst + " ) ";
            }

            selected = false;
            count = 0;

            // Collects checked cost-centre codes the same way; the raw comma list is kept until
            // both WHERE forms below are built from it.
            if (GridViewCost != null)
            {
                foreach (GridViewRow row in GridViewCost.Rows)
                {
                    count++;

                    selected = ((CheckBox)row.FindControl("chkCodeCost")).Checked;

                    if (selected == true)
                    {
                        if (costCodelist == "")
                        {
                            costCodelist = costCodelist + "'" + SqlEscape(((Label)row.FindControl("LblCostCode")).Text.ToString().TrimEnd()) + "'";
                        }
                        else
                        {
                            costCodelist = costCodelist + " , '" + SqlEscape(((Label)row.FindControl("LblCostCode")).Text.ToString().TrimEnd()) + "'";
                        }
                    }

                }
            }

            string costCodelist1 = "";

            // Two forms are needed: costCodelist1 filters EMP_PROS rows inside the per-employee
            // subqueries, while costCodelist filters the CostCode alias of the wrapped employee
            // query. costCodelist1 must be built first, because the next statement overwrites the
            // raw list.
            if (costCodelist != "")
            {
                costCodelist1 = " and EMP_PROS.COST_CENTRE in ( " + costCodelist + " ) ";
                costCodelist = " and CostCode in ( " + costCodelist + " ) ";
            }

            selected = false;
            count = 0;

            // Collects checked department codes; like the cost list, the raw list later feeds both
            // an EMP_PROS form and an outer-alias form.
            if (GridViewDept != null)
            {
                foreach (GridViewRow row in GridViewDept.Rows)
                {
                    count++;

                    selected = ((CheckBox)row.FindControl("chkCodeDept")).Checked;

                    if (selected == true)
                    {
                        if (deptList == "")
                        {
                            deptList = deptList + "'" + SqlEscape(((Label)row.FindControl("LblDeptCode")).Text.ToString().TrimEnd()) + "'";
                        }
                        else
                        {
                            deptList = deptList + " , '" + SqlEscape(((Label)row.FindControl("LblDeptCode")).Text.ToString().TrimEnd()) + "'";
                        }
                    }

                }
            }

            // DeptSearch filters EMP_PROS.Department inside subqueries and deptList filters the
            // DeptCode alias of the wrapped employee query; again the subquery form is taken from
            // the raw list before it is replaced.
            if (deptList != "")
            {
                DeptSearch = " and EMP_PROS.Department in ( " + deptList + " ) ";
                deptList = " and DeptCode in ( " + deptList + " ) ";
            }

            // The From/To dropdown range is always added, even when a grid selection exists, so a
            // checked employee outside the range is still excluded. With From "E001" and To
            // "E100", empNolist ends with " and EMP_NO between 'E001' and 'E100' ".
            empNolist = empNolist + " and EMP_NO between '" + SqlEscape(DDLEmpFrom.SelectedValue) + "' and '" + SqlEscape(DDLEmpTo.SelectedValue) + "' ";
            // EmpSearch repeats the range against EMP_PROS.EMP_NO, so inside each correlated
            // subquery the employee filters apply to the career rows being ranked.
            EmpSearch = empNolist + " and EMP_PROS.EMP_NO between '" + SqlEscape(DDLEmpFrom.SelectedValue) + "' and '" + SqlEscape(DDLEmpTo.SelectedValue) + "' ";
            // ProSearch limits the ranked career rows to the checked program codes and the program
            // code range, so a group column is taken only from rows with a wanted program code.
            ProSearch = careerLIst + " and EMP_PROS.CODE between '" + SqlEscape(DDLCodeFrom.SelectedValue) + "' and '" + SqlEscape(DDLCodeTo.SelectedValue) + "' ";
            // DeptSearch starts as a blank or the checked-department IN clause and then gets the
            // department range, giving the department filter used inside subqueries.
            DeptSearch = DeptSearch + " and EMP_PROS.Department between '" + SqlEscape(DDLDeptFrom.SelectedValue) + "' and '" + SqlEscape(DDLDeptTo.SelectedValue) + "' ";
            // careerLIst becomes the program filter for the career query: the checked-code IN
            // clause (if any) plus a range on Code.
            careerLIst = careerLIst + " and Code between '" + SqlEscape(DDLCodeFrom.SelectedValue) + "' and '" + SqlEscape(DDLCodeTo.SelectedValue) + "' ";
            // deptList becomes the outer filter on the DeptCode alias of the employee query: the
            // checked-department IN clause (if any) plus the department range.
            deptList = deptList + " and DeptCode between '" + SqlEscape(DDLDeptFrom.SelectedValue) + "' and '" + SqlEscape(DDLDeptTo.SelectedValue) + "' ";

            string logperiod = "200912";
            // The login period replaces the initial value before any use; it is matched against
            // PGRP_TRX.PERIOD to get each pay group's start and end dates, and its first four
            // characters are later treated as the year.
            logperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();


            // TGField and TGField2 hold the first grouping level for the group query and the
            // employee query; TGField3 and TGField4 hold the second level. Each first-level string
            // ends with "+ " so that its last expression joins with the first expression of the
            // second-level string.
            string TGField = "";
            string TGField2 = "";
            string TGField4 = "";

            // The Group1 label picks which EMP_PROS column groups the report; any label not listed
            // falls to the blank columns in the final else.
            if (DDLGroup1.SelectedItem.Text == "DEPARTMENT")
            {
                // Each subquery takes the latest EMP_PROS row, by PAY_EFFECTIVE_DATE, that is
                // effective by the end date of the login period for the employee's pay group and
                // that passes the employee, department, program and cost filters. When no row
                // passes, the value is null, and the CodeID1 check in the group query then drops
                // that employee.
                TGField = " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as CodeID1, "
                        + " (Select [DESC] from CODE where CATEGORY='DEP' and Code =  " + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc1, "
                        + " 'Department : ' + Isnull((Select [DESC] from CODE where CATEGORY='DEP' and Code =  " + @" (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName1, "
                        + @" Isnull((Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP  ) order by PAY_EFFECTIVE_DATE Desc),space(0)) + ";

                // TGField2 repeats the same department value for the employee query under
                // EmpCodeID1 and EmpCodeDesc1, so employee rows carry the same code as the group
                // rows they belong to; the trailing expression starts the KeyFldChild
                // concatenation.
                TGField2 = " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID1, "
                           + " (Select [DESC] from CODE where CATEGORY='DEP' and Code =   " + @" (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc1, "
                           + " Isnull((Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) +  ";
            }
            else if (DDLGroup1.SelectedItem.Text == "COST CENTRE")
            {
                // Same pattern as the department branch, with COST_CENTRE as the column and CST as
                // the CODE category for the description and the "Cost Centre : " label.
                TGField = " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP  ) order by PAY_EFFECTIVE_DATE Desc) as CodeID1, "
                        + " (Select [DESC] from CODE where CATEGORY='CST' and Code =  " + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc1 , "
                        + " 'Cost Centre : ' + Isnull((Select [DESC] from CODE where CATEGORY='CST' and Code =  " + @" (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName1 , "
                        + @" Isnull((Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) + ";

                TGField2 = " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID1, "
                           + " (Select [DESC] from CODE where CATEGORY='CST' and Code =   " + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc1 , "
                           + " isnull((Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) +  ";
            }
            else if (DDLGroup1.SelectedItem.Text == "COMPANY")
            {
                // The company branch looks names up in Companies by CompanyCode instead of the
                // CODE table, so company codes need no entry in CODE.
                TGField = " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as CodeID1, "
                        + " (Select top 1 CompanyName from Companies where CompanyCode=" + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc1 , "
                        + " 'Company : ' + Isnull((Select CompanyName from Companies where CompanyCode = " + @" (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName1 , "
                        + @" Isnull((Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) + ";

                // Company values for the employee query, built with the same effective-date rule
                // so EmpCodeID1 matches CodeID1 for the same employee.
                TGField2 = " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID1, "
                           + " (Select CompanyName from Companies where CompanyCode= " + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc1 , "
                           + @" Isnull((Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) ,space(0)) + ";
            }
            else if (DDLGroup1.SelectedItem.Text == "SECTION")
            {
                // Section grouping, with SECTION as the column and SEC as the CODE category.
                TGField = " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as CodeID1, "
                        + " (Select [DESC] from CODE where CATEGORY='SEC' and Code =  " + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc1, "
                        + " 'Section : ' + Isnull((Select [DESC] from CODE where CATEGORY='SEC' and Code =  " + @" (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName1, "
                        + @" isnull((Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc),space(0)) + ";
                // Section values for the employee query, built with the same filters as the group
                // query's section columns.
                TGField2 = " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID1, "
                           + " (Select [DESC] from CODE where CATEGORY='SEC' and Code =   " + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc1, "
                           + " Isnull(" + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) + ";
            }
            else if (DDLGroup1.SelectedItem.Text == "DIVISION")
            {
                // Division grouping, with DIVISION as the column and DIV as the CODE category.
                TGField = " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as CodeID1, "
                        + " (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc1 , "
                        + " 'Division : ' + Isnull((Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + @" (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName1 , "
                        + @" Isnull((Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) ,space(0)) + ";
                // Division values for the employee query, built with the same filters as the group
                // query's division columns.
                TGField2 = " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID1, "
                           + " (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc1 , "
                           + " Isnull((Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) , space(0)) + ";
            }
            else
            {
                // Without a first grouping level every column is an empty string from space(0),
                // not null, so the CodeID1 is not null check still passes, and all employees fall
                // into one group with an empty code.
                TGField = " space(0)  as CodeID1, " +
                          " space(0)  as CodeDesc1, " +
                          "  space(0) as GroupName1, " +
                          "  space(0)  + ";

                // The trailing "space(0) + " adds an empty prefix to the second-level key, so
                // KeyFldChild then holds only the second-level code.
                TGField2 = " space(0)  as EmpCodeID1, " +
                           " space(0)  as EmpCodeDesc1, " +
                           "  space(0) + ";
            }

            string TGField3 = "";
            // The Group2 label picks the second grouping column. Its first expression completes
            // the key begun by TGField, e.g. department "D01" with section "S1" gives KeyFld
            // "D01S1".
            if (DDLGroup2.SelectedItem.Text == "DEPARTMENT")
            {
                // CodeID2 in this branch is ranked without the search filters, unlike KeyFld, so
                // the two can come from different career rows when the filters exclude the
                // employee's latest row.
                TGField3 = " isnull((Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFld, "
                        + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) order by PAY_EFFECTIVE_DATE Desc) as CodeID2, "
                        + " (Select [DESC] from CODE where CATEGORY='DEP' and Code =  " + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc2 , "
                        + " 'Department : ' + Isnull(" + @" (Select [DESC] from CODE where CATEGORY='DEP' and Code =  " + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName2 ";

                // TGField4 builds KeyFldChild from TGField2's trailing expression with the same
                // filters as KeyFld, so an employee row's KeyFldChild equals the KeyFld of the
                // group row with the same two codes.
                TGField4 = " isnull((Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFldChild, "
                           + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID2, "
                           + " (Select [DESC] from CODE where CATEGORY='DEP' and Code =  " + " (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc2 ";
            }
            else if (DDLGroup2.SelectedItem.Text == "COST CENTRE")
            {
                // Cost-centre version of the second level, with the CST category for the
                // description and the "Cost Centre : " label.
                TGField3 = " Isnull((Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFld, "
                        + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc) as CodeID2 , "
                        + " (Select [DESC] from CODE where CATEGORY='CST' and Code =  " + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc2 , "
                        + " 'Cost Centre : ' + Isnull(" + @" (Select [DESC] from CODE where CATEGORY='CST' and Code =  " + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP  ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName2  ";

                TGField4 = " Isnull((Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFldChild , "
                           + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID2 , "
                           + " (Select [DESC] from CODE where CATEGORY='CST' and Code =  " + " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc2  ";
            }
            else if (DDLGroup2.SelectedItem.Text == "COMPANY")
            {
                // Company version of the second level; names come from Companies, and the label
                // expression reads COMPANIES, which resolves to the same table only under a
                // case-insensitive collation.
                TGField3 = " Isnull((Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFld, "
                        + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as CodeID2, "
                        + " (Select CompanyName from Companies where CompanyCode =  " + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc2 , "
                        + " 'Company : ' + Isnull(" + @" (Select CompanyName from COMPANIES where CompanyCode =  " + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName2  ";

                TGField4 = " Isnull((Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFldChild, "
                           + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID2, "
                           + " (Select CompanyName from Companies where CompanyCode=  " + " (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc2 ";
            }
            else if (DDLGroup2.SelectedItem.Text == "SECTION")
            {
                // Section version of the second level, with the SEC category.
                TGField3 = " Isnull((Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFld, "
                        + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as CodeID2, "
                        + " (Select [DESC] from CODE where CATEGORY='SEC' and Code =  " + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc2, "
                        + " 'Section : ' + Isnull(" + @" (Select [DESC] from CODE where CATEGORY='SEC' and Code =  " + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName2 ";

                TGField4 = " Isnull((Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFldChild, "
                           + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID2, "
                           + " (Select [DESC] from CODE where CATEGORY='SEC' and Code =  " + " (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc2 ";
            }
            else if (DDLGroup2.SelectedItem.Text == "DIVISION")
            {
                // Division version of the second level, with the DIV category.
                TGField3 = " Isnull((Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFld ,  "
                        + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as CodeID2 , "
                        + " (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as CodeDesc2,  "
                        + " 'Division : ' + Isnull(" + @" (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)),space(0)) as GroupName2 ";

                TGField4 = " Isnull((Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc),space(0)) as KeyFldChild, "
                           + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as EmpCodeID2, "
                           + " (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " + " (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO " + EmpSearch + DeptSearch + ProSearch + costCodelist1 + @" and   PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as EmpCodeDesc2 ";
            }
            else
            {
                // Without a second level, KeyFld reduces to the first-level code alone, and
                // CodeID2 and GroupName2 are empty strings.
                TGField3 = " space(0)  as KeyFld, " +
                           " space(0)  as CodeID2, " +
                           " space(0)  as CodeDesc2, " +
                           "  space(0) as GroupName2 ";

                TGField4 = " space(0)  as KeyFldChild, " +
                           " space(0)  as EmpCodeID2, " +
                           " space(0)  as EmpCodeDesc2  ";
            }

            // Lists one distinct row per group pair among employees hired by the period end date
            // whose last payment date is not before the period start date. A null last payment
            // date is replaced by a fixed literal, so the comparison is made against a value
            // rather than null. The FF wrapper is needed to filter on the CodeID1 alias.
            string Query_Group = "Select * from ( Select distinct " + TGField + TGField3 + "  from EMPLOYEE    " +
                              "Where emp_no is not null    " + strHideWageOption +
                              "  and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=Employee.PAY_GROUP)    and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=Employee.PAY_GROUP )    ) FF Where CodeID1 is not null ";
            // The department range is applied again to the group codes themselves, so a group row
            // outside the range is dropped even when some of its career rows passed the subquery
            // filters.
            if (DDLGroup1.SelectedItem.Text == "DEPARTMENT")
            {
                Query_Group = Query_Group + " and CodeID1 between '" + SqlEscape(DDLDeptFrom.SelectedValue) + "' and '" + SqlEscape(DDLDeptTo.SelectedValue) + "' ";
            }
            if (DDLGroup2.SelectedItem.Text == "DEPARTMENT")
            {
                Query_Group = Query_Group + " and  CodeID2 between '" + SqlEscape(DDLDeptFrom.SelectedValue) + "' and '" + SqlEscape(DDLDeptTo.SelectedValue) + "' ";
            }
            // Sorting by both codes gives the group table in the same order as the grouping
            // levels.
            Query_Group = Query_Group + "  Order By CodeID1, CodeID2 ";
            // Builds one row per employee with the current cost centre, department, section,
            // company and division codes and descriptions, taken from the latest career row
            // effective by the period end date without the search filters, plus the grouping
            // columns from TGField2 and TGField4. The RRRRRRR wrapper lets costCodelist and
            // deptList filter the CostCode and DeptCode aliases.
            string Query_Group_Value = " Select * from (" +
                                       "    Select EMP_NO, EMP_NAME,  EMPLOYEE.PAY_GROUP,EMPLOYEE.HIRED_DATE,  " +
                                       " (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as CostCode,  " +
                                       " (Select [DESC] from CODE where CATEGORY='CST' and Code =  " +
                                       "  (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as CostDesc, " +
                                       " (Select top 1 (DEPARTMENT) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc) as DeptCode, " +
                                       "                                 (Select [DESC] from CODE where CATEGORY='DEP' and Code = " +
                                       "                                  (Select top 1 (DEPARTMENT) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as DeptDesc, " +
                                       "(Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as SecCode, " +
                                       " (Select [DESC] from CODE where CATEGORY='SEC' and Code =  " +
                                       "                                  (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc)) as SecDesc, " +
                                       "(Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP )  order by PAY_EFFECTIVE_DATE Desc) as ComCode, " +
                                       " " +
                                       " (Select CompanyName from Companies where  CompanyCode= " +
                                       "  (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as ComDesc, " +
                                       "(Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc) as DivCode, " +
                                       " (Select [DESC] from CODE where CATEGORY='DIV' and Code =  " +
                                       "                                  (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and  " +
                                       "                                  PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP ) order by PAY_EFFECTIVE_DATE Desc)) as DivDesc , " + TGField2 + TGField4 +
                                       "  from EMPLOYEE   " +
                                       "Where emp_no is not null    " + empNolist + strHideWageOption + @" and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=Employee.PAY_GROUP)   and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP )    ) RRRRRRR  Where EMP_NO is not null " + costCodelist + deptList;

            // Group3 is compared by item Value; any value other than the two listed leaves the
            // employee rows in no defined order.
            if (DDLGroup3.SelectedItem.Value == "EMPLOYEE NAME")
            {
                Query_Group_Value = Query_Group_Value + "  order by EMP_NAME ";
            } 
            else if (DDLGroup3.SelectedItem.Value == "EMPLOYEE NO")
            {
                Query_Group_Value = Query_Group_Value + "  order by EMP_NO ";
            }
            
            // The career query is chosen by the Print By dropdown; if no branch matches, it stays
            // empty and is passed as is to OpenTable.
            string Query_Career="";
            
            // ALL RECORD lists every career row effective by the period end date for employees
            // active in the period, filtered by program code.
            if (DDLPrintBy.SelectedItem.Text == "ALL RECORD")
            {
                // Every branch selects the same columns. When the hide-wage code is "Y", the
                // salary and increment columns become -1, otherwise null becomes 0. New_Salarys
                // and NewSalarys hold the same value under two names, and the descriptions come
                // from CODE by category.
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc 
                               from EMP_PROS , EMPLOYEE DD Where EMP_PROS.EMP_NO = DD.EMP_NO and
                               PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=DD.PAY_GROUP)  
                               and EMP_PROS.emp_no is not null    and  DD.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=DD.PAY_GROUP)   and ISNULL( DD.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=DD.PAY_GROUP )  " + careerLIst + @"  Order By PAY_EFFECTIVE_DATE Asc ";
            }
            else if (DDLPrintBy.SelectedItem.Text == "LAST RECORD")
            {
                // LAST RECORD keeps only the row whose CAREERID is the latest per employee by
                // PAY_EFFECTIVE_DATE among rows effective by the period end date. The inner select
                // covers only employees hired by the period end date and active at its start.
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc from EMP_PROS " +
                              "Where  CAREERID in  (  " +
                              "Select MAXID from  (  " +
                              "Select EMP_NO ,  " +
                              "(Select top 1 (CAREERID) from  " +
                              "EMP_PROS  " +
                              "Where EMPLOYEE.EMP_NO =EMP_PROS.EMP_NO  and  " +
                              "PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  " +
                              "order by PAY_EFFECTIVE_DATE desc" +
                              "  ) as MAXID  " +
                              "from  " +
                              "EMPLOYEE  " +
                              "Where emp_no is not null      " +
                              "and  " +
                              "EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP) " +
                              " and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP )   " +
                              "  ) AA ) " + careerLIst + " Order By PAY_EFFECTIVE_DATE Asc ";
            }
            else if (DDLPrintBy.SelectedItem.Text == "CURRENT PERIOD")
            {
                // CURRENT PERIOD keeps rows whose PAY_EFFECTIVE_DATE falls between the start and
                // end dates of the login period for the employee's pay group, and also applies the
                // hide-wage row filter.
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc 
                               from EMP_PROS, EMPLOYEE Where  EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and 
                               PAY_EFFECTIVE_DATE between (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) 
                               and (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and  EMPLOYEE.emp_no is not null    " + strHideWageOption + @"  and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP)   and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP )    " + careerLIst + @"  Order by  PAY_EFFECTIVE_DATE Asc ";
            }
            else if (DDLPrintBy.SelectedItem.Text == "YTD PERIOD")
            {
                // YTD PERIOD starts at the start date of the period formed from the first four
                // characters plus "01", e.g. login period "202405" gives a range from the start of
                // "202401" to the end of "202405".
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc 
                               from EMP_PROS, EMPLOYEE Where  EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and 
                               PAY_EFFECTIVE_DATE between (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.Substring(0,4) + @"01' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) 
                               and (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) and  EMPLOYEE.emp_no is not null    " + strHideWageOption + @"  and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=Employee.PAY_GROUP)   and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=Employee.PAY_GROUP )    " + careerLIst + @" Order by PAY_EFFECTIVE_DATE Asc ";
            }
            else if (DDLPrintBy.SelectedItem.Value == "RANGE")
            {
                // This branch is matched on the item Value "RANGE", not the Text. The two date
                // strings are inserted as SQL literals, so their format must be one the database
                // converts to a date.
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc 
                               from EMP_PROS, EMPLOYEE Where  EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and 
                               PAY_EFFECTIVE_DATE between '" + SqlEscape(WebDateFrom) + @"' and '" + SqlEscape(WebDateTo) + @"' and  EMPLOYEE.emp_no is not null    " + strHideWageOption + @"  and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=Employee.PAY_GROUP)   and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=Employee.PAY_GROUP )    " + careerLIst + @" order by PAY_EFFECTIVE_DATE asc ";
            }
            else if (DDLPrintBy.SelectedItem.Text == "LAST INCREMENT RECORD")
            {
                // LAST INCREMENT RECORD works like LAST RECORD but ranks only rows with a non-zero
                // INCREMENT_AMT, so an employee with no increments gets a null id and contributes
                // no row.
                Query_Career = @"Select EMP_PROS.*, '" + hideWageOpt + @"' as HideWage, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as New_Salarys , case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(New_salary,0) end as NewSalarys, 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(OLd_salary,0) end as Old_Salarys , 
                               case when '" + hideWageOpt + @"' ='Y' then -1 else isnull(Increment_Amt,0) end as Increment_Amts , 
                               (Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='CAT' and code=EMP_PROS.CATEGORY)  as CatDesc, 
                               (Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc  from EMP_PROS Where  CAREERID in  (  
                               Select MAXID from  (  
                               Select EMP_NO ,  (Select top 1 (CAREERID) from  
                               EMP_PROS  Where EMPLOYEE.EMP_NO =EMP_PROS.EMP_NO  and  
                               PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + @"' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  
                               and INCREMENT_AMT <> 0  
                               order by PAY_EFFECTIVE_DATE desc  ) as MAXID  from  
                               EMPLOYEE  Where emp_no is not null    " + strHideWageOption + @"  
                               and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP) 
                               and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logperiod.ToString().TrimEnd() + @"' and B.PAY_GROUP=Employee.PAY_GROUP )     ) AA ) " + careerLIst + 
                                    " Order By PAY_EFFECTIVE_DATE Asc ";
            }


            string logonyear = "2009";
            logonyear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0,4);
            string QName, ProCodeRange, PrintBy, SortOrderGroup;
            // These columns become the report header: QueryName is fixed at ALL, and ProgCodeRange
            // is a SQL expression that joins the two codes, e.g. "P01" and "P09" give "P01 to
            // P09".
            QName = "'ALL' as QueryName, ";
            ProCodeRange = "";
            ProCodeRange = "'" + SqlEscape(DDLCodeFrom.SelectedValue) + "' + ' to ' + '" + SqlEscape(DDLCodeTo.SelectedValue) + "' as ProgCodeRange, ";
            // PrintedBy repeats the Print By text, so the header shows which career filter was
            // used.
            PrintBy = "'" + SqlEscape(DDLPrintBy.SelectedItem.Text) + "' as PrintedBy, ";
            // SortedBy joins the three grouping labels, e.g. "DEPARTMENT - SECTION - EMPLOYEE
            // NAME".
            SortOrderGroup = "'" + SqlEscape(DDLGroup1.SelectedItem.Text) + " - " + SqlEscape(DDLGroup2.SelectedItem.Text) + " - " + SqlEscape(DDLGroup3.SelectedItem.Text) + "' as SortedBy ";
            adapter.GetCompanyNameLogon(ref dbConn);
            string Query_Comp = "";
            string country = "";
            
            // The company comes from the session; when it is blank, the first non-null CompanyCode
            // returned by DlookUpStr2 is used so the header query still finds a company.
            string CompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            country = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if(CompanyCode == ""){
                 CompanyCode = adapter.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }
            if (country == "")
            {
                country = "SINGAPORE";
            }
            
            // The header query returns one row per Companies record with that code, joining the
            // company name with the literal header columns.
            Query_Comp = "Select CompanyName, " + QName + ProCodeRange + PrintBy + SortOrderGroup + "  from Companies where CompanyCode='" + CompanyCode + "' ";
            string userId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // The user table takes its single row from Companies only as a row source; if no
            // company has a non-empty name, the table is empty and no UserID is shown.
            string queryUser = "select Top 1 '" + SqlEscape(userId) + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";

            bool opentable = false;

            // The career query is opened first on its own; if it fails, LoadData returns null
            // before filling anything, and CreateReport then runs the template without data.
            opentable = dbConn.OpenTable(Query_Career, "EMPPROSTBL");
            if (opentable == false)
            {
                return null;
            }
            DataTable GroupTable = new DataTable();
            DataTable EmpTable = new DataTable();
            DataTable CareerTable = new DataTable();
            DataTable CompanyTable = new DataTable();
            DataTable dt = new DataTable();
            // Each fill adds a table under the given name to dbConn.dbDataSet, which is the
            // DataSet the method returns; the return values of these fills are not checked.
            adapter.FillDataSetForReport(ref dbConn, Query_Group, "GroupTable");
            adapter.FillDataSetForReport(ref dbConn, Query_Group_Value, "EmpTable");
            adapter.FillDataSetForReport(ref dbConn, Query_Career, "CareerTable");
            adapter.FillDataSetForReport(ref dbConn, Query_Comp, "CompanyTable");
            adapter.FillDataSetForReport(ref dbConn, queryUser, "UserTable");
            // Tables are read back by name from the shared DataSet, so these names must match the
            // names used in the fills above.
            GroupTable = dbConn.dbDataSet.Tables["GroupTable"];
            EmpTable = dbConn.dbDataSet.Tables["EmpTable"];
            CareerTable = dbConn.dbDataSet.Tables["CareerTable"];
            CompanyTable = dbConn.dbDataSet.Tables["CompanyTable"];
            dt = dbConn.dbDataSet.Tables["UserTable"];

            // DBNull.ToString() returns an empty string, so this loop also turns null codes and
            // descriptions into empty strings while it strips trailing blanks.
            foreach (DataRow drow in GroupTable.Rows)
            {
                // Column lookup in a DataTable falls back to a case-insensitive match, so CODEID1
                // finds the CodeID1 alias from the query.
                drow["CODEID1"] = drow["CODEID1"].ToString().TrimEnd();
                drow["CODEID2"] = drow["CODEID2"].ToString().TrimEnd();
                drow["CODEDESC1"] = drow["CODEDESC1"].ToString().TrimEnd();
                drow["CODEDESC2"] = drow["CODEDESC2"].ToString().TrimEnd();
            }

            // Trims the employee number, name, pay group and each current code and description;
            // every one of these columns must exist in EmpTable, or the indexer throws.
            foreach (DataRow drow in EmpTable.Rows)
            {
                drow["EMP_NO"] = drow["EMP_NO"].ToString().TrimEnd();
                drow["EMP_NAME"] = drow["EMP_NAME"].ToString().TrimEnd();
                drow["PAY_GROUP"] = drow["PAY_GROUP"].ToString().TrimEnd();
                drow["DEPTCODE"] = drow["DEPTCODE"].ToString().TrimEnd();
                drow["DIVCODE"] = drow["DIVCODE"].ToString().TrimEnd();
                drow["SECCODE"] = drow["SECCODE"].ToString().TrimEnd();
                drow["COMCODE"] = drow["COMCODE"].ToString().TrimEnd();
                drow["COSTCODE"] = drow["COSTCODE"].ToString().TrimEnd();

                drow["DEPTDESC"] = drow["DEPTDESC"].ToString().TrimEnd();
                drow["DIVDESC"] = drow["DIVDESC"].ToString().TrimEnd();
                drow["SECDESC"] = drow["SECDESC"].ToString().TrimEnd();
                drow["COMDESC"] = drow["COMDESC"].ToString().TrimEnd();
                drow["COSTDESC"] = drow["COSTDESC"].ToString().TrimEnd();
            }

            // Trims the EMP_PROS code columns returned through EMP_PROS.*; these columns must
            // exist in the career table.
            foreach (DataRow drow in CareerTable.Rows)
            {
                drow["CODE"] = drow["CODE"].ToString().TrimEnd();
                drow["COST_CENTRE"] = drow["COST_CENTRE"].ToString().TrimEnd();
                drow["DEPARTMENT"] = drow["DEPARTMENT"].ToString().TrimEnd();
                drow["JOBGRADE"] = drow["JOBGRADE"].ToString().TrimEnd();
                drow["CATEGORY"] = drow["CATEGORY"].ToString().TrimEnd();
                drow["OCCUPATION"] = drow["OCCUPATION"].ToString().TrimEnd();
                drow["DIVISION"] = drow["DIVISION"].ToString().TrimEnd();
                drow["SECTION"] = drow["SECTION"].ToString().TrimEnd();
                drow["GRADE"] = drow["GRADE"].ToString().TrimEnd();
                drow["COMPANYCODE"] = drow["COMPANYCODE"].ToString().TrimEnd();
            }

            // Trims the UserID value; an empty user table simply skips the loop.
            foreach (DataRow drow in dt.Rows)
            {
                drow["UserID"] = drow["UserID"].ToString().TrimEnd();
            }

            // Trims the company name used in the report header.
            foreach (DataRow drow in CompanyTable.Rows)
            {
                drow["CompanyName"] = drow["CompanyName"].ToString().TrimEnd();
            }

            adapter = null;
            // Returns the connection's own DataSet, so it also holds the EMPPROSTBL table opened
            // above and any tables filled earlier on the same connection.
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Maps a grouping label to its CODE category: DEPARTMENT to DEP, CATEGORY to CAT, COST
        /// CENTRE or COST_CENTRE to CST, COMPANY or COMPANYCODE to COM, SECTION to SEC and DIVISION
        /// to DIV. The results go into CAT and CAT2 for the GB1 and GB2 lookups.
        /// </summary>
        private void GetFieldName(string ddlSelection1, string ddlselection2)
        {
            // Both categories are cleared first, so an empty or unknown label leaves an empty
            // category, and the lookup then matches CODE rows whose category is empty.
            this.CAT = string.Empty;
            this.CAT2 = string.Empty;
            if (ddlSelection1 != string.Empty)
            {
                switch (ddlSelection1.Trim())
                {
                    case "DEPARTMENT":
                        this.CAT = "DEP";
                        break;

                    case "CATEGORY":
                        this.CAT = "CAT";
                        break;

                    case "COST CENTRE":
                    case "COST_CENTRE":
                        this.CAT = "CST";
                        break;

                    // COMPANY maps to COM here, but the callers test for the COMPANY label
                    // themselves and look the name up in Companies, so CAT is not read for that
                    // label.
                    case "COMPANY":
                    case "COMPANYCODE":
                        this.CAT = "COM";
                        break;

                    case "SECTION":
                        this.CAT = "SEC";
                        break;

                    case "DIVISION":
                        this.CAT = "DIV";
                        break;

                    case "NA":
                    case "":
                        this.CAT = "";
                        break;
                }
            }
            // The second label is mapped independently of the first, so both levels may name the
            // same category.
            if (ddlselection2 != string.Empty)
            {
                switch (ddlselection2.Trim())
                {
                    case "DEPARTMENT":
                        this.CAT2 = "DEP";
                        break;

                    case "CATEGORY":
                        this.CAT2 = "CAT";
                        break;

                    case "COST CENTRE":
                    case "COST_CENTRE":
                        this.CAT2 = "CST";
                        break;

                    case "COMPANY":
                    case "COMPANYCODE":
                        this.CAT2 = "COM";
                        break;

                    case "SECTION":
                        this.CAT2 = "SEC";
                        break;

                    case "DIVISION":
                        this.CAT2 = "DIV";
                        break;

                    case "NA":
                    case "":
                        this.CAT2 = "";
                        break;
                }
            }
        }
        
        /// <summary>
        /// Returns a correlated subquery giving the trimmed value of the named EMP_PROS column from
        /// the employee's latest row by PAY_EFFECTIVE_DATE, or the literal '' when the value is
        /// "NA" or blank. The subquery refers to an outer EMP_PROS, so it works only inside a query
        /// that has EMP_PROS in its FROM, and value must not be null.
        /// </summary>
        private string GetTopGBQuery(string value)
        {
            // The year is the first four characters of the login period, so the period must be at
            // least four characters long.
            string logonYear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);
            // The value is used as a column name and passed through QuoteIdentifier, e.g.
            // "SECTION" becomes RTRIM([SECTION]). The year condition keeps rows whose
            // LAST_PAYMENT_DATE is null, equal to the fixed literal, or in the login year or
            // later.
            return (!(value == "NA") && !(value.ToString().Trim() == "")) ? "(select top 1 RTRIM(" + QuoteIdentifier(value) + ") from EMP_PROS T2 where T2.EMP_NO=EMP_PROS.EMP_NO \r\n" +
                   "and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logonYear + "<=YEAR(LAST_PAYMENT_DATE)) \r\n" +
                   "order by PAY_EFFECTIVE_DATE desc)" : "''";
        }

        /// <summary>
        /// Takes the selections as plain strings and fills two tables into dbconn's DataSet:
        /// EmpTable, one row per employee with group codes and names, and CareerTable, the career
        /// rows. It then adds a company header table. It returns the DataSet, or null with ErrMsg
        /// set when the header fill fails.
        /// </summary>
        public DataSet LoadCarrer(ref DbConnect dbconn, string DDLEmpFrom, string DDLEmpTo, string DDLCodeFrom, string DDLCodeTo, string DDLDeptFrom, string DDLDeptTo,
                                  string DDLGroup1, string DDLGroup2, string DDLGroup3, string DDLPrintBy, string WebDateTo, string WebDateFrom)
        {
            ReportFlexAdapter readerAdapter = new ReportFlexAdapter();

            string logperiod = "200912";
            logperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // XQuery from the session and the global user query are added verbatim to both WHERE
            // clauses, so each must be empty or begin with a connective such as "and".
            string xquery = EPayrollSession.XQuery;
            string userquery = EMSGlobal.UserQuery();

            // CAT and CAT2 must be set here, before the query strings below are built, because
            // those strings read them during concatenation.
            this.GetFieldName(DDLGroup1.Trim(), DDLGroup2.Trim());
            // The T1 common table expression gathers employees with a career row in the employee
            // and program ranges and lists each one's latest department, both grouping values and
            // company through GetTopGBQuery. The outer select adds department and group names and
            // keeps only departments in the range. The ORDER BY column comes from Group3, so that
            // label must be a column T1 returns.
            string query = "WITH T1 AS (SELECT distinct RTRIM(Employee.EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, EMPLOYEE.PAY_GROUP,EMPLOYEE.HIRED_DATE,\r\n" +
                            "(select top 1 DEPARTMENT from EMP_PROS T2 where T2.EMP_NO=EMP_PROS.EMP_NO \r\n" + 
                            "and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR "+ logperiod.Substring(0,4) +"<=YEAR(LAST_PAYMENT_DATE)) " +
                            "order by PAY_EFFECTIVE_DATE desc) DeptCode,\r\n" +
                            this.GetTopGBQuery(DDLGroup1.Trim()) + "G1,\r\n" +
                            this.GetTopGBQuery(DDLGroup2.Trim()) + "G2,\r\n" +
                            this.GetTopGBQuery("COMPANYCODE") + "COMPANYCODE\r\n" +
                            "from EMPLOYEE,EMP_PROS\r\n" +
                            "where EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO\r\n" +
                            "and employee.EMP_NO is not null\r\n" +
                            "and employee.EMP_NO between '" + SqlEscape(DDLEmpFrom.Trim()) + "' and '" + SqlEscape(DDLEmpTo.Trim()) + "' and EMP_PROS.CODE between '" + SqlEscape(DDLCodeFrom.Trim()) + "' and '" + SqlEscape(DDLCodeTo.Trim()) + "' " +
                            "and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) " +
                            @"and EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)" +
                            @"and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) " + ReportEngine.HideWage() + xquery + "\r\n" + userquery + "\r\n" +
                            this.AddChecking(DDLPrintBy.Trim(), DDLGroup3.Trim(), logperiod, WebDateFrom, WebDateTo) +
                            ")\r\n" +
                            "select *,(select RTRIM([DESC]) from CODE where CATEGORY='DEP' and CODE=Rtrim(T1.DeptCode)) DeptDesc,\r\n" +
                            (DDLGroup1.Trim().ToString() == "COMPANY" ?
                                  "(select RTRIM(CompanyName) from Companies where CompanyCode=RTRIM(T1.G1)) GB1" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT + "' and CODE=Rtrim(T1.G1)) GB1") + ",\r\n" +
                            (DDLGroup2.Trim().ToString() == "COMPANY" ?
                                  "(select RTRIM(CompanyName) from Companies where CompanyCode=RTRIM(T1.G2)) GB2" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT2 + "' and CODE=Rtrim(T1.G2)) GB2") +
                            "\r\nfrom T1 where DeptCode between '" + SqlEscape(DDLDeptFrom.Trim()) + "' and '" + SqlEscape(DDLDeptTo.Trim()) + "' Order By " + QuoteIdentifier(DDLGroup3);
            // The first fill adds EmpTable; its result is overwritten by the later fills, so only
            // the company fill decides the return value.
            bool opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "EmpTable");
            string hideWageOpt = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string UQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string strHideWageOption = "";
            switch (hideWageOpt)
            {
                case "Y":
                    strHideWageOption += " and EMPLOYEE.EMP_NO is not null ";
                    break;
                case "Q":
                    strHideWageOption = strHideWageOption + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + UQUERY + ") ";
                    break;
                case "N":
                    break;
            }

            // Builds the career rows for the same ranges, filtering on EMPLOYEE.DEPARTMENT_CODE
            // rather than the career department. Salary columns use the expression from
            // Query.Decrypt for the session's encryption flag and become -1 when the hide-wage
            // code is "Y". GB1 and GB2 come from the same lookups as in T1.
            query =  "select EMPLOYEE.EMP_NO,EMP_NAME,PROGRESSION_DATE,PAY_EFFECTIVE_DATE,EMP_PROS.Category,REMARKS,\r\n" +
                     "(Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc,\r\n" +
                     "(Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc,\r\n" +
                     "(Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc,\r\n" +
                     "(Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc,\r\n" +
                     "(Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc,\r\n" +
                     "'" + hideWageOpt + "'  as HideWage,\r\n" +
                     "case when '" + hideWageOpt + "' ='Y' then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + " ,0) end as Old_Salarys,\r\n" +
                     "case when '" + hideWageOpt + "' ='Y' then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + " ,0) end as Increment_Amts,\r\n" +
                      "case when '" + hideWageOpt + "' ='Y'  then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + " ,0) end as New_Salarys,\r\n" +
                     "" + (DDLGroup1.Trim() == "COMPANY" ?
                           "(select RTRIM(CompanyName) from Companies where CompanyCode=" + this.GetTopGBQuery(DDLGroup1.Trim()) + ") GB1" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT + "' and CODE=" + this.GetTopGBQuery(DDLGroup1.Trim()) + ") GB1") + ",\r\n" +
                     "" + (DDLGroup2.Trim() == "COMPANY" ?
                           "(select RTRIM(CompanyName) from Companies where CompanyCode=" + this.GetTopGBQuery(DDLGroup2.Trim().ToString()) + ") GB2" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT2 + "' and CODE=" + this.GetTopGBQuery(DDLGroup2.Trim().ToString()) + ") GB2") +
                     "\r\n" +
                     "FROM EMP_PROS , EMPLOYEE\r\n" +
                     "WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                     "AND EMP_PROS.emp_no is not null\r\n" +
                     "AND EMPLOYEE.EMP_NO between '" + SqlEscape(DDLEmpFrom.Trim()) + "' and '" + SqlEscape(DDLEmpTo.Trim()) + "' AND EMP_PROS.CODE between '" + SqlEscape(DDLCodeFrom.Trim()) + "' and '" + SqlEscape(DDLCodeTo.Trim()) + "' AND EMPLOYEE.DEPARTMENT_CODE between '" +
                     SqlEscape(DDLDeptFrom.Trim()) + "' and '" + SqlEscape(DDLDeptTo.Trim()) + "' " + ReportEngine.HideWage() + xquery + userquery;
            // The AddChecking clause follows the userquery text because it begins with "and"; rows
            // are ordered by the Group3 column and then by effective date.
            query = query + this.AddChecking(DDLPrintBy.Trim(), DDLGroup3.Trim(), logperiod, WebDateFrom, WebDateTo) +
                     "\r\n Order By " + QuoteIdentifier(DDLGroup3) + ",PAY_EFFECTIVE_DATE Asc";
            // The second fill adds CareerTable under a fixed name in the same DataSet.
            opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "CareerTable");
            // QueryName shows the session query code, or ALL when none is set.
            string qname = "'" + ((string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode)) + "' as QueryName, ";
            string proCodeRange = "";
            proCodeRange = "'" + SqlEscape(DDLCodeFrom.Trim()) + "' + ' to ' + '" + SqlEscape(DDLCodeTo.Trim()) + "' as ProgCodeRange, ";
            string printBy = "'" + SqlEscape(DDLPrintBy.Trim()) + "' as PrintedBy, ";
            string SortOrderGroup = "'" + SqlEscape(DDLGroup1.Trim()) + " - " + SqlEscape(DDLGroup2.Trim()) + " - " + SqlEscape(DDLGroup3.Trim()) + "' as SortedBy ";

            // As in LoadData, an empty session company code is replaced by the first non-null
            // CompanyCode returned by DlookUpStr2.
            string CompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            if (CompanyCode == "")
            {
                CompanyCode = readerAdapter.DlookUpStr2(ref dbconn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }
            // The header query returns the company name with the literal range, Print By and
            // sort-order columns.
            query = "Select CompanyName, " + qname + proCodeRange + printBy + SortOrderGroup + "  from Companies where CompanyCode='" + CompanyCode + "' ";
            opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "CompanyTable");

            // When the header fill reports failure, the connection's message is copied to ErrMsg
            // and null is returned; otherwise the DataSet with all three tables is returned.
            if (!opentable)
            {
                this.ErrMsg = dbconn.ErrMsg;
                return null;
            }
            return dbconn.dbDataSet;
        }
                
        /// <summary>
        /// Returns extra WHERE text for the Print By choice. Every form begins with "and", so it
        /// must follow an existing condition, and an unknown choice returns an empty string that
        /// adds nothing. The grouping argument is not used in the result.
        /// </summary>
        private string AddChecking(string DDLPrintBy, string DDLGroup3, string logonperiod, string WebDateFrom, string WebDateTo)
        {
            string strck = string.Empty;
            // ALL RECORD only adds the hire-date check against the period end and the
            // last-payment-year check, so every career row of qualifying employees is kept.
            if (DDLPrintBy.Trim() == "ALL RECORD")
            {
                strck += @"and  HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=PAY_GROUP)\r\n" +
                         @"and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logonperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) \r\n";
            }
            else if (DDLPrintBy.Trim() == "LAST RECORD")
            {
                // LAST RECORD keeps only each employee's CAREERID picked among rows whose
                // PROGRESSION_DATE is by the period end date, ranked by PAY_EFFECTIVE_DATE, so
                // ranking and cut-off use different dates.
                strck = strck + "and CAREERID in (Select MAXID from " +
                        @" (  Select EMP_NO ,
                            (Select top 1 (CAREERID) from  EMP_PROS  Where EMPLOYEE.EMP_NO =EMP_PROS.EMP_NO  and  PROGRESSION_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) \r\n" +
                             "order by PAY_EFFECTIVE_DATE desc  ) as MAXID\r\n" +
                             "from EMPLOYEE  Where emp_no is not null\r\n" +
                             "and EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)\r\n" +
                             "and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP ))AA\r\n"+  
                        ")\r\n"; 
            }
            else if (DDLPrintBy.Trim() == "LAST INCREMENT RECORD")
            {
                // LAST INCREMENT RECORD uses the same selection but skips rows with a zero
                // increment, so an employee with no increment gets no row.
                strck = strck + "and CAREERID in (Select MAXID from " +
                        @" (  Select EMP_NO ,
                            (Select top 1 (CAREERID) from  EMP_PROS  Where EMPLOYEE.EMP_NO =EMP_PROS.EMP_NO  and  PROGRESSION_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP) \r\n" +
                            "and INCREMENT_AMT <> 0 order by PAY_EFFECTIVE_DATE desc  ) as MAXID\r\n" +
                            "from  EMPLOYEE  Where emp_no is not null\r\n" +
                            "and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)\r\n" +
                            "and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP ))AA\r\n" +
                        ")\r\n";
            }
            else if (DDLPrintBy.Trim() == "CURRENT PERIOD")
            {
                // CURRENT PERIOD keeps rows whose PROGRESSION_DATE lies within the start and end
                // dates of the login period for the employee's pay group.
                strck = strck + "and  PROGRESSION_DATE between (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)\r\n" +
                        "and (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)  and  EMPLOYEE.emp_no is not null\r\n" +
                        "and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)\r\n" +
                        "and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP )\r\n";
            }
            else if (DDLPrintBy.Trim() == "YTD PERIOD")
            {
                // YTD PERIOD starts at the period formed from the year and "01"; with login period
                // "202405", rows from the start of "202401" to the end of "202405" are kept.
                strck = strck + "and  PROGRESSION_DATE between (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod.Substring(0, 4) + "01' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)\r\n" +
                        "and (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)\r\n" +
                        "and  EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)\r\n" +
                        "and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP )\r\n";
            }
            else if (DDLPrintBy.Trim() == "DATE RANGE")
            {
                // DATE RANGE matches the Text "DATE RANGE", while LoadData checks the Value
                // "RANGE". The two date strings are inserted as literals, so they must be in a
                // format the database converts to a date.
                strck = strck + "and PROGRESSION_DATE between '" + SqlEscape(WebDateFrom) + "' and '" + SqlEscape(WebDateTo) + "' and EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)\r\n" +
                        "and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= (Select top 1 Start_Date from PGRP_TRX B where PERIOD = '" + logonperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP )\r\n";
            }

            // Returns the empty string when no Print By text matched.
            return strck;
        }

        /// <summary>
        /// Opens the template at fileName, fills it with LoadData's DataSet through FlexCelReport
        /// and returns the workbook in memory. It returns null when fileName is null or empty and
        /// for any exception, so callers cannot tell these failures apart.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport(ref DbConnect dbConn, string fileName, GridView GridViewEmployee, GridView GridViewProgCode, GridView GridViewCost, 
                                                   GridView GridViewDept, DropDownList DDLEmpFrom, DropDownList DDLEmpTo, DropDownList DDLCodeFrom, DropDownList DDLCodeTo,
                                                   DropDownList DDLDeptFrom, DropDownList DDLDeptTo, DropDownList DDLGroup1, DropDownList DDLGroup2, DropDownList DDLGroup3, 
                                                   DropDownList DDLPrintBy, string WebDateTo, string WebDateFrom)
        {
            try
            {
                // The XlsFile is created with overwrite allowed (the argument true); nothing is
                // written to disk here, since the workbook is only opened from the template and
                // returned.
                FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                // Without a template name there is nothing to fill, so the method returns null
                // before any query runs.
                if (!string.IsNullOrEmpty(fileName))
                {
                    xls.Open(fileName);
                    xls.PrintOptions = xls.PrintOptions;
                    // The report engine is disposed on leaving the using block, but the workbook
                    // it filled is a separate object and is still returned afterwards.
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dataSource = new DataSet();
                        dataSource = LoadData(ref dbConn, GridViewEmployee, GridViewProgCode, GridViewCost, GridViewDept, DDLEmpFrom, DDLEmpTo, DDLCodeFrom, DDLCodeTo, DDLDeptFrom, DDLDeptTo, DDLGroup1, DDLGroup2, DDLGroup3, DDLPrintBy, WebDateTo, WebDateFrom);
                        // AddTable registers each table of the DataSet under its own name, so
                        // template ranges must use names such as GroupTable and CareerTable. When
                        // LoadData returns null, the template runs with no tables.
                        if (dataSource != null)
                        {
                            fr.AddTable(dataSource);  
                        }
                        // Run writes the report into xls in place, and that same object is
                        // returned.
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception Ex)
            {
                // A message containing the text OutOfMemoryException triggers a full garbage
                // collection before returning null; any other exception returns null without
                // further action.
                if (Ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the report from the dropdown ranges alone: all four grids are passed as null, so
        /// LoadData skips every checkbox selection.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport(ref DbConnect dbConn, string fileName, DropDownList DDLEmpFrom, DropDownList DDLEmpTo, DropDownList DDLCodeFrom, DropDownList DDLCodeTo,
                                                   DropDownList DDLDeptFrom, DropDownList DDLDeptTo, DropDownList DDLGroup1, DropDownList DDLGroup2, DropDownList DDLGroup3, DropDownList DDLPrintBy, 
                                                   string WebDateTo, string WebDateFrom)
        {
            return CreateReport(ref dbConn, fileName, null, null, null, null, DDLEmpFrom, DDLEmpTo, DDLCodeFrom, DDLCodeTo, DDLDeptFrom, DDLDeptTo, DDLGroup1, DDLGroup2, DDLGroup3, 
                                DDLPrintBy, WebDateTo, WebDateFrom);
        }

        /// <summary>
        /// Fills the given grid with every program code (CODE category PRO) and a Selected column
        /// set to false for checkbox binding, and returns the same table. It uses the connection
        /// token from csReportFlex, not a DbConnect.
        /// </summary>
        public static DataTable fillingridcode(GridView GridViewApply)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            // DISTINCT with ORDER BY Code gives one row per code and description pair in code
            // order.
            string query = " Select distinct Code, [DESC], cast(0 as bit) as Selected from CODE Where CATEGORY='PRO' order by Code asc";
            DataSet mysource = new DataSet();
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbToken, query, "TBLCOMBO");
            GridViewApply.DataSource = dt;
            GridViewApply.DataBind();
            return dt;
        }

        /// <summary>
        /// Loads the program codes into both range dropdowns and preselects the last code in the To
        /// list, so the default range covers every code. The table is returned even when empty; the
        /// lists are then left cleared.
        /// </summary>
        public static DataTable fillindropdowncode(DropDownList DDLCodeFrom, DropDownList DDLCodeTo)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string query;

            // The session's DisplayDropdownBy decides the display text: "code" gives "CODE [ DESC
            // ] ", e.g. "P01 [ Promotion ] ", and any other value gives the description first.
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                query = " Select distinct (RTRIM(CODE) + ' [ ' + RTRIM([DESC]) + ' ] ') [DESC],  Code, cast(0 as bit) as Selected from CODE Where CATEGORY='PRO' order by Code asc";
            else
                query = " Select distinct (RTRIM([DESC]) + ' [ ' + RTRIM(CODE) + ' ] ') [DESC],  Code, cast(0 as bit) as Selected from CODE Where CATEGORY='PRO' order by Code asc";

            DataSet mysource = new DataSet();
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbToken, query, "TBLCOMBO");
            mysource.Tables.Clear();
            mysource.Tables.Add(dt.Copy());
            // Both lists are cleared before binding so repeated calls do not append duplicates.
            DDLCodeFrom.Items.Clear();
            DDLCodeTo.Items.Clear();
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DDLCodeFrom.DataSource = dt;
                    DDLCodeFrom.DataBind();
                    DDLCodeTo.DataSource = dt;
                    DDLCodeTo.DataBind();
                    // The last row index gives the highest code, because the query orders by Code.
                    DDLCodeTo.SelectedIndex = dt.Rows.Count - 1;
                }
            }
            return dt;
        }

        /// <summary>
        /// Fills a checkbox grid with employees active in the login month and returns the table.
        /// </summary>
        public DataTable FillInEmployeeGrid(ref DbConnect dbConn, GridView GridApply)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string logonperiod = "200909";
            logonperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string logonperiod2 = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string logonyear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            // The month start date is built as the session Year, characters five and six of the
            // period, and "01". For example, Year "2024" and period "202402" give "20240201".
            string logonperiodto = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + "01";
            ReportFlexAdapter readerAdapter = new ReportFlexAdapter();
            // GetDaysInMonth supplies the last day, so the month end date becomes, for example,
            // "20240229" when it returns 29.
            int days = readerAdapter.GetDaysInMonth(ref dbConn, logonperiod2);
            string companySQL = readerAdapter.GetCompanySelectionSQL(ref dbConn);
            string logonperiodto2 = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + days.ToString().TrimEnd();
            // An employee qualifies when hired by the month end and when neither the last payment
            // date nor the termination date is before the month start. Null dates are replaced by
            // a fixed literal before the comparison.
            string empSearch = " and  EMPLOYEE.HIRED_DATE <= '" + logonperiodto2 + "' " +
                               " and  (ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= '" + logonperiodto + "') " +
                               "    and  (ISNULL( Employee.TERMINATION_DATE , '35000101') >= '" + logonperiodto + "') ";

            // DISTINCT keeps one row per employee number and name pair, with Selected false for
            // the grid checkbox.
            string query2 = " Select distinct EMP_NO as EMP_NO, EMP_NAME, cast(0 as bit) as Selected from Employee Where EMP_NO is not null " + empSearch;
            DataSet mysource2 = new DataSet();
            DataTable dt2 = new DataTable();
            dt2 = csReportFlex.FillDataSetForReport(dbToken, query2, "TBLCOMBOEMP");
            mysource2.Tables.Clear();
            mysource2.Tables.Add(dt2);
            GridApply.DataSource = dt2;
            GridApply.DataBind();
            return dt2;
        }

        /// <summary>
        /// Loads active employees into both employee range dropdowns with the same month filter as
        /// the grid, showing "NAME [ NO ] ". The To list starts on the last row of the table.
        /// </summary>
        public DataTable FillDropDownEmp(ref DbConnect dbConn, DropDownList DDLEmpFrom, DropDownList DDLEmpTo)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string logonperiod2 = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string logonyear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            string logonperiodto = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + "01";
            ReportFlexAdapter readerAdapter = new ReportFlexAdapter();
            int days = readerAdapter.GetDaysInMonth(ref dbConn, logonperiod2);
            string companySQL = readerAdapter.GetCompanySelectionSQL(ref dbConn);
            string logonperiodto2 = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + days.ToString().TrimEnd();
            string empSearch = " and  EMPLOYEE.HIRED_DATE <= '" + logonperiodto2 + "' " +
                               " and  (ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= '" + logonperiodto + "') " +
                               "    and  (ISNULL( Employee.TERMINATION_DATE , '35000101') >= '" + logonperiodto + "') ";
            string logonperiod = "200909";
            logonperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // The query has no ORDER BY, so the rows, and therefore the default last item in the
            // To list, come in whatever order the database returns.
            string query = " Select distinct (RTRIM([EMP_NAME]) + ' [ ' + RTRIM(EMP_NO) + ' ] ')EMP_NAME,  EMP_NO, cast(0 as bit) as Selected from Employee Where Emp_No is not null " + empSearch;
            DataSet mysource = new DataSet();
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbToken, query, "TBLCOMBOEMP");
            mysource.Tables.Clear();
            mysource.Tables.Add(dt.Copy());
            DDLEmpFrom.Items.Clear();
            DDLEmpTo.Items.Clear();
            int count = 0;
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DDLEmpFrom.DataSource = dt;
                    DDLEmpFrom.DataBind();
                    DDLEmpTo.DataSource = dt;
                    DDLEmpTo.DataBind();
                    // Preselecting the last row makes the default range run from the first to the
                    // last employee in the table.
                    DDLEmpTo.SelectedIndex = dt.Rows.Count - 1;
                }
            }

            return dt;
        }

        /// <summary>
        /// Same employee query and month filter as FillInEmployeeGrid, bound to the given grid;
        /// only the table name inside the fill differs.
        /// </summary>
        public DataTable FillinGridEmp(ref DbConnect dbConn, GridView GridViewEmp)
        {
            DbToken dbToken = new DbToken();
            string logonperiod = "200909";
            logonperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string logonperiod2 = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string logonyear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            string logonperiodto = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + "01";
            ReportFlexAdapter readerAdapter = new ReportFlexAdapter();
            int days = readerAdapter.GetDaysInMonth(ref dbConn, logonperiod2);
            string companySQL = readerAdapter.GetCompanySelectionSQL(ref dbConn);
            string logonperiodto2 = logonyear + logonperiod2.Substring(4, 2).ToString().TrimEnd() + days.ToString().TrimEnd();
            string empSearch = " and  EMPLOYEE.HIRED_DATE <= '" + logonperiodto2 + "' " +
                               " and  (ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= '" + logonperiodto + "') " +
                               "    and  (ISNULL( Employee.TERMINATION_DATE , '35000101') >= '" + logonperiodto + "') ";
            dbToken = csReportFlex.GetDataConnToken();
            string query2 = " Select distinct EMP_NO as EMP_NO, EMP_NAME, cast(0 as bit) as Selected from Employee Where Emp_No is not null " + empSearch ;            
            DataTable dt2 = new DataTable();
            dt2 = csReportFlex.FillDataSetForReport(dbToken, query2, "TBLCOMBODEPT");

            GridViewEmp.DataSource = dt2;
            GridViewEmp.DataBind();
            return dt2;
        }

        /// <summary>
        /// Loads the department codes (CODE category DEP) into both department range dropdowns in
        /// code order, using the same display rule as the program code lists, and preselects the
        /// last code in the To list.
        /// </summary>
        public static DataTable FillinDropDownDept(DropDownList DDLDeptFrom, DropDownList DDLDeptTo)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string query;

            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                query = " Select distinct (RTRIM(CODE) + ' [ ' + RTRIM([DESC]) + ' ] ') [DESC],  Code, cast(0 as bit) as Selected from CODE Where CATEGORY='DEP' order by Code";
            else
                query = " Select distinct (RTRIM([DESC]) + ' [ ' + RTRIM(CODE) + ' ] ') [DESC],  Code, cast(0 as bit) as Selected from CODE Where CATEGORY='DEP' order by Code";

            DataSet mysource = new DataSet();
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbToken, query, "TBLCOMBODEPT");
            mysource.Tables.Clear();
            mysource.Tables.Add(dt.Copy());
            DDLDeptFrom.Items.Clear();
            DDLDeptTo.Items.Clear();
            int count = 0;
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DDLDeptFrom.DataSource = dt;
                    DDLDeptFrom.DataBind();
                    DDLDeptTo.DataSource = dt;
                    DDLDeptTo.DataBind();
                    // With rows ordered by Code, the last index is the highest department code, so
                    // the default range covers every department.
                    DDLDeptTo.SelectedIndex = dt.Rows.Count - 1;
                }
            }

            return dt;
        }

        /// <summary>
        /// Binds the department codes, with a false Selected column, to the checkbox grid; this
        /// query has no ORDER BY, so the row order is not fixed.
        /// </summary>
        public static DataTable FillinGridDept(GridView GridDept)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string query2 = " Select distinct Code, [DESC], cast(0 as bit) as Selected from CODE Where CATEGORY='DEP' ";
            DataSet mysource2 = new DataSet();
            DataTable dt2 = new DataTable();
            dt2 = csReportFlex.FillDataSetForReport(dbToken, query2, "TBLCOMBODEPT");

            GridDept.DataSource = dt2;
            GridDept.DataBind();
            return dt2;
        }
        
        /// <summary>
        /// Binds the cost-centre codes (CODE category CST), with a false Selected column, to the
        /// checkbox grid, also without a fixed order.
        /// </summary>
        public static DataTable FillinGridCost(GridView GridViewCost)
        {
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            string query = " Select distinct Code, [DESC], cast(0 as bit) as Selected from CODE Where CATEGORY='CST' ";
            
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbToken, query, "TBLCOMBODEPT");

            GridViewCost.DataSource = dt;
            GridViewCost.DataBind();
            return dt;
        }

        /// <summary>
        /// Turns a dropdown range into a quoted SQL IN list by walking the From list's items in
        /// their display order. For items A, B, C, D with From B and To C, the result is "'B','C'".
        /// Only ddlFrom's items are scanned; ddlTo supplies just its selected value.
        /// </summary>
        public string GetSqlIn(DropDownList ddlFrom, DropDownList ddlTo)
        {
            string query = string.Empty;
            string DDLVal = ddlFrom.SelectedValue;
            string DDLtoVal = ddlTo.SelectedValue;
            bool isStart = false;
            bool isEnd = false;

            // If the From value is never found, isStart stays false and nothing is collected, so
            // the fallback below applies.
            foreach (System.Web.UI.WebControls.ListItem item in ddlFrom.Items)
            {
                //start flag
                if (item.Value == DDLVal)
                    isStart = true;

                // end flag
                if (item.Value == DDLtoVal)
                    isEnd = true;

                // Reaching the To value before the From value means the range runs backwards, so
                // no item can match it.
                if (!isStart & isEnd)
                    return "''"; // no data on purpose

                // Each item from the From value on is escaped and quoted with a trailing comma;
                // the comma is trimmed from the end once the loop finishes.
                if (isStart)
                    query = query + "'" + SqlEscape(item.Value) + "',";

                // The loop stops after the item holding the To value; when From and To are the
                // same item, the list holds just that one value. If the To value is never found,
                // every item after From is collected.
                if (isStart & isEnd)
                    break;

            }

            // An empty collection gives '' so the caller's IN ('') stays valid SQL while matching
            // only empty codes.
            if (!string.IsNullOrEmpty(query.Trim()))
                return query.TrimEnd(',');
            else
                return "''"; // no data on purpose
        }
        
        /// <summary>
        /// Same result as LoadCarrer, except that program codes and departments are filtered with
        /// IN lists the caller supplies, for example from GetSqlIn. These lists go into the SQL
        /// unchanged, so each must already be a quoted, comma-separated list and must not be empty.
        /// </summary>
        public DataSet LoadCareer(ref DbConnect dbconn, string DDLEmpFrom, string DDLEmpTo, string DDLCodeFrom, string DDLCodeTo, string careerCodesIn, string depCodesIn, string DDLGroup1, string DDLGroup2, string DDLGroup3, 
            string DDLPrintBy, string WebDateTo, string WebDateFrom)
        {
            ReportFlexAdapter readerAdapter = new ReportFlexAdapter();
            string logperiod = "200912";
            logperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string xquery = EPayrollSession.XQuery;
            string userquery = EMSGlobal.UserQuery();

            this.GetFieldName(DDLGroup1.Trim(), DDLGroup2.Trim());
            // T1 is built as in LoadCarrer, but EMP_PROS.CODE must be in careerCodesIn and the
            // outer filter keeps only DeptCode values in depCodesIn.
            string query = "WITH T1 AS (SELECT distinct RTRIM(Employee.EMP_NO)EMP_NO, RTRIM(EMP_NAME) EMP_NAME, EMPLOYEE.PAY_GROUP,EMPLOYEE.HIRED_DATE,\r\n" +
                            "(select top 1 DEPARTMENT from EMP_PROS T2 where T2.EMP_NO=EMP_PROS.EMP_NO \r\n" +
                            "and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) " +
                            "order by PAY_EFFECTIVE_DATE desc) DeptCode,\r\n" +
                            this.GetTopGBQuery(DDLGroup1.Trim()) + "G1,\r\n" +
                            this.GetTopGBQuery(DDLGroup2.Trim()) + "G2,\r\n" +
                            this.GetTopGBQuery("COMPANYCODE") + "COMPANYCODE\r\n" +
                            "from EMPLOYEE,EMP_PROS\r\n" +
                            "where EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO\r\n" +
                            "and employee.EMP_NO is not null\r\n" +
                            "and employee.EMP_NO between '" + SqlEscape(DDLEmpFrom.Trim()) + "' and '" + SqlEscape(DDLEmpTo.Trim()) + "' and EMP_PROS.CODE IN (" + careerCodesIn + ") " +
                            "and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) " +
                            @"and EMPLOYEE.HIRED_DATE <= (Select top 1 End_Date from PGRP_TRX B where PERIOD = '" + logperiod + "' and B.PAY_GROUP=Employee.PAY_GROUP)" +
                            @"and (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + logperiod.Substring(0, 4) + "<=YEAR(LAST_PAYMENT_DATE)) " + ReportEngine.HideWage() + xquery + "\r\n" + userquery + "\r\n" +
                            this.AddChecking(DDLPrintBy.Trim(), DDLGroup3.Trim(), logperiod, WebDateFrom, WebDateTo) +
                            ")\r\n" +
                            "select *,(select RTRIM([DESC]) from CODE where CATEGORY='DEP' and CODE=Rtrim(T1.DeptCode)) DeptDesc,\r\n" +
                            (DDLGroup1.Trim().ToString() == "COMPANY" ?
                                  "(select RTRIM(CompanyName) from Companies where CompanyCode=RTRIM(T1.G1)) GB1" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT + "' and CODE=Rtrim(T1.G1)) GB1") + ",\r\n" +
                            (DDLGroup2.Trim().ToString() == "COMPANY" ?
                                  "(select RTRIM(CompanyName) from Companies where CompanyCode=RTRIM(T1.G2)) GB2" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT2 + "' and CODE=Rtrim(T1.G2)) GB2") +
                            "\r\nfrom T1 where DeptCode IN (" + depCodesIn + ") Order By " + QuoteIdentifier(DDLGroup3);
            // The fill result is overwritten by the later fills, so as in LoadCarrer only the
            // company header fill decides whether null is returned.
            bool opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "EmpTable");
            string hideWageOpt = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string UQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string strHideWageOption = "";
            switch (hideWageOpt)
            {
                case "Y":
                    strHideWageOption += " and EMPLOYEE.EMP_NO is not null ";
                    break;
                case "Q":
                    strHideWageOption = strHideWageOption + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + UQUERY + ") ";
                    break;
                case "N":
                    break;
            }

            // The career rows match LoadCarrer's, with one more column, JobGradeCodeDesc from CODE
            // category JOB. The department filter uses EMPLOYEE.DEPARTMENT_CODE against
            // depCodesIn, while T1 uses the latest career department.
            query = "select EMPLOYEE.EMP_NO,EMP_NAME,PROGRESSION_DATE,PAY_EFFECTIVE_DATE,EMP_PROS.Category,REMARKS,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='CST' and code=EMP_PROS.COST_CENTRE)  as CostDesc,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='OCU' and code=EMP_PROS.OCCUPATION)  as OccuDesc,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='SEC' and code=EMP_PROS.SECTION)  as SecDesc,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='DEP' and code=EMP_PROS.DEPARTMENT)  as DeptDesc,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='PRO' and code=EMP_PROS.CODE)  as ProgCodeDesc,\r\n" +
                    "(Select top 1 [DESC] from CODE where CATEGORY='JOB' and code=EMP_PROS.JOBGRADE)  as JobGradeCodeDesc,\r\n" +
                    "'" + hideWageOpt + "'  as HideWage,\r\n" +
                    "case when '" + hideWageOpt + "' ='Y' then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + " ,0) end as Old_Salarys,\r\n" +
                    "case when '" + hideWageOpt + "' ='Y' then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + " ,0) end as Increment_Amts,\r\n" +
                     "case when '" + hideWageOpt + "' ='Y'  then -1 else isnull(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + " ,0) end as New_Salarys,\r\n" +
                    "" + (DDLGroup1.Trim() == "COMPANY" ?
                          "(select RTRIM(CompanyName) from Companies where CompanyCode=" + this.GetTopGBQuery(DDLGroup1.Trim()) + ") GB1" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT + "' and CODE=" + this.GetTopGBQuery(DDLGroup1.Trim()) + ") GB1") + ",\r\n" +
                    "" + (DDLGroup2.Trim() == "COMPANY" ?
                          "(select RTRIM(CompanyName) from Companies where CompanyCode=" + this.GetTopGBQuery(DDLGroup2.Trim().ToString()) + ") GB2" : "(select RTRIM([DESC]) from CODE where CATEGORY='" + this.CAT2 + "' and CODE=" + this.GetTopGBQuery(DDLGroup2.Trim().ToString()) + ") GB2") +
                    "\r\n" +
                    "FROM EMP_PROS , EMPLOYEE\r\n" +
                    "WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                    "AND EMP_PROS.emp_no is not null\r\n" +
                    "AND EMPLOYEE.EMP_NO between '" + SqlEscape(DDLEmpFrom.Trim()) + "' and '" + SqlEscape(DDLEmpTo.Trim()) + "' AND EMP_PROS.CODE IN (" + careerCodesIn + ") AND EMPLOYEE.DEPARTMENT_CODE IN (" +
                    depCodesIn + ") " + ReportEngine.HideWage() + xquery + userquery;
            // The AddChecking text is added after the session and user fragments, and rows are
            // sorted by the Group3 column and then by effective date.
            query = query + this.AddChecking(DDLPrintBy.Trim(), DDLGroup3.Trim(), logperiod, WebDateFrom, WebDateTo) +
                    "\r\n Order By " + QuoteIdentifier(DDLGroup3) + ",PAY_EFFECTIVE_DATE Asc";
            // CareerTable is filled under the same name as in LoadCarrer, so the same template can
            // read either method's output.
            opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "CareerTable");
            string qname = "'" + ((string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode)) + "' as QueryName, ";
            string proCodeRange = "";
            proCodeRange = "'" + SqlEscape(DDLCodeFrom.Trim()) + "' + ' to ' + '" + SqlEscape(DDLCodeTo.Trim()) + "' as ProgCodeRange, ";
            string printBy = "'" + SqlEscape(DDLPrintBy.Trim()) + "' as PrintedBy, ";
            string SortOrderGroup = "'" + SqlEscape(DDLGroup1.Trim()) + " - " + SqlEscape(DDLGroup2.Trim()) + " - " + SqlEscape(DDLGroup3.Trim()) + "' as SortedBy ";

            string CompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            if (CompanyCode == "")
            {
                CompanyCode = readerAdapter.DlookUpStr2(ref dbconn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }
            // The header row matches LoadCarrer's: company name, query name, program code range,
            // Print By text and sort labels.
            query = "Select CompanyName, " + qname + proCodeRange + printBy + SortOrderGroup + "  from Companies where CompanyCode='" + CompanyCode + "' ";
            opentable = readerAdapter.FillDataSetForReport(ref dbconn, query, "CompanyTable");

            // When the header fill reports failure, ErrMsg takes the connection's message and null
            // is returned; otherwise the DataSet with EmpTable, CareerTable and CompanyTable is
            // returned.
            if (!opentable)
            {
                this.ErrMsg = dbconn.ErrMsg;
                return null;
            }
            return dbconn.dbDataSet;
        }
    }
}
