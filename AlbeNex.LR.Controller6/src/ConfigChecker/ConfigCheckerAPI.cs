using System;
using System.Text;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.ConfigChecker;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    /// <summary>
    /// IClrController.ConfigChecker(): checks the connected scanner's configs against a rules file
    /// (the embedded default when none is named), fixes what fails and writes the fixed configs back.
    /// </summary>
    internal class ConfigCheckerAPI : IConfigChecker
    {
        private readonly IClrController _controller;

        public event EventHandler<ProgressEventArgs> OnProgress;
        public event EventHandler<StringMessageEventArgs> OnError;

        public ConfigCheckerAPI(IClrController controller)
        {
            _controller = controller;
        }

        public bool CheckAndFix(string rulesFileName, out string log)
        {
            StringBuilder sb = new StringBuilder();
            int errors = 0;
            ConfigCheckerResults results = null;

            ConfigCheckerExecutor executor = new ConfigCheckerExecutor();
            executor.OnProgress += (s, e) =>
            {
                sb.AppendLine(e.Status);
                OnProgress?.Invoke(this, new ProgressEventArgs(e.PercentComplete, e.Status));
            };
            executor.OnError += (s, e) =>
            {
                errors++;
                sb.AppendLine(e.Status);
                OnError?.Invoke(this, new StringMessageEventArgs(e.Status));
            };
            executor.OnFinished += (s, e) =>
            {
                if (e.Results != null) results = e.Results;
            };

            ConfigCheckerArguments args = new ConfigCheckerArguments();
            args.Controller = _controller;
            args.IPAddress = _controller.Session.Connection.ConnectedEndPoint?.Address;
            args.Actions = ConfigCheckerArguments.ConfigCheckerActions.RuleCheck;
            args.UseDefaultRules = string.IsNullOrEmpty(rulesFileName);
            args.CustomRuleFile = rulesFileName;

            string error;
            if (!args.PreCheck(out error))
            {
                sb.AppendLine(error);
                OnError?.Invoke(this, new StringMessageEventArgs(error));
                log = sb.ToString();
                return false;
            }

            executor.Execute(args);
            if (results == null || errors > 0)
            {
                if (results == null)
                    sb.AppendLine(Resources.ConfigCheckerAPINothingToFix);
                log = sb.ToString();
                return false;
            }

            // Fix every rule that failed, then write the changed configs back in one pass.
            bool anyFixed = false;
            foreach (ConfigCheckerRuleResult result in results.RuleResults)
            {
                if (result.Passed != ConfigCheckerResult.PassedStatus.Failed)
                    continue;
                string message;
                executor.FixRule(result, out message);
                bool updated = result.Passed == ConfigCheckerResult.PassedStatus.Updated;
                anyFixed |= updated;
                sb.AppendLine(result.Rule.ToString() + (updated ? Resources.ConfigCheckerAPIResultFixed : Resources.ConfigCheckerAPIResultFailed));
                if (!string.IsNullOrEmpty(message))
                    sb.AppendLine(message);
            }

            int errorsBeforeUpdate = errors;
            if (anyFixed)
            {
                executor.ExecuteUpdateConfigs();
            }
            sb.AppendLine(errors == errorsBeforeUpdate ? Resources.ConfigCheckerAPIFixingComplete : Resources.ConfigCheckerAPIFixingCompleteUpdateErrors);
            log = sb.ToString();
            return errors == 0;
        }
    }
}
