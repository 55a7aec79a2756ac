// Host builder for scene 0, the main menu: the settings controls with the scripts that load and save
// them, each control's change wired to its script's handler as the menu scene wires it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Menu()
	{
		// Every control below is parented under this object, so the host prints each one's path as
		// "MainMenu/Name".
		Transform canvas = Obj<RectTransform>("MainMenu").transform;
		Text version = Obj<Text>("VersionText", canvas);
		version.text = "ver: " + Application.version;
		version.gameObject.AddComponent<VerLoader>();

		// Option indices follow Languages(): 0 is English and 1 is Russian. The host's set command
		// picks an option by that index, and the listener wired next then runs with it.
		Dropdown first = Obj<Dropdown>("FirstLanguageDropdown", canvas);
		first.options = Languages();
		// The script goes on the dropdown's own object, and that instance's method becomes the
		// listener, so each value change reaches it.
		first.onValueChanged.AddListener(first.gameObject.AddComponent<LangSetFirst>().SetNewLang);
		Dropdown lang = Obj<Dropdown>("LanguageDropdown", canvas);
		lang.options = Languages();
		lang.onValueChanged.AddListener(lang.gameObject.AddComponent<LangSet>().SetNewLang);

		Toggle quality = Obj<Toggle>("QualityToggle", canvas);
		quality.onValueChanged.AddListener(quality.gameObject.AddComponent<QualitySet>().SetQuality);
		Toggle limit = Obj<Toggle>("LimFPSToggle", canvas);
		limit.onValueChanged.AddListener(limit.gameObject.AddComponent<LimFPSSet>().SetLimit);
		Toggle showFps = Obj<Toggle>("ShowFPSToggle", canvas);
		showFps.onValueChanged.AddListener(showFps.gameObject.AddComponent<ShowFpsSet>().SetLimit);

		Slider look = Obj<Slider>("LookSensSlider", canvas);
		look.onValueChanged.AddListener(look.gameObject.AddComponent<LookSensSet>().SetNewValue);
		Slider res = Obj<Slider>("ResolutionSlider", canvas);
		res.onValueChanged.AddListener(res.gameObject.AddComponent<ResolutionSet>().SetNewRes);
		Slider global = Obj<Slider>("GlobalVolumeSlider", canvas);
		global.onValueChanged.AddListener(global.gameObject.AddComponent<GlobalVolumePan>().SetNewVolume);
		Slider music = Obj<Slider>("MusicVolumeSlider", canvas);
		music.onValueChanged.AddListener(music.gameObject.AddComponent<MusicVolumePan>().SetNewVolume);

		Text touch = Obj<Text>("TouchControlsText", canvas);
		touch.text = "Touch controls";
		touch.gameObject.AddComponent<AndroidOnly>();
		// These two objects stay at the root, outside MainMenu, so their paths carry no prefix.
		Obj<FPSDisplay>("FPSDisplay");
		Obj<Cur>("Cursor");
	}

	/// <summary>
	/// A new list is built on each call, so the two dropdowns never share one options list.
	/// </summary>
	static List<Dropdown.OptionData> Languages()
	{
		return new List<Dropdown.OptionData> { new Dropdown.OptionData("English"), new Dropdown.OptionData("Russian") };
	}
}
