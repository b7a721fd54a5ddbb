using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using EpayrollServiceLibrary;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The GL interface (005 GLBAL, GL output builders) in-process against the SQL Server stand-in: the GL file's
    /// name from the ledger's FILENAME parameter, with its running number,
    /// and the FLOGIC template field that picks a line's value by a condition on its row. MiscBAL reads the company database from
    /// bin/auth.config, which BalTests writes.
    /// </summary>
    public class GLTests
    {

        static GLTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
        }

        private static string Parameter(string key)
        {
            return new GLBAL().GLPara_GetParameter(new GL { CODE = "TGL", KEY = key }, Token());
        }

        private static AccessToken Token()
        {
            return new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } };
        }

        [Fact]
        public void ExcelGLFileIsNamedByTheLedgerPatternWithTheNextRunningNumber()
        {
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "DELETE FROM GLPARA WHERE CODE = 'TGL'",
                "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', 'TGL')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('FILENAME', 'TGL', 'GL+[COM.CODE]+_+[CODE]+_+[NNN]'), ('GL_RUNID', 'TGL', '7')");
            try
            {
                IGLOutputBAL output = new GLOutputFactoryBAL().CreateGLOutput(GLOutputFormat.Excel, "PAYROLL", Token());

                Assert.Equal("GLDEMO_PAYROLL_007", output.GetFileName(Token(), "PAYROLL"));
                Assert.Equal("8", Parameter("GL_RUNID"));
            }
            finally
            {
                // the ledger set before, put back
                Run("DELETE FROM GLPARA WHERE CODE = 'TGL'", "DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        [Fact]
        public void LogicFieldTakesTheColumnOrTextItsConditionPicksAndNothingOtherwise()
        {
            DataTable lines = new DataTable();
            lines.Columns.Add("GLType");
            lines.Columns.Add("Cost_Centre");
            GLOutputTemplate field = new GLOutputTemplate("TGL") { FormulaCode = "FLOGIC", FieldType = "D", Value = "[GLType=P:Cost_Centre,B:BANK]" };
            GLOutputTextBAL output = new GLOutputTextBAL();

            Assert.Equal("CC01", output.GetValue(field, lines.Rows.Add("P", "CC01")));
            Assert.Equal("BANK", output.GetValue(field, lines.Rows.Add("B", "CC01")));
            Assert.Equal("", output.GetValue(field, lines.Rows.Add("L", "CC01")));
        }

        /// <summary>
        /// The Excel GL output's GTOTAL field over a table with a float column (as a FLOAT amount reads back) and a decimal
        /// one: with the ROW comment each line gets its TOTAL, otherwise the grand total line sums each column.
        /// </summary>
        [Fact]
        public void GrandTotalRowAddsUpTheFloatAndDecimalAmountsOfEachLine()
        {
            DataSet data = new DataSet();
            DataTable lines = data.Tables.Add("PAY");
            lines.Columns.Add("ACCOUNT", typeof(string));
            lines.Columns.Add("DEBIT", typeof(decimal));
            lines.Columns.Add("CREDIT", typeof(double));
            lines.Rows.Add("4000", 100.25m, 50.5);
            GLOutputTemplate field = new GLOutputTemplate("TGL") { FormulaCode = "GTOTAL", Comment = "ROW", FieldType = "D", Value = "PAY" };

            DataTable grand = (DataTable)new GLOutputExcelBAL().GetValue(new GLOutputTemplate("TGL") { FormulaCode = "GTOTAL", Comment = "COLUMN", FieldType = "D", Value = "PAY" }, data);
            DataTable total = (DataTable)new GLOutputExcelBAL().GetValue(field, data);

            Assert.Equal(50.5, grand.Rows[0]["CREDIT"]);
            Assert.Equal(150.75m, total.Rows[0]["TOTAL"]);
        }

        /// <summary>
        /// The text GL file of the SCC template (GLOutputTextBAL.Generate), longer than the writer's buffer: the file
        /// holds the header line and every detail line.
        /// </summary>
        [Fact]
        public void SccTextGLFileHoldsEveryLineOfALongFile()
        {
            DataTable kept = Read("SELECT CELL, CODE, COLUMN_FROM, COLUMN_TO, COMMENT, DELIMITER, DESCRIPTION, FIELDTYPE, FORMULA_CODE, [VALUE] FROM GL_OUTPUT_TEMPLATE WHERE CODE = 'SCC'");
            Run("DELETE FROM GL_OUTPUT_TEMPLATE WHERE CODE = 'SCC'",
                "INSERT INTO GL_OUTPUT_TEMPLATE (CELL, CODE, COLUMN_FROM, COLUMN_TO, COMMENT, DELIMITER, DESCRIPTION, FIELDTYPE, FORMULA_CODE, [VALUE]) "
                + "VALUES ('', 'SCC', 0, 0, '', '', '', 'H', 'FIX', 'SCC GL'), ('', 'SCC', 0, 0, '', '', '', 'D', 'FIX', 'ONE DETAIL LINE OF THE GL FILE')");
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gl" + Guid.NewGuid().ToString("N"));
            string file = dir + "\\SCC.txt";
            try
            {
                DataSet data = new DataSet();
                DataTable lines = data.Tables.Add("GL");
                lines.Columns.Add("ACCOUNT", typeof(string));
                for (int i = 0; i < 200; i++)
                    lines.Rows.Add("4000");

                new GLOutputTextBAL().Generate("SCC", data, "202601", Token(), file);

                string[] written = System.IO.File.ReadAllLines(file);
                Assert.Equal("SCC GL", written[0]);
                Assert.Equal(200, written.Count(l => l == "ONE DETAIL LINE OF THE GL FILE"));
                Assert.Equal(201, written.Length);
            }
            finally
            {
                // the template set before, put back
                Run("DELETE FROM GL_OUTPUT_TEMPLATE WHERE CODE = 'SCC'");
                foreach (DataRow row in kept.Rows)
                    Run("INSERT INTO GL_OUTPUT_TEMPLATE (CELL, CODE, COLUMN_FROM, COLUMN_TO, COMMENT, DELIMITER, DESCRIPTION, FIELDTYPE, FORMULA_CODE, [VALUE]) VALUES ("
                        + string.Join(", ", row.ItemArray.Select(v => v == DBNull.Value ? "NULL" : "N'" + v.ToString().Replace("'", "''") + "'")) + ")");
                System.IO.File.Delete(file);
                if (System.IO.Directory.Exists(dir))
                    System.IO.Directory.Delete(dir, true);
            }
        }

        // The GL interface page (GL/N_GLIndex), its standard Excel report: the run (GLBAL.Fulltime_GLProcess) of the
        // ledger set up (E_SETUP0 GLID, its GLFORMAT) takes the employee paid in the login period's end-month cycle,
        // his cost centre allocation (COSTCTR) and the ledger accounts of his category's pay code (GLHEADER_NEW), and
        // the report lists the debit and credit lines.
        [Fact]
        public void GLReportOfThePageHoldsTheDebitAndCreditLinesOfThePaidEmployee()
        {
            string emp = "GL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            // the ledger the run takes (E_SETUP0 GLID), its output format and file name: its own, the one set put back after
            var db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            var ledger = new DataTable();
            db.FillTable("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'", false, ref ledger);
            db.CloseConnection();
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + emp + "')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', '" + emp + "', 'Excel'), ('FILENAME', '" + emp + "', 'GL+[CODE]')");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Lee', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/N_GLIndex.aspx");
                    Assert.Contains("value=\"" + emp + "\"", page);
                    string report = site.PostBack("GL/N_GLIndex.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbCycle1$1", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "btnStandardReportExcel", "btnStandardReportExcel" },
                    });
                    // the workbook's strings: the employee, his cost centre and the two accounts
                    Assert.True(report.Contains("D" + emp), System.Text.RegularExpressions.Regex.Match(report, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    Assert.Contains("C" + emp, report);
                    Assert.Contains("CC" + emp, report);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM GLPARA WHERE CODE = '" + emp + "'", "DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        // The GARVILIO GL interface page (GL/GLIndex_GARVILIO), its Excel report (the start-preview button): with the
        // GARVILIO ledger set up (E_SETUP0 GLID), the companies and departments of the lists (all, as none is ticked)
        // and the employee range, the run lists the employee's debit and credit lines with his cost centre.
        [Fact]
        public void GarvilioGLReportListsTheDebitAndCreditLinesOfThePaidEmployee()
        {
            string emp = "GV" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = 'D" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            // the ledger the run takes (E_SETUP0 GLID) and the GARVILIO output format: the ones set put back after
            var db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            var ledger = new DataTable();
            db.FillTable("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'", false, ref ledger);
            var para = new DataTable();
            db.FillTable("SELECT [KEY], PARAMETER FROM GLPARA WHERE CODE = 'GARVILIO'", false, ref para);
            db.CloseConnection();
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', 'GARVILIO')",
                "DELETE FROM GLPARA WHERE CODE = 'GARVILIO'", "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', 'GARVILIO', 'Excel')");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Lim', 'DEMO', '2020-01-01')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + emp + "', 'Dept " + emp + "', 'DEP', 1)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY, DEPARTMENT) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "', 'D" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY, DEPARTMENT, CATEGORY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO', 'D" + emp + "', '" + emp + "')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLIndex_GARVILIO.aspx");
                    Assert.Contains("value=\"" + emp + "\"", page);
                    byte[] xls = site.PostBackForFile("GL/GLIndex_GARVILIO.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "btnStartPreview", "btnStartPreview" },
                    });
                    Assert.True(xls.Length > 4 && xls[0] == 0xD0, System.Text.Encoding.UTF8.GetString(xls, 0, Math.Min(xls.Length, 2000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new System.IO.MemoryStream(xls)).GetSheetAt(0);
                    var lines = new System.Collections.Generic.List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                    {
                        NPOI.SS.UserModel.IRow row = sheet.GetRow(r);
                        if (row != null && row.GetCell(0)?.ToString() == emp)
                            lines.Add(row.GetCell(2) + " " + row.GetCell(4) + " " + row.GetCell(6) + " " + row.GetCell(9));
                    }
                    Assert.Contains("CC" + emp + " D" + emp + " D 4321", lines);
                    Assert.Contains("CC" + emp + " C" + emp + " C 4321", lines);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM GLPARA WHERE CODE = 'GARVILIO'", "DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in para.Rows)
                    Run("INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('" + row[0].ToString().Replace("'", "''") + "', 'GARVILIO', '" + row[1].ToString().Replace("'", "''") + "')");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        // The GARVILIO GL interface page's posting (GL/GLIndex_GARVILIO, its start button): with the pay period's GL
        // posting date (pay group GL of the login period), the run of the employee's debit and credit lines keeps the
        // document it posts to SAP: the company's header with the department's text and the posting date, and each
        // line's account, cost centre and amount (the credit negative), linked to the header.
        [Fact]
        public void GarvilioGLPostingKeepsTheSapDocumentOfThePaidEmployee()
        {
            string emp = "GS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM SAP_GL WHERE LINK_ID IN (SELECT ID FROM SAP_HEADER WHERE HEADER_TXT LIKE '%" + emp + "%')",
                "DELETE FROM SAP_AMT WHERE LINK_ID IN (SELECT ID FROM SAP_HEADER WHERE HEADER_TXT LIKE '%" + emp + "%')",
                "DELETE FROM SAP_HEADER WHERE HEADER_TXT LIKE '%" + emp + "%'",
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = 'D" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLERRORLOG WHERE ERRORDESCRIPTION = 'BAPI Connection Fail.'",
            };
            Run(cleanup);
            // the ledger the run takes (E_SETUP0 GLID), the GARVILIO parameters and the GL posting date: put back after
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            DataTable para = Read("SELECT [KEY], PARAMETER FROM GLPARA WHERE CODE = 'GARVILIO'");
            bool postingDate = Read("SELECT PERIOD FROM PGRP_TRX WHERE PAY_GROUP = 'GL' AND PERIOD = '202601'").Rows.Count == 0;
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', 'GARVILIO')",
                "DELETE FROM GLPARA WHERE CODE = 'GARVILIO'", "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', 'GARVILIO', 'Excel')");
            if (postingDate)
                Run("INSERT INTO PGRP_TRX (PAY_GROUP, YEAR, PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('GL', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Posting Poh', 'DEMO', '2020-01-01')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + emp + "', 'Dept " + emp + "', 'DEP', 1)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY, DEPARTMENT) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "', 'D" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY, DEPARTMENT, CATEGORY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO', 'D" + emp + "', '" + emp + "')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLIndex_GARVILIO.aspx");
                    Assert.Contains("value=\"" + emp + "\"", page);
                    string posted = site.PostBack("GL/GLIndex_GARVILIO.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "btnStart", "btnStart" },
                    });
                    // no setting names the GLBAPI folder its zip goes to, so the run ends on the GL error log
                    Assert.Contains(">BAPI Connection Fail.<", posted);
                    DataTable header = Read("SELECT ID, COMP, PSTNG_DATE, REF_DOC_NO FROM SAP_HEADER WHERE HEADER_TXT = 'DEMO_D" + emp + "_PAYROLL_202601F'");
                    Assert.Equal(1, header.Rows.Count);
                    Assert.Equal(new DateTime(2026, 1, 31), Convert.ToDateTime(header.Rows[0]["PSTNG_DATE"]));
                    Assert.Equal("202601F", header.Rows[0]["REF_DOC_NO"].ToString());
                    DataTable lines = Read("SELECT G.GL_ACCOUNT, G.COSTCENTER, A.AMT_DOCCUR FROM SAP_GL G JOIN SAP_AMT A ON A.LINK_ID = G.LINK_ID AND A.ITEMNO_ACC = G.ITEMNO_ACC WHERE G.LINK_ID = " + header.Rows[0]["ID"] + " ORDER BY G.ITEMNO_ACC");
                    var posting = new System.Collections.Generic.List<string>();
                    foreach (DataRow row in lines.Rows)
                        posting.Add(row[0] + " " + row[1] + " " + Convert.ToDecimal(row[2]));
                    Assert.Contains("0000D" + emp + " CC" + emp + " 4321", posting);
                    Assert.Contains("0000C" + emp + " CC" + emp + " -4321", posting);
                }
            }
            finally
            {
                Run(cleanup);
                if (postingDate)
                    Run("DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'GL' AND PERIOD = '202601'");
                Run("DELETE FROM GLPARA WHERE CODE = 'GARVILIO'", "DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in para.Rows)
                    Run("INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('" + row[0].ToString().Replace("'", "''") + "', 'GARVILIO', '" + row[1].ToString().Replace("'", "''") + "')");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        // The EVVIRIO entity grouping page (GL/GL_EVVIRIO_EntityGrouping): a cost centre not yet grouped is offered, and
        // saving it under the company and entity category (CODE ECG, by its ID) stores the grouping, which the page's
        // grid of that company and category then lists with the cost centre's description.
        [Fact]
        public void EvvirioEntityGroupingSavesTheCostCentreUnderTheCompanyAndCategory()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string category = "ECG" + tag, costCentre = "CC" + tag;
            string[] cleanup =
            {
                "DELETE FROM GL_EVVIRIO_EntityGrouping WHERE CostCenterCode = '" + costCentre + "'",
                "DELETE FROM CODE WHERE (CATEGORY = 'ECG' AND CODE = '" + category + "') OR (CATEGORY = 'CST' AND CODE = '" + costCentre + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + category + "', 'Entity " + tag + "', 'ECG', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + costCentre + "', 'Centre " + tag + "', 'CST', 1)");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            var id = new DataTable();
            db.FillTable("SELECT ID FROM CODE WHERE CATEGORY = 'ECG' AND CODE = '" + category + "'", false, ref id);
            db.CloseConnection();
            string categoryId = id.Rows[0][0].ToString();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GL_EVVIRIO_EntityGrouping.aspx");
                    Assert.Contains("<option value=\"" + costCentre + "\"", page);
                    string saved = site.PostBack("GL/GL_EVVIRIO_EntityGrouping.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlTopCompany", "DEMO" }, { "ddlTopCategory", categoryId }, { "hdnCompanyValue", "DEMO" }, { "hdnCategoryValue", categoryId },
                        { "ddlCostCenter", costCentre }, { "hdnSelectedCostCenter", costCentre }, { "btnSave", "btnSave" },
                    });
                    string grid = saved.Substring(saved.IndexOf("id=\"gvEntityGrouping\""));
                    grid = grid.Substring(0, grid.IndexOf("</table>"));
                    Assert.Contains(costCentre, grid);
                    Assert.Contains("Centre " + tag, grid);
                    // no longer offered for grouping
                    Assert.DoesNotContain("<option value=\"" + costCentre + "\"", saved);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The EVVIRIO line item mapping page (GL/GL_EVVIRIO_LineItemMapping): a line item saved under a line header
        // (PICKLIST LINEHEADER) with its SAP account (GLCODE of category "SAP Account") is stored, and the page's
        // grid of that header then lists it with the account and sort number.
        [Fact]
        public void EvvirioLineItemMappingSavesTheLineItemUnderTheHeader()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string header = "LH" + tag, item = "Item " + tag, sap = "SAP" + tag;
            string[] cleanup =
            {
                "DELETE FROM GL_EVVIRIO_LineItemMapping WHERE LineHeader = '" + header + "'",
                "DELETE FROM PICKLIST WHERE SETCODE = 'LINEHEADER' AND ITEMCODE = '" + header + "'",
                "DELETE FROM GLCODE WHERE GLCODE = '" + sap + "'",
            };
            Run(cleanup);
            Run("INSERT INTO PICKLIST (SETCODE, ITEMCODE, ITEMLABEL, SORTNO) VALUES ('LINEHEADER', '" + header + "', 'Header " + tag + "', 0)",
                "INSERT INTO GLCODE (GLCODE, [DESC], GLCATEGORY) VALUES ('" + sap + "', 'Account " + tag + "', 'SAP Account')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GL_EVVIRIO_LineItemMapping.aspx");
                    Assert.Contains("<option value=\"" + sap + "\"", page);
                    string saved = site.PostBack("GL/GL_EVVIRIO_LineItemMapping.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlLineHeader", header }, { "txtLineItemEntry", item }, { "txtSortNoEntry", "7" },
                        { "ddlSAPAccount", sap }, { "hdnEditId", "" }, { "btnSave", "btnSave" },
                    });
                    string grid = saved.Substring(saved.IndexOf("id=\"gvLineItemMapping\""));
                    grid = grid.Substring(0, grid.IndexOf("</table>"));
                    Assert.Contains("<td>" + header + "</td><td>" + item + "</td><td>" + sap + "</td>", grid);
                    Assert.Contains("<td>7</td>", grid);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The EVVIRIO pay item grouping page (GL/GL_EVVIRIO_PayItemGrouping): a pay code of the login year 2026 (ALLOWNCE)
        // saved under a line item of a header (picked in turn, each list posting back) is listed by the line item's
        // grid with the pay code's description.
        [Fact]
        public void EvvirioPayItemGroupingSavesThePayCodeUnderTheLineItem()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string header = "PH" + tag, code = "PG" + tag;
            string[] cleanup =
            {
                "DELETE FROM GL_EVVIRIO_PayItemGrouping WHERE PAYCODE = '" + code + "'",
                "DELETE FROM GL_EVVIRIO_LineItemMapping WHERE LineHeader = '" + header + "'",
                "DELETE FROM PICKLIST WHERE SETCODE = 'LINEHEADER' AND ITEMCODE = '" + header + "'",
                "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'",
            };
            Run(cleanup);
            Run("INSERT INTO PICKLIST (SETCODE, ITEMCODE, ITEMLABEL, SORTNO) VALUES ('LINEHEADER', '" + header + "', 'Header " + tag + "', 0)",
                "INSERT INTO GL_EVVIRIO_LineItemMapping (LineHeader, LineItem, SortNo) VALUES ('" + header + "', 'Item " + tag + "', 1)",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [DESC], [YEAR]) VALUES ('" + code + "', 'Allowance " + tag + "', '2026')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GL_EVVIRIO_PayItemGrouping.aspx");
                    Assert.Contains("<option value=\"" + code + "\"", page);
                    var fields = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlLineHeader", header }, { "ddlPayCode", code }, { "__EVENTTARGET", "ddlLineHeader" },
                    };
                    page = site.PostBack("GL/GL_EVVIRIO_PayItemGrouping.aspx", page, fields);
                    var item = System.Text.RegularExpressions.Regex.Match(page, "<option value=\"(\\d+)\">Item " + tag);
                    Assert.True(item.Success, "line item not offered");
                    fields["ddlLineItem"] = item.Groups[1].Value;
                    fields["__EVENTTARGET"] = "ddlLineItem";
                    page = site.PostBack("GL/GL_EVVIRIO_PayItemGrouping.aspx", page, fields);
                    fields["__EVENTTARGET"] = "";
                    fields["hdnSelectedPayCode"] = code;
                    fields["hdnEditId"] = "";
                    fields["btnSave"] = "btnSave";
                    string saved = site.PostBack("GL/GL_EVVIRIO_PayItemGrouping.aspx", page, fields);
                    string grid = saved.Substring(saved.IndexOf("id=\"gvPayItemGrouping\""));
                    grid = grid.Substring(0, grid.IndexOf("</table>"));
                    Assert.Contains("<td>" + item.Groups[1].Value + "</td><td>" + code + "</td><td>Allowance " + tag + "</td>", grid);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The EVVIRIO cost allocation report (GL/GL_EVVIRIO_CostAllocationReport), its Excel export: with the EVVIRIO
        // ledger set up (E_SETUP0 GLID), a pay code grouped under a line item of an active line header
        // (PICKLIST LINEHEADER) and paid to an employee in a cost centre grouped under the company and an entity
        // category, the workbook heads a column with the cost centre and lists the item's amount under it
        // (SP_Get_EVVIRIO_CostAllocationData).
        [Fact]
        public void EvvirioCostAllocationReportListsThePayOfTheLineItemUnderTheCostCentre()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CA" + tag, header = "CH" + tag, code = "CP" + tag, centre = "CC" + tag, entity = "CE" + tag;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GL_EVVIRIO_PayItemGrouping WHERE PAYCODE = '" + code + "'",
                "DELETE FROM GL_EVVIRIO_LineItemMapping WHERE LineHeader = '" + header + "'",
                "DELETE FROM PICKLIST WHERE SETCODE = 'LINEHEADER' AND ITEMCODE = '" + header + "'",
                "DELETE FROM GL_EVVIRIO_EntityGrouping WHERE CostCenterCode = '" + centre + "'",
                "DELETE FROM CODE WHERE (CATEGORY = 'CST' AND CODE = '" + centre + "') OR (CATEGORY = 'ECG' AND CODE = '" + entity + "')",
            };
            Run(cleanup);
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', 'EVVIRIO')");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Alloc Ang', 'DEMO', '2020-01-01')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + centre + "', 'Centre " + tag + "', 'CST', 1), ('" + entity + "', 'Entity " + tag + "', 'ECG', 1)",
                "INSERT INTO GL_EVVIRIO_EntityGrouping (CompanyCode, CategoryID, CostCenterCode, SortNo) SELECT 'DEMO', ID, '" + centre + "', 1 FROM CODE WHERE CATEGORY = 'ECG' AND CODE = '" + entity + "'",
                "INSERT INTO PICKLIST (SETCODE, ITEMCODE, ITEMLABEL, SORTNO) VALUES ('LINEHEADER', '" + header + "', 'Header " + tag + "', 0)",
                "INSERT INTO GL_EVVIRIO_LineItemMapping (LineHeader, LineItem, SortNo) VALUES ('" + header + "', 'Item " + tag + "', 1)",
                "INSERT INTO GL_EVVIRIO_PayItemGrouping (LineItemMapId, PAYCODE) SELECT ID, '" + code + "' FROM GL_EVVIRIO_LineItemMapping WHERE LineHeader = '" + header + "'",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, COSTCENTER) VALUES ('202601', 'E', '" + emp + "', '" + code + "', 'ALLOW', 1234.5, 0, 'DEMO', '" + centre + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GL_EVVIRIO_CostAllocationReport.aspx");
                    Assert.Contains("<option selected=\"selected\" value=\"202601\">", page);
                    byte[] xls = site.PostBackForFile("GL/GL_EVVIRIO_CostAllocationReport.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlReport", "CAR" }, { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$1", "E" },
                        { "btnExportExcel", "btnExportExcel" },
                    });
                    Assert.True(xls.Length > 4 && (xls[0] == 0xD0 || xls[0] == (byte)'P'), System.Text.Encoding.UTF8.GetString(xls, 0, Math.Min(xls.Length, 2000)));
                    NPOI.SS.UserModel.ISheet sheet = NPOI.SS.UserModel.WorkbookFactory.Create(new System.IO.MemoryStream(xls)).GetSheetAt(0);
                    int column = -1;
                    foreach (NPOI.SS.UserModel.ICell cell in sheet.GetRow(5).Cells)
                        if (cell.ToString() == "Centre " + tag) column = cell.ColumnIndex;
                    Assert.True(column >= 0, "no column of the cost centre");
                    string amount = null;
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r)?.GetCell(5)?.ToString() == "Item " + tag)
                            amount = sheet.GetRow(r).GetCell(column)?.ToString();
                    Assert.Equal("1234.5", amount);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }
            // The CHEER GL interface page (GL/GLIndex_Cheer), its preview: with a ledger of no STATUS F set up (E_SETUP0 GLID),
        // the report page it hands on to (GL/GLReport) runs the part-time GL (GLAdapter.GL_REPORT_PARTTIME_THET3): the
        // employee's basic pay is split over the working stores of his time card by their hours, and each store gets
        // the debit and credit lines of his category's pay code accounts.
        [Fact]
        public void CheerGLPreviewSplitsThePayOverTheTimeCardStoresByTheirHours()
        {
            string emp = "GC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM TIMECARD WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'", "DELETE FROM GLCODE WHERE GLCODE IN ('D" + emp + "', 'C" + emp + "')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            // the ledger the run takes (E_SETUP0 GLID): its own, the one set put back after
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + emp + "')");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Store Soh', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, FREQUENCY, COSTCENTER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 1000, 0, 10, 'HQ', 'DEMO', '" + emp + "')",
                "INSERT INTO TIMECARD (EMP_NO, WORKING_STORE, [Period], TOT_HR, T10_HR, T15_HR, T20_HR, TPH_HR) VALUES ('" + emp + "', 'S1" + emp + "', '202601', 6, 6, 0, 0, 0), ('" + emp + "', 'S2" + emp + "', '202601', 4, 4, 0, 0, 0)",
                "INSERT INTO GLCODE (GLCODE, GLTYPE, [DESC]) VALUES ('D" + emp + "', 'P', 'Wages " + emp + "'), ('C" + emp + "', 'P', 'Accrued " + emp + "')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLIndex_Cheer.aspx");
                    Assert.Contains("value=\"" + emp + "\"", page);
                    byte[] xls = site.PostBackForFile("GL/GLIndex_Cheer.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "txtPostingDate", "2026-01-31" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "btnStartPreview", "btnStartPreview" },
                    });
                    Assert.True(xls.Length > 4 && xls[0] == 0xD0, System.Text.RegularExpressions.Regex.Match(System.Text.Encoding.UTF8.GetString(xls), "alert\\([^)]*\\)|Prompt\\([^)]*\\)|Exception[^<]*").Value);
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new System.IO.MemoryStream(xls)).GetSheetAt(0);
                    var lines = new System.Collections.Generic.List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                    {
                        NPOI.SS.UserModel.IRow row = sheet.GetRow(r);
                        if (row == null || row.GetCell(0)?.ToString() != emp)
                            continue;
                        var cells = new System.Collections.Generic.List<string>();
                        foreach (NPOI.SS.UserModel.ICell cell in row.Cells)
                            cells.Add(cell.ToString());
                        lines.Add(string.Join(" ", cells));
                    }
                    Assert.True(lines.Count == 4, string.Join("\n", lines));
                    Assert.Contains(lines, l => l.Contains("S1" + emp) && l.Contains("D" + emp + " ") && l.Contains(" D ") && l.Contains("600"));
                    Assert.Contains(lines, l => l.Contains("S1" + emp) && l.Contains("C" + emp + " ") && l.Contains(" C ") && l.Contains("600"));
                    Assert.Contains(lines, l => l.Contains("S2" + emp) && l.Contains("D" + emp + " ") && l.Contains(" D ") && l.Contains("400"));
                    Assert.Contains(lines, l => l.Contains("S2" + emp) && l.Contains("C" + emp + " ") && l.Contains(" C ") && l.Contains("400"));
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }
            // The GL code setup page's preview (GL/GLCodeSetup, its preview button): the GL code report it hands on to
        // (GL/GLCodeReport) shows the ledger's codes with their description, type and sequence.
        [Fact]
        public void GLCodePreviewListsTheCodeWithItsDescriptionAndType()
        {
            string code = "GK" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            Run("DELETE FROM GLCODE WHERE GLCODE = '" + code + "'",
                "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL]) VALUES ('" + code + "', 'Salaries " + code + "', 'B', 7, 'C')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLCodeSetup.aspx");
                    Assert.Contains("Salaries " + code, page);
                    string report = site.PostBack("GL/GLCodeSetup.aspx", page, new System.Collections.Generic.Dictionary<string, string> { { "btnPreview", "btnPreview" } });
                    Assert.Contains("GL Code Report", report);
                    var row = System.Text.RegularExpressions.Regex.Match(report, "<tr>(?:(?!</tr>).)*" + code + "(?:(?!</tr>).)*</tr>", System.Text.RegularExpressions.RegexOptions.Singleline).Value;
                    Assert.True(row.Contains("Salaries " + code) && row.Contains(">B<") && row.Contains(">7<"), row.Length > 0 ? row : System.Text.RegularExpressions.Regex.Match(report, "alert\\([^)]*\\)|Prompt\\([^)]*\\)|Exception[^<]*").Value);
                }
            }
            finally
            {
                Run("DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            }
        }
            // The GL code setup page (GL/GLCodeSetup): a new code entered and saved ("btnAddGLCode") is kept in GLCODE
        // with its description and type, stamped with the user and the date in GetTodayDateTimeFormat's form.
        [Fact]
        public void GLCodeSetupSavesTheNewCodeWithItsDescriptionAndType()
        {
            string code = "GS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            Run("DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLCodeSetup.aspx");
                    string saved = site.PostBack("GL/GLCodeSetup.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "txtGLCODE", code }, { "txtDESC", "Wages " + code }, { "ddlGLTYPE", "B" }, { "txtSEQ", "3" },
                        { "btnAddGLCode", "btnAddGLCode" },
                    });
                    DataTable row = Read("SELECT GLCODE, [DESC], GLTYPE, CREATEDUSERID FROM GLCODE WHERE GLCODE = '" + code + "'");
                    Assert.True(row.Rows.Count == 1,
                        System.Text.RegularExpressions.Regex.Match(saved, "alert\\([^)]*\\)|Prompt\\([^)]*\\)|Exception[^<]*").Value);
                    Assert.Equal("Wages " + code, row.Rows[0]["DESC"].ToString().Trim());
                    Assert.Equal("B", row.Rows[0]["GLTYPE"].ToString().Trim());
                    Assert.Equal("ADMIN", row.Rows[0]["CREATEDUSERID"].ToString().Trim());
                }
            }
            finally
            {
                Run("DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            }
        }
            // The GL line setup page (GL/GLLineSetup): a new line (its add-new entry, saved with "save and view list") is
        // kept in GLLINE, whose lines the GL headers' debit and credit lines name, and the page's list shows it.
        [Fact]
        public void GLLineSetupSavesTheNewLineAndListsIt()
        {
            string line = "Line " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            Run("DELETE FROM GLLINE WHERE [DESC] = '" + line + "'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLLineSetup.aspx");
                    string entry = site.PostBack("GL/GLLineSetup.aspx", page, new System.Collections.Generic.Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    string saved = site.PostBack("GL/GLLineSetup.aspx", entry, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "txtDescription", line }, { "btnSaveAndViewList", "btnSaveAndViewList" },
                    });
                    Assert.True(Read("SELECT ID FROM GLLINE WHERE [DESC] = '" + line + "'").Rows.Count == 1,
                        System.Text.RegularExpressions.Regex.Match(saved, "alert\\([^)]*\\)|Prompt\\([^)]*\\)|Exception[^<]*").Value);
                    Assert.Contains(line, saved);
                }
            }
            finally
            {
                Run("DELETE FROM GLLINE WHERE [DESC] = '" + line + "'");
            }
        }
            // The GL category map page (GL/CategoryMap): the ledger accounts of the source category's pay codes
        // (GLHEADER_NEW) are copied to the target category, both picked from the categories of the ledger's GL type
        // (GLPARA GL_TYPE: the CODE category listed).
        [Fact]
        public void CategoryMapCopiesThePayCodeAccountsToTheTargetCategory()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            DataTable glType = Read("SELECT PARAMETER FROM GLPARA WHERE [KEY] = 'GL_TYPE'");
            string category = glType.Rows.Count > 0 ? glType.Rows[0][0].ToString().Trim() : "CAT";
            string[] cleanup =
            {
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY IN ('S" + tag + "', 'T" + tag + "')",
                "DELETE FROM CODE WHERE CATEGORY = '" + category + "' AND CODE IN ('S" + tag + "', 'T" + tag + "')",
            };
            Run(cleanup);
            if (glType.Rows.Count == 0)
                Run("INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GL_TYPE', 'GLT" + tag + "', 'CAT')");
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('S" + tag + "', 'Source " + tag + "', '" + category + "', 1), ('T" + tag + "', 'Target " + tag + "', '" + category + "', 1)",
                "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT) VALUES ('S" + tag + "', 'BASIC', 'Basic', 'D" + tag + "', 'C" + tag + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/CategoryMap.aspx");
                    Assert.Contains("value=\"T" + tag + "\"", page);
                    string copied = site.PostBack("GL/CategoryMap.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "ddlSourceCategory", "S" + tag }, { "ddlTargetCategory", "T" + tag }, { "btnOK", "btnOK" },
                    });
                    Assert.Contains("Copy Successful.", copied);
                    DataTable target = Read("SELECT ALLOW_CODE, DR_ACCOUNT, CR_ACCOUNT FROM GLHEADER_NEW WHERE CATEGORY = 'T" + tag + "'");
                    Assert.Equal(1, target.Rows.Count);
                    Assert.Equal("BASIC D" + tag + " C" + tag, target.Rows[0][0].ToString().Trim() + " " + target.Rows[0][1].ToString().Trim() + " " + target.Rows[0][2].ToString().Trim());
                }
            }
            finally
            {
                Run(cleanup);
                if (glType.Rows.Count == 0)
                    Run("DELETE FROM GLPARA WHERE [KEY] = 'GL_TYPE' AND CODE = 'GLT" + tag + "'");
            }
        }

        // The performance GL run (GLBAL.Fulltime_GLProcess, ledger CBTL) of an employee paid in the period but with no
        // cost centre allocation (COSTCTR) for it: the run completes and its error log names the employee, where the
        // empty allocation list used to abort the whole run.
        [Fact]
        public void CbtlGLRunLogsThePaidEmployeeWithoutCostCentreAllocation()
        {
            string emp = "GC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Chan', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            try
            {
                DataSet result = new GLBAL().Fulltime_GLProcess(new GL { CODE = "CBTL", GLTYPE = "F", GLReportFormat = "excel" },
                    new ReportUtility { EmpNo = "'" + emp + "'", Company = "AND P.COMPANY IN ('DEMO') ", DepFrom = "" },
                    new Period { Value = "202601" }, new Cycle { sCycle = "E" }, new Query { XQuery = "", UQuery = "" }, Token());

                Assert.Equal(1, result.Tables["dtEmp"].Rows.Count);
                Assert.Contains(result.Tables["GLERRORLOG"].Rows.Cast<DataRow>(), r => string.Join(" ", r.ItemArray).Contains("EMPLOYEE " + emp + " EMPLOYEE CAREER COSTCENTER"));
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The GL run moves the employees' cash and cheque payments out of the credit line of the ledger's account into
        // lines of their own (GLBAL.SplitBankPaymentRecord, TSA_SAP): with two credit lines on the account, each payment
        // is taken from the first line and gets its own line, so the account's credit total stays the same.
        [Fact]
        public void TsaSapCashPaymentsOfTwoEmployeesEachGetTheirOwnLineAndKeepTheCreditTotal()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emps = "'A" + tag + "', 'B" + tag + "'";
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE IN (" + emps + ")", "DELETE FROM BANKTRX WHERE EMP_NO IN (" + emps + ")",
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY = 'BR" + tag + "'",
            };
            Run(cleanup);
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY) VALUES ('202601', 'E', 'A" + tag + "', 'BASIC', 'WAGES', 100, 0, 'DEMO'), ('202601', 'E', 'B" + tag + "', 'BASIC', 'WAGES', 50, 0, 'DEMO')",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT) VALUES ('A" + tag + "', '202601', 'E', 'CASH', 100), ('B" + tag + "', '202601', 'E', 'CASH', 50)",
                "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, DR_ACCOUNT, CR_ACCOUNT) VALUES ('BR" + tag + "', 'CASH', 'D" + tag + "', 'C" + tag + "')");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            try
            {
                DataTable lines = new DataTable();
                lines.Columns.Add("Debit_Credit");
                lines.Columns.Add("GLCode");
                lines.Columns.Add("ShowCredit", typeof(decimal));
                lines.Rows.Add("C", "C" + tag, 500m);
                lines.Rows.Add("C", "C" + tag, 400m);
                DataTable employees = new DataTable();
                employees.Columns.Add("EMP_CODE");
                employees.Columns.Add("BRANCH_CODE");
                employees.Rows.Add("A" + tag, "BR" + tag);
                employees.Rows.Add("B" + tag, "BR" + tag);
                GLBAL gl = new GLBAL();
                typeof(BaseBAL).GetField("zo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(gl, db);
                object[] args = { lines, new Period { Value = "202601" }, new Cycle { sCycle = "E" }, emps, new GL { CODE = "TSA_SAP" }, new Query(), null, db, employees };
                typeof(GLBAL).GetMethod("SplitBankPaymentRecord", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(gl, args);

                decimal[] credits = ((DataTable)args[0]).Select("", "ShowCredit").Select(r => (decimal)r["ShowCredit"]).ToArray();
                Assert.Equal(new[] { 50m, 100m, 350m, 400m }, credits);
            }
            finally
            {
                db.CloseConnection();
                Run(cleanup);
            }
        }

        // The GL header save (GLAdapter.GLHeader_SaveTable) keeps an assignment text with an apostrophe as typed.
        [Fact]
        public void GLHeaderSaveKeepsAnAssignmentWithAnApostrophe()
        {
            string cat = "GQ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            Run("DELETE FROM GLHEADER WHERE CATEGORY = '" + cat + "'");
            DbConnect db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            try
            {
                var line = new System.Collections.Generic.Dictionary<string, object> { { "Category", cat }, { "Debit_Credit", "D" }, { "GLCode", "G1" }, { "Line", "1001" }, { "Profit_Center", "" }, { "Assignment", "Men's wear" }, { "CHANGES", "0" } };
                Assert.True(new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter().GLHeader_SaveTable(ref db, false, line), db.ErrMsg);
                Assert.Equal("Men's wear", Read("SELECT ASSIGNMENT FROM GLHEADER WHERE CATEGORY = '" + cat + "'").Rows[0][0].ToString());
            }
            finally
            {
                db.CloseConnection();
                Run("DELETE FROM GLHEADER WHERE CATEGORY = '" + cat + "'");
            }
        }

        private static void GLSessionOn()
        {
            var context = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/ePayroll/GL/GLReport.aspx", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(context, new System.Web.SessionState.HttpSessionStateContainer("S1", new System.Web.SessionState.SessionStateItemCollection(),
                new System.Web.HttpStaticObjectsCollection(), 20, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            context.Session["DbToken"] = TestDatabase.Token;
            context.Session["CODE"] = "";
            System.Web.HttpContext.Current = context;
        }

        private static DataTable PartTimeGL(string emp, string cycle)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            try
            {
                var parameter = new System.Collections.Generic.Dictionary<string, object> { { "GroupBy", "" }, { "SortBy", "EMPCODE" }, { "Method", "excel" } };
                var employee = new System.Collections.Generic.Dictionary<string, object> { { "FromToEmployee", emp }, { "PERIOD", "202601" }, { "CYCLE", cycle }, { "XQUERY", "" }, { "UQUERY", "" } };
                var transaction = new System.Collections.Generic.Dictionary<string, object> { { "EMPCODE", "" }, { "PERIOD", "202601" }, { "CYCLE", cycle }, { "XQUERY", "" }, { "UQUERY", "" } };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                DataSet ds = adapter.GL_REPORT_PARTTIME_THET3("'" + emp + "'", db, parameter, employee, transaction);
                Assert.True(ds != null, adapter.ErrMsg);
                return ds.Tables[0];
            }
            finally { db.CloseConnection(); }
        }

        // The part-time GL (GLAdapter.GL_REPORT_PARTTIME_THET3) posts a six-figure basic pay with its cents.
        [Fact]
        public void PartTimeGLPostsASixFigurePayWithItsCents()
        {
            string emp = "GF" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM TIMECARD WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'", "DELETE FROM GLCODE WHERE GLCODE IN ('D" + emp + "', 'C" + emp + "')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Store Soh', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, FREQUENCY, COSTCENTER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 123456.78, 0, 10, 'HQ', 'DEMO', '" + emp + "')",
                "INSERT INTO TIMECARD (EMP_NO, WORKING_STORE, [Period], TOT_HR, T10_HR, T15_HR, T20_HR, TPH_HR) VALUES ('" + emp + "', 'S1" + emp + "', '202601', 10, 10, 0, 0, 0)",
                "INSERT INTO GLCODE (GLCODE, GLTYPE, [DESC]) VALUES ('D" + emp + "', 'P', 'Wages " + emp + "'), ('C" + emp + "', 'P', 'Accrued " + emp + "')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'BASIC', '" + emp + "')");
            GLSessionOn();
            try
            {
                DataTable result = PartTimeGL(emp, "E");
                Assert.Equal(2, result.Rows.Count);
                Assert.Equal(123456.78m, Convert.ToDecimal(result.Select("Debit_Credit = 'D'")[0]["ShowDebit"]));
                Assert.Equal(123456.78m, Convert.ToDecimal(result.Select("Debit_Credit = 'C'")[0]["ShowCredit"]));
            }
            finally { System.Web.HttpContext.Current = null; Run(cleanup); }
        }

        // The part-time GL of a bonus run posts the employee's CPF although his category has no BONUCPF accounts.
        [Fact]
        public void PartTimeGLOfABonusRunPostsTheCpfOfACategoryWithoutBonusCpfAccounts()
        {
            string emp = "GB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + emp + "'", "DELETE FROM GLCODE WHERE GLCODE IN ('D" + emp + "', 'C" + emp + "')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Bonus Bee', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, FREQUENCY, COSTCENTER, COMPANY, CATEGORY) VALUES ('202601', 'B', '" + emp + "', 'CPFEMP', 'CPF', 200, 340, 0, 'HQ', 'DEMO', '" + emp + "')",
                "INSERT INTO GLCODE (GLCODE, GLTYPE, [DESC]) VALUES ('D" + emp + "', 'P', 'CPF expense " + emp + "'), ('C" + emp + "', 'P', 'CPF payable " + emp + "')",
                "INSERT INTO GLHEADER_NEW (DR_ACCOUNT, CR_ACCOUNT, ALLOW_CODE, CATEGORY) VALUES ('D" + emp + "', 'C" + emp + "', 'CPFEE', '" + emp + "'), ('D" + emp + "', 'C" + emp + "', 'CPFER', '" + emp + "')");
            GLSessionOn();
            try
            {
                DataTable result = PartTimeGL(emp, "B");
                Assert.Equal(200m, Convert.ToDecimal(result.Select("PayCode = 'CPFEE' AND Debit_Credit = 'D'")[0]["ShowDebit"]));
                Assert.Equal(200m, Convert.ToDecimal(result.Select("PayCode = 'CPFEE' AND Debit_Credit = 'C'")[0]["ShowCredit"]));
            }
            finally { System.Web.HttpContext.Current = null; Run(cleanup); }
        }

        // Split_CPFEMP (019 GLPerformanceAdapter): each employee's CPFEE and CPFER lines take that employee's own
        // voluntary CPF (VOLEECPF added to the employee side, VOLERCPF taken off the employer side), not the first
        // voluntary row of the run.
        [Fact]
        public void CpfSplitFoldsInEachEmployeesOwnVoluntaryCpf()
        {
            var trx = new DataTable();
            foreach (string c in new[] { "EMPCODE", "PAYCODE", "TRIAL_RUN", "SELECT" }) trx.Columns.Add(c);
            trx.Columns.Add("AMT_EE", typeof(decimal));
            trx.Columns.Add("AMT_ER", typeof(decimal));
            trx.Rows.Add("E1", "CPFEMP", "F", "T", 200m, 300m);
            trx.Rows.Add("E2", "CPFEMP", "F", "T", 100m, 150m);
            trx.Rows.Add("E2", "VOLEECPF", "F", "T", 50m, 0m);
            trx.Rows.Add("E2", "VOLERCPF", "F", "T", 0m, 40m);
            object[] args = { trx, new GL { CODE = "STD" }, false };
            typeof(Lorrerex.eSolution.ePayroll.Adapter.GLPerformanceAdapter).GetMethod("Split_CPFEMP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(new Lorrerex.eSolution.ePayroll.Adapter.GLPerformanceAdapter(), args);
            trx = (DataTable)args[0];

            Assert.Equal(new[] { "E1:CPFEE:200", "E1:CPFER:300", "E2:CPFEE:150", "E2:CPFER:110" },
                trx.Select("PAYCODE IN ('CPFEE','CPFER')", "EMPCODE, PAYCODE").Select(r => r["EMPCODE"] + ":" + r["PAYCODE"] + ":" + (r["PAYCODE"].ToString() == "CPFEE" ? r["AMT_EE"] : r["AMT_ER"])));
        }

        // The GL code setup page (GL/GLCodeSetup) of a ledger outside the service path (no GLID of its own, as the
        // demo's): a new code saved ("btnAddGLCode") goes to the audit trail (AUDITMAIN, table GLCODE) with the code
        // and the type entered, one INSERT row each (the type's row, which holds no code, written in the same seconds).
        [Fact]
        public void GLCodeSetupAuditsTheNewCodeWithItsType()
        {
            string code = "GU" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string codeRow = "FROM AUDITMAIN WHERE TABLENAME = 'GLCODE' AND FIELDNAME = 'GLCODE' AND OP = 'INSERT' AND NEW_VALUE = '" + code + "'";
            const string typeRow = "FROM AUDITMAIN WHERE TABLENAME = 'GLCODE' AND FIELDNAME = 'TYPE' AND OP = 'INSERT' AND USERID = 'ADMIN' AND TRANSTAMP BETWEEN @F AND @T";
            Run("DELETE " + codeRow, "DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            var around = new System.Collections.Generic.Dictionary<string, object>();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/GLCodeSetup.aspx");
                    string saved = site.PostBack("GL/GLCodeSetup.aspx", page, new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "txtGLCODE", code }, { "txtDESC", "Wages " + code }, { "ddlGLTYPE", "B" }, { "txtSEQ", "3" },
                        { "btnAddGLCode", "btnAddGLCode" },
                    });
                    string why = System.Text.RegularExpressions.Regex.Match(saved, "Exception[^<]*|alert\\([^)]*\\)|Prompt\\([^)]*\\)").Value;
                    Assert.True(Read("SELECT GLCODE FROM GLCODE WHERE GLCODE = '" + code + "'").Rows.Count == 1, why);
                    DataTable audited = Read("SELECT USERID, TRANSTAMP " + codeRow);
                    Assert.True(audited.Rows.Count == 1, why);
                    Assert.Equal("ADMIN", audited.Rows[0]["USERID"].ToString().Trim());
                    DateTime at = Convert.ToDateTime(audited.Rows[0]["TRANSTAMP"]);
                    around["@F"] = at.AddSeconds(-2);
                    around["@T"] = at.AddSeconds(2);
                    DataTable type = Read("SELECT NEW_VALUE " + typeRow, around);
                    Assert.True(type.Rows.Count > 0, why);
                    Assert.Equal("B", type.Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                if (around.Count > 0)
                    Run(around, "DELETE " + typeRow);
                Run("DELETE " + codeRow, "DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            }
        }
    }
}
