namespace AlbeNex.LR.UI11.Geom;

/// <summary>
/// Interface for value types representing an array.
/// </summary>
/// <typeparam name="T">The element type.</typeparam>
internal interface IAsArray<out T>
  {
    /// <summary>
    /// Gets the underlying values.
    /// </summary>
    public T[] Values { get; }
  }
