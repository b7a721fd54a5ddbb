using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// Base of the Solution adapters: one table, queried through the conditions GetQuery makes
    /// from a param ("COLUMN = {0}NAME" items joined by JoinQuery), and entities written to it by
    /// their [Field] columns.
    /// </summary>
    public abstract class BaseAdapter
    {
        protected BaseAdapter(DbPointer dbPointer)
        {
            DbPointer = dbPointer;
        }

        public DbPointer DbPointer { get; private set; }

        public DbToken DbConnToken
        {
            get { return DbPointer.DbToken; }
        }

        public abstract string TableName { get; set; }

        /// <summary>
        /// Adds the WHERE items and their values the param asks for.
        /// </summary>
        public virtual void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// <summary>
        /// The WHERE clause of the items: "where a and b"; an item that starts with its own
        /// "and"/"or" is joined as written. No items: "".
        /// </summary>
        public string JoinQuery(List<string> queries)
        {
            string clause = string.Empty;
            foreach (string query in queries)
            {
                string item = query.Trim();
                if (item.Length == 0) continue;
                bool joined = item.StartsWith("and ", StringComparison.OrdinalIgnoreCase) || item.StartsWith("or ", StringComparison.OrdinalIgnoreCase);
                if (clause.Length == 0)
                    clause = joined ? item.Substring(item.IndexOf(' ') + 1) : item;
                else
                    clause += joined ? " " + item : " and " + item;
            }
            return clause.Length == 0 ? string.Empty : "where " + clause;
        }

        public DataTable Open(IParam param)
        {
            List<string> queries = new List<string>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            GetQuery(param, ref queries, ref conditions);
            string sql = string.Format("select * from {0} {1}", TableName, JoinQuery(queries));
            return Open(sql, TableName, conditions);
        }

        public DataTable Open(string sql, string tableName = null, Dictionary<string, object> conditions = null)
        {
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, tableName, conditions);
        }

        public int Insert(BaseEntity entity)
        {
            Dictionary<string, object> values = Values(entity, entity.AssignedFields);
            if (values.Count == 0) return 0;
            string sql = string.Format("insert into {0} ({1}) values ({2})", TableOf(entity),
                string.Join(", ", values.Keys.ToArray()), string.Join(", ", values.Keys.Select(k => "{0}" + k).ToArray()));
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, values);
        }

        public int Update(BaseEntity entity)
        {
            Dictionary<string, object> values = Values(entity, entity.AssignedFields.Where(f => f != entity.KeyName));
            if (values.Count == 0) return 0;
            object key = KeyValue(entity);
            string sql = string.Format("update {0} set {1} where {2} = {{0}}KEY_{2}", TableOf(entity),
                string.Join(", ", values.Keys.Select(k => k + " = {0}" + k).ToArray()), entity.KeyName);
            values.Add("KEY_" + entity.KeyName, key);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, values);
        }

        public int Delete(BaseEntity entity)
        {
            object key = KeyValue(entity);
            string sql = string.Format("delete from {0} where {1} = {{0}}{1}", TableOf(entity), entity.KeyName);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { entity.KeyName, key } });
        }

        private string TableOf(BaseEntity entity)
        {
            return string.IsNullOrEmpty(entity.TableName) ? TableName : entity.TableName;
        }

        private static Dictionary<string, PropertyInfo> Fields(BaseEntity entity)
        {
            Dictionary<string, PropertyInfo> fields = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldAttribute field = (FieldAttribute)Attribute.GetCustomAttribute(property, typeof(FieldAttribute));
                if (field != null && !fields.ContainsKey(field.Name)) fields.Add(field.Name, property);
            }
            return fields;
        }

        private static Dictionary<string, object> Values(BaseEntity entity, IEnumerable<string> columns)
        {
            Dictionary<string, PropertyInfo> fields = Fields(entity);
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (string column in columns)
            {
                PropertyInfo property;
                if (fields.TryGetValue(column, out property)) values[column] = property.GetValue(entity, null);
            }
            return values;
        }

        /// <summary>
        /// The value of the entity's key column; an entity without a property for it can't be
        /// updated or deleted by key.
        /// </summary>
        private static object KeyValue(BaseEntity entity)
        {
            PropertyInfo property;
            if (string.IsNullOrEmpty(entity.KeyName) || !Fields(entity).TryGetValue(entity.KeyName, out property))
                throw new InvalidOperationException("The entity " + entity.GetType().Name + " has no key field " + entity.KeyName + ".");
            return property.GetValue(entity, null);
        }
    }
}
