namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// Where a destination is chosen from: a database connection or a project.
	/// </summary>
	public enum DataSourceType
	{
		Database,
		Project
	}
}
