/*
 * Shows one of five Indonesian report pages inside an embedded frame. Each radio-button change
 * handler builds a rooted path from the current solution name to a report page and sets it as the
 * src attribute of iframeJomsosTek. The handlers share only that frame control and differ only in
 * the target page. Page_Load does nothing, so the frame keeps whatever src the markup gives until
 * a handler runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.Misc;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Data.SqlClient;
using Ionic.Zlib;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using static Lorrerex.DataUtil.PathUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class JamsosTek : EPayrollBasePage
    {
        /// <summary>
        /// Empty on purpose in effect: the frame is only changed by the radio-button handlers
        /// below.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void report1_CheckedChanged(object sender, EventArgs e)
        {
            // The leading slash makes the path site-rooted, so a solution named X gives
            // /X/ePayroll/ReportFlex/Indonesia/ followed by the page name.
            String loadPage = @"/" + GetSolutionName() + "/ePayroll/ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja_Lanvodex_Identitas_Tenaga_Kerja_Lanvodex_Susunan_Keluarga.aspx";
            this.iframeJomsosTek.Attributes.Add("src", loadPage);
        }

        protected void report2_CheckedChanged(object sender, EventArgs e)
        {
            String loadPage = @"/" + GetSolutionName() + "/ePayroll/ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja.aspx";
            this.iframeJomsosTek.Attributes.Add("src", loadPage);
        }

        protected void report3_CheckedChanged(object sender, EventArgs e)
        {
            String loadPage = @"/" + GetSolutionName() + "/ePayroll/ReportFlex/Indonesia/Daftar_tenaga_kerja_keluar.aspx";
            this.iframeJomsosTek.Attributes.Add("src", loadPage);
        }

        protected void report4_CheckedChanged(object sender, EventArgs e)
        {
            String loadPage = @"/" + GetSolutionName() + "/ePayroll/ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran.aspx";
            this.iframeJomsosTek.Attributes.Add("src", loadPage);
        }

        protected void report5_CheckedChanged(object sender, EventArgs e)
        {
            String loadPage = @"/" + GetSolutionName() + "/ePayroll/ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx";
            this.iframeJomsosTek.Attributes.Add("src", loadPage);
        }
    }
}
