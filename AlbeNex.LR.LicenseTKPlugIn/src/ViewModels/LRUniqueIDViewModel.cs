using GalaSoft.MvvmLight;
using AlbeNex.LR.GaugingEngine.Licensing;
using System;

namespace AlbeNex.LR.LicenseTKPlugIn.ViewModels
{
    /// <summary>
    /// View model representing a unique ID.
    /// </summary>
    class LRUniqueIDViewModel : ViewModelBase
    {     
        // Name
        private string _name = null;

        // ID
        private string _id = null;

        // IsSelected
        private bool _isSelected = false;

        // MaintenanceContractEndDate
        DateTime _maintenanceContractEndDate = DateTime.MinValue;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LRUniqueIDViewModel()
            : this(null, null, DateTime.MinValue)
        {
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="id">Unique ID string</param>
        public LRUniqueIDViewModel(string id)
            : this(null, id, DateTime.MinValue)
        {
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="id">Unique ID string</param>
        public LRUniqueIDViewModel(string name, string id, DateTime maintenanceContractEndDate)
        {
            // A null id is accepted so an entry can start blank; any non-null id must be a valid
            // MAC string or construction throws.
            if (id != null && !HardwareSerialNumber.IsValidMacString(id))
            {
                throw new ArgumentException("id");
            }

            // Name is never null after construction, so IsValidName can read its Length directly.
            _name = name ?? "";
            _id = id; 

            // Set default to January 1st of next year if not supplied.
            if (maintenanceContractEndDate == DateTime.MinValue)
            {
                // Example: an object built during 2024 without a date gets January 1, 2025.
                maintenanceContractEndDate = new DateTime(DateTime.Now.Year + 1, 1, 1);
            }

            _maintenanceContractEndDate = maintenanceContractEndDate;
        }

        /// <summary>
        /// Getter/setter for name.
        /// </summary>
        public string Name
        {
            get 
            {
                return _name; 
            }
            set 
            { 
                Set(() => Name, ref _name, value);

                // IsValid depends on Name, so the change is raised even when the value is
                // unchanged.
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Getter/setter for ID.
        /// </summary>
        public string ID
        {
            get 
            { 
                return _id;
            }
            set
            {
                // The ID is checked before Set so IsValid is raised only when the value really
                // changes.
                if (ID != value)
                {            
                    Set(() => ID, ref _id, value);
                
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        /// <summary>
        /// Getter/setter for MaintenanceContractEndDate.
        /// </summary>
        public DateTime MaintenanceContractEndDate
        {
            get 
            {
                return _maintenanceContractEndDate; 
            }
            set 
            {
                if (MaintenanceContractEndDate != value)
                {
                    Set(() => MaintenanceContractEndDate, ref _maintenanceContractEndDate, value);
                                    
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        /// <summary>
        /// Getter/setter for IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get 
            {
                return _isSelected; 
            }
            set 
            { 
                Set(() => IsSelected, ref _isSelected, value);
            }
        }

        /// <summary>
        /// Indicates whether or not this unique ID is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Both rules apply: a non-empty name and a valid MAC string as the ID.
                return IsValidName && IsValidID;
            }
        }

        /// <summary>
        /// Indicates whether or not the ID is valid.
        /// </summary>
        public bool IsValidID
        {
            get
            {
                return HardwareSerialNumber.IsValidMacString(_id);
            }
        }

        /// <summary>
        /// Indicates whether or not the Name is valid.
        /// </summary>
        public bool IsValidName
        {
            get
            {
                // Commas are rejected, and a Name set to null later would throw here.
                return _name.Length > 0 && !_name.Contains(",");
            }
        }
    }
}
