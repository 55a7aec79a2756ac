// A stand-in for Unity's UI and its events (not the engine): the controls hold their values; a value
// change made by a script or by the host fires onValueChanged, as in the engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		/// <summary>Calls the listeners; one that throws is logged, as the engine does, and ends the call.</summary>
		public void Invoke()
		{
			try { foreach (UnityAction c in calls.ToArray()) c(); }
			catch (Exception e) { Engine.Report(e); }
		}
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			try { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
			catch (Exception e) { Engine.Report(e); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Selectable : MonoBehaviour
	{
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool isOn { get { return on; } set { if (value == on) return; on = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		float current;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float value { get { return current; } set { if (value == current) return; current = value; onValueChanged.Invoke(value); } }
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		int current;
		public List<OptionData> options = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
		public int value { get { return current; } set { if (value == current) return; current = value; onValueChanged.Invoke(value); } }
	}
}
