using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace PRINETOR.Web
{
    internal static class ServerHelper
    {
        private const string CONST_ENCRYPTION_PASSPHRASE = "<DEFAULT_ENCRYPTION_KEY>";

        /// <summary>
        /// Encrypts text with AES under the default pass phrase; the same text always gives the same Base64 cipher.
        /// </summary>
        internal static string DefaultEncryption(string text)
        {
            using (Aes aes = CreateDefaultAes())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>
        /// Decrypts what DefaultEncryption gave; throws when the text is no such cipher.
        /// </summary>
        internal static string DefaultDecryption(string cipherText)
        {
            using (Aes aes = CreateDefaultAes())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateDefaultAes()
        {
            byte[] passPhrase = Encoding.UTF8.GetBytes(CONST_ENCRYPTION_PASSPHRASE);
            Aes aes = Aes.Create();
            using (var derived = new Rfc2898DeriveBytes(passPhrase, passPhrase, 1000))
            {
                aes.Key = derived.GetBytes(32);
                aes.IV = derived.GetBytes(16);
            }

            return aes;
        }

        /// <summary>
        /// Returns the text searched for the caller's platform: the User-Agent, empty when it has none.
        /// </summary>
        internal static string GetUserPlatform(HttpRequest request)
        {
            return request.UserAgent ?? String.Empty;
        }

        /// <summary>
        /// Sets the session timer cookie (timeout in minutes and the server's time) on the current response.
        /// </summary>
        internal static void WriteTimerCookies(int timeout)
        {
            var cookie = new HttpCookie(sHttpApplication.CONST_COOKIENAME_TIMER, timeout + InternalConstants.CONST_TIME_SEPERATOR + DateTime.Now.Ticks);
            cookie.Path = HttpRuntime.AppDomainAppVirtualPath;
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// Redirects a request whose path starts with the application path in another case to the path as configured.
        /// </summary>
        internal static void EnsureValidUrl(HttpContext context)
        {
            string appPath = HttpRuntime.AppDomainAppVirtualPath;
            string url = context.Request.RawUrl;
            if (url.StartsWith(appPath, StringComparison.OrdinalIgnoreCase) && !url.StartsWith(appPath, StringComparison.Ordinal))
            {
                context.Response.Redirect(appPath + url.Substring(appPath.Length), true);
            }
        }

        /// <summary>
        /// Returns the application path without its closing "/", "" for a root application.
        /// </summary>
        internal static string GetApplicationPath(HttpRequestBase request)
        {
            return request.ApplicationPath.TrimEnd('/');
        }
    }
}
