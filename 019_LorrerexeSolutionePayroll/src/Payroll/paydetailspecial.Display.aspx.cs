/*
 * Builds the wage display for the current employee, period and cycle on the special pay detail
 * page. GetJPEmployer and GetNettWage each open a connection, load one payroll transaction row by
 * key and return one of its amounts, or 0 when no row matches. The parameterless RefreshDisplay
 * reads one summary row from GetAllWages, keeps the F_ and MSO figures in page fields and writes
 * formatted totals into text boxes, with the wage boxes filled only while the Session
 * "bRowEditing" flag is unset or false. The overload takes totals and detail tables from its
 * caller, rewrites their RATE and AMT_EE cells as formatted strings, caches copies in Session,
 * then fills the totals and binds the overtime and NPL grids. Every displayed value goes through
 * RunObj.GetHideWageChars together with HIDEWAGE, the Session "dtHideWageEmployees" table and
 * EMPCODE.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
  using System;
  using System.Data;

  using Lorrerex.eSolution.ePayroll.Core;
  using Lorrerex.eSolution.ePayroll.Adapter;
  using Lorrerex.PayrollCore.DataAccess;
  using Lorrerex.PayrollCore.Lib;

  using Lorrerex.DbUtil;

  namespace Lorrerex.eSolution.ePayroll.Payroll
  {
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
      #region "Get Category Methods"

      #region "For Extra Days"
      /// <summary>
      /// Loads the "JMP" transaction row for PERIOD, CYCLE, EMPCODE and TRIALMODE and returns its
      /// employer amount AMT_ER; when LoadByKey finds no row the result stays 0. NewConnection has
      /// to run first because the _P_HTRX adapter is built from CONNECTIONS and TRANSACTIONS.
      /// </summary>
      protected double GetJPEmployer()
      {
        double dJPEmployer = 0;
        NewConnection(false);
        _P_HTRX obj_P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
        if (obj_P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
        {
          dJPEmployer = obj_P_HTRX.AMT_ER;
        }
        EndConnection();
        return dJPEmployer;
      }

      #endregion

      /// <summary>
      /// Same lookup pattern as GetJPEmployer, but keyed on "NETT_WAGE" and returning the
      /// employee-side AMT_EE, with 0 when no row is loaded.
      /// </summary>
      protected double GetNettWage()
      {
        double dNettWage = 0;
        NewConnection(false);
        _P_HTRX obj_p_htrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

        if (obj_p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", TRIALMODE))
        {
          dNettWage = obj_p_htrx.AMT_EE;
        }
        obj_p_htrx = null;
        EndConnection();
        return dNettWage;
      }
      #endregion

      /// <summary>
      /// Refreshes the page from the stored payroll summary rather than from caller-supplied
      /// values; totals are refreshed on every call, while the wage boxes are filled only once per
      /// editing cycle.
      /// </summary>
      protected void RefreshDisplay()
      {
        DataTable dt = (DataTable)Session["dtHideWageEmployees"];
        // An existing adapter is reused and a new one is created only when RunObj is null; unlike
        // the overload, this method does not call OpenDB itself.
        RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
        lblMessages.Text = "";
        DataTable dtW = GetAllWages();
        // Every figure comes from row 0 of GetAllWages, so that table must have at least one row,
        // and each column must hold a boxed double, because the direct cast fails on DBNull or on
        // any other numeric type.
        double TotalAllowance = (double)dtW.Rows[0]["TOTALALLOWANCE"];
        double TotalDeduction = (double)dtW.Rows[0]["TOTALDEDUCTION"];
        double dCPFEmployee = (double)dtW.Rows[0]["CPFEMPLOYEE"];
        double dCPFEmployer = (double)dtW.Rows[0]["CPFEMPLOYER"];
        double FWL = (double)dtW.Rows[0]["FWL"];
        double SDF = (double)dtW.Rows[0]["SDF"];
        double GrossWage = (double)dtW.Rows[0]["GROSSWAGE"];
        double dCPFWage = (double)dtW.Rows[0]["CPFWAGE"];
        double dNettWage = (double)dtW.Rows[0]["NETTWAGE"];
        double CVCPFAmount = (double)dtW.Rows[0]["CV_CPFWAGE"];
        double dJKNEE = 0, dJKNER = 0, dPEE = 0, dPER = 0;

        // JKN and pension values are read only for Indonesia; elsewhere they stay 0 and are never
        // shown, because their text boxes are written only under the same country test.
        if (EPayrollSession.Country == "INDONESIA")
        {
          dJKNEE = (double)dtW.Rows[0]["JKN_EE"];
          dJKNER = (double)dtW.Rows[0]["JKN_ER"];
          dPEE = (double)dtW.Rows[0]["JPEE"];
          dPER = (double)dtW.Rows[0]["JPER"];
        }

        // These F_ and MSO values are stored in page fields rather than locals, and the overload's
        // MULTI branch displays these fields instead of its own parameters.
        dF_CPFEE = (double)dtW.Rows[0]["F_CPFEE"];
        dF_CPFER = (double)dtW.Rows[0]["F_CPFER"];
        dF_FWL = (double)dtW.Rows[0]["F_FWL"];
        dF_SDF = (double)dtW.Rows[0]["F_SDF"];
        dF_TOTALALW = (double)dtW.Rows[0]["F_TOTALALW"];
        dF_TOTALDED = (double)dtW.Rows[0]["F_TOTALDED"];
        dMSO = (double)dtW.Rows[0]["MSO"];
        dF_MSO = (double)dtW.Rows[0]["F_MSO"];
        // The net wage is pushed to Session on every call, even when the editing flag stops the
        // wage boxes below from being refreshed.
        Session["NETT_WAGE"] = dNettWage;
        dtW = null;

        // The "{0:n2}" format gives group separators and two decimals, e.g. 1234.5 becomes
        // "1,234.50" under a culture that uses a comma for grouping.
        txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                      String.Format("{0:n2}", GetTotalNPL()));
        txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", GetTotalOT()));
        txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                       String.Format("{0:n2}", GetTotalRD()));
        txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                     String.Format("{0:n2}", GetTotalShift()));
        // These two boxes are fed the already processed text of the restday and shift totals, so
        // that text passes through GetHideWageChars a second time.
        txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, txtRestdayTotal.Text);
        txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, txtShiftTotal.Text);

        if (Session["bRowEditing"] == null || ((bool)Session["bRowEditing"] == false))
        {
          txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                      String.Format("{0:n2}", GrossWage));
          txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                    String.Format("{0:n2}", dCPFWage));
          txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                     String.Format("{0:n2}", dNettWage));

          // In MULTI mode the F_ field values are shown; otherwise the base-currency values read
          // above are used, and only that branch shows the Indonesian boxes.
          if (EPayrollSession.sMultiCurrency == "MULTI")
          {
            txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", dF_FWL));
            txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", dF_MSO));
            txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", dF_SDF));
            txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                           String.Format("{0:n2}", dF_CPFEE));
            txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                           String.Format("{0:n2}", dF_CPFER));
            txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                             String.Format("{0:n2}", dF_TOTALALW));
            txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                             String.Format("{0:n2}", dF_TOTALDED));
          }
          else
          {
            txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", FWL));
            txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", dMSO));
            txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                   String.Format("{0:n2}", SDF));
            txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                           String.Format("{0:n2}", dCPFEmployee));
            txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                           String.Format("{0:n2}", dCPFEmployer));
            txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                             String.Format("{0:n2}", TotalAllowance));
            txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                             String.Format("{0:n2}", TotalDeduction));
            if (EPayrollSession.Country == "INDONESIA")
            {
              txtJknEmployee.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                            String.Format("{0:n2}", dJKNEE));
              txtJknEmployer.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                            String.Format("{0:n2}", dJKNER));
              txtPensionEe.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                            String.Format("{0:n2}", dPEE));
              txtPensionEr.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE,
                                                            String.Format("{0:n2}", dPER));
            }
          }
          Session["bRowEditing"] = true;
        }
      }

      /// <summary>
      /// Shows totals supplied by the caller and formats the detail tables in place: it rewrites
      /// RATE and AMT_EE cells as display strings, recomputes hourly or daily special allowances,
      /// and stores copies of the tables in Session. dtAllowanceOrig is passed by ref, but only its
      /// rows are changed, never the reference itself.
      /// </summary>
      protected void RefreshDisplay(double dTotalAllowance, double dTotalDeduction,
                                    double dCPFEmployee, double dCPFEmployer, double dFWL, double dSDF,
                                    double dGrossWage, double dCPFWage, double dNettWage,
                                    DataTable dtOvertime, DataTable dtNPLAbsent, DataTable dtShift,
                                    DataTable dtRestday, DataTable dtAllowance, ref DataTable dtAllowanceOrig)
      {
        DataTable dt = (DataTable)Session["dtHideWageEmployees"];
        // Always starts a new adapter and opens it only for the two decimal-place lookups; it is
        // closed before the masking calls below.
        RunObj = new PayrollRunAdapter();
        RunObj.OpenDB();
        // The token is read straight from Session, so "EPayrollToken" must be present. Both
        // settings are trimmed and compared with "6", and overtime uses its own setting,
        // decplaceforOT.
        String decimalplace = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
        String decplaceforOT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
        RunObj.CloseDB();
        Session["NETT_WAGE"] = dNettWage;


        // Country is taken from _sCountry here. Indonesia rounds amounts to whole units away from
        // zero, e.g. 1500.5 gives 1501 and is shown as "1,501.00". With 6 decimal places the
        // amount is first rounded to 3 digits and then to 2 with ties to even: 0.6251 becomes
        // 0.625 and then 0.62, whereas rounding straight to 2 digits would give 0.63.
        if (dtNPLAbsent != null)
        {
          for (int i = 0; i < dtNPLAbsent.Rows.Count; i++)
          {
            if (_sCountry == "INDONESIA")
            {
              dtNPLAbsent.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
              dtNPLAbsent.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
            }
            else if (decimalplace == "6")
            {
              dtNPLAbsent.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
              dtNPLAbsent.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
            }
            else
            {
              dtNPLAbsent.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
              dtNPLAbsent.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
            }

          }
          // A copy is cached so the Session snapshot stays separate from the table bound to the
          // grid below; a null table clears the Session key.
          Session["tblNPL"] = dtNPLAbsent.Copy();
        }

        else { Session["tblNPL"] = null; }

        //--SPECIAL ALLOWANCE (HOURLY/DAILY)--//
        Library obj = new Library();

        // Recomputes only allowance rows whose PAYCODE starts with "&" or "%": AMT_EE is the rate
        // times FREQUENCY. For example, HOURLY "T", HOURLYRATE 12.5 and FREQUENCY 8 give "100.00",
        // while a row with no match in dtAllowance gets "0.00" and frequency "0.00". dtAllowance
        // must not be null whenever such a row exists.
        if (dtAllowanceOrig != null)
        {
          for (int i = 0; i < dtAllowanceOrig.Rows.Count; i++)
          {
            // The empty check protects the Substring(0, 1) call that follows; a DBNull PAYCODE
            // converts to an empty string, so such rows are skipped.
            if (dtAllowanceOrig.Rows[i]["PAYCODE"] != null && !string.IsNullOrEmpty(dtAllowanceOrig.Rows[i]["PAYCODE"].ToString()))
            {
              if (dtAllowanceOrig.Rows[i]["PAYCODE"].ToString().Substring(0, 1) == "&" || dtAllowanceOrig.Rows[i]["PAYCODE"].ToString().Substring(0, 1) == "%")
              {
                // The match uses both PAYCODE and NO, and NO is inserted into the filter without
                // quotes, so it must be a value the DataTable filter syntax accepts as a number.
                DataRow[] dr = dtAllowance.Select("PAYCODE='" + dtAllowanceOrig.Rows[i]["PAYCODE"].ToString() + "' AND NO=" + dtAllowanceOrig.Rows[i]["NO"].ToString());

                // GetUpperBound(0) >= 0 means at least one row matched, and only the first match
                // is used. HOURLY equal to "T" selects HOURLYRATE; any other value selects
                // DAILYRATE.
                double sUnitHyrDy = dr != null && dr.GetUpperBound(0) >= 0 ? (dr[0]["HOURLY"] != null && dr[0]["HOURLY"].ToString() == "T" ?
                                                                    Convert.ToDouble(dr[0]["HOURLYRATE"].ToString())
                                                                        : Convert.ToDouble(dr[0]["DAILYRATE"].ToString()))
                                                    : 0;
                double freq = dr != null && dr.GetUpperBound(0) >= 0 && dr[0]["FREQUENCY"] != null && !string.IsNullOrEmpty(dr[0]["FREQUENCY"].ToString()) ?
                                                                         Convert.ToDouble(dr[0]["FREQUENCY"].ToString()) : 0;

                dtAllowanceOrig.Rows[i]["FREQUENCY"] = String.Format("{0:n2}", freq);
                dtAllowanceOrig.Rows[i]["AMT_EE"] = String.Format("{0:n2}", obj.FltRound(sUnitHyrDy * freq, 2));
              }

            }
          }
        }


        // Overtime follows the same three rounding rules as NPL, but its 6-decimal case depends on
        // decplaceforOT rather than decimalplace.
        if (dtOvertime != null)
        {
          for (int i = 0; i < dtOvertime.Rows.Count; i++)
          {

            if (_sCountry == "INDONESIA")
            {
              dtOvertime.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
              dtOvertime.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
            }
            else if (decplaceforOT == "6")
            {
              dtOvertime.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
              dtOvertime.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
            }
            else
            {
              dtOvertime.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
              dtOvertime.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
            }


          }
          Session["tblOT"] = dtOvertime.Copy();
        }
        else { Session["tblOT"] = null; }
        if (dtShift != null)
        {
          for (int i = 0; i < dtShift.Rows.Count; i++)
          {

            if (_sCountry == "INDONESIA")
            {
              dtShift.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
              dtShift.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
            }
            else if (decimalplace == "6")
            {
              dtShift.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
              dtShift.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
            }
            else
            {
              dtShift.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
              dtShift.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
            }
          }
          Session["tblShift"] = dtShift.Copy();
        }
        else { Session["tblShift"] = null; }

        // Restday also uses the 6-decimal rule, except when Customize_Company is "TPL", which
        // falls through to the plain 2-decimal rounding.
        if (dtRestday != null)
        {
          for (int i = 0; i < dtRestday.Rows.Count; i++)
          {

            if (_sCountry == "INDONESIA")
            {
              dtRestday.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
              dtRestday.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
            }
            else if (decimalplace == "6" && EPayrollSession.Customize_Company != "TPL")
            {
              dtRestday.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
              dtRestday.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));

            }
            else
            {
              dtRestday.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
              dtRestday.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
            }
          }
          Session["tblRD"] = dtRestday.Copy();
        }
        else { Session["tblRD"] = null; }

        // Totals are computed only after all four detail tables have been formatted and cached.
        txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalNPL()));
        txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalOT()));
        txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalRD()));
        txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalShift()));
        txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, txtRestdayTotal.Text);
        txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, txtShiftTotal.Text);

        // Gross, CPF and net wages always come from the parameters here, without the "bRowEditing"
        // guard used by the parameterless overload.
        txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dGrossWage));
        txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dCPFWage));
        txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dNettWage));

        // The MULTI branch ignores the dFWL, dSDF, CPF and allowance/deduction parameters and
        // shows the F_ page fields instead. MSO and the Indonesian boxes are not written in either
        // branch.
        if (EPayrollSession.sMultiCurrency == "MULTI")
        {
          txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_FWL));
          txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_SDF));
          txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_CPFEE));
          txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_CPFER));
          txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_TOTALALW));
          txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dF_TOTALDED));
        }
        else
        {
          txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dFWL));
          txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dSDF));
          txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dCPFEmployee));
          txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dCPFEmployer));
          txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dTotalAllowance));
          txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", dTotalDeduction));
        }

        #region "HideWage=Y:HideDetails"
        // The boolean overload of GetHideWageChars decides whether detail rows are shown; grids
        // are bound only when that returns false and the table has rows. The shift and restday
        // tables are cached but not bound here.
        if (dtOvertime != null && dtOvertime.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE))
        {
          gridviewovertime.DataSource = dtOvertime;
          gridviewovertime.DataBind();
        }
        if (dtNPLAbsent != null && dtNPLAbsent.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dt, EMPCODE))
        {
          gridviewnpl.DataSource = dtNPLAbsent;
          gridviewnpl.DataBind();
        }
        #endregion

        // Clearing RunObj makes the next parameterless RefreshDisplay create a new adapter.
        RunObj = null;
      }
    }
  }
