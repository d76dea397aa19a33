/*
 * Runs the modal dialog in which a SmartGrid column collection is edited at design time. On Load
 * the columns are listed as ListView items, each carrying in Tag the object returned by the
 * column's Copy(), and the PropertyGrid edits whichever item is focused or selected. Add, Remove
 * and the move buttons change only the list and then renumber it. The Columns collection itself is
 * rewritten only by Apply or OK, which rebuild it from the list in display order and notify the
 * host. Columns must be set before ShowDialog because Load lists it.
 */
namespace ObneLin.UI.WebControls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Web.UI.Design;
	using System.Windows.Forms;

	internal class SmartGridColumnCollectionEditorForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ListView ListView;
		private System.Windows.Forms.PropertyGrid PropertyGrid;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Label lblMemb;
		private System.Windows.Forms.Label lblProp;
		private System.Windows.Forms.ImageList columnsImgList;
		private System.Windows.Forms.ContextMenu mnuAddDown;
		private System.Windows.Forms.Button btnAddDown;
		private System.ComponentModel.IContainer components;

		private System.ComponentModel.ITypeDescriptorContext context;
		private System.Web.UI.Design.ControlDesigner designer;
		/// <summary>
		/// Null means the built-in list of five column types returned by NewItemTypes.
		/// </summary>
		private System.Type[] newItemTypes = null;

		private SmartGridColumnCollection columns;
		/// <summary>
		/// The localized properties caption, kept so each selection can prefix the column's header
		/// text to it without piling up earlier prefixes.
		/// </summary>
		private string propText = string.Empty;

		public SmartGridColumnCollectionEditorForm()
		{
			InitializeComponent();
			// Localize the captions.
			this.btnApply.Text = SR.GetString("LE_Apply") + "(&A)";
			this.btnCancel.Text = SR.GetString("LE_Cancel") + "(&C)";
			this.btnOK.Text = SR.GetString("LE_Ok") + "(&O)";
			this.btnAdd.Text = SR.GetString("LE_Add") + "(&d)";
			this.btnRemove.Text = SR.GetString("LE_Remove") + "(&R)";
			this.lblMemb.Text = SR.GetString("LE_Memb") + "(&M):";
			this.lblProp.Text = SR.GetString("LE_Prop") + "(&P):";
			this.Text = SR.GetString("LE_Caption");
			// Read while newItemTypes is still null, so the menu holds the five default types and
			// is not rebuilt if NewItemTypes is set later; Add still reads the current list.
			Type[] newItemTypes = this.NewItemTypes;
			if (newItemTypes.Length > 1)
			{
				EventHandler handler = new EventHandler(AddDownMenu_click);
				this.btnAddDown.Visible = true;
				this.mnuAddDown = new ContextMenu();
				for (int i = 0; i < newItemTypes.Length; i++)
				{
					this.mnuAddDown.MenuItems.Add(new TypeMenuItem(newItemTypes[i], handler));
				}
			}
		}

		public Type[] NewItemTypes
		{
			get
			{
				if (this.newItemTypes == null)
				{
					return new Type[] { typeof(SmartGridColumn), typeof(TextBoxColumn), typeof(CheckBoxColumn),typeof(RefColumn),typeof(DropDownListColumn)};
				}
				return this.newItemTypes;

			}
			set
			{
				this.newItemTypes = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SmartGridColumnCollectionEditorForm));
			this.ListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnsImgList = new System.Windows.Forms.ImageList(this.components);
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.PropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.lblMemb = new System.Windows.Forms.Label();
			this.lblProp = new System.Windows.Forms.Label();
			this.btnAddDown = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ListView
			// 
			this.ListView.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left));
			this.ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader2});
			this.ListView.FullRowSelect = true;
			this.ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ListView.HideSelection = false;
			this.ListView.Location = new System.Drawing.Point(10, 26);
			this.ListView.Name = "ListView";
			this.ListView.Size = new System.Drawing.Size(230, 301);
			this.ListView.SmallImageList = this.columnsImgList;
			this.ListView.TabIndex = 1;
			this.ListView.View = System.Windows.Forms.View.Details;
			this.ListView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "";
			this.columnHeader1.Width = 40;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "";
			this.columnHeader2.Width = 145;
			// 
			// columnsImgList
			// 
			this.columnsImgList.ImageSize = new System.Drawing.Size(16, 16);
			this.columnsImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("columnsImgList.ImageStream")));
			this.columnsImgList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnApply.Enabled = false;
			this.btnApply.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnApply.Location = new System.Drawing.Point(547, 414);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(87, 25);
			this.btnApply.TabIndex = 12;
			this.btnApply.Click += new System.EventHandler(this.Apply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(451, 414);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(87, 25);
			this.btnCancel.TabIndex = 11;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(10, 396);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(624, 4);
			this.label1.TabIndex = 9;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(346, 414);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 25);
			this.btnOK.TabIndex = 10;
			this.btnOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// PropertyGrid
			// 
			this.PropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				|System.Windows.Forms.AnchorStyles.Right);
			this.PropertyGrid.CommandsVisibleIfAvailable = true;
			this.PropertyGrid.LargeButtons = false;
			this.PropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.PropertyGrid.Location = new System.Drawing.Point(298, 26);
			this.PropertyGrid.Name = "PropertyGrid";
			this.PropertyGrid.Size = new System.Drawing.Size(336, 362);
			this.PropertyGrid.TabIndex = 3;
			this.PropertyGrid.Text = "propertyGrid1";
			this.PropertyGrid.ToolbarVisible = false;
			this.PropertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.PropertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.PropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnAdd.Location = new System.Drawing.Point(19, 362);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(90, 26);
			this.btnAdd.TabIndex = 7;
			this.btnAdd.Click += new System.EventHandler(this.Add_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnRemove.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnRemove.Location = new System.Drawing.Point(144, 362);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(90, 26);
			this.btnRemove.TabIndex = 8;
			this.btnRemove.Click += new System.EventHandler(this.Remove_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Enabled = false;
			this.btnMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveUp.Image")));
			this.btnMoveUp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnMoveUp.Location = new System.Drawing.Point(250, 26);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(28, 26);
			this.btnMoveUp.TabIndex = 4;
			this.btnMoveUp.Click += new System.EventHandler(this.MoveUpButton_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Enabled = false;
			this.btnMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveDown.Image")));
			this.btnMoveDown.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnMoveDown.Location = new System.Drawing.Point(250, 60);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(28, 26);
			this.btnMoveDown.TabIndex = 5;
			this.btnMoveDown.Click += new System.EventHandler(this.MoveDownButton_Click);
			// 
			// lblMemb
			// 
			this.lblMemb.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblMemb.Location = new System.Drawing.Point(10, 9);
			this.lblMemb.Name = "lblMemb";
			this.lblMemb.Size = new System.Drawing.Size(230, 17);
			this.lblMemb.TabIndex = 0;
			// 
			// lblProp
			// 
			this.lblProp.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblProp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProp.Location = new System.Drawing.Point(298, 9);
			this.lblProp.Name = "lblProp";
			this.lblProp.Size = new System.Drawing.Size(336, 17);
			this.lblProp.TabIndex = 2;
			// 
			// btnAddDown
			// 
			this.btnAddDown.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnAddDown.Image = ((System.Drawing.Image)(resources.GetObject("btnAddDown.Image")));
			this.btnAddDown.Location = new System.Drawing.Point(109, 362);
			this.btnAddDown.Name = "btnAddDown";
			this.btnAddDown.Size = new System.Drawing.Size(16, 26);
			this.btnAddDown.TabIndex = 13;
			this.btnAddDown.Click += new System.EventHandler(this.AddDownButton_click);
			// 
			// SmartGridColumnCollectionEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(643, 449);
			this.ControlBox = false;
			this.Controls.Add(this.btnAddDown);
			this.Controls.Add(this.lblMemb);
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.PropertyGrid);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.ListView);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblProp);
			this.MinimumSize = new System.Drawing.Size(500, 400);
			this.Name = "SmartGridColumnCollectionEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.ColumnsEditorForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public System.ComponentModel.ITypeDescriptorContext Context
		{
			get
			{
				return this.context;
			}
			set
			{
				this.context = value;
			}
		}

		/// <summary>
		/// The designer associated with the control being edited
		/// </summary>
		public System.Web.UI.Design.ControlDesigner Designer
		{
			get
			{
				return this.designer;
			}
			set
			{
				this.designer = value;
			}
		}

		public SmartGridColumnCollection Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}

		/// <summary>
		/// Clears Columns and refills it from the list in its current display order, adding Copy()
		/// of each item's column, so reordering and removals in the list take effect here.
		/// </summary>
		private void ListItemsToColumns(SmartGridColumnCollection columns)
		{
			this.Columns.Clear();

			for(int i = 0; i < this.ListView.Items.Count; i++)
			{
				this.Columns.Add(((SmartGridColumn)this.ListView.Items[i].Tag).Copy());
			}
		}

		private void ColumnsEditorForm_Load(object sender, System.EventArgs e)
		{
			this.propText = this.lblProp.Text;
			ColumnsToListItems(this.Columns);
			if (this.ListView.Items.Count > 0)
			{
				this.ListView.Items[0].Focused = true;
				this.ListView.Items[0].Selected = true;
			}
		}

		#region ListView.SelectedIndexChanged()
		/// <summary>
		/// Shows the focused item's column in the PropertyGrid, falling back to the last selected
		/// item; with nothing selected it returns and the grid keeps its previous object.
		/// </summary>
		private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SmartGridColumn col;

			if (this.ListView.FocusedItem != null)
			{
				col = (SmartGridColumn)this.ListView.FocusedItem.Tag;
			}
			else
			{
				if (this.ListView.SelectedItems.Count != 0)
				{
					col = (SmartGridColumn)this.ListView.SelectedItems[this.ListView.SelectedItems.Count - 1].Tag;
				}
				else
				{
					return;
				}
			}
			this.PropertyGrid.SelectedObject = col;
			this.lblProp.Text = col.HeaderText + "_" + this.propText;
			this.btnRemove.Enabled = col != null;
			// Moving is only allowed for a single selection that is not already at the edge, and
			// only with a focused item, the one the move buttons take.
			this.btnMoveUp.Enabled = this.ListView.SelectedItems.Count == 1 && this.ListView.FocusedItem != null &&
				this.ListView.FocusedItem.Index != 0;
			this.btnMoveDown.Enabled = this.ListView.SelectedItems.Count == 1 && this.ListView.FocusedItem != null &&
				this.ListView.FocusedItem.Index != this.ListView.Items.Count - 1;
		}
		#endregion

		#region Button handlers
		/// <summary>
		/// Writes the list back into Columns, then tells the design host: through Context when the
		/// editor supplied one, otherwise by asking Designer to re-render.
		/// </summary>
		private void Apply_Click(object sender, System.EventArgs e)
		{
			this.btnApply.Enabled = false;
			this.ListItemsToColumns(this.Columns);

			if (this.Context != null)
			{
				this.Context.OnComponentChanged();
			}
			else if (this.Designer != null)
			{
				this.Designer.UpdateDesignTimeHtml();
			}
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			// btnOK has DialogResult.OK, so the dialog closes after this handler has applied the
			// changes.
			this.Apply_Click(null, null);
		}

		/// <summary>
		/// Keeps the list caption in step with the edited column, in the same order as
		/// ColumnsToListItems: HeaderText, then ColumnName, then "Column" plus the item's current
		/// index. For example, clearing HeaderText of item 2 when ColumnName is empty shows
		/// "Column2".
		/// </summary>
		private void PropertyGrid_PropertyValueChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			this.btnApply.Enabled = true;
			SmartGridColumn col = (SmartGridColumn)this.ListView.FocusedItem.Tag;
			if (e.ChangedItem.Label == "HeaderText")
			{
				if (((string)e.ChangedItem.Value).Length > 0)
				{
					this.ListView.FocusedItem.SubItems[1].Text = (string)e.ChangedItem.Value;
				}
				else
				{
					if (col.ColumnName != null && col.ColumnName.Length >0)
					{
						this.ListView.FocusedItem.SubItems[1].Text = col.ColumnName;
					}
					else
					{
						this.ListView.FocusedItem.SubItems[1].Text = "Column" + this.ListView.FocusedItem.Index.ToString();
					}
				}
			}
			else if (e.ChangedItem.Label == "ColumnName")
			{
				// A ColumnName change shows only when there is no HeaderText, which takes
				// precedence.
				if (col.HeaderText==null||col.HeaderText.Length==0)
				{
					if (((string)e.ChangedItem.Value).Length > 0)
					{
						this.ListView.FocusedItem.SubItems[1].Text = (string)e.ChangedItem.Value;
					}
					else
					{
						this.ListView.FocusedItem.SubItems[1].Text = "Column" + this.ListView.FocusedItem.Index.ToString();
					}
				}
			}
		}

		private void AddDownButton_click(object sender, System.EventArgs e)
		{
			Point newpoint = this.btnAdd.Location;
			newpoint.Y = newpoint.Y + this.btnAdd.Height;
			// Opens the type menu just under the Add button, in form coordinates.
			this.mnuAddDown.Show(this,newpoint);
		}

		private void AddDownMenu_click(object sender, System.EventArgs e)
		{
			if (sender is TypeMenuItem)
			{
				TypeMenuItem mi = (TypeMenuItem)sender;
				this.CreateAndAddInstance(mi.ItemType);
			}
		}

		/// <summary>
		/// Appends a new column of the given type, built through a public constructor taking two
		/// arguments that are both "Column" plus the new index. With three items, the new one gets
		/// index 3, text "3" and caption "Column3". Because it is appended at the end, it needs no
		/// renumbering.
		/// </summary>
		private void CreateAndAddInstance(Type type)
		{
			int index = this.ListView.Items.Count;
			object value = Activator.CreateInstance(type, System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, new object[] { "Column" + index, "Column" + index }, null);

			this.ListView.SelectedItems.Clear();
			ListViewItem item = new ListViewItem(index.ToString());
			this.ListView.Items.Add(item);
			item.SubItems.Add("Column" + index);
			item.Tag = value;
			item.Focused = true;
			item.Selected = true;
			this.btnApply.Enabled = true;
		}

		private void Add_Click(object sender, System.EventArgs e)
		{
			this.CreateAndAddInstance(this.NewItemTypes[0]);
		}

		private void Remove_Click(object sender, System.EventArgs e)
		{
			if (this.ListView.SelectedItems.Count == 0)
			{
				return;
			}

			// Remembered so that after removal the item now at the same position, or the new last
			// item, becomes focused; for example, removing item 4 of 5 leaves 4 items and focuses
			// index 3.
			int index = (this.ListView.FocusedItem != null) ?
				this.ListView.Items.IndexOf(this.ListView.FocusedItem) :
				this.ListView.Items.IndexOf(this.ListView.SelectedItems[this.ListView.SelectedItems.Count - 1]);

			for(int i = 0; i < this.ListView.SelectedItems.Count; i++)
			{
				// Each removal shrinks SelectedItems, so i-- keeps the loop at index 0 until every
				// selected item is gone.
				this.ListView.Items.Remove(this.ListView.SelectedItems[i--]);
			}
			this.ListView.SelectedItems.Clear();
			this.Settle();

			if (index > this.ListView.Items.Count - 1)
			{
				index = this.ListView.Items.Count - 1;
			}
			if (index >= 0)
			{
				this.ListView.Items[index].Focused = true;
				this.ListView.Items[index].Selected = true;
			}
			this.btnApply.Enabled = true;
		}

		private void MoveUpButton_Click(object sender, System.EventArgs e)
		{
			// Move Up is only enabled for a single focused item above index 0, so index - 1 is
			// valid.
			ListViewItem itemToMove = this.ListView.FocusedItem;
			int index = itemToMove.Index;
			this.ListView.Items.Remove(itemToMove);
			this.ListView.Items.Insert(index - 1, itemToMove);
			itemToMove.Focused = true;
			itemToMove.Selected = true;

			this.Settle();
			// Called directly to refresh the PropertyGrid and the move buttons for the new
			// position, for example disabling Move Up once the item reaches the top.
			this.ListView_SelectedIndexChanged(null, null);
			this.btnApply.Enabled = true;
		}

		private void MoveDownButton_Click(object sender, System.EventArgs e)
		{
			ListViewItem itemToMove = this.ListView.FocusedItem;
			int index = itemToMove.Index;
			this.ListView.Items.Remove(itemToMove);
			// Move Down is only enabled when the focused item is not last, so index + 1 is at most
			// the item count after removal.
			this.ListView.Items.Insert(index + 1, itemToMove);
			itemToMove.Focused = true;
			itemToMove.Selected = true;

			this.Settle();
			this.ListView_SelectedIndexChanged(null, null);
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// Renumbers the first column so each item's text equals its position after items are
		/// removed or moved.
		/// </summary>
		private void Settle()
		{
			for(int i = 0; i < this.ListView.Items.Count; i++)
			{
				this.ListView.Items[i].Text = i.ToString();
			}
		}
		#endregion

		/// <summary>
		/// Lists Columns in order; the caption prefers HeaderText, then ColumnName, then "Column"
		/// plus the index, drawn in gray text.
		/// </summary>
		private void ColumnsToListItems(SmartGridColumnCollection columns)
		{
			int i = 0;
			foreach (SmartGridColumn column in this.Columns)
			{
				ListViewItem item = new ListViewItem(i.ToString());
				item.ImageIndex = 0;
				item.ImageIndex = -1;
				string columnName;
				if (column.HeaderText!=null && column.HeaderText.Length>0)
				{
					columnName = column.HeaderText;
				}
				else if (column.ColumnName!=null && column.ColumnName.Length>0)
				{
					columnName =column.ColumnName;
				}
				else
				{
					columnName = "Column" + i.ToString();
				}
				item.SubItems.Add(columnName,SystemColors.GrayText,SystemColors.Window,this.ListView.Font);
				// The PropertyGrid edits the object Copy() returns; only ListItemsToColumns writes
				// back to Columns.
				item.Tag = column.Copy();
				this.ListView.Items.Add(item);
				i++;
			}
		}

		/// <summary>
		/// Wraps customitems as MenuItems
		/// </summary>
		private class TypeMenuItem : MenuItem
		{
			private Type itemType;

			public Type ItemType
			{
				get
				{
					return this.itemType;
				}
			}

			/// <summary>
			/// The menu caption is the type's short Name; AddDownMenu_click reads ItemType back
			/// from the clicked item.
			/// </summary>
			public TypeMenuItem(Type itemType, EventHandler handler) : base(itemType.Name, handler)
			{
				this.itemType = itemType;
			}
		}
	}
}
