/*
 * Holds the per-employee header data for this payslip layout, adding company address and telephone
 * fields with fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipEmployeeDORVOLOR : PayslipEmployee
    {

        public PayslipEmployeeDORVOLOR() : base() 
        {
            this.COMPANY_ADDRESS = "1 Example Road, #01-01 Example Building, 000000";
            this.COMPANY_TEL_NO = "6000 0000";
        }

        /// <summary>
        /// Moves non-empty messages to the front and pads with empty strings, so a lone MESSAGE2
        /// becomes MESSAGE1 and MESSAGE2 becomes empty.
        /// </summary>
        public override void ProcessMessage(bool HideOT)
        {
            Queue<string> message = new Queue<string>();
            if (!String.IsNullOrEmpty(MESSAGE1))
                message.Enqueue(MESSAGE1);
            if (!String.IsNullOrEmpty(MESSAGE2))
                message.Enqueue(MESSAGE2);            
            while (message.Count < 2)
                message.Enqueue("");
            MESSAGE1 = message.Dequeue();
            MESSAGE2 = message.Dequeue();
        }

        public String COMPANY_ADDRESS { get; set; }
        public String COMPANY_TEL_NO { get; set; }
    }    
}
