/*
 * Keeps one process-wide registry of services keyed by interface Guid, held in three tables:
 * instances already made, creator delegates, and the Guid of the module providing each service.
 * GetService tries them in that order. It caches whatever it obtains, records the creation order
 * and raises ServiceCreated. The typed properties below are thin wrappers over that lookup.
 * UnloadServices walks the record backwards and empties the cache but keeps creators and
 * providers, so a later request builds services anew. Exceptions go to replaceable delegates, with
 * a message box or the tracer as fallback.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	public delegate void ServiceCreatedEventHandler(Guid serviceType, object service);
	public delegate void ExceptionHandler(object sender, Exception e);

	/// <summary>
	/// The static registry of the application's services. A service is found by the Guid of its
	/// interface: an instance already created, a creator registered under that Guid, or the
	/// provider (the shell or a module) registered for it.
	/// </summary>
	public static class ServiceManager
	{
		#region Fields
		/// <summary>
		/// Guid to created instance. A Guid appears here only once its object exists, apart from
		/// the shell, which SetShell puts here directly.
		/// </summary>
		private static Hashtable services = new Hashtable();
		private static Hashtable creators = new Hashtable();
		/// <summary>
		/// Service Guid to the boxed Guid of its provider module, read by GetService to load that
		/// module.
		/// </summary>
		private static Hashtable providers = new Hashtable();
		/// <summary>
		/// Every instance GetService cached, in the order made. The shell stored by SetShell is
		/// never added, so UnloadServices does not unload it.
		/// </summary>
		private static ArrayList creationOrder = new ArrayList();
		private static Shell shell;
		private static Control marshalingControl;
		/// <summary>
		/// Captured when the class is initialized, so later changes to CurrentCulture do not alter
		/// it.
		/// </summary>
		private static readonly CultureInfo originalCulture = CultureInfo.CurrentCulture;
		#endregion

		public static event ServiceCreatedEventHandler ServiceCreated;
		public static ExceptionHandler HandleExceptionDelegate;
		public static ExceptionHandler TraceExceptionDelegate;

		#region Registration
		internal static void SetShell(Shell value)
		{
			shell = value;
			// Stored as an instance, so GetService for IShell returns it at once and
			// IsServiceLoaded(IShell) is true.
			services[typeof(IShell).GUID] = value;
		}

		/// <summary>
		/// Registers a creator that builds the object of the given Guid on the first request.
		/// </summary>
		internal static void RegisterCreator(Guid id, ObjectCreator creator)
		{
			// A later registration for the same Guid replaces the earlier creator. An instance
			// already cached is still returned first.
			creators[id] = creator;
		}

		/// <summary>
		/// Tells that the service of the first Guid is provided by the object (shell or module) of
		/// the second Guid.
		/// </summary>
		public static void RegisterService(Guid serviceId, Guid providerId)
		{
			providers[serviceId] = providerId;
		}

		public static bool IsServiceRegistered(Type serviceType)
		{
			Guid id = serviceType.GUID;
			// Any of the three tables counts, so true does not mean the instance exists yet;
			// IsServiceLoaded tells that.
			return services.ContainsKey(id) || creators.ContainsKey(id) || providers.ContainsKey(id);
		}

		public static bool IsServiceLoaded(Type serviceType)
		{
			return IsServiceLoaded(serviceType.GUID);
		}

		internal static bool IsServiceLoaded(Guid serviceId)
		{
			// The Hashtable indexer yields null for a missing key, so this stays false until
			// GetService has cached the service.
			return services[serviceId] != null;
		}

		/// <summary>
		/// Unloads the created services, the latest first, and forgets them.
		/// </summary>
		internal static void UnloadServices()
		{
			// Works on a reversed copy, so the newest service unloads first.
			ArrayList list = new ArrayList(creationOrder);
			list.Reverse();
			foreach (object service in list)
			{
				IService unloadable = service as IService;
				try
				{
					if (unloadable != null)
						unloadable.Unload();
				}
				catch (Exception e)
				{
					// A failing Unload is only traced, and the loop goes on with the rest.
					TraceException(service, e);
				}
			}
			creationOrder.Clear();
			// This also drops the shell entry placed by SetShell. Creators and providers stay
			// registered.
			services.Clear();
		}
		#endregion

		#region GetService
		public static object GetService(Type serviceType)
		{
			return serviceType == null ? null : GetService(serviceType.GUID);
		}

		public static T TryGetService<T>() where T : class
		{
			// Checks the cache first, so this never triggers creation; a service not yet loaded
			// gives null.
			return IsServiceLoaded(typeof(T)) ? GetService(typeof(T)) as T : null;
		}

		public static object GetService(Guid serviceId)
		{
			object service = services[serviceId];
			if (service != null)
				return service;
			ObjectCreator creator = creators[serviceId] as ObjectCreator;
			// A creator takes precedence over a provider entry for the same Guid.
			if (creator != null)
				service = creator();
			else if (providers.ContainsKey(serviceId))
			{
				Guid providerId = (Guid)providers[serviceId];
				// Read inside this branch, so for this branch to reach modules the module manager
				// itself must come from a creator or a cached instance, not a provider entry.
				if (Modules != null)
				{
					IModuleServiceProvider provider = Modules.LoadModule(providerId) as IModuleServiceProvider;
					if (provider != null)
						service = provider.GetService(serviceId);
				}
			}
			else if (IsServiceLoaded(typeof(IModuleManager)))
			{
				// A service nobody registered may come from a module already loaded.
				foreach (Guid moduleId in Modules.GetModuleList())
				{
					// Only modules already loaded are asked, and the shell is skipped. The first
					// provider returning non-null wins.
					IModuleServiceProvider provider = Modules.IsModuleLoaded(moduleId) ? Modules.LoadModule(moduleId) as IModuleServiceProvider : null;
					if (provider != null && !(provider is Shell) && (service = provider.GetService(serviceId)) != null)
						break;
				}
			}
			// Null results are not cached, so the next request tries creators and providers again.
			if (service == null)
				return null;
			// Cached before ServiceCreated fires, so a handler asking for the same Guid gets this
			// instance instead of starting a second creation.
			services[serviceId] = service;
			creationOrder.Add(service);
			if (ServiceCreated != null)
				ServiceCreated(serviceId, service);
			return service;
		}

		private static T Get<T>() where T : class
		{
			return GetService(typeof(T).GUID) as T;
		}
		#endregion

		#region Exceptions
		public static void HandleException(object sender, Exception e)
		{
			// With no delegate assigned, the error shows in a modal message box, which needs a UI
			// thread.
			if (HandleExceptionDelegate != null)
				HandleExceptionDelegate(sender, e);
			else
				MessageBox.Show(e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void TraceException(object sender, Exception e)
		{
			if (TraceExceptionDelegate != null)
				TraceExceptionDelegate(sender, e);
			else
				Utils.Tracer.WriteException(e);
		}
		#endregion

		#region Properties
		public static IShell Shell { get { return shell; } }
		public static IGlobalsService Globals { get { return Get<IGlobalsService>(); } }
		public static Form MainWindow { get; set; }
		/// <summary>
		/// True until SetShell has given a non-null shell.
		/// </summary>
		public static bool DesignMode { get { return shell == null; } }
		public static CultureInfo CultureInfo { get { return CultureInfo.CurrentUICulture; } }
		public static CultureInfo OriginalCulture { get { return originalCulture; } }
		// The invariant or a neutral culture has no region: the region of the United States then.
		public static RegionInfo OriginalRegionInfo { get { return new RegionInfo(originalCulture.IsNeutralCulture || originalCulture.LCID == CultureInfo.InvariantCulture.LCID ? "US" : originalCulture.Name); } }

		/// <summary>
		/// A control created on the UI thread; other threads marshal their calls through it.
		/// </summary>
		public static Control MarshalingControl
		{
			get
			{
				// Made on the first read, with creation forced right away, so the thread of that
				// first read is the one it belongs to.
				if (marshalingControl == null)
				{
					marshalingControl = new Control();
					marshalingControl.CreateControl();
				}
				return marshalingControl;
			}
		}

		/// <summary>
		/// Each property runs the full GetService lookup, so reading one may create its service and
		/// raise ServiceCreated.
		/// </summary>
		public static IOptionService Options { get { return Get<IOptionService>(); } }
		public static ICommandService Commands { get { return Get<ICommandService>(); } }
		public static ICommandBarService CommandBars { get { return Get<ICommandBarService>(); } }
		public static IWindowService Windows { get { return Get<IWindowService>(); } }
		public static IShortcutManager Shortcuts { get { return Get<IShortcutManager>(); } }
		public static IDocumentService Documents { get { return Get<IDocumentService>(); } }
		public static ITextEditorService TextEditors { get { return Get<ITextEditorService>(); } }
		public static IMessageService Messages { get { return Get<IMessageService>(); } }
		public static IImageRepository Images { get { return Get<IImageRepository>(); } }
		public static IStatusBarService StatusBar { get { return Get<IStatusBarService>(); } }
		public static IWaitService Wait { get { return Get<IWaitService>(); } }
		public static IOutputService Output { get { return Get<IOutputService>(); } }
		public static IErrorListService ErrorList { get { return Get<IErrorListService>(); } }
		public static IExplorerService Explorer { get { return Get<IExplorerService>(); } }
		public static IPropertyBrowserService PropertyBrowser { get { return Get<IPropertyBrowserService>(); } }
		public static IDataViewService DataView { get { return Get<IDataViewService>(); } }
		public static IDataConnectionService Connections { get { return Get<IDataConnectionService>(); } }
		public static IDatabaseProviderService Providers { get { return Get<IDatabaseProviderService>(); } }
		public static IModuleManager Modules { get { return Get<IModuleManager>(); } }
		public static IProjectService Projects { get { return Get<IProjectService>(); } }
		public static IFileChangeService FileChange { get { return Get<IFileChangeService>(); } }
		public static UIShell UIShell { get { return Get<UIShell>(); } }
		public static IAsyncOperationService AsyncOperations { get { return Get<IAsyncOperationService>(); } }
		public static IDebuggerService Debugger { get { return Get<IDebuggerService>(); } }
		public static IHelpService Help { get { return Get<IHelpService>(); } }
		#endregion
	}
}
