using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace AlbeNex.LR.KeysightClient.Core
{
    /// <summary>
    /// KeysightLmk is a .Net class based on LMK++ DLL.
    /// </summary>
    public partial class KeysightLmk
    {
        /// <summary>
        /// Error Messages defined in aLsrUsb.h
        /// </summary>
        private enum ErrorMessages
        {
            /// <summary>
            /// Values run in order from 0 with no gaps, so each member must keep its place to match
            /// the code the native library returns. ErrorString casts the raw code straight to this
            /// enum.
            /// </summary>
            ALSRCAL_NO_ERROR = 0,           //no error
            ALSRCAL_HANDLE_ERROR,           /* pointer to handle not defined */
            ALSRCAL_THREAD_ERROR,           /* problem with USB threads */
            ALSRCAL_BOARDTYPE_ERROR,        /* board type not correct (Pcal vs. Comp) */
            ALSRCAL_COMP_SENSOR_ERROR,      /* calc compensation not done due to faulty sensor input */
            ALSRCAL_COMP_BUSY_ERROR,        /* timeout during computation of current compensation */
            ALSRCAL_COMP_BADMTS,            /* bad MTS detected during current compensation calculation */
            ALSRCAL_INVAL_ACCUMRATE,        /* user entered an invalid accumulation rate */
            ALSRCAL_INVAL_ASMDUR,           /* user entered an invalid ASM duration */
            ALSRCAL_INVAL_ASMEPS,           /* user entered an invalid ASM epsilon */
            ALSRCAL_INVAL_ASMINC,           /* user entered an invalid ASM increment */
            ALSRCAL_INVAL_CAL,              /* an invalid calibration factor was read from the EEPROM */
            ALSRCAL_INVAL_DCSDMODE,         /* user entered an invalid deadpath setting mode */
            ALSRCAL_INVAL_EXTRESMD,         /* user entered an invalid external resolution multipier */
            ALSRCAL_INVAL_HYST,             /* user entered an invalid hysterisis value */
            ALSRCAL_INVAL_INPUT,            /* inavlid user input */
            ALSRCAL_INVAL_LAMBDA,           /* user entered an invalid laser wavelength */
            ALSRCAL_INVAL_OPTICS,           /* inavlid optics were connected */
            ALSRCAL_INVAL_PRESCL,           /* user entered an invalid prescale value */
            ALSRCAL_INVAL_RES,              /* user entered an invalid resolution */
            ALSRCAL_INVAL_SMPL_INTRVL,      /* user entered an invalid sample interval */
            ALSRCAL_INVAL_SMPLMODE,         /* user entered an invalid smple mode */
            ALSRCAL_INVAL_TCN,              /* user entered an invalid thermal correction number */
            ALSRCAL_INVAL_TRIGMODE,         /* user entered an invalid trigger mode */
            ALSRCAL_INVAL_UNITS,            /* user entered an invalid measurement units */
            ALSRCAL_AQB_ERROR,              /* AquaDB API returned an error */
            ALSRCAL_DATA_OVERFLOW,          /* too much data produced in a single pull */
            ALSRCAL_ER_ERROR,               /* excess resolution error occured */
            ALSRCAL_INIT_ERROR,             /* system initialzation error */
            ALSRCAL_LSR_OFF,                /* laser is currently off (tube in trouble, laser was turned off, or laser is warming up) */
            ALSRCAL_LSR_OVERFLOW,           /* laser beam strength is too strong */
            ALSRCAL_MEAS_INPROCESS,         /* measurement in process */
            ALSRCAL_MEAS_LOL,               /* Two-tube laser is locked out */
            ALSRCAL_NO_OPTICS,              /* no optics connected to board */
            ALSRCAL_OPENNED,                /* software is already openned */
            ALSRCAL_REF_LOL,                /* Two-tube laser's reference path is locked out */
            ALSRCAL_SLEW_ERROR,             /* slew rate exceeds 5.3 m/s */
            ALSRCAL_TBG_ERROR,              /* tube age is older than tube age setting, repalce the tube as soon as possible */
            ALSRCAL_UNARMED,                /* software was not armed during measurement start */
            ALSRCAL_UNOPENNED,              /* software was not yet openned */
            ALSRCAL_CANCELED,               /* software was canceled */
            ALSRCAL_MEMALLOCATE_ERROR,      /* problem occured in allocating memory */
            ALSRCAL_NULL_POINTER,           /* an invalid NULL pointer was passed */
            ALSRCAL_RANGE_ERROR,            /* an input was outside the supported range */
            ALSRCAL_SIMULATED_WARNING,      /* warning generated during simulated mode */
            ALSRCAL_TIMEOUT,                /* user defined interval has exceeded */
            ALSRCAL_TIMEOUT_DATA,           /* timeout waiting for measurement data */
            ALSRCAL_UNSUPPORTED_ERROR,      /* unsupported feature */
            ALSRCAL_APIDLL_ERROR,           /* problem occurred during Win32 API execution */
            // Addition to the vendor's list
            ALSRCAL_BASEWDM_ERROR           /* a new error situation identified by the Base */
        };

        /// <summary>
        /// Passed by value to the native library, so the field order and types make up the layout
        /// it reads. Reordering or retyping a field changes what the library receives.
        /// </summary>
        private struct Pos
        {
            /// <summary>
            /// This is the only field the shown code sets or reads. Measure divides it by 1000 and
            /// SetHome documents it in meters.
            /// </summary>
            public double doublePosition;
            public long longPosition;
            public int rawPos;
        }

        /// <summary>
        /// Selects the board port of the USB box.
        /// </summary>
        private enum SlotSelector : ushort
        {
            /// <summary>
            /// first board: upper or left
            /// </summary>
            ALSRCAL_PORT_A = 0,
            /// <summary>
            /// second board: lower or right
            /// </summary>
            ALSRCAL_PORT_B = 1
        }

        /// <summary>
        /// Board Types
        /// </summary>
        private enum BoardType : ushort
        {
            /// <summary>
            /// Values run in order from 0 and are compared with the raw board codes from
            /// aLsrCalFind, so their order must not change.
            /// </summary>
            ALSRCAL_COMP_BOARD = 0,
            ALSRCAL_PCAL_BOARD,
            ALSRCAL_TEST_BOARD,
            ALSRCAL_NO_BOARD,
            ALSRCAL_UNKNOWN_BOARD
        }

        #region Define function Interface

        /// <summary>
        /// With this command particular box can be initialized .<110MB
        /// </summary>
        /// <param name="handles">[out] handles (up to 10) returned from this function</param>
        /// <param name="portABoards">ARRAY OF [out] Board-type for each lower/left board (up to 10)</param>
        /// <param name="portBBoards">ARRAY OF [out] Board-type for each upper/right board (up to 10)</param>
        /// <param name="maxBoxes">[in/out] maximum number of handles (up to 10)</param>
        [DllImport("aLsrCalx64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern UInt32 aLsrCalFind([Out] nint[] handles, [Out] UInt16[] portABoards, [Out] UInt16[] portBBoards, out ushort maxBoxes);

        /// <summary>
        /// forces a compenstion sensor calibration
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <returns>ALSRCAL_NO_ERROR </returns>
        /// <remarks>only valid for compensation modules, has no effect on non-compensation modules</remarks>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalCompSelfCal(
            nint handle,
            ushort slotSelector);

        /// <summary>
        /// Opens a channel to the specified physical and virtual board in the open USB box
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <returns>ALSRCAL_NO_ERROR </returns>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalOpen(
            nint handle,
            ushort slotSelector);

        /// <summary>
        /// closes activities
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalClose(
            nint handle,
            ushort slotSelector);

        /// <summary>
        /// initializes aLsr_cal lmk box and board
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalInit(
            nint handle,
            ushort slotSelector);

        /// <summary>
        /// sets length of time measurement may be paused before timeout
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="interval">[in] wait time in microsecond </param>
        /// <remarks>To support both Labview and C applications, interval must be of type unsigned 64-bit integer.</remarks>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalSetTimeout(
            nint handle,
            ushort slotSelector, ulong interval);

        /// <summary>
        /// set the boards virtual dead path distance
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="deadPath">[in] position of the measurement lens relative to aux lens</param>
        /// <remarks>virtual dead path correction is performed in the board</remarks>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalSetDeadpath(
            nint handle,
            ushort slotSelector, double deadPath);

        /// <summary>
        /// sets trigger start and stop position and slope
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="trigModeStart">[in] slope for start trigger</param>
        /// <param name="trigModeStop">[in] slope for stoptrigger</param>
        /// <param name="posStartTrig">[in] position of start trigger</param>
        /// <param name="posStopTrig">[in] position of stop trigger</param>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalSetTriggering(
            nint handle,
            ushort slotSelector, ushort trigModeStart, ushort trigModeStop, Pos posStartTrig, Pos posStopTrig);

        /// <summary>
        /// resets physical encoder count to 0 regardless of
        /// whether one or two tube laser is used
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="preset">[in] preset[out] position of measurement path encoder count prior to reset</param>
        /// <remarks>sets counting of encoder to a preset which should correspond to home</remarks>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalResetEncoder(
            nint handle,
            ushort slotSelector, Pos preset);

        /// <summary>
        /// resets laser positions to preset
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="preset">[in] preset[out] position of measurement path encoder count prior to reset</param>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial UInt32 aLsrCalPcalResetLaser(
            nint handle,
            ushort slotSelector, Pos preset);

        /// <summary>
        /// This performs the TCN calculation for NCMM products.
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="floatArray">[in] Sensor value =8, status and temperatures sensor * 5</param>
        /// <param name="mts_sel">[in] indicates which MTS sensor is dead </param>
        /// <param name="pTCN">[out] total compensation number</param>
        /// <remarks>
        /// when calling this function, do not make any other aLsrCalLib call for 100ms until this function return.
        /// </remarks>
        [DllImport("aLsrCalx64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern UInt32 aLsrCalCompTCNcmmP(
              nint handle,
              ushort slotSelector,
              float[] floatArray,
              ushort mts_sel,
              [Out] double[] pTCN);

        /// <summary>
        /// GetLastError from Windows.
        /// </summary>
        [LibraryImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static partial uint GetLastError();

        /// <summary>
        /// gets raw position data, beam strength, pullsample rate
        /// </summary>
        /// <param name="handle">[in] handle for assigned box</param>
        /// <param name="slotSelector">[in] port for module (lower-left or upper-right board)</param>
        /// <param name="positionLaser">[out] position of measurement laser pencil </param>
        /// <param name="positionLaserXRes">[in, Optional = 0, usually NULL for this overload] position of measurement laser pencil</param>
        /// <param name="positionEncoder">[in, Optional = 0, usually NULL for this overload] position of measurement axis</param>
        /// <param name="beamStrength">[out] laser beam strength(LMK = 0.0 / LMKX = LMKX3P0~LMKX6P0)</param>
        /// <param name="pullSamples">[out] total number of valid samples since last pull</param>
        /// <param name="trigStat">[out] Present trigger status</param>
        /// <returns>ALSRCAL_NO_ERROR </returns>
        /// <remarks>
        /// the specified laser path is used, as defined in the LMK reference guide, the options are:
        /// Normal frame counter FC[1]: single, dual, three, four-tube lasers
        /// Aux.path DC for LMKN: single-tube lasers 
        /// FC[2]: single-tube lasers 
        /// FC[2], FC[2]-FC[1] : two-tube lasers
        /// FC[1]-FC[0], FC[0]-FC[2] : three-tube lasers
        /// FC[1]-FC[0], FC[0]-FC[2], FC[1]-FC[3], FC[3]-FC[2] : four-tube lasers
        /// </remarks>
        [LibraryImport("aLsrCalx64.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static unsafe partial UInt32 aLsrCalPcalGetCurState(
            nint handle,
            ushort slotSelector, out Pos positionLaser, Pos positionLaserXRes, Pos positionEncoder,
            out float beamStrength, out UInt32 pullSamples, out UInt16 trigStat);
        #endregion

        #region Fields

        /// <summary>
        /// Equals the initial value of _pCalSlot and _compSlot, so a slot still equal to this means
        /// no board of that type was found.
        /// </summary>
        private const int InvalidSlotValue = ushort.MaxValue;
        /// <summary>
        /// Returned as an nint from InitializeUsbBox. Connect detects failure by comparing the
        /// handle with ushort.MaxValue, the same number, so the two must stay equal.
        /// </summary>
        private const int InvalidHandleValue = ushort.MaxValue;
        /// <summary>
        /// Symbol which represent CAL port. Only CAL port is connected.
        /// </summary>
        private ushort _pCalSlot = ushort.MaxValue;
        /// <summary>
        /// Connection state.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Symbol which represents COMP port. Not connected actually.
        /// </summary>
        private ushort _compSlot = ushort.MaxValue;

        /// <summary>
        /// Holds 65535 after a failed Connect. Measure and SetHome pass it to the library without
        /// checking _connected.
        /// </summary>
        private nint _boxHandle;

        /// <summary>
        /// Collects messages until GetErrors drains it. Connect and Disconnect also clear it.
        /// </summary>
        private readonly List<string> _errors = [];

        /// <summary>
        /// TimeOut to define time to wait if laser beam strength is weak(<1.0).
        /// </summary>
        readonly ulong _tmBsPeriod;

        #endregion

        #region Methods

        /// <summary>
        /// ctor
        /// </summary>
        public KeysightLmk()
        {
            // CalcPeriodK(1000) gives 1e6 / 1000 = 1000, which lies within the accepted
            // 4..1310700000 range, so the value is 1000.
            _tmBsPeriod = CalcPeriodK(1000);
        }

        /// <summary>
        ///Connects USB box calling the required functions.
        ///In an unlikely event it is connected it will disconnect and reconnect it.
        /// </summary>
        /// <returns>Connection state</returns>
        /// <remarks> Directly sets _connected to true</remarks>
        public bool Connect(double deadPath)
        {
            // Closes any open channel first, so a second Connect starts from a closed board.
            if (_connected)
            {
                Disconnect();
                // Disconnect already sets this. The repeat keeps the flag false while
                // InitializeUsbBox runs.
                _connected = false;
            }

            // Clear error list.
            _errors.Clear();
            // Every failure path inside returns InvalidHandleValue, so the check below catches any
            // early stop.
            _boxHandle = InitializeUsbBox(_tmBsPeriod, deadPath);


            // Compares with the number InvalidHandleValue holds. If either one changes, failures
            // would be taken as success.
            if (ushort.MaxValue == _boxHandle)
            {
                // Added after any more specific messages that InitializeUsbBox already logged.
                _errors.Add("No USB box with 10887 board found.");
                // _connected is still false here, so this returns false.
                return _connected;
            }

            // Set only after open, init, timeout, dead path and triggering have all succeeded.
            _connected = true;
            return _connected;
        }

        /// <summary>
        /// Disconnects USB box calling the required functions.
        /// </summary>
        /// <remarks>sets _connected to false</remarks>
        public void Disconnect()
        {
            // Calling this without an open channel does nothing and leaves the error list as it
            // is.
            if (!_connected)
            {
                return;
            }

            // Station already calibrated during setup procedure.
            aLsrCalPcalClose(_boxHandle, _pCalSlot);
            // Clear error list.
            _errors.Clear();
            // The slot fields and _boxHandle keep their values. The next Connect overwrites the
            // handle.
            _connected = false;
        }

        /// <summary>
        /// Sets the LMK home position to the preset position.
        /// </summary>
        /// <param name="presetPos">measurement in meters for the home position</param>
        public void SetHome(double presetPos)
        {
            // Only doublePosition is set, and the other fields stay 0. The value is taken as the
            // new position reading at home.
            Pos preset = new()
            {
                doublePosition = presetPos
            };

            // The result code is ignored, so a failure here adds nothing to _errors.
            aLsrCalPcalResetLaser(_boxHandle, _pCalSlot, preset);
        }

        /// <summary>
        /// Gets measured distance between laser and target reflection retrieving raw position from LMK
        /// calling the required function.
        /// </summary>
        /// <remarks> ALSRCAL_NO_ERROR = 0
        ///	ALSRCAL_HANDLE_ERROR				/* pointer to handle not defined */
        ///	ALSRCAL_THREAD_ERROR				/* problem with USB threads */
        ///	ALSRCAL_BOARDTYPE_ERROR				/* board type not correct (Pcal vs. Comp) */
        ///	ALSRCAL_COMP_SENSOR_ERROR			/* calc compensation not done due to faulty sensor input */
        ///	ALSRCAL_COMP_BUSY_ERROR				/* timeout during computation of current compensation */
        ///	ALSRCAL_COMP_BADMTS					/* bad MTS detected during current compensation calculation */
        ///	ALSRCAL_INVAL_ACCUMRATE				/* user entered an invalid accumulation rate */
        ///	ALSRCAL_INVAL_ASMDUR				/* user entered an invalid ASM duration */
        ///	ALSRCAL_INVAL_ASMEPS				/* user entered an invalid ASM epsilon */
        ///	ALSRCAL_INVAL_ASMINC				/* user entered an invalid ASM increment */
        ///	ALSRCAL_INVAL_CAL					/* an invalid calibration factor was read from the EEPROM */
        ///	ALSRCAL_INVAL_DCSDMODE				/* user entered an invalid deadpath setting mode */
        ///	ALSRCAL_INVAL_EXTRESMD				/* user entered an invalid external resolution multipier */
        ///	ALSRCAL_INVAL_HYST					/* user entered an invalid hysterisis value */
        ///	ALSRCAL_INVAL_INPUT					/* inavlid user input */
        ///	ALSRCAL_INVAL_LAMBDA				/* user entered an invalid laser wavelength */
        ///	ALSRCAL_INVAL_OPTICS				/* inavlid optics were connected */
        ///	ALSRCAL_INVAL_PRESCL				/* user entered an invalid prescale value */
        ///	ALSRCAL_INVAL_RES					/* user entered an invalid resolution */
        ///	ALSRCAL_INVAL_SMPL_INTRVL			/* user entered an invalid sample interval */
        ///	ALSRCAL_INVAL_SMPLMODE				/* user entered an invalid smple mode */
        ///	ALSRCAL_INVAL_TCN					/* user entered an invalid thermal correction number */
        ///	ALSRCAL_INVAL_TRIGMODE				/* user entered an invalid trigger mode */
        ///	ALSRCAL_INVAL_UNITS					/* user entered an invalid measurement units */
        ///	ALSRCAL_AQB_ERROR					/* AquaDB API returned an error */
        ///	ALSRCAL_DATA_OVERFLOW				/* too much data produced in a single pull */
        ///	ALSRCAL_ER_ERROR					/* excess resolution error occured */
        ///	ALSRCAL_INIT_ERROR					/* system initialzation error */
        ///	ALSRCAL_LSR_OFF						/* laser is currently off (tube in trouble, laser was turned off, or laser is warming up) */
        ///	ALSRCAL_LSR_OVERFLOW				/* laser beam strength is too strong */
        ///	ALSRCAL_MEAS_INPROCESS				/* measurement in process */
        ///	ALSRCAL_MEAS_LOL					/* Two-tube laser is locked out */
        ///	ALSRCAL_NO_OPTICS					/* no optics connected to board */
        ///	ALSRCAL_OPENNED						/* software is already openned */
        ///	ALSRCAL_REF_LOL						/* Two-tube laser's reference path is locked out */
        ///	ALSRCAL_SLEW_ERROR					/* slew rate exceeds 5.3 m/s */
        ///	ALSRCAL_TBG_ERROR					/* tube age is older than tube age setting, repalce the tube as soon as possible */
        ///	ALSRCAL_UNARMED						/* software was not armed during measurement start */
        ///	ALSRCAL_UNOPENNED					/* software was not yet openned */
        ///	ALSRCAL_CANCELED					/* software was canceled */
        ///	ALSRCAL_MEMALLOCATE_ERROR			/* problem occured in allocating memory */
        ///	ALSRCAL_NULL_POINTER				/* an invalid NULL pointer was passed */
        ///	ALSRCAL_RANGE_ERROR					/* an input was outside the supported range */
        ///	ALSRCAL_SIMULATED_WARNING			/* warning generated during simulated mode */
        ///	ALSRCAL_TIMEOUT						/* user defined interval has exceeded */
        ///	ALSRCAL_TIMEOUT_DATA				/* timeout waiting for measurement data */
        ///	ALSRCAL_UNSUPPORTED_ERROR			/* unsupported feature */
        ///	ALSRCAL_APIDLL_ERROR				/* problem occured during Win32 API execution */ </remarks>
        public double Measure(bool pollEnv = false)
        {
            // The laser XRes and encoder positions go in as zeroed structs. Beam strength, sample
            // count and trigger status are discarded.
            uint res = aLsrCalPcalGetCurState(_boxHandle, _pCalSlot, out Pos positionLaser,
                new Pos(), new Pos(), out _, out _, out _);

            // Any nonzero code counts as a failure, including codes that are only warnings.
            if (0 != res)
            {
                // Codes beyond the known list are recorded as OTHER_SYSTEM_ERROR.
                _errors.Add(ErrorString(res));
                // -1.0 marks a failure. A successful reading is never negative because of the
                // Math.Abs below, so callers can test for less than 0.
                return -1.0;
            }

            // Divides by 1000 and drops the sign. For example, a raw reading of -2500.0 gives 2.5,
            // so the direction of travel is lost.
            return Math.Abs(positionLaser.doublePosition / 1000);
        }

        /// <summary>
        /// Gets last errors.
        /// </summary>
        /// <remarks>No arguments - returns error string.</remarks>
        public string GetErrors()
        {
            // Each message ends with a newline, so an empty list gives an empty string. Some
            // messages already hold their own newlines.
            var errors = _errors.Aggregate(string.Empty, (current, error) => current + error + "\n");
            // Clear error list.
            _errors.Clear();
            // The list is cleared above, so each error is returned only once.
            return errors;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets USB box and its handle.
        /// </summary>
        /// <param name="tmBsPeriod">TimeOut to define time to wait if laser beam strength is weak(less than 1.0).</param>
        /// <returns>Handle to assigned USB module or InvalidHandleValue if not exists.</returns>
        private nint InitializeUsbBox(ulong tmBsPeriod, double deadPath)
        {
            // This is the array capacity given to aLsrCalFind. On return it is overwritten with
            // the number of boxes actually found.
            ushort boxCount = 3;                                                    // Nr of boxes
            // All three arrays must share this length, because the find call fills them by box
            // index.
            var boxHandles = new nint[boxCount];                              // only 3 boxes supported in LMK++ library
            var portABoards = new ushort[boxCount];
            var portBBoards = new ushort[boxCount];

            // This zero position serves as both trigger positions and as the preset for the
            // encoder and laser resets below.
            var prst = new Pos
            { doublePosition = 0.0 };

            // Get handles and slot types for all boxes present.
            var res = aLsrCalFind(boxHandles, portABoards,
                                               portBBoards, out boxCount);
            // On failure the handle arrays are not used.
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("InitializeUsbBox(): aLsrCalFind error!");
                // Its return value is not used, so it adds nothing to _errors.
                GetLastError();
                return InvalidHandleValue;
            }

            // Check for case where no boxes are found
            if (0 == boxCount)
            {
                // Without this, the loop below would not run and the index check would report a
                // different error.
                _errors.Add("InitializeUsbBox(): No boxes returned!");
                return InvalidHandleValue;
            }

            // Get LMK++ handle and select USB module attached to it.
            var index = 0;
            // Stops at the first box that has a PCAL board. Later boxes are not checked.
            for (; index < boxCount; index++)
            {
                // Port B is checked after port A, so if both ports hold the same board type, port
                // B wins.
                SetBoardType(portABoards[index], (ushort)SlotSelector.ALSRCAL_PORT_A);
                // Board types other than COMP and PCAL leave the slot fields unchanged.
                SetBoardType(portBBoards[index], (ushort)SlotSelector.ALSRCAL_PORT_B);

                // Only the PCAL slot decides which box is chosen. A COMP board found alone does
                // not stop the search.
                if (InvalidSlotValue != _pCalSlot)
                {
                    break;
                }
            }

            // Check whether USB modules exists.
            if (index >= boxCount)
            {
                // index equals boxCount only when no box reported a PCAL board.
                _errors.Add("InitializeUsbBox(): No USB modules.");
                return InvalidHandleValue;
            }

            // Calibrate compensation sensors.
            if (InvalidSlotValue != _compSlot)
            {
                // This runs before the PCAL board is opened. If it fails, the COMP slot is given
                // up and setup carries on.
                res = aLsrCalCompSelfCal(boxHandles[index], _compSlot);
                if (0 != res)
                {
                    _errors.Add(ErrorString(res));
                    _errors.Add("Error when Calibrating Compensation Board\n - Sensors Ignored.\n");
                    // Marking the slot invalid stops later code from using a compensation board
                    // that failed its calibration.
                    _compSlot = InvalidSlotValue;
                }
            }

            // Every step from here on is required. Any failure returns InvalidHandleValue.
            res = aLsrCalPcalOpen(boxHandles[index], _pCalSlot);
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("Error when Opening 10887 Board\n - Aborting Program.\n");
                return InvalidHandleValue;
            }


            // Init runs after Open, on the channel that Open created.
            res = aLsrCalPcalInit(boxHandles[index], _pCalSlot);
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("Error when Initializing 10887 Board\n - Aborting Program.\n");
                aLsrCalPcalClose(boxHandles[index], _pCalSlot);
                return InvalidHandleValue;
            }
            // The value is in microseconds, so 60000 is 60 ms. The library takes it as a 64-bit
            // unsigned value.
            res = aLsrCalPcalSetTimeout(boxHandles[index], _pCalSlot, 60000);
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("Error when Setting Timeout\n - Aborting Program.\n");
                aLsrCalPcalClose(boxHandles[index], _pCalSlot);
                return InvalidHandleValue;
            }

            // The dead path comes straight from the Connect argument, which the board uses for its
            // virtual dead-path correction.
            res = aLsrCalPcalSetDeadpath(boxHandles[index], _pCalSlot, deadPath);
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("Error when Setting Dead Path\n - Aborting Program.\n");
                aLsrCalPcalClose(boxHandles[index], _pCalSlot);
                return InvalidHandleValue;
            }

            // Both trigger modes are 0, and the start and stop positions are both 0.0.
            res = aLsrCalPcalSetTriggering(boxHandles[index], _pCalSlot, 0, 0, prst, prst);
            if (0 != res)
            {
                _errors.Add(ErrorString(res));
                _errors.Add("Error when Setting Trigger Modes\n - Aborting Program.\n");
                aLsrCalPcalClose(boxHandles[index], _pCalSlot);
                return InvalidHandleValue;
            }

            // The results of both resets are ignored. Together they set the encoder count and the
            // laser position to zero before the handle is returned.
            aLsrCalPcalResetEncoder(boxHandles[index], _pCalSlot, prst);
            aLsrCalPcalResetLaser(boxHandles[index], _pCalSlot, prst);
            // Only boxHandles[index] is kept. Handles for the other boxes that were found are
            // dropped.
            return boxHandles[index];
        }
        /// <summary>
        /// Gets measurement setup according to activated USB box.
        /// </summary>
        /// <param name="boardType">Board type.</param>
        /// <param name="slot">Port the board is attached to.</param>
        private void SetBoardType(ushort boardType, ushort slot)
        {
            // Called once for each port of each box checked. A later match overwrites an earlier
            // one.
            switch (boardType)
            {
                // A later COMP board replaces an earlier one.
                case (ushort)BoardType.ALSRCAL_COMP_BOARD:
                    _compSlot = slot;
                    break;
                // A later PCAL board replaces an earlier one, and InitializeUsbBox stops once this
                // field is valid.
                case (ushort)BoardType.ALSRCAL_PCAL_BOARD:
                    _pCalSlot = slot;
                    break;
            }
        }

        /// <summary>
        /// Gets string representing error.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <returns>Error string.</returns>
        private string ErrorString(uint errorCode)
        {

            // The cast accepts any uint. Values outside the enum fall to the default branch.
            string errorString = ((ErrorMessages)errorCode) switch
            {
                ErrorMessages.ALSRCAL_NO_ERROR => "ALSRCAL_NO_ERROR",
                ErrorMessages.ALSRCAL_HANDLE_ERROR => "ALSRCAL_HANDLE_ERROR",
                ErrorMessages.ALSRCAL_THREAD_ERROR => "ALSRCAL_THREAD_ERROR",
                ErrorMessages.ALSRCAL_BOARDTYPE_ERROR => "ALSRCAL_BOARDTYPE_ERROR",
                ErrorMessages.ALSRCAL_COMP_SENSOR_ERROR => "ALSRCAL_COMP_SENSOR_ERROR",
                ErrorMessages.ALSRCAL_COMP_BUSY_ERROR => "ALSRCAL_COMP_BUSY_ERROR",
                ErrorMessages.ALSRCAL_COMP_BADMTS => "ALSRCAL_COMP_BADMTS",
                ErrorMessages.ALSRCAL_INVAL_ACCUMRATE => "ALSRCAL_INVAL_ACCUMRATE",
                ErrorMessages.ALSRCAL_INVAL_ASMDUR => "ALSRCAL_INVAL_ASMDUR",
                ErrorMessages.ALSRCAL_INVAL_ASMEPS => "ALSRCAL_INVAL_ASMEPS",
                ErrorMessages.ALSRCAL_INVAL_ASMINC => "ALSRCAL_INVAL_ASMINC",
                ErrorMessages.ALSRCAL_INVAL_CAL => "ALSRCAL_INVAL_CAL",
                ErrorMessages.ALSRCAL_INVAL_DCSDMODE => "ALSRCAL_INVAL_DCSDMODE",
                ErrorMessages.ALSRCAL_INVAL_EXTRESMD => "ALSRCAL_INVAL_EXTRESMD",
                ErrorMessages.ALSRCAL_INVAL_HYST => "ALSRCAL_INVAL_HYST",
                ErrorMessages.ALSRCAL_INVAL_INPUT => "ALSRCAL_INVAL_INPUT",
                ErrorMessages.ALSRCAL_INVAL_LAMBDA => "ALSRCAL_INVAL_LAMBDA",
                ErrorMessages.ALSRCAL_INVAL_OPTICS => "ALSRCAL_INVAL_OPTICS",
                ErrorMessages.ALSRCAL_INVAL_PRESCL => "ALSRCAL_INVAL_PRESCL",
                ErrorMessages.ALSRCAL_INVAL_RES => "ALSRCAL_INVAL_RES",
                ErrorMessages.ALSRCAL_INVAL_SMPL_INTRVL => "ALSRCAL_INVAL_SMPL_INTRVL",
                ErrorMessages.ALSRCAL_INVAL_SMPLMODE => "ALSRCAL_INVAL_SMPLMODE",
                ErrorMessages.ALSRCAL_INVAL_TCN => "ALSRCAL_INVAL_TCN",
                ErrorMessages.ALSRCAL_INVAL_TRIGMODE => "ALSRCAL_INVAL_TRIGMODE",
                ErrorMessages.ALSRCAL_INVAL_UNITS => "ALSRCAL_INVAL_UNITS",
                ErrorMessages.ALSRCAL_AQB_ERROR => "ALSRCAL_AQB_ERROR",
                ErrorMessages.ALSRCAL_DATA_OVERFLOW => "ALSRCAL_DATA_OVERFLOW",
                ErrorMessages.ALSRCAL_ER_ERROR => "ALSRCAL_ER_ERROR",
                ErrorMessages.ALSRCAL_INIT_ERROR => "ALSRCAL_INIT_ERROR",
                ErrorMessages.ALSRCAL_LSR_OFF => "ALSRCAL_LSR_OFF",
                ErrorMessages.ALSRCAL_LSR_OVERFLOW => "ALSRCAL_LSR_OVERFLOW",
                ErrorMessages.ALSRCAL_MEAS_INPROCESS => "ALSRCAL_MEAS_INPROCESS",
                ErrorMessages.ALSRCAL_MEAS_LOL => "ALSRCAL_MEAS_LOL",
                ErrorMessages.ALSRCAL_NO_OPTICS => "ALSRCAL_NO_OPTICS",
                ErrorMessages.ALSRCAL_OPENNED => "ALSRCAL_OPENNED",
                ErrorMessages.ALSRCAL_REF_LOL => "ALSRCAL_REF_LOL",
                ErrorMessages.ALSRCAL_SLEW_ERROR => "ALSRCAL_SLEW_ERROR",
                ErrorMessages.ALSRCAL_TBG_ERROR => "ALSRCAL_TBG_ERROR",
                ErrorMessages.ALSRCAL_UNARMED => "ALSRCAL_UNARMED",
                ErrorMessages.ALSRCAL_UNOPENNED => "ALSRCAL_UNOPENNED",
                ErrorMessages.ALSRCAL_CANCELED => "ALSRCAL_CANCELED",
                ErrorMessages.ALSRCAL_MEMALLOCATE_ERROR => "ALSRCAL_MEMALLOCATE_ERROR",
                ErrorMessages.ALSRCAL_NULL_POINTER => "ALSRCAL_NULL_POINTER",
                ErrorMessages.ALSRCAL_RANGE_ERROR => "ALSRCAL_RANGE_ERROR",
                ErrorMessages.ALSRCAL_SIMULATED_WARNING => "ALSRCAL_SIMULATED_WARNING",
                ErrorMessages.ALSRCAL_TIMEOUT => "ALSRCAL_TIMEOUT",
                ErrorMessages.ALSRCAL_TIMEOUT_DATA => "ALSRCAL_TIMEOUT_DATA",
                ErrorMessages.ALSRCAL_UNSUPPORTED_ERROR => "ALSRCAL_UNSUPPORTED_ERROR",
                ErrorMessages.ALSRCAL_APIDLL_ERROR => "ALSRCAL_APIDLL_ERROR",
                _ => "OTHER_SYSTEM_ERROR",
            };
            // The text returned is the member name, not the description in the enum comments.
            return errorString;
        }

        /// <summary>
        /// Calculates TimeOut depending of frequency.
        /// </summary>
        /// <param name="freq">Required frequency.</param>
        /// <returns>TimeOut to define time to wait if laser beam strength is weak.</returns>
        private ulong CalcPeriodK(float freq)
        {
            // A frequency of 0 is replaced by 100, which avoids dividing by zero. That gives a
            // period of 10000.
            freq = freq == 0 ? 100 : freq;
            // The period is 1e6 divided by the frequency and truncated to a whole number. For
            // example, 1000 gives 1000, and 3 gives 333333.
            var period = (ulong)(1e6f / freq);

            // A period outside 4..1310700000 becomes 0, which covers frequencies above 250000 and
            // also negative ones.
            if ((period < 4) || (period > 1310700000))
                period = 0;

            return period;
        }
        #endregion
    }
}
