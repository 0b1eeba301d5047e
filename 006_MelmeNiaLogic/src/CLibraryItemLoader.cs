using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace MelmeNia.Logic
{
  /// <summary>
  /// Resolves library item paths to the user's configured folders and keeps loaded items cached by
  /// resolved path for the loader's lifetime.
  /// </summary>
  public class CLibraryItemLoader
  {
    public const string def_sLibraryConfigFile = "MelmeNia.lib";

    private static CAppSettings m_oAppSettings = CAppSettings.GetInstance();

    private Dictionary<string, CLibraryItem> m_diLibraryItems = new Dictionary<string, CLibraryItem>(256); // note: stores CLibraryItem instances for memory and read disk access usage optimalization

    public CLibraryItemLoader()
    {
    }

    /// <summary>
    /// Gets library config file full path name for specified library folder
    /// </summary>
    /// <param name="i_sLibraryFolder">Full path of the library folder</param>
    /// <returns>Returns NULL string if failed</returns>
    public static string GetLibraryConfigFile(string i_sLibraryFolder)
    {
      if (CoreUtils.IsEmptyString(i_sLibraryFolder)) return null;
      return Path.Combine(i_sLibraryFolder, def_sLibraryConfigFile);
    }

    /// <summary>
    /// Gets library config data for specified library folder
    /// </summary>
    /// <param name="i_sLibraryFolder">Full path of the library folder</param>
    /// <returns>Returns NULL reference if failed</returns>
    public static LibraryConfig GetLibraryConfig(string i_sLibraryFolder)
    {
      // An empty config is created first so a missing file yields defaults rather than null; null
      // is returned only for an empty folder path.
      LibraryConfig oLibraryConfig = new LibraryConfig();
      string sLibraryConfigFile = GetLibraryConfigFile(i_sLibraryFolder);
      if (CoreUtils.IsEmptyString(sLibraryConfigFile)) return null;

      if (File.Exists(sLibraryConfigFile))
      {
        try
        {
          oLibraryConfig.ReadXml(sLibraryConfigFile);
        }
        catch (Exception oException)
        {
          LogEx.Log(oException.ToString());
          DateTime oDateTime = DateTime.Now;
          // The backup name swaps only the file name for a timestamped
          // "MelmeNia_Y_M_D_h_m_s.Failed" name in the same folder, e.g.
          // "MelmeNia_2024_3_7_9_5_12.Failed" with unpadded parts.
          string sFailedPath = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}.Failed", Path.GetFileNameWithoutExtension(def_sLibraryConfigFile), oDateTime.Year, oDateTime.Month, oDateTime.Day, oDateTime.Hour, oDateTime.Minute, oDateTime.Second);
          string sFailedFile = sLibraryConfigFile.Replace(def_sLibraryConfigFile, sFailedPath);
          // The unreadable file is copied aside and then deleted, so the next load finds no file
          // and starts from empty settings instead of failing again; the empty config is still
          // returned here.
          File.Copy(sLibraryConfigFile, sFailedFile);
          File.Delete(sLibraryConfigFile);
        }
      }
      return oLibraryConfig;
    }

    /// <summary>
    /// Loads the library item from memory if library items is loaded in memory or from disk if not
    /// </summary>
    /// <param name="i_eItemType">Type of the item</param>
    /// <param name="i_sItemPath">Full library tile image path name</param>
    public CLibraryItem LoadLibraryItem(CLibraryItem.EItemType i_eItemType, string i_sItemPath)
    {
      return LoadLibraryItem_Private(i_eItemType, i_sItemPath);
    }

    #region Helper Functions

    private CLibraryItem LoadLibraryItem_Private(CLibraryItem.EItemType i_eItemType, string i_sItemPath)
    {
      if (CoreUtils.IsEmptyString(i_sItemPath))
      {
        return null;
      }

      // Replace standard library path prefix by user library config path prefix

      string sItemPath = i_sItemPath;

      if (i_eItemType == CLibraryItem.EItemType.eTile)
      {
        // Stored paths carry the standard library prefix; swapping it for the user's folder lets
        // one document resolve against any configured library location.
        sItemPath = i_sItemPath.Replace(CAppSettings.def_sRelativeFolder_LibraryTiles, m_oAppSettings.p_sFolder_LibraryTiles);
      }
      else if (i_eItemType == CLibraryItem.EItemType.eObject)
      {
        sItemPath = i_sItemPath.Replace(CAppSettings.def_sRelativeFolder_LibraryObjects, m_oAppSettings.p_sFolder_LibraryObjects);
      }
      else
      {
        return null;
      }

      // Load library config data

      LibraryConfig oLibraryConfig = CLibraryItemLoader.GetLibraryConfig(Path.GetDirectoryName(sItemPath));

      // Check already loaded library item and load library item if not

      CLibraryItem oLibraryItem = null;

      // The cache key is the resolved path, so items from the same file share one instance and are
      // read from disk once per loader.
      if (!m_diLibraryItems.ContainsKey(sItemPath))
      {
        // Load library item

        string sItemFile = Path.GetFileName(sItemPath);
        oLibraryItem = new CLibraryItem(i_eItemType, true, sItemFile, sItemPath);
        // A failed read is not cached, so the next call for the same path tries the disk again.
        if (!oLibraryItem.ReadLibraryConfigData(oLibraryConfig))
        {
          return null;
        }

        m_diLibraryItems[sItemPath] = oLibraryItem;
      }
      else
      {
        oLibraryItem = m_diLibraryItems[sItemPath];
      }

      return oLibraryItem;
    }

    #endregion
  }
}
