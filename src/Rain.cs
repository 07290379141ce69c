/*
 * Each drop moves 0.4 units down its local y per frame, not per second, and destroys itself after
 * one second.
 */
using UnityEngine;

public class Rain:MonoBehaviour {

    public float sp;
    public float t;

    void Awake() {
        sp = -0.4f;
    }

    void Update() {

        t += Time.deltaTime;

        if ( t > 1f )
            Destroy( gameObject );


        transform.Translate( 0, sp, 0 );
    }
}
