// Part of the Infragistics WebUI replacement, written for this project from its callers: a drop-down whose
// rows of cells are filled in code; it renders an HTML select of the rows (first cell's text shown, its value
// posted), keeps its rows and the selected row over postbacks.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebCombo
{
    public class WebCombo : WebControl, IPostBackDataHandler
    {
        private readonly RowList _rows = new RowList();

        public event EventHandler SelectedRowChanged;

        public WebCombo() : base(HtmlTextWriterTag.Select)
        {
        }

        public RowList Rows
        {
            get { return _rows; }
        }

        /// <summary>The selected row (the first, as the browser shows it, until another is chosen).</summary>
        public int SelectedIndex
        {
            get { return (int)(ViewState["SelectedIndex"] ?? (_rows.Count > 0 ? 0 : -1)); }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override object SaveViewState()
        {
            List<object> rows = new List<object>();
            foreach (Row row in _rows)
            {
                List<Pair> cells = new List<Pair>();
                foreach (Cell cell in row.Cells) cells.Add(new Pair(cell.Text, cell.Value));
                rows.Add(cells.ToArray());
            }
            return new Pair(base.SaveViewState(), rows.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            _rows.Clear();
            foreach (Pair[] cells in (object[])state.Second)
            {
                Row row = _rows.Add();
                foreach (Pair cell in cells)
                {
                    Cell added = row.Cells.Add();
                    added.Text = (string)cell.First;
                    added.Value = cell.Second;
                }
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                Cell cell = _rows[i].Cells.Count > 0 ? _rows[i].Cells[0] : null;
                writer.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString());
                if (i == SelectedIndex) writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(cell == null ? string.Empty : cell.Text ?? Convert.ToString(cell.Value));
                writer.RenderEndTag();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Enabled) Page.RegisterRequiresPostBack(this);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int index;
            if (!int.TryParse(postCollection[postDataKey], out index) || index == SelectedIndex) return false;
            SelectedIndex = index;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (SelectedRowChanged != null) SelectedRowChanged(this, EventArgs.Empty);
        }

        /// <summary>The rows of a combo, in order.</summary>
        public class RowList : List<Row>
        {
            public new Row Add()
            {
                Row row = new Row();
                base.Add(row);
                return row;
            }
        }

        /// <summary>The cells of a row, in order.</summary>
        public class CellList : List<Cell>
        {
            public new Cell Add()
            {
                Cell cell = new Cell();
                base.Add(cell);
                return cell;
            }
        }

        public class Row
        {
            private readonly CellList _cells = new CellList();

            public CellList Cells
            {
                get { return _cells; }
            }
        }

        public class Cell
        {
            public string Text { get; set; }

            public object Value { get; set; }
        }
    }
}
