// Stand-in for SpaceClaim's helpers (SpaceClaim.Collections, SpaceClaim.Names, SpaceClaim.PathHelper,
// SpaceClaim.ThreadHelper) and its unsupported API (new-document units, command names, journals).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SpaceClaim.Api.V17;

namespace SpaceClaim
{
    public static class ThreadHelper
    {
        public static void StartBackgroundThread(Action action)
        {
            new Thread(() => action()) { IsBackground = true }.Start();
        }
    }

    public static class Names
    {
        /// <summary>The name, else the name with the first number appended that none of the names has.</summary>
        public static string GetUniqueName(IEnumerable<string> names, string name, bool caseSensitive)
        {
            var comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            var taken = new HashSet<string>(names, comparer);
            string unique = name;
            for (int i = 1; taken.Contains(unique); i++)
                unique = name + i;
            return unique;
        }
    }

    public static class PathHelper
    {
        /// <summary>The name with the characters a file name cannot hold replaced by '_'.</summary>
        public static string GetValidFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
                name = name.Replace(c, '_');
            return name;
        }
    }
}

namespace SpaceClaim.Collections
{
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }
    }

    public static class EmptyCollection<T>
    {
        public static readonly ICollection<T> Default = new T[0];
    }

    /// <summary>Collects removals while the dictionary is walked and makes them when disposed.</summary>
    public class DictionaryModifier<TKey, TValue> : IDisposable
    {
        private readonly IDictionary<TKey, TValue> _dictionary;
        private readonly List<TKey> _removed = new List<TKey>();

        public DictionaryModifier(IDictionary<TKey, TValue> dictionary)
        {
            _dictionary = dictionary;
        }

        public void Remove(TKey key)
        {
            _removed.Add(key);
        }

        public void Dispose()
        {
            foreach (TKey key in _removed)
                _dictionary.Remove(key);
        }
    }

    public static class DictionaryHelper
    {
        public static DictionaryModifier<TKey, TValue> GetModifier<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            return new DictionaryModifier<TKey, TValue>(dictionary);
        }
    }
}

namespace SpaceClaim.Api.V17.Unsupported
{
    public static class JournalMethods
    {
        /// <summary>The stand-in's journals are its scripts.</summary>
        public static void RunJournal(string path, int flags)
        {
            if (!Application.RunScript(path))
                throw new InvalidOperationException("The journal could not be run: " + path);
        }
    }
}

namespace SpaceClaim.Api.V17.Unsupported.Internal
{
    public static class MelmedexMethods
    {
        private static UnitsSystemType _newDocumentUnitsSystem = UnitsSystemType.Metric;
        private static MetricUnits _newDocumentMetricUnits = new MetricUnits(MetricLengthUnit.millimeter, MetricMassUnit.kilogram, AngleUnit.deg);
        private static ImperialUnits _newDocumentImperialUnits = new ImperialUnits(ImperialLengthUnit.inch, ImperialMassUnit.slug, AngleUnit.deg);

        /// <summary>The session's system name, shown in the window tabs.</summary>
        public static string SystemName { get; private set; }

        /// <summary>Command names are not translated in the stand-in: each is its own invariant name.</summary>
        public static bool TryGetInvariantCommandName(string name, out string invariantName)
        {
            invariantName = name;
            return true;
        }

        public static void SetSystemName(string name)
        {
            SystemName = name;
        }

        public static UnitsSystemType GetNewDocumentUnitsSystem() { return _newDocumentUnitsSystem; }
        public static MetricUnits GetNewDocumentMetricUnits() { return _newDocumentMetricUnits; }
        public static ImperialUnits GetNewDocumentImperialUnits() { return _newDocumentImperialUnits; }

        public static void SetNewDocumentUnitsSystem(Units units, UnitsSystemType system) { _newDocumentUnitsSystem = system; }
        public static void SetNewDocumentMetricUnits(Units units, MetricUnits metric) { _newDocumentMetricUnits = metric; }
        public static void SetNewDocumentImperialUnits(Units units, ImperialUnits imperial) { _newDocumentImperialUnits = imperial; }

        /// <summary>The stand-in has no script windows.</summary>
        public static void CloseAllScriptWindows()
        {
        }
    }
}

// Namespaces the connector names in using lines only
namespace SpaceClaim.Api.V17.Geometry
{
    internal static class Placeholder { }
}

namespace SpaceClaim.Api.V17.Modeler
{
    internal static class Placeholder { }
}

namespace SpaceClaim.Api.V17.Modeler.Controls
{
    internal static class Placeholder { }
}
