// Stand-in for the PreviewLabs PlayerPrefs script (file-backed player prefs): not PreviewLabs' code,
// written from the calls that GameHistoryManager and PlayerPrefManager2 make. The values are kept in
// memory, read from playerprefs.json in the working directory at first use and written back on Flush.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		const string fileName = "playerprefs.json";

		class Store
		{
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
		}

		static Store store;

		static Store Values => store ??= File.Exists(fileName)
			? JsonSerializer.Deserialize<Store>(File.ReadAllText(fileName))
			: new Store();

		public static bool HasKey(string key) =>
			Values.Strings.ContainsKey(key) || Values.Ints.ContainsKey(key) || Values.Floats.ContainsKey(key);

		public static string GetString(string key) => Values.Strings.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => Values.Strings[key] = value;
		public static int GetInt(string key) => Values.Ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => Values.Ints[key] = value;
		public static float GetFloat(string key) => Values.Floats.GetValueOrDefault(key);
		public static void SetFloat(string key, float value) => Values.Floats[key] = value;

		public static void Flush() => File.WriteAllText(fileName, JsonSerializer.Serialize(Values));
	}
}
