/*
 * Drives the player creature while the game state is Game. It tracks survival stats (health,
 * energy, food and air) and handles movement on land, under water or in flight. It also handles
 * eating, drinking and attacking through the contact recorded by PlayerTriggerCollider, picks
 * animations, and checks level-ups and mission win or lose. Awake loads saved stats through the
 * GameManager on the same object, repairs them and places the player at a spawn point chosen by
 * level parity. Update then runs stats, animation, contacts, movement, turning, mission checks and
 * swimming in a fixed order. eatf and attackf are countdowns shared by these steps, and while
 * either is running, non-bird movement and most input-driven animation changes are held back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController:MonoBehaviour {

    public GameObject player;
    public bool isBird;
    public bool isFish;

    public float runSpeed;
    public float turnSpeed;
    public float attackSpeed;

    public Transform trForward;
    public Transform trCenter;

    public float waterHeight; // y - уровень воды.
    public int healthMax;
    public int healthCurrent;
    public int energyMax;
    public int energyCurrent;
    public int foodMax;
    public int foodCurrent;
    /// <summary>
    /// Air ranges from 0 to 100. It is drained by 2 per 0.75 s tick under water and refilled by 10
    /// per tick above it.
    /// </summary>
    public int airCurrent;


    public Bar barHealth;
    public Bar barEnergy;
    public Bar barFood;
    public Bar barOO;

    /// <summary>
    /// These bars show the saved PHEALTH, PENERGY and PFOOD values, which BuyXP raises. The plain
    /// bars show the live values.
    /// </summary>
    public Bar barHealthE;
    public Bar barEnergyE;
    public Bar barFoodE;

    public GameObject goBarOO;

    public GameObject FadeRed;
    public GameObject FadeRedOO;

    public Text counterXP;
    public Text counterLEVEL;
    public Text winXP;
    public Text evolveXP;

    public GameObject swimBtn;

    public PlayerTriggerCollider PTC;

    public GameObject btnFood;
    public GameObject btnwater;

    /// <summary>
    /// UpdateMissionCheck compares these counts against the target of the current level.
    /// </summary>
    public int counterRat;
    public int counterRabbit;
    public int counterBird;
    public int counterNest;
    public int counterStag;
    public int counterFox;
    public int counterSnake;


    public Animation anim;
    /// <summary>
    /// Animation code read by AnimUpdate. The codes are 0 idle, 1 walk or amble depending on
    /// energy, 2 and 4 attack, 3 eat, 5 walk and 10 a clip named NONE.
    /// </summary>
    public int animstate;

    public Text TEXTMISS;
    public GameObject textmission;

    /// <summary>
    /// One-second timer that flattens trForward on z for a single frame each second.
    /// </summary>
    float trft;

    /// <summary>
    /// Drives the 0.75 s air tick. It is reset to exactly 0f, so the oot == 0f tests in UpdateSwim
    /// fire once per tick.
    /// </summary>
    float oot;

    Vector3 trforlocalscale;

    public Transform L1TR;
    public Transform L2TR;

    /// <summary>
    /// The runSpeed set in the inspector, captured in Awake before UpdateMovement starts
    /// overwriting runSpeed.
    /// </summary>
    float baseSpeed;

    /// <summary>
    /// eattimer (1 s) and attacktimer (0.8 s) are fixed in Awake. eatf and attackf hold the time
    /// remaining and are counted down in AnimUpdate.
    /// </summary>
    float eattimer;
    float eatf;
    float attacktimer;
    float attackf;

    Vector3 dv;




    /// <summary>
    /// Looks the sound object up by name on every call. The name must match an active scene object
    /// carrying an AudioSource.
    /// </summary>
    public void SoundPlay( string s ) {
        GameObject.Find( s ).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Spends XP to raise a saved stat by 5. Health costs 50, energy 20 and food 100. Nothing is
    /// bought when XP is short or the bar already shows its maximum. For example, XP 120 with
    /// "energy" leaves XP 100 and raises barEnergyE by 5, and the new bar value is stored back into
    /// playerInfo.
    /// </summary>
    public void BuyXP( string s ) {

        if ( s == "health" ) {
            if ( gm.playerInfo.XP >= 50 ) {
                if ( barHealthE.pcur != barHealthE.pmax ) {
                    gm.playerInfo.XP -= 50;
                    barHealthE.SetCurrent( barHealthE.pcur + 5 );
                    gm.playerInfo.PHEALTH = barHealthE.pcur;
                }
            }
        }
        else if ( s == "energy" ) {
            if ( gm.playerInfo.XP >= 20 ) {
                if ( barEnergyE.pcur != barEnergyE.pmax ) {
                    gm.playerInfo.XP -= 20;
                    barEnergyE.SetCurrent( barEnergyE.pcur + 5 );
                    gm.playerInfo.PENERGY = barEnergyE.pcur;
                }
            }
        }
        else if ( s == "food" ) {
            if ( gm.playerInfo.XP >= 100 ) {
                if ( barFoodE.pcur != barFoodE.pmax ) {
                    gm.playerInfo.XP -= 100;
                    barFoodE.SetCurrent( barFoodE.pcur + 5 );
                    gm.playerInfo.PFOOD = barFoodE.pcur;
                }
            }
        }

        // This runs for any s, including unrecognised ones, so the XP label is refreshed and the
        // data saved on every call.
        evolveXP.text = "XP " + gm.playerInfo.XP.ToString();
        gm.SavePlayerData();


    }

    public int GetXP() {
        return gm.playerInfo.XP;
    }

    public void SetXP( int x ) {
        gm.playerInfo.XP = x;
    }

    public int GetPLEVEL() {
        return gm.playerInfo.PLEVEL;
    }

    public void SetPLEVEL( int x ) {
        gm.playerInfo.PLEVEL = x;
    }

    /// <summary>
    /// The GameManager on this same GameObject, fetched in Awake. All persisted stats and the
    /// joystick position come through it.
    /// </summary>
    GameManager gm;



    /// <summary>
    /// Turns the player about y by JoyPos.x * turnSpeed degrees per frame, so the turn rate follows
    /// the frame rate. With no eat or attack running and almost no forward input, a small sideways
    /// input selects idle and |x| of at least 0.6 selects walk.
    /// </summary>
    public void RotatePlayer() {
        if ( eatf == 0 && attackf == 0 ) {
            if ( Mathf.Abs( gm.JoyPos.y ) < 0.1f ) {
                if ( Mathf.Abs( gm.JoyPos.x ) < 0.6f ) {
                    animstate = 0;
                }
                else {
                    animstate = 5;
                }
            }
        }

        // Turning is twice as fast above the water line as below it.
        if ( player.transform.position.y > waterHeight ) {
            player.transform.Rotate( new Vector3( 0, gm.JoyPos.x * turnSpeed * 2, 0 ) );
        }
        else {
            player.transform.Rotate( new Vector3( 0, gm.JoyPos.x * turnSpeed, 0 ) );
        }
    }

    public bool bFly;
    public float flySpeed;

    public void PlayerSetFly( bool b ) {
        bFly = b;
    }

    /// <summary>
    /// While bFly is set, a bird moves forward at half runSpeed and climbs at 5% of runSpeed each
    /// second. The direction is this component's transform.forward, which Translate applies in the
    /// player's local axes.
    /// </summary>
    public void PlayerFlyUpd() {
        if ( isBird ) {
            if ( bFly == true ) {


                player.transform.Translate( transform.forward * runSpeed * Time.deltaTime * 0.5f );
                player.transform.Translate( Vector3.up * runSpeed * Time.deltaTime * 0.05f );

            }
        }
    }

    /// <summary>
    /// Held swim input. While it is set and the player is under water, UpdateSwim pushes the player
    /// forward every frame.
    /// </summary>
    bool swimbool ;

    public void SwimSet( bool b ) {
        swimbool = b;
    }

    /// <summary>
    /// Handles air, drowning damage, the swim button and swimming for non-bird players. Birds skip
    /// it entirely.
    /// </summary>
    public void UpdateSwim() {


        // oot climbs each frame and wraps to 0 once it passes 0.75, so the air changes below
        // happen once per wrap.
        oot += Time.deltaTime;
        if ( oot > 0.75f ) oot = 0f;

        if ( !isBird ) {
            if ( player.transform.position.y <= waterHeight ) {
                if ( oot == 0f ) {
                    // Starting from full air, 41 ticks (about 31 s) bring it below 20 and start
                    // both red fades. The 51st tick (about 38 s) takes it below zero, and from
                    // then on health falls by 2 every tick while submerged.
                    airCurrent -= 2;
                    if ( airCurrent < 20 ) {
                        FadeRedOO.GetComponent<FadeRed>().StartFade();
                        FadeRed.GetComponent<FadeRed>().StartFade();
                    }
                    if ( airCurrent < 0 ) {
                        airCurrent = 0;
                        healthCurrent -= 2;
                    }
                }

                if ( swimbool ) {
                    if ( player.transform.position.y <= waterHeight ) {
                        player.transform.Translate( transform.forward * runSpeed * Time.deltaTime );
                    }
                    else {
                        swimbool = false;
                    }

                }

                if ( eatf == 0f && attackf == 0f ) {
                    animstate = 1;
                }

                // The swim button is only visible while the player is at or below the water
                // height.
                if ( !swimBtn.activeSelf ) {
                    swimBtn.SetActive( true );
                }
            }
            else {
                // Surfacing refills 10 air per tick, capped at 100, so an empty tank refills in 10
                // ticks (7.5 s).
                if ( oot == 0f ) {
                    airCurrent += 10;
                    if ( airCurrent > 100 ) {
                        airCurrent = 100;
                    }
                }

                if ( swimBtn.activeSelf ) {
                    swimBtn.SetActive( false );
                }

            }


        }


    }

    /// <summary>
    /// Applies joystick movement. Birds drift forward at 2 units/s at all times. Non-birds use
    /// gravity-on walking above the water line and gravity-off swimming below it.
    /// </summary>
    public void MovePlayer() {
        if ( isBird ) {

            player.transform.Translate( transform.forward * 2f * Time.deltaTime );

            if ( eatf == 0f && attackf == 0f ) {

                if ( gm.JoyPos.y > 0.2f ) {
                    animstate = 1;
                }

                // Any positive y climbs and moves the bird forward, but the walk state is only set
                // above 0.2.
                if ( gm.JoyPos.y > 0 ) {

                    player.transform.Translate( Vector3.up * runSpeed * 0.4f * Time.deltaTime * gm.JoyPos.y );
                    player.transform.Translate( transform.forward * runSpeed * Time.deltaTime * gm.JoyPos.y * 0.2f );
                }
                else if ( gm.JoyPos.y < -0.2f ) {
                    animstate = 1;
                    player.transform.Translate( Vector3.down * runSpeed * 0.09f * Time.deltaTime * -gm.JoyPos.y );
                    // Diving also sets the rigidbody's vertical velocity to -0.17 * runSpeed while
                    // keeping its horizontal velocity.
                    rbpl.velocity = new Vector3( rbpl.velocity.x, runSpeed * -0.17f, rbpl.velocity.z );
                    player.transform.Translate( transform.forward * runSpeed * Time.deltaTime * -gm.JoyPos.y *0.2f);
                }
            }
        }
        else {

            if ( eatf == 0f && attackf == 0f ) {




                // vel is rebuilt from zero each call, so no movement carries over between frames.
                vel = Vector3.zero;

                if ( player.transform.position.y > waterHeight ) {
                    player.GetComponent<Rigidbody>().useGravity = true;

                    // The dead zone is ±0.2. Backward motion runs at half speed: with runSpeed 6
                    // and y = -1 the player backs up at 3 units/s.
                    if ( gm.JoyPos.y > 0.2f ) {
                        animstate = 1;
                        vel += transform.forward * runSpeed * Time.deltaTime * gm.JoyPos.y;
                    }
                    else if ( gm.JoyPos.y < -0.2f ) {
                        animstate = 5;///walk назад
                        vel += transform.forward * runSpeed * Time.deltaTime * gm.JoyPos.y /2f;
                    }

                    player.transform.Translate( vel );
                }
                else {
                    // Under water, forward speed is |y| * 5 whichever way the stick points,
                    // vertical speed is runSpeed * y, and a constant 2 units/s sink is added.
                    player.transform.Translate( transform.forward * Mathf.Abs( gm.JoyPos.y ) * Time.deltaTime * 5);
                    player.transform.Translate( Vector3.up * runSpeed * gm.JoyPos.y * Time.deltaTime*1 );
                    player.transform.Translate( Vector3.down * Time.deltaTime*2f );
                    player.GetComponent<Rigidbody>().useGravity = false;
                }
            }
        }
    }

    /// <summary>
    /// timer limits the attack sound to one per second and watertimer limits drinking to once per
    /// 30 s. Update counts both down to 0.
    /// </summary>
    public float timer;
    public float watertimer;

    /// <summary>
    /// An attack needs both eat and attack timers idle. It costs 5 energy, with a floor of 0,
    /// starts the 0.8 s attack countdown and lunges the player by setting its rigidbody velocity
    /// along its forward axis.
    /// </summary>
    public void PlayerAttack() {

        if ( eatf == 0 && attackf == 0 ) {
            if ( timer <= 0 ) {
                SoundPlay( "soundPlayerAttack" );
                timer += 1f;
            }
            energyCurrent -= 5;
            if ( energyCurrent < 0 ) {
                energyCurrent = 0;
            }

            attackf = attacktimer;

            // attackf was just set to attacktimer (0.8), so the hit is applied on the attack frame
            // itself. It deals 5 damage to the recorded BotController.
            if ( attackf > 0.2f ) {

                if ( PTC.coltag == "Animal" ){
                    if ( PTC.colobj != null ) {
						PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
                    }
					SoundPlay( "soundPunch" );
				}

            }


            animstate = 4;

            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;

        }
    }

    /// <summary>
    /// Only starts the 1 s eat countdown and the eat animation. The food or drink effect is applied
    /// by AnimalEvents while eatf is above 0.2.
    /// </summary>
    public void PlayerFood() {

        if ( ( btnFood.activeSelf || btnwater.activeSelf ) && eatf == 0 && attackf == 0 ) {

            animstate = 3;
            eatf = eattimer;

        }
    }

    /// <summary>
    /// Shows the eat and drink buttons based on PlayerTriggerCollider's current contact and applies
    /// the effect once an eat countdown is running. The contact is not cleared here, so the buttons
    /// depend on what that component still holds.
    /// </summary>
    public void AnimalEvents() {

        if ( PTC.coltag == "waterfood" ) {
            
            // Drinking is limited to once per 30 s by watertimer and gives +3 health, energy and
            // food; energy is not capped here.
            if ( watertimer <= 0 ) {

                btnwater.SetActive( true );

                // Update runs AnimUpdate first, so a fresh eatf of 1 is just under 1 here and the
                // effect lands on the frame after PlayerFood.
                if ( eatf > 0.2f ) {


                    healthCurrent += 3;
                    energyCurrent += 3;
                    foodCurrent += 3;
                    if ( foodCurrent >= foodMax ) {
                        foodCurrent = foodMax;
                    }
                    if ( healthCurrent >= healthMax ) {
                        healthCurrent = healthMax;
                    }

                    btnFood.SetActive( false );

                    SoundPlay( "soundDrink" );

                    watertimer += 30f;
                    btnwater.SetActive( false );

                }
            }


        }
        else {
            btnwater.SetActive( false );
        }


        // Eating destroys the food object; energy is not capped here.
        if ( PTC.coltag == "food" && PTC.colobj != null ) {

            btnFood.SetActive( true );

            // A destroyed colobj then compares equal to null, so the same food cannot be eaten
            // twice.
            if ( eatf > 0.2f ) {


                healthCurrent += 3;
                energyCurrent += 3;
                foodCurrent += 3;
                if ( foodCurrent >= foodMax ) {
                    foodCurrent = foodMax;
                }
                if ( healthCurrent >= healthMax ) {
                    healthCurrent = healthMax;
                }

                Destroy( PTC.colobj );
                btnFood.SetActive( false );

                SoundPlay( "soundEat" );

            }

        }
        else {
            btnFood.SetActive( false );
        }
    }




    /// <summary>
    /// Counts both countdowns down to 0 and forces the attack state while attackf is running. It
    /// then cross-fades to the clip for animstate, and birds get no clip changes.
    /// </summary>
    public void AnimUpdate() {
        eatf -= Time.deltaTime;
        if ( eatf < 0f ) {
            eatf = 0f;
        }

        attackf -= Time.deltaTime;
        if ( attackf < 0 ) {
            attackf = 0f;
        }
        else {
            animstate = 4;
        }

        if ( !isBird ) {


            if ( animstate == 0 ) {
                anim.CrossFade( "idleLookAround" );

            }
            else if ( animstate == 1 ) {
                // Energy of 30 or less gives the slower walk clip in place of amble.
                if ( energyCurrent <= 30 ) {
                    anim.CrossFade( "walk" );
                }
                else {
                    anim.CrossFade( "amble" );
                }
            }
            else if ( animstate == 2 ) {
                anim.CrossFade( "TuskComboAttack" );
            }
            else if ( animstate == 3 ) {
                anim.CrossFade( "idleEat" );
            }
            else if ( animstate == 10 ) {
                anim.CrossFade( "NONE" );
            }
            else if ( animstate == 4 )
            {
                anim.CrossFade( "TuskComboAttack" );
            }
            else if ( animstate == 5 )
            {
                anim.CrossFade( "walk" );
            }


        }
    }

    /// <summary>
    /// Ends the level as won. It plays the win sound, hides the object named GameMenu, shows the
    /// session XP on the win and evolve labels and calls gm.Win.
    /// </summary>
    public void WINWIN() {
        gm.playerInfo.XP = GetXP();
        SoundPlay( "soundWin" );

        // GameObject.Find only finds active objects, so GameMenu must still be active at this
        // point.
        GameObject.Find( "GameMenu" ).SetActive( false );
        winXP.text = "XP " + GetXP().ToString();
        evolveXP.text = "XP " + GetXP().ToString();

        gm.playerInfo.XP = GetXP();

        gm.Win();

    }


    /// <summary>
    /// Checks for loss, then for the win target of the current level. Both checks can run in the
    /// same frame.
    /// </summary>
    void UpdateMissionCheck() {

        // Death restores saved and live health, energy and food to 25 before calling gm.Lose.
        if ( healthCurrent <= 0 ) {
            gm.playerInfo.PHEALTH = 25;
            gm.playerInfo.PENERGY = 25;
            gm.playerInfo.PFOOD = 25;
            healthCurrent = 25;
            foodCurrent = 25;
            energyCurrent = 25;
            SoundPlay( "soundPlayerDamage" );
            gm.Lose();

        }

        // Each LevelCurrent from 1 to 8 has a counter target, for example level 4 needs 5 rats and
        // 5 foxes. Any other level never triggers WINWIN.
        if ( gm.playerInfo.LevelCurrent == 1 ) {
            if ( counterRat >= 1 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 2 ) {
            if ( counterSnake >= 1 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 3 ) {
            if ( counterRat >= 4 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 4 ) {
            if ( counterRat >= 5 &&  counterFox >= 5) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 5 ) {
            if ( counterFox >= 10 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 6 ) {
            if ( counterSnake >= 20 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 7 ) {
            if ( counterStag >= 10 ) {
                WINWIN();
            }
        }
        else if ( gm.playerInfo.LevelCurrent == 8 ) {
            if ( counterRat >= 1000 ) {
                WINWIN();
            }
        }

    }

    float tfood;
    int lvl;



    /// <summary>
    /// Per-frame bookkeeping: the trForward pulse, level-ups from XP, hunger, and refreshing the
    /// bars and counters.
    /// </summary>
    void UpdateStats() {
        // The saved scale is restored every frame, so the flattened z lasts for just one frame.
        trForward.localScale = trforlocalscale;
        trft += Time.deltaTime;
        if( trft > 1) {
            trft = 0;
            trForward.localScale = new Vector3( trforlocalscale.x, trforlocalscale.y, 0.01f );
        }

        // lvl starts at 0 each session. XP above 300, 600, 1000, 1500 and 2000 each add one PLEVEL
        // and play a coin sound. Only one step is taken per frame, so XP jumping to 700 levels up
        // on two consecutive frames.
        if ( lvl == 0 ) {
            if ( gm.playerInfo.XP > 300 ) {

                lvl++;
                gm.playerInfo.PLEVEL +=1;
                SoundPlay( "soundCoin" );
            }
        }
        else if ( lvl == 1 ) {
            if ( gm.playerInfo.XP > 600 ) {

                lvl++;
                gm.playerInfo.PLEVEL += 1;
                SoundPlay( "soundCoin" );
            }
        }
        else if ( lvl == 2 ) {
            if ( gm.playerInfo.XP > 1000 ) {

                lvl++;
                gm.playerInfo.PLEVEL += 1;
                SoundPlay( "soundCoin" );
            }
        }
        else if ( lvl == 3 ) {
            if ( gm.playerInfo.XP > 1500 ) {

                lvl++;
                gm.playerInfo.PLEVEL += 1;
                SoundPlay( "soundCoin" );
            }
        }
        else if ( lvl == 4 ) {
            if ( gm.playerInfo.XP > 2000 ) {

                lvl++;
                gm.playerInfo.PLEVEL += 1;
                SoundPlay( "soundCoin" );
            }
        }


        // Food drops by 1 every 3 s, so 25 food lasts about 75 s. At 0, health drops by 1 every 3
        // s in its place.
        tfood += Time.deltaTime;
        if ( tfood > 3f ) {
            tfood = 0;

            foodCurrent -= 1;
            if ( foodCurrent <= 0 ) {
                healthCurrent -= 1;
                foodCurrent = 0;
            }


        }

        // The bars are pushed after all of this frame's stat changes so far. UpdateSwim runs
        // later, so its changes show on the next frame.
        barHealth.SetCurrent( healthCurrent );
        barEnergy.SetCurrent( energyCurrent );
        barFood.SetCurrent( foodCurrent );
        barOO.SetCurrent( airCurrent );

        counterXP.text = gm.playerInfo.XP.ToString();
        counterLEVEL.text = gm.playerInfo.PLEVEL.ToString();

    }

    Vector3 vel;
    Rigidbody rbpl;

    /// <summary>
    /// Derives speed from energy, shows the joystick backdrop, runs fly and move, and regenerates
    /// or drains energy depending on input.
    /// </summary>
    void UpdateMovement() {


        // With a base speed of 4, full energy (100) gives 8 and empty energy gives 4.
        runSpeed = energyCurrent / 25f + baseSpeed;

        // The backdrop is looked up by name every frame and turns slightly visible (alpha 0.1)
        // whenever the stick is off centre.
        if ( gm.JoyPos.x == 0 && gm.JoyPos.y == 0 ) {
            GameObject.Find( "SingleJoyBack" ).GetComponent<GUITexture>().color = new Color( 1f, 1f, 1f, 0 );
        }
        else {
            GameObject.Find( "SingleJoyBack" ).GetComponent<GUITexture>().color = new Color( 1f, 1f, 1f, 0.1f );
        }


        PlayerFlyUpd();
        MovePlayer();


        // With no input and no eating, the idle state is chosen here even while an attack is
        // running. AnimUpdate then re-forces the attack state on the next frame.
        if ( gm.JoyPos.y == 0 && gm.JoyPos.x == 0 && eatf == 0 ) {
            animstate = 0;
        }



        // Standing still regains 3 energy per 0.15 s tick, capped at 100 rather than energyMax, so
        // 0 to 100 takes 34 ticks (about 5 s). Pushing forward harder than 0.5 costs 1 per second,
        // and other input leaves energy unchanged.
        tenergy += Time.deltaTime;
        if ( gm.JoyPos.y == 0 && gm.JoyPos.x == 0 ) {
            if ( tenergy > 0.15f ) {
                tenergy = 0;
                energyCurrent += 3;
                if ( energyCurrent >= 100 ) {
                    energyCurrent = 100;
                }
            }
        }
        else if ( gm.JoyPos.y > 0.5f ) {
            if ( tenergy > 1f ) {
                tenergy = 0;
                energyCurrent--;
                if ( energyCurrent <= 0 ) {
                    energyCurrent = 0;
                }
            }
        }

    }

    /// <summary>
    /// A snapshot of Animal-tagged objects taken in Awake, which Radar reads by index. Destroyed
    /// entries compare equal to null.
    /// </summary>
    public GameObject[] animals;

    void UpdateDebug() {
    }


    float tenergy;
    /// <summary>
    /// Sets up the player once. It applies the gravity mode, sizes the bars, loads and repairs
    /// saved stats, sets the mission text and spawn point, and hides TUTOR1 outside level 1.
    /// </summary>
    void Awake() {
        baseSpeed = runSpeed;
        trforlocalscale = trForward.localScale;

        animals = GameObject.FindGameObjectsWithTag( "Animal" );

        // Birds and fish start without gravity, and trcam is only assigned for them, so
        // LateUpdate's camera roll relies on isBird players passing through here.
        if ( isBird || isFish ) {
            trcam = GameObject.Find( "Camera" ).transform;
            player.GetComponent<Rigidbody>().useGravity = false;

        }
        else {
            player.GetComponent<Rigidbody>().useGravity = true;
        }

        gm = GetComponent<GameManager>();

        anim = GameObject.Find( "MeshPlayer" ).GetComponent<Animation>();
        rbpl = player.GetComponent<Rigidbody>();

        animstate = 0;
        eattimer = 1;
        attacktimer = 0.8f;
        barHealth.SetMax( healthMax );
        barEnergy.SetMax( energyMax );
        barFood.SetMax( foodMax );
        barOO.SetMax( 100 );
        barHealthE.SetMax( healthMax );
        barEnergyE.SetMax( energyMax );
        barFoodE.SetMax( foodMax );


        // Saved data must be loaded before the live stats are copied from playerInfo below.
        gm.LoadPlayerData();


        healthCurrent = gm.playerInfo.PHEALTH;
        energyCurrent = gm.playerInfo.PENERGY;
        foodCurrent = gm.playerInfo.PFOOD;
        airCurrent = 100;


        // XP is per session and starts at 0 on every load, while PLEVEL is kept and raised to at
        // least 1.
        gm.playerInfo.XP = 0;


        if ( gm.playerInfo.PLEVEL <= 1 ) {
            gm.playerInfo.PLEVEL = 1;
        }


        // Saved health of 0 or less restores health, energy and food to 25 and costs one PLEVEL,
        // which never goes below 1.
        if ( healthCurrent <= 0 ) {
            gm.playerInfo.PHEALTH = 25;
            gm.playerInfo.PENERGY = 25;
            gm.playerInfo.PFOOD = 25;
            healthCurrent = gm.playerInfo.PHEALTH;
            energyCurrent = gm.playerInfo.PENERGY;
            foodCurrent = gm.playerInfo.PFOOD;
            gm.playerInfo.PLEVEL -= 1;
            if ( gm.playerInfo.PLEVEL <= 1 ) {
                gm.playerInfo.PLEVEL = 1;
            }
        }


        barHealth.SetCurrent( healthCurrent );
        barEnergy.SetCurrent( energyCurrent );
        barFood.SetCurrent( foodCurrent );
        barOO.SetCurrent( airCurrent );
        barHealthE.SetCurrent( gm.playerInfo.PHEALTH );
        barEnergyE.SetCurrent( gm.playerInfo.PENERGY );
        barFoodE.SetCurrent( gm.playerInfo.PFOOD );


        gm.playerInfo.XP = 0;

        // Level 1 also switches the game to the Pause state. The chosen mission text is copied
        // into TEXTMISS below.
        if ( gm.playerInfo.LevelCurrent == 1 ) {

            Debug.Log( "PPPAASSSSE" );

            gm.ChangeState( "Pause" );
            textmission.GetComponent<Text>().text = "Find and kill lion";

        }
        else if ( gm.playerInfo.LevelCurrent == 2 ) {
            textmission.GetComponent<Text>().text = "Find and kill hippopotamus";

        }
        else if ( gm.playerInfo.LevelCurrent == 3 ) {
            textmission.GetComponent<Text>().text = "Kill 4 lions";

        }
        else if ( gm.playerInfo.LevelCurrent == 4 ) {
            textmission.GetComponent<Text>().text = "Kill 5 lions and 5 rhinoceros";

        }
        else if ( gm.playerInfo.LevelCurrent == 5 ) {
            textmission.GetComponent<Text>().text = "Eat 10 rhinoceros";

        }
        else if ( gm.playerInfo.LevelCurrent == 6 ) {
            textmission.GetComponent<Text>().text = "Kill 20 hippopotamus";

        }
        else if ( gm.playerInfo.LevelCurrent == 7 ) {
            textmission.GetComponent<Text>().text = "Kill 10 elephants";

        }
        else if ( gm.playerInfo.LevelCurrent == 8 ) {
            textmission.GetComponent<Text>().text = "YOU MUST SURVIVE!";

        }

        TEXTMISS.text = textmission.GetComponent<Text>().text;
        // Odd levels spawn at L1TR and even levels at L2TR.
        if ( gm.playerInfo.LevelCurrent % 2 == 1 ) {
            player.transform.position = L1TR.transform.position;
        }
        else {
            player.transform.position = L2TR.transform.position;
        }



        // TUTOR1 must still be active for GameObject.Find to locate it here.
        if ( gm.playerInfo.LevelCurrent != 1 ) {
            GameObject.Find( "TUTOR1" ).SetActive( false );
        }

    }

    Transform trcam;

    /// <summary>
    /// For birds, the camera rolls -10 degrees per unit of sideways input. When the stick is
    /// centred, the roll angle is scaled by 0.95 each frame.
    /// </summary>
    void LateUpdate() {
        if ( isBird ) {


            if ( gm.JoyPos.x != 0 ) {
                trcam.rotation = Quaternion.Euler( trcam.rotation.eulerAngles.x, trcam.rotation.eulerAngles.y, -10 * gm.JoyPos.x );
            }
            else {
                trcam.rotation = Quaternion.Euler( trcam.rotation.eulerAngles.x, trcam.rotation.eulerAngles.y, trcam.rotation.eulerAngles.z * 0.95f );
            }
        }
    }


    /// <summary>
    /// Does nothing outside the Game state. The order matters, because AnimUpdate's countdowns feed
    /// AnimalEvents and movement in the same frame.
    /// </summary>
    void Update() {


        if ( gm.gameState == GameManager.TGameState.Game ) {

            UpdateStats();

            AnimUpdate();
            AnimalEvents();


            UpdateMovement();
            RotatePlayer();
            UpdateMissionCheck();
            UpdateSwim();

            UpdateDebug();

            timer -= Time.deltaTime;
            if ( timer <= 0 ) {
                timer = 0;
            }

            watertimer -= Time.deltaTime;
            if ( watertimer <= 0 ) {
                watertimer = 0;
            }

        }


    }

}
