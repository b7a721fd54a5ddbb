// Part of the plain Crystal Reports stand-in, written for this project from its callers: the report's
// definitions. With no layout to read, sections, report objects and formula fields come into being when the
// program first names them and keep what it sets on them; the export shows the texts set and leaves out the
// objects suppressed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>A list of named items, each made when first asked for by name.</summary>
    public abstract class NamedItems<T> : IEnumerable<T> where T : class
    {
        private readonly List<T> _items = new List<T>();
        private readonly Func<string, T> _create;
        private readonly Func<T, string> _name;

        internal NamedItems(Func<string, T> create, Func<T, string> name)
        {
            _create = create;
            _name = name;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[string name]
        {
            get
            {
                T item = _items.Find(i => string.Equals(_name(i), name, StringComparison.OrdinalIgnoreCase));
                if (item == null) _items.Add(item = _create(name));
                return item;
            }
        }

        public T this[int index]
        {
            get
            {
                while (_items.Count <= index) _items.Add(_create(string.Empty));
                return _items[index];
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class ReportDefinition
    {
        private readonly Sections _sections = new Sections();
        private readonly ReportObjects _reportObjects = new ReportObjects();

        public Sections Sections
        {
            get { return _sections; }
        }

        /// <summary>The report objects of all sections.</summary>
        public ReportObjects ReportObjects
        {
            get { return _reportObjects; }
        }
    }

    public class Sections : NamedItems<Section>
    {
        internal Sections() : base(name => new Section(name), s => s.Name) { }
    }

    public class Section
    {
        private readonly SectionFormat _sectionFormat = new SectionFormat();
        private readonly ReportObjects _reportObjects = new ReportObjects();

        internal Section(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public SectionFormat SectionFormat
        {
            get { return _sectionFormat; }
        }

        public ReportObjects ReportObjects
        {
            get { return _reportObjects; }
        }
    }

    public class SectionFormat
    {
        public bool EnableSuppress { get; set; }

        public bool EnableNewPageBefore { get; set; }
    }

    public class ReportObjects : NamedItems<ReportObject>
    {
        internal ReportObjects() : base(name => new TextObject(name), o => o.Name) { }
    }

    public class ReportObject
    {
        private readonly ObjectFormat _objectFormat = new ObjectFormat();

        internal ReportObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public ObjectFormat ObjectFormat
        {
            get { return _objectFormat; }
        }
    }

    public class ObjectFormat
    {
        public bool EnableSuppress { get; set; }
    }

    public class TextObject : ReportObject
    {
        internal TextObject(string name) : base(name) { }

        public string Text { get; set; }
    }

    public class DataDefinition
    {
        private readonly FormulaFieldDefinitions _formulaFields = new FormulaFieldDefinitions();
        private readonly ParameterFieldDefinitions _parameterFields;
        private readonly SortFields _sortFields = new SortFields();
        private readonly Groups _groups = new Groups();

        internal DataDefinition(ParameterFields parameters)
        {
            _parameterFields = new ParameterFieldDefinitions(parameters);
        }

        public FormulaFieldDefinitions FormulaFields
        {
            get { return _formulaFields; }
        }

        public ParameterFieldDefinitions ParameterFields
        {
            get { return _parameterFields; }
        }

        public SortFields SortFields
        {
            get { return _sortFields; }
        }

        public Groups Groups
        {
            get { return _groups; }
        }

        /// <summary>The order of a data table's rows: by the group fields, then by the sort fields.</summary>
        internal string SortExpression(DataTable table)
        {
            List<string> keys = new List<string>();
            foreach (Group group in _groups.Items)
                if (group.ConditionField != null && table.Columns.Contains(group.ConditionField.Name))
                    keys.Add("[" + group.ConditionField.Name + "] ASC");
            foreach (SortField sort in _sortFields.Items)
                if (sort.Field != null && table.Columns.Contains(sort.Field.Name))
                    keys.Add("[" + sort.Field.Name + "]" + (sort.SortDirection == SortDirection.DescendingOrder ? " DESC" : " ASC"));
            return string.Join(", ", keys.ToArray());
        }
    }

    /// <summary>The groups of the report, outermost first.</summary>
    public class Groups
    {
        internal readonly List<Group> Items = new List<Group>();

        public int Count
        {
            get { return Items.Count; }
        }

        public Group this[int index]
        {
            get
            {
                while (Items.Count <= index) Items.Add(new Group());
                return Items[index];
            }
        }
    }

    public class Group
    {
        /// <summary>The field whose values the rows are grouped by.</summary>
        public FieldDefinition ConditionField { get; set; }
    }

    public class FormulaFieldDefinitions : NamedItems<FormulaFieldDefinition>
    {
        internal FormulaFieldDefinitions() : base(name => new FormulaFieldDefinition(name), f => f.Name) { }
    }

    public class FormulaFieldDefinition
    {
        internal FormulaFieldDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The formula; a quoted literal shows as its text.</summary>
        public string Text { get; set; }
    }

    /// <summary>The report's parameters, in the order the program gave them.</summary>
    public class ParameterFieldDefinitions
    {
        private readonly ParameterFields _parameters;

        internal ParameterFieldDefinitions(ParameterFields parameters)
        {
            _parameters = parameters;
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public IParameterField this[int index]
        {
            get { return _parameters[index]; }
        }

        public IParameterField this[string name]
        {
            get { return _parameters[name]; }
        }
    }

    /// <summary>The fields the rows are sorted by, in order.</summary>
    public class SortFields
    {
        internal readonly List<SortField> Items = new List<SortField>();

        public int Count
        {
            get { return Items.Count; }
        }

        public SortField this[int index]
        {
            get
            {
                while (Items.Count <= index) Items.Add(new SortField());
                return Items[index];
            }
        }
    }

    public class SortField
    {
        public FieldDefinition Field { get; set; }

        public SortDirection SortDirection { get; set; }
    }

    public class FieldDefinition
    {
        internal FieldDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The report's tables. With no layout to read, a table is known by its name (or position) only, and its
    /// fields by theirs: the data given to SetDataSource, before or after, decides what they hold.
    /// </summary>
    public class Database
    {
        private readonly DataSet _data;

        internal Database(DataSet data)
        {
            _data = data;
        }

        public Tables Tables
        {
            get { return new Tables(_data); }
        }
    }

    public class Tables
    {
        private readonly DataSet _data;

        internal Tables(DataSet data)
        {
            _data = data;
        }

        public int Count
        {
            get { return _data.Tables.Count; }
        }

        public Table this[int index]
        {
            get { return new Table(index < _data.Tables.Count ? _data.Tables[index].TableName : "Table" + (index == 0 ? "" : index.ToString())); }
        }

        public Table this[string name]
        {
            get { return new Table(name); }
        }
    }

    public class Table
    {
        internal Table(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The fields of the table, by name.</summary>
        public DatabaseFieldDefinitions Fields
        {
            get { return new DatabaseFieldDefinitions(); }
        }
    }

    public class DatabaseFieldDefinitions
    {
        internal DatabaseFieldDefinitions()
        {
        }

        public FieldDefinition this[string name]
        {
            get { return new FieldDefinition(name); }
        }
    }

    public class PrintOptions
    {
        public PaperSize PaperSize { get; set; }

        public PaperOrientation PaperOrientation { get; set; }

        public string PrinterName { get; set; }
    }
}
