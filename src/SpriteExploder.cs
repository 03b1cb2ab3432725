/*
 * Breaks a sprite into pieces driven by physics. Init computes the cut pieces once per target name
 * and keeps them in a static cache that every exploder shares. Explode hides the original sprite,
 * rebuilds it from those pieces under a container object and, by default, fades them out and then
 * destroys its own object. Explode relies on Init having run for that target name.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


	[System.Serializable]
public class SpriteExploder : MonoBehaviour {

	public GameObject ExplodeTarget;

	static Dictionary<string, SpriteExlodeData> ExlodeData = new Dictionary<string, SpriteExlodeData>();

	static GameObject ParticleHolder = null;
	static Dictionary <string, GameObject> ExplodeParticles = new Dictionary<string, GameObject> ();
	static List<string> AvilableExplodeParticleKeys = new List<string>();

	public int SpriteCuts = 8;
	public bool AutoInit = true;

	GameObject myParts;

	void Awake () {
		if (AutoInit)
			Init ();
	}

	public void Init(){

		if (ExplodeTarget == null) {
			Debug.LogError ("SpriteExploder Error -- ExplodeTarget not set.");
			return;
		}
		if (ExplodeTarget.GetComponent<SpriteRenderer> () == null) {
			Debug.LogError ("SpriteExploder Error -- ExplodeTarget has no SpriteRenderer object.");
			return;
		} 

		// The cache is keyed by object name, so targets that share a name reuse the first one's
		// sprite and cut count.
		if (!ExlodeData.ContainsKey (ExplodeTarget.name))
		    ExlodeData [ExplodeTarget.name] = SpriteExlodeData.NewData (ExplodeTarget.GetComponent<SpriteRenderer> ().sprite, SpriteCuts);

	}


	public void Explode(bool destoryOnComplete = true){

		Vector3 pos = ExplodeTarget.transform.position;


		myParts = new GameObject ("SubCont");
		myParts.transform.position = pos;
		myParts.transform.parent = ExplodeTarget.transform;

		ExplodeTarget.GetComponent<SpriteRenderer>().enabled = false;


		bool firstone = true;


		// The dictionary indexer throws if Init never stored data for this name.
		SpriteExlodeData exData = ExlodeData [ExplodeTarget.name];

		for (int i = 0; i < exData.Parts.Count; i ++) {

			GameObject obj = new GameObject ();
			obj.transform.position = new Vector3 (pos.x, pos.y, pos.z);
			obj.transform.parent = myParts.transform;

			obj.AddComponent<SpriteRenderer> ().sprite = exData.Parts [i];
			obj.GetComponent<SpriteRenderer> ().sortingLayerID = ExplodeTarget.GetComponent<SpriteRenderer> ().sortingLayerID;
			obj.GetComponent<SpriteRenderer> ().sortingOrder = ExplodeTarget.GetComponent<SpriteRenderer> ().sortingOrder;

			obj.AddComponent<BoxCollider> ();

			// Freezing Z keeps the pieces in the sprite's plane while gravity and collisions move
			// them.
			obj.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionZ;

			//anim
			if (destoryOnComplete) {
				var t = obj.GetComponent<SpriteRenderer> ().DOFade (0f, 1f)
					.SetDelay (1.5f);

				// All pieces fade on the same timing, so only the first tween triggers Cleanup,
				// which removes the container and this object once, after about 2.5 seconds.
				if (firstone) {
					t.OnComplete (Cleanup);
					firstone = false;
				}
			}

		}


		myParts.transform.localRotation = ExplodeTarget.transform.localRotation;
		myParts.transform.localScale = ExplodeTarget.transform.localScale;

		myParts.transform.localPosition = new Vector3(myParts.transform.localPosition.x - exData.pivotOffset.x * exData.WorldWidth * exData.spriteCuts, myParts.transform.localPosition.y - exData.pivotOffset.y * exData.WorldHeight * exData.spriteCuts, myParts.transform.localPosition.z);
	}

	void Cleanup(){
		Destroy (myParts);
		Destroy (gameObject);
	}
}
