/*
 * Switches tagged objects on and off by their squared distance to this transform, spreading the
 * work over frames. Start collects every object tagged gtag and caches their transforms. Update
 * then checks steps objects per frame, round-robin through cursor. Active objects at or beyond
 * sqrDist are disabled, and inactive ones within it are enabled.
 */
using UnityEngine;

public class Optimizer:MonoBehaviour {
    public bool on;

    public float sqrDist;
    public int steps;

    public string gtag;

    int cursor;
    GameObject[] objs;
    Transform[] trObjs;

    Vector3 vdist;

    Transform tr;

    void Start() {
        tr = transform;
        objs = GameObject.FindGameObjectsWithTag( gtag );

        trObjs = new Transform[objs.Length];

        for ( int i=0; i < objs.Length; i++ ) {
            trObjs[i] = objs[i].transform;
        }

        Debug.Log( "<color=red>LOD OBJS = " + objs.Length + "</color>" );
    }

    void Update() {

        // The cursor persists across frames; with steps larger than the object count some
        // objects are checked twice in one frame.
        if ( on && objs.Length > 0 ) {

            for ( int i = 1; i <= steps; i++ ) {
                cursor++;
                if ( cursor >= objs.Length ) cursor = 0;

                // Destroyed objects compare equal to null in Unity and are passed over without any
                // check.
                if ( objs[cursor]!=null ) {

                    vdist = trObjs[cursor].position - tr.position;

                    if ( objs[cursor].activeSelf ) {
                        // sqrDist is a squared distance. For a 50-unit radius set it to 2500, and
                        // objects exactly at the boundary are disabled.
                        if ( vdist.sqrMagnitude >= sqrDist ) {
                            objs[cursor].SetActive( false );
                        }
                    }
                    else {
                        if ( vdist.sqrMagnitude <= sqrDist ) {
                            objs[cursor].SetActive( true );
                        }
                    }

                }
            }


        }
    }
}
