/*
 * Reads and maintains the ePayroll BankExport settings rows in CFG_PARAM, and builds a bank
 * payment XML document from a BankExportXMLBase description. Each settings method opens its own
 * DbConnect with the DbToken held in the current HTTP session. GenerateBankXML first validates its
 * input with CheckVariable, then writes header values under the second root and builds one element
 * per transaction group. It inserts each transaction element after the last child of the element
 * that TransactionStartingTagPosition names. Tag paths are strings that SpliteTag breaks into
 * segments; UpdateOrCreateXmlNode walks them, reusing or creating elements built by GetNode, and
 * GetFixValue fills date and period placeholders.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.BankExport.Controllers
{
    public partial class BankExportEngine
    {
        #region Methods

        /// <summary>
        /// get user parameter setup from database cfg_param
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserParameterSetup()
        {
            // HttpContext.Current is null outside a web request, so this method can only be called
            // while a request with a session is being handled.
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // The SQL text and its result flag are stored in the shared _engineParams fields, so
            // the last query run by any method here is what remains there; a failed read returns
            // null instead of an empty table.
            _engineParams.sSQL = "SELECT ID, CODE, VALUE1, [DESCRIPTION] FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CATEGORY = 'BankExport'";
            _engineParams.retVal = dbCon.OpenTable(_engineParams.sSQL, "CFG_PARAM");
            if (_engineParams.retVal)
                return dbCon.dbDataSet.Tables["CFG_PARAM"];
            else
                return null;
        }

        /// <summary>
        /// get user parameter by key from database cfg_param
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DataTable GetUserParameterSetup(string key)
        {
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // The key travels as the @KEY parameter through the dictionary entry "KEY", so it is
            // not spliced into the SQL text.
            _engineParams.sSQL = "SELECT ID, CODE, VALUE1, [DESCRIPTION] FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CATEGORY = 'BankExport' AND CODE=@KEY";
            var dic = new Dictionary<string, object>();
            dic.Add("KEY", key);
            _engineParams.retVal = dbCon.OpenTable(_engineParams.sSQL, "CFG_PARAM", dic);
            if (_engineParams.retVal)
                return dbCon.dbDataSet.Tables["CFG_PARAM"];
            else
                return null;
        }

        /// <summary>
        /// Adds one BankExport setting; nothing here checks whether the code already exists, so
        /// calling it twice for the same key inserts two rows.
        /// </summary>
        public void InsertUserParameter(string key, string value, string description)
        {
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // Each value is quoted and passed through EscapeSqlLiteral, so O'Neil becomes
            // 'O''Neil'; a null argument concatenates as an empty string, so '' is stored rather
            // than NULL.
            string query = "INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, CATEGORY, [DESCRIPTION]) VALUES ('ePayroll', '" + EscapeSqlLiteral(key) + "', '" + EscapeSqlLiteral(value) + "', 'BankExport', '" + EscapeSqlLiteral(description) + "')";
            dbCon.ExecuteNonQuery(query, false);
            dbCon.CloseConnection();
        }

        /// <summary>
        /// Rewrites the value and description of every BankExport row with this code; when no row
        /// matches, the statement changes nothing and raises no error here.
        /// </summary>
        public void UpdateUserParameter(string key, string value, string description)
        {
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string query = "UPDATE CFG_PARAM SET VALUE1 ='" + EscapeSqlLiteral(value) + "', [DESCRIPTION] = '" + EscapeSqlLiteral(description) + "' WHERE CODE='" + EscapeSqlLiteral(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport' ";
            dbCon.ExecuteNonQuery(query, false);
            dbCon.CloseConnection();
        }

        public void DeleteUserParameter(string key)
        {
            DbConnect dbCon = new DbConnect();
            dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // Removes every ePayroll BankExport row whose code matches, including duplicates
            // created by repeated inserts.
            string query = "DELETE FROM CFG_PARAM WHERE CODE ='" + EscapeSqlLiteral(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport'";
            dbCon.ExecuteNonQuery(query, false);
            dbCon.CloseConnection();
        }

        /// <summary>
        /// Escape a value for use inside a quoted SQL string literal
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string text)
        {
            // Doubles each single quote so the text cannot end the surrounding literal early; null
            // is passed through unchanged.
            return text == null ? null : text.Replace("'", "''");
        }


        #region Rewrite XML Generator

        /// <summary>
        /// generate BankXML
        /// </summary>
        /// <param name="Para"></param>
        /// <returns></returns>
        public XDocument GenerateBankXML(BankExportXMLBase Para)
        {
            // The empty document is only a starting value, because any exception is rethrown and
            // no partial document is returned.
            XDocument _XMLDoc = new XDocument();
            try
            {
                // Validation must come first, because the XML declaration and root elements below
                // use these values directly.
                CheckVariable(Para);

                // Create XML Output Document
                _XMLDoc = new XDocument(
                    new XDeclaration(Para.XmlVersion.Trim(), Para.XmlEncoding.Trim(), "no")
                    );

                // Top Root Tags
                var RootNode = new XElement(Para.RootXmlTag.XmlTag);
                // The first root always gets one attribute, and the XAttribute constructor throws
                // if its name or value is null.
                var xvalue = new XAttribute(Para.RootXmlTag.AttrName, Para.RootXmlTag.AttrValue);
                RootNode.Add(xvalue);

                // Root Tag 2
                XElement RootNode2 = new XElement(Para.RootXmlTag2.XmlTag);
                // The second root's attribute is added to RootNode, the outer element, only when
                // both its name and value are set; RootNode2 itself is left without attributes.
                if (Para.RootXmlTag2.AttrValue != null && Para.RootXmlTag2.AttrName != null)
                {
                    var yvalue = new XAttribute(Para.RootXmlTag2.AttrName, Para.RootXmlTag2.AttrValue);
                    RootNode.Add(yvalue);
                }

                // Header
                foreach (var header in Para.XMLHeader)
                {
                    // split header's tag and put in to queue
                    Queue<string> queue = new Queue<string>();
                    // A header path such as "<Doc><Hdr><MsgId>" becomes the queue Doc, Hdr, MsgId,
                    // and segments that headers share are merged into one element.
                    queue = SpliteTag(header.XmlTag);

                    // Create node and write value to xml file
                    UpdateOrCreateXmlNode(RootNode2, queue, header.XmlValue, header.AttrName, header.AttrValue, _staticParams.PBankCode);
                }

                // Each entry of XMLTransaction is a group of tag and value items that together
                // describe one payment, and it gets its own new starting element.
                foreach (var trans in Para.XMLTransaction)
                {
                    var StartTransNode = new XElement(Para.TransactionStartingTag.XmlTag);

                    foreach (var tran in trans)
                    {
                        // split transaction's tag and put in to queue
                        Queue<string> queue = new Queue<string>();
                        queue = SpliteTag(tran.XmlTag);

                        // Create node and write value to xml file
                        UpdateOrCreateXmlNode(StartTransNode, queue, tran.XmlValue, tran.AttrName, tran.AttrValue, _staticParams.PBankCode);
                    }

                    #region Add Root Node

                    // split RootXmlTag's tag and put in to queue
                    Queue<string> queueRootTag = new Queue<string>();
                    // The position path is resolved from RootNode2's children downward, so its
                    // first segment names a child of RootNode2, not RootNode2 itself.
                    queueRootTag = SpliteTag(Para.TransactionStartingTagPosition);

                    // Create node and write value to xml file
                    if (queueRootTag.Count == 0)
                    {
                        // An empty position path is rejected; a path longer than five segments
                        // matches none of the branches below, so the transaction element is not
                        // inserted.
                        throw new Exception("Invalid Transaction Postion Tag!");
                    }
                    if (queueRootTag.Count == 1)
                    {
                        var ele = RootNode2.Element(queueRootTag.Dequeue());
                        // The target element must already exist from the header items and have at
                        // least one child node, because the transaction is placed after its
                        // LastNode; transactions therefore follow in input order after the
                        // existing content.
                        ele.LastNode.AddAfterSelf(StartTransNode);
                    }
                    else if (queueRootTag.Count == 2)
                    {
                        var ele = RootNode2.Element(queueRootTag.Dequeue()).Element(queueRootTag.Dequeue());
                        ele.LastNode.AddAfterSelf(StartTransNode);
                    }
                    else if (queueRootTag.Count == 3)
                    {
                        var ele = RootNode2.Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue());
                        ele.LastNode.AddAfterSelf(StartTransNode);
                    }
                    else if (queueRootTag.Count == 4)
                    {
                        var ele = RootNode2.Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue());
                        ele.LastNode.AddAfterSelf(StartTransNode);
                    }
                    else if (queueRootTag.Count == 5)
                    {
                        var ele = RootNode2.Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue())
                                        .Element(queueRootTag.Dequeue());
                        ele.LastNode.AddAfterSelf(StartTransNode);
                    }

                    #endregion
                }
                // RootNode2 is attached only once every transaction has been placed inside it, and
                // the whole tree enters the document last.
                RootNode.Add(RootNode2);

                _XMLDoc.Add(RootNode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _XMLDoc;
        }

        /// <summary>
        /// check important value, if found invalid, throw error
        /// </summary>
        /// <param name="Para"></param>
        private void CheckVariable(BankExportXMLBase Para)
        {
            // These checks call Trim, so each of the four values must be non-null; a null value
            // raises a NullReferenceException rather than one of these messages.
            if (Para.XmlVersion.Trim().Equals(""))
            {
                throw new Exception("Invalid XML Version!");
            }
            if (Para.XmlEncoding.Trim().Equals(""))
            {
                throw new Exception("Invalid XML Encoding!");
            }
            if (Para.RootXmlTag.XmlTag.Trim().Equals(""))
            {
                throw new Exception("Invalid Root Tag!");
            }
            if (Para.RootXmlTag2.XmlTag.Trim().Equals(""))
            {
                throw new Exception("Invalid Root Tag 2!");
            }
        }

        /// <summary>
        /// Split Combined Tag and Write them into Queue
        /// </summary>
        /// <param name="CombinedTag"></param>
        /// <returns></returns>
        private Queue<string> SpliteTag(string CombinedTag)
        {
            Queue<string> queue = new Queue<string>();
            // Splitting "<Doc><Hdr>" on '>' gives "<Doc", "<Hdr" and a trailing empty string; the
            // empty piece is skipped and the first character of each other piece is dropped,
            // giving Doc and Hdr.
            string[] splitResult = CombinedTag.Split(new char[] { '>' });

            foreach (string str in splitResult)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    // A segment can keep attribute text, so "<Id Type=\"X\">" yields "Id
                    // Type=\"X\"", which GetNode parses later.
                    string tmp = str.Substring(1, str.Length - 1);
                    queue.Enqueue(tmp);
                }
            }
            return queue;
        }

        /// <summary>
        /// if found match element xml node then return otherwise create new element xml node.
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="nodes"></param>
        /// <param name="value"></param>
        /// <param name="attr1Name"></param>
        /// <param name="attr1Val"></param>
        /// <returns></returns>
        private static XElement UpdateOrCreateXmlNode(XElement ele, Queue<string> nodes, string value, string attr1Name = null, string attr1Val = null, string pbankCode = "")
        {
            // The count is captured before the loop because each Dequeue lowers nodes.Count, and
            // the caller's queue is empty on return.
            int count = nodes.Count;
            for (int i = 0; i < count; i++)
            {
                var node = nodes.Dequeue();
                var new_elem = GetNode(node);
                // An existing child is matched only by name and only the first one is reused, so
                // when a match is found, any attributes written in this path segment are
                // discarded.
                var existing_ele = ele.Elements(new_elem.Name).FirstOrDefault();

                // if field is address line cannot be blank - BNP 
                if (existing_ele != null && new_elem.Name == "AdrLine" && pbankCode == "BNPXML" && string.IsNullOrEmpty(value))
                {
                    return ele;
                }

                // For BNPXML and UOBXML, every AdrLine gets a new element, so several address
                // lines become siblings instead of overwriting one another.
                if (existing_ele == null || (new_elem.Name == "AdrLine" && (pbankCode == "BNPXML" || pbankCode == "UOBXML")))
                {
                    ele.Add(new_elem);
                    ele = new_elem;
                }
                else
                    ele = existing_ele;
            }
            // The attribute goes only on the last element of the path, and an existing attribute
            // with that name is overwritten.
            if (attr1Name != null && attr1Val != null)
            {
                if (ele.Attribute(attr1Name) == null)
                    ele.Add(new XAttribute(attr1Name, attr1Val));
                else
                    ele.Attribute(attr1Name).Value = attr1Val;
            }
            // Setting Value replaces all child nodes of the final element with text, and the
            // setter throws on null; with an empty path the value lands on the element passed in.
            ele.Value = value;

            return ele;
        }

        /// <summary>
        /// Get Pure Node with Attribute
        /// </summary>
        /// <param name="Node"></param>
        /// <returns></returns>
        private static XElement GetNode(string Node)
        {
            // "Id Type=\"X\"" becomes element Id with attribute Type="X"; the text is split on
            // spaces, so a quoted value containing a space is broken, and parts without '=' are
            // ignored.
            XElement XmlNode = new XElement("Node");

            if (Node.ToString().Contains(" "))
            {
                string[] ss = Node.Split(new char[] { ' ' });
                XmlNode = new XElement(ss[0]);
                for (int j = 1; j < ss.Length; j++)
                {
                    if (ss[j].Contains("="))
                    {
                        int i = ss[j].IndexOf('=');
                        string i1 = ss[j].Substring(0, i);
                        string i2 = ss[j].Substring(i + 1, ss[j].Length - i - 1);
                        i2 = i2.Replace("\"", "");

                        XmlNode.Add(new XAttribute(i1, i2));
                    }
                }
            }
            else
            {
                XmlNode = new XElement(Node);
            }
            return XmlNode;
        }

        /// <summary>
        /// Replace placeholders in a fixed value
        /// </summary>
        /// <param name="FixValue"></param>
        /// <returns></returns>
        private string GetFixValue(string FixValue)
        {
            string sResult = string.Empty;
            sResult = FixValue;

            // make period follow payslip
            if (_staticParams.PBankCode == "HSBCXML" || _staticParams.PBankCode == "HXMLBSG" || _staticParams.PBankCode == "UOBXML")
            {
                // {PERIOD} is replaced only for these three bank codes; for any other code the
                // placeholder stays in the text.
                sResult = sResult.Replace("{PERIOD}", _staticParams.CPeriod);
            }

            if (sResult.Contains("{LD}"))
            {
                // {LD} is the number of days in the current month of the server clock, not the
                // payroll period, so a 30-day month gives "30"; {MM} and {YYYY} likewise use the
                // current date, with June giving "06".
                int totalDay = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                sResult = sResult.Replace("{LD}", totalDay.ToString());
            }
            if (sResult.Contains("{MM}"))
            {
                sResult = sResult.Replace("{MM}", DateTime.Now.ToString("MM"));
            }
            if (sResult.Contains("{YYYY}"))
            {
                sResult = sResult.Replace("{YYYY}", DateTime.Now.ToString("yyyy"));
            }

            return sResult;
        }

        #endregion

        public DataTable ProcessClaim()
        {
            // Returns a new table with no columns and no rows; nothing is read from the database.
            return new DataTable();
        }
        #endregion
    }
}
