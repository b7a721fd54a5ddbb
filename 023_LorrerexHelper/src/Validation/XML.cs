/*
 * Validates XML text against a schema file chosen by period and country. The schema path is joined
 * as filePathF/period/country/filePathE. Each validation message goes on its own line of the
 * returned string. The result is empty when the document is valid or when no schema file exists at
 * that path.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using System.IO;

namespace Lorrerex.Helper.Validation
{
    public static class XML
    {

        public static string check(string finalOutput, string period, string country, string filePathF, string filePathE)
        {
            try
            {
                XmlSchemaSet schema = new XmlSchemaSet();
                TextReader tr = new StringReader(finalOutput);
                XDocument doc = XDocument.Load(tr);
                System.Text.StringBuilder errors = new System.Text.StringBuilder();
                string path = filePathF + "/" + period + "/" + country + "/" + filePathE;
                if (System.IO.File.Exists(path))
                {
                    // The empty target namespace makes the schema's own targetNamespace apply.
                    schema.Add("", path);
                    doc.Validate(schema, (sender, args) =>
                    {
                        errors.AppendLine(args.Exception.Message);
                    });
                }
                tr.Close();
                return errors.ToString();
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML or an unreadable schema, is rethrown as a
                // plain Exception carrying only the message.
                throw new Exception(ex.Message);
            }
        }
    }
}
