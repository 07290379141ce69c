/*
 * Creates one instance of each prefab in prefs when this object awakes.
 */
using UnityEngine;

public class Init:MonoBehaviour {
    
    public GameObject[] prefs;

    void Awake () {

        foreach ( GameObject p in prefs ) {
            Instantiate( p );
        }

    }

}
