/*
 * Shows the report chosen on the login page for the employee in the session IrasToken, either as
 * HTML inside the page with a company logo or as a PDF streamed in place of the page. Page_Load
 * reads the report type and period from the token, sets the print button and logo size, and
 * resolves the logo file through the handler before fetching the report. When HtmlIRAS is "1" the
 * result is used as text. Otherwise it is treated as bytes that are checked for "html" to choose
 * between inline markup and the PDF stream.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Iras.Handlers;
using Lorrerex.Solution.Iras.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Iras.Web.Base
{
    public class BaseIRASViewer : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlContainerControl form1;
        protected Image imgCompanyLogo;
        protected System.Web.UI.WebControls.Literal liE_IRAS;
        protected HtmlInputButton btnPrint;       

        private String sType = String.Empty;
        private String sYearMonth = String.Empty;
        private String sEmpCode = String.Empty;
        /// <summary>
        /// Set from OpenCompanyLogo in Page_Load; when it is empty, the logo falls back to
        /// IrasToken.Logo.
        /// </summary>
        private String sLogoValue = String.Empty;
        private string sImageFile;

        //Const
        String sCompanyFieldGlobal = "COMPANY_CODE";

        #region → Get html iras format
        /// <summary>
        /// A null result shows "No record available for viewing." and hides both the print button
        /// and the logo.
        /// </summary>
        private void GetHtmlIras()
        {
            IrasHandler objHandler = new IrasHandler(Credential);
            object sIras = objHandler.GetIras(sYearMonth, sEmpCode.Trim(), sType, IrasToken.CompanyCode);

            
            if (sIras != null)
            {
                if (sLogoValue == string.Empty)
                    sImageFile = IrasToken.Logo;
                else
                    sImageFile = sLogoValue;
                imgCompanyLogo.ImageUrl = "~/eIRAS/Images/" + sImageFile;
                liE_IRAS.Text = sIras.ToString();
            }
            else
            {
                liE_IRAS.Text = "No record available for viewing.";
                btnPrint.Style.Add("display", "none");
                imgCompanyLogo.Visible = false;
            }
        }
        /// <summary>
        /// Shows report markup that was already fetched, with the same logo fallback as the
        /// overload above.
        /// </summary>
        private void GetHtmlIras(String report)
        {
            if (sLogoValue == string.Empty)
                sImageFile = IrasToken.Logo;
            else
                sImageFile = sLogoValue;
            imgCompanyLogo.ImageUrl = "~/eIRAS/Images/" + sImageFile;            
            liE_IRAS.Text = report;
        }
        private void GetCycleYear()
        {
            sType = IrasToken.Type;

            sYearMonth = IrasToken.YearMonthCycle;
            
        }


        #endregion

        #region ==>Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            IrasHandler objHandler = new IrasHandler(Credential);
            GetCycleYear();

            if (IrasToken.EnablePrint == "1")
                btnPrint.Style.Add("display", string.Empty);
            else
                btnPrint.Style.Add("display", "none");

            String slogo = objHandler.GetCompanyCode(IrasToken.EmpNo);
            
            sLogoValue = objHandler.OpenCompanyLogo(slogo);

            // The logo size is applied only when both height and width are set; the values are
            // used as pixels.
            if (!String.IsNullOrEmpty(IrasToken.LogoHeight) && !String.IsNullOrEmpty(IrasToken.LogoWidth))
            {
                imgCompanyLogo.Style.Add("Width", IrasToken.LogoWidth.ToString() + "px");
                imgCompanyLogo.Style.Add("Height", IrasToken.LogoHeight.ToString() + "px");
            }


            try
            {
                sEmpCode = IrasToken.EmpNo;
                GetCycleYear();

                if (IrasToken.HtmlIRAS.Trim() == "1")
                    GetHtmlIras();
                else
                {
                    Object oSEIrasFile = objHandler.GetIras(sYearMonth, sEmpCode.Trim(), sType, IrasToken.CompanyCode);

                    // A result that is not a byte array throws InvalidCastException here, and the
                    // general catch below shows its message.
                    byte[] oIFile = (byte[])oSEIrasFile;


                    if (oIFile == null)
                    {
                        liE_IRAS.Text = "No record available for viewing.";
                        btnPrint.Style.Add("display", "none");
                        imgCompanyLogo.Visible = false;
                        return;
                    }

                    // The bytes are decoded only to look for "html" anywhere, in any case, so
                    // content containing "<HTML>" is shown as markup and all other content is sent
                    // as a PDF.
                    String sOFile = System.Text.Encoding.Default.GetString(oIFile);

                    

                    if (sOFile.ToLower().Contains("html"))
                        GetHtmlIras(sOFile);
                    else
                    {
                        if (oIFile != null)
                        {
                            // The buffered PDF replaces the page output. Response.End then stops
                            // the request by raising ThreadAbortException, which the first catch
                            // rethrows.
                            Response.Clear();
                            System.IO.MemoryStream output = new System.IO.MemoryStream(oIFile);
                            Response.ContentType = "application/pdf";
                            Response.AddHeader("content-disposition", "inline;filename=report.pdf");
                            Response.Buffer = true;
                            output.WriteTo(Response.OutputStream);
                            Response.End();
                            btnPrint.Style.Add("display", "none");
                        }
                        else
                        {
                            liE_IRAS.Text = "No record available for viewing.";
                            btnPrint.Style.Add("display", "none");
                            imgCompanyLogo.Visible = false;
                        }
                    }
                }

                //account for missing images
                string sLogo = Server.MapPath("Images") + "\\" + sImageFile;
                // MapPath("Images") resolves against the current page's folder. When no logo name
                // was set, the path ends in a backslash, the file check fails, and the image is
                // hidden.
                if (!System.IO.File.Exists(sLogo))
                    imgCompanyLogo.Style.Add("display", "none");
                else
                    imgCompanyLogo.Style.Add("display", string.Empty);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End after the PDF: under Mono the abort is not always raised again at the end of
                // the catch below, and the page was then written after the PDF.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user as a prompt containing the exception
                // message.
                MsgBox.Prompt(this, ex.Message, PromptTypes.Informative, null, PromptActions.Go, null, null);
            }
        }
        #endregion
    }
}
