/*
 * Builds a table of year-to-date benefit amounts for a report template. When the E_IRAS session
 * flag is 1, it also renders one PDF per employee and stores it in the E_IRAS table. LoadDataAES
 * first asks the report adapter to load its tables into the shared DbConn dataset. It then turns
 * each dt_APPENDIX8A row into code and amount rows, either one set per employee or one summed set
 * for the company, and adds them as dt_IR8E_INCOME_BIK. After its failure checks and an optional
 * IR21 count kept in session, it slices dt_IR8E_MAIN, dt_IR8E_INCOME and dt_Deduct per employee,
 * fills the FlexCel template at fileName, exports it to an A4 PDF and replaces that employee's
 * stored report. The connection is closed before the dataset, or null on an adapter or IR21
 * failure, is returned.
 */
using EO.Web;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Helper.Utilities;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Returns DbConn.dbDataSet with the adapter's tables plus the new dt_IR8E_INCOME_BIK
        /// table, or null when the AES/appendix load or the IR21 count fails. fileName is a virtual
        /// path that is resolved with Server.MapPath, and it is opened only when per-employee PDFs
        /// are generated. Any exception from the PDF loop, including the explicit one on a failed
        /// insert, propagates to the caller.
        /// </summary>
        private DataSet LoadDataAES(string fileName, NewReportAdapter adt)
        {
            // Combined success flag: it must hold the result of both adapter loads, and it is
            // checked only after the benefits table has been built and added.
            bool result = false;
            DbConn.Timeout = 0;
            string filter = string.Empty;
            // Filled with the IR21 count further down and handed to the dialog through the
            // session, even when that count stays at zero.
            TotalCount totalCountModel = new TotalCount();
            string appendix = "";

            // "E" builds per-employee rows and "C" builds one company total. If neither radio
            // button is checked, the string stays empty, and every later test against "E" sends it
            // down the company path with a COMPANY column.
            string strType = "";
            if (this.rdoEmployee.Checked) { strType = "E"; }
            else if (this.rdoCompany.Checked) { strType = "C"; }

            // Loads the AES data into DbConn.dbDataSet, including the dt_APPENDIX8A table read
            // below, using the selected level and the NRIC checkbox.
            result = adt.GetAESParameter(ref DbConn, true, this.item, strType, this.chkAESNRIC.Checked);

            // GetAppendixParameter sits on the left of the &&, so it runs even when the first load
            // failed. result ends up true only if both calls succeeded.
            result = adt.GetAppendixParameter(ref DbConn, true, this.item, ref appendix) && result;

            // Output schema has four columns: the code column (employee or company), a benefit
            // description in PAYCODE, a form reference in IR8E, and the amount in YTD. YTD is
            // typed double, so the decimal sums assigned below are stored as doubles.
            DataTable dtAES = new DataTable();
            DataTable dtAppendix8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
            DataColumn dtCodeCol, dtTermCol, dtLineNoCol, dtYTDAmountCol;
            // The first column's name follows the level, so rows built in each branch must write
            // to EMPCODE or COMPANY to match.
            if (strType == "E") { dtCodeCol = new DataColumn("EMPCODE", typeof(string)); }
            else { dtCodeCol = new DataColumn("COMPANY", typeof(string)); }
            dtTermCol = new DataColumn("PAYCODE", typeof(string));
            dtLineNoCol = new DataColumn("IR8E", typeof(string));
            dtYTDAmountCol = new DataColumn("YTD", typeof(double));

            dtAES.Columns.Add(dtCodeCol);
            dtAES.Columns.Add(dtTermCol);
            dtAES.Columns.Add(dtLineNoCol);
            dtAES.Columns.Add(dtYTDAmountCol);

            // Employee level emits rows per appendix record as they are found. Company level
            // instead sums every appendix record into one row per benefit code.
            if (strType == "E")
            {
                // Stays empty when no employee list is set, and then the employee branch adds no
                // rows at all.
                List<string> strEmpNoList = new List<string>();
                if (this.item.sEmployeeList != null)
                {
                    // The whole list is wrapped in single quotes before splitting. For example, a
                    // list stored as A','B becomes 'A','B' and splits into 'A' and 'B', and each
                    // piece is then used directly as the literal in the Select filter.
                    string a = "'" + this.item.sEmployeeList + "'";
                    strEmpNoList = a.Split(',').ToList();
                }
                foreach (string strEmpNo in strEmpNoList)
                {
                    // Each piece is trimmed and compared against EMP_NO. Every matching appendix
                    // row yields its own group of rows, so an employee with two appendix rows gets
                    // two groups.
                    foreach (DataRow dr in dtAppendix8A.Select("EMP_NO=" + strEmpNo.ToString().Trim()))
                    {
                        // A row is emitted only for a non-zero amount. Zero items never appear in
                        // the output, so the template sees only the codes that apply.
                        if (dr["AV_RENT_EMPLOYER"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "AV of Premises";
                            new_dr["IR8E"] = "9/A8A 2(a)";
                            new_dr["YTD"] = dr["AV_RENT_EMPLOYER"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["FURNITURE_VALUE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Total Value of Furniture/Fitting";
                            new_dr["IR8E"] = "9/A8A 2(b)";
                            new_dr["YTD"] = dr["FURNITURE_VALUE"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["FURNITURE_RENT"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Rent paid to landlord";
                            new_dr["IR8E"] = "9/A8A 2(c)";
                            new_dr["YTD"] = dr["FURNITURE_RENT"];
                            dtAES.Rows.Add(new_dr);
                        }
                        // Subtotal for the first three housing items, emitted when any of them is
                        // non-zero. For example, AV_RENT_EMPLOYER 1000, FURNITURE_VALUE 0 and
                        // FURNITURE_RENT 200 give rows 2(a)=1000 and 2(c)=200, plus this 2(d) row
                        // of 1200.
                        if ((dr["AV_RENT_EMPLOYER"].ToDecimal() != 0) || (dr["FURNITURE_VALUE"].ToDecimal() != 0) || (dr["FURNITURE_RENT"].ToDecimal() != 0))
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Taxable Place of Residence";
                            new_dr["IR8E"] = "9/A8A 2(d)";
                            // The sum is taken from the source columns, not from the rows emitted
                            // above, so it does not depend on which of those rows were added.
                            new_dr["YTD"] = dr["AV_RENT_EMPLOYER"].ToDecimal() + dr["FURNITURE_VALUE"].ToDecimal() + dr["FURNITURE_RENT"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        // Rent paid by the employee is listed on its own and is not subtracted
                        // from the 2(d) subtotal here.
                        if (dr["AV_RENT_EMPLOYEE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Rent paid by Employee";
                            new_dr["IR8E"] = "9/A8A 2(e)";
                            new_dr["YTD"] = dr["AV_RENT_EMPLOYEE"];
                            dtAES.Rows.Add(new_dr);
                        }
                        // RESIDENCE_VALUE is taken as stored in the appendix row, not computed
                        // from the items above.
                        if (dr["RESIDENCE_VALUE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Total Taxable Place of Residence";
                            new_dr["IR8E"] = "9/A8A 2(f)";
                            new_dr["YTD"] = dr["RESIDENCE_VALUE"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["G"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Utilities/Telephone/lectronic Gadget etc";
                            new_dr["IR8E"] = "9/A8A 2(g)";
                            new_dr["YTD"] = dr["G"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["H"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Driver";
                            new_dr["IR8E"] = "9/A8A 2(h)";
                            new_dr["YTD"] = dr["H"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["I"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Gardener";
                            new_dr["IR8E"] = "9/A8A 2(i)";
                            new_dr["YTD"] = dr["I"];
                            dtAES.Rows.Add(new_dr);
                        }
                        // Subtotal for G, H and I, emitted when any of them is non-zero. For
                        // example, G=300, H=0 and I=150 give 2(g)=300 and 2(i)=150, plus 2(j)=450.
                        if (dr["G"].ToDecimal() != 0 || dr["H"].ToDecimal() != 0 || dr["I"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Total Taxable Utilities & Housekeeping";
                            new_dr["IR8E"] = "9/A8A 2(j)";
                            new_dr["YTD"] = dr["G"].ToDecimal() + dr["H"].ToDecimal() + dr["I"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["HOTEL_ACCOMMODATION"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Actual cost Accommodation";
                            new_dr["IR8E"] = "9/A8A 3(a)";
                            new_dr["YTD"] = dr["HOTEL_ACCOMMODATION"];
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["HOTEL_AMT"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Amount paid by the employee";
                            new_dr["IR8E"] = "9/A8A 3(b)";
                            new_dr["YTD"] = dr["HOTEL_AMT"];
                            dtAES.Rows.Add(new_dr);
                        }
                        // The net hotel row is considered only when either hotel amount is set,
                        // and it is added only when the difference is non-zero. For example, 500
                        // and 500 give 3(a) and 3(b) but no 3(c), while 300 and 500 give a 3(c) of
                        // -200.
                        if (dr["HOTEL_ACCOMMODATION"].ToDecimal() != 0 || dr["HOTEL_AMT"].ToDecimal() != 0)
                        {
                            if (dr["HOTEL_ACCOMMODATION"].ToDecimal() - dr["HOTEL_AMT"].ToDecimal() != 0)
                            {
                                DataRow new_dr = dtAES.NewRow();
                                new_dr["EMPCODE"] = dr["EMP_NO"];
                                new_dr["PAYCODE"] = "Taxable Hotel Accommodation";
                                new_dr["IR8E"] = "9/A8A 3(c)";
                                new_dr["YTD"] = dr["HOTEL_ACCOMMODATION"].ToDecimal() - dr["HOTEL_AMT"].ToDecimal();
                                dtAES.Rows.Add(new_dr);
                            }
                        }
                        // The items from here on are copied straight from their columns with no
                        // subtotal row.
                        if (dr["COST_OF_HOME"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Cost of Home leave passages";
                            new_dr["IR8E"] = "9/A8A 4(a)";
                            new_dr["YTD"] = dr["COST_OF_HOME"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["INTEREST_PAYMENT"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Interest Payment";
                            new_dr["IR8E"] = "9/A8A 4(b)";
                            new_dr["YTD"] = dr["INTEREST_PAYMENT"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        // Rows are appended in this order, so 4(d) comes before 4(c). The table is
                        // never sorted by the IR8E code.
                        if (dr["FREE_HOLIDAY"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Free or subsidised holidays";
                            new_dr["IR8E"] = "9/A8A 4(d)";
                            new_dr["YTD"] = dr["FREE_HOLIDAY"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["LIFE_INSURANCE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Insurance premiums";
                            new_dr["IR8E"] = "9/A8A 4(c)";
                            new_dr["YTD"] = dr["LIFE_INSURANCE"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["EDUCATIOANL_EXPENSE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Education expenses";
                            new_dr["IR8E"] = "9/A8A 4(e)";
                            new_dr["YTD"] = dr["EDUCATIOANL_EXPENSE"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["CLUD_FEE"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Entrance/Transfer fees";
                            new_dr["IR8E"] = "9/A8A 4(f)";
                            new_dr["YTD"] = dr["CLUD_FEE"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["ASSET_GAIN"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Gains from assets";
                            new_dr["IR8E"] = "9/A8A 4(g)";
                            new_dr["YTD"] = dr["ASSET_GAIN"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["VEHICLE_COST"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Full cost of motor vehicle";
                            new_dr["IR8E"] = "9/A8A 4(h)";
                            new_dr["YTD"] = dr["VEHICLE_COST"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["CAR_BENEFIT1"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Car benefit";
                            new_dr["IR8E"] = "9/A8A 4(i)";
                            new_dr["YTD"] = dr["CAR_BENEFIT1"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                        if (dr["NON_MONETORY_AWARD"].ToDecimal() != 0)
                        {
                            DataRow new_dr = dtAES.NewRow();
                            new_dr["EMPCODE"] = dr["EMP_NO"];
                            new_dr["PAYCODE"] = "Other non-monetary awards/benefits";
                            new_dr["IR8E"] = "9/A8A 4(j)";
                            new_dr["YTD"] = dr["NON_MONETORY_AWARD"].ToDecimal();
                            dtAES.Rows.Add(new_dr);
                        }
                    }
                }
            }
            else
            {
                // One detached accumulator row per benefit code. Each joins dtAES only at the end,
                // and only if its total is non-zero, so untouched codes never appear.
                DataRow new_dr_AV = dtAES.NewRow();
                DataRow new_dr_Furniture = dtAES.NewRow();
                DataRow new_dr_Rent = dtAES.NewRow();
                DataRow new_dr_ResidenceTot = dtAES.NewRow();
                DataRow new_dr_RentPaid = dtAES.NewRow();
                DataRow new_dr_ResidenceTotValue = dtAES.NewRow();
                DataRow new_dr_G = dtAES.NewRow();
                DataRow new_dr_H = dtAES.NewRow();
                DataRow new_dr_I = dtAES.NewRow();
                DataRow new_dr_UtilityTot = dtAES.NewRow();
                DataRow new_dr_ActualCost = dtAES.NewRow();
                DataRow new_dr_PaidByEmployee = dtAES.NewRow();
                DataRow new_dr_HotelValue = dtAES.NewRow();
                DataRow new_dr_CostOfHome = dtAES.NewRow();
                DataRow new_dr_Interest = dtAES.NewRow();
                DataRow new_dr_FreeHoliday = dtAES.NewRow();
                DataRow new_dr_Premium = dtAES.NewRow();
                DataRow new_dr_Education = dtAES.NewRow();
                DataRow new_dr_Entrance = dtAES.NewRow();
                DataRow new_dr_GainAssets = dtAES.NewRow();
                DataRow new_dr_FullCost = dtAES.NewRow();
                DataRow new_dr_CarvBenefit = dtAES.NewRow();
                DataRow new_dr_Other = dtAES.NewRow();

                // Company level walks every appendix row. It is not filtered by the employee list,
                // and each amount is added into the matching accumulator's YTD.
                foreach (DataRow dr in dtAppendix8A.Rows)
                {
                    // The company code, description and reference are rewritten on each hit. Only
                    // YTD accumulates across rows.
                    if (dr["AV_RENT_EMPLOYER"].ToDecimal() != 0)
                    {
                        new_dr_AV["COMPANY"] = this.item.sCompanyCode;
                        new_dr_AV["PAYCODE"] = "AV of Premises";
                        new_dr_AV["IR8E"] = "9/A8A 2(a)";
                        new_dr_AV["YTD"] = new_dr_AV["YTD"].ToDecimal() + dr["AV_RENT_EMPLOYER"].ToDecimal();
                    }
                    if (dr["FURNITURE_VALUE"].ToDecimal() != 0)
                    {
                        new_dr_Furniture["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Furniture["PAYCODE"] = "Total Value of Furniture/Fitting";
                        new_dr_Furniture["IR8E"] = "9/A8A 2(b)";
                        new_dr_Furniture["YTD"] = new_dr_Furniture["YTD"].ToDecimal() + dr["FURNITURE_VALUE"].ToDecimal();
                    }
                    if (dr["FURNITURE_RENT"].ToDecimal() != 0)
                    {
                        new_dr_Rent["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Rent["PAYCODE"] = "Rent paid to landlord";
                        new_dr_Rent["IR8E"] = "9/A8A 2(c)";
                        new_dr_Rent["YTD"] = new_dr_Rent["YTD"].ToDecimal() + dr["FURNITURE_RENT"].ToDecimal();
                    }
                    // Adds each record's own three-item housing sum. For example, records with
                    // 1000+0+200 and 0+500+0 give a 2(d) total of 1700.
                    if ((dr["AV_RENT_EMPLOYER"].ToDecimal() != 0) || (dr["FURNITURE_VALUE"].ToDecimal() != 0) || (dr["FURNITURE_RENT"].ToDecimal() != 0))
                    {
                        new_dr_ResidenceTot["COMPANY"] = this.item.sCompanyCode;
                        new_dr_ResidenceTot["PAYCODE"] = "Taxable Place of Residence";
                        new_dr_ResidenceTot["IR8E"] = "9/A8A 2(d)";
                        new_dr_ResidenceTot["YTD"] = new_dr_ResidenceTot["YTD"].ToDecimal() + (dr["AV_RENT_EMPLOYER"].ToDecimal() + dr["FURNITURE_VALUE"].ToDecimal() + dr["FURNITURE_RENT"].ToDecimal());
                    }
                    if (dr["AV_RENT_EMPLOYEE"].ToDecimal() != 0)
                    {
                        new_dr_RentPaid["COMPANY"] = this.item.sCompanyCode;
                        new_dr_RentPaid["PAYCODE"] = "Rent paid by Employee";
                        new_dr_RentPaid["IR8E"] = "9/A8A 2(e)";
                        new_dr_RentPaid["YTD"] = new_dr_RentPaid["YTD"].ToDecimal() + dr["AV_RENT_EMPLOYEE"].ToDecimal();
                    }
                    if (dr["RESIDENCE_VALUE"].ToDecimal() != 0)
                    {
                        new_dr_ResidenceTotValue["COMPANY"] = this.item.sCompanyCode;
                        new_dr_ResidenceTotValue["PAYCODE"] = "Total Taxable Place of Residence";
                        new_dr_ResidenceTotValue["IR8E"] = "9/A8A 2(f)";
                        new_dr_ResidenceTotValue["YTD"] = new_dr_ResidenceTotValue["YTD"].ToDecimal() + dr["RESIDENCE_VALUE"].ToDecimal();
                    }
                    if (dr["G"].ToDecimal() != 0)
                    {
                        new_dr_G["COMPANY"] = this.item.sCompanyCode;
                        new_dr_G["PAYCODE"] = "Utilities/Telephone/lectronic Gadget etc";
                        new_dr_G["IR8E"] = "9/A8A 2(g)";
                        new_dr_G["YTD"] = new_dr_G["YTD"].ToDecimal() + dr["G"].ToDecimal();
                    }
                    if (dr["H"].ToDecimal() != 0)
                    {
                        new_dr_H["COMPANY"] = this.item.sCompanyCode;
                        new_dr_H["PAYCODE"] = "Driver";
                        new_dr_H["IR8E"] = "9/A8A 2(h)";
                        new_dr_H["YTD"] = new_dr_H["YTD"].ToDecimal() + dr["H"].ToDecimal();
                    }
                    if (dr["I"].ToDecimal() != 0)
                    {
                        new_dr_I["COMPANY"] = this.item.sCompanyCode;
                        new_dr_I["PAYCODE"] = "Gardener";
                        new_dr_I["IR8E"] = "9/A8A 2(i)";
                        new_dr_I["YTD"] = new_dr_I["YTD"].ToDecimal() + dr["I"].ToDecimal();
                    }
                    if (dr["G"].ToDecimal() != 0 || dr["H"].ToDecimal() != 0 || dr["I"].ToDecimal() != 0)
                    {
                        new_dr_UtilityTot["COMPANY"] = this.item.sCompanyCode;
                        new_dr_UtilityTot["PAYCODE"] = "Total Taxable Utilities & Housekeeping";
                        new_dr_UtilityTot["IR8E"] = "9/A8A 2(j)";
                        new_dr_UtilityTot["YTD"] = new_dr_UtilityTot["YTD"].ToDecimal() + (dr["G"].ToDecimal() + dr["H"].ToDecimal() + dr["I"].ToDecimal());
                    }
                    if (dr["HOTEL_ACCOMMODATION"].ToDecimal() != 0)
                    {
                        new_dr_ActualCost["COMPANY"] = this.item.sCompanyCode;
                        new_dr_ActualCost["PAYCODE"] = "Actual cost Accommodation";
                        new_dr_ActualCost["IR8E"] = "9/A8A 3(a)";
                        new_dr_ActualCost["YTD"] = new_dr_ActualCost["YTD"].ToDecimal() + dr["HOTEL_ACCOMMODATION"].ToDecimal();
                    }
                    if (dr["HOTEL_AMT"].ToDecimal() != 0)
                    {
                        new_dr_PaidByEmployee["COMPANY"] = this.item.sCompanyCode;
                        new_dr_PaidByEmployee["PAYCODE"] = "Amount paid by the employee";
                        new_dr_PaidByEmployee["IR8E"] = "9/A8A 3(b)";
                        new_dr_PaidByEmployee["YTD"] = new_dr_PaidByEmployee["YTD"].ToDecimal() + dr["HOTEL_AMT"].ToDecimal();
                    }
                    // Only records whose hotel difference is non-zero contribute. Negative
                    // differences reduce the company's 3(c) total.
                    if (dr["HOTEL_ACCOMMODATION"].ToDecimal() != 0 || dr["HOTEL_AMT"].ToDecimal() != 0)
                    {
                        if (dr["HOTEL_ACCOMMODATION"].ToDecimal() - dr["HOTEL_AMT"].ToDecimal() != 0)
                        {
                            new_dr_HotelValue["COMPANY"] = this.item.sCompanyCode;
                            new_dr_HotelValue["PAYCODE"] = "Taxable Hotel Accommodation";
                            new_dr_HotelValue["IR8E"] = "9/A8A 3(c)";
                            new_dr_HotelValue["YTD"] = new_dr_HotelValue["YTD"].ToDecimal() + (dr["HOTEL_ACCOMMODATION"].ToDecimal() - dr["HOTEL_AMT"].ToDecimal());
                        }
                    }
                    if (dr["COST_OF_HOME"].ToDecimal() != 0)
                    {
                        new_dr_CostOfHome["COMPANY"] = this.item.sCompanyCode;
                        new_dr_CostOfHome["PAYCODE"] = "Cost of Home leave passages";
                        new_dr_CostOfHome["IR8E"] = "9/A8A 4(a)";
                        new_dr_CostOfHome["YTD"] = new_dr_CostOfHome["YTD"].ToDecimal() + dr["COST_OF_HOME"].ToDecimal();
                    }

                    if (dr["INTEREST_PAYMENT"].ToDecimal() != 0)
                    {
                        new_dr_Interest["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Interest["PAYCODE"] = "Interest Payment";
                        new_dr_Interest["IR8E"] = "9/A8A 4(b)";
                        new_dr_Interest["YTD"] = new_dr_Interest["YTD"].ToDecimal() + dr["INTEREST_PAYMENT"].ToDecimal();
                    }
                    if (dr["FREE_HOLIDAY"].ToDecimal() != 0)
                    {
                        new_dr_FreeHoliday["COMPANY"] = this.item.sCompanyCode;
                        new_dr_FreeHoliday["PAYCODE"] = "Free or subsidised holidays";
                        new_dr_FreeHoliday["IR8E"] = "9/A8A 4(d)";
                        new_dr_FreeHoliday["YTD"] = new_dr_FreeHoliday["YTD"].ToDecimal() + dr["FREE_HOLIDAY"].ToDecimal();
                    }
                    if (dr["LIFE_INSURANCE"].ToDecimal() != 0)
                    {
                        new_dr_Premium["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Premium["PAYCODE"] = "Insurance premiums";
                        new_dr_Premium["IR8E"] = "9/A8A 4(c)";
                        new_dr_Premium["YTD"] = new_dr_Premium["YTD"].ToDecimal() + dr["LIFE_INSURANCE"].ToDecimal();
                    }
                    if (dr["EDUCATIOANL_EXPENSE"].ToDecimal() != 0)
                    {
                        new_dr_Education["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Education["PAYCODE"] = "Education expenses";
                        new_dr_Education["IR8E"] = "9/A8A 4(e)";
                        new_dr_Education["YTD"] = new_dr_Education["YTD"].ToDecimal() + dr["EDUCATIOANL_EXPENSE"].ToDecimal();
                    }
                    if (dr["CLUD_FEE"].ToDecimal() != 0)
                    {
                        new_dr_Entrance["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Entrance["PAYCODE"] = "Entrance/Transfer fees";
                        new_dr_Entrance["IR8E"] = "9/A8A 4(f)";
                        new_dr_Entrance["YTD"] = new_dr_Entrance["YTD"].ToDecimal() + dr["CLUD_FEE"].ToDecimal();
                    }
                    if (dr["ASSET_GAIN"].ToDecimal() != 0)
                    {
                        new_dr_GainAssets["COMPANY"] = this.item.sCompanyCode;
                        new_dr_GainAssets["PAYCODE"] = "Gains from assets";
                        new_dr_GainAssets["IR8E"] = "9/A8A 4(g)";
                        new_dr_GainAssets["YTD"] = new_dr_GainAssets["YTD"].ToDecimal() + dr["ASSET_GAIN"].ToDecimal();
                    }
                    if (dr["VEHICLE_COST"].ToDecimal() != 0)
                    {
                        new_dr_FullCost["COMPANY"] = this.item.sCompanyCode;
                        new_dr_FullCost["PAYCODE"] = "Full cost of motor vehicle";
                        new_dr_FullCost["IR8E"] = "9/A8A 4(h)";
                        new_dr_FullCost["YTD"] = new_dr_FullCost["YTD"].ToDecimal() + dr["VEHICLE_COST"].ToDecimal();
                    }
                    if (dr["CAR_BENEFIT1"].ToDecimal() != 0)
                    {
                        new_dr_CarvBenefit["COMPANY"] = this.item.sCompanyCode;
                        new_dr_CarvBenefit["PAYCODE"] = "Car benefit";
                        new_dr_CarvBenefit["IR8E"] = "9/A8A 4(i)";
                        new_dr_CarvBenefit["YTD"] = new_dr_CarvBenefit["YTD"].ToDecimal() + dr["CAR_BENEFIT1"].ToDecimal();
                    }
                    if (dr["NON_MONETORY_AWARD"].ToDecimal() != 0)
                    {
                        new_dr_Other["COMPANY"] = this.item.sCompanyCode;
                        new_dr_Other["PAYCODE"] = "Other non-monetary awards/benefits";
                        new_dr_Other["IR8E"] = "9/A8A 4(j)";
                        new_dr_Other["YTD"] = new_dr_Other["YTD"].ToDecimal() + dr["NON_MONETORY_AWARD"].ToDecimal();
                    }
                }

                // Totals that net to zero are dropped, even if individual records were non-zero.
                // For example, +100 and -100 leave no row for that code. Rows are added in the
                // same code order as the employee path.
                if (new_dr_AV["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_AV); if (new_dr_Furniture["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Furniture);
                if (new_dr_Rent["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Rent);
                if (new_dr_ResidenceTot["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_ResidenceTot); if (new_dr_RentPaid["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_RentPaid);
                if (new_dr_ResidenceTotValue["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_ResidenceTotValue); if (new_dr_G["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_G);
                if (new_dr_H["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_H); if (new_dr_I["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_I);
                if (new_dr_UtilityTot["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_UtilityTot); if (new_dr_ActualCost["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_ActualCost);
                if (new_dr_PaidByEmployee["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_PaidByEmployee); if (new_dr_HotelValue["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_HotelValue);
                if (new_dr_CostOfHome["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_CostOfHome); if (new_dr_Interest["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Interest);
                if (new_dr_FreeHoliday["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_FreeHoliday); if (new_dr_Premium["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Premium);
                if (new_dr_Education["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Education); if (new_dr_Entrance["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Entrance);
                if (new_dr_GainAssets["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_GainAssets);
                if (new_dr_FullCost["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_FullCost); if (new_dr_CarvBenefit["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_CarvBenefit);
                if (new_dr_Other["YTD"].ToDecimal() != 0) dtAES.Rows.Add(new_dr_Other);
            }

            // Adding a second table with this name to the same dataset throws a
            // DuplicateNameException, so the dataset must not already contain dt_IR8E_INCOME_BIK.
            dtAES.TableName = "dt_IR8E_INCOME_BIK";
            DbConn.dbDataSet.Tables.Add(dtAES);

            // A failure in either adapter call shows DbConn's error message, closes the connection
            // and returns null. The caller must treat null as "nothing to report".
            if (!result)
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            // Stays zero unless the exclude option is checked. In that case the adapter fills it,
            // and a failure returns null after closing the connection.
            int ir21Count = 0;
            CommonAdapter comAdp = new CommonAdapter();
            if (this.chkExclude21.Checked)
            {
                result = comAdp.GetIr21CountOnly(ref DbConn, false, this.item, ref ir21Count);
                if (!result)
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }
            // Stored as a string, so an unchecked box gives "0".
            totalCountModel.Ir21Count = ir21Count.ToString();
            // The dialog reads the count from this session key, so it is overwritten on every call
            // that gets this far.
            this.Session["total_count_dialog"] = totalCountModel;

            // PDFs are generated and stored only when the E_IRAS session flag is "1" and either
            // the checkbox or the generate flag is set. Otherwise the method just returns the
            // dataset.
            if (PayrollSession.E_IRAS.ToString() == "1")
            {
                if (chkEIrasV || this.GenerateEBtn)
                {
                    // strTitle is used for every heading other than IR8A, and strTitle2 only for
                    // IR8A.
                    string strTitle = "The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. This statement is for your retention.";

                    string strTitle2 = "This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. Kindly read the explanatory notes when completing this form.";

                    // Copies let each employee's rows be selected without touching the shared
                    // dataset's tables, which are returned at the end.
                    DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Copy();
                    DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"].Copy();
                    DataTable dtDeduct = DbConn.dbDataSet.Tables["dt_Deduct"].Copy();

                    // One PDF and one E_IRAS row per dt_IR8E_MAIN row, keyed by that row's EMP_NO.
                    for (int iLoop = 0; iLoop < dtMain.Rows.Count; iLoop++)
                    {
                        DataSet dsTemp = new DataSet();
                        DataTable dtTemp = new DataTable();

                        dtTemp = dtMain.Clone();

                        // This match always includes the current row, so CopyToDataTable has at
                        // least one row here. If EMP_NO appears twice, both rows go into each of
                        // that employee's PDFs, and the last insert is the one kept.
                        DataRow[] drr = dtMain.Select("EMP_NO ='" + dtMain.Rows[iLoop]["EMP_NO"] + "'");
                        dtTemp = drr.CopyToDataTable();
                        dtTemp.TableName = "dt_IR8E_MAIN";
                        dsTemp.Tables.Add(dtTemp);

                        DataTable dtTemp1 = new DataTable();
                        dtTemp1 =dtIncome.Clone();

                        // CopyToDataTable throws InvalidOperationException on an empty selection.
                        // The length checks therefore keep the cloned empty schema instead, so the
                        // template still finds a dt_IR8E_INCOME and a dt_Deduct table.
                        DataRow[] drr2 = dtIncome.Select("EMP_NO ='" + dtMain.Rows[iLoop]["EMP_NO"] + "'");
                        if (drr2.Length > 0) dtTemp1 = drr2.CopyToDataTable();
                        dtTemp1.TableName = "dt_IR8E_INCOME";
                        dsTemp.Tables.Add(dtTemp1);

                        DataTable dtTemp2 = new DataTable();
                        dtTemp2 = dtDeduct.Clone();
                        DataRow[] drr1 = dtDeduct.Select("EMP_NO='" + dtMain.Rows[iLoop]["EMP_NO"] + "'");
                        if (drr1.Length > 0) dtTemp2 = drr1.CopyToDataTable();
                        dtTemp2.TableName = "dt_Deduct";

                        dsTemp.Tables.Add(dtTemp2);

                        // A new workbook is opened from the template for every employee, so no
                        // filled values carry over from the previous employee.
                        XlsFile xls = new XlsFile(true);
                        using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                        {
                            xls.Open(HttpContext.Current.Server.MapPath(fileName));
                            fr.AddTable(dsTemp);
                            if (dsTemp != null)
                            {
                                fr.AddTable(dsTemp);
                                // Values are named for placeholders in the template, so renaming
                                // any key here must be matched in the template file.
                                fr.SetValue("dt_IrasYear", this.item.iIrasYear.ToString());
                                fr.SetValue("dt_Year", this.item.sYear);
                                // sYear must be numeric text. For example, "2023" gives 2022, and
                                // non-numeric text makes Convert.ToInt16 throw.
                                fr.SetValue("dt_LastYear", Convert.ToInt16(this.item.sYear) - 1);
                                // The print date text is parsed and reformatted with the current
                                // culture, and an unparseable date throws here.
                                fr.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                                fr.SetValue("dt_Fund", this.item.sFilterBy);
                                fr.SetValue("dt_FundValue", this.item.sFilterValue);
                                fr.SetValue("dt_Heading", this.item.sHeading);
                                fr.SetValue("bIsPrintEmpNo", this.item.bIsPrintEmpNo ? "T" : "F");

                                // IR8A gets the longer title, the footers and form type "A". Every
                                // other heading gets form type "E", with the same keys set to
                                // empty strings so the template's placeholders still resolve.
                                if (this.item.sHeading == "IR8A")
                                {
                                    fr.SetValue("dt_Title", strTitle2);
                                    fr.SetValue("dt_FooterYear", "IR8A(1/" + this.item.iIrasYear + ")");
                                    fr.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                    fr.SetValue("dt_FooterMsg2", "This is a computer generated document, no signature is required.");
                                    fr.SetValue("dt_Delete", "*Delete if not applicable");
                                    fr.SetValue("dt_FormType", "A");
                                    fr.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee/pensioner by 1 Mar " + this.item.iIrasYear + " for his submission together with his income Tax Return");
                                }
                                else
                                {
                                    fr.SetValue("dt_Title", strTitle);
                                    fr.SetValue("dt_FooterYear", "");
                                    fr.SetValue("dt_FooterMsg1", "");
                                    fr.SetValue("dt_FooterMsg2", "");
                                    fr.SetValue("dt_Delete", "");
                                    fr.SetValue("dt_FormType", "E");
                                    fr.SetValue("dt_IR8ATitle", "");
                                }
                                // When dt_Param exists, its first row and the first row of
                                // TempCompAddress are both read. The address table must therefore
                                // have a row whenever dt_Param is present.
                                if (DbConn.dbDataSet.Tables["dt_Param"] != null)
                                {
                                    fr.SetValue("dt_COMM_PERIOD1", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                    fr.SetValue("dt_COMM_PERIOD2", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                    fr.SetValue("dt_AUTHORISED_PERSON", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                    fr.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                    fr.SetValue("dt_COMM_PAYMENT", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());

                                    fr.SetValue("Name_Employer", this.item.sCompanyName);
                                    fr.SetValue("Address1", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                    fr.SetValue("Address2", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                    fr.SetValue("Address3", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());
                                    // The postal code is wrapped in parentheses with spaces. For
                                    // example, 123456 is shown as " (123456) ".
                                    fr.SetValue("PostalCode", " (" + DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                    fr.SetValue("Tel", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());

                                }
                            }
                            // Fills the opened template in place from the tables and values
                            // registered above.
                            fr.Run(xls);

                            using (MemoryStream stream = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // ActiveSheet is 1-based in FlexCel, and ExportSheet outputs
                                    // only the active sheet, so the PDF holds just the first
                                    // sheet.
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                    // Row heights are recalculated before export so that wrapped
                                    // text fits in the PDF.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, Single.Parse(".9"));

                                    //Set fit to print
                                    pdf.Workbook.PrintToFit = true;
                                    // With fit-to-print on, zero vertical pages leaves the page
                                    // count in height unlimited, as in Excel's page setup.
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // The PDF bytes are turned into a hex literal for the insert.
                                    // For example, bytes 25 and 50 come out of BitConverter as
                                    // "25-50" and become 0x2550 once the dashes are removed.
                                    stream.Position = 0;
                                    Stream strm = new MemoryStream(stream.ToArray());
                                    BinaryReader bnry = new BinaryReader(strm);
                                    byte[] binData = bnry.ReadBytes((int)(strm.Length));
                                    string strBin = "0x" + BitConverter.ToString(binData).Replace("-", string.Empty);

                                    // IR8E reports are stored as type "6" and every other heading
                                    // as type "1".
                                    string eType = this.item.sHeading == "IR8E" ? "6" : "1";
                                    // Single quotes are doubled for the SQL literals. For example,
                                    // O'Neil becomes O''Neil. The year is the first four
                                    // characters of sPeriod, and Substring throws if sPeriod is
                                    // shorter than four characters.
                                    string sqlEmpNo = dtMain.Rows[iLoop]["EMP_NO"].ToString().Replace("'", "''");
                                    string sqlYear = item.sPeriod.Substring(0, 4).Replace("'", "''");
                                    string sqlCompany = Convert.ToString(this.item.sCompanyCode).Replace("'", "''");
                                    string sqlUserId = Convert.ToString(PayrollSession.sUserId).Replace("'", "''");
                                    // Removes both type 1 and type 6 rows for this employee, year
                                    // and company. Only the report generated now remains, whatever
                                    // its type.
                                    result = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + sqlEmpNo + "' AND YEAR ='" + sqlYear + "' AND TYPE IN ('1','6') AND COMPANY_CODE='" + sqlCompany + "'", false);

                                    // Only the insert's outcome decides whether the loop goes on.
                                    // A failure throws, which stops later employees from being
                                    // processed and skips the connection close below.
                                    string sqlInsert = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + sqlEmpNo + "','" + sqlYear + "','" + eType + "','" + sqlUserId + "'," + strBin + ",'" + sqlCompany + "')";
                                    result = DbConn.ExecuteNonQuery(sqlInsert, false);
                                    if (!result)
                                    {
                                        throw new Exception("E-IRAS generate fail.");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached on success whether or not PDFs were generated. The dataset built earlier is
            // returned after the connection is closed.
            this.CloseDB();


            return DbConn.dbDataSet;
        }
    }
}
