/*
 * Produces an allowance and deduction master listing as a FlexCel Excel report. FillInDropDownList
 * returns distinct allowance codes with descriptions for a selector. LoadData and LoadData2 turn a
 * comma-separated code list and the login period's year into an ALLOWNCE query, then bundle its
 * rows with a company-name table and a user-id table in a new DataSet. CreateReport chooses a
 * loader by the template file name, passes the dataset and two report variables to FlexCelReport
 * and runs it over the opened template. All database access goes through csReportFlex with the
 * connection token it supplies.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class csWebRptAllowDeductList
    {

        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. ab'c becomes
        /// ab''c; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region STATICMETHOD

        /// <summary>
        /// Returns every distinct code and description pair from ALLOWNCE with a non-empty code,
        /// across all years, sorted by code; a code whose description differs between rows appears
        /// once per description.
        /// </summary>
        public static DataTable FillInDropDownList(string sYear)
        {
            DbToken lDbToken;
            lDbToken = csReportFlex.GetDataConnToken();
            DataTable dtList = new DataTable();
            string cQuery = "Select distinct Allow_code, [DESC] as AllowDesc from Allownce Where IsNull(Allow_code,'') <> '' order by Allow_Code ";
            dtList = csReportFlex.FillDataSetForReport(lDbToken, cQuery, "DDLAllowanceCodesTable");
            return dtList;
        }

        /// <summary>
        /// Builds and returns a three-table DataSet (AllowanceMasterTable, CompanyTable, UserID)
        /// for the selected codes in the login year, or null if the main query fails. orderbystr
        /// names the single column to sort by in ascending order.
        /// </summary>
        public static DataSet LoadData(string allowcode1, string orderbystr)
        {
            DbToken lDbToken;
            lDbToken = csReportFlex.GetDataConnToken();
            string allowWhere;
            allowWhere = "";
           
            //select allowance case records by YEAR
            string yearAllowance = "2009";
            // The year is the first four characters of the login Period and replaces the initial
            // value.
            yearAllowance = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);

            // Quotes in the codes are doubled, then each comma closes one literal and opens the
            // next, e.g. "A01,B02" gives Allow_Code in ('A01','B02'); a null allowcode1 throws
            // here.
            allowWhere = " and Allow_Code in ('" + allowcode1.Replace("'", "''").Replace(",", "','") + "') and Year='" + yearAllowance + "' ";

            string cSelectedCompanies = "";

            string cCompanyNameLogon = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetCompanyNameLogon();
            string cCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            String cCountry = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (cCountry == "") cCountry = "SINGAPORE";
            cSelectedCompanies = "select Top 1 companyname from Companies where CompanyCode='" + SqlText(cCompanyCode) + "' ";


            // Flag columns set to 'T' come out as YES and anything else as NO; GRPFormula is the
            // description of the CODE row in category DAI matching IS_GROSS_RATEPAY. The sort
            // column is wrapped in brackets with any ] doubled, so the whole value is read as a
            // single column name.
            string queryListSQL = " select Distinct Allow_Code , [DESC] as AllowDesc, BField, " +
                    " IS_FUND   ,  IS_TAX  , " +
            "CASE WHEN IS_OT = 'T' THEN 'YES' ELSE 'NO' end as IS_OT, " +
            "CASE WHEN IS_NSP = 'T' THEN 'YES' ELSE 'NO' end as IS_NSP, " +
            "CASE WHEN IS_NPL= 'T' THEN 'YES' ELSE 'NO' end as IS_NPL, " +
            "CASE WHEN IS_GRP = 'T' THEN 'YES' ELSE 'NO' end as IS_GRP , " +
            "FORMULA_CODE, " +
            " (Select top 1 [DESC] from CODE where CATEGORY='DAI' and RTRIM(code)= RTRIM(IS_GROSS_RATEPAY)) as GRPFormula  " +
            "  from ALLOWNCE Where (IsNull(ALLOW_Code,'') <> '') " + allowWhere + " order by [" + (orderbystr ?? "").Replace("]", "]]") + "] asc";
            string GUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string queryUserIDSQL = " select Top 1 '" + SqlText(GUserId) + "' as UserID from Companies " +
                           "Where " +
                           "(IsNull(CompanyName,'') <> '') " +
                           "order by CompanyName asc";

            // This call only checks that the query runs; the rows placed in the DataSet come from
            // FillDataSetForReport below, which runs the same query again.
            bool TableExist = csReportFlex.OpenTable(lDbToken, queryListSQL, "AllowanceMasterTable");
            if (!TableExist)
            {
                return null;
            }

            DataSet dataSet = new DataSet();
            DataTable dtgMain = new DataTable();
            DataTable dtCompany = new DataTable();
            DataTable dtUserID = new DataTable();
            dtgMain = csReportFlex.FillDataSetForReport(lDbToken, queryListSQL, "AllowanceMasterTable");
            // The company and user-id queries are not checked first like the main query.
            dtCompany = csReportFlex.FillDataSetForReport(lDbToken, cSelectedCompanies, "CompanyTable");
            dtUserID = csReportFlex.FillDataSetForReport(lDbToken, queryUserIDSQL, "UserID");
            
            dataSet.Tables.Clear();
            dataSet.Tables.Add(dtgMain);
            dataSet.Tables.Add(dtCompany);
            dataSet.Tables.Add(dtUserID);
            // Trims trailing padding for the template; DataRow column lookup ignores case, so
            // BFIELD matches BField, and each named column must exist or the indexer throws.
            foreach (DataRow dRow in dtgMain.Rows)
            {
                dRow["Allow_Code"] = dRow["Allow_Code"].ToString().TrimEnd();
                dRow["AllowDesc"] = dRow["AllowDesc"].ToString().TrimEnd();
                dRow["IS_FUND"] = dRow["IS_FUND"].ToString().TrimEnd();
                dRow["IS_TAX"] = dRow["IS_TAX"];
                dRow["IS_OT"] = dRow["IS_OT"].ToString().TrimEnd();
                dRow["IS_NSP"] = dRow["IS_NSP"].ToString().TrimEnd();
                dRow["IS_NPL"] = dRow["IS_NPL"].ToString().TrimEnd();
                dRow["IS_GRP"] = dRow["IS_GRP"].ToString().TrimEnd();
                dRow["BFIELD"] = dRow["BFIELD"].ToString().TrimEnd();
                dRow["FORMULA_CODE"] = dRow["FORMULA_CODE"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtUserID.Rows)
            {
                dRow["UserID"] = dRow["UserID"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtCompany.Rows)
            {
                // CompanyName finds the companyname column through the same case-insensitive
                // lookup.
                dRow["CompanyName"] = dRow["CompanyName"].ToString().TrimEnd();
            }
            return dataSet;
        }
        /// <summary>
        /// Same selection, tables and return rules as LoadData, with extra columns for the detailed
        /// layout.
        /// </summary>
        public static DataSet LoadData2(string allowcode1, string orderbystr)
        {
            DbToken lDbToken;
            lDbToken = csReportFlex.GetDataConnToken();
            string allowWhere;
            allowWhere = "";
         
            //select allowance case records by YEAR
            string yearAllowance = "2009";
            // The year is the first four characters of the login Period and replaces the initial
            // value.
            yearAllowance = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);

            allowWhere = " and Allow_Code in ('" + allowcode1.Replace("'", "''").Replace(",", "','") + "') and Year='" + yearAllowance + "' ";

            string cSelectedCompanies = "";

            string cCompanyNameLogon = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetCompanyNameLogon();
            string cCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            String cCountry = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (cCountry == "") cCountry = "SINGAPORE";
            cSelectedCompanies = "select Top 1 companyname from Companies where CompanyCode='" + SqlText(cCompanyCode) + "' ";
          
            // Beyond the LoadData columns it adds descriptions from CODE category DAI for
            // CROSS_RATE and DAYRATE_FMLR_CODE, and the description of a same-year allowance whose
            // BACKALLOW points at this code. IS_DEDUCTION becomes T for T or Y and F otherwise;
            // IS_GROSS_WAGE maps A to YES, D to NO and anything else to an empty string.
            // Calc_type, Rate_type, Rate and Factor_Unit are passed through.
            string queryListSQL = "select Distinct Allow_Code , [DESC] as AllowDesc, BField, " +
                    " IS_FUND   ,  IS_TAX  , " +
            "CASE WHEN IS_OT = 'T' THEN 'YES' ELSE 'NO' end as IS_OT, " +
            "CASE WHEN IS_NSP = 'T' THEN 'YES' ELSE 'NO' end as IS_NSP, " +
            "CASE WHEN IS_NPL= 'T' THEN 'YES' ELSE 'NO' end as IS_NPL, " +
            "CASE WHEN IS_GRP = 'T' THEN 'YES' ELSE 'NO' end as IS_GRP , " +
            "FORMULA_CODE, " +
            " (Select top 1 [DESC] from CODE where CATEGORY='DAI' and RTRIM(code)= RTRIM(IS_GROSS_RATEPAY)) as GRPFormula  " +


            " , " +
            " (Select top 1 [DESC] from CODE where CATEGORY='DAI' and RTRIM(code)= RTRIM(CROSS_RATE)) as CrossFormula  " +
            
                   " , " +
            " (Select top 1 [DESC] from CODE where CATEGORY='DAI' and RTRIM(code)= RTRIM(DAYRATE_FMLR_CODE)) as DAYRATEFMLRCODE  " +

            " , " +
            " (Select top 1 [DESC] from ALLOWNCE AA where AA.Year=ALLOWNCE.YEAR and AA.BACKALLOW=ALLOWNCE.ALLOW_CODE) as BackPayAllowance  " +
            

            " , " +
            " case when IS_DEDUCTION in ('T','Y') then 'T' else 'F' end as IS_DEDUCTION  " +
                  " , " +
            " case when IS_GROSS = 'A' then 'YES' " +
            " when IS_GROSS = 'D' then 'NO' else '' end as IS_GROSS_WAGE  " +
        
            " , " +
            " Calc_type, " +
            " Rate_type, Rate " +
            
            "  , " +
            "  Factor_Unit " +

      "  from ALLOWNCE Where (IsNull(ALLOW_Code,'') <> '') " + allowWhere + " order by [" + (orderbystr ?? "").Replace("]", "]]") + "] asc";
            string GUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string queryUserIDSQL = " select Top 1 '" + SqlText(GUserId) + "' as UserID from Companies " +
                           "Where " +
                           "(IsNull(CompanyName,'') <> '') " +
                           "order by CompanyName asc";

            // Only this main query is checked before the three tables are filled; the fill runs
            // the query again.
            bool TableExist = csReportFlex.OpenTable(lDbToken, queryListSQL, "AllowanceMasterTable");
            if (!TableExist)
            {
                return null;
            }

            DataSet dataSet = new DataSet();
            DataTable dtgMain = new DataTable();
            DataTable dtCompany = new DataTable();
            DataTable dtUserID = new DataTable();
            dtgMain = csReportFlex.FillDataSetForReport(lDbToken, queryListSQL, "AllowanceMasterTable");
            dtCompany = csReportFlex.FillDataSetForReport(lDbToken, cSelectedCompanies, "CompanyTable");
            dtUserID = csReportFlex.FillDataSetForReport(lDbToken, queryUserIDSQL, "UserID");
            dataSet.Tables.Clear();
            dataSet.Tables.Add(dtgMain);
            dataSet.Tables.Add(dtCompany);
            dataSet.Tables.Add(dtUserID);
            foreach (DataRow dRow in dtgMain.Rows)
            {
                dRow["Allow_Code"] = dRow["Allow_Code"].ToString().TrimEnd();
                dRow["AllowDesc"] = dRow["AllowDesc"].ToString().TrimEnd();
                dRow["IS_FUND"] = dRow["IS_FUND"].ToString().TrimEnd();
                dRow["IS_TAX"] = dRow["IS_TAX"];
                dRow["IS_OT"] = dRow["IS_OT"].ToString().TrimEnd();
                dRow["IS_NSP"] = dRow["IS_NSP"].ToString().TrimEnd();
                dRow["IS_NPL"] = dRow["IS_NPL"].ToString().TrimEnd();
                dRow["IS_GRP"] = dRow["IS_GRP"].ToString().TrimEnd();
                dRow["BFIELD"] = dRow["BFIELD"].ToString().TrimEnd();
                dRow["FORMULA_CODE"] = dRow["FORMULA_CODE"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtUserID.Rows)
            {
                dRow["UserID"] = dRow["UserID"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtCompany.Rows)
            {
                dRow["CompanyName"] = dRow["CompanyName"].ToString().TrimEnd();
            }
            return dataSet;
        }

        //Create Report Function
        public static ExcelFile CreateReport(string fileName, string allowcode1, string orderbystr)
        {
            // Read before the try, so a missing session token throws out of this method instead of
            // giving null.
            string GUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            try
            {
                XlsFile Result = new XlsFile(true);

                if (!string.IsNullOrEmpty(fileName))
                {

                    Result.Open(fileName);

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dt = new DataSet();
                        // The match is case-sensitive: a template path containing "List" gets the
                        // LoadData columns, any other path gets the wider LoadData2 set.
                        if (fileName.Contains("List"))
                        {
                            dt = LoadData(allowcode1, orderbystr);
                        }
                        else
                        {
                            dt = LoadData2(allowcode1, orderbystr);
                        }

                        // A null dataset adds no tables, so the template runs without data.
                        if (dt != null)
                        {
                            fr.AddTable(dt);
                        }

                        // PRINTOPTIONS is set to an empty string and UserId carries the
                        // upper-cased session user for the template to show.
                        fr.SetValue("PRINTOPTIONS", "");
                        fr.SetValue("UserId", GUserId);

                        fr.Run(Result);
                    }

                    return Result;

                }
                else
                {
                    return null;
                }

            }
            catch (Exception e)
            {
                // Both branches return null; the only difference is a forced garbage collection
                // when the message mentions OutOfMemoryException.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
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

        #endregion

        /// <summary>
        /// Returns A4 whatever report type is passed.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4;
        }
    }
}
