using UnityEngine;

/// <summary>
/// An animal's health; at 0 or below it dies, counts as a kill of its kind and gives the player
/// its XP.
/// </summary>
public class BotController:MonoBehaviour {

    // The kind, in the order of PlayerController's kill counters: 0 rat (lion), 1 rabbit, 2 bird,
    // 3 nest, 4 stag (elephant), 5 fox (rhinoceros), 6 snake (hippopotamus).
    public int botType;

    public int healthMax;
    public int healthCurrent;

    public int xp;

    PlayerController plc;

    void Awake() {
        plc = GameObject.Find( "GameManager" ).GetComponent<PlayerController>();
    }

    void Update() {
        if ( healthCurrent <= 0 ) {
            if ( botType == 0 ) plc.counterRat++;
            else if ( botType == 1 ) plc.counterRabbit++;
            else if ( botType == 2 ) plc.counterBird++;
            else if ( botType == 3 ) plc.counterNest++;
            else if ( botType == 4 ) plc.counterStag++;
            else if ( botType == 5 ) plc.counterFox++;
            else if ( botType == 6 ) plc.counterSnake++;

            plc.SetXP( plc.GetXP() + xp );
            Destroy( gameObject );
        }
    }
}
