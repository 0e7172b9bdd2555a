using System;
using System.Configuration;
using System.IO;
using PRINETOR.Web;
using PRINETOR.Web.Configuration;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Rules that have no HTTP face of their own.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SettingsFallBackToCodeDefaultsWhenAbsent()
        {
            SSWebSectionGroup settings = SSWebSectionGroup.Get();
            Assert.True(settings.Security.NeedAuthentication);
            Assert.False(settings.Security.NeedSessionValidation);
            Assert.False(settings.Trace.TraceOn);
            Assert.Equal(100, settings.Trace.TraceQueueLimit);
        }

        [Fact]
        public void TraceSectionWithoutQueueLimitKeeps2000()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><configSections><sectionGroup name='ss.web'><section name='Trace' type='"
                + typeof(TraceSection).AssemblyQualifiedName + "' /></sectionGroup></configSections><ss.web><Trace TraceOn='true' /></ss.web></configuration>");
            var map = new ExeConfigurationFileMap { ExeConfigFilename = file };
            var section = (TraceSection)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("ss.web/Trace");
            File.Delete(file);
            Assert.Equal(2000, section.TraceQueueLimit);
        }

        [Fact]
        public void PageMethodStubsAreFunctionsWithSeparateArguments()
        {
            var method = new PRINETOR.Web.Mvc.LogicalMethod(typeof(RuleTests).GetMethod("Add", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            Assert.StartsWith("PageMethods.RuleTests.Add = function(url,first,second,onSucess, onFailed,", method.GetStaticContent());
            Assert.Contains("PageMethods.instance.RuleTests_Add(url,first,second,onSucess, onFailed,", method.GetStaticContent());
            Assert.StartsWith("PageMethods.prototype.RuleTests_Add = function(url,first,second,onSucess, onFailed,", method.GetPrototypeContent());
            Assert.Contains("this.invoke('RuleTests','Add',{first:first,second:second},onSucess, onFailed, scope, timeout,verb, headers)", method.GetPrototypeContent());
        }

        private static int Add(int first, int second)
        {
            return first + second;
        }

        [Fact]
        public void ContentTypeReadsMediaTypeAndAction()
        {
            Assert.True(ContentType.MatchesBase("Application/SOAP+xml ; charset=utf-8", "application/soap+xml"));
            Assert.False(ContentType.MatchesBase("text/xml; charset=utf-8", "application/xml"));
            Assert.False(ContentType.MatchesBase(null, "application/xml"));
            Assert.Equal("http://tempuri.org/Hello", ContentType.GetAction("application/soap+xml; charset=utf-8; Action = \"http://tempuri.org/Hello\""));
            Assert.Null(ContentType.GetAction("application/soap+xml; charset=utf-8"));
        }

        [Fact]
        public void DefaultEncryptionIsStableAndRefusesOtherText()
        {
            string cipher = ServerHelper.DefaultEncryption("<ANDROID_AUTHENTICATION_KEY>");
            Assert.Equal(cipher, ServerHelper.DefaultEncryption("<ANDROID_AUTHENTICATION_KEY>"));
            Assert.Equal("<ANDROID_AUTHENTICATION_KEY>", ServerHelper.DefaultDecryption(cipher));
            Assert.ThrowsAny<Exception>(() => ServerHelper.DefaultDecryption("not-a-cipher"));
        }
    }
}
