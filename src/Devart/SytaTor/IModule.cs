using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace Devart.SytaTor
{
	/// <summary>
	/// A service that releases its resources when the application ends.
	/// </summary>
	public interface IService
	{
		void Unload();
	}

	/// <summary>
	/// A plug-in of the application, loaded by the module manager.
	/// </summary>
	public interface IModule
	{
		void Attach();
		void Detach();
		void SetupUI();
		IToolWindowControl CreateToolWindowControl(Guid windowId);
	}

	/// <summary>
	/// A module that provides services, found by the Guid of their interface.
	/// </summary>
	public interface IModuleServiceProvider : IServiceProvider
	{
		object GetService(Guid serviceId);
	}

	public interface IModuleInfo
	{
		string Name { get; }
	}

	[Guid("3C3F5F8E-7D0B-4A52-8E0A-1B9F2C6D4E11")]
	public interface IModuleManager
	{
		Guid[] GetModuleList();
		IModuleInfo GetModuleInfo(Guid moduleId);
		bool IsModuleLoaded(Guid moduleId);
		bool IsModuleRegistered(Guid moduleId);
		IModule LoadModule(Guid moduleId);
		void SetModuleInstance(Guid moduleId, IModule module);
	}

	/// <summary>
	/// A service whose UI data (built by SetupUI) is stored in the UI cache.
	/// </summary>
	public interface ICacheable
	{
		void DiscardLoadedData();
		void LoadFromCache(Stream stream);
		void SaveToCache(Stream stream);
	}

	/// <summary>
	/// Settings of a category that can be exported, imported and reset.
	/// </summary>
	public interface IUserSettings
	{
		void ExportSettings(string category, XmlTextWriter writer);
		void ImportSettings(string category, XmlTextReader reader);
		void ResetSettings(string category);
	}
}
