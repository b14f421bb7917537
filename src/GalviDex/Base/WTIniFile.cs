#region Using directives

using System;
using System.Collections.Generic;
using System.IO;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// A settings file of key=value lines; [section] headers and ; comments are passed over.
	/// </summary>
	public class WTIniFile
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		public WTIniFile(string fileName)
		{
			foreach (var line in File.ReadAllLines(fileName)) {
				var text = line.Trim();
				var eq = text.IndexOf('=');
				if (text.StartsWith(";") || text.StartsWith("[") || eq < 1)
					continue;
				values[text.Substring(0, eq).Trim()] = text.Substring(eq + 1).Trim();
			}
		}

		/// <summary>
		/// Returns null when the key is absent.
		/// </summary>
		public string ReadValue(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}
	}

	public static class WTINIFileFactory
	{
		private static readonly Dictionary<string, WTIniFile> files = new Dictionary<string, WTIniFile>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// One shared WTIniFile per full path; cached false reads the file anew.
		/// </summary>
		public static WTIniFile GetWTINIFile(string fileName, bool cached = true)
		{
			var fullPath = Path.GetFullPath(fileName);
			WTIniFile file;
			if (!cached || !files.TryGetValue(fullPath, out file))
				files[fullPath] = file = new WTIniFile(fullPath);
			return file;
		}
	}
}
