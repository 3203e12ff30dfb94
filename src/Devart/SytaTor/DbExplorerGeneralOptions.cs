/*
 * An options page that inherits everything from BaseOptionsControl and adds no controls or
 * overrides.
 */
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class DbExplorerGeneralOptions : BaseOptionsControl
	{

		public DbExplorerGeneralOptions()
		{
		}
	}
}
