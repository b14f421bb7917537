/*
 * Tests that WTEdgecamLicenseCopy copies License.EWA from the Edgecam installation recorded in the
 * registry into the copyTo folder, and that it reports the right message on success, on no
 * installation and on a missing target. Each test registers fake installations under root, writes
 * a license.ini holding the message texts, runs the program and checks the messages it collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace GalviDex.Tests
{
    public class WTEdgecamLicenseCopyTests
    {
        static readonly string registry = Dialogs.NewFolder();
        readonly string root = Dialogs.NewFolder();

        /// <summary>
        /// Runs before any test touches Registry.LocalMachine, so every registry write lands in the
        /// test folder.
        /// </summary>
        static WTEdgecamLicenseCopyTests()
        {
            // Mono keeps Registry.LocalMachine under this folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }

        /// <summary>
        /// The registry folder is static and shared by all tests, so the Planit tree is removed
        /// here to start each test with no installations; false means no error when it is absent.
        /// </summary>
        public WTEdgecamLicenseCopyTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Planit", false);
        }

        string Install(string version)
        {
            var folder = Path.Combine(root, version);
            // Registered path is the key's default value.
            Dialogs.WriteFile(Path.Combine(folder, "CAM", "PDI", "Cat-Run", "License.EWA"), "license " + version);
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Planit\Edgecam\" + version + @"\Installation"))
                key.SetValue("", folder);
            return folder;
        }

        string Settings(string copyTo)
        {
            // The program is expected to replace [CopyFrom] with the source license path, as the
            // first test asserts.
            return Dialogs.WriteFile(Path.Combine(root, "license.ini"),
                "copyTo=" + copyTo + "\nupdateMsg=Copied [CopyFrom] to:\nupdateFailed=Could not copy to:\nregSearchFailed=No Edgecam found");
        }

        [Fact]
        public void LicenseOfTheInstallationInTheRegistryIsCopied()
        {
            // With 2018.10 and 2019.10 both registered, the 2019.10 license is the one expected at
            // the target.
            Install("2018.10");
            var installation = Install("2019.10");
            var target = Path.Combine(root, "target");
            Directory.CreateDirectory(target);

            List<string> messages;
            var exitCode = Dialogs.Run("WTEdgecamLicenseCopy", out messages, Settings(target));

            Assert.Equal(0, exitCode);
            Assert.Equal("license 2019.10", File.ReadAllText(Path.Combine(target, "License.EWA")));
            var source = Path.Combine(installation, "CAM\\PDI\\Cat-Run\\License.EWA");
            Assert.Equal(new[] { "Copied " + source + " to:\n" + target }, messages);
        }

        [Fact]
        public void NoInstallationShowsRegSearchFailed()
        {
            List<string> messages;
            // root exists, so only the empty registry can cause the failure.
            Dialogs.Run("WTEdgecamLicenseCopy", out messages, Settings(root));
            Assert.Equal(new[] { "No Edgecam found" }, messages);
        }

        [Fact]
        public void MissingCopyToShowsUpdateFailed()
        {
            Install("2019.10");
            var target = Path.Combine(root, "missing");

            List<string> messages;
            Dialogs.Run("WTEdgecamLicenseCopy", out messages, Settings(target));

            // The program must not create a missing target folder.
            Assert.False(Directory.Exists(target));
            Assert.Equal(new[] { "Could not copy to:\n" + target }, messages);
        }
    }
}
