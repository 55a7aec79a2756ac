using System;
using UnityEngine;

/// <summary>
/// Marks the weapon an arena bot carries.
/// </summary>
[Serializable]
public class UbotWeapon : MonoBehaviour
{
}
