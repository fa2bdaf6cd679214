/*
 * Reads file timestamps and loads text assets from Unity Resources. GetLastWriteTimeUtcOfAnyFile
 * returns the newest UTC write time of a file, or of a directory and every file beneath it, and
 * never returns anything older than a fixed floor value. LoadTextFile turns a base path and a file
 * name into a Resources path through GetResourcesFilePath, then returns the asset's text or null.
 */
using System;
using System.IO;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	public class FileUtil
	{
		public static DateTime GetLastWriteTimeUtcOfAnyFile(string path)
		{
			// Floor and fallback value: it is returned when the path is neither a directory nor a
			// file, when every timestamp found is older, or, on an error, whatever newest value
			// was reached before it.
			DateTime dateTime = new DateTime(2000, 1, 1);
			try
			{
				path = Path.GetFullPath(path);
				if (Directory.Exists(path))
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(path);
					DateTime lastWriteTimeUtc = directoryInfo.LastWriteTimeUtc;
					if (lastWriteTimeUtc > dateTime)
					{
						dateTime = lastWriteTimeUtc;
					}
					// Files in all subdirectories are compared, but of the directories themselves
					// only the root's own timestamp is checked.
					foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.*", SearchOption.AllDirectories))
					{
						lastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
						if (lastWriteTimeUtc > dateTime)
						{
							dateTime = lastWriteTimeUtc;
						}
					}
				}
				else if (File.Exists(path))
				{
					dateTime = File.GetLastWriteTimeUtc(path);
				}
			}
			catch (Exception)
			{
				Debug.LogError("Error getting date modified of any file/folder at path " + path);
			}
			return dateTime;
		}

		public static string LoadTextFile(string resourcesBasePath, string fileName)
		{
			string text = null;
			string resourcesFilePath = FileUtil.GetResourcesFilePath(resourcesBasePath, fileName);
			try
			{
				// Resources.Load returns null when no asset exists at that path, which leaves text
				// null.
				TextAsset textAsset = Resources.Load<TextAsset>(resourcesFilePath);
				if (textAsset != null)
				{
					text = textAsset.text;
				}
			}
			catch (Exception)
			{
				Debug.LogError("Error loading text file from path " + resourcesFilePath);
			}
			return text;
		}

		private static string GetResourcesFilePath(string resourcesBasePath, string fileName)
		{
			string combinedPath;
			// The leading slash is dropped so that Path.Combine does not treat the name as rooted
			// and discard the base path.
			if (fileName.StartsWith("/"))
			{
				combinedPath = Path.Combine(resourcesBasePath, fileName.Substring(1, fileName.Length - 1));
			}
			else
			{
				combinedPath = Path.Combine(resourcesBasePath, fileName);
			}
			// Resources paths use forward slashes, and Path.Combine may insert backslashes on
			// Windows.
			string filePath = combinedPath.Replace("\\", "/");
			if (filePath.EndsWith(".TXT"))
			{
				filePath = filePath.Replace(".TXT", ".txt");
			}
			// Resources.Load expects no extension, so .txt, .bmp and .png are stripped; e.g. base
			// "Texts" with "/intro.TXT" becomes "Texts/intro.TXT", then "Texts/intro.txt", then
			// "Texts/intro".
			int extensionLength = 4;
			string extension = filePath.Substring(filePath.Length - extensionLength, extensionLength);
			if (extension.ToLower() == ".txt" || extension.ToLower() == ".bmp" || extension.ToLower() == ".png")
			{
				filePath = filePath.Substring(0, filePath.Length - extensionLength);
			}
			return filePath;
		}
	}
}
