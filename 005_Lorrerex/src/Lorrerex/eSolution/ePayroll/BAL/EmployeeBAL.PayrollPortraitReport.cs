/*
 * Builds the DataSet behind the portrait payroll report for one period and cycle, using
 * EmployeeDAL for every query. GetPayrollPortraitReport first maps the grouping choices in
 * reportUtil to short codes and fills three parameter dictionaries. It then calls the DAL for
 * transactions, counts, allowances, deductions, company totals and the pay table, choosing the
 * one-level or two-level queries by how many groupings are set. In detail mode it also loads an
 * employee table, labels each employee's payment status and drops employees with no transactions.
 * Allowance and deduction lists are paired side by side into new tables, and every table is
 * renamed and added to the returned DataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
	{
  public System.Data.DataSet GetPayrollPortraitReport(
   Period period, Cycle cycle, ReportUtility reportUtil,
   List<Period> periodlst, List<BO.Department> deplst, List<BO.Employee> emplst, List<BO.CostCentre> cstlst, Query query,
   AccessToken accesstoken)
  {
   // The DbToken comes from the access token and is used only if zo has to be opened below; the
   // DataSet is what the method returns.
   DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
   EmployeeDAL empDAL = new EmployeeDAL();
   DataSet ds = new DataSet();

   // intEMax is reused as the row count of each side-by-side block built later; strEmployee stays
   // empty unless zero-pay employees are requested.
   int intEMax = 0; string strEmployee = string.Empty;

   // If zo is null, OpenDB(dbtoken) runs before IsEncrypt is set. Either way IsEncrypt is copied
   // from the token, so every later Query.Decrypt call and every IsEncrypt parameter matches the
   // token.
   if (zo == null)
   {
    OpenDB(dbtoken);
    zo.IsEncrypt = accesstoken.IsEncrypt;
   }
   else
    zo.IsEncrypt = accesstoken.IsEncrypt;
   try
   {
    // The zero-pay clause is built only in this case and is passed as text to
    // OpenEmployeeTableByFilter. Otherwise that call gets an empty string.
    if (reportUtil.PrintZeroPayEmployee)
    {
     // Defines a WITH block named ZEROEMP that totals six amounts per employee for the period,
     // leaving out trial runs and the listed paycodes. It keeps only employees whose six totals
     // are all zero. TOTAL_ALLOWANCE sums positive ALLOW amounts whose paycode does not contain
     // BONU, and TOTAL_DEDUCTION sums negative ALLOW amounts. SDF reads AMT_ER and the other
     // totals read AMT_EE. Each column name goes through Query.Decrypt with zo.IsEncrypt. Year and
     // period values have their single quotes doubled so they stay inside the SQL literals.
     strEmployee = @"WITH ZEROEMP
 AS 
( 
    SELECT * FROM
    (
       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,
       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM(SDF)SDF,SUM(FWL)FWL 
       FROM
       (
           SELECT DISTINCT P.EMPCODE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,\r\n" +
           "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,\r\n" +
           "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,\r\n" +
           "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_ER", zo.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'SDF' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) SDF,\r\n" +
           @"           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'FWL' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) FWL
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + (period.Year ?? string.Empty).Replace("'", "''") + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + (period.Value ?? string.Empty).Replace("'", "''") + "'" +
           @"
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') " + "\r\n";
     // "Y" appends a condition that keeps only employees whose EMP_NO is empty.
     if (query.IsHideWage == "Y")
     {
      strEmployee = strEmployee + "           AND EMPLOYEE.EMP_NO=''\r\n";
     }
     // "Q" leaves out every employee matched by query.WageQuery, which is appended as raw SQL to
     // the subselect.
     if (query.IsHideWage == "Q")
     {
      strEmployee = strEmployee + "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WageQuery + ")\r\n";
     }
     // The employee range is inclusive, from emplst[0] to emplst[1], so emplst needs at least two
     // entries. deplst[0].Code is placed verbatim inside IN (...), so it must already be a
     // formatted list.
     strEmployee = strEmployee + "           AND P.EMPCODE >= '" + (emplst[0].Value ?? string.Empty).Replace("'", "''") + "' AND P.EMPCODE <= '" + (emplst[1].Value ?? string.Empty).Replace("'", "''") + "' \r\n" +
                 "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + ")";
     strEmployee = strEmployee + "and P.CYCLE in ('" + cycle.sCycle + "') ";

     // UQuery and XQuery are appended as raw SQL before the inner query is closed. They must be
     // complete AND conditions or empty.
     strEmployee += query.UQuery;
     strEmployee += query.XQuery;
     // Closes the inner select, groups by employee, applies the all-zero filter and closes the
     // WITH block.
     strEmployee = strEmployee + @"        )A
       GROUP BY EMPCODE
    )Result
WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND SDF=0 AND FWL=0)
)";
    }

    #region LOAD REPORT DATA TABLE

    // These short codes replace the grouping names in reportUtil later. A name not matched by
    // either switch leaves its code empty, which makes that grouping count as unset.
    string stremp1 = string.Empty;
    string stremp2 = string.Empty;

    if (reportUtil.GroupBy1 != string.Empty)
    {
     switch (reportUtil.GroupBy1.Trim())
     {
      case "DEPARTMENT":
       stremp1 = "DEP";
       break;
      case "CATEGORY":
       stremp1 = "CAT";
       break;
      case "COSTCENTER":
      case "COST CENTER":
       // Both cost-centre spellings are normalised to COST_CENTRE before Code1 is formed, so the
       // parameter becomes EMPSERV.COST_CENTRE.
       reportUtil.GroupBy1 = "COST_CENTRE";
       stremp1 = "CST";
       break;
      case "COMPANY":
       stremp1 = "COM";
       break;
     }
    }
    if (reportUtil.GroupBy2 != string.Empty)
    {
     switch (reportUtil.GroupBy2.Trim())
     {
      case "DEPARTMENT":
       stremp2 = "DEP";
       break;
      case "CATEGORY":
       stremp2 = "CAT";
       break;
      case "COSTCENTER":
      case "COST CENTER":
       // This is the same normalisation for the second grouping, so Code2 becomes
       // EMPSERV.COST_CENTRE.
       reportUtil.GroupBy2 = "COST_CENTRE";
       stremp2 = "CST";
       break;
      case "COMPANY":
       stremp2 = "COM";
       break;
     }
    }

    // Each row pairs one allowance with one deduction under a group key GB1. Either side may be
    // empty when the two lists differ in length.
    DataTable dtbLevel = new DataTable("AllowanceAndDeduction");
    dtbLevel.Columns.Add("AllowDescription");
    dtbLevel.Columns.Add("AllowAmount", typeof(double));
    dtbLevel.Columns.Add("AllowIsFund");

    dtbLevel.Columns.Add("DeductDescription");
    dtbLevel.Columns.Add("DeductAmount", typeof(double));
    dtbLevel.Columns.Add("DeductIsFund");

    dtbLevel.Columns.Add("GB1");

    // This holds the same side-by-side pairing for company totals, without a group key.
    DataTable dtbLevelTotal = new DataTable("CompanyTotalAllowAndDeduct");
    dtbLevelTotal.Columns.Add("AllowDescription");
    dtbLevelTotal.Columns.Add("AllowAmount", typeof(double));
    dtbLevelTotal.Columns.Add("AllowIsFund");

    dtbLevelTotal.Columns.Add("DeductDescription");
    dtbLevelTotal.Columns.Add("DeductAmount", typeof(double));
    dtbLevelTotal.Columns.Add("DeductIsFund");

    // These start empty. If neither grouping is set, no branch below runs and these empty tables
    // are what get added to the DataSet.
    DataTable dtbPayroll = new DataTable("Transaction");
    DataTable dtbMainCount = new DataTable("MainCount");
    DataTable dtbSubCount = new DataTable("SubCount");
    DataTable dtbAllowance = new DataTable("Allowance");
    DataTable dtbDeduction = new DataTable("Deduction");
    DataTable dtbPayTable = new DataTable("PayTable");
    DataTable dtbCompanyTotal = new DataTable("CompanyTotal");
    DataTable dtbCompanyAllowance = new DataTable("CompanyTotalAllowance");
    DataTable dtbCompanyDeduction = new DataTable("CompanyTotalDeduction");

    DataTable dtballempcount = new DataTable("AllEmployeeCount");
    DataTable dtballdepcount = new DataTable("AllDepartmentCount");
    DataTable dtbthewholeempcount = new DataTable("TheWholeEmployeeCount");

    // This dictionary feeds the transaction and sub-count queries. It is the only one that carries
    // both grouping codes and the sort order.
    Dictionary<string, object> paramssubcnt = new Dictionary<string, object>();
    paramssubcnt.Add("FromEmployee", emplst[0].Value);
    paramssubcnt.Add("ToEmployee", emplst[1].Value);
    paramssubcnt.Add("FROMTODEP", deplst[0].Code);

    // ZeroPayFilter is empty when PrintZeroPayEmployee is false. When it is true, the filter is a
    // condition requiring at least one nonzero total.
    if (!reportUtil.PrintZeroPayEmployee)
     paramssubcnt.Add("ZeroPayFilter", "");
    else
     paramssubcnt.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC]<>0 )");

    paramssubcnt.Add("Period", period.Value);
    paramssubcnt.Add("@HideWage", query.WQuery);
    paramssubcnt.Add("@XQuery", query.XQuery);
    paramssubcnt.Add("@UQuery", query.UQuery);
    paramssubcnt.Add("Cycle", cycle.sCycle);
    // Code1 and Code2 are built from the full column names here, before reportUtil.GroupBy1 and
    // GroupBy2 are overwritten with short codes.
    paramssubcnt.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);

    paramssubcnt.Add("Code2", "EMPSERV." + reportUtil.GroupBy2);

    paramssubcnt.Add("CodeType2", stremp2);
    paramssubcnt.Add("CodeType1", stremp1);
    paramssubcnt.Add("strOrderby", reportUtil.OrderBy);
    paramssubcnt.Add("IsEncrypt", zo.IsEncrypt);

    //openmaincnt

    Dictionary<string, object> paramscnt = new Dictionary<string, object>();
    // The main-count, allowance and deduction queries use this dictionary. It holds only the first
    // grouping.
    paramscnt.Add("FromEmployee", emplst[0].Value);
    paramscnt.Add("ToEmployee", emplst[1].Value);
    paramscnt.Add("FROMTODEP", deplst[0].Code);

    if (!reportUtil.PrintZeroPayEmployee)
     paramscnt.Add("ZeroPayFilter", "");
    else
     paramscnt.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC]<>0 )");

    paramscnt.Add("Period", period.Value);
    paramscnt.Add("Cycle", cycle.sCycle);
    paramscnt.Add("@HideWage", query.WQuery);
    paramscnt.Add("@XQuery", query.XQuery);
    paramscnt.Add("@UQuery", query.UQuery);
    paramscnt.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
    paramscnt.Add("CodeType1", stremp1);
    paramscnt.Add("IsEncrypt", zo.IsEncrypt);

    //opencompany
    var paramscompany = new Dictionary<string, object>();
    // The company-level queries use this dictionary. It has no grouping and no zero-pay filter.
    paramscompany.Add("FromEmployee", emplst[0].Value);
    paramscompany.Add("ToEmployee", emplst[1].Value);
    paramscompany.Add("FROMTODEP", deplst[0].Code);
    paramscompany.Add("Period", period.Value);
    paramscompany.Add("Cycle", cycle.sCycle);
    paramscompany.Add("@HideWage", query.WQuery);
    paramscompany.Add("@XQuery", query.XQuery);
    paramscompany.Add("@UQuery", query.UQuery);
    paramscompany.Add("IsEncrypt", zo.IsEncrypt);
    // The ExcludeFund key is added, with an empty value, only for these two countries. Other
    // countries get no such key.
    if (reportUtil.Country == "SINGAPORE" || reportUtil.Country == "INDONESIA") paramscompany.Add("ExcludeFund", "");

    // From here on reportUtil holds the short codes, and the change is visible to the caller. The
    // branch tests below therefore use the codes, not the original names.
    reportUtil.GroupBy1 = stremp1;
    reportUtil.GroupBy2 = stremp2;

    // This branch runs only when both groupings are set.
    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
    {
     // A ReportType of "D" selects the detail transaction query. Any other value selects the
     // summary query.
     if (reportUtil.ReportType.Trim() == "D")
      dtbPayroll = empDAL.GetPayroll_Protrait_Detail_Trx_GB2(paramssubcnt, zo);
     else
      dtbPayroll = empDAL.GetPayroll_Protrait_Trx_GB2(paramssubcnt, zo);

     if (reportUtil.ReportType.ToString() == "D")
     {
      reportUtil.GroupBy1 = stremp1;
      reportUtil.GroupBy2 = stremp2;
      // The employee table is loaded with the same filters and, if present, the ZEROEMP clause.
      DataTable dtbemp = empDAL.OpenEmployeeTableByFilter(period, cycle, reportUtil, deplst, emplst, cstlst, query, strEmployee, zo);

      // The payment columns exist only in format P, and the loop below fills them only in that
      // format.
      if (reportUtil.ReportFormat == "P")
      {
       dtbemp.Columns.Add("PAYMENT", typeof(string));
       dtbemp.Columns.Add("PAYMENTACCOUNT", typeof(string));
      }

      for (int i = 0; i < dtbemp.Rows.Count; i++)
      {
       DataRow row = dtbemp.Rows[i];
       if (!string.IsNullOrEmpty(reportUtil.ReportFormat) && reportUtil.ReportFormat.ToString() == "P")
       {
        // The two lookups are checked in order. When both match, the dt2 label overwrites the dt1
        // label.
        DataTable dt1 = empDAL.GetPayrollPayment1(row["EMP_NO"].ToString().Trim(), period, zo);
        DataTable dt2 = empDAL.GetPayrollPayment2(row["EMP_NO"].ToString().Trim(), period, zo);

        DateTime dtpEndDate; DateTime dtpStartDate;
        // The DateTime.Now defaults are read only in checks that first confirm rows exist.
        DateTime dtpDate1 = DateTime.Now; DateTime dtpDate2 = DateTime.Now;
        DateTime dtpDate3 = DateTime.Now; DateTime dtpDate4 = DateTime.Now;
        dtpStartDate = period.StartDate;
        dtpEndDate = period.EndDate;

        if (dt1.Rows.Count > 0 || dt2.Rows.Count > 0)
        {
         if (dt1.Rows.Count > 0)
         {
          // For dt1, date 1 is PAY_EFFECTIVE_DATE and date 2 is PROGRESSION_DATE. For dt2 the pair
          // is swapped in naming, with date 4 the effective date and date 3 the progression date.
          dtpDate1 = Convert.ToDateTime(dt1.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
          dtpDate2 = Convert.ToDateTime(dt1.Rows[0]["PROGRESSION_DATE"].ToString());
         }
         if (dt2.Rows.Count > 0)
         {
          dtpDate4 = Convert.ToDateTime(dt2.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
          dtpDate3 = Convert.ToDateTime(dt2.Rows[0]["PROGRESSION_DATE"].ToString());
         }

         if (dt1.Rows.Count > 0)
         {
          // For a leaving code, equal effective and progression dates give "**Terminated :
          // dd/MM/yyyy". Any difference gives "**Last Payment : dd/MM/yyyy".
          if ((dt1.Rows[0]["CODE"].ToString().Trim() == "RESIGNED") ||
              (dt1.Rows[0]["CODE"].ToString().Trim() == "TERMINATED") ||
              (dt1.Rows[0]["CODE"].ToString().Trim() == "PURGE"))
          {
           if (DateTime.Compare(dtpDate1, dtpDate2) == 0)
            row["PAYMENT"] = "**Terminated : " + dtpDate1.ToString("dd/MM/yyyy");
           else
            row["PAYMENT"] = "**Last Payment : " + dtpDate1.ToString("dd/MM/yyyy");
          }
          else if (((dt1.Rows[0]["CODE"].ToString().Trim() == "FJOIN") || (dt1.Rows[0]["CODE"].ToString().Trim() == "FSTART")) &&
                  (DateTime.Compare(dtpDate1, dtpStartDate) >= 0) && (DateTime.Compare(dtpDate1, dtpEndDate) <= 0))
          {
           row["PAYMENT"] = "**New Hired :" + dtpDate1.ToString("dd/MM/yyyy");
          }
         }
         if (dt2.Rows.Count > 0)
         {
          if ((dt2.Rows[0]["CODE"].ToString().Trim() == "RESIGNED") ||
              (dt2.Rows[0]["CODE"].ToString().Trim() == "TERMINATED") ||
              (dt2.Rows[0]["CODE"].ToString().Trim() == "PURGE"))
          {
           if (DateTime.Compare(dtpDate4, dtpDate3) == 0)
            row["PAYMENT"] = "**Terminated : " + dtpDate4.ToString("dd/MM/yyyy");
           else
            row["PAYMENT"] = "**Last Payment : " + dtpDate4.ToString("dd/MM/yyyy");
          }
          else if (((dt2.Rows[0]["CODE"].ToString().Trim() == "FJOIN") || (dt2.Rows[0]["CODE"].ToString().Trim() == "FSTART")) &&
                  (DateTime.Compare(dtpDate4, dtpStartDate) >= 0) && (DateTime.Compare(dtpDate4, dtpEndDate) <= 0))
          {
           row["PAYMENT"] = "**New Hired :" + dtpDate4.ToString("dd/MM/yyyy");
          }
         }
        }

        // PAYMENTACCOUNT is filled from the first column of the first row, and only when a PAYMENT
        // label was set above.
        DataTable dtpymnt = empDAL.GetPayrollReportPayment(row["EMP_NO"].ToString().Trim(), zo);
        if (dtpymnt.Rows.Count > 0 && !string.IsNullOrEmpty(row["PAYMENT"].ToString()))
        {
         row["PAYMENTACCOUNT"] = " **PYM : " + dtpymnt.Rows[0][0].ToString();
        }
       }
      }
      // An employee stays only if at least one Transaction row has the same EMPCODE. Quotes are
      // doubled for the Select filter syntax.
      foreach (DataRow drow1 in dtbemp.Rows)
      {
       DataRow[] drows = dtbPayroll.Select("EMPCODE='" + drow1["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
       if (drows.Length == 0)
       {
        // A row in Unchanged state is only marked by Delete, so the enumeration continues.
        // AcceptChanges then removes the marked rows.
        drow1.Delete();
       }
      }
      dtbemp.AcceptChanges();
      // The employee table is added under the name EMPTABLE, ahead of all other tables.
      dtbemp.TableName = "EMPTABLE";
      ds.Tables.Add(dtbemp);
     }
     //openmaincnt
     dtbMainCount = empDAL.GetPayrollMainCount(paramscnt, zo);

     //opensubcnt
     dtbSubCount = empDAL.GetPayrollSubCount_GB2(paramssubcnt, zo);

     // ZeroPayFilter has already been used by the main count. It is removed so the allowance and
     // deduction queries are not filtered by zero pay.
     paramscnt.Remove("ZeroPayFilter");

     dtbAllowance = empDAL.GetPayrollAllowance(paramscnt, zo);
     dtbDeduction = empDAL.GetPayrollDeduction(paramscnt, zo);

     //opencompany
     dtbCompanyTotal = empDAL.GetPayrollCompanyTotal(paramscompany, zo);
     dtbCompanyAllowance = empDAL.GetPayrollCompanyTotalAllowance(paramscompany, zo);
     dtbCompanyDeduction = empDAL.GetPayrollCompanyTotalDeduction(paramscompany, zo);

     //pay table
     dtbPayTable = empDAL.GetPayrollPayTable(paramscompany, zo);
     dtballdepcount = empDAL.GetPayrollDepartmentCount(paramscompany, zo);

     dtballempcount = empDAL.GetPayrollEmployeeCountNew(paramscompany, zo);

     // The period dates are added only now, so only the whole-employee count receives them.
     paramscompany.Add("@StartDate", period.StartDate);
     paramscompany.Add("@EndDate", period.EndDate);
     dtbthewholeempcount = empDAL.GetPayrollTheWholeEmployeeCount(paramscompany, zo);

     //create new Allow&Deduct B4 empname
     DataTable dtblevel1 = dtbAllowance.DefaultView.ToTable(true, "GB1");
     DataTable dtblevel2 = dtbDeduction.DefaultView.ToTable(true, "GB1");

     dtblevel1.Merge(dtblevel2);
     DataTable dtblevel3 = dtblevel1.DefaultView.ToTable(true, "GB1");

     foreach (DataRow drow in dtblevel3.Rows)
     {
      DataRow[] drowslevel1 = dtbAllowance.Select("GB1 = '" + drow["GB1"].ToString().Replace("'", "''") + "'");
      DataRow[] drowslevel2 = dtbDeduction.Select("GB1 = '" + drow["GB1"].ToString().Replace("'", "''") + "'");

      // The number of rows per group is the larger of the two list lengths. For example, 3
      // allowances and 1 deduction give 3 rows: row 0 holds both, and rows 1 and 2 hold only an
      // allowance, with DBNull deduction columns.
      if (drowslevel1.Length > drowslevel2.Length)
      {
       intEMax = drowslevel1.Length;
      }
      else if (drowslevel1.Length < drowslevel2.Length)
      {
       intEMax = drowslevel2.Length;
      }
      else
      {
       intEMax = drowslevel1.Length;
      }

      for (int i = 0; i < intEMax; i++)
      {
       DataRow drowlevel = dtbLevel.NewRow();
       //allowance
       if (drowslevel1.Length > i)
       {
        drowlevel["AllowDescription"] = drowslevel1[i]["Description"];
        drowlevel["AllowIsFund"] = drowslevel1[i]["IS_FUND"];
        // An empty amount is stored as "0". The double-typed column converts the string when it is
        // assigned.
        drowlevel["AllowAmount"] = string.IsNullOrEmpty(drowslevel1[i]["Amount"].ToString()) ? "0" : drowslevel1[i]["Amount"].ToString();
       }

       //Deduction
       if (drowslevel2.Length > i)
       {
        drowlevel["DeductDescription"] = drowslevel2[i]["Description"];
        drowlevel["DeductIsFund"] = drowslevel2[i]["IS_FUND"];
        drowlevel["DeductAmount"] = string.IsNullOrEmpty(drowslevel2[i]["Amount"].ToString()) ? "0" : drowslevel2[i]["Amount"].ToString();
       }

       drowlevel["GB1"] = drow["GB1"];
       dtbLevel.Rows.Add(drowlevel);
      }
     }

     // Company allowances and deductions are paired row by row in the same way, with the row count
     // equal to the longer list.
     if (dtbCompanyAllowance.Rows.Count > dtbCompanyDeduction.Rows.Count)
     {
      intEMax = dtbCompanyAllowance.Rows.Count;
     }
     else if (dtbCompanyAllowance.Rows.Count < dtbCompanyDeduction.Rows.Count)
     {
      intEMax = dtbCompanyDeduction.Rows.Count;
     }
     else
     {
      intEMax = dtbCompanyAllowance.Rows.Count;
     }

     DataRow drwlevel1 = null;
     for (int i = 0; i < intEMax; i++)
     {
      drwlevel1 = dtbLevelTotal.NewRow();
      //allowance
      if (dtbCompanyAllowance.Rows.Count > i)
      {
       drwlevel1["AllowDescription"] = dtbCompanyAllowance.Rows[i]["Description"];
       drwlevel1["AllowAmount"] = string.IsNullOrEmpty(dtbCompanyAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtbCompanyAllowance.Rows[i]["Amount"].ToString();
       drwlevel1["AllowIsFund"] = dtbCompanyAllowance.Rows[i]["IS_FUND"];
      }

      //Deduction
      if (dtbCompanyDeduction.Rows.Count > i)
      {
       drwlevel1["DeductDescription"] = dtbCompanyDeduction.Rows[i]["Description"];
       drwlevel1["DeductAmount"] = string.IsNullOrEmpty(dtbCompanyDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtbCompanyDeduction.Rows[i]["Amount"].ToString();
       drwlevel1["DeductIsFund"] = dtbCompanyDeduction.Rows[i]["IS_FUND"];
      }

      dtbLevelTotal.Rows.Add(drwlevel1);
     }
     // If there are no company allowances or deductions, one row with zero amounts is added so the
     // totals table is never empty in this branch.
     if (dtbLevelTotal.Rows.Count == 0) { dtbLevelTotal.Rows.Add(); dtbLevelTotal.Rows[0]["AllowAmount"] = "0"; dtbLevelTotal.Rows[0]["DeductAmount"] = "0"; }
     //create new Allow&Deduct B4 empname //END
    }
    else if ((reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 == string.Empty) || (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 != string.Empty))
    {
     // The set grouping is moved into Code1, and Code2 and CodeType2 are removed so the one-level
     // queries receive a single grouping column.
     object code1 = paramssubcnt["Code1"];
     object code2 = paramssubcnt["Code2"];
     paramssubcnt.Remove("Code1");
     paramssubcnt.Remove("Code2");
     paramssubcnt.Remove("CodeType2");
     if (reportUtil.GroupBy1 != string.Empty)
      paramssubcnt.Add("Code1", code1);
     else
      paramssubcnt.Add("Code1", code2);

     // This selects the same detail or summary transaction query as above, in its one-level form.
     if (reportUtil.ReportType.Trim() == "D")
      dtbPayroll = empDAL.GetPayroll_Protrait_Detail_Trx_GB1(paramssubcnt, zo);
     else
      dtbPayroll = empDAL.GetPayroll_Protrait_Trx_GB1(paramssubcnt, zo);

     if (reportUtil.ReportType.ToString() == "D")
     {
      reportUtil.GroupBy1 = stremp1;
      reportUtil.GroupBy2 = stremp2;
      // The employee table is built and labelled exactly as in the two-level branch.
      DataTable dtbemp = empDAL.OpenEmployeeTableByFilter(period, cycle, reportUtil, deplst, emplst, cstlst, query, strEmployee, zo);

      if (reportUtil.ReportFormat == "P")
      {
       dtbemp.Columns.Add("PAYMENT", typeof(string));
       dtbemp.Columns.Add("PAYMENTACCOUNT", typeof(string));
      }

      for (int i = 0; i < dtbemp.Rows.Count; i++)
      {
       DataRow row = dtbemp.Rows[i];
       if (!string.IsNullOrEmpty(reportUtil.ReportFormat) && reportUtil.ReportFormat.ToString() == "P")
       {
        DataTable dt1 = empDAL.GetPayrollPayment1(row["EMP_NO"].ToString().Trim(), period, zo);
        DataTable dt2 = empDAL.GetPayrollPayment2(row["EMP_NO"].ToString().Trim(), period, zo);

        DateTime dtpEndDate; DateTime dtpStartDate;
        DateTime dtpDate1 = DateTime.Now; DateTime dtpDate2 = DateTime.Now;
        DateTime dtpDate3 = DateTime.Now; DateTime dtpDate4 = DateTime.Now;
        dtpStartDate = period.StartDate;
        dtpEndDate = period.EndDate;

        if (dt1.Rows.Count > 0 || dt2.Rows.Count > 0)
        {
         if (dt1.Rows.Count > 0)
         {
          dtpDate1 = Convert.ToDateTime(dt1.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
          dtpDate2 = Convert.ToDateTime(dt1.Rows[0]["PROGRESSION_DATE"].ToString());
         }
         if (dt2.Rows.Count > 0)
         {
          dtpDate4 = Convert.ToDateTime(dt2.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
          dtpDate3 = Convert.ToDateTime(dt2.Rows[0]["PROGRESSION_DATE"].ToString());
         }

         if (dt1.Rows.Count > 0)
         {
          if ((dt1.Rows[0]["CODE"].ToString().Trim() == "RESIGNED") ||
              (dt1.Rows[0]["CODE"].ToString().Trim() == "TERMINATED") ||
              (dt1.Rows[0]["CODE"].ToString().Trim() == "PURGE"))
          {
           // Equal effective and progression dates mean "Terminated", and different dates mean
           // "Last Payment".
           if (DateTime.Compare(dtpDate1, dtpDate2) == 0)
            row["PAYMENT"] = "**Terminated : " + dtpDate1.ToString("dd/MM/yyyy");
           else
            row["PAYMENT"] = "**Last Payment : " + dtpDate1.ToString("dd/MM/yyyy");
          }
          else if (((dt1.Rows[0]["CODE"].ToString().Trim() == "FJOIN") || (dt1.Rows[0]["CODE"].ToString().Trim() == "FSTART")) &&
                  (DateTime.Compare(dtpDate1, dtpStartDate) >= 0) && (DateTime.Compare(dtpDate1, dtpEndDate) <= 0))
          {
           row["PAYMENT"] = "**New Hired :" + dtpDate1.ToString("dd/MM/yyyy");
          }
         }
         if (dt2.Rows.Count > 0)
         {
          if ((dt2.Rows[0]["CODE"].ToString().Trim() == "RESIGNED") ||
              (dt2.Rows[0]["CODE"].ToString().Trim() == "TERMINATED") ||
              (dt2.Rows[0]["CODE"].ToString().Trim() == "PURGE"))
          {
           // This dt2 label replaces any label set from dt1 for the same employee.
           if (DateTime.Compare(dtpDate4, dtpDate3) == 0)
            row["PAYMENT"] = "**Terminated : " + dtpDate4.ToString("dd/MM/yyyy");
           else
            row["PAYMENT"] = "**Last Payment : " + dtpDate4.ToString("dd/MM/yyyy");
          }
          else if (((dt2.Rows[0]["CODE"].ToString().Trim() == "FJOIN") || (dt2.Rows[0]["CODE"].ToString().Trim() == "FSTART")) &&
                  (DateTime.Compare(dtpDate4, dtpStartDate) >= 0) && (DateTime.Compare(dtpDate4, dtpEndDate) <= 0))
          {
           row["PAYMENT"] = "**New Hired :" + dtpDate4.ToString("dd/MM/yyyy");
          }
         }
        }

        // As above, an account is attached only to employees who already have a PAYMENT label.
        DataTable dtpymnt = empDAL.GetPayrollReportPayment(row["EMP_NO"].ToString().Trim(), zo);
        if (dtpymnt.Rows.Count > 0 && !string.IsNullOrEmpty(row["PAYMENT"].ToString()))
        {
         row["PAYMENTACCOUNT"] = " **PYM : " + dtpymnt.Rows[0][0].ToString();
        }
       }
      }
      // Employees without any Transaction row are marked here and removed by AcceptChanges.
      foreach (DataRow drow1 in dtbemp.Rows)
      {
       DataRow[] drows = dtbPayroll.Select("EMPCODE='" + drow1["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
       if (drows.Length == 0)
       {
        drow1.Delete();
       }
      }

      dtbemp.AcceptChanges();

      dtbemp.TableName = "EMPTABLE";
      ds.Tables.Add(dtbemp);
     }
     //openmaincnt
     dtbMainCount = empDAL.GetPayrollMainCount(paramscnt, zo);

     //opensubcnt
     dtbSubCount = empDAL.GetPayrollSubCount_GB1(paramssubcnt, zo);

     // ZeroPayFilter is removed only after the main count has used it.
     paramscnt.Remove("ZeroPayFilter");

     dtbAllowance = empDAL.GetPayrollAllowance(paramscnt, zo);
     dtbDeduction = empDAL.GetPayrollDeduction(paramscnt, zo);

     //opencompany
     dtbCompanyTotal = empDAL.GetPayrollCompanyTotal(paramscompany, zo);
     dtbCompanyAllowance = empDAL.GetPayrollCompanyTotalAllowance(paramscompany, zo);
     dtbCompanyDeduction = empDAL.GetPayrollCompanyTotalDeduction(paramscompany, zo);

     //pay table
     dtbPayTable = empDAL.GetPayrollPayTable(paramscompany, zo);
     dtballdepcount = empDAL.GetPayrollDepartmentCount(paramscompany, zo);

     dtballempcount = empDAL.GetPayrollEmployeeCountNew(paramscompany, zo);

     // Only the whole-employee count receives the period start and end dates.
     paramscompany.Add("@StartDate", period.StartDate);
     paramscompany.Add("@EndDate", period.EndDate);
     dtbthewholeempcount = empDAL.GetPayrollTheWholeEmployeeCount(paramscompany, zo);

     //create new Allow&Deduct B4 empname
     DataTable dtblevel1 = dtbAllowance.DefaultView.ToTable(true, "GB1");
     DataTable dtblevel2 = dtbDeduction.DefaultView.ToTable(true, "GB1");

     dtblevel1.Merge(dtblevel2);
     DataTable dtblevel3 = dtblevel1.DefaultView.ToTable(true, "GB1");

     foreach (DataRow drow in dtblevel3.Rows)
     {
      DataRow[] drowslevel1 = dtbAllowance.Select("GB1 = '" + drow["GB1"].ToString().Replace("'", "''") + "'");
      DataRow[] drowslevel2 = dtbDeduction.Select("GB1 = '" + drow["GB1"].ToString().Replace("'", "''") + "'");

      // The group's row count is the longer of its allowance and deduction lists.
      if (drowslevel1.Length > drowslevel2.Length)
      {
       intEMax = drowslevel1.Length;
      }
      else if (drowslevel1.Length < drowslevel2.Length)
      {
       intEMax = drowslevel2.Length;
      }
      else
      {
       intEMax = drowslevel1.Length;
      }

      for (int i = 0; i < intEMax; i++)
      {
       DataRow drowlevel = dtbLevel.NewRow();
       //allowance
       if (drowslevel1.Length > i)
       {
        drowlevel["AllowDescription"] = drowslevel1[i]["Description"];
        drowlevel["AllowIsFund"] = drowslevel1[i]["IS_FUND"];
        drowlevel["AllowAmount"] = string.IsNullOrEmpty(drowslevel1[i]["Amount"].ToString()) ? "0" : drowslevel1[i]["Amount"].ToString();
       }

       //Deduction
       if (drowslevel2.Length > i)
       {
        drowlevel["DeductDescription"] = drowslevel2[i]["Description"];
        drowlevel["DeductIsFund"] = drowslevel2[i]["IS_FUND"];
        drowlevel["DeductAmount"] = string.IsNullOrEmpty(drowslevel2[i]["Amount"].ToString()) ? "0" : drowslevel2[i]["Amount"].ToString();
       }

       drowlevel["GB1"] = drow["GB1"];
       dtbLevel.Rows.Add(drowlevel);
      }
     }


     // Company totals are paired side by side, with the row count equal to the longer list.
     if (dtbCompanyAllowance.Rows.Count > dtbCompanyDeduction.Rows.Count)
     {
      intEMax = dtbCompanyAllowance.Rows.Count;
     }
     else if (dtbCompanyAllowance.Rows.Count < dtbCompanyDeduction.Rows.Count)
     {
      intEMax = dtbCompanyDeduction.Rows.Count;
     }
     else
     {
      intEMax = dtbCompanyAllowance.Rows.Count;
     }

     DataRow drwlevel2 = null;
     for (int i = 0; i < intEMax; i++)
     {
      drwlevel2 = dtbLevelTotal.NewRow();
      //allowance
      if (dtbCompanyAllowance.Rows.Count > i)
      {
       drwlevel2["AllowDescription"] = dtbCompanyAllowance.Rows[i]["Description"];
       drwlevel2["AllowAmount"] = string.IsNullOrEmpty(dtbCompanyAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtbCompanyAllowance.Rows[i]["Amount"].ToString();
       drwlevel2["AllowIsFund"] = dtbCompanyAllowance.Rows[i]["IS_FUND"];
      }

      //Deduction
      if (dtbCompanyDeduction.Rows.Count > i)
      {
       drwlevel2["DeductDescription"] = dtbCompanyDeduction.Rows[i]["Description"];
       drwlevel2["DeductAmount"] = string.IsNullOrEmpty(dtbCompanyDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtbCompanyDeduction.Rows[i]["Amount"].ToString();
       drwlevel2["DeductIsFund"] = dtbCompanyDeduction.Rows[i]["IS_FUND"];
      }

      dtbLevelTotal.Rows.Add(drwlevel2);
     }
     // When both company lists are empty, one zero row keeps the totals table from being empty.
     if (dtbLevelTotal.Rows.Count == 0) { dtbLevelTotal.Rows.Add(); dtbLevelTotal.Rows[0]["AllowAmount"] = "0"; dtbLevelTotal.Rows[0]["DeductAmount"] = "0"; }
     //create new Allow&Deduct B4 empname //END

    }
    #endregion



    // Each table is renamed to the fixed name it is found by in the DataSet. The renaming also
    // covers tables returned by the DAL under other names.
    dtbPayroll.TableName = "Transaction";
    ds.Tables.Add(dtbPayroll);

    dtbLevel.TableName = "AllowanceAndDeduction";
    ds.Tables.Add(dtbLevel);

    dtbMainCount.TableName = "MainCount";
    ds.Tables.Add(dtbMainCount);

    dtbSubCount.TableName = "SubCount";
    ds.Tables.Add(dtbSubCount);

    dtbCompanyTotal.TableName = "CompanyTotal";
    ds.Tables.Add(dtbCompanyTotal);

    // Raw allowance and deduction tables are not added, only their side-by-side forms.
    dtbLevelTotal.TableName = "CompanyTotalAllowAndDeduct";
    ds.Tables.Add(dtbLevelTotal);

    dtbPayTable.TableName = "PayTable";
    ds.Tables.Add(dtbPayTable);

    dtballempcount.TableName = "AllEmployeeCount";
    ds.Tables.Add(dtballempcount);

    dtballdepcount.TableName = "AllDepartmentCount";
    ds.Tables.Add(dtballdepcount);

    dtbthewholeempcount.TableName = "TheWholeEmployeeCount";
    ds.Tables.Add(dtbthewholeempcount);

    // In detail mode the DataSet holds EMPTABLE plus ten named tables. Otherwise it holds the ten
    // named tables only.
    return ds;
   }
   catch (Exception ex)
   {
    // Any exception from building SQL or from the DAL calls is passed on to the caller.
    throw ex;
   }
  }
	}
}
