/*
 * String keys naming the ss.web configuration section group, its Security and Trace sections, and
 * the attribute names those sections read.
 */
namespace PRINETOR.Web.Configuration
{
    internal class ConfigConstant
    {
        /// <summary>
        /// Joined to a section name with a slash to form paths such as ss.web/Security.
        /// </summary>
        public const string SS_WEB_SECTION_GROUP = "ss.web";
        public const string SECTION_SECURITYSECTION = "Security";
        public const string SECTION_TRACE = "Trace";

        public const string PROPERTY_NEEDSESSIONVALIDATION = "NeedSessionValidation";
        public const string PROPERTY_NEEDAUTHENTICATION = "NeedAuthentication";

        public const string PROPERTY_TRACE = "TraceOn";
        public const string PROPERTY_TRACELIST_MAXLIMIT = "QueueLimit";
        public const string PROPERTY_TRACELIST_LOGPATH = "LogPath";
    }
}
