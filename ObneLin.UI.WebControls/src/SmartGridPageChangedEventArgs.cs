/*
 * Carries the page index a SmartGrid is moving to; it is fixed at construction and read-only.
 */
namespace ObneLin.UI.WebControls
{
	using System;

	public sealed class SmartGridPageChangedEventArgs : System.EventArgs
	{
		private int newPageIndex;

		public int NewPageIndex
		{
			get
			{
				return this.newPageIndex;
			}
		}

		public SmartGridPageChangedEventArgs(int newPageIndex)
		{
			this.newPageIndex = newPageIndex;
		}
	}
}
