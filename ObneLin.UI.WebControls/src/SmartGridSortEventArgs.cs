/*
 * Holds the SmartGrid column a sort concerns, set once at construction.
 */
namespace ObneLin.UI.WebControls
{
	public class SmartGridSortEventArgs
	{
		private SmartGridColumn col = null;
		public SmartGridSortEventArgs(SmartGridColumn c)
		{
			this.col = c;
		}

		public SmartGridColumn Col
		{
			get
			{
				return this.col;
			}
		}		
	}
}
