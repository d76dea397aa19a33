using System.Web.UI;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// A column edited in a text box with a button for picking a value.
    /// </summary>
    public class RefColumn : SmartGridColumn
    {
        public RefColumn()
        {
        }

        public RefColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }

        public override void Render(HtmlTextWriter writer)
        {
            if (HasOwnEditor)
                base.Render(writer);
            else
                writer.Write("<input type=\"text\" /><input type=\"button\" value=\"...\" />");
        }
    }
}
