/*
 * Sets up log4net for the process and hands out wrapped loggers. Configure, under a lock, chooses
 * between the embedded configuration and an external one (the application config's log4net section
 * or a file beside the assembly) from a per-user registry value. The repository path parses that
 * XML by hand and builds RollingFileAppender objects in a repository named after SessionName,
 * adding the session to each log file name. Every GetLogger overload calls Configure first, so the
 * first logger request triggers configuration, and wraps the result in Logger or ConnectionLogger
 * according to UseRepositoryLogging. After configuring, a header and the loaded assembly list are
 * written, the repository path replays lines waiting in LogQueue, and performance logging may
 * start.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using systemloggingconfig = System.Configuration;
using log4netloggingconfig = log4net.Config;
using log4net;
using log4net.Appender;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Collections.Generic;
using log4net.Repository;
using log4net.Util;
using log4net.Core;
using System.Text;

namespace AlbeNex.LR.Common
{
    internal class LogManager
    {
        /// <summary>
        /// Serializes Configure; C# locks are re-entrant, so the GetLogger calls made during
        /// configuration on the same thread re-enter Configure without deadlocking and return at
        /// once.
        /// </summary>
        private static Object _lockObj = new Object();
        /// <summary>
        /// One shared instance, started by CheckStartPerformanceLogging when the registry flag is
        /// set.
        /// </summary>
        private static PerformanceLogging _performanceLogging = new PerformanceLogging();
        // _useRepositoryLogging enables o disables the use of ILog (after calling SeesionLog-XXXX methods) - DO NOT CHANGE THIS DEFAULT VALUE: TRUE
        private static bool _userepositorylogging = true;

        // _useInternalConfig enables the use of embedded log4net configuration file - DO NOT CHANGE THIS DEFAULT VALUE: TRUE
        private static bool _useinternalconfig = true;

        /// <summary>
        /// Once true, Configure returns at once unless forced; ResetAllLoggers clears it again.
        /// </summary>
        private static bool _configured = false;
        /// <summary>
        /// Lines in this queue are replayed by LogCache after ConfigureByLog4NetAPI finishes; each
        /// entry must have the form level|loggerName|message.
        /// </summary>
        private static object _queueLock = new Object();
        private static Queue<string> _logQueue = new Queue<string>();

        /// <summary>
        /// Exposed so code that enqueues into LogQueue can hold the same lock that LogCache uses
        /// while dequeuing.
        /// </summary>
        public static object QueueLock
        {
            get { return _queueLock; }
        }
        public static Queue<string> LogQueue
        {
            get { return _logQueue; }
        }
        /// <summary>
        /// Names the log4net repository and is appended to appender and file names; while it is
        /// null, the default and repository-file paths configure nothing.
        /// </summary>
        public static string SessionName { get; set; } = null;

        public static bool UseRepositoryLogging
        {
            get { return _userepositorylogging; }
            set { _userepositorylogging = value; }
        }
        public static bool UseInternalConfig
        {
            get { return _useinternalconfig; }
            set { _useinternalconfig = value; }
        }
        public static bool IsConfigured
        {
            get { return _configured; }
            set { _configured = value; }
        }
        /// <summary>
        /// When true, ReturnLogger wraps loggers in Logger instead of ConnectionLogger, and the
        /// external branch of Configure uses ConfigureFromExternalFile instead of the repository
        /// variant.
        /// </summary>
        public static bool IsLegacyLoggingUsed
        { get { return !UseRepositoryLogging; } }

#region RollingFileAppender structure
        /// <summary>
        /// Holds the values read from one RollingFileAppender element by xNodeToMapper, together
        /// with the level, additivity and root-or-logger choice taken from the root or logger
        /// element that references it; GetRollingAppender turns it into a live appender.
        /// </summary>
        private struct RollingAppenderMapper
        {
            public string file;
            public bool appendToFile;
            public RollingFileAppender.RollingMode rollingStyle;
            public bool preserveLogFileNameExtension;
            public int maxSizeRollBackups;
            public string maximumFileSize;
            public ILayout layout;
            public List<StringMatchFilter> smfilters;
            public string name;
            public bool isRoot;
            public Level level;
            public bool additivity;
        }
#endregion

        [DllImport("Kernel32.dll")]
        private static extern Int32 QueryPerformanceFrequency(ref Int64 freq);

        // ConfigureByLog4NetAPI method for channels Logger isolation
        internal static void ConfigureByLog4NetAPI(string xml, string sessionName)
        {
            try
            {
                // Parse the XML configuration and create a log4net.Appender.RollingFileAppender for each appender element, in a repository specific to the session

                // Let's check if repository has been created. If yes let's add new appender to the existing Logger
                ILoggerRepository repository = null;

                // An existing repository for this session is reused, so a repeated call adds
                // appenders to it instead of creating it again.
                foreach (ILoggerRepository item in log4net.LogManager.GetAllRepositories())
                {
                    if (item.Name.Equals(sessionName))
                    {
                        repository = item;
                        break;
                    }
                }

                // The repository has not been created therefore we need to create it
                if (repository == null)
                {
                    repository = log4net.LogManager.CreateRepository(sessionName);
                }

                // CreateRepository with only a name builds log4net's default Hierarchy type, which
                // this cast relies on.
                Hierarchy hierarchy = (Hierarchy)repository;

                hierarchy.Root.Additivity = false;

                // Parse configuration XML file
                var xmlRoot = XDocument.Parse(xml);

                var configurations = xmlRoot.Descendants("log4net");

                // create an internal list of each RollingFileAppender to be created for this repository for this session
                var rollingAppendersConfiguration = new List<RollingAppenderMapper>();

                // loop all factories
                foreach (var configuration in configurations.Elements().ToList())
                {
                    // Only direct children of log4net elements are examined, and only appender
                    // elements whose type attribute contains the RollingFileAppender type name;
                    // every other appender type in the XML is ignored.
                    if ((configuration.Name == "appender") && (configuration.Attribute("type") != null) && (configuration.Attribute("type").Value.Contains("log4net.Appender.RollingFileAppender")))
                    {
                        // The log4net elements are passed along so the mapper can find the root or
                        // logger element that references this appender.
                        RollingAppenderMapper currentMapper = xNodeToMapper(configuration, configurations);
                        rollingAppendersConfiguration.Add(currentMapper);
                    }
                }

                // Add the concrete appender definition
                foreach (RollingAppenderMapper appender in rollingAppendersConfiguration)
                {
                    IAppender rollingFileAppender = GetRollingAppender(appender);

                    if (appender.isRoot)
                    {
                        // Root appenders receive events from every logger in the session
                        // repository.
                        hierarchy.Root.AddAppender(rollingFileAppender);
                    }
                    else
                    {
                        // The logger is named by the appender-ref value, which equals the
                        // appender's own name, not by the logger element's name attribute, so code
                        // must ask for that name to reach this appender.
                        log4net.ILog fileLog = log4net.LogManager.GetLogger(repository.Name, appender.name);
                        // Set additivity
                        ((log4net.Repository.Hierarchy.Logger)fileLog.Logger).Additivity = appender.additivity;
                        ((log4net.Repository.Hierarchy.Logger)fileLog.Logger).AddAppender(rollingFileAppender);
                    }
                }

                repository.Configured = true;

                // Both flags are set before LogHeader because LogHeader calls GetLogger, which
                // calls Configure; with IsConfigured still false, Configure would start
                // configuring again.
                IsConfigured = true;

                LogHeader();

                LogSoftwareVersion(true);
                // Now that appenders exist, the lines waiting in LogQueue are written out.
                LogCache();
                CheckStartPerformanceLogging();
            }
            catch (Exception ex)
            {
                // A failure here, such as malformed XML from XDocument.Parse, goes to
                // MError.Cascade; if it happens before IsConfigured is set, that flag keeps its
                // old value.
                MError.Cascade("Error configuring logging in ConfigureByLog4NetAPI", ex);
            }
        }

        internal static void ResetAllLoggers()
        {
            try
            {
                // Shutdown closes the appenders of every repository; clearing SessionName means
                // later default or repository-file configuration does nothing until a new session
                // name is set.
                log4net.LogManager.Shutdown();

                IsConfigured = false;
                SessionName = null;
            }
            catch (Exception ex)
            {
                MError.Cascade("Error resetting log repositories", ex);
            }
        }



        // Helper routine to create the rolling appender
        private static IAppender GetRollingAppender(RollingAppenderMapper appender)
        {
            log4net.Appender.RollingFileAppender fileAppender = new log4net.Appender.RollingFileAppender();
            // The session is appended directly to the configured name, so RollingFile with session
            // S1 becomes RollingFileS1, keeping names distinct per session.
            string appenderName = string.Format("{0}{1}", appender.name, SessionName);
            fileAppender.Name = appenderName;

            String myWindowsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The placeholder in the configured file value is replaced by the current user's local
            // application data folder before the path is made absolute.
            String adjPath = appender.file.Replace("%envFolderPath{LocalApplicationData}", myWindowsPath);
            String absolutePath = Path.GetFullPath(adjPath);

            // parte to change filename
            int slashPos = absolutePath.LastIndexOf(@"\");
            int dotPos = absolutePath.LastIndexOf(".");
            string pathName = absolutePath.Substring(0, slashPos);
            string fileName = absolutePath.Substring(slashPos + 1, dotPos - slashPos - 1);
            string extName = absolutePath.Substring(dotPos, absolutePath.Length - dotPos);

            string x = SessionName;
            // With session S1 the file becomes C:\Logs\app_S1.log; with an empty session the
            // suffix is empty and the name is unchanged.
            if (SessionName != String.Empty)
            {
                x = "_" + SessionName;
            }

            fileAppender.File = Path.Combine(pathName, fileName + x + extName);
            fileAppender.AppendToFile = appender.appendToFile;
            fileAppender.RollingStyle = appender.rollingStyle;
            fileAppender.PreserveLogFileNameExtension = appender.preserveLogFileNameExtension;
            fileAppender.MaxSizeRollBackups = appender.maxSizeRollBackups;
            fileAppender.MaximumFileSize = appender.maximumFileSize;
            fileAppender.Layout = appender.layout;
            // The level from the root or logger element becomes this appender's threshold, so
            // lower events are dropped by this appender only.
            fileAppender.Threshold = appender.level;

            // Filters are added in the order their elements appear in the XML.
            foreach (StringMatchFilter filter in appender.smfilters)
            {
                fileAppender.AddFilter(filter);
            }

            // ActivateOptions must come after all property assignments; log4net applies the
            // settings and opens the file only then.
            fileAppender.ActivateOptions();

            return fileAppender;
        }


        // Helper routine to get fileAppender element from XML configuration file
        private static RollingAppenderMapper xNodeToMapper(XElement appenderNode, IEnumerable<XElement> root)
        {
            // Fields with no matching XML keep their struct defaults (false, zero or null);
            // smfilters is created here so GetRollingAppender can loop over it even when there is
            // no filter element.
            RollingAppenderMapper appenderFromXML = new RollingAppenderMapper();
            appenderFromXML.smfilters = new List<StringMatchFilter>();

            // let's check all the nodes under RollingFileAppender configuration
            foreach (var child in appenderNode.Elements().ToList())
            {
                // The file value is kept raw, placeholder included, and is resolved later in
                // GetRollingAppender.
                if ((child.Name == "file") && (child.Attribute("type") != null && child.Attribute("type").Value.Contains("log4net.Util.PatternString")) && child.Attribute("value") != null)
                {
                    appenderFromXML.file = child.Attribute("value").Value;
                }
                else if ((child.Name == "appendToFile") && (child.Attribute("value") != null))
                {
                    bool valueAppendToFile;

                    // A value that does not parse as a bool leaves appendToFile false.
                    appenderFromXML.appendToFile = false;

                    if (bool.TryParse(child.Attribute("value").Value, out valueAppendToFile))
                    {
                        appenderFromXML.appendToFile = valueAppendToFile;
                    }
                }
                else if ((child.Name == "rollingStyle") && (child.Attribute("value") != null))
                {
                    // Matched case-insensitively; any other value, such as composite or a
                    // misspelling, gives Composite.
                    if (child.Attribute("value").Value.ToLower() == "size")
                    {
                        appenderFromXML.rollingStyle = RollingFileAppender.RollingMode.Size;
                    }
                    else if (child.Attribute("value").Value.ToLower() == "once")
                    {
                        appenderFromXML.rollingStyle = RollingFileAppender.RollingMode.Once;
                    }
                    else if (child.Attribute("value").Value.ToLower() == "date")
                    {
                        appenderFromXML.rollingStyle = RollingFileAppender.RollingMode.Date;
                    }
                    else
                    {
                        appenderFromXML.rollingStyle = RollingFileAppender.RollingMode.Composite;
                    }
                }
                else if ((child.Name == "preserveLogFileNameExtension") && (child.Attribute("value") != null))
                {
                    bool valuepreserveLogFileNameExtension;

                    appenderFromXML.preserveLogFileNameExtension = false;
                    if (bool.TryParse(child.Attribute("value").Value, out valuepreserveLogFileNameExtension))
                    {
                        appenderFromXML.preserveLogFileNameExtension = valuepreserveLogFileNameExtension;
                    }
                }
                else if ((child.Name == "maxSizeRollBackups") && (child.Attribute("value") != null))
                {
                    // A value that does not parse as an int leaves maxSizeRollBackups at zero.
                    int valuemaxSizeRollBackups;
                    // set default value in case tryParse fails
                    appenderFromXML.maxSizeRollBackups = 0;

                    if (int.TryParse(child.Attribute("value").Value, out valuemaxSizeRollBackups))
                    {
                        appenderFromXML.maxSizeRollBackups = valuemaxSizeRollBackups;
                    }
                }
                else if ((child.Name == "maximumFileSize") && (child.Attribute("value") != null))
                {
                    appenderFromXML.maximumFileSize = child.Attribute("value").Value;
                }
                else if ((child.Name == "layout") && (child.Attribute("type") != null && child.Attribute("type").Value.Contains("log4net.Layout.PatternLayout")) && child.Element("conversionPattern") != null && (child.Element("conversionPattern").Attribute("value") != null))
                {
                    // Only a PatternLayout with a conversionPattern child is used; any other
                    // layout leaves layout null. ActivateOptions compiles the pattern for use.
                    log4net.Layout.PatternLayout patternLayout = new log4net.Layout.PatternLayout(child.Element("conversionPattern").Attribute("value").Value);

                    appenderFromXML.layout = patternLayout;
                    patternLayout.ActivateOptions();
                }
                else if ((child.Name == "filter") && (child.Attribute("type") != null && child.Attribute("type").Value.Contains("log4net.Filter.StringMatchFilter")))
                {
                    log4net.Filter.StringMatchFilter filterNode = new log4net.Filter.StringMatchFilter();
                    // Reads the stringToMatch and acceptOnMatch child elements; AcceptOnMatch
                    // stays false when its value does not parse as a bool.
                    filterNode.StringToMatch = child.Element("stringToMatch").Attribute("value").Value;
                    filterNode.AcceptOnMatch = false;
                    bool valueAcceptOnMatch;

                    if (bool.TryParse(child.Element("acceptOnMatch").Attribute("value").Value, out valueAcceptOnMatch))
                    {
                        filterNode.AcceptOnMatch = valueAcceptOnMatch;
                    }

                    appenderFromXML.smfilters.Add(filterNode);
                }
            }

            // The appender's name is compared with the first appender-ref child of each root and
            // logger element; if several match, the last one read wins.
            string appenderAttributeName = appenderNode.Attribute("name").Value;

            // let's check for STANDARD ROOT or LOGGER definition (named - additive)
            foreach (var child in root.Elements().ToList())
            {
                if ((child.Name == "root") && (child.Element("level") != null && child.Element("level").Attribute("value") != null) && (child.Element("appender-ref") != null) && (child.Element("appender-ref").Attribute("ref") != null) && (appenderAttributeName == child.Element("appender-ref").Attribute("ref").Value))
                {
                    appenderFromXML.name = child.Element("appender-ref").Attribute("ref").Value;
                    appenderFromXML.isRoot = true;
                    appenderFromXML.additivity = false;
                    // Level names such as DEBUG or INFO are looked up in the default repository's
                    // LevelMap, not in the session repository. Root appenders never get
                    // additivity.
                    appenderFromXML.level = log4net.LogManager.GetRepository().LevelMap[child.Element("level").Attribute("value").Value];
                }
                else if ((child.Name == "logger") && (child.Attribute("name") != null) && (child.Element("level") != null && child.Element("level").Attribute("value") != null) && (child.Element("appender-ref") != null) && (child.Element("appender-ref").Attribute("ref") != null) && (appenderAttributeName == child.Element("appender-ref").Attribute("ref").Value))
                {
                    appenderFromXML.name = child.Element("appender-ref").Attribute("ref").Value;
                    appenderFromXML.isRoot = false;
                    appenderFromXML.additivity = false;
                    bool valueAdditivity;
                    // additivity is false unless the logger element has an additivity attribute
                    // that parses as a bool.
                    if ((child.Attribute("additivity") != null) && (bool.TryParse(child.Attribute("additivity").Value, out valueAdditivity)))
                    {
                        appenderFromXML.additivity = valueAdditivity;
                    }

                    appenderFromXML.level = log4net.LogManager.GetRepository().LevelMap[child.Element("level").Attribute("value").Value];
                }
            }

            return appenderFromXML;
        }
        /// <summary>
        /// Get logger of the application.
        /// </summary>
        /// <returns>the logger</returns>
        internal static ILog GetLogger()
        {
            Configure();
            // Frame 1 is the method that called GetLogger, so the logger is named after that
            // caller's declaring type; a call from LogHeader therefore gets the LogManager logger.
            var stackTrace = new StackTrace();
            Type type = null;
            type = stackTrace.GetFrame(1).GetMethod().DeclaringType;
            // if we are called from a lambda or anonymous function, declaringType might be null
            if (type is null)
            {
                // A null declaring type gets the shared logger named unknown.
                return ReturnLogger(log4net.LogManager.GetLogger("unknown"));
            }
            return ReturnLogger(log4net.LogManager.GetLogger(type));
        }

        /// <summary>
        /// Returns a logger for a specific name.
        /// Needed for named loggers.
        /// </summary>
        /// <param name="name">name of the logger</param>
        /// <returns>the logger</returns>
        internal static ILog GetLogger(string name)
        {
            // Used by LogCache to replay each queued line under the logger name stored in it.
            Configure();
            return ReturnLogger(log4net.LogManager.GetLogger(name));
        }

        /// <summary>
        /// Returns a logger for a specific type.
        /// </summary>
        /// <param name="type">type of the logger</param>
        /// <returns>the logger</returns>
        internal static ILog GetLogger(Type type)
        {
            Configure();
            if (type == null)
            {
                // A null type falls back to the LogManager logger rather than passing null to
                // log4net.
                type = typeof(LogManager);
            }
            return ReturnLogger(log4net.LogManager.GetLogger(type));
        }

        private static ILog ReturnLogger(log4net.ILog log)
        {
            if (log is null)
            {
                return null; 
            }
            else if (IsLegacyLoggingUsed)
            {
                // Which wrapper is returned depends on UseRepositoryLogging when the call happens,
                // not when logging was configured.
                return new Logger(log);
            }
            else
            {
                return new ConnectionLogger(log);
            }
        }

        private static void LogHeader()
        {
            // Each line fetches its logger again; since configuration is already marked done,
            // Configure returns at once.
            GetLogger().InfoFormat("Process start time: {0}", DateTime.Now.ToString("o"));
            GetLogger().InfoFormat("PC Name: {0}", System.Environment.MachineName);
            GetLogger().InfoFormat("User Name: {0}", System.Environment.UserName);
        }

        internal static void ConfigureFromXML(string xml)
        {
            try
            {
                // The XML is encoded as ASCII, so non-ASCII characters become question marks
                // before log4net reads them; this configures the default repository, not a session
                // one.
                log4netloggingconfig.XmlConfigurator.Configure(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(xml)));
                IsConfigured = true;

                LogHeader();

                LogSoftwareVersion(true);
                CheckStartPerformanceLogging();
            }
            catch (Exception ex)
            {
                MError.Cascade("Error configuring logging from xml string", ex);
            }
        }

        public static void Configure(bool forceExternalFileConfig = false)
        {
            lock (_lockObj)
            {
                if (IsConfigured && !forceExternalFileConfig)
                {
                    // nothing to do
                    return;
                }

                bool useInternal = true;
                try
                {
                    // CreateSubKey opens the key or creates it if absent, and a missing value
                    // reads as 0, meaning the embedded configuration. An int 0 keeps it and any
                    // other int selects external; a string is parsed as a bool, true selecting
                    // external; an unparseable string or any registry error keeps the embedded
                    // configuration.
                    Object configvalue =
                        Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR").GetValue("UseExternalLoggingConfigurationFile", 0);
                    if (configvalue != null)
                    {
                        if (configvalue is int)
                        {
                            useInternal = ((int)configvalue == 0);
                        }
                        else if (configvalue is string)
                        {
                            bool result = false;
                            if (bool.TryParse((string)configvalue, out result))
                            {
                                // value is a string that says something like 'false' or 'true'
                                useInternal = (result == false);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // useInternal is true by default
                }
                // Forcing always takes the external branch, whatever the registry says; that
                // branch then depends on the logging mode.
                if (!forceExternalFileConfig & useInternal)
                {
                    ConfigureDefault();
                }
                else
                {
                    if (IsLegacyLoggingUsed)
                    {
                        ConfigureFromExternalFile();
                    }
                    else
                    {
                        ConfigureRepositoryFromExternalFile();
                    }
                }
            }
        }


        public static void LogSoftwareVersion(bool verbose)
        {
            try
            {
                ILog logger = LogManager.GetLogger();
                if (!verbose)
                {
                    // Non-verbose mode logs only this assembly's version.
                    AssemblyName assemblyName = new System.Reflection.AssemblyName(typeof(LogManager).Assembly.FullName);
                    string swver = assemblyName.Version.ToString();
                    logger.InfoFormat("CLR.NET Software Version: {0}", swver);
                }
                else
                {
                    logger.Info("CLR.NET software modules:");
                    List<string> modules = new List<string>();
                    // Only assemblies already loaded into the current AppDomain are listed.
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (Assembly curAssem in assemblies)
                    {
                        AssemblyName assemblyName = new System.Reflection.AssemblyName(curAssem.FullName);
                        string curAssemName = assemblyName.Name;
                        string curAssemVersion = assemblyName.Version.ToString();
                        // Each entry is name, version, image runtime version and first module file
                        // name; sorting the strings orders the listing by assembly name.
                        string curAssemModuleName = curAssem.GetModules()[0].Name;
                        string curImageRuntimeVersion = curAssem.ImageRuntimeVersion;
                        modules.Add(string.Format("{0} {1} {2} {3}", curAssemName, curAssemVersion, curImageRuntimeVersion, curAssemModuleName));
                    }
                    modules.Sort();
                    foreach (string modName in modules)
                    {
                        logger.Info("  " + modName);
                    }
                    logger.Info("End listing of CLR.NET Software Modules");
                }
            }
            catch (Exception)
            {
                // Fail quietly, whatever happens here should not stop us from running correctly.
            }
        }

        public static string LogLineFor(StackFrame frame, params object[] parameters)
        {
            // Builds Type.Method(arg, ...) for a log line: a frame in Foo.Bar with ("a", null,
            // 1.5) gives Foo.Bar("a", null, 1.5).
            StringBuilder msg = new StringBuilder(frame.GetMethod().DeclaringType.Name + "." + frame.GetMethod().Name + "(");
            string separator = String.Empty;
            foreach (object param in parameters)
            {
                msg.Append(separator);
                if (param is null)
                {
                    msg.Append("null");
                }
                else if (param is string)
                {
                    // Strings are quoted but not escaped, so quotes inside the value appear as
                    // they are.
                    msg.Append("\"" + ((string)param) + "\"");
                }
                else if (param is double)
                {
                    // Invariant culture keeps a dot as the decimal separator whatever the
                    // machine's culture.
                    msg.Append(((double)param).ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    msg.Append(param.ToString());
                }

                // The separator is set after the first item, so no comma comes before the first
                // argument.
                separator = ", ";
            }
            msg.Append(")");

            return msg.ToString();
        }

        public static void LogCache()
        {
            try
            {
                // Each dequeue happens under QueueLock; a null or empty entry is skipped.
                while (_logQueue.Count > 0)
                {
                    string currentLine = string.Empty;
                    lock (_queueLock)
                    {
                        currentLine = _logQueue.Dequeue();
                        if ((currentLine is null) || (currentLine == string.Empty))
                        {
                            continue;
                        }
                    }

                    // get the level of the log message
                    int pos = currentLine.IndexOf(@"|");
                    string currentLogLevel = currentLine.Substring(0, pos);

                    // cut the level from the input string
                    currentLine = currentLine.Substring(pos + 1, currentLine.Length - pos - 1);

                    // get the name of the current logger
                    pos = currentLine.IndexOf(@"|");
                    string currentLoggerName = currentLine.Substring(0, pos);

                    // get the body of the current message
                    string currentLogMessage = currentLine.Substring(pos + 1, currentLine.Length - pos - 1);

                    // The level is matched without regard to case; an entry with any other level
                    // is dropped silently.
                    switch (currentLogLevel.ToLower())
                    {

                        case "debug":
                            LogManager.GetLogger(currentLoggerName).Debug(currentLogMessage);
                            break;
                        case "info":
                            LogManager.GetLogger(currentLoggerName).Info(currentLogMessage);
                            break;
                        case "warn":
                            LogManager.GetLogger(currentLoggerName).Warn(currentLogMessage);
                            break;
                        case "error":
                            LogManager.GetLogger(currentLoggerName).Error(currentLogMessage);
                            break;
                        case "fatal":
                            LogManager.GetLogger(currentLoggerName).Fatal(currentLogMessage);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an entry without a bar, ends draining, and entries still
                // queued are left for a later call.
                MError.Dismiss("Unable to dump the log messages in the LogCache.", ex);
                System.Diagnostics.Trace.WriteLine("Unable to dump the log messages in the LogCache.");
            }
        }

        /// <summary>
        /// Configures logging using embedded configuration.
        /// log4net default configuration function
        /// </summary>
        private static void ConfigureDefault()
        {
            try
            {
                // The embedded configuration is read from a manifest resource of this assembly.
                string xml = (new StreamReader(Assembly.GetAssembly(typeof(LogManager)).GetManifestResourceStream("AlbeNex.LR.Common.CLR.NET.log4net.config.internal"))).ReadToEnd();

                String myWindowsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                myWindowsPath = Path.Combine(myWindowsPath, @"AlbeNex\Laser Radar\Application");

                try
                {
                    // A failure to create the directory is logged and does not stop configuration.
                    Directory.CreateDirectory(myWindowsPath);
                }
                catch (Exception ex)
                {
                    string loginfo = string.Format("Cannot create dir '{0}'", myWindowsPath);
                    MError.Dismiss(loginfo, ex);
                    myWindowsPath = "";
                }

                // Without a session name nothing is configured and IsConfigured stays false, so
                // the next Configure call, and thus the next GetLogger, tries again.
                if (SessionName != null)
                {
                    ConfigureByLog4NetAPI(xml, SessionName);
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Unable to configure default logging.", ex);
                System.Diagnostics.Trace.WriteLine("Unable to configure default logging.");
                // already set defaults
            }
        }

        /// <summary>
        /// Configures logging using external configuration file.
        /// log4net default configuration function
        /// </summary>
        private static void ConfigureFromExternalFile()
        {
            try
            {
                // check first for log 4net section in any configuration file
                systemloggingconfig.Configuration config = systemloggingconfig.ConfigurationManager.OpenExeConfiguration(systemloggingconfig.ConfigurationUserLevel.None);

                // The application config's log4net section takes priority over a file beside the
                // assembly.
                if ((config != null) && (config.GetSection("log4net") != null))
                {
                    log4netloggingconfig.XmlConfigurator.Configure();
                }
                else
                {
                    // if not present just load it from file
                    string location = Assembly.GetExecutingAssembly().Location;
                    location = Path.GetDirectoryName(location);
                    location = Path.Combine(location, "CLR.NET.log4net.config");
                    // If neither exists, log4net is left unconfigured but IsConfigured is still
                    // set, so Configure will not try again.
                    if (File.Exists(location))
                    {
                        log4netloggingconfig.XmlConfigurator.Configure(new FileInfo(location));
                    }
                }

                IsConfigured = true;
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                // already set defaults
            }
            // The header, module list and performance logging run whether or not configuration
            // succeeded.
            LogHeader();

            LogSoftwareVersion(true);
            CheckStartPerformanceLogging();
        }

        /// <summary>
        /// Configures logging using external configuration file.
        /// log4net repository custom function
        /// </summary>
        private static void ConfigureRepositoryFromExternalFile()
        {
            try
            {
                // load external configuration file
                string xml = string.Empty;

                // check first for log 4net section in any configuration file
                systemloggingconfig.Configuration config = systemloggingconfig.ConfigurationManager.OpenExeConfiguration(systemloggingconfig.ConfigurationUserLevel.None);

                if ((config != null) && (config.GetSection("log4net") != null))
                {
                    // The raw section XML keeps log4net as its root element, so the Descendants
                    // lookup in ConfigureByLog4NetAPI finds it.
                    xml = config.GetSection("log4net").SectionInformation.GetRawXml();
                }
                else
                {
                    string location = Assembly.GetExecutingAssembly().Location;
                    location = Path.GetDirectoryName(location);
                    location = Path.Combine(location, "CLR.NET.log4net.config");
                    if (File.Exists(location))
                    {
                        xml = (new StreamReader(location)).ReadToEnd();
                    }
                    else
                    {
                        // A missing file is caught below and passed to MError.Dismiss, leaving
                        // logging unconfigured.
                        throw new FileNotFoundException("External log4net configuration file not found!");
                    }
                }
                // As with the embedded configuration, nothing is configured while SessionName is
                // null.
                if (SessionName != null)
                {
                    ConfigureByLog4NetAPI(xml, SessionName);
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                // already set defaults
            }
        }


        private static void CheckStartPerformanceLogging()
        {
            // Reads a boolean registry value through LRRegistry, with false when it is absent.
            if (LRRegistry.GetRegValueBool(@"PerformanceCountersLoggingEnabled", false))
            {
                _performanceLogging.Start();
            }
        }
    }
}
