/*
 * Display view model that copies one MCMHeader into bindable properties, with each setter raising
 * change notification through MvvmLight's Set. The constructor copies the values once. Only IsBold
 * stays publicly settable, so the owner can re-mark the active entry later.
 */
using AlbeNex.LR.Comm;
using System;
using System.Linq;

namespace AlbeNex.LR.UI6.ViewModel
{
    /// <summary>
    /// Wrapper class around MCMHeader to create a class that can be bound to XAML windows
    /// </summary>
    internal class MCMHeaderDisplayVM : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Constructor to wrap around the MCM header reading from controller
        /// </summary>
        public MCMHeaderDisplayVM(MCMHeader h, bool bold = false)
        {
            Id = h.Id;
            Name = h.Name;
            // Formats the date as year-month-day followed by a 24-hour time, so ordering the
            // strings follows time order.
            Date = h.Date.ToString("yyyy-MM-dd HH:mm:ss");
            User = h.User;
            // True only when the Extended bit is set, whatever other flag bits are present.
            IMUGen = (h.Flags & MCMHeader.FlagsEnum.Extended) == MCMHeader.FlagsEnum.Extended;
            Confidence = h.Confidence;
            IsBold = bold;
        }


        #region Properties

        public long Id
        {
            get { return _id; }
            private set { Set(() => Id, ref _id, value); }
        }

        public string Name
        {
            get { return _name; }
            private set { Set(() => Name, ref _name, value); }
        }

        public string Date
        {
            get { return _date; }
            private set { Set(() => Date, ref _date, value); }
        }

        public string User
        {
            get { return _user; }
            private set { Set(() => User, ref _user, value); }
        }

        public bool IMUGen
        {
            get { return _imugen; }
            private set { Set(() => IMUGen, ref _imugen, value); }
        }

        public double Confidence
        {
            get { return _confidence; }
            private set { Set(() => Confidence, ref _confidence, value); }
        }

        public bool IsBold
        {
            get { return _isBold; }
            // The public setter lets the owner change bolding after construction without
            // rebuilding the item.
            set { Set(() => IsBold, ref _isBold, value); }
        }

        #endregion


        #region Variables

        private long _id;

        private string _name = string.Empty;

        private string _date = string.Empty;

        private string _user = string.Empty;

        /// <summary>
        /// The constructor always assigns IMUGen, so this initial value is replaced.
        /// </summary>
        private bool _imugen = true;

        private double _confidence = 0.0;

        private bool _isBold;

        #endregion
    }
}
