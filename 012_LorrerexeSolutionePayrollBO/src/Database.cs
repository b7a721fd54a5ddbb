/*
 * Holds a named database, its description and a collection of DatabaseGroup items. Each of the
 * three constructors creates a new empty List, so DatabaseGroups starts non-null.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
  public class Database
  {
    private string _name = string.Empty;
    private string _description = string.Empty;
    /// <summary>
    /// Starts null, but every constructor replaces it with an empty list; the setter still accepts
    /// null.
    /// </summary>
    private ICollection<DatabaseGroup> _databaseGroup = null;
    public string Name {
      get { return _name; }
      set { _name = value; }
    }
    public string Description {
      get { return _description; }
      set { _description = value; }
    }
    public virtual ICollection<DatabaseGroup> DatabaseGroups {
      get { return _databaseGroup; }
      set { _databaseGroup = value; }
    }
    public Database() {
      DatabaseGroups = new List<DatabaseGroup>();
    }
    public Database(string name) {
      Name = name;
      DatabaseGroups = new List<DatabaseGroup>();
    }
    public Database(string name, string description) {
      Name = name;
      Description = description;
      DatabaseGroups = new List<DatabaseGroup>();
    }
  }
}
