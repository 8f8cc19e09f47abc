// Plain stand-in for the SerializedCollections package: a dictionary the inspector can fill.
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
