using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Base of the Solution portal pages. Without a signed-in user (Session["SignInToken"]) a page
    /// sends the browser to the sign-in page. A module page names its module on the SignInToken in
    /// OnInit; the module's token (Session["&lt;Module&gt;Token"]) is then made once per session by the
    /// module's handler (Lorrerex.Solution.&lt;Module&gt;.Handlers.&lt;Module&gt;Handler).
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        public const string SignInPage = "~/Login.aspx";

        private CredentialToken _credential;
        private Dictionary<string, string> _requestKeys;

        public SignInToken SignInToken
        {
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
        }

        /// <summary>
        /// Who calls the handlers: the signed-in user on the session's database.
        /// </summary>
        public CredentialToken Credential
        {
            get
            {
                if (_credential == null && SignInToken != null)
                    _credential = SolutionProcessBase.CreateCredential(SignInToken, HttpContext.Current.Session["DbToken"] as DbToken);
                return _credential;
            }
        }

        /// <summary>
        /// The query string's values; a query the portal encrypted (AesEncrypt) is read decrypted.
        /// </summary>
        public Dictionary<string, string> RequestKeys
        {
            get
            {
                if (_requestKeys == null) _requestKeys = SolutionProcessBase.ReadQuery(Request);
                return _requestKeys;
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (SignInToken == null)
            {
                Response.Redirect(SignInPage, true);
                return;
            }
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeModuleToken();
            base.OnInit(e);
        }

        private void InitializeModuleToken()
        {
            string module = SignInToken == null ? null : SignInToken.Module;
            if (string.IsNullOrEmpty(module) || Session[module + "Token"] != null) return;

            string handlerName = "Lorrerex.Solution." + module + ".Handlers." + module + "Handler";
            Type handler = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(handlerName, false, true))
                .FirstOrDefault(t => t != null);
            if (handler == null) return;

            object instance = Activator.CreateInstance(handler, Credential);
            PropertyInfo token = handler.GetProperty(module + "Token", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (token != null) Session[module + "Token"] = token.GetValue(instance, null);
        }
    }

    /// <summary>
    /// Base of the portal's mobile pages.
    /// </summary>
    public class MobileBasePage : BasePage
    {
        protected void Prompt(string message)
        {
            Lorrerex.WebUtil.MsgBox.MsgPrompt(this, message);
        }
    }
}
