/*
 * Handles the custom Excel action of the GL index page by picking one of three report paths from
 * the GL id. Each path first needs Check() to pass and records an audit entry. Two paths call
 * GetValue and LoadData, send the user to the error log page when CheckErrorReport reports errors,
 * and otherwise reshape the loaded Result rows into pivot tables. Those tables are added to the
 * same dataset, passed to a workbook builder, and streamed to the browser with a fileDownloadToken
 * cookie. The third path only sets report flags and hands off to ExportReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using System.IO;
using FlexCel.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// Branches on GetGLID(), which is called again for each else-if test. An id matching none
        /// of the three branches does nothing.
        /// </summary>
        protected void btnCustomExcel_Click(object sender, EventArgs e)
        {

            if (GetGLID() == "GARVOVAN")
            {
                // All three branches stop silently when Check() returns false, so no audit record
                // or output is produced.
                if (Check() == true)
                {
                    auditRecord("GENERATE", "", "CUSTOM_EXCEL", "GLREPORT", "GLREPORT", "");
                    
                    // GetValue comes first, then the report type and sort order are set, and
                    // LoadData runs only after them, so these settings are already in place when
                    // the data is loaded.
                    GetValue("Excel");
                    glObj.CustomGLReportType = "customexcel";
                    reportUtil.OrderBy = "LineSorting,LineDesc,Department,Cost_Centre,Category,SAPCODE ";
                    DataSet dt = LoadData();

                    
                    // A null dataset ends the handler with no response body written.
                    if (dt != null)
                    {

                        if (CheckErrorReport())
                        {
                            // Response.Redirect(string) ends the current response by default, so
                            // none of the report building below runs when errors are logged.
                            Response.Redirect("GLErrorLogReport.aspx");
                        }
                        else
                        {
                            // Collapses Result rows that share trimmed Department, SAP code,
                            // description, sorting letter and line id into one row whose Amount1
                            // is the group total. For example, "10.50" and "4.50" become 15.00.
                            // The first row of each group is updated in place, so its Cost_Centre
                            // and Category stand for the whole group. CopyToDataTable throws if
                            // Result has no rows.
                            DataTable ds1 = dt.Tables["Result"].AsEnumerable().GroupBy(r => new
                            {
                                Department = r.Field<string>("DEPARTMENT").Trim(),
                                SAPCode = r.Field<string>("SAPCODE").Trim(),
                                LineDesc = r.Field<string>("LineDesc").Trim(),
                                LineSorting = r.Field<string>("LineSorting").Trim(),
                                LineID = r.Field<string>("LineID").Trim()
                            }).Select(g =>
                            {
                                var row = g.First();
                                row.SetField("Amount1", g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                                return row;
                            }).CopyToDataTable();


                            // Drops groups that net to zero, such as 15 and -15 in one group.
                            foreach (DataRow dr in ds1.Select("Amount1=0"))
                            {

                                dr.Delete();
                            }

                            // Commits the deletes. Otherwise the AsEnumerable passes below would
                            // still yield the deleted rows, and reading their fields would throw.
                            ds1.AcceptChanges();

                            List<string> GetSorting = new List<string>();

                            // Only line-sorting rows with a non-empty REPORT_SORTING take part.
                            // GetSorting becomes the distinct letters in ascending order, which
                            // drives the order in which detail and subtotal rows are emitted.
                            DataTable LS = dt.Tables["GLLINESORTING"].Select("REPORT_SORTING <> '' ").CopyToDataTable();

                            GetSorting = (from table in LS.AsEnumerable().OrderBy(y=> y["REPORT_SORTING"])
                                          select table.Field<string>("REPORT_SORTING")).Distinct().ToList();

                            // Distinct Department, Cost_Centre, Category and SAP code
                            // combinations. Anonymous types compare by value, so each combination
                            // appears once, and each one gets a subtotal row for every lettered
                            // group A–D.
                            DataTable ds = ObjectModelCollectionHelper.ToDataTable(ds1.AsEnumerable().Select(s => new
                            {
                                Department = s.Field<string>("Department"),
                                Cost_Centre = s.Field<string>("Cost_Centre"),
                                Category = s.Field<string>("Category"),
                                SAPCODE = s.Field<string>("SAPCODE")
                            }).Distinct(), "Result");
                            // Flat list of detail and subtotal lines that feeds the pivot. Amount1
                            // is a string column, so decimals stored in it are kept as text and
                            // parsed again later.
                            DataTable GLVarText = new DataTable();
                            GLVarText.TableName = "Result";
                            GLVarText.Columns.Add("Department", typeof(string));
                            GLVarText.Columns.Add("Cost_Centre", typeof(string));
                            GLVarText.Columns.Add("SAPCODE", typeof(string));
                            GLVarText.Columns.Add("LineDesc", typeof(string));
                            GLVarText.Columns.Add("Amount1", typeof(string));

                            foreach (string Prefix in GetSorting)
                            {
                                DataRow drGLVarText;
                                string SpecialDesc = "";

                                // Detail lines of one sorting letter, ordered by LineID. The
                                // prefix is pasted into the filter text, so a quote in it would
                                // change the expression.
                                foreach (DataRow dr in ds1.Select("LineSorting='" + Prefix.Trim().ToString() + "'").OrderBy(y => y["LineID"]))
                                {
                                    drGLVarText = GLVarText.NewRow();

                                    drGLVarText["Department"] = dr["Department"];
                                    drGLVarText["Cost_Centre"] = dr["Cost_Centre"];
                                    drGLVarText["SAPCODE"] = dr["SAPCODE"];
                                    drGLVarText["LineDesc"] = dr["LineDesc"];
                                    // Rounds each detail amount to two places with midpoint away
                                    // from zero, so 12.345 becomes 12.35.
                                    drGLVarText["Amount1"] = Math.Round(decimal.Parse(dr["Amount1"].ToString().Trim()), 2, MidpointRounding.AwayFromZero);


                                    GLVarText.Rows.Add(drGLVarText);
                                }

                                // Only letters A to D get a subtotal label. Any other letter,
                                // including L, produces detail rows only.
                                if (Prefix.Trim() == "A") SpecialDesc = "Gross";
                                else if (Prefix.Trim() == "B") SpecialDesc = "Total Allowance/Reimbursement";
                                else if (Prefix.Trim() == "C") SpecialDesc = "Total Deduction";
                                else if (Prefix.Trim() == "D") SpecialDesc = "Total Nett";

                                if (SpecialDesc != "")
                                {
                                    // A combination with no matching rows still gets a subtotal
                                    // row, with amount 0. This keeps every subtotal column present
                                    // for every combination.
                                    foreach (DataRow drGroup in ds.Rows)
                                    {
                                        drGLVarText = GLVarText.NewRow();
                                        decimal TotalAmount = 0;

                                        drGLVarText["Department"] = drGroup["Department"].ToString().Trim();
                                        drGLVarText["Cost_Centre"] = drGroup["Cost_Centre"].ToString().Trim();
                                        drGLVarText["SAPCODE"] = drGroup["SAPCODE"].ToString().Trim();
                                        drGLVarText["LineDesc"] = SpecialDesc;

                                        // Sums the already-rounded detail amounts of this letter
                                        // for the combination. For example, 100.005 and 20 round
                                        // to 100.01 and 20.00, giving 120.01.
                                        foreach (DataRow dr in ds1.Select("LineSorting='" + Prefix.Trim() + "' AND Department='" + drGroup["Department"].ToString().Trim() + "' AND Cost_Centre='" + drGroup["Cost_Centre"].ToString().Trim() + "' AND SAPCODE='" + drGroup["SAPCODE"].ToString().Trim() + "'"))
                                        {
                                            drGLVarText["Department"] = dr["Department"];
                                            drGLVarText["Cost_Centre"] = dr["Cost_Centre"];
                                            drGLVarText["SAPCODE"] = dr["SAPCODE"];
                                            drGLVarText["LineDesc"] = SpecialDesc;
                                            TotalAmount += Math.Round(decimal.Parse(dr["Amount1"].ToString().Trim()), 2, MidpointRounding.AwayFromZero);
                                        }

                                        drGLVarText["Amount1"] = Math.Round(TotalAmount, 2, MidpointRounding.AwayFromZero);

                                        GLVarText.Rows.Add(drGLVarText);
                                    }
                                }
                            }


                            // Passed by ref, so the method may replace GLVarText as well as change
                            // its rows. It runs before the pivot, so whatever it leaves is
                            // included in the summary.
                            RenderProvisionBonusRounding(ref GLVarText);
                            

                            // Builds the pivot's column order: the A descriptions by ID, then
                            // "Gross", the B descriptions, "Total Allowance/Reimbursement", the C
                            // descriptions, "Total Deduction", the D descriptions, "Total Nett",
                            // all other non-empty sortings except L, and finally L.
                            List<string> GetDescOrder = new List<string>();
                            DataTable LSDO = dt.Tables["GLLINESORTING"].Copy();

                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING='A'").OrderBy(y => y["ID"]))                           
                               GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());

                            GetDescOrder.Add("Gross");

                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING='B'").OrderBy(y => y["ID"]))
                                GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());

                            GetDescOrder.Add("Total Allowance/Reimbursement");

                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING='C'").OrderBy(y => y["ID"]))
                                GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());

                            GetDescOrder.Add("Total Deduction");

                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING='D'").OrderBy(y => y["ID"]))
                                GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());

                            GetDescOrder.Add("Total Nett");

                            //Sorting for Provision and Bonus Rounding
                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING <>'A' and REPORT_SORTING <>'B' and REPORT_SORTING <>'C' and REPORT_SORTING <>'D' and REPORT_SORTING <>'L' and REPORT_SORTING <>'' ").OrderBy(y => y["ID"]))
                                GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());

                            foreach (DataRow LinesSorting in dt.Tables["GLLINESORTING"].Select("REPORT_SORTING ='L'").OrderBy(y => y["ID"]))
                                GetDescOrder.Add(LinesSorting["DESC"].ToString().Trim());


                            DataTable GetSummarizedValue = new DataTable();
                            GetSummarizedValue.TableName = "Final";
                            GetSummarizedValue.Columns.Add("Department", typeof(string));
                            GetSummarizedValue.Columns.Add("Cost_Centre", typeof(string));
                            GetSummarizedValue.Columns.Add("SAPCODE", typeof(string));

                            // Column names replace spaces, slashes and parentheses with
                            // underscores, so "Total Allowance/Reimbursement" becomes
                            // "Total_Allowance_Reimbursement". Two descriptions that map to the
                            // same name make Columns.Add throw a duplicate-name exception.
                            foreach (string Text in GetDescOrder)
                                GetSummarizedValue.Columns.Add(Text.Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_"), typeof(decimal));

                            GetSummarizedValue.Columns.Add("Remark", typeof(string));


                            // One summary row per distinct Department and SAP code pair. Lines
                            // that differ only in Cost_Centre fold into the same row.
                            DataTable LevelSummary = ObjectModelCollectionHelper.ToDataTable(GLVarText.AsEnumerable().Select(s => new
                            {
                                Department = s.Field<string>("Department"),
                                SAPCODE = s.Field<string>("SAPCODE")
                            }).Distinct(), "Result");
                          
                            

                            foreach (DataRow dr in LevelSummary.Rows)
                            {
                                // Add Row Data
                                DataRow NewRow = GetSummarizedValue.NewRow();

                                // drs always has at least one row, because each pair was taken
                                // from GLVarText itself. Cost_Centre is taken from the first
                                // match.
                                DataRow[] drs = GLVarText.Select("SAPCODE='" + dr["SAPCODE"] + "' AND Department ='" + dr["Department"] + "'");
                                NewRow["Department"] = drs[0]["Department"];
                                NewRow["Cost_Centre"] = drs[0]["Cost_Centre"];
                                NewRow["SAPCODE"] = drs[0]["SAPCODE"];
                                NewRow["Remark"] = "";


                                foreach (string Text in GetDescOrder)
                                {
                                    string TextWithStripAll = Text.ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_");
                                    // Every description column starts at 0. Descriptions with no
                                    // lines then show zero, and the decimal.Parse calls in the
                                    // Total_Nett step never see an empty cell.
                                    NewRow[TextWithStripAll] = "0";
                                }
                                                         

                                foreach (DataRow drValue in drs)
                                {
                                    // A LineDesc that is not in GetDescOrder has no matching
                                    // column, and the indexer throws.
                                    string TextWithStripAll = drValue["LineDesc"].ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_");
                                    Decimal TempAmount = 0;
                                    if (!string.IsNullOrEmpty(NewRow[TextWithStripAll].ToString().Trim()))
                                    {
                                        decimal.TryParse(NewRow[TextWithStripAll].ToString().Trim(), out TempAmount);
                                       
                                    }

                                    // Amounts accumulate, so two lines of one description for the
                                    // pair, such as 50 and 25 under different cost centres, give
                                    // 75.
                                    NewRow[TextWithStripAll] = TempAmount + Convert.ToDecimal(drValue["Amount1"]);

                                }

                                GetSummarizedValue.Rows.Add(NewRow);
                            }

                            // Total_Nett already holds the D subtotal. It is replaced by Gross
                            // plus Allowance plus Deduction plus that value, so 3000, 200, -500
                            // and 0 give 2700.
                            foreach (DataRow dr in GetSummarizedValue.Rows)
                                dr["Total_Nett"] = decimal.Parse(dr["Gross"].ToString()) + decimal.Parse(dr["Total_Allowance_Reimbursement"].ToString()) + decimal.Parse(dr["Total_Deduction"].ToString()) + decimal.Parse(dr["Total_Nett"].ToString());


                            DataTable FinalTotal = new DataTable();
                            // Clone copies the schema only, so FinalTotal starts empty with the
                            // same decimal columns.
                            FinalTotal = GetSummarizedValue.Clone();
                            FinalTotal.TableName = "FinalTotal";


                            DataRow drTotal =  FinalTotal.NewRow();
                            drTotal["Department"] = "";
                            drTotal["Cost_Centre"] = "";
                            drTotal["SAPCODE"] = "";
                            drTotal["Remark"] = "";



                            foreach (DataColumn dcs in FinalTotal.Columns)
                            {
                                // Only numeric description columns are summed. The text columns
                                // stay blank in the total row.
                                if(dcs.ColumnName != "Department" && dcs.ColumnName != "Cost_Centre" && dcs.ColumnName != "Category" && dcs.ColumnName != "SAPCODE" && dcs.ColumnName != "Remark")
                                {
                                    // Square brackets keep column names with characters such as &
                                    // valid in the Compute expression. Each total is rounded to
                                    // two places with midpoint away from zero.
                                    drTotal[dcs] = Math.Round(Convert.ToDecimal( GetSummarizedValue.Compute("SUM([" + dcs + "])", string.Empty)), 2, MidpointRounding.AwayFromZero);
                                }

                                
                            }

                            FinalTotal.Rows.Add(drTotal);

                            // The dataset now holds the loaded tables plus Final and FinalTotal,
                            // and the workbook builder receives it whole.
                            dt.Tables.Add(GetSummarizedValue);
                            dt.Tables.Add(FinalTotal);


                            ExcelFile xlsFinal = CreateReportGARVOVAN(dt);

                               

                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {
                                // Autofits row heights across the workbook before saving it as
                                // xlsx into memory.
                                xlsFinal.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xlsFinal.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                                // Rewinds the stream after saving. Content-Length is taken from
                                // the full stream length.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Total Pay Summary_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".xlsx");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());

                                // Sends back the page's TokenValue in a fileDownloadToken cookie
                                // along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                // Response.End stops the request here, so nothing else is added to
                                // the downloaded file.
                                Response.End();
                            }
                        }
                    }
                }
            }
            else if(GetGLID() == "GHOTEL" || GetGLID() == "YORK")
            {
                if (Check() == true)
                {
                    auditRecord("GENERATE", "", "CUSTOM_EXCEL", "GLREPORT", "GLREPORT", "");

                    GetValue("Excel");
                    glObj.CustomGLReportType = "customexcel";
                    glObj.IsCustomGLReport = true;
                    // This branch also sets IsCustomGLReport and sorts by cost centre description,
                    // line, group and order before loading.
                    reportUtil.OrderBy = "Cost_Centre_Desc,LineDesc,Report_Group,Report_Order ";
                    DataSet dt = LoadData();


                    if (dt != null)
                    {

                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }
                        else
                        {
                            // Works on a copy, so the deletes below leave the loaded Result table
                            // untouched.
                            DataTable ds = dt.Tables["Result"].Copy();

                            // If no Entry then remove
                            foreach (DataRow dr in ds.Select("Amount1=0 OR COST_CENTRE=''"))
                                if(dr["ShowDebit"].ToString().Trim() == "0" && dr["ShowCredit"].ToString().Trim() == "0")
                                    dr.Delete();

                                    // Runs once after the loop. Committing the deletes keeps
                                    // deleted rows out of the AsEnumerable grouping below.
                                    ds.AcceptChanges();

                            // Merges rows with the same trimmed line, cost centre, group, order
                            // and line id. Amount1, ShowDebit and ShowCredit are summed into the
                            // first row of each group, which is a row of the copy.
                            DataTable ds1 = ds.AsEnumerable().GroupBy(r => new
                            {
                                LineDesc = r.Field<string>("LineDesc").Trim(),
                                Cost_Centre = r.Field<string>("Cost_Centre").Trim(),
                                Cost_Centre_Desc = r.Field<string>("Cost_Centre_Desc").Trim(),
                                REPORT_GROUP = r.Field<string>("REPORT_GROUP").Trim(),
                                REPORT_ORDER = r.Field<string>("REPORT_ORDER").Trim(),
                                LineID = r.Field<string>("LineID").Trim()
                            }).Select(g =>
                            {
                                var row = g.First();
                                row.SetField("Amount1", g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                                row.SetField("ShowDebit", g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                                row.SetField("ShowCredit", g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                                return row;
                            }).CopyToDataTable();

                            // List of Cost Center
                            List<string> GetCostCenter = new List<string>();

                            // Distinct cost centre descriptions in ascending order. Each one
                            // becomes a value column, in this order.
                            GetCostCenter = (from table in ds1.AsEnumerable().OrderBy(y => y["COST_CENTRE_DESC"])
                                             select table.Field<string>("COST_CENTRE_DESC")).Distinct().ToList();

                            // Add Dynamic Cost Center Column
                            DataTable ccColumnList = new DataTable();
                            ccColumnList.Columns.Add("COST_CENTRE_DESC", typeof(string));

                            foreach (string cc in GetCostCenter)
                            {

                                DataRow ccRow = ccColumnList.NewRow();
                                // Column names replace spaces, slashes and parentheses with
                                // underscores and drop apostrophes. For example, "F&B (Main)"
                                // becomes "F&B__Main_" and "Chef's" becomes "Chefs". Every later
                                // lookup has to apply the same replacements.
                                ccRow["COST_CENTRE_DESC"] = cc.Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");
                                ccColumnList.Rows.Add(ccRow);
                            }

                            ccColumnList.TableName = "ColumnList";
                            // ColumnList passes the dynamic column names to the workbook builder.
                            dt.Tables.Add(ccColumnList);

                            List<string> GetDescOrder = new List<string>();
                            DataTable LSDGroup = dt.Tables["GLLINESORTING"].Select("REPORT_GROUP <> '' ").CopyToDataTable();

                            // Each later OrderBy re-sorts the whole sequence, and the sort is
                            // stable, so the result is ordered by REPORT_GROUP, then REPORT_ORDER,
                            // then LINEDESC. LINEDESC and LineDesc name the same column, because
                            // DataTable falls back to case-insensitive column lookup.
                            DataTable Grouping = ObjectModelCollectionHelper.ToDataTable(ds1.AsEnumerable().OrderBy(x => x["LINEDESC"]).OrderBy(y => y["REPORT_ORDER"]).OrderBy(z => z["REPORT_GROUP"]).Select(s => new
                            {
                                LINEDESC = s.Field<string>("LINEDESC"),
                                REPORT_GROUP = s.Field<string>("REPORT_GROUP"),
                                REPORT_ORDER = s.Field<string>("REPORT_ORDER")
                            }).Distinct(), "Result");

                            DataTable GetSummarizedValue = new DataTable();
                            GetSummarizedValue.TableName = "Final";
                            GetSummarizedValue.Columns.Add("LINEDESC", typeof(string));
                            GetSummarizedValue.Columns.Add("REPORT_GROUP", typeof(string));
                            GetSummarizedValue.Columns.Add("REPORT_ORDER", typeof(string));

                            // dynamic header
                            foreach (string cc in GetCostCenter)
                                GetSummarizedValue.Columns.Add(cc.Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", ""), typeof(decimal));

                            // One pivot row per distinct line, group and order. Each cost centre
                            // cell holds debit minus credit.
                            foreach (DataRow dr in Grouping.Rows)
                            {
                                // Add Row Data
                                

                                DataRow NewRow = GetSummarizedValue.NewRow();
                                NewRow["LINEDESC"] = dr["LINEDESC"].ToString().Trim();
                                NewRow["REPORT_GROUP"] = dr["REPORT_GROUP"].ToString().Trim();
                                NewRow["REPORT_ORDER"] = dr["REPORT_ORDER"].ToString().Trim();


                                // Values are pasted into the filter text. A quote in a description
                                // would change the expression.
                                DataRow[] drs = ds1.Select("LineDesc='" + dr["LineDesc"].ToString().Trim() + "' AND REPORT_GROUP='" + dr["REPORT_GROUP"].ToString().Trim() + "' AND REPORT_ORDER='" + dr["REPORT_ORDER"].ToString().Trim() + "'");
                                decimal insertData = 0;
                                foreach (DataRow drDataValue in drs)
                                {
                                    NewRow["LINEDESC"] = drDataValue["LINEDESC"].ToString().Trim();
                                    NewRow["REPORT_GROUP"] = drDataValue["REPORT_GROUP"].ToString().Trim();
                                    NewRow["REPORT_ORDER"] = drDataValue["REPORT_ORDER"].ToString().Trim();



                                    // Cells are reset to 0 before summing. Each pass of the
                                    // enclosing loop therefore rebuilds the same totals, and the
                                    // row ends up with a single set of sums.
                                    foreach (string cc in GetCostCenter)
                                    {
                                        string TextWithStripAll = cc.ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");
                                    
                                        NewRow[TextWithStripAll] = "0";
                                    }

                                    foreach (DataRow drValue in drs)
                                    {
                                        // insertData restarts for each row, and its value is added
                                        // to the cell, so a cell holds the sum of the matching
                                        // rows for that cost centre.
                                        insertData = 0;

                                        // Must match the column names made from GetCostCenter, or
                                        // the cell lookup below throws.
                                        string replaceText = drValue["COST_CENTRE_DESC"].ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");


                                        // Debit minus credit is rounded to two places, so 150.255
                                        // and 50 give 100.26.
                                        insertData += Math.Round(decimal.Parse(drValue["ShowDebit"].ToString().Trim()) - decimal.Parse(drValue["ShowCredit"].ToString().Trim()), 2, MidpointRounding.AwayFromZero);

                                        NewRow[replaceText] = Convert.ToDecimal(NewRow[replaceText]) + insertData;

                                    }
                                }

                                GetSummarizedValue.Rows.Add(NewRow);

                            }

                            // The full pivot, with group and order columns, stays in the dataset
                            // as Final next to the three split tables.
                            dt.Tables.Add(GetSummarizedValue);

                            // Same schema without REPORT_GROUP and REPORT_ORDER. It gets only the
                            // rows whose group label matches exactly.
                            DataTable FinalProfitAndLoss = GetSummarizedValue.Clone();

                            FinalProfitAndLoss.Columns.Remove("REPORT_GROUP");
                            FinalProfitAndLoss.Columns.Remove("REPORT_ORDER");

                            FinalProfitAndLoss.TableName = "FinalProfitAndLoss";

                            // Ordered by REPORT_ORDER, then LineDesc, because the later stable
                            // sort takes precedence. These values are strings, so they compare as
                            // text.
                            foreach (DataRow dr in GetSummarizedValue.Select("REPORT_GROUP='1.Payroll - P&L'").OrderBy(y => y["LineDesc"]).OrderBy(z => z["REPORT_ORDER"]))
                            {
                                DataRow drValueResults = FinalProfitAndLoss.NewRow();

                                drValueResults["LineDesc"] = dr["LineDesc"].ToString().Trim();

                                foreach (string cc in GetCostCenter)
                                {
                                    string TextWithStripAll = cc.ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");

                                    drValueResults[TextWithStripAll] = dr[TextWithStripAll];
                                }

                                FinalProfitAndLoss.Rows.Add(drValueResults);
                            }

                            dt.Tables.Add(FinalProfitAndLoss);


                            // Balance sheet lines, built the same way as the profit and loss table
                            // but for their own group label.
                            DataTable FinalBalanceSheet = GetSummarizedValue.Clone();

                            FinalBalanceSheet.Columns.Remove("REPORT_GROUP");
                            FinalBalanceSheet.Columns.Remove("REPORT_ORDER");

                            FinalBalanceSheet.TableName = "FinalBalanceSheet";

                            foreach (DataRow dr in GetSummarizedValue.Select("REPORT_GROUP='2.Payroll - Balance Sheet'").OrderBy(y => y["LineDesc"]).OrderBy(z => z["REPORT_ORDER"]))
                            {
                                DataRow drValueResults = FinalBalanceSheet.NewRow();

                                drValueResults["LineDesc"] = dr["LineDesc"].ToString().Trim();

                                foreach (string cc in GetCostCenter)
                                {
                                    string TextWithStripAll = cc.ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");

                                    drValueResults[TextWithStripAll] = dr[TextWithStripAll];
                                }

                                FinalBalanceSheet.Rows.Add(drValueResults);
                            }

                            dt.Tables.Add(FinalBalanceSheet);

                            // Deduction lines, built the same way for the third group label. Rows
                            // in any other group appear only in Final.
                            DataTable FinalDeduction = GetSummarizedValue.Clone();

                            FinalDeduction.Columns.Remove("REPORT_GROUP");
                            FinalDeduction.Columns.Remove("REPORT_ORDER");

                            FinalDeduction.TableName = "FinalDeduction";

                            foreach (DataRow dr in GetSummarizedValue.Select("REPORT_GROUP='3.Deduction'").OrderBy(y => y["LineDesc"]).OrderBy(z => z["REPORT_ORDER"]))
                            {
                                DataRow drValueResults = FinalDeduction.NewRow();

                                drValueResults["LineDesc"] = dr["LineDesc"].ToString().Trim();

                                foreach (string cc in GetCostCenter)
                                {
                                    string TextWithStripAll = cc.ToString().Trim().Replace(" ", "_").Replace("/", "_").Replace("(", "_").Replace(")", "_").Replace("'", "");

                                    drValueResults[TextWithStripAll] = dr[TextWithStripAll];
                                }

                                FinalDeduction.Rows.Add(drValueResults);
                            }

                            dt.Tables.Add(FinalDeduction);

                            // The builder receives ColumnList, Final, FinalProfitAndLoss,
                            // FinalBalanceSheet and FinalDeduction in one dataset.
                            ExcelFile xlsFinal = CreateReportGHOTEL(dt);


                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {
                                xlsFinal.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                // This path saves in the older binary xls format, and the file
                                // name is taken from the period's month name and year.
                                xlsFinal.Save(ms, FlexCel.Core.TFileFormats.Xls);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Journal Report For Month of_" + period.MonthName + period.Year + ".xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());

                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                        }
                    }
                }
            }
            else if(GetGLID() == "KDF")
            {
                if (Check() == true)
                {
                    auditRecord("GENERATE", "", "CUSTOM_EXCEL", "GLREPORT", "GLREPORT", "");

                    // This path loads with "PROVISION" and clears isStandardReport, then leaves
                    // loading and output to ExportReport.
                    GetValue("PROVISION");
                    isStandardReport = false;
                    glObj.CustomGLReportType = "customexcel";
                    glObj.IsCustomGLReport = true;

                    // Only ExcelStandard, TextStandard and TextCustom lead to an export. Any other
                    // output format produces no response here.
                    if (glOutputFormat == Enums.GLOutputFormat.ExcelStandard)
                    {
                        ExportReport(AddOn.ReportFormat.Excel);
                    }
                    else if (glOutputFormat == Enums.GLOutputFormat.TextStandard ||
                             glOutputFormat == Enums.GLOutputFormat.TextCustom)
                    {
                        ExportReport(AddOn.ReportFormat.Text);
                    }
                }
            }
        }
    }
}
