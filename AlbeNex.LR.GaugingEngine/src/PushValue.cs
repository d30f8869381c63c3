/*
 * Sets a value for the length of a using block. The constructor saves the current value from the
 * getter and then applies the pushed value through the setter. Dispose writes the saved value back
 * through the same setter.
 */
using sng = System.Diagnostics;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using Newtonsoft.Json.Converters;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.MathLib;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using AlbeNex.LR.API;
using System.Collections.Concurrent;

namespace AlbeNex.LR.GaugingEngine
{
    internal class PushValue<T> : IDisposable
    {
        public T OriginalValue { get; private set; }
        private Action<T> Setter { get; set; }
        public PushValue(T pushVal, Func<T> GetCurrentValue, Action<T> SetValue)
        {
            OriginalValue = GetCurrentValue();
            Setter = SetValue;
            SetValue(pushVal);
        }
        
        public void Dispose()
        {
            Setter(OriginalValue);
        }
    }
}
