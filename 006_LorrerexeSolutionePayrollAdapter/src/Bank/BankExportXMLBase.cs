using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// One XML element of a bank file: its path ("&lt;A&gt;&lt;B&gt;", see GenerateBankXML), its value and one
    /// optional attribute.
    /// </summary>
    public class BankExportXMLTag
    {
        public string XmlTag { get; set; }
        public string XmlValue { get; set; }
        public string AttrName { get; set; }
        public string AttrValue { get; set; }
    }

    /// <summary>
    /// The parts of an XML bank file that GenerateBankXML puts together: the declaration, the two
    /// root tags, the header elements and one list of elements per transaction, each placed under
    /// TransactionStartingTagPosition inside TransactionStartingTag.
    /// </summary>
    public class BankExportXMLBase
    {
        public string XmlVersion { get; set; }
        public string XmlEncoding { get; set; }
        public BankExportXMLTag RootXmlTag { get; set; }
        public BankExportXMLTag RootXmlTag2 { get; set; }
        public BankExportXMLTag TransactionStartingTag { get; set; }
        public string TransactionStartingTagPosition { get; set; }
        public List<BankExportXMLTag> XMLHeader { get; set; }
        public List<List<BankExportXMLTag>> XMLTransaction { get; set; }
    }
}
