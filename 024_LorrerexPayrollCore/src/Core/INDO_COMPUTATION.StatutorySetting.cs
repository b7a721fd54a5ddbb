/*
 * Computes and stores statutory payroll amounts for one employee in one period and cycle.
 * ProcessSplitAmounts moves fund-split amounts between bank transfer rows of different currencies.
 * Two methods write an employer "VOLEMP" pay transaction. GetJamsostekAmount and GetGlobalJST work
 * out contribution amounts, and CalculateIncomeTax works out income tax from bracket rows.
 * GetStatutorySetting reads the yearly settings table by FORWHAT code into obj and into instance
 * fields. GetGlobalJST and GetJamsostekAmount read the percentages and flags it sets, so it has to
 * run first for configured values to apply.
 */
using Lorrerex.PayrollCore.DataAccess;
 using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.PayrollCore.Core
{
  //2019-08-01--ADD 2015 CPF

  public partial class INDO_COMPUTATION
  {
    /// <summary>
    /// For each 'F' fund-split row whose currency differs from the employee's _FCURR_CODE, moves
    /// AMT_EE from the latest bank row in the employee's currency to the latest bank row in the
    /// split's currency. Bank rows with IDs CASH or CHEQ, or a blank ID, are ignored.
    /// </summary>
    protected void ProcessSplitAmounts()
    {
      // Shares the class's connection and transaction, so these reads and updates belong to the
      // same unit of work as the rest of the payroll run.
      DbConnect DbConn = new DbConnect();
      DbConn.dbConn = this.CONNECTIONS;
      DbConn.dbTrans = this.TRANSACTIONS;
      DbConn.DbSource = 1;
      double dTemp = 0.00;
      int iOtherID = 0, iBankID = 0;
      double dBankAmount = 0.00;
      double dAmount = 0.00;

      // One dictionary serves every query; keys are added up front and then overwritten per
      // statement, and EX_RATE is added later by the indexer.
      Dictionary<string, object> param = new Dictionary<string, object>();

      _P_DTRXAW objFundSpit = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
      _BANKTRX objBank = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
      _EXRATE objEx = new _EXRATE(CONNECTIONS, TRANSACTIONS);
      Library objLib = new Library();

      param.Add("PERIOD", PERIOD);
      param.Add("CYCLE", CYCLE);
      param.Add("EMPCODE", EMPCODE);
      param.Add("CURR_CODE", "");
      param.Add("ID", 0);
      param.Add("ORIG_AMT", 0);
      param.Add("OTHE_AMT", 0);
      param.Add("BANK_AMT", 0);

      if (objFundSpit.LoadByKeyExFundSplit(PERIOD, CYCLE, EMPCODE, 'F'))
      {
        objFundSpit.Rewind();
        for (int i = 0; i < objFundSpit.RowCount; i++)
        {
          // IDs are reset for each split row; the updates below run only when both lookups give a
          // positive ID.
          iOtherID = 0;
          iBankID = 0;
          // Rows are skipped when either currency is blank or when both match after trimming.
          if (!String.IsNullOrEmpty(objFundSpit.FCURR_CODE) && !String.IsNullOrEmpty(this._FCURR_CODE) && objFundSpit.FCURR_CODE.Trim() != this._FCURR_CODE.Trim())
          {
            param["CURR_CODE"] = objFundSpit.FCURR_CODE;
            // iOtherID is the highest BANKTRX ID in the split's currency for this employee, period
            // and cycle.
            DbConn.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + DbConn.GetParamSyntax() + "PERIOD AND EMP_NO=" + DbConn.GetParamSyntax() + "EMPCODE AND CYCLE=" + DbConn.GetParamSyntax() + "CYCLE AND CURR_CODE=" + DbConn.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL ", true, ref iOtherID, param);
            param["CURR_CODE"] = this._FCURR_CODE;
            // iBankID is the highest ID in the employee's own currency, and only among rows with a
            // non-zero TRAN_AMT.
            DbConn.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + DbConn.GetParamSyntax() + "PERIOD AND EMP_NO=" + DbConn.GetParamSyntax() + "EMPCODE AND CYCLE=" + DbConn.GetParamSyntax() + "CYCLE AND CURR_CODE=" + DbConn.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL AND TRAN_AMT <> 0 ", true, ref iBankID, param);
            if (iOtherID > 0 && iBankID > 0)
            {
              param["ID"] = iBankID;
              // Reads the home row's amount and rate. Example: TRAN_AMT 1000, EX_RATE 1.5, AMT_EE
              // 200 gives ORIG_AMT 800 and BANK_AMT 1200, both rounded to 2 places.
              DbConn.ExecuteScalar("SELECT TRAN_AMT FROM BANKTRX WHERE ID = " + DbConn.GetParamSyntax() + "ID; ", true, ref dAmount, param);
              DbConn.ExecuteScalar("SELECT EX_RATE FROM BANKTRX WHERE ID = " + DbConn.GetParamSyntax() + "ID; ", true, ref dTemp, param);
              dAmount -= objFundSpit.AMT_EE;
              param["ORIG_AMT"] = objLib.FltRound(dAmount, 2);
              param["BANK_AMT"] = objLib.FltRound(dAmount * dTemp, 2);
              DbConn.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + DbConn.GetParamSyntax() + "ORIG_AMT, BANK_AMT = " + DbConn.GetParamSyntax() + "BANK_AMT WHERE ID = " + DbConn.GetParamSyntax() + "ID; ", true, param);

              // With a rate found for the pair (_FCURR_CODE, split currency, PERIOD), the bank
              // amount is AMT_EE times that rate, e.g. 200 × 0.7 = 140. Without one, it is AMT_EE
              // unchanged.
              if (objEx.LoadByKey(_FCURR_CODE, objFundSpit.FCURR_CODE, this.PERIOD))
                dBankAmount = objFundSpit.AMT_EE * objEx.EX_RATE;
              else
                if (objFundSpit.AMT_EE != 0) dBankAmount = objFundSpit.AMT_EE; else dBankAmount = 0;
              param["OTHE_AMT"] = objLib.FltRound(objFundSpit.AMT_EE, 2);
              param["BANK_AMT"] = objLib.FltRound(dBankAmount, 2);
              param["EX_RATE"] = objEx.EX_RATE;
              // Switches the target to the foreign-currency row; its TRAN_AMT becomes the split
              // amount itself.
              param["ID"] = iOtherID;
              DbConn.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + DbConn.GetParamSyntax() + "OTHE_AMT, EX_RATE=" + DbConn.GetParamSyntax() + "EX_RATE, BANK_AMT=" + DbConn.GetParamSyntax() + "BANK_AMT WHERE ID = " + DbConn.GetParamSyntax() + "ID; ", true, param);

            }
          }
          objFundSpit.MoveNext();
        }
      }

      objFundSpit = null;

    }

    /// <summary>
    /// Works out the employer amount from NCPFORDWAGE and NCPFAWWAGE_SUB_CEILING, saves it as
    /// AMT_ER on the VOLEMP row and returns it. Example, first branch: wage 3000 gives 15, and wage
    /// 5000 gives 22.
    /// </summary>
    protected double ProcessVoluntoryCPF_KCS()
    {
      double dAmount = 0.00;
      _P_DTRXAW objPayTransaction = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

      if (NCPFAWWAGE_SUB_CEILING == 0 && NCPFORDWAGE != 0)
      {

        if (NCPFORDWAGE >= 4500) dAmount = 22;
        else dAmount = NCPFORDWAGE * 0.005;

      }
      else
      {
        // Reached when there is a sub-ceiling amount or when the ordinary wage is zero. Example:
        // wage 3000 and sub-ceiling 2000 give 15 + 10 = 25; both zero gives 0.
        if (NCPFORDWAGE >= 4500) dAmount = 23;
        else dAmount = lib.FltRound(NCPFORDWAGE * 0.005, 0);

        if (NCPFAWWAGE_SUB_CEILING != 0) dAmount = dAmount + (NCPFAWWAGE_SUB_CEILING * 0.005);
      }

      // Final rounding to whole units, then negatives are floored at 0.
      dAmount = lib.FltRound(dAmount, 0);
      if (dAmount < 0) dAmount = 0;
      // An existing VOLEMP row for this period, cycle and employee is loaded and overwritten;
      // otherwise a new row is added with those keys.
      if (!(objPayTransaction.LoadByKey(PERIOD, CYCLE, EMPCODE, "VOLEMP")))
      {
        objPayTransaction.AddNew();
        objPayTransaction.PAYCODE = "VOLEMP";
        objPayTransaction.PERIOD = this.PERIOD;
        objPayTransaction.CYCLE = this.CYCLE;
        objPayTransaction.EMPCODE = this.EMPCODE;
      }
      else
      {
        objPayTransaction.PAYCODE = objPayTransaction.PAYCODE;
        objPayTransaction.PERIOD = this.PERIOD;
        objPayTransaction.CYCLE = this.CYCLE;
        objPayTransaction.EMPCODE = this.EMPCODE;
      }

      // Only the employer column is filled. The exchange rate is fixed at 1 and the trial-run flag
      // is stored as "T" or "F".
      objPayTransaction.AMT_ER = dAmount;
      objPayTransaction.RATE = 0;
      objPayTransaction.FREQUENCY = 0;
      objPayTransaction.DESCR = "VOLUNTARY CPF EMPLOYER";
      objPayTransaction.NO = 0;
      objPayTransaction.COMPANY = _COMPANYCODE;
      objPayTransaction.DEPARTMENT = _DEPARTMENT;
      objPayTransaction.CATEGORY = _CATEGORY;
      objPayTransaction.COSTCENTER = _COSTCENTER;
      objPayTransaction.FCURR_CODE = _FCURR_CODE;
      objPayTransaction.EXCHANGE_RATE = 1;
      objPayTransaction.BATCH_GROUP = this._BATCH_GROUP;
      objPayTransaction.TRIAL_RUN = this._TRIAL_RUN ? "T" : "F";
      objPayTransaction.CPFREFERENCE = this._EMPLOYER_CPF_REF;
      objPayTransaction.OT_TYPE = "";

      objPayTransaction.Save(5);
      objPayTransaction = null;

      return dAmount;
    }


    /// <summary>
    /// Builds a wage base from NCPFORDWAGE and the sub-ceiling amount, scales it by dPercentage /
    /// 100, rounds it and writes it to the same VOLEMP row as ProcessVoluntoryCPF_KCS.
    /// </summary>
    protected double ProcessVoluntoryCPF_KCSBYPERCENT()
    {
      double dPercentage = 0.00;
      double dAmount = 0.00;
      _P_DTRXAW objPayTransaction = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
      dAmount = 0;
      try
      {
        // Checks only that PERIOD parses as an integer, so a malformed period fails with a
        // descriptive message before the comparison below parses it again.
        int iPeriod = int.Parse(PERIOD);
      }
      catch (Exception er)
      {
        throw new Exception("PERIOD data error. Cpf.cs(ln:11125). " + er.Message);
      }

      // The wage cap depends on the period, compared as integers. Example: wage 6000 is capped at
      // 4500 for "201108" and at 5000 for "201201".
      if (NCPFORDWAGE >= 5000 && int.Parse(PERIOD) >= int.Parse("201109")) dAmount = 5000;
      else if (NCPFORDWAGE >= 4500) dAmount = 4500;
      else dAmount = NCPFORDWAGE;


      // The sub-ceiling amount is added after capping, so it is not limited by the cap.
      if (NCPFAWWAGE_SUB_CEILING != 0) dAmount = dAmount + NCPFAWWAGE_SUB_CEILING;

      dAmount = lib.FltRound((dAmount * dPercentage) / 100, 0);
      if (dAmount < 0) dAmount = 0;
      if (!(objPayTransaction.LoadByKey(PERIOD, CYCLE, EMPCODE, "VOLEMP")))
      {
        objPayTransaction.AddNew();
        objPayTransaction.PAYCODE = "VOLEMP";
        objPayTransaction.PERIOD = this.PERIOD;
        objPayTransaction.CYCLE = this.CYCLE;
        objPayTransaction.EMPCODE = this.EMPCODE;
      }
      else
      {
        objPayTransaction.PAYCODE = objPayTransaction.PAYCODE;
        objPayTransaction.PERIOD = this.PERIOD;
        objPayTransaction.CYCLE = this.CYCLE;
        objPayTransaction.EMPCODE = this.EMPCODE;
      }

      objPayTransaction.AMT_ER = dAmount;
      objPayTransaction.RATE = 0;
      objPayTransaction.FREQUENCY = 0;
      objPayTransaction.DESCR = "VOLUNTARY CPF EMPLOYER";
      objPayTransaction.NO = 0;
      objPayTransaction.COMPANY = _COMPANYCODE;
      objPayTransaction.DEPARTMENT = _DEPARTMENT;
      objPayTransaction.CATEGORY = _CATEGORY;
      objPayTransaction.COSTCENTER = _COSTCENTER;
      objPayTransaction.FCURR_CODE = _FCURR_CODE;
      objPayTransaction.EXCHANGE_RATE = 1;
      objPayTransaction.BATCH_GROUP = this._BATCH_GROUP;
      objPayTransaction.TRIAL_RUN = this._TRIAL_RUN ? "T" : "F";
      objPayTransaction.CPFREFERENCE = this._EMPLOYER_CPF_REF;
      objPayTransaction.OT_TYPE = "";

      objPayTransaction.Save(5);
      objPayTransaction = null;

      return dAmount;
    }

    /// <summary>
    /// Chooses the MAD percentage and a 60000 cap when MSTATUS is "M", and the SIN percentage and a
    /// 30000 cap otherwise. A zero percentage yields 0.
    /// </summary>
    private double GetGlobalJST(INDONESIA_OBJ obj)
    {
      double gjstAmount = obj.NTOTAL_JST_WAGES;
      double value = 0;
      double percentage = 0;
      double amountRes = 0;
      double cap = 0;
      if (obj.MSTATUS == "M")
      {
        percentage = obj.MS_PER_MAD;
        cap = 60000;
      }
      else
      {
        percentage = obj.MS_PER_SIN;
        cap = 30000;
      }


      // For "TAXWAGE" the wage base is clamped before the percentage is applied, and the cap is
      // not used. Example: married, 2%, wages 5,000,000 gives 4,725,000 × 2 / 100 = 94,500.
      if (percentage != 0 && CUST_INCO_JST == "TAXWAGE")
      {
        if (gjstAmount > 4725000)
          amountRes = Convert.ToInt64(4725000 * percentage / 100);
        else
          amountRes = Convert.ToInt64(gjstAmount * percentage / 100);
        value = amountRes;
      }
      else
      {
        if ((percentage != 0))
        {
          // Otherwise the result is capped instead. The same example gives 100,000, cut to 60,000.
          // Convert.ToInt64 rounds to the nearest whole number, with ties going to the even value.
          amountRes = Convert.ToInt64(gjstAmount * percentage / 100);
          if (amountRes > cap) amountRes = cap;
          value = amountRes;
        }
      }

      return value;
    }

    /// <summary>
    /// Selects the formula by JAMSOS_TYPE; any other type returns 0. EE and ER take the period's
    /// share of total wages less the absolute year-to-date amount, so the sign of the stored YTD
    /// value does not matter.
    /// </summary>
    public double GetJamsostekAmount(INDONESIA_OBJ obj)
    {
      double dAmount = 0;

      if (obj.JAMSOS_TYPE == "EE")
      {

        // Example: wages 10,000,000 at 2% with YTD_EE −150,000 gives 200,000 − 150,000 = 50,000.
        dAmount = (obj.NTOTAL_JST_WAGES * obj.JAMSOS_EE_PERCENT / 100) - Math.Abs(YTD_EE);
      }
      else if (obj.JAMSOS_TYPE == "ER")
      {
        dAmount = (obj.NTOTAL_JST_WAGES * obj.JAMSOS_ER_PERCENT / 100) - Math.Abs(YTD_ER);

        // On cycle "E", when the C3 setting is 1, the GetGlobalJST amount is added to a non-zero
        // ER amount.
        if (dAmount != 0 && CYCLE == "E" && obj.JST_C3 == 1) //if its bonus
        {
          dAmount = dAmount + GetGlobalJST(obj);

        }
      }
      else if (obj.JAMSOS_TYPE == "GJ")
      {
        dAmount = GetGlobalJST(obj);

      }
      else if (obj.JAMSOS_TYPE == "IT")
      {

        double dWAHT = 0;
        if (dWAHT > 0)
        {
          if (obj.JAMSOS_IT_PERCENT > 0)
          {
            dAmount = dWAHT + ((obj.NTOTAL_JST_WAGES / 100) * obj.JAMSOS_IT_PERCENT) - YTD_JSTWAGES;
          }
          else
          {
            dAmount = 0;
          }

        }
      }
      return dAmount;
    }


    /// <summary>
    /// Loads the settings rows for the PERIOD year and the company. It copies each FORWHAT code's
    /// FM_AMOUNT into obj or this instance, reading a blank value as 0. It also fills obj.dt and,
    /// when 2024 rates are in use, obj.dtNewTax.
    /// </summary>
    protected void GetStatutorySetting(INDONESIA_OBJ obj)
    {
      double dGetOnlyPercentage = 0;
      // Status value derived from marital status, sex and number of children; it is matched
      // against the PRT rows' _PERCENT below.
      dGetOnlyPercentage = GetStatusByEmployeeMaritalStatus(obj.MSTATUS, obj.SEX, obj.NUMBEROFCHILD);
      Cfund cfund = new Cfund();
      cfund.Period.Year = PERIOD.Substring(0, 4);
      cfund.Companycode = COMPANYCODE;
      DbConnect dbConn = new DbConnect();
      dbConn.dbConn = CONNECTIONS;
      dbConn.dbTrans = TRANSACTIONS;
      IncomeTaxDAL incomeTaxDAL = new IncomeTaxDAL();
      DataTable dt = incomeTaxDAL.LoadAll(cfund, dbConn);
      DataView dv = new DataView(dt);
      DataTable dtNewTax = new DataTable();
      if (IsUse2024Rate == "1")
      {
        // Picks the 2024 table by a tax category from marital status and children. Otherwise
        // obj.dtNewTax keeps whatever it held.
        obj.dtNewTax = incomeTaxDAL.LoadAll2024(cfund.Period.Year, GetTaxCategoryByEmployeeMaritalStatus(obj.MSTATUS, obj.NUMBEROFCHILD), dbConn);
      }
      obj.dt = dt;
      // MAD, SIN and C1–C7 are read from row 0 without checking the count, so the table is
      // expected to contain those codes. Later codes are read only when present.
      if (dv.Count > 0)
      {
        dv.RowFilter = string.Format("FORWHAT='{0}'", "MAD");
        obj.MS_PER_MAD = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);
        // A fresh unfiltered view is used for each code, and only the first matching row counts.
        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "SIN");
        obj.MS_PER_SIN = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);


      }
      dv = new DataView(dt);
      dv.RowFilter = string.Format("FORWHAT='{0}'", "PRT");
      //Personal Reilef 
      for (int i = 0; i < dv.Count; i++)
      {
        // Rows are taken in view order. Each row whose percent is at or below the status
        // overwrites the relief, and an exact match stops the scan. Example: percents 0, 1, 2, 3
        // and status 2 give the amount of the row with percent 2.
        double dPer = dv[i]["_PERCENT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["_PERCENT"]);
        double dAmt = dv[i]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["FM_AMOUNT"]);

        if (dGetOnlyPercentage >= dPer)
        {
          obj.PERSONALREILEF = dAmt;
          if (dGetOnlyPercentage == dPer)
          {
            break;
          }
        }
        else
        {
          if (dGetOnlyPercentage == dPer)
          {
            obj.PERSONALREILEF = dAmt;
            break;
          }
        }
      }
      //end personal reilef
      if (obj.JKK_PER < 0) obj.JKK_PER = 0;
      if (obj.JKM_PER < 0) obj.JKM_PER = 0;
      dv = new DataView(dt);
      if (dv.Count > 0)
      {
        //Get JAMSOSTEK
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C1");
        // Code flags are stored as short, so FM_AMOUNT must convert to Int16.
        obj.JST_C1 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C2");
        obj.JST_C2 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C3");
        obj.JST_C3 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C4");
        obj.JST_C4 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C5");
        obj.JST_C5 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C6");
        obj.JST_C6 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C7");
        obj.JST_C7 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C8");
        if (dv.Count > 0) obj.JST_C8 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C9");
        if (dv.Count > 0) obj.JST_C9 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C10");
        if (dv.Count > 0) obj.JKN_C10 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C11");
        if (dv.Count > 0) obj.JKN_C11 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C12");
        if (dv.Count > 0) obj.JKN_C12 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C13");
        if (dv.Count > 0) obj.JPC13 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C14");
        if (dv.Count > 0) obj.JPC14 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);


        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "C15");
        if (dv.Count > 0) obj.JPC15 = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        //Max wages
        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "MJK");
        // These caps and minimums go to instance fields, not obj. When a later table lacks a code,
        // the field keeps its earlier value on this instance.
        if (dv.Count > 0) JK_MAX = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);
        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "MJP");
        if (dv.Count > 0) JP_MAX = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "JCC");
        if (dv.Count > 0) JCC = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);


        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "KMI");
        if (dv.Count > 0) dJKKminimumCapping = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "MMI");
        if (dv.Count > 0) dJKMminimumCapping = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);


        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "WHT");
        if (dv.Count > 0) dJhtMaxWages = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "WKK");
        if (dv.Count > 0) dJkkMaxWages = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "WKM");
        if (dv.Count > 0) dJkmMaxWages = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "SER");
        if (dv.Count > 0) obj.IsApplyJKNER = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "FUN");
        if (dv.Count > 0) obj.IsFunctionFullBasic = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);


        dv = new DataView(dt);
        dv.RowFilter = string.Format("FORWHAT='{0}'", "JJN");
        if (dv.Count > 0) obj.JKK_JKM_JP_APPLY_NPL_RD = dv[0]["FM_AMOUNT"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(dv[0]["FM_AMOUNT"]);

      }

    }
    
    /// <summary>
    /// Returns tax on ANUVALUE as a whole number, or 0 when ANUVALUE is negative. When bIsNotLoop
    /// is true, it also appends a working trace to Sb.
    /// </summary>
    protected long CalculateIncomeTax(double ANUVALUE, DataTable dt, DataTable dtNewTax, string NK_NO, bool bIsNotLoop)
    {
      double dTempAmount = 0;
      double dCompute = 0;
      double dTemp = 0;
      long iRoundedAmount = 0; 

      dTempAmount = ANUVALUE;
      dCompute = 0;
      if (ANUVALUE < 0) return 0;

      // The month is taken from characters 5–6 of PERIOD. This only ever sets IsCalculateAnnualize
      // to true and never clears it, so the flag stays set for later calls on this instance.
      if (EMPSTATUS == "RE" || EMPSTATUS == "RM" || EMPSTATUS == "TD" || EMPSTATUS == "TU" || PERIOD.Substring(4, 2) == "12") IsCalculateAnnualize = true;

      DataView dv;
      dv = new DataView(dt);
      if (IsCalculateAnnualize)
      {
        // Annualised runs use TAT brackets for terminations outside monthly mode. They use TAR in
        // monthly mode when the retirement date is real and equals the termination date, and TAX
        // otherwise.
        if ((REASON_TERMINATE_CODE == "TERM" || REASON_TERMINATE_CODE == "TERMINATED") && IncoByMonthly != "Y") dv.RowFilter = string.Format("FORWHAT='{0}'", "TAT");
        else if ((IncoByMonthly == "Y" && (RetiredAgeDate.Year > 1900 && TERMINATION_DATE == RetiredAgeDate))) dv.RowFilter = string.Format("FORWHAT='{0}'", "TAR");
        else
        {
          if (IsUse2024Rate == "1" && !IsCalculateAnnualize) dv = new DataView(dtNewTax);
          else dv.RowFilter = string.Format("FORWHAT='{0}'", "TAX");
        }
      }
      else
      {
        if (IsUse2024Rate == "1") dv = new DataView(dtNewTax);
        else dv.RowFilter = string.Format("FORWHAT='{0}'", "TAX");
      }

      string sVal = string.Empty;

      // Flat-rate mode: finds the row whose inclusive FM_AMOUNT–TO_AMOUNT range holds ANUVALUE and
      // applies that percent to the whole amount. If no row matches, dValue keeps the last row's
      // percent. Example: 10,000,000 at 2% gives 200,000.
      if (IsUse2024Rate == "1" && !IsCalculateAnnualize)
      {
        double dValue = 0;
        for (int i = 0; i < dv.Count; i++)
        {
          double dStartFrom = dv[i]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["FM_AMOUNT"]);
          double dEndTo = dv[i]["TO_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["TO_AMOUNT"]);
          dValue = dv[i]["_PERCENT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["_PERCENT"]);
          if (ANUVALUE >= dStartFrom && ANUVALUE <= dEndTo)
          {
            break;
          }
        }
        if (IsUse2024Rate == "1")
        {
          dCompute = ANUVALUE * (dValue / 100);
          if (bIsNotLoop)
          {
            Sb.Append("\r\nTax percent: " + dValue.ToString() + "\r\n");
            Sb.Append("\r\nIncome Tax: Taxable Income (" + ANUVALUE.ToString() + ") * Tax Rate % (" + dValue.ToString() + ")");
          }
        }
      }
      else
      {
        // Progressive mode: each bracket that ANUVALUE exceeds is charged in full and removed from
        // dTempAmount. The bracket that holds ANUVALUE is charged on the remainder, and the loop
        // stops there.
        for (int i = 0; i < dv.Count; i++)
        {
          double dStartFrom = dv[i]["FM_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["FM_AMOUNT"]);
          double dEndTo = dv[i]["TO_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["TO_AMOUNT"]);
          double dValue = dv[i]["_PERCENT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dv[i]["_PERCENT"]);

          if (ANUVALUE > dEndTo)
          {
            // A width from a non-zero start gets one added, treating both bounds as inclusive
            // whole units. Example: 0–50,000,000 at 5% and 50,000,001–250,000,000 at 15%, with
            // 60,000,000, gives 2,500,000 + 1,500,000 = 4,000,000.
            dTemp = dEndTo - dStartFrom;
            if (dStartFrom != 0) //BUG 2016-05-31
            {
              dTemp++;//BUG 2016-05-31
            }
            // When less than a full bracket remains, that remainder is taxed at this rate and the
            // loop ends.
            if (dTempAmount >= dTemp)
            {
              dCompute = dCompute + (dTemp * (dValue / 100));
              if (bIsNotLoop) sVal = sVal + "\r\n[" + ConvertToCurrency(dCompute, 2) + "] = " + ConvertToCurrency(dTemp, 2) + " x " + dValue.ToString() + "%";
            }
            else
            {
              dCompute = dCompute + (dTempAmount * (dValue / 100));
              if (bIsNotLoop) sVal = sVal + "\r\n[" + ConvertToCurrency(dTempAmount * (dValue / 100), 2) + "] = " + ConvertToCurrency(dTempAmount, 2) + " x " + dValue.ToString() + "%";
              break;
            }
            dTempAmount = dTempAmount - dTemp;
          }
          else// tax goes in here for 5% if same tax on tax
          {
            // In monthly mode, a zero-rate row makes the result 5% of the whole ANUVALUE,
            // replacing any amount built up so far. Example: 1,000,000 gives 50,000.
            if (IncoByMonthly == "Y" && ANUVALUE <= 0)
            {
              dCompute = 0;
            }
            else if (IncoByMonthly == "Y" && ANUVALUE > 0 && dValue == 0)
            {
              dCompute = ANUVALUE * (5.0 / 100);
              if (bIsNotLoop) sVal = sVal + "\r\n[" + ConvertToCurrency(dCompute, 2) + "] = " + ConvertToCurrency(ANUVALUE, 2) + " x " + 5.ToString() + "%";
            }
            else
            {
              dCompute = dCompute + (dTempAmount * (dValue / 100));
              if (bIsNotLoop) sVal = sVal + "\r\n[" + ConvertToCurrency(dTempAmount * (dValue / 100), 2) + "] = " + ConvertToCurrency(dTempAmount, 2) + " x " + dValue.ToString() + "%";
            }
            break;
          }
        }
      }

      
      if (bIsNotLoop)
      {
        if (IsUse2024Rate == "1" && !IsCalculateAnnualize) Sb.Append("\r\nRefer to New (2024) tax brackett\r\n");
        else Sb.Append("\r\nRefer to tax brackett\r\n");
      }
      // These lines run even when bIsNotLoop is false, when sVal is still empty; only the text
      // GetLastNSentences returns for 6 is appended.
      string[] stringArr = GetLastNSentences(sVal, 6);
      Sb.Append(string.Join("\r\n", stringArr));
      Sb.Append("\r\n");

      // Set for any positive amount and never cleared here.
      if (ANUVALUE > 0) IsloopTaxOnTax = true; 

      // Setting 1 or 3 uses FltRoundWithHelper to 0 places and 2 truncates downward. Any other
      // value uses Convert.ToInt64, which rounds ties to even. Example: 1234.5 gives 1234 under
      // both 2 and the default.
      if (TaxableIncomeRoundingOff == 1 || TaxableIncomeRoundingOff == 3)
        iRoundedAmount = Convert.ToInt64(lib.FltRoundWithHelper(dCompute, 0));
      else if (TaxableIncomeRoundingOff == 2)
        iRoundedAmount = Convert.ToInt64(Math.Floor(dCompute));// Floor will round the value to the largest integer that is smaller than the argument.
      else
        iRoundedAmount = Convert.ToInt64(dCompute);
      return iRoundedAmount;
    }
  }
}
