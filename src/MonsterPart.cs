/*
 * Handles one hittable piece of a monster or boss: a tap routes the piece to its owning object,
 * and that owner later calls SmashAnimation to remove it. Arms spin away under physics while other
 * parts vanish in a poof, and each part destroys its own object when its tween ends.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MonsterPart : MonoBehaviour {
	public enum Type{arm, head, torso, legs, boss};
	public Type type;
	public Collider myCollider;
	public GameObject Ice;
	public Monster monsterObj;
	public BossMonster bossObj;
	public GameObject PoofEmmiter;
	SpriteRenderer _spriteRenderer;

	static float animTime = 1f;
	static float delayTime = .5f;

	bool exploded = false;

	void Awake () {
		if (Ice != null)
			Ice.SetActive(false);
		
		if (type == Type.boss)
			_spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer> ();
		else 
			_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Smash(bool boss = false){
		if (type == Type.boss)
			bossObj.SmashPart (this);
		else {
			// Turning the trigger off before handing the part to its monster makes its collider
			// solid from then on.
			myCollider.isTrigger = false;
			monsterObj.SmashPart (this, boss);
		}
	}

	public void Freeze(){
		if (Ice != null) 
			Ice.SetActive (true);
	}

	public void SmashAnimation(){

		// This guard keeps a second call from restarting the tweens or spawning another poof.
		if (exploded)
			return;

		exploded = true;

		transform.DOKill (false);
		Destroy (Ice);
		Destroy (myCollider);
		gameObject.transform.parent = null;

		if (type == Type.arm)
			ExplodeAnimation ();
		else
			PoofAnimation ();
	}

	void ExplodeAnimation(){
		
		// Example: randomRot 0.5 gives a 270-degree spin, made negative when the 0 to 9 roll is
		// above 5, and an upward velocity of 6.5; the fade starts after 0.5 s and ends together
		// with the 1.5 s spin.
		float randomRot = Random.Range (25f, 150f) / 100f;
		float rotY = (90f + 360f * randomRot) * (Random.Range (0, 10) > 5 ? -1 : 1);


		gameObject.transform.DORotate (new Vector3 (0f,0f,rotY), animTime + delayTime, RotateMode.LocalAxisAdd)
							.OnComplete (FadeComplete);

		_spriteRenderer.DOFade (0f, animTime)
						.SetDelay(delayTime);

		float MaxForce = 5f + 3f * randomRot;
		gameObject.AddComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-3, 3), MaxForce, 0f), ForceMode.VelocityChange);
	}

	void PoofAnimation(){
		var poof = Instantiate (PoofEmmiter);
		poof.transform.parent = gameObject.transform;
		poof.transform.localPosition = Vector3.zero;

		_spriteRenderer.enabled = false;

		gameObject.transform.DOLocalMoveY (0f, 1f)
							.OnComplete (FadeComplete);
	}

	void FadeComplete(){
		Destroy (gameObject);
	}
}
