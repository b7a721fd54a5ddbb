/*
 * Makes sure an XML schema file and an XML data file exist beside the page, building both from two
 * identically shaped tables when either is missing. It then loads both files into a DataSet and
 * shows one table in gv_XML. Page_Load writes the schema before it reads anything, so the reads
 * that follow depend on that step having produced the schema. A separate grid pair filters an
 * XmlDataSource by the key of the row selected in GridView1.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    /// <summary>
    /// Page whose server controls are declared here as protected fields.
    /// </summary>
    public class XMLConverter : EPayrollBasePage
    {   
        protected HtmlForm form1;
        protected XmlDataSource XmlDataSource1;
        protected GridView GridView1;
        protected GridView GridView2;
        protected XmlDataSource XmlDataSource2;
        protected GridView gv_XML;

        /// <summary>
        /// Filled again on every request in Page_Load from the schema and data files, and used as
        /// gv_XML's data source.
        /// </summary>
        DataSet ds = new DataSet();

        protected void Page_Load(object sender, EventArgs e)
        {           
            // The single | evaluates both checks; either file missing rebuilds the schema, and
            // the XML data file is only written when it does not already exist.
            if (!System.IO.File.Exists(Server.MapPath("../IconMenu/XMLEpayRollSchema.xsd")) |
                !System.IO.File.Exists(Server.MapPath("../IconMenu/ePayrollXML.xml")))
            {
                //if missing then build a new set of XML files
                DataSet dsXML = new DataSet();
                // pRow becomes the EpayRoll_info table and cRow the ePayRoll_details table; both
                // get the same five columns, RowID as int and the rest as string.
                DataTable pRow, cRow;
                DataColumn[] dcols = new DataColumn[1];

                try
                {
                    // Create the data table and rows for the file
                    cRow = new DataTable();
                    cRow.TableName = "ePayRoll_details";
                    pRow = new DataTable();
                    pRow.TableName = "EpayRoll_info";
                    pRow.Columns.Add("ProjectName", typeof(System.String));
                    pRow.Columns.Add("PageName", typeof(System.String));
                    pRow.Columns.Add("ControlID", typeof(System.String));
                    pRow.Columns.Add("Value", typeof(System.String));
                    pRow.Columns.Add("RowID", typeof(int));

                    cRow.Columns.Add("ProjectName", typeof(System.String));
                    cRow.Columns.Add("PageName", typeof(System.String));
                    cRow.Columns.Add("ControlID", typeof(System.String));
                    cRow.Columns.Add("Value", typeof(System.String));
                    cRow.Columns.Add("RowID", typeof(int));

                    //remake the file
                    dsXML.Tables.Add(pRow);
                    dsXML.Tables.Add(cRow);
                    // The schema describes both tables, so it is written only after both have been
                    // added to dsXML.
                    dsXML.WriteXmlSchema(Server.MapPath("../IconMenu/XMLEpayRollSchema.xsd"));
                    if (!System.IO.File.Exists(Server.MapPath("../IconMenu/ePayrollXML.xml")))
                        dsXML.WriteXml(Server.MapPath("../IconMenu/ePayrollXML.xml"));
                }

                catch (Exception)
                {
                }
                finally
                {
                    pRow = null;
                    cRow = null;
                    dsXML.Dispose();
                    dsXML = null;
                }

            }

            // Build the DataSet file
            ds.ReadXmlSchema(Server.MapPath("../IconMenu/XMLEpayRollSchema.xsd"));

            // Populate the xml content in the DataSet
            ds.ReadXml(Server.MapPath("../IconMenu/ePayrollXML.xml"));
            
            // Because the schema is read before the data, the loaded columns keep their declared
            // types, so RowID arrives as int rather than text; only EpayRoll_info is bound, and
            // ePayRoll_details is not shown.
            gv_XML.DataSource = ds.Tables["EpayRoll_info"].DefaultView;
            gv_XML.DataBind();

        }

        /// <summary>
        /// Takes the data key of the selected row, cast to string, as the ISBN in an XPath that
        /// limits XmlDataSource2 to that book's userComment nodes, then makes GridView2 visible.
        /// </summary>
        protected void GridView1_SelectedIndexChanged(Object sender, EventArgs e)
        {
            string CommentID = (string)GridView1.DataKeys[GridView1.SelectedIndex].Value;
            XmlDataSource2.XPath = String.Format("/bookstore/book[@ISBN='{0}']/comments/userComment", CommentID);
            GridView2.Visible = true;
        }

        protected void btn_Click(object sender, EventArgs e)
        {
        }
    }
}
