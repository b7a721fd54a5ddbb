using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The Malaysian PCB recomputation: one employee's monthly tax deduction of a period and cycle worked out
    /// again by the LHDN formula, PCB = [(P - M) x R + B - (Z + X)] / (n + 1), from the wages and EPF relief
    /// that the year's runs left in YTDEMPL, and kept as the employee's PCB history row (TAXCAL_F, tax type N)
    /// of that period and cycle. The caller's connection and transaction carry the reads and the write.
    /// </summary>
    public class MAL_EMP_PCB_HISTORY
    {
        private const double EPF_RELIEF_YEAR_LIMIT = 4000.0;

        private readonly IDbConnection _Connection;
        private readonly IDbTransaction _Transaction;

        public string PERIOD { get; set; }
        public string CYCLE { get; set; }
        public string EMPCODE { get; set; }
        public string COMPANYCODE { get; set; }
        public string F_Modified_By { get; set; }

        public MAL_EMP_PCB_HISTORY(string aPeriod, string aCycle, string aEmpCode, IDbConnection aConnection, IDbTransaction aTransaction)
            : this(aPeriod, aCycle, aEmpCode, "", aConnection, aTransaction)
        {
        }

        public MAL_EMP_PCB_HISTORY(string aPeriod, string aCycle, string aEmpCode, string aCompanyCode, IDbConnection aConnection, IDbTransaction aTransaction)
        {
            PERIOD = aPeriod;
            CYCLE = aCycle;
            EMPCODE = aEmpCode;
            COMPANYCODE = aCompanyCode;
            _Connection = aConnection;
            _Transaction = aTransaction;
        }

        /// <summary>
        /// Recomputes the month's PCB of the employee and replaces the period and cycle's TAXCAL_F row.
        /// Y/K are the normal and additional wages and EPF relief of the year's earlier periods, Y1/K1 this
        /// period's normal ones (Y2/K2, their estimate for each of the n months left), Yt/Kt this period's
        /// additional ones; D, S, C (and DU, SU) the reliefs and M, R, B the band of the employee's tax category
        /// (PCB_F_MY); X and Z the PCB and zakat of the earlier periods' history rows. With
        /// fApplyTaxableBenefit the month's tax-exempt part of its benefits (YTDEMPL.TAX_EXEMPT) comes off Y1.
        /// </summary>
        public void Reprocess_CurrMth_PCB_By_Formula(string aPeriod, string aCycle, string aEmpCode, bool fApplyTaxableBenefit)
        {
            CurrMth_PCB_By_Formula(aPeriod, aCycle, aEmpCode, fApplyTaxableBenefit, "", 0, 0, 0, 0, 0, true);
        }

        /// <summary>
        /// The pay run's PCB (MAL_EPF): the month's PCB as above, with this cycle's normal wage and EPF relief, additional
        /// wage and relief and tax-exempt amount given by the run, whose YTDEMPL row is written after it; the period's
        /// other cycles still come from YTDEMPL. The history row is kept when fKeepHistory (not in trial runs).
        /// </summary>
        public double CurrMth_PCB_By_Formula(double aY1, double aK1, double aYT, double aKT, double aTaxExempt, bool fKeepHistory)
        {
            return CurrMth_PCB_By_Formula(PERIOD, CYCLE, EMPCODE, true, CYCLE, aY1, aK1, aYT, aKT, aTaxExempt, fKeepHistory);
        }

        private double CurrMth_PCB_By_Formula(string aPeriod, string aCycle, string aEmpCode, bool fApplyTaxableBenefit, string aRunCycle,
            double aY1, double aK1, double aYT, double aKT, double aTaxExempt, bool fKeepHistory)
        {
            string year = aPeriod.Substring(0, 4);
            int month = int.Parse(aPeriod.Substring(4, 2));
            var param = new Dictionary<string, object> { { "@EMPCODE", aEmpCode }, { "@PERIOD", aPeriod }, { "@CYCLE", aCycle }, { "@YEAR", year }, { "@FIRST", year + "01" }, { "@RUN_CYCLE", aRunCycle } };

            DataTable wages = Fill(@"SELECT
    SUM(CASE WHEN PERIOD < @PERIOD THEN ISNULL(PCB_WAGE, 0) + ISNULL(PCB_BONUS, 0) ELSE 0 END) AS F_Y,
    SUM(CASE WHEN PERIOD < @PERIOD THEN ISNULL(PCB_RELIEF, 0) + ISNULL(PCB_RELIEF_BONUS, 0) ELSE 0 END) AS F_K,
    SUM(CASE WHEN PERIOD = @PERIOD THEN ISNULL(PCB_WAGE, 0) ELSE 0 END) AS F_Y1,
    SUM(CASE WHEN PERIOD = @PERIOD THEN ISNULL(PCB_RELIEF, 0) ELSE 0 END) AS F_K1,
    SUM(CASE WHEN PERIOD = @PERIOD THEN ISNULL(PCB_BONUS, 0) ELSE 0 END) AS F_YT,
    SUM(CASE WHEN PERIOD = @PERIOD THEN ISNULL(PCB_RELIEF_BONUS, 0) ELSE 0 END) AS F_KT,
    SUM(CASE WHEN PERIOD = @PERIOD THEN ISNULL(TAX_EXEMPT, 0) ELSE 0 END) AS TAX_EXEMPT
FROM YTDEMPL WHERE EMP_CODE = @EMPCODE AND PERIOD >= @FIRST AND PERIOD <= @PERIOD AND NOT (PERIOD = @PERIOD AND CYCLE = @RUN_CYCLE)", param);
            DataRow w = wages.Rows[0];
            double F_Y = Num(w["F_Y"]), F_K = Num(w["F_K"]), F_Y1 = Num(w["F_Y1"]) + aY1, F_K1 = Num(w["F_K1"]) + aK1;
            double F_YT = Num(w["F_YT"]) + aYT, F_KT = Num(w["F_KT"]) + aKT;
            double TAX_EXEMPT = fApplyTaxableBenefit ? Num(w["TAX_EXEMPT"]) + aTaxExempt : 0;
            F_Y1 -= TAX_EXEMPT;

            // The year's EPF relief stays within its limit: K, then K1, the n estimated months (K2) and Kt.
            int F_N = 12 - month;
            F_K = Math.Min(F_K, EPF_RELIEF_YEAR_LIMIT);
            F_K1 = Math.Min(F_K1, EPF_RELIEF_YEAR_LIMIT - F_K);
            double F_K2 = F_N > 0 ? Math.Min(F_K1, Math.Max(Round2((EPF_RELIEF_YEAR_LIMIT - (F_K + F_K1)) / F_N), 0)) : 0;
            F_KT = Math.Min(F_KT, Math.Max(EPF_RELIEF_YEAR_LIMIT - (F_K + F_K1 + F_K2 * F_N), 0));
            double F_Y2 = F_Y1;

            // The employee's tax category: single (K1), married with a spouse not working (KA + children) or
            // working, divorced or widowed with children (KN + children).
            DataTable emp = Fill(@"SELECT ISNULL(EMPLOYEE.DEPENDENT_CHILD, 0) AS DEPENDENT_CHILD, ISNULL(EMP_PAYITEM_MY.TAX_STATUS, '') AS TAX_STATUS,
    ISNULL(EMPLOYEE.WIFE_WORK_STATUS, '') AS WIFE_WORK_STATUS, ISNULL(EMP_PAYITEM_MY.DISABLE_INDVIDUAL, '') AS DISABLE_INDVIDUAL,
    ISNULL(EMP_PAYITEM_MY.DISABLE_SPOUSE, '') AS DISABLE_SPOUSE
FROM EMPLOYEE LEFT JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO WHERE EMPLOYEE.EMP_NO = @EMPCODE", param);
            int children = 0;
            string status = "", wifeWork = "", disabled = "", disabledSpouse = "";
            if (emp.Rows.Count > 0)
            {
                children = (int)Num(emp.Rows[0]["DEPENDENT_CHILD"]);
                status = emp.Rows[0]["TAX_STATUS"].ToString().Trim();
                wifeWork = emp.Rows[0]["WIFE_WORK_STATUS"].ToString().Trim();
                disabled = emp.Rows[0]["DISABLE_INDVIDUAL"].ToString().Trim();
                disabledSpouse = emp.Rows[0]["DISABLE_SPOUSE"].ToString().Trim();
            }
            string category = "K1";
            if (status == "M" || status == "2" || status == "3")
                category = (status == "3" || wifeWork == "F" ? "KN" : "KA") + children;
            else if ((status == "W" || status == "R" || status == "P" || status == "D" || status == "4") && children > 0)
                category = "KN" + children;
            param.Add("@TAX_CATEGORY", category);
            DataTable bands = Fill("SELECT * FROM PCB_F_MY WHERE [YEAR] = @YEAR AND TAX_CATEGORY = @TAX_CATEGORY ORDER BY TAXWAGES_FROM", param);

            double F_D = 0, F_S = 0, F_C = 0, F_DU = 0, F_SU = 0;
            if (bands.Rows.Count > 0)
            {
                DataRow b = bands.Rows[0];
                F_D = Num(b["F_D"]);
                F_S = Num(b["F_S"]);
                F_C = Num(b["F_C"]) * children;
                F_DU = disabled == "T" ? Num(b["F_DU"]) : 0;
                F_SU = disabledSpouse == "T" ? Num(b["F_SU"]) : 0;
            }

            // PCB and zakat of the year's earlier history rows.
            DataTable paid = Fill(@"SELECT SUM(ISNULL(NETT_TAX_AMT, 0)) AS F_X, SUM(ISNULL(CUR_ZAKAT_AMT, 0)) AS F_Z FROM TAXCAL_F
WHERE EMPCODE = @EMPCODE AND PERIOD >= @FIRST AND PERIOD < @PERIOD AND [STATUS] = 'A'", param);
            double F_X = Num(paid.Rows[0]["F_X"]), F_Z = Num(paid.Rows[0]["F_Z"]);

            double reliefs = F_D + F_S + F_DU + F_SU + F_C;
            double F_P = Round2((F_Y - F_K) + (F_Y1 - F_K1) + (F_Y2 - F_K2) * F_N - reliefs);
            double F_M, F_R, F_B;
            Band(bands, F_P, out F_M, out F_R, out F_B);
            double yearTax = Math.Max((F_P - F_M) * F_R / 100.0 + F_B, 0);
            double grossTax = Round2((yearTax - (F_Z + F_X)) / (F_N + 1));
            grossTax = grossTax < 10 ? 0 : Highest5Cent(grossTax);

            // Additional remuneration: the year's tax with it, less what the year's PCB already covers.
            if (F_YT != 0)
            {
                double pWithAdditional = Round2(F_P + (F_YT - F_KT));
                double m, r, bb;
                Band(bands, pWithAdditional, out m, out r, out bb);
                double additionalTax = Round2(Math.Max((pWithAdditional - m) * r / 100.0 + bb, 0) - (F_X + F_Z + grossTax * (F_N + 1)));
                if (additionalTax > 0)
                {
                    grossTax = Round2(grossTax + additionalTax);
                    yearTax = Math.Max((pWithAdditional - m) * r / 100.0 + bb, 0);
                    F_P = pWithAdditional; F_M = m; F_R = r; F_B = bb;
                }
            }

            param.Add("@DESCRIPTION", "PCB by formula, category " + category);
            param.Add("@TAX_WAGE", F_Y1 + F_YT);
            param.Add("@MAX_RELIEF", EPF_RELIEF_YEAR_LIMIT);
            param.Add("@EPF_RELIEF", F_K1 + F_KT);
            param.Add("@F_K", F_K); param.Add("@F_K1", F_K1); param.Add("@F_K2", F_K2); param.Add("@F_KT", F_KT); param.Add("@F_N", F_N);
            param.Add("@F_Y", F_Y); param.Add("@F_Y1", F_Y1); param.Add("@F_Y2", F_Y2); param.Add("@F_YT", F_YT);
            param.Add("@F_D", F_D); param.Add("@F_S", F_S); param.Add("@F_C", F_C); param.Add("@F_DU", F_DU); param.Add("@F_SU", F_SU);
            param.Add("@F_P", F_P); param.Add("@F_M", F_M); param.Add("@F_R", F_R); param.Add("@F_B", F_B); param.Add("@F_Z", F_Z); param.Add("@F_X", F_X);
            param.Add("@GROSS_TAX_AMT", grossTax);
            param.Add("@NETT_TAX_AMT", grossTax);
            param.Add("@TAX_YEAR_AMT", Round2(yearTax));
            param.Add("@TAX_EXEMPT", TAX_EXEMPT);
            param.Add("@MODIFIED_BY", F_Modified_By ?? "");
            param.Add("@MODIFIED_DATE", DateTime.Now);
            if (fKeepHistory)
                Execute(@"DELETE FROM TAXCAL_F WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND TAX_TYPE = 'N';
INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, [DESCRIPTION], TAX_CATEGORY, TAX_WAGE, MAX_RELIEF, EPF_RELIEF, TP1_RELIEF, CUR_RELIEF,
    F_K, F_K1, F_K2, F_KT, F_N, F_Y, F_Y1, F_Y2, F_YT, F_D, F_S, F_C, F_ELP, F_LP1, F_P, F_M, F_R, F_B, F_Z, F_X,
    GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, TAX_YEAR_AMT, [STATUS], MODIFIED_BY, MODIFIED_DATE, REMARKS, TAX_EXEMPT, ADDPAY_EXEMPT, F_DU, F_SU)
VALUES (@PERIOD, @CYCLE, @EMPCODE, 'N', @DESCRIPTION, @TAX_CATEGORY, @TAX_WAGE, @MAX_RELIEF, @EPF_RELIEF, 0, @EPF_RELIEF,
    @F_K, @F_K1, @F_K2, @F_KT, @F_N, @F_Y, @F_Y1, @F_Y2, @F_YT, @F_D, @F_S, @F_C, 0, 0, @F_P, @F_M, @F_R, @F_B, @F_Z, @F_X,
    @GROSS_TAX_AMT, 0, @NETT_TAX_AMT, @TAX_YEAR_AMT, 'A', @MODIFIED_BY, @MODIFIED_DATE, 'Reprocessed PCB by formula', @TAX_EXEMPT, 0, @F_DU, @F_SU)", param);
            return grossTax;
        }

        // The band of the chargeable income P: its M (the band's start), R (rate, %) and B (tax up to M).
        private static void Band(DataTable bands, double aP, out double aM, out double aR, out double aB)
        {
            aM = 0; aR = 0; aB = 0;
            foreach (DataRow b in bands.Rows)
            {
                if (aP >= Num(b["TAXWAGES_FROM"]) && aP <= Num(b["TAXWAGES_TO"]))
                {
                    aM = Num(b["F_M"]); aR = Num(b["F_R"]); aB = Num(b["F_B"]);
                    return;
                }
            }
        }

        private static double Num(object aValue)
        {
            return aValue == null || aValue == DBNull.Value ? 0 : Convert.ToDouble(aValue);
        }

        private static double Round2(double aValue)
        {
            return Math.Round(aValue, 2, MidpointRounding.AwayFromZero);
        }

        // PCB is rounded up to the next 5 sen.
        private static double Highest5Cent(double aValue)
        {
            return Math.Ceiling(Math.Round(aValue * 20, 6)) / 20;
        }

        private IDbCommand Command(string aSql, Dictionary<string, object> aParam)
        {
            IDbCommand cmd = _Connection.CreateCommand();
            cmd.Transaction = _Transaction;
            cmd.CommandText = aSql;
            foreach (KeyValuePair<string, object> p in aParam)
            {
                IDbDataParameter dp = cmd.CreateParameter();
                dp.ParameterName = p.Key;
                dp.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(dp);
            }
            return cmd;
        }

        private DataTable Fill(string aSql, Dictionary<string, object> aParam)
        {
            var table = new DataTable();
            using (IDbCommand cmd = Command(aSql, aParam))
            using (IDataReader reader = cmd.ExecuteReader())
                table.Load(reader);
            return table;
        }

        private void Execute(string aSql, Dictionary<string, object> aParam)
        {
            using (IDbCommand cmd = Command(aSql, aParam))
                cmd.ExecuteNonQuery();
        }
    }
}
