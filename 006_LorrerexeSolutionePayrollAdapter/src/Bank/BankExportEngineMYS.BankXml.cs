/*
 * Reads and maintains the ePayroll BankExport rows of CFG_PARAM, and builds bank-export XML
 * documents from tag-path descriptions. Each database method opens its own connection from the
 * session's DbToken and closes it at the end. The read methods also leave their SQL and success
 * flag in the shared _engineParams. GenerateBankXML validates its input, merges header values
 * under a second root, then builds one element per transaction and appends it at a configured
 * position before nesting everything in the outer root. Paths such as "<A><B>" are split by
 * SpliteTag, turned into elements by GetNode and merged into the tree by UpdateOrCreateXmlNode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using System.Collections;
using System.Xml.Linq;
using Newtonsoft.Json;



namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngineMYS
    {
        #region >>OLD <<

        /// <summary>
        /// Returns the BankExport rows of the ePayroll module, or null when OpenTable reports
        /// failure; afterwards _engineParams holds this call's SQL and flag.
        /// </summary>
        public DataTable GetUserParameterSetup()
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            _engineParams.sSQL = "SELECT " +
                                  "ID, CODE, VALUE1, [DESCRIPTION] " +
                                  "FROM " +
                                  "CFG_PARAM " +
                                  "WHERE " +
                                  "MODULE = 'ePayroll' AND " +
                                  "CATEGORY = 'BankExport'";

            _engineParams.retVal = dbconn.OpenTable(_engineParams.sSQL, "CFG_PARAM");
            // The table is read before the connection is closed; a false flag gives null rather
            // than an empty table, so callers must check for null.
            DataTable result = _engineParams.retVal == true ? dbconn.dbDataSet.Tables["CFG_PARAM"] : null;
            dbconn.CloseConnection();
            return result;
        }

        public DataTable GetUserParameterSetup(string key)
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            _engineParams.sSQL = "SELECT " +
                                 "ID, CODE, VALUE1, [DESCRIPTION] " +
                                 "FROM " +
                                 "CFG_PARAM " +
                                 "WHERE " +
                                 "MODULE = 'ePayroll' AND " +
                                 "CATEGORY = 'BankExport' AND CODE=@KEY";

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("KEY", key);

            _engineParams.retVal = dbconn.OpenTable(_engineParams.sSQL, "CFG_PARAM", dict);
            DataTable result = _engineParams.retVal == true ? dbconn.dbDataSet.Tables["CFG_PARAM"] : null;
            dbconn.CloseConnection();
            return result;
        }


        /// <summary>
        /// The three inputs are quoted through EscapeSql, and MODULE and CATEGORY are fixed so the
        /// row is found by GetUserParameterSetup. No check for an existing CODE is made here.
        /// </summary>
        public void InsertUserParameter(string key, string value, string description)
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            String q = "INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, CATEGORY, [DESCRIPTION]) VALUES " +
                       "('ePayroll', '" + EscapeSql(key) + "', '" + EscapeSql(value) + "', 'BankExport', '" + EscapeSql(description) + "')";
            dbconn.ExecuteNonQuery(q, false);

            dbconn.CloseConnection();
        }

        /// <summary>
        /// Overwrites VALUE1 and DESCRIPTION on every BankExport row whose CODE matches; an unknown
        /// key changes no rows.
        /// </summary>
        public void UpdateUserParameter(string key, string value, string description)
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            String q = "UPDATE CFG_PARAM SET VALUE1 ='" + EscapeSql(value) +
                       "', [DESCRIPTION] = '" + EscapeSql(description) +
                       "' WHERE CODE='" + EscapeSql(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport' ";
            dbconn.ExecuteNonQuery(q, false);

            dbconn.CloseConnection();
        }

        /// <summary>
        /// Removes every BankExport row with this CODE, so duplicate codes are deleted together.
        /// </summary>
        public void DeleteUserParameter(string key)
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            String q = "DELETE FROM CFG_PARAM WHERE CODE ='" + EscapeSql(key) + "' AND MODULE = 'ePayroll' AND CATEGORY = 'BankExport'";
            dbconn.ExecuteNonQuery(q, false);

            dbconn.CloseConnection();
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its SQL literal, e.g. it's becomes
        /// it''s. A null passes through, and C# concatenation writes it as nothing, so a null
        /// argument becomes the literal ''.
        /// </summary>
        private static string EscapeSql(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Basic code
        /// </summary>
        public XDocument GenerateBankXML(BankExportXMLBase Para)
        {
            // Replaced once validation passes; if anything throws, the exception propagates and
            // this placeholder is never returned.
            XDocument xdoc = new XDocument();
            try
            {

                // Runs before any element is built, so a blank version, encoding or root tag name
                // stops the export; the declaration is written with standalone set to no.
                CheckVariable(Para);
                xdoc = new XDocument(
                    new XDeclaration(Para.XmlVersion.Trim(), Para.XmlEncoding.Trim(), "no"));

                //Get the rootnode tag
                XElement rootnode = new XElement(Para.RootXmlTag.XmlTag);
                XAttribute rootnodeattr = new XAttribute(Para.RootXmlTag.AttrName, Para.RootXmlTag.AttrValue);
                rootnode.Add(rootnodeattr);

                // Headers and transactions are built inside this second-level root, which is
                // attached to the outer root only at the end.
                XElement tmpRootnode = new XElement(Para.RootXmlTag2.XmlTag);
                if (Para.RootXmlTag2.AttrValue != null && Para.RootXmlTag2.AttrName != null)
                {
                    XAttribute rootnodeattr2 = new XAttribute(Para.RootXmlTag2.AttrName, Para.RootXmlTag2.AttrValue);
                    rootnode.Add(rootnodeattr2);
                }


                //Header first
                //Extract the tags

                foreach (var item in Para.XMLHeader)
                {
                    Queue<string> nodes = new Queue<string>();
                    nodes = SpliteTag(item.XmlTag);
                    //Update the node
                    UpdateOrCreateXmlNode(tmpRootnode, nodes, item.XmlValue, item.AttrName, item.AttrValue);
                }


                //Transaction
                //Step 1: Create a new Transaction starting node
                //Step 2: Create All the tags within transaction starting node
                foreach (var list in Para.XMLTransaction)
                {
                    // Each inner list is one transaction with its own fresh starting element, so
                    // paths in different transactions never merge, while repeated paths within one
                    // transaction do.
                    XElement tmpTransactionRoot = new XElement(Para.TransactionStartingTag.XmlTag);

                    foreach (var item in list)
                    {
                        Queue<string> nodes = new Queue<string>();
                        nodes = SpliteTag(item.XmlTag);
                        //Update the node
                        UpdateOrCreateXmlNode(tmpTransactionRoot, nodes, item.XmlValue, item.AttrName, item.AttrValue);
                    }

                    //Extract Transaction Position List
                    Queue<string> transactionNode = new Queue<string>();
                    // Parsed again for each transaction and walked from tmpRootnode with Element,
                    // which picks the first child of each name. The target must already exist and
                    // have at least one child node, because the transaction goes after its
                    // LastNode and so becomes its last child. Paths of one to five segments are
                    // handled; an empty path throws.
                    transactionNode = SpliteTag(Para.TransactionStartingTagPosition);
                    if (transactionNode.Count == 0)
                    {
                        throw new Exception("Invalid Transaction Postion Tag!");
                    }
                    else if (transactionNode.Count == 1)
                    {
                        // With one segment, e.g. "<PmtInf>", the transaction becomes the last
                        // child of the first PmtInf under tmpRootnode.
                        var currentElement = tmpRootnode.Element(transactionNode.Dequeue());
                        currentElement.LastNode.AddAfterSelf(tmpTransactionRoot);
                    }
                    else if (transactionNode.Count == 2)
                    {
                        var currentElement = tmpRootnode.Element(transactionNode.Dequeue())
                           .Element(transactionNode.Dequeue());
                        currentElement.LastNode.AddAfterSelf(tmpTransactionRoot);
                    }
                    else if (transactionNode.Count == 3)
                    {
                        var currentElement = tmpRootnode.Element(transactionNode.Dequeue())
                            .Element(transactionNode.Dequeue())
                            .Element(transactionNode.Dequeue());
                        currentElement.LastNode.AddAfterSelf(tmpTransactionRoot);
                    }
                    else if (transactionNode.Count == 4)
                    {
                        var currentElement = tmpRootnode.Element(transactionNode.Dequeue())
                           .Element(transactionNode.Dequeue())
                           .Element(transactionNode.Dequeue())
                           .Element(transactionNode.Dequeue());
                        currentElement.LastNode.AddAfterSelf(tmpTransactionRoot);
                    }
                    else if (transactionNode.Count == 5)
                    {
                        var currentElement = tmpRootnode.Element(transactionNode.Dequeue())
                          .Element(transactionNode.Dequeue())
                          .Element(transactionNode.Dequeue())
                          .Element(transactionNode.Dequeue())
                          .Element(transactionNode.Dequeue());
                        currentElement.LastNode.AddAfterSelf(tmpTransactionRoot);
                    }

                }
                // Final shape: declaration, outer root, second root, then headers and transactions
                // inside it.
                rootnode.Add(tmpRootnode);
                xdoc.Add(rootnode);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return xdoc;
        }

        /// <summary>
        /// Each check trims first, so a name made only of spaces counts as blank; the first failing
        /// check ends the export.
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
        /// Splits on '&gt;' and drops the first character of each non-empty piece, expected to be
        /// '&lt;'. Trace: "&lt;Hdr&gt;&lt;Id&gt;" splits into "&lt;Hdr", "&lt;Id" and a trailing
        /// empty piece, which is skipped, giving Hdr then Id. Inline attributes stay in their
        /// segment for GetNode.
        /// </summary>
        private Queue<string> SpliteTag(string CombinedTag)
        {
            Queue<string> nodes = new Queue<string>();
            string[] s = CombinedTag.Split('>');
            foreach (var item in s)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string tmp = item.Substring(1, item.Length - 1);
                    nodes.Enqueue(tmp);
                }
            }
            return nodes;
        }


        /// <summary>
        /// Walks the path from ele, reusing the first existing child with the same name and
        /// otherwise adding the element GetNode built, so inline attributes apply only when an
        /// element is first created. The optional attribute is then added or overwritten on the
        /// deepest element, and the value is set last.
        /// </summary>
        private static XElement UpdateOrCreateXmlNode(XElement ele, Queue<string> nodes,
            string value, string attr1Name = null, string attr1Val = null)
        {

            // Taken before the loop because each Dequeue shrinks the queue.
            var total = nodes.Count;

            for (int i = 0; i < total; i++)
            {
                var nodeName = nodes.Dequeue();

                var elementToAdd = GetNode(nodeName);

                // Matching is by name only: with an existing Amt element carrying Ccy="MYR", a
                // later path with Ccy="USD" reuses it and the USD attribute is not applied.
                var resultingElement = ele.Elements(elementToAdd.Name).FirstOrDefault();

                if (resultingElement == null)
                {
                    ele.Add(elementToAdd);
                    ele = elementToAdd;
                }
                else
                    ele = resultingElement;
            }

            if (attr1Name != null && attr1Val != null)
            {
                if (ele.Attribute(attr1Name) == null)
                    ele.Add(new XAttribute(attr1Name, attr1Val));
                else
                    ele.Attribute(attr1Name).Value = attr1Val;
            }

            // Setting Value replaces all child nodes with text, so giving a value to an element
            // that other paths use as a parent removes what they added.
            ele.Value = value;
            return ele;

        }

        /// <summary>
        /// Without a space, the whole segment is the name. With spaces, the first token is the
        /// name, and each later token containing '=' becomes an attribute, split at its first '='
        /// with double quotes removed. Example: Amt Ccy="MYR" yields Amt with attribute Ccy=MYR.
        /// Tokens without '=' are ignored, and because every space splits, an attribute value
        /// cannot contain one.
        /// </summary>
        private static XElement GetNode(string Node)
        {
            // Placeholder name, replaced in both branches below.
            XElement newEle = new XElement("Node");
            //Has attribute
            if (Node.ToString().Contains(" "))
            {
                string[] nodeCollection = Node.Split(' ');
                newEle = new XElement(nodeCollection[0]);
                for (int i = 1; i < nodeCollection.Length; i++)
                {
                    if (nodeCollection[i].Contains("="))
                    {
                        //Get the atttrName
                        int index = nodeCollection[i].IndexOf('=');
                        string attrName = nodeCollection[i].Substring(0, index);
                        string attrValue = nodeCollection[i].Substring(index + 1, nodeCollection[i].Length - index - 1);
                        attrValue = attrValue.Replace("\"", "");
                        newEle.Add(new XAttribute(attrName, attrValue));
                    }
                }
            }
            else
            {
                newEle = new XElement(Node);
            }
            return newEle;

        }

        /// <summary>
        /// Fills placeholders in a fixed value. The date tokens come from the server's current
        /// clock rather than the period. Example: in a 30-day month, "{LD}" becomes 30, and "{MM}"
        /// and "{YYYY}" become the current two-digit month and four-digit year.
        /// </summary>
        private string GetFixValue(string FixValue)
        {
            string ret = string.Empty;
            ret = FixValue;
            // Only this one bank code gets {PERIOD} replaced with CPeriod; for other codes the
            // token stays in the text.
            if (_staticParams.PBankCode == "HSBCXML")
            {
                ret = ret.Replace("{PERIOD}", _staticParams.CPeriod);
            }
            if (ret.Contains("{LD}"))
            {
                int lastDay = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                ret = ret.Replace("{LD}", lastDay.ToString());
            }
            if (ret.Contains("{MM}"))
            {
                ret = ret.Replace("{MM}", DateTime.Now.ToString("MM"));
            }
            if (ret.Contains("{YYYY}"))
            {
                ret = ret.Replace("{YYYY}", DateTime.Now.ToString("yyyy"));
            }
            return ret;
        }

        /// <summary>
        /// Returns a new table with no columns or rows, so callers get an empty, non-null result.
        /// </summary>
        public DataTable ProcessClaim()
        {
            return new DataTable();
        }

        #endregion << NEW >>


    }
}
