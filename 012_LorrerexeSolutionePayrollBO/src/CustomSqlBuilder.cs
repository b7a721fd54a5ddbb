/*
 * Extends the generic SQL builder with chainable methods that fill its column, value, filter and
 * parameter state, wrapping every column name in square brackets. Update and Insert read each
 * named column's value from the model item into sqlParameters, Where turns query items into
 * equality or IN clauses, and Delete reuses Where.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class CustomSqlBuilder<TModel> : SQLBuilder<TModel>
    {
        /// <summary>
        /// Only rewrites PassInColumns: for ["Name", "Age"] it stores "[Name]" and "[Age]" and
        /// leaves SqlType, parameters and filters as they were.
        /// </summary>
        public CustomSqlBuilder<TModel> Select(string[] columns)
        {
            var _columns = columns;

            var newColumns = new List<string>();
            foreach (var column in _columns)
            {
                newColumns.Add("[" + column + "]");
            }

            PassInColumns = newColumns.ToArray();

            return this;
        }

        public CustomSqlBuilder<TModel> Update(List<string> columns, TModel item)
        {
            SqlType = 2;
            DataItem = item;

            var _columns = columns;

            foreach (var column in _columns)
                sqlParameters.Add(column, ObjectModelCollectionHelper.GetFieldValue<TModel>(item.GetType(), column, item));

            var newColumns = new List<string>();
            foreach (var column in _columns)
            {
                newColumns.Add("[" + column + "]=@" + column);
            }

            PassInColumns = newColumns.ToArray();

            return this;
        }

        public CustomSqlBuilder<TModel> Insert(List<string> columns, TModel item)
        {
            var newInserts = new List<string>();

            SqlType = 3;
            DataItem = item;

            var _columns = columns;

            foreach (var column in _columns)
                sqlParameters.Add(column, ObjectModelCollectionHelper.GetFieldValue<TModel>(item.GetType(), column, item));

            var newColumns = new List<string>();
            foreach (var column in _columns)
            {
                newColumns.Add("[" + column + "]");
                newInserts.Add("@" + column);
            }

            PassInColumns = newColumns.ToArray();
            InsertValues = newInserts.ToArray();

            return this;
        }

        public CustomSqlBuilder<TModel> Where(params QI[] queryItems)
        {
            var newQuery = new List<string>();
            foreach (var item in queryItems)
            {
                string Qry = item.Item;

                // A null Value keeps the item text as a raw clause, and so does an empty array,
                // since names stays empty and neither branch below rewrites Qry. A non-null Value
                // that is not an object[] throws on the cast.
                if (item.Value != null)
                {
                    var names = new List<string>();
                    for (int i = 0; i < (((object[])item.Value)).Length; i++)
                    {
                        // Each value is added as a string through ToString(). A null element
                        // throws. The first value takes the plain name, later ones a numbered one.
                        string name = i == 0 ? item.Item : item.Item + i;
                        sqlParameters.Add(name, (((object[])item.Value))[i].ToString());
                        names.Add("@" + name);
                    }

                    // With one element, "ID" becomes "[ID]=@ID"; with two, "[ID] IN (@ID, @ID1)".
                    if (names.Count == 1)
                        Qry = "[" + item.Item + "]=" + names[0];
                    else if (names.Count > 1)
                        Qry = "[" + item.Item + "] IN (" + string.Join(", ", names) + ")";
                }

                if (!string.IsNullOrEmpty(Qry))
                    newQuery.Add(Qry);
            }

            // Query is replaced on each call, so a second Where drops the earlier clauses, while
            // nothing here removes parameters the earlier call added.
            Query = newQuery.ToArray();

            return this;
        }

        public CustomSqlBuilder<TModel> Delete(params QI[] queryItems)
        {
            // Sets SqlType before calling Where so the type code and the filter clauses end up on
            // the same builder instance.
            SqlType = 4;
            this.Where(queryItems);

            return this;
        }
    }
}
