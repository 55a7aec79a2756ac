/*
 * When StartAction is called, the owner's WeaponController loads the weapon the object pool
 * returns for index 2, this object hides itself, and the pistol tutorial slide starts. The owner
 * must carry a WeaponController.
 */
using System;
using UnityEngine;

[Serializable]
public class PistolTutorial : MonoBehaviour
{
    public TutorialScript tutorial;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void StartAction( Transform owner )
        {

                WeaponController controller = (WeaponController) owner.gameObject
                    .GetComponent( typeof(WeaponController) );

                controller.LoadWeapon( LevelControl.objPools.ReturnWeapon( 2 ) );
                gameObject.SetActive( false );
                tutorial.StartPistolSlide();
        }

    public virtual void Main()
    {
    }
}
