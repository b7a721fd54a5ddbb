/*
 * Grid column collection that accepts only bound, template and unbound fields and keeps the grid's
 * derived field lists in step with its contents. Adding, inserting and removing clear the grid's
 * Fields collection when a grid is present, although one Add overload can skip this. Unbound
 * fields also add or remove a matching DataField in the grid's UnboundFields by key. Each added
 * field's GridFieldChanged is wired to item_GridFieldChanged, which raises the collection's own
 * GridFieldChanged, so a change in any field surfaces on the collection. SaveSettings and
 * LoadSettings persist the columns through PersistenceManager, matching saved entries to existing
 * fields by their Key property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Framework.Persistence;

namespace Infragistics.Web.UI.GridControls
{
    public class GridFieldCollection : FieldCollection, ISupportPersistence
    {
        public GridFieldCollection()
        {
        }

        public GridFieldCollection(BaseGrid ownerGrid)
            : base(ownerGrid)
        {
            this.ControlMain = ownerGrid;
        }

        #region Properties

        private WebDataGrid Grid
        {
            get
            {
                return base.Grid as WebDataGrid;
            }
        }

        internal IBand _band;
        internal IBand Band {
            get {
                return this._band;
            }
            set {
                this._band = value;
            }
        }

        #endregion //Properties
        #region Methods


        /// <summary>
        /// The typed overloads add through the base, subscribe to the field's change event and
        /// clear the grid's Fields. The parameter type already limits the item, so they skip the
        /// type check.
        /// </summary>
        public int Add(BoundDataField item)
        {
            int retval = base.Add(item);
            item.GridFieldChanged += new EventHandler(item_GridFieldChanged);

            if (this.Grid != null)
                this.Grid.Fields.Clear();
            return retval;
        }

        public int Add(TemplateDataField item)
        {
            int retval = base.Add(item);
            item.GridFieldChanged += new EventHandler(item_GridFieldChanged);
            if (this.Grid != null)
                this.Grid.Fields.Clear();
            return retval;
        }

        /// <summary>
        /// An unbound field also gets a DataField with its key and type in the grid's
        /// UnboundFields, unless one with that key already exists, so adding the same key twice
        /// doesn't duplicate it.
        /// </summary>
        public int Add(UnboundField item)
        {
            int retval = base.Add(item);
            item.GridFieldChanged += new EventHandler(item_GridFieldChanged);
            if (this.Grid != null)
            {
                this.Grid.Fields.Clear();
                if (this.Grid.UnboundFields.Find(item.Key, false) == null)
                    this.Grid.UnboundFields.Add(new DataField(item.Key, item.Type, null, true));
            }
            return retval;
        }

        /// <summary>
        /// Any type other than a bound, template or unbound field is rejected with
        /// NotSupportedException. Accepted items then go through Add(GridField), which clears the
        /// grid's Fields.
        /// </summary>
        public override int Add(ControlDataField item)
        {

            if (!(item is BoundDataField) && !(item is TemplateDataField) && !(item is UnboundField))
            {
                throw new NotSupportedException(string.Format(SR.GetString("WDG_ColAddBadType"), item.GetType().FullName));
            }

            return Add((GridField)item);

        }

        public int Add(GridField item)
        {
            return this.Add(item, true);
        }

        /// <summary>
        /// Checks the type itself, since any GridField can be passed here directly. Passing
        /// clearFields as false leaves the grid's Fields as they are.
        /// </summary>
        public int Add(GridField item, bool clearFields) {
            if (!(item is BoundDataField) && !(item is TemplateDataField) && !(item is UnboundField)) {
                throw new NotSupportedException(string.Format(SR.GetString("WDG_ColAddBadType"), item.GetType().FullName));
            }

            int retval = base.Add(item);
            item.GridFieldChanged += new EventHandler(item_GridFieldChanged);

            if (this.Grid != null) {
                if (clearFields)
                    this.Grid.Fields.Clear();
            }
            // The unbound DataField is registered whether or not Fields were cleared.
            if (item is UnboundField && this.Grid != null && this.Grid.UnboundFields.Find(item.Key, false) == null) {
                this.Grid.UnboundFields.Add(new DataField(item.Key, item.Type, null, true));
            }
            return retval;
        }

        /// <summary>
        /// Sets _trackingJournal to track for this one add and then restores the earlier value.
        /// </summary>
        internal int Add(GridField item, bool clearFields, bool track) {
            var bak = this._trackingJournal;
            this._trackingJournal = track;
            int retval = this.Add(item, clearFields);
            this._trackingJournal = bak;
            return retval;
        }

        /// <summary>
        /// True as soon as one TemplateDataField with an ItemTemplate is found; bound and unbound
        /// fields never count.
        /// </summary>
        public override bool HasItemTemplates
        {
            get
            {
                foreach (GridField field in this)
                {
                    TemplateDataField tf = field as TemplateDataField;
                    if (tf != null && tf.ItemTemplate != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Yields null instead of throwing when the item at that position isn't a GridField.
        /// </summary>
        public GridField this[int index]
        {
            get
            {
                return base[index] as GridField;
            }
        }

        public GridField this[string key]
        {
            get
            {
                return this.FromKey(key) as GridField;
            }
        } 

        /// <summary>
        /// The grid's Fields are cleared only once its view state is loaded, while its
        /// UnboundFields are emptied whenever a grid is present.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            if (this.Grid != null && this.Grid.IsViewStateLoaded)
                this.Grid.Fields.Clear();
            if (this.Grid != null)
                this.Grid.UnboundFields.Clear();
        }

        public override int Insert(int index, ControlDataField item)
        {
            if (!(item is BoundDataField) && !(item is TemplateDataField) && !(item is UnboundField))
            {
                throw new NotSupportedException(string.Format(SR.GetString("WDG_ColAddBadType"), item.GetType().FullName));
            }
            if (item is UnboundField && this.Grid != null)
            {
                // As with Add, an unbound data field is added only when the key is missing.
                if (this.Grid.UnboundFields.Find(item.Key, false) == null)
                    this.Grid.UnboundFields.Add(new DataField(item.Key, item.Type, null, true));
            }

            // As in Add, the field is subscribed to and the grid's Fields are cleared after the
            // base insert.
            int retval = base.Insert(index, item);
            ((GridField)item).GridFieldChanged += new EventHandler(item_GridFieldChanged);

            if (this.Grid != null)
                this.Grid.Fields.Clear();
            return retval;
        }

        /// <summary>
        /// Takes the unbound field's DataField out of the grid's UnboundFields by key before the
        /// base removal, then detaches the change handler. Removing with a new delegate works
        /// because delegates compare by target and method.
        /// </summary>
        public override void Remove(ICollectionObject collectionObject)
        {
            GridField item = collectionObject as GridField;
            if (!(item is BoundDataField) && !(item is TemplateDataField) && !(item is UnboundField))
            {
                throw new NotSupportedException(string.Format(SR.GetString("WDG_ColRemoveBadType"), item.GetType().FullName));
            }

            if (item is UnboundField && this.Grid != null)
            {
                this.Grid.UnboundFields.Remove(this.Grid.UnboundFields[item.Key]);
            }

            base.Remove(collectionObject);
            item.GridFieldChanged -= new EventHandler(item_GridFieldChanged);

            if (this.Grid != null)
                this.Grid.Fields.Clear();

        }

        /// <summary>
        /// The unbound DataField is dropped by key first, while the index still points at the
        /// field; then the base removal runs and Fields are cleared.
        /// </summary>
        public override void RemoveAt(int index)
        {
            if (this[index] is UnboundField && this.Grid != null)
            {
                this.Grid.UnboundFields.Remove(this.Grid.UnboundFields[this[index].Key]);
            }
            base.RemoveAt(index);

            if (this.Grid != null)
                this.Grid.Fields.Clear();
        }

        #endregion //Methods

        #region Events

        #region OnFieldChanged
        /// <summary>
        /// Raises GridFieldChanged only when a handler is registered.
        /// </summary>
        protected internal void OnFieldChanged()
        {
            if (this.gridFieldCollectionEvents[_gridFieldChanged] != null)
            {
                ((EventHandler)this.gridFieldCollectionEvents[_gridFieldChanged]).Invoke(this, EventArgs.Empty);
            }
        }
        #endregion // OnFieldChanged

        private readonly EventHandlerList gridFieldCollectionEvents = new EventHandlerList();
        /// <summary>
        /// Static key object, shared by all instances, under which each instance's handler list
        /// stores the event's handlers.
        /// </summary>
        private static readonly object _gridFieldChanged = new object();
        protected internal event EventHandler GridFieldChanged {
            add {
                gridFieldCollectionEvents.AddHandler(_gridFieldChanged, value);
            }
            remove {
                gridFieldCollectionEvents.RemoveHandler(_gridFieldChanged, value);
            }
        }

        /// <summary>
        /// Forwards one field's change to subscribers of the collection's event, with the
        /// collection as the sender.
        /// </summary>
        protected void item_GridFieldChanged(Object sender, EventArgs e) {
            this.OnFieldChanged();
        }


        #endregion //Events
        #region ISupportPersistence<ControlData> Members
        /// <summary>
        /// Persists the collection under the property name "Columns".
        /// </summary>
        public ControlData SaveSettings() {
            return PersistenceManager.GetInstance().SaveCollectionProperty(this, "Columns");
        }

        /// <summary>
        /// There are two paths, chosen by count. When the saved data has no more entries than the
        /// collection has fields, each entry is applied to the existing field with the same Key.
        /// Entries without a match are skipped, and the collection is always marked dirty. When
        /// there are more saved entries, matches are applied first, and each remaining entry is
        /// created from its type name, loaded and added. For example, saved keys A, B and C against
        /// fields A and B create C.
        /// </summary>
        public void LoadSettings(ControlData data) {

            if (data.ChildControls.Count <= this.Count) {
                foreach (ControlData gridFieldItem in data.ChildControls) {
                    this.LoadExistingGridFieldItemFromControlData(gridFieldItem);
                }
                this.SetDirty();
            } else {
                List<ControlData> deletedConfig = new List<ControlData>(data.ChildControls);
                foreach (ControlData gridFieldItem in data.ChildControls) {
                    GridField newgfield = this.LoadExistingGridFieldItemFromControlData(gridFieldItem);
                    if (newgfield != null) {
                        deletedConfig.Remove(gridFieldItem);
                    }
                }

                foreach (ControlData gridFieldItem in deletedConfig) {
                    string typeName = gridFieldItem.ControlTypeName;
                    object newGfieldItem = null;
                    // Any failure to resolve the type name or to create the instance is swallowed,
                    // and that entry is skipped.
                    try {
                        newGfieldItem = Activator.CreateInstance(Type.GetType(typeName));
                    } catch {
                        //eat errors
                        newGfieldItem = null;
                    }
                    if (newGfieldItem != null) {
                        PersistenceManager.GetInstance().LoadControl(newGfieldItem, gridFieldItem);
                        this.Add((GridField)newGfieldItem);
                    }
                }
                // The collection is marked dirty when any entry was unmatched, even if creating
                // its field failed.
                if (deletedConfig.Count > 0) this.SetDirty();
            }
        }

        /// <summary>
        /// Returns the first property named exactly "Key", compared case-sensitively, or null when
        /// there is none.
        /// </summary>
        private PropertyData GetKeyPropertyData(ControlData data) {

            foreach (PropertyData pd in data.Properties) {
                if (pd.Name.Equals("Key")) {
                    return pd;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the updated field, or null when the entry has no Key or no field has that key;
        /// LoadSettings treats null as unmatched.
        /// </summary>
        private GridField LoadExistingGridFieldItemFromControlData(ControlData cd) {
            PropertyData keyData = this.GetKeyPropertyData(cd);
            if (keyData == null) return null;
            object existingGridField = null;
            existingGridField = this.FromKey((string)keyData.Value);
            if (existingGridField == null) return null;
            PersistenceManager.GetInstance().LoadControl(existingGridField, cd);
            return (GridField)existingGridField;
           
        }
        #endregion
    }
}
