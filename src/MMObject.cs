/*
 * Base class for game objects that records their kind and caches the BoxColliders in their
 * hierarchy. The colEnabled and colIsTrigger setters apply the value to every cached collider, so
 * GrabBoxColiders must have filled _boxCols first. JackoLantern's Awake calls it itself.
 */
using UnityEngine;

public class MMObject : MonoBehaviour {

    public enum Type {None, JackOLantern, Monster};
    [HideInInspector] public Type type;
    
    protected BoxCollider[] _boxCols;
    protected bool colEnabled {
        get { return _colEnabled; }
        set {
            _colEnabled = value;
            foreach ( BoxCollider bC in _boxCols ){    bC.enabled = _colEnabled;  }
        }
    }
    bool _colEnabled = true;
    
    bool _colIsTrigger = false;
    protected bool colIsTrigger {
        get { return _colIsTrigger; }
        set {
            _colIsTrigger = value;
            foreach ( BoxCollider bC in _boxCols ){    bC.isTrigger = _colIsTrigger;  }
        }
    }

    void Awake () {
		type = Type.None;
		GrabBoxColiders(); 
	}

    //Refresh refs
    protected void GrabBoxColiders () {
        _boxCols = gameObject.GetComponentsInChildren<BoxCollider>();
        // GetComponentsInChildren returns an empty array when nothing is found; the error is
        // logged, _boxCols stays empty, and the setters then change nothing.
        if ( _boxCols == null || _boxCols.Length < 1 ){
            Debug.LogError("MMObject Error : NO COLLIDERS PRESENT");
            return;
        }
    }

    
    
}
