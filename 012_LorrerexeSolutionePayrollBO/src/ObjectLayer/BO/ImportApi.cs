/*
 * Holds one import exchange: its type, the request and response bodies as text, and when each was
 * received or sent.
 */
using System;

namespace ObjectLayer.BO
{
    public class ImportApi
    {
        public string ImportType { get; set; }
        public string RequestData { get; set; }
        public string ResponseData { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public DateTime ResponseDateTime { get; set; }
    }
}
