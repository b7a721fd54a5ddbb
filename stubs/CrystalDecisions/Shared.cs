// Part of the plain Crystal Reports stand-in, written for this project from its callers: the shared types
// (export formats, print and sort settings, parameter fields, the cache interface of typed reports).
using System;
using System.Collections;
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat,
        Excel,
        PortableDocFormat,
    }

    /// <summary>Paper sizes, numbered as the printer's paper kinds.</summary>
    public enum PaperSize
    {
        DefaultPaperSize = 0,
    }

    public enum PaperOrientation
    {
        DefaultPaperOrientation = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public enum SortDirection
    {
        AscendingOrder = 0,
        DescendingOrder = 1,
    }

    /// <summary>Export settings of a report (the typed reports name the type only).</summary>
    public class ExportOptions
    {
    }

    /// <summary>The request a cached report is made for.</summary>
    public class RequestContext
    {
    }

    /// <summary>A report parameter.</summary>
    public interface IParameterField
    {
        string Name { get; }
    }

    /// <summary>A parameter of a report: its name and the values given to it.</summary>
    public class ParameterField : IParameterField
    {
        private readonly List<object> _currentValues = new List<object>();

        public ParameterField(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string ParameterFieldName
        {
            get { return Name; }
        }

        public bool HasCurrentValue
        {
            get { return _currentValues.Count > 0; }
        }

        /// <summary>The values given, in order.</summary>
        public List<object> CurrentValues
        {
            get { return _currentValues; }
        }
    }

    /// <summary>The parameters of a report, in the order they were given.</summary>
    public class ParameterFields : IEnumerable<ParameterField>
    {
        private readonly List<ParameterField> _items = new List<ParameterField>();

        public int Count
        {
            get { return _items.Count; }
        }

        public ParameterField this[int index]
        {
            get { return _items[index]; }
        }

        public ParameterField this[string name]
        {
            get { return _items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>The parameter of that name, added when it is new.</summary>
        internal ParameterField Get(string name)
        {
            ParameterField field = this[name];
            if (field == null) _items.Add(field = new ParameterField(name));
            return field;
        }

        public IEnumerator<ParameterField> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}

namespace CrystalDecisions.ReportSource
{
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    /// <summary>What a typed report's cache component offers a viewer.</summary>
    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(2);
    }
}
