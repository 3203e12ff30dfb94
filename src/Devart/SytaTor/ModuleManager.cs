/*
 * Discovers add-in modules from registry entries, loads their assemblies, instantiates their
 * module classes on demand and helps the runtime find their dependent assemblies. The constructor
 * reads records keyed by GUID and gathers probe directories. LoadModule guards against recursion
 * and delegates to load and LoadModuleAssembly. On failure it shows an error dialog that can mark
 * the module skipped in the per-user registry. While an assembly loads, _loadedModuleImpl lets
 * OnAssemblyResolve map the module's own name to its code base; otherwise resolution searches the
 * probe directories.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Devart.SytaTor {
	public class ModuleManager : IModuleManager, IService {
		#region Fields

		/// <summary>
		/// Module records keyed by module GUID, filled from the registry in the constructor.
		/// </summary>
		private Hashtable _hashtable = new Hashtable();
		/// <summary>
		/// GUIDs of instantiated modules in load order, so UnloadAllModules can detach them in
		/// reverse.
		/// </summary>
		private ArrayList _loadedModules = new ArrayList();
		/// <summary>
		/// GUIDs whose load is in progress; LoadModule pushes and pops entries around load to
		/// detect a recursive load of the same module.
		/// </summary>
		private ArrayList _loadingStack = new ArrayList();

		/// <summary>
		/// Set only while LoadModuleAssembly runs, and tells OnAssemblyResolve which module is
		/// loading.
		/// </summary>
		private ModuleRecord _loadedModuleImpl = null;

		#region Probe paths

		/// <summary>
		/// Lower-cased directory paths without duplicates, searched for the short assembly name
		/// plus ".dll" when an assembly cannot be resolved.
		/// </summary>
		private ArrayList _probePaths = new ArrayList();

		#endregion Probe paths

		#endregion Fields


		#region Constructors

		public ModuleManager() {
			// Hooked before any module assembly is loaded, so dependency lookups can go through
			// OnAssemblyResolve.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

			RegistryLoadModules();

			foreach (ModuleRecord moduleInfo in _hashtable.Values) {
				AddProbePath(moduleInfo);
			}
		}

		#region Load modules

		internal void LoadStartupModules() {
			foreach (ModuleRecord moduleInfo in _hashtable.Values) {
				// Only records whose LoadBehavior value has bit 1 set load at startup; for example
				// 3 loads and 2 does not.
				if ((moduleInfo.priority & 1) != 0)
					this.LoadModule(moduleInfo.ModuleId);
			}
		}

		#endregion Load modules

		#region Unload modules

		internal void UnloadAllModules() {
			// Detaches in reverse load order. UnloadModule removes each GUID as it goes, which the
			// descending index tolerates.
			for (int i = _loadedModules.Count - 1; i >= 0; i--)
				this.UnloadModule((Guid)_loadedModules[i]);
			_loadedModules.Clear();
		}

		#endregion Unload modules

		#region Reload module

		/// <summary>
		/// Loads and sets up the UI of the given module first, then of each other registered
		/// module. Failures in the others are ignored, so one broken module does not stop the rest.
		/// The requested module is skipped in the second pass only if it produced an instance.
		/// </summary>
		internal void InitializeModuleUI(Guid moduleGuid) {
			bool moduleReloaded = false;

			ModuleRecord moduleInfo = _hashtable[moduleGuid] as ModuleRecord;
			load(moduleInfo);

			if (moduleInfo.module != null) {
				moduleInfo.module.SetupUI();
				moduleReloaded = true;
			}

			foreach (ModuleRecord otherModuleInfo in _hashtable.Values) {
				try {
					if (moduleReloaded && otherModuleInfo.ModuleId == moduleGuid)
						continue;
					load(otherModuleInfo);
					if (otherModuleInfo.module != null)
						otherModuleInfo.module.SetupUI();
				} catch (Exception) {
					continue;
				}
			}

		}

		#endregion Reload module


		internal void ResetSkipFlags() {
			foreach (ModuleRecord moduleInfo in _hashtable.Values) {
				// autoLoad holds the persisted skip flag, so this clears the flag, in memory and
				// in the registry, for each skipped module.
				if (moduleInfo.autoLoad)
					SetSkipped(moduleInfo, false);
			}
		}

		#region Build probe paths

		private void AddProbePath(ModuleRecord moduleInfo) {
			string moduleLocation = null;
			// Prefers the directory of a loaded assembly that is not in the GAC, and otherwise
			// falls back to the registered CodeBase.
			if (moduleInfo.module != null && moduleInfo.assembly == null)
				moduleInfo.assembly = moduleInfo.module.GetType().Assembly;
			if (moduleInfo.assembly != null && !moduleInfo.assembly.GlobalAssemblyCache)
				moduleLocation = moduleInfo.assembly.Location;
			else {
				if (!string.IsNullOrEmpty(moduleInfo.GetOrigin()))
					moduleLocation = moduleInfo.GetOrigin();
			}
			if (moduleLocation == null) return;
			// Lower-casing makes the Contains check ignore the case of paths.
			moduleLocation = Path.GetDirectoryName(moduleLocation).ToLower();
			if (!_probePaths.Contains(moduleLocation))
				_probePaths.Add(moduleLocation);
		}

		#endregion


		#region Registry

		private void RegistryLoadModules() {
			RegistryKey modulesKey = null;

			try {
				// A missing or unreadable key is tolerated; without a Modules key, no module is
				// registered.
				modulesKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Modules", false);
			} catch (Exception) {
			}

			if (modulesKey == null)
				return;

			string[] subKeyNames = null;

			try {
				subKeyNames = modulesKey.GetSubKeyNames();
			} catch (Exception) {
			}

			try {
				if (subKeyNames != null) {
					foreach (string subKeyName in subKeyNames) {
						RegistryKey moduleKey = null;

						try {
							moduleKey = modulesKey.OpenSubKey(subKeyName, false);
						} catch (Exception) {
						}

						if (moduleKey == null) {
							continue;
						}

						try {
							// A subkey whose name is not a GUID throws here and is skipped by the
							// catch; the subkey is closed either way.
							Guid moduleId = new Guid(subKeyName);
							ModuleRecord moduleInfo = new ModuleRecord(moduleId);

							// The key's default value is the display name, and Class names the
							// type that load instantiates.
							moduleInfo.SetName(moduleKey.GetValue(null, "") as string);
							moduleInfo.SetAssemblyName(moduleKey.GetValue("Assembly", "") as string);
							moduleInfo.SetOrigin(moduleKey.GetValue("CodeBase", "") as string);
							moduleInfo.notes = moduleKey.GetValue("Class", "") as string;
							moduleInfo.descriptionKey = moduleKey.GetValue("DescriptionResourceName", "") as string;

							try {
								// A LoadBehavior value that is not a DWORD leaves priority at its
								// default.
								moduleInfo.priority = (int)moduleKey.GetValue("LoadBehavior", 0);
							} catch {
							}

							// autoLoad receives the per-user skip flag, so a skipped module is
							// never loaded by LoadModule or load.
							moduleInfo.autoLoad = ModuleSkippedGuid(moduleId);

							_hashtable[moduleId] = moduleInfo;
						} catch (Exception) {
						} finally {
							moduleKey.Close();
						}
					}
				}
			} finally {
				modulesKey.Close();
			}
		}

		#endregion Registry

		#region Module file operations

		/// <summary>
		/// Loads the assembly at most once per record. isLoaded is set true only when loading
		/// throws, with the exception kept in loadError, and callers read isLoaded as the failure
		/// signal.
		/// </summary>
		internal void LoadModuleAssembly(ModuleRecord moduleInfo) {
			if (moduleInfo.assembly == null) {
				lock (this) {
					try {
						_loadedModuleImpl = moduleInfo;

						// For the BDS IDE type, an existing file is loaded by path; otherwise
						// AssemblyName is treated as an assembly display name.
						if ((ServiceManager.Shell.IdeType == "BDS") && File.Exists(moduleInfo.AssemblyName))
							moduleInfo.assembly = Assembly.LoadFrom(moduleInfo.AssemblyName);
						else
							moduleInfo.assembly = Assembly.Load(moduleInfo.AssemblyName);

						if (moduleInfo.assembly == null) {
							throw new Exception(string.Format(
							  "Assembly '{0}' could not be loaded.",
							  moduleInfo.AssemblyName));
						}
						moduleInfo.isLoaded = false;
						moduleInfo.loadError = null;

						AddProbePath(moduleInfo);
					} catch (Exception e) {
						moduleInfo.isLoaded = true;
						moduleInfo.loadError = e;
					} finally {
						_loadedModuleImpl = null;
					}
				}
			}
		}

		#endregion Module file operations

		#region Load and unload methods

		/// <summary>
		/// Instantiates the type named by the Class value, through a public parameterless
		/// constructor or else the first public static property returning that same type. A failure
		/// sets isInitialized true and keeps the exception in loadError instead of throwing.
		/// Success clears both and records the GUID in _loadedModules.
		/// </summary>
		private void load(ModuleRecord moduleInfo) {
			if (moduleInfo.module == null && !moduleInfo.autoLoad) {
				try {
					LoadModuleAssembly(moduleInfo);
					if (moduleInfo.isLoaded)
						return;
					Type baseModuleImp = moduleInfo.assembly.GetType(moduleInfo.notes);
					if (baseModuleImp != null) {
						ConstructorInfo moduleTypeInfo = baseModuleImp.GetConstructor(new Type[0]);

						// If we have default public constructor, use it
						if (moduleTypeInfo != null) {
							moduleInfo.module = (IModule)moduleTypeInfo.Invoke(new Object[0]);
						} else {
							// Else try to seek for a static property of this type. It will be used
							PropertyInfo[] moduleTypeProperties = baseModuleImp.GetProperties();
							foreach (PropertyInfo prop in moduleTypeProperties) {
								MethodInfo getProp = prop.GetGetMethod();
								if (getProp.IsPublic && getProp.IsStatic && getProp.ReturnType.Equals(baseModuleImp)) {
									moduleInfo.module =
									  (IModule)getProp.Invoke(null, new Object[0]);
									break;
								}
							}
						}
					}

					if (moduleInfo.module == null)
						throw new DbToolsException(
						  string.Format("Failed to load module {0}.", moduleInfo.Name));

					moduleInfo.isInitialized = false;
					moduleInfo.loadError = null;

					_loadedModules.Add(moduleInfo.ModuleId);
				} catch (Exception e) {
					moduleInfo.isInitialized = true;
					moduleInfo.loadError = e;
				}
			}
		}

		/// <summary>
		/// Stays silent when the exception chain contains an OperationAbortedException. Otherwise
		/// the dialog offers to skip the module, and answering Yes persists the skip flag.
		/// </summary>
		private void loadFailed(ModuleRecord moduleInfo) {
			Exception ex = moduleInfo.loadError;

			while (ex != null) {
				if (ex is OperationAbortedException)
					return;
				ex = ex.InnerException;
			}
			try {
				ModuleLoadingErrorForm errorForm = new ModuleLoadingErrorForm(moduleInfo.ModuleId, moduleInfo.loadError);
				if (errorForm.ShowDialog(ServiceManager.Windows.DialogOwner) == DialogResult.Yes) {
					SetSkipped(moduleInfo, true);
				}
			} catch (InvalidOperationException) {
				// An InvalidOperationException from the dialog is swallowed only while this module
				// is on the loading stack; otherwise it propagates.
				if (!_loadingStack.Contains(moduleInfo.ModuleId))
					throw;
			}
		}

		private bool ModuleSkippedGuid(Guid moduleId) {
			RegistryKey skipKey = null;

			try {
				skipKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot +
					"Modules\\" + moduleId.ToString("B"), false);
			} catch (Exception) {
			}

			if (skipKey == null)
				return false;

			try {
				// SetSkipped stores the flag as the text of a bool, such as "True", so
				// Boolean.Parse reads it back. Any value that cannot be parsed counts as not
				// skipped.
				return Boolean.Parse((string)skipKey.GetValue("Skip", "False"));
			} catch (Exception) {
			} finally {
				skipKey.Close();
			}
			return false;
		}

		private void SetSkipped(ModuleRecord moduleInfo, bool skipped) {
			// The in-memory flag changes even when the registry write fails.
			moduleInfo.autoLoad = skipped;

			RegistryKey skipKey = null;
			try {
				skipKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot +
					"Modules\\" + moduleInfo.ModuleId.ToString("B"));
			} catch (Exception) {
			}

			if (skipKey == null)
				return;

			try {
				skipKey.SetValue("Skip", skipped);
			} catch (Exception) {
			}
			skipKey.Close();
		}

		#endregion Load and unload methods

		#region Assembly resolving

		private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
			Assembly assembly = null;
			if (_loadedModuleImpl != null && !string.IsNullOrEmpty(_loadedModuleImpl.GetOrigin())
			  && File.Exists(_loadedModuleImpl.GetOrigin())) {
				int curly = _loadedModuleImpl.AssemblyName.IndexOf(',');
				string moduleAssemblyShortName;
				if (curly > 0)
					moduleAssemblyShortName = _loadedModuleImpl.AssemblyName.Substring(0, curly);
				else
					moduleAssemblyShortName = _loadedModuleImpl.AssemblyName;
				curly = args.Name.IndexOf(',');
				string argsNameShort;
				if (curly > 0)
					argsNameShort = args.Name.Substring(0, curly);
				else
					argsNameShort = args.Name;
				if (string.Compare(moduleAssemblyShortName, argsNameShort, true) == 0)
					assembly = Assembly.LoadFrom(_loadedModuleImpl.GetOrigin());
			}

			// Otherwise each probe directory is tried in turn for the short name plus ".dll". Load
			// errors are ignored, the first success wins, and null leaves the failure to the
			// runtime.
			if ((assembly == null) && (_probePaths.Count > 0)) {
				string[] argSplit = args.Name.Split(',');
				string argShortAssemblyName = argSplit[0].Trim();

				foreach (string probePath in _probePaths) {
					string probeAssembly = Path.Combine(probePath, argShortAssemblyName + ".dll");
					if (File.Exists(probeAssembly)) {
						try {
							assembly = Assembly.LoadFrom(probeAssembly);
						} catch (Exception) {
						}
					}
					if (assembly != null)
						break;
				}
			}
			return assembly;

		}

		#endregion Assembly resolving

		#endregion Constructors


		#region IModuleManager Members

		public Guid[] GetModuleList() {
			ICollection keys = this._hashtable.Keys;
			Guid[] ret = new Guid[keys.Count];

			int i = 0;
			foreach (Guid key in keys)
				ret[i++] = key;

			return ret;
		}

		public IModuleInfo GetModuleInfo(Guid moduleId) {
			return _hashtable[moduleId] as ModuleRecord;
		}

		public bool IsModuleLoaded(Guid moduleId) {
			ModuleRecord module = _hashtable[moduleId] as ModuleRecord;

			return module != null && module.module != null;
		}

		public bool IsModuleRegistered(Guid moduleId) {
			return ( _hashtable[moduleId] != null );
		}

		public virtual IModule LoadModule(Guid moduleId) {
			ModuleRecord moduleInfo;
			// The lock is reentrant on one thread, so a module whose Attach loads another module
			// can re-enter; _loadingStack catches a cycle back to the same GUID.
			lock (_hashtable) {
				moduleInfo = _hashtable[moduleId] as ModuleRecord;

				// An unregistered GUID gets a temporary record with a generic error, which brings
				// up the error dialog and yields null; the record is not stored.
				if (moduleInfo == null) {
					moduleInfo = new ModuleRecord(moduleId);
					moduleInfo.loadError = new DbToolsException();
					loadFailed(moduleInfo);
					return null;
				}

				// An already instantiated or skipped module is left alone, and its existing
				// instance, or null, is returned.
				if (moduleInfo.module == null && !moduleInfo.autoLoad) {
					if (_loadingStack.Contains(moduleId))
						throw new InvalidOperationException(
						  string.Format("You cannot recursively loading the same module {0}.", moduleId.ToString("B")));

					_loadingStack.Add(moduleId);
					try {
						load(moduleInfo);
						// Either flag means load failed; otherwise the new instance's Attach runs.
						// If anything here throws, the instance is dropped and the exception is
						// rethrown.
						if (moduleInfo.isLoaded || moduleInfo.isInitialized) {
							loadFailed(moduleInfo);
						} else
							moduleInfo.module.Attach();
					} catch (Exception ex) {
						moduleInfo.module = null;
						throw ex;
					} finally {
						// Pops the entry pushed above, so nested loads unwind in stack order.
						_loadingStack.RemoveAt(_loadingStack.Count - 1);
					}
				}
			}
			return moduleInfo.module;
		}

		public void UnloadModule(Guid moduleId) {
			ModuleRecord moduleInfo;
			lock (_hashtable) {
				moduleInfo = _hashtable[moduleId] as ModuleRecord;

				if (moduleInfo != null && moduleInfo.module != null) {
					try {
						// Detach errors are ignored, so the record is always cleared and the GUID
						// removed from _loadedModules.
						moduleInfo.module.Detach();
					} catch (Exception) {
					}
					moduleInfo.module = null;
					_loadedModules.Remove(moduleId);
				}
			}
		}

		/// <summary>
		/// Installs an externally created instance for a registered module that has none yet. It
		/// marks the record loaded without touching its assembly and adds the module's directory to
		/// the probe paths.
		/// </summary>
		public void SetModuleInstance(Guid moduleId, IModule module) {
			lock (_hashtable) {
				ModuleRecord moduleInfo = _hashtable[moduleId] as ModuleRecord;
				if (moduleInfo == null)
					throw new ArgumentException("Module must be registered.");
				if (moduleInfo.module != null)
					throw new InvalidOperationException(
					  "Module instance is already created and connot be replaced.");

				if (module == null)
					throw new ArgumentException(
					  "Parameter 'module' must be a reference to an instance of an object.");

				moduleInfo.module = module;

				moduleInfo.isLoaded = false;
				moduleInfo.isInitialized = false;
				moduleInfo.loadError = null;

				_loadedModules.Add(moduleId);

				AddProbePath(moduleInfo);
			}
		}


		#endregion

		#region IDisposable Members

		public void Unload() {
			// A new delegate for the same method and target compares equal, so this removes the
			// handler added in the constructor.
			AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(OnAssemblyResolve);
		}

		#endregion
	}
}
