/*
 * Declares the explorer service: its window, its hierarchy window and a data-object-created event.
 */
using System;

namespace Devart.SytaTor
{
	[System.Runtime.InteropServices.Guid("2F509610-E5A8-47A6-B053-212E17103520")]
	public interface IExplorerService
	{
		IWindow Window { get; }
		IHierarchyWindow HierarchyWindow { get; }
		event DataObjectCreatedEventHandler DataObjectCreated;
	}
}
