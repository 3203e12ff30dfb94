/*
 * Extends IToolWindow with a UniqueName string identifying the window.
 */
using Devart.SytaTor;

namespace Devart.SytaTor
{
	public interface IAppToolWindow : IToolWindow
	{
    string UniqueName { get;}
	}
}
