/*
 * Six float crosshair coefficients held as a value-equality record struct.
 */
namespace AlbeNex.LR.Comm11;

internal record struct VideoCrosshairCoefficients(float Cx, float Cy, float Ax, float Ay, float Bx, float By);
