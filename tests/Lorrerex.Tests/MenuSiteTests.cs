using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The menus of 019 over HTTP, signed in as ADMIN: the home page (IconMenu/Index) links the icon menus, and the
    /// icon menus (and the IRAS and IR21 menus they link) link the page that starts each job.
    /// </summary>
    public class MenuSiteTests
    {
        /// <summary>The start page of each job that the README names, as the menus link it (from /ePayroll/).</summary>
        private static readonly string[] JobStarts =
        {
            // Payroll icon menu: processing, records, bank, GL, statutory submissions, utilities
            "Payroll/process.aspx", "Payroll/processbonus_bonusparam.aspx", "Payroll/payrolltransfer.aspx",
            "Payroll/PayrollTransferByQuery.aspx", "Payroll/ProcessServicePoint.aspx", "Payroll/LongServiceAward.aspx",
            "Payroll/TransferClaimStandard.aspx", "Payroll/paydetail.aspx", "Payroll/paydetailbonus.aspx",
            "Payroll/paydetailspecial.aspx", "Payroll/N_ModifyPayrecord.aspx",
            "Bank/Default.aspx", "BankCashCheq/_Default.aspx", "AddOn/QuickEmployeeListingIndex.aspx", "AddOn/TimeCardReport.aspx",
            "GL/N_GLIndex.aspx", "GL/GLCodeSetup.aspx", "GL/GLLineSetup.aspx", "GL/CategoryMap.aspx", "GL/GLIndex_GARVILIO.aspx",
            "AddOn/WebCPFReturnLine.aspx", "AddOn/CPFReturnReport.aspx", "AddOn/CPFReturnPAT.aspx", "AddOn/CPFReturnPAL.aspx",
            "AddOn/WebRptSDFFWL.aspx", "ReportFlex/Malaysia/EPFDiskette.aspx", "ReportFlex/Malaysia/SocsoDiskReturn.aspx",
            "ReportFlex/Malaysia/CP39DisketteReturn.aspx", "ReportFlex/Malaysia/EAFormSetup.aspx", "ReportFlex/Malaysia/EForm.aspx",
            "ReportFlex/Malaysia/ZAKATBankSubmission.aspx", "ReportFlex/Malaysia/IBGFileTransfer.aspx",
            "ReportFlex/Indonesia/Form1721_A1.aspx", "ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx",
            "ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran.aspx", "ReportFlex/Indonesia/SPT_Masa_Pajak_Penghasilan_Pasal_21_26.aspx",
            "Payroll/lockperiod.aspx", "Payroll/filebackup.aspx", "Utility/N_InitializeNewYear.aspx",
            "Utility/TerminateInactiveStaff.aspx", "Utility/TransferEmployeeRecord.aspx", "ExportImport/Run.aspx",
            // IRAS menu: settings, the IR8A process, forms, prints, the e-submission file, the API
            "IrasIr21/IrasMenu.aspx", "IrasIr21/Ir21Menu.aspx", "IrasIr21/IrasUI/IRAS_ParameterSetup.aspx",
            "IrasIr21/IrasUI/ProcessIras.aspx", "IrasIr21/IrasUI/eSubmissionIncomeTax.aspx", "IrasIr21/IrasUI/IRAS_API.aspx",
            "IrasIr21/IrasUI/ApiDataDownload.aspx", "IrasIr21/IrasUI/CancellationAPI.aspx", "IrasIr21/IrasUI/SubmittedSummaryDetails.aspx",
            "IrasIr21/IrasUI/IRASDialogFilter.aspx",
            // report icon menus
            "ReportFlex/PayRollIndex.aspx", "ReportFlex/PayHistoryIndex.aspx", "ReportFlex/YTDDetailReportIndex.aspx",
            "ReportFlex/PaymentVarianceIndex.aspx", "ReportFlex/LeaveCostingIndex.aspx", "ReportFlex/LeavAndBonuAccrualRpt.aspx",
            "ReportFlex/CostCenterAllocationReport.aspx", "ReportFlex/PivotTableReport.aspx", "Reports/rptPayslip.aspx",
            "Report/WebRptLabourSurvey.aspx", "Report/DataItems.aspx",
            "ReportFlex/DemographicReport.aspx", "ReportFlex/FTEAndHeadCount.aspx", "ReportFlex/MatrixIndex.aspx",
            "ReportFlex/CustomizeReport/TotalSalaryReport.aspx", "ReportFlex/FTEReport_MELRARA.aspx",
            "ReportFlex/TALRENIX/PayrollCostingReport.aspx", "MailMerge/MailMerge.aspx",
        };

        /// <summary>
        /// From the home page through the icon menus (and the menus they link) every job's start page is linked, and
        /// each linked page opens (no 404 or 500).
        /// </summary>
        [Fact]
        public void HomePageMenusLinkEachJobsStartPage()
        {
            // Pages the walk opens keep rows of their own: the labour survey maps the pay groups it finds (CODE GR#), the
            // mail merge its standard template (FLEXREPORT), the FTE report the leave codes (CUSTOMIZED_CODE LEA).
            object lastCode = Read("SELECT ISNULL(MAX(ID), 0) FROM CODE WHERE CATEGORY = 'GR#'").Rows[0][0];
            bool template = Read("SELECT REPORTID FROM FLEXREPORT WHERE RPTNAME = 'StandardTemplate'").Rows.Count > 0;
            System.Data.DataTable leaveFlags = Read("SELECT CODE, DESCR, MAPCODE1, MAPCODE2 FROM CUSTOMIZED_CODE WHERE CATEGORY = 'LEA'");
            try
            {
                Walk();
            }
            finally
            {
                Run(new Dictionary<string, object> { { "@LAST", lastCode } }, "DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST");
                if (!template)
                    Run("DELETE FROM FLEXREPORT WHERE RPTNAME = 'StandardTemplate'");
                Run("DELETE FROM CUSTOMIZED_CODE WHERE CATEGORY = 'LEA'");
                foreach (System.Data.DataRow row in leaveFlags.Rows)
                    Run(new Dictionary<string, object> { { "@C", row[0] }, { "@D", row[1] }, { "@M1", row[2] }, { "@M2", row[3] } }, "INSERT INTO CUSTOMIZED_CODE (CODE, CATEGORY, DESCR, MAPCODE1, MAPCODE2) VALUES (@C, 'LEA', @D, @M1, @M2)");
            }
        }

        private static void Walk()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                var root = new Uri(WebSite.EPayroll);
                var linked = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                var menus = new Queue<string>(new[] { "IconMenu/Index.aspx" });
                var seenMenus = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                while (menus.Count > 0)
                {
                    string menu = menus.Dequeue();
                    if (!seenMenus.Add(menu)) continue;
                    foreach (Match m in Regex.Matches(site.Get(menu), "href=\"([^\"#]+)\""))
                    {
                        string href = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                        if (href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || !href.Contains(".aspx")) continue;
                        Uri target = new Uri(new Uri(root, menu), href);
                        if (!target.AbsolutePath.StartsWith(root.AbsolutePath)) continue;
                        string path = target.PathAndQuery.Substring(root.AbsolutePath.Length);
                        string page = path.Split('?')[0];
                        if (Regex.IsMatch(page, "^IconMenu/IconMenu_|Menu\\.aspx$"))
                            menus.Enqueue(path);
                        linked.Add(path);
                    }
                }

                var pages = new HashSet<string>(linked.Select(p => p.Split('?')[0]), StringComparer.OrdinalIgnoreCase);
                Assert.Empty(JobStarts.Where(j => !pages.Contains(j)));

                var failed = new List<string>();
                // Pages that open only after a choice made elsewhere (README): the batch group viewer reads a session
                // value no page sets; the IRAS CPF setups need the IRAS selection's company, year and UEN.
                string[] afterChoice = { "CompanySetup/BatchReport.aspx", "IrasIr21/IrasUI/IRAS_VOL.aspx", "IrasIr21/IrasUI/IRAS_MOSQSetup.aspx" };
                foreach (string path in linked.Where(p => !seenMenus.Contains(p) && !afterChoice.Contains(p)))
                {
                    try
                    {
                        string html = site.Get(path);
                        if (html.Contains("txtPassword") && html.Contains("btnLogin"))
                        {
                            failed.Add(path + ": the sign-in page");
                            site.SignIn();
                        }
                    }
                    catch (HttpRequestException e) { failed.Add(path + ": " + e.Message.Split('\n')[0]); }
                }
                Assert.True(failed.Count == 0, string.Join("\n", failed));
            }
        }
    }
}
