using UnityEngine;

/// <summary>
/// Toggles tagged objects by distance, checking only steps objects per frame in round-robin order
/// to spread the cost.
/// </summary>
public class Optimizer:MonoBehaviour {
    public bool on;

    public float sqrDist;
    public int steps;

    public string gtag;

    int x;
    GameObject[] g;
    Transform[] trg;

    Vector3 vdist;

    Transform tr;

    void Start() {
        tr = transform;
        g = GameObject.FindGameObjectsWithTag( gtag );

        trg = new Transform[g.Length];

        for ( int i=0; i < g.Length; i++ ) {
            trg[i] = g[i].transform;
        }

        Debug.Log( "<color=red>LOD OBJS = " + g.Length + "</color>" );
    }

    void Update() {

        // The cursor x persists across frames; with steps larger than the object count some
        // objects are checked twice in one frame.
        if ( on && g.Length > 0 ) {

            for ( int i = 1; i <= steps; i++ ) {
                x++;
                if ( x >= g.Length ) x = 0;

                if ( g[x]!=null ) {

                    vdist = trg[x].position - tr.position;

                    // Objects exactly at sqrDist flip both ways, so an object at that distance is
                    // toggled on every check.
                    if ( g[x].activeSelf ) {
                        if ( vdist.sqrMagnitude >= sqrDist ) {
                            g[x].SetActive( false );
                        }
                    }
                    else {
                        if ( vdist.sqrMagnitude <= sqrDist ) {
                            g[x].SetActive( true );
                        }
                    }

                }
            }


        }
    }
}
