/*
 * Rescales GUITexture and GUIText layouts authored at the 1280×800 editorResolutoin to the current
 * screen size. Each method reads the component from the given transform, and the resize flag
 * decides whether the scaled rect is written back or only returned.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Resize {
	public Resize () {
	}
	[NonSerialized]
	public static Vector2 editorResolutoin = new Vector2 (1280, 800);
	public static Rect WidthRelative (Transform item, bool resize) {
		GUITexture guiTexture;
		float posX;
		float posY;
		float width;
		float height;
		Rect rect;
		guiTexture = ((Component)item).GetComponent<GUITexture> ();
		// Screen.width / (1280 / v) equals v × Screen.width / 1280, so on a 1920-wide screen an x
		// of 100 becomes 150. A zero value makes an infinite divisor and so stays 0. Every value
		// here uses the width ratio, which keeps the aspect.
		posX = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.x);
		posY = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.y);
		width = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.width);
		height = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.height);
		rect = new Rect (posX, posY, width, height);
		// Writing back makes calls compound: a second call scales the already scaled inset again.
		if (resize) {
			guiTexture.pixelInset = rect;
		}
		return rect;
	}
	public static Rect ScreenRelative (Transform item, bool resize) {
		GUITexture guiTexture;
		float posX;
		float posY;
		float width;
		float height;
		Rect rect;
		guiTexture = ((Component)item).GetComponent<GUITexture> ();
		// Horizontal values scale by the width ratio and vertical ones by the height ratio, so the
		// aspect can change.
		posX = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.x);
		posY = Screen.height / (Resize.editorResolutoin.y / guiTexture.pixelInset.y);
		width = Screen.width / (Resize.editorResolutoin.x / guiTexture.pixelInset.width);
		height = Screen.height / (Resize.editorResolutoin.y / guiTexture.pixelInset.height);
		rect = new Rect (posX, posY, width, height);
		if (resize) {
			guiTexture.pixelInset = rect;
		}
		return rect;
	}
	public static void CenteredPosition (Transform item, Vector2 position) {
		GUITexture guiTexture;
		float x;
		float y;
		guiTexture = ((Component)item).GetComponent<GUITexture> ();
		// Offsets by half the size so the centre lands on position: a width of 200 at x 640 gives
		// x 540.
		x = position.x - guiTexture.pixelInset.width / 2;
		y = position.y - guiTexture.pixelInset.height / 2;
		guiTexture.pixelInset = new Rect (x, y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
	}
	public static void Text (Transform item) {
		GUIText guiText;
		float x;
		float y;
		Vector2 offset;
		float size;
		guiText = ((Component)item).GetComponent<GUIText> ();
		x = Screen.width / (Resize.editorResolutoin.x / guiText.pixelOffset.x);
		y = Screen.height / (Resize.editorResolutoin.y / guiText.pixelOffset.y);
		offset = new Vector2 (x, y);
		size = Screen.width / (Resize.editorResolutoin.x / guiText.fontSize);
		guiText.pixelOffset = offset;
		// The cast truncates: a font size of 14 on a 1366-wide screen scales to about 14.94 and
		// becomes 14.
		guiText.fontSize = (int)size;
	}
}
