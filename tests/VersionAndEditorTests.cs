/*
 * Serves a version XML document from a local HttpListener and checks that URLChecker reads it and
 * compares it with the running version, or returns null for a bad document. Also checks that
 * SQLUtil picks the editor executable and its command-line arguments from the server's major
 * version, for trusted and password logins.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SQLRunnerLib.DB;
using SQLRunnerLib.VersionCheck;
using Xunit;

namespace SQLRunner.Tests
{
    public class VersionAndEditorTests
    {
        private static SQLRunnerVersion Check(string document)
        {
            // Port 0 makes the OS choose a free port. The probe is stopped at once so that
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://localhost:" + port + "/version.xml";
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            // The background task answers exactly one request while CheckVersion blocks on the
            // client side.
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes(document);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            try
            {
                return new URLChecker().CheckVersion(url, new Version(1, 0, 0, 0));
            }
            finally
            {
                // The wait is capped at five seconds so that a check which never sends a request
                // cannot hang the test. The listener is stopped either way.
                serve.Wait(5000);
                listener.Stop();
            }
        }

        private static string Document(string version)
        {
            var v = Version.Parse(version);
            return "<?xml version=\"1.0\"?><SQLRunnerVersion><Version><Major>" + v.Major + "</Major><Minor>" + v.Minor +
                   "</Minor><Build>" + v.Build + "</Build><Revision>" + v.Revision + "</Revision></Version>" +
                   "<MsiUrl>http://localhost/sqlrunner.msi</MsiUrl><LinkText>Get it</LinkText></SQLRunnerVersion>";
        }

        [Fact]
        public void ServedVersionDocumentIsReadAndCompared()
        {
            var running = AppVersion.ConvertFromSystemVersion(new Version(1, 0, 0, 0));
            var newer = Check(Document("1.2.0.0"));
            Assert.Equal("http://localhost/sqlrunner.msi", newer.MsiUrl);
            Assert.Equal("Get it", newer.LinkText);
            Assert.True(newer.Version.CompareTo(running) > 0);
            Assert.Equal(new Version(1, 2, 0, 0), AppVersion.TransformToSystemVersion(newer.Version));
            Assert.Equal(0, Check(Document("1.0.0.0")).Version.CompareTo(running));
            Assert.Null(Check("not xml"));
        }

        /// <summary>
        /// Version 8 uses isqlw.exe with -f before the file, 9 uses sqlwb.exe with the bare file,
        /// and 10 uses ssms.exe with -nosplash. A trusted login writes -E and leaves out the user
        /// and password even though they are given.
        /// </summary>
        [Theory]
        [InlineData(8, "isqlw.exe", "-S \"srv\" -d \"db\" -E -f \"c:\\s\\a.sql\"", "-S \"srv\" -d \"db\" -U \"sa\" -P \"pw\" -f \"c:\\s\\a.sql\"")]
        [InlineData(9, "sqlwb.exe", "-S \"srv\" -d \"db\" -E \"c:\\s\\a.sql\"", "-S \"srv\" -d \"db\" -U \"sa\" -P \"pw\" \"c:\\s\\a.sql\"")]
        [InlineData(10, "ssms.exe", "-S \"srv\" -d \"db\" -E -nosplash \"c:\\s\\a.sql\"", "-S \"srv\" -d \"db\" -U \"sa\" -P \"pw\" -nosplash \"c:\\s\\a.sql\"")]
        public void EditorAndItsArgumentsFollowTheServerVersion(int version, string app, string trusted, string login)
        {
            var util = new SQLUtil();
            Assert.Equal(app, util.SqlApplicationFactory(version));
            Assert.Equal(trusted, util.SqlArgumentFactory(version, new SQLArguments("srv", "db", "sa", "pw", true, @"c:\s\a.sql")));
            Assert.Equal(login, util.SqlArgumentFactory(version, new SQLArguments("srv", "db", "sa", "pw", false, @"c:\s\a.sql")));
        }
    }
}
