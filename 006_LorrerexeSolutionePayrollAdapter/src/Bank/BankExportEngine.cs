/*
 * Reads and edits the ePayroll BankExport rows of the configuration table through the session's
 * database token, and builds bank payment XML documents from tag-path descriptions. Each data
 * method opens its own DbConnect and closes it before returning, and the two reads record their
 * SQL and result flag in the shared _engineParams. GenerateBankXML validates its input, turns
 * every header and transaction tag path into a queue of element names with SpliteTag, and walks or
 * extends the tree with UpdateOrCreateXmlNode, which builds each step with GetNode. Transaction
 * elements are assembled separately and then appended under a configured position inside the
 * second root tag. Bank codes held in _staticParams change how address lines and period
 * placeholders are handled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngine
    {
        // Methods //
        public DataTable GetUserParameterSetup()
        {
            // Returns the ePayroll BankExport parameter rows, or null when OpenTable reports
            // failure. The connection can be closed before the table is read because the rows are
            // held in dbObj.dbDataSet. The token comes from the current HTTP session, so this
            // needs a live web request.
            DbConnect dbObj = new DbConnect();
            dbObj.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            _engineParams.sSQL = "SELECT ID, CODE, VALUE1, [DESCRIPTION] FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CATEGORY = 'BankExport'";
            _engineParams.retVal = dbObj.OpenTable(_engineParams.sSQL, "CFG_PARAM");
            dbObj.CloseConnection();
            if (_engineParams.retVal)
                return dbObj.dbDataSet.Tables["CFG_PARAM"];
            else
                return null;
        }

        public DataTable GetUserParameterSetup(string key)
        {
            DbConnect dbObj = new DbConnect();
            dbObj.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            _engineParams.sSQL = "SELECT ID, CODE, VALUE1, [DESCRIPTION] FROM CFG_PARAM WHERE MODULE = 'ePayroll' AND CATEGORY = 'BankExport' AND CODE=@KEY";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("KEY", key);
            _engineParams.retVal = dbObj.OpenTable(_engineParams.sSQL, "CFG_PARAM", parameters);
            dbObj.CloseConnection();
            if (_engineParams.retVal)
                return dbObj.dbDataSet.Tables["CFG_PARAM"];
            else
                return null;
        }

        /// <summary>
        /// Values are embedded as quoted literals after EscapeSql. A null argument becomes the
        /// empty literal '' because string concatenation treats null as empty.
        /// </summary>
        public void InsertUserParameter(string key, string value, string description)
        {
            DbConnect dbObj = new DbConnect();
            dbObj.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            string query = "INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, CATEGORY, [DESCRIPTION]) " +
                "VALUES ('ePayroll', '" + EscapeSql(key) + "', '" + EscapeSql(value) + "', 'BankExport', '" + EscapeSql(description) + "')";
            dbObj.ExecuteNonQuery(query, false);
            dbObj.CloseConnection();
        }

        /// <summary>
        /// Rewrites VALUE1 and DESCRIPTION on every BankExport row with this CODE; when no row
        /// matches, nothing changes.
        /// </summary>
        public void UpdateUserParameter(string key, string value, string description)
        {
            DbConnect dbObj = new DbConnect();
            dbObj.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

            string query = "UPDATE CFG_PARAM SET VALUE1 ='" + EscapeSql(value) + "', [DESCRIPTION] = '" + EscapeSql(description) + "' " +
                "WHERE CODE='" + EscapeSql(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport' ";
            dbObj.ExecuteNonQuery(query, false);
            dbObj.CloseConnection();
        }

        /// <summary>
        /// Removes every BankExport row with this CODE, whatever its value.
        /// </summary>
        public void DeleteUserParameter(string key)
        {
            DbConnect dbObj = new DbConnect();
            dbObj.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

            string query = "DELETE FROM CFG_PARAM WHERE CODE ='" + EscapeSql(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport'";
            dbObj.ExecuteNonQuery(query, false);
            dbObj.CloseConnection();
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its quoted literal, e.g. it's becomes
        /// it''s; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the declaration with standalone="no", then the root element carrying RootXmlTag's
        /// attribute, whose only child element is built from RootXmlTag2 and holds the header tree
        /// and the transactions. Headers are built before transactions because each transaction is
        /// inserted after the last node of an element the headers created. Any failure, including
        /// those from CheckVariable, propagates to the caller.
        /// </summary>
        public XDocument GenerateBankXML(BankExportXMLBase Para)
        {
            XDocument resultDoc = new XDocument();
            try
            {
                CheckVariable(Para);

                resultDoc = new XDocument(new XDeclaration(Para.XmlVersion.Trim(), Para.XmlEncoding.Trim(), "no"));

                //Root Node and Attr
                XElement RootNode = new XElement(Para.RootXmlTag.XmlTag);
                XAttribute RootAttr = new XAttribute(Para.RootXmlTag.AttrName, Para.RootXmlTag.AttrValue);
                RootNode.Add(RootAttr);

                //Root code 2 and attr
                XElement NewNode2 = new XElement(Para.RootXmlTag2.XmlTag);
                // RootXmlTag2's attribute, when both name and value are set, is placed on the root
                // element, not on the second tag's element.
                if (Para.RootXmlTag2.AttrValue != null && Para.RootXmlTag2.AttrName != null)
                {
                    XAttribute NewAttr2 = new XAttribute(Para.RootXmlTag2.AttrName, Para.RootXmlTag2.AttrValue);
                    RootNode.Add(NewAttr2);
                }
                //XML Header
                foreach (BankExportXMLTag t in Para.XMLHeader)
                {
                    // A header path such as "<GrpHdr><MsgId>" becomes the queue GrpHdr, MsgId and
                    // is created or reused under the second root element, so paths sharing a
                    // prefix share those elements.
                    Queue<string> q = new Queue<string>();
                    q = SpliteTag(t.XmlTag);
                    UpdateOrCreateXmlNode(NewNode2, q, t.XmlValue, t.AttrName, t.AttrValue, _staticParams.PBankCode);
                }

                //XML Transaction
                foreach (List<BankExportXMLTag> tr in Para.XMLTransaction)
                {
                    // Each transaction list gets a fresh element, so every employee's tags build
                    // their own subtree before it is placed.
                    XElement NewNodeForEmployee = new XElement(Para.TransactionStartingTag.XmlTag);
                    foreach (BankExportXMLTag t in tr)
                    {
                        Queue<string> q = new Queue<string>();
                        q = SpliteTag(t.XmlTag);
                        UpdateOrCreateXmlNode(NewNodeForEmployee, q, t.XmlValue, t.AttrName, t.AttrValue, _staticParams.PBankCode);
                    }
                    Queue<string> WhereToAdd = new Queue<string>();
                    // The position is split again on every pass because the navigation below
                    // dequeues it. Its path starts below the second root element, e.g. "<PmtInf>"
                    // selects the first PmtInf child. Depths of one to five levels are handled,
                    // and an empty path throws.
                    WhereToAdd = SpliteTag(Para.TransactionStartingTagPosition);
                    if (WhereToAdd.Count == 0)
                    {
                        throw new Exception("Invalid Transaction Postion Tag!");
                    }
                    else if (WhereToAdd.Count == 1)
                    {
                        XElement UpperNode = (XElement)NewNode2.Element(WhereToAdd.Dequeue());
                        // Adding after LastNode appends the transaction as the last child, so
                        // transactions keep input order. The target element must already exist and
                        // have at least one child node, otherwise Element or LastNode yields null.
                        UpperNode.LastNode.AddAfterSelf(NewNodeForEmployee);
                    }
                    else if (WhereToAdd.Count == 2)
                    {
                        XElement UpperNode = (XElement)NewNode2.Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue());
                        UpperNode.LastNode.AddAfterSelf(NewNodeForEmployee);
                    }
                    else if (WhereToAdd.Count == 3)
                    {
                        XElement UpperNode = (XElement)NewNode2.Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue());
                        UpperNode.LastNode.AddAfterSelf(NewNodeForEmployee);
                    }
                    else if (WhereToAdd.Count == 4)
                    {
                        XElement UpperNode = (XElement)NewNode2.Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue());
                        UpperNode.LastNode.AddAfterSelf(NewNodeForEmployee);
                    }
                    else if (WhereToAdd.Count == 5)
                    {
                        XElement UpperNode = (XElement)NewNode2.Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue()).Element(WhereToAdd.Dequeue());
                        UpperNode.LastNode.AddAfterSelf(NewNodeForEmployee);
                    }
                }

                // The second element is attached only after all transactions are placed, and the
                // root is added to the document last.
                RootNode.Add(NewNode2);
                resultDoc.Add(RootNode);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return resultDoc;
        }

        /// <summary>
        /// Stops at the first blank field, checking version, encoding, root tag and then second
        /// root tag, each after trimming. A null field fails with a NullReferenceException from
        /// Trim instead of these messages.
        /// </summary>
        private void CheckVariable(BankExportXMLBase Para)
        {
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
        /// Splits on '&gt;' and drops the first character of each non-empty piece, which removes
        /// the leading '&lt;'. For example, "&lt;Adr&gt;&lt;AdrLine&gt;" gives the pieces
        /// "&lt;Adr", "&lt;AdrLine" and "", which become the queue Adr, AdrLine. A piece that does
        /// not start with '&lt;' loses its first real character.
        /// </summary>
        private Queue<string> SpliteTag(string CombinedTag)
        {
            Queue<string> RTQueue = new Queue<string>();
            string[] splited = CombinedTag.Split('>');

            foreach (string TagTemp in splited)
            {
                if (!string.IsNullOrEmpty(TagTemp))
                {
                    string Tag = TagTemp.Substring(1, TagTemp.Length - 1);
                    RTQueue.Enqueue(Tag);
                }
            }
            return RTQueue;
        }
        /// <summary>
        /// Walks the queued names downward from ele, reusing the first child with the same name
        /// (attributes are ignored when matching) or creating one. It then sets the optional
        /// attribute and the text on the last element and returns it. Attributes parsed by GetNode
        /// survive only on newly created elements.
        /// </summary>
        private static XElement UpdateOrCreateXmlNode(XElement ele, Queue<string> nodes, string value, string attr1Name = null, string attr1Val = null, string pbankCode = "")
        {
            int nodesCount = nodes.Count;
            for (int i = 0; i < nodesCount; i++)
            {
                var currNode = nodes.Dequeue();
                var newNode = GetNode(currNode);
                var foundNode = ele.Elements(newNode.Name).FirstOrDefault();

                // if field is address line cannot be blank - BNP 
                if (foundNode != null && newNode.Name == "AdrLine" && pbankCode == "BNPXML" && string.IsNullOrEmpty(value))
                {
                    // For BNPXML, a blank AdrLine is skipped only once one already exists. The
                    // values "Main St", "", "City" give two AdrLine elements, while a blank first
                    // line is still created.
                    return ele;
                }

                // For these two bank codes every AdrLine gets a new sibling element instead of
                // reusing the first one, so repeated address lines stay separate in order.
                if (foundNode == null || (newNode.Name == "AdrLine" && (pbankCode == "BNPXML" || pbankCode == "UOBXML")))
                {
                    // ele moves down to the new element so the next name nests inside it.
                    ele.Add(newNode);
                    ele = newNode;
                }
                else
                    ele = foundNode;
            }

            // add the attribute if it was supplied
            if (attr1Name != null && attr1Val != null)
            {
                if (ele.Attribute(attr1Name) == null)
                    ele.Add(new XAttribute(attr1Name, attr1Val));
                else
                    ele.Attribute(attr1Name).Value = attr1Val;
            }

            // Setting Value replaces all child nodes with text, so a path ending at an element
            // that already has children wipes them.
            ele.Value = value;

            return ele;
        }

        /// <summary>
        /// Turns a segment like "Amt Ccy=\"EUR\"" into element Amt with attribute Ccy="EUR". The
        /// segment is split on spaces, parts without '=' are ignored, and double quotes are
        /// stripped from values. Because of the split, attribute values cannot contain spaces.
        /// </summary>
        private static XElement GetNode(string Node)
        {
            XElement ele = new XElement("Node");

            if (Node.ToString().Contains(" "))
            {
                string[] OriNodeForAtt = Node.Split(' ');

                ele = new XElement(OriNodeForAtt[0]);

                //Add Att
                for (int j = 1; j < OriNodeForAtt.Length; j++)
                {
                    if (OriNodeForAtt[j].Contains("="))
                    {
                        int suffixLength = OriNodeForAtt[j].Length;
                        int index = OriNodeForAtt[j].IndexOf('=');
                        string name = OriNodeForAtt[j].Substring(0, index);
                        // Everything after the first '=' is the value, so "a=b=c" gives the name a
                        // and the value b=c.
                        string value = OriNodeForAtt[j].Substring(index + 1, suffixLength - index - 1);
                        value = value.Replace("\"", "");
                        ele.Add(new XAttribute(name, value));
                    }
                }
            }
            else
            {
                ele = new XElement(Node);
            }
            return ele;
        }

        /// <summary>
        /// Fills placeholders in a fixed value: {PERIOD} becomes _staticParams.CPeriod only for
        /// HSBCXML, HXMLBSG and UOBXML. {LD}, {MM} and {YYYY} come from the server's current local
        /// date. For other banks, {PERIOD} stays in the text as written.
        /// </summary>
        private string GetFixValue(string FixValue)
        {
            string result = string.Empty;
            result = FixValue;
            // make period follow payslip
            if (_staticParams.PBankCode == "HSBCXML" || _staticParams.PBankCode == "HXMLBSG" || _staticParams.PBankCode == "UOBXML")
            {
                result = result.Replace("{PERIOD}", _staticParams.CPeriod);
            }
            if (result.Contains("{LD}"))
            {
                // {LD} is the number of days in the current month, e.g. 30 in a 30-day month,
                // which is also its last day.
                int numberOfDaysInMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                result = result.Replace("{LD}", numberOfDaysInMonth.ToString());
            }
            if (result.Contains("{MM}"))
            {
                result = result.Replace("{MM}", DateTime.Now.ToString("MM"));
            }
            if (result.Contains("{YYYY}"))
            {
                result = result.Replace("{YYYY}", DateTime.Now.ToString("yyyy"));
            }
            return result;
        }

        /// <summary>
        /// Returns a new DataTable with no columns or rows.
        /// </summary>
        public DataTable ProcessClaim()
        {
            DataTable dt = new DataTable();
            return dt;
        }
    }
}
