using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

namespace AlbeNex.LR.UI11.Video.Controls;

/// <summary>
/// Represents camera calibration coefficients.
/// </summary>
public struct VideoCalibrationCoefficients : IEquatable<VideoCalibrationCoefficients>
{
    private readonly Vector2 coefficientC;
    private readonly Vector2 coefficientA;
    private readonly Vector2 coefficientB;

    /// <summary>
    /// Initializes a new instance of the <see cref="VideoCalibrationCoefficients"/> struct.
    /// </summary>
    public VideoCalibrationCoefficients()
    {
        // Explicitly zeroes all three vectors, matching the default value of the struct, so new
        // VideoCalibrationCoefficients() equals default.
        this.coefficientC = new Vector2();
        this.coefficientA = new Vector2();
        this.coefficientB = new Vector2();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VideoCalibrationCoefficients"/> struct.
    /// </summary>
    /// <param name="coefficients">The C, A and B coefficients, in that order.</param>
    /// <exception cref="ArgumentException">Thrown when the array does not hold exactly three vectors.</exception>
    public VideoCalibrationCoefficients(Vector2[] coefficients)
    {
        // A null array throws NullReferenceException here rather than ArgumentException, because
        // Length is read without a null check.
        if (coefficients.Length != 3)
        {
            throw new ArgumentException("Invalid argument used for VideoCalibrationCoefficients.");
        }

        // Array order is C, A, B, which differs from the declaration order A, B, C used by the
        // property names.
        this.coefficientC = coefficients[0];
        this.coefficientA = coefficients[1];
        this.coefficientB = coefficients[2];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VideoCalibrationCoefficients"/> struct.
    /// </summary>
    /// <param name="coefficients">The X components of C, A and B followed by their Y components.</param>
    /// <exception cref="ArgumentException">Thrown when the array does not hold exactly six values.</exception>
    public VideoCalibrationCoefficients(float[] coefficients)
    {
        // A null array throws NullReferenceException here rather than ArgumentException, because
        // Length is read without a null check.
        if (coefficients.Length != 6)
        {
            throw new ArgumentException("Invalid argument used for VideoCalibrationCoefficients.");
        }

        // The flat layout is all X components first, then all Y components, so each vector pairs
        // index i with i + 3. Example: { 1, 2, 3, 4, 5, 6 } gives C = (1, 4), A = (2, 5), B = (3,
        // 6).
        this.coefficientC = new Vector2(coefficients[0], coefficients[3]);
        this.coefficientA = new Vector2(coefficients[1], coefficients[4]);
        this.coefficientB = new Vector2(coefficients[2], coefficients[5]);
    }

    /// <summary>
    /// A Vector2 that contains the C camera calibration coefficients.
    /// </summary>
    public readonly Vector2 C
    {
        get => coefficientC;
    }

    /// <summary>
    /// A Vector2 that contains the A camera calibration coefficients.
    /// </summary>
    public readonly Vector2 A
    {
        get => coefficientA;
    }

    /// <summary>
    /// A Vector2 that contains the B camera calibration coefficients.
    /// </summary>
    public readonly Vector2 B
    {
        get => coefficientB;
    }

    /// <summary>
    /// Method overridden to print the contents of this <see cref="VideoCalibrationCoefficients"/>.
    /// </summary>
    /// <returns>A string representation of this <see cref="VideoCalibrationCoefficients"/> instance.</returns>
    public override readonly string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("VideoCalibrationCoefficients");
        builder.Append(" { ");
        // PrintMembers always returns true, so a space always separates the members from the
        // closing brace. Example: "VideoCalibrationCoefficients { C = <1, 4>, A = <2, 5>, B = <3,
        // 6> }".
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    private readonly bool PrintMembers(StringBuilder builder)
    {
        // Vector2.ToString formats with the current culture, so separators in the output can vary
        // with the machine's locale.
        builder.Append("C = "); builder.Append(C.ToString()); builder.Append(", A = "); builder.Append(A.ToString()); builder.Append(", B = "); builder.Append(B.ToString());
        return true;
    }

    /// <summary>
    /// Operator to test whether another <see cref="VideoCalibrationCoefficients"/> is not value equal to this instance.
    /// </summary>
    /// <param name="left">The first <see cref="VideoCalibrationCoefficients"/>.</param>
    /// <param name="right">The second <see cref="VideoCalibrationCoefficients"/>.</param>
    /// <returns>Whether or not left is not value equal to right.</returns>
    public static bool operator !=(VideoCalibrationCoefficients left, VideoCalibrationCoefficients right) => !(left == right);

    /// <summary>
    /// Operator to test if another <see cref="VideoCalibrationCoefficients"/> is value equal to this instance.
    /// </summary>
    /// <param name="left">The first <see cref="VideoCalibrationCoefficients"/>.</param>
    /// <param name="right">The second <see cref="VideoCalibrationCoefficients"/>.</param>
    /// <returns>Whether or not left is value equal to right.</returns>
    public static bool operator ==(VideoCalibrationCoefficients left, VideoCalibrationCoefficients right) => left.Equals(right);

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>A hash code combining the C, A and B coefficients.</returns>
    public override readonly int GetHashCode()
    {
        // Multiplying by a constant before adding each field makes the hash depend on field order,
        // so swapping A and B usually changes the result. The arithmetic runs unchecked by default
        // and wraps on overflow instead of throwing.
        return (((EqualityComparer<Vector2>.Default.GetHashCode(coefficientC) * -1521134295) + EqualityComparer<Vector2>.Default.GetHashCode(coefficientA)) * -1521134295) + EqualityComparer<Vector2>.Default.GetHashCode(coefficientB);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="obj">An object to compare with this object.</param>
    /// <returns><see langword="true"/> if this instance and <paramref name="obj"/> are equal, <see langword="false"/> otherwise.</returns>
    public override readonly bool Equals(object obj)
    {
        return obj is VideoCalibrationCoefficients coefficients && Equals(coefficients);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns><see langword="true"/> if this instance and <paramref name="other"/> are equal, <see langword="false"/> otherwise.</returns>
    public readonly bool Equals(VideoCalibrationCoefficients other)
    {
        // Vector2 equality follows float.Equals per component, so NaN components compare equal to
        // NaN, and 0 and -0 compare equal. This matches what GetHashCode combines, keeping equal
        // values hashed alike.
        return EqualityComparer<Vector2>.Default.Equals(coefficientC, other.coefficientC) && EqualityComparer<Vector2>.Default.Equals(coefficientA, other.coefficientA) && EqualityComparer<Vector2>.Default.Equals(coefficientB, other.coefficientB);
    }
}
