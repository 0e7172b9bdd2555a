/*
 * Sets up a TagUrlRewriter for script tags, giving the base constructor the stream, the
 * application, the ".js" extension and patterns for script tags and their src attribute.
 */
#region Using Directives

using System.IO;
using System.Text.RegularExpressions;

#endregion

namespace PRINETOR.Web.UrlRewriter
{
    public sealed class JavaScriptTagUrlRewriter : TagUrlRewriter
    {
        #region Constants and Fields

        private static readonly Regex REGEX_TAG_SCRIPT = new Regex(@"(<script\b[^>](.*?)src(.*?)><\/script>|<script\b[^>](.*?)src(.*?)>)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Unlike the stylesheet pattern, the fourth group keeps the extension: src="a.js" gives
        /// "a.js".
        /// </summary>
        private static readonly Regex REGEX_ATTRIBUTE_SRC = new Regex(@"(src(.*?)=(.*?)['|\""](.*?)['|\""])", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        private static readonly string EXTENSION = ".js";

        #endregion

        #region Constructors and Destructors

        public JavaScriptTagUrlRewriter(Stream stream, sHttpApplication application)
            : base(stream, application, EXTENSION, REGEX_TAG_SCRIPT, REGEX_ATTRIBUTE_SRC)
        {
        }

        #endregion
    }
}
