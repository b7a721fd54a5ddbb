/*
 * Carries query settings as a WCF data contract and also builds fragments of SQL Server T-SQL text
 * for column encryption. The properties are plain storage with no checks. The static helpers come
 * in pairs: Encrypt and Decrypt for numbers, Encrypt_Audit and Decrypt_Audit for text that may be
 * varchar or nvarchar, and EncryptStringMax and DecryptStringMax for varchar(MAX). Each takes a
 * KeyName, where blank or "F" yields plain SQL. The caller splices the returned text into a
 * statement, and the key must be open in that session.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Query
    {
        public Query()
        {

        }
        /// <summary>
        /// _companyCode has no initializer, so CompanyCode is null on a new Query while the other
        /// strings start empty.
        /// </summary>
        private string _companyCode;
        private string m_AccessQuery = string.Empty;
        private string m_UQuery = string.Empty;
        private string m_XQuery = string.Empty;
        private string m_WQuery = string.Empty;
        private string m_WageQuery = string.Empty;
        private string m_QueryParamTRX = string.Empty;
        private bool m_IsBoolean = false;
        private string _CQuery = string.Empty;
        private string m_IsHideWage = string.Empty;
        private string _period = string.Empty;
        private string _periodIn = string.Empty;
        private int _startRowNo = 0;
        private int _endRowNo = 0;
        private string m_page = string.Empty;
        private string _incomeTaxNo = string.Empty;
        private string m_UserProfile = string.Empty;

        private string m_HideWageType = string.Empty;


        /// <summary>
        /// A Query created with new starts with Country set to SINGAPORE, so callers that need
        /// another country must set it.
        /// </summary>
        private string m_Country = "SINGAPORE";
        private decimal _Factor = 0;


        [DataMember]
        public string UserProfile
        {
            get
            {
                return m_UserProfile;
            }
            set
            {
                m_UserProfile = value;
            }
        }

        [DataMember]
        public string IsHideWage
        {
            get
            {
                return m_IsHideWage;
            }
            set
            {
                m_IsHideWage = value;
            }
        }
        [DataMember]
        public string HideWageType
        {
            get
            {
                return m_HideWageType;
            }
            set
            {
                m_HideWageType = value;
            }
        }

        [DataMember]
        public string AccessQuery
        {
            get
            {
                return m_AccessQuery;
            }
            set
            {
                m_AccessQuery = value;
            }
        }
        [DataMember]
        public string WageQuery
        {
            get
            {
                return m_WageQuery;
            }
            set
            {
                m_WageQuery = value;
            }
        }
        [DataMember]
        public string UQuery
        {
            get
            {
                return m_UQuery;
            }
            set
            {
                m_UQuery = value;
            }
        }
        [DataMember]
        public string WQuery
        {
            get
            {
                return m_WQuery;
            }
            set
            {
                m_WQuery = value;
            }
        }
        [DataMember]
        public string XQuery
        {
            get
            {
                return m_XQuery;
            }
            set
            {
                m_XQuery = value;
            }
        }
        [DataMember]
        public string QueryParamTRX
        {
            get
            {
                return m_QueryParamTRX;
            }
            set
            {
                m_QueryParamTRX = value;
            }
        }

        [DataMember]
        public bool IsBoolean
        {
            get
            {
                return m_IsBoolean;
            }
            set
            {
                m_IsBoolean = value;
            }
        }

        [DataMember]
        public string cQuery
        {
            get
            {
                return _CQuery;
            }
            set
            {
                _CQuery = value;
            }
        }

        [DataMember]
        public string CompanyCode
        {
            get
            {
                return _companyCode;
            }
            set
            {
                _companyCode = value;
            }
        }

        [DataMember]
        public string Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }

        [DataMember]
        public string PeriodIn
        {
            get
            {
                return _periodIn;
            }
            set
            {
                _periodIn = value;
            }
        }

        [DataMember]
        public int StartRowNo
        {
            get
            {
                return _startRowNo;
            }
            set
            {
                _startRowNo = value;
            }
        }
        [DataMember]
        public int EndRowNo
        {
            get
            {
                return _endRowNo;
            }
            set
            {
                _endRowNo = value;
            }
        }
        /// <summary>
        /// Value is placed unquoted inside STR(Value,18,6), so it must already be a numeric SQL
        /// expression or column. STR renders the number 18 characters wide with 6 decimals; for
        /// example, 12.5 becomes a right-aligned 12.500000, and that text is what gets encrypted.
        /// "T" selects the fixed key SymmetricKey1, and any other name except blank or "F" is
        /// quoted and used as the key name. KeyName must not be null, because Trim on null throws.
        /// </summary>
        public static string Encrypt(string Value, string KeyName)
        {
            if (KeyName.Trim() == "T") return "ENCRYPTBYKEY(KEY_GUID('SymmetricKey1'),convert(varchar,STR(" + Value + ",18,6))) ";
            else if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "ENCRYPTBYKEY(KEY_GUID('" + KeyName.Trim().Replace("'", "''") + "'),convert(varchar,STR(" + Value + ",18,6))) ";
            else return Value;
        }
        /// <summary>
        /// Reverses Encrypt for numbers by converting the decrypted bytes to varchar and then to
        /// float. DecryptByKey finds the key from the ciphertext itself, so every KeyName other
        /// than blank or "F", including "T", produces the same text. KeyName only decides whether
        /// to decrypt at all.
        /// </summary>
        public static string Decrypt(string FieldName, string KeyName)
        {
            if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "convert(float,CONVERT(varchar, DecryptByKey(" + FieldName.ToString() + "))) ";
            else return FieldName;
        }

        /// <summary>
        /// Value is a literal string with its single quotes doubled, so O'Neil becomes N'O''Neil'.
        /// The N prefix together with nvarchar keeps non-ASCII text intact. With blank or "F", the
        /// quoted literal is returned unencrypted.
        /// </summary>
        public static string Encrypt_Audit(string Value, string KeyName)
        {
            if (KeyName.Trim() == "T") return "ENCRYPTBYKEY(KEY_GUID('SymmetricKey1'),convert(nvarchar,N'" + Value.Replace("'", "''") + "')) ";
            else if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "ENCRYPTBYKEY(KEY_GUID('" + KeyName.Trim().Replace("'", "''") + "'),convert(nvarchar,N'" + Value.Replace("'", "''") + "')) ";
            else return "N'" + Value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Reads back text that was encrypted either as nvarchar or as varchar. If decryption gives
        /// NULL, the field's own value is returned. Otherwise the first two decrypted bytes pick
        /// the type: a zero in either byte, or a first byte of 128 or more, means nvarchar. For
        /// example, AB as nvarchar is 41 00 42 00, so the second byte is zero and it is read as
        /// nvarchar. As varchar it is 41 42 and is read as varchar.
        /// </summary>
        public static string Decrypt_Audit(string FieldName, string KeyName)
        {
            if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "CASE WHEN DECRYPTBYKEY(" + FieldName.ToString() + ") IS NOT NULL THEN CASE  WHEN sys.fn_varbintohexstr(SUBSTRING(DECRYPTBYKEY(" + FieldName.ToString() + "), 2, 1)) = '0x00' or sys.fn_varbintohexstr(SUBSTRING(DECRYPTBYKEY(" + FieldName.ToString() + "), 1, 1)) = '0x00' or CONVERT(int, SUBSTRING(CONVERT(varbinary, DecryptByKey(" + FieldName.ToString() + ")), 1, 1)) >= 128 or ASCII(SUBSTRING(CONVERT(varbinary, DecryptByKey(" + FieldName.ToString() + ")), 1, 1)) >= 128 THEN CONVERT(nvarchar, DecryptByKey(" + FieldName.ToString() + ")) ELSE CONVERT(varchar,DECRYPTBYKEY(" + FieldName.ToString() + ")) END ELSE " + FieldName.ToString() + " END ";
            else return FieldName;
        }

        /// <summary>
        /// Follows the same pattern as Encrypt_Audit but uses a varchar(MAX) literal without the N
        /// prefix, so the text is kept as single-byte varchar.
        /// </summary>
        public static string EncryptStringMax(string Value, string KeyName)
        {
            if (KeyName.Trim() == "T") return "ENCRYPTBYKEY(KEY_GUID('SymmetricKey1'),convert(varchar(MAX),'" + Value.Replace("'", "''") + "')) ";
            else if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "ENCRYPTBYKEY(KEY_GUID('" + KeyName.Trim().Replace("'", "''") + "'),convert(varchar(MAX),'" + Value.Replace("'", "''") + "')) ";
            else return "'" + Value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Pairs with EncryptStringMax by converting the decrypted bytes back to varchar(MAX). As
        /// with Decrypt, the key name only switches decryption on or off.
        /// </summary>
        public static string DecryptStringMax(string FieldName, string KeyName)
        {
            if (KeyName.Trim() != "" && KeyName.Trim() != "F") return "CONVERT(varchar(MAX), DecryptByKey(" + FieldName.ToString() + ")) ";
            else return FieldName;
        }

        [DataMember]
        public string Country
        {
            get
            {
                return m_Country;
            }
            set
            {
                m_Country = value;
            }
        }
        [DataMember]
        public string Page
        {
            get
            {
                return m_page;
            }
            set
            {
                m_page = value;
            }
        }


        [DataMember]
        public string IncomeTaxNo
        {
            get
            {
                return _incomeTaxNo;
            }
            set
            {
                _incomeTaxNo = value;
            }
        }

        [DataMember]
        public decimal Factor
        {
            get
            {
                return _Factor;
            }
            set
            {
                _Factor = value;
            }
        }

    }
}
