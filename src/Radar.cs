/*
 * Shows nearby animals as dots on a radar that rotates with the player. Each frame it turns the
 * radar by the player's yaw and makes every dot transparent. It then places dot i at animal i's
 * x/z offset from the player and colours it red when the animal is in range. The animal list is
 * PlayerController.animals, taken once when the player awakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Radar:MonoBehaviour {

    public GameObject[] gr;

    const float MAXR = 150f;

    Transform pltr;
    PlayerController plc;
    Color calpha;
    


    float x;
    float y;
    float angle;

    void Awake() {

        calpha = new Color( 1f, 1f, 1f, 0f );
        pltr = GameObject.Find( "Player" ).transform;
        plc = GameObject.Find( "GameManager" ).GetComponent<PlayerController>();
    }


    void Update() {

        angle = pltr.transform.rotation.eulerAngles.y;
        
       
            transform.rotation = Quaternion.Euler( 0, 0, angle );
        int i;
        for ( i = 0; i < gr.Length; i++ ) {
            gr[i].GetComponent<Image>().color = calpha;
        }


        for ( i = 0; i < plc.animals.Length; i++ ) {
            // Animal i always uses dot i, so animals past gr.Length get no dot and destroyed
            // animals leave their dot hidden.
            if ( plc.animals[i] != null && i < gr.Length ) {

                Vector3 v = plc.animals[i].transform.position - pltr.position;


                // 4950 is a squared distance, so dots appear for animals closer than about 70.4
                // units.
                if ( v.sqrMagnitude < 4950 ) {

                    if ( plc.animals[i].GetComponent<BotController>() != null ) {
                        if ( plc.animals[i].GetComponent<BotController>().botType == 1 ) {
                            gr[i].GetComponent<Image>().color = Color.red;
                        }
                        else {
                            gr[i].GetComponent<Image>().color = Color.red;
                        }
                    }
                    else {
                        gr[i].GetComponent<Image>().color = Color.red;
                    }

                }
                else {
                    gr[i].GetComponent<Image>().color = calpha;
                }



                angle = pltr.rotation.eulerAngles.y;


                // World x/z becomes the dot's local x/y unscaled. The radar's z rotation by the
                // player's yaw is applied on top of this through the parent transform.
                gr[i].transform.localPosition = new Vector3( v.x, v.z, 0 );

            }
        }
    }
}
