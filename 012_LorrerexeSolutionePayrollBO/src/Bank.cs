/*
 * Holds one bank-account record for payroll payment: the beneficiary bank, an intermediary bank,
 * clearing codes, identity details and an amount or percentage, all exposed as DataContract
 * members for serialization. Each constructor creates its own Address, Code and Country; they
 * differ in how Employee and Monetary get linked. The Amount setter is the only member with
 * behavior: it forwards the new value to a Monetary note-distribution method chosen by B_Country,
 * so B_Country and Monetary must be set before Amount for that dispatch to happen.
 */
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only members marked with DataMemberAttribute are serialized, so the private fields travel
    /// through their public properties; DataContractSerializer does not run constructors or field
    /// initializers when it rebuilds an instance, so the defaults below apply only to objects
    /// created with new.
    /// </summary>
    [DataContractAttribute()]
    public class Bank
    {
        /// <summary>
        /// Every constructor creates Address, Code and Country, so a newly constructed Bank never
        /// has these three null; Employee and Monetary are set only by some constructors.
        /// </summary>
        private Address m_Address;
        private int m_AutoID = 0;
        private Employee m_Employee;
        private string m_ID = string.Empty;
        private string m_Name = string.Empty;
        private string m_Branch = string.Empty;
        private string m_Officer = string.Empty;
        private string m_Address4 = string.Empty;
        private Monetary m_Monetary;
        private string m_BankAccountNo = string.Empty;
        /// <summary>
        /// Stored amount; its property setter also triggers note distribution on Monetary, while
        /// m_Percent is plain storage with no link to it.
        /// </summary>
        private double m_Amount = 0.00;
        private double m_Percent = 0.00;
        /// <summary>
        /// Deletion and default markers are kept as strings starting at "0" and "N"; nothing in
        /// this class reads or checks them.
        /// </summary>
        private string m_IsDelete = "0";
        private string m_IsDefault = "N";
        private string m_IsMultiCurrency = string.Empty;
        /// <summary>
        /// Currency is held twice, as this Code object and as the plain string m_Curr_Code; setting
        /// one does not update the other.
        /// </summary>
        private Code m_CurrencyCode;
        private string m_payercode = string.Empty;
        private string m_homehost = string.Empty;
        private string m_ben_bank_ac_name = string.Empty;
        private string m_b_bank_swiftcode = string.Empty;
        private string m_receiver_bank_name = string.Empty;
        /// <summary>
        /// Country object exposed by Country; the Amount setter ignores it and looks only at the
        /// string m_B_Country.
        /// </summary>
        private Country m_country;
        private string m_b_party_identifier = string.Empty;
        private string m_route_mtd = string.Empty;
        private string m_inter_bank_swiftcod = string.Empty;
        private string m_inter_bank_name = string.Empty;
        private string m_inter_bank_ctry = string.Empty;
        private string m_inter_bank_party_id = string.Empty;
        private string m_descr4 = string.Empty;
        private string m_iban_bic = string.Empty;
        private string m_inter_bank_route_mtd = string.Empty;
        private string m_route_no = string.Empty;
        private string m_reference_no = string.Empty;
        private string m_particular = string.Empty;
        private string m_b_bank_addr1 = string.Empty;
        private string m_b_bank_addr2 = string.Empty;
        private string m_b_bank_addr3 = string.Empty;
        private string m_Inter_Bank_Addr1 = string.Empty;
        private string m_Inter_Bank_Addr2 = string.Empty;
        private string m_Inter_Bank_Addr3 = string.Empty;
        private int m_TransactionID = 0;
        private string m_Bank_ID = string.Empty;
        private bool m_bFlag = false;
        private string m_Curr_Code = string.Empty;
        /// <summary>
        /// Country text that selects the note-distribution method in the Amount setter; it must
        /// equal "INDONESIA" or "MALAYSIA" exactly, case included, or the general method is used.
        /// </summary>
        private string m_B_Country = string.Empty;
        private string m_Remarks = string.Empty;
        private bool m_ActiveFlag = false;

        private string _IBG_BANKCODE = string.Empty;
        /// <summary>
        /// Starts at 0 and is stored as given; nothing here checks it against the account number.
        /// </summary>
        private int _AccountNoLengh = 0;
        private string _CheckAccountNo = string.Empty;

        private string _ID_Type = string.Empty;
        private string _ID_Number = string.Empty;
        private string _Beneficiary = string.Empty;

        private string _BankClearCode = string.Empty;
        private string _BankClearCodeType = string.Empty;
        private string _BankClearCodeInstruction = string.Empty;

        private string _BankClearCode2 = string.Empty;
        private string _BankClearCodeType2 = string.Empty;
        private string _BankClearCodeInstruction2 = string.Empty;

        private string _InterBankClearCode = string.Empty;
        private string _InterBankClearCodeType = string.Empty;

        private string m_benidtype_acctiban = string.Empty;
        private string m_benidtype_swiftgbdsc = string.Empty;

        /// <summary>
        /// Creates the Employee with this bank passed in, so the pair starts linked; Monetary stays
        /// null, so setting Amount on such an instance distributes nothing until Monetary is
        /// assigned.
        /// </summary>
        public Bank()
        {
            m_Address = new Address();
            m_CurrencyCode = new Code();
            m_country = new Country();
            m_Employee = new Employee(this); 
        }

        /// <summary>
        /// Keeps the given Monetary so later Amount updates reach it; Employee stays null here, so
        /// callers that read Employee must set it first.
        /// </summary>
        public Bank(Monetary monetary)
        {
            m_Address = new Address();
            m_CurrencyCode = new Code();
            m_country = new Country();
            m_Monetary = monetary;
        }

        /// <summary>
        /// Reads employee.Company to build the Address, so a null employee throws
        /// NullReferenceException; the employee is stored first and Monetary stays null.
        /// </summary>
        public Bank(Employee employee)
        {
            m_Employee = employee;
            m_Address = new Address(employee.Company);
            m_CurrencyCode = new Code();
            m_country = new Country();
        }

        /// <summary>
        /// May be null, since only the Monetary constructor sets it; the Amount setter checks for
        /// null before calling into it.
        /// </summary>
        [DataMemberAttribute()]
        public Monetary Monetary
        {
            get { return this.m_Monetary; }
            set { this.m_Monetary = value; }
        }

        /// <summary>
        /// Set this before Amount, because the Amount setter reads it at assignment time; changing
        /// it afterwards does not rerun the distribution.
        /// </summary>
        [DataMemberAttribute()]
        public string B_Country
        {
            get { return this.m_B_Country; }
            set { this.m_B_Country = value; }
        }

        [DataMemberAttribute()]
        public string Remarks
        {
            get { return this.m_Remarks; }
            set { this.m_Remarks = value; }
        }

        [DataMemberAttribute()]
        public bool bFlag
        {
            get { return this.m_bFlag; }
            set { this.m_bFlag = value; }
        }

        [DataMemberAttribute()]
        public bool activeFlag
        {
            get { return this.m_ActiveFlag; }
            set { this.m_ActiveFlag = value; }
        }

        [DataMemberAttribute()]
        public string Inter_Bank_Addr1
        {
            get { return this.m_Inter_Bank_Addr1; }
            set { this.m_Inter_Bank_Addr1 = value; }
        }

        [DataMemberAttribute()]
        public string Inter_Bank_Addr2
        {
            get { return this.m_Inter_Bank_Addr2; }
            set { this.m_Inter_Bank_Addr2 = value; }
        }

        [DataMemberAttribute()]
        public string Inter_Bank_Addr3
        {
            get { return this.m_Inter_Bank_Addr3; }
            set { this.m_Inter_Bank_Addr3 = value; }
        }

        [DataMemberAttribute()]
        public string B_bank_addr1
        {
            get { return this.m_b_bank_addr1; }
            set { this.m_b_bank_addr1 = value; }
        }

        [DataMemberAttribute()]
        public string B_bank_addr2
        {
            get { return this.m_b_bank_addr2; }
            set { this.m_b_bank_addr2 = value; }
        }

        [DataMemberAttribute()]
        public string B_bank_addr3
        {
            get { return this.m_b_bank_addr3; }
            set { this.m_b_bank_addr3 = value; }
        }

        [DataMemberAttribute()]
        public string Payercode
        {
            get { return this.m_payercode; }
            set { this.m_payercode = value; }
        }

        [DataMemberAttribute()]
        public string Homehost
        {
            get { return this.m_homehost; }
            set { this.m_homehost = value; }
        }

        [DataMemberAttribute()]
        public string Ben_bank_ac_name
        {
            get { return this.m_ben_bank_ac_name; }
            set { this.m_ben_bank_ac_name = value; }
        }

        [DataMemberAttribute()]
        public string B_bank_swiftcode
        {
            get { return this.m_b_bank_swiftcode; }
            set { this.m_b_bank_swiftcode = value; }
        }

        [DataMemberAttribute()]
        public string Receiver_bank_name
        {
            get { return this.m_receiver_bank_name; }
            set { this.m_receiver_bank_name = value; }
        }

        /// <summary>
        /// Separate from B_Country and Inter_bank_ctry; this class keeps none of the three in sync
        /// with the others.
        /// </summary>
        [DataMemberAttribute()]
        public Country Country
        {
            get { return this.m_country; }
            set { this.m_country = value; }
        }

        [DataMemberAttribute()]
        public string B_party_identifier
        {
            get { return this.m_b_party_identifier; }
            set { this.m_b_party_identifier = value; }
        }

        [DataMemberAttribute()]
        public string Route_mtd
        {
            get { return this.m_route_mtd; }
            set { this.m_route_mtd = value; }
        }

        [DataMemberAttribute()]
        public string Inter_bank_swiftcod
        {
            get { return this.m_inter_bank_swiftcod; }
            set { this.m_inter_bank_swiftcod = value; }
        }

        [DataMemberAttribute()]
        public string Inter_bank_name
        {
            get { return this.m_inter_bank_name; }
            set { this.m_inter_bank_name = value; }
        }

        [DataMemberAttribute()]
        public string Inter_bank_ctry
        {
            get { return this.m_inter_bank_ctry; }
            set { this.m_inter_bank_ctry = value; }
        }

        [DataMemberAttribute()]
        public string Inter_bank_party_id
        {
            get { return this.m_inter_bank_party_id; }
            set { this.m_inter_bank_party_id = value; }
        }

        [DataMemberAttribute()]
        public string Descr4
        {
            get { return this.m_descr4; }
            set { this.m_descr4 = value; }
        }

        [DataMemberAttribute()]
        public string Iban_bic
        {
            get { return this.m_iban_bic; }
            set { this.m_iban_bic = value; }
        }

        [DataMemberAttribute()]
        public string Inter_bank_route_mtd
        {
            get { return this.m_inter_bank_route_mtd; }
            set { this.m_inter_bank_route_mtd = value; }
        }

        [DataMemberAttribute()]
        public string Route_no
        {
            get { return this.m_route_no; }
            set { this.m_route_no = value; }
        }

        [DataMemberAttribute()]
        public string Reference_no
        {
            get { return this.m_reference_no; }
            set { this.m_reference_no = value; }
        }

        [DataMemberAttribute()]
        public string Particular
        {
            get { return this.m_particular; }
            set { this.m_particular = value; }
        }

        /// <summary>
        /// Account number stored as text, so leading zeros survive; its length and format are not
        /// checked against AccountNoLengh or CheckAccountNo here.
        /// </summary>
        [DataMemberAttribute()]
        public string Bank_Ac_No
        {
            get { return this.m_BankAccountNo; }
            set { this.m_BankAccountNo = value; }
        }

        /// <summary>
        /// The getter returns only the stored value; the setter stores first and then, if Monetary
        /// is set, calls exactly one distribution method with the same value. Under
        /// DataContractSerializer's default ordinal member order, Amount is read before B_Country
        /// and Monetary, so during deserialization the setter finds Monetary null and distributes
        /// nothing.
        /// </summary>
        [DataMemberAttribute()]
        public double Amount
        {
            get { return this.m_Amount; }
            set 
            {
                // Stored before dispatch, so even if a distribution method throws, the getter
                // already returns the new amount.
                this.m_Amount = value;
                // Tests run in order: with B_Country "MALAYSIA" and Amount = 2500, the first test
                // fails, MSIA_MonetaryNoteDistribution(2500) is called and the chain stops;
                // "Malaysia" or an empty country falls through to MonetaryNoteDistribution(2500).
                // With Monetary null, all three tests fail and only the stored value changes.
                if (m_Monetary != null && B_Country == "INDONESIA") m_Monetary.INDO_MonetaryNoteDistribution(value);
                else if (m_Monetary != null && B_Country == "MALAYSIA")m_Monetary.MSIA_MonetaryNoteDistribution(value);
                else if(m_Monetary != null) m_Monetary.MonetaryNoteDistribution(value);
            }
        }

        [DataMemberAttribute()]
        public double Percent_
        {
            get { return this.m_Percent; }
            set { this.m_Percent = value; }
        }

        [DataMemberAttribute()]
        public string Is_Delete
        {
            get { return this.m_IsDelete; }
            set { this.m_IsDelete = value; }
        }

        [DataMemberAttribute()]
        public string Is_Default
        {
            get { return this.m_IsDefault; }
            set { this.m_IsDefault = value; }
        }

        [DataMemberAttribute()]
        public string Multi_Curr_Flag
        {
            get { return this.m_IsMultiCurrency; }
            set { this.m_IsMultiCurrency = value; }
        }

        [DataMemberAttribute()]
        public string Curr_Code
        {
            get { return this.m_Curr_Code; }
            set { this.m_Curr_Code = value; }
        }

        [DataMemberAttribute()]
        public Code CurrencyCode
        {
            get { return this.m_CurrencyCode; }
            set { this.m_CurrencyCode = value; }
        }

        /// <summary>
        /// With the parameterless constructor this is an Employee built around this Bank, with the
        /// Employee constructor it is the caller's instance, and otherwise it is null.
        /// </summary>
        [DataMemberAttribute()]
        public Employee Employee
        {
            get { return this.m_Employee; }
            set { this.m_Employee = value; }
        }

        [DataMemberAttribute()]
        public string ID 
        { 
            get { return this.m_ID; } 
            set { this.m_ID = value; } 
        }

        [DataMemberAttribute()]
        public string BankName
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        [DataMemberAttribute()]
        public string Bank_Branch
        {
            get { return this.m_Branch; }
            set { this.m_Branch = value; }
        }

        [DataMemberAttribute()]
        public string Officer
        {
            get { return this.m_Officer; }
            set { this.m_Officer = value; }
        }

        /// <summary>
        /// Replacing it drops the Address built in the constructor, including one created from the
        /// employee's Company.
        /// </summary>
        [DataMemberAttribute()]
        public Address Address
        {
            get { return this.m_Address; }
            set { this.m_Address = value; }
        }

        [DataMemberAttribute()]
        public string Address4
        {
            get { return this.m_Address4; }
            set { this.m_Address4 = value; }
        }

        /// <summary>
        /// AutoID and TransactionID stay 0 until a caller sets them; nothing here generates values.
        /// </summary>
        [DataMemberAttribute()]
        public int AutoID
        {
            get { return this.m_AutoID; }
            set { this.m_AutoID = value; }
        }

        [DataMemberAttribute()]
        public int TransactionID
        {
            get { return this.m_TransactionID; }
            set { this.m_TransactionID = value; }
        }

        [DataMemberAttribute()]
        public string Bank_ID
        {
            get { return this.m_Bank_ID; }
            set { this.m_Bank_ID = value; }
        }

        [DataMemberAttribute()]
        public string IBG_BANKCODE
        {
            get { return this._IBG_BANKCODE; }
            set { this._IBG_BANKCODE = value; }
        }

        /// <summary>
        /// The property name is also the serialized member name, so renaming it changes the data
        /// contract unless DataMemberAttribute is given an explicit Name.
        /// </summary>
        [DataMemberAttribute()]
        public int AccountNoLengh
        {
            get { return this._AccountNoLengh; }
            set { this._AccountNoLengh = value; }
        }

        [DataMemberAttribute()]
        public string CheckAccountNo
        {
            get { return this._CheckAccountNo; }
            set { this._CheckAccountNo = value; }
        }

        [DataMemberAttribute()]
        public string ID_Type
        {
            get { return this._ID_Type; }
            set { this._ID_Type = value; }
        }

        [DataMemberAttribute()]
        public string ID_Number
        {
            get { return this._ID_Number; }
            set { this._ID_Number = value; }
        }

        [DataMemberAttribute()]
        public string Beneficiary
        {
            get { return this._Beneficiary; }
            set { this._Beneficiary = value; }
        }

        [DataMemberAttribute()]
        public string BankClearCode
        {
            get { return this._BankClearCode; }
            set { this._BankClearCode = value; }
        }

        [DataMemberAttribute()]
        public string BankClearCodeType
        {
            get { return this._BankClearCodeType; }
            set { this._BankClearCodeType = value; }
        }

        [DataMemberAttribute()]
        public string BankClearCodeInstruction
        {
            get { return this._BankClearCodeInstruction; }
            set { this._BankClearCodeInstruction = value; }
        }

        /// <summary>
        /// A second set of clearing code, type and instruction sits beside the first; the class
        /// holds both independently and never copies between them.
        /// </summary>
        [DataMemberAttribute()]
        public string BankClearCode2
        {
            get { return this._BankClearCode2; }
            set { this._BankClearCode2 = value; }
        }

        [DataMemberAttribute()]
        public string BankClearCodeType2
        {
            get { return this._BankClearCodeType2; }
            set { this._BankClearCodeType2 = value; }
        }

        [DataMemberAttribute()]
        public string BankClearCodeInstruction2
        {
            get { return this._BankClearCodeInstruction2; }
            set { this._BankClearCodeInstruction2 = value; }
        }

        /// <summary>
        /// The intermediary bank has only a clearing code and type, with no instruction field,
        /// unlike the two beneficiary sets above.
        /// </summary>
        [DataMemberAttribute()]
        public string InterBankClearCode
        {
            get { return this._InterBankClearCode; }
            set { this._InterBankClearCode = value; }
        }

        [DataMemberAttribute()]
        public string InterBankClearCodeType
        {
            get { return this._InterBankClearCodeType; }
            set { this._InterBankClearCodeType = value; }
        }

        /// <summary>
        /// Both start empty and are stored as given; nothing here ties them to Iban_bic or
        /// B_bank_swiftcode.
        /// </summary>
        [DataMemberAttribute()]
        public string BenIdTypeACCTIBAN
        {
            get { return this.m_benidtype_acctiban; }
            set { this.m_benidtype_acctiban = value; }
        }

        [DataMemberAttribute()]
        public string BenIdTypeSWIFTGBDSC
        {
            get { return this.m_benidtype_swiftgbdsc; }
            set { this.m_benidtype_swiftgbdsc = value; }
        }
    }
}
