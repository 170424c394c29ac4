/*
 * General extension helpers. They cover deep copies through a data-contract round trip, keeping a
 * property-changed handler attached to an observable collection's items, and index permutations
 * that ApplyPermutation can use to reorder or shrink a list in place. Others parse strings to
 * nullable numbers, compare numbers with absolute or relative tolerances, run async work per
 * element, delete directories while swallowing errors, and rotate arrays. The only shared state is
 * the three tolerance constants, which serve as AlmostEquals defaults. GetNameFor turns a
 * member-access expression into the name that GetVariableValue looks up.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Utils;

namespace BelviNia.Utils
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Default absolute tolerances for the AlmostEquals overloads. The comparison there is
        /// strict, so a difference exactly equal to the tolerance counts as unequal.
        /// </summary>
        private const double DoubleEpsilon = 1.1102230246251565e-16;
        private const float SingleEpsilon = 5.9604645E-08f;
        private const decimal DecimalEpsilon = 0.0000000596046448m;

        /// <summary>
        /// Serializes with a DataContractSerializer built for the static type T and reads the
        /// result back, producing a copy that shares no references with the source. Any failure is
        /// logged and rethrown with throw;, which keeps the original stack trace.
        /// </summary>
        public static T Clone<T>(this T self)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(ms, self);
                    // Rewinds the stream so ReadObject starts at the first written byte instead of
                    // at the end.
                    ms.Position = 0;
                    return (T)serializer.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"Clone<T>: " + ex);
                throw;
            }
        }

        /// <summary>
        /// Each call gets its own hooked list, captured by the CollectionChanged lambda, recording
        /// the items currently subscribed. Every item must implement INotifyPropertyChanged, or
        /// Cast throws. Each subscription is preceded by -= so the same handler is not attached
        /// twice to one item.
        /// </summary>
        public static void ChildrenPropertyChanged<T>(this ObservableCollection<T> self, PropertyChangedEventHandler handler)
        {
            List<INotifyPropertyChanged> hooked = new List<INotifyPropertyChanged>();
            self.CollectionChanged += (sender, args) =>
            {
                // A Reset event carries no OldItems, so the tracked list is the only way to find
                // and detach the items that were there before; the collection is then rescanned.
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    foreach (INotifyPropertyChanged itemHooked in hooked)
                    {
                        itemHooked.PropertyChanged -= handler;
                    }
                    hooked.Clear();
                    foreach (INotifyPropertyChanged itemCurrent in self.Cast<INotifyPropertyChanged>())
                    {
                        itemCurrent.PropertyChanged -= handler;
                        itemCurrent.PropertyChanged += handler;
                        hooked.Add(itemCurrent);
                    }
                }
                if (args.NewItems != null)
                {
                    foreach (INotifyPropertyChanged itemAdded in args.NewItems.Cast<INotifyPropertyChanged>())
                    {
                        itemAdded.PropertyChanged -= handler;
                        itemAdded.PropertyChanged += handler;
                        hooked.Add(itemAdded);
                    }
                }
                if (args.OldItems != null)
                {
                    foreach (INotifyPropertyChanged itemRemoved in args.OldItems.Cast<INotifyPropertyChanged>())
                    {
                        itemRemoved.PropertyChanged -= handler;
                        hooked.Remove(itemRemoved);
                    }
                }
            };
            foreach (INotifyPropertyChanged item in self.Cast<INotifyPropertyChanged>())
            {
                item.PropertyChanged -= handler;
                item.PropertyChanged += handler;
                hooked.Add(item);
            }
        }

        /// <summary>
        /// Picks a format by magnitude. 1 day 2 h 3 min gives "01 days 02 hours 03 min", 2 h 5 min
        /// 9 s gives "02:05:09", and 65.27 s gives "01:05.2" in tenths of a second.
        /// </summary>
        public static string ToStringPretty(this TimeSpan ts)
        {
            const string shortFormat = @"hh\:mm\:ss";
            const string longFormat = @"dd\ \d\a\y\s\ hh\ \h\o\u\r\s\ mm\ \m\i\n";

            string format = (ts.Days > 0) ? longFormat : shortFormat;
            // Long span, use long format (Shortening the hh in the format makes it not zero pad)
            if (ts.Days > 0)
            {
                return ts.ToString(format);
            }
            // Short TimeSpan, use short format
            else if (ts.Hours > 0)
            {
                return ts.ToString(shortFormat);
            }
            // Really short TimeSpan, use short format with milliseconds
            else
            {
                return ts.ToString(@"mm\:ss\.f");
            }
        }

        public static TV GetOrDefault<TK, TV>(this IReadOnlyDictionary<TK, TV> self, TK key, TV defaultValue = default(TV))
        {
            TV x;
            if (self.TryGetValue(key, out x)) return x;

            return defaultValue;
        }

        /// <summary>
        /// Duplicate values collapse to one key, and the key enumerated last wins. A null value
        /// throws, because Dictionary keys cannot be null.
        /// </summary>
        public static Dictionary<TV, TK> Inverted<TK, TV>(this IReadOnlyDictionary<TK, TV> self)
        {
            Dictionary<TV, TK> res = new Dictionary<TV, TK>();
            foreach (KeyValuePair<TK, TV> pair in self)
            {
                res[pair.Value] = pair.Key;
            }
            return res;
        }

        /// <summary>
        ///     Returns permutation to order the input using the given comparer.
        ///     The input is not modified.
        /// </summary>
        public static List<int> GetOrderedPermutation<T>(this IEnumerable<T> self, IComparer<T> comparer)
        {
            // Entry i is the original index of the element that belongs at position i. For {30,
            // 10, 20} the result is {1, 2, 0}. OrderBy is stable, so equal elements keep their
            // input order.
            return self.Select((value, index) => new { value, index })
                    .OrderBy(x => x.value, comparer)
                    .Select(x => x.index).ToList();
        }

        /// <summary>
        ///     Returns permutation to order the input using the default comparer.
        ///     The input is not modified.
        /// </summary>
        public static List<int> GetOrderedPermutation<T>(this IEnumerable<T> self)
        {
            return (from x in self.Select((value, index) => new { value, index })
                    orderby x.value
                    select x.index).ToList();
        }

        public static List<int> GetDistinctPermutation<T>(this IEnumerable<T> self)
        {
            // Keeps the indices of the elements that survive the keyed Distinct. Passing the
            // result to ApplyPermutation therefore shrinks the list to those elements.
            return self.Select((value, index) => new { value, index })
                    .Distinct(x => x.value)
                    .Select(x => x.index).ToList();
        }

        /// <summary>
        ///     Applies a permutation to a list in-place.
        /// </summary>
        public static void ApplyPermutation(this IList self, IList<int> permutation)
        {
            // The copy is required because writing self[i] would otherwise overwrite an element a
            // later index still reads. Example: {a, b, c} with {2, 0} becomes {c, a} after
            // truncation. The permutation must not be longer than the list, and every entry must
            // be a valid index into the copy.
            List<object> copy = self.Cast<object>().ToList();
            foreach (int i in Enumerable.Range(0, permutation.Count))
            {
                self[i] = copy[permutation[i]];
            }
            #region Truncate extra elements
            while (self.Count > permutation.Count)
            {
                self.RemoveAt(self.Count - 1);
            }
            #endregion
        }

        /// <summary>
        ///     Applies a permutation to a list in-place.
        /// </summary>
        public static void ApplyPermutation<T>(this IList<T> self, IList<int> permutation)
        {
            // Same algorithm as the non-generic overload, without boxing: copy first, write
            // positions 0..n-1 from the copy, then drop the tail.
            List<T> copy = self.ToList();
            foreach (int i in Enumerable.Range(0, permutation.Count))
            {
                self[i] = copy[permutation[i]];
            }
            #region Truncate extra elements
            while (self.Count > permutation.Count)
            {
                self.RemoveAt(self.Count - 1);
            }
            #endregion
        }

        /// <summary>
        ///     Performs an action on each element of a sequence, passing
        ///     in the index of the element when applying the action.
        /// </summary>
        /// <typeparam name="T">The type of element of the sequence.</typeparam>
        /// <param name="sequence">The sequence to apply the action to.</param>
        /// <param name="action">The action to apply.</param>
        public static void ForEach<T>(this IEnumerable<T> sequence, Action<int, T> action)
        {
            // A null sequence is ignored rather than throwing.
            if (sequence == null)
            {
                return;
            }

            int i = 0;
            foreach (T item in sequence)
            {
                action(i++, item);
            }
        }

        public static Task ForEachAsync<T>(this IEnumerable<T> sequence, Func<T, Task> action)
        {
            // Starts one Task.Run per element at once, with no limit. WhenAll enumerates the
            // Select immediately and completes when every action has finished, collecting all
            // their exceptions.
            return Task.WhenAll(sequence.Select(x => Task.Run(() => action(x))));
        }

        public static Task ForEachAsync<T>(this IEnumerable<T> sequence, Func<T, Task> action, int maxDegreeOfParallelism)
        {
            // The partitioner splits the source into maxDegreeOfParallelism partitions that pull
            // from it on demand. Each partition awaits its action before taking the next element,
            // so at most that many actions run at the same time.
            return Task.WhenAll(Partitioner.Create(sequence).GetPartitions(maxDegreeOfParallelism)
                .Select(partition => Task.Run(async () =>
                {
                    using (partition)
                    {
                        while (partition.MoveNext())
                        {
                            await action(partition.Current);
                        }
                    }
                })));
        }

        /// <summary>
        /// Writes each settable public property's current value back to it, so any logic in those
        /// setters runs again with an unchanged value. Properties whose value is null are skipped,
        /// because the ?. chain yields null and null == true is false.
        /// </summary>
        public static void CallAllValueTypePropertySetters(this object obj)
        {
            foreach (PropertyInfo prop in obj.GetType().GetProperties())
            {
                if (prop.SetMethod == null)
                {
                    continue;
                }
                if (prop.GetValue(obj)?.GetType().IsValueType == true)
                {
                    prop.SetValue(obj, prop.GetValue(obj));
                }
            }
        }

        public static IEnumerable<IEnumerable<TSource>> ZipMany<TSource>(this IEnumerable<IEnumerable<TSource>> source)
        {
            // With the identity selector, each yielded item is the list of the current elements,
            // one from each sequence.
            return ZipMany(source, x => x);
        }

        /// <summary>Like the built-in .Zip except it takes a sequence of sequences and zips them together (creates a list of length MIN(sequence.Length)) </summary>
        /// <typeparam name="TSource">The type of the elements of first and second.</typeparam>
        /// <typeparam name="TResult">The type of the return elements.</typeparam>
        /// <param name="source">The zip of sequences.</param>
        /// <param name="selector"> </param>
        public static IEnumerable<TResult> ZipMany<TSource, TResult>(this IEnumerable<IEnumerable<TSource>> source, Func<IEnumerable<TSource>, TResult> selector)
        {
            // The enumerators are created on the first MoveNext of the result, not when ZipMany is
            // called. The finally block disposes all of them when the loop ends or the caller
            // stops early. Example: {1, 2, 3} and {a, b} yield [1, a] and [2, b].
            List<IEnumerator<TSource>> enumerators = source.Select(seq => seq.GetEnumerator()).ToList();
            try
            {
                while (true)
                {
                    foreach (IEnumerator<TSource> e in enumerators)
                    {
                        if (!e.MoveNext())
                        {
                            yield break;
                        }
                    }

                    // ToList hands the selector a snapshot, so the values do not change if the
                    // enumerators move on before the selector's result is consumed.
                    yield return selector(enumerators.Select(e => e.Current).ToList());
                }
            }
            finally
            {
                foreach (IEnumerator<TSource> enumerator in enumerators)
                {
                    enumerator.Dispose();
                }
            }
        }

        public static decimal DistanceTo(this IList<decimal> xs, IList<decimal> ys)
        {
            // Euclidean distance: {0, 0} to {3, 4} gives 5. Zip stops at the shorter list, so
            // extra coordinates are ignored. The squares are summed in decimal, which throws on
            // overflow, and the root is taken in double.
            return (decimal)Math.Sqrt((double)xs.Zip(ys, (x, y) => (x - y) * (x - y)).Sum());
        }

        /// <summary>
        /// Drops the first and last characters and parses what lies between them: "[12]" gives 12.
        /// Strings shorter than two characters give 0, while "[]" or "[x]" give -1. The outer
        /// characters are not checked.
        /// </summary>
        public static int ParseIndex(this string s)
        {
            if (s.Length < 2)
            {
                return 0;
            }
            if (!int.TryParse(s.Substring(1, s.Length - 2), out int index))
            {
                return -1;
            }

            return index;
        }

        /// <summary>
        /// This and the parsers below use the current culture's number format. They return null on
        /// any parse failure, including a null input.
        /// </summary>
        public static int? ToInt32(this string self)
        {
            if (!int.TryParse(self, out int result)) return null;

            return result;
        }

        public static long? ToInt64(this string self)
        {
            if (!long.TryParse(self, out long result)) return null;

            return result;
        }

        public static float? ToSingle(this string self)
        {
            if (!float.TryParse(self, out float result)) return null;

            return result;
        }

        public static double? ToDouble(this string self)
        {
            if (!double.TryParse(self, out double result)) return null;

            return result;
        }

        public static decimal? ToDecimal(this string self)
        {
            if (!decimal.TryParse(self, out decimal result)) return null;

            return result;
        }

        public static int OrDefault(this int? self, int x)
        {
            return self ?? x;
        }

        public static long OrDefault(this long? self, long x)
        {
            return self ?? x;
        }

        public static float OrDefault(this float? self, float x)
        {
            return self ?? x;
        }

        public static double OrDefault(this double? self, double x)
        {
            return self ?? x;
        }

        public static decimal OrDefault(this decimal? self, decimal x)
        {
            return self ?? x;
        }

        /// <summary>
        /// Absolute tolerance, so it does not scale with magnitude. For decimal, 1.00000005 and 1
        /// are equal because their difference of 0.00000005 is below DecimalEpsilon.
        /// </summary>
        public static bool AlmostEquals(this double a, double b, double epsilon = DoubleEpsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        public static bool AlmostEquals(this float a, float b, float epsilon = SingleEpsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        public static bool AlmostEquals(this decimal a, decimal b, decimal epsilon = DecimalEpsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        public static bool RelativeEquals(this float a, float b, float epsilon = 0.000001f)
        {
            float absA = Math.Abs(a);
            float absB = Math.Abs(b);
            // Relative tolerance, compared with <= so that two zeros are equal.
            return Math.Abs(a - b) <= epsilon * Math.Max(absA, absB);
        }

        /// <summary>
        /// The tolerance scales with the larger magnitude: 1000000 and 1000000.5 are equal, because
        /// 0.5 is within 1e-6 * 1000000.5 ≈ 1.0. Any nonzero value compared with zero is unequal.
        /// </summary>
        public static bool RelativeEquals(this double a, double b, double epsilon = 0.000001)
        {
            double absA = Math.Abs(a);
            double absB = Math.Abs(b);
            return Math.Abs(a - b) <= epsilon * Math.Max(absA, absB);
        }

        public static bool RelativeEquals(this decimal a, decimal b, decimal epsilon = 0.000001m)
        {
            decimal absA = Math.Abs(a);
            decimal absB = Math.Abs(b);
            return Math.Abs(a - b) <= epsilon * Math.Max(absA, absB);
        }

        public static string OrDefault(this string self, string defaultValue)
        {
            // Whitespace-only strings count as values and are returned.
            if (!string.IsNullOrEmpty(self)) return self;

            return defaultValue;
        }

        public static string GetApplicationDataDirectoryPath()
        {
            string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
           
            // Shunt unit test stuff into its own directory
            if (UnitTestDetector.IsInUnitTest)
            {
                return Path.Combine(localApplicationData, "SymeRo", "SolviVel", "3.UnitTest");
            }

            Assembly entryAssembly = Assembly.GetEntryAssembly();

            // These shouldn't be null
            string company = entryAssembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company;
            string product = entryAssembly.GetCustomAttribute<AssemblyProductAttribute>().Product;

            string version = entryAssembly.GetName().Version?.ToString() ?? "1.0.0.0";

            return Path.Combine(localApplicationData, company, product, version);
        }

        // Based on donors from https://stackoverflow.com/questions/30188861/best-way-to-delete-a-folder-with-subfolders-and-files
        public static void SafeDeleteDirectory(this string directory)
        {
            try
            {
                if (directory == null)
                {
                    return;
                }

                foreach (string file in Directory.EnumerateFiles(directory))
                {
                    try //Swallow Exceptions for when operations clash with process
                    {
                        File.Delete(file);
                    }
                    catch { }
                }

                Directory.Delete(directory);
            }
            catch
            {
                //Swallow Exceptions for when operations clash with process
            }
        }

        // Based on donors from https://stackoverflow.com/questions/30188861/best-way-to-delete-a-folder-with-subfolders-and-files
        public static void SafeDeleteDirectoryRec(this string directory)
        {
            try
            {
                if (directory == null)
                {
                    return;
                }

                foreach (string subdirectory in Directory.EnumerateDirectories(directory))
                {
                    // Children are emptied first so that the parent is empty when Directory.Delete
                    // runs. A failure anywhere below is swallowed inside the recursive call and
                    // leaves the parent in place, so the tree can be partly deleted.
                    SafeDeleteDirectoryRec(subdirectory);
                }

                foreach (string file in Directory.EnumerateFiles(directory))
                {
                    try //Swallow Exceptions for when operations clash with process
                    {
                        File.Delete(file);
                    }
                    catch { }
                }

                Directory.Delete(directory);
            }
            catch
            {
                //Swallow Exceptions for when operations clash with process
            }
        }

        /// <summary>
        /// Removes the parameter name and the following dot from the body text: for p =&gt;
        /// p.Foo.Bar this returns "Foo.Bar". The body must be a member-access chain that starts
        /// with the parameter, or the substring is meaningless.
        /// </summary>
        public static string GetNameFor<TP>(Expression<Func<SolviVelblem, TP>> expr)
        {
            // Dark magic donated by https://stackoverflow.com/questions/6056965/get-a-variables-name-as-a-string-in-c-sharp-3-0/6058808#6058808
            string s = expr.Parameters[0].ToString();
            return expr.Body.ToString().Substring(s.Length + 1);
        }

        /// <summary>
        /// Uses Move so that observers see individual moves rather than a Reset. first is a
        /// deferred query, so each ElementAt re-runs the ordering over the collection as it
        /// currently stands.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> oc, Func<T, IComparable> selector = null)
        {
            var first = selector == null ? oc.OrderBy(x => x) : oc.OrderBy(selector);
            for (int i = 0; i < oc.Count; i++)
            {
                oc.Move(oc.IndexOf(first.ElementAt(i)), i);
            }
        }

        /// <summary>
        /// The expression's member path is the key. A design case with that Name overrides the
        /// value, converted with Convert.ToDecimal. Otherwise the expression is compiled on every
        /// call, and element 0 of the Variable it returns from problem is used.
        /// </summary>
        public static decimal GetVariableValue(Expression<Func<SolviVelblem, Variable<decimal>>> expr, SensitivityCase sensitivityCase, SolviVelblem problem)
        {
            string id = GetNameFor(expr);
            DesignCase caseForOption = sensitivityCase.DesignCases.FirstOrDefault(x => x.Name == id);

            return caseForOption == null ? expr.Compile()(problem)[0] : Convert.ToDecimal(caseForOption.Value);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the string and returns the 20-byte SHA-1 digest as 40
        /// lowercase hex characters.
        /// </summary>
        public static string ToHashSHA1(this string self)
        {
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(self);
                return ToHexString(sha1.ComputeHash(bytes));
            }
        }

        /// <summary>
        /// Two lowercase digits per byte: {0x0A, 0xFF} gives "0aff".
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Blocks the calling thread until the task finishes. A faulted task surfaces as an
        /// AggregateException, both here and from Result.
        /// </summary>
        public static void Sync(this Task t)
        {
            // ReSharper disable once MethodSupportsCancellation
            t.Wait();
        }

        public static T Sync<T>(this Task<T> t)
        {
            return t.Result;
        }

        /// <summary>
        /// A failed save is only traced as a warning, and the caller is not told.
        /// </summary>
        public static void SafeSave(this ApplicationSettingsBase self)
        {
            try
            {
                self.Save();
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Saving settings failed: {e}");
            }
        }

        /// <summary>
        ///     Shifts elements by 'shift' places to the LEFT.
        ///     That means for example elements at indices 1, 2, and 3 will
        ///     become indices 0, 1, and 2 when 'shift'==1.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="shift"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T[] ShiftLeft<T>(this T[] source, int shift)
        {
            // Rotates rather than shifts: elements leaving the front reappear at the end, in a new
            // array. {a, b, c, d} with shift 1 or 5 gives {b, c, d, a}, since 5 % 4 = 1. The empty
            // check avoids a modulo by zero. shift must not be negative, or Array.Copy receives a
            // negative length.
            int len = source.Length;
            if (len == 0)
            {
                return new T[0];
            }

            shift %= len;
            T[] res = new T[len];
            Array.Copy(source, 0, res, len - shift, shift);
            Array.Copy(source, shift, res, 0, len - shift);
            return res;
        }

        /// <summary>
        ///     Shifts elements by 'shift' places to the RIGHT
        ///     That means for example elements at indices 1, 2, and 3 will
        ///     become indices 2, 3, and 4 when 'shift'==1
        /// </summary>
        /// <param name="source"></param>
        /// <param name="shift"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T[] ShiftRight<T>(this T[] source, int shift)
        {
            // Mirror of ShiftLeft. {a, b, c, d} with shift 1 copies a, b, c to positions 1..3 and
            // d to position 0, giving {d, a, b, c}.
            int len = source.Length;
            if (len == 0)
            {
                return new T[0];
            }

            shift %= len;
            T[] res = new T[len];
            Array.Copy(source, 0, res, shift, len - shift);
            Array.Copy(source, len - shift, res, 0, shift);
            return res;
        }
    }
}
