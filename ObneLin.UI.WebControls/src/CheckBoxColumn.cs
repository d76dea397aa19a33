using System.Web.UI;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// A column shown as a check box in every body cell: checked for "true", disabled when
    /// Disabled, not changeable when ReadOnly.
    /// </summary>
    public class CheckBoxColumn : SmartGridColumn
    {
        public CheckBoxColumn()
        {
            EditMode = EditMode.Embedding;
        }

        public CheckBoxColumn(string columnName, string headerText) : base(columnName, headerText)
        {
            EditMode = EditMode.Embedding;
        }

        public override void Render(HtmlTextWriter writer)
        {
            if (HasOwnEditor)
            {
                base.Render(writer);
                return;
            }
            writer.Write("<input type=\"checkbox\""
                + (Value == "true" ? " checked" : string.Empty)
                + (Disabled ? " disabled" : string.Empty)
                + (ReadOnly ? " onclick=\"return false;\"" : string.Empty) + " />");
        }
    }
}
