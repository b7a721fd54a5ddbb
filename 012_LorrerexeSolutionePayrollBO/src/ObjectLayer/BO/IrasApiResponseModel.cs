/*
 * Models an IRAS API response as settable properties: a nullable return code, an acknowledgement
 * code under data, and a message, warnings and field-level details under info. Each warning and
 * field entry carries a section, field, message and record id, so a problem can be traced to one
 * record.
 */
using System.Collections.Generic;


namespace ObjectLayer.BO
{
    public class IrasApiResponseModel
    {
        public int? ReturnCode { get; set; }
        public string sReturnCode
        {
            get
            {
            // Only codes 10 and 20 give "Pass". Any other value gives "Fail", including null when
            // no code was set. The result is recomputed from ReturnCode on each read.
            return (ReturnCode == 10 || ReturnCode == 20) ? "Pass" : "Fail";
            }
        }
       
        public Data data { get; set; }
        public Info info { get; set; }

        public class Data
        {
            public string acknowledgementCode { get; set; }
        }

        public class FieldInfo
        {
            public string Section { get; set; }

            public string Field { get; set; }
            public string Message { get; set; }

            public string RecordId { get; set; }
        }

        public class Info
        {
            public string MessageCode { get; set; }
            public string Message { get; set; }

            public List<Warning> Warnings { get; set; }

            public List<FieldInfo> FieldInfoList { get; set; }

        }

        public class Warning
        {
            public string Section { get; set; }

            public string Field { get; set; }
            public string Message { get; set; }

            public string RecordId { get; set; }
        }

    }


}
