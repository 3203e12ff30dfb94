namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the DbErrorsRes resources.
	/// </summary>
	internal class DbErrorsRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.DbErrorsRes", typeof(DbErrorsRes).Assembly);
				return resourceMan;
			}
		}

		internal static string DbTableEditor_EmptyDatabase { get { return ResourceManager.GetString("DbTableEditor_EmptyDatabase"); } }
		internal static string NoConnection { get { return ResourceManager.GetString("NoConnection"); } }
	}
}
