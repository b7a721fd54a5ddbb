/*
 * Builds Excel reports and audit records for the bonus run page, which is one part of a partial
 * page class. CreateReportInvalidAudit fills the Reports/AuditInvalidData.xls template with the
 * given rows and session details, then clears the bonus, special and festive error flags. AuditAll
 * sends one audit entry, holding a field name and its new value for the current period and cycle,
 * to the audit service.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web.UI;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

using CrystalDecisions.Web;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BO;

using System.Web.Services;


using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        bool DO_SPEED_UP_CPF = false;

        bool IsSkipTransactionInProcess = false;

        System.Data.DataTable dtAWS = new System.Data.DataTable();
        System.Data.DataTable BonusRpt = new System.Data.DataTable();

        /// <summary>
        /// Returns the filled workbook, or null after a prompt when the template path is empty.
        /// </summary>
        public ExcelFile CreateReportInvalidAudit(System.Data.DataTable dt)
        {
            XlsFile xls = new XlsFile(true);

            var vTemplate = "Reports/AuditInvalidData.xls";

            DataSet ds = new DataSet();
            // FlexCel finds tables by name, so the template must use dt_audit_pending for these
            // rows.
            dt.TableName = "dt_audit_pending";
            ds.Tables.Add(dt);
            ds.AcceptChanges();

            if (!string.IsNullOrEmpty(vTemplate))
            {
                xls.Open(MapPath(vTemplate));
                using (FlexCelReport flexCelReport = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        flexCelReport.AddTable(ds);

                        flexCelReport.SetValue("CompanyName", EPayrollSession.sCompanyDesc);
                        flexCelReport.SetValue("UserID", EPayrollSession.sUserId);
                        flexCelReport.SetValue("ErrorCount", dt.Rows.Count);
                        flexCelReport.SetValue("Period", PERIOD + "/" + CYCLE);

                        // ReportName is set only for the LORREVEX company or when EMS approval is
                        // "Y"; otherwise it is not set.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                            flexCelReport.SetValue("ReportName", "Pending & Disapprove Employee(s) Listing.");
                        else if (EPayrollSession.EmsApproval == "Y")
                            flexCelReport.SetValue("ReportName", "EMS Pending / Rejected Listings.");

                        flexCelReport.Run(xls);

                        // The error flags are cleared only once the report has run.
                        bonusError = false;
                        specialError = false;
                        festError = false;

                        return xls;
                    }

                    return null;
                }
            }

            MsgBox.MsgPrompt(this, "Invalid file path for template!");
            return null;
        }

        private void AuditAll(AccessToken accesstoken, string paramName, string paramValue)
        {
            AuditService.AuditBALClient audBAL = new AuditService.AuditBALClient();
            Audit audit = new Audit();

            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;

            // Keeps at most 50 characters, so a 60-character name is cut to its first 50.
            audit.FieldName = paramName.Length > 50 ? paramName.Substring(0, 50) : paramName;
            audit.NewValue = paramValue;

            audit.TableName = "Bonus";
            audit.Operation = "Bonus Run";

            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = DateTime.Now;
            // Marks the entry when an ad-hoc query is held in the session.
            audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";

            audBAL.InsertAuditMain(audit, accesstoken);
        }

    }
}
