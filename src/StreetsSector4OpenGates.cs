/*
 * A gate console that needs two Activate calls before it gains power. Until then, the first
 * StartAction posts the first objective and enables two listed objects, and later unpowered uses
 * only play the animation. Each Activate posts the second objective until the count reaches zero.
 * At zero the on mesh is shown and the first two objectives are replaced by the third. Once
 * powered, StartAction opens the sector door and hides the objective light.
 */
using System;
using UnityEngine;

[Serializable]
public class StreetsSector4OpenGates : MonoBehaviour
{
	public Mesh offMesh;
	public Mesh onMesh;
	[NonSerialized]
	public MeshFilter rend;
	public string messageCode;
	public string messageCode2;
	public string messageCode3;
	[NonSerialized]
	public bool messageWasSent;
	[NonSerialized]
	public InGameGUI inGameGui;
	[NonSerialized]
	public WeaponController weaponController;
	public AnimationClip actionAnimation;
	[NonSerialized]
	public Transform objLigth;
	public SectorDoor sectorDoor;
	[NonSerialized]
	public int activateToEnable;
	public GameObject[] objectsToActivate;
	public bool isActive;
	
	public StreetsSector4OpenGates()
	{
		// Counts the Activate calls still needed. Starting at 2, the first call posts messageCode2
		// and the second turns power on.
		activateToEnable = 2;
	}
	
	public virtual void Start()
	{
		rend = GetComponent<MeshFilter>();
		inGameGui = GameObject.Find("_global").GetComponent<InGameGUI>();
		objLigth = transform.Find( "ObjectiveLight" );
	}
	
	public virtual void TurnPowerOn()
	{
		rend.sharedMesh = onMesh;
		isActive = true;
	}
	
	public virtual void TurnPowerOff()
	{
		rend.sharedMesh = offMesh;
		isActive = false;
	}
	
	public virtual void StartAction( Transform owner )
	{
		weaponController = (WeaponController) owner.GetComponent( "WeaponController" );
		weaponController.state.ExternalAction( actionAnimation, actionAnimation.length, 0.1f, gameObject, true );
		if ( isActive || messageWasSent )
		{
			if ( isActive )
			{
				sectorDoor.OpenSectorDoor();
				objLigth.gameObject.SetActive( false );
			}
			return;
		}
		inGameGui.AddNewObjective( messageCode );
		messageWasSent = true;
		// objectsToActivate must hold at least two entries.
		objectsToActivate[0].SetActive( true );
		objectsToActivate[1].SetActive( true );
	}
	
	public virtual void EndAction()
	{
		weaponController.state.EndExternalAction( true );
	}
	
	public virtual void Activate()
	{
		activateToEnable--;
		if ( activateToEnable == 0 )
		{
			TurnPowerOn();
			inGameGui.AddNewObjective( messageCode3 );
			inGameGui.RemoveObjectiveByCode( messageCode2 );
			inGameGui.RemoveObjectiveByCode( messageCode );
			return;
		}
		inGameGui.AddNewObjective( messageCode2 );
	}
}
