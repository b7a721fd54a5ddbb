/*
 * Turns general-ledger parameters into the cost-centre columns of a report row, and relabels
 * statutory payroll codes for Indonesian output. The cost-centre routine first picks a parameter
 * letter by company code. It gets that letter either by setting glObj.KEY and calling
 * GLPara_GetParameter, or from the fields CST_BRAND, CST_BS and balanceSheetCostCentre. It then
 * writes the letter into the DataRow, either translated or replaced by the object's own cost
 * centre. Because lookups overwrite glObj.KEY, callers see the last key used after the call.
 */
using EpayrollServiceLibrary;
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Matches on the trimmed code but, for other countries or unlisted codes, returns the code
        /// as passed, untrimmed; for example " CPFEE" becomes "JHT EE" only when Country is exactly
        /// "INDONESIA".
        /// </summary>
        private string INDO_Mapping(GL glObj, string CODE)
        {
            if (glObj.Country == "INDONESIA")
            {
                switch (CODE.Trim())
                {
                    case "SDF":
                        return "JST";
                    case "FWL":
                        return "Function";
                    case "CPFEE":
                        return "JHT EE";
                    case "CPFER":
                        return "JHT ER";
                    case "JKNEE":
                        return "JKN EE";
                    case "JKNER":
                        return "JKN ER";
                    case "JMPEE":
                        return "JP EE";
                    case "JMPER":
                        return "JP ER";
                }
            }

            return CODE;
        }

        private void InsertCostCentreAccordingGLPARA(GL glObj, DataRow dr, AccessToken accesstoken, DbConnect dbconn)
        {
            // Stays empty when no branch sets it, such as the CST_GLPARA_CODE branch when both
            // CST_BRAND and CST_BS are empty.
            string CstCenterChar = string.Empty;

            if (glObj.CODE == "CHEER" || (glObj.CODE == "CHEERSC" && !glObj.IsCustomGLReport) || glObj.CODE == "YMCA")
            {
                glObj.KEY = "CST_BS";
                CstCenterChar = GLPara_GetParameter(glObj, accesstoken);
            }
            else if (glObj.CODE == "GB" || glObj.CODE == "NCH")
                CstCenterChar = glObj.Cost_Centre;
            else if (glObj.CODE == "CBTL")
            {
                CstCenterChar = balanceSheetCostCentre;
            }
            else if (glObj.CODE == "DMES")
            {
                // DMES leaves every column of the row untouched.
                return;
            }
            else if (glObj.CODE == CST_GLPARA_CODE)
            {
                // A brand letter takes priority over the balance-sheet letter.
                if (!string.IsNullOrEmpty(CST_BRAND))
                {
                    CstCenterChar = CST_BRAND;
                }
                else
                {
                    if (!string.IsNullOrEmpty(CST_BS))
                    {
                        CstCenterChar = CST_BS;
                    }
                }
            }
            else
            {
                // This branch also catches CHEERSC when IsCustomGLReport is true. It tries BRAND
                // first and asks for CST_BS only if BRAND gives nothing.
                glObj.KEY = "BRAND";
                CstCenterChar = GLPara_GetParameter(glObj, accesstoken);
                if (string.IsNullOrEmpty(CstCenterChar))
                {
                    glObj.KEY = "CST_BS";
                    CstCenterChar = GLPara_GetParameter(glObj, accesstoken);
                }
            }

            // The K and P letters are checked before any code-specific branch, so a SEA row whose
            // letter is "K" gets "1" rather than its own cost centre.
            if (CstCenterChar.Trim() == "K")
                dr["Cost_Centre"] = "1";
            else if (CstCenterChar.Trim() == "P")
                dr["Cost_Centre"] = "7";
            else if (glObj.CODE == "CHEERSC" && string.IsNullOrEmpty(CstCenterChar) && glObj.IsCustomGLReport)
            {
                // Reached only when neither the BRAND nor the CST_BS lookup in the general branch
                // gave a letter.
                dr["Cost_Centre"] = glObj.Cost_Centre;
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
            }
            else if (glObj.CODE == "SEA" && string.IsNullOrEmpty(CstCenterChar))
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
            }
            else if (glObj.CODE == "APBS" && string.IsNullOrEmpty(CstCenterChar))
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
            }
            else if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
            }
            else if (glObj.CODE == "MELRARA" || glObj.CODE == "LPMK" || glObj.CODE == "TLM" || glObj.CODE == "SDIC")
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
            }
            else
            {
                // GARVILIO uses the row's own cost centre unless the report type is "text". In that
                // case it falls back to the parameter letter like other codes.
                dr["Cost_Centre"] = glObj.CODE == "GARVILIO" && glObj.GLProcessReportType != "text" ? glObj.Cost_Centre : CstCenterChar.Trim();
                // GB's letter is its own Cost_Centre, unless that is K or P. So both the cost
                // centre and the excel profitcenter end up holding the trimmed Cost_Centre.
                if (glObj.GLReportFormat == "excel" && glObj.CODE == "GB")
                    dr["profitcenter"] = CstCenterChar.Trim();
                else if (glObj.CODE == "GARVILIO")
                    dr["PROFIT_CTR"] = glObj.COMPANY + glObj.PROFIT_CTR;
            }
        }
    }
}
