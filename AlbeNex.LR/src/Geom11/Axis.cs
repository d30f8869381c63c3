namespace AlbeNex.LR.Geom11;
/// <summary>
/// Az is 0, El is 1 and Fs is 2, so the default value of this enum is Az.
/// </summary>
internal enum Axis
{
    /// <summary>
    /// The azimuth axis of the LR
    /// </summary>
    Az,

    /// <summary>
    /// The elevation axis of the LR
    /// </summary>
    El,

    /// <summary>
    /// The fiber switch (or FS) axis of the LR
    /// </summary>
    Fs
}
