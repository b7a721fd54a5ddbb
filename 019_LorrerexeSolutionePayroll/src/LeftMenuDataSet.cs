/*
 * Builds the payroll application's left-hand menu as an in-memory DataSet, using values kept in
 * the web session. GetMenuDataSet creates one table keyed on NODE_ID and passes it, with the role
 * and user id upper-cased, to FillDataTable. FillDataTable first reloads setup parameters onto the
 * session's EPayrollToken and into fields of this class. It then reads the session menu flag and
 * access rights, loads a medisave scheme value, and dispatches on the menu name. Everything reads
 * HttpContext.Current.Session, so it must run inside a web request that has a session.
 */
using System;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Data;
using System.Data.SqlClient;

using System.Web;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll
{
	public partial class LeftMenuDataSet
	{
		public DataSet GetMenuDataSet(string role, string userId, string eMenu)
		{
		
			DataSet dsMenu = new DataSet("DSMENU");
			DataTable dtMenu = dsMenu.Tables.Add("DTMENU");
			DataColumn dcId = dtMenu.Columns.Add("NODE_ID",typeof(int));
			dtMenu.Columns.Add("PARENT_ID",typeof(int));
			dtMenu.Columns.Add("ORDER_NO",typeof(int));
			dtMenu.Columns.Add("IMG_PATH",typeof(string));
			dtMenu.Columns.Add("CONTROL",typeof(string));
			dtMenu.Columns.Add("WORD",typeof(string));
            dtMenu.Columns.Add("ROLE_ID", typeof(string));          
			dtMenu.Columns.Add("HEAD_IMGPATH", typeof(string));
            // With NODE_ID as the primary key, adding two rows with the same node id throws a
            // ConstraintException.
            dtMenu.PrimaryKey = new DataColumn[] { dcId };
			// Upper-casing here means FillDataTable and the fill methods it calls get role and
			// userId in upper case; a null role or userId throws NullReferenceException.
			FillDataTable(eMenu, dtMenu,role.ToUpper(),userId.ToUpper());
			return dsMenu;
		}

 
		private void FillDataTable(string eMenu, DataTable dt, string role, string userId)
		{
			try
			{
				BaseAdapter sa = new BaseAdapter();

                // When the session has no token, all of the setup loading below is skipped and the
                // fields keep whatever values they already held.
                if ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sImportSet = sa.LoadSetupParam("IMPORT_GLOBAL", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire = sa.LoadSetupParam("payslip_expire_date_disable", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sChangeCategryDisabled = sa.LoadSetupParam("change_cat_paygroup_disabled", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sChangedDepCostAutoDisabled = sa.LoadSetupParam("change_dep_cost_auto_disabled", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sCareerPayGroupEnabled = sa.LoadSetupParam("career_paygroup_enabled", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sProjectYear = sa.LoadSetupParam("ent_start_year", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sImport_2 = sa.LoadSetupParam("IMPORT_GLOBAL_2", "ePayroll");
                    ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).EnableRateFreqBasic = sa.LoadSetupParam("enable_rate_freq_basic", "ePayroll");
                    // Under the Times solution, IsNewCasual is true if the System setup value
                    // "casuallabor" is "T" or, failing that, the module config "casuallabour" is
                    // "1". Otherwise only the setup value decides it.
                    if (EPayrollSession.IsTimesSolution)
                    {
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsNewCasual = (sa.LoadSetupParam("casuallabor", "System") == "T");
                        if (!((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsNewCasual)
                        {
                            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsNewCasual = (sa.LoadCfgParamDesc("casuallabour", "module") == "1");
                        }
                    }
                    else
                    {
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsNewCasual = sa.LoadSetupParam("casuallabor", "System") == "T";
                    }

                    cfgDocument = sa.LoadCfgParamDesc("document", "module");
                    sempinfoiras = sa.LoadSetupParam("emp_form_iras", "ePayroll");
                    emailIrasNoti = sa.LoadSetupParam("email_iras_notification", "ePayroll");
                    emailPayslipNoti = sa.LoadSetupParam("email_payslip_notification", "ePayroll");
                    emailMergeNoti = sa.LoadSetupParam("email_merge_notification", "ePayroll");
                    emailRetention = sa.LoadSetupParam("email_retention", "ePayroll");
                    sEmsSubCode = sa.LoadSetupParam("ems_sub_code", "ePayroll");
                    TranferClaim = sa.LoadSetupParam("transfer_claim", "ePayroll");
                    claim_giro = sa.LoadSetupParam("claim_giro", "ePayroll");
                    sCustomizedTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                    sGLPayroll = EPayrollSession.sGLPayroll;
                    sGLCatMap = EPayrollSession.sGLCatMap;
                    sImportSet = EPayrollSession.sImportSet;
                    custoimze_mso = sa.LoadSetupParam("customize_mso", "ePayroll");
                    custoimze_accrual = sa.LoadSetupParam("customize_accrual", "ePayroll");
                    AllowanceAllocation = sa.LoadSetupParam("allowance_allocate", "ePayroll");
                    customizeMenu = sa.LoadSetupParam("customize_menu", "ePayroll");
                    cust_mso = sa.LoadSetupParam("cust_mso", "ePayroll");
                    salarystep = sa.LoadSetupParam("salary_step", "ePayroll");
                    VariableServicePoint = sa.LoadSetupParam("variable_service_point", "ePayroll");
                    PgpEncryptionPayslipAndIras = sa.LoadSetupParam("pgp_encryption_payslip_iras", "ePayroll");
                    CpfUtility = sa.LoadSetupParam("cpf_utility", "ePayroll");
                    customProrate = sa.LoadSetupParam("prorate_allw", "ePayroll");
                    isCompanyOtCapping = sa.LoadSetupParam("company_ot_capping", "ePayroll");
                    CasualHourLimit = sa.LoadSetupParam("casual_hours_per_day", "ePayroll");
                }
				// A missing session entry leaves menu unchanged; a value stored under this key
				// that is not a bool throws InvalidCastException.
				if(HttpContext.Current.Session["boolMenu"]!=null)
					menu= (bool)HttpContext.Current.Session["boolMenu"];

				// Must run before the dispatch below so that dtAccessRight and dvAccessRight are
				// set for the fill methods.
				AccessRight();

                DataTable dtPayPara1 = sa.LoadPayPara1ByProfile("DEFAULT", "PayPara1");

                // Only the first row of the DEFAULT profile is used, with its OEA_IRA value
                // trimmed. If no table or no rows come back, medisavescheme keeps its earlier
                // value.
                if (dtPayPara1 != null && dtPayPara1.Rows.Count > 0)
                    medisavescheme = dtPayPara1.Rows[0]["OEA_IRA"].ToString().Trim();

				// The comparison is case-insensitive because of ToUpper, so "ePayroll" matches.
				// Any other name adds no rows and returns an empty table.
				switch (eMenu.ToUpper()) 
				{
					case "EPAYROLL":
						FillEPayRollDataTable(dt,role,userId);
						break;
				}
			}
	
			catch(Exception ex)
			{
				throw ex;
			}
			// This reset runs only after a successful fill, because any exception is rethrown
			// above before reaching this line.
			this.menu = false;

		}

	
		/// <summary>
		/// Points dtAccessRight at the token's DtUserAccess and wraps it in a new view. With no
		/// token, both fields keep their previous values, which may be null.
		/// </summary>
		private void AccessRight()
		{
            if ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
			{
			    dtAccessRight = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).DtUserAccess;
			    dvAccessRight = new DataView(dtAccessRight);
            }
			
		}

        /// <summary>
        /// The view wraps this same table, so both are replaced together in AccessRight.
        /// </summary>
        private DataTable dtAccessRight;
        private DataView dvAccessRight;


        /// <summary>
        /// Copied from the session "boolMenu" entry during a fill and set back to false once the
        /// fill succeeds.
        /// </summary>
        private bool menu;


	}
}
