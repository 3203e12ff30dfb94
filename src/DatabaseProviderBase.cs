/*
 * Describes a database provider by id, module id and display name, and loads its object factory
 * from the module manager on demand. Initialize does nothing when the shell's IDE type is VS. A
 * failed load is kept in LoadError: an aborted operation is rethrown as is and retried on the next
 * call, while any other failure becomes a DbToolsException, then and on every later Initialize.
 */
using System;
using Devart.SytaTor;

internal class DatabaseProviderBase : IDatabaseProvider
{
  protected Guid ProviderGuid;
  protected Guid ModuleIdentifier;
  protected IDatabaseProviderObjectFactory ObjectFactory;
  protected string DisplayLabel = "";
  protected Exception LoadError = null;

  public DatabaseProviderBase(Guid providerGuid, Guid moduleId, string displayName)
  {
    ProviderGuid = providerGuid;
    ModuleIdentifier = moduleId;
    this.DisplayLabel = displayName;
  }

  public string DisplayName
  {
    get { return this.DisplayLabel; }
  }

  public void SetDisplayName(string value)
  {
    this.DisplayLabel = value;
  }

  public IDatabaseProviderObjectFactory GetObjectFactory()
  {
    return ObjectFactory;
  }

  public Guid Guid
  {
    get { return ProviderGuid; }
  }

  public Guid ModuleId
  {
    get { return ModuleIdentifier; }
  }

  /// <summary>
  /// Also true before any load has been tried.
  /// </summary>
  internal bool IsLoaded()
  {
    return this.LoadError == null;
  }

  public object CreateObject(string objectType)
  {
    // Initialize runs unless a factory exists and only Factory or ProductInfo is asked for;
    // ProductInfo with a loaded factory goes straight to it, while Factory with none first tries a
    // load and may still return null.
    if (ObjectFactory == null || (objectType != "Factory" && objectType != "ProductInfo"))
      Initialize();

    if (objectType == "Factory")
      return ObjectFactory;
    if (ObjectFactory == null)
      return null;
    return ObjectFactory.CreateObject(objectType);
  }

  public virtual void Initialize()
  {
    if (ServiceManager.Shell.IdeType != "VS")
    {
      RethrowLoadError(false);
      if (ObjectFactory == null)
      {
        try
        {
          ObjectFactory = (IDatabaseProviderObjectFactory)(ServiceManager.Modules as ModuleManager).LoadModule(ModuleIdentifier);
        }
        catch (Exception ex)
        {
          this.LoadError = ex;
          RethrowLoadError(true);
          throw;
        }
      }
    }
  }

  /// <summary>
  /// With rethrowAbort false, a stored abort is ignored so that Initialize can retry the load.
  /// </summary>
  protected void RethrowLoadError(bool rethrowAbort)
  {
    if (this.LoadError is OperationAbortedException && rethrowAbort)
      throw this.LoadError;
    if (this.LoadError != null && !(this.LoadError is OperationAbortedException))
      throw new DbToolsException(string.Format("Failed to load database provider for {0}.", DisplayName), this.LoadError);
  }
}
