using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

using Devart.SytaTor.Common;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public delegate void IdeClosingEventHandler(ref bool cancel);

	/// <summary>
	/// The host of the application as its services see it.
	/// </summary>
	[Guid("F6A3C2D1-5B0E-4C7F-9E21-3D4A8B6C0E57")]
	public interface IShell
	{
		string ApplicationName { get; }
		string RegistryRoot { get; }
		string ConfigFolder { get; }
		string IdeType { get; }
		int IdeVersion { get; }
		IProductInfo ProductInfo { get; }
		event IdeClosingEventHandler IdeClosing;
	}

	/// <summary>
	/// The base of the application shell: it owns the core services, acts as the module of the
	/// "Standard" command group and the "Shell" options, and builds or loads the UI cache.
	/// </summary>
	[Guid("011FC400-086D-48E2-A9C1-C015EA7FD660")]
	public abstract class Shell : CommandTargetHelper, IShell, IModule, IModuleServiceProvider, IOptionProvider, IDisposable
	{
		#region Fields
		private const string UICacheFileName = "UICache.dat";

		protected IProductInfo productInfo;
		protected Control marshalControl;
		private string applicationName;
		private string ideType;
		private string registryRoot;
		private string configFolder;
		private Hashtable objectCreators = new Hashtable();
		#endregion

		public event IdeClosingEventHandler IdeClosing;

		protected Shell(IProductInfo productInfo)
		{
			this.productInfo = productInfo;
			// The caption of the message boxes and error forms.
			Application.SafeTopLevelCaptionFormat = productInfo.ProductName;
		}

		#region Properties
		public IProductInfo ProductInfo { get { return productInfo; } }
		public string ApplicationName { get { return applicationName; } }
		public string IdeType { get { return ideType; } }
		public int IdeVersion { get { return 0; } }

		/// <summary>
		/// The registry key of the product's settings, with a trailing backslash.
		/// </summary>
		public string RegistryRoot { get { return registryRoot; } }

		/// <summary>
		/// The per-user folder of the product's files (layout, shortcut schemes, UI cache).
		/// </summary>
		public string ConfigFolder { get { return configFolder; } }
		#endregion

		#region Initialization
		/// <summary>
		/// Sets the names, the exception handling and the core services up.
		/// </summary>
		protected void InitializeCore(string applicationName, string ideType, string registryRoot)
		{
			this.applicationName = applicationName;
			this.ideType = ideType;
			this.registryRoot = registryRoot;
			string folder = registryRoot.Trim('\\');
			if (folder.StartsWith(@"Software\", StringComparison.OrdinalIgnoreCase))
				folder = folder.Substring(9);
			configFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder.Replace('\\', Path.DirectorySeparatorChar));
			Directory.CreateDirectory(configFolder);

			marshalControl = ServiceManager.MarshalingControl;
			ServiceManager.SetShell(this);
			UnhandledExceptionHelper.Initialize(false);

			RegisterObjectsWithGuid();

			// The registration is written by the /setup start, and on a start that finds none.
			using (RegistryKey modulesKey = Registry.LocalMachine.OpenSubKey(registryRoot + "Modules", false))
				if (modulesKey == null || Array.Exists(Environment.GetCommandLineArgs(), delegate(string arg) { return string.Equals(arg, "/setup", StringComparison.OrdinalIgnoreCase); }))
					RegUtils.ImportSetupData(typeof(Shell).Assembly.GetManifestResourceStream("Setup.reg"), registryRoot);
			RegistryLoadServices();
			IModuleManager modules = ServiceManager.Modules;
			if (modules.IsModuleRegistered(typeof(Shell).GUID))
				modules.SetModuleInstance(typeof(Shell).GUID, this);
		}

		/// <summary>
		/// Applies the settings that need the loaded UI.
		/// </summary>
		protected void InitializeCoreSettings()
		{
			ServiceManager.GetService(typeof(IStatusBarService));
		}

		/// <summary>
		/// Registers the creators of the shell's services and tool windows. Derived shells add
		/// theirs after calling the base.
		/// </summary>
		protected virtual void RegisterObjectsWithGuid()
		{
			RegisterObjectWithGuid(typeof(IModuleManager).GUID, delegate { return new ModuleManager(); });
			RegisterObjectWithGuid(typeof(IGlobalsService).GUID, delegate { return new GlobalsService(); });
			RegisterObjectWithGuid(typeof(IMessageService).GUID, delegate { return new MessageService(); });
			RegisterObjectWithGuid(typeof(IHelpService).GUID, delegate { return new HelpService(); });
			RegisterObjectWithGuid(typeof(IWaitService).GUID, delegate { return new WaitService(); });
			RegisterObjectWithGuid(typeof(IAsyncOperationService).GUID, delegate { return new AsyncOperationService(); });
			RegisterObjectWithGuid(typeof(IImageRepository).GUID, delegate { return ImageRegistryLoader.Repository(); });
			RegisterObjectWithGuid(typeof(IDataConnectionService).GUID, delegate { return new DataConnectionService(); });
			RegisterObjectWithGuid(typeof(UIShell).GUID, delegate { return new UIShell(); });
			RegisterObjectWithGuid(typeof(SqlDocumentFactory).GUID, delegate { return new SqlDocumentFactory(); });
			RegisterObjectWithGuid(typeof(DocumentFactory).GUID, delegate { return new DocumentFactory(); });
			RegisterObjectWithGuid(ConfigRes.DataWindowId, delegate { return DataViewService.CreateDataWindow(); });
			RegisterObjectWithGuid(ConfigRes.LobWindowId, delegate { return DataViewService.CreateLobViewWindow(); });
			RegisterObjectWithGuid(ConfigRes.ExplorerWindowId, delegate { return ((ExplorerService)ServiceManager.Explorer).CreateToolWindowControl(); });
		}

		/// <summary>
		/// Reads the services of the modules: the default value of each key under "Services",
		/// named by the service's Guid, holds the Guid of the module that provides it.
		/// </summary>
		private void RegistryLoadServices()
		{
			using (RegistryKey servicesKey = Registry.LocalMachine.OpenSubKey(registryRoot + "Services", false))
			{
				if (servicesKey == null)
					return;
				foreach (string name in servicesKey.GetSubKeyNames())
				{
					try
					{
						using (RegistryKey serviceKey = servicesKey.OpenSubKey(name, false))
							ServiceManager.RegisterService(new Guid(name), new Guid((string)serviceKey.GetValue(null)));
					}
					catch (Exception e)
					{
						ServiceManager.TraceException(this, e);
					}
				}
			}
		}

		protected void RegisterObjectWithGuid(Guid id, ObjectCreator creator)
		{
			objectCreators[id] = creator;
			ServiceManager.RegisterCreator(id, creator);
		}

		/// <summary>
		/// The code stored with the window layout: a layout saved by another version is not
		/// loaded.
		/// </summary>
		protected int GetAppCode()
		{
			Version version = productInfo.Version;
			return version.Major * 100 + version.Minor;
		}
		#endregion

		#region UI cache
		private string UICachePath
		{
			get { return Path.Combine(configFolder, UICacheFileName); }
		}

		/// <summary>
		/// Runs SetupUI of the shell and of every module and stores the UI data of the cacheable
		/// services. The modules are unloaded then, so that they attach when first used. Unless
		/// keepData is set, the services drop the data once it is stored.
		/// </summary>
		protected void CreateUICache(bool keepData)
		{
			ModuleManager modules = (ModuleManager)ServiceManager.Modules;
			modules.InitializeModuleUI(typeof(Shell).GUID);
			bool saved = false;
			try
			{
				using (FileStream stream = new FileStream(UICachePath, FileMode.Create))
				{
					StreamHelper.WriteString(stream, GetCacheStamp());
					foreach (Guid id in cacheableServices)
					{
						ICacheable cacheable = ServiceManager.GetService(id) as ICacheable;
						if (cacheable == null)
							continue;
						MemoryStream data = new MemoryStream();
						cacheable.SaveToCache(data);
						StreamHelper.WriteGuid(stream, id);
						StreamHelper.WriteInt(stream, (int)data.Length);
						data.WriteTo(stream);
					}
				}
				saved = true;
			}
			catch (Exception e)
			{
				ServiceManager.TraceException(this, e);
			}
			modules.UnloadAllModules();
			if (modules.IsModuleRegistered(typeof(Shell).GUID))
				modules.SetModuleInstance(typeof(Shell).GUID, this);
			if (saved && !keepData)
				foreach (Guid id in cacheableServices)
				{
					ICacheable cacheable = ServiceManager.GetService(id) as ICacheable;
					if (cacheable != null)
						cacheable.DiscardLoadedData();
				}
		}

		/// <summary>
		/// Loads the UI data from the cache file; builds the cache first when it is missing,
		/// stale or unreadable.
		/// </summary>
		protected void LoadUICache()
		{
			if (ReadUICache())
				return;
			CreateUICache(false);
			if (!ReadUICache())
				CreateUICache(true);
		}

		private bool ReadUICache()
		{
			List<ICacheable> loaded = new List<ICacheable>();
			try
			{
				if (!File.Exists(UICachePath))
					return false;
				using (FileStream stream = new FileStream(UICachePath, FileMode.Open, FileAccess.Read))
				{
					if (StreamHelper.ReadString(stream) != GetCacheStamp())
						return false;
					while (stream.Position < stream.Length)
					{
						Guid id = StreamHelper.ReadGuid(stream);
						byte[] data = new byte[StreamHelper.ReadInt(stream)];
						stream.Read(data, 0, data.Length);
						ICacheable cacheable = ServiceManager.GetService(id) as ICacheable;
						if (cacheable == null)
							throw new InvalidDataException();
						loaded.Add(cacheable);
						cacheable.LoadFromCache(new MemoryStream(data));
					}
				}
				return loaded.Count > 0;
			}
			catch (Exception e)
			{
				ServiceManager.TraceException(this, e);
				foreach (ICacheable cacheable in loaded)
					cacheable.DiscardLoadedData();
				return false;
			}
		}

		/// <summary>
		/// The cache is stale when the program files or the registered modules change.
		/// </summary>
		private string GetCacheStamp()
		{
			string stamp = File.GetLastWriteTimeUtc(typeof(Shell).Assembly.Location).Ticks.ToString();
			foreach (Guid id in ServiceManager.Modules.GetModuleList())
				stamp += id.ToString("N");
			return stamp;
		}

		private static readonly Guid[] cacheableServices = new Guid[] {
			typeof(IOptionService).GUID, typeof(ICommandService).GUID, typeof(ICommandBarService).GUID,
			typeof(IDocumentService).GUID, typeof(IOutputService).GUID };
		#endregion

		#region Documents
		/// <summary>
		/// Opens a file in the editor registered for it. Returns false when it fails.
		/// </summary>
		public bool OpenFile(string fileName)
		{
			try
			{
				return ServiceManager.UIShell.OpenEditor(Path.GetFullPath(fileName), null, Guid.Empty, null, null) != null;
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
				return false;
			}
		}

		/// <summary>
		/// Shows the Open File dialog for documents; returns null when the user cancels.
		/// </summary>
		public string[] SelectDocumentFilesViaOpenDialog(string initialFolder)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				// Open (1) with the generic "all supported files" entry (4).
				dialog.Filter = ((DocumentCollection)ServiceManager.Documents).BuildDialogFilter((FilterUsage)5);
				if (!string.IsNullOrEmpty(initialFolder))
					dialog.InitialDirectory = initialFolder;
				if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
					return null;
				return dialog.FileNames;
			}
		}

		/// <summary>
		/// Closes the documents of the project (all documents when project is null), prompting
		/// to save them. Returns false when the user cancels.
		/// </summary>
		public bool CloseProject(IProject project, SaveOptions options)
		{
			return ServiceManager.Documents.CloseDocuments(new ArrayList((ICollection)ServiceManager.Documents), options);
		}
		#endregion

		#region Closing
		/// <summary>
		/// Returns true to cancel closing; the IdeClosing handlers may cancel.
		/// </summary>
		protected virtual bool OnIdeClosing()
		{
			bool cancel = false;
			if (IdeClosing != null)
				IdeClosing(ref cancel);
			return cancel;
		}

		/// <summary>
		/// Called once closing is certain.
		/// </summary>
		protected virtual void OnBeforeIdeClosed()
		{
		}

		public virtual void Dispose()
		{
			if (ServiceManager.IsServiceLoaded(typeof(IModuleManager)))
				((ModuleManager)ServiceManager.Modules).UnloadAllModules();
			ServiceManager.UnloadServices();
			UnhandledExceptionHelper.Terminate();
		}
		#endregion

		#region IModule Members
		/// <summary>
		/// The shell's handlers are registered by RegisterCommandHandlers once the UI is loaded.
		/// </summary>
		public virtual void Attach()
		{
		}

		public virtual void Detach()
		{
		}

		/// <summary>
		/// Registers the shell's command groups and the commands and bars of the documents, the
		/// data view and code completion. Derived shells add their bars after calling the base.
		/// </summary>
		public virtual void SetupUI()
		{
			ICommandService commands = ServiceManager.Commands;
			foreach (string group in new string[] { "Standard", "Document", "DataView", "Language" })
				commands.RegisterCommandGroup(group, typeof(Shell).GUID);
			StandardCommands.AddCommands();
			CodeCompletionCommands.RegisterEditCommands();
			SqlDocumentCommands.RegisterSqlCommands();
			DataViewCommands.RegisterDataViewCommands();
			commands.AddCommand("ConnectionList", "Standard", "Database", SR.ConnectionListCmdText, SR.ConnectionListCmdToolTip, -1, CommandFlags.None);
			ServiceManager.CommandBars.AddBarComboBox(CommandBarControlType.ComboBox, "ConnectionList", "Standard", "SQL", 10, 180, false);
		}

		/// <summary>
		/// Creates the tool window control registered under the id.
		/// </summary>
		public IToolWindowControl CreateToolWindowControl(Guid id)
		{
			ObjectCreator creator = objectCreators[id] as ObjectCreator;
			return creator == null ? null : creator() as IToolWindowControl;
		}

		/// <summary>
		/// Binds the handlers of the shell's commands; called once the UI is loaded.
		/// </summary>
		protected virtual void RegisterCommandHandlers()
		{
			StandardCommands.RegisterHandlers(this);
			DataViewCommands.BindCommandHandlers(this);
			ConnectionListCommand.Initialize(this);
		}
		#endregion

		#region IModuleServiceProvider Members
		public object GetService(Guid serviceId)
		{
			return objectCreators.ContainsKey(serviceId) ? ServiceManager.GetService(serviceId) : null;
		}

		public object GetService(Type serviceType)
		{
			return serviceType == null ? null : GetService(serviceType.GUID);
		}
		#endregion

		#region IOptionProvider Members
		public virtual IOptionGroup CreateOptionGroup(string id)
		{
			switch (id)
			{
				case "Common":
					return new CommonOptionGroup();
				case "Document":
					return new DocumentOptionGroup();
				case "Diagram":
					return new DiagramOptionGroup();
				case "DataEditor":
					return new DataEditorOptionGroup();
				case "DbExplorer":
					return new DbExplorerOptionGroup();
				case "Language":
					return new LanguageOptionGroup();
				default:
					return null;
			}
		}

		public virtual IOptionPage CreateOptionPage(string id)
		{
			switch (id)
			{
				case "EnvOutput":
					return new EnvOutputOptions();
				case "DataEditorGeneral":
					return new DataEditorGeneralOptions();
				case "DataEditorColors":
					return new DataEditorColorsOptions();
				case "DataEditorPrint":
					return new DataEditorPrintOptions();
				case "DataEditorFormat":
					return new DataEditorFormatOptions();
				case "DbExplorerGeneral":
					return new DbExplorerGeneralOptions();
				case "DiagramGeneral":
					return new DiagramGeneralOptions();
				default:
					return null;
			}
		}
		#endregion
	}
}
