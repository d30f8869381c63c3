/*
 * Holds a position command or reply and converts it to and from the transaction wire format. It
 * carries range, azimuth and elevation, plus speed, a packed tolerance, several flags and a
 * compensation mode. When aux data is enabled, sending appends an autofocus quality threshold as
 * one double. Aux bytes in a received transaction are not read into any field.
 */
using System;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;


namespace AlbeNex.LR.Comm6
{
    internal class TxnClrPosition : Txn, ITxnClrPosition
    {
        /// <summary>
        /// Does not call Init, so fields keep their language defaults, while the quality threshold
        /// keeps its 5.0 initializer.
        /// </summary>
        public TxnClrPosition()
        {
        }
        const int c_nBinarySize = 64;

        public TxnClrPosition(ClrCode code, AzElRange pos)
        {
            ClrCode = code;
            Init();
            Set(pos.Range, pos.Az, pos.El);
        }

        public TxnClrPosition(ClrCode code)
        {
            ClrCode = code;
            Init();
        }

        /// <summary>
        /// Init does not reset this value or IsHomed, so both survive a call to Init.
        /// </summary>
        double _qualityThresholdOnAutofocus = 5.0f;

        public void Init()
        {
            _rRange = _rAz = _rEl = 0.0f;
            _rSpeed = _rTol = 0.0f;
            _bWrap = _bQuiet = _bInhibitLens = false;
            _compensation = Compensation.Off;
            _enbaleAuxData = false;
        }

        /// <summary>
        /// Angles-only form; it sets the range back to zero.
        /// </summary>
        public void Set(double rA, double rE)
        {
            _rRange = 0.0f;
            _rAz = rA;
            _rEl = rE;
        }
        public void Set(double rR, double rA, double rE)
        {
            _rRange = rR;
            _rAz = rA;
            _rEl = rE;
        }
        /// <summary>
        /// Packs both tolerances into one double. The angular tolerance times 1e8 is floored and
        /// scaled by another 1e8, and the time tolerance times 1e8 is added. For example, angular
        /// 0.5 and time 3 give 5e7 * 1e8 + 3e8 = 5000000300000000.
        /// </summary>
        public void SetTol(double rAngTol, double rTimeTol)
        {
            _rTol = rTimeTol * 1.0e8f + Math.Floor(rAngTol * 1.0e8f) * 1.0e8f;
        }

        double _rRange;
        double _rAz;
        double _rEl;
        double _rSpeed;
        double _rTol;
        bool _bWrap;
        bool _bQuiet;
        Compensation _compensation;
        bool _bInhibitLens;
        bool _bIsHomed;
        bool _enbaleAuxData;

        #region ITxnClrPosition Members

        public double Range
        {
            get { return _rRange; }
            set { _rRange = value; }
        }

        public double Az
        {
            get { return _rAz; }
            set { _rAz = value; }
        }

        public double El
        {
            get { return _rEl; }
            set { _rEl = value; }
        }

        public double Speed
        {
            get { return _rSpeed; }
            set { _rSpeed = value; }
        }

        public double Tol
        {
            get { return _rTol; }
            set { _rTol = value; }
        }

        public bool Wrap
        {
            get { return _bWrap; }
            set { _bWrap = value; }
        }

        public bool Quiet
        {
            get { return _bQuiet; }
            set { _bQuiet = value; }
        }

        public Compensation Compensation
        {
            get { return _compensation; }
            set { _compensation = value; }
        }
        public bool InhibitLens
        {
            get { return _bInhibitLens; }
            set { _bInhibitLens = value; }
        }

        public bool IsHomed
        {
            get { return _bIsHomed; }
            set { _bIsHomed = value; }
        }

        public double QualityThresholdOnAutofocus
        {
            get { return _qualityThresholdOnAutofocus; }
            set { _qualityThresholdOnAutofocus = value; }
        }
        /// <summary>
        /// Write-only switch that controls both AuxDataSize and PackAuxData.
        /// </summary>
        public bool EnableAuxData
        {
            set { _enbaleAuxData = value; }
        }
        #endregion



        #region Serialization

        /// <summary>
        /// The field order here must match UnpackMainData.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(Range);
            bp.PackDouble(Az);
            bp.PackDouble(El);
            bp.PackDouble(Speed);
            bp.PackDouble(Tol);
            bp.PackBOOL(Wrap);
            bp.PackBOOL(Quiet);
            bp.PackEnum((int)Compensation);
            bp.PackBOOL(InhibitLens);
            bp.PackBool(IsHomed);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Range = bu.UnpackDouble();
            Az = bu.UnpackDouble();
            El = bu.UnpackDouble();
            Speed = bu.UnpackDouble();
            Tol = bu.UnpackDouble();
            Wrap = bu.UnpackBOOL();
            Quiet = bu.UnpackBOOL();
            Compensation = (Compensation)bu.UnpackEnum();
            InhibitLens = bu.UnpackBOOL();
            IsHomed = bu.UnpackBOOL();
        }

        /// <summary>
        /// Reports eight bytes, one double, when aux data is enabled, which must agree with what
        /// PackAuxData writes.
        /// </summary>
        internal override int AuxDataSize
        {
            get
            {
                if (_enbaleAuxData) return 8;
                else return 0;
            }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            if (!_enbaleAuxData) return;
            bp.PackDouble(QualityThresholdOnAutofocus);
        }

        /// <summary>
        /// Any received aux bytes are left unread.
        /// </summary>
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            
        }
        #endregion
    }
}
