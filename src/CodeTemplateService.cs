/*
 * Loads one code template hierarchy per database provider from subkeys of the shell's registry
 * root and keeps them in a map keyed by provider Guid. The constructor registers the popup
 * providers and then calls Load, so the map is filled as soon as the object exists. Callers then
 * look up a hierarchy by provider, list all hierarchies, or search one provider's hierarchy by
 * shortcut keywords. Unload saves every hierarchy and empties the map, after which each lookup
 * returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.CodeTemplates;

/// <summary>
/// Conteins methods for working with code template hierarchies of database providers.
/// </summary>
internal sealed class CodeTemplateService : ICodeTemplateManager, IService
{
    #region Static Methods

    /// <summary>
    /// Adds the insert and preview-toggle commands; the module's SetupUI calls this while it builds
    /// its command UI.
    /// </summary>
    public static void RegisterCommands()
    {
        ICommandService commandService = ServiceManager.Commands;
        commandService.AddCommand( "InsertIntoDocument", "CodeTemplates", "Sql", CodeTemplatesSR.InsertIntoDocumentCmdText, CodeTemplatesSR.InsertIntoDocumentCmdTooltip,
            429, CommandFlags.Editor );
        commandService.AddCommand( "TogglePreview", "CodeTemplates", "View", CodeTemplatesSR.TogglePreviewCmdText, CodeTemplatesSR.TogglePreviewCmdTooltip,
            426, CommandFlags.None );
    }

    #endregion

    #region Fields

    /// <summary>
    /// Maps a provider Guid to its CodeTemplateHierarchy, kept in key order; Load adds at most one
    /// entry per provider.
    /// </summary>
    private SortedList _hierarchies = new SortedList( 1 );

    #endregion

    #region Constructors

    /// <summary>
    /// CodeTemplateNode and CodeTemplateCollection each get their own CodeTemplatePopupProvider,
    /// built with that type.
    /// </summary>
    public CodeTemplateService()
    {
        ( (IPopupService) ServiceManager.CommandBars ).RegisterPopupProvider(
            typeof( CodeTemplateHierarchy ), new TemplateHierarchyPopupProvider() );
        Type type;
        type = typeof( CodeTemplateNode );
        ( (IPopupService) ServiceManager.CommandBars ).RegisterPopupProvider(
            type, new CodeTemplatePopupProvider( type ) );
        type = typeof( CodeTemplateCollection );
        ( (IPopupService) ServiceManager.CommandBars ).RegisterPopupProvider(
            type, new CodeTemplatePopupProvider( type ) );

        Load();
    }

    #endregion

    #region Internal Methods

    internal IList GetHierarchyList()
    {
        // Values come back in the sorted order of their provider Guid keys.
        return _hierarchies.GetValueList();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Read or access errors on the root key, on the subkey list or on any single subkey are traced
    /// and skipped, so a failure leaves the map empty or partly filled and never throws.
    /// </summary>
    private void Load()
    {
        RegistryKey rootKey = null;
        try
        {
            rootKey = Registry.LocalMachine.OpenSubKey( ServiceManager.Shell.RegistryRoot + "CodeTemplates", false );
        }
        catch( System.Security.SecurityException ex )
        {
            Tracer.WriteException( ex );
        }
        catch( System.ArgumentException ex )
        {
            Tracer.WriteException( ex );
        }
        if( rootKey == null )
            return;

        try
        {
            string[] keys = null;
            try
            {
                keys = rootKey.GetSubKeyNames();
            }
            catch( System.ArgumentException ex )
            {
                Tracer.WriteException( ex );
            }
            catch( System.Security.SecurityException ex )
            {
                Tracer.WriteException( ex );
            }
            if( keys != null )
            {
                foreach( string key in keys )
                {
                    RegistryKey k = null;
                    try
                    {
                        k = rootKey.OpenSubKey( key, false );
                    }
                    catch( System.ArgumentException ex )
                    {
                        Tracer.WriteException( ex );
                    }
                    catch( System.Security.SecurityException ex )
                    {
                        Tracer.WriteException( ex );
                    }
                    if( k != null )
                    {
                        try
                        {
                            // The 'as string' cast turns a value stored as another registry type
                            // into null, and the check below then skips that entry.
                            string providerIdString = k.GetValue( "ProviderId", String.Empty ) as string;
                            string rootDirectory = k.GetValue( "RootDirectory", String.Empty ) as string;
                            if( String.IsNullOrEmpty( rootDirectory ) || String.IsNullOrEmpty( providerIdString ) )
                                continue;

                            Guid provider = Guid.Empty;
                            try
                            {
                                // A string that is not a valid Guid throws here; the catch leaves
                                // provider at Guid.Empty and the entry is skipped.
                                provider = new Guid( providerIdString );
                            }
                            catch
                            {
                            }
                            if( provider == Guid.Empty )
                                continue;
                            // When two subkeys name the same provider, the first one enumerated
                            // wins; without this check SortedList.Add would throw on the duplicate
                            // key.
                            if( _hierarchies[provider] != null )
                                continue;

                            // The provider must already be registered with the shell, otherwise
                            // the entry is ignored.
                            IDatabaseProvider dbp = ServiceManager.Providers[provider];
                            if( dbp == null )
                                continue;

                            CodeTemplateHierarchy ch = new CodeTemplateHierarchy( dbp, rootDirectory, ServiceManager.Images.ImageList );
                            _hierarchies.Add( provider, ch );
                        }
                        finally
                        {
                            // Runs on the continue paths too, so every subkey that was opened gets
                            // closed.
                            k.Close();
                        }
                    }
                }
            }
        }
        finally
        {
            rootKey.Close();
        }
    }

    #endregion

    #region ICodeTemplateManager Members

    [System.Runtime.CompilerServices.IndexerName( "Item" )]
    public ICodeTemplateHierarchy this[Guid provider]
    {
        get
        {
            // Returns null for a provider that Load did not add or after Unload has cleared the
            // map.
            return (ICodeTemplateHierarchy) _hierarchies[provider];
        }
    }

    public ICodeTemplate CreateTemplate( string filePath )
    {
        return new CodeTemplate( filePath );
    }

    public object FindTemplateByShortcut( Guid provider, IList<string> keywords, out int matchCount )
    {
        // matchCount stays 0 whenever null is returned here: for null or empty keywords and for an
        // unknown provider.
        matchCount = 0;
        if( keywords == null || keywords.Count < 1 )
            return null;

        ICodeTemplateHierarchy hierarchy = _hierarchies[provider] as ICodeTemplateHierarchy;
        if( hierarchy != null )
            return hierarchy.FindSnippetByShortcut( keywords, out matchCount );
        return null;
    }

    #endregion

    #region IModuleService Members

    public void Unload()
    {
        // Saving happens before Clear, because Clear drops the only references this class holds.
        foreach( CodeTemplateHierarchy hierarchy in _hierarchies.Values )
        {
            hierarchy.SaveChanges();
        }
        _hierarchies.Clear();
    }

    #endregion
}
