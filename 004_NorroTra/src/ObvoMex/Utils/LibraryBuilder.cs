/*
 * Walks every library group, validates and repairs its items and files, then saves the library and
 * returns a text log of what was found or changed. For each group, Run checks the default item and
 * duplicate names, runs the per-item checks and writes each item, adds or reports XML files not
 * listed in the group, and finally reorders the group. All steps share one LibraryBuilderContext,
 * whose Group, CurrentItems and CurrentItem are reset as the loop advances and read by every
 * check. Fixes ask through MessageBox only when promptBeforeChanges is true; otherwise they are
 * applied and logged.
 */
namespace ObvoMex.Utils
{
    using ObvoMex.Model;
    using BelviNia.Model.Components;
    using System.IO;
    using System.Linq;
    using System.Windows;

    public class LibraryBuilder
    {
        private readonly SimpleLibraryService _simpleLibraryService;

        public LibraryBuilder(SimpleLibraryService slc)
        {
            _simpleLibraryService = slc;
        }

        public string Run(bool promptBeforeChanges = false)
        {
            var context = new LibraryBuilderContext(_simpleLibraryService, promptBeforeChanges);

            foreach (var group in _simpleLibraryService.GetAllGroups())
            {
                context.Group = group;
                // CurrentItems is a new list, so adding or removing entries here does not alter
                // group.Items directly; SortItems copies it back when the order differs.
                context.CurrentItems = group.Items.Cast<LibraryItem>().ToList();

                // Empty groups skip every step, including the folder scan and sorting.
                if (context.CurrentItems.Count == 0)
                    continue;

                CheckForValidDefaultItem(context);

                CheckForDuplicateItemNames(context);

                // Iterates from the end so that removing a missing item at index j does not shift
                // the items still to be visited.
                for (var j = context.CurrentItems.Count - 1; j >= 0; j--)
                {
                    context.CurrentItem = context.CurrentItems[j];

                    // Items whose file is missing skip all checks and are not written, whether or
                    // not they were removed.
                    if (LibraryItemFileIsMissing(context))
                        continue;

                    // Initial cleanup
                    try
                    {
                        // Name checks run first because they can trim the name and rename the file
                        // before the component checks and Write use them.
                        LibraryItemNameUtils.CheckName(context);
                        ComponentItemUtils.Check(context);
                        GeneratorItemUtils.Check(context);
                        StorageItemUtils.Check(context);
                        CustomItemUtils.Check(context);
                        context.CurrentItem.Write();
                    }
                    catch (LibraryException ex)
                    {
                        // A LibraryException skips the remaining checks and the Write for this
                        // item only; the loop continues with the next item.
                        context.Log.AppendLine($"ERROR! LibraryException: {ex.Message}");
                    }
                }

                FindOrphanedXmlFiles(context);

                //Sort items in library
                SortItems(context, group);
            }

            // The library is saved once, after every group is processed, and listeners are
            // notified afterwards.
            _simpleLibraryService.WriteLibrary();
            _simpleLibraryService.RaiseLibraryChanged();

            return context.Log.ToString();
        }

        private void CheckForValidDefaultItem(LibraryBuilderContext context)
        {
            var group = context.Group;

            // Only Group.Items is examined. A missing default name is logged; otherwise a default
            // name that matches no item under exact, case-sensitive comparison is logged.
            if (group.Items.Count > 0 && string.IsNullOrEmpty(group.DefaultItemName))
                context.Log.AppendLine($"Missing default item for group {group.PathName}. Please add a default item.");
            else if (group.Items.Count > 0 && group.Items.Cast<LibraryItem>().All(x => x.Name != group.DefaultItemName))
                context.Log.AppendLine($"Invalid default item name for group {group.PathName}. No item in this group has the name {group.DefaultItemName}.");
        }

        private void CheckForDuplicateItemNames(LibraryBuilderContext context)
        {
            // Names are compared lower-cased, so "Gen A" and "gen a" count as duplicates and are
            // logged under the key "gen a". The group is labelled by the first item's Type name.
            var x = context.CurrentItems.GroupBy(i => i.Name.ToLower()).ToList();
            foreach (var y in x.Where(g => g.Count() > 1))
            {
                context.Log.AppendLine($"Duplicate name found: {y.Key} in group { context.CurrentItems[0].Type.Name}");
            }
        }

        private bool LibraryItemFileIsMissing(LibraryBuilderContext context)
        {
            var item = context.CurrentItem;

            // Returns true for a missing file whether or not the user agreed to remove it, so Run
            // skips the item either way.
            if (!File.Exists(item.FilePath))
            {
                var msgResult = MessageBoxResult.Yes;

                if (context.PromptBeforeChanges)
                {
                    msgResult = MessageBox.Show($"Missing file: {item.FilePath}. Remove from Library.xml?", $"No component XML file", MessageBoxButton.YesNo);
                }

                if (msgResult == MessageBoxResult.Yes)
                {
                    context.Log.AppendLine($"Missing file: {item.FilePath}. Item removed from library....");
                    _simpleLibraryService.RemoveItem(item, false);
                    context.CurrentItems.Remove(item);
                }
                else
                {
                    context.Log.AppendLine($"Missing file: {item.FilePath}. Item not removed from Library.xml.");
                }

                return true;
            }

            return false;
        }

        private void FindOrphanedXmlFiles(LibraryBuilderContext context)
        {
            if (Directory.Exists(context.Group.PathName))
            {
                //Add XML files without an item in Library.xml
                foreach (var file in Directory.GetFiles(Path.Combine(_simpleLibraryService.LibraryPath, context.Group.PathName), "*.xml"))
                {
                    // File paths are compared case-insensitively against the paths of the items
                    // already listed.
                    if (context.CurrentItems.All(x => x.FilePath.ToLower() != file.ToLower()))
                    {
                        var msgResult = MessageBoxResult.Yes;

                        if (context.PromptBeforeChanges)
                        {
                            msgResult = MessageBox.Show($"Add item {file} to Library.xml?", $"New XML file found", MessageBoxButton.YesNo);
                        }

                        if (msgResult == MessageBoxResult.Yes)
                        {
                            context.Log.AppendLine($"Adding item: {file}");
                            // Imported items join CurrentItems so that SortItems places them.
                            context.CurrentItems.Add(_simpleLibraryService.ImportItem(file) as LibraryItem);
                        }
                        else
                        {
                            context.Log.AppendLine($"Found new XML file {file} not in Library.xml");
                        }
                    }
                }
            }
            else
            {
                var msgResult = MessageBoxResult.Yes;

                if (context.PromptBeforeChanges)
                {
                    msgResult = MessageBox.Show($"Missing folder: {context.Group.PathName}! Create it?", $"Missing folder", MessageBoxButton.YesNo);
                }

                if (msgResult == MessageBoxResult.Yes)
                {
                    Directory.CreateDirectory(context.Group.PathName);
                    context.Log.AppendLine($"Missing folder: {context.Group.PathName} was added");
                }
                else
                {
                    context.Log.AppendLine($"Missing folder: {context.Group.PathName}");
                }
            }
        }

        private void SortItems(LibraryBuilderContext context, LibraryGroup libraryGroup)
        {
            if (context.CurrentItems.Count == 0)
            {
                // Shown even when prompts are off, because there is nothing to sort.
                MessageBox.Show("Uh oh! Need at least one component in: " + libraryGroup.DirectoryPath);
                return;
            }

            // The first item's data decides the sort for the whole group. Components are grouped
            // by manufacturer, and the groups are ordered by ManufacturerComparer on the matching
            // manufacturer record, or the default value when none has that name. GroupBy keeps
            // first-seen order and OrderBy is stable, so items from one manufacturer keep their
            // relative order.
            if (context.CurrentItems[0].Data is Component)
            {
                context.CurrentItems =
                    context.CurrentItems
                    .GroupBy(i => ((Component)i.Data).Manufacturer)
                    .OrderBy(manufacturerItems =>
                        context.Manufacturers.Select(li => li.Data)
                        .FirstOrDefault(i => i.Name == manufacturerItems.Key)
                        , new ManufacturerComparer())
                    .SelectMany(g => g.ToList())
                    .ToList();
            }
            else
            {
                // Other items sort by name with the default string comparer.
                context.CurrentItems = context.CurrentItems.OrderBy(x => x.Name).ToList();
            }

            var sortOrderChanged = false;
            // The new order is applied only when at least one position differs from Group.Items.
            for (var j = 0; j < context.CurrentItems.Count; j++)
            {
                if (context.CurrentItems[j] != context.Group.Items[j])
                {
                    sortOrderChanged = true;
                    break;
                }
            }

            if (sortOrderChanged)
            {
                var msgResult = MessageBoxResult.Yes;
                if (context.PromptBeforeChanges)
                    msgResult = MessageBox.Show($"Sort items in {context.Group.PathName}?", $"Sort order changed", MessageBoxButton.YesNo);

                if (msgResult == MessageBoxResult.Yes)
                {
                    // Group.Items is cleared and refilled in place rather than replaced.
                    context.Group.Items.Clear();
                    foreach (var i in context.CurrentItems)
                        context.Group.Items.Add(i);
                }
            }
        }
    }
}
