namespace Simulator6
{
  /// <summary>
  /// Each mode is a distinct bit, so modes combine with OR.
  /// </summary>
  [System.Flags]
  internal enum VLOModes
  {
    STACK1_FROM_SIG1 = 0x01
    , STACKV1_FROM_REF = 0x400
    , STACK2_FROM_SIG2 = 0x020
    , STACKV2_FROM_REF = 0x4000
    , CalculateVLO = 0x10000
    , DoAlternateLO = 0x040000
    , CalculateAltVLO = 0x020000
    // A stack fed from the Doppler signal: code 8 in the stack's four-bit group.
    , STACK1_FROM_DOPP = 0x08
    , STACK2_FROM_DOPP = 0x080
    , STACKV1_FROM_DOPP = 0x800
    , STACKV2_FROM_DOPP = 0x8000
  }// VLOModes
} // Simulator6
