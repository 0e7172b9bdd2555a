#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace PRINETOR.Web.UrlRewriter
{
    /// <summary>
    /// Response filter that keeps what is written to it and, when flushed or closed, writes it on with
    /// the application's Version added to the local URLs of the given extension inside the given tags.
    /// </summary>
    public abstract class TagUrlRewriter : Stream
    {
        #region Constants and Fields

        private readonly Stream _stream;
        private readonly sHttpApplication _application;
        private readonly string _extension;
        private readonly Regex _tag;
        private readonly Regex _attribute;
        private readonly Encoding _encoding;
        private readonly MemoryStream _buffer = new MemoryStream();

        #endregion

        #region Constructors and Destructors

        protected TagUrlRewriter(Stream stream, sHttpApplication application, string extension, Regex tag, Regex attribute)
        {
            _stream = stream;
            _application = application;
            _extension = extension;
            _tag = tag;
            _attribute = attribute;
            _encoding = application.Response.ContentEncoding;
        }

        #endregion

        #region Public Methods

        public override void Write(byte[] buffer, int offset, int count)
        {
            _buffer.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (_buffer.Length > 0)
            {
                string content = _encoding.GetString(_buffer.ToArray());
                _buffer.SetLength(0);
                if (_application.Version != null)
                {
                    content = _tag.Replace(content, tag => _attribute.Replace(tag.Value, RewriteUrl));
                }

                byte[] rewritten = _encoding.GetBytes(content);
                _stream.Write(rewritten, 0, rewritten.Length);
            }

            _stream.Flush();
        }

        public override void Close()
        {
            Flush();
            _stream.Close();
            base.Close();
        }

        /// <summary>
        /// Adds v=Version to the quoted URL of an attribute match when it is of this site and names the extension.
        /// </summary>
        private string RewriteUrl(Match attribute)
        {
            string value = attribute.Value;
            int start = value.IndexOfAny(new[] { '\'', '"' }, value.IndexOf('=')) + 1;
            string url = value.Substring(start, value.Length - start - 1);
            string path = url.Split('?')[0];
            if (!path.EndsWith(_extension, StringComparison.OrdinalIgnoreCase) || Regex.IsMatch(url, "^(https?:|//)", RegexOptions.IgnoreCase))
            {
                return value;
            }

            return value.Substring(0, start) + url + (url.Contains("?") ? "&" : "?") + "v=" + _application.Version + value.Substring(value.Length - 1);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Properties

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion
    }
}
