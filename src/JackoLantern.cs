/*
 * Sets up a pumpkin target on Awake: when given more than one sprite option, it picks one at
 * random and renames the object after it, then prepares its SpriteExploder. Anything entering its
 * trigger is made solid and passed to MonsterMasher.TouchThePumpkin.
 */
using UnityEngine;

[System.Serializable]
public class JackoLantern : MMObject {

    public Sprite[] PieOptions;

    void Awake(){
		GrabBoxColiders(); // setup the colliders
	    type = Type.JackOLantern;
        // With zero or one option, the renderer keeps its current sprite.
        if (PieOptions != null && PieOptions.Length > 1){
            Sprite selected = RandomE.RandomElement(PieOptions);
            gameObject.GetComponent<SpriteRenderer>().sprite = selected;
            name = selected.name;
        }
        gameObject.GetComponent<SpriteExploder>().Init(); 
    }

    void OnTriggerEnter ( Collider obj ) {
        obj.isTrigger = false;
        MonsterMasher.TouchThePumpkin(obj.gameObject);
    }

	public void Explode () {
		GetComponentInChildren<SpriteExploder>().Explode(false);
	}
    
}
