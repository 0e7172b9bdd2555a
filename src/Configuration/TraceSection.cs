/*
 * Configuration section for tracing, with an on/off switch, a queue size limit and a log folder.
 * The log path is returned with surrounding spaces and backslashes trimmed, and
 * GetPhysicalTraceLogPath maps that path onto the server's file system under the application root.
 */
namespace PRINETOR.Web.Configuration
{
    using System;
    using System.Configuration;
    using System.Web;

    public class TraceSection : ConfigurationSection
    {
        private static TraceSection _instance;

        private TraceSection()
        { }

        [ConfigurationProperty(ConfigConstant.PROPERTY_TRACE, IsRequired = true)]
        [DefaultSettingValue("false")]
        public bool TraceOn
        {
            get { return (bool)base[ConfigConstant.PROPERTY_TRACE]; }
            set { base[ConfigConstant.PROPERTY_TRACE] = value; }
        }

        [ConfigurationProperty(ConfigConstant.PROPERTY_TRACELIST_MAXLIMIT, DefaultValue = 2000)]
        [DefaultSettingValue("2000")]
        public int TraceQueueLimit
        {
            get { return (int)base[ConfigConstant.PROPERTY_TRACELIST_MAXLIMIT]; }
            set
            {
                // Clamps the value to the range 100 to 2000, so 50 becomes 100 and 5000 becomes
                // 2000.
                if (value < 100) value = 100;
                else if (value > 2000) value = 2000;

                base[ConfigConstant.PROPERTY_TRACELIST_MAXLIMIT] = value;
            }
        }

        [ConfigurationProperty(ConfigConstant.PROPERTY_TRACELIST_LOGPATH)]
        [DefaultSettingValue("")]
        public string TraceLogPath
        {
            get
            {
                string logPath = ((string)base[ConfigConstant.PROPERTY_TRACELIST_LOGPATH]).Trim();
                // Example: " \logs\trace\ " is trimmed to "\logs\trace\" and then to "logs\trace".
                logPath = logPath.TrimStart('\\').TrimEnd('\\');

                return logPath;
            }
            set { base[ConfigConstant.PROPERTY_TRACELIST_LOGPATH] = value; }
        }

        public string GetPhysicalTraceLogPath()
        {
            // Requires a current HTTP request, because HttpContext.Current is null outside one. A
            // relative path is taken from the application root.
            return HttpContext.Current.ApplicationInstance.Server.MapPath(VirtualPathUtility.Combine("~/", this.TraceLogPath));
        }

        internal static TraceSection Get()
        {
            if (_instance == null)
            {
                _instance = new TraceSection();
                // The fallback instance starts at the lower bound of 100 rather than the declared
                // default of 2000.
                _instance.TraceQueueLimit = 100;
            }

            return _instance;
        }
    }
}
