/*
 * Drives a boss with five hit points that slides at constant speed to x = 0 while its parts
 * container spins and bounces through DOTween loops. Every SmashPart call removes one hit point;
 * the fifth hit hands the boss to MonsterMasher.BossMashed, and earlier hits flash the sprite red.
 * Each bounce cycle shakes the screen and plays a sound through OnStep. Explode and StopHunt both
 * kill the tweens first, so the endless loops stop before the ending animation.
 */
using UnityEngine;
using DG.Tweening;

public class BossMonster : MonoBehaviour {

    int hp = 5;
    
    public GameObject PartsCont;

    float travelTime;
    SpriteRenderer sRender;
    
    void Awake () {
        sRender = PartsCont.GetComponentInChildren<SpriteRenderer>();
    }

    void Update () {
        
    }

    /// <summary>
    /// Any collider with a MonsterPart that touches the boss is smashed, with true passed to Smash.
    /// </summary>
    void OnTriggerEnter (Collider obj) {
        if ( obj.gameObject.GetComponent<MonsterPart>() != null ){
            obj.gameObject.GetComponent<MonsterPart>().Smash(true);
        }
    }

    public void SmashPart ( MonsterPart mPart ) {
        // With hp at 5, hits one to four flash red. The fifth hit takes hp to 0, reports the boss
        // and returns without flashing.
        hp --;

        if ( hp < 1 ){
            MonsterMasher.BossMashed(this);
            return;
        }
        PulsePartRed(sRender);
    }

    public void Live ( float timeToTarget ){
        travelTime = timeToTarget;
        StartHunt();
    }

    void StartHunt () {
        transform.DOMoveX(0.0f, travelTime).SetEase(Ease.Linear);

        PartsCont.transform.DORotate(new Vector3(0f, 0f, -360f), 3.0f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        // The punch lasts travelTime / 20, so about twenty bounces happen during the approach. For
        // example, a travelTime of 10 gives 0.5 s per bounce, and each one calls OnStep.
        PartsCont.transform.DOPunchPosition(new Vector3(0, 0.2f, 0), travelTime / 20f, 0, 0).SetLoops(-1).OnStepComplete(OnStep);
    }


    void PulsePartRed ( SpriteRenderer sr ){
        // Killing the running tween and resetting to white makes a rapid second hit restart the
        // flash from white.
        sr.DOKill();
        sr.color = Color.white;
        sr.DOColor(Color.red, 0.15f)
            .OnComplete(
                ()=>{ sr.DOColor(Color.white, 0.15f); }
            );
    }

    void OnStep(){
        MonsterMasher.ScreenShake();
        MMSoundController.PlaySound(MMSoundController.Type.ball_Bounce, 1.0f, 1.3f);
    }


    public void Explode () {
        KillTweens();
        // This needs a MonsterPart on the boss's own GameObject; removing its collider stops
        // further trigger contacts.
        Destroy(gameObject.GetComponent<MonsterPart>().myCollider);
        MMSoundController.PlaySound(MMSoundController.Type.ball_Pop, 1.0f, 1.0f);
        gameObject.GetComponent<MonsterPart>().SmashAnimation();
    }

    public void StopHunt () {
        KillTweens();
        
        PartsCont.transform.DOScale(0.5f, 3.0f);
        // The boss sinks 5 units over 3.5 s and is destroyed when the move completes, after the 3
        // s shrink has finished.
        gameObject.transform.DOLocalMoveY(-5.0f, 3.5f)
            .OnComplete(
                ()=>{ Destroy(gameObject); }
            );
    }

    void KillTweens () {
        transform.DOKill();
        PartsCont.transform.DOKill(true);
    }


}
