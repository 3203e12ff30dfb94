/*
 * Builds the list of database providers from the registry when the list is constructed and lets
 * callers look them up. Init reads the subkeys under the shell's registry root plus
 * "DatabaseProviders". Each subkey name must parse as a GUID and carry a "Module" GUID value, and
 * the virtual CreateProvider turns each valid entry into an item. The indexer accepts an int
 * position, a Guid, or a string that is either GUID text or a display name, and throws
 * DbToolsException when nothing matches.
 */
using System;
using System.Collections;
using Devart.SytaTor;

internal class ProviderRegistryList : CollectionBase, IDatabaseProviderService
{
    public ProviderRegistryList()
    {
        Init();
    }

    public IDatabaseProvider this[object index]
    {
        get
        {
            if (index.GetType() == typeof(int))
            {
                // An out-of-range position throws from the underlying list rather than
                // DbToolsException.
                return (IDatabaseProvider)List[(int)index];
            }
            else if (index.GetType() == typeof(Guid))
            {
                IDatabaseProvider provider = FindProviderByGuid((Guid)index);
                if (provider != null)
                    return provider;
            }
            else if (index.GetType() == typeof(string))
            {
                // The string is tried as GUID text first, and names are compared only if it does
                // not parse. A well-formed GUID that matches no provider therefore throws without
                // any name lookup.
                string stringId = (string)index;
                try
                {
                    Guid id = new Guid(stringId);
                    IDatabaseProvider provider = FindProviderByGuid(id);
                    if (provider != null)
                        return provider;
                }
                catch (FormatException)
                {
                    foreach (IDatabaseProvider provider in List)
                    {
                        // Comparison is case-insensitive through ToLower, and providers with empty
                        // display names never match.
                        if (provider.DisplayName.Length > 0 && provider.DisplayName.ToLower() == stringId.ToLower())
                            return provider;
                    }
                }
            }
            // Reached for an unmatched Guid or string and for any other index type.
            throw new DbToolsException(SR.UnknownProvider);
        }
    }

    /// <summary>
    /// Linear scan returning the first provider with that GUID, or null when none matches.
    /// </summary>
    public IDatabaseProvider FindProviderByGuid(Guid providerGuid)
    {
        foreach (IDatabaseProvider provider in List)
        {
            Guid guid = provider.Guid;
            if (guid.Equals(providerGuid))
                return provider;
        }

        return null;
    }

    /// <summary>
    /// Called by Init for each valid registry entry, so a subclass can override it to supply its
    /// own provider objects.
    /// </summary>
    protected virtual DatabaseProviderBase CreateProvider(Guid providerId, Guid moduleId, string displayName)
    {
        return new DatabaseProviderBase(providerId, moduleId, displayName);
    }
    
    /// <summary>
    /// Registry failures are absorbed. A missing or unopenable root key or an unreadable subkey
    /// list leaves the list empty, and a bad entry is skipped without affecting the others.
    /// </summary>
    private void Init()
    {
        Microsoft.Win32.RegistryKey key = null;
        Exception ex;
        try
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "DatabaseProviders", false);
        }
        catch (Exception exception)
        {
            ex = exception;
            return;
        }
        if (key != null)
        {
            try
            {
                string[] subKeyNames = null;
                try
                {
                    subKeyNames = key.GetSubKeyNames();
                }
                catch (Exception exception)
                {
                    ex = exception;
                }
                if (subKeyNames != null)
                {
                    foreach (string subKeyName in subKeyNames)
                    {
                        Guid providerId = Guid.Empty;
                        try
                        {
                            // A subkey whose name is not a GUID is skipped.
                            providerId = new Guid(subKeyName);
                        }
                        catch (Exception exception)
                        {
                            ex = exception;
                            continue;
                        }
                        Microsoft.Win32.RegistryKey providerKey = null;
                        try
                        {
                            providerKey = key.OpenSubKey(subKeyName, false);
                        }
                        catch (Exception exception)
                        {
                            ex = exception;
                        }
                        if (providerKey != null)
                        {
                            try
                            {
                                Guid moduleId = Guid.Empty;
                                try
                                {
                                    // A missing or malformed "Module" value leaves moduleId empty,
                                    // and the check below then skips the provider.
                                    string moduleText = (string)providerKey.GetValue("Module");
                                    if (moduleText != null)
                                        moduleId = new Guid(moduleText);
                                }
                                catch
                                {
                                }
                                if (moduleId == Guid.Empty)
                                    continue;
                                try
                                {
                                    // The display name comes from the "Name" value, with null as
                                    // the fallback.
                                    string displayName = Devart.SytaTor.Utils.MiscUtils.GetStringResource(providerKey, "Name", null);
                                    DatabaseProviderBase provider = CreateProvider(providerId, moduleId, displayName);
                                    List.Add(provider);
                                    continue;
                                }
                                catch (System.IO.FileNotFoundException fileNotFound)
                                {
                                    // A missing file while creating the provider is reported and
                                    // the entry skipped, while any other exception here escapes
                                    // from the constructor.
                                    ServiceManager.HandleException(this, new DbToolsException(fileNotFound.Message, fileNotFound));
                                    continue;
                                }
                            }
                            finally
                            {
                                // The continue statements above still pass through this finally,
                                // so each opened provider key is closed.
                                providerKey.Close();
                            }
                        }
                    }
                }
            }
            finally
            {
                key.Close();
            }
        }
    }
}
