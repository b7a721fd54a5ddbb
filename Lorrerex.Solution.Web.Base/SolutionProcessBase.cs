using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.WebUtil;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Base of a module's SolutionProcess (menus, default pages, redirects of the portal) and the
    /// helpers the portal pages share: the navigation values kept on the session's LoginToken, and
    /// late-bound property access on the tokens.
    /// </summary>
    public class SolutionProcessBase
    {
        public SignInToken SignInToken
        {
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
        }

        /// <summary>
        /// Sets a navigation value (Page, Module, GoTo, IndexPage ...) of Session["LoginToken"].
        /// </summary>
        public static void SetLoginTokenValue(string key, string value)
        {
            LoginToken token = HttpContext.Current.Session["LoginToken"] as LoginToken;
            if (token == null)
            {
                token = new LoginToken();
                HttpContext.Current.Session["LoginToken"] = token;
            }
            SetPropertyValue(token, key, value);
        }

        public static string GetLoginTokenValue(string key)
        {
            object value = GetPropertyValue(HttpContext.Current.Session["LoginToken"], key);
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// The value of the named public property, or null when the object or property is missing.
        /// </summary>
        public static object GetPropertyValue(object obj, string name)
        {
            if (obj == null) return null;
            PropertyInfo property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null ? null : property.GetValue(obj, null);
        }

        /// <summary>
        /// Sets the named public property (or field) when the object has it.
        /// </summary>
        public static void SetPropertyValue(object obj, string name, object value)
        {
            if (obj == null) return;
            Type type = obj.GetType();
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite)
            {
                property.SetValue(obj, ConvertTo(value, property.PropertyType), null);
                return;
            }
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (field != null) field.SetValue(obj, ConvertTo(value, field.FieldType));
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// The credential the handlers get for the signed-in user; dbToken, when given, is the
        /// database of the session.
        /// </summary>
        public static CredentialToken CreateCredential(SignInToken signIn, DbToken dbToken)
        {
            return new CredentialToken
            {
                Company = signIn.Company,
                Year = signIn.Year,
                EmpNo = signIn.EmpNo,
                LoginId = signIn.LoginId,
                LoginMethod = signIn.LoginMethod,
                Role = signIn.Role,
                DbType = signIn.DbType,
                IsAdmin = signIn.IsAdmin,
                IsUser = signIn.IsUser,
                DbToken = dbToken
            };
        }

        /// <summary>
        /// The query string's name/value pairs. The portal's own links carry them encrypted
        /// (AesEncrypt of "a=1&amp;b=2"): such a query is decrypted first.
        /// </summary>
        public static Dictionary<string, string> ReadQuery(HttpRequest request)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string query = request.Url.Query.TrimStart('?');
            string decoded = Uri.UnescapeDataString(query);
            if (!string.IsNullOrEmpty(decoded) && decoded.IsBase64String())
            {
                try
                {
                    query = decoded.AesDecrypt();
                }
                catch (Exception)
                {
                    query = string.Empty;
                }
            }
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0) continue;
                int at = pair.IndexOf('=');
                string name = at < 0 ? pair : pair.Substring(0, at);
                string value = at < 0 ? string.Empty : pair.Substring(at + 1);
                keys[HttpUtility.UrlDecode(name)] = HttpUtility.UrlDecode(value);
            }
            return keys;
        }
    }
}
