/*
 * Renders SmartGrid previews for the design surface and redraws them whenever the control is
 * resized. GetDesignTimeHtml temporarily fills in whatever the grid lacks for a preview and
 * renders it to a string. It then undoes each change in a finally block, so the grid is left as it
 * was even when rendering fails.
 */
namespace ObneLin.UI.WebControls
{
	using System;
	using System.IO;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Xml;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	internal class SmartGridDesigner : ControlDesigner
	{
		private System.ComponentModel.Design.DesignerVerbCollection verbs;

		public SmartGridDesigner() : base()
		{
		}
	
		/// <summary>
		/// Lets the grid be resized on the design surface; OnControlResize then re-renders it.
		/// </summary>
		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}

		protected override void OnControlResize()
		{
			this.UpdateDesignTimeHtml();
		}

		public override string GetDesignTimeHtml() 
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			bool initColumns = false;
			bool initData = false;
			bool origStatusBarVisible = false;
			bool origTotalRowVisible = false;
			string html = null;

			ObneLin.UI.WebControls.SmartGrid grid = (ObneLin.UI.WebControls.SmartGrid)this.Component;
			bool changedVisible = false;
			bool origVisible = true;

			try
			{
				origVisible = grid.Visible;
				origStatusBarVisible = grid.StatusBarVisible;
				origTotalRowVisible = grid.TotalRowVisible;
				if (!origVisible)
				{
					grid.Visible = true;
					changedVisible = true;
				}

				// Placeholders are added only when both collections are empty, so clearing Columns
				// afterwards removes nothing but these three 100-pixel columns.
				if (grid.FrozenColumns.Count == 0 && grid.Columns.Count == 0)
				{
					initColumns = true;
					for(int i = 0; i < 3; i++)
					{
						SmartGridColumn newCol = new SmartGridColumn();
						newCol.HeaderText = "Column" + i.ToString();
						newCol.ColumnName = "col" + i.ToString();
						newCol.Width = new System.Web.UI.WebControls.Unit(100);
						grid.Columns.Add(newCol);
					}
				}

				if (grid.DataSource == null)
				{
					initData = true;
					XmlDocument doc = new XmlDocument();
					// One sample row whose attributes col0 to col2 match the placeholder
					// ColumnNames, so each placeholder shows a value.
					doc.LoadXml("<?xml version='1.0' encoding='gb2312'?><detail><row col0='abc' col1='abc' col2='abc'/></detail>");
					grid.DataSource = doc.DocumentElement;
				}

				// The status bar and total row are hidden for the preview only; their saved values
				// are restored in finally.
				grid.StatusBarVisible = false;
				grid.TotalRowVisible = false;
				
				grid.RenderControl(tw);
				string gridCss = @"<style>
							.smartGrid { BORDER: #aca899 1px solid;} 
							.headerCellStyle,.dragOverCellStyle,.serialCellStyle{border-color:white #aca899 #aca899 white;border-style:solid;border-width:1px; BACKGROUND-COLOR: #ece9d8;FONT-SIZE: 9pt;TEXT-ALIGN: center}
							.dragOverCellStyle { BACKGROUND: #339966 } 
							.cellStyle,.altCellStyle,.disabledCellStyle,.mouseOverCellStyle,.anchoredCellStyle,.selectedCellStyle{padding:2px;border-color:#ece9d8;border-style:solid;border-width:0px 1px 1px 0px; BACKGROUND-COLOR: white ; FONT-SIZE: 9pt; } 
							.selectedCellStyle{ BACKGROUND-COLOR: #339966 }			
							.anchoredCellStyle{BACKGROUND-COLOR: #8cd9b3}			
							.mouseOverCellStyle{ BACKGROUND-COLOR: beige }
							.disabledCellStyle{BACKGROUND-COLOR: #d4d0c8 }
							.altCellStyle { BACKGROUND-COLOR: #ffeeee}				
							.sumCellStyle {border-color: #ece9d8;border-style:solid;border-width:1px 1px 1px 0px;BACKGROUND-COLOR: white; FONT-SIZE: 9pt } 
							.statusBarStyle { border-color: #aca899;FONT-SIZE: 9pt; BACKGROUND-COLOR: #ece9d8;  buttonshadow: #aca899; buttonhighlight: white } 		
							.rowStyle{HEIGHT:22px}
							.headerRowStyle{HEIGHT:22px}
							.pagerStyle { FONT-SIZE: 9pt; BORDER-LEFT-COLOR: #aca899; BORDER-BOTTOM-COLOR: #aca899; BORDER-TOP-COLOR: #aca899; BACKGROUND-COLOR: #ece9d8; BORDER-RIGHT-COLOR: #aca899 }
							.pagerLinkDisabledStyle { CURSOR: default; TEXT-DECORATION: none }	
							</style>
							";

				// The inline style sheet is appended only when the grid uses its default style
				// file, so the preview shows those classes styled.
				html = sw.ToString() + ((grid.UsingDefaultStyleFile) ? gridCss : string.Empty);
			}
			catch(Exception ex)
			{
				// Don't rethrow as an exception can break the page...
				html = this.GetErrorDesignTimeHtml(ex);
			}
			finally
			{
				// Each change above is undone only if it was made, so a grid that was hidden, had
				// columns or had data keeps its own settings.
				if (changedVisible)
				{
					grid.Visible = origVisible;
				}

				if (initColumns)
				{
					grid.Columns.Clear();
				}
				if (initData)
				{
					grid.DataSource = null;
				}
				grid.TotalRowVisible = origTotalRowVisible;
				grid.StatusBarVisible = origStatusBarVisible;
			}

			// Covers a render that produced no markup.
			if (html == null || html.Length == 0)
			{
				html = this.GetEmptyDesignTimeHtml();
			}


			return html;
		}
	}
}
