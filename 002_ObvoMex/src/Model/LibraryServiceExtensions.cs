/*
 * Extension helpers that create model objects from library items: the "OrDefault" variants turn
 * any exception into null. It also resolves an extension library's path, falling back to
 * OldLibraryPathResolver.
 */
using System.Diagnostics;
using BelviNia.Model;
using BelviNia.Utils;
using static BelviNia.Model.ExtensionLibraryUtils;
using static ObvoMex.Model.LibraryService;

namespace ObvoMex.Model
{
  public static class LibraryServiceExtensions
  {
    /// <summary>
    /// Any exception from Create, including LibraryException, is caught and turned into null.
    /// </summary>
    public static T CreateOrDefault<T>(this ILibraryService self, ILibraryItem<T> item) where T : class, IObjectName
    {
      try
      {
        return self.Create<T>(item);
      }
      catch
      {
        return default(T);
      }
    }

    public static T CreateByNameOrDefault<T>(this ILibraryService self, string item = "") where T : class, IObjectName
    {
      try
      {
        return self.CreateByName<T>(item);
      }
      catch
      {
        return default(T);
      }
    }

    /// <summary>
    /// A null item creates by the name "", and an item of another model type throws
    /// LibraryException. Otherwise the item's Data is cloned, which may first load it from its
    /// file.
    /// </summary>
    public static T Create<T>(this ILibraryService self, ILibraryItem item = null) where T : class, IObjectName
    {
      if (item == null)
      {
        return self.CreateByName<T>("");
      }
      if (!(item is ILibraryItem<T> library_item))
      {
        throw new LibraryException("Item is not specified.");
      }
      return library_item.Data.Clone();
    }

    /// <summary>
    /// There are three fallbacks to the old resolver: no extensions, no extension selected as
    /// supported, and no path returned for the selected one.
    /// </summary>
    public static string ExtensionLibraryPathResolver(IExtensionLibrary self)
    {
      if (self.Extensions == null || self.Extensions.Count == 0)
      {
        return OldLibraryPathResolver(self);
      }
      ExtensionLibrary selected = ExtensionLibraryUtils.Select(self.Extensions);
      if (selected == null)
      {
        Trace.TraceWarning("could not found supported extension library");
        return OldLibraryPathResolver(self);
      }
      string path = Instance.GetExtensionLibraryPath(selected.Id, selected.Name);
      if (path == null)
      {
        return OldLibraryPathResolver(self);
      }
      return path;
    }
  }
}
