/*
 * Shows the current error. Request-validation failures and access-denied errors get a fixed denial
 * text, the "servererrormsg" marker shows the inner exception's details, and any other
 * BasePageEWS.ErrorMessage is shown with ">>" turned into line breaks. The server error is then
 * cleared.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using EWSoftware.Web;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class ErrorPage : EPayrollBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Proceeds when the server holds an unhandled exception or the base page carries an
            // error message.
            if (Server.GetLastError() != null || !string.IsNullOrEmpty(BasePageEWS.ErrorMessage))// if the exception was thrown
            {
                // Request-validation exceptions get only the denial text, with no title and no
                // details.
                if (Server.GetLastError() != null && Server.GetLastError().GetType() == typeof(HttpRequestValidationException))
                {
                    divMsgTitle.InnerText = "";
                    this.lblMessage.Text = "Access denied. You are not allowed to view this page!";
                }
                else
                {
                    if (BasePageEWS.ErrorMessage != string.Empty)
                    {
                        // The marker only selects the detailed view; the details themselves come
                        // from the server exception.
                        if (Server.GetLastError() != null && EWSoftware.Web.BasePageEWS.ErrorMessage == "servererrormsg")
                        {
                            divMsgTitle.InnerText = "";
                            Exception currentError = Server.GetLastError();

                            //Server.GetLastError returns an 
                            //HttpUnhandledException object. 
                            //To get the actual error, we need to 
                            //use the InnerException property 
                            if (currentError != null)
                                if (currentError.InnerException != null)
                                    currentError = currentError.InnerException;

                            if (currentError != null)
                            {
                                // Only the last path segment is shown, so
                                // "/Utility/CurrencySetup.aspx" displays "CurrencySetup.aspx".
                                string[] arrurl = Request.Path.ToString().Split('/');
                                this.lblMessage.Text = currentError.Message;
                                this.lblSource.Text = currentError.Source;
                                this.lblHelpLink.Text = currentError.HelpLink;
                                this.lblErrDetail.Text = currentError.StackTrace;
                                this.lblUrl.Text = arrurl[arrurl.Length - 1];
                            }
                        }
                        else
                        {
                            // Example: "Save failed>>Try again" renders as two lines; the four
                            // detail rows are hidden because no exception details apply.
                            this.lblMessage.Text = BasePageEWS.ErrorMessage.Replace(">>", "<br>");
                            tr1.Visible = false;
                            tr2.Visible = false;
                            tr3.Visible = false;
                            tr4.Visible = false;
                        }
                    }
                    
                }

                if (Server.GetLastError() != null)
                {
                    // The panel choice depends only on the server exception's text; a message-only
                    // error always gets the general panel.
                    if (Server.GetLastError().Message.Contains("Access denied. You are not allowed to view this page!"))
                    {
                        pnlGeneralError.Visible = false;
                        pnlAccessDenied.Visible = true;
                        lblAccessDeginied.Text = "Access denied. You are not allowed to view this page!";
                    }
                    else
                    {
                        pnlGeneralError.Visible = true;
                        pnlAccessDenied.Visible = false;
                        lblAccessDeginied.Text = "";
                    }
                }
                else
                {
                    pnlGeneralError.Visible = true;
                    pnlAccessDenied.Visible = false;
                    lblAccessDeginied.Text = "";
                }
            
                //Clear the page error
                Server.ClearError();
            }

       
        }
    }
}
