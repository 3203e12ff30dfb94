/*
 * Wraps a table name; ToString returns an empty string when the name is null.
 */
namespace Devart.SytaTor
{
	internal class DataTableName
	{
		public DataTableName(string name)
		{
			this.name = name;
		}
		
		public string Name
		{
			get { return name; }
		}

		string name;



		public override string ToString()
		{
			return this.name == null ? string.Empty : this.name;
		}
	}
}
