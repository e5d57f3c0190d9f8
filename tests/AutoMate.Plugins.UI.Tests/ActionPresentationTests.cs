/*
 * Tests the DbPresentation that a test presentation creates for the AMDB action when it is loaded
 * with a fake host: which editor each activity gets, the session names taken from the host, the
 * SESSION setting in a step's markup, and encryption through the host. xUnit builds a new class
 * instance for each test, so every test starts with a fresh host and presentation.
 */
using System;
using AutoMate.Host;
using AutoMate.Resources.Plugins;
using Xunit;

namespace AutoMate.Plugins.UI.Tests
{
    public class ActionPresentationTests
    {
        private readonly HostCallback host = new HostCallback();
        private readonly DbPresentation db;

        public ActionPresentationTests()
        {
            db = TestPresentation.Load<DbPluginPresentation>(host).Db;
        }

        [Fact]
        public void EditorsAreKeptPerActivity()
        {
            db.AddEditor(new ConnectActivity(), typeof(ConnectDetailEditor));

            // A new ConnectActivity instance still finds the editor, so the lookup compares
            // activities by value rather than by reference.
            Assert.Equal(typeof(ConnectDetailEditor), db.GetEditor(new ConnectActivity()));
            Assert.Null(db.GetEditor(null));
            // ConnectDetailEditor's attribute presents ConnectActivity, so pairing it with
            // QueryActivity is expected to throw.
            Assert.Throws<ArgumentException>(() => db.AddEditor(new QueryActivity(), typeof(ConnectDetailEditor)));
        }

        [Fact]
        public void SessionNamesComeFromTheHostWithTheDefaultAppended()
        {
            Assert.Empty(db.SessionNames);

            host.RegisterSessionName("AMDB", "Orders");
            host.RegisterSessionName("AMDB", "");
            // The empty name is left out, and the default AMDBSession1 is added after the host's
            // names.
            Assert.Equal(new[] { "Orders", "AMDBSession1" }, db.SessionNames);

            host.RegisterSessionName("AMDB", "AMDBSession1");
            // Registering the default name itself does not list it a second time.
            Assert.Equal(new[] { "Orders", "AMDBSession1" }, db.SessionNames);
        }

        [Fact]
        public void SessionHelpersReadAndWriteTheStepsSession()
        {
            var p = new AmlParam("<AMDB ACTIVITY=\"connect\" />");
            // A step with no SESSION attribute counts as the default session.
            Assert.True(db.IsDefaultSession(p));
            Assert.Equal("AMDBSession1", db.GetSessionName(p));

            db.SetSessionName(p, "Orders");

            Assert.False(db.IsDefaultSession(p));
            Assert.Equal("Orders", db.GetSessionName(p));
            // Setting a name writes a SESSION attribute into the step's markup.
            Assert.Equal("<AMDB ACTIVITY=\"connect\" SESSION=\"Orders\" />", p.Markup);
        }

        [Fact]
        public void ParametersAreEncryptedThroughTheHost()
        {
            var encrypted = db.Encrypt("secret %Count%");

            Assert.NotEqual("secret %Count%", encrypted);
            Assert.Equal("secret %Count%", db.Decrypt(encrypted));
            Assert.True(db.IsEncrypted(encrypted, db.Info.CryptPassphrase));
            // The check depends on the passphrase: the one from Info matches and any other does
            // not.
            Assert.False(db.IsEncrypted(encrypted, "other"));
        }

        [Fact]
        public void AValueOfAnotherPassphraseIsHandedBackAndAnUnfitPassphraseCannotEncrypt()
        {
            var encrypted = db.Encrypt("secret", "other");

            // Decrypt returns a value it cannot read with its own passphrase unchanged, and does
            // the same with plain text.
            Assert.Equal(encrypted, db.Decrypt(encrypted));
            Assert.Equal("plain text", db.Decrypt("plain text"));
            Assert.Throws<EncryptionException>(() => db.Encrypt("secret", ""));
        }

        [Fact]
        public void ADecryptedValueThatIsNoExpressionIsADecryptionError()
        {
            // "50%" has a single percent sign, and after decrypting it is expected to fail as an
            // expression, while "secret %Count%" above decrypts without error.
            var encrypted = db.Encrypt("50%");

            var error = Assert.Throws<DecryptionException>(() => db.Decrypt(encrypted));
            Assert.Equal(R.ErrorDecryptedValueNotExpression, error.Message);
        }

        [Fact]
        public void WithoutAHostNothingCanBeEncryptedOrListed()
        {
            var loose = TestPresentation.Load<DbPluginPresentation>(null).Db;

            // Without a host even the IsEncrypted check throws, and the exception is a
            // DecryptionException.
            Assert.Throws<DecryptionException>(() => loose.Decrypt("x"));
            Assert.Throws<EncryptionException>(() => loose.Encrypt("x"));
            Assert.Throws<DecryptionException>(() => loose.IsEncrypted("x", "p"));
            Assert.Empty(loose.SessionNames);
        }
    }
}
