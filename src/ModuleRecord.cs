/*
 * Holds what the module manager knows about one module and exposes it through IModuleInfo. Public
 * fields carry the load state: the assembly, the module instance, and the loaded, initialized and
 * error flags. The description is fetched on demand from the module's assembly resources.
 */
using System;
using System.Reflection;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal sealed class ModuleRecord : IModuleInfo
{
	public Guid ModuleId = Guid.Empty;
	private string name = null;
	private string assemblyName = null;
	private string origin = null;
	public string notes = null;
	public string descriptionKey = null;
	private string description = null;
	public int priority = 0;
	public bool autoLoad = false;
	public IModule module = null;
	public Assembly assembly = null;
	public bool isLoaded = false;
	public bool isInitialized = false;
	public Exception loadError = null;

	public ModuleRecord(Guid id)
	{
		ModuleId = id;
	}

	public Guid Id
	{
		get { return ModuleId; }
	}

	public string Name
	{
		get { return name; }
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string Description
	{
		get
		{
			// The description is looked up only while it is still null and a resource key exists.
			// The owning assembly is loaded through ModuleManager first. A failed load leaves the
			// description null, so the next read tries again, while a found string is cached.
			if (description == null && !string.IsNullOrEmpty(descriptionKey))
			{
				((ModuleManager)ServiceManager.Modules).LoadModuleAssembly(this);
				if (assembly != null)
					description = MiscUtils.GetStringResource(assemblyName, descriptionKey);
			}
			return description;
		}
	}

	public string AssemblyName
	{
		get { return assemblyName; }
	}

	public void SetAssemblyName(string value)
	{
		assemblyName = value;
	}

	public string GetOrigin()
	{
		return origin;
	}

	public void SetOrigin(string value)
	{
		origin = value;
	}
}
