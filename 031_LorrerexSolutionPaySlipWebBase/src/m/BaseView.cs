/*
 * Drives the mobile payslip view, where an employee picks a year and period, enters a password and
 * is sent to the payslip viewer. Page_Load hides the page for roles other than emp, fills the
 * lists on first load, and on postback decodes a JSON action from btnAction and hands it to
 * DoAction. DoAction stores the chosen period in the session PaySlipToken, checks the password
 * through ProcessPaySlip, and redirects to the two-factor page or the viewer. MobileBasePage
 * supplies the session token, the master page and the requested role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.PaySlip.Web.Base.m {
    public class BaseView : MobileBasePage {
        protected HiddenField hidId;
        protected Button btnAction;
        protected Label lblPassword;
        protected TextBox txtPassword;
        protected Label lblPeriod;
        protected DropDownList ddlYear, ddlPeriod;
        protected Label lblType;
        protected DropDownList ddlType;
        protected HtmlContainerControl trPassword;

        protected void Page_Load(object sender, EventArgs e) {
            InitControls();

            // With SkipPwd "1" the password row is hidden on every request, and ProcessPaySlip may
            // then accept the user without a password.
            if (PaySlipToken.SkipPwd == "1")
                trPassword.Style.Add("display", "none");

            if (!IsPostBack) {
                switch (Credential.Role) {
                    case "emp":
                        break;
                    default:
                        Page.Visible = false;
                        break;
                }
                FillDdlYear();
                FillDdlPeriod();
            } else {
                // Only postbacks raised by btnAction are handled; the argument is JSON such as
                // {"Action":"view"}, which leads to DoAction("view", null).
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID) {
                    var serializer = new JavaScriptSerializer();
                    var argument = Request.Form["__EVENTARGUMENT"];
                    var data = serializer.Deserialize<ActionItem>(argument);
                    DoAction(data.Action, data.SortBy);
                }
            }
        }

        /// <summary>
        /// Years are the distinct first four characters of each period in the handler's order;
        /// periods are those containing the first year, in descending string order. For example
        /// 202403, 202401, 202312 give years 2024, 2023 and periods 202403, 202401, with 202403
        /// selected.
        /// </summary>
        private void FillDdlYear() {
            ddlYear.Items.Clear();
            ddlPeriod.Items.Clear();

            var handler = new PaySlipHandler(Credential);
            var ym = handler.GetYearMonthCycle(Credential.EmpNo, PaySlipToken.ViewDate == "1");
            var ys = ym.GroupBy(o => o.Substring(0, 4)).Select(o => o.Key);

            var year = ys.Any() ? ys.First() : string.Empty;
            var periods = ym.Where(o => o.Contains(year)).OrderByDescending(o => o);

            ddlYear.DataSource = ys;
            ddlYear.DataBind();

            ddlPeriod.DataSource = periods;
            ddlPeriod.DataBind();

            if (ddlPeriod.Items.Count > 0)
                ddlPeriod.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs the same steps as FillDdlYear; ddlType_SelectedIndexChanged calls it to return to
        /// payslip periods.
        /// </summary>
        private void FillDdlPeriod() {
            ddlYear.Items.Clear();
            ddlPeriod.Items.Clear();

            var handler = new PaySlipHandler(Credential);
            var ym = handler.GetYearMonthCycle(Credential.EmpNo, PaySlipToken.ViewDate == "1");
            var ys = ym.GroupBy(o => o.Substring(0, 4)).Select(o => o.Key);

            var year = ys.Any() ? ys.First() : string.Empty;
            var periods = ym.Where(o => o.Contains(year)).OrderByDescending(o => o);

            ddlYear.DataSource = ys;
            ddlYear.DataBind();

            ddlPeriod.DataSource = periods;
            ddlPeriod.DataBind();

            if (ddlPeriod.Items.Count > 0)
                ddlPeriod.SelectedIndex = 0;
        }

        /// <summary>
        /// Replaces only the period list with the handler's pay-history periods; the year list
        /// keeps its items.
        /// </summary>
        private void FillPeriodPayHistory() {
            ddlPeriod.Items.Clear();
            var handler = new PaySlipHandler(Credential);


            ddlPeriod.DataSource = handler.GetYearMonthCyclePayHistory(Credential.EmpNo);
            ddlPeriod.DataBind();

        }
        private void InitControls() {
            // An empty role hides the whole page; otherwise the location is set and the sign-in
            // log time is copied to the credential.
            if (string.IsNullOrEmpty(Credential.Role)) {
                Page.Visible = false;
            } else {
                SignInToken.Location = "View Payslip";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            }
        }

        private void DoAction(string action, string sortBy = null) {
            switch (action) {
                case "view":
                    PaySlipToken.YearMonthCycle = ddlPeriod.SelectedValue.Trim();
                    ProcessPaySlip();
                    // For two-factor modes 1 to 3 the target page, button labels, a deadline ten
                    // seconds from now and the mode are joined with pipes, added with employee
                    // number and company to a query string, encrypted twice and sent to the
                    // two-factor page.
                    if (PaySlipToken.Authenticated == "OK" && (PaySlipToken.TwoFA == "1" || PaySlipToken.TwoFA == "2" || PaySlipToken.TwoFA == "3")) {
                        var url = "~/payslip/PaySlipLogin.aspx";
                        var bt = "btnLogin:Proceed;btnCancel:Back";
                        var nextPage = string.Format("{0}|{1}|{2:yyyy-MM-dd HH:mm:ss}|{3}|{4}||", url, url, DateTime.Now.AddSeconds(10), bt, PaySlipToken.TwoFA);
                        var url1 = "e=" + SignInToken.EmpNo
                                    + "&c=" + SignInToken.Company
                                    + "&f=" + nextPage;

                        url1 = EncryptUtil.AesEncrypt(url1);
                        url1 = EncryptUtil.AesEncrypt2(url1);
                        // Response.Redirect with one argument ends the response, so the viewer
                        // redirect below runs only when no two-factor mode applies.
                        Response.Redirect("~/m/twoFA.aspx?" + url1);
                    }

                    if (PaySlipToken.Authenticated == "OK")
                        Response.Redirect("~/payslip/PaySlipViewer.aspx", true);
                    break;
            }
        }

        private void ProcessPaySlip() {
            // The password check is skipped only when SkipPwd is "1" and either ADAuthenticate is
            // configured as "1" or a two-factor mode 1 to 4 is set.
            if (ConfigUtil.Key("ADAuthenticate") == "1"
                || PaySlipToken.TwoFA == "1" || PaySlipToken.TwoFA == "2" || PaySlipToken.TwoFA == "3" || PaySlipToken.TwoFA == "4") {
                if (PaySlipToken.SkipPwd == "1") {
                    PaySlipToken.Authenticated = "OK";
                    return;
                }
            }

            var handler = new PaySlipHandler(Credential);
            var result = false;
            var passwords = new List<string>();

            var password = txtPassword.Text.Trim();
            passwords.Add(password);

            var encrypt = new RijndaelEncrypt().Encrypting(password);
            passwords.Add(encrypt);

            encrypt = EncryptUtil.AesEncrypt(password);
            passwords.Add(encrypt);
            // The typed password, its Rijndael form and its AES form are joined with
            // quote-comma-quote between them and handed to the handler as one string.
            var passphanse = string.Join("','", passwords);

            // PwdMtd "0" checks through CheckPasswordFromIntPass and "1" through
            // CheckPasswordFromEPass; any other value leaves result false, so Invalid Password is
            // shown.
            if (PaySlipToken.PwdMtd == "0")
                result = handler.CheckPasswordFromIntPass(Credential.EmpNo, passphanse);
            else if (PaySlipToken.PwdMtd == "1")
                result = handler.CheckPasswordFromEPass(Credential.EmpNo, passphanse);

            if (result)
                PaySlipToken.Authenticated = "OK";
            else {
                PaySlipToken.Authenticated = string.Empty;
                Prompt("Invalid Password");
            }
        }

        /// <summary>
        /// Refills only the period list for the chosen year; an empty selection leaves it
        /// unchanged.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e) {
            var year = ddlYear.SelectedValue;
            if (string.IsNullOrEmpty(year)) return;

            var empNo = Credential.EmpNo;
            var handler = new PaySlipHandler(Credential);
            var ym = handler.GetYearMonthCycle(empNo, PaySlipToken.ViewDate == "1");
            var periods = ym.Where(o => o.Contains(year)).OrderByDescending(o => o);

            ddlPeriod.DataSource = periods;
            ddlPeriod.DataBind();
        }
        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e) {
            // Type "1" keeps RptType "1" and shows payslip periods; any other type sets RptType
            // "2" and shows pay-history periods.
            PaySlipToken.RptType = "1";
            if (ddlType.SelectedValue.Trim() == "1")
                FillDdlPeriod();
            else {
                PaySlipToken.RptType = "2";
                FillPeriodPayHistory();
            }

        }
    }

    public class MobileBasePage : Lorrerex.Solution.Web.Base.MobileBasePage {
        public Tokens.PaySlipToken PaySlipToken {
            get {
                if (HttpContext.Current.Session["PaySlipToken"] != null) {
                    return (Tokens.PaySlipToken)(HttpContext.Current.Session["PaySlipToken"]);
                } else
                    return null;
            }
        }
        /// <summary>
        /// Sets the master page's lblPageTitle text; without a master or that control the value is
        /// dropped.
        /// </summary>
        public string PageTitle {
            set {
                var master = Page.Master;
                if (master != null) {
                    var lb = master.FindControl("lblPageTitle");
                    if (lb != null) {
                        ((Label)lb).Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// The master page file can only be set at PreInit; the query value master picks
        /// ~/m/&lt;name&gt;.Master, defaulting to Flatty, and the theme is cleared.
        /// </summary>
        protected override void OnPreInit(EventArgs e) {
            base.OnPreInit(e);
            var master = Request.QueryString["master"] ?? "Flatty";
            if (!string.IsNullOrEmpty(master)) Page.MasterPageFile = "~/m/" + master + ".Master";
            Theme = "";
        }

        /// <summary>
        /// A role request key is copied into the sign-in token before base.OnInit, so base
        /// initialisation already sees the requested role.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            if (Context != null) {
                if (SignInToken != null) {
                    if (RequestKeys.ContainsKey("role")) {
                        SignInToken.Role = RequestKeys["role"].Trim();
                    }
                }
            }

            if (SignInToken != null)
                SignInToken.Module = "PaySlip";

            base.OnInit(e);
        }
    }
}
