/*
 * Applies per-language font, size, horizontal offset and line spacing to a TextMeshPro and, unless
 * it is world text, fills it with the localised string for its ID. Awake runs this once for
 * non-world text, and OnEnable reruns it when updateOnEnable is set, picking up a language change.
 */
using UnityEngine;
using TMPro;

public class SetTextMeshPro : MonoBehaviour
{
	[SerializeField] private string ID;
	[SerializeField] private TMP_FontAsset enFont;
	[SerializeField] private TMP_FontAsset jpFont;

	[SerializeField] private float enSize;
	[SerializeField] private float jpSize;

	[SerializeField] private float enOffsetX;
	[SerializeField] private float jpOffsetX;

	[SerializeField] private float enLineSpacing;
	[SerializeField] private float jpLineSpacing;

	[SerializeField] private bool updateOnEnable;
	[SerializeField] private bool worldText;

	[SerializeField] private bool doWrappingCheck;

	private float startX;
	

	// Use this for initialization
	void Awake()
	{
		// The original x is kept so an offset is always applied from the starting position and
		// doesn't build up across repeated updates.
		startX = transform.localPosition.x;
		if(worldText == false)
		{
			if(ID == string.Empty)
			{
				// With no ID set, the GameObject's name is the lookup key.
				ID = this.name;
			}

			UpdateText();
		}
	}
	
	void OnEnable()
	{
		if(updateOnEnable)
		{
			UpdateText();
		}
	}

	public void UpdateText()
	{
		TMP_FontAsset font = null;
		float size = 0;
		float offsetX = 0;
		float lineSpacing = 0;

		// For any other language code the font stays null and the numbers stay 0, so nothing below
		// changes the component.
		switch(AppManager.language)
		{
			case "en-US":
				font = LocalisationManager.instance.defaultFontUS;
				if(enFont)
				{
					font = enFont;
				}
				size = enSize;
				offsetX = enOffsetX;
				lineSpacing = enLineSpacing;
				break;

			case "ja-JP":
				font = LocalisationManager.instance.defaultFontJP;
				if(jpFont)
				{
					font = jpFont;
				}
				size = jpSize;
				offsetX = jpOffsetX;
				lineSpacing = jpLineSpacing;
				break;
		}

		TextMeshPro textMeshPro = GetComponent<TextMeshPro>();

		if (font)
		{
			textMeshPro.font = font;
		}
		// A zero or negative size, or a zero offset or spacing, keeps the component's own value; a
		// set size also switches auto-sizing off.
		if(size > 0)
		{
			textMeshPro.enableAutoSizing = false;
			textMeshPro.fontSize = size;
		}
		if(offsetX != 0)
		{
			Vector3 pos = textMeshPro.transform.localPosition;
			pos.x = startX + offsetX;
			textMeshPro.transform.localPosition = pos;
		}
		if(lineSpacing != 0)
		{
			textMeshPro.lineSpacing = lineSpacing;
		}

		if (worldText == false)
		{
			textMeshPro.text = AppManager.instance.GetLocalisationManager().GetText(ID);
		}

		if(doWrappingCheck) // Checking the wrapping on this as i'm not sure if it breaks everything
		{
			if(AppManager.language == "ja-JP" || AppManager.language == "zh-CN" || AppManager.language == "zh-TW" || AppManager.language == "ko-KR") // If we are one of the asian languages
			{
				textMeshPro.enableWordWrapping = false;
			}
			else
			{
				textMeshPro.enableWordWrapping = true;
			}
		}
	}
}
