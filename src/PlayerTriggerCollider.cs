/*
 * Records the last Animal, food or waterfood collider that the player's trigger entered, in colobj
 * and coltag, where PlayerController reads it. A new contact only replaces the old one while
 * freezet is zero. Leaving a trigger clears nothing, so the contact persists until it is replaced.
 */
using UnityEngine;

public class PlayerTriggerCollider:MonoBehaviour {
    public string coltag;
    public GameObject colobj;

    public float freezet;
    public float d;

    void Update() {


        // A freezet already at 0 goes negative and is clamped straight back. The distance check
        // below therefore only runs on frames that begin with freezet positive.
        freezet -= Time.deltaTime;
        if ( freezet < 0 ) {
            freezet = 0;
        }
        else if ( freezet >= 0 && coltag =="food" && colobj != null ) {
            d = Vector3.Distance( colobj.transform.position, transform.position );
            // While freezet is counting down, a remembered food object more than 11 units away is
            // forgotten and coltag becomes the string "null".
            if( d > 11 ) {
                freezet = 0;
                colobj = null;
                coltag = "null";
            }

        }


    }

    void OnTriggerEnter( Collider col ) {
        if ( col.CompareTag( "Animal" ) || col.CompareTag( "food" ) || col.CompareTag( "waterfood" ) ) {
            // Contacts are ignored unless freezet has fully expired. An Animal, food or waterfood
            // contact then overwrites any earlier one.
            if ( freezet == 0 ) {
                if ( col.gameObject != null ) {
                    if ( col.gameObject.tag == "Animal" ) {
                        colobj = col.gameObject;
                        coltag = col.gameObject.tag;
                    }
                    else if ( col.gameObject.tag == "food" ) {
                        colobj = col.gameObject;
                        coltag = col.gameObject.tag;
                    }
                    else if ( col.gameObject.tag == "waterfood" ) {
                        colobj = col.gameObject;
                        coltag = col.gameObject.tag;
                    }


                }
                else {
                    coltag = "null";
                }

            }



        }

    }

    void OnTriggerExit( Collider col ) {

    }
}
