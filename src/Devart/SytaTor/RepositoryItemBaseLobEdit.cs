using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
	/// <summary>
	/// Editor settings of a large-value cell: a button editor that also gives the LOB data object
	/// used to show its values.
	/// </summary>
	public abstract class RepositoryItemBaseLobEdit : RepositoryItemButtonEdit
	{
		public abstract object DefaultLobData { get; }
	}
}
