/*
 * Builds in-memory DataTables for payroll history reports by querying the payroll database through
 * the shared DbConnect and attaching the results to its dbDataSet. OpenPaymentTableToDB reads pay
 * transactions for a period, employee and cycle range and spreads each amount into one of twelve
 * monthly columns through UpdateRecord. It splits them into a main table and a second table of
 * overtime, no-pay, statutory and employer lines, then adds CPF wage figures from a second query.
 * The tables are re-sorted by IDSORT, and their department, cost centre and company codes get
 * descriptions appended. NewHiredEmployeeTable and ResignedEmployeeTable count hires or
 * terminations per department and month, and EscapeSql doubles apostrophes for the string-built
 * queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        #region Public Functions
        /// <summary>
        /// Fills two tables named sTableName and sTableName2 in DbConn.dbDataSet. Neither name may
        /// already be in that DataSet, because DataTableCollection.Add throws
        /// DuplicateNameException on a repeated name. The session must hold a PayrollToken under
        /// "PayrollToken", since its wage-hiding settings are read unchecked. The method returns
        /// the success flag of the second query only; if the first query fails, its error is
        /// recorded in ErrMsg and processing continues.
        /// </summary>
        public bool OpenPaymentTableToDB(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            // Holds the ordinary pay lines. Each row is one employee and paycode, with a value per
            // calendar month in AMOUNT1 to AMOUNT12 and a running total in TAMOUNT.
            DataTable DetailDT = new DataTable(sTableName);
            DetailDT.Rows.Clear();
            DetailDT.Columns.Add("ID", typeof(System.Int32));
            DetailDT.Columns.Add("EMP_NO", typeof(String));
            DetailDT.Columns.Add("PAYCODE", typeof(String));
            DetailDT.Columns.Add("CPF", typeof(String));
            DetailDT.Columns.Add("TAX", typeof(String));
            DetailDT.Columns.Add("AMOUNT1", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT2", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT3", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT4", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT5", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT6", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT7", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT8", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT9", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT10", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT11", typeof(System.Double));
            DetailDT.Columns.Add("AMOUNT12", typeof(System.Double));
           
            // A default of 0 means months that UpdateRecord never touches read as zero instead of
            // DBNull in a newly added row.
            DetailDT.Columns["AMOUNT1"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT2"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT3"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT4"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT5"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT6"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT7"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT8"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT9"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT10"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT11"].DefaultValue = 0;
            DetailDT.Columns["AMOUNT12"].DefaultValue = 0;
            DetailDT.Columns.Add("TAMOUNT", typeof(System.Double));
            
            DetailDT.Columns.Add("DEPARTMENT", typeof(System.String));
            DetailDT.Columns.Add("COSTCENTER", typeof(System.String));
            DetailDT.Columns.Add("COMPANY", typeof(System.String));
            DetailDT.Columns.Add("IDSORT", typeof(System.Int32));
            // Reused below to build the two-column primary keys. It stays null until then.
            System.Data.DataColumn[] setPrimaryK = null;

            DataTable DetailOTDT = new DataTable();
            // Clone copies only the schema, and it runs before any primary key is set on DetailDT.
            // That is why DetailOTDT gets its own key further down.
            DetailOTDT = DetailDT.Clone();
            DetailOTDT.TableName = sTableName2;

            // The integers below are the values handed to UpdateRecord as each item's Sort. The
            // tables are later ordered by their IDSORT column, so changing a number moves that
            // group of lines relative to the others.
            string sSQL = "";
            int iIDSORT = 10;
            int iIDSORT2 = 20;
            int iIDCPF = 30;
            int iIDCPFW = 40;
            int iIDSOCSOW = 41;
            int iIDFWL = 50;
            int iIDSOCSOEMP = 51;
            int iIDEPFVOLEMP = 52;
            int iIDNETT = 60;
            int iIDEMPLOYERCPF = 70;
            int iIDEMPLOYERSOCSO = 71;
            int iIDEMPLOYEREPFVOL = 72;
            int iIDTOTALCPF = 80;
            int iIDADDITIONALWAGE = 90;
            int iIDADDITIONALEARNED = 100;
            int iOTIDSORT = 110;
            int iTOTALCPF = 120;
            int iOTIDSORT1 = 130;
            int iNPLIDSORT = 140;
            int IMSO = 150;
            int IJHT = 160;
            // The left join to ALLOWNCE matches on the allowance year taken from the first four
            // characters of PERIOD, so IS_FUND and IS_TAX come out empty when no allowance row
            // exists for that year. Each PayrollToken value is passed through EscapeSql and
            // inserted between quotes. EscapeSqlList supplies the inner part of the quoted CYCLE
            // list.
            sSQL = "SELECT P_HTRX.EMPCODE,P_HTRX.PERIOD,B.IS_FUND,B.IS_TAX,REPORTCODE_M.DESCRIPTION as PAYCODE,P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,AMT_EE,AMT_ER" 
                 + " FROM EMPLOYEE,REPORTCODE_M, P_HTRX left outer join ALLOWNCE B" 
                 + " on P_HTRX.PAYCODE=B.ALLOW_CODE and B.YEAR= left(PERIOD,4)" 
                 + " where P_HTRX.PAYCODE=REPORTCODE_M.Code and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE" 
                 + " and PERIOD between '" + EscapeSql(itemPayhis.PeriodFrom) + "' and '" + EscapeSql(itemPayhis.PeriodTo) + "' and CYCLE in('" + EscapeSqlList(itemPayhis.Cycle) + "') ";
            sSQL += "and EMPLOYEE.EMP_NO between '" + EscapeSql(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSql(itemPayhis.EmpNoTo) + "' ";
            // Both values come from the session's PayrollToken and drive the two wage-hiding modes
            // below. A missing token throws NullReferenceException here.
            string W_Ishide = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string WQUERY = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;
            // With mode "Y", only employees whose EMP_NO is empty can match, which in practice
            // hides every row.
            if (W_Ishide == "Y")
            {
                sSQL +=  " and EMPLOYEE.EMP_NO='' ";
            }

            // With mode "Q", WQUERY is appended as raw SQL after "EMP_NO<>''", so it must be a
            // fragment that continues that WHERE clause. Employees it selects are excluded.
            if (W_Ishide == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            // The query result is expected to land in DbConn.dbDataSet under the name "TEMP",
            // which the loop below reads.
            bool bOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "TEMP");
            if (!bOK)
                ErrMsg = DbConn.ErrMsg;

            //Get Department Description
            CompanynameAdapter clsCom = new CompanynameAdapter();
            // Primary key constraint.
            setPrimaryK = new DataColumn[2];
            // With EMP_NO and PAYCODE as key, a second Rows.Add for the same employee and paycode
            // throws ConstraintException. Each pair can therefore hold only one row per table.
            setPrimaryK[0] = DetailDT.Columns["EMP_NO"];
            setPrimaryK[1] = DetailDT.Columns["PAYCODE"];
            DetailDT.PrimaryKey = setPrimaryK;
            // Primary key constraint.
            setPrimaryK = new DataColumn[2];
            setPrimaryK[0] = DetailOTDT.Columns["EMP_NO"];
            setPrimaryK[1] = DetailOTDT.Columns["PAYCODE"];
            DetailOTDT.PrimaryKey = setPrimaryK;
            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {
                for(int i=0;i<DbConn.dbDataSet.Tables["TEMP"].Rows.Count;i++)
                {
                    // Fields from the TEMP row are read in turn: the period, employee code, report
                    // paycode description, fund and tax flags, both amounts, and the organisation
                    // codes.
                    DataRow r = DbConn.dbDataSet.Tables["TEMP"].Rows[i];
                    string sPeriod = r["PERIOD"].ToString().Trim();
                    // PERIOD must have at least six characters, with the month in positions 5 and
                    // 6. For example, "202403" gives Substring(4, 2) = "03", so iPMonth is 3. A
                    // shorter string throws ArgumentOutOfRangeException.
                    int iPMonth = int.Parse(sPeriod.Substring(4, 2));
                    string sEmpno = r["EMPCODE"].ToString().Trim();
                    string sPaycode = r["PAYCODE"].ToString().Trim();
                    string sCPF = r["IS_FUND"].ToString().Trim();
                    string sTax = r["IS_TAX"].ToString().Trim();
                    // An empty or null AMT_EE becomes 0 (DBNull.ToString() is ""). Any other text
                    // is parsed with double.Parse in the current culture and throws
                    // FormatException if it is not numeric. AMT_ER is handled the same way.
                    double dAmount = r["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(r["AMT_EE"].ToString().Trim());
                    double dAmountER = r["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(r["AMT_ER"].ToString().Trim());
                    string sDepartment = r["DEPARTMENT"].ToString().Trim();
                    string sCostCentre = r["COSTCENTER"].ToString().Trim();
                    string sCompany = r["COMPANY"].ToString().Trim();
                    
                    // This test compares the raw paycode, underscores included, so entries such as
                    // "TOTAL_ALLOWANCE" must match the form before the replacement below. Any
                    // listed code is dropped entirely.
                    if (sPaycode != "VOLCPF" && sPaycode != "HOURLY_RATE" && sPaycode != "NPL_AMT" && sPaycode != "SHIFTAMT" && sPaycode != "ABSENT_AMT"
                        && sPaycode != "BASICNVC" && sPaycode != "TOTAL_ALLOWANCE" && sPaycode != "TOTAL_DEDUCTION" && sPaycode != "LATENESS_AMT" && sPaycode != "ANLV_YTD"
                        && sPaycode != "TOTAL_NPL" && sPaycode != "DAILY_RATE" && sPaycode != "OTAMT" && sPaycode != "BANKAMT" && sPaycode != "CASHAMT"
                        && sPaycode != "CHEQAMT" && sPaycode != "TOTAL_BONUS" && sPaycode != "HOURLY_RATE" && sPaycode != "DAILY_RATE" && sPaycode != "TOTAL_ALLOWANCE"
                        && sPaycode != "TOTAL_DEDUCTION") 
                    {
                        // Underscores become spaces and the text is uppercased, so "GROSS_WAGE"
                        // becomes "GROSS WAGE". Every paycode comparison after this line uses that
                        // converted form.
                        sPaycode = sPaycode.Trim().Replace('_', ' ').ToUpper();

                        // A single item is built per source row and then mutated by each branch
                        // that applies. Fields not reassigned in a branch, such as EmpNo, CPF and
                        // Company, carry over to every UpdateRecord call for this row.
                        PayhisProfileItem itemData = new PayhisProfileItem();
                        itemData.EmpNo = sEmpno;
                        itemData.CPF = sCPF;
                        itemData.Tax = sTax;
                        itemData.DepFrom = sDepartment;
                        itemData.CostcentreFrom = sCostCentre;
                        itemData.Company = sCompany;
                        itemData.Paycode = sPaycode;
                        itemData.Printby = itemPayhis.Printby;
                        // Only nonzero employee amounts reach the main table. Statutory and
                        // employer codes, TOTAL CPF/EPF, codes starting with "OT" (when longer
                        // than two characters) and codes starting with "NPL" are excluded because
                        // they are routed to DetailOTDT below. A paycode that is exactly "OT"
                        // passes this test and also matches the OT branch, so it is written to
                        // both tables.
                        if (sPaycode != "SDF" && sPaycode != "HRD" 
                            && sPaycode != "FWL" && sPaycode != "MSO" && sPaycode != "CPFEMP"
                            && sPaycode != "EPF EMP"
                            && sPaycode != "TOTAL CPF"
                            && sPaycode != "TOTAL EPF"
                            && ((sPaycode.Length > 2 && sPaycode.Substring(0, 2) != "OT") || (sPaycode.Length <= 2))
                            && ((sPaycode.Length >= 3 && sPaycode.Substring(0, 3) != "NPL") || (sPaycode.Length < 3))
                            && dAmount != 0)
                        {
                            if (sPaycode == "BASIC")
                            {
                                itemData.Sort = iIDSORT;
                            }
                            else if (sPaycode == "GROSS WAGE")
                            {
                                // The displayed name is pluralised, and gross wages sort at 30,
                                // between other allowances (20) and CPF wages (40).
                                itemData.Paycode = "GROSS WAGES";
                                itemData.Sort = iIDCPF;
                            }
                            else if (sPaycode == "CPF WAGES" || sPaycode == "EPF WAGE")
                            {
                                // For Indonesia the CPF or EPF wage line is shown as "TAXABLE
                                // INCOME". In every other case the converted paycode is kept, and
                                // both cases sort at 40.
                                itemData.Paycode = (PayrollSession.Country=="INDONESIA")?"TAXABLE INCOME":sPaycode;
                                itemData.Sort = iIDCPFW;
                            }
                            else if (sPaycode == "SOCSO WAGE")
                            {
                                itemData.Paycode = sPaycode;
                                itemData.Sort = iIDSOCSOW;
                            }
                            else if (sPaycode == "NETT WAGE")
                            {
                                itemData.Paycode = "NETT WAGES";
                                itemData.Sort = iIDNETT;
                            }
                            else if (sPaycode == "SOCSO EMP")
                            {
                                itemData.Paycode = "EMPLOYEE SOCSO";
                                itemData.Sort = iIDSOCSOEMP;
                            }
                            else if (sPaycode == "EPFVOL EMP")
                            {
                                itemData.Paycode = "EMPLOYEE EPF VOL";
                                itemData.Sort = iIDEPFVOLEMP;
                            }
                            else
                                itemData.Sort = iIDSORT2;
                            // Amount and TotalAmount both carry this single month's value, and
                            // iPMonth selects which monthly column UpdateRecord targets.
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            UpdateRecord(itemData, DetailDT, iPMonth);
                        }

                        // Overtime codes go to the second table at sort 130 whatever their amount,
                        // so zero-valued OT lines are also passed on.
                        if (sPaycode.Length >= 2 && sPaycode.Substring(0, 2) == "OT")
                        {
                            itemData.Paycode = sPaycode;
                            itemData.Sort = iOTIDSORT1;
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);

                        }
                        // No-pay codes follow the same pattern at sort 140, likewise without a
                        // zero check.
                        if (sPaycode.Length >= 3 && sPaycode.Substring(0, 3) == "NPL")
                        {
                            itemData.Paycode = sPaycode;
                            itemData.Sort = iNPLIDSORT;
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);

                        }
                        // Total CPF/EPF appears only outside Indonesia and only when the employee
                        // amount is nonzero.
                        if((sPaycode == "TOTAL CPF" || sPaycode == "TOTAL EPF" ) && PayrollSession.Country!="INDONESIA" && dAmount != 0)
                        {
                            itemData.Paycode = sPaycode;
                            itemData.Sort = iTOTALCPF;
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);
                        }

                        // For Indonesia the FWL line is relabelled "FUNCTION". Either way it sorts
                        // at 160, after MSO at 150.
                        if (sPaycode == "FWL" && dAmount != 0)
                        {
                            itemData.Paycode = PayrollSession.Country=="INDONESIA"?"FUNCTION": "FWL";
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            itemData.Sort = IJHT;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);
                        }

                        if (sPaycode == "MSO" && dAmount != 0)
                        {
                            itemData.Paycode = "MSO";
                            itemData.Amount = dAmount;
                            itemData.TotalAmount = dAmount;
                            itemData.Sort = IMSO;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);
                        }

                        // SDF and HRD use the employer amount AMT_ER, not AMT_EE, and are
                        // relabelled for Indonesia.
                        if ((sPaycode == "SDF" || sPaycode == "HRD") && dAmountER != 0)
                        {
                            itemData.Paycode = (PayrollSession.Country=="INDONESIA")?"JAMINAN KESEHATAN JST":sPaycode;
                            itemData.Amount = dAmountER;
                            itemData.TotalAmount = dAmountER;
                            itemData.Sort = iOTIDSORT;
                            UpdateRecord(itemData, DetailOTDT, iPMonth);
                        }

                        // CPFEMP is excluded from the main table at the filter above, so only its
                        // employer share appears, in the second table at sort 70, labelled
                        // "EMPLOYER JHT" for Indonesia.
                        if (sPaycode == "CPFEMP")
                        {
                            if (dAmountER != 0)
                            {
                                itemData.Paycode = PayrollSession.Country=="INDONESIA"? "EMPLOYER JHT":"EMPLOYER CPF";
                                itemData.Amount = dAmountER;
                                itemData.Sort = iIDEMPLOYERCPF;
                                itemData.TotalAmount = dAmountER;
                                UpdateRecord(itemData, DetailOTDT, iPMonth);
                            }
                        }
                        // EPF EMP shares sort 70 with the CPF employer line, and it too shows only
                        // the employer share.
                        if (sPaycode == "EPF EMP")
                        {
                            if (dAmountER != 0)
                            {
                                itemData.Paycode = "EMPLOYER EPF";
                                itemData.Amount = dAmountER;
                                itemData.Sort = iIDEMPLOYERCPF;
                                itemData.TotalAmount = dAmountER;
                                UpdateRecord(itemData, DetailOTDT, iPMonth);
                            }
                        }


                        // SOCSO EMP is not excluded by the main-table filter, so one source row
                        // yields the employee share there at sort 51 and the employer share here
                        // at sort 71.
                        if (sPaycode == "SOCSO EMP")
                        {
                            if (dAmountER != 0)
                            {
                                itemData.Paycode = "EMPLOYER SOCSO";
                                itemData.Amount = dAmountER;
                                itemData.Sort = iIDEMPLOYERSOCSO;
                                itemData.TotalAmount = dAmountER;
                                UpdateRecord(itemData, DetailOTDT, iPMonth);
                            }
                        }

                        // EPFVOL EMP splits the same way: employee share at 52 in the main table,
                        // employer share at 72 here.
                        if (sPaycode == "EPFVOL EMP")
                        {
                            if (dAmountER != 0)
                            {
                                itemData.Paycode = "EMPLOYER EPF VOL";
                                itemData.Amount = dAmountER;
                                itemData.Sort = iIDEMPLOYEREPFVOL;
                                itemData.TotalAmount = dAmountER;
                                UpdateRecord(itemData, DetailOTDT, iPMonth);
                            }
                        }
                    }
                }
            }

            // This second query joins the year-to-date table YTDEMPL on cycle, period and employee
            // to fetch CPF ordinary, additional and actually paid additional wages. The same
            // period, employee, cycle and wage-hiding filters as the first query are applied.
            sSQL = "select distinct a.EMP_CODE,P_HTRX.PERIOD,CPFOWWAGE,CPFAWWAGE,ACTUAL_AW_PAID,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY" 
                 + " from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE" 
                 + " and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE" 
                 + " and P_HTRX.PERIOD between '" + EscapeSql(itemPayhis.PeriodFrom) + "' and '" + EscapeSql(itemPayhis.PeriodTo) + "' ";
            sSQL += "and P_HTRX.EMPCODE between '" + EscapeSql(itemPayhis.EmpNoFrom) + "' and '" + EscapeSql(itemPayhis.EmpNoTo) + "' ";
            sSQL += "and P_HTRX.CYCLE in('" + EscapeSqlList(itemPayhis.Cycle) + "') ";
             if(W_Ishide =="Y")
            {
                sSQL +=  " and EMPLOYEE.EMP_NO='' ";
            }

            if (W_Ishide == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            // The result of this call is the value the method returns.
            bOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, ("TEMP1"));
            for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP1"].Rows.Count; i++)
            {
                DataRow r = DbConn.dbDataSet.Tables["TEMP1"].Rows[i];

                // As in the first loop, one item is reused for up to three UpdateRecord calls.
                // EmpNo, CPF and Tax are reassigned before each call, so no value leaks between
                // them.
                PayhisProfileItem itemData = new PayhisProfileItem();

                itemData.DepFrom = r["DEPARTMENT"].ToString().Trim();
                itemData.CostcentreFrom = r["COSTCENTER"].ToString().Trim();
                itemData.Company = r["COMPANY"].ToString().Trim();
                string sPeriod = r["PERIOD"].ToString();
                // The same six-character PERIOD requirement applies as in the first loop.
                int iPMonth = int.Parse(sPeriod.Substring(4, 2));
                // CPF ordinary and additional wage lines exist only outside Indonesia, at sorts 80
                // and 90.
                if (PayrollSession.Country != "INDONESIA")
                {
                    itemData.EmpNo = r["EMP_CODE"].ToString().Trim();
                    itemData.Paycode = ("CPF Ordinary Wages").ToUpper().Trim();
                    itemData.CPF = r["IS_FUND"].ToString().Trim();
                    string sTax = r["IS_TAX"].ToString().Trim();
                    itemData.Tax = r["IS_TAX"].ToString().Trim();
                    // This column is parsed without an empty check, so a NULL value (empty string)
                    // throws FormatException. The same holds for CPFAWWAGE and ACTUAL_AW_PAID.
                    itemData.Amount = double.Parse(r["CPFOWWAGE"].ToString());
                    itemData.TotalAmount = double.Parse(r["CPFOWWAGE"].ToString());
                    itemData.Sort = iIDTOTALCPF;
                    itemData.Printby = itemPayhis.Printby;
                    // Zero amounts are skipped so that no all-zero row is created.
                    if (double.Parse(r["CPFOWWAGE"].ToString()) != 0)
                    {
                        UpdateRecord(itemData, DetailOTDT, iPMonth);
                    }


                    itemData.EmpNo = r["EMP_CODE"].ToString().Trim();
                    itemData.Paycode = ("CPF Additional Wages").ToUpper().Trim();
                    itemData.CPF = r["IS_FUND"].ToString().Trim();
                    itemData.Tax = r["IS_TAX"].ToString().Trim();
                    itemData.Amount = double.Parse(r["CPFAWWAGE"].ToString());
                    itemData.TotalAmount = double.Parse(r["CPFAWWAGE"].ToString());
                    itemData.Sort = iIDADDITIONALWAGE;
                    itemData.Printby = itemPayhis.Printby;
                    if (double.Parse(r["CPFAWWAGE"].ToString()) != 0)
                        UpdateRecord(itemData, DetailOTDT, iPMonth);
                }


                // The additional earned wages line is produced for every country at sort 100. Its
                // EmpNo is set here because the Indonesian path skips the block above.
                itemData.EmpNo = r["EMP_CODE"].ToString().Trim();
                itemData.Paycode = ("Additional Earned Wages").ToUpper().Trim();
                itemData.CPF = r["IS_FUND"].ToString().Trim();
                itemData.Tax = r["IS_TAX"].ToString().Trim();
                itemData.Amount = double.Parse(r["ACTUAL_AW_PAID"].ToString());
                itemData.TotalAmount = double.Parse(r["ACTUAL_AW_PAID"].ToString());
                itemData.Sort = iIDADDITIONALEARNED;
                itemData.Printby = itemPayhis.Printby;
                if (double.Parse(r["ACTUAL_AW_PAID"].ToString()) != 0)
                    UpdateRecord(itemData, DetailOTDT, iPMonth);

            }

            // A DataTable has no stored row order, so each table is rebuilt: its rows are selected
            // in ascending IDSORT order and imported into an empty clone.
            DataTable DetailDT1 = null;
            DataRow[] rows = DetailDT.Select("", "IDSORT");
            DetailDT1 = new System.Data.DataTable(sTableName);
            // The clone keeps DetailDT's schema, name and primary key, and that name replaces the
            // table created on the line above.
            DetailDT1 = DetailDT.Clone();
            DetailDT1.Rows.Clear();
            foreach (DataRow dr in rows)
                DetailDT1.ImportRow(dr);

            DataTable DetailOTDT1 = null;
            rows = DetailOTDT.Select("", "IDSORT");
            DetailOTDT1 = new System.Data.DataTable(sTableName2);
            DetailOTDT1 = DetailOTDT.Clone();
            DetailOTDT1.Rows.Clear();
            foreach (DataRow dr in rows)
                DetailOTDT1.ImportRow(dr);

            // Only the sorted copies are added to the DataSet. DetailDT and DetailOTDT themselves
            // are never attached.
            DbConn.dbDataSet.Tables.Add(DetailDT1);
            DbConn.dbDataSet.Tables.Add(DetailOTDT1);
            // For each row, the code columns are rewritten as "code(description)" whenever the
            // lookup returns a nonblank text. For example, department "D01" with description
            // "Sales" becomes "D01(Sales)". A blank lookup leaves the code unchanged.
            string sDesc = "";
            for (int i = 0; i < DetailDT1.Rows.Count; i++)
            {
                DataRow r = DetailDT1.Rows[i];

                // "DEP" and "CST" select the department and cost-centre lookups. Company names
                // come from a separate call below.
                sDesc = clsCom.GetDescription(ref DbConn, bWithTrans, r["DEPARTMENT"].ToString().Trim(),"DEP");
                if (sDesc != "")
                    r["DEPARTMENT"] = r["DEPARTMENT"].ToString().Trim() + "(" + sDesc+")";

                sDesc = clsCom.GetDescription(ref DbConn, bWithTrans, r["COSTCENTER"].ToString().Trim(), "CST");
                if (sDesc != "")
                    r["COSTCENTER"] = r["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = clsCom.GetCompanyName(ref DbConn, bWithTrans, r["COMPANY"].ToString().Trim());
                if (sDesc != "")
                    r["COMPANY"] = r["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
            }


            // The second table gets the same description treatment as the first.
            for (int i = 0; i < DetailOTDT1.Rows.Count; i++)
            {
                DataRow r = DetailOTDT1.Rows[i];

                sDesc = clsCom.GetDescription(ref DbConn, bWithTrans, r["DEPARTMENT"].ToString().Trim(), "DEP");
                if (sDesc != "")
                    r["DEPARTMENT"] = r["DEPARTMENT"].ToString().Trim() + "(" + sDesc + ")";

                sDesc = clsCom.GetDescription(ref DbConn, bWithTrans, r["COSTCENTER"].ToString().Trim(), "CST");
                if (sDesc != "")
                    r["COSTCENTER"] = r["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = clsCom.GetCompanyName(ref DbConn, bWithTrans, r["COMPANY"].ToString().Trim());
                if (sDesc != "")
                    r["COMPANY"] = r["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
            }
            return bOK;
        }

        /// <summary>
        /// Adds a table named sTableName to DbConn.dbDataSet with one row per department, counting
        /// employees hired in each month of the requested period range. It returns false only when
        /// the query fails, and in that case the empty table is still left in the DataSet.
        /// </summary>
        public bool NewHiredEmployeeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            // The counts are Int32, with AMOUNT1 to AMOUNT12 for the months and TAMOUNT for the
            // department total. All of them default to 0, so incrementing an untouched month
            // starts from zero.
            DataTable HIREDTABLE = new DataTable(sTableName);
            HIREDTABLE.Rows.Clear();
            HIREDTABLE.Columns.Add("DEPARTMENT", typeof(System.String));
            HIREDTABLE.Columns.Add("AMOUNT1", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT2", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT3", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT4", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT5", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT6", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT7", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT8", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT9", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT10", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT11", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT12", typeof(System.Int32));
            HIREDTABLE.Columns.Add("TAMOUNT", typeof(System.Int32));
            HIREDTABLE.Columns["AMOUNT1"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT2"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT3"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT4"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT5"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT6"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT7"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT8"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT9"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT10"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT11"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT12"].DefaultValue = 0;
            HIREDTABLE.Columns["TAMOUNT"].DefaultValue = 0;
            // The table is attached before the query runs, so it is present in the DataSet whether
            // or not the query succeeds.
            DbConn.dbDataSet.Tables.Add(HIREDTABLE);
            // Style 112 formats HIRED_DATE as yyyymmdd, so characters 5 and 6 give the month; for
            // example 20240315 gives MTH "03". The EMPSERV row must belong to the hire month's
            // period. With SQL Server's default null concatenation, a missing CODE description
            // makes DEPARTMENT null, and such rows are grouped under an empty department name.
            string sSQL = "select EMPSERV.EMP_NO,substring(convert(char(8),HIRED_DATE,112),5,2)MTH, rtrim(EMPSERV.DEPARTMENT)+'('+rtrim(CODE.[DESC])+')' as DEPARTMENT from EMPSERV,EMPLOYEE left outer join CODE on EMPLOYEE.DEPARTMENT_CODE=CODE.Code and CODE.CATEGORY='DEP' where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and cast(LEFT(convert(char(8),HIRED_DATE,112),6) as nvarchar)= EMPSERV.PERIOD and EMPLOYEE.HIRED_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' and '" + GetEndDate(itemPayhis.PeriodTo) + "' and EMPSERV.DEPARTMENT between '" + EscapeSql(itemPayhis.DepFrom) + "' and '" + EscapeSql(itemPayhis.DepTo) + "'";

            // The query is limited to one company unless the session company code is empty or
            // "ALL".
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "" && ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "ALL")
                sSQL += " and EMPLOYEE.COMPANYCODE='" + EscapeSql(((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode) + "' ";
            // UQUERY and XQuery are appended unchanged as raw SQL, so each must be a complete
            // fragment starting with its own connective.
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY;
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;
            bool bOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "HireTemp");
            if (!bOK)
                return false;
            else
            {
                // An empty result still returns true, leaving the table with no rows.
                if (DbConn.dbDataSet.Tables["HireTemp"].Rows.Count > 0)
                {
                    DataRow R1 = null;
                    DataRow R2 = null;
                    int iMonth = 0;
                    
                    for (int i = 0; i < DbConn.dbDataSet.Tables["HireTemp"].Rows.Count; i++)
                    {
                        R1 = DbConn.dbDataSet.Tables["HireTemp"].Rows[i];
                        // MTH from style 112 is always two digits from "01" to "12", so iMonth
                        // selects one of the twelve AMOUNT columns directly.
                        iMonth = int.Parse(R1["MTH"].ToString());

                        // Single quotes are doubled so that department text containing an
                        // apostrophe stays a valid DataTable filter expression.
                        DataRow[] rows = HIREDTABLE.Select("DEPARTMENT='" + R1["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "'");

                        // A department is created on its first appearance, with a count of 1 in
                        // that month and in the total.
                        if (rows.Length == 0)
                        {
                            R2 = HIREDTABLE.NewRow();
                            R2["DEPARTMENT"] = R1["DEPARTMENT"].ToString().Trim();
                            R2["AMOUNT" + iMonth.ToString()] = 1;
                            R2["TAMOUNT"] = 1;
                            HIREDTABLE.Rows.Add(R2);
                        }
                        else
                        {
                            // Later hires for the same department add 1 to both the month column
                            // and TAMOUNT. For example, two March hires and one May hire give
                            // AMOUNT3 = 2, AMOUNT5 = 1 and TAMOUNT = 3.
                            rows[0]["AMOUNT" + iMonth.ToString()] = int.Parse(rows[0]["AMOUNT" + iMonth.ToString()].ToString()) + 1;
                            rows[0]["TAMOUNT"] = int.Parse(rows[0]["TAMOUNT"].ToString()) + 1;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Mirrors NewHiredEmployeeTable but counts terminations by TERMINATION_DATE, requiring the
        /// date to be present and within the period range. It builds the same per-department,
        /// per-month Int32 count table under sTableName, with the same return values and the same
        /// rule that the table is added before the query runs.
        /// </summary>
        public bool ResignedEmployeeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            DataTable HIREDTABLE = new DataTable(sTableName);
            HIREDTABLE.Rows.Clear();
            HIREDTABLE.Columns.Add("DEPARTMENT", typeof(System.String));
            HIREDTABLE.Columns.Add("AMOUNT1", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT2", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT3", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT4", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT5", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT6", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT7", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT8", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT9", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT10", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT11", typeof(System.Int32));
            HIREDTABLE.Columns.Add("AMOUNT12", typeof(System.Int32));
            HIREDTABLE.Columns.Add("TAMOUNT", typeof(System.Int32));
            HIREDTABLE.Columns["AMOUNT1"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT2"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT3"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT4"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT5"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT6"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT7"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT8"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT9"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT10"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT11"].DefaultValue = 0;
            HIREDTABLE.Columns["AMOUNT12"].DefaultValue = 0;
            HIREDTABLE.Columns["TAMOUNT"].DefaultValue = 0;
            DbConn.dbDataSet.Tables.Add(HIREDTABLE);
            // The EMPSERV row must belong to the period of the termination month. Month and
            // department text are derived exactly as in the hire query.
            string sSQL = "select EMPSERV.EMP_NO,substring(convert(char(8),TERMINATION_DATE,112),5,2)MTH, rtrim(EMPSERV.DEPARTMENT)+'('+rtrim(CODE.[DESC])+')' as DEPARTMENT from EMPSERV,EMPLOYEE left outer join CODE on EMPLOYEE.DEPARTMENT_CODE=CODE.Code and CODE.CATEGORY='DEP' where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and cast(LEFT(convert(char(8),TERMINATION_DATE,112),6) as nvarchar)= EMPSERV.PERIOD and EMPLOYEE.TERMINATION_DATE is not null and EMPLOYEE.TERMINATION_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' and '" + GetEndDate(itemPayhis.PeriodTo) + "' and EMPSERV.DEPARTMENT between '" + EscapeSql(itemPayhis.DepFrom) + "' and '" + EscapeSql(itemPayhis.DepTo) + "'";

            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "" && ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "ALL")
                sSQL += " and EMPLOYEE.COMPANYCODE='" + EscapeSql(((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode) + "' ";
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY;
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;
            // The temporary result uses the name "HireTemp", the same name the hire report uses.
            bool bOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "HireTemp");
            if (!bOK)
                return false;
            else
            {
                if (DbConn.dbDataSet.Tables["HireTemp"].Rows.Count > 0)
                {
                    DataRow R1 = null;
                    DataRow R2 = null;
                    int iMonth = 0;
                    
                    for (int i = 0; i < DbConn.dbDataSet.Tables["HireTemp"].Rows.Count; i++)
                    {
                        R1 = DbConn.dbDataSet.Tables["HireTemp"].Rows[i];
                        iMonth = int.Parse(R1["MTH"].ToString());

                        // Quotes are doubled for the filter, as in the hire count, and the same
                        // first-seen or increment logic follows.
                        DataRow[] rows = HIREDTABLE.Select("DEPARTMENT='" + R1["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "'");

                        if (rows.Length == 0)
                        {
                            R2 = HIREDTABLE.NewRow();
                            R2["DEPARTMENT"] = R1["DEPARTMENT"].ToString().Trim();
                            R2["AMOUNT" + iMonth.ToString()] = 1;
                            R2["TAMOUNT"] = 1;
                            HIREDTABLE.Rows.Add(R2);
                        }
                        else
                        {
                            rows[0]["AMOUNT" + iMonth.ToString()] = int.Parse(rows[0]["AMOUNT" + iMonth.ToString()].ToString()) + 1;
                            rows[0]["TAMOUNT"] = int.Parse(rows[0]["TAMOUNT"].ToString()) + 1;
                        }
                        
                    }
                }
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Doubles every apostrophe so the value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null becomes an empty string, so a missing bound yields ''.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

    }
}
