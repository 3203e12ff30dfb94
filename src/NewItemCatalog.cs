/*
 * Builds, once per process, a static catalog of new-item entries read from registry subkeys under
 * the shell's registry root. It also builds paired 16px and 32px image lists whose images share
 * one index per file type. LoadNewItems fills the entry list, the lowercase-keyed lookup table and
 * the two image lists, and it seeds images for built-in kinds. GetIconIndex then serves cached
 * indexes, or it extracts the shell-associated icon for a new extension and appends it. The
 * getters return null until LoadNewItems has run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal sealed class NewItemCatalog
{
  internal const string NewItemDialogKey = "NewItemDialog";
  internal const string SnippetKey = "snippet";

  private static bool loaded = false;
  private static ArrayList newItems = null;
  private static Hashtable newItemsByKey = null;
  private static ImageList largeImages = null;
  private static ImageList smallImages = null;
  /// <summary>
  /// Maps a lowercase extension, or SnippetKey, to the index of its image, which is the same in the
  /// small and the large list.
  /// </summary>
  private static Hashtable imageIndexes = null;

  public NewItemCatalog()
  {
  }

  public static ArrayList GetNewItems()
  {
    return newItems;
  }

  public static Hashtable GetNewItemsByKey()
  {
    return newItemsByKey;
  }

  public static ImageList GetLargeImages()
  {
    return largeImages;
  }

  public static ImageList GetSmallImages()
  {
    return smallImages;
  }

  public static void LoadNewItems()
  {
    // Later calls return at once, so the registry is read only once.
    if (loaded)
      return;

    newItems = new ArrayList();
    newItemsByKey = new Hashtable();
    imageIndexes = new Hashtable();

    RegistryKey rootKey = null;
    try
    {
      // Opened read-only; any failure leaves rootKey null, which gives an empty catalog while the
      // image lists are still built.
      rootKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + NewItemDialogKey, false);
    }
    catch (Exception)
    {
    }

    if (rootKey != null)
    {
      try
      {
        string[] subKeyNames = null;
        try
        {
          subKeyNames = rootKey.GetSubKeyNames();
        }
        catch (Exception)
        {
        }

        if (subKeyNames != null)
        {
          foreach (string subKeyName in subKeyNames)
          {
            RegistryKey itemKey = null;
            try
            {
              itemKey = rootKey.OpenSubKey(subKeyName, false);
            }
            catch (Exception)
            {
            }

            // Subkeys that cannot be opened are skipped without stopping the loop.
            if (itemKey == null)
              continue;

            try
            {
              NewItemEntry entry = new NewItemEntry();
              entry.Name = subKeyName;
              // DisplayName falls back to the subkey name and Description to an empty string when
              // no value is stored.
              entry.DisplayName = MiscUtils.GetStringResource(itemKey, "DisplayName", subKeyName);
              entry.Description = MiscUtils.GetStringResource(itemKey, "Description", "");
              try
              {
                // A missing value keeps the entry's default order; a stored value that is not an
                // int makes the cast throw, and the catch keeps the default.
                entry.DisplayOrder = (int)itemKey.GetValue("DisplayOrder", entry.DisplayOrder);
              }
              catch
              {
              }
              try
              {
                // A FactoryId that is missing or not a valid Guid string leaves the entry's
                // FactoryId unchanged.
                string factoryId = itemKey.GetValue("FactoryId", null) as string;
                if (factoryId != null)
                  entry.FactoryId = new Guid(factoryId);
              }
              catch
              {
              }
              newItems.Add(entry);
              // The key is lowercased, so lookups through GetNewItemsByKey must also use lowercase
              // names.
              newItemsByKey.Add(entry.Name.ToLower(), entry);
            }
            finally
            {
              // Each item key is closed even when building or adding the entry throws.
              itemKey.Close();
            }
          }
          // Entries are sorted only after all of them are collected, using ShellEntryComparer.
          newItems.Sort(new ShellEntryComparer());
        }
      }
      finally
      {
        rootKey.Close();
      }
    }

    largeImages = new ImageList();
    largeImages.ColorDepth = ColorDepth.Depth32Bit;
    largeImages.ImageSize = new Size(32, 32);
    largeImages.TransparentColor = Color.Transparent;

    smallImages = new ImageList();
    smallImages.ColorDepth = ColorDepth.Depth32Bit;
    smallImages.ImageSize = new Size(16, 16);
    smallImages.TransparentColor = Color.Transparent;

    IImageRepository images = ServiceManager.Images;
    IImageRepository largeRepository = new ImageRepository(new Size(32, 32));
    largeRepository.AddImageStrip(typeof(ImageResourceAnchor).Assembly.FullName, "Images.LargeImages.bmp", 18, Color.Fuchsia);

    // The lists are empty here, so these calls give fixed indexes: sql 0, qry 1, txt 2, xml 3,
    // snippet 4.
    AddImages("sql", images.GetImage(509), largeRepository.GetImage(1800));
    AddImages("qry", images.GetImage(508), largeRepository.GetImage(1801));
    AddImages("txt", images.GetImage(139), largeRepository.GetImage(1802));
    AddImages("xml", images.GetImage(140), largeRepository.GetImage(1803));
    AddImages(SnippetKey, images.GetImage(141), largeRepository.GetImage(1804));

    // Set last, so an exception earlier leaves it false and the next call rebuilds everything from
    // scratch.
    loaded = true;
  }

  public static int GetIconIndex(FileIconRequest request)
  {
    string extension;
    if (request.Snippet != null)
      extension = SnippetKey;
    else
      extension = Path.GetExtension(request.checkString).TrimStart('.').ToLower();

    object index = imageIndexes[extension];
    if (index != null)
      return (int)index;

    string filePath;
    if (request.IsExistingFile)
      filePath = request.Name;
    else
    {
      // A file that does not exist yet is stood in for by an empty temp file, named from
      // checkString with "{0}" removed, so the shell can report the icon for its extension; for
      // example "Report{0}.csv" gives "Report.csv". The file is deleted once the icon is read.
      filePath = Path.Combine(FileUtils.GetTempFolderPath(true), request.checkString.Replace("{0}", ""));
      File.Create(filePath).Close();
    }

    Icon icon = Icon.ExtractAssociatedIcon(filePath);
    if (!request.IsExistingFile)
      File.Delete(filePath);

    // -1 means no icon could be obtained; nothing is cached in that case.
    if (icon == null)
      return -1;

    Bitmap bitmap = icon.ToBitmap();
    icon.Dispose();
    // The full bitmap goes to the large list and a 16x16 thumbnail to the small one, and the new
    // index is cached under the extension.
    return AddImages(extension, bitmap.GetThumbnailImage(16, 16, null, IntPtr.Zero), bitmap);
  }

  /// <summary>
  /// Each call adds exactly one image to each list, so the small list's count before adding is a
  /// valid index in both; an existing key is overwritten.
  /// </summary>
  private static int AddImages(string key, Image smallImage, Image largeImage)
  {
    int index = smallImages.Images.Count;
    imageIndexes[key] = index;
    smallImages.Images.Add(smallImage);
    largeImages.Images.Add(largeImage);
    return index;
  }
}
