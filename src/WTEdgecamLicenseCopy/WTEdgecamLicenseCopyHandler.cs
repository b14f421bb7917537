/*
 * Copies a license file from an installed CAM application to a folder named in an INI
 * configuration and tells the user the outcome. Run first collects installation folders from the
 * machine registry and picks the license file under them. It then copies the file to the copyTo
 * folder and builds one message from the updateMsg and updateFailed texts. The target folder and
 * all message texts come from the INI file and are read again on every property access. Copy
 * errors are not caught here and propagate to the caller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using GalviDex.Base;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace WTEdgecamLicenseCopy
{
    class WTEdgecamLicenseCopyHandler
    {
        private const string LicenseFile = "License.EWA";
        /// <summary>
        /// A new list is built on every access, and the two roots are searched in this order.
        /// </summary>
        private List<string> searchInRegistry { get { return new List<string>() { @"SOFTWARE\Planit\Edgecam", @"SOFTWARE\Vero Software\Edgecam" }; } }
        private WTIniFile ini;

        private string copyFrom;
        private string copyTo { get { return ini.ReadValue("copyTo"); } }
        private string updateMsg { get { return ini.ReadValue("updateMsg"); } }
        private string updateFailed { get { return ini.ReadValue("updateFailed"); } }
        private string regSearchFailed { get { return ini.ReadValue("regSearchFailed"); } }

        public WTEdgecamLicenseCopyHandler(string configuration)
        {
            // The configuration name is resolved against the application folder, so a bare file
            // name refers to a file next to the executable.
            this.ini = WTINIFileFactory.GetWTINIFile(Path.Combine(WTEdgecamLicenseCopyApp.AppPath, configuration), false);
        }

        public void Run()
        {           
            List<string> domains = GetEdgecamInstallPaths();

            // Every matching folder overwrites copyFrom, so when several installations hold the
            // file, the last one found wins.
            foreach (string domain in domains)
            {
                string file = Path.Combine(domain, "CAM\\PDI\\Cat-Run\\License.EWA");
                if (File.Exists(file))
                {
                    copyFrom = file;
                }
            }

            // With no installation or no license file found, only the regSearchFailed text is
            // shown and nothing is copied.
            if (domains.Count == 0 || string.IsNullOrEmpty(copyFrom))
            {
                // Edgecam Installation not found
                WTForms.ShowErrorMessageBox(regSearchFailed, null);
                return;
            }

            List<string> failList = new List<string>();
            List<string> updateList = new List<string>();
            if (!string.IsNullOrEmpty(copyTo) && Directory.Exists(copyTo))
            {
                // An existing license file in the target folder is overwritten.
                File.Copy(copyFrom, Path.Combine(copyTo, LicenseFile), true);
                updateList.Add(copyTo);
            }
            else
            {
                // An empty or missing target is recorded as a failure; an unset copyTo adds a null
                // or empty entry to the list.
                failList.Add(copyTo);
            }

            List<string> outputMessage = new List<string>();
            if (updateList.Count > 0)
            {
                // The [CopyFrom] placeholder is replaced after joining, so it is substituted
                // anywhere in the message, including inside the listed paths.
                outputMessage.Add((updateMsg + Environment.NewLine + string.Join(Environment.NewLine, updateList.ToArray())).Replace("[CopyFrom]", copyFrom));
            }
            // A failure is reported only when an updateFailed text is configured; otherwise it
            // produces no message.
            if (failList.Count > 0 && !string.IsNullOrEmpty(updateFailed))
            {
                outputMessage.Add(updateFailed + Environment.NewLine + string.Join(Environment.NewLine, failList.ToArray()));
            }
            if (outputMessage.Count > 0)
            {
                WTForms.ShowInfoMessageBox(string.Join(Environment.NewLine + Environment.NewLine, outputMessage.ToArray()), null);
            }
        }

        private List<string> GetEdgecamInstallPaths()
        {                        
            List<string> paths = new List<string>();

            foreach (string keyName in searchInRegistry)
            {
                RegistryKey rkSoftware = Registry.LocalMachine.OpenSubKey(keyName);
                if (rkSoftware != null)
                {
                    foreach (var version in rkSoftware.GetSubKeyNames())
                    {
                        // IsMatch is unanchored, and the pattern means "20" followed by any number
                        // of 1s. So any subkey name containing "20" matches, for example "2019.1"
                        // and "2020", while "15.0" does not.
                        if (Regex.IsMatch(version, "201*.*"))
                        {
                            RegistryKey rkInstallation = rkSoftware.OpenSubKey(version + @"\Installation");
                            if (rkInstallation != null)
                            {
                                // Reads the key's default value, falling back to "" when it is
                                // absent. Only a string naming an existing folder is kept.
                                object value = rkInstallation.GetValue("", "");
                                if (value != null && value is string && Directory.Exists(value as string))
                                {
                                    paths.Add(value as string);
                                }
                                rkInstallation.Close();
                            }

                        }
                    }
                    rkSoftware.Close();
                }
            }
            return paths;
        }

    }
}
