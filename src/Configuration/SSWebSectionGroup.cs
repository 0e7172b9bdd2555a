/*
 * Lazily reads the Security and Trace sections from the ss.web group of the application
 * configuration and caches each one on a single shared instance. When a section is not found, the
 * section's own built-in default instance is used instead, so neither property returns null.
 */
namespace PRINETOR.Web.Configuration
{
    using System.Configuration;

    internal class SSWebSectionGroup
    {
        /// <summary>
        /// Created on the first call to Get and reused after that; the constructor is private, so
        /// Get is the only way to obtain it.
        /// </summary>
        private static SSWebSectionGroup _instance;
        private SecuritySection _security;
        private TraceSection _trace;

        private SSWebSectionGroup()
        {
        }
        
        [ConfigurationProperty(ConfigConstant.SECTION_SECURITYSECTION)]
        public SecuritySection Security
        {
            get
            {
                if (_security == null)
                {
                    _security = (SecuritySection)ConfigurationManager.GetSection(this.GetSectionPath(ConfigConstant.SECTION_SECURITYSECTION));
                    // Falls back to the default instance when GetSection returns null because the
                    // section is not declared.
                    _security = _security ?? SecuritySection.Get();
                }

                return _security;
            }
        }
        
        [ConfigurationProperty(ConfigConstant.SECTION_TRACE)]
        public TraceSection Trace 
        {
            get
            {
                if (_trace == null)
                {
                    _trace = (TraceSection)ConfigurationManager.GetSection(this.GetSectionPath(ConfigConstant.SECTION_TRACE));
                    _trace = _trace ?? TraceSection.Get();
                }

                return _trace;
            }
        }

        private string GetSectionPath(string sectionName)
        {
            return ConfigConstant.SS_WEB_SECTION_GROUP + "/" + sectionName;
        }

        internal static SSWebSectionGroup Get()
        {
            if (_instance == null)
            {
                _instance = new SSWebSectionGroup();
            }

            return _instance;
        }
    }
}
