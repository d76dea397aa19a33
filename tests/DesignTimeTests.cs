/*
 * Drives the column editor form through reflection, reading its private ListView, PropertyGrid and
 * button fields by name, and checks that its edits reach the grid on Apply but not on Cancel. Each
 * step calls Application.DoEvents so the form handles the queued events before the next step or
 * assertion.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ObneLin.UI.WebControls;
using Xunit;

namespace SmartGrid.Tests
{
    /// <summary>
    /// The column editor dialog under Mono's Windows Forms (DISPLAY is an Xvfb screen).
    /// </summary>
    public class DesignTimeTests
    {
        /// <summary>
        /// PerformClick raises the click as a user would; the name must match the form's private
        /// field.
        /// </summary>
        static void Click(Form form, string button)
        {
            ((Button)form.GetType().GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
            Application.DoEvents();
        }

        static void Select(ListView list, int index)
        {
            // Clearing first leaves this item as the only selection.
            list.SelectedItems.Clear();
            list.Items[index].Focused = true;
            list.Items[index].Selected = true;
            Application.DoEvents();
        }

        [Fact]
        public void ColumnEditorDialogWritesAddRemoveAndReorderBackOnApply()
        {
            ObneLin.UI.WebControls.SmartGrid grid = new ObneLin.UI.WebControls.SmartGrid();
            grid.Columns.Add(new TextBoxColumn("a", "A"));
            grid.Columns.Add(new TextBoxColumn("b", "B"));
            Type formType = typeof(SmartGridColumn).Assembly.GetType("ObneLin.UI.WebControls.SmartGridColumnCollectionEditorForm");
            using (Form form = (Form)Activator.CreateInstance(formType, true))
            {
                formType.GetProperty("Columns").SetValue(form, grid.Columns);
                form.Show();
                Application.DoEvents();
                ListView list = (ListView)formType.GetField("ListView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal("A", list.Items[0].SubItems[1].Text);

                // From [a, b]: Add appends a new column, Remove drops a at index 0, and Move Up
                // lifts the new column above b, giving [Column2, b].
                Click(form, "btnAdd");
                Select(list, 0);
                Click(form, "btnRemove");
                Select(list, 1);
                Click(form, "btnMoveUp");
                // Before Apply the grid still holds its old columns.
                Assert.Equal("a", grid.Columns[0].ColumnName);
                Click(form, "btnApply");
            }
            Assert.Equal(2, grid.Columns.Count);
            Assert.Equal("Column2", grid.Columns[0].ColumnName);
            Assert.Equal("b", grid.Columns[1].ColumnName);

            // Cancel drops an edit made in the property grid; a selection left with no focused item is shown.
            using (Form form = (Form)Activator.CreateInstance(formType, true))
            {
                formType.GetProperty("Columns").SetValue(form, grid.Columns);
                form.Show();
                Application.DoEvents();
                PropertyGrid properties = (PropertyGrid)formType.GetField("PropertyGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                ((SmartGridColumn)properties.SelectedObject).HeaderText = "Changed";
                ListView list = (ListView)formType.GetField("ListView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                list.Items[1].Selected = true;
                // Leaves item 1 selected with no focused item; the property grid must still show
                // item 1's column.
                list.FocusedItem.Focused = false;
                list.Items[0].Selected = false;
                Application.DoEvents();
                Assert.Same(list.Items[1].Tag, properties.SelectedObject);
                Click(form, "btnCancel");
            }
            // Still the header the new column got on Apply, not "Changed".
            Assert.Equal("Column2", grid.Columns[0].HeaderText);
        }
    }
}
