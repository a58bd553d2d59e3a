// Stand-in for the DevExpress ASP.NET controls (not served by any registry): the grid
// (DevExpress.Web.ASPxGridView), its columns, settings and event-argument types.
//
// <%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
// <dxwgv:ASPxGridView ID="userGrid" runat="server" KeyFieldName="ISIN_ID" ClientInstanceName="grid"
//     AutoGenerateColumns="False" OnRowCommand="userGrid_RowCommand"
//     OnCustomCallback="userGrid_CustomCallback" OnCustomJSProperties="userGrid_CustomJSProperties">
//   <Columns>
//     <dxwgv:GridViewDataTextColumn FieldName="ISINNumber" Caption="ISIN" VisibleIndex="0" />
//     <dxwgv:GridViewCommandColumn Caption="Remove" ButtonText="Remove" VisibleIndex="1" />
//   </Columns>
//   <Settings ShowFilterRow="True" />
//   <ClientSideEvents EndCallback="function(s, e) { alert(s.cpHeight); }" />
// </dxwgv:ASPxGridView>
// A GridViewCommandColumn renders one button per row; a click posts back and raises RowCommand
// with that row's KeyValue (as a string). DataSourceID (e.g. an asp:SqlDataSource) works too: such
// a grid re-selects its rows on every request. Rows are not kept in view state: a page re-binds.
// Client side, window[ClientInstanceName] (or window[ID]) gets PerformCallback(arg), which does a
// full postback raising CustomCallback, and the cpXxx properties of CustomJSProperties;
// ClientSideEvents.EndCallback(s, e) runs after the page that a PerformCallback posted has loaded.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxGridView
{
    public abstract class GridViewColumn
    {
        public string Caption { get; set; }
        public int VisibleIndex { get; set; }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }
    }

    public class GridViewDataTextColumn : GridViewDataColumn { }

    // One "ButtonText" link per row, raising the grid's RowCommand.
    public class GridViewCommandColumn : GridViewColumn
    {
        public string ButtonText { get; set; } = "Remove";
    }

    public class GridViewColumnCollection : Collection<GridViewColumn> { }

    /// <summary>
    /// Only ShowFilterRow exists here, so markup that names any other DevExpress grid setting, such
    /// as ShowGroupPanel, fails to parse.
    /// </summary>
    public class GridViewSettings
    {
        readonly StateBag state;
        internal GridViewSettings(StateBag state) { this.state = state; }
        public bool ShowFilterRow
        {
            get { return (bool?)state["ShowFilterRow"] ?? false; }
            set { state["ShowFilterRow"] = value; }
        }
    }

    /// <summary>
    /// Only EndCallback exists here; DevExpress also has client events such as RowClick, which
    /// markup here cannot set.
    /// </summary>
    public class GridViewClientSideEvents
    {
        public string EndCallback { get; set; }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }
    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public class ASPxGridViewRowCommandEventArgs : EventArgs
    {
        public ASPxGridViewRowCommandEventArgs(int visibleIndex, object keyValue, CommandEventArgs commandArgs)
        {
            VisibleIndex = visibleIndex; KeyValue = keyValue; CommandArgs = commandArgs;
        }
        public int VisibleIndex { get; private set; }
        public object KeyValue { get; private set; }
        public CommandEventArgs CommandArgs { get; private set; }
    }
    public delegate void ASPxGridViewRowCommandEventHandler(object sender, ASPxGridViewRowCommandEventArgs e);

    public class ASPxGridViewClientJSPropertiesEventArgs : EventArgs
    {
        public ASPxGridViewClientJSPropertiesEventArgs() { Properties = new Dictionary<string, object>(); }
        public Dictionary<string, object> Properties { get; private set; }
    }
    public delegate void ASPxGridViewClientJSPropertiesEventHandler(object sender, ASPxGridViewClientJSPropertiesEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : DataBoundControl, IPostBackEventHandler
    {
        DataTable data;
        readonly Dictionary<string, string> filterRow = new Dictionary<string, string>();
        bool callbackDone;
        GridViewSettings settings;
        readonly GridViewColumnCollection columns = new GridViewColumnCollection();
        readonly GridViewClientSideEvents clientSideEvents = new GridViewClientSideEvents();

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public event ASPxGridViewRowCommandEventHandler RowCommand;
        public event ASPxGridViewClientJSPropertiesEventHandler CustomJSProperties;

        public string KeyFieldName { get { return (string)ViewState["KeyFieldName"] ?? ""; } set { ViewState["KeyFieldName"] = value; } }
        public bool AutoGenerateColumns { get { return (bool?)ViewState["AutoGenerateColumns"] ?? true; } set { ViewState["AutoGenerateColumns"] = value; } }
        public string ClientInstanceName { get; set; }

        // A DataView.RowFilter expression applied to the bound rows; setting it (even to "")
        // also clears what was typed in the filter row.
        public string FilterExpression
        {
            get { return (string)ViewState["FilterExpression"] ?? ""; }
            set { ViewState["FilterExpression"] = value; filterRow.Clear(); }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewColumnCollection Columns { get { return columns; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewSettings Settings { get { return settings ?? (settings = new GridViewSettings(ViewState)); } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        string FilterInputName(string field) { return UniqueID + "$f$" + field; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A declarative data source is queried again on every request.
            if (!string.IsNullOrEmpty(DataSourceID)) RequiresDataBinding = true;
            // The filter row's boxes come back with every postback while it is shown.
            if (Page.IsPostBack && Settings.ShowFilterRow)
            {
                string prefix = UniqueID + "$f$";
                foreach (string key in Page.Request.Form.AllKeys)
                    if (key != null && key.StartsWith(prefix, StringComparison.Ordinal) && Page.Request.Form[key] != "")
                        filterRow[key.Substring(prefix.Length)] = Page.Request.Form[key];
            }
        }

        protected override void PerformDataBinding(System.Collections.IEnumerable source)
        {
            base.PerformDataBinding(source);
            data = ToTable(source);
        }

        static DataTable ToTable(System.Collections.IEnumerable source)
        {
            var view = source as DataView;
            if (view != null) return view.ToTable();
            var table = new DataTable();
            if (source == null) return table;
            PropertyDescriptorCollection props = null;
            foreach (object item in source)
            {
                if (props == null)
                {
                    props = TypeDescriptor.GetProperties(item);
                    foreach (PropertyDescriptor p in props)
                        table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
                }
                table.Rows.Add(props.Cast<PropertyDescriptor>().Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            }
            return table;
        }

        // Visible columns in VisibleIndex order; auto-generated ones when no data column is declared.
        // A declarative data source is queried on demand, e.g. for an export before PreRender.
        DataTable BoundData()
        {
            if (data == null && !string.IsNullOrEmpty(DataSourceID)) DataBind();
            return data;
        }

        internal List<GridViewColumn> VisibleColumns()
        {
            BoundData();
            var list = columns.Where(c => c.VisibleIndex >= 0).ToList();
            if (AutoGenerateColumns && data != null && !list.OfType<GridViewDataColumn>().Any())
                list.InsertRange(0, data.Columns.Cast<DataColumn>().Select(c => new GridViewDataTextColumn { FieldName = c.ColumnName }));
            return list.OrderBy(c => c.VisibleIndex).ToList();
        }

        // The bound rows after FilterExpression and the filter row ("contains", any case).
        internal List<DataRow> VisibleRows()
        {
            if (BoundData() == null) return new List<DataRow>();
            // FilterExpression runs as a DataView.RowFilter here, whereas DevExpress reads it in
            // its own criteria language; plain comparisons such as [Name] = 'x' work in both, but
            // criteria functions such as Contains() fail here.
            var view = new DataView(data) { RowFilter = FilterExpression };
            return view.Cast<DataRowView>().Select(r => r.Row).Where(r => filterRow.All(f =>
                !data.Columns.Contains(f.Key) || Text(r[f.Key]).IndexOf(f.Value, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        internal static string Caption(GridViewColumn c)
        {
            var d = c as GridViewDataColumn;
            return c.Caption ?? (d != null ? d.FieldName : "");
        }

        internal static string Text(object value)
        {
            return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        object KeyOf(DataRow row)
        {
            // KeyFieldName is a single column name here; DevExpress also accepts several names
            // separated by semicolons, which here match no column and give a null key.
            return KeyFieldName != "" && row.Table.Columns.Contains(KeyFieldName) ? row[KeyFieldName] : null;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.StartsWith("CB|", StringComparison.Ordinal))
            {
                callbackDone = true;
                if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(eventArgument.Substring(3)));
            }
            else if (eventArgument.StartsWith("RC|", StringComparison.Ordinal))
            {
                // Row buttons were registered for event validation with their row's key.
                Page.ClientScript.ValidateEvent(UniqueID, eventArgument);
                string[] parts = eventArgument.Split(new[] { '|' }, 3);
                if (RowCommand != null)
                    RowCommand(this, new ASPxGridViewRowCommandEventArgs(int.Parse(parts[1], CultureInfo.InvariantCulture), parts[2], new CommandEventArgs("Row", parts[2])));
            }
            // "FR": the filter row posted; its values were read in OnLoad.
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, ""); // makes sure __doPostBack is there
        }

        /// <summary>
        /// Every visible row goes into one table, with no paging and no sorting by header click.
        /// The DevExpress grid, by contrast, pages ten rows at a time by default and sorts when a
        /// header is clicked.
        /// </summary>
        protected override void Render(HtmlTextWriter w)
        {
            var cols = VisibleColumns();
            var rows = VisibleRows();
            w.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            w.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            w.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "3");
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            w.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (var c in cols) { w.RenderBeginTag(HtmlTextWriterTag.Th); w.WriteEncodedText(Caption(c)); w.RenderEndTag(); }
            w.RenderEndTag();
            if (Settings.ShowFilterRow)
            {
                string post = "if(event.keyCode==13){" + Page.ClientScript.GetPostBackEventReference(this, "FR") + ";return false;}";
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (var c in cols)
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    var d = c as GridViewDataColumn;
                    if (d != null)
                    {
                        string v;
                        filterRow.TryGetValue(d.FieldName ?? "", out v);
                        w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                        w.AddAttribute(HtmlTextWriterAttribute.Name, FilterInputName(d.FieldName));
                        w.AddAttribute(HtmlTextWriterAttribute.Value, v ?? "");
                        w.AddAttribute("onkeydown", post);
                        w.RenderBeginTag(HtmlTextWriterTag.Input);
                        w.RenderEndTag();
                    }
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
            for (int i = 0; i < rows.Count; i++)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (var c in cols)
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    var d = c as GridViewDataColumn;
                    if (d != null)
                    {
                        string t = d.FieldName != null && data.Columns.Contains(d.FieldName) ? Text(rows[i][d.FieldName]) : "";
                        if (t == "") w.Write("&nbsp;"); else w.WriteEncodedText(t);
                    }
                    else
                    {
                        string arg = "RC|" + i + "|" + Text(KeyOf(rows[i]));
                        w.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, arg, true));
                        w.RenderBeginTag(HtmlTextWriterTag.A);
                        w.WriteEncodedText(((GridViewCommandColumn)c).ButtonText);
                        w.RenderEndTag();
                    }
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
            if (rows.Count == 0)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Colspan, Math.Max(cols.Count, 1).ToString(CultureInfo.InvariantCulture));
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write("No data to display");
                w.RenderEndTag();
                w.RenderEndTag();
            }
            w.RenderEndTag();
            RenderClientObject(w);
        }

        void RenderClientObject(HtmlTextWriter w)
        {
            var args = new ASPxGridViewClientJSPropertiesEventArgs();
            if (CustomJSProperties != null) CustomJSProperties(this, args);
            var js = new StringBuilder("<script type=\"text/javascript\">(function(){var s=window[");
            js.Append(Js(ClientInstanceName ?? ID)).Append("]={};s.PerformCallback=function(a){__doPostBack(")
              .Append(Js(UniqueID)).Append(",'CB|'+a);};");
            foreach (var p in args.Properties)
            {
                js.Append("s[").Append(Js(p.Key)).Append("]=");
                if (p.Value is bool) js.Append((bool)p.Value ? "true" : "false");
                else if (p.Value is int || p.Value is long || p.Value is double || p.Value is decimal)
                    js.Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                else js.Append(Js(Text(p.Value)));
                js.Append(';');
            }
            if (callbackDone && !string.IsNullOrEmpty(ClientSideEvents.EndCallback))
                js.Append("var f=").Append(ClientSideEvents.EndCallback)
                  .Append(";window.addEventListener('load',function(){f(s,{});});");
            w.Write(js.Append("})();</script>").ToString());
        }

        static string Js(string s) { return HttpUtility.JavaScriptStringEncode(s ?? "", true); }
    }
}
