using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelviNia.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Gets a unique copy-filename for the given file and filename
        /// </summary>
        /// <param name="file">The path to the file (folder and filename with extension)</param>
        /// <returns>A unique filename (either "filename Copy.extension" or "filename Copy.extension(number)")</returns>
        public static string GetUniqueFilename(this string file)
        {
            return GetUniqueFilename(
                Path.GetDirectoryName(file),
                Path.GetFileNameWithoutExtension(file),
                Path.GetExtension(file));
        }

        /// <summary>
        /// Gets a unique copy-name for the given base path, filename, and extension
        /// </summary>
        /// <param name="basePath">The folder to use for looking for duplicate filenames</param>
        /// <param name="baseName">The base name to evaluate for duplication</param>
        /// <param name="extension">The extension to use (not nesetarily part of the filename)</param>
        public static string GetUniqueFilename(this string basePath, string baseName, string extension)
        {
            // Strips a trailing " copy" or " copy(n)" in any case, so copying "a Copy(2)" starts
            // again from "a".
            var copyRegex = new Regex(" copy(\\(\\d*\\))?$", RegexOptions.RightToLeft | RegexOptions.IgnoreCase);
            var orig = copyRegex.Replace(baseName, "");
            var n = -1;
            string unique, full;
            // n starts at -1 so the bare name is tried first, then " Copy", then " Copy(1)", "
            // Copy(2)" and so on.
            do
            {
                unique = orig + GetSuffix(n++);
                full = Path.Combine(basePath, ToValidFilename(unique, extension));
            }
            while (File.Exists(full));
            // Returns the name without folder or extension; the caller joins them again.
            return unique;
        }

        /// <summary>
        /// Returns a string like " Copy(2)" for n == 2,
        /// or just " Copy" for n == 0, and no string for n == -1
        /// </summary>
        /// <param name="n">The copy number</param>
        /// <returns>A string like " Copy(2)" for n == 2, or just " Copy" for n == 0, and no string for n == -1</returns>
        private static string GetSuffix(int n)
        {
            switch (n)
            {
                case -1:
                    return "";
                case 0:
                    return " Copy";
                default:
                    return " Copy(" + n + ")";
            }
        }

        /// <summary>
        /// returns a unique name below otherNames
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nameEnumerable"></param>
        /// <returns></returns>
        public static string GetUniqueName(this string name, IEnumerable<string> nameEnumerable)
        {
            return GetUniqueName(name, new HashSet<string>(nameEnumerable));
        }

        /// <summary>
        /// returns a unique name below otherNames when mutating name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nameSet"></param>
        /// <returns></returns>
        public static string GetUniqueName(this string name, ISet<string> nameSet)
        {
            // Adds the chosen name to the set, so repeated calls with one set never return the
            // same name twice.
            if (!nameSet.Contains(name))
            {
                nameSet.Add(name);
                return name;
            }

            // Strips a trailing " (n)" so "Load (3)" is renumbered from "Load" rather than
            // becoming "Load (3) (1)".
            var copyRegex = new Regex(" (\\(\\d*\\))?$", RegexOptions.RightToLeft | RegexOptions.IgnoreCase);
            var orig = copyRegex.Replace(name, "");

            // This is a relatively simple way to find paths that haven't been used.
            // It works great for a one off thing, but it's certainly not unit friendly.
            var n = 1;
            string newName;
            do
            {
                // Numbering starts at 1, e.g. "Pump" taken gives "Pump (1)".
                newName = $"{orig} ({n++})";
            } while (nameSet.Contains(newName));
            nameSet.Add(newName);
            return newName;
        }

        /// <summary>
        /// Gets a valid filename by removing invalid tokens and concatinating with the extension.
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="fileExtension">Extension is not strictly part of the filename</param>
        public static string ToValidFilename(this string baseName, string fileExtension)
        {
            var toRemove = Path.GetInvalidFileNameChars().Concat(new [] { '+', '%', '"', '/', '\\', ':', '>', '<', '?', '*', '|' }).Distinct().ToArray();
            // Each run of removed characters becomes an underscore, e.g. "a:b" plus ".xml" gives
            // "a_b.xml".
            return string.Join("_", baseName.Split(toRemove)) + fileExtension;
        }
    }
}
