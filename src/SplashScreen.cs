using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading overlay on "LoadScreenCanvas": shows the splash of the level about to load and fades it
/// in over fadeTime, the delay InGameGUI waits before loading.
/// </summary>
[Serializable]
public class SplashScreen : MonoBehaviour
{
	public float fadeTime = 1f;
	public Image splashImage;
	/// <summary>
	/// Indexed by scene number.
	/// </summary>
	public Sprite[] levelSplashes;
	[NonSerialized]
	public Timer fadeTimer;

	public virtual void Awake()
	{
		fadeTimer = new Timer();
	}

	public virtual void Update()
	{
		if (splashImage.gameObject.activeSelf)
		{
			Color color = splashImage.color;
			color.a = Mathf.Lerp(0, 1, fadeTimer.Seconds() / fadeTime);
			splashImage.color = color;
		}
	}

	public virtual void ShowRestartSplash()
	{
		ShowNextLevelSplash(Application.loadedLevel);
	}

	public virtual void ShowNextLevelSplash(int level)
	{
		splashImage.sprite = levelSplashes[level];
		splashImage.gameObject.SetActive(true);
		fadeTimer.Reset();
	}
}
