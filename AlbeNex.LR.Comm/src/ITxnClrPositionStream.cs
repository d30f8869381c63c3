/*
 * Exposes position samples as parallel arrays: Size, timestamps, and raw, actual and commanded
 * encoder values for the Az, El and Fs axes.
 */
namespace AlbeNex.LR.Comm
{
    internal interface ITxnClrPositionStream : ITxn
    {
        int Size { get; }

        long[] TimeStamp { get; }

        /// <summary>
        /// The Az and El raw values are two-dimensional; Fs raw is not.
        /// </summary>
        int[,] AzEncoderRaw { get; }

        int[] AzEncoderAct { get; }

        int[] AzEncoderCmd { get; }

        int[,] ElEncoderRaw { get; }

        int[] ElEncoderAct { get; }

        int[] ElEncoderCmd { get; }

        int[] FsEncoderRaw { get; }

        int[] FsEncoderAct { get; }

        int[] FsEncoderCmd { get; }
    }
}
