using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObneLin.UI.WebControls
{
	/// <summary>
	/// Modal editor for a SmartGrid's Columns: like SmartGridFrozenColumnCollectionEditor, it
	/// opens SmartGridColumnCollectionEditorForm, here on the collection being edited.
	/// </summary>
	internal class SmartGridColumnCollectionEditor : SmartGridFrozenColumnCollectionEditor
	{
		/// <summary>
		/// The dialog edits the collection in place, so the value returned is the same object.
		/// </summary>
		[ComVisible(false)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null && value is SmartGridColumnCollection)
			{
				SmartGridColumnCollectionEditorForm editorDlg = new SmartGridColumnCollectionEditorForm();
				editorDlg.Columns = (SmartGridColumnCollection)value;
				editorDlg.Context = context;
				editorDlg.ShowDialog();
				editorDlg.Dispose();
			}
			return value;
		}
	}
}
