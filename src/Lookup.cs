/*
 * Base for singleton id-to-name tables: each subclass passes its pairs to the constructor and is
 * reached through Instance, created once per subclass type. Both lookup maps are built lazily on
 * first use and are read-only; misses return the overridable fallback values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalleVia {
    public abstract class Lookup<T> : ILookup where T : Lookup<T>, new() {
        protected readonly (int Id, string Name)[] _data;
        private readonly Lazy<IDictionary<int, string>> _idToName;
        private readonly Lazy<IDictionary<string, int>> _nameToId;

        public static T Instance => InstanceHolder.Value;

        protected Lookup(params (int Id, string Name)[] data) {
            _data = data;
            _idToName = new(BuildIdMap);
            _nameToId = new(BuildNameMap);
        }

        public virtual int FallbackId => -1;
        public virtual string FallbackName => string.Empty;

        private IDictionary<int, string> BuildIdMap()
            => new ReadOnlyDictionary<int, string>(
                _data.ToDictionary(x => x.Id, x => x.Name)
            );

        /// <summary>
        /// Names match case-insensitively, so names differing only in case count as duplicates and,
        /// like duplicate ids, make ToDictionary throw on first lookup.
        /// </summary>
        private IDictionary<string, int> BuildNameMap()
            => new ReadOnlyDictionary<string, int>(
                _data.ToDictionary(
                    x => x.Name,
                    x => x.Id,
                    StringComparer.OrdinalIgnoreCase
                )
            );

        public virtual string Get(int id)
            => _idToName.Value.TryGetValue(id, out var name)
                ? name
                : FallbackName;

        /// <summary>
        /// A null name is looked up as the empty string, returning FallbackId unless an entry has
        /// an empty name.
        /// </summary>
        public virtual int Get(string name)
            => _nameToId.Value.TryGetValue(name ?? string.Empty, out var id)
                ? id
                : FallbackId;

        private static class InstanceHolder {
            internal static readonly T Value = new T();
        }
    }
}
