/*
 * Holds a flat set of string settings for bank report output and file transfer: report options
 * such as subtotals, signature hiding, sort order and print type, plus an address, user name,
 * password and location for FTP. Nothing here reads, checks or converts the values; callers set
 * and interpret them.
 */
using System;
using System.Xml.XPath;


namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public class GlobalParams
    {
        /// <summary>
        /// Every property is an auto-property with no default, so any value not assigned stays
        /// null.
        /// </summary>
        public String Company
        {
            get;
            set;
        }
        public String PrintBankSubTotal
        {
            get;
            set;
        }
        public String bankCharges
        {
            get;
            set;
        }
        public String PrintBranchSubTotal
        {
            get;
            set;
        }
        public String HideSignature
        {
            get;
            set;
        }
        public String HideSignature2
        {
            get;
            set;
        }
        public String PageBrakeGranTotal
        {
            get;
            set;
        }
        public String SortBy
        {
            get;
            set;
        }
        public String PrnType
        {
            get;
            set;
        }
        /// <summary>
        /// The four FTP_ values are kept as plain strings, including the password, and nothing in
        /// this class combines or validates them.
        /// </summary>
        public String FTP_Address
        {
            get;
            set;
        }
        public String FTP_UserName
        {
            get;
            set;
        }
        public String FTP_Password
        {
            get;
            set;
        }
        public String FTP_Location
        {
            get;
            set;
        }
    }
}
