// The main menu's settings and scene 1's grass, run through the host's scene builder and frames.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the main menu and scene 1 through the host's Engine, which advances frames and feeds
/// input, and through Scenes.Load, which builds a scene by index. Each test starts from reset
/// prefs. The menu tests read controls by GameObject name after each reload, because a language
/// change destroys and rebuilds the whole menu. The grass test checks the mesh the Grass component
/// builds against the active terrain.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Looks the control up by its exact GameObject name. GameObject.Find skips inactive objects,
	/// so a control that is missing or hidden throws a NullReferenceException here rather than
	/// failing an assert.
	/// </summary>
	static T Control<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// Prefs are reset before the load so the menu sees a first run. The frame afterwards lets the
	/// scene write its defaults: test two reads them straight after this call.
	/// </summary>
	static void Fresh()
	{
		Engine.ResetPrefs();
		Scenes.Load(0);
		Engine.Frame();
	}

	[Fact]
	public void SettingsChangedInTheMenuAreSavedAndShownAgainAfterALanguageReload()
	{
		Fresh();
		Engine.Frames(60); // LangSet ignores changes in its first second
		Control<Slider>("LookSensSlider").value = 3.5f;
		Control<Slider>("ResolutionSlider").value = 0.5f;
		Control<Slider>("GlobalVolumeSlider").value = 0.8f;
		Control<Slider>("MusicVolumeSlider").value = 0.2f;
		Assert.Equal(0.8f, AudioListener.volume); // the music slider leaves the global volume
		Control<Toggle>("QualityToggle").isOn = false;
		Control<Toggle>("LimFPSToggle").isOn = true;
		Control<Toggle>("ShowFPSToggle").isOn = true;
		Dropdown lang = Control<Dropdown>("LanguageDropdown");
		lang.value = 1;
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));
		Engine.Frame(); // the level reloads at the end of this frame
		// Unity overloads == so that a destroyed object compares equal to null. This proves the
		// old menu was torn down by the reload.
		Assert.True(lang == null);
		Engine.Frame();

		Assert.Equal(3.5f, Control<Slider>("LookSensSlider").value);
		Assert.Equal(0.5f, Control<Slider>("ResolutionSlider").value);
		Assert.Equal(0.8f, Control<Slider>("GlobalVolumeSlider").value);
		Assert.Equal(0.2f, Control<Slider>("MusicVolumeSlider").value);
		Assert.False(Control<Toggle>("QualityToggle").isOn);
		// Turning QualityToggle off gives quality level 0. The first-run default stored in Quality
		// is 1.
		Assert.Equal(0, QualitySettings.level);
		Assert.True(Control<Toggle>("LimFPSToggle").isOn);
		// With the limit on, the stored value is 40. The first-run default is 60, as the next test
		// shows.
		Assert.Equal(40, PlayerPrefs.GetInt("LimFPS"));
		Assert.True(Control<Toggle>("ShowFPSToggle").isOn);
		// Single also requires that exactly one GUI label was drawn, namely the fps counter.
		Assert.Matches(@"ms \(\d+ fps\)", GUI.labels.Single());
		Assert.Equal(1, Control<Dropdown>("LanguageDropdown").value);
		Assert.Equal("ver: 1.0", Control<Text>("VersionText").text);
		Assert.Null(GameObject.Find("TouchControlsText")); // Android only
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void FirstRunDefaultsAndTheLanguageGuardAndCursorKey()
	{
		Fresh();
		Assert.Equal(1, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(60, PlayerPrefs.GetInt("LimFPS"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(2f, Control<Slider>("LookSensSlider").value);

		Dropdown lang = Control<Dropdown>("LanguageDropdown");
		lang.value = 1; // within the first second: ignored, no reload
		Engine.Frame();
		// The reference is still alive, and no Language key was written, so the guarded dropdown
		// did nothing.
		Assert.True(lang != null);
		Assert.False(PlayerPrefs.HasKey("Language"));
		Control<Dropdown>("FirstLanguageDropdown").value = 1; // the first-run picker has no guard
		Engine.Frame();
		Assert.True(lang == null);
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));

		Engine.Frame();
		Assert.False(Cursor.visible);
		Engine.Hold("c");
		Engine.Frames(4); // Cur reads the key as it goes down, once
		Assert.True(Cursor.visible);
		Engine.Release("c");
		Engine.Frame();
		// A single press after the release flips the cursor back. This shows each new key-down
		// toggles it once.
		Engine.Press("c");
		Engine.Frames(2);
		Assert.False(Cursor.visible);
	}

	[Fact]
	public void TheLevelsGrassPlantsFourVerticesAndSixIndicesABladeOnTheTerrain()
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		Engine.Frames(2);
		Grass grass = GameObject.Find("Grass").GetComponent<Grass>();
		Mesh mesh = grass.GetComponent<MeshFilter>().mesh;
		Terrain ground = Terrain.activeTerrain;
		Vector3 size = ground.terrainData.size;
		// Each blade owns four vertices and two triangles, which use six indices.
		Assert.Equal(grass.BladesCount * 4, mesh.vertices.Length);
		Assert.Equal(grass.BladesCount * 6, mesh.triangles.Length);
		Assert.All(mesh.triangles, i => Assert.InRange(i, 0, mesh.vertices.Length - 1));
		for (int b = 0; b < mesh.vertices.Length; b += 4)
		{
			Vector3 v = mesh.vertices[b];
			// All four vertices of a blade equal its first one, so the check is on one point per
			// blade.
			Assert.True(mesh.vertices.Skip(b).Take(4).All(w => w.Equals(v)));
			Assert.True(v.x >= 0 && v.x <= size.x && v.z >= 0 && v.z <= size.z);
			// The vertex is local to the Grass object. Adding the transform's position gives the
			// world point that SampleHeight expects, and the comparison uses four decimals.
			Assert.Equal(ground.SampleHeight(grass.transform.position + v), v.y, 4);
		}
		// The component's material field must be the very instance the renderer uses.
		Assert.Same(grass.material, grass.GetComponent<Renderer>().material);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}
}
