/*
 * Sets up a TagUrlRewriter for stylesheet links by passing the base constructor the wrapped
 * stream, the application, the ".css" extension and two patterns: one finding link tags, one
 * finding their href.
 */
#region Using Directives

using System.IO;
using System.Text.RegularExpressions;
using System.Web;

#endregion

namespace PRINETOR.Web.UrlRewriter
{
    public sealed class CSSTagUrlRewriter : TagUrlRewriter
    {
        #region Constants and Fields

        private static readonly Regex REGEX_TAG_LINK = new Regex(@"(<link(.*?)((rel=['|\""]stylesheet['|\""])|type=['|\""]text/css['|\""])(.*?)>)", RegexOptions.IgnoreCase);

        /// <summary>
        /// For href="site.css" the fourth group captures "site", without the extension.
        /// </summary>
        private static readonly Regex REGEX_ATTRIBUTE_HREF = new Regex(@"(href(.*?)=(.*?)['|\""](.*?).css['|\""])", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        private static readonly string EXTENSION = ".css";

        #endregion

        #region Constructors and Destructors

        public CSSTagUrlRewriter(Stream stream, sHttpApplication application)
            : base(stream, application, EXTENSION, REGEX_TAG_LINK, REGEX_ATTRIBUTE_HREF)
        {
        }

        #endregion
    }
}
