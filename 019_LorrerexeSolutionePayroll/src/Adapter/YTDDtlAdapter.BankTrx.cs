/*
 * Builds payroll report tables from BANKTRX, EMPLOYEE and EMPSERV. It produces payment-method
 * totals for a period and set of cycles, the same totals split by one employee attribute, and head
 * and department counts of employees found in TRXTABLE. Each Open method builds SQL from the
 * PayrollProfileItem and the filters in the session's EPayrollToken: hide-wage mode, company code,
 * extra SQL fragments and an employee-number range. It runs the SQL through DbConn.OpenTable,
 * fills a new DataTable named sTableName and adds it to DbConn.dbDataSet, and it returns false if
 * a query fails. Payment methods come from BANK_ID: CASH, CHEQ, numeric IDs (as ConvertBankID
 * judges them) as bank, and anything else as other. GetBeginDate and GetEndDate turn a YYYYMM
 * period into the first and last day of its month.
 */
using System;
using System.Collections;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class YTDDtlAdapter
    {
        /// <summary>
        /// Set by GetEmployeePayType when its query fails and by OpenBankTrxTablebyGB1 when it
        /// rejects a group column; the other methods here return false without touching it.
        /// </summary>
        public string ErrMsg { get; set; }
        /// <summary>
        /// Overwritten from the session token at the start of each Open method. 'Y' adds EMP_NO=''
        /// to the query, 'Q' excludes the employees matched by WQuery, and 'N' or any other value
        /// adds nothing.
        /// </summary>
        public string sHideWage;
        /// <summary>
        /// Raw SQL condition text from the token's WQUERY. It is placed after EMP_NO&lt;&gt;''
        /// inside the 'Q' subquery, so for the SQL to stay valid it has to be empty or start with a
        /// connective such as and.
        /// </summary>
        public string WQuery;
        /// <summary>
        /// Used only by the description loop of OpenBankTrxTablebyGB1, so it must be non-null
        /// before that method runs.
        /// </summary>
        private CompanynameAdapter adpCompanyName;

        /// <summary>
        /// Returns the first character of EMPLOYEE.PAY_TYPE for one employee. An empty string comes
        /// back on a failed query (with ErrMsg copied from DbConn), on no matching row and on an
        /// empty PAY_TYPE, so callers can tell a failure apart only through ErrMsg.
        /// </summary>
        public string GetEmployeePayType(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            string sSQL = "select PAY_TYPE from EMPLOYEE where EMP_NO='" + EscapeSql(sEmpNo) + "'";
            // The result is loaded into the data set table EMPPAYTYPE, which the following lines
            // read.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "EMPPAYTYPE");
            if (!bResult)
            {
                // ErrMsg changes only on this path; a successful call leaves any earlier message
                // in place.
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }

            // An employee number with no EMPLOYEE row gives an empty pay type.
            if (DbConn.dbDataSet.Tables["EMPPAYTYPE"].Rows.Count == 0)
                return string.Empty;
            DataRow row = DbConn.dbDataSet.Tables["EMPPAYTYPE"].Rows[0];

            string sPayType = row["PAY_TYPE"].ToString();
            // Only the first character of PAY_TYPE is returned; an empty value gives "".
            if (sPayType.Length == 0)
                return string.Empty;
            return sPayType.Substring(0, 1);
        }

        /// <summary>
        /// Builds the current period as the four-digit year plus a two-digit month; month 3 gives
        /// 'YYYY03', the form that GetBeginDate and GetEndDate take apart.
        /// </summary>
        public string GetCurrentPeriod()
        {
            string sYear = DateTime.Now.Year.ToString();
            string sMonth = DateTime.Now.Month.ToString();
            // Months 1 to 9 are padded so the period always has six characters and sorts correctly
            // as text.
            if (int.Parse(sMonth) < 10) sMonth = "0" + sMonth.ToString();
            return sYear + sMonth;
        }

        /// <summary>
        /// Totals the non-zero BANKTRX amounts of the period and cycles into four fixed rows, CASH,
        /// BANK, CHEQUE and OTHER. Each row holds the amount sum and the number of employees first
        /// seen under that method. All four rows are added even when the query returns nothing, in
        /// which case they carry zeros.
        /// </summary>
        public bool OpenBankTrxTable(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // EMPSERV is joined on both EMP_NO and PERIOD, so only employees with a service record
            // for the payroll period appear. Cycle goes inside IN ('...') through EscapeSqlList.
            string sSQL = "select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE,BANKTRX.TRAN_AMT,BANKTRX.BANK_ID from EMPLOYEE,BANKTRX,EMPSERV where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD and BANKTRX.TRAN_AMT <> 0 and EMPSERV.PERIOD='" + EscapeSql(itemPayroll.Period) + "' and CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') ";
            // The session must hold an EPayrollToken; the hide-wage mode and WQuery are read from
            // it again on every call.
            sHideWage=((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // Mode Y limits the result to employees whose number is empty, which EMPLOYEE rows
                // with a real number never match.
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // Mode Q removes every employee that the WQuery condition selects.
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
            }
            if (sHideWage == "N")
            {

            }
            // An empty or 'ALL' company code means no company filter; otherwise EMPSERV.COMPANY
            // must equal the token's code.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sSQL = sSQL + "and EMPSERV.COMPANY='" + EscapeSql(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            // UQUERY, XQuery and QueryParamSRV are appended as raw SQL text, in that order, after
            // the company filter.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;
            // Both ends of the employee range are inclusive, and either may be empty to leave that
            // side open. The comparison is on text, so '10' sorts before '9'.
            if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + "and EMPSERV.EMP_NO >='" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sSQL = sSQL + "and EMPSERV.EMP_NO <='" + EscapeSql(itemPayroll.EmpNoTo) + "'";

            //================Create Result Table=========
            DataTable dt = new DataTable(sTableName);
            // EMP_NO is part of the schema but no row here fills it; NAME, AMOUNT and COUNT carry
            // each payment method's totals.
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("COUNT", typeof(int));
            dt.Rows.Clear();
            //============================================
            decimal Cashamt = 0;
            decimal Bankamt = 0;
            decimal Chequeamt = 0;
            decimal OtherAmt = 0;
            int CashCount = 0;
            int BankCount = 0;
            int ChequeCount = 0;
            int OtherCount = 0;
            // Rows land in the data set table CASHTABLE. A failed query returns false without
            // setting ErrMsg or adding the result table.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "CASHTABLE");
            if (!bResult) return false;
            else
            {
                // One list is shared by all four methods, so each employee is counted once
                // overall, under the method of the first row read for them; later rows under other
                // methods add to amounts only. Example: E1 with CASH 100 and then bank '12345' 200
                // gives CASH 100/1 and BANK 200/0.
                ArrayList arrCount = new ArrayList();
                if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
                {

                    for (int i = 0; i < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; i++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[i];
                        string sEmpNo = dr["EMP_NO"].ToString().Trim();
                        string sBankID = dr["BANK_ID"].ToString().Trim().ToUpper();
                        // TRAN_AMT is parsed from its text using the current culture. The query
                        // already excludes zero amounts, and the != Zero tests below exclude them
                        // again.
                        decimal dAmount=decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                        // BANK_ID has been trimmed and upper-cased, so 'cash ' also counts as
                        // cash.
                        if (sBankID == "CASH" && dAmount != decimal.Zero)
                        {
                            Cashamt += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                            if (!arrCount.Contains(sEmpNo))
                            {
                                arrCount.Add(sEmpNo);
                                CashCount += 1;
                            }
                        }
                        else if (sBankID == "CHEQ" && dAmount != decimal.Zero)
                        {
                            Chequeamt += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                            if (!arrCount.Contains(sEmpNo))
                            {
                                arrCount.Add(sEmpNo);
                                ChequeCount += 1;
                            }
                        }
                        else if (ConvertBankID(sBankID) && dAmount != decimal.Zero)
                        {
                            // Any BANK_ID that ConvertBankID accepts as an unsigned number is
                            // treated as a bank transfer.
                            Bankamt += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                            if (!arrCount.Contains(sEmpNo))
                            {
                                arrCount.Add(sEmpNo);
                                BankCount += 1;
                            }
                        }
                        else
                        {
                            // Everything else, including an empty BANK_ID, falls into OTHER.
                            if (dAmount != decimal.Zero)
                            {
                                OtherAmt+= decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                                if (!arrCount.Contains(sEmpNo))
                                {
                                    arrCount.Add(sEmpNo);
                                    OtherCount += 1;
                                }
                            }
                        }
                    }
                }
                
                DataRow drCash = null;
                // Rows are always added in the order CASH, BANK, CHEQUE, OTHER. The cheque row is
                // named CHEQUE here but CHEQ in OpenBankTrxTablebyGB1.
                drCash = dt.NewRow();
                drCash["NAME"] = "CASH";
                drCash["AMOUNT"] = Cashamt;
                drCash["COUNT"] = CashCount;
                dt.Rows.Add(drCash);

                drCash = dt.NewRow();
                drCash["NAME"] = "BANK";
                drCash["AMOUNT"] = Bankamt;
                drCash["COUNT"] = BankCount;
                dt.Rows.Add(drCash);

                drCash = dt.NewRow();
                drCash["NAME"] = "CHEQUE";
                drCash["AMOUNT"] = Chequeamt;
                drCash["COUNT"] = ChequeCount;
                dt.Rows.Add(drCash);

                drCash = dt.NewRow();
                drCash["NAME"] = "OTHER";
                drCash["AMOUNT"] = OtherAmt;
                drCash["COUNT"] = OtherCount;
                dt.Rows.Add(drCash);
                // DataTableCollection.Add throws if the set already holds a table named
                // sTableName, so each call needs a name not yet in the set.
                DbConn.dbDataSet.Tables.Add(dt);
                return true;
            }
        }

        /// <summary>
        /// Reports whether the text converts to a UInt32, that is digits within 0 to 4294967295.
        /// '00123' gives true, while 'ABC', '' and '-5' throw inside the call and give false, as do
        /// values above the range. The converted value is discarded.
        /// </summary>
        public bool ConvertBankID(string sBankID)
        {
            try
            {
                Convert.ToUInt32(sBankID);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like OpenBankTrxTable but splits the totals by one employee attribute named in GB1
        /// (DEPARTMENT, COST_CENTRE or COSTCENTER, CATEGORY, COMPANY). It yields one row per
        /// payment method and group value that occurs, then labels each group value with its
        /// description.
        /// </summary>
        public bool OpenBankTrxTablebyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            if (itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                // COSTCENTER is rewritten to the column name COST_CENTRE on the caller's own item,
                // so the caller sees the changed GB1 after the call.
                itemPayroll.GB1 = "COST_CENTRE";
            }
            string sGroupColumn = itemPayroll.GB1.Trim().ToUpper();
            // The group column is spliced into the SELECT list as a name, so only these four
            // values are let through. Anything else sets ErrMsg and returns false before any query
            // runs.
            if (sGroupColumn != "DEPARTMENT" && sGroupColumn != "COST_CENTRE" && sGroupColumn != "CATEGORY" && sGroupColumn != "COMPANY")
            {
                ErrMsg = "Invalid group by column: " + itemPayroll.GB1;
                return false;
            }
            // The chosen column is read under the alias GB1, so the loop reads dr["GB1"] whichever
            // column was picked.
            string sSQL = "select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE," + sGroupColumn + " as GB1,BANKTRX.TRAN_AMT,BANKTRX.BANK_ID from EMPLOYEE,BANKTRX,EMPSERV where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD and BANKTRX.TRAN_AMT <> 0 and EMPSERV.PERIOD='" + EscapeSql(itemPayroll.Period) + "' and CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') ";
            sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
            }
            if (sHideWage == "N")
            {

            }
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sSQL = sSQL + "and EMPSERV.COMPANY='" + EscapeSql(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;
            if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + "and EMPSERV.EMP_NO >='" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sSQL = sSQL + "and EMPSERV.EMP_NO <='" + EscapeSql(itemPayroll.EmpNoTo) + "'";
            // Rows of one employee are kept adjacent so each group counts an employee once.
            sSQL += " order by BANKTRX.EMP_NO";

            //================Create Result Table=========
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("COUNT", typeof(int));
            dt.Columns.Add("GB1", typeof(string));
            // NAME plus GB1 is the primary key, so each pair of payment method and group value has
            // at most one row, and the Select calls below find either one row or none.
            DataColumn[] dcKey = new DataColumn[2];
            dcKey[0] = dt.Columns["NAME"];
            dcKey[1] = dt.Columns["GB1"];
            dt.PrimaryKey = dcKey;
            
            dt.Rows.Clear();
            //============================================
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "CASHTABLE");
            if (!bResult) return false;
            else
            {
                if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
                {

                    for (int i = 0; i < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; i++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[i];
                        string sEmpNo = dr["EMP_NO"].ToString().Trim();
                        string sBankID = dr["BANK_ID"].ToString().Trim().ToUpper();
                        // There is no zero test in this loop; the query's TRAN_AMT <> 0 is what
                        // keeps zero amounts out.
                        decimal dAmount = decimal.Parse(dr["TRAN_AMT"].ToString().Trim());

                        string sGB1 = dr["GB1"].ToString().Trim();

                        // CASH and CHEQ share this branch and keep their BANK_ID as NAME. The
                        // three if blocks are mutually exclusive, so each source row updates
                        // exactly one result row.
                        if (sBankID == "CASH" || sBankID=="CHEQ")
                        {

                            // Quotes in the group value are doubled for the DataTable filter
                            // syntax; sBankID needs none, since here it is only CASH or CHEQ.
                            DataRow[] dr_1 = dt.Select("NAME='"+sBankID+"' and GB1='" + sGB1.Replace("'", "''") + "'");
                            if (dr_1.Length == 0)
                            {
                                DataRow drCash = dt.NewRow();
                                drCash["NAME"] = sBankID;
                                drCash["AMOUNT"] = dAmount;
                                // A new group row starts with this row's amount, a count of 1 and
                                // this employee stored as the last one seen.
                                drCash["COUNT"] = 1;
                                drCash["GB1"] = sGB1;
                                drCash["EMP_NO"] = sEmpNo;
                                dt.Rows.Add(drCash);

                            }
                            else
                            {
                                foreach (DataRow drio in dr_1)
                                {
                                    drio["AMOUNT"] = decimal.Parse(drio["AMOUNT"].ToString()) + dAmount;
                                    // COUNT goes up only when the employee differs from the last
                                    // one stored on the row; because the query is ordered by
                                    // EMP_NO, this counts distinct employees. Example: E1 CASH
                                    // 100, E1 CASH 50 and E2 CASH 30 in one department give AMOUNT
                                    // 180 and COUNT 2.
                                    if (sEmpNo.Trim() != drio["EMP_NO"].ToString().Trim()) drio["COUNT"] = int.Parse(drio["COUNT"].ToString()) + 1;
                                    // The stored EMP_NO is the marker for that comparison, so it
                                    // is refreshed on every row.
                                    drio["EMP_NO"] = sEmpNo;

                                    // The primary key leaves at most one match, so the loop only
                                    // needs its first row.
                                    break;
                                }

                            }
                        }

                        // Numeric BANK_IDs are pooled under NAME 'BANK' per group. Unlike
                        // OpenBankTrxTable, counting is per result row, so an employee paid by
                        // both cash and bank counts once in each.
                        if (sBankID != "CASH" && sBankID != "CHEQ" && ConvertBankID(sBankID))
                        {                     
                            DataRow[] dr_1 = dt.Select("GB1='" + sGB1.Replace("'", "''") + "' and NAME='BANK'");
                            if (dr_1.Length == 0)
                            {
                                DataRow drCash = dt.NewRow();
                                drCash["NAME"] = "BANK";
                                drCash["AMOUNT"] = dAmount;
                                drCash["COUNT"] = 1;
                                drCash["GB1"] = sGB1;
                                drCash["EMP_NO"] = sEmpNo;
                                dt.Rows.Add(drCash);

                            }
                            else
                            {
                                foreach (DataRow drio in dr_1)
                                {
                                    drio["AMOUNT"] = decimal.Parse(drio["AMOUNT"].ToString()) + dAmount;
                                    if (sEmpNo.Trim() != drio["EMP_NO"].ToString().Trim()) drio["COUNT"] = int.Parse(drio["COUNT"].ToString()) + 1;
                                    drio["EMP_NO"] = sEmpNo;

                                    break;
                                }

                            }

                        }
                        //-------------------------------
                        if (sBankID != "CASH" && sBankID != "CHEQ" && !ConvertBankID(sBankID))
                        {
                            // Non-numeric codes other than CASH and CHEQ, an empty BANK_ID
                            // included, go to OTHER for their group.
                            DataRow[] dr_1 = dt.Select("GB1='" + sGB1.Replace("'", "''") + "' and NAME='OTHER'");
                            if (dr_1.Length == 0)
                            {
                                DataRow drCash = dt.NewRow();
                                drCash["NAME"] = "OTHER";
                                drCash["AMOUNT"] = dAmount;
                                drCash["COUNT"] = 1;
                                drCash["GB1"] = sGB1;
                                drCash["EMP_NO"] = sEmpNo;
                                dt.Rows.Add(drCash);

                            }
                            else
                            {
                                foreach (DataRow drio in dr_1)
                                {
                                    drio["AMOUNT"] = decimal.Parse(drio["AMOUNT"].ToString()) + dAmount;
                                    if (sEmpNo.Trim() != drio["EMP_NO"].ToString().Trim()) drio["COUNT"] = int.Parse(drio["COUNT"].ToString()) + 1;
                                    drio["EMP_NO"] = sEmpNo;

                                    break;
                                }

                            }

                        }
                       
                    }
                }

                string sGroupBy = "";
                string sGroupName = "";
                

                // The type code passed to the description lookup is chosen from GB1: DEP, CST, CAT
                // or CPY. These tests compare the trimmed GB1 without upper-casing, so a
                // lower-case GB1 that passed the earlier check leaves sGroupBy empty and the
                // description blank.
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    sGroupBy = "DEP";                    
                }
                
                if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "COSTCENTER" || itemPayroll.GB1.Trim() == "COST_CENTRE"))
                {
                    sGroupBy = "CST";                    
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    sGroupBy = "CAT";                    
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                {
                    sGroupBy = "CPY";                    
                }
                //get group description
                for (int i = 0; i < dt.Rows.Count; i++) 
                {
                    DataRow dr = dt.Rows[i];
                    
                    // DEP, CST and CAT codes are resolved through GetDescription together with the
                    // type code; company codes use GetCompanyName instead.
                    if (sGroupBy == "DEP" || sGroupBy == "CST" ||sGroupBy =="CAT")
                    {
                        
                        sGroupName = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sGroupBy);

                       
                    }
                    if (sGroupBy == "CPY") {
                        sGroupName = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                    }

                    if (itemPayroll.GB1.Trim() != "")
                    {
                        // The group column then holds 'code(description)' rather than the bare
                        // code; code D1 with description X gives 'D1(X)'.
                        dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + sGroupName + ")";
                    }
                    

                }
                // As in OpenBankTrxTable, sTableName must not already be in the data set.
                DbConn.dbDataSet.Tables.Add(dt);
                return true;
            }
        }

        /// <summary>
        /// Turns a YYYYMM period into the start of that month, so 'YYYY03' gives 'YYYY-03-01
        /// 00:00:00'. The period needs at least six characters with digits in the fifth and sixth
        /// positions, or Substring or int.Parse throws.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iMonth = int.Parse(sMonth);
            // A month outside 1 to 12 matches no case, so sMonth keeps its two raw digits and the
            // result is just the six-character period.
            switch (iMonth)
            {
                case 1:
                    sMonth = "-01-01 00:00:00";
                    break;
                case 2:
                    sMonth = "-02-01 00:00:00";
                    break;
                case 3:
                    sMonth = "-03-01 00:00:00";
                    break;
                case 4:
                    sMonth = "-04-01 00:00:00";
                    break;
                case 5:
                    sMonth = "-05-01 00:00:00";
                    break;
                case 6:
                    sMonth = "-06-01 00:00:00";
                    break;
                case 7:
                    sMonth = "-07-01 00:00:00";
                    break;
                case 8:
                    sMonth = "-08-01 00:00:00";
                    break;
                case 9:
                    sMonth = "-09-01 00:00:00";
                    break;
                case 10:
                    sMonth = "-10-01 00:00:00";
                    break;
                case 11:
                    sMonth = "-11-01 00:00:00";
                    break;
                case 12:
                    sMonth = "-12-01 00:00:00";
                    break;

            }
            return sYear + sMonth;
        }

        /// <summary>
        /// Gives the last day of a YYYYMM period as 'YYYY-MM-DD' with no time part, unlike
        /// GetBeginDate.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);
            // As in GetBeginDate, a month outside 1 to 12 returns the period text unchanged.
            switch (iMonth)
            {
                case 1:
                    sMonth = "-01-31";
                    break;
                case 2:
                    // February depends on the year: a leap year by DateTime.IsLeapYear gives
                    // -02-29, any other year -02-28. A year divisible by 100 but not by 400 is not
                    // a leap year.
                    if (DateTime.IsLeapYear(iYear)) sMonth = "-02-29"; else sMonth = "-02-28";
                    break;
                case 3:
                    sMonth = "-03-31";
                    break;
                case 4:
                    sMonth = "-04-30";
                    break;
                case 5:
                    sMonth = "-05-31";
                    break;
                case 6:
                    sMonth = "-06-30";
                    break;
                case 7:
                    sMonth = "-07-31";
                    break;
                case 8:
                    sMonth = "-08-31";
                    break;
                case 9:
                    sMonth = "-09-30";
                    break;
                case 10:
                    sMonth = "-10-31";
                    break;
                case 11:
                    sMonth = "-11-30";
                    break;
                case 12:
                    sMonth = "-12-31";
                    break;

            }
            return sYear + sMonth;
        }

        /// <summary>
        /// Counts the employees who pass the session and range filters and also appear in TRXTABLE,
        /// plus the distinct departments among them, and adds a one-row table with HeadCount and
        /// DepCount. TRXTABLE, with an EMPCODE column, must already be in DbConn.dbDataSet, since
        /// both passes filter against it.
        /// </summary>
        public bool OpenEmpCountbyPeriod(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("HeadCount", typeof(int));
            dt.Columns.Add("DepCount", typeof(int));
            // Defaults of 0 keep the row valid even before the counts are set.
            dt.Columns["HeadCount"].DefaultValue = 0;
            dt.Columns["DepCount"].DefaultValue = 0;
            // The result row is created first but added only after both queries succeed; if either
            // fails, the method returns false and adds no table.
            DataRow dr = dt.NewRow();


            string sSQL = "select EMP_NO from EMPLOYEE where EMP_NO <>'' ";
            sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {

            }
            // Here the company filter is on EMPLOYEE.COMPANYCODE and the extra token fragment is
            // QueryParamEMP, since EMPSERV is not joined.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sSQL = sSQL + "and COMPANYCODE='" + EscapeSql(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

            if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + " and EMP_NO>='" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sSQL = sSQL + " and EMP_NO<='" + EscapeSql(itemPayroll.EmpNoTo) + "'";

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "EMP");
            if (!bResult) return false;
            else
            {
                // Employees with no TRXTABLE row of the same EMPCODE are marked for deletion. The
                // match uses the trimmed EMP_NO with quotes doubled for the filter.
                foreach (DataRow dr1 in DbConn.dbDataSet.Tables["EMP"].Rows)
                {
                    DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr1["EMP_NO"].ToString().Trim().Replace("'","''") + "'");
                    if (dr2.Length == 0)
                    {
                        dr1.Delete();
                    }
                }
                // AcceptChanges drops the marked rows, so the following Rows.Count is the number
                // of kept employees.
                DbConn.dbDataSet.Tables["EMP"].AcceptChanges();

                dr["HeadCount"] = DbConn.dbDataSet.Tables["EMP"].Rows.Count;

                // The second pass repeats the same filters with DEPARTMENT_CODE added, reading the
                // session token again.
                sSQL = "select EMP_NO,DEPARTMENT_CODE from EMPLOYEE where EMP_NO <>'' ";
                sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                if (sHideWage == "Y")
                {
                    sSQL += " and EMPLOYEE.EMP_NO='' ";
                }
                if (sHideWage == "Q")
                {
                    sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
                }
                if (sHideWage == "N")
                {

                }
                if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sSQL = sSQL + "and COMPANYCODE='" + EscapeSql(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
                if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                    sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
                if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                    sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + " and EMP_NO>='" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
                if (itemPayroll.EmpNoTo != "") sSQL = sSQL + " and EMP_NO<='" + EscapeSql(itemPayroll.EmpNoTo) + "' ";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "DEP");
                if (!bResult) return false;
                else
                {
                    foreach (DataRow dr1 in DbConn.dbDataSet.Tables["DEP"].Rows)
                    {
                        DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr1["EMP_NO"].ToString().Trim().Replace("'","''") + "'");
                        if (dr2.Length == 0)
                        {
                            dr1.Delete();

                        }
                    }

                    DbConn.dbDataSet.Tables["DEP"].AcceptChanges();


                    // Distinct trimmed department codes are gathered. Kept employees in D1, D1 and
                    // D2 give DepCount 2, and an empty code counts as one department.
                    ArrayList arrCount = new ArrayList();

                    foreach (DataRow dr1 in DbConn.dbDataSet.Tables["DEP"].Rows)
                    {
                        if (!arrCount.Contains(dr1["DEPARTMENT_CODE"].ToString().Trim())) arrCount.Add(dr1["DEPARTMENT_CODE"].ToString().Trim());
                    }
                    dr["DepCount"] = arrCount.Count;

                    dt.Rows.Add(dr);
                    // The result is a single row added under sTableName, which must not already be
                    // in the data set.
                    DbConn.dbDataSet.Tables.Add(dt);
                    return true;
                }

            }
        }

    }
}
