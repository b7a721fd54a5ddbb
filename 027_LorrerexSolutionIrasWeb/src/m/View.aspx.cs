/*
 * Mobile IRAS view page. On first load it hides itself unless the credential role is emp, then
 * fills the year and type lists for the employee. On a postback whose event target is btnAction,
 * it parses a JSON action and runs it. The view action stores the chosen type and year on the
 * IrasToken, checks the entered password, and on success redirects to the IRAS viewer.
 */
using System;
using System.Linq;
using System.Web.Script.Serialization;
using Lorrerex.Misc;
using Lorrerex.Solution.Iras.Handlers;
using Lorrerex.Solution.Iras.Tokens;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Iras.Web.m
{
    public partial class View : MobileBasePage
    {
        /// <summary>
        /// ProcessIras sets this to OK only when the password check passes, and DoAction reads it
        /// right after to decide on the redirect.
        /// </summary>
        private string sStatus = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Runs on each load, before the postback branch, so the session token carries the
            // signed-in employee number.
            IrasToken.EmpNo = SignInToken.EmpNo;

            if (!IsPostBack)
            {
                switch (Credential.Role)
                {
                    case "emp":
                        break;
                    default:
                        this.Page.Visible = false;
                        break;
                }
                FillDdlYear();
                FillDdlType();
            }
            else
            {
                // Only postbacks raised for btnAction are handled. The client passes the action as
                // JSON in __EVENTARGUMENT, e.g. {"Action":"view"}.
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    string json = Request.Form["__EVENTARGUMENT"];
                    Shared.Items.ActionItem item = js.Deserialize<Shared.Items.ActionItem>(json);
                    DoAction(item.Action, item.SortBy);
                }
            }
        }

        private void FillDdlYear()
        {
            LoadddlYear(Credential.EmpNo);
        }
        private void FillDdlType()
        {
            LoadddlType(Credential.EmpNo);
        }
        private void InitControls()
        {
            // An empty role hides the whole page. Otherwise the location is set and the credential
            // takes the sign-in time.
            if (string.IsNullOrEmpty(this.Credential.Role)) { this.Page.Visible = false; }
            else
            {
                SignInToken.Location = "View IRAS";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            }
        }
        private void DoAction(string action, string sortBy = null)
        {
            switch (action)
            {
                case "view":
                    IrasToken.Type = ddlType.SelectedValue.ToString().Trim();
                    IrasToken.YearMonthCycle = ddlYear.SelectedValue.Trim();
                    ProcessIras();
                    if (sStatus == "OK")
                    {
                        IrasToken.YearMonthCycle = ddlYear.SelectedValue.Trim();
                        // Passing true ends the response, so nothing after the redirect runs.
                        Response.Redirect("~/iras/IRASViewer.aspx", true);
                    }
                    break;
            }
        }
        private void LoadddlYear(string EmpCode)
        {
            IrasHandler irasHandle = new IrasHandler(Credential);
            ddlYear.Items.Clear();
            
            var irasParam = new Iras.Params.IrasParam();
            irasParam.Query.EmpNo = EmpCode;
            // Takes the years from the employee's IRAS records, sorts them newest first, keeps
            // distinct values and binds them as both text and value.
            ddlYear.DataSource = irasHandle.GetEntities<Iras.Entities.IrasEntity>(irasParam).OrderByDescending(o => o.Year).Select(o => o.Year).Distinct().ToList();
            ddlYear.DataBind();
        }
        private void LoadddlType(string empCode)
        {
            IrasHandler irasHandle = new IrasHandler(Credential);
            ddlType.Items.Clear();

            var reportTypeList = irasHandle.LoadDdlReportTypeAdapter(empCode);
            foreach (var item in reportTypeList)
                ddlType.Items.Add(new System.Web.UI.WebControls.ListItem(irasHandle.ReverseValueType(item), item));
        }

        private void LoadddlYearPayHistory(string empCode)
        {
            IrasHandler irasHandle = new IrasHandler(Credential);
            ddlYear.Items.Clear();

            ddlYear.DataSource = irasHandle.LoadDdlYearMonthCyclePayHistory(empCode);
        }

        private void ProcessIras()
        {
            IrasHandler irasHandle = new IrasHandler(Credential);
           
            bool allow = false;
            // The entered password is checked in three forms: as typed, Rijndael-encrypted and
            // AES-encrypted.
            System.Collections.Generic.List<string> passwords = new System.Collections.Generic.List<string>();
            string password = txtPassword.Text.Trim();
            passwords.Add(password);

            Lorrerex.Misc.Encryption.RijndaelEncrypt encryption = new Lorrerex.Misc.Encryption.RijndaelEncrypt();
            string pwd = encryption.Encrypting(password);
            passwords.Add(pwd);

            pwd = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(password);
            passwords.Add(pwd);

            // Each form has its single quotes doubled, and the forms are joined with ',' between
            // them, so a, b and c become a','b','c for the handler's check.
            string password_list = string.Join("','", passwords.Select(p => p.Replace("'", "''")));

            // PwdMtd "0" uses CheckPasswordFromIntPass and "1" uses CheckPasswordFromEPass. Any
            // other value leaves allow false and shows Invalid Password.
            if (IrasToken.PwdMtd == "0")
                allow = irasHandle.CheckPasswordFromIntPass(Credential.EmpNo, password_list);
            else if (IrasToken.PwdMtd == "1")
                allow = irasHandle.CheckPasswordFromEPass(Credential.EmpNo, password_list);

            if (allow)
                sStatus = "OK";
            else
                MsgBox.Prompt(this, "Invalid Password");  
        }
    }
}
