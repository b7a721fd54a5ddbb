/*
 * Supports the IRAS IR8A/IR8S report adapter. It loads employee career records, company details,
 * stock option gains, residence values and medical claims into DataTables, then folds those
 * amounts into report rows that the caller already holds. The query methods share the class fields
 * sSQL, bResult and sErrMsg. On a database failure they copy the connection's ErrMsg into sErrMsg:
 * the table-returning ones still return their (possibly empty) table, while the bool ones return
 * false. Per-employee matching is done in memory with DataTable.Select on the employee number
 * escaped by SqlText. GetResidentValue computes residence values and writes each one back through
 * UpdateResidentValue, and the two Sum helpers add one row's amounts into another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    /// <summary>
    /// This class contains is a report for processing Iras IR8A and IR8S
    /// parameter summary.
    /// </summary>
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Returns every EMP_PROS record for the listed employees under the item's company whose
        /// effective date is on or before the last day of item.sYear. Results are ordered by
        /// employee, then newest effective date and CAREERID first, so the first row per employee
        /// is the latest one.
        /// </summary>
        private DataTable GetEmpProsForCompanyCodeChangeRange(CommonClass item, bool bWithTrans, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The year parameter is joined to '-12-31' in SQL to form the year-end bound. Each
            // scalar subquery swaps a code for its CODE description in the matching category,
            // yielding NULL when no code row matches.
            sSQL = @"WITH FilteredRecords AS ( 
                   SELECT 
                    *, 
                    ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS RowNum
                   FROM 
                    EMP_PROS 
                   WHERE PAY_EFFECTIVE_DATE <= " + dbconn.ParamSyntax + @"YEAR + '-12-31' AND 
                   EMP_NO IN('" + SqlTextList(item.sEmployeeList) + "') AND COMPANYCODE=" + dbconn.ParamSyntax + @"COMPANY
                   ) 
                   SELECT 
                     PAY_EFFECTIVE_DATE, 
                     CODE, 
                     EMP_NO, 
                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.DEPARTMENT AND C.CATEGORY = 'DEP') DEPARTMENT, 
                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.COST_CENTRE AND C.CATEGORY = 'CST') COST_CENTRE, 
                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.OCCUPATION AND C.CATEGORY = 'OCU') OCCUPATION 
                   FROM 
                     FilteredRecords 
                   order by EMP_NO,PAY_EFFECTIVE_DATE desc, CAREERID desc ";

            // Missing year or company values are sent as empty strings rather than null, so the
            // parameters are always present.
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt, new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", item.sYear ?? "" }, { dbconn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" } });
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }
            // On failure the caller gets the empty or partly filled table back and must check
            // bResult or sErrMsg to tell it apart from "no records".
            return dt;
        }

        /// <summary>
        /// Picks exactly one latest EMP_PROS record per employee up to year end, across all
        /// companies, and attaches the occupation description plus the employer's name and company
        /// address.
        /// </summary>
        private DataTable GetEmpProsLatestCodesForMcoAll(CommonClass item, bool bWithTrans, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // RowNum = 1 keeps the newest effective date, with the higher CAREERID winning ties.
            // The inner joins drop any employee whose occupation code, company or company address
            // (type 'C') is missing, and more than one type 'C' address for a company would repeat
            // that employee's row.
            sSQL = @"WITH FilteredRecords AS (
                       SELECT 
                           *, 
                           ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RowNum 
                       FROM 
                           EMP_PROS 
                       WHERE PAY_EFFECTIVE_DATE <= " + dbconn.ParamSyntax + @"YEAR + '-12-31' AND 
                           EMP_NO IN('" + SqlTextList(item.sEmployeeList) + @"')
                    ) 
                   SELECT 
                        PAY_EFFECTIVE_DATE, 
                        F.CODE, 
                        F.EMP_NO, 
                        O.[DESC] AS OCCUPATION,
	                    RTRIM(A.Address1) ER_ADDR1,RTRIM(A.Address2) ER_ADDR2,RTRIM(A.Address3) ER_ADDR3,RTRIM(A.Postal) ER_POSTAL,RTRIM(C.CompanyName) ER_NAME	
                    FROM 
                        FilteredRecords AS F
                    INNER JOIN CODE AS O ON F.OCCUPATION = O.CODE AND O.CATEGORY = 'OCU'
                    INNER JOIN COMPANIES AS C ON F.COMPANYCODE = C.CompanyCode
                    INNER JOIN Addresses AS A ON A.AddressType = 'C' AND F.COMPANYCODE  = A.COMPANYCODE
                    WHERE 
                        RowNum = 1 ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC;";

            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt, new Dictionary<string, object> { { dbconn.ParamSyntax + "YEAR", item.sYear ?? "" } });
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }
            // As in the query above, a failed fill is reported only through bResult and sErrMsg.
            return dt;
        }
        /// <summary>
        /// Get Stock Option
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns> 
        private bool GetStockOptionValue(DataTable dtGross, ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Reads the listed employees' APPD8B share rows for the year and company, leaving out
            // rows whose SHARE_TYPE is blank or NULL.
            sSQL = @" SELECT EMP_NO, SHARE_TYPE,GROSS_SOG,DATE_SOG FROM  APPD8B WHERE [YEAR] = " + DbConn.ParamSyntax + @"YEAR AND EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + @"')
 AND SHARE_TYPE <> '' AND SHARE_TYPE IS NOT NULL  AND COMPANYCODE = " + DbConn.ParamSyntax + @"COMPANY";

            // OpenTable loads the result into DbConn.dbDataSet under the name "tempStockOption",
            // which is read back on the next step.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempStockOption", new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" } });
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // If the employees have no share rows, dtGross is left unchanged and the method still
            // returns true.
            DataTable oldstock = DbConn.dbDataSet.Tables["tempStockOption"];
            if (oldstock.Rows != null && oldstock.Rows.Count > 0)
            {
                // Each gross row is updated in place, so the gains show up in the caller's dtGross
                // with no new table returned.
                foreach (DataRow dr in dtGross.Rows)
                {
                    DataRow[] new_stock_row = null;
                    new_stock_row = oldstock.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
                    if (new_stock_row.Length != 0)
                        CalcuateStock(new_stock_row, dr);
                }
            }
            return bResult;
        }
        /// <summary>
        /// This function calculates the option exercised and social income
        /// </summary>
        /// <param name="new_stock_row"></param> 
        private void CalcuateStock(DataRow[] new_stock_row, DataRow drgross)
        {
            // Each share row adds its GROSS_SOG to the gross row. For example, an ESOW row of 500
            // and a stock option row of 300 dated before the cutoff give the after-cutoff column
            // 500, PROFIT 500 and the before-cutoff column 300.
            foreach (DataRow dr in new_stock_row)
            {
                // Blank gross amounts are set to 0 first so the Convert.ToDecimal additions below
                // have a number to start from.
                if (drgross["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty)
                    drgross["PROFIT_BEFORE_2003"] = 0;
                if (drgross["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty)
                    drgross["PROFIT_AFTER_2003"] = 0;
                if (drgross["PROFIT"].ToString().Trim() == string.Empty)
                    drgross["PROFIT"] = 0;
                // A null or empty GROSS_SOG on the share row is also treated as 0.
                if (string.IsNullOrEmpty(dr["GROSS_SOG"].ToString()))
                    dr["GROSS_SOG"] = 0;

                // ESOW gains always count in both the after-cutoff column and PROFIT, whatever
                // DATE_SOG holds.
                if (dr["SHARE_TYPE"].ToString().Trim() == "ESOW")
                {
                    //SOG
                    drgross["PROFIT_AFTER_2003"] = Convert.ToDecimal(drgross["PROFIT_AFTER_2003"]) +
                        Convert.ToDecimal(dr["GROSS_SOG"]);

                    drgross["PROFIT"] = Convert.ToDecimal(drgross["PROFIT"]) +
                        Convert.ToDecimal(dr["GROSS_SOG"]);
                }
                else
                {
                    //Stock Option
                    if (dr["DATE_SOG"] != null && dr["DATE_SOG"].ToString().Trim() != string.Empty)
                    {
                        // Stock options with no DATE_SOG fall through and add nothing; dated ones
                        // are split on the fixed cutoff date in the code.
                        if (Convert.ToDateTime(dr["DATE_SOG"])
                            < Convert.ToDateTime("2003-01-01"))
                        {
                            // Gains dated before the cutoff go only to the before-cutoff column
                            // and are not added to PROFIT.
                            drgross["PROFIT_BEFORE_2003"] = Convert.ToDecimal(drgross["PROFIT_BEFORE_2003"]) +
                                Convert.ToDecimal(dr["GROSS_SOG"]);
                        }
                        else
                        {
                            // Gains on or after the cutoff are added to both the after-cutoff
                            // column and PROFIT.
                            drgross["PROFIT_AFTER_2003"] = Convert.ToDecimal(drgross["PROFIT_AFTER_2003"]) +
                                Convert.ToDecimal(dr["GROSS_SOG"]);
                            drgross["PROFIT"] = Convert.ToDecimal(drgross["PROFIT"]) +
                                Convert.ToDecimal(dr["GROSS_SOG"]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get Resident Value for Employer where value not manual overwrite and A - automatic generate
        /// </summary>
        /// <returns></returns>
        private bool GetResidentValue(DbConnect dbconn, bool bWithTrans, DataTable dtMain, string sYear, string EmpList, string Ir8AAdj,
            string BatchInd, bool IsAutoCompute, string CompanyCode, Int32 Revision)
        {
            int iNoOfDays = 0;

            DataTable dtIReXA = new DataTable();
            // Reads IRDX8A rows for the batch, the year and the company, for employees in EmpList
            // but not in Ir8AAdj. HaveRevisionQuery appends extra filter text built from BatchInd
            // and Revision, and the ISNULL wrappers turn missing amounts into 0 for the arithmetic
            // below.
            sSQL = @"SELECT EMPCODE, ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER, ISNULL(VALUE_OF_FURNITURE,0)VALUE_OF_FURNITURE, 
 ISNULL(NO_OF_DAY,0)NO_OF_DAY, 
 ISNULL(NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,
 FURNITURE_INDICATOR,
 ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,
 ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,
 ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,REC_ID,OVERWRITE FROM IRDX8A 
 WHERE BATCH_IND =" + dbconn.ParamSyntax + @"BATCH " + HaveRevisionQuery(BatchInd, Revision) + " AND  [YEAR] = " + dbconn.ParamSyntax + @"YEAR AND EMPCODE IN ('" + SqlTextList(EmpList) + @"') AND EMPCODE NOT IN ('" + SqlTextList(Ir8AAdj) + @"')
 AND COMPANYCODE=" + dbconn.ParamSyntax + "COMPANY";

            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dtIReXA, new Dictionary<string, object> { { dbconn.ParamSyntax + "BATCH", BatchInd ?? "" }, { dbconn.ParamSyntax + "YEAR", sYear ?? "" }, { dbconn.ParamSyntax + "COMPANY", CompanyCode ?? "" } });
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return false;
            }
            // No matching IRDX8A rows counts as success with nothing to update.
            if (dtIReXA == null || dtIReXA.Rows.Count == 0) return true;

            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                DataRow dr = dtMain.Rows[i];
                // The number of days in the year (from CommonAdapter.CalendarDays) is the
                // denominator that prorates the furniture value by NO_OF_DAY.
                iNoOfDays = CommonAdapter.CalendarDays(sYear);
                // An employee can have several IRDX8A rows (separate REC_IDs), and each one is
                // handled on its own.
                DataRow[] drIReXA = dtIReXA.Select("EMPCODE='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");

                if (drIReXA.Length != 0)
                {
                    for (int j = 0; j < drIReXA.Length; j++)
                    {
                        DataRow sdr = drIReXA[j];
                        // Rows flagged "T" in OVERWRITE are left as entered; rows this method
                        // writes get "F", so later runs compute them again.
                        if (sdr["OVERWRITE"].ToString().Trim() == "T") continue;
                        double dFurnitureValue = 0;
                        double dFormulaValue = 0;
                        double dResidenceValue = 0;
                        // Rows with neither a furniture value nor a furniture rent have nothing to
                        // compute and are skipped.
                        if (Convert.ToDouble(sdr["VALUE_OF_FURNITURE"]) == 0 &&
                            Convert.ToDouble(sdr["FURNITURE_RENT"]) == 0) continue;

                        // When IsAutoCompute is false, nothing is computed or written and the
                        // method still returns true.
                        if (IsAutoCompute)
                        {
                            // A positive furniture value takes precedence; FURNITURE_RENT is used
                            // only when the furniture value is not positive.
                            if (Convert.ToDouble(sdr["VALUE_OF_FURNITURE"]) > 0)
                            {
                                // Prorated, per-sharer value. For example, 1000 × (183 / 365) / 2
                                // gives about 250.685, which CommonAdapter.Truncate with 2 places
                                // reduces to 250.68 if it drops the extra digits.
                                dFurnitureValue = Convert.ToDouble(sdr["VALUE_OF_FURNITURE"]) * (Convert.ToDouble(sdr["NO_OF_DAY"]) / iNoOfDays) / Convert.ToInt16(sdr["NO_OF_EMP_SHARE"]);
                                dFurnitureValue = CommonAdapter.Truncate(dFurnitureValue, 2);
                                // The indicator sets the extra formula share: "F" takes half of
                                // the furniture value and "P" takes 0.4. Any other indicator
                                // leaves the formula value at 0, so the residence value is the
                                // furniture value alone.
                                if (sdr["FURNITURE_INDICATOR"].ToString().Trim() == "F")
                                {
                                    dFormulaValue = 0.5 * dFurnitureValue;
                                }
                                else if (sdr["FURNITURE_INDICATOR"].ToString().Trim() == "P")
                                {
                                    dFormulaValue = 0.4 * dFurnitureValue;
                                }
                                dFormulaValue = CommonAdapter.Truncate(dFormulaValue, 2);
                                // Continuing the example, F gives 125.34 + 250.68 = 376.02, and an
                                // AV_RENT_EMPLOYEE of 100 then brings the stored residence value
                                // to 276.02.
                                dResidenceValue = dFormulaValue + dFurnitureValue;
                            }
                            else if (Convert.ToDouble(sdr["FURNITURE_RENT"]) > 0)
                            {
                                // Rent is used as it stands, with no proration and no formula
                                // share, so the formula value written for such rows stays 0.
                                dResidenceValue = Convert.ToDouble(sdr["FURNITURE_RENT"]);
                            }
                            
                            //substract employee contributions
                            dResidenceValue -= Convert.ToDouble(sdr["AV_RENT_EMPLOYEE"]);

                            //Always update certain fields such as 
                            //furniture value and residence value
                            if (!UpdateResidentValue(dbconn, bWithTrans, "F", dFormulaValue, dResidenceValue
                            , sYear, sdr["EMPCODE"].ToString(), sdr["REC_ID"].ToString()))
                            {
                                // The first failed update stops the loop and returns false; rows
                                // already updated in earlier iterations are not rolled back here.
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Update Residence Value manual or compute automatically
        /// </summary>
        /// 
        private bool UpdateResidentValue(DbConnect DbConn, bool bWithTrans
            , string OverWrite, double FurnitureValue, double ResidentValue, string Year, string EmpNo, string RecID)
        {
            // htData holds the columns to set and htWhere the key columns, which
            // CommonAdapter.UpdateTable combines into a single update of IRDX8A.
            Dictionary<string, object> htData = new Dictionary<string, object>();
            Dictionary<string, object> htWhere = new Dictionary<string, object>();
            CommonAdapter adt = new CommonAdapter();
            // The residence value is written together with the computed formula value (passed in
            // as FurnitureValue) and the OVERWRITE flag.
            htData.Add("RESIDENCE_VALUE", ResidentValue);
            htData.Add("FURNITURE_VALUE", FurnitureValue);
            htData.Add("OVERWRITE", OverWrite);
            htData.Add("REC_ID", RecID);
            // The row is matched by employee, year and REC_ID, so only the one IRDX8A record this
            // value was computed from is changed.
            htWhere.Add("EMPCODE", EmpNo);
            htWhere.Add("YEAR", Year);
            htWhere.Add("REC_ID", RecID);

            bResult = adt.UpdateTable(ref DbConn, bWithTrans, "IRDX8A", htData, htWhere, "", "", "", "");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Get Medical Benefit Amount for Employer including single or multiple moc codes
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DataTable GetMedicalBenefit(DbConnect DbConn, DataTable dt, DataTable dtMco, DataTable dtMain, bool bWithTrans, CommonClass item, bool IsIncludeBIK
            , CommonAdapter adt)
        {
            // Builds one benefit row per matching medical amount: EMP_NO, the amount as
            // BENEFIT_IN_KIND, and the IRAS map code as BFIELD.
            DataTable dtMedFund = new DataTable();
            dtMedFund.Columns.Add(new DataColumn("EMP_NO", typeof(System.String)));
            dtMedFund.Columns.Add(new DataColumn("BENEFIT_IN_KIND", typeof(System.Decimal)));
            dtMedFund.Columns.Add(new DataColumn("BFIELD", typeof(System.String)));
            // An empty or missing amount table gives null rather than an empty table, so callers
            // must check for null.
            if (dt == null || dt.Rows.Count == 0) return null;

            // Only employees present in dtMain are collected, even if dt holds amounts for others.
            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                // When dtMco has rows for an employee, only medical amounts in the periods listed
                // for that employee are taken; employees absent from dtMco keep all their amounts.
                if (dtMco != null && dtMco.Rows.Count > 0)
                {
                    DataRow[] drMcoList = dtMco.Select("EMP_NO='" + SqlText(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
                    if (drMcoList.Length != 0)
                    {
                        for (int j = 0; j < drMcoList.Length; j++)
                        {
                            // Matches dt's MED_PERIOD (year then two-digit month, as built by
                            // GetMedicalAmount) against the PERIOD column of each dtMco row.
                            DataRow[] dr = dt.Select("MED_PERIOD='" + drMcoList[j]["PERIOD"].ToString().Trim() + "' AND EMP_NO='" + SqlText(drMcoList[j]["EMP_NO"].ToString().Trim()) + "'");
                            for (int k = 0; k < dr.Length; k++)
                            {
                                DataRow drmed = dtMedFund.NewRow();
                                drmed["EMP_NO"] = dr[k]["EMP_NO"];
                                drmed["BENEFIT_IN_KIND"] = dr[k]["AMOUNT"];
                                drmed["BFIELD"] = dr[k]["IRAS_MAPCODE"];
                                dtMedFund.Rows.Add(drmed);
                            }
                        }
                    }
                    else
                    {
                        // The employee has no dtMco rows, so every medical amount for that
                        // employee is taken.
                        DataRow[] dr = dt.Select("EMP_NO='" + SqlText(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
                        if (dr.Length != 0)
                        {
                            for (int j = 0; j < dr.Length; j++)
                            {
                                DataRow drmed = dtMedFund.NewRow();
                                drmed["EMP_NO"] = dr[j]["EMP_NO"];
                                drmed["BENEFIT_IN_KIND"] = dr[j]["AMOUNT"];
                                drmed["BFIELD"] = dr[j]["IRAS_MAPCODE"];
                                dtMedFund.Rows.Add(drmed);
                            }
                        }
                    }
                }
                else
                {
                    // With no dtMco rows at all, every listed employee keeps all medical amounts.
                    DataRow[] dr = dt.Select("EMP_NO='" + SqlText(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
                    if (dr.Length != 0)
                    {
                        for (int j = 0; j < dr.Length; j++)
                        {
                            DataRow drmed = dtMedFund.NewRow();
                            drmed["EMP_NO"] = dr[j]["EMP_NO"];
                            drmed["BENEFIT_IN_KIND"] = dr[j]["AMOUNT"];
                            drmed["BFIELD"] = dr[j]["IRAS_MAPCODE"];
                            dtMedFund.Rows.Add(drmed);
                        }
                    }
                }
            }
            // The rows are collapsed with BENEFIT_IN_KIND as the value column. With IsIncludeBIK
            // they are keyed by employee and map code, so each BFIELD stays separate; without it,
            // all of an employee's amounts share one key.
            if (IsIncludeBIK)
                dtMedFund = adt.DistinctColumns(dtMedFund, new List<string>() { "EMP_NO", "BFIELD" }
                , new List<string>() { "BENEFIT_IN_KIND" });
            else dtMedFund = adt.DistinctColumns(dtMedFund, new List<string>() { "EMP_NO" }
                , new List<string>() { "BENEFIT_IN_KIND" });

            return dtMedFund;
        }
        /// <summary>
        /// Get Medical Benefit Amount for Employer including single or multiple moc codes
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DataTable GetMedicalAmount(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dt = new DataTable();

            // The inner query totals employer amounts per employee, medical date and map code.
            // MED_PERIOD joins the first four characters of style 120 (the year) and the first two
            // of style 101 (the month), so a March claim gets the year digits followed by "03".
            // The outer query then totals per employee, period and map code. Rows with an empty or
            // NULL IRAS_MAPCODE do not match the <> '' test.
            sSQL = @"SELECT A.EMPCODE EMP_NO,Sum(EMPLOYER_AMOUNT)AMOUNT,MED_PERIOD,IRAS_MAPCODE 
 FROM(SELECT EMPCODE, 
                SUM(ISNULL(EMPLOYER_AMOUNT,0))EMPLOYER_AMOUNT, 
                (CONVERT(CHAR(4), MEDICAL_DATE, 120) 
                  + CONVERT(CHAR(2), MEDICAL_DATE, 101))MED_PERIOD, 
                CODE.IRAS_MAPCODE 
         FROM   MEDICAL, 
                CODE 
         WHERE  CODE.CODE = MEDICAL.MEDICAL_CODE 
                AND CODE.CATEGORY = 'MED' 
                AND MEDICAL_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + @"' AND '" + item.dToDate.ToString("MM-dd-yyyy") + @"'
                AND IRAS_MAPCODE <> '' 
                AND EMPCODE IN ('" + SqlTextList(item.sEmployeeList) + @"') 
         GROUP  BY EMPCODE, 
                   MEDICAL_DATE, 
                   IRAS_MAPCODE)A 
 GROUP  BY EMPCODE,MED_PERIOD,IRAS_MAPCODE 
 ORDER BY EMPCODE,MED_PERIOD";

            // The date bounds are inlined into the SQL as MM-dd-yyyy text, and BETWEEN includes
            // both bounds.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            // A failed query still returns the table, with the error left in sErrMsg.
            return dt;
        }

        /// <summary>
        /// Remove Data Row from Datatable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dr"></param>
        private void RemoveDataRow(DataTable dt, DataRow[] dr)
        {
            // Each row in dr must belong to dt; an empty array does nothing, and a null array
            // fails on dr.Length.
            if (dr.Length != 0)
            {
                foreach (DataRow r in dr)
                {
                    dt.Rows.Remove(r);
                }
            }
        }
        /// <summary>
        /// This function sum all the employee column data 
        /// </summary>
        /// <param name="drold"></param>
        /// <param name="drnew"></param>
        private void SumDataRowGross(DataRow[] drold, DataRow[] drnew)
        {
            // Adds the first row of drold into the first row of drnew for each listed column,
            // leaving drold unchanged. For example, an old GROSSWAGE of 1200 and a new one of 800
            // leave 2000 in the new row. Only index 0 of each array is used, so an empty array
            // throws, and a DBNull value makes Convert.ToDecimal throw.
            drnew[0]["GROSSWAGE"] = Convert.ToDecimal(drold[0]["GROSSWAGE"]) + Convert.ToDecimal(drnew[0]["GROSSWAGE"]);
            drnew[0]["BONUS"] = Convert.ToDecimal(drold[0]["BONUS"]) + Convert.ToDecimal(drnew[0]["BONUS"]);
            drnew[0]["DIRECTORFEE"] = Convert.ToDecimal(drold[0]["DIRECTORFEE"]) + Convert.ToDecimal(drnew[0]["DIRECTORFEE"]);
            drnew[0]["COMMISSIONAMT"] = Convert.ToDecimal(drold[0]["COMMISSIONAMT"]) + Convert.ToDecimal(drnew[0]["COMMISSIONAMT"]);
            drnew[0]["PENSIONAMT"] = Convert.ToDecimal(drold[0]["PENSIONAMT"]) + Convert.ToDecimal(drnew[0]["PENSIONAMT"]);
            drnew[0]["TRANSAMT"] = Convert.ToDecimal(drold[0]["TRANSAMT"]) + Convert.ToDecimal(drnew[0]["TRANSAMT"]);
            drnew[0]["ENTERAMT"] = Convert.ToDecimal(drold[0]["ENTERAMT"]) + Convert.ToDecimal(drnew[0]["ENTERAMT"]);
            drnew[0]["OTHERAMT"] = Convert.ToDecimal(drold[0]["OTHERAMT"]) + Convert.ToDecimal(drnew[0]["OTHERAMT"]);
            drnew[0]["GRATUITY_AMT"] = Convert.ToDecimal(drold[0]["GRATUITY_AMT"]) + Convert.ToDecimal(drnew[0]["GRATUITY_AMT"]);
            drnew[0]["COMPENSATION_AMT"] = Convert.ToDecimal(drold[0]["COMPENSATION_AMT"]) + Convert.ToDecimal(drnew[0]["COMPENSATION_AMT"]);
            drnew[0]["NOTICEPAY_AMT"] = Convert.ToDecimal(drold[0]["NOTICEPAY_AMT"]) + Convert.ToDecimal(drnew[0]["NOTICEPAY_AMT"]);
            drnew[0]["EX_GRATIA_AMT"] = Convert.ToDecimal(drold[0]["EX_GRATIA_AMT"]) + Convert.ToDecimal(drnew[0]["EX_GRATIA_AMT"]);
            drnew[0]["OTHERS_AMT"] = Convert.ToDecimal(drold[0]["OTHERS_AMT"]) + Convert.ToDecimal(drnew[0]["OTHERS_AMT"]);
            drnew[0]["ACCRUED_2"] = Convert.ToDecimal(drold[0]["ACCRUED_2"]) + Convert.ToDecimal(drnew[0]["ACCRUED_2"]);
            drnew[0]["ACCRUED_1"] = Convert.ToDecimal(drold[0]["ACCRUED_1"]) + Convert.ToDecimal(drnew[0]["ACCRUED_1"]);
            drnew[0]["FUND_PAID_EMPLOYER"] = Convert.ToDecimal(drold[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDecimal(drnew[0]["FUND_PAID_EMPLOYER"]);
            drnew[0]["AV_RENT_EMPLOYER"] = Convert.ToDecimal(drold[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(drnew[0]["AV_RENT_EMPLOYER"]);
            drnew[0]["OTHER_CPFEE"] = Convert.ToDecimal(drold[0]["OTHER_CPFEE"]) + Convert.ToDecimal(drnew[0]["OTHER_CPFEE"]);
            drnew[0]["OTHER_CPFER"] = Convert.ToDecimal(drold[0]["OTHER_CPFER"]) + Convert.ToDecimal(drnew[0]["OTHER_CPFER"]);
            drnew[0]["VARIANCE_ER"] = Convert.ToDecimal(drold[0]["VARIANCE_ER"]) + Convert.ToDecimal(drnew[0]["VARIANCE_ER"]);
            drnew[0]["OVERSEA_CONT_EE"] = Convert.ToDecimal(drold[0]["OVERSEA_CONT_EE"]) + Convert.ToDecimal(drnew[0]["OVERSEA_CONT_EE"]);
            drnew[0]["EECONTRIBUTE"] = Convert.ToDecimal(drold[0]["EECONTRIBUTE"]) + Convert.ToDecimal(drnew[0]["EECONTRIBUTE"]);
            drnew[0]["EREXCESSVOL"] = Convert.ToDecimal(drold[0]["EREXCESSVOL"]) + Convert.ToDecimal(drnew[0]["EREXCESSVOL"]);
            drnew[0]["AG"] = Convert.ToDecimal(drold[0]["AG"]) + Convert.ToDecimal(drnew[0]["AG"]);
            drnew[0]["FUND1"] = Convert.ToDecimal(drold[0]["FUND1"]) + Convert.ToDecimal(drnew[0]["FUND1"]);
            drnew[0]["FUND2"] = Convert.ToDecimal(drold[0]["FUND2"]) + Convert.ToDecimal(drnew[0]["FUND2"]);
            drnew[0]["TOTAL_D"] = Convert.ToDecimal(drold[0]["TOTAL_D"]) + Convert.ToDecimal(drnew[0]["TOTAL_D"]);
        }
        /// <summary>
        /// This function sum all the Deduction column data 
        /// </summary>
        /// <param name="drold"></param>
        /// <param name="drnew"></param>
        private void SumDataDeduction(DataRow[] drold, DataRow[] drnew)
        {
            // Same merge as SumDataRowGross, limited to the two fund deduction columns and with
            // the same index 0 and DBNull rules.
            drnew[0]["FUND1"] = Convert.ToDecimal(drold[0]["FUND1"]) + Convert.ToDecimal(drnew[0]["FUND1"]);
            drnew[0]["FUND2"] = Convert.ToDecimal(drold[0]["FUND2"]) + Convert.ToDecimal(drnew[0]["FUND2"]);
        }
    }
}
