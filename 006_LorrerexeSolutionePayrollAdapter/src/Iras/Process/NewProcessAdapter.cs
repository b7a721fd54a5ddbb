/*
 * Builds one year's income and donation-fund records for a list of employees and writes them to
 * the IR8A2022 and IRFUND2022 tables. ProcessPayrollData looks up which companies and registration
 * numbers each employee served in that year and groups the rows by registration number, then by
 * company. For each company it deletes the old rows, builds income with GetIncomeData, copies in
 * CPF amounts from CpfAdapter, and computes fund rows. The rows from every company build up in two
 * tables, and BatchInsertIncome writes them once, inside one transaction. One DbConnect is used
 * for the whole run, and the helpers report failure through the shared ErrMsg, sSQL and bResult
 * fields instead of throwing.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Process
{
    /// <summary>
    /// Represents a new processing adapter that processes payroll data within a specified date range
    /// and company scope. This class handles the generation of income and deduction data in a structured
    /// format and processes various payroll-related calculations including fund contributions and deductions.
    /// </summary>
    public class NewProcessAdapter : AbstractAdapter
   {
    /// <summary>
    /// Runs the whole yearly build and returns the error text it gathered. Each problem is one
    /// line, and an empty string means no step appended an error. employeeList arrives as employee
    /// numbers joined by "','" so it can sit inside a SQL IN ('...') list. year is a four-digit
    /// year string, and IsEncrypt and isMultiCurrency choose which amount column expression the
    /// queries read. A failing company or registration group is logged and skipped. The rows from
    /// every other group are still gathered and inserted at the end.
    /// </summary>
    public string ProcessPayrollData(string employeeList, string IsEncrypt, string userId, bool isMultiCurrency, string year, DbToken dbToken, bool bWithTrans)
    {
      DbConnect dbConn = new DbConnect();
      dbConn.Timeout = 0;

      // The helper methods signal failure by setting ErrMsg, not by throwing, so it is cleared
      // before the steps whose result is judged by it.
      ErrMsg = string.Empty;

      // Gathers the error lines from every registration group, company and employee, so one
      // failure does not hide the others.
      StringBuilder sb = new StringBuilder();
      // These two tables start with no columns. They take their schema from the first company that
      // gets as far as the merge near the end of the company loop, and then they collect the rows
      // of every company.
      DataTable dtCompleteResult = new DataTable();
      DataTable dtFund = new DataTable();

      bool needRoundUp = false;

      // resource, yoa, fundName and transtype are only passed on unchanged to each
      // GenerateIRAS2026 call.
      string resource = string.Empty;
      string yoa = string.Empty;
      string fundName = "O";

      // Periods are yyyyMM strings. For year "2024" the range is "202401" to "202412", which the
      // SQL compares as text.
      string fromPeriod = year + "" + "01";
      string toPeriod = year + "" + "12";
      // year must parse as a 16-bit integer. For example, "2024" gives "2025", which is used for
      // the February bonus cut-off below.
      string nextYear = (Convert.ToInt16(year) + 1).ToString();
      string transtype = "E";

      DataTable dtResult;

      try
      {
        // The connection stays open for the whole run and is closed in the finally block, whatever
        // path ends the method.
        dbConn.OpenConnection(dbToken);

        // Get Company Code and registration number
        dtResult = GetCompaniesAndRegistrationNumberByEmpNoAndYear(employeeList,year, dbConn);
        // If the company lookup fails, nothing can be grouped, so the run stops with only that
        // message. The finally block still closes the connection.
        if (!String.IsNullOrEmpty(ErrMsg))
        {
          sb.AppendLine(ErrMsg);
          return sb.ToString();
        }

        //break by rcb no
        var groupedResults = dtResult
       .AsEnumerable()
       .GroupBy(row => row.Field<String>("RegistrationNumber"))
       .Select(registrationNumberGroup => new
       {
         RegistrationNumber = registrationNumberGroup.Key,
         Companies = registrationNumberGroup
             .GroupBy(r => r.Field<String>("CompanyCode"))
             .Select(typeGroup => new
             {
               Company = typeGroup.Key,
               Employees = typeGroup.Select(row => row["EMP_NO"].ToString().Trim()).ToList(),
               Rows = typeGroup.ToList()
             })
             .ToList(),
         
       })
       .ToList();

        //break by rcb no start

        foreach (var item in groupedResults)
        {
          // groupedResults holds one entry per registration number, each with its companies. A
          // company entry keeps the trimmed employee numbers and the original rows with their
          // FromPeriod and ToPeriod. An employee who served two companies under one registration
          // number appears under both, and is processed once for each.
          string company = string.Empty;
          string rcbNo = item.RegistrationNumber;
          // ErrMsg is cleared at the start of each registration group, so a failure in the
          // previous group does not mark this one as failed.
          ErrMsg = string.Empty;

          //--make dtIncomeData and dtFundData empty
          DataTable dtIncomeData = new DataTable();
          DataTable dtFundData = new DataTable();
          // Clears the tables cached in the connection's DataSet at the start of each group. The
          // company steps below read tables back from that DataSet by name, such as dt_2Donate,
          // dt_Deduct and dt_Deduct_Fund1.
          dbConn.dbDataSet.Tables.Clear();
          // A new CpfAdapter is made for each registration group, because its BonuSPToPeriod is
          // set from this group's settings and then used by each GenerateIRAS2026 call in the
          // group.
          CpfAdapter cpfAdapter = new CpfAdapter();
          CommonAdapter commonAdapter = new CommonAdapter();
          // truncate is put in front of each summed column in GetIncomeData's query. Left empty,
          // each such prefix is just a pair of plain grouping parentheses around the
          // ISNULL(SUM(...)).
          string truncate = "";
          //--- Get payroll para here
          DataTable dtIR8ASetting = GetIr8aparaByRcbAndYear(rcbNo, year, dbConn);
          if (!String.IsNullOrEmpty(ErrMsg))
          {
            sb.AppendLine(ErrMsg);
            continue;
          }

          String strBonus = "";

          // The bonus window ends in December of the year unless the settings row says otherwise.
          String bonus_toDate = toPeriod;

          // With no settings row, strBonus stays "" and the window keeps ending at toPeriod.
          if (dtIR8ASetting != null && dtIR8ASetting.Rows.Count > 0)
          {
            strBonus = dtIR8ASetting.Rows[0]["BONUS_PAID_1999"].ToString().Trim();
            bonus_toDate = dtIR8ASetting.Rows[0]["BONUS_PERIOD_NEXT"].ToString();

          }
          // A "T" flag moves the end of the window to February of the next year. For example, year
          // 2024 gives "202502", whatever BONUS_PERIOD_NEXT holds.
          if (strBonus == "T")
          {

            bonus_toDate = nextYear.ToString() + "02";
          }
          // "F" or an empty flag sets the end back to toPeriod. Any other value keeps
          // BONUS_PERIOD_NEXT as read from the settings row.
          if (strBonus == "F" || strBonus == "")
          {

            bonus_toDate = toPeriod;
          }
          // The cut-off is given to the CPF adapter before the per-employee GenerateIRAS2026 calls
          // in this group's companies.
          cpfAdapter.BonuSPToPeriod = bonus_toDate;

          foreach (var company2 in item.Companies)
          {
            company=company2.Company;
            ErrMsg = string.Empty;
            // These employee numbers are already trimmed by the grouping query. They cover only
            // the employees with rows under this registration number and this company.
            var empNos1 =  company2.Employees; //--empNos with same registration number and company
            // The parameter is overwritten with this company's escaped list. For example,
            // employees E1 and E2 become "E1','E2", which the queries below wrap as IN
            // ('E1','E2').
            employeeList = string.Join("','", empNos1.Select(e => EscapeSql(e)));
            // -- After getting payroll para value
            DeleteByEmpNoIras2022Data(year, employeeList, company, dbConn);
            if (!String.IsNullOrEmpty(ErrMsg))
            {
              sb.AppendLine(ErrMsg);
              continue;
            }
            // Same as above, but for the fund table, and it runs only when the income delete
            // succeeded.
            DeleteByEmpNoFund2022Data(year, employeeList, company, dbConn);
            if (!String.IsNullOrEmpty(ErrMsg))
            {
              sb.AppendLine(ErrMsg);
              continue;
            }

            DataTable dtCPFFormat = new DataTable();

            // Returns one row per employee with payroll transactions for this company. The income
            // columns are summed by tax class, and CPFEE, VOLEMPER, VOLEMPEE, FUND1 and FUND2
            // start at 0 to be filled in later. A failed query skips the company, after both
            // deletes have already run.
            dtIncomeData = GetIncomeData(dtIR8ASetting, fromPeriod, toPeriod, company, employeeList, year, userId, IsEncrypt, truncate, isMultiCurrency, bWithTrans, dbConn);
            if (!String.IsNullOrEmpty(ErrMsg))
            {
              sb.AppendLine(ErrMsg);
              continue;
            }
            // These three hold the service span and employee number of the row being handled, so
            // GenerateIRAS2026 is called once per employee over only the months that employee
            // served this company.
            var fromPeriod1 = string.Empty; //--employee has filtered  from period
            var toPeriod1 = string.Empty;
            var employeeList1 = string.Empty;
            foreach (DataRow dr2 in company2.Rows)
            {
               fromPeriod1 = dr2["FromPeriod"].ToString().Trim();
               toPeriod1 = dr2["ToPeriod"].ToString().Trim();
               employeeList1 = dr2["EMP_NO"].ToString().Trim();
              // Lists every period in the span. For example, "202401" and "202403" give
              // "202401','202402','202403".
              string PeriodRange = GetPeriodRange(fromPeriod1, toPeriod1);
             
         
            
              try
               {
                    // This runs once per employee. The rows it returns are matched to the income
                    // rows by EMP_NO, and only CPFEE, VOLEMPER and VOLEMPEE are copied into them.
                    dtCPFFormat = cpfAdapter.GenerateIRAS2026(true, dbToken, resource, employeeList1, yoa, year, transtype, fromPeriod1, toPeriod1, fundName, false, PeriodRange, "F", null);
                  if (dtCPFFormat != null && dtCPFFormat.Rows.Count > 0)
                  {
                    foreach (DataRow drPopulate in dtCPFFormat.Rows)
                    {
                      // Only the first income row with a matching EMP_NO is updated. An employee
                      // not found in the income data is passed over.
                      var drs = dtIncomeData.Select($"EMP_NO='{drPopulate["EMP_NO"].ToString()}'");
                      if (drs.Length > 0)
                      {
                        drs[0]["CPFEE"] = drPopulate["CPFEE"];
                        drs[0]["VOLEMPER"] = drPopulate["VOLEMPER"];
                        drs[0]["VOLEMPEE"] = drPopulate["VOLEMPEE"];                   
                      }
                    }                 
                  }

              }
              catch (Exception exx)
              {
                // A failure for one employee is logged here, and the loop goes on with the next
                // employee of the same company.
                sb.AppendLine(exx.Message);
              }
            }          

              // This will hold the employees who gave to more than one fund, joined as "E1','E2".
              // It is used both to leave them out of the single-fund query and to select them in
              // the multi-fund query.
              string parameterValue = string.Empty;

              DataTable dt_2Donate;

              // Lists, for each employee, the distinct fund pay codes paid out of non-trial ALLOW
              // transactions for this company in the year. It keeps only employees with more than
              // one distinct fund, and reports their first two codes in alphabetical order as
              // RFUND_CODE1 and RFUND_CODE2.
              sSQL = @"

              DECLARE @FUNDCONTRIBUE TABLE
	            (
		            EMPCODE VARCHAR (12),
		            PAYCODE NVARCHAR(12)
	            )

            INSERT INTO @FUNDCONTRIBUE
                        (EMPCODE,
                         PAYCODE)
            SELECT DISTINCT EMPCODE,
	                        PAYCODE
	            FROM P_HTRX
	            WHERE (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
                AND PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC')
                AND TRANSTYPE = 'ALLOW'
                AND PERIOD BETWEEN '" + fromPeriod + "' AND '" + toPeriod + @"'
                AND EMPCODE IN ('" + employeeList + @"')
                AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)
            AND COMPANY = '"+ EscapeSql(company) + @"'

            SELECT EMPCODE     AS EMP_NO,
	      Max((CASE
			    WHEN ROWNUMBER = 1 THEN PAYCODE
			    ELSE ''
	      END))        AS RFUND_CODE1,
	      Max((CASE
			    WHEN ROWNUMBER = 2 THEN PAYCODE
			    ELSE ''
	      END))        AS RFUND_CODE2
            FROM   (SELECT EMPCODE,
                        PAYCODE,
                        Row_number()
                            OVER(
                            partition BY EMPCODE
                            ORDER BY PAYCODE ASC) AS ROWNUMBER
                    FROM   @FUNDCONTRIBUE
                    WHERE  EMPCODE IN (SELECT EMPCODE
                                        FROM   @FUNDCONTRIBUE

                                        GROUP  BY EMPCODE
                                        HAVING Count(*) > 1)
                    GROUP  BY EMPCODE,
                            PAYCODE)AS TBL

            GROUP  BY EMPCODE";

              // OpenTable stores the result in the connection's DataSet under the name given, and
              // it is read back from there at the next step.
              bResult = dbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate");

              if (!bResult)
              {
                sb.AppendLine("Double donate error : " + dbConn.ErrMsg);
                // continue skips the rest of this company, including the merge at the end, so the
                // company adds no rows to the final insert even though its old rows were already
                // deleted.
                continue;
              }

              dt_2Donate = dbConn.dbDataSet.Tables["dt_2Donate"];

              if (dt_2Donate != null && dt_2Donate.Rows.Count > 0)
              {
                for (int iDonate = 0; iDonate < dt_2Donate.Rows.Count; iDonate++)
                {
                  // Each multi-fund employee is escaped and followed by "','". For example, E1 and
                  // E2 give "E1','E2','", and the last three characters are then cut to leave
                  // "E1','E2".
                  parameterValue = parameterValue + EscapeSql(dt_2Donate.Rows[iDonate]["EMP_NO"].ToString().Trim()) + "','";
                }
                if (parameterValue != string.Empty)
                  parameterValue = parameterValue.Substring(0, parameterValue.Length - 3);
              }

              // Declared here, and filled with the multi-fund employees' transactions further
              // down.
              DataTable dt_Deduct_Fund = new DataTable();

              // Returns no rows, only the column layout (EMP_NO, FUND, FUND1, FUND2, IRYEAR) that
              // dtFundData uses for the single-fund rows it builds.
              sSQL = @"
              DECLARE @PERIOD VARCHAR(6);
              DECLARE @FINAL TABLE (
                 EMP_NO VARCHAR(12),
                 FUND   VARCHAR(12),
                 FUND1  DECIMAL(10,2),
                 FUND2  DECIMAL(10,2),IRYEAR NVARCHAR(4)
             );
              SELECT * FROM  @FINAL";

              bResult = dbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct");

              if (!bResult)
              {
                sb.AppendLine("New Fund Engine Error : " + dbConn.ErrMsg);
                continue;
              }

              // Amount eE Decrypt
              var amountField = Query.Decrypt("AMT_EE", IsEncrypt);
              DataTable dt_Deduct_Fund_Final = new DataTable();

              // Single-fund query: the absolute total of each fund pay code for each employee and
              // period, for employees not in parameterValue. When parameterValue is empty, NOT IN
              // ('') leaves out no real employee number. The LEFT JOIN also returns employees who
              // have no matching transaction, with a null PAYCODE, and none of the PAYCODE filters
              // below pick those rows.
              sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + amountField + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + fromPeriod + @"' AND '" + toPeriod + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND COMPANY = '" + EscapeSql(company) + @"'
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + employeeList + @"') 
        AND  EMPLOYEE.EMP_NO NOT IN ('" + parameterValue + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
              bResult = dbConn.FillTable(sSQL, bWithTrans, ref dt_Deduct_Fund_Final);
              if (!bResult)
              {
                sb.AppendLine("New Fund Engine Error : " + dbConn.ErrMsg);
                continue;
              }

              // The empty dt_Deduct table is used as the fund table. COMPANYCODE is added so each
              // fund row carries the company it was computed for.
              dtFundData = dbConn.dbDataSet.Tables["dt_Deduct"];
              dtFundData.Columns.Add(new DataColumn("COMPANYCODE", typeof(string)));

              if (dt_Deduct_Fund_Final != null && dt_Deduct_Fund_Final.Rows.Count > 0)
              {
                double tempFundCode1 = 0;
                double tempFundCode2 = 0;


                // The loop runs over the income rows, so an employee gets fund rows only if
                // GetIncomeData returned a row for them. Each of the five fund codes is looked up
                // on its own, and each fund found adds one row.
                for (int iEmpFundResult = 0; iEmpFundResult < dtIncomeData.Rows.Count; iEmpFundResult++)
                {
                  tempFundCode1 = 0;
                  tempFundCode2 = 0;

                  // MOSQ is the only fund whose amount is split between FUND1 and FUND2. The split
                  // is worked out for each period row and added up over the year.
                  DataRow[] dr_Deduct_Fund_Empcode = dt_Deduct_Fund_Final.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    double tempTest = 0;
                    string tempPeriod = "";
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempTest = Convert.ToDouble(datamosq["AMT_EE"]);
                      tempPeriod = datamosq["PERIOD"].ToString();



                      // PERIOD is compared as a number, so periods up to 201605 use the first set
                      // of tiers and later periods use the second.
                      if (Convert.ToInt32(tempPeriod) <= 201605)
                      {
                        // The early tiers take a fixed share into FUND2 and put the remainder in
                        // FUND1. For example, 4.00 reaches the 3.50 tier, giving FUND2 2.25 and
                        // FUND1 1.75. Amounts under 3.50 are split in half, so 3.00 gives 1.50 and
                        // 1.50.
                        if (tempTest >= 16.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 10.75);
                          tempFundCode2 = tempFundCode2 + 10.75;
                        }
                        else if (tempTest >= 12.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 8.00);
                          tempFundCode2 = tempFundCode2 + 8.00;
                        }
                        else if (tempTest >= 5.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 3.60);
                          tempFundCode2 = tempFundCode2 + 3.60;
                        }
                        else if (tempTest >= 3.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 2.25);
                          tempFundCode2 = tempFundCode2 + 2.25;
                        }
                        else if (tempTest >= 0.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - (tempTest / 2));
                          tempFundCode2 = tempFundCode2 + (tempTest / 2);
                        }
                        else

                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 1.75);
                          tempFundCode2 = tempFundCode2 + 1.75;
                        }
                      }
                      else
                      {
                        // The later tiers run from 26.00 down to 0.00. For example, 20.00 reaches
                        // the 19.50 tier, so FUND2 gets 13.50 and FUND1 gets 6.50. Amounts add up
                        // across periods, so a second month of 20.00 brings the totals to 27.00
                        // and 13.00.
                        if (tempTest >= 26.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 17.50);
                          tempFundCode2 = tempFundCode2 + 17.50;
                        }
                        else if (tempTest >= 24.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 16.00);
                          tempFundCode2 = tempFundCode2 + 16.00;
                        }
                        else if (tempTest >= 22.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 14.50);
                          tempFundCode2 = tempFundCode2 + 14.50;
                        }
                        else if (tempTest >= 19.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 13.50);
                          tempFundCode2 = tempFundCode2 + 13.50;
                        }
                        else if (tempTest >= 15.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 11.00);
                          tempFundCode2 = tempFundCode2 + 11.00;
                        }
                        else if (tempTest >= 6.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 5.00);
                          tempFundCode2 = tempFundCode2 + 5.00;
                        }
                        else if (tempTest >= 4.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 3.00);
                          tempFundCode2 = tempFundCode2 + 3.00;
                        }
                        else if (tempTest >= 0.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 1.75);
                          tempFundCode2 = tempFundCode2 + 1.75;
                        }
                        else
                        {
                          tempFundCode1 = 0;
                          tempFundCode2 = 0;
                        }
                      }
                    }

                    // One MOSQ row is written per employee, with the totals for the year.
                    DataRow dr = dtFundData.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "MOSQ";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = needRoundUp ? Math.Ceiling(tempFundCode2) : tempFundCode2;
                    dr["IRYEAR"] = year;
                    dr["COMPANYCODE"] = company;

                    // Generate Result 

                    dtFundData.Rows.Add(dr);

                  }

                  // The CDAC, SINDA, EUCF and COMC blocks below add up the whole amount into FUND1
                  // and store FUND2 as 0. tempFundCode1 is reset before each block, so fund totals
                  // do not carry over from one block to the next.
                  tempFundCode1 = 0;
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund_Final.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dtFundData.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "CDAC";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;
                    dr["IRYEAR"] = year;
                    dr["COMPANYCODE"] = company;

                    dtFundData.Rows.Add(dr);
                  }

                  tempFundCode1 = 0;
                  // Same summing as for CDAC, for SINDA.
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund_Final.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }


                    DataRow dr = dtFundData.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "SINDA";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;
                    dr["IRYEAR"] = year;
                    dr["COMPANYCODE"] = company;

                    dtFundData.Rows.Add(dr);
                  }

                  tempFundCode1 = 0;
                  // Same summing as for CDAC, for EUCF.
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund_Final.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dtFundData.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "EUCF";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;
                    dr["IRYEAR"] = year;
                    dr["COMPANYCODE"] = company;
                    dtFundData.Rows.Add(dr);
                  }

                   tempFundCode1 = 0;
                   // Same summing as for CDAC, for COMC.
                   dr_Deduct_Fund_Empcode = dt_Deduct_Fund_Final.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dtFundData.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "COMC";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;
                    dr["IRYEAR"] = year;
                    dr["COMPANYCODE"] = company;
                    dtFundData.Rows.Add(dr);
                  }
                }
              }
              // Multi-fund query: the same totals per pay code and period, but only for the
              // employees in parameterValue. When that list is empty, IN ('') matches no real
              // employee and the table stays empty.
              dt_Deduct_Fund = new DataTable();
              sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + amountField + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + fromPeriod + @"' AND '" + toPeriod + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND COMPANY = '" + EscapeSql(company) + @"'
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + parameterValue + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
              bResult = dbConn.FillTable(sSQL, bWithTrans, ref dt_Deduct_Fund);
              if (!bResult)
              {
                sb.AppendLine("New Fund Engine Error : " + dbConn.ErrMsg);
                continue;
              }
              // Column layout for the staging table of the multi-fund rows. It has no IRYEAR or
              // COMPANYCODE, because those are set only on the combined rows added to dtFundData.
              sSQL = @"
              DECLARE @PERIOD VARCHAR(6);
              DECLARE @FINAL TABLE (
                 EMP_NO VARCHAR(12),
                 FUND   VARCHAR(12),
                 FUND1  DECIMAL(10,2),
                 FUND2  DECIMAL(10,2)
             );
              SELECT * FROM  @FINAL";

              bResult = dbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1");

              if (!bResult)
              {
                sb.AppendLine("New Fund Engine Error : " + dbConn.ErrMsg);
                continue;
              }

              // From here the variable points to the new empty staging table. The single-fund rows
              // have already been copied into dtFundData, so the earlier table is no longer
              // needed.
              dt_Deduct_Fund_Final = dbConn.dbDataSet.Tables["dt_Deduct_Fund1"];

              // Same per-fund work as for single-fund employees, but the rows go to the staging
              // table, so they can be combined into one row per employee below.
              if (dt_Deduct_Fund != null && dt_Deduct_Fund.Rows.Count > 0)
              {
                double tempFundCode1 = 0;
                double tempFundCode2 = 0;


                for (int iEmpFundResult = 0; iEmpFundResult < dtIncomeData.Rows.Count; iEmpFundResult++)
                {
                  tempFundCode1 = 0;
                  tempFundCode2 = 0;

                  DataRow[] dr_Deduct_Fund_Empcode = dt_Deduct_Fund.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    double tempTest = 0;
                    string tempPeriod = "";
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempTest = Convert.ToDouble(datamosq["AMT_EE"]);
                      tempPeriod = datamosq["PERIOD"].ToString();



                      // Same period threshold and MOSQ tiers as in the single-fund block above.
                      if (Convert.ToInt32(tempPeriod) <= 201605)
                      {
                        if (tempTest >= 16.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 10.75);
                          tempFundCode2 = tempFundCode2 + 10.75;
                        }
                        else if (tempTest >= 12.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 8.00);
                          tempFundCode2 = tempFundCode2 + 8.00;
                        }
                        else if (tempTest >= 5.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 3.60);
                          tempFundCode2 = tempFundCode2 + 3.60;
                        }
                        else if (tempTest >= 3.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 2.25);
                          tempFundCode2 = tempFundCode2 + 2.25;
                        }
                        else if (tempTest >= 0.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - (tempTest / 2));
                          tempFundCode2 = tempFundCode2 + (tempTest / 2);
                        }
                        else

                        {
                          tempFundCode1 = 0;
                          tempFundCode2 = 0;
                        }
                      }
                      else
                      {
                        if (tempTest >= 26.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 17.50);
                          tempFundCode2 = tempFundCode2 + 17.50;
                        }
                        else if (tempTest >= 24.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 16.00);
                          tempFundCode2 = tempFundCode2 + 16.00;
                        }
                        else if (tempTest >= 22.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 14.50);
                          tempFundCode2 = tempFundCode2 + 14.50;
                        }
                        else if (tempTest >= 19.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 13.50);
                          tempFundCode2 = tempFundCode2 + 13.50;
                        }
                        else if (tempTest >= 15.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 11.00);
                          tempFundCode2 = tempFundCode2 + 11.00;
                        }
                        else if (tempTest >= 6.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 5.00);
                          tempFundCode2 = tempFundCode2 + 5.00;
                        }
                        else if (tempTest >= 4.50)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 3.00);
                          tempFundCode2 = tempFundCode2 + 3.00;
                        }
                        else if (tempTest >= 0.00)
                        {
                          tempFundCode1 = tempFundCode1 + (tempTest - 1.75);
                          tempFundCode2 = tempFundCode2 + 1.75;
                        }
                        else
                        {
                          tempFundCode1 = 0;
                          tempFundCode2 = 0;
                        }
                      }
                    }

                    // This is a staging row, added up per employee in the loop below and not
                    // inserted directly.
                    DataRow dr = dt_Deduct_Fund_Final.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "MOSQ";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = needRoundUp ? Math.Ceiling(tempFundCode2) : tempFundCode2;


                    // Generate Result 

                    dt_Deduct_Fund_Final.Rows.Add(dr);

                  }

                  tempFundCode1 = 0;
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dt_Deduct_Fund_Final.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "CDAC";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;

                    dt_Deduct_Fund_Final.Rows.Add(dr);
                  }

                  tempFundCode1 = 0;
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }


                    DataRow dr = dt_Deduct_Fund_Final.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "SINDA";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;

                    dt_Deduct_Fund_Final.Rows.Add(dr);
                  }

                  tempFundCode1 = 0;
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");
                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dt_Deduct_Fund_Final.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "EUCF";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;

                    dt_Deduct_Fund_Final.Rows.Add(dr);
                  }
                  tempFundCode1 = 0;
                  dr_Deduct_Fund_Empcode = dt_Deduct_Fund.Select("EMPCODE='" + dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");

                  if (dr_Deduct_Fund_Empcode.Length > 0)
                  {
                    foreach (DataRow datamosq in dr_Deduct_Fund_Empcode)
                    {
                      tempFundCode1 = tempFundCode1 + (Convert.ToDouble(datamosq["AMT_EE"]));
                      tempFundCode2 = 0;
                    }

                    DataRow dr = dt_Deduct_Fund_Final.NewRow();
                    dr["EMP_NO"] = dtIncomeData.Rows[iEmpFundResult]["EMP_NO"].ToString().Trim();
                    dr["FUND"] = "COMC";
                    dr["FUND1"] = needRoundUp ? Math.Ceiling(tempFundCode1) : tempFundCode1;
                    dr["FUND2"] = 0;
                    dt_Deduct_Fund_Final.Rows.Add(dr);
                  }
                }
              }

              // Combines each multi-fund employee's staged rows into a single fund row whose FUND
              // value is a combination code.
              string strID = string.Empty;
              string fundCode = string.Empty;
              Decimal fundAmt1 = 0;
              Decimal fundAmt2 = 0;
              DataRow[] drRow = null;

              // This loop runs over the employees found by the multi-fund query.
              foreach (DataRow dr in dt_2Donate.Rows)
              {
                strID = "";
                fundCode = "";
                fundAmt1 = 0;
                fundAmt2 = 0;
                drRow = null;
                


                if (dt_Deduct_Fund_Final != null && dt_Deduct_Fund_Final.Rows.Count > 0)
                {
                  //employee //
                  drRow = dt_Deduct_Fund_Final.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                  foreach (DataRow drRow1 in drRow)
                  {
                    strID = drRow1["EMP_NO"].ToString().Trim();
                    // Joins the fund names with a dash and adds up the amounts. For example, a
                    // MOSQ row of 6.50 and 13.50 and a CDAC row of 10.00 and 0 give "MOSQ-CDAC-",
                    // FUND1 16.50 and FUND2 13.50.
                    fundCode = fundCode + drRow1["FUND"].ToString().Trim() + "-";
                    fundAmt1 = fundAmt1 + Convert.ToDecimal(drRow1["FUND1"]);
                    fundAmt2 = fundAmt2 + Convert.ToDecimal(drRow1["FUND2"]);
                  }

                  if (dtFundData != null)
                  {
                    if ((fundCode != string.Empty))
                      fundCode = fundCode.Substring(0, (fundCode.Length - 1));

                    if ((fundCode != string.Empty))
                    {
                      // Pairs are matched in either order and map to two-letter codes. For
                      // example, "MOSQ-CDAC" or "CDAC-MOSQ" both become "CM".
                      if (fundCode == "CDAC-MOSQ" || fundCode == "MOSQ-CDAC")
                      {
                        fundCode = "CM";
                      }
                      else if (fundCode == "CDAC-EUCF" || fundCode == "EUCF-CDAC")
                      {
                        fundCode = "CE";
                      }
                      else if (fundCode == "CDAC-SINDA" || fundCode == "SINDA-CDAC" )
                      {
                        fundCode = "CS";
                      }
                      else if (fundCode == "CDAC-COMC" || fundCode == "COMC-CDAC")
                      {
                        fundCode = "CC";
                      }
                      else if (fundCode == "MOSQ-SINDA" || fundCode == "SINDA-MOSQ")
                      {
                        fundCode = "MS";
                      }
                      else if (fundCode == "MOSQ-EUCF" || fundCode == "EUCF-MOSQ")
                      {
                        fundCode = "ME";
                      }
                      else if (fundCode == "SINDA-EUCF" || fundCode == "EUCF-SINDA")
                      {
                        fundCode = "SE";
                      }
                      else if (fundCode == "MOSQ-COMC" || fundCode == "COMC-MOSQ")
                      {
                        fundCode = "MC";
                      }
                      else if (fundCode == "SINDA-COMC" || fundCode == "COMC-SINDA")
                      {
                        fundCode = "SC";
                      }
                      else if (fundCode == "EUCF-COMC" || fundCode == "COMC-EUCF")
                      {
                        fundCode = "EC";
                      }
                      else if (fundCode.Contains("CDAC") && fundCode.Contains("MOSQ") && fundCode.Contains("COMC"))
                      {
                        fundCode = "1";
                      }
                      else if (fundCode.Contains("CDAC") && fundCode.Contains("EUCF") && fundCode.Contains("COMC"))
                      {
                        fundCode = "2";
                      }
                      else if (fundCode.Contains("CDAC") && fundCode.Contains("SINDA") && fundCode.Contains("COMC"))
                      {
                        fundCode = "3";
                      }
                      else if (fundCode.Contains("MOSQ") && fundCode.Contains("EUCF") && fundCode.Contains("COMC"))
                      {
                        fundCode = "4";
                      }
                      else if (fundCode.Contains("MOSQ") && fundCode.Contains("SINDA") && fundCode.Contains("COMC"))
                      {
                        fundCode = "5";
                      }
                      else if (fundCode.Contains("EUCF") && fundCode.Contains("SINDA") && fundCode.Contains("COMC"))
                      {
                        fundCode = "6";
                      }
                      else if (fundCode.Contains("MOSQ") && fundCode.Contains("CDAC") && fundCode.Contains("EUCF") )
                      {
                        fundCode = "7";
                      }
                    }
                    // Each multi-fund employee gets one row carrying the combined code and the
                    // summed FUND1 and FUND2, stamped with the year and the company.
                    DataRow drFund2 = dtFundData.NewRow();
                    drFund2["EMP_NO"] = strID;
                    drFund2["FUND"] = fundCode;
                    drFund2["FUND1"] = fundAmt1;
                    drFund2["FUND2"] = fundAmt2;
                    drFund2["IRYEAR"] = year;
                    drFund2["COMPANYCODE"] = company;

                    dtFundData.Rows.Add(drFund2);
                  }
                }
              }
              // The first company that reaches this point gives its column layout to the two
              // result tables. Later companies only add rows.
              if (dtCompleteResult == null || dtCompleteResult.Columns.Count == 0)
                dtCompleteResult = dtIncomeData.Clone();

              if (dtFund == null || dtFund.Columns.Count == 0)
                dtFund = dtFundData.Clone();
                  //--merge both datatable
                  dtCompleteResult.Merge(dtIncomeData);
              // Merge appends this company's rows. The results of every registration group and
              // company build up here until the single insert after the loops.
              dtFund.Merge(dtFundData);
          }
         
        }
        // ErrMsg is cleared so that only a failure of the batch insert is reported by the check
        // that follows.
        ErrMsg = string.Empty;
        // Everything gathered is written in one call. A failure there rolls back the whole insert,
        // while the deletes made earlier in the per-company steps have already run.
        BatchInsertIncome(dtCompleteResult, dtFund, dbConn);
        if (!string.IsNullOrEmpty(ErrMsg))
        {
          sb.AppendLine("Batch Insert Error : " + ErrMsg);
        }
      }
      catch (Exception ex)
      {
        // Any exception that no inner handler caught ends the run. The line reports the
        // connection's last error text instead of the exception message.
        sb.AppendLine("Process Payroll Error : " + dbConn.ErrMsg);
      }
      finally
      {
        // Runs on every path, including the early return after a failed company lookup.
        dbConn.CloseConnection();
      }

      // Returns all the error lines joined with line breaks, or an empty string.
      return sb.ToString();
    }
    /// <summary>
    /// Returns one row per employee and company for the year, with the company's RegistrationNumber
    /// and the first and last EMPSERV period in that year. For example, an employee with service
    /// rows 202403 to 202407 at one company gets FromPeriod "202403" and ToPeriod "202407". On
    /// failure it sets ErrMsg and returns the empty table.
    /// </summary>
    private DataTable GetCompaniesAndRegistrationNumberByEmpNoAndYear(string employeeList, string year, DbConnect DbConn)
    {
      DataTable dt = new DataTable();
      // The list is split, escaped item by item and joined again by EscapeSqlList, so a quote
      // inside one employee number is doubled and does not end the IN list.
      sSQL = $@"SELECT EMPSERV.EMP_NO,
	                COMPANIES.CompanyCode,
	                COMPANIES.RegistrationNumber,
                    MIN([EMPSERV].[PERIOD]) FromPeriod,
                    MAX(EMPSERV.[PERIOD]) ToPeriod
                FROM COMPANIES,
	                EMPSERV
                WHERE EMPSERV.COMPANY = COMPANIES.CompanyCode
	                AND EMPSERV.EMP_NO IN ('{EscapeSqlList(employeeList)}')
	                AND [PERIOD] BETWEEN '{EscapeSql(year)}01'
		                AND '{EscapeSql(year)}12'
                GROUP BY EMP_NO,
	                Companies.CompanyCode,
	                Companies.RegistrationNumber";

      bResult = DbConn.FillTable(sSQL.TrimIndent(), false, ref dt);

      if (!bResult)
      {
        ErrMsg = "Get companies and registration number error : " + DbConn.ErrMsg;
        return dt;
      }

      return dt;
    }
    /// <summary>
    /// Reads the IR8APARA settings row for a registration number and year: the bonus flags and
    /// periods, the NSP pay codes and related fields. It returns an empty table when there is no
    /// such row, and sets ErrMsg when the read fails.
    /// </summary>
    private DataTable GetIr8aparaByRcbAndYear(string rcbNo, string year, DbConnect DbConn)
    {
      DataTable dt = new DataTable();
      sSQL = @" SELECT  TOP 1 [PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,METHOD, COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS  FROM IR8APARA  WHERE [YEAR]='" + EscapeSql(year) + "' AND CO_REG = '" + EscapeSql(rcbNo) + "'";

      bResult = DbConn.FillTable(sSQL.TrimIndent(), false, ref dt);

      if (!bResult)
      {
        ErrMsg = "Get iras settings error : " + DbConn.ErrMsg;
        return dt;
      }

      return dt;
    }
    /// <summary>
    /// Builds one income row per employee for a company, summing transaction amounts by the IS_TAX
    /// class of each pay code. It also works out the bonus window, the bonus pay code pattern and
    /// the NSP pay code list from the settings row. Its columns are also the column layout of
    /// IR8A2022 through BatchInsertIncome, so a column added here must exist in that table. On a
    /// query failure it sets ErrMsg and returns the empty table.
    /// </summary>
    private DataTable GetIncomeData(DataTable dtParam, string fromPeriod, string toPeriod, string companyCode, string employeeList, string year, string userId, string IsEncrypt, string truncate, bool isMultiCurrency, bool bWithTrans, DbConnect DbConn)
    {
      DataTable dt = new DataTable();
      string nsp1 = string.Empty;
      string nsp2 = string.Empty;
      string strBonus = "";
      string nsp = "NSP";

      // These defaults apply when there is no settings row: the bonus window is the same as the
      // main window, and the BONUSP% pattern is kept until the flag tests below.
      String bonus_toDate = toPeriod;
      String bonus_fromDate = fromPeriod;
      String bonus_strFromDate = fromPeriod;
      String bonus_allow_paid_1997_1998 = "";
      // A LIKE pattern that picks bonus pay codes starting with BONUSP, used both in the BONUS sum
      // and in the third period condition.
      String bonus_codes = "BONUSP%"; //default need show/

      CpfAdapter cpfAdapter = new CpfAdapter();
      CommonAdapter commonAdapter = new CommonAdapter();

      // NSP paycode parameter extracted from Parameter table
      if (dtParam != null && dtParam.Rows.Count > 0)
      {
        nsp1 = dtParam.Rows[0]["NSP1"].ToString().Trim();
        nsp2 = dtParam.Rows[0]["NSP2"].ToString().Trim();
        strBonus = dtParam.Rows[0]["BONUS_PAID_1999"].ToString().Trim();
        bonus_toDate = dtParam.Rows[0]["BONUS_PERIOD_NEXT"].ToString();
        bonus_fromDate = dtParam.Rows[0]["BONUS_PERIOD"].ToString();
        bonus_allow_paid_1997_1998 = dtParam.Rows[0]["PAID_1997_1998"].ToString().Trim();
        // With PAID_1997_1998 "T", the start of the bonus window is one month after BONUS_PERIOD.
        // For example, "202311" gives "202312", and "202312" rolls over to "202401" through
        // DateTime. BONUS_PERIOD must then be a valid yyyyMM value, or ParseExact throws.
        if (bonus_allow_paid_1997_1998 == "T")
        {
          DateTime parsedDate = DateTime.ParseExact(bonus_fromDate + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
          bonus_fromDate = parsedDate.Year.ToString() + parsedDate.Month.ToString().PadLeft(2, '0');
        }
      }

      // In every other case the window for the IS_TAX '2' rows starts at fromPeriod, the same as
      // the main window.
      if (bonus_allow_paid_1997_1998 != "T")
      {
        bonus_fromDate = fromPeriod;
      }

      if (strBonus == "T")
      {

        // In this method a "T" flag ends the bonus window at February of the following year, for
        // example year 2024 gives "202502".
        bonus_toDate = (Convert.ToInt32(year) + 1).ToString() + "02";
      }
      // With the flag "F" or empty, bonus_codes becomes "", and LIKE '' matches only an empty
      // PAYCODE. So the BONUSP part of the BONUS sum and its period condition add nothing.
      if (strBonus == "F" || strBonus == "")
      {

        bonus_toDate = toPeriod;
        bonus_codes = "";
      }

      // The BONUSP window starts in January of the year in which bonus_toDate falls. For example,
      // "202502" gives "202501" to "202502", and "202412" gives "202401" to "202412". bonus_toDate
      // needs at least four characters here.
      if (bonus_toDate != string.Empty)
      {
        bonus_strFromDate = bonus_toDate.Substring(0, 4) + "01";

      }

      #region "Obtain NSPs - Wrapping"
      // The NSP list always holds "NSP" and adds NSP1 and NSP2 when they are set. For example,
      // NSP1 "X1" makes the query filter PAYCODE IN ('NSP','X1').
      if (nsp1 != string.Empty)
        nsp = nsp + "','" + nsp1 + "";
      if (nsp2 != string.Empty)
        nsp = nsp + "','" + nsp2 + "";
      #endregion

      // The CTEs gather every taxable pay code with its IS_TAX class from allowances, overtime,
      // shift and rest-day settings. The main query then sums each employee's amounts into one
      // column per class. A row is counted if it falls in the main window, is an IS_TAX '2' row in
      // the bonus window, or is a BONUSP row in the BONUSP window. Placeholders 0 to 48 are
      // numbered in the comments next to the arguments, and the constant columns fill CPF, fund,
      // year, user and company data.
      sSQL = string.Format(@"
                            WITH ALLOWCODE
                            AS (
	                            SELECT ALLOW_CODE ALLOWNCE,
		                            IS_TAX,
		                            BFIELD
	                            FROM ALLOWNCE
	                            WHERE [YEAR] = '{48}'
		                            AND ALLOW_CODE NOT IN ('BONUSP')
		                            AND IS_TAX IN ('1', '2', '3', '4', '5', '61', '62', '63', '71', '72', '73', '74', '75', '12', '98', '99')
	                            GROUP BY ALLOW_CODE,
		                            IS_TAX,
		                            BFIELD
	                            ),
                            OTCODE
                            AS (
	                            SELECT S.OT_DESC ALLOWNCE,
		                            IS_TAX
	                            FROM PPARA_OT S
	                            WHERE S.IS_TAX IN ('1', '2', '3', '4', '5', '61', '62', '63', '71', '72', '73', '74', '75')
		                            AND PROFILECODE = 'DEFAULT'
	                            GROUP BY S.OT_DESC,
		                            IS_TAX
	                            ),
                            SHIFTCODE
                            AS (
	                            SELECT S.SHIFT_DESC ALLOWNCE,
		                            IS_TAX
	                            FROM PPARA_SF S
	                            WHERE S.IS_TAX IN ('1', '2', '3', '4', '5', '61', '62', '63', '71', '72', '73', '74', '75')
		                            AND PROFILECODE = 'DEFAULT'
	                            GROUP BY S.SHIFT_DESC,
		                            IS_TAX
	                            ),
                            RESTDAYCODE
                            AS (
	                            SELECT DISTINCT PAYCODE ALLOWNCE,
		                            (
			                            SELECT DISTINCT RTRIM(RESTDAY_TAX)
			                            FROM PAYPARA1
			                            WHERE PROFILECODE = 'DEFAULT'
			                            ) IS_TAX
	                            FROM P_HTRX P
	                            WHERE P.TRANSTYPE = 'RESTDAY'
		                            AND (
			                            SELECT DISTINCT RTRIM(RESTDAY_TAX)
			                            FROM PAYPARA1
			                            WHERE PROFILECODE = 'DEFAULT'
			                            ) IN ('1', '2', '3', '4', '5', '61', '62', '63', '71', '72', '73', '74', '75')
	                            ),
                            FINAL
                            AS (
	                            SELECT ALLOWNCE,
		                            IS_TAX
	                            FROM ALLOWCODE
	
	                            UNION ALL
	
	                            SELECT ALLOWNCE,
		                            IS_TAX
	                            FROM OTCODE
	
	                            UNION ALL
	
	                            SELECT ALLOWNCE,
		                            IS_TAX
	                            FROM SHIFTCODE
	
	                            UNION ALL
	
	                            SELECT ALLOWNCE,
		                            IS_TAX
	                            FROM RESTDAYCODE
	                            ),
                            ALL_PAYCODE
                            AS (
	                            SELECT ALLOWNCE AS ALLOW_CODE,
		                            IS_TAX
	                            FROM FINAL
	                            )
                            SELECT EMP_NO,
	                            EMP_NAME,
	                            {0}(ISNULL(SUM(CASE 
		                            WHEN (
				                            ALL_PAYCODE.IS_TAX = '1'
				                            OR PT.PAYCODE IN ('BASIC', 'TOTAL_NPL')
				                            )
					                            THEN {1}
				                            END), 0)) AS GROSSWAGE,
	                            {2}(
		                            ISNULL(SUM(CASE 
					                            WHEN ALL_PAYCODE.IS_TAX = '2'
						                            THEN PT.AMT_EE
					                            END), 0) + ISNULL(SUM(CASE 
					                            WHEN PT.PAYCODE LIKE '{3}'
						                            THEN PT.AMT_EE
					                            END), 0)
		                            ) AS BONUS, 
	                            {4}(ISNULL(SUM(CASE 
		                            WHEN PT.PAYCODE IN ('{5}')
					                            THEN {6}
				                            END), 0)) AS NSP,
	                            {7}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '3'
					                            THEN {8}
				                            END), 0)) AS DIRECTORFEE,
	                            {9}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '4'
					                            THEN {10}
				                            END), 0)) AS COMMISSIONAMT,
	                            {11}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '5'
					                            THEN {12}
				                            END), 0)) AS PENSIONAMT,
	                            {13}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '61'
					                            THEN {14}
				                            END), 0)) AS TRANSAMT,
	                            {15}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '62'
					                            THEN {16}
				                            END), 0)) AS ENTERAMT,
	                            {17}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '63'
					                            THEN {18}
				                            END), 0)) AS OTHERAMT,
	                            {19}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '71'
					                            THEN {20}
				                            END), 0)) AS GRATUITY_AMT,
	                            {21}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '73'
					                            THEN {22}
				                            END), 0)) AS NOTICEPAY_AMT,
	                            {23}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '72'
					                            THEN {24}
				                            END), 0)) AS COMPENSATION_AMT,
	                            {25}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '74'
					                            THEN {26}
				                            END), 0)) AS EX_GRATIA_AMT,
	                            {27}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '75'
					                            THEN {28}
				                            END), 0)) AS OTHERS_AMT,
	                            {29}(ISNULL(SUM(CASE 
		                            WHEN (
				                            PT.TRANSTYPE IN ('ALLOW')
				                            AND ALL_PAYCODE.IS_TAX = '12'
				                            )
					                            THEN {30}
				                            END), 0)) AS BENEFIT_IN_KIND,
	                            {31}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '98'
					                            THEN {32}
				                            END), 0)) AS LIPD,
	                            {33}(ISNULL(SUM(CASE 
		                            WHEN ALL_PAYCODE.IS_TAX = '99'
					                            THEN {34}
				                            END), 0)) AS OTHER_FUND,

                                0 CPFEE,
                                0 VOLEMPER,
                                0 VOLEMPEE,
                                0 FUND1,
                                0 FUND2,
                                '{35}' LASTUPDATE,
                                '{36}' USERID,
                                '{37}' IRYEAR,
                                '0' ISDIRTY,
                                '{38}' COMPANYCODE,
                                '' ID


                            FROM EMPLOYEE
                            LEFT JOIN P_HTRX PT ON PT.EMPCODE = EMPLOYEE.EMP_NO
                            LEFT JOIN ALL_PAYCODE ON ALL_PAYCODE.ALLOW_CODE = PT.PAYCODE
                            WHERE EMPLOYEE.EMP_NO <> ''
	                            AND EMPLOYEE.EMP_NO IN ('{39}')
	                            AND (PT.COMPANY = '{40}')
	                            AND (
		                            PT.TRIAL_RUN <> 'T'
		                            OR PT.TRIAL_RUN IS NULL
		                            )
	                            AND (
		                            PT.PERIOD BETWEEN '{41}'
			                            AND '{42}'
		                            OR (
			                            PT.PERIOD BETWEEN '{43}'
				                            AND '{44}'
			                            AND ALL_PAYCODE.IS_TAX = '2'
			                            )
		                            OR (
			                            PT.PERIOD BETWEEN '{45}'
				                            AND '{46}'
			                            AND PT.PAYCODE LIKE '{47}'
			                            )
		                            )
	                            AND (
		                            PT.TRANSTYPE IN ('ALLOW', 'SHIFT', 'RESTDAY', 'OVERTIME')
		                            OR PT.PAYCODE IN ('BASIC', 'TOTAL_NPL')
		                            )
                            GROUP BY EMP_NO,
	                            EMP_NAME
                            ORDER BY EMP_NO

                        ", truncate,//0
                        Query.Decrypt("PT.AMT_EE", IsEncrypt),//1
    truncate,//2
    bonus_codes,//3
    truncate,//4
         nsp,//5
    Query.Decrypt("PT.AMT_EE", IsEncrypt), //6
    truncate, //7
     Query.Decrypt("PT.AMT_EE", IsEncrypt),//8
     truncate,//9
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //10
     truncate,//11
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //12
     truncate,//13
     Query.Decrypt("PT.AMT_EE", IsEncrypt),//14
     truncate,//15
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //16
     truncate,//17
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //18
     truncate,//19
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //20
     truncate,//21
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //22
     truncate,//23
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //24
     truncate,//25
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //26
     truncate,//27
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //28
     truncate,//29
    Query.Decrypt("PT.AMT_EE", IsEncrypt), //30
    truncate,//31
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //32
     truncate,//33
     Query.Decrypt("PT.AMT_EE", IsEncrypt), //34
     DateTime.Now,//35
    EscapeSql(userId),//36
    year,//37
    EscapeSql(companyCode),//38
    employeeList,//39
    EscapeSql(companyCode),//40
     fromPeriod,//41
     toPeriod,//42
     bonus_fromDate,//43
     toPeriod,//44
     bonus_strFromDate,//45
     bonus_toDate,//46
     bonus_codes,//47
     EscapeSql(year)//48
                  );
      // Every occurrence of the text PT.AMT_EE in the finished query is switched to PT.CV_AMT_EE,
      // including the plain PT.AMT_EE in the IS_TAX '2' part of BONUS.
      if (isMultiCurrency)
      {
        sSQL = sSQL.Replace("PT.AMT_EE", "PT.CV_AMT_EE");
      }


      // bWithTrans is passed through to FillTable, as in the other company-level queries.
      bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

      if (!bResult)
      {
        ErrMsg = "Get Income Data Error : " + DbConn.ErrMsg;
        return dt;
      }

      return dt;
    }
    /// <summary>
    /// Writes the gathered income rows to IR8A2022 and the fund rows to IRFUND2022 in one
    /// transaction, so either both writes commit or neither does. Columns are mapped by name, so
    /// each source column must exist in the target table with the same name. On failure it sets
    /// ErrMsg, rolls back, and leaves the rows in both tables.
    /// </summary>
    private void BatchInsertIncome(DataTable dtComplete, DataTable dtFund, DbConnect DbConn)
    {
      try
      {
        DbConn.TransBegin();
        // The bulk copy is tied to the connection's open transaction, so its writes commit or roll
        // back with TransCommit or TransRollback. CheckConstraints and FireTriggers make the
        // server apply constraints and fire insert triggers, which a plain bulk copy skips.
        SqlBulkCopy bulk = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);

        bulk.DestinationTableName = "IR8A2022";
        // Rows are sent 5000 at a time. All batches stay inside the same transaction, so a failure
        // in a later batch also undoes the earlier ones.
        bulk.BatchSize = 5000;
        // Column Mapping
        foreach (var i in dtComplete.Columns) bulk.ColumnMappings.Add(i.ToString(), i.ToString());

        // The income rows go first. If the fund write then fails, the rollback also removes these
        // rows.
        bulk.WriteToServer(dtComplete);

        // The mappings must be cleared before the target changes, because the fund table has
        // different columns and leftover income mappings would not match it.
        bulk.ColumnMappings.Clear();
        bulk.DestinationTableName = "IRFUND2022";
        // Column Mapping
        foreach (var i in dtFund.Columns) bulk.ColumnMappings.Add(i.ToString(), i.ToString());

        bulk.WriteToServer(dtFund);
        bulk.Close();

        // The source tables are emptied only after both writes succeed. On failure they keep their
        // rows, and ErrMsg holds the exception message.
        dtComplete.Rows.Clear();
        dtFund.Clear();

        // Commits only after both writes and the clearing of the source rows have succeeded.
        DbConn.TransCommit();
      }
      catch (Exception ex)
      {
        // The message starts with a line break and a separator, so it reads as its own block after
        // the "Batch Insert Error : " prefix added by the caller.
        ErrMsg = "\r\n==\r\n" + ex.Message;
        DbConn.TransRollback();
      }

    }
    /// <summary>
    /// Lists every period from fromPeriod to toPeriod as numbers joined by "','", ready to sit
    /// inside an IN ('...') list. Both values must parse as integers. The numbers are counted one
    /// by one, so within one year "202401" to "202412" gives twelve entries.
    /// </summary>
    private string GetPeriodRange(string fromPeriod, string toPeriod)
    {
      List<string> periodArray = new List<string>();

      int from = Convert.ToInt32(fromPeriod); // e.g. "201501"
      int to = Convert.ToInt32(toPeriod);     // e.g. "201512"

      // A range that ends before it starts gives an empty string, not an exception.
      if (from > to)
        return string.Empty;

      var range = Enumerable.Range(from, to - from + 1);
      return string.Join("','", range);
    }
    /// <summary>
    /// Deletes the IR8A2022 rows of one year and company for the given employees. Failure is
    /// reported through ErrMsg and never thrown to the caller. employeeList must already be escaped
    /// and joined by "','", because it is put into the IN list as it is.
    /// </summary>
    public void DeleteByEmpNoIras2022Data(string year, string employeeList, string companyCode, DbConnect dbconn)
    {
      string sSQL = $"DELETE FROM IR8A2022 WHERE IRYEAR= '{EscapeSql(year)}' AND EMP_NO IN ('{employeeList}') AND COMPANYCODE='{EscapeSql(companyCode)}'";

      DataTable dt = new DataTable();
      try
      {
        // The connection's current transaction, if one is open, is passed on, so the delete takes
        // part in it.
        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);

        // DbConnect reports failure through ErrMsg rather than by throwing, so the message is
        // turned into an exception here and stored in ErrMsg.
        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
        {
          throw new Exception(dbconn.ErrMsg.Trim());
        }

      }
      catch (Exception ex)
      {
        ErrMsg = $"Delete ir8a2022 error - {ex.Message}";
      }

    }
    public void DeleteByEmpNoFund2022Data(string year, string employeeList, string companyCode, DbConnect dbconn)
    {
      // Same rule as the IR8A2022 delete: employeeList must arrive escaped and joined by "','".
      string sSQL = $"DELETE FROM IRFUND2022 WHERE IRYEAR= '{EscapeSql(year)}' AND EMP_NO IN ('{employeeList}') AND COMPANYCODE='{EscapeSql(companyCode)}'";

      DataTable dt = new DataTable();
      try
      {
        // As with the IR8A2022 delete, a failure reported in dbconn.ErrMsg is turned into an
        // exception so the catch stores it in ErrMsg.
        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);

        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
        {
          throw new Exception(dbconn.ErrMsg.Trim());
        }


      }
      catch (Exception ex)
      {
        ErrMsg = $"Delete irfund2022 error - {ex.Message}";
      }
    }
    /// <summary>
    /// Doubles each single quote so a value can sit inside a SQL string literal. For example, A'B
    /// becomes A''B, and null stays null.
    /// </summary>
    private static string EscapeSql(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }
    /// <summary>
    /// Splits a list joined by "','", escapes each item, and joins it again. For example,
    /// "E1','A'B" becomes "E1','A''B". null stays null.
    /// </summary>
    private static string EscapeSqlList(string list)
    {
      return list == null ? null : string.Join("','", list.Split(new[] { "','" }, StringSplitOptions.None).Select(e => EscapeSql(e)));
    }
  }
}
