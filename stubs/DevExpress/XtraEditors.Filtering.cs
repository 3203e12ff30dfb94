// Stand-in for DevExpress.XtraEditors.Filtering: the columns a filter builder offers.
using System.Collections;

namespace DevExpress.XtraEditors.Filtering
{
	public class FilterColumn
	{
	}

	public class FilterColumnCollection : CollectionBase
	{
	}
}
