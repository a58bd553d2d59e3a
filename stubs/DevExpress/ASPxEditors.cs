// Stand-in for the DevExpress ASP.NET controls (not served by any registry): the editors
// (DevExpress.Web.ASPxEditors) ASPxDateEdit and ASPxComboBox with ListEditItem.
//
// <%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
// <dxe:ASPxDateEdit ID="dtFor" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" />
// <dxe:ASPxComboBox ID="cmbExport" runat="server" ValueType="System.Int32" SelectedIndex="0"
//     AutoPostBack="True" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
//   <Items><dxe:ListEditItem Text="Select" Value="0" /><dxe:ListEditItem Text="PDF" Value="1" /></Items>
// </dxe:ASPxComboBox>
// Both keep their value across postbacks. ClientInstanceName gives a client object with
// GetText() / SetText(text).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors
{
    public enum EditFormat { Date, DateTime, Time, Custom }

    public abstract class ASPxEditBase : WebControl, IPostBackDataHandler
    {
        public string ClientInstanceName { get; set; }

        public abstract bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection);
        public virtual void RaisePostDataChangedEvent() { }

        protected void RenderClientObject(HtmlTextWriter w)
        {
            if (string.IsNullOrEmpty(ClientInstanceName)) return;
            w.Write("<script type=\"text/javascript\">(function(){var e=document.getElementById("
                + HttpUtility.JavaScriptStringEncode(ClientID, true) + ");window[" + HttpUtility.JavaScriptStringEncode(ClientInstanceName, true)
                + "]={GetText:function(){return e.options?(e.selectedIndex<0?'':e.options[e.selectedIndex].text):e.value;},"
                + "SetText:function(t){if(!e.options){e.value=t;return;}for(var i=0;i<e.options.length;i++)if(e.options[i].text==t)e.selectedIndex=i;}};})();</script>");
        }
    }

    /// <summary>
    /// Renders only a plain text box, unlike the DevExpress ASPxDateEdit, which also offers a
    /// drop-down calendar.
    /// </summary>
    public class ASPxDateEdit : ASPxEditBase
    {
        public EditFormat EditFormat { get { return (EditFormat?)ViewState["EditFormat"] ?? EditFormat.Date; } set { ViewState["EditFormat"] = value; } }
        public string EditFormatString { get { return (string)ViewState["EditFormatString"] ?? ""; } set { ViewState["EditFormatString"] = value; } }

        // A DateTime, or null when empty.
        [TypeConverter(typeof(StringConverter))]
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value == null || value is DBNull || value as string == "" ? null : (object)Convert.ToDateTime(value, CultureInfo.CurrentCulture); }
        }

        public DateTime Date { get { return (DateTime?)Value ?? DateTime.MinValue; } set { Value = value; } }

        string Format()
        {
            switch (EditFormat)
            {
                case EditFormat.Custom: return EditFormatString != "" ? EditFormatString : "d";
                case EditFormat.DateTime: return "g";
                case EditFormat.Time: return "t";
                default: return "d";
            }
        }

        public override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string text = (postCollection[postDataKey] ?? "").Trim();
            DateTime d;
            if (text == "") Value = null;
            else if (DateTime.TryParseExact(text, Format(), CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
                     || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                Value = d;
            return false;
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Value == null ? "" : ((DateTime)Value).ToString(Format(), CultureInfo.CurrentCulture));
            w.AddAttribute("placeholder", Format());
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
            RenderClientObject(w);
        }
    }

    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        [TypeConverter(typeof(StringConverter))]
        public object Value { get; set; }
    }

    public class ListEditItemCollection : Collection<ListEditItem>
    {
        public ListEditItem Add(string text, object value) { var i = new ListEditItem(text, value); Add(i); return i; }
    }

    // Lets markup say ValueType="System.Int32".
    public class TypeNameConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext c, Type t) { return t == typeof(string); }
        public override bool CanConvertTo(ITypeDescriptorContext c, Type t) { return t == typeof(InstanceDescriptor) || t == typeof(string); }
        public override object ConvertFrom(ITypeDescriptorContext c, CultureInfo culture, object value) { return Type.GetType((string)value, true, true); }
        public override object ConvertTo(ITypeDescriptorContext c, CultureInfo culture, object value, Type t)
        {
            if (t == typeof(string)) return ((Type)value).FullName;
            return new InstanceDescriptor(typeof(Type).GetMethod("GetType", new[] { typeof(string) }), new object[] { ((Type)value).AssemblyQualifiedName });
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxComboBox : ASPxEditBase
    {
        readonly ListEditItemCollection items = new ListEditItemCollection();
        public event EventHandler SelectedIndexChanged;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }
        [TypeConverter(typeof(TypeNameConverter))]
        public Type ValueType { get; set; } = typeof(string);
        public bool AutoPostBack { get; set; }

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? -1; }
            set { ViewState["SelectedIndex"] = value; }
        }

        public ListEditItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
            set { SelectedIndex = items.IndexOf(value); }
        }

        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { SelectedIndex = items.ToList().FindIndex(i => Equals(Convert.ToString(i.Value, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture))); }
        }

        // Markup values come in as text: turn them into ValueType (e.g. System.Int32).
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (var i in items)
                if (i.Value is string && ValueType != typeof(string))
                    i.Value = Convert.ChangeType(i.Value, ValueType, CultureInfo.InvariantCulture);
        }

        public override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            int index;
            if (!int.TryParse(postCollection[postDataKey], NumberStyles.Integer, CultureInfo.InvariantCulture, out index)
                || index < 0 || index >= items.Count || index == SelectedIndex)
                return false;
            SelectedIndex = index;
            return true;
        }

        public override void RaisePostDataChangedEvent()
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AutoPostBack) w.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, ""));
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Select);
            for (int i = 0; i < items.Count; i++)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString(CultureInfo.InvariantCulture));
                if (i == SelectedIndex) w.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                w.RenderBeginTag(HtmlTextWriterTag.Option);
                w.WriteEncodedText(items[i].Text ?? Convert.ToString(items[i].Value, CultureInfo.InvariantCulture));
                w.RenderEndTag();
            }
            w.RenderEndTag();
            RenderClientObject(w);
        }
    }
}
