using System;
using UnityEngine;

/// <summary>
/// On the boss: when the boss dies (the "Kill" it is sent), the level's post-boss object starts
/// its sequence.
/// </summary>
[Serializable]
public class BossSettings : MonoBehaviour
{
	public GameObject postbossObj;

	public virtual void Kill ()
	{
		postbossObj.SendMessage("StartPostBossSequence");
	}
}
