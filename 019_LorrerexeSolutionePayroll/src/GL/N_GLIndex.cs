/*
 * Holds state for a GL output page: service clients for auditing and for GL text and Excel output,
 * a period, an EMSGlobal adapter, a cookie named GLInterfaceCookies, and export flags and
 * counters. The output format starts as None and the report as standard. Of the members shown
 * here, auditRecord is the one with a body. It records one change by building an Audit from the
 * session period and cycle, the current user and the current time, and sends it to the audit
 * service together with the page's access token.
 */
using System;
using System.Net.Mail;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// Each page instance creates its own audit client, which auditRecord uses.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient AuditBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();

        private Period period = new Period();

        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        HttpCookie glCookie = new HttpCookie("GLInterfaceCookies");

        private Lorrerex.eSolution.ePayroll.GLOutputTextService.GLOutputTextBALClient glOutputText = new Lorrerex.eSolution.ePayroll.GLOutputTextService.GLOutputTextBALClient();

        private Lorrerex.eSolution.ePayroll.GLOutputExcelService.GLOutputExcelBALClient glOutputExcel = new Lorrerex.eSolution.ePayroll.GLOutputExcelService.GLOutputExcelBALClient();

        private GLOutputFormat glOutputFormat = GLOutputFormat.None;
        private bool isStandardReport = true;

		string glid = string.Empty;

		bool ExportFolder = false;
        bool IsAllJOBGRADE = false;

        string CALREREL = string.Empty;
        string CALREREL_E = string.Empty;
		string runningNo = "";
        int fileRunningNo = 0;

        bool IS_SFTP_EXPORT = false;

        /// <summary>
        /// Callers supply the operation, the old and new values, the table, the field and a
        /// description. They are copied unchanged onto the Audit object.
        /// </summary>
        private void auditRecord(string operation, string oldValue, string newValue, string tableName, string field, string description)
        {
            AccessToken token = base.GetAccessToken();

            Audit audit = new Audit();


            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;

            audit.Operation = operation;
            audit.OldValue = oldValue;
            audit.NewValue = newValue;
            audit.TableName = tableName;
            audit.FieldName = field;

            audit.User.UserID = EPayrollSession.sUserId;
            // The timestamp is the web server's local time when the record is built.
            audit.TranStamp = System.DateTime.Now;
            audit.Otherdesciption = description;

            this.AuditBAL.InsertAuditMain(audit, token);
        }
    }
}
