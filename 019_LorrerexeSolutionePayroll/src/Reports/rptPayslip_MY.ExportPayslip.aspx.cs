/*
 * Builds a payslip PDF for the selected payroll period or periods and streams it to the browser as
 * a download. LoadData fetches the payslip DataSet from the report service. For the A4 and A4_V2
 * paper sizes it redraws each employee's logo onto a fixed-height white canvas and records the
 * layout in a LOGOPOS column. ExportPayslipFlexcel turns each loaded DataSet into FlexCel
 * workbooks through GetExcelPayslip, which picks a template class from paper size, company code
 * and country, and then renders them all into one PDF. ExportPayslip instead passes a single
 * period's data to a Crystal report, and on failure reports which parameters had no value.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using CrystalDecisions.Web;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using System.Linq;
using Lorrerex.eSolution.Class;
using System.Drawing.Imaging;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_MY : EPayrollBasePage
    {
        /// <summary>
        /// Loads one period's payslip data, using whatever periodObj holds when it is called, so a
        /// caller looping over periods must set periodObj first. It then adds a LOGOPOS text column
        /// to dtEmployee and fills it row by row, rewriting LOGO bytes where a logo is resized.
        /// </summary>
        private DataSet LoadData()
        {
            reportBAL = new eSolution.ePayroll.ReportService.ReportBALClient();

            // The request is built from the page's shared fields reportUtil, periodObj, cycleObj,
            // query and accesstokenDB. A failure here propagates to the caller;
            // ExportPayslipFlexcel catches it and shows the message.
            DataSet dataSet = reportBAL.LoadPayslip(reportUtil, periodObj, cycleObj, query, accesstokenDB);
            CheckGroupALW(dataSet);
            // LOGOPOS is added after the service call, so every row starts as DBNull. Rows whose
            // paper size is neither A4 nor A4_V2 keep DBNull because no branch below assigns them.
            dataSet.Tables["dtEmployee"].Columns.Add(new DataColumn("LOGOPOS", typeof(string)));

            if (dataSet.Tables["dtEmployee"].Rows.Count > 0)
            {
                for (int i = 0; i < dataSet.Tables["dtEmployee"].Rows.Count; i++)
                {
                    // A DBNull LOGO converts to an empty string, so employees without a logo drop
                    // to the else branch and get an empty LOGOPOS.
                    if (!String.IsNullOrEmpty(dataSet.Tables["dtEmployee"].Rows[i]["LOGO"].ToString().Trim()))
                    {

                        #region A4_V2

                        // For A4_V2 the logo is classified by pixel width. Wider than 730 gives
                        // "W" with the image left as is. Between 151 and 730 it is redrawn into a
                        // box whose width comes from the width buckets below. At 150 or less it is
                        // kept unchanged and tagged with the selected position.
                        if (ddlSize.SelectedValue == "A4_V2")
                        {
                            System.Drawing.Image logo = System.Drawing.Image.FromStream(new MemoryStream((byte[])dataSet.Tables["dtEmployee"].Rows[i]["Logo"]));
                            int newWidth = 0;
                            // newWidth is set here but never used afterwards; only the "W" marker
                            // reaches the report.
                            if (logo.Width > 730)
                            {
                                newWidth = logo.Width;
                                dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = "W";
                            }
                            else if (logo.Width > 150)
                            {
                                // Bucket examples: width 700 or 600 gives 600, 500 gives 500, 400
                                // gives 400, 300 gives 300, and 200 gives 200. Each bucket's upper
                                // bound is inclusive, so 450 maps to 400 and 451 to 500.
                                newWidth = 600;

                                if (logo.Width > 650 && logo.Width <= 730) { newWidth = 600; }
                                else if (logo.Width > 550 && logo.Width <= 650) { newWidth = 600; }
                                else if (logo.Width > 450 && logo.Width <= 550) { newWidth = 500; }
                                else if (logo.Width > 350 && logo.Width <= 450) { newWidth = 400; }
                                else if (logo.Width > 250 && logo.Width <= 350) { newWidth = 300; }
                                else if (logo.Width > 150 && logo.Width <= 250) { newWidth = 200; }

                                bool isResize = true;

                                // Position "B" skips the redraw. The row's LOGOPOS becomes just
                                // "B" and the original bytes stay in LOGO.
                                if (ddlLogoPos.SelectedValue == "B")
                                {
                                    isResize = false;
                                }

                                if (isResize)
                                {

                                    // LOGOPOS combines the position letter and the box width, for
                                    // example "M400", so the report side receives both.
                                    dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = ddlLogoPos.SelectedValue + newWidth.ToString();

                                    // The target box is 105 pixels high. The logo is scaled by the
                                    // smaller of the width and height ratios, so it fits inside
                                    // the box without distortion.
                                    double newHeight = 105;

                                    // Worked example: a 400x200 logo gives newWidth 400, ratioX
                                    // 1.0 and ratioY 0.525. The ratio is therefore 0.525, and the
                                    // scaled logo is 210x105.
                                    double ratioX = ((double)newWidth / (double)logo.Width);
                                    double ratioY = (newHeight / logo.Height);

                                    var ratio = ratioX < ratioY ? ratioX : ratioY;

                                    int newHeight2 = Convert.ToInt32(logo.Height * ratio);
                                    int newWidth2 = Convert.ToInt32(logo.Width * ratio);
                                    // posx and posy centre the scaled logo. With the example
                                    // above, posx is (400 - 210) / 2 = 95 and posy is 0. Only
                                    // position "M" uses them.
                                    int posx = Convert.ToInt32((newWidth - (logo.Width * ratio)) / 2);
                                    int posy = Convert.ToInt32((newHeight - (logo.Height * ratio)) / 2);

                                    // The canvas is always newWidth x 105, whatever the logo's
                                    // shape, so every resized logo in this layout has the same
                                    // height.
                                    System.Drawing.Image destImage = new System.Drawing.Bitmap(newWidth, (int)newHeight);
                                    using (var graphics = System.Drawing.Graphics.FromImage(destImage))
                                    {
                                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                        graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                                        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                                        // The canvas is cleared to white first, so the area the
                                        // scaled logo does not cover is white rather than
                                        // transparent or black. JPEG cannot store transparency
                                        // anyway.
                                        graphics.Clear(System.Drawing.Color.White);

                                        if (ddlLogoPos.SelectedValue == "L")
                                        {
                                            graphics.DrawImage(logo, 0, 0, newWidth2, newHeight2);
                                        }
                                        else if (ddlLogoPos.SelectedValue == "M")
                                        {
                                            graphics.DrawImage(logo, posx, posy, newWidth2, newHeight2);
                                        }
                                        else if (ddlLogoPos.SelectedValue == "R")
                                        {
                                            // For "R" the logo is pushed to the right edge at
                                            // newWidth minus the scaled width; in the example that
                                            // is 400 - 210 = 190. A position other than L, M or R
                                            // draws nothing on the white canvas.
                                            graphics.DrawImage(logo, Convert.ToInt32(newWidth - (logo.Width * ratio)), 0, newWidth2, newHeight2);
                                        }
                                    }

                                    using (var memoryStream = new MemoryStream())
                                    {
                                        // Looks up the installed JPEG encoder so the quality can
                                        // be set to 95 through an encoder parameter instead of the
                                        // default.
                                        ImageCodecInfo jpgEncoder = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == ImageFormat.Jpeg.Guid);
                                        var encoderParameters = new EncoderParameters(1);
                                        encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
                                        destImage.Save(memoryStream, jpgEncoder, encoderParameters);
                                        // The original logo bytes are replaced by the re-encoded
                                        // JPEG, so the report receives the pre-positioned canvas
                                        // rather than the source image.
                                        dataSet.Tables["dtEmployee"].Rows[i]["LOGO"] = memoryStream.ToArray();
                                    }
                                }
                                else
                                {
                                    dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = ddlLogoPos.SelectedValue;
                                }
                            }
                            else
                            {
                                // Logos 150 pixels wide or narrower are not resized; only the
                                // chosen position letter is stored.
                                dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = ddlLogoPos.SelectedValue;
                            }
                        }
                        #endregion

                        #region A4
                        else if (ddlSize.SelectedValue == "A4")
                        {
                            // In A4 only company code "CJ" gets logo processing. Every other
                            // company keeps the original logo with LOGOPOS "L", whatever position
                            // is selected.
                            switch (EPayrollSession.Customize_Company.ToUpper())
                            {
                                case "CJ":
                                    System.Drawing.Image logo = System.Drawing.Image.FromStream(new MemoryStream((byte[])dataSet.Tables["dtEmployee"].Rows[i]["Logo"]));
                                    int newWidth = 0;
                                    if (logo.Width > 730)
                                    {
                                        newWidth = logo.Width;
                                        dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = "W";
                                    }
                                    else if (logo.Width > 150)
                                    {
                                        newWidth = 600;

                                        if (logo.Width > 650 && logo.Width <= 730) { newWidth = 600; }
                                        else if (logo.Width > 550 && logo.Width <= 650) { newWidth = 600; }
                                        else if (logo.Width > 450 && logo.Width <= 550) { newWidth = 500; }
                                        else if (logo.Width > 350 && logo.Width <= 450) { newWidth = 400; }
                                        else if (logo.Width > 250 && logo.Width <= 350) { newWidth = 300; }
                                        else if (logo.Width > 150 && logo.Width <= 250) { newWidth = 200; }

                                        dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = ddlLogoPos.SelectedValue + newWidth.ToString();

                                        double ratioX = ((double)newWidth / (double)logo.Width);
                                        // The CJ variant uses a 90-pixel-high box, has no "B"
                                        // option and uses fewer quality settings. Example: a
                                        // 300x60 logo gives ratioX 1 and ratioY 1.5, so it stays
                                        // 300x60, with posy (90 - 60) / 2 = 15 when centred.
                                        double ratioY = (90d / logo.Height);

                                        var ratio = ratioX < ratioY ? ratioX : ratioY;

                                        int newHeight2 = Convert.ToInt32(logo.Height * ratio);
                                        int newWidth2 = Convert.ToInt32(logo.Width * ratio);
                                        int posx = Convert.ToInt32((newWidth - (logo.Width * ratio)) / 2);
                                        int posy = Convert.ToInt32((90 - (logo.Height * ratio)) / 2);

                                        System.Drawing.Image destImage = new System.Drawing.Bitmap(newWidth, 90);
                                        using (var graphics = System.Drawing.Graphics.FromImage(destImage))
                                        {
                                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                            graphics.Clear(System.Drawing.Color.White);

                                            if (ddlLogoPos.SelectedValue == "L")
                                            {
                                                graphics.DrawImage(logo, 0, 0, newWidth2, newHeight2);
                                            }
                                            else if (ddlLogoPos.SelectedValue == "M")
                                            {
                                                graphics.DrawImage(logo, posx, posy, newWidth2, newHeight2);
                                            }
                                            else if (ddlLogoPos.SelectedValue == "R")
                                            {
                                                graphics.DrawImage(logo, Convert.ToInt32(newWidth - (logo.Width * ratio)), 0, newWidth2, newHeight2);
                                            }
                                        }

                                        using (var memoryStream = new MemoryStream())
                                        {
                                            ImageCodecInfo jpgEncoder = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == ImageFormat.Jpeg.Guid);
                                            var encoderParameters = new EncoderParameters(1);
                                            encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
                                            destImage.Save(memoryStream, jpgEncoder, encoderParameters);
                                            dataSet.Tables["dtEmployee"].Rows[i]["LOGO"] = memoryStream.ToArray();
                                        }
                                    }
                                    else
                                    {
                                        dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = ddlLogoPos.SelectedValue;
                                    }
                                    break;
                                default:
                                    // For other companies A4 keeps the logo unmodified and
                                    // hard-codes left alignment.
                                    dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = "L";
                                    break;
                            }



                        }
                        #endregion
                    }
                    else
                    {
                        // Rows without a logo get an empty string, not DBNull, so the report can
                        // tell "no logo" apart from an unhandled paper size.
                        dataSet.Tables["dtEmployee"].Rows[i]["LOGOPOS"] = "";
                    }
                }
            }

            return dataSet;
        }

        /// <summary>
        /// Collects diagnostic text about missing or empty dtMid, dtYTD and dtBank tables into one
        /// string and never throws. It also resets the msg field, and its result is only shown by
        /// ExportPayslip when the Crystal export fails. An empty return means every checked table
        /// was found with rows.
        /// </summary>
        private string validationCheck(DataSet ds)
        {
            msg = string.Empty;
            string allMsg = string.Empty;

            if (!ds.Tables.Contains("dtMid"))
            {
                allMsg += "dtMid not found. ";
            }
            else
            {
                if (ds.Tables["dtMid"].Rows.Count <= 0)
                {
                    allMsg += "dtMid no row. ";
                }
            }
            if (!ds.Tables.Contains("dtYTD"))
            {
                allMsg += "dtYTD not found. ";
            }
            else
            {
                if (ds.Tables["dtYTD"].Rows.Count <= 0)
                {
                    allMsg += "dtYTD no row. ";
                }
            }
            if (!ds.Tables.Contains("dtBank"))
            {
                allMsg += "dtBank not found. ";
            }
            else
            {
                if (ds.Tables["dtBank"].Rows.Count <= 0)
                {
                    allMsg += "dtBank no row. ";
                }
            }
            if (ds.Tables == null)
            {
                allMsg += "ds no table.";
            }
            else
            {
                if (ds.Tables.Count <= 0)
                {
                    allMsg += "ds no table.";
                }
            }

            return allMsg;
        }

        /// <summary>
        /// Generates payslips through FlexCel. The steps are: validate the pay date, resolve
        /// settings, load one DataSet per period, build one workbook per payslip, then render all
        /// workbooks into a single PDF response. Each failure path shows a message box and returns
        /// without writing a file.
        /// </summary>
        private void ExportPayslipFlexcel(string reportFormat)
        {
            txtPayDate.Text = hdPayDate.Value;
            // In Malaysia the pay date is only required when it is to be printed and a single
            // period is chosen, because PrintPayDate is forced off for multiple periods.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (chkPayDate.Checked)
                {
                    if (!chkMultiplePeriod.Checked)
                    {
                        if (string.IsNullOrEmpty(txtPayDate.Text))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please define pay date.", false, null);
                            return;
                        }

                        DateTime dt;
                        if (!DateTime.TryParse(txtPayDate.Text, out dt))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Pay date is invalid.", false, null);
                            return;
                        }
                    }
                }
            }
            else
            {
                // Outside Malaysia an unparseable pay date ends the export silently, with no
                // message shown.
                DateTime dt;
                if (!DateTime.TryParse(txtPayDate.Text, out dt))
                {
                    return;
                }
            }

            GetValue();
            if (EPayrollSession.Country == "MALAYSIA")
            {

                if (chkBMelayu.Checked)
                {
                    reportUtil.LocaleBM = true;
                }
                else
                {
                    reportUtil.LocaleBM = false;
                }
            }
            else
            {
                reportUtil.LocaleBM = false;
            }

            List<DataSet> dsList = new List<DataSet>();
            try
            {
                // Periods run from the From value to the To value inclusive, so 3 to 5 loads
                // periods 3, 4 and 5. If From is greater than To, nothing loads and the empty-list
                // branch below runs. periodObj is left at the last period loaded.
                if (chkMultiplePeriod.Checked)
                {
                    int FromPeriod = ddlFromPeriod.SelectedValue.ToInt();
                    int ToPeriod = ddlToPeriod.SelectedValue.ToInt();

                    while (FromPeriod <= ToPeriod)
                    {
                        periodObj.Value = FromPeriod.ToString();
                        dsList.Add(LoadData());
                        FromPeriod += 1;
                    }
                }
                else
                {
                    dsList.Add(LoadData());
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, true, ex);
                return;
            }

            // In this branch a message is only shown when reportUtil.Remarks is non-empty;
            // otherwise the request ends with no feedback.
            if (dsList.Contains(null) || dsList.Count == 0)
            {
                if (reportUtil.Remarks != "")
                {
                    string[] remarks = reportUtil.Remarks.Split('|');
                    // Remarks in the form "a|b" are passed as two parts to TrackErrMsg. Remarks
                    // without a pipe are shown as they are.
                    string _remarks = remarks.Length > 1 ? eSolution.ePayroll.Adapters.ReportEngine.TrackErrMsg(remarks[0], remarks[1]) : reportUtil.Remarks;

                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, _remarks, false, null);
                }
            }
            else
            {
                // Output is produced only if at least one loaded period has employee rows. Periods
                // with no rows simply contribute no payslips.
                if (dsList.Any(d => d.Tables["dtEmployee"].Rows.Count > 0))
                {
                    List<FlexCel.Core.ExcelFile> excelList = new List<FlexCel.Core.ExcelFile>();
                    try
                    {
                        // For multiple periods the payslips are ordered by employee and then by
                        // period. A single period produces one workbook from the whole DataSet.
                        if (chkMultiplePeriod.Checked)
                        {
                            HashSet<string> DistinctEmp = new HashSet<string>();

                            // Any EMP_NO sort option groups by EMPCODE; every other choice groups
                            // by EMP_NAME.
                            var sortBy = ddlSortBy3.SelectedValue.Contains("EMP_NO") ? "EMPCODE" : "EMP_NAME";

                            // The HashSet merges employees across all periods, so someone present
                            // in several periods appears once in the list, and their payslips for
                            // each period come out together.
                            dsList.ForEach(d => d.Tables["dtEmployee"].AsEnumerable().Select(e => e.Field<string>(sortBy)).Distinct().ToList().ForEach(l => DistinctEmp.Add(l)));

                            List<string> sortedEmp = DistinctEmp.ToList();
                            // The keys are sorted with the default string comparer, so a null key,
                            // if present, sorts first.
                            sortedEmp.Sort();

                            foreach (string emp in sortedEmp)
                            {
                                foreach (DataSet d in dsList)
                                {
                                    // Single quotes are doubled to keep names with apostrophes
                                    // valid in the DataTable filter. When sorting by name,
                                    // every employee sharing that name gets a payslip.
                                    var row = d.Tables["dtEmployee"].Select(sortBy + "='" + (emp ?? string.Empty).Replace("'", "''") + "'");
                                    foreach (DataRow r in row)
                                    {
                                        // Each matching row becomes its own workbook, built from
                                        // that employee's data in that period's DataSet.
                                        var _file = GetExcelPayslip(GetSingleEmpDs(r.Field<string>("EMPCODE"), d));

                                        // A null workbook means GetExcelPayslip has already shown
                                        // its own error. The whole export is then abandoned, and
                                        // no partial PDF is sent.
                                        if (_file != null)
                                            excelList.Add(_file);
                                        else
                                            return;
                                    }
                                }
                            }
                        }
                        else
                            excelList.Add(GetExcelPayslip(dsList.FirstOrDefault()));
                    }
                    catch (Exception ex)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, true, ex);
                        return;
                    }

                    // This guards the single-period path, where a null from GetExcelPayslip is
                    // added to the list without being checked.
                    if (excelList.TrueForAll(x => x != null))
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            // Only "PDF" writes a response; any other reportFormat value produces
                            // nothing.
                            switch (reportFormat)
                            {
                                case "PDF":
                                    using (var pdf = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                        pdf.BeginExport(stream);
                                        // All workbooks are exported into the same PDF stream in
                                        // list order, so the download is one document.
                                        excelList.ForEach(pdf.Export);
                                        pdf.EndExport();
                                        stream.Position = 0;

                                        Response.Clear();
                                        // The cookie carries TokenValue back with the file, so the
                                        // browser side can match the download to its request.
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "Payslip" + "_" + LoginSession.Month + "_" + LoginSession.Year + ".pdf");
                                        Response.AddHeader("Content-Length", stream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(stream.ToArray());
                                        Response.Flush();
                                        // Response.End stops the request here, so nothing after
                                        // the download runs for this request.
                                        Response.End();

                                    }
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (chkZeroPay.Checked)
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated for zero pay employee.", false, null);
                    else
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                }
            }
        }

        /// <summary>
        /// Builds one FlexCel workbook from a payslip DataSet. It chooses a template class by paper
        /// size and company code, checks that the country is Malaysia, copies the page's print
        /// options onto it and calls GenerateReport. It returns null after showing a message for a
        /// null DataSet, an unsupported size, position or country, or any exception.
        /// </summary>
        private FlexCel.XlsAdapter.XlsFile GetExcelPayslip(DataSet ds)
        {
            try
            {
                if (ds == null)
                {
                    if (reportUtil.Remarks != "")
                    {
                        string[] remarks = reportUtil.Remarks.Split('|');
                        string _remarks = remarks.Length > 1 ? eSolution.ePayroll.Adapters.ReportEngine.TrackErrMsg(remarks[0], remarks[1]) : reportUtil.Remarks;

                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, _remarks, false, null);
                    }

                    return null;
                }

                FlexcelUtility.ReportSize size = FlexcelUtility.ReportSize.A4;
                FlexcelUtility.Country country = FlexcelUtility.Country.Malaysia;
                PayslipModal payslip = null;
                PayslipModal.LogoPosition logoPosition = PayslipModal.LogoPosition.L;
                // For A4, the company code selects the template class. The logo position comes
                // from the dropdown, except for "MSELMY", which always uses right alignment. Any
                // dropdown value other than L, M or R is rejected.
                switch (ddlSize.SelectedValue)
                {
                    case "A4":
                        switch (EPayrollSession.Customize_Company.ToUpper())
                        {
                            case "MSELMY":
                                logoPosition = PayslipModal.LogoPosition.R;
                                payslip = new PayslipLORVEBEX(ds, txtPayDate.Text.ToDateTime(), country);
                                break;
                            case "CJ":
                                payslip = new PayslipCJ(ds, txtPayDate.Text.ToDateTime(), country);
                                size = FlexcelUtility.ReportSize.A4;
                                switch (ddlLogoPos.SelectedValue)
                                {
                                    case "L":
                                        logoPosition = PayslipModal.LogoPosition.L;
                                        break;
                                    case "M":
                                        logoPosition = PayslipModal.LogoPosition.M;
                                        break;
                                    case "R":
                                        logoPosition = PayslipModal.LogoPosition.R;
                                        break;
                                    default:
                                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Logo position is not defined on either left, right or middle.", false, null);
                                        return null;
                                }
                                break;
                            default:
                                size = FlexcelUtility.ReportSize.A4;
                                switch (ddlLogoPos.SelectedValue)
                                {
                                    case "L":
                                        logoPosition = PayslipModal.LogoPosition.L;
                                        break;
                                    case "M":
                                        logoPosition = PayslipModal.LogoPosition.M;
                                        break;
                                    case "R":
                                        logoPosition = PayslipModal.LogoPosition.R;
                                        break;
                                    default:
                                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Logo position is not defined on either left, right or middle.", false, null);
                                        return null;
                                }
                                break;
                        }
                        break;
                    // For A4_V2 the logo position stays at its default L. The position chosen on
                    // the page was already applied in LoadData, where the logo was redrawn onto
                    // its canvas.
                    case "A4_V2":
                        switch (EPayrollSession.Customize_Company.ToUpper())
                        {
                            case "CJ":
                                payslip = new PayslipCJV2(ds, txtPayDate.Text.ToDateTime(), country);
                                break;
                            case "HELP":
                                payslip = new PayslipMYHELPV2(ds, txtPayDate.Text.ToDateTime(), country);
                                break;
                            default:
                                payslip = new PayslipMalaysiaV2(ds, txtPayDate.Text.ToDateTime());
                                break;
                        }
                        break;
                    // The 4.0 and 5.5 sizes leave payslip null, so the generic PayslipModal below
                    // is created with the matching size.
                    case "4.0":
                        size = FlexcelUtility.ReportSize.FourInch;
                        break;
                    case "5.5":
                        size = FlexcelUtility.ReportSize.FivePointFiveInch;
                        break;
                    default:
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Report Paper Size is not defined properly, please only choose A4, 4/0 or 5.5 Dot Matrix.", false, null);
                        return null;
                }

                // The country check runs after template selection. A non-Malaysian country
                // therefore returns null even when a template was already chosen.
                switch (EPayrollSession.Country.ToUpper())
                {
                    case "MALAYSIA":
                        if (payslip == null)
                            payslip = new PayslipModal(ds, txtPayDate.Text.ToDateTime(), size, country);
                        break;
                    case "SINGAPORE":
                    case "INDONESIA":
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Wrong aspx file used for SG/INDO Payslip, please contact support for more details.", false, null);
                        return null;
                    default:
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Country is not defined under SG/MY/INDO. No suitable payslip template found.", false, null);
                        return null;
                }

                Lorrerex.eSolution.ePayroll.Core.BaseAdapter objAdap = new BaseAdapter();

                payslip.PrintYearly = chkYTD.Checked;
                // One flag covers both annual and sick leave, so either checkbox turns leave
                // printing on.
                payslip.PrintLev = chkAnnu.Checked || chkSick.Checked;
                payslip.PrintBank = chkBankAMt.Checked;
                payslip.PrintOcc = chkOcu.Checked;
                payslip.PrintCat = chkCat.Checked;
                payslip.PrintDept = chkPrintDepartment.Checked;
                payslip.PrintNRIC = chkNRIC.Checked;
                payslip.PrintWorkDay = chkMonthlyWorkDay.Checked;
                payslip.PrintAddr = chkAddress.Checked;
                payslip.PrintCertify = chkCertify.Checked;
                payslip.PrintSDF = chkSDF.Checked;
                payslip.PrintFWL = chkFWL.Checked;
                payslip.PrintRate = chkRate.Checked;
                payslip.PrintLogoPos = logoPosition;
                // True only when the pay date box is checked and a single period is selected. With
                // multiple periods no single pay date applies.
                payslip.PrintPayDate = chkPayDate.Checked ? chkMultiplePeriod.Checked ? false : true : false;
                payslip.PrintROC = chkROC.Checked;
                payslip.PrintLine = chkPrintLine.Checked;
                payslip.PrintPHoliday = chkPHoliday.Checked;
                payslip.PrintMalay = chkBMelayu.Checked;
                payslip.PrintStatuNum = chkPrintStatuNum.Checked;
                // The flag is true only when the ePayroll setup parameter trims to exactly "1".
                payslip.isJaldeVik = objAdap.LoadSetupParam("payslip_jaldevik_gender", "ePayroll").ToString().Trim() == "1";
                return payslip.GenerateReport();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, true, ex);
                return null;
            }
        }

        /// <summary>
        /// Exports a single period through the Crystal report engine as a PDF attachment. Unlike
        /// the FlexCel path, invalid pay dates return silently, and failures are explained by
        /// listing parameters that had no value or by the table check text.
        /// </summary>
        private void ExportPayslip()
        {
            txtPayDate.Text = hdPayDate.Value;
            // Here, whenever the pay date box is checked in Malaysia, the date is required, even
            // when multiple periods are selected.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (chkPayDate.Checked)
                {
                    if (string.IsNullOrEmpty(txtPayDate.Text))
                    {
                        return;
                    }
                    DateTime dt;
                    if (!DateTime.TryParse(txtPayDate.Text, out dt))
                    {
                        return;
                    }
                }
            }
            else
            {
                DateTime dt;
                if (!DateTime.TryParse(txtPayDate.Text, out dt))
                {
                    return;
                }
            }

            GetValue();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (chkBMelayu.Checked)
                {
                    reportUtil.LocaleBM = true;
                }
                else
                {
                    reportUtil.LocaleBM = false;
                }
            }
            else
            {
                reportUtil.LocaleBM = false;
            }
            DataSet ds = LoadData();

            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                Page.Title = "Payslip";

                ReportDocument newrpt = new ReportDocument();

                // The report document is prepared from the loaded data before the table checks
                // run. The check result only matters if the export below throws.
                CrystalReportSetting(ds); //set data to crystal report


                msg = validationCheck(ds);

                try
                {
                    // The fresh ReportDocument is replaced by the page's rpt field, so the export
                    // and the error analysis both use the report that CrystalReportSetting worked
                    // on.
                    newrpt = rpt;
                    string Filename = Page.Title.Replace(" ", "_") + "_" + LoginSession.Month + "_" + LoginSession.Year;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    newrpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, Filename);
                    Response.End();

                }
                catch (Exception ex)
                {
                    // For a missing-parameter error, every parameter without a current value is
                    // added to a comma-separated list. The comparison is on the exact message
                    // text.
                    if (ex.Message == "Missing parameter values.")
                    {
                        /* Collect the names of the parameters that have no value */
                        string missingparam = string.Empty;
                        for (int i = 0; i < newrpt.ParameterFields.Count; i++)
                        {
                            if (!newrpt.ParameterFields[i].HasCurrentValue && !newrpt.ParameterFields[i].ParameterFieldName.Contains("Pm-dtEmployee"))
                                missingparam += newrpt.ParameterFields[i].ParameterFieldName + ",";
                            else if (!newrpt.ParameterFields[i].HasCurrentValue && newrpt.ParameterFields[i].ParameterFieldName.Contains("Pm-dtEmployee"))
                            {
                                // An empty "Pm-dtEmployee" parameter is only reported when the
                                // report's first database table is missing or is not named
                                // dtEmployee.
                                if (!(newrpt.Database.Tables != null && newrpt.Database.Tables.Count > 0 && newrpt.Database.Tables[0].Name == "dtEmployee"))
                                {
                                    missingparam += " No Employee Data found in ReportDocument. ,";
                                }
                            }
                        }
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message + "in :\n " + missingparam, false, null);

                    }
                    else
                    {
                        // Any other error shows the table check text when there is some, and
                        // otherwise the exception message.
                        if (msg != "")
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, msg, false, null);
                        else
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                    }
                }
            }
            else
            {
                if (chkZeroPay.Checked)
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated for zero pay employee.", false, null);
                else
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
            }
        }
    }
}
