/*
 * Builds and runs the SQL Server batches behind a payroll income tax report: employee header rows,
 * per-employee sums of P_HTRX payroll history grouped by paycode or by the OT, shift, rest-day and
 * allowance parameter tables, relief and exemption totals, and reads and writes of EABenefit,
 * EABenefitDetail and SLIPJWP. Read methods wrap one batch in SET NOCOUNT ON/OFF, pass it with the
 * caller's dictionary to DbConnect.FillTable and return a new DataTable; write methods use
 * ExecuteNonQuery, ExecuteStoredProcedure or SqlBulkCopy on the connection and transaction that
 * DbConnect exposes. Many queries share one filter shape: a period range, TRIAL_RUN = 'F', company
 * codes from param["CompanyIn"] pasted between quotes inside IN (...), and param["Query"] appended
 * as raw WHERE text.
 */
#region Using Directives

using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
  /// <summary>
  /// Has no fields, so one instance can serve any number of calls. Every method works only through
  /// the DbConnect and values it is handed. Where the C# reads param["CompanyIn"], param["Query"]
  /// or another key through the indexer, a missing key throws KeyNotFoundException before any SQL
  /// runs, and a null value throws on ToString.
  /// </summary>
  public class IncomeTaxReportDAL
  {
    public DataTable Get(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // Under the inner joins, an employee with no matching allowance transaction forms no group
      // at all and so has no row. ISNULL only turns a SUM into 0 when every AMT_EE in a group is
      // NULL. Rows come back ordered by EMP_NO.
      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.PAY_GROUP,
    dbo.EMPLOYEE.FUND_LEVY,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS EA02_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.PAY_GROUP,
    dbo.EMPLOYEE.FUND_LEVY,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE
ORDER BY
    dbo.EMPLOYEE.EMP_NO;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      // The SQL text and param go to FillTable together, and the result comes back in mdt through
      // the ref argument. mdt is created fresh on every call, so callers never share a table
      // between calls.
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetEmp(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // The TERMINATION_DATE CASE keeps the date when it, or LAST_PAYMENT_DATE, falls in
      // @LoginYear Y. A termination in Y-1 with last payment in Y is kept, but one paid in Y-1
      // gives NULL. A NULL termination stays NULL because both YEAR tests are unknown. SOCSONO
      // follows IS_EA_OLD: '1' takes SOCSO_AC_NO, or NEW_IC when that is NULL or blank; '2' takes
      // OLD_IC, '3' takes SOCSO_SSFW, and anything else takes SOCSO_SSN. TAX_CATEGORY maps
      // TAX_STATUS '1' to '1', '2' to '2', '3' or '4' to '3', and any other value to NULL.
      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    RTRIM(dbo.EMPLOYEE.FUND_LEVY) AS FUND_LEVY,
    dbo.EMPLOYEE.HIRED_DATE,
    CASE
    WHEN YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = @LoginYear THEN dbo.EMPLOYEE.TERMINATION_DATE
    WHEN YEAR(dbo.EMPLOYEE.TERMINATION_DATE) != @LoginYear AND YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE) = @LoginYear THEN dbo.EMPLOYEE.TERMINATION_DATE ELSE NULL
    END AS TERMINATION_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    RTRIM(dbo.EMPLOYEE.PASSPORT_NO) AS PASSPORT_NO,
   (SELECT DISTINCT ISNULL(RTRIM([DESC]), '') FROM dbo.CODE WHERE  dbo.CODE.CATEGORY = 'OCU' AND CODE = (SELECT TOP 1 EMPSERV.OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND  EMPSERV.PERIOD = @Period3 )) AS OCCUPATION_CODE, 
    RTRIM(dbo.EMPLOYEE.NEW_IC) AS NEW_IC,
    RTRIM(dbo.EMPLOYEE.OLD_IC) AS OLD_IC,
    CASE WHEN (dbo.EMPLOYEE.NEW_IC <> NULL OR dbo.EMPLOYEE.NEW_IC <> '') THEN dbo.EMPLOYEE.NEW_IC ELSE
    CASE WHEN (dbo.EMPLOYEE.OLD_IC <> NULL OR dbo.EMPLOYEE.OLD_IC <> '') THEN dbo.EMPLOYEE.OLD_IC END END AS IC,
    RTRIM(dbo.EMPLOYEE.FUND_AC_NO) AS FUND_AC_NO,
    RTRIM(dbo.EMP_PAYITEM_MY.EPF_AC_NO) AS EPF_AC_NO,
    RTRIM(dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO) AS INCOME_TAX_AC_NO,
    RTRIM(dbo.EMP_PAYITEM_MY.INCOME_TAX_BRCH) AS INCOME_TAX_BRCH,
    RTRIM(dbo.EMP_PAYITEM_MY.IS_EA_OLD) AS TYPE_ID,
    dbo.EMPLOYEE.DEPENDENT_CHILD, 
    CASE WHEN EMP_PAYITEM_MY.IS_EA_OLD = '1' THEN CASE WHEN (dbo.EMP_PAYITEM_MY.SOCSO_AC_NO IS NULL OR dbo.EMP_PAYITEM_MY.SOCSO_AC_NO = '') THEN ISNULL(dbo.EMPLOYEE.NEW_IC, '') ELSE dbo.EMP_PAYITEM_MY.SOCSO_AC_NO END
         WHEN EMP_PAYITEM_MY.IS_EA_OLD = '2' THEN ISNULL(dbo.EMPLOYEE.OLD_IC, '') 
        WHEN EMP_PAYITEM_MY.IS_EA_OLD = '3' THEN ISNULL(EMP_PAYITEM_MY.SOCSO_SSFW, '') 
        ELSE ISNULL(EMP_PAYITEM_MY.SOCSO_SSN, '') END AS SOCSONO, 
    CASE
       WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '1' THEN '1'
       WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '2' THEN '2'
       WHEN(dbo.EMP_PAYITEM_MY.TAX_STATUS = '3' OR  dbo.EMP_PAYITEM_MY.TAX_STATUS = '4') THEN '3'
    END AS TAX_CATEGORY
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.EMPSERV.PERIOD BETWEEN @Period1 AND @Period3 AND
   EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMPLOYEE.FUND_LEVY,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    dbo.EMPLOYEE.PASSPORT_NO,
    dbo.EMPLOYEE.OLD_IC,
    dbo.EMPLOYEE.NEW_IC,
    dbo.EMPLOYEE.FUND_AC_NO,
   dbo.EMP_PAYITEM_MY.EPF_AC_NO,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_BRCH,
    dbo.EMPLOYEE.DEPENDENT_CHILD,
    dbo.EMP_PAYITEM_MY.IS_SOCSO_OLD,
    dbo.EMP_PAYITEM_MY.SOCSO_SSFW,
    dbo.EMP_PAYITEM_MY.SOCSO_SSN,
    dbo.EMP_PAYITEM_MY.IS_EA_OLD,
    dbo.EMP_PAYITEM_MY.SOCSO_AC_NO,
    dbo.EMP_PAYITEM_MY.TAX_STATUS
ORDER BY
    dbo.EMPLOYEE.EMP_NAME;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetAllowance(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // CompanyIn is pasted between single quotes, so several codes must arrive already joined as
      // A','B to form IN ('A','B'). A single code needs no quotes of its own.
      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, P_HTRX.PAYCODE, ISNULL(ALLOWNCE.IS_TAX, 0) IS_TAX, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_ALLOWANCE
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.ALLOWNCE.[YEAR] = @LoginYear AND
   dbo.P_HTRX.TRANSTYPE = 'ALLOW' AND
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    (ALLOWNCE.IS_TAX <> 0 AND ALLOWNCE.IS_TAX IS NOT NULL)
GROUP BY
    dbo.P_HTRX.EMPCODE, P_HTRX.PAYCODE, ALLOWNCE.IS_TAX;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetOT(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, dbo.PPARA_OT.IS_TAX, dbo.P_HTRX.PAYCODE, SUM(dbo.P_HTRX.AMT_EE) SUM_OF_OT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_OT ON dbo.P_HTRX.PAYCODE = dbo.PPARA_OT.OT_DESC AND dbo.P_HTRX.[NO] = CONVERT(VARCHAR, PPARA_OT.OTTYPE)
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    (dbo.PPARA_OT.IS_TAX <> 0 OR dbo.P_HTRX.AMT_EE <> 0) AND PPARA_OT.PROFILECODE = 'DEFAULT'
GROUP BY
    dbo.P_HTRX.EMPCODE, dbo.PPARA_OT.IS_TAX, dbo.P_HTRX.PAYCODE;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Does the same for shift pay against PPARA_SF. The match is on SHIFT_DESC alone, and only
    /// 'DEFAULT' profile rows with TRANSTYPE 'SHIFT' count. A row passes when IS_TAX is nonzero or
    /// the amount is nonzero, and the result is grouped by employee, IS_TAX and paycode.
    /// </summary>
    public DataTable GetSF(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, dbo.PPARA_SF.IS_TAX, dbo.P_HTRX.PAYCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_SF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_SF ON dbo.P_HTRX.PAYCODE = dbo.PPARA_SF.SHIFT_DESC
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   (dbo.PPARA_SF.IS_TAX <> 0 OR dbo.P_HTRX.AMT_EE <> 0) AND PPARA_SF.PROFILECODE = 'DEFAULT'
   AND dbo.P_HTRX.TRANSTYPE = 'SHIFT'
GROUP BY
    dbo.P_HTRX.EMPCODE, dbo.PPARA_SF.IS_TAX, dbo.P_HTRX.PAYCODE;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Does the same for rest-day pay against PPARA_RD matched on RD_DESC, for the 'DEFAULT'
    /// profile. Unlike the shift query it puts no TRANSTYPE condition on P_HTRX.
    /// </summary>
    public DataTable GetRD(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, dbo.PPARA_RD.IS_TAX, dbo.P_HTRX.PAYCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_RD
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_RD ON dbo.P_HTRX.PAYCODE = dbo.PPARA_RD.RD_DESC
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    (dbo.PPARA_RD.IS_TAX <> 0 OR dbo.P_HTRX.AMT_EE <> 0) AND PPARA_RD.PROFILECODE = 'DEFAULT'
GROUP BY
    dbo.P_HTRX.EMPCODE, dbo.PPARA_RD.IS_TAX, dbo.P_HTRX.PAYCODE;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetSumOfBasic(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_BASIC
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'BASIC' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3  
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'SHIFT_AMT' per employee with the same period, trial-run and company filters
    /// as GetSumOfBasic.
    /// </summary>
    public DataTable GetSumOfShift(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_SHIFT
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'SHIFT_AMT' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3  
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'GROSS_WAGE' per employee with the same filters as GetSumOfBasic.
    /// </summary>
    public DataTable GetSumOfGrossWage(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_GROSS_WAGE
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'GROSS_WAGE' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'SDF' per employee. Unlike the sibling methods it sums AMT_ER, not AMT_EE.
    /// </summary>
    public DataTable GetSumOfSDF(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_ER) AS SUM_OF_SDF
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'SDF' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'TOTAL_NPL' per employee with the same filters as GetSumOfBasic.
    /// </summary>
    public DataTable GetSumOfTotalNPL(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_TOTAL_NPL
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'TOTAL_NPL' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'EPF_EMP' AMT_EE per employee. The inner join to EMPLOYEE drops transactions
    /// whose EMPCODE has no EMPLOYEE row. It also lets the appended param["Query"] test EMPLOYEE
    /// columns. That text must be empty or start with AND.
    /// </summary>
    public DataTable GetEPFEMPEE(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_EPF_EMP_EE
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'EPF_EMP' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
  " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'EPFVOL_EMP' per employee without the EMPLOYEE join or Query text.
    /// GetEPFVOLEMPEE returns the same sum under another column name but also accepts Query.
    /// </summary>
    public DataTable GetCEPFVolAmount(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE,  SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_EPFVOL_EMP
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'EPFVOL_EMP' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals the employee share of SOCSO per employee for the period range and companies, with
    /// optional Query filtering on EMPLOYEE columns. Which paycodes count depends on the year taken
    /// from Period3.
    /// </summary>
    public DataTable GetSOCSOEMPEE(DbConnect dbconn, Dictionary<string, object> param)
    {
      string SQLUpdate = "";

      // Parses the first four characters of Period3. For '202203' that gives 2022, which is above
      // 2021, so EIS_EMP rows are added to SOCSO_EMP. '202112' gives 2021, so only SOCSO_EMP
      // counts. A Period3 shorter than four characters throws ArgumentOutOfRangeException, and
      // non-digits throw FormatException.
      if (Convert.ToInt32(param["Period3"].ToString().Substring(0, 4)) > 2021)
      {
        SQLUpdate = "    dbo.P_HTRX.PAYCODE IN ('SOCSO_EMP', 'EIS_EMP') AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 \n";
      }
      else
      {
        SQLUpdate = "    dbo.P_HTRX.PAYCODE = 'SOCSO_EMP' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 \n";
      }

      #region SQL

      // The chosen fragment ends in a newline, so the following AND COMPANY line starts cleanly.
      // The period range lives only inside that fragment, and both branches must keep it.
      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_SOCSO_EMP_EE
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
" + SQLUpdate + @"   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetInsuran(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, 'INSURAN' AS PAYCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_INSURAN
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND 
    (dbo.ALLOWNCE.IS_TAX = 51)
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTP1_A(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMP_TAXREF_MY.EMPCODE, ISNULL(SUM(EMP_TAXREF_MY.AMOUNT), 0) AS SUM_OF_TP1_A
FROM
    EMP_TAXREF_MY
WHERE
    EMP_TAXREF_MY.[STATUS] = 'A' AND EMP_TAXREF_MY.[APPROVAL] = 'Y' AND EMP_TAXREF_MY.REFUND_CODE >= 'C01' AND EMP_TAXREF_MY.REFUND_CODE <= 'C17' AND
    EMP_TAXREF_MY.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    EMP_TAXREF_MY.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTP1_B(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMP_TAXREF_MY.EMPCODE, ISNULL(SUM(EMP_TAXREF_MY.AMOUNT), 0) AS SUM_OF_TP1_B
FROM
    EMP_TAXREF_MY
WHERE
    EMP_TAXREF_MY.[STATUS] = 'A' AND EMP_TAXREF_MY.[APPROVAL] = 'Y' AND EMP_TAXREF_MY.REFUND_CODE = 'D01' AND
    EMP_TAXREF_MY.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    EMP_TAXREF_MY.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals EMPTP2 AMOUNT per EMP_NO for codes from 'B01' up to but not including 'B17', leaving
    /// out 'B12'. The comparison is textual, so 'B05' and 'B16' count while 'B12' and 'B17' are
    /// reported by GetTP2_B and GetTP2_C.
    /// </summary>
    public DataTable GetTP2_A(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, ISNULL(SUM(EMPTP2.AMOUNT), 0) AS SUM_OF_TP2_A
FROM
    EMPTP2
WHERE
    (EMPTP2.CODE >= 'B01' AND EMPTP2.CODE < 'B17') AND EMPTP2.CODE != 'B12' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    EMPTP2.EMP_NO;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTP2_B(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, ISNULL(SUM(EMPTP2.AMOUNT), 0) AS SUM_OF_TP2_B
FROM
    EMPTP2
WHERE
    EMPTP2.CODE = 'B12' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    EMPTP2.EMP_NO;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals EMPTP2 code 'B17' per employee, the upper bound that GetTP2_A leaves out.
    /// </summary>
    public DataTable GetTP2_C(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, ISNULL(SUM(EMPTP2.AMOUNT), 0) AS SUM_OF_TP2_C
FROM
    EMPTP2
WHERE
    EMPTP2.CODE = 'B17' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period3
GROUP BY
    EMPTP2.EMP_NO;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'EPFVOL_EMP' per employee. It joins EMPLOYEE and appends param["Query"],
    /// which must be empty or start with AND.
    /// </summary>
    public DataTable GetEPFVOLEMPEE(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_EPFVOL_EMP_EE
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'EPFVOL_EMP' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetPCB(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, 'PCB' AS PAYCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_PCB
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND 
    (dbo.P_HTRX.PAYCODE = 'PCB' OR dbo.P_HTRX.PAYCODE = 'CP39' OR dbo.ALLOWNCE.IS_TAX = 99)
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetDonation(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE, 'DONATION' AS PAYCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_DONATION
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND 
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND 
    (dbo.ALLOWNCE.IS_TAX = 50)
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetCP38(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE, SUM(dbo.P_HTRX.AMT_EE) AS SUM_OF_CP38
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE = 'CP38' AND dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 
    AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals paycode 'CP39' per employee directly from P_HTRX. GetPCB also counts these rows
    /// inside its own total.
    /// </summary>
    public DataTable GetCP39(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

 SELECT P_HTRX.EMPCODE, SUM(P_HTRX.AMT_EE) AS SUM_OF_CP39
 FROM dbo.P_HTRX
 WHERE P_HTRX.TRIAL_RUN = 'F' AND
 P_HTRX.PAYCODE = 'CP39' AND
 P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
 P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')
 GROUP BY P_HTRX.EMPCODE

 SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetZAKAT(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

 SELECT P_HTRX.EMPCODE, SUM(P_HTRX.AMT_EE) AS SUM_OF_ZAKAT
 FROM dbo.P_HTRX
 INNER JOIN dbo.ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE AND ALLOWNCE.[YEAR] = @LoginYear
 WHERE P_HTRX.TRIAL_RUN = 'F' AND
 (P_HTRX.PAYCODE = 'ZAKAT' OR ALLOWNCE.IS_ZAKAT = 'T') AND
 P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
 P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')
 GROUP BY P_HTRX.EMPCODE

 SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns every row and column of dbo.EPF. The SQL names no parameter, so whatever param holds
    /// goes unused by the query text.
    /// </summary>
    public DataTable GetEPFTable(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.EPF;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns, per employee and tax-exempt code, the capped exemption for the period range. It
    /// also returns the uncapped current sum, the opening amount from the period-00 TAXCAL_F
    /// record, and HasPreRecord, which is '1' when such a record exists and NULL otherwise.
    /// </summary>
    public DataTable GetTaxExemptionPeriod00(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // UNPIVOT turns the TAXCAL_F row for period @LoginYear followed by '00' into one row per
      // nonzero P02, P04, P05, P06 or P07 column, with the column name as TAX_EXEMPT_CODE. P02 =
      // 300 and P05 = 120 give ('P02', 300) and ('P05', 120), and NULL values are dropped.
      // TAX_EXEMPT_AMT then caps the period sum at MAX_EXEMPTION: with a limit of 6000, sums of
      // 4500 and 7200 give 4500 and 6000, and a NULL or zero limit gives 0.
      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10))
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0

DECLARE @TEMP_ALLOWNCE TABLE (TAX_EXEMPT_CODE VARCHAR(5), ALLOW_CODE VARCHAR(25), MAX_EXEMPTION DECIMAL(20,2), IS_TAX varchar(10))
INSERT INTO @TEMP_ALLOWNCE
SELECT RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE, ALLOWNCE.ALLOW_CODE, MAX_EXEMPTION, IS_TAX
FROM dbo.ALLOWNCE
INNER JOIN dbo.TAXEXMP_TBL ON TAXEXMP_TBL.TAX_EXEMPT_CODE = ALLOWNCE.TAX_EXEMPT_CODE AND TAXEXMP_TBL.YEAR = ALLOWNCE.YEAR
WHERE ALLOWNCE.[YEAR] = @LoginYear
AND ALLOWNCE.IS_PCB = 'T'
AND TAXEXMP_TBL.STATUS = 'A'
AND TAXEXMP_TBL.TYPE = 'P'
AND (ALLOWNCE.TAX_EXEMPT_CODE IS NOT NULL AND ALLOWNCE.TAX_EXEMPT_CODE <> '')

SELECT
RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
RTRIM(TA.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
CASE WHEN TA.MAX_EXEMPTION IS NULL OR TA.MAX_EXEMPTION = 0 THEN 0 
     WHEN TA.MAX_EXEMPTION >= ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) THEN ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) 
     ELSE TA.MAX_EXEMPTION END AS TAX_EXEMPT_AMT, 
TA.MAX_EXEMPTION,
SUM(P_HTRX.AMT_EE) AS CUR_TAX_EXEMPT_AMT, 
TS.TAX_EXEMPT_AMT AS PREV_AMT, TS.HAS_PREV_REC AS HasPreRecord,
TA.IS_TAX
FROM
P_HTRX
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
INNER JOIN @TEMP_ALLOWNCE TA ON TA.ALLOW_CODE = P_HTRX.PAYCODE
LEFT JOIN @TEMP_TAXEXEMPT TS ON TS.EMPCODE = P_HTRX.EMPCODE AND TS.TAX_EXEMPT_CODE = TA.TAX_EXEMPT_CODE
WHERE
P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
P_HTRX.TRIAL_RUN = 'F'
GROUP BY
P_HTRX.EMPCODE, TA.TAX_EXEMPT_CODE, TA.IS_TAX, TA.MAX_EXEMPTION, TS.HAS_PREV_REC, TS.TAX_EXEMPT_AMT

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemption(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // Grouping is by exempt code, so several allowance codes under one exempt code are added
      // before the cap. Allowances of 3000 and 4000 under a 6000 limit give 6000, not 7000.
      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_ALLOWNCE TABLE (TAX_EXEMPT_CODE VARCHAR(5), ALLOW_CODE VARCHAR(25), MAX_EXEMPTION DECIMAL(20,2), IS_TAX varchar(10))
INSERT INTO @TEMP_ALLOWNCE
SELECT RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE, ALLOWNCE.ALLOW_CODE, MAX_EXEMPTION, IS_TAX
FROM dbo.ALLOWNCE
INNER JOIN dbo.TAXEXMP_TBL ON TAXEXMP_TBL.TAX_EXEMPT_CODE = ALLOWNCE.TAX_EXEMPT_CODE AND TAXEXMP_TBL.YEAR = ALLOWNCE.YEAR
WHERE ALLOWNCE.[YEAR] = @LoginYear
AND ALLOWNCE.IS_PCB = 'T'
AND TAXEXMP_TBL.STATUS = 'A'
AND TAXEXMP_TBL.TYPE = 'P'
AND (ALLOWNCE.TAX_EXEMPT_CODE IS NOT NULL AND ALLOWNCE.TAX_EXEMPT_CODE <> '')

SELECT
RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
RTRIM(TA.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
CASE WHEN TA.MAX_EXEMPTION IS NULL OR TA.MAX_EXEMPTION = 0 THEN 0 
     WHEN TA.MAX_EXEMPTION >= ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) THEN ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) 
     ELSE TA.MAX_EXEMPTION END AS TAX_EXEMPT_AMT, 
TA.IS_TAX
FROM
P_HTRX
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
INNER JOIN @TEMP_ALLOWNCE TA ON TA.ALLOW_CODE = P_HTRX.PAYCODE
WHERE
P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
P_HTRX.TRIAL_RUN = 'F'
GROUP BY
P_HTRX.EMPCODE, TA.TAX_EXEMPT_CODE, TA.IS_TAX, TA.MAX_EXEMPTION

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// For transactions whose ALLOWNCE IS_TAX is 22, it joins TAXCAL rows of the same employee and
    /// period that have a nonzero B_FINAL_TAX. It then sums B_PCB_WAGE, B_FINAL_TAX and TOTAL_TAX
    /// per employee. Each joined transaction row brings its period's TAXCAL values into the sums.
    /// </summary>
    public DataTable GetPCB22(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.EMPCODE,
    dbo.ALLOWNCE.IS_TAX,
    SUM(dbo.TAXCAL.B_PCB_WAGE) AS B_PCB_WAGE,
    SUM(dbo.TAXCAL.B_FINAL_TAX) AS B_TAX,
    SUM(dbo.TAXCAL.TOTAL_TAX) AS B_TAX2
FROM
    dbo.P_HTRX
    INNER JOIN dbo.TAXCAL ON dbo.P_HTRX.EMPCODE = dbo.TAXCAL.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD  = dbo.TAXCAL.PERIOD AND
    dbo.TAXCAL.B_FINAL_TAX <> 0 AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.IS_TAX  = 22
GROUP BY
    dbo.P_HTRX.EMPCODE,
    dbo.ALLOWNCE.IS_TAX;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns the same TAXCAL figures for IS_TAX 23 without summing, one row per period. DISTINCT
    /// collapses the repeats produced when several qualifying transactions fall in the same period.
    /// </summary>
    public DataTable GetPCB23(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.EMPCODE,
    dbo.ALLOWNCE.IS_TAX,
    dbo.TAXCAL.B_PCB_WAGE,
    dbo.TAXCAL.B_FINAL_TAX AS B_TAX,
    dbo.TAXCAL.TOTAL_TAX AS B_TAX2
FROM
    dbo.P_HTRX
    INNER JOIN dbo.TAXCAL ON dbo.P_HTRX.EMPCODE = dbo.TAXCAL.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.P_HTRX.PERIOD  = dbo.TAXCAL.PERIOD AND
    dbo.TAXCAL.B_FINAL_TAX <> 0 AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.IS_TAX  = 23;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Copies exactly six keys into a new dictionary, so extra keys in param never reach the stored
    /// procedure. It then runs the procedure named "EAForm" with that dictionary and the caller's
    /// table. The ref dt is never reassigned here, so the caller keeps its own table instance.
    /// </summary>
    public void GetEAForm(DbConnect dbconn, Dictionary<string, object> param, ref DataTable dt)
    {
      #region SQL

      // Each value is turned into a string with ToString before being added. A missing key throws
      // KeyNotFoundException before the procedure runs.
      Dictionary<string, object> prms = new Dictionary<string, object>();
      prms.Add("LoginPeriod", param["LoginPeriod"].ToString());
      prms.Add("LoginYear", param["LoginYear"].ToString());
      prms.Add("Period1", param["Period1"].ToString());
      prms.Add("Period3", param["Period3"].ToString());
      prms.Add("CompanyIn", param["CompanyIn"].ToString());
      prms.Add("Query", param["Query"].ToString());

      dbconn.ExecuteStoredProcedure("EAForm", dt, prms);

      #endregion SQL
    }

    public DataTable GetAllowanceForBenefitInKind(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.ALLOWNCE.[YEAR], RTRIM(dbo.ALLOWNCE.ALLOW_CODE) AS ALLOW_CODE, RTRIM(dbo.ALLOWNCE.[DESC]) AS [DESC], RTRIM(ALLOW_CODE) + ' - ' + RTRIM([DESC]) AS AllowCodeAndDesc
FROM
    dbo.ALLOWNCE
WHERE
    dbo.ALLOWNCE.[YEAR] = @LoginYear
ORDER BY
    dbo.ALLOWNCE.ALLOW_CODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable EABenefit_GetByEmpNo(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.EABenefit
WHERE
    dbo.EABenefit.EMPCODE = @EMPCODE AND
    dbo.EABenefit.[YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable EABenefit_GetByYear(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.EABenefit
WHERE
    dbo.EABenefit.[YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Inserts one EABenefit row from param. Every @ name in the VALUES list must be supplied,
    /// including car details, PERIHAL_PEMBAYARAN and the GANJARAN dates.
    /// </summary>
    public void EABenefit_Insert(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

INSERT INTO
    [dbo].[EABenefit]
    (
        [dbo].[EABenefit].[EMPCODE], [dbo].[EABenefit].[YEAR], [dbo].[EABenefit].[EA01AMT], [dbo].[EABenefit].[EA02AMT], [dbo].[EABenefit].[EA03AMT], [dbo].[EABenefit].[EA04AMT], [dbo].[EABenefit].[EA05AMT], [dbo].[EABenefit].[EA06AMT], [dbo].[EABenefit].[EA07AMT], [dbo].[EABenefit].[EA08AMT], [dbo].[EABenefit].[EA09AMT], [dbo].[EABenefit].[EA10AMT],
        [dbo].[EABenefit].[EA11AMT], [dbo].[EABenefit].[EA12AMT], [dbo].[EABenefit].[EA13AMT], [dbo].[EABenefit].[EA14AMT], [dbo].[EABenefit].[EA15AMT], [dbo].[EABenefit].[EA16AMT], [dbo].[EABenefit].[EA17AMT], [dbo].[EABenefit].[EA18AMT], [dbo].[EABenefit].[EA19AMT], [dbo].[EABenefit].[EA20AMT],
        [dbo].[EABenefit].[EA21AMT], 
        [dbo].[EABenefit].[EA22AMT], [dbo].[EABenefit].[EA23AMT], 
        [dbo].[EABenefit].[EA24AMT],
        [dbo].[EABenefit].[CAR_ISSUE_DATE], [dbo].[EABenefit].[CAR_YEAR], [dbo].[EABenefit].[CAR_TYPE], [dbo].[EABenefit].[CAR_MODEL], [dbo].[EABenefit].[ADDRESS], [dbo].[EABenefit].[PERIHAL_PEMBAYARAN], [dbo].[EABenefit].[EA25AMT], 
        [dbo].[EABenefit].[EA22EPFAMT], [dbo].[EABenefit].[EA22TAXAMT], [dbo].[EABenefit].[EA23EPFAMT], [dbo].[EABenefit].[EA23TAXAMT], 
        [dbo].[EABenefit].[EAPCBAMT], [dbo].[EABenefit].[EACP38AMT], [dbo].[EABenefit].[EAZAKATAMT], [dbo].[EABenefit].[EACPFAMT], 
        [dbo].[EABenefit].[EASOCSOAMT], [dbo].[EABenefit].[EA26AMT], [dbo].[EABenefit].[EA27AMT], [dbo].[EABenefit].[GANJARAN_DARI],
        [dbo].[EABenefit].[GANJARAN_HINGGA], [dbo].[EABenefit].[TP1_A], [dbo].[EABenefit].[TP1_B], [dbo].[EABenefit].[CHILD_RELIEF],
        [dbo].[EABenefit].[PENDAPATAN_TUNGGAKAN_1], [dbo].[EABenefit].[PENDAPATAN_TUNGGAKAN_2], [dbo].[EABenefit].[BENEFIT_IN_KIND]
    )
VALUES
    (
        @EMPCODE, @YEAR, @EA01AMT, @EA02AMT, @EA03AMT, @EA04AMT, @EA05AMT, @EA06AMT, @EA07AMT, @EA08AMT, @EA09AMT, @EA10AMT,
        @EA11AMT, @EA12AMT, @EA13AMT, @EA14AMT, @EA15AMT, @EA16AMT, @EA17AMT, @EA18AMT, @EA19AMT, @EA20AMT,@EA21AMT,
        @EA22AMT, @EA23AMT,
        @EA24AMT,@CAR_ISSUE_DATE, @CAR_YEAR, @CAR_TYPE, @CAR_MODEL, @ADDRESS, @PERIHAL_PEMBAYARAN, @EA25AMT, 
        @EA22EPFAMT,@EA22TAXAMT, @EA23EPFAMT, @EA23TAXAMT, 
        @EAPCBAMT, @EACP38AMT, @EAZAKATAMT, @EACPFAMT, 
        @EASOCSOAMT, @EA26AMT, @EA27AMT, @GANJARAN_DARI, 
        @GANJARAN_HINGGA, @TP1_A, @TP1_B, @CHILD_RELIEF,
        @PENDAPATAN_TUNGGAKAN_1, @PENDAPATAN_TUNGGAKAN_2, @BENEFIT_IN_KIND
    );

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    /// <summary>
    /// Bulk-copies every row of dt into dbo.EABenefit using the DbConnect's connection and
    /// transaction. No column mappings are added, so SqlBulkCopy maps by ordinal: dt's columns must
    /// be in the same order and of compatible types as the table's.
    /// </summary>
    public void EABenefit_Insert_Batch(DbConnect dbconn, DataTable dt)
    {
      #region SQL

      // The casts require dbConn to be a SqlConnection and dbTrans a SqlTransaction. Any other
      // type throws InvalidCastException before copying starts.
      using (SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)dbconn.dbConn, SqlBulkCopyOptions.Default, (SqlTransaction)dbconn.dbTrans))
      {
        DataRow[] rowArray = dt.Select();
        bulkCopy.DestinationTableName = "dbo.EABenefit";

        bulkCopy.WriteToServer(rowArray);
      }
      #endregion SQL
    }

    /// <summary>
    /// Bulk-copies dt into dbo.EABenefit by column name rather than position, through a
    /// DataTableReader over dt. Destination columns left out of the mappings, such as EA24AMT, the
    /// CAR_ fields and the EA22/EA23 EPF and tax split, receive their defaults or NULL.
    /// </summary>
    public void EABenefit_Insert_Batch_MY(DbConnect dbconn, DataTable dt)
    {
      using (SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)dbconn.dbConn, SqlBulkCopyOptions.Default, (SqlTransaction)dbconn.dbTrans))
      {
        DataRow[] rowArray = dt.Select();
        DataTableReader dtsrc = dt.CreateDataReader();
        bulkCopy.DestinationTableName = "dbo.EABenefit";

        // Each mapping names a source column. If dt lacks any listed column, WriteToServer fails
        // instead of skipping it, so dt must carry all of them.
        bulkCopy.ColumnMappings.Add("EMPCODE", "EMPCODE");
        bulkCopy.ColumnMappings.Add("YEAR", "YEAR");
        bulkCopy.ColumnMappings.Add("EA01AMT", "EA01AMT");
        bulkCopy.ColumnMappings.Add("EA02AMT", "EA02AMT");
        bulkCopy.ColumnMappings.Add("EA03AMT", "EA03AMT");
        bulkCopy.ColumnMappings.Add("EA04AMT", "EA04AMT");
        bulkCopy.ColumnMappings.Add("EA26AMT", "EA26AMT");
        bulkCopy.ColumnMappings.Add("EA27AMT", "EA27AMT");
        bulkCopy.ColumnMappings.Add("EA22AMT", "EA22AMT");
        bulkCopy.ColumnMappings.Add("EA23AMT", "EA23AMT");
        bulkCopy.ColumnMappings.Add("EA05AMT", "EA05AMT");
        bulkCopy.ColumnMappings.Add("EA06AMT", "EA06AMT");
        bulkCopy.ColumnMappings.Add("EA07AMT", "EA07AMT");
        bulkCopy.ColumnMappings.Add("EA08AMT", "EA08AMT");
        bulkCopy.ColumnMappings.Add("EA09AMT", "EA09AMT");
        bulkCopy.ColumnMappings.Add("EA10AMT", "EA10AMT");
        bulkCopy.ColumnMappings.Add("EA11AMT", "EA11AMT");
        bulkCopy.ColumnMappings.Add("EA12AMT", "EA12AMT");
        bulkCopy.ColumnMappings.Add("EA13AMT", "EA13AMT");
        bulkCopy.ColumnMappings.Add("EA14AMT", "EA14AMT");
        bulkCopy.ColumnMappings.Add("EA15AMT", "EA15AMT");
        bulkCopy.ColumnMappings.Add("EA16AMT", "EA16AMT");
        bulkCopy.ColumnMappings.Add("EA17AMT", "EA17AMT");
        bulkCopy.ColumnMappings.Add("EA18AMT", "EA18AMT");
        bulkCopy.ColumnMappings.Add("EA19AMT", "EA19AMT");
        bulkCopy.ColumnMappings.Add("EA20AMT", "EA20AMT");
        bulkCopy.ColumnMappings.Add("EA21AMT", "EA21AMT");
        bulkCopy.ColumnMappings.Add("EAPCBAMT", "EAPCBAMT");
        bulkCopy.ColumnMappings.Add("EACP38AMT", "EACP38AMT");
        bulkCopy.ColumnMappings.Add("EAZAKATAMT", "EAZAKATAMT");
        bulkCopy.ColumnMappings.Add("TP1_A", "TP1_A");
        bulkCopy.ColumnMappings.Add("TP1_B", "TP1_B");
        bulkCopy.ColumnMappings.Add("CHILD_RELIEF", "CHILD_RELIEF");
        bulkCopy.ColumnMappings.Add("EACPFAMT", "EACPFAMT");
        bulkCopy.ColumnMappings.Add("EASOCSOAMT", "EASOCSOAMT");
        bulkCopy.ColumnMappings.Add("EA25AMT", "EA25AMT");
        bulkCopy.ColumnMappings.Add("PERIHAL_PEMBAYARAN", "PERIHAL_PEMBAYARAN");
        bulkCopy.ColumnMappings.Add("PENDAPATAN_TUNGGAKAN_1", "PENDAPATAN_TUNGGAKAN_1");
        bulkCopy.ColumnMappings.Add("PENDAPATAN_TUNGGAKAN_2", "PENDAPATAN_TUNGGAKAN_2");
        bulkCopy.ColumnMappings.Add("BENEFIT_IN_KIND", "BENEFIT_IN_KIND");
        bulkCopy.ColumnMappings.Add("ADDRESS", "ADDRESS");
        bulkCopy.ColumnMappings.Add("GANJARAN_DARI", "GANJARAN_DARI");
        bulkCopy.ColumnMappings.Add("GANJARAN_HINGGA", "GANJARAN_HINGGA");

        bulkCopy.WriteToServer(dtsrc);
      }
    }

    public void EABenefit_Update(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

UPDATE
    [dbo].[EABenefit]
SET
    [dbo].[EABenefit].[EA01AMT] = @EA01AMT, [dbo].[EABenefit].[EA02AMT] = @EA02AMT, [dbo].[EABenefit].[EA03AMT] = @EA03AMT, [dbo].[EABenefit].[EA04AMT] = @EA04AMT, [dbo].[EABenefit].[EA05AMT] = @EA05AMT, [dbo].[EABenefit].[EA06AMT] = @EA06AMT, [dbo].[EABenefit].[EA07AMT] = @EA07AMT, [dbo].[EABenefit].[EA08AMT] = @EA08AMT, [dbo].[EABenefit].[EA09AMT] = @EA09AMT, [dbo].[EABenefit].[EA10AMT] = @EA10AMT,
    [dbo].[EABenefit].[EA11AMT] = @EA11AMT, [dbo].[EABenefit].[EA12AMT] = @EA12AMT, [dbo].[EABenefit].[EA13AMT] = @EA13AMT, [dbo].[EABenefit].[EA14AMT] = @EA14AMT, [dbo].[EABenefit].[EA15AMT] = @EA15AMT, [dbo].[EABenefit].[EA16AMT] = @EA16AMT, [dbo].[EABenefit].[EA17AMT] = @EA17AMT, [dbo].[EABenefit].[EA18AMT] = @EA18AMT, [dbo].[EABenefit].[EA19AMT] = @EA19AMT, [dbo].[EABenefit].[EA20AMT] = @EA20AMT,
    [dbo].[EABenefit].[EA21AMT] = @EA21AMT, 
    [dbo].[EABenefit].[EA22AMT] = @EA22AMT, [dbo].[EABenefit].[EA23AMT] = @EA23AMT, 
    [dbo].[EABenefit].[EA24AMT] = @EA24AMT, [dbo].[EABenefit].[CAR_ISSUE_DATE] = @CAR_ISSUE_DATE, [dbo].[EABenefit].[CAR_YEAR] = @CAR_YEAR, [dbo].[EABenefit].[CAR_TYPE] = @CAR_TYPE, [dbo].[EABenefit].[CAR_MODEL] = @CAR_MODEL, [dbo].[EABenefit].[ADDRESS] = @ADDRESS, [dbo].[EABenefit].[PERIHAL_PEMBAYARAN] = @PERIHAL_PEMBAYARAN, [dbo].[EABenefit].[EA25AMT] = @EA25AMT, 
    [dbo].[EABenefit].[EA22EPFAMT] = @EA22EPFAMT, [dbo].[EABenefit].[EA22TAXAMT] = @EA22TAXAMT, [dbo].[EABenefit].[EA23EPFAMT] = @EA23EPFAMT, [dbo].[EABenefit].[EA23TAXAMT] = @EA23TAXAMT, 
    [dbo].[EABenefit].[EAPCBAMT] = @EAPCBAMT, [dbo].[EABenefit].[EACP38AMT] = @EACP38AMT, [dbo].[EABenefit].[EAZAKATAMT] = @EAZAKATAMT, [dbo].[EABenefit].[EACPFAMT] = @EACPFAMT, 
    [dbo].[EABenefit].[EASOCSOAMT] = @EASOCSOAMT, [dbo].[EABenefit].[EA26AMT] = @EA26AMT, [dbo].[EABenefit].[EA27AMT] = @EA27AMT, [dbo].[EABenefit].[GANJARAN_DARI] = @GANJARAN_DARI, 
    [dbo].[EABenefit].[GANJARAN_HINGGA] = @GANJARAN_HINGGA, [dbo].[EABenefit].[TP1_A] = @TP1_A, [dbo].[EABenefit].[TP1_B] = @TP1_B, [dbo].[EABenefit].[CHILD_RELIEF] = @CHILD_RELIEF, 
    [dbo].[EABenefit].[PENDAPATAN_TUNGGAKAN_1] = @PENDAPATAN_TUNGGAKAN_1, [dbo].[EABenefit].[PENDAPATAN_TUNGGAKAN_2] = @PENDAPATAN_TUNGGAKAN_2, [dbo].[EABenefit].[BENEFIT_IN_KIND] = @BENEFIT_IN_KIND 
WHERE
    [dbo].[EABenefit].[EMPCODE] = @EMPCODE AND [dbo].[EABenefit].[YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    /// <summary>
    /// Removes an employee's year from both tables in one batch. The EABenefitDetail rows go first,
    /// so no detail row remains for the key once the header is gone.
    /// </summary>
    public void EABenefit_Delete(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DELETE
    [dbo].[EABenefitDetail]
WHERE
    [dbo].[EABenefitDetail].[EMPCODE] = @EMPCODE AND [dbo].[EABenefitDetail].[YEAR] = @YEAR;

DELETE
    [dbo].[EABenefit]
WHERE
    [dbo].[EABenefit].[EMPCODE] = @EMPCODE AND [dbo].[EABenefit].[YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    public void EABenefit_Delete_In(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DELETE
    [dbo].[EABenefitDetail]
WHERE
    [dbo].[EABenefitDetail].[EMPCODE] IN (SELECT * FROM dbo.GetCycle(@EmpCodeList)) AND [dbo].[EABenefitDetail].[YEAR] = @YEAR;

DELETE
    [dbo].[EABenefit]
WHERE
    [dbo].[EABenefit].[EMPCODE] IN (SELECT * FROM dbo.GetCycle(@EmpCodeList)) AND [dbo].[EABenefit].[YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, true, param);
    }

    public DataTable EABenefitDetail_Get(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.EABenefitDetail.EMPCODE, dbo.EABenefitDetail.[YEAR], dbo.EABenefitDetail.ALLOWANCE_CODE, dbo.EABenefitDetail.ALLOWANCE_CODE_DESC, dbo.EABenefitDetail.AMOUNT
FROM
    dbo.EABenefitDetail
WHERE
    dbo.EABenefitDetail.EMPCODE = @EMPCODE AND
    dbo.EABenefitDetail.[YEAR] = @LoginYear
ORDER BY
    dbo.EABenefitDetail.ALLOWANCE_CODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Inserts one EABenefitDetail line from the five @ values.
    /// </summary>
    public void EABenefitDetail_Insert(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

INSERT INTO
    dbo.EABenefitDetail
    (EMPCODE, YEAR, ALLOWANCE_CODE, ALLOWANCE_CODE_DESC, AMOUNT)
VALUES
    (@EMPCODE, @YEAR, @ALLOWANCE_CODE, @ALLOWANCE_CODE_DESC, @AMOUNT);

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    /// <summary>
    /// Bulk-copies all rows of dt into dbo.EABenefitDetail by ordinal. dt's columns must follow the
    /// table's column order.
    /// </summary>
    public void EABenefitDetail_Insert_Batch(DbConnect dbconn, DataTable dt)
    {
      #region SQL

      using (SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)dbconn.dbConn, SqlBulkCopyOptions.Default, (SqlTransaction)dbconn.dbTrans))
      {
        DataRow[] rowArray = dt.Select();
        bulkCopy.DestinationTableName = "dbo.EABenefitDetail";

        bulkCopy.WriteToServer(rowArray);
      }
      #endregion SQL
    }

    /// <summary>
    /// Adds one detail row's AMOUNT to EA25AMT of the matching EABenefit row, creating the row when
    /// absent. Existing 100 plus 50 gives 150, a NULL EA25AMT plus 50 gives 50, and with no row an
    /// insert stores 50 with the other columns left to defaults. Because this adds rather than
    /// sets, repeating the call for the same detail doubles its share.
    /// </summary>
    public void EABenefitDetail_Update_EABenefitEA25AMT(DbConnect dbconn, DataRow dr)
    {
      #region SQL

      string sql = "";
      Dictionary<string, object> prms = new Dictionary<string, object>();
      prms.Add("YEAR", dr["YEAR"].ToString());
      prms.Add("EMPNO", dr["EMPCODE"].ToString());
      // AMOUNT is parsed from its string form with the current culture. A DBNull AMOUNT becomes an
      // empty string and throws FormatException.
      prms.Add("newAmt", decimal.Parse(dr["AMOUNT"].ToString()));

      sql = @"SET NOCOUNT ON;

 IF EXISTS (SELECT 1 FROM dbo.EABenefit WHERE EMPCODE = @EMPNO AND [YEAR] = @YEAR)
 BEGIN
     UPDATE dbo.EABenefit
     SET EA25AMT = ISNULL(EA25AMT,0) + @newAmt
     WHERE EMPCODE = @EMPNO
     AND [YEAR] = @YEAR
 END
 ELSE
 BEGIN
     INSERT INTO dbo.EABenefit (EMPCODE,YEAR, EA25AMT)
     VALUES(@EMPNO,@YEAR,@newAmt)
 END

 SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, true, prms);
    }

    public void EABenefitDetail_Delete(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DELETE
    dbo.EABenefitDetail
WHERE
    EMPCODE = @EMPCODE AND [YEAR] = @YEAR;

SET NOCOUNT OFF;";
      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    public void EABenefitDetail_Delete_In(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DELETE
    dbo.EABenefitDetail
WHERE
    EMPCODE IN (SELECT * FROM dbo.GetCycle(@EmpCodeList)) AND [YEAR] = @YEAR;

SET NOCOUNT OFF;";

      string sql2 = @"SET NOCOUNT ON;

 IF EXISTS(SELECT 1 FROM dbo.EABenefit WHERE EMPCODE IN (SELECT * FROM dbo.GetCycle(@EmpCodeList)) AND [YEAR] = @YEAR)
 BEGIN
    UPDATE dbo.EABenefit
    SET EA25AMT = NULL
    WHERE EMPCODE IN (SELECT * FROM dbo.GetCycle(@EmpCodeList))
    AND [YEAR] = @YEAR
 END

 SET NOCOUNT OFF;";
      #endregion SQL

      // The two batches run as separate calls, so the detail delete is issued before the EA25AMT
      // reset. The IF EXISTS guard only skips an UPDATE that would match no rows anyway.
      dbconn.ExecuteNonQuery(sql, true, param);
      dbconn.ExecuteNonQuery(sql2, true, param);
    }

    public DataTable GetForBenefitInKindChecking(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    Companies.CompanyName [COMPANY_NAME],
    RTRIM((SELECT TOP 1 ISNULL(EMPSERV.OCCUPATION, '') FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD LIKE @Year + '%' ORDER by EMPSERV.PERIOD DESC )) AS DEPARTMENT_CODE, 
    dbo.EABenefit.[YEAR],
    ISNULL(dbo.EABenefit.EA01AMT,0) AS EA01AMT,
    ISNULL(dbo.EABenefit.EA02AMT,0) AS EA02AMT,
    ISNULL(dbo.EABenefit.EA03AMT,0) AS EA03AMT,
    ISNULL(dbo.EABenefit.EA04AMT,0) AS EA04AMT,
    ISNULL(dbo.EABenefit.EA05AMT,0) AS EA05AMT,
    ISNULL(dbo.EABenefit.EA06AMT,0) AS EA06AMT,
    ISNULL(dbo.EABenefit.EA07AMT,0) AS EA07AMT,
    ISNULL(dbo.EABenefit.EA08AMT,0) AS EA08AMT,
    ISNULL(dbo.EABenefit.EA09AMT,0) AS EA09AMT,
    ISNULL(dbo.EABenefit.EA10AMT,0) AS EA10AMT,
    ISNULL(dbo.EABenefit.EA11AMT,0) AS EA11AMT,
    ISNULL(dbo.EABenefit.EA12AMT,0) AS EA12AMT,
    ISNULL(dbo.EABenefit.EA14AMT,0) AS EA14AMT,
    ISNULL(dbo.EABenefit.EA15AMT,0) AS EA15AMT,
    ISNULL(dbo.EABenefit.EA16AMT,0) AS EA16AMT,
    ISNULL(dbo.EABenefit.EA17AMT,0) AS EA17AMT,
    ISNULL(dbo.EABenefit.EA18AMT,0) AS EA18AMT,
    ISNULL(dbo.EABenefit.EA19AMT,0) AS EA19AMT,
    ISNULL(dbo.EABenefit.EA20AMT,0) AS EA20AMT,
    ISNULL(dbo.EABenefit.EA21AMT,0) AS EA21AMT,
    ISNULL(dbo.EABenefit.EAPCBAMT,0) AS EAPCBAMT,
    ISNULL(dbo.EABenefit.EACP38AMT,0) AS EACP38AMT,
    ISNULL(dbo.EABenefit.EAZAKATAMT,0) AS EAZAKATAMT,
    ISNULL(dbo.EABenefit.EACPFAMT,0) AS EACPFAMT,
    ISNULL(dbo.EABenefit.EA25AMT,0) AS EA25AMT,
    ISNULL(dbo.EABenefit.EA22AMT,0) AS EA22AMT,
    ISNULL(dbo.EABenefit.EA23AMT,0) AS EA23AMT,
    ISNULL(dbo.EABenefit.EA22EPFAMT,0) AS EA22EPFAMT,
    ISNULL(dbo.EABenefit.EA23EPFAMT,0) AS EA23EPFAMT,
    ISNULL(dbo.EABenefit.EA22TAXAMT,0) AS EA22TAXAMT,
    ISNULL(dbo.EABenefit.EA23TAXAMT,0) AS EA23TAXAMT,
   ISNULL(dbo.EABenefit.EASOCSOAMT,0) AS EASOCSOAMT,
    ISNULL(dbo.EABenefit.EA26AMT,0) AS EA26AMT,
    ISNULL(dbo.EABenefit.EA27AMT,0) AS EA27AMT,
    RTRIM(dbo.EABenefit.PERIHAL_PEMBAYARAN) AS PERIHAL_PEMBAYARAN,
    RTRIM(dbo.EABenefit.[ADDRESS]) AS [ADDRESS],
    RTRIM(dbo.EABenefit.PENDAPATAN_TUNGGAKAN_1) AS PENDAPATAN_TUNGGAKAN_1,
    RTRIM(dbo.EABenefit.PENDAPATAN_TUNGGAKAN_2) AS PENDAPATAN_TUNGGAKAN_2,
    RTRIM(dbo.EABenefit.BENEFIT_IN_KIND) AS BENEFIT_IN_KIND,
    FORMAT(dbo.EABenefit.GANJARAN_DARI, 'yyyy-MM-dd') AS [GANJARAN_DARI],
    FORMAT(dbo.EABenefit.GANJARAN_HINGGA, 'yyyy-MM-dd') AS [GANJARAN_HINGGA],
    ISNULL(dbo.EABenefit.TP1_A,0) AS TP1_A,
    ISNULL(dbo.EABenefit.TP1_B,0) AS TP1_B,
    ISNULL(dbo.EABenefit.CHILD_RELIEF,0) AS CHILD_RELIEF 
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EABenefit ON dbo.EMPLOYEE.EMP_NO = dbo.EABenefit.EMPCODE
    INNER JOIN dbo.COMPANIES ON dbo.EMPLOYEE.COMPANY_CODE = dbo.COMPANIES.CompanyCode
WHERE
    dbo.EABenefit.[YEAR] = @YEAR
    " + param["Query"].ToString() + @";

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetForBenefitInKindDetails(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = string.Empty;

      sql = @"SET NOCOUNT ON;

 SELECT 
 EMPCODE,
 EMP_NAME,
 Companies.CompanyName [COMPANY_NAME],
 EABenefitDetail.[YEAR],
 DEPARTMENT_CODE [DEPARTMENT],
 ALLOWANCE_CODE,
 ALLOWNCE.[DESC] [ALLOWANCE_CODE_DESC],
 EABenefitDetail.AMOUNT
 FROM dbo.EABenefitDetail
 INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EMPCODE
 INNER JOIN dbo.Companies ON Companies.CompanyCode = EMPLOYEE.COMPANY_CODE
 INNER JOIN dbo.ALLOWNCE ON ALLOWNCE.ALLOW_CODE = EABenefitDetail.ALLOWANCE_CODE AND ALLOWNCE.YEAR = @YEAR
 WHERE
 EABenefitDetail.[YEAR] = @YEAR
 " + param["Query"].ToString() + @"
 ORDER BY
 EMPCODE, ALLOWANCE_CODE;

 SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTransactionForSlipJawapan(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string userSQL = "    (dbo.P_HTRX.PAYCODE = @PAYCODE1 OR dbo.P_HTRX.PAYCODE = @PAYCODE2 OR ALLOWNCE.IS_TAX = 99) AND\n";
      // For PAYCODE1 "CP38" the IS_TAX 99 alternative is dropped, so only the two named paycodes
      // count. For any other PAYCODE1, allowances with IS_TAX 99 are also included.
      if (param["PAYCODE1"].ToString() == "CP38")
      {
        userSQL = "    (dbo.P_HTRX.PAYCODE = @PAYCODE1 OR dbo.P_HTRX.PAYCODE = @PAYCODE2) AND\n";
      }

      // The pasted userSQL fragment ends in AND and a newline, so it joins directly to the AMT_EE
      // <> 0 test that follows. Any replacement fragment must keep that shape.
      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(dbo.P_HTRX.PERIOD) AS PERIOD,
    RTRIM(dbo.P_HTRX.COMPANY) AS COMPANY,
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS SUM_OF_AMOUNT
FROM
    dbo.P_HTRX
INNER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOW_CODE AND [YEAR] = @YEAR
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND 
 (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND 
    dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
" + userSQL + @"    dbo.P_HTRX.AMT_EE <> 0
GROUP BY
    dbo.P_HTRX.EMPCODE,
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.COMPANY
ORDER BY
    dbo.P_HTRX.EMPCODE,
    dbo.P_HTRX.PERIOD,

    dbo.P_HTRX.COMPANY;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetSLIPJWP(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.SLIPJWP
WHERE
    dbo.SLIPJWP.[YEAR] = @YEAR AND
    dbo.SLIPJWP.COMPANY_CODE = @COMPANY_CODE
ORDER BY
    dbo.SLIPJWP.DIGIT_M;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetSLIPJWPByCompanyIn(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
 [YEAR],DIGIT_M,[MONTH],AMOUNT_REMIT,NO_RESIT,convert(varchar, DATE_RESIT, 103) DATE_RESIT,RESERVE,AMOUNT_REMIT_2,NO_RESIT_2,convert(varchar, DATE_RESIT_2, 103) DATE_RESIT_2,NO_RESIT_3,convert(varchar, DATE_RESIT_3, 103) DATE_RESIT_3,COMPANY_CODE 
FROM
    dbo.SLIPJWP
WHERE
    dbo.SLIPJWP.[YEAR] = @YEAR AND
    dbo.SLIPJWP.COMPANY_CODE IN ('" + param["CompanyIn"].ToString() + @"') 
ORDER BY
    dbo.SLIPJWP.DIGIT_M;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Inserts one SLIPJWP row with year, month, three receipt numbers and dates, and company.
    /// AMOUNT_REMIT, AMOUNT_REMIT_2 and RESERVE are not set here and take their column defaults or
    /// NULL.
    /// </summary>
    public void SaveSLIPJWP(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

INSERT INTO
    dbo.SLIPJWP
    (
        dbo.SLIPJWP.YEAR, dbo.SLIPJWP.DIGIT_M, dbo.SLIPJWP.MONTH,
        dbo.SLIPJWP.NO_RESIT, dbo.SLIPJWP.DATE_RESIT, dbo.SLIPJWP.NO_RESIT_2, dbo.SLIPJWP.DATE_RESIT_2, dbo.SLIPJWP.NO_RESIT_3, dbo.SLIPJWP.DATE_RESIT_3,
        dbo.SLIPJWP.COMPANY_CODE
    )
VALUES
    (
        @YEAR, @DIGIT_M, @MONTH,
        @NO_RESIT, @DATE_RESIT, @NO_RESIT_2, @DATE_RESIT_2, @NO_RESIT_3, @DATE_RESIT_3,
        @COMPANY_CODE
    );

SET NOCOUNT OFF;";

      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    /// <summary>
    /// Deletes every SLIPJWP row of one company and year at once, whatever its DIGIT_M.
    /// </summary>
    public void DeleteSLIPJWP(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DELETE dbo.SLIPJWP WHERE [YEAR] = @YEAR AND COMPANY_CODE = @COMPANY_CODE;

SET NOCOUNT OFF;";

      #endregion SQL

      dbconn.ExecuteNonQuery(sql, false, param);
    }

    public DataTable GetEmpForEForm(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // TERMINATION_DATE uses the same year rule as GetEmp, tested against @YEAR.
      // LAST_PAYMENT_DATE is returned only when it falls in @YEAR, otherwise NULL. DISTINCT
      // removes the repeats that several EMPSERV rows per employee would create.
      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT
    dbo.EMPLOYEE.PAY_GROUP, dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME, dbo.EMPLOYEE.HIRED_DATE,
    CASE 
      WHEN YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = @YEAR THEN dbo.EMPLOYEE.TERMINATION_DATE
      WHEN YEAR(dbo.EMPLOYEE.TERMINATION_DATE) != @YEAR AND YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE) = @YEAR THEN dbo.EMPLOYEE.TERMINATION_DATE ELSE NULL
    END AS TERMINATION_DATE,     CASE 
      WHEN YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)= @YEAR THEN dbo.EMPLOYEE.LAST_PAYMENT_DATE ELSE NULL
    END AS LAST_PAYMENT_DATE    --, dbo.EMPSERV.EMP_STATUS
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.EMPSERV.PERIOD >= @Period1 AND dbo.EMPSERV.PERIOD <= @Period2 AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
    (dbo.EMPLOYEE.TERMINATION_DATE IS NULL OR dbo.EMPLOYEE.TERMINATION_DATE >= @NextYear) AND
    dbo.EMPLOYEE.HIRED_DATE < @NextYear
    " + param["Query"].ToString() + @"
ORDER BY
    dbo.EMPLOYEE.EMP_NAME;
SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetNewHiredEmpForEForm(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
   RTRIM((SELECT TOP 1 ISNULL(EMPSERV.DEPARTMENT, '') FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period2 )) AS DEPARTMENT_CODE, 
    dbo.EMPLOYEE.HIRED_DATE
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.EMPSERV.PERIOD >= @Period1 AND dbo.EMPSERV.PERIOD <= @Period2 AND 
    dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.EMPLOYEE.HIRED_DATE BETWEEN @HiredDate1 AND @HiredDate2
    " + param["Query"].ToString() + @"

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTerminatedEmpForEForm(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT 
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
   RTRIM((SELECT TOP 1 ISNULL(EMPSERV.DEPARTMENT, '') FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period2 )) AS DEPARTMENT_CODE, 
   dbo.EMPLOYEE.REASON_TERMINATE_CODE,
    dbo.EMPLOYEE.TERMINATION_DATE
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.EMPSERV.PERIOD >= @Period1 AND dbo.EMPSERV.PERIOD <= @Period2 AND 
    dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.EMPLOYEE.TERMINATION_DATE BETWEEN @TerminationDate1 AND @TerminationDate2 AND
    dbo.EMPLOYEE.HIRED_DATE <= @HiredDate
    " + param["Query"].ToString() + @"

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Applies the same filters as GetTerminatedEmpForEForm, keeping only employees whose
    /// REASON_TERMINATE_CODE is exactly 'LEFT-MY'.
    /// </summary>
    public DataTable GetTerminatedEmpLeaveMYForEForm(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT 
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
   RTRIM((SELECT TOP 1 ISNULL(EMPSERV.DEPARTMENT, '') FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period2 )) AS DEPARTMENT_CODE, 
   dbo.EMPLOYEE.REASON_TERMINATE_CODE,
    dbo.EMPLOYEE.TERMINATION_DATE
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.EMPSERV.PERIOD >= @Period1 AND dbo.EMPSERV.PERIOD <= @Period2 AND 
    dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.EMPLOYEE.TERMINATION_DATE BETWEEN @TerminationDate1 AND @TerminationDate2 AND
    dbo.EMPLOYEE.HIRED_DATE <= @HiredDate AND
    dbo.EMPLOYEE.REASON_TERMINATE_CODE = 'LEFT-MY'
    " + param["Query"].ToString() + @"

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxForEForm(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.P_HTRX.PERIOD,
    ISNULL(ABS(SUM(ROUND(CONVERT(decimal(10,2),dbo.P_HTRX.AMT_EE),2))), 0) AS SUM_TAX_AMT
FROM
    dbo.EMPLOYEE
    --INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    (dbo.P_HTRX.PAYCODE IN ('PCB', 'CP39') OR dbo.ALLOWNCE.IS_TAX = 99) AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND
   dbo.ALLOWNCE.[YEAR] = @LoginYear
  " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.P_HTRX.PERIOD;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns the same tax total per employee over the whole range instead of per period, without
    /// the decimal(10,2) conversion. HAVING drops employees whose amounts net to zero, so 100 and
    /// -100 give no row.
    /// </summary>
    public DataTable GetTaxForEFormA2(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    ISNULL(ABS(SUM(dbo.P_HTRX.AMT_EE)), 0) AS SUM_TAX_AMT
FROM
    dbo.EMPLOYEE
    --INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    --dbo.EMPSERV.PERIOD = @LoginPeriod AND
    (dbo.P_HTRX.PAYCODE IN ('PCB', 'CP39') OR dbo.ALLOWNCE.IS_TAX = 99) AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.ALLOWNCE.[YEAR] = @LoginYear
   " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME
HAVING
    SUM(dbo.P_HTRX.AMT_EE) <> 0;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetEmpForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // #TEMP0 keeps each employee's EMPLOYMT row with the latest EFFECTIVE_DATE, expiry formatted
      // 'dd-MM-yyyy'. RESIGN_DATE is TERMINATION_DATE as 'dd-MM-yyyy', or '' when NULL.
      // RETIRED_AGE_DATE is filled only when there is no termination. The second half excludes
      // anyone already in #TEMP1, so no employee appears in both halves. COLLATE database_default
      // gives the tempdb columns the current database's collation, so comparisons and the UNION
      // ALL do not hit collation conflicts. Both temp tables are dropped at the end of the batch.
      string sql = @"SET NOCOUNT ON;

CREATE TABLE #TEMP0
 (
     EMP_NO VARCHAR(12) COLLATE database_default,
     TENURE_EXPIRY_DATE VARCHAR(10) COLLATE database_default
 )

INSERT INTO #TEMP0
 SELECT DISTINCT RTRIM(EMT1.EMP_NO) AS EMP_NO, RTRIM(FORMAT(EMT1.EXPIRY_DATE, 'dd-MM-yyyy')) AS TENURE_EXPIRY_DATE
 FROM dbo.EMPLOYMT EMT1
 WHERE EMT1.EFFECTIVE_DATE = (SELECT MAX(EFFECTIVE_DATE) FROM dbo.EMPLOYMT WHERE EMPLOYMT.EMP_NO = EMT1.EMP_NO)

CREATE TABLE #TEMP1
 (
     EMP_NO VARCHAR(12) COLLATE database_default,
     EMP_NAME VARCHAR(60) COLLATE database_default,
     INCOME_TAX_AC_NO VARCHAR(18) COLLATE database_default,
     NEW_IC VARCHAR(18) COLLATE database_default,
     OLD_IC VARCHAR(18) COLLATE database_default,
     PASSPORT_NO VARCHAR(20) COLLATE database_default,
     IS_EA_OLD VARCHAR(1) COLLATE database_default,
     IS_CP8D_TAX_ER VARCHAR(1) COLLATE database_default,
     EMPLOYEE_STATUS VARCHAR(1) COLLATE database_default,
     RESIGN_DATE VARCHAR(10) COLLATE database_default,
     RETIRED_AGE_DATE VARCHAR(10) COLLATE database_default,
     TENURE_EXPIRY_DATE VARCHAR(10) COLLATE database_default,
     EmployeeTaxCategory VARCHAR(1) COLLATE database_default
 )

INSERT INTO #TEMP1
 SELECT DISTINCT RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
 dbo.EMPLOYEE.EMP_NAME,
 RTRIM(dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO) AS INCOME_TAX_AC_NO,
 RTRIM(dbo.EMPLOYEE.NEW_IC) AS NEW_IC,
 RTRIM(dbo.EMPLOYEE.OLD_IC) AS OLD_IC,
 RTRIM(dbo.EMPLOYEE.PASSPORT_NO) AS PASSPORT_NO,
 RTRIM(dbo.EMP_PAYITEM_MY.IS_EA_OLD) AS IS_EA_OLD,
 RTRIM(dbo.EMP_PAYITEM_MY.IS_CP8D_TAX_ER) AS IS_CP8D_TAX_ER,
 RTRIM(dbo.EMP_PAYITEM_MY.EMPLOYEE_STATUS) AS EMPLOYEE_STATUS,
 CASE 
     WHEN TERMINATION_DATE IS NULL THEN ''
     ELSE RTRIM(FORMAT(dbo.EMPLOYEE.TERMINATION_DATE, 'dd-MM-yyyy')) 
 END AS RESIGN_DATE,
 CASE 
     WHEN TERMINATION_DATE IS NULL THEN RTRIM(FORMAT(RETIRE_AGE_DATE, 'dd-MM-yyyy'))
     ELSE ''
 END AS RETIRED_AGE_DATE,
 CASE 
     WHEN T0.TENURE_EXPIRY_DATE IS NULL THEN ''
     ELSE T0.TENURE_EXPIRY_DATE
 END AS TENURE_EXPIRY_DATE,
 CASE
     WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '1' THEN '1'
     WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '2' THEN '2'
     WHEN(dbo.EMP_PAYITEM_MY.TAX_STATUS = '3' OR  dbo.EMP_PAYITEM_MY.TAX_STATUS = '4') THEN '3'
 END AS EmployeeTaxCategory
 FROM dbo.EMPLOYEE
 INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
 INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
 INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
 LEFT JOIN #TEMP0 T0 ON T0.EMP_NO = EMPLOYEE.EMP_NO
 WHERE
 dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
 dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
 dbo.P_HTRX.TRIAL_RUN = 'F' AND 
 dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')
 " + param["Query"].ToString() + @"
 ORDER BY
     dbo.EMPLOYEE.EMP_NAME

SELECT EMP_NO COLLATE database_default [EMP_NO],
 EMP_NAME COLLATE database_default [EMP_NAME],
 INCOME_TAX_AC_NO COLLATE database_default [INCOME_TAX_AC_NO],
 NEW_IC COLLATE database_default [NEW_IC],
 OLD_IC COLLATE database_default [OLD_IC],
 PASSPORT_NO COLLATE database_default [PASSPORT_NO],
 IS_EA_OLD COLLATE database_default [IS_EA_OLD],
 IS_CP8D_TAX_ER COLLATE database_default [IS_CP8D_TAX_ER],
 EMPLOYEE_STATUS COLLATE database_default [EMPLOYEE_STATUS],
 RESIGN_DATE COLLATE database_default [RESIGN_DATE],
 RETIRED_AGE_DATE COLLATE database_default [RETIRED_AGE_DATE],
 TENURE_EXPIRY_DATE COLLATE database_default [TENURE_EXPIRY_DATE],
 EmployeeTaxCategory COLLATE database_default [EmployeeTaxCategory]  FROM #TEMP1
 WHERE (YEAR(CONVERT(DATETIME,#TEMP1.RESIGN_DATE,103)) >= @YEAR OR #TEMP1.RESIGN_DATE = '')
 UNION ALL
 SELECT * FROM (
     SELECT DISTINCT RTRIM(dbo.EMPLOYEE.EMP_NO) COLLATE database_default [EMP_NO],
     dbo.EMPLOYEE.EMP_NAME COLLATE database_default [EMP_NAME],
     RTRIM(dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO) COLLATE database_default [INCOME_TAX_AC_NO],
     RTRIM(dbo.EMPLOYEE.NEW_IC) COLLATE database_default [NEW_IC],
     RTRIM(dbo.EMPLOYEE.OLD_IC) COLLATE database_default [OLD_IC],
     RTRIM(dbo.EMPLOYEE.PASSPORT_NO) COLLATE database_default [PASSPORT_NO],
     RTRIM(dbo.EMP_PAYITEM_MY.IS_EA_OLD) COLLATE database_default [IS_EA_OLD],
     RTRIM(dbo.EMP_PAYITEM_MY.IS_CP8D_TAX_ER) COLLATE database_default [IS_CP8D_TAX_ER],
     RTRIM(dbo.EMP_PAYITEM_MY.EMPLOYEE_STATUS) COLLATE database_default [EMPLOYEE_STATUS],
     CASE 
         WHEN TERMINATION_DATE IS NULL THEN ''
         ELSE RTRIM(FORMAT(dbo.EMPLOYEE.TERMINATION_DATE, 'dd-MM-yyyy')) 
     END AS RESIGN_DATE,
     CASE 
         WHEN TERMINATION_DATE IS NULL THEN RTRIM(FORMAT(RETIRE_AGE_DATE, 'dd-MM-yyyy'))
         ELSE ''
     END AS RETIRED_AGE_DATE,
     CASE 
         WHEN T0.TENURE_EXPIRY_DATE IS NULL THEN ''
         ELSE T0.TENURE_EXPIRY_DATE
     END AS TENURE_EXPIRY_DATE,
     CASE
         WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '1' THEN '1'
         WHEN dbo.EMP_PAYITEM_MY.TAX_STATUS = '2' THEN '2'
         WHEN(dbo.EMP_PAYITEM_MY.TAX_STATUS = '3' OR  dbo.EMP_PAYITEM_MY.TAX_STATUS = '4') THEN '3'
     END AS EmployeeTaxCategory
     FROM dbo.EMPLOYEE
     INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
     INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
     LEFT JOIN #TEMP0 T0 ON T0.EMP_NO = EMPLOYEE.EMP_NO
     WHERE
     dbo.EMPSERV.PERIOD BETWEEN @Period1 AND @Period2 AND
     EMPSERV.EMP_NO NOT IN (SELECT #TEMP1.EMP_NO COLLATE database_default [EMP_NO] FROM #TEMP1) AND
     dbo.EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND
     dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')
     " + param["Query"].ToString() + @"
 ) [TBL2] WHERE (YEAR(CONVERT(DATETIME,TBL2.RESIGN_DATE,103)) >= @YEAR OR TBL2.RESIGN_DATE = '')
 ORDER BY
     EMP_NAME

DROP TABLE #TEMP0

DROP TABLE #TEMP1

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns per employee and period the non-trial total of 'BASIC' and 'TOTAL_NPL' transactions
    /// together, so the two paycodes are added into one SUM_AMT_BASIC_NPL.
    /// </summary>
    public DataTable GetBasicNPLForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    PERIOD,
    SUM(dbo.P_HTRX.AMT_EE) SUM_AMT_BASIC_NPL
FROM
    dbo.P_HTRX
INNER JOIN dbo.EMPLOYEE EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
 dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PAYCODE IN ('BASIC', 'TOTAL_NPL')
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE, PERIOD;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns per employee, period and IS_TAX the OT totals from PPARA_OT's 'DEFAULT' profile,
    /// matched on OT_DESC only. Unlike GetOT, there is no [NO] to OTTYPE match. taxType picks which
    /// IS_TAX values count.
    /// </summary>
    public DataTable GetOTForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param, string taxType)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    PERIOD,PPARA_OT.IS_TAX,
    SUM(dbo.P_HTRX.AMT_EE) SUM_OT_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_OT ON dbo.P_HTRX.PAYCODE = dbo.PPARA_OT.OT_DESC
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    PPARA_OT.PROFILECODE = 'DEFAULT' AND 
";
      // The comparison is exact and case-sensitive. Only "TAX" selects IS_TAX 1 through 21, and
      // any other string, including "tax" or null, selects IS_TAX 25.
      if (taxType == "TAX")
      {
        sql = sql + @"    dbo.PPARA_OT.IS_TAX BETWEEN 1 AND 21
";
      }
      else
      {
        sql = sql + @"    dbo.PPARA_OT.IS_TAX = 25
";
      }

      // Query is appended after the IS_TAX line, which ends the WHERE clause. A non-empty Query
      // must therefore begin with AND, and must close before the GROUP BY added next.
      sql = sql + " " + param["Query"].ToString() + @"
";
      sql = sql + @"GROUP BY
    dbo.P_HTRX.EMPCODE,PERIOD,PPARA_OT.IS_TAX;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Does the same as GetOTForFormEReferenceReport for shift pay: PPARA_SF 'DEFAULT' profile
    /// matched on SHIFT_DESC, TRANSTYPE 'SHIFT', with the same "TAX" versus other IS_TAX choice.
    /// </summary>
    public DataTable GetShiftForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param, string taxType)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    PERIOD,PPARA_SF.IS_TAX,
    SUM(dbo.P_HTRX.AMT_EE) SUM_SHIFT_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_SF ON dbo.P_HTRX.PAYCODE = dbo.PPARA_SF.SHIFT_DESC
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND 
    dbo.P_HTRX.TRANSTYPE = 'SHIFT' AND 
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    AND PPARA_SF.PROFILECODE = 'DEFAULT' AND  
";
      if (taxType == "TAX")
      {
        sql = sql + "    dbo.PPARA_SF.IS_TAX BETWEEN 1 AND 21\n";
      }
      else
      {
        sql = sql + "    dbo.PPARA_SF.IS_TAX = 25\n";
      }

      sql = sql + " " + param["Query"].ToString() + @"
";
      sql = sql + @"GROUP BY
    dbo.P_HTRX.EMPCODE,PERIOD,PPARA_SF.IS_TAX;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Does the same for rest-day pay through PPARA_RD matched on RD_DESC. There is no TRANSTYPE
    /// test.
    /// </summary>
    public DataTable GetRestDayForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param, string taxType)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    PERIOD,PPARA_RD.IS_TAX,
    SUM(dbo.P_HTRX.AMT_EE) SUM_RESTDAY_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.PPARA_RD ON dbo.P_HTRX.PAYCODE = dbo.PPARA_RD.RD_DESC
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
     AND PPARA_RD.PROFILECODE = 'DEFAULT' AND 
";
      if (taxType == "TAX")
      {
        sql = sql + @"    dbo.PPARA_RD.IS_TAX BETWEEN 1 AND 21
";
      }
      else
      {
        sql = sql + @"    dbo.PPARA_RD.IS_TAX = 25
";
      }

      sql = sql + " " + param["Query"].ToString() + @"
";
      sql = sql + @"GROUP BY
    dbo.P_HTRX.EMPCODE,PERIOD,PPARA_RD.IS_TAX;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetAllowanceForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param, string taxType)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    PERIOD,ALLOWNCE.IS_TAX,
    SUM(dbo.P_HTRX.AMT_EE) SUM_ALLOWANCE_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND 
    dbo.P_HTRX.TRANSTYPE = 'ALLOW' AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
";
      // For "TAX" the range is wider than for OT, shift and rest day: IS_TAX 1 through 27 or 2223.
      // Any other taxType selects IS_TAX 25, with the same case-sensitive match.
      if (taxType == "TAX")
      {
        sql = sql + @"  (dbo.ALLOWNCE.IS_TAX BETWEEN 1 AND 27 OR dbo.ALLOWNCE.IS_TAX = '2223') AND
";
      }
      else
      {
        sql = sql + @"  dbo.ALLOWNCE.IS_TAX = 25 AND
";
      }

      sql = sql + @"  dbo.P_HTRX.TRIAL_RUN = 'F' AND
";
      sql = sql + @"  dbo.ALLOWNCE.[YEAR] = @LoginYear
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE,PERIOD,ALLOWNCE.IS_TAX;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetIncomeTaxCP38ForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.P_HTRX.PERIOD,
    ISNULL(ABS(SUM(dbo.P_HTRX.AMT_EE)), 0) AS SUM_TAX_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.EMPSERV.PERIOD = @LoginPeriod AND
    dbo.P_HTRX.PAYCODE = 'CP38' AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.P_HTRX.PERIOD;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetZakatForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    SUM(dbo.P_HTRX.AMT_EE) SUM_ZAKAT_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    ( dbo.P_HTRX.PAYCODE = 'ZAKAT' OR dbo.ALLOWNCE.IS_ZAKAT = 'T' ) AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
 
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE;
SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetEABenefitForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.EABenefit.EMPCODE) AS EMPCODE,
    SUM(dbo.EABenefit.EA01AMT + dbo.EABenefit.EA02AMT + dbo.EABenefit.EA03AMT + dbo.EABenefit.EA04AMT + dbo.EABenefit.EA05AMT + 
    dbo.EABenefit.EA06AMT + dbo.EABenefit.EA07AMT + dbo.EABenefit.EA08AMT + dbo.EABenefit.EA09AMT + dbo.EABenefit.EA10AMT + 
    dbo.EABenefit.EA11AMT + dbo.EABenefit.EA12AMT + dbo.EABenefit.EA13AMT + dbo.EABenefit.EA14AMT + dbo.EABenefit.EA15AMT + 
    dbo.EABenefit.EA16AMT + dbo.EABenefit.EA17AMT + dbo.EABenefit.EA18AMT + dbo.EABenefit.EA19AMT + dbo.EABenefit.EA20AMT + 
    dbo.EABenefit.EA21AMT) SUM_EABenefit_AMT
FROM
    dbo.EABenefit
WHERE
    dbo.EABenefit.[YEAR] = @LoginYear
GROUP BY
    dbo.EABenefit.EMPCODE;

SET NOCOUNT OFF;";

      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetCurTaxExemptForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
    dbo.P_HTRX.PERIOD,
    dbo.ALLOWNCE.IS_TAX,
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS TOT_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.ALLOWNCE.IS_PCB = 'T' AND
    dbo.TAXEXMP_TBL.[YEAR] = @LoginYear AND
    dbo.TAXEXMP_TBL.[STATUS] = 'A' AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.TAXEXMP_TBL.[TYPE] = 'P'
  " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.P_HTRX.PERIOD,
    dbo.ALLOWNCE.IS_TAX;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemptMaxLimitForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE,
    dbo.TAXEXMP_TBL.MAX_EXEMPTION
FROM
    dbo.TAXEXMP_TBL
WHERE
    dbo.TAXEXMP_TBL.[YEAR] = @LoginYear AND
    dbo.TAXEXMP_TBL.[STATUS] = 'A';

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns per employee, period and exempt code the period total capped at MAX_EXEMPTION, with
    /// the same 0-for-no-limit rule as GetTaxExemption. The cap applies to each period on its own,
    /// not to a running year total. The WHERE tests on ALLOWNCE and TAXEXMP_TBL columns reject rows
    /// where either left join found no match, so only transactions with both matches remain.
    /// </summary>
    public DataTable GetTaxExemptionByPeriod(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
   dbo.P_HTRX.PERIOD,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
   CASE WHEN TAXEXMP_TBL.MAX_EXEMPTION IS NULL OR TAXEXMP_TBL.MAX_EXEMPTION = 0 THEN 0 
   WHEN TAXEXMP_TBL.MAX_EXEMPTION >= ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) THEN ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) 
   ELSE TAXEXMP_TBL.MAX_EXEMPTION END AS TAX_EXEMPT_AMT, 
    ALLOWNCE.IS_TAX
FROM
    dbo.P_HTRX
    LEFT JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    LEFT JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period3 AND
     dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.ALLOWNCE.IS_PCB = 'T' AND
    dbo.TAXEXMP_TBL.[YEAR] = @LoginYear AND
    dbo.P_HTRX.TRIAL_RUN = 'F' AND 
    dbo.TAXEXMP_TBL.[STATUS] = 'A' AND
    dbo.TAXEXMP_TBL.[TYPE] = 'P'
GROUP BY
    dbo.P_HTRX.EMPCODE,
   dbo.P_HTRX.PERIOD,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.TAXEXMP_TBL.MAX_EXEMPTION, 
    ALLOWNCE.IS_TAX;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns for each employee and exempt code the amount per period and the running total up to
    /// that period. Period-00 opening amounts from TAXCAL_F are appended as their own rows, ordered
    /// by employee, code and period.
    /// </summary>
    public DataTable GetTaxAccumForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // ROW_NUMBER numbers each employee's periods per exempt code in period order. The self-join
      // sums every row with RN up to the current one, so amounts 100, 250 and 50 give ACCUM_AMT
      // 100, 350 and 400. The UNION ALL rows carry PERIOD @LoginYear followed by '00' and AMT
      // equal to ACCUM_AMT, and they are not folded into the first part's running totals. Query is
      // pasted after both WHERE clauses.
      string sql = @"SET NOCOUNT ON;

WITH TAXALLOW AS ( 
SELECT
    ROW_NUMBER () over (PARTITION BY EMPCODE,ALLOWNCE.TAX_EXEMPT_CODE ORDER BY PERIOD ASC) AS RN, 
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    ISNULL(RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE), '') AS TAX_EXEMPT_CODE,
    SUM(dbo.P_HTRX.AMT_EE) AMT, PERIOD
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN TAXEXMP_TBL ON ALLOWNCE.TAX_EXEMPT_CODE = TAXEXMP_TBL.TAX_EXEMPT_CODE
    INNER JOIN dbo.EMPLOYEE ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND 
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.P_HTRX.TRIAL_RUN = 'F' AND 
   dbo.ALLOWNCE.[YEAR] = @LoginYear AND
   dbo.TAXEXMP_TBL.[YEAR] = @LoginYear 
 " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE, PERIOD
    ) 
SELECT T1.EMPCODE, T1.TAX_EXEMPT_CODE, T1.AMT, SUM(T2.AMT) AS ACCUM_AMT, T1.PERIOD FROM TAXALLOW T1 
INNER JOIN TAXALLOW T2 ON T1.RN >= T2.RN AND T1.TAX_EXEMPT_CODE = T2.TAX_EXEMPT_CODE AND T1.EMPCODE = T2.EMPCODE 
GROUP BY T1.EMPCODE, T1.TAX_EXEMPT_CODE, T1.AMT,T1.PERIOD
UNION ALL
SELECT TS.EMPCODE, TS.TAX_EXEMPT_CODE, TS.TAX_EXEMPT_AMT [AMT], TS.TAX_EXEMPT_AMT [ACCUM_AMT],  @LoginYear + '00' [PERIOD] FROM (
   SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC
   FROM ( 
       SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0) 
   ) AS SourceTable
   UNPIVOT (
       TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07) 
   ) AS UNPVT
   WHERE TAX_EXEMPT_AMT <> 0 ) TS
INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TS.EMPCODE
WHERE 1=1
" + param["Query"].ToString() + @"

ORDER BY EMPCODE, TAX_EXEMPT_CODE, T1.PERIOD ASC
SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns the unpivoted period-00 TAXCAL_F amounts for all employees: one row per nonzero P02,
    /// P04, P05, P06 or P07 column. IS_TAX is fixed at '3' and HAS_PREV_REC at '1'. A row with P02
    /// = 500, P04 = 0 and P05 = 200 yields two rows.
    /// </summary>
    public DataTable GetTP3AmtForFormEReferenceReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10))
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0

SELECT * FROM @TEMP_TAXEXEMPT

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetLinkedEmployee(DbConnect dbconn, Dictionary<string, object> param)
    {
      DataTable mdt = new DataTable();

      #region SQL
      string sql = string.Empty;

      sql = @"SET NOCOUNT ON;

SELECT * FROM dbo.EMPLINK WHERE COMPANY_CODE IN ('" + param["CompanyIn"].ToString() + @"')
 AND YEAR = @LoginYear

SET NOCOUNT OFF;";

      #endregion SQL

      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetCTP1A(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMP_TAXREF_MY.EMPCODE, EMP_TAXREF_MY.PERIOD, SUM(EMP_TAXREF_MY.AMOUNT) AS AMOUNT
FROM
    EMP_TAXREF_MY
WHERE
    EMP_TAXREF_MY.[STATUS] = 'A' AND EMP_TAXREF_MY.REFUND_CODE >= 'C01' AND EMP_TAXREF_MY.REFUND_CODE <= 'C17' AND
    EMP_TAXREF_MY.PERIOD BETWEEN @Period1 AND @Period2
GROUP BY
    EMP_TAXREF_MY.EMPCODE, EMP_TAXREF_MY.PERIOD;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Totals STATUS 'A', REFUND_CODE 'D01' rows per employee and period, again without the
    /// approval test.
    /// </summary>
    public DataTable GetCTP1B(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMP_TAXREF_MY.EMPCODE, EMP_TAXREF_MY.PERIOD, SUM(EMP_TAXREF_MY.AMOUNT) AS AMOUNT
FROM
    EMP_TAXREF_MY
WHERE
    EMP_TAXREF_MY.[STATUS] = 'A' AND EMP_TAXREF_MY.REFUND_CODE = 'D01' AND
    EMP_TAXREF_MY.PERIOD BETWEEN @Period1 AND @Period2
GROUP BY
    EMP_TAXREF_MY.EMPCODE, EMP_TAXREF_MY.PERIOD;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Gives the per-period version of GetTP2_A: EMPTP2 codes 'B01' up to 'B17', excluding 'B12'
    /// and 'B17' itself.
    /// </summary>
    public DataTable GetCTP2A(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, EMPTP2.PERIOD, SUM(EMPTP2.AMOUNT) AS AMOUNT
FROM
    EMPTP2
WHERE
    (EMPTP2.CODE >= 'B01' AND EMPTP2.CODE < 'B17') AND EMPTP2.CODE != 'B12' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period2
GROUP BY
    EMPTP2.EMP_NO, EMPTP2.PERIOD;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Gives the per-period version of GetTP2_B for EMPTP2 code 'B12'.
    /// </summary>
    public DataTable GetCTP2B(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, EMPTP2.PERIOD, SUM(EMPTP2.AMOUNT) AS AMOUNT
FROM
    EMPTP2
WHERE
    EMPTP2.CODE = 'B12' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period2
GROUP BY
    EMPTP2.EMP_NO, EMPTP2.PERIOD;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Gives the per-period version of GetTP2_C for EMPTP2 code 'B17'.
    /// </summary>
    public DataTable GetCTP2C(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    EMPTP2.EMP_NO, EMPTP2.PERIOD, SUM(EMPTP2.AMOUNT) AS AMOUNT
FROM
    EMPTP2
WHERE
    EMPTP2.CODE = 'B17' AND
    EMPTP2.PERIOD BETWEEN @Period1 AND @Period2
GROUP BY
    EMPTP2.EMP_NO, EMPTP2.PERIOD;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Reads every IR8AR row with three EA amounts and two totals. TotalTax adds GROSSWAGE to
    /// EA02_AMT through EA23_AMT, except EA13_AMT, plus EA26_AMT and EA27_AMT. EA01_AMT, EA24_AMT
    /// and EA25_AMT stay out of it, though EA25_AMT is returned separately. LIFE_STYLE is EA05_AMT
    /// through EA12_AMT plus EA14_AMT through EA16_AMT. A NULL in any added column makes that total
    /// NULL.
    /// </summary>
    public DataTable GetIR8AR(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(EMPCODE) AS EMPCODE,
    dbo.IR8AR.EA17_AMT,
    dbo.IR8AR.EA26_AMT,
    dbo.IR8AR.EA25_AMT,

    dbo.IR8AR.GROSSWAGE +
    dbo.IR8AR.EA02_AMT +
    dbo.IR8AR.EA03_AMT +
    dbo.IR8AR.EA04_AMT +
    dbo.IR8AR.EA05_AMT +
    dbo.IR8AR.EA06_AMT +
    dbo.IR8AR.EA07_AMT +
    dbo.IR8AR.EA08_AMT +
    dbo.IR8AR.EA09_AMT +
    dbo.IR8AR.EA10_AMT +
    dbo.IR8AR.EA11_AMT +
    dbo.IR8AR.EA12_AMT +
    dbo.IR8AR.EA14_AMT +
    dbo.IR8AR.EA15_AMT +
    dbo.IR8AR.EA16_AMT +
    dbo.IR8AR.EA17_AMT +
    dbo.IR8AR.EA18_AMT +
    dbo.IR8AR.EA19_AMT +
    dbo.IR8AR.EA20_AMT +
    dbo.IR8AR.EA21_AMT +
    dbo.IR8AR.EA22_AMT +
    dbo.IR8AR.EA23_AMT +
    dbo.IR8AR.EA26_AMT +
    dbo.IR8AR.EA27_AMT AS TotalTax,

    dbo.IR8AR.EA05_AMT +
    dbo.IR8AR.EA06_AMT +
    dbo.IR8AR.EA07_AMT +
    dbo.IR8AR.EA08_AMT +
    dbo.IR8AR.EA09_AMT +
    dbo.IR8AR.EA10_AMT +
    dbo.IR8AR.EA11_AMT +
    dbo.IR8AR.EA12_AMT +
    dbo.IR8AR.EA14_AMT +
    dbo.IR8AR.EA15_AMT +
    dbo.IR8AR.EA16_AMT AS LIFE_STYLE
FROM
    dbo.IR8AR;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns the EMPCHILD rows of one employee for the closest recorded PERIOD at or before
    /// LoginPeriod, ordered by the table's second column. Parameter markers come from
    /// dbconn.GetParamSyntax() instead of a literal @.
    /// </summary>
    public DataTable GetAllDependentChild(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // PERIOD and LoginPeriod are read as yyyyMM: appending '01' makes a date. DATEDIFF >= 0
      // keeps periods not after LoginPeriod, and ordering by the gap puts the nearest first. With
      // periods 202101, 202107 and 202203 and LoginPeriod 202205, 202203 is chosen; with
      // LoginPeriod 202106, only 202101 qualifies. If none qualifies, the subquery is NULL and no
      // row matches.
      string sql = @"SELECT * FROM dbo.EMPCHILD
WHERE EMP_NO = " + dbconn.GetParamSyntax() + @"EMP_NO 
  AND PERIOD = (SELECT TOP 1 PERIOD FROM dbo.EMPCHILD WHERE EMP_NO = " + dbconn.GetParamSyntax() + @"EMP_NO 
  AND DATEDIFF(DAY,CAST(PERIOD + '01' AS DATE),CAST(" + dbconn.GetParamSyntax() + @"LoginPeriod + '01' AS DATE)) >= 0 ORDER BY DATEDIFF(DAY,CAST(PERIOD + '01' AS DATE),CAST(" + dbconn.GetParamSyntax() + @"LoginPeriod + '01' AS DATE))) 
ORDER BY 2";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetChildRateByPeriod(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SELECT * FROM dbo.EMPCHILDRATE WHERE [YEAR] = @LoginYear AND CODE IN ('A', 'B', 'C', 'D', 'E')ORDER BY[YEAR], CODE;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Lists tax-exempt allowance transactions per employee, period, cycle and allowance for the
    /// Section G appendix. Each row carries the exemption description and limit, the total, and
    /// TP3_AMT, the period-00 opening amount for the same exempt code, or 0 when there is none.
    /// This query has no TRIAL_RUN test.
    /// </summary>
    public DataTable GetSectionGAppendix(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // Grouping also includes P_HTRX.AMT_EE, so transactions with different amounts stay on
      // separate rows. Equal amounts merge: two rows of 50 in one period, cycle and allowance give
      // one row of 100, while 50 and 70 give two rows. Within each exempt code, rows are ordered
      // by amount descending, then period, cycle and allowance.
      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10))
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    RTRIM(dbo.TAXEXMP_TBL.[DESCRIPTION]) AS [DESCRIPTION],
    dbo.TAXEXMP_TBL.MAX_EXEMPTION,
    RTRIM(dbo.ALLOWNCE.ALLOW_CODE) AS ALLOW_CODE,
    RTRIM(dbo.ALLOWNCE.[DESC]) AS [DESC],
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS TOTAL_AMT,
    ISNULL(TS.TAX_EXEMPT_AMT,0) AS TP3_AMT
FROM
    dbo.EMPLOYEE
    --INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE AND dbo.TAXEXMP_TBL.[YEAR] = dbo.ALLOWNCE.[YEAR]
    LEFT JOIN @TEMP_TAXEXEMPT TS ON TS.EMPCODE = P_HTRX.EMPCODE AND TS.TAX_EXEMPT_CODE = ALLOWNCE.TAX_EXEMPT_CODE 
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.P_HTRX.AMT_EE,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    dbo.TAXEXMP_TBL.[DESCRIPTION],
    dbo.TAXEXMP_TBL.MAX_EXEMPTION,
    dbo.ALLOWNCE.ALLOW_CODE,
    dbo.ALLOWNCE.[DESC],
    TS.TAX_EXEMPT_AMT
ORDER BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.P_HTRX.AMT_EE DESC,
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    dbo.ALLOWNCE.ALLOW_CODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Gives the employee-level form of GetSectionGAppendix: one total per employee and exempt code
    /// across the period range, with description and limit. TP3_AMT is returned raw here, so it is
    /// NULL rather than 0 when no period-00 amount exists.
    /// </summary>
    public DataTable GetSectionGAppendixForAppendixReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10))
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0

SELECT
    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    RTRIM(dbo.TAXEXMP_TBL.[DESCRIPTION]) AS [DESCRIPTION],
    dbo.TAXEXMP_TBL.MAX_EXEMPTION,
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS TOTAL_AMT,
    TS.TAX_EXEMPT_AMT AS TP3_AMT
FROM
    dbo.EMPLOYEE
    --INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE AND dbo.TAXEXMP_TBL.[YEAR] = dbo.ALLOWNCE.[YEAR]
    LEFT JOIN @TEMP_TAXEXEMPT TS ON TS.EMPCODE = P_HTRX.EMPCODE AND TS.TAX_EXEMPT_CODE = ALLOWNCE.TAX_EXEMPT_CODE 
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    dbo.TAXEXMP_TBL.[DESCRIPTION],
    dbo.TAXEXMP_TBL.MAX_EXEMPTION,
    TS.TAX_EXEMPT_AMT
ORDER BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE
SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemptionForSectionGAppendix(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      // The CASE deducts the opening amount from the limit. With limit 6000 and opening 1000, a
      // period sum of 7000 gives 5000 and 800 gives 800. An opening of 6000 or more gives 0. With
      // no opening record both tests are unknown, so ELSE returns the full sum uncapped.
      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10))
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0

SELECT
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
 CASE 
   WHEN TS.TAX_EXEMPT_AMT >= TAXEXMP_TBL.MAX_EXEMPTION THEN 0 
   WHEN TS.TAX_EXEMPT_AMT < TAXEXMP_TBL.MAX_EXEMPTION THEN 
       CASE WHEN SUM(dbo.P_HTRX.AMT_EE) < (TAXEXMP_TBL.MAX_EXEMPTION - TS.TAX_EXEMPT_AMT) THEN SUM(dbo.P_HTRX.AMT_EE) 
       ELSE (TAXEXMP_TBL.MAX_EXEMPTION - TS.TAX_EXEMPT_AMT) END
   ELSE SUM(dbo.P_HTRX.AMT_EE)
END AS TOT_AMT, TS.HAS_PREV_REC
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE
    LEFT JOIN @TEMP_TAXEXEMPT TS ON TS.EMPCODE = P_HTRX.EMPCODE AND TS.TAX_EXEMPT_CODE = ALLOWNCE.TAX_EXEMPT_CODE
WHERE
    dbo.P_HTRX.EMPCODE = @EMPCODE AND
    dbo.P_HTRX.PERIOD = @Period3 AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.ALLOWNCE.IS_PCB = 'T' AND
    dbo.ALLOWNCE.TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE AND
    dbo.ALLOWNCE.ALLOW_CODE = @ALLOW_CODE AND
    dbo.TAXEXMP_TBL.[YEAR] = @LoginYear AND
    dbo.TAXEXMP_TBL.[STATUS] = 'A' AND
    dbo.TAXEXMP_TBL.[TYPE] = 'P'
GROUP BY
    dbo.ALLOWNCE.TAX_EXEMPT_CODE, TS.TAX_EXEMPT_AMT, TS.TAX_EXEMPT_CODE, TAXEXMP_TBL.MAX_EXEMPTION, TS.HAS_PREV_REC
ORDER BY
    dbo.ALLOWNCE.TAX_EXEMPT_CODE;

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemptionMaxLimitForSectionGAppendix(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.TAXEXMP_TBL.MAX_EXEMPTION
FROM
    dbo.TAXEXMP_TBL
WHERE
    dbo.TAXEXMP_TBL.[YEAR] = @LoginYear AND
    dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE AND
    dbo.TAXEXMP_TBL.[STATUS] = 'A';

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    /// <summary>
    /// Returns the period-00 opening amount of one employee for one exempt code, flagged IS_PRD00 =
    /// 1. The employee filter sits before the table variable is filled and the code filter after,
    /// so the result has at most one row per code value.
    /// </summary>
    public DataTable GetTaxExemptionAmtPrd00ForSectionGAppendix(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

DECLARE @TEMP_TAXEXEMPT TABLE(EMPCODE VARCHAR(25), TAX_EXEMPT_CODE VARCHAR(6), TAX_EXEMPT_AMT DECIMAL(20,2), IS_TAX varchar(10), HAS_PREV_REC varchar(10), IS_PRD00 bit)
INSERT INTO @TEMP_TAXEXEMPT
SELECT EMPCODE, TAX_EXEMPT_CODE, TAX_EXEMPT_AMT, '3' AS IS_TAX, '1' AS HAS_PREV_REC, 1 AS IS_PRD00 
FROM (
   SELECT EMPCODE, P02, P04, P05, P06, P07 FROM dbo.TAXCAL_F WHERE PERIOD = @LoginYear + '00' AND(P02 <> 0  OR P04 <> 0 OR P05 <> 0 OR P06 <> 0 OR P07 <> 0)
) AS SourceTable
UNPIVOT (
   TAX_EXEMPT_AMT FOR TAX_EXEMPT_CODE IN(P02, P04, P05, P06, P07)
) AS UNPVT
WHERE TAX_EXEMPT_AMT <> 0 AND EMPCODE = @EMPCODE
SELECT * FROM @TEMP_TAXEXEMPT WHERE TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE
SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemptionAccumAmtForSectionGAppendix(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
   SUM(dbo.P_HTRX.AMT_EE) AS TOTAL_AMT
FROM dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_HTRX.EMPCODE = @EMPCODE AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   dbo.ALLOWNCE.TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);
      return mdt;
    }

    public DataTable GetTaxExemptionFromBenefitInKindDetail(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT 
    RTRIM(dbo.EABenefitDetail.EMPCODE) AS EMPCODE,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    RTRIM(dbo.EABenefitDetail.ALLOWANCE_CODE) AS ALLOWANCE_CODE,
    RTRIM(dbo.ALLOWNCE.[DESC]) AS [DESC],
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO AS [INCOME_TAX_AC_NO],
    dbo.EABenefitDetail.AMOUNT AS TOTAL_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND PERIOD BETWEEN @Period1 AND @Period2 
    INNER JOIN dbo.EABenefitDetail ON dbo.EABenefitDetail.EMPCODE = dbo.EMPLOYEE.EMP_NO
    INNER JOIN dbo.ALLOWNCE ON dbo.EABenefitDetail.ALLOWANCE_CODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    dbo.EABenefitDetail.ALLOWANCE_CODE = dbo.ALLOWNCE.ALLOW_CODE AND
    dbo.EABenefitDetail.EMPCODE = dbo.EMPLOYEE.EMP_NO AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.EABenefitDetail.[YEAR] = @LoginYear 
   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EABenefitDetail.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.ALLOWNCE.IS_TAX,
    dbo.EABenefitDetail.ALLOWANCE_CODE,
    dbo.EABenefitDetail.AMOUNT,
    dbo.ALLOWNCE.[DESC];

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);

      return mdt;
    }

    /// <summary>
    /// Runs SQL identical to GetTaxExemptionFromBenefitInKindDetail, so a change to one query has
    /// to be made in both to keep the two results matching.
    /// </summary>
    public DataTable GetTaxExemptionFromBenefitInKindDetailAppendixReport(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT DISTINCT 
    RTRIM(dbo.EABenefitDetail.EMPCODE) AS EMPCODE,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    RTRIM(dbo.ALLOWNCE.TAX_EXEMPT_CODE) AS TAX_EXEMPT_CODE,
    dbo.ALLOWNCE.IS_TAX,
    RTRIM(dbo.EABenefitDetail.ALLOWANCE_CODE) AS ALLOWANCE_CODE,
    RTRIM(dbo.ALLOWNCE.[DESC]) AS [DESC],
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO AS [INCOME_TAX_AC_NO],
    dbo.EABenefitDetail.AMOUNT AS TOTAL_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND PERIOD BETWEEN @Period1 AND @Period2 
    INNER JOIN dbo.EABenefitDetail ON dbo.EABenefitDetail.EMPCODE = dbo.EMPLOYEE.EMP_NO
    INNER JOIN dbo.ALLOWNCE ON dbo.EABenefitDetail.ALLOWANCE_CODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    dbo.EABenefitDetail.ALLOWANCE_CODE = dbo.ALLOWNCE.ALLOW_CODE AND
    dbo.EABenefitDetail.EMPCODE = dbo.EMPLOYEE.EMP_NO AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.EABenefitDetail.[YEAR] = @LoginYear 
   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EABenefitDetail.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.ALLOWNCE.IS_TAX,
    dbo.EABenefitDetail.ALLOWANCE_CODE,
    dbo.EABenefitDetail.AMOUNT,
    dbo.ALLOWNCE.[DESC];

SET NOCOUNT OFF;";
      #endregion SQL

      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);

      return mdt;
    }

    public DataTable GetTaxExemptionFromEA25(DbConnect dbconn, Dictionary<string, object> param)
    {
      #region SQL

      string sql = @"SET NOCOUNT ON;

SELECT
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    RTRIM(dbo.P_HTRX.PAYCODE) AS PAYCODE,
    RTRIM(dbo.ALLOWNCE.[DESC]) AS [DESC],
    dbo.ALLOWNCE.IS_TAX,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO AS [INCOME_TAX_AC_NO],
    SUM(dbo.P_HTRX.AMT_EE) AS TOTAL_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    ALLOWNCE.[YEAR] = @LoginYear AND
    ALLOWNCE.IS_TAX = 25 AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    P_HTRX.AMT_EE <> 0
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    dbo.P_HTRX.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.P_HTRX.PAYCODE,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.ALLOWNCE.[DESC],
    dbo.ALLOWNCE.IS_TAX
UNION
SELECT
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    RTRIM(dbo.P_HTRX.PAYCODE) AS PAYCODE,
    RTRIM(dbo.PPARA_SF.SHIFT_DESC) AS [DESC],
    dbo.PPARA_SF.IS_TAX,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO AS [INCOME_TAX_AC_NO],
    SUM(dbo.P_HTRX.AMT_EE) AS TOTAL_AMT
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.PPARA_SF ON dbo.P_HTRX.PAYCODE = PPARA_SF.SHIFT_DESC AND PROFILECODE = 'DEFAULT'
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO
WHERE
    PPARA_SF.IS_TAX = 25 AND
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND
    P_HTRX.AMT_EE <> 0
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.CYCLE,
    dbo.P_HTRX.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.P_HTRX.PAYCODE,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.PPARA_SF.SHIFT_DESC,
    dbo.PPARA_SF.IS_TAX

SET NOCOUNT OFF;";
      #endregion SQL
      DataTable mdt = new DataTable();
      dbconn.FillTable(sql, false, ref mdt, param);

      return mdt;
    }
  }
}
