using GalaSoft.MvvmLight;
using AlbeNex.LR.Licensing;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.LicenseTKPlugIn.ViewModels
{
    /// <summary>
    /// Runs license check for each license
    /// </summary>
    class LicenseCheckViewModel : ViewModelBase
    {
        private bool? _isLicensed;

        /// <summary>
        /// Specifies whether the license for a tool is found.
        /// </summary>
        private bool? _isLicensePresent;
                
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id"> License feature ID</param>
        ///<param name="name">Gauging Engine Name</param>
        public LicenseCheckViewModel(LicFeatureId id, string name)
        {
            FeatureId = id;
            Name = name;
        }

        /// <summary>
        /// Feature ID of the license check
        /// </summary>
        public LicFeatureId FeatureId { get; private set; }

        /// <summary>
        /// Name of the license check
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// IsLicensed
        /// </summary>
        public bool? IsLicensed
        {
            get
            {
                return _isLicensed;
            }
            set
            {
                Set(() => IsLicensed, ref _isLicensed, value);
            }
        }

        public bool? IsLicensePresent
        {
            get
            {
                return _isLicensePresent;
            }
            set
            {
                Set(() => IsLicensePresent, ref _isLicensePresent, value);
            }
        }

        /// <summary>
        /// Resets both IsLicensePresent and IsLicensed to null (unknown).
        /// </summary>
        public void Reset()
        {
            // Null means not yet checked, which is different from a check that came back false.
            bool? resetValue = new bool?();
            this.IsLicensePresent = resetValue;
            this.IsLicensed = resetValue;
        }
        
        /// <summary>
        /// Updates the license check status of this item.
        /// </summary>
        public void UpdateStatus()
        {
            using (LicenseTarget licTarget = new LicenseTarget(FeatureId))
            {
                // This first check uses the feature alone and sets IsLicensePresent.
                StatusCode result = licTarget.Check();
                // A failed check gives false rather than null, so after UpdateStatus both values
                // are always true or false.
                IsLicensePresent = (LicenseUtility.IsLicenseCheckSuccess(result));
            }

            // Also check with feature which has FCV = 3 (cased sensor). 
            // If the result says No License, it can be two cases, either license is not present, OR FCV is not 0 (floating)
            using (LicenseTarget licTarget = new LicenseTarget(new LicFeatureId[] { LicFeatureId.LRDimensions, FeatureId }))
            {
                StatusCode result = licTarget.Check();
                IsLicensed = (LicenseUtility.IsLicenseCheckSuccess(result));
            }
        }

        /// <summary>
        /// Demo and RequestMoreThanAvailable count as licensed, a missing file or feature counts as
        /// unlicensed, and any other code maps to null.
        /// </summary>
        private bool? AssignStatus(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.NoError:
                case StatusCode.Demo:
                case StatusCode.RequestMoreThanAvailable:
                    return true;

                case StatusCode.LicenseFileNotFound:
                case StatusCode.FeatureNotFound:
                    return false;

                default:
                    return null;
            }
        }
    }    
}
