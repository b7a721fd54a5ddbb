/*
 * Fills in the columns of one ledger posting row at a time. Each method takes the row by ref and
 * reads the row's own GLTYPE, Debit_Credit, PayCode, GLCode and LineDesc values. Most also read
 * the employee row, the period or the GL setup object, then write one or a few derived columns.
 * Many methods branch on GLTYPE "P" versus "B" or on the debit/credit flag. So anything that reads
 * GLCode or GLTYPE depends on whether the bonus account methods, which overwrite both, have
 * already run. Lookups use code tables loaded through the data-access classes or tables and lists
 * held in class fields, and the head-count method appends to one of those shared tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL 
    {
        #region RenderHead_Line

     
        #region RenderLine_Text
        /// <summary>
        /// Builds line text only for GLTYPE "P" or "B"; any other type leaves LINE_TEXT as it was.
        /// MonthName is cut to three characters and Year to characters 2-3, so a four-character
        /// year keeps its last two. A shorter MonthName or Year makes Substring throw. Example:
        /// DIVISION "OPS" and LineDesc "Basic" give "OPS Payroll-Mmm yy (Basic)".
        /// </summary>
        private void RenderLine_Text(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                dr["LINE_TEXT"] = dr["DIVISION"].ToString().Trim() + " Payroll-" + period.MonthName.Substring(0, 3) + " " + period.Year.Substring(2, 2) + " (" + dr["LineDesc"].ToString().Trim() + ")";
            }
            else if (dr["GLTYPE"].ToString().Trim() == "B")
            {
                // "B" rows get the same text as "P" rows plus a dash and the trimmed Cost_Centre,
                // e.g. "...(Basic)-CC10".
                dr["LINE_TEXT"] = dr["DIVISION"].ToString().Trim() + " Payroll-" + period.MonthName.Substring(0, 3) + " " + period.Year.Substring(2, 2) + " (" + dr["LineDesc"].ToString().Trim() + ")-" + dr["Cost_Centre"].ToString().Trim();
            }
        }
        #endregion

        #region RenderFINANCIAL_COMPANY
        /// <summary>
        /// Looks up the employee's COMPANY in the company-code mapping table and copies the first
        /// matching row's FINANCIAL_COMPANY; no match writes an empty string. The mapping table is
        /// requested again on every call, as in the other company-mapping methods in this class.
        /// </summary>
        private void RenderFINANCIAL_COMPANY(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            DataTable dtCOMPANYCODE_MAPPING_FACTOR = GetCOMPANYCODE_MAPPING_FACTOR();
            DataRow[] drArrCOMPANYCODE_MAPPING = dtCOMPANYCODE_MAPPING_FACTOR.Select("COMPANY_CODE='" + drEmployee["COMPANY"] + "'");

            if (drArrCOMPANYCODE_MAPPING.Count() > 0)
                dr["FINANCIAL_COMPANY"] = drArrCOMPANYCODE_MAPPING[0]["FINANCIAL_COMPANY"].ToString().Trim();
            else
                dr["FINANCIAL_COMPANY"] = "";
        }
        #endregion

        #region RenderBUSINESS_PARTNER
        /// <summary>
        /// Same company-code lookup as RenderFINANCIAL_COMPANY, writing BUSINESS_PARTNER instead;
        /// first match wins and no match gives "".
        /// </summary>
        private void RenderBUSINESS_PARTNER(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            DataTable dtCOMPANYCODE_MAPPING_FACTOR = GetCOMPANYCODE_MAPPING_FACTOR();
            DataRow[] drArrCOMPANYCODE_MAPPING = dtCOMPANYCODE_MAPPING_FACTOR.Select("COMPANY_CODE='" + drEmployee["COMPANY"] + "'");

            if (drArrCOMPANYCODE_MAPPING.Count() > 0)
                dr["BUSINESS_PARTNER"] = drArrCOMPANYCODE_MAPPING[0]["BUSINESS_PARTNER"].ToString().Trim();
            else
                dr["BUSINESS_PARTNER"] = "";
        }
        #endregion

        #region RenderBUSINESS_UNITS
        /// <summary>
        /// Same company-code lookup again, writing BUSINESS_UNITS from the first matching row or ""
        /// when none matches.
        /// </summary>
        private void RenderBUSINESS_UNITS(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            DataTable dtCOMPANYCODE_MAPPING_FACTOR = GetCOMPANYCODE_MAPPING_FACTOR();
            DataRow[] drArrCOMPANYCODE_MAPPING = dtCOMPANYCODE_MAPPING_FACTOR.Select("COMPANY_CODE='" + drEmployee["COMPANY"] + "'");

            if (drArrCOMPANYCODE_MAPPING.Count() > 0)
                dr["BUSINESS_UNITS"] = drArrCOMPANYCODE_MAPPING[0]["BUSINESS_UNITS"].ToString().Trim();
            else
                dr["BUSINESS_UNITS"] = "";
        }
        #endregion

        #region RenderTransactionReference
        /// <summary>
        /// Builds a reference from COMPANY plus characters 2-5 of period.Value, then adds a suffix
        /// chosen by the debit/credit flag and pay code. The first four conditions are the same
        /// ones RenderLineOrder uses. period.Value needs at least six characters or Substring
        /// throws. Example: COMPANY "C01", Value "abcdef" and debit GROSS_WAGE give "C01cdef
        /// Gross".
        /// </summary>
        private void RenderTransactionReference(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "GROSS_WAGE")
            {
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + " Gross";
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "CPFER")
            {
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + " CPFER";
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "SDF")
            {
                // Pay code SDF is written with the suffix " SDL", not with the pay code itself.
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + " SDL";
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "C" && dr["PayCode"].ToString().Trim() == "GROSS_CPFER_SDL")
            {
                // The credit GROSS_CPFER_SDL line carries no suffix at all, e.g. "C01cdef".
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2);
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "GROSS_CPFER_SDL")
            {
                // The debit GROSS_CPFER_SDL line uses the row's Project column, which
                // RenderFreeField fills, so Project must be set before this runs or the suffix is
                // whatever it already held.
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + " " + dr["Project"].ToString().Trim();
            }
            else
            {
                // Fallback for every other combination, including a blank flag; apostrophes in
                // LineDesc are doubled, so "Men's" becomes "Men''s".
                dr["TRANS_REF"] = drEmployee["COMPANY"].ToString().Trim() + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + " " + dr["LineDesc"].ToString().Trim().Trim().Replace("'", "''");
            }
        }
        #endregion

        #region RenderLineOrder
        /// <summary>
        /// Assigns a sort position. The four specific pay-code lines get 1 to 4, remaining credits
        /// get 5 and remaining debits get 6, so ordinary credits sort ahead of ordinary debits. A
        /// debit GROSS_CPFER_SDL line falls through to 6. A row whose flag is neither "D" nor "C"
        /// keeps its existing LineOrder.
        /// </summary>
        private void RenderLineOrder(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "GROSS_WAGE")
            {
                dr["LineOrder"] = 1;
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "CPFER")
            {
                dr["LineOrder"] = 2;
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D" && dr["PayCode"].ToString().Trim() == "SDF")
            {
                dr["LineOrder"] = 3;
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "C" && dr["PayCode"].ToString().Trim() == "GROSS_CPFER_SDL")
            {
                dr["LineOrder"] = 4;
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                dr["LineOrder"] = 6;
            }
            else if (dr["Debit_Credit"].ToString().Trim() == "C")
            {
                dr["LineOrder"] = 5;
            }
        }
        #endregion

        #region RenderFreeField
        /// <summary>
        /// Reads the employee's free-field codes Code1 to Code6 through EmpMiscDAL and spreads them
        /// over six columns; only the first returned row is used. With no row, every column is
        /// blanked except ProfitAndCostCentre, which still follows the GLCODE rule.
        /// </summary>
        private void RenderFreeField(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            DataTable dtGl_FreeField = null;
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            ReportUtility reportUtility = new ReportUtility();
            reportUtility.EmpNo = drEmployee["EMP_CODE"].ToString().Trim();
            dtGl_FreeField = empMiscDAL.GetGL_FreeFieldByColumnName(reportUtility, "Code1,Code2,Code3,Code4,Code5,Code6", zo);

            if (dtGl_FreeField != null && dtGl_FreeField.Rows.Count > 0)
            {
                // The null test does not catch DBNull, but DBNull.ToString() returns an empty
                // string, so a database null still ends up as "".
                dr["Project"] = dtGl_FreeField.Rows[0]["Code1"] == null ? "" : dtGl_FreeField.Rows[0]["Code1"].ToString().Trim();
                dr["Activity"] = dtGl_FreeField.Rows[0]["Code2"] == null ? "" : dtGl_FreeField.Rows[0]["Code2"].ToString().Trim();
                dr["SundryCost"] = dtGl_FreeField.Rows[0]["Code3"] == null ? "" : dtGl_FreeField.Rows[0]["Code3"].ToString().Trim();
                dr["INFORLN_NO"] = dtGl_FreeField.Rows[0]["Code4"] == null ? "" : dtGl_FreeField.Rows[0]["Code4"].ToString().Trim();
                // Only a trimmed GLCODE of "099300" takes Code5 from the free fields; every other
                // code gets the fixed "A50".
                dr["ProfitAndCostCentre"] = dr["GLCODE"].ToString().Trim() == "099300" ? dtGl_FreeField.Rows[0]["Code5"] == null ? "" : dtGl_FreeField.Rows[0]["Code5"].ToString().Trim() : "A50";
                dr["DIM2"] = dtGl_FreeField.Rows[0]["Code6"] == null ? "" : dtGl_FreeField.Rows[0]["Code6"].ToString().Trim();
            }
            else
            {
                dr["Project"] = "";
                dr["Activity"] = "";
                dr["SundryCost"] = "";
                dr["INFORLN_NO"] = "";
                // Same GLCODE rule when there is no free-field row: "099300" gets a blank, any
                // other code gets "A50".
                dr["ProfitAndCostCentre"] = dr["GLCODE"].ToString().Trim() == "099300" ? "" : "A50";
                dr["DIM2"] = "";
            }
        }
        #endregion


        #region RenderDescription
        /// <summary>
        /// Chooses between two formats by the GL setup code. For "CBTL" it writes "SS001-", the
        /// division (FTTRAINEE shortened to FT), LineDesc with apostrophes doubled, then a dash and
        /// characters 2-5 of period.Value. For example, division "FTTRAINEE", LineDesc "Basic" and
        /// Value "abcdef" give "SS001-FT Basic-cdef". Any other code gives COMPANY + " Payroll " +
        /// those four characters.
        /// </summary>
        private void RenderDescription(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (glObj.CODE == "CBTL")
                dr["Description"] = "SS001-" + (drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "-" + period.Value.Substring(2, 2) + period.Value.Substring(4, 2);
            else
                dr["Description"] = drEmployee["COMPANY"].ToString().Trim() + " Payroll " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2);
        }
        #endregion

        #region RenderDEP_MAPCODE
        /// <summary>
        /// Same company-code lookup pattern, writing DEP_MAPCODE from the first matching row or ""
        /// when there is none.
        /// </summary>
        private void RenderDEP_MAPCODE(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            DataTable dtCOMPANYCODE_MAPPING_FACTOR = GetCOMPANYCODE_MAPPING_FACTOR();

            DataRow[] drArrCOMPANYCODE_MAPPING = dtCOMPANYCODE_MAPPING_FACTOR.Select("COMPANY_CODE='" + drEmployee["COMPANY"] + "'");

            if (drArrCOMPANYCODE_MAPPING.Count() > 0)
                dr["DEP_MAPCODE"] = drArrCOMPANYCODE_MAPPING[0]["DEP_MAPCODE"].ToString().Trim();
            else
                dr["DEP_MAPCODE"] = "";
        }
        #endregion
        #endregion

        #region RenderDR_GL

        #region RenderGLAccountAndDesc
        /// <summary>
        /// Builds the account from GLCODE and the description from GLCodeDesc. Each is followed by
        /// COMPANY joined directly to COSTCENTER, then COMPANY again, and "P" rows add "-OPR".
        /// Example: GLCODE "6100", COMPANY "C01" and COSTCENTER "200" give "6100-C01200-C01-OPR"
        /// for "P". Any other GLTYPE, blank included, gives "6100-C01200-C01".
        /// </summary>
        private void RenderGLAccountAndDesc(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                dr["GL_Account"] = dr["GLCODE"].ToString().Trim() + "-" + drEmployee["COMPANY"].ToString().Trim() + drEmployee["COSTCENTER"].ToString().Trim()
                                    + "-" + drEmployee["COMPANY"].ToString().Trim() + "-OPR";
                dr["GLDescription"] = dr["GLCodeDesc"].ToString().Trim() + "-" + drEmployee["COMPANY"].ToString().Trim() + drEmployee["COSTCENTER"].ToString().Trim()
                                    + "-" + drEmployee["COMPANY"].ToString().Trim() + "-OPR";
            }
            else
            {
                dr["GL_Account"] = dr["GLCODE"].ToString().Trim() + "-" + drEmployee["COMPANY"].ToString().Trim() + drEmployee["COSTCENTER"].ToString().Trim()
                                    + "-" + drEmployee["COMPANY"].ToString().Trim();
                dr["GLDescription"] = dr["GLCodeDesc"].ToString().Trim() + "-" + drEmployee["COMPANY"].ToString().Trim() + drEmployee["COSTCENTER"].ToString().Trim()
                                   + "-" + drEmployee["COMPANY"].ToString().Trim();
            }
        }
        #endregion

        #region RenderLineDescription
        /// <summary>
        /// Starts with the period end date's month abbreviation and two-digit year, uppercased and
        /// joined with no space; both use the current culture's formatting. Pay codes listed in
        /// payItemByEmployeeSplitList are followed by the employee name. All other pay codes get
        /// the department map code and category instead.
        /// </summary>
        private void RenderLineDescription(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (payItemByEmployeeSplitList.Contains(dr["PayCode"].ToString().Trim()))
            {
                dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim() + " "
                                    + drEmployee["EMP_NAME"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim();
            }
            else
            {
                dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim() + " "
                                    + drEmployee["DEPARTMENT_MAPCODE"].ToString().Trim() + " " + drEmployee["CATEGORY"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim();
            }
        }
        #endregion

        #region RenderPK
        /// <summary>
        /// Flags "D" rows as "40" and every other row, blanks included, as "50".
        /// </summary>
        private void RenderPK(ref DataRow dr, GL glObj)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D")
                dr["PK"] = "40";
            else
                dr["PK"] = "50";
        }
        #endregion

        #region RenderBusAandTEXT
        /// <summary>
        /// For "P" rows, looks up the row's Cost_Centre in code category CST and keeps only rows
        /// whose CODE matches ignoring case and padding. BusA takes the MAPCODE, and TEXT takes the
        /// first space-separated word of the description plus LineDesc, the uppercase month
        /// abbreviation and the four-digit year. If several rows match, the last one wins. If none
        /// match, BusA and TEXT are left as they were.
        /// </summary>
        private void RenderBusAandTEXT(ref DataRow dr, GL glObj, Period period)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                CodeDAL codeDAL = new CodeDAL();
                Code codeObj = new Code();
                codeObj.Category.Code = "CST";
                codeObj.CODE = dr["Cost_Centre"].ToString().Trim();
                DataTable dtCost_CentreList = new DataTable();
                dtCost_CentreList = codeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, zo);

                var filteredCost_Centre = from r in dtCost_CentreList.AsEnumerable()
                                          where r.Field<string>("CODE").Trim().ToUpper() == codeObj.CODE.Trim().ToUpper()
                                          select r;

                foreach (DataRow row in filteredCost_Centre.ToList())
                {
                    dr["BusA"] = row["MAPCODE"].ToString().Trim();

                    // Apostrophes are doubled before splitting, so a first word such as "O'Neil"
                    // is written as "O''Neil".
                    string Desc = row["DESC"].ToString().Trim().Replace("'", "''");
                    string[] Split = Desc.Split(' ');
                    dr["TEXT"] = Split[0].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "-" + period.EndDate.ToString("MMM").ToUpper().Trim() + " "
                    + period.EndDate.ToString("yyyy");
                }
            }
            else
            {
                // Every non-"P" row gets the fixed BusA "AM90" and a TEXT without the cost-centre
                // word, e.g. LineDesc "Basic" gives "Basic-" followed by month and year.
                dr["BusA"] = "AM90";
                dr["TEXT"] = dr["LineDesc"].ToString().Trim().Replace("'", "''") + "-" + period.EndDate.ToString("MMM").ToUpper().Trim() + " "
                    + period.EndDate.ToString("yyyy");

            }
        }
        #endregion

        #region RenderCost_Ctr
        /// <summary>
        /// For "P" rows the value is "AM" plus the last two characters of the trimmed Cost_Centre,
        /// e.g. "CC123" gives "AM23". A trimmed value shorter than two characters makes Substring
        /// throw. Other rows get a blank.
        /// </summary>
        private void RenderCost_Ctr(ref DataRow dr, GL glObj)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
                dr["Cost_Ctr"] = "AM" + dr["Cost_Centre"].ToString().Trim().Substring(dr["Cost_Centre"].ToString().Trim().Length - 2, 2);
            else
                dr["Cost_Ctr"] = "";
        }
        #endregion

        #region RenderSAP_COMPANY_AREACODE
        /// <summary>
        /// "P" rows get a blank area code; every other GLTYPE gets "0011".
        /// </summary>
        private void RenderSAP_COMPANY_AREACODE(ref DataRow dr, GL glObj)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
                dr["SAP_COMPANYAREACODE"] = "";
            else
                dr["SAP_COMPANYAREACODE"] = "0011";
        }
        #endregion

        #region RenderSAPCODE
        /// <summary>
        /// For "P" rows, loads the CST code mapping for glObj.Cost_Centre, not the row's own
        /// Cost_Centre column, and drops the first two characters of MAPCODE. So "AM12" becomes
        /// "12", while a code of two characters or fewer is kept whole. No mapping row, a DBNull or
        /// a blank MAPCODE all yield "".
        /// </summary>
        private void RenderSAPCODE(ref DataRow dr, GL glObj)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                CodeDAL codeMappingDAl = new CodeDAL();
                DataTable dtcodeTable = new DataTable();
                Dictionary<string, object> sqlwhere = new Dictionary<string, object>
                {
                    {"Category","CST"},
                    {"Code",glObj.Cost_Centre.Trim()}
                };

                dtcodeTable = codeMappingDAl.Load(new CodeMapping(), sqlwhere, zo);

                string mapCode = string.Empty;

                if (dtcodeTable != null && dtcodeTable.Rows.Count > 0)
                {
                    mapCode = (dtcodeTable.Rows[0]["MAPCODE"] == System.DBNull.Value || dtcodeTable.Rows[0]["MAPCODE"].ToString().Trim() == "") ? "" : dtcodeTable.Rows[0]["MAPCODE"].ToString().Trim();
                }
                dr["SAPCODE"] = mapCode.Length > 2 ? mapCode.Substring(2) : mapCode;
            }
            else
                dr["SAPCODE"] = "";
        }
        #endregion

        #region RenderSAP_INTERNALCODE
        /// <summary>
        /// Copies the header row's internal code, trimmed; the posting row's own values play no
        /// part.
        /// </summary>
        private void RenderSAP_INTERNALCODE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            dr["SAP_INTERNALCODE"] = drGLHeaderNew["SAP_INTERNAL_CODE"].ToString().Trim();
        }
        #endregion

        #region RenderGL_MEMOLINE
        private void RenderGL_MEMOLINE(ref DataRow dr, GL glObj, Period period)
        {
            dr["GL_MEMOLINE"] = "SALARY POSTING " + period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yyyy").ToUpper().Trim()
                                + "-" + dr["LineDesc"].ToString().Trim().Replace("'", "''");
        }
        #endregion

        #region RenderSAP_TEXTCODE
        /// <summary>
        /// Credit rows take the header's credit text code; every other flag, blanks included, takes
        /// the debit one.
        /// </summary>
        private void RenderSAP_TEXTCODE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "C")
                dr["SAP_TEXTCODE"] = drGLHeaderNew["SAP_TEXT_CODE_CR"].ToString().Trim();
            else
                dr["SAP_TEXTCODE"] = drGLHeaderNew["SAP_TEXT_CODE_DR"].ToString().Trim();
        }
        #endregion

        #region RenderSAP_CLDESC
        /// <summary>
        /// Looks up glObj.Category in code category CLS and writes the first row's description with
        /// apostrophes doubled; no row gives an empty CL_DESC.
        /// </summary>
        private void RenderSAP_CLDESC(ref DataRow dr, GL glObj)
        {
            CodeDAL codeDAL = new CodeDAL();
            DataTable dtcodeTable = new DataTable();
            Dictionary<string, object> sqlwhere = new Dictionary<string, object>
                    {
                        {"Category","CLS"},
                        {"Code",glObj.Category.Trim()}
                    };

            dtcodeTable = codeDAL.Load(new CodeMapping(), sqlwhere, zo);

            string codeDesc = string.Empty;

            if (dtcodeTable != null && dtcodeTable.Rows.Count > 0)
            {
                codeDesc = dtcodeTable.Rows[0]["DESC"].ToString().Trim().Replace("'", "''");
            }
            dr["CL_DESC"] = codeDesc;
        }
        #endregion

        #region RenderDIM1_2_3_6
        /// <summary>
        /// Copies cost centre and department from glObj and category from the employee, then finds
        /// the mapping row for that triple in dtGLDimensionCodeMapping. A match always sets
        /// IS_FUNDING but sets the four DIM columns only for "P" rows, so "B" rows keep their
        /// earlier DIM values. No match blanks the DIM columns and sets IS_FUNDING to "FALSE",
        /// which the bonus account methods treat as non-funded because they test for "1".
        /// </summary>
        private void RenderDIM1_2_3_6(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            dr["Cost_Centre"] = glObj.Cost_Centre;
            dr["Department_Code"] = glObj.Department;
            dr["Category"] = drEmployee["CATEGORY"].ToString().Trim();
            DataRow[] drArrGLDimensionCodeMapping = dtGLDimensionCodeMapping.Select("DEPARTMENT_CODE='" + glObj.Department + "' AND CATEGORY_CODE='" + drEmployee["CATEGORY"].ToString().Trim() + "' AND COSTCENTRE_CODE='" + glObj.Cost_Centre + "'");

            if (drArrGLDimensionCodeMapping.Length > 0)
            {

                dr["IS_FUNDING"] = drArrGLDimensionCodeMapping[0]["IS_FUNDING"].ToString().Trim();

                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    dr["DIM1_CostCenter"] = drArrGLDimensionCodeMapping[0]["DIM1_COSTCENTRE_CODE"].ToString().Trim();
                    dr["DIM2_Activity"] = drArrGLDimensionCodeMapping[0]["DIM2_ACTIVITY_CODE"].ToString().Trim();
                    dr["DIM3_Fund"] = drArrGLDimensionCodeMapping[0]["DIM3_FUND_CODE"].ToString().Trim();
                    dr["DIM6_DEPT"] = drArrGLDimensionCodeMapping[0]["DIM6_DEPT_CODE"].ToString().Trim();
                }
            }
            else
            {
                dr["DIM1_CostCenter"] = "";
                dr["DIM2_Activity"] = "";
                dr["DIM3_Fund"] = "";
                dr["DIM6_DEPT"] = "";
                dr["IS_FUNDING"] = "FALSE";
            }
        }
        #endregion

        #region RenderBonu_GL

        #region RenderBonuCpfErAccount

        /// <summary>
        /// Replaces GLCode and GLTYPE from one of four entries. IS_FUNDING "1" selects
        /// isFundCpfErDrCrDictionary and anything else the non-fund dictionary. "D" then takes
        /// DrAccount and DrGlType, and any other flag the Cr pair. IS_FUNDING comes from
        /// RenderDIM1_2_3_6, so without that call the row takes the non-fund accounts unless the
        /// column already holds "1".
        /// </summary>
        private void RenderBonuCpfErAccount(ref DataRow dr)
        {
            if (dr["IS_FUNDING"].ToString().Trim() == "1")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["GLCode"] = isFundCpfErDrCrDictionary["DrAccount"].ToString();
                    dr["GLTYPE"] = isFundCpfErDrCrDictionary["DrGlType"].ToString();
                }
                else
                {
                    dr["GLCode"] = isFundCpfErDrCrDictionary["CrAccount"].ToString();
                    dr["GLTYPE"] = isFundCpfErDrCrDictionary["CrGlType"].ToString();
                }
            }
            else
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["GLCode"] = noneFundCpfErDrCrDictionary["DrAccount"].ToString();
                    dr["GLTYPE"] = noneFundCpfErDrCrDictionary["DrGlType"].ToString();
                }
                else
                {
                    dr["GLCode"] = noneFundCpfErDrCrDictionary["CrAccount"].ToString();
                    dr["GLTYPE"] = noneFundCpfErDrCrDictionary["CrGlType"].ToString();
                }
            }
        }

        #endregion

        #region RenderBonuMapAccount
        /// <summary>
        /// Same selection as RenderBonuCpfErAccount, but the accounts come from
        /// isFundDrCrDictionary and noneFundDrCrDictionary. Methods that branch on GLTYPE give
        /// different results before and after this call.
        /// </summary>
        private void RenderBonuMapAccount(ref DataRow dr)
        {
            if (dr["IS_FUNDING"].ToString().Trim() == "1")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["GLCode"] = isFundDrCrDictionary["DrAccount"].ToString();
                    dr["GLTYPE"] = isFundDrCrDictionary["DrGlType"].ToString();
                }
                else
                {
                    dr["GLCode"] = isFundDrCrDictionary["CrAccount"].ToString();
                    dr["GLTYPE"] = isFundDrCrDictionary["CrGlType"].ToString();
                }
            }
            else
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["GLCode"] = noneFundDrCrDictionary["DrAccount"].ToString();
                    dr["GLTYPE"] = noneFundDrCrDictionary["DrGlType"].ToString();
                }
                else
                {
                    dr["GLCode"] = noneFundDrCrDictionary["CrAccount"].ToString();
                    dr["GLTYPE"] = noneFundDrCrDictionary["CrGlType"].ToString();
                }
            }
        }
        #endregion

        #region RenderAccountType
        /// <summary>
        /// Checks the trimmed GLCode against Bank_Acc: listed codes are labelled "Bank Account" and
        /// all others "G/L Account". The label reflects GLCode at call time, so a later GLCode
        /// replacement leaves it stale.
        /// </summary>
        private void RenderAccountType(ref DataRow dr)
        {
            if (Bank_Acc.Contains(dr["GLCode"].ToString().Trim()))
            {
                dr["ACCOUNT_TYPE"] = "Bank Account";
            }
            else
                dr["ACCOUNT_TYPE"] = "G/L Account";
        }
        #endregion

        #region RenderVatProd
        /// <summary>
        /// Sets VAT_PROD to "NGST" only for "P" rows whose GLCode is in NGST_ACC; every other row
        /// keeps whatever VAT_PROD it already had.
        /// </summary>
        private void RenderVatProd(ref DataRow dr)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                if (NGST_ACC.Contains(dr["GLCode"].ToString().Trim()))
                {
                    dr["VAT_PROD"] = "NGST";
                }
            }
        }
        #endregion

        #region RenderHeadCountTable
        /// <summary>
        /// Keeps one head-count row for each distinct combination of employee, the four DIM
        /// columns, department, category and cost centre among "P" rows. "B" rows are skipped
        /// entirely.
        /// </summary>
        private void RenderHeadCountTable(ref DataRow dr)
        {
            if (dr["GLType"].ToString().Trim() == "B")
            {

            }
            else
            {
                // The filter pins GLType to 'P', which matches the only rows this method ever
                // adds.
                DataRow[] drArrHNF = dtHeadCountHnf.Select("EMPCODE = '" + dr["EMPCODE"].ToString().Trim() +
                                                                "' AND DIM1_CostCenter = '" + dr["DIM1_CostCenter"].ToString().Trim() +
                                                                "' AND DIM6_DEPT ='" + dr["DIM6_DEPT"].ToString().Trim() +
                                                                "' AND DIM2_Activity ='" + dr["DIM2_Activity"].ToString().Trim() +
                                                                "' AND  DIM3_Fund = '" + dr["DIM3_Fund"].ToString().Trim() +
                                                                "' AND GLType ='P'" +
                                                                " AND Department_Code='" + dr["Department_Code"].ToString().Trim() +
                                                                "' AND Category='" + dr["Category"].ToString().Trim() +
                                                                "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "'");

                if (drArrHNF.Length == 0)
                {
                    //The same kind of HNF record is inserted only once,the HNF from bonu salary posting records will not be inserted into the table
                    DataRow newRow = dtHeadCountHnf.NewRow();
                    // ItemArray is assigned by position, so dtHeadCountHnf must have the same
                    // columns in the same order as the posting row's table; a length mismatch
                    // makes the assignment throw.
                    newRow.ItemArray = dr.ItemArray.DeepClone();
                    dtHeadCountHnf.Rows.Add(newRow);
                    // AcceptChanges marks every row of dtHeadCountHnf as unchanged, so the table
                    // holds no pending inserts afterwards.
                    dtHeadCountHnf.AcceptChanges();
                }
            }
        }
        #endregion

        #endregion

        #region RenderGLAccount
        /// <summary>
        /// Picks the account string in order. A dtMappedGroup row whose ACC equals GLCode gives CST
        /// + "." + SCOA, e.g. CST "C1" and SCOA "5000" give "C1.5000". Without one, "P" rows use
        /// the employee COSTCENTER and other rows the company map code, each followed by "." and
        /// GLCODE. Pay codes in GL_ASACCList then replace that with the bare GLCODE, but only on
        /// the unmapped path.
        /// </summary>
        private void RenderGLAccount(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //Mapping gl code
            DataRow[] drArrMappedGroup = dtMappedGroup.Select("ACC = '" + dr["GLCode"].ToString().Trim() + "'");
            if (drArrMappedGroup.Length != 0)
            {
                dr["GL_Account"] = drArrMappedGroup[0]["CST"].ToString().Trim() + "." + drArrMappedGroup[0]["SCOA"].ToString().Trim();
            }
            else
            {
                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    dr["GL_Account"] = drEmployee["COSTCENTER"].ToString().Trim() + "." + dr["GLCODE"].ToString().Trim();
                }
                else
                {
                    string MAPCODE = "";
                    // Entries are split on ":" into company and map code. The loop does not stop
                    // at a match, so the last entry for the company wins. With no entry, MAPCODE
                    // stays empty and the account starts with ".".
                    foreach (string drMAPCODE in COMMAPList)
                    {
                        List<string> commapCriteria = drMAPCODE.Split(':').ToList();
                        if (drEmployee["COMPANY"].ToString().Trim() == commapCriteria[0].ToString().Trim())
                            MAPCODE = commapCriteria[1].ToString().Trim();
                    }
                    dr["GL_Account"] = MAPCODE + "." + dr["GLCODE"].ToString().Trim();
                }

                if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                    dr["GL_Account"] = dr["GLCODE"].ToString().Trim();
            }
        }
        #endregion

        #region RenderGLDESC
        /// <summary>
        /// Sets GLCodeDesc only when GLCode maps in dtMappedGroup and its SCOA finds a row in
        /// dtGlCodeDetail; otherwise the existing description is kept.
        /// </summary>
        private void RenderGLDESC(ref DataRow dr, GL glObj)
        {
            DataRow[] drArrMappedGroup = dtMappedGroup.Select("ACC = '" + dr["GLCode"].ToString().Trim() + "'");
            if (drArrMappedGroup.Length != 0)
            {
                // SCOA goes into the filter without quotes, so it is parsed as a literal; "5000"
                // is compared as the number 5000.
                DataRow[] drArrGLCodeDetail = dtGlCodeDetail.Select("GLCODE =" + drArrMappedGroup[0]["SCOA"].ToString().Trim());
                if (drArrGLCodeDetail.Length != 0)
                    dr["GLCodeDesc"] = drArrGLCodeDetail[0]["DESC"].ToString().Trim();
            }
        }
        #endregion
        #endregion

    }
}
