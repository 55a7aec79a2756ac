/*
 * Shows a translucent frame-time and FPS label at the top left if the ShowFPS preference was 1 at
 * Awake; Update smooths the frame time and OnGUI prints it.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	public Font usedFont;
	bool show = false;

	void Awake()
	{
		if(PlayerPrefs.HasKey ("ShowFPS"))
		{
			int val = PlayerPrefs.GetInt ("ShowFPS");
			if(val == 1)
			{
				show = true;
			}
		}
	}

	void Update()
	{
		if(show == true)
		{
			// Moves 10% toward the latest frame time each frame, so a 0.020 average and a 0.030
			// frame give 0.021.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
	}
	
	void OnGUI()
	{
		if(show == true)
		{
			int w = Screen.width, h = Screen.height;
			
			GUIStyle style = new GUIStyle();
			
			Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;
            style.font = usedFont;
			style.fontSize = h * 2 / 80;
			style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 0.5f);
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
			GUI.Label(rect, text, style);
		}
	}
}
