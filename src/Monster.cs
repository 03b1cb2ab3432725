/*
 * Runs a monster built from head, torso, legs, arms and an optional scarf: it rises into place,
 * then walks at constant speed to x = 0 with looping DOTween limb animations. SmashPart is the
 * entry point for hits. Losing the head hands the monster to MonsterMasher.MonsterMashed; losing
 * the torso or legs drops the part above into the gap; losing an arm simply detaches it. Lost
 * parts are set to null, and later methods skip null fields. StopHunt plays a celebration, while
 * Freeze and Explode halt the monster or break it apart.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class Monster : MMObject {

   public Sprite[] HeadSprites;
   /// <summary>
   /// Shared by all monsters so that each new one sorts above earlier ones.
   /// </summary>
   static int RenderMod = 0;

   public GameObject PartsCont;

   public GameObject Arm_L;
   public GameObject Arm_R;
   public GameObject Head;
   public GameObject Torso;
   public GameObject Legs;
   public GameObject Scarf;

   bool _flipped = false;

   void Awake () {
       type = Type.Monster;
       Head.GetComponent<SpriteRenderer>().sprite = RandomE.RandomElement(HeadSprites);
       // RenderMod drops by 5 before it is subtracted, so the first monster's renderers gain +5
       // and the second's +10. The 101st monster reaches -505, gets +505, and then resets the
       // counter to 0.
       RenderMod -= 5;
       SpriteRenderer[] childRends = gameObject.GetComponentsInChildren<SpriteRenderer>();
       foreach ( SpriteRenderer sR in childRends ){
           sR.sortingOrder -= RenderMod;
       }
       if ( RenderMod < -500 ){
           RenderMod = 0;
       }
       // Range over ints excludes its maximum, giving values 1 to 99, and 76 to 99 pass, so a
       // scarf appears about 24% of the time.
       Scarf.SetActive (UnityEngine.Random.Range(1, 100) > 75 );
   }

   float travelTime;
   public void Live ( float timeToTarget, bool flip ){
       _flipped = flip;
       travelTime = timeToTarget;

       Vector3 cachedPos = gameObject.transform.localPosition;
       float durat = 0.3f;
       int dist = -2;

       // The monster drops 2 units along its own up axis and tweens back to its cached local
       // position over 0.3 s; StartHunt begins only when that rise completes.
       gameObject.transform.Translate(0f, dist, 0f, Space.Self);
       gameObject.transform.DOLocalMove(cachedPos, durat).SetEase(Ease.Linear).OnComplete(StartHunt);
   }

   /// <summary>
   /// The root movement is killed without completing, so the monster stops where it stands instead
   /// of jumping to x = 0; the other tweens complete to their rest poses.
   /// </summary>
   public void Freeze ( ) {
       transform.DOKill();
       PartsCont.transform.DOKill(true);
       Head.transform.DOKill(true);
       KillArmTweens(true);

       foreach ( MonsterPart mPart in gameObject.GetComponentsInChildren<MonsterPart>() ){
           mPart.Freeze();
       }
   }

   void StartHunt () {
       transform.DOMoveX(0.0f, travelTime).SetEase(Ease.Linear);

       
       PartsCont.transform.DOPunchPosition(new Vector3(0, 0.2f, 0), travelTime / 20f, 0, 0).SetLoops(-1);
       Head.transform.DOPunchRotation(new Vector3(0,0,-5), travelTime / 20f, 0, 0).SetLoops(-1);
       // Rage is chosen by the average speed needed. For example, x = 10 with a travelTime of 3
       // gives 3.33 units/s, which spins the arms, while a travelTime of 5 gives 2, which flails
       // them.
       if ( Mathf.Abs(gameObject.transform.position.x)/travelTime > 2.5f ){
           MMSoundController.PlaySound(MMSoundController.Type.SM_rageSpawn, 2.0f, 1.0f);
           SpinArmsMode(); // RAGE!
       } else {
           Arm_L.transform.DOPunchRotation(new Vector3(0,0,-10), travelTime / 10f, 0, 0).SetLoops(-1);
           Arm_R.transform.DOPunchRotation(new Vector3(0,0,10), travelTime / 10f, 0, 0).SetLoops(-1);
       }
   }

   /// <summary>
   /// As in Freeze, the walk is halted in place. The pose that follows depends on which parts
   /// remain.
   /// </summary>
   public void StopHunt () {
       MMSoundController.PlaySound(MMSoundController.Type.SM_win, 0.75f, 1.0f);
        transform.DOKill();
       PartsCont.transform.DOKill(true);
       Head.transform.DOKill(true);
       KillArmTweens(true);

       float punchTime = Random.Range(0.4f, 0.75f);

       
       // With a torso, the head tilts 20° at once and then nods; without one, the whole container
       // bounces at travelTime / 40.
       if ( Torso != null ){
           Head.transform.DORotate(new Vector3(0,0,20f), 0f, RotateMode.LocalAxisAdd);
           Head.transform.DOPunchRotation(new Vector3(0,0,-20), punchTime, 0, 1).SetLoops(-1);
       } else {
           PartsCont.transform.DOPunchPosition(new Vector3(0, 0.2f, 0), travelTime / 40f, 0, 0).SetLoops(-1);
       }
       if ( Arm_R != null ){
           // _flipped, stored by Live, chooses a Y rotation of 180 or 0.
           Arm_R.transform.DORotate(new Vector3(0,_flipped ? 180:0,90), 0f, RotateMode.Fast);
           Arm_R.transform.DOPunchRotation(new Vector3(0,0,-40), punchTime, 0, 1).SetLoops(-1);
       }
       if ( Arm_L != null ){
           Arm_L.transform.DORotate(new Vector3(0,_flipped ? 180:0,-40), 0.25f, RotateMode.Fast);
       }
        
       // Removing the part colliders stops further trigger contacts on the celebrating monster.
       foreach ( MonsterPart childPart in PartsCont.GetComponentsInChildren<MonsterPart>() ){
            Destroy(childPart.myCollider);
       }
   }

    /// <summary>
    /// A head hit returns before SmashAnimation, leaving the rest to MonsterMasher along with the
    /// boss flag. Arms are matched by GameObject, and the torso and legs go to TransitionParts.
    /// </summary>
    public void SmashPart ( MonsterPart mPart, bool boss = false ){
        if (mPart.type == MonsterPart.Type.head){
            MMSoundController.PlaySound(MMSoundController.Type.SM_partLost, 0.5f, 1.25f);
            MonsterMasher.MonsterMashed(this, boss);
            return;
        } else if ( mPart.type != MonsterPart.Type.arm){
           TransitionParts(mPart);
        } else {
            MMSoundController.PlaySound(MMSoundController.Type.SM_partLost, 0.5f, 1.2f);
            if ( Arm_L != null && mPart.gameObject == Arm_L ){
               Arm_L.transform.DOKill(true);
               // Clearing the field makes KillArmTweens, SpinArmsMode, BlastArms and StopHunt skip
               // this arm.
               Arm_L = null;
            } else if ( Arm_R != null && mPart.gameObject == Arm_R ){
               Arm_R.transform.DOKill(true);
               Arm_R = null;
            }

        }
        mPart.SmashAnimation();
        
    }

   void TransitionParts ( MonsterPart mPart ) {
       float transitionDuration = 0.2f;
       switch (mPart.type) {
           // Losing the torso blasts both arms and moves the head into the torso's slot under the
           // same parent. It also destroys the scarf and nulls Torso, which later selects the
           // head-only branches.
           case MonsterPart.Type.torso: MMSoundController.PlaySound(MMSoundController.Type.SM_partLost, 0.5f, 1.1f); BlastArms(); Head.transform.parent = Torso.transform.parent; Head.transform.DOLocalMove(Torso.transform.localPosition, transitionDuration).SetEase(Ease.OutBounce); Destroy(Scarf); Torso = null;
           break;
           case MonsterPart.Type.legs: MMSoundController.PlaySound(MMSoundController.Type.SM_partLost, 0.5f, 1.0f); 
                // Whichever part sits above the legs, the torso or the head if the torso is gone,
                // bounces into the legs' position.
                if (Torso != null) {
                    Torso.transform.parent = Legs.transform.parent;
                    Torso.transform.DOLocalMove(Legs.transform.localPosition, transitionDuration).SetEase(Ease.OutBounce);
                }
                else {
                    Head.transform.parent = Legs.transform.parent;
                    Head.transform.DOLocalMove(Legs.transform.localPosition, transitionDuration).SetEase(Ease.OutBounce);
                }
                Legs = null;
            break;
       }
   }

    void KillArmTweens (bool complete) {
        if ( Arm_L != null ){
            Arm_L.transform.DOKill(complete);
        }
        if ( Arm_R != null ){
            Arm_R.transform.DOKill(complete);
        }
    }

   void SpinArmsMode () {
        KillArmTweens(true);
        // Each arm completes a full turn every travelTime / 10, about ten spins over the approach.
        // The left arm first jumps half a turn.
        float armAnimSpeed = travelTime / 10f;
        if ( Arm_L != null ){
            Arm_L.transform.DORotate(new Vector3(0f,0f,-180f), 0f, RotateMode.LocalAxisAdd);
            Arm_L.transform.DORotate(new Vector3(0f,0f,-360f), armAnimSpeed, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }
        if ( Arm_R != null ){
            Arm_R.transform.DORotate(new Vector3(0f,0f,-360f), armAnimSpeed, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }
   }

   void BlastArms () {
       if ( Arm_L != null ){
           Arm_L.GetComponent<MonsterPart>().SmashAnimation();
           Arm_L = null;
       }
       if ( Arm_R != null ){
           Arm_R.GetComponent<MonsterPart>().SmashAnimation();
           Arm_R = null;
       }
   }

   public void Explode () {
       // Once the root movement and bounce are killed, the scarf is removed and every remaining
       // part plays its smash animation before the root is destroyed.
       transform.DOKill();
       PartsCont.transform.DOKill();
       MMSoundController.PlaySound(MMSoundController.Type.SM_death, 1.0f, 1.0f);
       Destroy(Scarf);

       MonsterPart[] mParts = PartsCont.GetComponentsInChildren<MonsterPart>();
       foreach ( MonsterPart mp in mParts ){
           mp.SmashAnimation();
       }
       Destroy(gameObject);

   }

}
