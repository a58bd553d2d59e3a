// Stand-in for the DevExpress ASP.NET controls (not served by any registry): the page control
// (DevExpress.Web.ASPxTabControl) with its TabPage, ContentCollection and ContentControl.
//
// <%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxTabControl" TagPrefix="dxtc" %>
// <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server" ActiveTabIndex="0">
//   <TabPages>
//     <dxtc:TabPage Name="General" Text="General">
//       <ContentCollection><dxtc:ContentControl runat="server">...controls...</dxtc:ContentControl></ContentCollection>
//     </dxtc:TabPage>
//   </TabPages>
// </dxtc:ASPxPageControl>
// Tabs switch on the client (show / hide); the active tab comes back with each postback.
// A disabled tab is greyed out and cannot be selected. The control is a naming container.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxTabControl
{
    public class ContentControl : Control { }

    public class ContentCollection : Collection<ContentControl> { }

    /// <summary>
    /// This tab page has only a name, a caption, an enabled flag and its content. DevExpress tab
    /// pages have more properties, such as Visible, and markup that sets them fails to parse
    /// against this stub.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class TabPage
    {
        readonly ContentCollection content = new ContentCollection();
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Enabled { get; set; } = true;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentCollection ContentCollection { get { return content; } }
    }

    public class TabPageCollection : Collection<TabPage>
    {
        readonly Control owner;
        internal TabPageCollection(Control owner) { this.owner = owner; }
        public TabPage FindByName(string name) { return this.FirstOrDefault(t => t.Name == name); }

        // A tab's content controls join the control tree as the tab is added.
        protected override void InsertItem(int index, TabPage item)
        {
            base.InsertItem(index, item);
            foreach (var c in item.ContentCollection) owner.Controls.Add(c);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxPageControl : WebControl, INamingContainer, IPostBackDataHandler
    {
        readonly TabPageCollection tabPages;
        public ASPxPageControl() { tabPages = new TabPageCollection(this); }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TabPageCollection TabPages { get { return tabPages; } }

        public int ActiveTabIndex { get { return (int?)ViewState["ActiveTabIndex"] ?? 0; } set { ViewState["ActiveTabIndex"] = value; } }

        int posted = -1;

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            int.TryParse(postCollection[postDataKey], NumberStyles.Integer, CultureInfo.InvariantCulture, out posted);
            return false;
        }

        // After Page_Load, which may disable tabs: a disabled tab cannot be chosen.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (posted >= 0 && posted < tabPages.Count && tabPages[posted].Enabled) ActiveTabIndex = posted;
        }

        /// <summary>
        /// No change event comes from a postback here, because LoadPostData always returns false
        /// and this method is empty. The DevExpress page control offers a server-side
        /// ActiveTabChanged event for that.
        /// </summary>
        public void RaisePostDataChangedEvent() { }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(ASPxPageControl), "dxtc",
                "function dxtcSelect(id,n,i){for(var j=0;j<n;j++){document.getElementById(id+'_C'+j).style.display=j==i?'':'none';"
                + "document.getElementById(id+'_T'+j).style.fontWeight=j==i?'bold':'normal';}document.getElementById(id+'_AT').value=i;}", true);
        }

        protected override void Render(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            int n = tabPages.Count, active = ActiveTabIndex;
            w.AddStyleAttribute("border-bottom", "1px solid #888");
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < n; i++)
            {
                var t = tabPages[i];
                w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_T" + i);
                w.AddStyleAttribute("display", "inline-block");
                w.AddStyleAttribute("padding", "3px 10px");
                w.AddStyleAttribute("border", "1px solid #888");
                w.AddStyleAttribute("font-weight", i == active ? "bold" : "normal");
                if (t.Enabled)
                {
                    w.AddStyleAttribute("cursor", "pointer");
                    w.AddAttribute("onclick", "dxtcSelect(" + HttpUtility.JavaScriptStringEncode(ClientID, true) + "," + n + "," + i + ")");
                }
                else
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                    w.AddStyleAttribute("color", "#aaa");
                }
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.WriteEncodedText(t.Text ?? t.Name ?? "");
                w.RenderEndTag();
            }
            w.RenderEndTag();
            for (int i = 0; i < n; i++)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_C" + i);
                if (i != active) w.AddStyleAttribute("display", "none");
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                foreach (var c in tabPages[i].ContentCollection) c.RenderControl(w);
                w.RenderEndTag();
            }
            w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_AT");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, active.ToString(CultureInfo.InvariantCulture));
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
            w.RenderEndTag();
        }
    }
}
