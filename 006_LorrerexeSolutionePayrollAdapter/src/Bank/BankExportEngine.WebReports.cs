using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using MethodsUtil;
using EPayrollSession = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngine
    {
        /// <summary>
        /// Picks the cover report class for the bank code; unknown codes use the generic report.
        /// </summary>
        public CrystalDecisions.CrystalReports.Engine.ReportDocument processBankExportAttachRpt(StaticParams sp)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument rptDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            PrepareBankExportParam(sp);
            switch (_staticParams.PBankCode.Trim())
            {
                case "MIZ":
                case "MIZN":
                case "MIZUHO":
                case "MIZUHOG3":
                    rptDoc = new Reports.Controllers.Class.AttachRptMIZ().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "HEX":
                case "HKB":
                    rptDoc = new Reports.Controllers.Class.AttachRptUOB().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "SWA":
                    rptDoc = new Reports.Controllers.Class.AttachRptSWA().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "OCBC":
                case "OCBC3":
                    rptDoc = new Reports.Controllers.Class.AttachRptOCBC().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "UOBYR2K":
                case "UOBYR2KN":
                    rptDoc = new Reports.Controllers.Class.AttachRptUOBY2K().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "UOBEBS":
                case "UOBBIB":
                case "UOBM":
                    rptDoc = new Reports.Controllers.Class.AttachRptUOB_G3INTAP().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "POSB":
                case "POSB2":
                case "POSB3":
                    rptDoc = new Reports.Controllers.Class.AttachRptPOSB().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "KPP":
                    rptDoc = new Reports.Controllers.Class.AttachRptKPP().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "CHS":
                    rptDoc = new Reports.Controllers.Class.AttachRptCHS().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "AME1":
                    rptDoc = new Reports.Controllers.Class.AttachRptBOA().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "DBS":
                case "DBS1":
                case "DBSL":
                case "DBSG3":
                    rptDoc = new Reports.Controllers.Class.AttachRptDBS().GenerateReport(this._staticParams, this._engineParams);
                    break;
                case "HEXG3":
                    rptDoc = new Reports.Controllers.Class.AttachRptHEX_G3().GenerateReport(this._staticParams, this._engineParams);
                    break;
                default:
                    rptDoc = new Reports.Controllers.Class.AttachRptAll().GenerateReport(this._staticParams, this._engineParams);
                    break;
            }
            return rptDoc;
        }

        //For FlexCel Report
        public FlexCel.XlsAdapter.XlsFile processBankExportAttachRpt_Flexcel_TJAS(StaticParams sp, string fileName = "")
        {
            // modalReport stays null unless the company is TJAS and the bank is TKM1, so any other
            // input throws at GenerateReport.
            FlexcelReports.BankExportModal modalReport = null;
            PrepareBankExportParam(sp);

            _staticParams.MaskNRIC = sp.MaskNRIC;

            Lorrerex.DbUtil.DbConnect conn = new Lorrerex.DbUtil.DbConnect();
            // This connection is never closed in this method.
            conn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

            string lsComName = string.Empty;

            string QueryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();

            if (EPayrollSession.Customize_Company == "TJAS" && this._staticParams.PBankCode == "TKM1")
            {
                lsComName = string.Empty;
                Lorrerex.DbUtil.DbConnect connComName = new Lorrerex.DbUtil.DbConnect();
                connComName.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
                // The company code is quoted by doubling single quotes before it goes into the
                // SQL.
                connComName.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (this._staticParams.CSelectCompany ?? string.Empty).Replace("'", "''") + "'", false, ref lsComName);
                connComName.CloseConnection();

                modalReport = new FlexcelReports.BankExportTKM1(this.GetDataTableForBankExport_TJAS(), FlexcelReports.BankExportModal.Sorting.Default)
                    {
                        COMPANY = lsComName.Replace("'", "''").Trim(),
                        PERIOD = this._staticParams.CPeriod,
                        CycleType = (FlexcelReports.BankExportModal.Cycle)this._staticParams.Cycle,
                        QUERY = string.IsNullOrEmpty(QueryCode) ? "ALL" : QueryCode,
                        HidePeriodCycleQuery = !this._staticParams.cbxPeriodCycleQuery,
                        ValueDate = this._staticParams.DateEdit1.ToString("dd/MM/yyyy"),
                        USERID = this._staticParams.CUserId.ToString().Trim()
                    };
            }
            return modalReport.GenerateReport();
        }
    }
}
