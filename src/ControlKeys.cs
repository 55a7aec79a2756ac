/*
 * Groups the heal, menu and view-reset bindings as inspector-serializable mappings.
 */
using UnityEngine;

[System.Serializable]
public class ControlKeys
{	
	public ControlMapping healKey;
	public ControlMapping menuKey;
	public ControlMapping resetView;
}
