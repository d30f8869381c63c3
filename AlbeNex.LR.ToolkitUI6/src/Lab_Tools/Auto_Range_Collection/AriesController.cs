/*
 * Drives one motion-controller axis over an IP link. connect opens the channel, enables the drive,
 * registers two custom status groups and sets default move parameters. move allows one caller at a
 * time through moveMutex: it clears any latched KAMR flag, commands a relative move on master 0,
 * polls cached status until motion stops, and returns false if a KAMR flag latched during the
 * move. channel_StatusWaiting writes the cached status words masterFlags and axisFlags under
 * masterMutex and axisMutex, then signals masterWH or axisWH so that move can wait for the next
 * report. initSensors and reset build on move to back off an open end sensor, drive to the limit
 * and step back by a home offset.
 */
namespace AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection
{
    using System;
    using System.Threading;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Net;

    partial class AriesController
    {
        private const int MASTER_0 = 0;
        private const int AXIS_0 = 0;
        /// <summary>
        /// Rail length in millimeters, used only to size maxMoveTime.
        /// </summary>
        private const double DEFAULT_RAIL_LENGTH = 5000.0;


        /// <summary>
        /// Timeout in milliseconds for the mutex and wait-handle waits, e.g. ceil(5000 / 40) * 1000
        /// = 125000.
        /// </summary>
        private int maxMoveTime;

        private ComACRServerLib.Channel channel;
        private IPAddress ipAddr;

        /// <summary>
        /// Held for the whole of move so that only one caller commands motion at a time.
        /// </summary>
        private Mutex moveMutex;
        /// <summary>
        /// masterMutex guards masterFlags and axisMutex guards axisFlags, since the status callback
        /// writes them while the check methods read them.
        /// </summary>
        private Mutex masterMutex, axisMutex;

        /// <summary>
        /// Reset before an action and set by channel_StatusWaiting when the next master or axis
        /// status arrives, so a wait ends on that report or after maxMoveTime.
        /// </summary>
        private EventWaitHandle masterWH;
        private EventWaitHandle axisWH;

        /// <summary>
        /// Replaced in connect by the ids returned from AddACRCustom, which channel_StatusWaiting
        /// compares against incoming msgID.
        /// </summary>
        private int master = MASTER_0;
        private int axis = AXIS_0;

        /// <summary>
        /// masterFlags bit 4 is read as in-motion and bit 10 as KAMR; axisFlags bit 19 is read as
        /// KAMR.
        /// </summary>
        private int masterFlags;
        private int axisFlags;
        

        public enum Alarm
        {
            MoveStarted = 0,
            MoveEnded = 1,
            EnableLost = 2,
            DriveFault = 3,
            LimitHit = 4,
            StallDetect = 5,
            ProgramDone = 6,
            EncoderDisconnect = 7,
            EncoderFail = 8,
            CANOpenFail = 9,
            MoveCounterUpdate = 10
        } // public enum Alarm

        public enum ConnectionType
        {
            Offline = 0,
            Serial = 2,
            IP = 3,
            USB = 4
        } // public enum ConnectionType

        /// <summary>
        /// Bit 0 marks the positive sensor open and bit 1 the negative one, so Both = 3 = Positive
        /// + Negative.
        /// </summary>
        public enum Sensor
        {
            Unknown = -1,
            None = ((0 << 1) + 0),
            Positive = ((0 << 1) + 1),
            Negative = ((1 << 1) + 0),
            Both = ((1 << 1) + 1)
        }



        // need this for Channel.TestConnect supposedly
        // also don't let handles die
        ~AriesController()
        {
        } // ~AriesController



        /// <summary>
        /// Connect to motion controller by IP address.
        /// </summary>
        /// <param name="ip">IP address of motion controller</param>
        /// <returns>true on success, can throw exception</returns>
        public bool connect(string ip)
        {
            // An open channel is closed first, even if the new address then fails to parse.
            if (!channel.isOffline)
                disconnect();

            try
            {
                ipAddr = IPAddress.Parse(ip);
            } // try
            catch
            {
                return false;
            } // catch

            return connect(ipAddr);
        } // connect



        /// <summary>
        /// Connect to motion controller by IP address.
        /// </summary>
        /// <param name="ip">IP address of motion controller</param>
        /// <returns>true on success, can throw exception</returns>
        public bool connect(IPAddress ip)
        {
            channel.bstrIP = ip.ToString();

            try
            {
                // A throw from Connect counts as no reachable controller and is reported as false.
                channel.Connect((int)ConnectionType.IP, 0);
            } // try
            catch   // most likely there is no hardware present at the given IP
            {
                return false;
            } // catch

            if (!channel.TestConnect())
                return false;

            // The connection only counts if the drive can be enabled; otherwise the channel is
            // closed again.
            if (!driveEnable(true))
            {
                disconnect();
                return false;
            } // if
           
            if (!ipAddr.Equals(ip))
                ipAddr = ip;

            // The returned ids tie later status reports to masterFlags or axisFlags.
            master = channel.AddACRCustom("P4112,P4272,P8208");
            axis = channel.AddACRCustom("P4360,P12288,P12295");

            channel.nMoveProfile = 0;
            channel.nMoveMode = 0;
            channel.fMoveVEL = 40.0f; // mm/s
            channel.fMoveFVEL = 40.0f; // mm/s
            channel.fMoveACC = 100.0f; // mm/s/s
            // Moves are relative, so move(d) shifts the carriage d millimeters from where it is.
            channel.bMoveAbsolute = false;
            channel.nMoveCounter = 0;

            // Computed only here, so a later setMoveVelocity call does not change the timeout.
            maxMoveTime = (int)Math.Ceiling(DEFAULT_RAIL_LENGTH / channel.fMoveVEL) * 1000; // never hurts to add a little
            
            return true;
        } // connect



        public bool testConnection()
        {
            return channel.TestConnect();
        } // testConnection



        public bool initSensors()
        {
            return initSensors(true);
        } // initSensors



        /// <summary>
        /// Fails on Both or Unknown, and when jitter is false and one sensor is open; with jitter,
        /// moves 100 mm away from the open sensor and fails only if that same sensor still reads
        /// open.
        /// </summary>
        public bool initSensors(bool jitter)
        {
            Sensor sensorState = sensorsOpen();

            switch (sensorState)
            {
                case Sensor.Positive:
                    if (jitter)
                    {
                        move(-100.0f);

                        if (sensorsOpen() == Sensor.Positive)
                            return false;
                    }
                    else
                        return false;

                    break;
                case Sensor.Negative:
                    if (jitter)
                    {
                        move(100.0f);

                        if (sensorsOpen() == Sensor.Negative)
                            return false;
                    }
                    else
                        return false;

                    break;
                case Sensor.Both:
                    return false;
                case Sensor.Unknown:
                    return false;
            } // switch

            return true;
        } // initSensors



        public bool setMoveVelocity(float velocity)
        {
            if (!channel.TestConnect())
                return false;

            // Accepts 1 to 50 inclusive; a value outside that range leaves the speed unchanged.
            if (velocity < 1.0f || velocity > 50.0f)
                return false;

            channel.fMoveVEL = velocity;
            channel.fMoveFVEL = velocity;

            return true;
        } // setMoveVelocity



        public bool reset(float railLengthMM, float homeOffsetMM)
        {
            if (!channel.TestConnect())
                return false;

            if (!initSensors(true))
                return false;

            setMoveVelocity(40.0f);

            while (move(Math.Abs(railLengthMM))) ; // move until limit hit

            // The homing loop above repeats full-rail moves until move returns false. Both
            // arguments are passed through Math.Abs, so homing always runs positive and the
            // back-off always runs negative.
            setMoveVelocity(25.0f);

            if (!move(-(Math.Abs(homeOffsetMM))))
                return false;

            return true;
        } // reset



        public Sensor sensorsOpen()
        {
            if (!channel.TestConnect())
                return Sensor.Unknown;

            Sensor s = Sensor.None;

            // Only the first element of the read is used; a clear bit 0 or bit 1 means that sensor
            // is open.
            int result = channel.GetACRCustom("P4096")[0];

            if (!channel.IsFlagSet(result, 0))
                s += (int)Sensor.Positive;

            if (!channel.IsFlagSet(result, 1))
                s += (int)Sensor.Negative;

            return s;
        } // sensorsOpen



        public bool move(float millimeters)
        {
            try
            {
                // On a timeout, returns false without having taken the mutex.
                if (!moveMutex.WaitOne(maxMoveTime)) // only allow one source to move the controller at a time
                    return false;

                // Clears a KAMR flag left over from before this move: reset the handle, clear,
                // wait for a fresh status report, then wait four status periods.
                if (checkMasterKAMR() == true) // some flags are cleared when setting move point
                {
                    masterWH.Reset();
                    clearKAMR();
                    masterWH.WaitOne(maxMoveTime);
                    Thread.Sleep(4 * channel.nStatusWaitRate); // wait for winmpck settling time
                } // if

                if (checkAxisKAMR() == true)
                {
                    axisWH.Reset();
                    clearKAMR();
                    axisWH.WaitOne(maxMoveTime);
                    Thread.Sleep(4 * channel.nStatusWaitRate); // wait for winmcpk settling time
                } // if
                
                // Math.Pow(2, 0) = 1, the bit that selects master 0.
                int masterMask = Convert.ToInt32(Math.Pow(2, MASTER_0));

                // Any distance below 5, which includes every negative move such as -100, only
                // sleeps one second. Larger moves wait for the next master status report, up to
                // maxMoveTime.
                if (millimeters < 5.0f)
                {
                    channel.Move(masterMask, new object[] { millimeters });
                    Thread.Sleep(1000);
                } // if 
                else
                {
                    masterWH.Reset();
                    channel.Move(masterMask, new object[] { millimeters });
                    masterWH.WaitOne(maxMoveTime);
                } // else

                // Polls the cached in-motion bit once per status period until the callback reports
                // it clear.
                while (isMasterInMotion())
                    Thread.Sleep(channel.nStatusWaitRate);

                if (!channel.TestConnect())
                {
                    moveMutex.ReleaseMutex();
                    return false;
                } // if

                // A KAMR flag latched by this move is cleared and reported as false, which is what
                // stops the homing loop in reset.
                if (checkMasterKAMR() == true)
                {
                    masterWH.Reset();
                    clearKAMR();
                    masterWH.WaitOne(maxMoveTime);
                    Thread.Sleep(4 * channel.nStatusWaitRate); // wait for winmpck settling time
                    moveMutex.ReleaseMutex();
                    return false;
                } // if

                if (checkAxisKAMR() == true)
                {
                    axisWH.Reset();
                    clearKAMR();
                    axisWH.WaitOne(maxMoveTime);
                    Thread.Sleep(4 * channel.nStatusWaitRate); // wait for winmcpk settling time
                    moveMutex.ReleaseMutex();
                    return false;
                } // if
                
                moveMutex.ReleaseMutex();
            } // try
            catch (Exception e)
            {
                // Releases the mutex before rethrowing so that later moves are not blocked.
                moveMutex.ReleaseMutex();
                throw e;
            } // catch

            return true;
        } // move



        public bool driveEnable(bool toggle)
        {
            if (!channel.TestConnect())
                return false;

            // ihIOControl | ihEnableOut
            channel.SetFlag(8465, toggle, false);
            Thread.Sleep(4 * channel.nStatusWaitRate); // wait for winmcpk settling time
            
            return true;
        } // driveEnable



        /// <summary>
        /// Reads only the cached status word and sends no query to the controller.
        /// </summary>
        private bool isMasterInMotion()
        {
            masterMutex.WaitOne(maxMoveTime);
            bool b = channel.IsFlagSet(masterFlags, 4);
            masterMutex.ReleaseMutex(); // does not go to p8488 for status wait
            return b;
        } // isMasterInMotion

        

        private bool checkKAMR()
        {
            return (checkMasterKAMR() || checkAxisKAMR());
        } // checkKAMR
        


        private bool checkMasterKAMR()
        {
            masterMutex.WaitOne(maxMoveTime);
            bool b = channel.IsFlagSet(masterFlags, 10);
            masterMutex.ReleaseMutex(); // does not go to p8488 for status wait
            return b;
        } // checkMasterKAMR



        private bool checkAxisKAMR()
        {
            axisMutex.WaitOne(maxMoveTime);
            bool b = channel.IsFlagSet(axisFlags, 19);
            axisMutex.ReleaseMutex(); // does not go to p8488 for status wait
            return b;
        } // checkAxisKAMR



        /// <summary>
        /// Clears both flags on the controller; the cached copies change only at the next status
        /// report, which is why callers wait on masterWH or axisWH afterwards.
        /// </summary>
        private bool clearKAMR()
        {
            if (!channel.TestConnect())
                return false;
            // ihStimKAMR | ihStimKAMRACK
            channel.SetFlag(8467, false, false);
            channel.SetFlag(522, false, false);
            return true;
        } // clearKAMR




        /// <summary>
        /// Copies element 0 of the reported status into the matching cached word and signals its
        /// wait handle; exceptions, such as those from reports for other ids, are swallowed.
        /// </summary>
        private void channel_StatusWaiting(int msgID, int error)
        {
            try
            {
                if (msgID == master)
                {
                    System.Array statusData = (System.Array)channel.GetStatus(master);
                    masterMutex.WaitOne(maxMoveTime);
                    masterFlags = (int)statusData.GetValue(0);
                    masterMutex.ReleaseMutex();
                    masterWH.Set();
                } // if

                if (msgID == axis)
                {
                    System.Array statusData = (System.Array)channel.GetStatus(axis);
                    axisMutex.WaitOne(maxMoveTime);
                    axisFlags = (int)statusData.GetValue(0);
                    axisMutex.ReleaseMutex();
                    axisWH.Set();
                } // if
            } // try
            catch (Exception) { } // do not explode if receive msgs for other objects
        } // channel_StatusWaiting
    } // class AriesController
} // namespace AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection
