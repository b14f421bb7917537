/*
 * Runs the WTCopy program's Main with a settings file built for each test, then checks which
 * folders received the copied files, the exit code and the message texts caught by Dialogs.Run.
 * Every test gets a source folder holding a.txt and sub/b.txt. Settings writes the fixed copyFrom,
 * copyTo and updateMsg lines ahead of the lines the test adds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace GalviDex.Tests
{
    public class WTCopyTests
    {
        readonly string root = Dialogs.NewFolder();
        readonly string source;

        /// <summary>
        /// a.txt holds "new a" so a test can tell an overwritten target file from an old one.
        /// </summary>
        public WTCopyTests()
        {
            source = Path.Combine(root, "source");
            Dialogs.WriteFile(Path.Combine(source, "a.txt"), "new a");
            Dialogs.WriteFile(Path.Combine(source, "sub", "b.txt"), "b");
        }

        /// <summary>
        /// Each call writes a uniquely named file in root, so a test that runs the program twice
        /// does not share settings between runs.
        /// </summary>
        string Settings(string lines)
        {
            return Dialogs.WriteFile(Path.Combine(root, Guid.NewGuid() + ".ini"),
                "[WTCopy]\n; made by the test\ncopyFrom=" + source + "\ncopyTo=cfg\nupdateMsg=Updated:\n" + lines);
        }

        [Fact]
        public void SearchForListCopiesIntoEachMatchingFolder()
        {
            var search = Path.Combine(root, "apps");
            Dialogs.WriteFile(Path.Combine(search, "App1", "cfg", "a.txt"), "old a");
            Dialogs.WriteFile(Path.Combine(search, "App1", "cfg", "own.txt"), "own");
            Directory.CreateDirectory(Path.Combine(search, "Tool2"));
            Directory.CreateDirectory(Path.Combine(search, "Other"));

            List<string> messages;
            // searchFor lists comma-separated patterns, one of them quoted; App1 and Tool2 match,
            // while Other does not.
            var exitCode = Dialogs.Run("WTCopy", out messages, Settings("searchIn=" + search + "\nsearchFor=App*, \"Tool*\""));

            Assert.Equal(0, exitCode);
            // Matching files are overwritten, files found only in the target are kept, and
            // subfolders are copied.
            Assert.Equal("new a", File.ReadAllText(Path.Combine(search, "App1", "cfg", "a.txt")));
            Assert.Equal("own", File.ReadAllText(Path.Combine(search, "App1", "cfg", "own.txt")));
            Assert.True(File.Exists(Path.Combine(search, "Tool2", "cfg", "sub", "b.txt")));
            Assert.False(Directory.Exists(Path.Combine(search, "Other", "cfg")));
            // All updated cfg folders come in one message under the updateMsg heading, one "- "
            // line each.
            Assert.Equal(new[] { "Updated:\n- " + Path.Combine(search, "App1", "cfg") + "\n- " + Path.Combine(search, "Tool2", "cfg") }, messages);
        }

        [Fact]
        public void SearchForVersionsPrefixesTheReportWithTheVersion()
        {
            var search = Path.Combine(root, "apps");
            Directory.CreateDirectory(Path.Combine(search, "App10"));
            Directory.CreateDirectory(Path.Combine(search, "App11"));

            List<string> messages;
            // Each bracket names a version and a folder; [11] has no folder and App11 gets
            // nothing, while the missing App12 is reported under updateFailed, after a blank line
            // and with its version prefixed.
            Dialogs.Run("WTCopy", out messages, Settings("searchIn=" + search + "\nsearchForVersions=[10, App10][11][12, App12]\nupdateFailed=Not found:"));

            Assert.True(File.Exists(Path.Combine(search, "App10", "cfg", "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(search, "App11", "cfg")));
            Assert.Equal(new[] { "Updated:\n- 10: " + Path.Combine(search, "App10", "cfg") + "\n\nNot found:\n- 12: " + Path.Combine(search, "App12") }, messages);
        }

        [Fact]
        public void CurrentDocumentsStandsForTheUsersDocumentsFolder()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            // HOME is pointed at root, so the documents folder that Environment derives from it
            // lies inside the test folder; the finally block puts the old value back.
            Environment.SetEnvironmentVariable("HOME", root);
            try
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Directory.CreateDirectory(Path.Combine(documents, "Docs1"));

                List<string> messages;
                // /q comes before the settings path and silences the success report, so no message
                // appears.
                Dialogs.Run("WTCopy", out messages, "/q", Settings("searchIn=[currentdocuments]\nsearchFor=Docs*"));

                Assert.True(File.Exists(Path.Combine(documents, "Docs1", "cfg", "a.txt")));
                Assert.Empty(messages);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void SearchWithoutHitIsReportedOnlyWhenUpdateFailedIsSet()
        {
            var search = Path.Combine(root, "apps");
            Directory.CreateDirectory(search);

            List<string> messages;
            // No folder matches None*: without updateFailed nothing is shown, and with it the
            // search path joined with the pattern is reported.
            Dialogs.Run("WTCopy", out messages, Settings("searchIn=" + search + "\nsearchFor=None*"));
            Assert.Empty(messages);

            Dialogs.Run("WTCopy", out messages, Settings("searchIn=" + search + "\nsearchFor=None*\nupdateFailed=Not found:"));
            Assert.Equal(new[] { "Not found:\n- " + Path.Combine(search, "None*") }, messages);
        }

        [Fact]
        public void MissingSettingsFileIsSkipped()
        {
            List<string> messages;
            // A missing settings file ends with exit code 0 and no message.
            Assert.Equal(0, Dialogs.Run("WTCopy", out messages, Path.Combine(root, "missing.ini")));
            Assert.Empty(messages);
        }

        [Fact]
        public void MissingSearchInEndsTheRunWithMinusOne()
        {
            List<string> messages;
            // An absent searchIn folder ends the run with -1, and even under /q one error message
            // is shown.
            var exitCode = Dialogs.Run("WTCopy", out messages, "/q", Settings("searchIn=" + Path.Combine(root, "nowhere") + "\nsearchFor=App*"));

            Assert.Equal(-1, exitCode);
            Assert.Single(messages);
            Assert.StartsWith("An error has occured.", messages[0]);
        }
    }
}
