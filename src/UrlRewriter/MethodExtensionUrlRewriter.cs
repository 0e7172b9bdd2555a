#region Using Directives

using System.IO;
using System.Text.RegularExpressions;

#endregion

namespace PRINETOR.Web.UrlRewriter
{
    /// <summary>
    /// Rewrites script tags that load this library's own scripts from ssplresources.axd.
    /// </summary>
    public sealed class MethodExtensionUrlRewriter : TagUrlRewriter
    {
        #region Constants and Fields

        private static readonly Regex REGEX_TAG_SCRIPT = new Regex(@"<script\b[^>]*?src\s*=\s*['""][^'""]*?" + Regex.Escape(InternalConstants.CONST_SCRIPT_URL_PATH) + @"[^>]*>", RegexOptions.IgnoreCase);

        private static readonly Regex REGEX_ATTRIBUTE_SRC = new Regex(@"src\s*=\s*(['""])[^'""]*\1", RegexOptions.IgnoreCase);

        #endregion

        #region Constructors and Destructors

        public MethodExtensionUrlRewriter(Stream stream, sHttpApplication application)
            : base(stream, application, InternalConstants.CONST_SCRIPT_URL_PATH, REGEX_TAG_SCRIPT, REGEX_ATTRIBUTE_SRC)
        {
        }

        #endregion
    }
}
