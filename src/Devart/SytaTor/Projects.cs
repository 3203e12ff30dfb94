using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	public delegate void ProjectEventHandler(IProject project);

	/// <summary>
	/// A project: a hierarchy of files saved in one project file.
	/// </summary>
	public interface IProject
	{
		string Name { get; }
		string ProjectPath { get; }
		Guid FactoryId { get; }
		Guid ProviderId { get; }
		bool IsLocked { get; }
		bool IsNew { get; }
		bool Modified { get; }
		INode AddFileItem(INode parentFolder, string fileName, bool copyFile, bool open);
		INode GetItemByMoniker(string moniker, bool deep);
		void OnClosing(ref SaveOptions saveOptions);
	}

	/// <summary>
	/// The projects open in the application. This product has none; modules of other editions
	/// provide the service.
	/// </summary>
	[Guid("A1C3E5F7-0B2D-4F6A-8C1E-3B5D7F9A2C4E")]
	public interface IProjectService
	{
		ICollection Projects { get; }
		IProject CurrentProject { get; }
		IWindow Window { get; }
		string[] GetProjectExtensions(Guid factoryId);
		event ProjectEventHandler ProjectAdded;
		event ProjectEventHandler ProjectRemoved;
	}
}
