using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using TMPro;

[XmlRootAttribute("LocalisationCollection")]
public class LocalisationCollection
{
	[XmlArray("texts"),XmlArrayItem("text")]
	public LocalisationEntry[] localisationEntries;

	public static LocalisationCollection Load( string path ) {
		var serializer = new XmlSerializer( typeof( LocalisationCollection ) );
		using( var stream = File.OpenRead( path ) ) {
			return serializer.Deserialize( stream ) as LocalisationCollection;
		}
	}
	
	public static LocalisationCollection LoadFromXML( string text ) {
		var serializer = new XmlSerializer( typeof( LocalisationCollection ) );
		return serializer.Deserialize( new StringReader( text ) ) as LocalisationCollection;
	}
}

public class LocalisationEntry
{
	[XmlAttribute("id")]
	public string id;

	[XmlText]
	public string text;
}

public class LocalisationManager : MonoBehaviour
{
	#region singleton
	public static LocalisationManager instance = null;
	#endregion

	public LocalisationCollection localisationCollection;

	[SerializeField]
	public TMP_FontAsset defaultFontUS;

	[SerializeField]
	public TMP_FontAsset defaultFontJP;

	int textIndex = 0;
	public bool isDisplaying = false;

	private int langIndex;
	/// <summary>
	/// Index 0 is the fallback for unknown languages, so order matters.
	/// </summary>
	private string[] languages = { "en-US", "ja-JP" }; // Only using english and japanese

	void Awake()
	{
		// Only the first instance registers and loads texts; later instances stay inert.
		if(instance == null)
		{
			instance = this;
			string lang = AppManager.language; // Get the language from the app manager

			// Find the index for the language
			for(int i = 0; i < languages.Length; i++)
			{
				if(lang == languages[i])
				{
					langIndex = i;
					localisationCollection = LocalisationCollection.Load(Path.Combine(Application.streamingAssetsPath, "Localisation/" + languages[langIndex] + ".xml"));
					return;
				}
			}

			// We didn't find the loaded language, use the default
			langIndex = 0;
			AppManager.language = languages[langIndex];
			localisationCollection = LocalisationCollection.Load(Path.Combine(Application.streamingAssetsPath, "Localisation/" + languages[langIndex] + ".xml"));
		}
	}
	
	/// <summary>
	/// Linear scan: the first entry with a matching id wins, and an unknown id returns an empty
	/// string.
	/// </summary>
	public string GetText(string id)
	{
		string result = string.Empty;
		for(int i = 0; i < localisationCollection.localisationEntries.Length; i++)
		{
			if(localisationCollection.localisationEntries[i].id == id)
			{
				// XML keeps a written "\n" as two characters; turn it into a real line break.
				result = localisationCollection.localisationEntries[i].text.Replace(@"\n", "\n");
				break;
			}
		}

		return result;
	}

	public void NextLanguage()
	{
		// With two languages this toggles 0 to 1 to 0. Text already on screen only changes once
		// UpdateText runs again.
		langIndex = (langIndex + 1) % (languages.Length); // Increment by 1 and wrap around the number of languages
		AppManager.language = languages[langIndex]; // Set the language in the app manager
		localisationCollection = LocalisationCollection.Load(Path.Combine(Application.streamingAssetsPath, "Localisation/" + languages[langIndex] + ".xml")); // Load the localisation collection
	}

	public void PreviousLanguage()
	{
		// From index 0 this wraps to the last language.
		langIndex = (langIndex - 1) < 0 ? languages.Length - 1 : langIndex - 1; // Decrement by 1 and wrap around the number of languages
		AppManager.language = languages[langIndex]; // Set the language in the app manager
		localisationCollection = LocalisationCollection.Load(Path.Combine(Application.streamingAssetsPath, "Localisation/" + languages[langIndex] + ".xml")); // Load the localisation collection
	}
}
