using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the objectives list in the game menu; InGameGUI fills it after FindComponents.
/// </summary>
[Serializable]
public class ObjectiveItem : MonoBehaviour
{
	public string objectiveCode;
	[NonSerialized]
	public Text objectiveText;
	[NonSerialized]
	public Image objectiveIcon;

	public virtual void FindComponents()
	{
		objectiveText = GetComponentInChildren<Text>();
		objectiveIcon = GetComponentInChildren<Image>();
	}
}
