// Stand-in for Easy Save 2's ES2: each path is one file under Application.persistentDataPath. Save<T>
// writes the value as invariant text (UTF-8: a string as is, bool as True/False, numbers in invariant
// culture); Load<T> converts that text back. SaveRaw/LoadRaw keep the bytes untouched.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class ES2
{
	private static string FilePath(string path)
	{
		return Path.Combine(Application.persistentDataPath, path);
	}

	private static string ForWrite(string path)
	{
		string file = FilePath(path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		return file;
	}

	public static bool Exists(string path)
	{
		return File.Exists(FilePath(path));
	}

	public static void Delete(string path)
	{
		if (Exists(path)) File.Delete(FilePath(path));
	}

	public static void Save<T>(T value, string path)
	{
		string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		File.WriteAllText(ForWrite(path), text, new UTF8Encoding(false));
	}

	public static T Load<T>(string path)
	{
		string text = File.ReadAllText(FilePath(path), Encoding.UTF8);
		return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void SaveRaw(byte[] bytes, string path)
	{
		File.WriteAllBytes(ForWrite(path), bytes);
	}

	public static byte[] LoadRaw(string path)
	{
		return File.ReadAllBytes(FilePath(path));
	}
}
