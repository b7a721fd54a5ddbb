/*
 * Splits an employee's CPF pay into OW and AW shares for both the employee and the employer side.
 * The four results go to NOWCPFEMPEE, NOWCPFEMPER, NAWCPFEMPEE and NAWCPFEMPER. When
 * AwWagesExceedPeriod is non-empty, it first finds the matching age-band row of TableCPF and calls
 * CheckCPFPara_NEW2007, before any percentages or amounts are read into locals. The branch is
 * chosen by whether OW wages reach the period's OWLIMIT parameter, and then by CPFGROUP. A zero
 * NCPFAWWAGE_SUB_CEILING overrides every branch at the end.
 */
using System;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// In most branches the OW shares are derived first, and each AW share is what remains of
        /// that side's pay after the OW share and the already-recorded OW and AW amounts are taken
        /// off. In the CPFGROUP 1 to 4 branch the order is reversed: AW comes first by ratio and OW
        /// is the remainder.
        /// </summary>
        private void DoDistributionOWAW()
        {
            if (AwWagesExceedPeriod != "")
            {
                if (this.TableCPF!=null && this.TableCPF.GetDataSet != null && this.TableCPF.GetDataSet.Tables.Count>0 )
                {
                    // The scan starts from the first row. A row whose AGE_TO is 0 matches any age,
                    // so it ends the scan wherever it sits.
                    this.TableCPF.Rewind();
                    for (int i = 0; i < this.TableCPF.RowCount; i++)
                    {
                        double age = lib.CalcAge(DOB, PERIOD);
                        if ((age >= TableCPF.AGE_FROM && age <= TableCPF.AGE_TO) || TableCPF.AGE_TO == 0)
                        {
                            // Only the first matching row is used. If no row matches, no rate
                            // reload happens.
                            this.CheckCPFPara_NEW2007();
                            break;

                        }
                        else this.TableCPF.MoveNext();
                    }
                }
            }
            System.Decimal decimalTop;
            decimalTop = decimal.Zero;
            System.Decimal decimalTopER;
            decimalTopER = decimal.Zero;
            System.Decimal decimalBottom;
            decimalBottom = decimal.Zero;
            System.Decimal decBottomER;
            decBottomER = decimal.Zero;
            System.Decimal decEmpeePercentage;
            // Every amount is converted to decimal so the split arithmetic runs in decimal. The
            // results are converted back to double only at the end.
            decEmpeePercentage = Convert.ToDecimal(this.EMPEE_PERCENTAGE);
            System.Decimal decimalEmppercentage;
            decimalEmppercentage = Convert.ToDecimal(this.EMPER_PERCENTAGE);	
            System.Decimal decOWcpfempee;
            decOWcpfempee = Convert.ToDecimal(this.nCurrent_OWCPFEMPEE);
            System.Decimal decimalOWcpfempers;
            decimalOWcpfempers = Convert.ToDecimal(this.nCurrent_OWCPFEMPER);	
            System.Decimal decCurrentEmpeeCpf;
            decCurrentEmpeeCpf = Convert.ToDecimal(this.NCURRENTEMPEECPF);
            System.Decimal decCurrentEmperCpf;
            decCurrentEmperCpf = Convert.ToDecimal(this.NCURRENTEMPERCPF);
            System.Decimal decAWcpfempee;
            decAWcpfempee = Convert.ToDecimal(this.nCurrent_AWCPFEMPEE);
            System.Decimal decAWcpfemper;
            decAWcpfemper = Convert.ToDecimal(this.nCurrent_AWCPFEMPER);
            System.Decimal decCURRENTWAGE;
            decCURRENTWAGE = Convert.ToDecimal(this.NCURRENTOWWAGE);	
            System.Decimal decNCPFORDWAGE;
            decNCPFORDWAGE = Convert.ToDecimal(this.NCPFORDWAGE);
            System.Decimal decEmpeepay;
            decEmpeepay = Convert.ToDecimal(this.EMPLOYEECPFPAY);
            System.Decimal decErpay;
            decErpay = Convert.ToDecimal(this.EMPLOYERCPFPAY);
            System.Decimal decAwRatio;
            decAwRatio = Convert.ToDecimal(this.NTMPVALUE2);
            System.Decimal decNCPFWAGE;
            decNCPFWAGE = Convert.ToDecimal(this.NCPFWAGE);	
            System.Decimal decNCPFAWWSUBCEILING;
            decNCPFAWWSUBCEILING = Convert.ToDecimal(this.NCPFAWWAGE_SUB_CEILING);
            bool flag;
            // The cap test adds the current OW wage to NCPFORDWAGE, and equality counts as
            // reaching the cap. For example, 4000 + 2000 against an OWLIMIT of 6000 takes the
            // first branch.
            flag = decCURRENTWAGE + decNCPFORDWAGE >= Convert.ToDecimal(Com.GetCPFParameter(this.PERIOD, "OWLIMIT"));

            
            if (flag)
            {
                // The limit is multiplied by the negated employee percentage and truncated toward
                // zero. With OWLIMIT 6000 and EMPEE_PERCENTAGE 0.20 this gives -1200.
                decimalTop = Convert.ToDecimal(Com.GetCPFParameter(PERIOD,"OWLIMIT")) * (decEmpeePercentage * decimal.MinusOne);
                decimalTop = decimal.Truncate(decimalTop);//INTEGER()
                // The combined share is rounded to zero places with the lib helper, and then the
                // employee figure is added. With EMPER_PERCENTAGE 0.17 the trace gives 2220 +
                // (-1200) = 1020.
                decimalBottom = Convert.ToDecimal(Com.GetCPFParameter(PERIOD,"OWLIMIT")) * (decimalEmppercentage + decEmpeePercentage);
                decimalBottom = Convert.ToDecimal(lib.FltRoundWithHelper(Convert.ToDouble(decimalBottom), 0));
                decimalBottom += decimalTop;
                // Amounts already recorded as OW CPF are removed, so only the outstanding OW share
                // is assigned here.
                decimalTop -= decOWcpfempee;
                decimalBottom -= decimalOWcpfempers;
                // Each AW share is that side's pay plus its current CPF, less this OW share and
                // the recorded OW and AW amounts. decBottomER ends in NAWCPFEMPEE and decimalTopER
                // in NAWCPFEMPER.
                decBottomER = decEmpeepay + decCurrentEmpeeCpf - decimalTop - decOWcpfempee - decAWcpfempee;
                decimalTopER = decErpay + decCurrentEmperCpf - decimalBottom - decimalOWcpfempers - decAWcpfemper;
            }
            else if ((double)this.CPFGROUP > 4.0)
            {
                // Below the cap, with CPFGROUP above 4, the same formula runs on the actual OW
                // wage sum instead of the limit.
                decimalTop = (decCURRENTWAGE + decNCPFORDWAGE) * (decEmpeePercentage * decimal.MinusOne);
                decimalTop = decimal.Truncate(decimalTop);
                decimalBottom = (decCURRENTWAGE + decNCPFORDWAGE) * (decimalEmppercentage + decEmpeePercentage);
                decimalBottom = Convert.ToDecimal(this.lib.FltRoundWithHelper(Convert.ToDouble(decimalBottom), 0));
                decimalBottom += decimalTop;
                decimalTop -= decOWcpfempee;
                decimalBottom -= decimalOWcpfempers;
                // With no NCPFORDWAGE the OW shares are zeroed after the recorded amounts were
                // taken off, so the AW lines below receive the whole remainder.
                if (decNCPFORDWAGE == decimal.Zero)
                {
                    decimalTop = 0m;
                    decimalBottom = 0m;
                }
                decBottomER = decEmpeepay + decCurrentEmpeeCpf - decimalTop - decOWcpfempee - decAWcpfempee;
                decimalTopER = decErpay + decCurrentEmperCpf - decimalBottom - decimalOWcpfempers - decAWcpfemper;
            }
            else if ((double)this.CPFGROUP >= 1.0)
            {
                // The ratio defaults to 1, which makes all the remaining CPF AW. It is replaced
                // only when NCPFWAGE, NCPFORDWAGE and the sub-ceiling are all non-zero, which also
                // keeps the division away from zero.
                decAwRatio = decimal.One;
                if (decNCPFWAGE != decimal.Zero && decNCPFORDWAGE != decimal.Zero && decNCPFAWWSUBCEILING != decimal.Zero)
                {
                    decAwRatio = decNCPFAWWSUBCEILING / decNCPFWAGE;
                }
                decimalTopER = decErpay + decCurrentEmperCpf - decAWcpfemper - decimalOWcpfempers;
                // The employer AW share is rounded with the lib helper and the employee AW share
                // is truncated. For example, a sub-ceiling of 2000 over an NCPFWAGE of 8000 gives
                // 0.25, so a remaining employer amount of 1000 yields 250.
                decimalTopER = Convert.ToDecimal(this.lib.FltRoundWithHelper(Convert.ToDouble(decimalTopER * decAwRatio), 0));
                decBottomER = decEmpeepay + decCurrentEmpeeCpf - decAWcpfempee - decOWcpfempee;
                decBottomER = decimal.Truncate(decBottomER * decAwRatio);
                // The OW shares are the raw pay minus the AW share, so in this branch OW plus AW
                // equals EMPLOYERCPFPAY and EMPLOYEECPFPAY exactly.
                decimalBottom = decErpay - decimalTopER;
                decimalTop = decEmpeepay - decBottomER;
            }
            else
            {
                // CPFGROUP below 1 assigns nothing to any of the four shares.
                decimalTop = 0m;
                decBottomER = 0m;
                decimalBottom = 0m;
                decimalTopER = 0m;
            }
            
            // A zero AW sub-ceiling overrides every branch above and puts the whole employee and
            // employer pay into OW.
            if (decNCPFAWWSUBCEILING == decimal.Zero)
            {
                decimalTop = decEmpeepay;
                decimalBottom = decErpay;
                decBottomER = 0m;
                decimalTopER = 0m;
            }
            NOWCPFEMPEE = Convert.ToDouble(decimalTop);
            NOWCPFEMPER = Convert.ToDouble(decimalBottom);
            NAWCPFEMPER = Convert.ToDouble(decimalTopER);
            NAWCPFEMPEE = Convert.ToDouble(decBottomER);
        }
    }
}
