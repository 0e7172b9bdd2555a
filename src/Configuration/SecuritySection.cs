/*
 * Configuration section holding two security switches: whether session validation is required and
 * whether authentication is required.
 */
namespace PRINETOR.Web.Configuration
{
    using System.Configuration;
    using System.Web;

    public class SecuritySection : ConfigurationSection
    {
        private static SecuritySection _instance;

        private SecuritySection()
        { }

        [ConfigurationProperty(ConfigConstant.PROPERTY_NEEDSESSIONVALIDATION, IsRequired = true)]
        [DefaultSettingValue("false")]
        public bool NeedSessionValidation
        {
            get { return (bool)base[ConfigConstant.PROPERTY_NEEDSESSIONVALIDATION]; }
            set { base[ConfigConstant.PROPERTY_NEEDSESSIONVALIDATION] = value; }
        }

        [ConfigurationProperty(ConfigConstant.PROPERTY_NEEDAUTHENTICATION, IsRequired = true)]
        [DefaultSettingValue("true")]
        public bool NeedAuthentication
        {
            get { return (bool)base[ConfigConstant.PROPERTY_NEEDAUTHENTICATION]; }
            set { base[ConfigConstant.PROPERTY_NEEDAUTHENTICATION] = value; }
        }

        /// <summary>
        /// Default instance used when the Security section is missing from the configuration, with
        /// authentication on and session validation off. It is built once and shared, so changes
        /// made to it through the setters are seen by every later caller.
        /// </summary>
        internal static SecuritySection Get()
        {
            if (_instance == null)
            {
                _instance = new SecuritySection();
                _instance.NeedAuthentication = true;
                _instance.NeedSessionValidation = false;
            }

            return _instance;
        }
    }
}
