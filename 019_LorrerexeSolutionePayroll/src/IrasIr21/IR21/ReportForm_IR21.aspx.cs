/*
 * Builds the IR21 form from an Excel template with FlexCel, fills it with data for the parameter
 * object kept in Session["ir21_reportparam"], shows it in an on-page viewer on the first load, and
 * offers it as an Excel or PDF download. CreateReport opens the template and calls LoadData, which
 * fills DbConn's shared dataset and sets one of the three marker fields. It then calls
 * GetAuthoriseData, which adds the signatory table to that same dataset, and runs the report. The
 * export buttons open the database, rebuild the report through ExportReport and close it again.
 * LoadData must run before the markers are read, because CreateReport passes those fields to the
 * template.
 */
using AjaxControlToolkit;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
	public partial class ReportForm_IR21 : EPayrollBasePage
	{

		#region Declaration

		/// <summary>
		/// LoadData sets "X" in at most one of these, chosen by the form type; the others stay
		/// empty, so the template can tick only one box.
		/// </summary>
		String IsOriginal = "";
		String IsAddional = "";
		String IsAmended = "";

		#endregion

		#region "Private Variables"
		public enum ReportFormat
		{
			Excel = 1,
			PDF = 2
		}
		/// <summary>
		/// Read from the session on every request, including postbacks, so the export handlers see
		/// the same parameters as the first render.
		/// </summary>
		private CommonClass item;
		private string sUserID = "";
		#endregion

		#region Page methods

		protected void Page_Load(object sender, EventArgs e)
		{
			sUserID = EPayrollSession.sUserId;

			// When the session parameter is absent, the method shows an error prompt and returns
			// before any report is built.
			if (Session["ir21_reportparam"] != null)
			{
				item = (CommonClass)Session["ir21_reportparam"];
			}
			else
			{
				MsgBox.ErrPrompt(Page, "Parameter Missing");
				return;
			}

			// Only the first request renders into the viewer; the export buttons build their own
			// copy of the report.
			if (!Page.IsPostBack)
			{
				base.OpenDB();
				ExcelFile xls = CreateReport();
				if (xls != null)
				{
					// FlexCel numbers sheets from 1, so this selects the first sheet for display.
					xls.ActiveSheet = 1;
					FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
					FlexCelAspViewer1.HtmlExport.Workbook = xls;
				}
				base.CloseDB();
			}
		}

		#endregion

		#region User Defined Method
		private DataSet LoadData()
		{

			DbConn.dbDataSet.Clear();
			base.OpenDB();

			// Form types 0, 1 and 2 mark Original, Additional and Amended; any other value leaves
			// all three markers empty.
			if (item.iFormType == 0) { IsOriginal = "X"; }
			else if (item.iFormType == 1) { IsAddional = "X"; }
			else if (item.iFormType == 2) { IsAmended = "X"; }

			IR21_REPORT iR21_REPORT = new IR21_REPORT();
			// On success the query results are left in DbConn.dbDataSet, which is returned as the
			// report's data source.
			bool bSuccess = iR21_REPORT.GetForm21Parameter(ref DbConn, true, item);
			if (!bSuccess)
			{
				MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
				base.CloseDB();
				return null;
			}

			return DbConn.dbDataSet;
		}

		private DataTable GetAuthoriseData()
		{
			IR21_REPORT iR21_REPORT = new IR21_REPORT();
			// The signatory table is added under the name "dt_IR21_Athorized" to the same shared
			// dataset that LoadData filled.
			bool bSuccess = iR21_REPORT.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
			if (!bSuccess)
			{
				MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
				base.CloseDB();
				return null;
			}
			// Returns null both on a failed query and on an empty table, so the caller skips the
			// signatory fields in either case.
			if(DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
			{
				return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
			}
			return null;

		}

		private string GetGenerateFilename()
		{
			// The relative path is resolved against this page's folder by Page.MapPath in
			// CreateReport.
			return "../../IrasIr21/IR21_Template/FORM_IR21.xls";
		}

		private ExcelFile CreateReport()
		{
			try
			{
				XlsFile xls = new XlsFile(true);
				string strReportName = GetGenerateFilename();
				if (!string.IsNullOrEmpty(strReportName))
				{
					xls.Open(Page.MapPath(strReportName));
					using (FlexCelReport fr = new FlexCelReport())
					{
						DataSet oDataSet = new DataSet();
						// If LoadData fails, it has already prompted, and the template is still
						// run with no data and returned.
						oDataSet = LoadData();
						if (oDataSet != null)
						{
							fr.AddTable(oDataSet);
							fr.SetValue("IsOriginal", IsOriginal);
							fr.SetValue("IsAdditional", IsAddional);
							fr.SetValue("IsAmended", IsAmended);

							// Only the date field for the chosen type gets a value; the other is
							// set to empty. For type 1 with a date, dt_Additional gets the short
							// date and dt_Amended is "".
							if (item.iFormType == 0)
							{
								fr.SetValue("dt_Additional", "");
								fr.SetValue("dt_Amended", "");
							}
							if (item.iFormType == 1)
							{
								if (item.dFormIR21Date.ToString() != string.Empty)
								{
									fr.SetValue("dt_Additional", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
								}
								else
								{
									fr.SetValue("dt_Additional", "");
								}
								fr.SetValue("dt_Amended", "");
							}
							if (item.iFormType == 2)
							{
								if (item.dFormIR21Date.ToString() != string.Empty)
								{
									fr.SetValue("dt_Amended", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
								}
								else
								{
									fr.SetValue("dt_Amended", "");
								}
								fr.SetValue("dt_Additional", "");
							}
							

							DataTable oDataAthorized = GetAuthoriseData();
                            if (oDataAthorized != null)
                            {
								// Only the first row of the signatory table is used.
								fr.SetValue("dt_AUTHORISED_NAME", oDataAthorized.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
								fr.SetValue("dt_DESIGNATION", oDataAthorized.Rows[0]["DESIGNATION"].ToString().Trim());
								fr.SetValue("dt_CONTACTNAME", oDataAthorized.Rows[0]["CONTACTNAME"].ToString().Trim());
								fr.SetValue("dt_CONTACTNUMBER", oDataAthorized.Rows[0]["TELEPHONE"].ToString().Trim());
								fr.SetValue("dt_FAX", oDataAthorized.Rows[0]["FAX"].ToString().Trim());
								fr.SetValue("dt_EMAIL", oDataAthorized.Rows[0]["EMAIL"].ToString().Trim());
								// Stamps the server's current date in the server culture's short
								// format.
								fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
							}
						}
						fr.Run(xls);
						return xls;
					}
				}
				MsgBox.MsgPrompt(this, "Invalid file path for template!");
				return null;
			}
			catch (Exception ex)
			{

				// Memory failures are recognised by the message text; the collection is forced
				// before the user is asked to narrow the range.
				if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
				{
					GC.Collect();
					MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
					return null;
				}
				else
				{
					MsgBox.ErrPrompt(Page, ex.Message);
					return null;
				}
			}
		}

		/// <summary>
		/// Runs the queries again and builds a new workbook instead of reusing the one shown in the
		/// viewer.
		/// </summary>
		private void ExportReport(ReportFormat reportFormat)
		{
			ExcelFile xls = CreateReport();
			if (xls != null)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					String filename = GetGenerateFilename();
					switch (reportFormat)
					{
						case ReportFormat.Excel:
							// A row-height factor of 1 keeps the autofit heights as computed; the
							// PDF path uses 0.9 to shrink rows slightly.
							xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
							xls.Save(stream);
							stream.Position = 0;
							Response.Clear();
							Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
							Response.AddHeader("Content-Length", stream.Length.ToString());
							Response.ContentEncoding = System.Text.Encoding.UTF8;
							Response.ContentType = "application/ms-excel";
							Response.BinaryWrite(stream.ToArray());
							Response.Flush();
							// Ends the response so no page markup follows the file bytes.
							Response.End();
							break;

						case ReportFormat.PDF:
							using (FlexCelPdfExport pdf = new FlexCelPdfExport())
							{
								pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
								xls.ActiveSheet = 1;
								pdf.Workbook = xls;
								pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
								// Fits the sheet to the page width, and a value of 0 leaves the
								// number of pages in height unconstrained.
								pdf.Workbook.PrintToFit = true;
								pdf.Workbook.PrintNumberOfVerticalPages = 0;

								pdf.Workbook.AutofitRowsOnWorkbook(true, true, Single.Parse(".9"));
								// ExportSheet writes only the active sheet, which is set to the
								// first sheet above.
								pdf.BeginExport(stream);
								pdf.ExportSheet();
								pdf.EndExport();							

								pdf.Kerning = true;
								stream.Position = 0;
								Response.Clear();
								Response.AddHeader("Content-Disposition", "attachment; filename=IR21REPORT.pdf");
								Response.AddHeader("Content-Length", stream.Length.ToString());
								Response.ContentEncoding = System.Text.Encoding.UTF8;
								Response.ContentType = "application/pdf";
								Response.BinaryWrite(stream.ToArray());
								Response.Flush();
								Response.End();
							}
							break;
					}
				}
			}
		}

		#endregion

		#region BUTTON
		protected void btnExcelExport_Click(object sender, EventArgs e)
		{
			base.OpenDB();
			ExportReport(ReportFormat.Excel);
			base.CloseDB();
		}

		protected void btnPDFExport_Click(object sender, EventArgs e)
		{
			base.OpenDB();
			ExportReport(ReportFormat.PDF);
			base.CloseDB();
		}

		protected void btnBack_Click(object sender, EventArgs e)
		{
			// The session parameter is left in place when returning to the index page.
			Response.Redirect("IndexForm_IR21.aspx");
		}

		#endregion
	}
}
