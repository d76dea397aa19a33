/*
 * Renders a text-box column's cell editor, deferring to the page's own editor when one is set.
 */
using System.Web.UI;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// A column edited in a text box.
    /// </summary>
    public class TextBoxColumn : SmartGridColumn
    {
        public TextBoxColumn()
        {
        }

        public TextBoxColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }

        public override void Render(HtmlTextWriter writer)
        {
            // MaxLength -1 means no limit and writes no attribute; MaxLength 20 writes
            // maxlength="20".
            if (HasOwnEditor)
                base.Render(writer);
            else
                writer.Write("<input type=\"text\"" + (MaxLength != -1 ? " maxlength=\"" + MaxLength + "\"" : string.Empty) + " />");
        }
    }
}
