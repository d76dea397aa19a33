using System;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace ObneLin.UI.WebControls
{
	/// <summary>
	/// Modal editor for a SmartGrid's FrozenColumns, reached either on the grid itself or on a
	/// WebControl whose first child is a SmartGrid.
	/// </summary>
	internal class SmartGridFrozenColumnCollectionEditor : UITypeEditor
	{

		public SmartGridFrozenColumnCollectionEditor()
		{
	
		}

		/// <summary>
		/// Retrieves the editing style of the EditValue method.
		/// </summary>
		[ComVisible(false)]
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
        
		/// <summary>
		/// Edits the specified object's value using the editor style indicated by GetEditStyle.
		/// </summary>
		[ComVisible(false)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				// Any other instance leaves the dialog unshown and the value returned unchanged.
				if (context.Instance is SmartGrid || (context.Instance is WebControl && ((WebControl)context.Instance).Controls.Count>0 && ((WebControl)context.Instance).Controls[0] is SmartGrid))
				{
					SmartGrid sourceControl;
					// Launch our form
					SmartGridColumnCollectionEditorForm editorDlg = new SmartGridColumnCollectionEditorForm();
					
					if(context.Instance is SmartGrid)
					{
						sourceControl = (SmartGrid)context.Instance;
						// The dialog edits the live collection in place, so the returned value is
						// the same object.
						editorDlg.Columns = sourceControl.FrozenColumns; 
					}
					else
					{
						sourceControl = (SmartGrid)(((WebControl)context.Instance).Controls[0]);
						editorDlg.Columns = sourceControl.FrozenColumns; 
					}
					// Context is set so Apply raises OnComponentChanged and the designer persists
					// the change.
					editorDlg.Context = context;
                    editorDlg.ShowDialog();
                    editorDlg.Dispose();
					
				}
				
			}
			return value;
		}

		/// <summary>
		/// Gets whether or not this editor supports painting objects in the table cell.
		/// </summary>
		[ComVisible(false)]
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}	
	}
}
