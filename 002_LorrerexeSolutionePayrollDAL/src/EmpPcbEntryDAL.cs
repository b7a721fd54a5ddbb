/*
 * Runs parameterised SQL for payroll tax calculation data. It covers monthly tax result rows in
 * TAXCAL_F, per-employee refund entries in EMP_TAXREF_MY and EmpTp2 amounts, plus lookup tables
 * for refund limits, tax brackets and exemptions. Each query method builds a fixed SQL text and
 * hands it, with the caller's dictionary, to DbConnect's FillTable, ExecuteNonQuery or
 * ExecuteScalar, so the dictionary's keys must match the @names the text uses. Some methods add
 * temporary keys to that dictionary before the call and remove them after, making the dictionary
 * shared state between calls. Several reads return one table in which a PART column marks detail
 * rows as 'TRANSACTION' and an employee row as 'HEADER', while Rewind and MoveNext keep a row
 * cursor in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// This class is used to provides method(s) to handle all SQL process that related to Table(s)
    /// in EmpPcbEntry Module.
    /// </summary>
    public class EmpPcbEntryDAL
    {
        /// <summary>
        /// Retrieving all taxcalf data with two sets of recordset(PART=TRANSACTION and PART=HEADER)
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable TaxCalF_Get(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Combines two SELECTs. The TRANSACTION branch gives active (STATUS 'A') TAXCAL_F rows
            // for @EMPCODE with PERIOD between @Period1 and @Period2, and the HEADER branch adds
            // the EMPLOYEE row with blank and '0.00' placeholders in the same column positions.
            // Money columns are cast to VARCHAR so both branches line up as strings, and any added
            // column needs a matching placeholder in the HEADER list. UNION, not UNION ALL, drops
            // rows that come out identical. Service length is DATEDIFF months divided by 12, with
            // a remainder of 11 rounding the year up and blanking the month: 59 months gives
            // SER_YEAR 5, and 63 gives SER_YEAR 5 with SER_MONTH 4.
            String SQLComm = @"
SET NOCOUNT ON;

SELECT
    'TRANSACTION' AS PART, (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, @LoginPeriod) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, @LoginPeriod) / 12) END)SER_YEAR, 
    (CASE WHEN (DATEDIFF(M, HIRED_DATE, @LoginPeriod) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, @LoginPeriod) % 12)+1 END)SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE, PERIOD, CYCLE, EMPCODE, TAX_TYPE, RTRIM(DESCRIPTION) AS DESCRIPTION, TAX_CATEGORY,
    CAST(TAX_WAGE AS VARCHAR) [TAX_WAGE], CAST(TAX_EXEMPT AS VARCHAR) [TAX_EXEMPT],
    CAST(MAX_RELIEF AS VARCHAR) [MAX_RELIEF], CAST(EPF_RELIEF AS VARCHAR) [EPF_RELIEF], CAST(TP1_RELIEF AS VARCHAR) [TP1_RELIEF], CAST(CUR_RELIEF AS VARCHAR) [CUR_RELIEF],
    CAST(F_K AS VARCHAR) [F_K], CAST(F_K1 AS VARCHAR) [F_K1], CAST(F_K2 AS VARCHAR) [F_K2], CAST(F_KT AS VARCHAR) [F_KT],
    CAST(F_N AS VARCHAR) [F_N],
    CAST(F_Y AS VARCHAR) [F_Y], CAST(F_Y1 AS VARCHAR) [F_Y1], CAST(F_Y2 AS VARCHAR) [F_Y2], CAST(F_YT AS VARCHAR) [F_YT],
    CAST(F_D AS VARCHAR) [F_D], CAST(F_S AS VARCHAR) [F_S], CAST(F_C AS VARCHAR) [F_C],
    CAST(F_ELP AS VARCHAR) [F_ELP], CAST(F_LP1 AS VARCHAR) [F_LP1],
    CAST(F_P AS VARCHAR) [F_P], CAST(F_M AS VARCHAR) [F_M], CAST(F_R AS VARCHAR) [F_R], CAST(F_B AS VARCHAR) [F_B], CAST(F_Z AS VARCHAR) [F_Z], CAST(F_X AS VARCHAR) [F_X],
    CAST(GROSS_TAX_AMT AS VARCHAR) [GROSS_TAX_AMT], CAST(CUR_ZAKAT_AMT AS VARCHAR) [CUR_ZAKAT], CAST(NETT_TAX_AMT AS VARCHAR) [NETT_TAX], CAST(TAX_YEAR_AMT AS VARCHAR) [TAX_YEAR_AMT],
    CAST(P01 AS VARCHAR) [P01], CAST(P02 AS VARCHAR) [P02], CAST(P03 AS VARCHAR) [P03], CAST(P04 AS VARCHAR) [P04], CAST(P05 AS VARCHAR) [P05], CAST(P06 AS VARCHAR) [P06], CAST(P07 AS VARCHAR) [P07],
    STATUS, MODIFIED_BY, MODIFIED_DATE, REMARKS
FROM
    dbo.TAXCAL_F
    INNER JOIN dbo.EMPLOYEE ON dbo.TAXCAL_F.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    EMPCODE = @EMPCODE AND
    PERIOD BETWEEN @Period1 AND @Period2 AND
    dbo.TAXCAL_F.[STATUS] = 'A'

UNION

SELECT
    'HEADER' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod) / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod) % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE, '', '', '', '', '', '',
    '0.00', '0.00',
    '0.00', '0.00', '0.00', '0.00',
    '0.00', '0.00', '0.00', '0.00',
    '0.00',
    '0.00', '0.00', '0.00', '0.00',
    '0.00', '0.00', '0.00',
    '0.00', '0.00',
    '0.00', '0.00', '0.00', '0.00', '0.00', '0.00',
    '0.00', '0.00', '0.00', '0.00',
    '0.00', '0.00', '0.00', '0.00', '0.00', '0.00', '0.00',
    '', '', NULL, ''
FROM
    EMPLOYEE
WHERE
    EMP_NO = @EMPCODE
ORDER BY
    EMPCODE, PERIOD

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            // The TRANSACTION branch always counts months from HIRED_DATE to @LoginPeriod, while
            // the HEADER branch counts to TERMINATION_DATE when one is set. For a terminated
            // employee the two rows can therefore show different service lengths.
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Sums F_K1 + F_KT over active TAXCAL_F rows with TAX_TYPE 'X' for one employee and period
        /// range, returning a single TOT_RELIEF row. ISNULL turns the NULL that SUM gives for no
        /// matching rows into 0. A row where either column is NULL adds nothing, because its sum is
        /// NULL.
        /// </summary>
        public DataTable TaxCalF_Get_By_EmpCode_TaxType_Period_Status(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm = @"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(F_K1 + F_KT), 0) AS TOT_RELIEF
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND TAX_TYPE = 'X' AND [STATUS] = 'A';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Uses the same filter as the relief total but sums F_Y1 + F_YT into TOT_TAX_WAGE; when
        /// nothing matches, the single row holds 0.
        /// </summary>
        public DataTable TaxCalF_Get_TotalTaxWage(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm = @"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(F_Y1 + F_YT), 0) AS TOT_TAX_WAGE
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND TAX_TYPE = 'X' AND [STATUS] = 'A';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }        

        /// <summary>
        /// Save TAXCAL_F data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void TaxCalF_Save(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Replaces the employee's row for one period. The DELETE and INSERT run in one
            // transaction, so a failing INSERT rolls the DELETE back and THROW passes the original
            // error on to ExecuteNonQuery's caller. Saving twice for the same EMPCODE and PERIOD
            // leaves one row, not two, and the dictionary must carry every @name in the VALUES
            // list.
            String SQLComm =
@"BEGIN TRY

    BEGIN TRAN;

        DELETE dbo.TAXCAL_F WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD;

        INSERT INTO [dbo].[TAXCAL_F]
            ([EMPCODE],[PERIOD],[CYCLE],[TAX_TYPE],[DESCRIPTION],[TAX_CATEGORY],[TAX_WAGE],[MAX_RELIEF],[EPF_RELIEF],[TP1_RELIEF],[CUR_RELIEF],
            [F_K],[F_K1],[F_K2],[F_KT],[F_N],[F_Y],[F_Y1],[F_Y2],[F_YT],[F_D],[F_S],[F_C],[F_ELP],[F_LP1],[F_P],
            [F_M],[F_R],[F_B],[F_Z],[F_X],[GROSS_TAX_AMT],[CUR_ZAKAT_AMT],[NETT_TAX_AMT],[TAX_YEAR_AMT],
            [STATUS],[MODIFIED_BY],[MODIFIED_DATE],[REMARKS],[TAX_EXEMPT],[ADDPAY_EXEMPT],[F_DU],[F_SU],[ADDEPF],[NEGATIVE_YT],[NEGATIVE_KT],
            [P01],[P02],[P03],[P04],[P05],[P06],[P07])
        VALUES
            (@EMPCODE,@PERIOD,@CYCLE,@TAX_TYPE,@DESCRIPTION,@TAX_CATEGORY,@TAX_WAGE,@MAX_RELIEF,@EPF_RELIEF,@TP1_RELIEF,@CUR_RELIEF,
            @F_K,@F_K1,@F_K2,@F_KT,@F_N,@F_Y,@F_Y1,@F_Y2,@F_YT,@F_D,@F_S,@F_C,@F_ELP,@F_LP1,@F_P,
            @F_M,@F_R,@F_B,@F_Z,@F_X,@GROSS_TAX_AMT,@CUR_ZAKAT_AMT,@NETT_TAX_AMT,@TAX_YEAR_AMT,
            @STATUS,@MODIFIED_BY,@MODIFIED_DATE,@REMARKS,@TAX_EXEMPT,@ADDPAY_EXEMPT,@F_DU,@F_SU,@ADDEPF,@NEGATIVE_YT,@NEGATIVE_KT,
            @P01,@P02,@P03,@P04,@P05,@P06,@P07);

    COMMIT TRAN;

END TRY
BEGIN CATCH
    IF(@@TRANCOUNT > 0)
        ROLLBACK TRAN;
    THROW;
END CATCH";
            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }

        /// <summary>
        /// Deletes the TAXCAL_F rows for one employee and period and returns how many were removed,
        /// so 0 means nothing matched.
        /// </summary>
        public int TaxCalF_Delete_ZeroPeriod(DbConnect dbconn, Dictionary<String, Object> param)
        {
            int intVal = 0;
            // @@ROWCOUNT is read in the statement right after the DELETE, because any statement
            // placed between them would reset it; ExecuteScalar then writes the count into intVal.
            String SQLComm = "DELETE dbo.TAXCAL_F WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD;\n" +
                             @"SELECT @@ROWCOUNT AS DELETED;";
            dbconn.ExecuteScalar(SQLComm, false, ref intVal, param);
            return intVal;
        }
        /// <summary>
        /// Fetch all data from tax refund table(s) and return in dataset.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable Emp_TaxRef_My_Get(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Lists refund entries for @EMPCODE and @YEAR as TRANSACTION rows, followed in the
            // union by a HEADER row from EMPLOYEE. The HEADER placeholders (0, '', NULL, 0.00)
            // fill the positions of ID through MODIFIED_DATE. Both branches measure service to
            // TERMINATION_DATE when it is set and otherwise to @LoginPeriod with '01' appended.
            // TaxCalF_Get passes @LoginPeriod unchanged, so the value expected here is one that
            // becomes a date only after that suffix. UNION ALL keeps every row, so an employee
            // with no entries still gets the HEADER row.
            String SQLComm =
            @"SET NOCOUNT ON;

SELECT
    'TRANSACTION' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'' AS TAX_CATEGORY,
    EMP_TAXREF_MY.ID, RTRIM(EMP_TAXREF_MY.EMPCODE) AS EMPCODE, EMP_TAXREF_MY.[YEAR], EMP_TAXREF_MY.PERIOD, ISNULL(EMP_TAXREF_MY.REFUND_CODE, '') AS REFUND_CODE, REFUND_DATE, ISNULL(AMOUNT, 0.00) AS AMOUNT, ISNULL(LTRIM(RTRIM(EMP_TAXREF_MY.REMARKS)), '') AS REMARKS, ISNULL(LTRIM(RTRIM(EMP_TAXREF_MY.REFERENCE)), '') AS REFERENCE, ISNULL(EMP_TAXREF_MY.[STATUS], '') AS [STATUS], ISNULL(LTRIM(RTRIM(EMP_TAXREF_MY.APPROVAL)), '') AS APPROVAL, ISNULL(LTRIM(RTRIM(EMP_TAXREF_MY.APPROVED_BY)), '') AS APPROVED_BY, EMP_TAXREF_MY.APPROVED_DATE, ISNULL(LTRIM(RTRIM(EMP_TAXREF_MY.MODIFIED_BY)), '') AS MODIFIED_BY, EMP_TAXREF_MY.MODIFIED_DATE
FROM
    dbo.EMP_TAXREF_MY
INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EMP_TAXREF_MY.EMPCODE
WHERE
    EMPCODE = @EMPCODE AND
    [YEAR] = @YEAR

UNION ALL
SELECT
    'HEADER' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'',
    0, '', '', '', '', NULL,0.00,'','','','','',NULL,'',NULL
FROM dbo.EMPLOYEE
WHERE
    EMPLOYEE.EMP_NO = @EMPCODE
    ORDER BY EMP_TAXREF_MY.PERIOD, REFUND_CODE
SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Returns the refund entry matching employee, refund code and period. NULL text fields
        /// come back as '' and a NULL amount as 0.00.
        /// </summary>
        public DataTable Emp_TaxRef_My_Get_By_PrimaryKey(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm =
                @"SET NOCOUNT ON;

SELECT
    ID, RTRIM(EMPCODE) AS EMPCODE, [YEAR], PERIOD, ISNULL(REFUND_CODE, '') AS REFUND_CODE, REFUND_DATE, ISNULL(AMOUNT, 0.00) AS AMOUNT, ISNULL(LTRIM(RTRIM(REMARKS)), '') AS REMARKS, ISNULL(LTRIM(RTRIM(REFERENCE)), '') AS REFERENCE, ISNULL([STATUS], '') AS [STATUS], ISNULL(LTRIM(RTRIM(APPROVAL)), '') AS APPROVAL, ISNULL(LTRIM(RTRIM(APPROVED_BY)), '') AS APPROVED_BY, APPROVED_DATE, ISNULL(LTRIM(RTRIM(MODIFIED_BY)), '') AS MODIFIED_BY, MODIFIED_DATE
FROM
    dbo.EMP_TAXREF_MY
WHERE
    EMPCODE = @EMPCODE AND
    REFUND_CODE = @REFUND_CODE AND
    [PERIOD] = @PERIOD;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            // Passes dbconn.dbTrans where most methods pass false, so this read uses whatever that
            // value holds on the connection at call time.
            dbconn.FillTable(SQLComm, dbconn.dbTrans, ref dt, param);
            return dt;
        }

        public DataTable GetTaxRefundCurrentDeductionAmtByCode(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm = 
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(AMOUNT), 0) AS TOTAL_AMT
FROM
    EMP_TAXREF_MY
WHERE
    [YEAR] = @YEAR AND
    EMPCODE = @EMPCODE AND
    PERIOD = @LoginPeriod AND
    REFUND_CODE = @REFUND_CODE AND
    APPROVAL = @APPROVAL;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Save EMP_TAXREF_MY data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void Emp_TaxRef_My_Save(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Inserts a new entry without checking for an existing one with the same employee,
            // period and code. ID is not written here, while Delete and Update match rows on it.
            String SQLComm =
@"INSERT INTO dbo.EMP_TAXREF_MY (EMPCODE, [YEAR], PERIOD, REFUND_CODE, REFUND_DATE, AMOUNT, REMARKS, REFERENCE, [STATUS], APPROVAL, APPROVED_BY, APPROVED_DATE, MODIFIED_BY, MODIFIED_DATE)
VALUES (@EMPCODE, @YEAR, @PERIOD, @REFUND_CODE, @REFUND_DATE, @AMOUNT, @REMARKS, @REFERENCE, @STATUS, @APPROVAL, @APPROVED_BY, @APPROVED_DATE, @MODIFIED_BY, @MODIFIED_DATE);";
            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }
        /// <summary>
        /// Delete EMP_TAXREF_MY data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void Emp_TaxRef_My_Delete(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Removes the entry whose ID equals @ID; an unknown ID deletes nothing and raises no
            // error.
            String SQLComm =
@"DELETE dbo.EMP_TAXREF_MY WHERE ID = @ID;";

            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }
        /// <summary>
        /// Update EMP_TAXREF_MY data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void Emp_TaxRef_My_Update(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Overwrites every editable column of the entry with ID = @ID, so the dictionary must
            // carry all of them, not only the changed ones. EMPCODE and YEAR stay as stored.
            String SQLComm =
@"SET NOCOUNT ON;

UPDATE
    dbo.EMP_TAXREF_MY
SET
    PERIOD = @PERIOD, REFUND_CODE = @REFUND_CODE, REFUND_DATE = @REFUND_DATE, AMOUNT = @AMOUNT,
    REMARKS = @REMARKS, REFERENCE = @REFERENCE, [STATUS] = @STATUS, APPROVAL = @APPROVAL, APPROVED_BY = @APPROVED_BY,
    APPROVED_DATE = @APPROVED_DATE, MODIFIED_BY = @MODIFIED_BY, MODIFIED_DATE = @MODIFIED_DATE
WHERE
    ID = @ID;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }

        public DataTable GetAccumlatedReliefWithMaxAmount(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm =
@"SET NOCOUNT ON;

SELECT T1.REFUND_CODE, T1.AMOUNT [AccumAmt], T2.MAX_REFUND, T1.PERIOD [AccumPeriod]
FROM dbo.EMP_TAXREF_MY [T1]
INNER JOIN dbo.PCBREF_TBL_MY [T2] ON T2.REFUND_CODE = T1.REFUND_CODE
WHERE T2.YEAR = @YEAR AND SUBSTRING(T1.PERIOD,1,4) = @YEAR AND EMPCODE = @EMPCODE AND T1.REFUND_CODE = @REFUND_CODE";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetAccumlatedReliefWithMaxAmountByGroupCode(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm =
                @"SET NOCOUNT ON;

SELECT T1.REFUND_CODE, T1.AMOUNT [AccumAmt], T2.MAX_REFUND, T1.PERIOD [AccumPeriod], T2.GROUP_CODE
FROM dbo.EMP_TAXREF_MY [T1]
INNER JOIN dbo.PCBREF_TBL_MY [T2] ON T2.REFUND_CODE = T1.REFUND_CODE
WHERE T2.YEAR = @YEAR AND SUBSTRING(T1.PERIOD,1,4) = @YEAR AND EMPCODE = @EMPCODE AND T1.REFUND_CODE IN (SELECT REFUND_CODE FROM dbo.PCBREF_TBL_MY WHERE YEAR = @YEAR AND GROUP_CODE = @GROUP_CODE)";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetRefundCodeMaxAmount(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm =
@"SET NOCOUNT ON;

SELECT T2.REFUND_CODE, T2.MAX_REFUND, T2.GROUP_CODE, T2.IS_GROUP
FROM dbo.PCBREF_TBL_MY [T2]
WHERE T2.YEAR = @YEAR AND REFUND_CODE = @REFUND_CODE";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetRefundCodeMaxAmountByGroupCode (DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm =
@"SET NOCOUNT ON;

SELECT T2.REFUND_CODE, T2.MAX_REFUND, T2.GROUP_CODE
FROM dbo.PCBREF_TBL_MY [T2]
WHERE T2.YEAR = @YEAR AND GROUP_CODE = @GROUP_CODE AND REFUND_CODE = @GROUP_CODE";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Fetch all data from PCBREF_TBL_MY data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable PcbRef_Tbl_My_Get(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Lists refund definitions for one year, status and category, ordered by refund code.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    YEAR,
    REFUND_CODE,
    [DESCRIPTION],
    CATEGORY,
    [TYPE],
    LINE_NO,
    MAX_REFUND,
    [STATUS],
    IS_GROUP,
    GROUP_CODE
FROM
    dbo.PCBREF_TBL_MY
WHERE
    [YEAR] = @YEAR AND [STATUS] = @STATUS AND CATEGORY = @CATEGORY
ORDER BY
    [YEAR], REFUND_CODE;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable PcbRef_Tbl_My_Get2(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Returns the same columns as PcbRef_Tbl_My_Get but with no year filter, so rows from
            // all years come back sorted by YEAR, then REFUND_CODE.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    YEAR,
    REFUND_CODE,
    [DESCRIPTION],
    CATEGORY,
    [TYPE],
    LINE_NO,
    MAX_REFUND,
    [STATUS],
    IS_GROUP,
    GROUP_CODE
FROM
    dbo.PCBREF_TBL_MY
WHERE
    [STATUS] = @STATUS AND CATEGORY = @CATEGORY
ORDER BY
    [YEAR], REFUND_CODE;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            // Reads through the connection's dbTrans value, as the primary-key lookups do.
            dbconn.FillTable(SQLComm, dbconn.dbTrans, ref dt, param);
            return dt;
        }
        /// <summary>
        /// This function is used to get maximum amount based on year and refundcode.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@param [IN] REFUND_CODE - Tax refund code
        ///@Return
        ///DataTable
        public DataTable GetPCBRefundMaxRefund(DbConnect dbconn, Dictionary<String, Object> param, String REFUND_CODE)
        {
            // The code is added to the caller's dictionary only for this query. Add throws if
            // REFUND_CODE is already present, so callers must not set that key themselves.
            param.Add("REFUND_CODE", REFUND_CODE);

            // Reads the active (STATUS 'A') limit for the code in @YEAR; no row comes back when
            // the code is missing or inactive.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    MAX_REFUND
FROM
    dbo.PCBREF_TBL_MY
WHERE
    [YEAR] = @YEAR AND REFUND_CODE = @REFUND_CODE AND [STATUS] = 'A';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            // Removing the key leaves the dictionary as it was passed in, so the next call with
            // another code can add it again.
            param.Remove("REFUND_CODE");
            return dt;
        }
        /// <summary>
        /// Fetch all data from PCBREF_TBL_MY data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable PcbRef_Tbl_My_Get_By_RefundCode(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Narrows PcbRef_Tbl_My_Get by REFUND_CODE, so the dictionary needs @REFUND_CODE as
            // well as year, status and category.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    YEAR,
    REFUND_CODE,
    [DESCRIPTION],
    CATEGORY,
    [TYPE],
    LINE_NO,
    MAX_REFUND,
    [STATUS],
    IS_GROUP,
    GROUP_CODE
FROM
    dbo.PCBREF_TBL_MY
WHERE
    [YEAR] = @YEAR AND
    [STATUS] = @STATUS AND
    CATEGORY = @CATEGORY AND
    REFUND_CODE = @REFUND_CODE
ORDER BY
    [YEAR], REFUND_CODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable Emp_TaxRef_My_Join_PcbRefTbl_Get_By_EmpCode_Year_Period_GroupCode(DbConnect dbconn, Dictionary<String, Object> param, String GROUP_CODE)
        {
            // Totals the employee's entries for @LoginPeriod whose refund code belongs to the
            // group. This join matches both YEAR and REFUND_CODE, unlike
            // GetAccumlatedReliefWithMaxAmount, which joins on code alone. GROUP_CODE is added for
            // this call and removed afterwards, and Add throws if it is already present.
            param.Add("GROUP_CODE", GROUP_CODE);

            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(EMP_TAXREF_MY.AMOUNT), 0) AS TOT_AMT
FROM
    EMP_TAXREF_MY
    INNER JOIN PCBREF_TBL_MY ON EMP_TAXREF_MY.YEAR = PCBREF_TBL_MY.YEAR AND EMP_TAXREF_MY.REFUND_CODE = PCBREF_TBL_MY.REFUND_CODE
WHERE
    EMP_TAXREF_MY.EMPCODE = @EMPCODE AND EMP_TAXREF_MY.YEAR = @YEAR AND EMP_TAXREF_MY.PERIOD = @LoginPeriod AND PCBREF_TBL_MY.GROUP_CODE = @GROUP_CODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            param.Remove("GROUP_CODE");
            return dt;
        }

        /// <summary>
        /// Returns one row per refund code with that code's total for the login period. Only
        /// approved ('Y') entries count, and only when their definition is active, not grouped
        /// (IS_GROUP 'N') and of TYPE 'D'. A code with no such entries produces no row rather than
        /// a 0.
        /// </summary>
        public DataTable GetCurMthTaxRefundDeductionNonGroup (DbConnect dbconn, Dictionary<String, Object> param) 
        {
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    EMP_TAXREF_MY.REFUND_CODE,
    ISNULL(SUM(EMP_TAXREF_MY.AMOUNT), 0) AS TOTAL_AMT
FROM
    EMP_TAXREF_MY
    INNER JOIN PCBREF_TBL_MY ON EMP_TAXREF_MY.YEAR = PCBREF_TBL_MY.YEAR AND EMP_TAXREF_MY.REFUND_CODE = PCBREF_TBL_MY.REFUND_CODE
WHERE
    EMP_TAXREF_MY.EMPCODE = @EMPCODE AND EMP_TAXREF_MY.YEAR = @YEAR AND EMP_TAXREF_MY.PERIOD = @LoginPeriod AND EMP_TAXREF_MY.APPROVAL = 'Y' AND PCBREF_TBL_MY.STATUS = 'A' AND PCBREF_TBL_MY.IS_GROUP = 'N' AND PCBREF_TBL_MY.TYPE = 'D'
GROUP BY
    EMP_TAXREF_MY.REFUND_CODE

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Fetch all data from EMPLOYEE data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable Employee_Get(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm = String.Empty;

            // param must hold COUNTRY, or the indexer throws. The comparison with "MALAYSIA" is
            // exact and case-sensitive, so any other spelling takes the else branch.
            if (param["COUNTRY"].ToString() == "MALAYSIA")
            {
                // Takes marital status from EMP_PAYITEM_MY.TAX_STATUS here and from
                // EMPLOYEE.MARITAL_STATUS in the other branch; everything else is the same.
                // Because of the inner join, an employee with no EMP_PAYITEM_MY row yields an
                // empty table in either case.
                SQLComm = 
                @"SET NOCOUNT ON;

SELECT
    ISNULL(dbo.EMPLOYEE.DEPENDENT_CHILD, 0) AS DEPENDENT_CHILD,
    ISNULL(dbo.EMP_PAYITEM_MY.TAX_STATUS, '') AS MARITAL_STATUS,
    ISNULL(dbo.EMPLOYEE.WIFE_WORK_STATUS, '') AS WIFE_WORK_STATUS,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    ISNULL(dbo.EMP_PAYITEM_MY.PCB_TYPE, '') AS PCB_TYPE,
    ISNULL(dbo.EMP_PAYITEM_MY.DISABLE_INDVIDUAL, '') AS DISABLEDINDIVIDUAL,
    ISNULL(dbo.EMP_PAYITEM_MY.DISABLE_SPOUSE, '') AS DISABLEDSPOUSE,
    ISNULL(dbo.EMP_PAYITEM_MY.REF_ENDRERIOD, '') AS REF_ENDRERIOD
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    dbo.EMPLOYEE.EMP_NO = @EMPCODE;

SET NOCOUNT OFF;";
            }
            else
            {
                SQLComm =
                @"SET NOCOUNT ON;

SELECT
    ISNULL(dbo.EMPLOYEE.DEPENDENT_CHILD, 0) AS DEPENDENT_CHILD,
    ISNULL(dbo.EMPLOYEE.MARITAL_STATUS, '') AS MARITAL_STATUS,
    ISNULL(dbo.EMPLOYEE.WIFE_WORK_STATUS, '') AS WIFE_WORK_STATUS,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.LAST_PAYMENT_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    ISNULL(dbo.EMP_PAYITEM_MY.PCB_TYPE, '') AS PCB_TYPE,
    ISNULL(dbo.EMP_PAYITEM_MY.DISABLE_INDVIDUAL, '') AS DISABLEDINDIVIDUAL,
    ISNULL(dbo.EMP_PAYITEM_MY.DISABLE_SPOUSE, '') AS DISABLEDSPOUSE,
    ISNULL(dbo.EMP_PAYITEM_MY.REF_ENDRERIOD, '') AS REF_ENDRERIOD
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    dbo.EMPLOYEE.EMP_NO = @EMPCODE;

SET NOCOUNT OFF;";
            }
            
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable Pcb_F_Get(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Picks the bracket rows for the year and category whose inclusive range TAXWAGES_FROM
            // to TAXWAGES_TO holds @TAXWAGES, and returns the largest value of each column among
            // them. With a wage of 5000, a row running from 4001 to 5000 matches. MAX with ISNULL
            // always gives exactly one row, with zeros when no bracket matches.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(MAX(F_D), 0) AS F_D, ISNULL(MAX(F_S), 0) AS F_S, ISNULL(MAX(F_C), 0) AS F_C, ISNULL(MAX(F_DU), 0) AS F_DU, ISNULL(MAX(F_SU), 0) AS F_SU, ISNULL(MAX(F_M), 0) AS F_M, ISNULL(MAX(F_R), 0) AS F_R, ISNULL(MAX(F_B), 0) AS F_B
FROM
    dbo.PCB_F_MY
WHERE
    [YEAR] = @YEAR AND
    TAX_CATEGORY = @TAX_CATEGORY AND
    (TAXWAGES_FROM <= @TAXWAGES AND TAXWAGES_TO >= @TAXWAGES);

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetAccumulatedELPDeduction(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Sums F_LP1 over active TAX_TYPE 'X' rows in the period range; the result is 0 when
            // none match.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(F_LP1), 0) AS TOT_AMT
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND TAX_TYPE = 'X' AND [STATUS] = 'A';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetTaxRefundAccumAmt(DbConnect dbconn, Dictionary<String, Object> param, String REFUND_CODE)
        {
            // REFUND_CODE is added for this query and removed after it, so it must not already be
            // in the dictionary.
            param.Add("REFUND_CODE", REFUND_CODE);

            // Totals approved ('Y') amounts for one code from @PERIOD1 to @PERIOD2, and BETWEEN
            // includes both ends.
            String SQLComm = 
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(AMOUNT), 0) AS TOTAL_AMT
FROM
    dbo.EMP_TAXREF_MY
WHERE
    [YEAR] = @YEAR AND
    EMPCODE = @EMPCODE AND
    PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND
    REFUND_CODE = @REFUND_CODE AND
    APPROVAL = 'Y';

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            param.Remove("REFUND_CODE");
            return dt;
        }

        public DataTable EmpTaxRefMy_Get_GroupCode(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Lists each group code, once, for which the employee has approved entries in @YEAR up
            // to and including @LoginPeriod. Only active grouped definitions of TYPE 'D' count.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT DISTINCT
    dbo.PCBREF_TBL_MY.GROUP_CODE
FROM
    dbo.EMP_TAXREF_MY
    INNER JOIN dbo.PCBREF_TBL_MY ON EMP_TAXREF_MY.YEAR = PCBREF_TBL_MY.YEAR AND EMP_TAXREF_MY.REFUND_CODE = PCBREF_TBL_MY.REFUND_CODE
WHERE
    EMP_TAXREF_MY.EMPCODE = @EMPCODE AND
    EMP_TAXREF_MY.YEAR = @YEAR AND
    EMP_TAXREF_MY.PERIOD <= @LoginPeriod AND
    EMP_TAXREF_MY.APPROVAL = 'Y' AND
    PCBREF_TBL_MY.STATUS = 'A' AND
    PCBREF_TBL_MY.IS_GROUP = 'Y' AND
    PCBREF_TBL_MY.TYPE = 'D';
SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetRefundCode(DbConnect dbconn, Dictionary<String, Object> param, String GROUP_CODE)
        { 
            // Uses the same filters as EmpTaxRefMy_Get_GroupCode narrowed to one group, and
            // returns each refund code in it that has approved entries. GROUP_CODE is added before
            // the query and removed after it.
            param.Add("GROUP_CODE", GROUP_CODE);

            String SQLComm =
@"SET NOCOUNT ON;

SELECT DISTINCT
    dbo.PCBREF_TBL_MY.REFUND_CODE
FROM
    dbo.EMP_TAXREF_MY
    INNER JOIN dbo.PCBREF_TBL_MY ON EMP_TAXREF_MY.YEAR = PCBREF_TBL_MY.YEAR AND EMP_TAXREF_MY.REFUND_CODE = PCBREF_TBL_MY.REFUND_CODE
WHERE
    EMP_TAXREF_MY.EMPCODE = @EMPCODE AND
    EMP_TAXREF_MY.YEAR = @YEAR AND
    EMP_TAXREF_MY.PERIOD <= @LoginPeriod AND
    EMP_TAXREF_MY.APPROVAL = 'Y' AND
    PCBREF_TBL_MY.STATUS = 'A' AND
    PCBREF_TBL_MY.IS_GROUP = 'Y' AND
    PCBREF_TBL_MY.TYPE = 'D' AND
    PCBREF_TBL_MY.GROUP_CODE = @GROUP_CODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            param.Remove("GROUP_CODE");
            return dt;
        }

        public DataTable GetAccumulatedZakat(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Sums CUR_ZAKAT_AMT over active rows whose TAX_TYPE is not 'X', the opposite split
            // from the relief, wage and ELP totals. A NULL TAX_TYPE also fails <> 'X', so such
            // rows are left out.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(CUR_ZAKAT_AMT), 0) AS TOT_ZAKAT
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND TAX_TYPE <> 'X' AND [STATUS] = 'A';

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetPrevEmploymentPayData(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Returns every column of the TAXCAL_F rows for one employee and period, without the
            // STATUS filter that the totals use.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND
    PERIOD = @PERIOD;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetAccumulatedNETTPCB(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Sums NETT_TAX_AMT with the same filter as the zakat total, including the exclusion
            // of TAX_TYPE 'X' and NULL types.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(NETT_TAX_AMT), 0) AS TOT_NETT_TAX
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND
    PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND
    TAX_TYPE <> 'X' AND
    [STATUS] = 'A';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetCurMthTaxRebetManualZakat(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Totals approved amounts for the login period whose definition is active,
            // non-grouped, of TYPE 'R' and has GROUP_CODE 'ZAKAT'.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT 
    ISNULL(SUM(dbo.EMP_TAXREF_MY.AMOUNT), 0) AS TOTAL_AMT
FROM
    dbo.EMP_TAXREF_MY
    INNER JOIN dbo.PCBREF_TBL_MY ON dbo.EMP_TAXREF_MY.YEAR = dbo.PCBREF_TBL_MY.YEAR AND dbo.EMP_TAXREF_MY.REFUND_CODE = dbo.PCBREF_TBL_MY.REFUND_CODE
WHERE
    dbo.EMP_TAXREF_MY.EMPCODE = @EMPCODE AND
    dbo.EMP_TAXREF_MY.YEAR = @YEAR AND
    dbo.EMP_TAXREF_MY.PERIOD = @LoginPeriod AND
    dbo.EMP_TAXREF_MY.APPROVAL = 'Y' AND
    dbo.PCBREF_TBL_MY.STATUS = 'A' AND
    dbo.PCBREF_TBL_MY.IS_GROUP = 'N' AND
    dbo.PCBREF_TBL_MY.TYPE = 'R' AND
    dbo.PCBREF_TBL_MY.GROUP_CODE = 'ZAKAT';

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetTaxExemption(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Totals AMT_EE per exemption code for one payroll period. It counts only pay codes
            // whose ALLOWNCE row for @YEAR has IS_PCB 'T' and whose exemption code has an active
            // TYPE 'P' entry that year. The result has one row per code, in code order.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    dbo.ALLOWNCE.TAX_EXEMPT_CODE,
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS TOT_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.TAXEXMP_TBL ON dbo.TAXEXMP_TBL.TAX_EXEMPT_CODE = dbo.ALLOWNCE.TAX_EXEMPT_CODE
WHERE
    dbo.P_HTRX.EMPCODE = @EMPCODE AND
    dbo.P_HTRX.PERIOD = @PERIOD AND
    dbo.ALLOWNCE.[YEAR] = @YEAR AND
    dbo.ALLOWNCE.IS_PCB = 'T' AND
    dbo.TAXEXMP_TBL.[YEAR] = @YEAR AND
    dbo.TAXEXMP_TBL.[STATUS] = 'A' AND
    dbo.TAXEXMP_TBL.[TYPE] = 'P'
GROUP BY
    dbo.ALLOWNCE.TAX_EXEMPT_CODE
ORDER BY
    dbo.ALLOWNCE.TAX_EXEMPT_CODE;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable GetTaxExemptMaxLimit(DbConnect dbconn, Dictionary<String, Object> param, String TaxExemptCode)
        {
            // TAX_EXEMPT_CODE is added for this query and removed after it. @STATUS comes from the
            // caller, unlike the refund limit lookup, which fixes 'A'.
            param.Add("TAX_EXEMPT_CODE", TaxExemptCode);

            // ISNULL covers only a NULL MAX_EXEMPTION in a row that is found; when no row matches,
            // the table is still empty.
            String SQLComm = 
@"SET NOCOUNT ON;

SELECT
    ISNULL(MAX_EXEMPTION, 0) AS MAX_EXEMPTION
FROM
    dbo.TAXEXMP_TBL
WHERE
    [YEAR] = @YEAR AND
    TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE AND
    [STATUS] = @STATUS;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            param.Remove("TAX_EXEMPT_CODE");
            return dt;
        }

        public DataTable GetTaxExemptAccumAmt(DbConnect dbconn, Dictionary<String, Object> param, String TaxExemptCode)
        {
            // Totals AMT_EE across a period range for pay codes mapped to one exemption code.
            // Unlike GetTaxExemption, it applies no IS_PCB or TAXEXMP_TBL filter. The key is added
            // before the query and removed after it.
            param.Add("TAX_EXEMPT_CODE", TaxExemptCode);

            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) AS TOTAL_AMT
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.ALLOWNCE.[YEAR] = @YEAR AND
    dbo.P_HTRX.EMPCODE = @EMPCODE AND
    dbo.P_HTRX.PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND
    dbo.ALLOWNCE.TAX_EXEMPT_CODE = @TAX_EXEMPT_CODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            param.Remove("TAX_EXEMPT_CODE");
            return dt;
        }

        public DataTable EmpTp2_Get_By_EmpNoByPeriod(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Returns EmpTp2 rows for @EMP_NO in the single period @LoginPeriod as TRANSACTION
            // rows plus a HEADER row; the key here is EMP_NO, not EMPCODE. TRANSACTION rows
            // measure service only to @LoginPeriod with '01' appended, while the HEADER uses
            // TERMINATION_DATE when set. AMOUNT is cast to VARCHAR to line up with the '0.00'
            // placeholder, and the remaining 0, '' and NULL values fill RecId through ModifyUser
            // in order.
            String SQLComm = 
@"SET NOCOUNT ON;

SELECT
    'TRANSACTION' AS PART, (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) + 1 ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) END)SER_YEAR,
    (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN '' ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) + 1 END)SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'' AS TAX_CATEGORY,
    EmpTp2.RecId, EmpTp2.EMP_NO, EmpTp2.YEAR, EmpTp2.PERIOD, EmpTp2.CODE, CAST(EmpTp2.AMOUNT AS VARCHAR) [AMOUNT], EmpTp2.Remark, EmpTp2.CreateDate, EmpTp2.CreateUser,EmpTp2.ModifyDate,EmpTp2.ModifyUser
FROM
    dbo.EmpTp2
INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EmpTp2.EMP_NO
WHERE
    EmpTp2.EMP_NO = @EMP_NO
    AND  PERIOD = @LoginPeriod
UNION ALL
SELECT
    'HEADER' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'',
    0,'','','','','0.00','',NULL,'',NULL,NULL
FROM dbo.EMPLOYEE
WHERE
    EMPLOYEE.EMP_NO = @EMP_NO
ORDER BY
    EMP_NO, PERIOD, [CODE];

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }        

        /// <summary>
        /// Fetch all data from EmpTp2 by primary key data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable EmpTp2_Get_By_PrimaryKey(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Looks up by employee, code and period, the same combination that EmpTp2_Save refuses
            // to duplicate, and reads with the connection's dbTrans value.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.EmpTp2
WHERE
    EMP_NO = @EMP_NO AND 
    CODE = @CODE AND 
    PERIOD = @PERIOD
SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, dbconn.dbTrans, ref dt, param);
            return dt;
        }

        public DataTable EmpTp2_Get_By_EmpNoByCurrentYear(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Uses the same layout as EmpTp2_Get_By_EmpNoByPeriod but filters by [YEAR] = @YEAR,
            // so every period of that year comes back.
            string SQLComm =
@"SET NOCOUNT ON;

SELECT
    'TRANSACTION' AS PART, (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) + 1 ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) END)SER_YEAR,
    (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN '' ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) + 1 END)SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'' AS TAX_CATEGORY,
    EmpTp2.RecId, EmpTp2.EMP_NO, EmpTp2.YEAR, EmpTp2.PERIOD, EmpTp2.CODE, CAST(EmpTp2.AMOUNT AS VARCHAR) [AMOUNT], EmpTp2.Remark, EmpTp2.CreateDate, EmpTp2.CreateUser,EmpTp2.ModifyDate,EmpTp2.ModifyUser
FROM
    dbo.EmpTp2
INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EmpTp2.EMP_NO
WHERE
    EmpTp2.EMP_NO = @EMP_NO
   AND  [YEAR] = @YEAR
UNION ALL
SELECT
    'HEADER' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'',
    0,'','','','','0.00','',NULL,'',NULL,NULL
FROM dbo.EMPLOYEE
WHERE
    EMPLOYEE.EMP_NO = @EMP_NO
ORDER BY
    EMP_NO, PERIOD, [CODE];

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }

        public DataTable EmpTp2_Get_By_EmpNoByAll(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Uses the same layout again with no period or year filter, returning every EmpTp2 row
            // for the employee ordered by period and code.
            string SQLComm =
@"SET NOCOUNT ON;

SELECT
    'TRANSACTION' AS PART, (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) + 1 ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') / 12) END)SER_YEAR,
    (CASE WHEN(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) = 11 THEN '' ELSE(DATEDIFF(M, dbo.EMPLOYEE.HIRED_DATE, @LoginPeriod+'01') % 12) + 1 END)SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'' AS TAX_CATEGORY,
    EmpTp2.RecId, EmpTp2.EMP_NO, EmpTp2.YEAR, EmpTp2.PERIOD, EmpTp2.CODE, CAST(EmpTp2.AMOUNT AS VARCHAR) [AMOUNT], EmpTp2.Remark, EmpTp2.CreateDate, EmpTp2.CreateUser,EmpTp2.ModifyDate,EmpTp2.ModifyUser
FROM
    dbo.EmpTp2
INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EmpTp2.EMP_NO
WHERE
    EmpTp2.EMP_NO = @EMP_NO
UNION ALL
SELECT
    'HEADER' AS PART, CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) / 12) END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') / 12) END) END SER_YEAR, 
    CASE WHEN dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL THEN (CASE WHEN (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE) % 12)+1 END)    ELSE (CASE WHEN (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE,@LoginPeriod+'01') % 12)+1 END) END SER_MONTH,
    dbo.EMPLOYEE.HIRED_DATE,dbo.EMPLOYEE.TERMINATION_DATE,dbo.EMPLOYEE.LAST_PAYMENT_DATE,'',
    0,'','','','','0.00','',NULL,'',NULL,NULL
FROM dbo.EMPLOYEE
WHERE
    EMPLOYEE.EMP_NO = @EMP_NO
ORDER BY
    EMP_NO, PERIOD, [CODE];

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Save EmpTp2 by primary key data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void EmpTp2_Save(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Raises error '1' at severity 16 when the employee already has a row for that period
            // and code, and that message reaches ExecuteNonQuery as a SQL error. Otherwise it
            // inserts the row with REMARK copied from the refund definition's DESCRIPTION for the
            // same year and code. That subquery yields NULL when no definition matches and fails
            // when more than one does.
            String SQLComm = 
@"IF EXISTS(SELECT 1 FROM dbo.EMPTP2 WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD AND [CODE] = @CODE)
    RAISERROR('1', 16, 1, 100);
ELSE
    INSERT INTO [dbo].[EMPTP2]
        (EMP_NO, [YEAR], PERIOD, [CODE], AMOUNT, REMARK, CreateDate, CreateUser, ModifyDate, ModifyUser)
    VALUES
        (@EMP_NO, @YEAR, @PERIOD, @CODE, @AMOUNT, (SELECT [DESCRIPTION] FROM dbo.PCBREF_TBL_MY WHERE [YEAR] = @YEAR AND REFUND_CODE = @CODE),
        @CreateDate, @CreateUser, @ModifyDate, @ModifyUser);";

            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }
        /// <summary>
        /// Update EmpTp2 by primary key data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void EmpTp2_Update(DbConnect dbconn, Dictionary<String, Object> param)
        {
            String SQLComm = String.Empty;
            // param must contain DuplicateChecking, and only the exact string "1" puts the
            // existence check in front of the UPDATE.
            if (param["DuplicateChecking"].ToString() == "1") 
            {
                // The check does not exclude the row's own RecId, so with it on, an update that
                // keeps the same period and code also raises error '1'.
                SQLComm +=
@"IF EXISTS(SELECT 1 FROM dbo.EMPTP2 WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD AND [CODE] = @CODE)
    RAISERROR('1', 16, 1, 100);
ELSE
";
            }
            
            // With the check prepended, the UPDATE becomes its ELSE branch; without it, the UPDATE
            // runs alone. EMP_NO and YEAR are not changed, and REMARK is re-read from the
            // definition for @YEAR and the new @CODE.
            SQLComm +=
@"    UPDATE
        [dbo].[EMPTP2]
    SET
        PERIOD = @PERIOD,
        [CODE] = @CODE,
        REMARK = (SELECT [DESCRIPTION] FROM dbo.PCBREF_TBL_MY WHERE [YEAR] = @YEAR AND REFUND_CODE = @CODE),
        AMOUNT = @AMOUNT, ModifyDate = @ModifyDate, ModifyUser = @ModifyUser
    WHERE
        RecId = @RecId;";
            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }
        /// <summary>
        /// Delete EmpTp2 by primary key data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///void
        public void EmpTp2_Delete(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Deletes one row by RecId; an unmatched RecId deletes nothing.
            String SQLComm =
@"DELETE
    [dbo].[EMPTP2]
WHERE
    [RecId] = @RecId;";

            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }

        public void EmpTp2_DeleteByBatch(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // PERIOD_IN arrives as one string of periods joined by ','. A missing key throws, and
            // a null value becomes an empty string, which still yields one element.
            String periodIn = param["PERIOD_IN"]?.ToString() ?? String.Empty;
            // Splitting on the three characters ',' turns A','B','C into A, B and C.
            // StringSplitOptions.None keeps empty pieces, so a trailing separator adds an empty
            // period.
            String[] periods = periodIn.Split(new String[] { "','" }, StringSplitOptions.None);
            List<String> periodNames = new List<String>();
            // Each piece becomes its own parameter, PERIOD_IN_0, PERIOD_IN_1 and so on. The
            // indexer is used, so an existing key of that name is overwritten rather than
            // throwing.
            for (int i = 0; i < periods.Length; i++)
            {
                String name = "PERIOD_IN_" + i;
                param[name] = periods[i];
                periodNames.Add("@" + name);
            }

            // Only the generated parameter names go into the SQL text; with three pieces the
            // clause reads PERIOD IN (@PERIOD_IN_0, @PERIOD_IN_1, @PERIOD_IN_2).
            String SQLComm = @"DELETE [dbo].[EMPTP2]
WHERE EMP_NO = @EMP_NO
AND PERIOD IN (" + String.Join(", ", periodNames) + @")
AND CODE = @CODE";

            try
            {
                dbconn.ExecuteNonQuery(SQLComm, false, param);
            }
            finally
            {
                // The finally block removes the generated keys whether or not the delete throws,
                // so none of them stay in the caller's dictionary.
                for (int i = 0; i < periods.Length; i++)
                {
                    param.Remove("PERIOD_IN_" + i);
                }
            }
        }

        public void EmpTp2_Generate(DbConnect dbconn, Dictionary<String, Object> param) 
        {
            // Inserts the same code and amount for every month from @Month through 12 of @YEAR
            // inside one transaction, so a failure on any month rolls back all of them and THROW
            // rethrows the error. With @Month 3 it writes ten rows, and with @Month above 12 it
            // writes none. Each PERIOD is @YEAR plus STR(@i, 2) with its padding space replaced by
            // '0', so month 3 becomes '03' and month 11 stays '11'. The leading existence check
            // looks only at @PERIOD and @CODE.
            String SQLComm =
@"IF EXISTS(SELECT 1 FROM dbo.EMPTP2 WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD AND[CODE] = @CODE)
    RAISERROR('1', 16, 1, 100);
ELSE
 DECLARE
@i INT = @Month;

BEGIN TRY

    BEGIN TRAN;

       -- DELETE dbo.EMPTP2 WHERE EMP_NO = @EMP_NO AND [YEAR] = @YEAR ;

        WHILE @i <= 12
        BEGIN

            INSERT INTO
                dbo.EMPTP2 (EMP_NO, [YEAR], PERIOD, [CODE], AMOUNT, REMARK, CreateDate, CreateUser, ModifyDate, ModifyUser)
            VALUES
                (@EMP_NO, @YEAR, @YEAR + REPLACE(STR(@i, 2), SPACE(1), '0'), @CODE, @AMOUNT,
                (SELECT [DESCRIPTION] FROM dbo.PCBREF_TBL_MY WHERE [YEAR] = @YEAR AND REFUND_CODE = @CODE),
                @CreateDate, @CreateUser, @ModifyDate, @ModifyUser);

            SET @i = @i + 1;

        END

    COMMIT TRAN;

END TRY
BEGIN CATCH
    IF(@@TRANCOUNT > 0)
        ROLLBACK TRAN;
    THROW;
END CATCH";

            dbconn.ExecuteNonQuery(SQLComm, false, param);
        }
        /// <summary>
        /// Fetch all data from TAXCAL_F by primary key data.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable TAXCAL_F_Get_By_PrimaryKey(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Reads all columns of the TAXCAL_F rows for one employee and period, with no STATUS
            // filter, through the connection's dbTrans value.
            String SQLComm =
@"SET NOCOUNT ON;

SELECT
    *
FROM
    dbo.TAXCAL_F
WHERE
    EMPCODE = @EMPCODE AND 
    PERIOD = @PERIOD
SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, dbconn.dbTrans, ref dt, param);
            return dt;
        }

        public virtual bool LoadByKey(DbConnect dbconn, Dictionary<String, Object> param, ref DataTable dt)
        {
            bool found = false;
            string sql = "SELECT * FROM PCB_F_MY WHERE YEAR = @YEAR " +
                "  AND TAX_CATEGORY = @TAX_CATEGORY;";

            dbconn.FillTable(sql, false, ref dt, param);
            if (dt.Rows.Count > 0)
            {
                DataRow dtrow = dt.Rows[0];
                found = true;
            }
            return found;
        }

        /// <summary>
        /// The row the cursor currently points at. It is null until Rewind finds a row, and it
        /// keeps the last row after MoveNext returns false.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// The enumerator over the table's DefaultView, shared by Rewind and MoveNext; while it is
        /// null there is no cursor, so MoveNext returns false.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Starts the cursor over dt's DefaultView, so the view's current sort and row filter
        /// decide the order and which rows are seen. Rewind already moves onto the first row, so a
        /// caller handles currentRow first and then calls MoveNext for each further row. A null or
        /// empty table leaves both fields null.
        /// </summary>
        public void Rewind(ref DataTable dt)
        {
            currentRow = null;
            enumerator = null;
            if (dt != null)
            {
                if (dt.DefaultView.Count > 0)
                {
                    enumerator = dt.DefaultView.GetEnumerator();
                    // One MoveNext is needed before Current is valid, and the Count check above
                    // ensures this first move lands on a row.
                    enumerator.MoveNext();
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                }
            }
        }

        /// <summary>
        /// Advances to the next view row and returns true. It returns false at the end, or when
        /// Rewind was never called or found nothing. Because the state lives in instance fields,
        /// one instance walks one table at a time.
        /// </summary>
        public bool MoveNext()
        {
            bool found = false;

            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                    found = true;
                }
            }

            return found;
        }    

        /// <summary>
        /// Fetch all data from EMPLOYEE from Where Guide.
        /// </summary>
        ///@param [IN] dbconn - connection db
        ///@param [IN] param - dictionary param
        ///@Return
        ///DataTable
        public DataTable GetEmployeeWithWQuery(Dictionary<String, Object> param, DbConnect dbconn)
        {
            // Appends the caller's wQuery text after WHERE 1=1, so that text must be empty or
            // start with a connective such as AND; the fixed 1=1 keeps the statement valid when it
            // is empty. The dictionary is passed on for any @names that wQuery uses, and a missing
            // wQuery key throws.
            String SQLComm = "SELECT * FROM dbo.EMPLOYEE WHERE 1=1 " + param["wQuery"].ToString();
            DataTable dt = new DataTable();
            dbconn.FillTable(SQLComm, false, ref dt, param);
            return dt;
        }
    }
}
