/*
 * Changes a Newtonsoft.Json JsonSerializer for the length of a using block and restores it on
 * Dispose. One class removes the converters that accept an object's runtime type; the other swaps
 * the reference resolver for a NullReferenceResolver. Nested blocks must be disposed in the
 * reverse order of their creation.
 */
using sng = System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime;
using Newtonsoft.Json.Converters;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.MathLib;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    internal class SuspendConverter : IDisposable
    {
        List<Tuple<JsonConverter, int>> _suspended = new List<Tuple<JsonConverter, int>>();
        JsonSerializer _serializer;
        public SuspendConverter(JsonSerializer serializer, object obj)
        {
            _serializer = serializer;
            // Walking backwards means a removal never shifts the indices still to be visited, and
            // each converter is recorded with its original index. For example, with [A, B, C, D]
            // where B and D match, the list becomes [(D, 3), (B, 1)].
            for (int i = serializer.Converters.Count - 1; i >= 0; i--)
            {
                if (((Collection<JsonConverter>)serializer.Converters)[i].CanConvert(obj.GetType()))
                {
                    _suspended.Add(new Tuple<JsonConverter, int>(((Collection<JsonConverter>)serializer.Converters)[i], i));
                    serializer.Converters.RemoveAt(i);
                }
            }
        }

        public void Dispose()
        {
            // Reversing gives ascending index order, so B goes back at 1 and D at 3, which
            // rebuilds [A, B, C, D].
            _suspended.Reverse();
            foreach (var conv in _suspended)
            {
                _serializer.Converters.Insert(conv.Item2, conv.Item1);
            }
        }
    }

    internal class SuspendReferenceResolver : IDisposable
    {
        JsonSerializer _serializer;
        IReferenceResolver _suspended;
        public SuspendReferenceResolver(JsonSerializer serializer)
        {
            _serializer = serializer;
            _suspended = _serializer.ReferenceResolver;
            _serializer.ReferenceResolver = new NullReferenceResolver();
        }

        public void Dispose()
        {
            _serializer.ReferenceResolver = _suspended;
        }
    }
}
