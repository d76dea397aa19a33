/*
 * Holds the search pattern and the name of the column to search, both fixed when the object is
 * built and read-only afterwards.
 */
namespace ObneLin.UI.WebControls
{
	public class SmartGridSearchEventArgs
	{
		public SmartGridSearchEventArgs(string pattern,string columnName)
		{
			this.pattern = pattern;
			this.columnName = columnName;
		}

		public string Pattern
		{
			get
			{
				return this.pattern;
			}
		}	
	
		public string ColumnName
		{
			get
			{
				return this.columnName;
			}
		}
		private string pattern = string.Empty;
		private string columnName = string.Empty;
	}
}
