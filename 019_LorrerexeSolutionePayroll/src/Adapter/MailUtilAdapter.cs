/*
 * Sends one mail through MailUtil using public fields the caller fills, then writes the result and
 * MailUtil's message to the mail log through PayrollMailLogAdapter on dbConn. A path in Attachment
 * is first loaded into a byte-and-name list for the File field. MapAttachmentsToTuple builds the
 * same kind of list from System.Net.Mail attachments.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Net.Mail;
using System.IO;
using Lorrerex.Misc.Utils;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class MailUtilAdapter
    {
        public MailUtilItem mailUtilItem;
        public string responseMessage;
        public PayrollMailLogAdapter payrollMailLogAdapter;
        public DbConnect dbConn;

        /// <summary>
        /// mailUtilItem, payrollMailLogAdapter and dbConn must be set before calling. The log entry
        /// is written for both success and failure.
        /// </summary>
        public bool SendEmailViaMailUtil()
        {
            if (!string.IsNullOrEmpty(mailUtilItem.Attachment) && mailUtilItem.Attachment != "")
            {
                // A missing file throws before anything is sent or logged.
                mailUtilItem.File = ProcessFileNameAttachmentToTuple(mailUtilItem.Attachment);
            }

            MailUtil mail = new MailUtil { Param = mailUtilItem };
            bool hasMailBeenSend = mail.Send(mailUtilItem);
            responseMessage = mail.Message;

            if (hasMailBeenSend)
            {
                payrollMailLogAdapter.status = "Success";
            } else
            {
                payrollMailLogAdapter.status = "Fail";
            }

            payrollMailLogAdapter.LogMailUtilTransaction(dbConn, responseMessage, mailUtilItem, "");

            return hasMailBeenSend;
        }

        public List<Tuple<byte[], string>> MapAttachmentsToTuple(Attachment[] attachments)
        {
            List<Tuple<byte[], string>> fileAttachments = new List<Tuple<byte[], string>>();

            foreach (Attachment attachment in attachments)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // CopyTo reads from the stream's current position, so a stream that has
                    // already been read yields only its remaining bytes.
                    attachment.ContentStream.CopyTo(ms);
                    byte[] fileData = ms.ToArray();
                    string fileName = attachment.Name;

                    fileAttachments.Add(new Tuple<byte[], string>(fileData, fileName));
                }
            }

            return fileAttachments;
        }

        public List<Tuple<byte[], string>> ProcessFileNameAttachmentToTuple(string filePath)
        {
            List<Tuple<byte[], string>> fileAttachments = new List<Tuple<byte[], string>>();

            if (File.Exists(filePath))
            {
                // The whole file is read into memory, and only its file name, without the folder,
                // goes with the bytes.
                byte[] fileData = File.ReadAllBytes(filePath);


                string fileName = System.IO.Path.GetFileName(filePath);

                var tupleResult = new Tuple<byte[], string>(fileData, fileName);
                fileAttachments.Add(tupleResult);

            } 
            else
            {
                throw new FileNotFoundException("The attachment found not found.");
            }

            return fileAttachments;
        }


        public class MailUtilItem : MailUtil.Item
        {
            public bool ExportFile;
            public string FileType;
        }
    }

}
