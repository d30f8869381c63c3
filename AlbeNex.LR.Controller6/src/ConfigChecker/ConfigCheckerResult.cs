/*
 * Base for config-checker outcomes: a status, an optional error text, and an abstract Fix that
 * each subclass implements for its kind of check.
 */
namespace AlbeNex.LR.Controller6.ConfigChecker
{
    abstract class ConfigCheckerResult
    {
        public enum PassedStatus
        {
            Error, Failed, Passed, Updated
        };
        public string Error;
        private PassedStatus _passed;
        
        internal abstract void Fix(out string message);

        public PassedStatus Passed { get => _passed; set => _passed = value; }
    }

    
}
