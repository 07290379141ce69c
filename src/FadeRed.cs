/*
 * Tints the attached Image white at a chosen alpha and fades it to transparent. StartFade sets
 * both the colour alpha and t to intensity, then each Update lowers t by speed per second and
 * applies it as alpha until it drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeRed : MonoBehaviour {
    public bool on;

    public float intensity;
    public float speed;

    float t;


    Color cimg;

    void Awake() {
        t = 0;
        GetComponent<Image>().color = new Color( 1f, 1f, 1f, 0f );
    }


    public void StartFade() {
        GetComponent<Image>().color = new Color( 1f, 1f, 1f, intensity );
        t = intensity;
        on = true;
    }

    void Update() {

        if ( on ) {


            t -= Time.deltaTime * speed;
            GetComponent<Image>().color = new Color( 1f, 1f, 1f, t );

            // The last step can leave t slightly negative, so alpha is pinned at zero and the fade
            // stops.
            if ( t < 0f ) {

                t = 0f;
                GetComponent<Image>().color = new Color( 1f, 1f, 1f, 0f );
                on = false;
            }


        }
    }
}
