using System;

namespace PRINETOR.Web
{
    /// <summary>
    /// Reads the parts of a Content-Type header that the web service authentication needs.
    /// </summary>
    internal static class ContentType
    {
        /// <summary>
        /// Returns true when the media type before any ';' equals baseType, ignoring case and spaces.
        /// </summary>
        internal static bool MatchesBase(string contentType, string baseType)
        {
            if (contentType == null)
            {
                return false;
            }

            string mediaType = contentType.Split(';')[0].Replace(" ", "");
            return String.Equals(mediaType, baseType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the value of the action parameter without quotes, null when there is none.
        /// </summary>
        internal static string GetAction(string contentType)
        {
            foreach (string parameter in contentType.Split(';'))
            {
                int equals = parameter.IndexOf('=');
                if (equals > 0 && String.Equals(parameter.Substring(0, equals).Trim(), "action", StringComparison.OrdinalIgnoreCase))
                {
                    return parameter.Substring(equals + 1).Trim().Trim('"');
                }
            }

            return null;
        }
    }
}
