/*
 * Checks and repairs one library item's name and file. It logs a mismatch between the item name
 * and the data name, trims surrounding whitespace, flags names that look like copies, renames the
 * file to match the name, and logs a file outside the group's folder. CheckName runs these in a
 * fixed order so the trim happens before the expected file name is derived. With
 * PromptBeforeChanges off, every fix is applied and logged.
 */
namespace ObvoMex.Utils
{
    using ObvoMex.Model;
    using BelviNia.Utils;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;

    public static class LibraryItemNameUtils
    {
        public static void CheckName(LibraryBuilderContext context)
        {
            CheckItemNameVsComponentName(context);
            CheckExtraWhitespace(context);
            CheckForSuspiciousPatterns(context);
            CheckFilename(context);
            CheckPath(context);
        }

        private static void CheckItemNameVsComponentName(LibraryBuilderContext context)
        {
            var item = context.CurrentItem;

            // Log only; neither name is changed.
            if (item.Name != item.Data.Name)
                context.Log.AppendLine($"{item.Name} != {item.Data.Name} in {item.FileName}");
        }

        private static void CheckExtraWhitespace(LibraryBuilderContext context)
        {
            var item = context.CurrentItem;

            if (NeedsTrim(item))
            {
                var msgResult = MessageBoxResult.Yes;

                if (context.PromptBeforeChanges)
                {
                    msgResult = MessageBox.Show($"Trim leading/trailing space from component name for {item.Name}?", $"Component name has extra white space", MessageBoxButton.YesNo);
                }

                if (msgResult == MessageBoxResult.Yes)
                {
                    context.Log.AppendLine($"Removed leading and/or trailing spaces from component name: '{item.Name}'");
                    DoTrim(item);
                }
                else
                {
                    context.Log.AppendLine($"Extra leading and/or trailing spaces not removed from component name: '{item.Name}'");
                }
            }
        }

        private static void CheckForSuspiciousPatterns(LibraryBuilderContext context)
        {
            var item = context.CurrentItem;

            // The match is case-insensitive, so "Copy", "COPY" and "copy" are all flagged, even
            // inside longer words.
            if (item.Name.ToLower().Contains("copy"))
            {
                context.Log.AppendLine($"Found suspicious string 'Copy' in component name: '{item.Name}'");
            }

            // Matches a single digit in parentheses: "Gen (2)" is flagged, "Gen (12)" is not.
            if (Regex.IsMatch(item.Name, @"\(\d\)"))
                context.Log.AppendLine($"Found suspicious string '(#)' in component name: '{item.Name}'");
        }

        private static void CheckFilename(LibraryBuilderContext context)
        {
            var item = context.CurrentItem;

            // The expected file name is derived from the current, possibly trimmed, item name; a
            // differing FileName triggers the rename below.
            var cleanedItemFileName = StringExtensions.ToValidFilename(item.Name, ".xml");
            if (cleanedItemFileName != item.FileName)
            {
                var msgResult = MessageBoxResult.Yes;

                if (context.PromptBeforeChanges)
                {
                    msgResult = MessageBox.Show($"Change filename {item.FileName} to {cleanedItemFileName}?", $"Inconsistent file name", MessageBoxButton.YesNo);
                }

                if (msgResult == MessageBoxResult.Yes)
                {
                    context.Log.AppendLine($"Changed filename {item.FileName} to {cleanedItemFileName}");
                    RenameItem(item, cleanedItemFileName);
                }
                else
                {
                    context.Log.AppendLine($"Inconsistent file name: {item.FileName} should be {cleanedItemFileName}");
                }
            }
        }

        private static void CheckPath(LibraryBuilderContext context)
        {
            // Log only; the file is not moved.
            if (context.Group.DirectoryPath != Path.GetDirectoryName(context.CurrentItem.FilePath))
            {
                context.Log.AppendLine($"Inconsistent path name in {context.CurrentItem.FileName}: {context.CurrentItem.FilePath} should be {context.Group.DirectoryPath}");
            }
        }

        private static bool NeedsTrim(LibraryItem item)
        {
            var newName = item.Name.Trim();
            return item.Name != newName;
        }

        private static void DoTrim(LibraryItem item)
        {
            var newName = item.Name.Trim();

            // For speed lets not loop thru all the items and check its ok to change the name
            item.Name = newName;
            // Both the library item and its data receive the trimmed name, so they keep matching.
            item.Data.Name = newName;
        }

        private static void RenameItem(LibraryItem item, string newName)
        {
            // A bare file name is placed in the item's current folder.
            if (!Path.IsPathRooted(newName))
                newName = Path.Combine(Path.GetDirectoryName(item.FilePath), newName);

            // Copy to temp
            var tempName = Path.Combine(Path.GetDirectoryName(item.FilePath), Path.GetRandomFileName() + ".xml");
            // The file goes through a temporary random name; between the delete and the next copy,
            // it exists only under that name.
            File.Copy(item.FilePath, tempName);

            // Delete old
            File.Delete(item.FilePath);

            // Copy temp to new name
            newName = Path.Combine(Path.GetDirectoryName(newName), newName.GetUniqueFilename() + Path.GetExtension(newName));
            // The final name comes from GetUniqueFilename on the requested path plus its
            // extension, and stays in the same folder.
            File.Copy(tempName, newName);

            // Delete temp
            File.Delete(tempName);

            // Fix indexes
            item.FileName = Path.GetFileName(newName);
            // FileName and FilePath are updated only after the copies, so the item then points at
            // the renamed file.
            item.FilePath = newName;
        }
    }
}
