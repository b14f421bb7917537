/*
 * Copies a folder shipped beside the program into matching folders found through an INI
 * configuration. Run takes its search patterns either from the comma list searchFor or from
 * bracketed version pairs in searchForVersions, and matches each one under searchIn. It copies
 * copyFrom into copyTo below every hit, then shows the succeeded and failed paths unless
 * WTCopyApp.Quiet is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalviDex.Base;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;

namespace WTCopy
{
	class copyHandler
	{
		private WTIniFile ini;

		/// <summary>
		/// Each setting property calls ini.ReadValue on every access.
		/// </summary>
		string searchIn {
			get { return ini.ReadValue ("searchIn"); }
		}
		string searchFor {
			get { return ini.ReadValue ("searchFor"); }
		}
		string searchForVersions {
			get { return ini.ReadValue ("searchForVersions"); }
		}

		string copyTo {
			get { return ini.ReadValue ("copyTo"); }
		}
		string copyFrom {
			get { return ini.ReadValue ("copyFrom"); }
		}
		string updateMsg {
			get { return ini.ReadValue ("updateMsg"); }
		}
		string updateFailed {
			get { return ini.ReadValue ("updateFailed"); }
		}

		public copyHandler (string configuration)
		{
			ini = WTINIFileFactory.GetWTINIFile (configuration);
		}

		public void Run()
		{
			var resultFailed = new List<string> (); // searched folders that were not found
			var resultSucceeded = new List<string> (); // folders where targetFolder is created

			List<VersionFolder> versions;
			// Without searchForVersions, each searchFor entry becomes a folder with a null
			// Version, so no version prefix appears in the results.
			if (string.IsNullOrEmpty (searchForVersions)) {
				versions = new List<VersionFolder> ();
				foreach (var term in GetCSValues (searchFor)) {
					versions.Add (new VersionFolder { Folder = term });
				}
			} else {
				versions = GetVersions ();
			}
			foreach (var version in versions) {
				// "[CurrentDocuments]" in searchIn is replaced, ignoring case, by the user's
				// documents folder. version.Folder is a search pattern matched only against direct
				// subfolders.
				var hits = Directory.GetDirectories (searchIn.Replace ("[CurrentDocuments]", Environment.GetFolderPath (Environment.SpecialFolder.Personal), StringComparison.InvariantCultureIgnoreCase), version.Folder);
				if (hits.Length == 0) {
					resultFailed.Add ((version.Version == null ? "" : version.Version + ": ") + Path.Combine (searchIn, version.Folder));
				} else {
					foreach (var hit in hits) {
						// The source path is relative to the program folder, and existing files in
						// the target are overwritten.
						FileSystem.CopyDirectory (Path.Combine (WTCopyApp.AppPath, copyFrom), Path.Combine (hit, copyTo), overwrite: true);
						resultSucceeded.Add ((version.Version == null ? "" : version.Version + ": ") + Path.Combine (hit, copyTo));
					}
				}
			}

			var resultListString = new List<string>();
			if (resultSucceeded.Count > 0) {
				resultListString.Add (updateMsg + Environment.NewLine + string.Join (Environment.NewLine, resultSucceeded.Select (s => "- " + s).ToArray ()));
			}
			// Failures are reported only when updateFailed has text.
			if (resultFailed.Count > 0 && !string.IsNullOrEmpty (updateFailed)) {
				resultListString.Add (updateFailed + Environment.NewLine + string.Join (Environment.NewLine, resultFailed.Select (s => "- " + s).ToArray ()));
			}
			if (!WTCopyApp.Quiet && resultListString.Count > 0) {
				WTForms.ShowInfoMessageBox (string.Join (Environment.NewLine + Environment.NewLine, resultListString.ToArray ()), null);
			}
		}

		private List<string> GetCSValues(string values)
		{
			// Reads only the first record. Quoted fields may hold commas and whitespace is
			// trimmed, so a, "b,c" gives a and b,c; null or empty input gives an empty list.
			var parser = new TextFieldParser (new StringReader(values ?? ""));
			parser.Delimiters = new[] { "," };
			parser.HasFieldsEnclosedInQuotes = true;
			parser.TrimWhiteSpace = true;

			return (parser.ReadFields () ?? new string[0]).ToList ();
		}

		private List<VersionFolder> GetVersions()
		{
			var ret = new List<VersionFolder> ();

			string pattern = @"(\[)(.*?)(\])";
			// Each bracket group runs to the first closing bracket and needs at least two fields,
			// version then folder. For example, "[v1, App*] [v2, Other]" yields two entries; extra
			// fields are ignored and shorter groups are skipped.
			foreach (Match tvm in Regex.Matches (searchForVersions, pattern)) {
				var current = GetCSValues (tvm.Groups [2].Value);
				if (current.Count >= 2) {
					ret.Add (new VersionFolder { Version = current [0], Folder = current [1] });
				}
			}

			return ret;
		}
	}

	public class VersionFolder
	{
		public string Version;
		public string Folder;
	}
}
