using UnityEngine;

/// <summary>
/// Follows the player and, while a rain spell is on, spawns rain drops around itself.
/// </summary>
public class Env:MonoBehaviour {

    public GameObject rain;
    public GameObject smoke;

    public float sp;

    public bool on;

    Transform pltr;
    Transform camtr;

    Vector3 offset;

    float t;
    float range;

    GameObject go;

    public float raint;

    void Awake() {
        range = 3f;
        offset = new Vector3( 0f, 5f, 0f );

        pltr = GameObject.Find( "Player" ).transform;
        camtr = GameObject.Find( "Camera" ).transform;
    }

    /// <summary>
    /// Spawns three drops every 0.1 s within ±range (3) on x and z, each turned toward the camera on
    /// the y axis only and parented here so they follow the player.
    /// </summary>
    public void Rain() {
        t += Time.deltaTime;
        if ( t > 0.1f ) {
            t = 0f;

            for ( int i = 0; i < 3; i++ ) {
                go = Instantiate( rain, transform.position + new Vector3( Random.Range( -range, range ), 0f, Random.Range( -range, range ) ), transform.rotation ) as GameObject;
                go.transform.LookAt( camtr );
                go.transform.rotation = Quaternion.Euler( 0f, go.transform.rotation.eulerAngles.y, 0f );
                go.transform.parent = transform;
            }
        }
    }

    void Update() {

        // About one frame in 16000 starts a rain spell lasting 15 to 100 seconds; a spell in
        // progress is restarted with a new length.
        if ( Random.Range( 1,16000 ) == 7 ) {
            raint = Random.Range( 15f, 100f );
            on = true;
        }

        transform.position = pltr.position + offset;

        if ( on ) {
    
            raint -= Time.deltaTime;
            if ( raint < 0 ) {
                raint = 0;
                on = false;
            }
            


            Rain();
        }
    }
}
