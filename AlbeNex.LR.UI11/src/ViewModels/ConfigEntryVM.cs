/*
 * Wraps one configuration entry for editing in a WinUI view and keeps a working copy of its value,
 * which can differ from the stored entry until it is applied or discarded. The constructor reads
 * the stored value into _value. When the entry's root is an IConfigRoot, it also listens for
 * changes to the same path and replays them on the creating thread. The Value setter parses and
 * validates input and records any failure in ErrorMessage; ValueState then derives its state from
 * that message and a comparison with the stored value. Dispose removes the event subscription.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.UI.Dispatching;

using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;

using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI11.ViewModels
{
    /// <summary>
    /// Property changes go through ObservableObject; ValueState, IsChanged and ReadOnly are
    /// computed on each read, so they are refreshed by raising their names explicitly.
    /// </summary>
    internal class ConfigEntryVM : ObservableObject, IDisposable
    {
        /// <summary>
        /// Reported by ValueState. Invalid wins whenever ErrorMessage is non-empty; otherwise the
        /// state is Staged or Unchanged, depending on whether the working value differs from the
        /// stored one.
        /// </summary>
        public enum EntryState
        {
            Unchanged,
            Staged,
            Invalid
        }

        /// <summary>
        /// Guards Dispose so the handler is removed at most once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Used as split characters when parsing array input, and joined into "; " as the display
        /// separator, so a displayed array re-parses to the same elements. No element can contain a
        /// semicolon or space, because either one starts a new element.
        /// </summary>
        private static readonly char[] ArrayValueDelimiter = [';', ' '];

        #region Fields
        /// <summary>
        /// Null when the constructing thread has no dispatcher queue; external changes are then
        /// applied on whatever thread raises them.
        /// </summary>
        private readonly DispatcherQueue? _dispatcherQueue;
        private readonly IConfigEntry _configEntry;

        private bool _isEditing;
        /// <summary>
        /// Holds the scalar, or a sequence of the entry's value type, either read from the entry or
        /// accepted by the Value setter.
        /// </summary>
        private object? _value;
        /// <summary>
        /// Non-empty means the last input failed to parse or validate.
        /// </summary>
        private string _errorMessage = string.Empty;
        #endregion // Fields

        #region Constructors
        public ConfigEntryVM( IConfigEntry configEntry )
        {
            _configEntry = configEntry;
            ConfigEntry = configEntry;
            RefreshValueFromEntry();

            // Captured so that change events raised on other threads can be marshalled back to the
            // thread that created the view model.
            _dispatcherQueue = DispatcherQueue.GetForCurrentThread();
            // Only an IConfigRoot root exposes ConfigEntryChanged; with any other root, or none,
            // no live updates arrive.
            if( _configEntry.Root is IConfigRoot liveRoot )
            {
                liveRoot.ConfigEntryChanged += OnConfigEntryChangedExternally;
            }
        }
        #endregion // Constructors

        #region Public Methods
        /// <summary>
        /// Unsubscribing matters because, while the handler is attached, the root keeps a reference
        /// to this view model.
        /// </summary>
        public void Dispose()
        {
            if( _disposed )
            {
                return;
            }

            _disposed = true;

            if( _configEntry.Root is IConfigRoot liveRoot )
            {
                liveRoot.ConfigEntryChanged -= OnConfigEntryChangedExternally;
            }
        }
        /// <summary>
        /// Receives notifications for every entry under the root and ignores all of them except the
        /// one whose Path matches this entry's.
        /// </summary>
        private void OnConfigEntryChangedExternally( object? sender, ConfigEntryChangedEventArgs args )
        {
            if( args.Path != _configEntry.Path )
            {
                return;
            }

            // Make sure we update the UI on the dispatcher.
            if( _dispatcherQueue is null || _dispatcherQueue.HasThreadAccess )
            {
                RefreshAndNotifyExternalChange();
                return;
            }

            // TryEnqueue returns false if the queue cannot take the work; in that case the change
            // is not shown.
            _dispatcherQueue.TryEnqueue( RefreshAndNotifyExternalChange );
        }

        /// <summary>
        /// An external write replaces whatever the user had staged. The working copy is reloaded
        /// and the error is cleared before Value and ValueState are announced, so bindings read the
        /// new value and a state that is no longer Invalid.
        /// </summary>
        private void RefreshAndNotifyExternalChange()
        {
            RefreshValueFromEntry();
            ErrorMessage = string.Empty;
            OnPropertyChanged( nameof( Value ) );
            OnPropertyChanged( nameof( ValueState ) );
        }

        /// <summary>
        /// Chooses the typed getter from IsArray and ValueType. For any type other than string,
        /// int, double or bool, _value is left as it was.
        /// </summary>
        private void RefreshValueFromEntry()
        {
            if( _configEntry.IsArray )
            {
                if( _configEntry.ValueType == typeof( string ) )
                {
                    _value = _configEntry.GetValues<string>();
                }
                else if( _configEntry.ValueType == typeof( int ) )
                {
                    _value = _configEntry.GetValues<int>();
                }
                else if( _configEntry.ValueType == typeof( double ) )
                {
                    _value = _configEntry.GetValues<double>();
                }
                else if( _configEntry.ValueType == typeof( bool ) )
                {
                    _value = _configEntry.GetValues<bool>();
                }
            }
            else
            {
                if( _configEntry.ValueType == typeof( string ) )
                {
                    _value = _configEntry.GetValue<string>();
                }
                else if( _configEntry.ValueType == typeof( int ) )
                {
                    _value = _configEntry.GetValue<int>();
                }
                else if( _configEntry.ValueType == typeof( double ) )
                {
                    _value = _configEntry.GetValue<double>();
                }
                else if( _configEntry.ValueType == typeof( bool ) )
                {
                    _value = _configEntry.GetValue<bool>();
                }
            }
        }
        #endregion // Public Methods

        #region Properties
        public IConfigEntry ConfigEntry { get; }

        public string Limits => _configEntry.ConfigEntryMetaData.Limits;

        public string Format => _configEntry.ConfigEntryMetaData.Format;

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty( ref _errorMessage, value );
        }

        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty( ref _isEditing, value );
        }

        public EntryState ValueState
        {
            get
            {
                if( ErrorMessage.Length != 0 )
                    return EntryState.Invalid;
                return IsChanged ? EntryState.Staged : EntryState.Unchanged;
            }
        }

        /// <summary>
        /// Compares the formatted Value, not _value, with the stored entry. For a value type
        /// outside the four supported ones, IsValueEqual returns false, so such an entry always
        /// reports as changed.
        /// </summary>
        public bool IsChanged => !IsValueEqual( Value );

        public string Name => _configEntry.Name;

        public string Path => _configEntry.Path;

        /// <summary>
        /// True only when the root's name is exactly "Application"; a null root gives false.
        /// UpdateValueState uses this to decide whether to write through at once.
        /// </summary>
        public bool IsApplicationEntry => _configEntry.Root?.Name == "Application";

        public bool IsArray => _configEntry.IsArray;

        public bool IsEnum => _configEntry.IsEnum;

        public Type ValueType => _configEntry.ValueType;

        public UnitType UnitType => _configEntry.ConfigEntryMetaData.UnitType;

        /// <summary>
        /// A new tuple is built on every read.
        /// </summary>
        public Tuple<Type, UnitType> TypeInfo => new Tuple<Type, UnitType>( ValueType, UnitType );

        public string Description => _configEntry.Description;

        /// <summary>
        /// Compares the required write level with the current user's level as integers; for
        /// example, write level 3 against user level 2 gives true.
        /// </summary>
        public bool ReadOnly => (int)_configEntry.ConfigEntryMetaData.WriteLevel > (int)Context.Instance.CurrentUserLevel;

        /// <summary>
        /// Only raises the notification; call it after the user level changes so bindings re-read
        /// ReadOnly.
        /// </summary>
        internal void RefreshUserLevelDependentState()
        {
            OnPropertyChanged( nameof( ReadOnly ) );
        }
        #endregion // Properties

        #region Public Methods
        /// <summary>
        /// Takes the formatted value produced by the Value getter. Scalar ints arrive as strings
        /// and are parsed, while doubles and bools arrive boxed. Array text is split, parsed per
        /// element and compared in order, so "1; 2" equals a stored [1, 2] but not a stored [2, 1].
        /// </summary>
        private bool IsValueEqual( object? value )
        {
            if( !IsArray )
            {
                if( ValueType == typeof( string ) )
                    return (string)value == _configEntry.GetValue<string>();
                else if( ValueType == typeof( int ) )
                    return int.Parse( value as string ?? throw new ArgumentException( "Value did not parse correctly." ) ) == _configEntry.GetValue<int>();
                else if( ValueType == typeof( double ) )
                    return (double)value == _configEntry.GetValue<double>();
                else if( ValueType == typeof( bool ) )
                    return (bool)value == _configEntry.GetValue<bool>();
            }
            else
            {
                if( ValueType == typeof( string ) )
                    return ( ( (string)value ).Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
                        ?? throw new ArgumentException( "The entered value is not able to be compared." ) ).SequenceEqual( _configEntry.GetValues<string>().ToArray() );

                else if( ValueType == typeof( int ) )
                    return ( ( (string)value ).Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries ).Select( int.Parse ).ToArray()
                        ?? throw new ArgumentException( "The entered value is not able to be compared." ) ).SequenceEqual( _configEntry.GetValues<int>().ToArray() );

                else if( ValueType == typeof( double ) )
                    return ( ( (string)value ).Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries ).Select( double.Parse ).ToArray()
                        ?? throw new ArgumentException( "The entered value is not able to be compared." ) ).SequenceEqual( _configEntry.GetValues<double>().ToArray() );

                else if( ValueType == typeof( bool ) )
                    return ( ( (string)value ).Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries ).Select( bool.Parse ).ToArray()
                        ?? throw new ArgumentException( "The entered value is not able to be compared." ) ).SequenceEqual( _configEntry.GetValues<bool>().ToArray() );
            }
            // Reached for unsupported value types.
            return false;
        }

        /// <summary>
        /// The caller picks T from ValueType. The cast succeeds only when _value holds exactly T or
        /// T[], such as the array built by the Value setter.
        /// </summary>
        private void ApplyApplicationChanges<T>()
        {
            if( IsArray )
            {
                _configEntry.SetValues( (T[])_value );
            }
            else
            {
                _configEntry.SetValue( (T)_value );
            }
        }

        /// <summary>
        /// Writes the working value to the entry immediately only for Application entries that
        /// differ from the stored value; other entries stay staged. ValueState is announced in both
        /// cases.
        /// </summary>
        public void UpdateValueState()
        {
            // As we are a config Application entry the change is applied straight away
            if( IsApplicationEntry && IsChanged == true )
            {
                if( ValueType == typeof( string ) )
                {
                    ApplyApplicationChanges<string>();
                }
                else if( ValueType == typeof( int ) )
                {
                    ApplyApplicationChanges<int>();
                }
                else if( ValueType == typeof( double ) )
                {
                    ApplyApplicationChanges<double>();
                }
                else if( ValueType == typeof( bool ) )
                {
                    ApplyApplicationChanges<bool>();
                }
            }

            OnPropertyChanged( nameof( ValueState ) );
        }

        /// <summary>
        /// ErrorMessage is cleared before ValueState is announced, so the state no longer reads as
        /// Invalid.
        /// </summary>
        public void DiscardChanges()
        {
            RefreshValueFromEntry();
            OnPropertyChanged( nameof( Value ) );
            ErrorMessage = string.Empty;
            OnPropertyChanged( nameof( ValueState ) );
        }

        /// <summary>
        /// Turns the formatted Value back into a typed value. Scalars go through
        /// Convert.ChangeType, so an int shown as "42" becomes 42; arrays go through ParseToArray.
        /// Other value types throw InvalidOperationException.
        /// </summary>
        public object? GetChangedValue()
        {
            if( _configEntry.ValueType == typeof( string ) )
            {
                return IsArray ?
                   ParseToArray<string>( Value ) :
                   (string?)Convert.ChangeType( Value, typeof( string ) );
            }

            if( _configEntry.ValueType == typeof( int ) )
            {
                return IsArray ?
                   ParseToArray<int>( Value ) :
                   (int)Convert.ChangeType( Value, typeof( int ) );
            }

            if( _configEntry.ValueType == typeof( double ) )
            {
                return IsArray ?
                   ParseToArray<double>( Value ) :
                   (double)Convert.ChangeType( Value, typeof( double ) );
            }

            if( _configEntry.ValueType == typeof( bool ) )
            {
                return IsArray ?
                   ParseToArray<bool>( Value ) :
                   (bool)Convert.ChangeType( Value, typeof( bool ) );
            }

            throw new InvalidOperationException( "Only supports string, int, bool, double." );
        }
        #endregion // Methods

        /// <summary>
        /// Expects the joined string form. Entries are trimmed and empty ones dropped, so "1;;2 "
        /// gives [1, 2] and an empty string gives an empty array. A token that Convert.ChangeType
        /// cannot turn into T throws.
        /// </summary>
        private static T[] ParseToArray<T>( object value )
        {
            string str = (string)value;
            string[] parts = str.Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries );
            return parts.Select( s => (T)Convert.ChangeType( s, typeof( T ) ) ).ToArray();
        }

        /// <summary>
        /// Arrays are joined with "; ", so int[] {1, 2} becomes "1; 2". Scalar strings and ints
        /// come back as strings, doubles and bools stay boxed, and any other type yields an empty
        /// string.
        /// </summary>
        public object? Value
        {
            get
            {
                if( IsArray )
                {
                    if( ValueType == typeof( string ) )
                    {
                        // A null or non-matching _value formats as an empty string instead of
                        // throwing.
                        return string.Join( new string( ArrayValueDelimiter ), ( _value as IEnumerable<string> )?.ToArray() ?? [] );
                    }

                    if( ValueType == typeof( int ) )
                    {
                        return string.Join( new string( ArrayValueDelimiter ), ( _value as IEnumerable<int> )?.ToArray() ?? [] );
                    }

                    if( ValueType == typeof( double ) )
                    {
                        return string.Join( new string( ArrayValueDelimiter ), ( _value as IEnumerable<double> )?.ToArray() ?? [] );
                    }

                    if( ValueType == typeof( bool ) )
                    {
                        return string.Join( new string( ArrayValueDelimiter ), ( _value as IEnumerable<bool> )?.ToArray() ?? [] );
                    }
                }
                else
                {
                    if( ValueType == typeof( string ) )
                    {
                        return _value as string;
                    }

                    if( ValueType == typeof( int ) )
                    {
                        return ( (int)_value ).ToString();
                    }

                    if( ValueType == typeof( double ) )
                    {
                        return (double)_value;
                    }

                    if( ValueType == typeof( bool ) )
                    {
                        return (bool)_value;
                    }
                }

                return string.Empty;
            }
            // A failure leaves _value unchanged and puts the exception message into ErrorMessage.
            // The setter announces only ValueState, not Value.
            set
            {
                if( IsArray )
                {
                    try
                    {
                        // Array input is always text; " 1;2  3 " splits into ["1", "2", "3"].
                        var stringValues = ( (string)value ).Split( ArrayValueDelimiter, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries );

                        if( ValueType == typeof( string ) )
                        {
                            _value = stringValues;
                            ErrorMessage = string.Empty;
                        }
                        else if( ValueType == typeof( int ) )
                        {
                            // Each token is parsed with the current culture. The first token that
                            // fails throws an ArgumentException naming it, and the catch below
                            // turns that into the error message.
                            var tValues = Array.ConvertAll( stringValues,
                                                  s => int.TryParse( s, System.Globalization.CultureInfo.CurrentCulture, out var i )
                                                      ? i : throw new ArgumentException( s + " is not a valid value." ) );
                            // Checked against the element count currently stored, the entry's
                            // limits and its integer-token flag. The parsed array is stored only
                            // when validation returns true.
                            if( ValidationHelper.ValidateValues( tValues, _configEntry.GetValues<int>().Count(), _configEntry.ConfigEntryMetaData.Limits, _configEntry.ConfigEntryMetaData.IsTokenValueInteger ) )
                            {
                                _value = tValues;
                            }
                            ErrorMessage = string.Empty;
                        }
                        else if( ValueType == typeof( double ) )
                        {
                            var tValues = Array.ConvertAll( stringValues,
                                s => double.TryParse( s, System.Globalization.CultureInfo.CurrentCulture, out var d )
                                    ? d : throw new ArgumentException( s + " is not a valid value." ) );
                            if( ValidationHelper.ValidateValues( tValues, _configEntry.GetValues<double>().Count(), _configEntry.ConfigEntryMetaData.Limits, _configEntry.ConfigEntryMetaData.IsTokenValueInteger ) )
                            {
                                _value = tValues;
                            }
                        }
                        else if( ValueType == typeof( bool ) )
                        {
                            var tValues = Array.ConvertAll<string, bool>( stringValues,
                                  s => bool.TryParse( s, out var b ) ? b : throw new ArgumentException( s + " is not a valid value." ) );

                            if( ValidationHelper.ValidateValues( tValues, _configEntry.GetValues<bool>().Count(), _configEntry.ConfigEntryMetaData.Limits,
                                                                 _configEntry.ConfigEntryMetaData.IsTokenValueInteger ) )
                            {
                                _value = tValues;
                            }
                        }

                        // Cleared after every branch that did not throw, including the double and
                        // bool branches, which do not clear it themselves.
                        ErrorMessage = string.Empty;
                    }
                    catch( ArgumentException ex )
                    {
                        // For array input only ArgumentException is caught, and that is the type
                        // the ConvertAll parse failures raise.
                        ErrorMessage = ex.Message;
                    }

                    OnPropertyChanged( "ValueState" );
                    return;
                }

                // The scalar branches catch every exception type, so a failed cast or parse, such
                // as a string passed to the double branch, becomes the error message.
                try
                {
                    if( ValueType == typeof( string ) )
                    {
                        // Any exception the limit check throws goes to the catch below, and the
                        // value is not stored.
                        ValidationHelper.ValidateValue( value, _configEntry.ConfigEntryMetaData.Limits );
                        _value = value;
                        ErrorMessage = string.Empty;
                    }
                    else if( ValueType == typeof( int ) )
                    {
                        // The getter exposes an int as text, so a binding may hand it back as a
                        // string; other callers may pass a boxed int.
                        if( value is string intString )
                        {
                            _value = int.Parse( intString );
                        }
                        else
                        {
                            _value = (int)value;
                        }
                        ErrorMessage = string.Empty;
                    }
                    else if( ValueType == typeof( double ) )
                    {
                        _value = (double)value;
                        ErrorMessage = string.Empty;
                    }
                    else if( ValueType == typeof( bool ) )
                    {
                        ValidationHelper.ValidateValue( (bool)value, _configEntry.ConfigEntryMetaData.Limits );
                        _value = (bool)value;
                        ErrorMessage = string.Empty;
                    }
                }
                catch( Exception ex )
                {
                    ErrorMessage = ex.Message;
                }
                OnPropertyChanged( "ValueState" );
            }
        }
    }
}
