/*
 * Grid row record that stores its CSS class and height in state and keeps a per-row Tag in the
 * owning GridRecordCollection. GenerateAttributes adds the position, index, combined class, height
 * style and serialized tag on top of the base attributes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Infragistics.Web.UI.GridControls.Collections;

namespace Infragistics.Web.UI.GridControls {
    public class GridRecord : ControlDataRecord {

        #region Constants

        /// <summary>
        /// State keys used with GetValue and SetValue.
        /// </summary>
        private const string CssClassProp = "GR0";
        private const string HeightProp = "GR1";
        private const string TagProp = "GR2";

        #endregion //Constants

        public GridRecord() {
        }

        /// <summary>
        /// The item collection starts view-state tracking as soon as it is created.
        /// </summary>
        protected override ControlDataItemCollection CreateControlDataItemCollection() {
            GridRecordItemCollection items = new GridRecordItemCollection(this);
            ((IStateManager)items).TrackViewState();
            return items;
        }

        public GridRecordItemCollection Items {
            get {
                return base.Items as GridRecordItemCollection;
            }
        }

        [DefaultValue("")]
        public string CssClass {
            get {
                return GetValue(CssClassProp, string.Empty);
            }
            // Each setter stores the value first and then calls NotifyPropertyChange.
            set {
                SetValue(CssClassProp, value);
                this.NotifyPropertyChange();
            }
        }

        [DefaultValue(typeof(Unit), "Empty")]
        public Unit Height {
            get {
                return GetValue(HeightProp, Unit.Empty);
            }
            set {
                SetValue(HeightProp, value);
                NotifyPropertyChange();
            }
        }

        /// <summary>
        /// Kept in the owner collection's Tags, keyed by the record's IDPair.KeyString, so the
        /// record must belong to a GridRecordCollection.
        /// </summary>
        public object Tag {
            get {
                return ((GridRecordCollection)Owner).Tags[IDPair.KeyString];
            }
            set {
                ((GridRecordCollection)Owner).Tags[IDPair.KeyString] = value;
            }
        }

        protected override void GenerateAttributes(Hashtable attributes) {
            base.GenerateAttributes(attributes);

            WebDataGrid grid = ControlMain as WebDataGrid;
            // adr is the render position; idx adds the behaviors' record offset, so adr 2 with an
            // offset of 10 gives idx 12.
            int adr = RenderIndex;
            attributes["adr"] = adr.ToString();
            int idx = adr;
            idx += grid.BehaviorsInternal.GetRecordOffsetIndex(grid.BehaviorsInternal);
            attributes["idx"] = idx.ToString();

            StringBuilder sb = new StringBuilder();
            
            if(attributes.ContainsKey("class"))
                sb.Append(attributes["class"]);
            // Odd render positions get the alternate record class. The base class, the alternate
            // class and CssClass are joined by single spaces, and the attribute is set only when
            // something was collected.
            if (adr % 2 == 1) {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(grid.RunBot.StyleBot.GetStyleClassString((int)WebDataGridRoles.AlternateRecordCell, grid.AltItemCssClass));
            }
            if (CssClass.Length > 0) {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(CssClass);
            }

            if (sb.Length > 0)
                attributes["class"] = sb.ToString();

            StringBuilder sb1 = new StringBuilder();
            // Produces a style such as "height:20px;" only when Height is set.
            if (!this.Height.IsEmpty) {
                sb1.Append("height:");
                sb1.Append(this.Height.ToString());
                sb1.Append(";");
            }
            if (sb1.Length > 0) {
                attributes["style"] = sb1.ToString();
            }

            // A non-null Tag is serialized to JSON, and its colons are replaced with ColonSubs.
            if (this.Tag != null) {
                attributes["tag"] = BaseGrid.JavaScriptSerializer.Serialize(this.Tag)
                    .Replace(":", ColonSubs);
            }
        }

    }
}
