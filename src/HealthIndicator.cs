/*
 * Shows a bot's health as two complementary bars every frame. ind is scaled on x to the health
 * fraction and indb to the remainder, and the whole indicator turns to face the camera.
 */
using UnityEngine;

public class HealthIndicator : MonoBehaviour {
    GameObject cam;

    public BotController botc;

    public Transform ind;
    public Transform indb;


    public float proc;

    void Awake() {
        cam = GameObject.Find( "Camera" );
    }

    void Update() {

        proc = (float)botc.healthCurrent / botc.healthMax;
        if ( proc < 0 ) proc = 0;

        ind.localScale = new Vector3( proc, 1f, 1f );
        indb.localScale = new Vector3( 1f - proc, 1f, 1f );

        transform.LookAt( cam.transform.position );

    }
}
