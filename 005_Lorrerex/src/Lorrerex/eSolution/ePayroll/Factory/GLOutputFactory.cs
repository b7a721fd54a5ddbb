/*
 * Picks the GL output generator for a requested format and returns it through the IGLOutputBAL
 * interface. Excel gets the Excel generator, while Text and any other format value get the text
 * generator, so an unrecognised format never fails here. Each overload passes the access token,
 * and the second overload also passes a code, to the chosen generator's constructor.
 */
using System;
using System.Runtime.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.BAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.Factory
{
    [DataContractAttribute]
    public class GLOutputFactory
    {
        /// <summary>
        /// Builds a generator without a code, using only the caller's access token.
        /// </summary>
        public static IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, AccessToken accessToken)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer objSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                switch (fileFormat)
                {
                    case GLOutputFormat.Excel:
                        return CreateGLOutputAsExcel(accessToken);
                    case GLOutputFormat.Text:
                        return CreateGLOutputAsText(accessToken);
                    default:
                        return CreateGLOutputAsText(accessToken);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Makes the same format choice as the overload above, but also gives the code to the
        /// chosen generator's constructor, which decides what the code means.
        /// </summary>
        public static IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, string code, AccessToken accessToken)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer objSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                switch (fileFormat)
                {
                    case GLOutputFormat.Excel:
                        return CreateGLOutputAsExcel(code, accessToken);
                    case GLOutputFormat.Text:
                        return CreateGLOutputAsText(code, accessToken);
                    default:
                        return CreateGLOutputAsText(code, accessToken);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Each of these internal helpers creates a new generator on every call, so callers never
        /// share an instance.
        /// </summary>
        internal static GLOutputExcelBAL CreateGLOutputAsExcel(AccessToken accessToken)
        {
            return new GLOutputExcelBAL(accessToken);
        }

        internal static GLOutputExcelBAL CreateGLOutputAsExcel(string code, AccessToken accessToken)
        {
            return new GLOutputExcelBAL(code, accessToken);
        }

        internal static GLOutputTextBAL CreateGLOutputAsText(AccessToken accessToken)
        {
            return new GLOutputTextBAL(accessToken);
        }

        /// <summary>
        /// Builds the text generator with a code, which is also what the default branch uses for
        /// any format that is not Excel.
        /// </summary>
        internal static GLOutputTextBAL CreateGLOutputAsText(string code, AccessToken accessToken)
        {
            return new GLOutputTextBAL(code, accessToken);
        }
    }
}
