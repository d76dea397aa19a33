/*
 * Renders a drop-down column's cell editor: the control or HtmlEditor markup the page set on the
 * column when there is one, else an empty select element with no options.
 */
using System.Web.UI;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// A column edited in a drop-down list.
    /// </summary>
    public class DropDownListColumn : SmartGridColumn
    {
        public DropDownListColumn()
        {
        }

        public DropDownListColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }

        public override void Render(HtmlTextWriter writer)
        {
            if (HasOwnEditor)
                base.Render(writer);
            else
                writer.Write("<select></select>");
        }
    }
}
