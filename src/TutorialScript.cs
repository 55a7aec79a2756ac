/*
 * Runs three timed tutorial slides as a small state machine. While updateSlide is set, Update
 * calls the currentAction delegate every frame. Each Start*Slide method blocks pausing, resets
 * updateTimer and points currentAction at an await step. That step waits until Seconds() passes 1,
 * translates and reveals its slide, then hands off to a display step, which hides the slide after
 * 4 or 6, restores pausing and falls back to the empty Wait. Start must run before any
 * Start*Slide, because it creates updateTimer.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TutorialScript : MonoBehaviour
{
    public bool updateSlide;

    public Timer updateTimer;

    [NonSerialized]
    public Action currentAction;

    public GUITexture blackScreen;

    public Transform aimwalkSlide;

    public Transform pistolSlide;

    public Transform healthSlide;

    public TutorialScript()
    {
        // Starting on Wait means Update never calls a null delegate, even if updateSlide is set
        // before any slide begins.
        currentAction = Wait;
    }

    public virtual void Wait()
    {
    }

    public virtual void Start()
    {
        updateTimer = new Timer();
        blackScreen = GameObject.Find( "_global" ).transform.Find( "BlackScreen" ).GetComponent<GUITexture>();
    }

    public virtual void Update()
    {
        // The Start*Slide methods set updateSlide, but nothing here clears it. After a sequence
        // ends, Update keeps calling Wait, which does nothing.
        if ( updateSlide )
            currentAction();
    }

    public virtual void StartFirstSlide()
        {

            LevelControl.allowPause = false;
            updateSlide = true;

            updateTimer.Reset();
            currentAction = AwaitFirstSlide;
            // The cutscene starts in the same call that points currentAction at AwaitFirstSlide,
            // so the aim slide is revealed once the timer passes 1.
            Handheld.PlayFullScreenMovie( "StartCutscene.mp4", Color.black, FullScreenMovieControlMode.Hidden,
                FullScreenMovieScalingMode.AspectFit );
        }

    public virtual void AwaitFirstSlide()
    {
        if ( updateTimer.Seconds() <= 1 )
            return;

        RevealAimTutorial();
    }

    public virtual void RevealAimTutorial()
        {
        // Only the aim slide hides the main GUI, while both WalkSlideUpdate and PistolSlideUpdate
        // reactivate it.
        LevelControl.guiHolder.gameObject.SetActive( false );

            string txt;
            string translated;

      // Passing true includes inactive children, which matters because the slide is still inactive
      // here. When the translation is null, the original text is kept.
      foreach ( Text realText in aimwalkSlide.gameObject.GetComponentsInChildren<Text>( true ) )
                {
      txt = realText.text;
                    translated = LevelControl.gameGui.GetMenuTranslatedString( txt );

                    if ( translated != null )
                        realText.text = translated;
                }

            aimwalkSlide.gameObject.SetActive( true );

            updateTimer.Reset();
            currentAction = WalkSlideUpdate;
        }

    public virtual void WalkSlideUpdate()
        {
        if ( updateTimer.Seconds() <= 4 )
            return;

        LevelControl.allowPause = true;

        LevelControl.guiHolder.gameObject.SetActive( true );
                    aimwalkSlide.gameObject.SetActive( false );

        // Returning to Wait ends this sequence until another Start*Slide call.
        currentAction = Wait;
    }

    public virtual void StartPistolSlide()
        {

            LevelControl.allowPause = false;
            updateSlide = true;
            updateTimer.Reset();
            currentAction = AwaitSecondSlide;
        }

    public virtual void AwaitSecondSlide()
    {
        if ( updateTimer.Seconds() <= 1 )
            return;

        RevealPistolTutorial();
    }

    public virtual void RevealPistolTutorial()
        {

            string txt;
            string translated;

      foreach ( Text realText in pistolSlide.gameObject.GetComponentsInChildren<Text>( true ) )
                {
                    txt = realText.text;
                    translated = LevelControl.gameGui.GetMenuTranslatedString( txt );

                    if ( translated != null )
                        realText.text = translated;
                }

            pistolSlide.gameObject.SetActive( true );

            updateTimer.Reset();
            currentAction = PistolSlideUpdate;
        }

    public virtual void PistolSlideUpdate()
        {
        // The pistol slide stays up longer than the others, until Seconds() passes 6 instead of 4.
        if ( updateTimer.Seconds() <= 6 )
            return;

        LevelControl.allowPause = true;

        LevelControl.guiHolder.gameObject.SetActive( true );
                pistolSlide.gameObject.SetActive( false );

        currentAction = Wait;
    }

    public virtual void StartHealthSlide()
        {

            LevelControl.allowPause = false;
            updateSlide = true;
            updateTimer.Reset();
            currentAction = AwaitThirdSlide;
        }

    public virtual void AwaitThirdSlide()
    {
        if ( updateTimer.Seconds() <= 1 )
            return;

        RevealHealthTutorial();
    }

    public virtual void RevealHealthTutorial()
        {

            string txt;
            string translated;

      foreach ( Text realText in healthSlide.gameObject.GetComponentsInChildren<Text>( true ) )
                {
                    txt = realText.text;
                    translated = LevelControl.gameGui.GetMenuTranslatedString( txt );

                    if ( translated != null )
                        realText.text = translated;
                }

            healthSlide.gameObject.SetActive( true );

            updateTimer.Reset();
            currentAction = HealthSlideUpdate;
        }

    public virtual void HealthSlideUpdate()
        {
        if ( updateTimer.Seconds() <= 4 )
            return;

        // Unlike the other two display steps, this one does not reactivate guiHolder, and
        // RevealHealthTutorial did not hide it either.
        LevelControl.allowPause = true;

          healthSlide.gameObject.SetActive( false );

        currentAction = Wait;
    }

    public virtual void Main()
    {
    }
}
