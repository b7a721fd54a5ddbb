/*
 * Picks, for each left-menu section, the page a user lands on, by testing that section's menu
 * nodes against the access-right view dvAccessRight in a fixed order and returning the first page
 * whose node row has ALLOW_VIEW 'T'. Every lookup method writes its filter into the shared
 * expresion field and into dvAccessRight.RowFilter, and builds its answer in the shared sUrl
 * field, so each call overwrites what the previous call left there. The view also stays filtered
 * on the last node tried. Some branches also depend on session country, customized company, a
 * TORMENEX flag, the new_casual app setting and the EMS_ONLY and CasualHourLimit fields. When
 * nothing matches, a method returns either an empty string or the default page it assigned before
 * its first test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.UI;
using Lorrerex;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll
{
    public partial class LeftMenuDataSet
    {
       
        /// <summary>
        /// The body does nothing. Field initializers run before it, so loginId holds whatever
        /// EPayrollSession.sUserId is at the moment the instance is created, and does not pick up
        /// later session changes.
        /// </summary>
        public LeftMenuDataSet()
        {
        }

        /// <summary>
        /// Static and public, so all instances share one list, and any code that adds or removes an
        /// entry changes it for every instance at once. Entries are plain strings, so a
        /// List.Contains check against this list is exact and case-sensitive.
        /// </summary>
        public static List<string> customizedGLIDs = new List<string>() { "ACCOR", "ADCO", "AMORE", "MELRARA", "ANH", "APBS", "APE", "BEYONICS", "BMWL", "BRH", 
            "BS", "CBM", "CBTL", "CHEER", "CHEERSC", "COND", "COSCO", "DRANOZO", "GARVILIO", "DMES", "EXCLITAS","GB", "GHOTEL", "HIP", "HNF", "ITSO",
             "JCD", "KAER", "KDF", "LPMK", "MONGODBSG", "NBSG", "NCH", "NIPPON", "OMD", "PAN", "PAN_CL", "PANDORA", "PLPP", "PSSB", "QANTAS",
             "QUESS", "RAKUTEN", "RES", "ROCKET", "RSS", "SABRE", "ZALSAZO", "SAS", "SASS", "GARVOVAN", "SCC", "SCS", "SDIC", "SEA", "SIDLEY", "SMIT", "SNCF","SOAP", "ST", "STAD","TGS", "TLM", "PELVEZO", "UEMS", "YKGW",
             "YMCA", "YORK","KOUFU","UCT","GEPL", "WLE","TUAS", "PANDUIT","AESEN","AWAC", "TSA_SAP", "TSA_DIS", "DKSH", "TLL", "STRACO", "EVVIRIO" };
        /// <summary>
        /// The string settings that follow all start empty or "". Where the lookups below read one
        /// of them, an empty value makes a gated branch behave as if the feature were off.
        /// </summary>
        private string sCustomizedTORMENEX = string.Empty;
        private string sGLPayroll = string.Empty;
        private string sGLCatMap = string.Empty;
        private string sImportSet = string.Empty;
        private string sempinfoiras = string.Empty;
        private string emailPayslipNoti = string.Empty;
        private string emailIrasNoti = string.Empty;
        private string emailMergeNoti = string.Empty;
        private string emailRetention = string.Empty;
        private string sPayslipExpire = string.Empty;
        private string sChangeCategory = string.Empty;
        private string sEmsSubCode = string.Empty;     
        /// <summary>
        /// Holds the row filter most recently applied to dvAccessRight. After a lookup it names the
        /// last node tested, which is the matching node only when a page was found.
        /// </summary>
        private string expresion = string.Empty;
        /// <summary>
        /// Result buffer shared by every lookup method. Each method clears or presets it first, so
        /// a URL left by an earlier call never becomes the next call's fallback.
        /// </summary>
        private string sUrl = string.Empty;
        /// <summary>
        /// Compared with "1" only in the global-settings lookup. While it stays empty, it never
        /// blocks the Malaysian node 400016 test there.
        /// </summary>
        private string EMS_ONLY = "";

        private string loginId = EPayrollSession.sUserId;
        private string TranferClaim = "";
        private string medisavescheme = string.Empty;
        private string claim_giro = string.Empty;
        private string custoimze_mso = string.Empty;
        private string cust_mso = string.Empty;
        private string custoimze_accrual = string.Empty;
        private string cfgDocument = string.Empty;
        private string AllowanceAllocation = string.Empty;
        private string customizeMenu = string.Empty;
        private string salarystep = string.Empty;
        private string VariableServicePoint = string.Empty;
        private string PgpEncryptionPayslipAndIras = "";
        private string CpfUtility = "";
        private string customProrate = string.Empty;
        private string isCompanyOtCapping = string.Empty;
        /// <summary>
        /// Read with Trim in the casual lookup, so a value of only spaces counts as empty and
        /// selects the plain paging page rather than the OT one.
        /// </summary>
        private string CasualHourLimit = string.Empty;

        /// <summary>
        /// Tests parent 3005020 nodes 300010 to 300013 in that order and returns the first page the
        /// user may view. Node 300014 is tried last, and only for the TPL customized company. If
        /// nothing is viewable, the result is an empty string.
        /// </summary>
        private string GetEPayroll_UrlByAccessRight()
        {
            // Clearing the shared buffer makes the final return yield empty instead of a URL from
            // an earlier lookup.
            sUrl = string.Empty;
            expresion = "";
            expresion = "PARENT_ID = '3005020' AND NODE_ID = '300010' AND ALLOW_VIEW= 'T'";
            // Setting RowFilter re-filters the view in place, and Count then reflects only the
            // rows that pass. A positive count means the user holds a view right on this node. A
            // row for the node with any ALLOW_VIEW value other than 'T' counts as no right.
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_E_Payroll.aspx?link=main";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '3005020' AND NODE_ID = '300011' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    // Node 300011 leads to two pages. An exact "MALAYSIA" gets StatuRequirement,
                    // and every other country value, including empty or differently cased text,
                    // gets N_PayrollStatutoryReq.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/StatuRequirement.aspx";
                        return sUrl;
                    }
                    else
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_PayrollStatutoryReq.aspx";
                        return sUrl;
                    }
                }
                else
                {
                    expresion = "PARENT_ID = '3005020' AND NODE_ID = '300012' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_PayRollAllowDeduc.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '3005020' AND NODE_ID = '300013' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_PayrollNoticePeriod.aspx";
                            return sUrl;
                        }
                        else
                        {
                            // For any company other than TPL, node 300014 is never tested, so
                            // control falls through to return the empty URL.
                            if (EPayrollSession.Customize_Company == "TPL")
                            {
                                expresion = "PARENT_ID = '3005020' AND NODE_ID = '300014' AND ALLOW_VIEW= 'T'";
                                dvAccessRight.RowFilter = expresion;
                                if (dvAccessRight.Count > 0)
                                {
                                    sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_ThriftAndLoan.aspx";
                                    return sUrl;
                                }
                            }
                        }
                    }

                }
            }
            // Reached only when no tested node matched, so sUrl is still the empty string set at
            // the start.
            return sUrl;
        }

        /// <summary>
        /// Walks parent 1005010 nodes 200010 to 200019 in order, then 200021 for OES only, and
        /// returns the first page the user may view. Example: a user whose only rights are on
        /// 200013 and 200016 gets N_EMSEmployment, because 200013 is reached first. With no match,
        /// the result is empty.
        /// </summary>
        private string GetEMS_UrlByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            expresion = "PARENT_ID = '1005010' AND NODE_ID = '200010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                // Node 200010 is checked first, so a user who may view the EMS details page lands
                // there regardless of any other EMS rights.
                sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSDetails.aspx";
                return sUrl;                
            }
            else
            {
                expresion = "PARENT_ID = '1005010' AND NODE_ID = '200011' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    // The career node sends the LORREVEX customization to its own page under /LORREVEX.
                    // Every other company gets the standard career page.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/LORREVEX/N_EMSCareer_LORREVEX.aspx";
                        return sUrl;
                    }
                    else
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_Career.aspx";
                        return sUrl;
                    }
                }
                else
                {
                    expresion = "PARENT_ID = '1005010' AND NODE_ID = '200012' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        // Every branch that finds a right returns at once, so a single node's page
                        // is chosen even if later nodes are also viewable.
                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSBank.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '1005010' AND NODE_ID = '200013' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSEmployment.aspx";
                            return sUrl;
                        }
                        else
                        {
                            expresion = "PARENT_ID = '1005010' AND NODE_ID = '200014' AND ALLOW_VIEW= 'T'";
                            dvAccessRight.RowFilter = expresion;
                            if (dvAccessRight.Count > 0)
                            {
                                sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSAddress.aspx";
                                return sUrl;
                            }
                            else
                            {
                                expresion = "PARENT_ID = '1005010' AND NODE_ID = '200015' AND ALLOW_VIEW= 'T'";
                                dvAccessRight.RowFilter = expresion;
                                if (dvAccessRight.Count > 0)
                                {
                                    sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSLeaveBenefit.aspx";
                                    return sUrl;
                                }
                                else
                                {
                                    expresion = "PARENT_ID = '1005010' AND NODE_ID = '200016' AND ALLOW_VIEW= 'T'";
                                    dvAccessRight.RowFilter = expresion;
                                    if (dvAccessRight.Count > 0)
                                    {
                                        sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSCalendar.aspx";
                                        return sUrl;
                                    }
                                    else
                                    {
                                        expresion = "PARENT_ID = '1005010' AND NODE_ID = '200017' AND ALLOW_VIEW= 'T'";
                                        dvAccessRight.RowFilter = expresion;
                                        if (dvAccessRight.Count > 0)
                                        {
                                            sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSMisc.aspx";
                                            return sUrl;
                                        }
                                        else
                                        {
                                            expresion = "PARENT_ID = '1005010' AND NODE_ID = '200018' AND ALLOW_VIEW= 'T'";
                                            dvAccessRight.RowFilter = expresion;
                                            if (dvAccessRight.Count > 0)
                                            {
                                                sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSFreeField.aspx";
                                                return sUrl;
                                            }
                                            else
                                            {
                                                expresion = "PARENT_ID = '1005010' AND NODE_ID = '200019' AND ALLOW_VIEW= 'T'";
                                                dvAccessRight.RowFilter = expresion;
                                          
                                                if (dvAccessRight.Count > 0)
                                                {
                                                    
                                                    // Node 200019 is the last node tested for every
                                                    // company. After it, only OES users get one more
                                                    // chance.
                                                    sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSExitRecord.aspx";
                                                    return sUrl;
                                                    
                                                }
                                                else
                                                {
                                                    // The worker quarter transfer page is offered only
                                                    // to the OES customization. For other companies with
                                                    // no EMS right at all, the method ends with the
                                                    // empty URL.
                                                    if (EPayrollSession.Customize_Company == "OES")
                                                    {
                                                        expresion = "PARENT_ID = '1005010' AND NODE_ID = '200021' AND ALLOW_VIEW= 'T'";
                                                        dvAccessRight.RowFilter = expresion;
                                                        if (dvAccessRight.Count > 0)
                                                        {                                                           

                                                            sUrl = PathUtil.GetPayrollPath() + "/PayrollSetup/Worker_Quarter_Transfer.aspx";
                                                            return sUrl;                                                           
                                                        }                                                       
                                                    }                                                   
                                                }                                               

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Empty whenever no node matched, including the OES case where 200021 is not viewable.
            return sUrl;
        }

        /// <summary>
        /// Tests parent 5001020 nodes 500010 to 500013 in order. CompanyGeneral is preset as the
        /// answer, so the page is returned even when the user has none of these rights.
        /// </summary>
        private string GetCompany_UrlByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            // This preset is the fallback. It is what comes back when no node is viewable, and
            // also when 500013 is viewable but the company and country gate below fails.
            sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/CompanyGeneral.aspx";
            expresion = "PARENT_ID = '5001020' AND NODE_ID = '500010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/CompanyGeneral.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '5001020' AND NODE_ID = '500011' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    // The statutory requirement page is shared by all countries here, unlike the
                    // payroll and global lookups, which split on Malaysia.
                    sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/Company_SatutaryReq.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '5001020' AND NODE_ID = '500012' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/Company_Bank.aspx";
                        return sUrl;
                    }
                    else
                    {
                        // The branch below depends on this filter and on the company and country,
                        // so whenever nodes 500010 to 500012 are all missing, TPL and Malaysian
                        // users reach the employer bank page only if they may view 500013.
                        expresion = "PARENT_ID = '5001020' AND NODE_ID = '500013' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        // Example: a non-Malaysian, non-TPL user whose only right is 500013 fails
                        // this test and receives the preset CompanyGeneral page.
                        if (dvAccessRight.Count > 0 && (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Country == "MALAYSIA"))
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_CompanyEmployerBankSetup.aspx";
                            return sUrl;
                        }
                    }
                }
            }
            // Returns the preset CompanyGeneral page whenever no branch returned earlier.
            return sUrl;
        }

        /// <summary>
        /// Runs the same first-match walk over parent 4001030 nodes 400010 to 400016, with
        /// N_SystemSetting preset as the fallback result. Nodes 400015 and 400016 are gated by
        /// session or instance values as well as by rights.
        /// </summary>
        private string GetGlobal_UrlByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            // Because of this preset, the method never returns an empty string.
            sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_SystemSetting.aspx";
            expresion = "PARENT_ID = '4001030' AND NODE_ID = '400010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_SystemSetting.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '4001030' AND NODE_ID = '400011' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    // Node 400011 leads to the Malaysian misc-parameter page for an exact
                    // "MALAYSIA" and to the general one for any other country value.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_Mal_CompanyMiscParameter.aspx";
                        return sUrl;
                    }
                    else
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_CompanyMiscParameter.aspx";
                        return sUrl;
                    }
                }
                else
                {
                    expresion = "PARENT_ID = '4001030' AND NODE_ID = '400012' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_ProrateAllowanceSetup.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '4001030' AND NODE_ID = '400013' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            // The password setting page sits behind node 400013, so it is reached
                            // only when the user lacks view rights on 400010 to 400012.
                            sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_PwdSetting.aspx";
                            return sUrl;
                        }
                        else
                        {
                            expresion = "PARENT_ID = '4001030' AND NODE_ID = '400014' AND ALLOW_VIEW= 'T'";
                            dvAccessRight.RowFilter = expresion;
                            if (dvAccessRight.Count > 0)
                            {
                                sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_OTCeiling.aspx";
                                return sUrl;
                            }
                            else
                            {
                                // Node 400015 is considered only when the TORMENEX customization flag
                                // is exactly "1". If it is missing, the check below still runs.
                                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                                {
                                    expresion = "PARENT_ID = '4001030' AND NODE_ID = '400015' AND ALLOW_VIEW= 'T'";
                                    dvAccessRight.RowFilter = expresion;
                                    if (dvAccessRight.Count > 0)
                                    {
                                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/CusSetting.aspx";
                                        return sUrl;
                                    }
                                }
                                // This block runs even after the TORMENEX block has tested 400015
                                // without a match, since that block returns only on success. An
                                // EMS_ONLY value of "1" suppresses node 400016 even for Malaysian
                                // users who hold the right.
                                if (EPayrollSession.Country == "MALAYSIA" && EMS_ONLY != "1")
                                {
                                    expresion = "PARENT_ID = '4001030' AND NODE_ID = '400016' AND ALLOW_VIEW= 'T'";
                                    dvAccessRight.RowFilter = expresion;
                                    if (dvAccessRight.Count > 0)
                                    {
                                        sUrl = PathUtil.GetPayrollPath() + "/CompanySetup/N_RDCeiling.aspx";
                                        return sUrl;
                                    }
                                }                               
                            }

                        }
                    }

                }
            }
            // Falls back to N_SystemSetting, the page preset at the start.
            return sUrl;
        }

        /// <summary>
        /// Tests parent 1001040 node 100010 and then node 100012; node 100011 is not tested here.
        /// N_UserSetup is preset, so a user with neither right still gets that page.
        /// </summary>
        private string GetUserSetup_UrlAccessRight()
        {
            sUrl= string.Empty;
            expresion = "";
            sUrl = PathUtil.GetPayrollPath() + "/UserProfileSetup/N_UserSetup.aspx";
            expresion = "PARENT_ID = '1001040' AND NODE_ID = '100010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/UserProfileSetup/N_UserSetup.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '1001040' AND NODE_ID = '100012' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/UserProfileSetup/N_MenuSetup.aspx";
                    return sUrl;
                }                
            }
            // Holds the preset N_UserSetup page when neither node matched.
            return sUrl;
        }

        /// <summary>
        /// Chooses the casual-pay landing page under parent 10070000 by testing the even node ids
        /// 1070010 to 1070018 in order. It returns an empty string when none of them is viewable.
        /// </summary>
        private string GetCasual_UrlByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            expresion = "PARENT_ID = '10070000' AND NODE_ID = '1070010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                // Picks the data-entry page from the new_casual app setting: "1" gives
                // NewCasualDataEntry, and "2" gives one of the paging pages. A missing key, or any
                // other value such as "0" or " 1", falls to the classic CasualDataEntry page. The
                // null check stops ToString from being called on the null that AppSettings returns
                // for an absent key.
                if (ConfigurationManager.AppSettings["new_casual"] != null && ConfigurationManager.AppSettings["new_casual"].ToString() == "1")
                {
                    sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/NewCasualDataEntry.aspx";
                    return sUrl;
                }
                else if (ConfigurationManager.AppSettings["new_casual"] != null && ConfigurationManager.AppSettings["new_casual"].ToString() == "2")
                {
                    // Example: with new_casual set to "2", a CasualHourLimit of "8" selects the
                    // WithOT paging page, while "" or "  " selects the plain paging page.
                    if(this.CasualHourLimit.Trim() != string.Empty)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualDataEntryWithPagingWithOT.aspx";
                        return sUrl;
                    }
                    else
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualDataEntryWithPaging.aspx";
                        return sUrl;
                    }
                }
                else
                {
                    sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualDataEntry.aspx";
                    return sUrl;
                }
            }
            else
            {
                // Reached only without a view right on 1070010, so the new_casual setting has no
                // effect on the import, process, allowance or batch choices.
                expresion = "PARENT_ID = '10070000' AND NODE_ID = '1070012' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualImportData.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '10070000' AND NODE_ID = '1070014' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualProcess.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '10070000' AND NODE_ID = '1070016' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/CasualAllowAndDeduct.aspx";
                            return sUrl;
                        }
                        else
                        {
                            expresion = "PARENT_ID = '10070000' AND NODE_ID = '1070018' AND ALLOW_VIEW= 'T'";
                            dvAccessRight.RowFilter = expresion;
                            if (dvAccessRight.Count > 0)
                            {
                                sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/BatchNumberSetup.aspx";
                                return sUrl;
                            }
                        }
                    }
                }
            }
            // Empty when none of the five casual nodes is viewable.
            return sUrl;
        }

        /// <summary>
        /// Chooses the report landing page under parent 10075000 by testing nodes 1070020, 1070022
        /// and 1070024 in that order. No session or configuration value affects the choice, and the
        /// result is empty when none of them is viewable.
        /// </summary>
        private string GetCasualReport_UrlByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            expresion = "PARENT_ID = '10075000' AND NODE_ID = '1070020' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/OverallCostCenterSummaryReport.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '10075000' AND NODE_ID = '1070022' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/TransactionListingReport.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '10075000' AND NODE_ID = '1070024' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/CasualPaySetup/DepartmentSummary.aspx";
                        return sUrl;
                    }
                }
            }
            // Stays empty here because this method sets no default page before testing.
            return sUrl;
        }

        /// <summary>
        /// Walks parent 1001050 nodes 1001060 to 1001100 in steps of ten. MasterUserSetup is
        /// preset, so that page is also the result when no node is viewable.
        /// </summary>
        private string GetMasterUserSetup_UrlAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/MasterUserSetup.aspx";
            expresion = "PARENT_ID = '1001050' AND NODE_ID = '1001060' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/MasterUserSetup.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '1001050' AND NODE_ID = '1001070' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/MasterUserProfileSetup.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '1001050' AND NODE_ID = '1001080' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;

                    // Node 1001080 guards the user database access control page and is reached
                    // only without rights on 1001060 and 1001070.
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/UserDBAccessControl.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '1001050' AND NODE_ID = '1001090' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/DatabaseGroupSetup.aspx";
                            return sUrl;
                        }
                        else
                        {
                            expresion = "PARENT_ID = '1001050' AND NODE_ID = '1001100' AND ALLOW_VIEW= 'T'";
                            dvAccessRight.RowFilter = expresion;
                            if (dvAccessRight.Count > 0)
                            {
                                sUrl = PathUtil.GetPayrollPath() + "/MasterUserProfileSetup/DatabaseAssignment.aspx";
                                return sUrl;
                            }
                        }
                    }
                }
            }
            // Holds the preset MasterUserSetup page when none of the five nodes matched.
            return sUrl;
        }

        /// <summary>
        /// Chooses the utility landing page under parent 1002000, trying global change, then global
        /// rename, then mass photo upload. N_GlobalChange is preset as the fallback.
        /// </summary>
        private string GetGlobalChange_UrlAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            sUrl = PathUtil.GetPayrollPath() + "/Utility/N_GlobalChange.aspx";
            expresion = "PARENT_ID = '1002000' AND NODE_ID = '1002010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl = PathUtil.GetPayrollPath() + "/Utility/N_GlobalChange.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '1002000' AND NODE_ID = '1002020' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/Utility/N_GlobalRename.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '1002000' AND NODE_ID = '1002030' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/Utility/N_UploadMassPhoto.aspx";
                        return sUrl;
                    }
                }
            }
            // Returns the preset N_GlobalChange page when no utility node is viewable.
            return sUrl;
        }

        /// <summary>
        /// Chooses among the overtime pages in the customization folder for parent 10080000 nodes
        /// 10080010 to 10080040, in order: setup, data entry, process and batch setup. No company
        /// or country check is made, so the choice rests only on the rows in dvAccessRight.
        /// </summary>
        private string GetJobCostingByAccessRight()
        {
            sUrl = string.Empty;
            expresion = "";
            expresion = "PARENT_ID = '10080000' AND NODE_ID = '10080010' AND ALLOW_VIEW= 'T'";
            dvAccessRight.RowFilter = expresion;
            if (dvAccessRight.Count > 0)
            {
                sUrl =  PathUtil.GetPayrollPath() + "/Customization/EllevexInternal/OverTimeSetup.aspx";
                return sUrl;
            }
            else
            {
                expresion = "PARENT_ID = '10080000' AND NODE_ID = '10080020' AND ALLOW_VIEW= 'T'";
                dvAccessRight.RowFilter = expresion;
                if (dvAccessRight.Count > 0)
                {
                    sUrl = PathUtil.GetPayrollPath() + "/Customization/EllevexInternal/OverTimeDataEntry.aspx";
                    return sUrl;
                }
                else
                {
                    expresion = "PARENT_ID = '10080000' AND NODE_ID = '10080030' AND ALLOW_VIEW= 'T'";
                    dvAccessRight.RowFilter = expresion;
                    if (dvAccessRight.Count > 0)
                    {
                        sUrl = PathUtil.GetPayrollPath() + "/Customization/EllevexInternal/OverTimeProcess.aspx";
                        return sUrl;
                    }
                    else
                    {
                        expresion = "PARENT_ID = '10080000' AND NODE_ID = '10080040' AND ALLOW_VIEW= 'T'";
                        dvAccessRight.RowFilter = expresion;
                        if (dvAccessRight.Count > 0)
                        {
                            sUrl = PathUtil.GetPayrollPath() + "/Customization/EllevexInternal/BatchSetup.aspx";
                            return sUrl;
                        }
                    }
                }
            }
            // Empty when none of the four overtime nodes is viewable, since this method sets no
            // default page.
            return sUrl;
        }

    }
}
