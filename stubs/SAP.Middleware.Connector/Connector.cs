// Stand-in for SAP's .NET Connector (NCo, not served by any registry), written for this project from its callers:
// the destinations, repositories, functions, structures and tables GL's SAP posting uses. No SAP system can be had
// here: GetDestination fails as NCo does for a destination that no configuration names.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SAP.Middleware.Connector
{
    public class RfcBaseException : Exception
    {
        public RfcBaseException(string message) : base(message) { }
    }

    public class RfcInvalidParameterException : RfcBaseException
    {
        public RfcInvalidParameterException(string message) : base(message) { }
    }

    public static class RfcDestinationManager
    {
        public static RfcDestination GetDestination(string name)
        {
            throw new RfcInvalidParameterException("Destination " + name + " does not exist: no SAP system is configured");
        }
    }

    public class RfcDestination
    {
        public RfcRepository Repository { get; internal set; }
    }

    public class RfcRepository
    {
        public IRfcFunction CreateFunction(string name)
        {
            throw new RfcInvalidParameterException("Function " + name + " is not known: no SAP system is configured");
        }

        public void ClearAllMetadata()
        {
        }
    }

    public static class RfcSessionManager
    {
        public static void BeginContext(RfcDestination destination)
        {
        }

        public static void EndContext(RfcDestination destination)
        {
        }
    }

    public class RfcElementMetadata
    {
        public string Name { get; internal set; }
    }

    public class RfcStructureMetadata
    {
        public IRfcStructure CreateStructure()
        {
            throw new RfcInvalidParameterException("No SAP system is configured");
        }
    }

    public class RfcTableMetadata
    {
        public RfcStructureMetadata LineType { get; internal set; }
    }

    public interface IRfcStructure
    {
        void SetValue(string name, object value);
        string GetString(string name);
    }

    public interface IRfcTable : IEnumerable<IRfcStructure>
    {
        RfcTableMetadata Metadata { get; }
        int ElementCount { get; }
        RfcElementMetadata GetElementMetadata(int index);
        void Append(IRfcStructure row);
        void Clear();
    }

    public interface IRfcFunction
    {
        IRfcTable GetTable(string name);
        IRfcStructure GetStructure(string name);
        void SetValue(string name, object value);
        void Invoke(RfcDestination destination);
    }
}
