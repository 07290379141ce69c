/*
 * Runs the game's scripts from the console: the constructor makes every object and component they
 * look up or are given, fills PlayerController's fields, and calls Engine.Load only once the scene
 * is complete, so Awake sees it whole and Start waits for the first frame. Each command line then
 * sets the joystick axes, runs whole frames of 1/60 s, calls a public method of GameManager or
 * PlayerController as a UI button would, or prints a snapshot through Show. Main takes the
 * PlayerPrefs file and the bird option from the arguments and reads commands until input ends.
 * Show also clears the sound counts it prints, so each snapshot lists only sounds played since the
 * previous one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host's part. Builds the scene in code, runs the frames, feeds the joystick
/// and the button presses typed as commands, and prints what the player sees.
/// </summary>
public class Host {
    public GameManager gm;
    public PlayerController pc;
    public Radar radar;
    public Env env;
    /// <summary>
    /// Every animal's indicator, for Show; an entry whose animal was destroyed compares equal to
    /// null and is skipped there.
    /// </summary>
    public List<HealthIndicator> healthBars = new List<HealthIndicator>();

    /// <summary>
    /// Objects whose own active flag Show reports by name: two made only for that, and the three
    /// buttons.
    /// </summary>
    GameObject[] shown;
    /// <summary>
    /// One source per name, each on its own object, so Show can print which ones played.
    /// </summary>
    AudioSource[] sounds;

    public const string HELP = "commands: joy X Y | run SECONDS | press METHOD [ARG] | show";

    /// <summary>
    /// The parent is set after the position, and setting a parent keeps the world position, so
    /// position is always in world space.
    /// </summary>
    static GameObject Make( string name, Vector3 position, Transform parent = null ) {
        GameObject go = new GameObject( name );
        go.transform.position = position;
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>( string name, Transform parent = null ) where T : Component, new() {
        return Make( name, Vector3.zero, parent ).AddComponent<T>();
    }

    /// <summary>
    /// The size is the reach that Engine.Triggers adds to the other collider's size.
    /// </summary>
    static Collider Solid( GameObject go, string tag, float size ) {
        go.tag = tag;
        Collider c = go.AddComponent<Collider>();
        c.size = size;
        return c;
    }

    /// <summary>
    /// Health fills both healthMax and healthCurrent; the indicator sits 2 above the animal as its
    /// child, so destroying the animal also takes the indicator and its two children.
    /// </summary>
    void Animal( string name, Vector3 position, int botType, int health, int xp ) {
        GameObject go = Make( name, position );
        Solid( go, "Animal", 1f );
        BotController bot = go.AddComponent<BotController>();
        bot.botType = botType;
        bot.healthMax = bot.healthCurrent = health;
        bot.xp = xp;
        HealthIndicator hi = Add<HealthIndicator>( name + "Health", go.transform );
        hi.transform.localPosition = new Vector3( 0f, 2f, 0f );
        hi.botc = bot;
        hi.ind = Make( "ind", hi.transform.position, hi.transform ).transform;
        hi.indb = Make( "indb", hi.transform.position, hi.transform ).transform;
        healthBars.Add( hi );
    }

    /// <summary>
    /// Builds the scene (the player as a bird with bird set) and loads it. Land is above y 0,
    /// water below it.
    /// </summary>
    public Host( bool bird ) {
        // Must come first: every GameObject made below joins Engine.objects, and a second Host
        // would otherwise build on top of the first scene.
        Engine.Clear();

        GameObject player = Make( "Player", new Vector3( 0f, 1f, 0f ) );
        player.AddComponent<Rigidbody>();
        // Only the player's collider is a trigger, so only it gets enter and exit messages; with
        // size 1.5 against an animal's 1, an animal enters within 2.5 units, and the Lion, 12
        // units away, starts out of reach.
        Solid( player, "Player", 1.5f ).isTrigger = true;
        PlayerTriggerCollider ptc = player.AddComponent<PlayerTriggerCollider>();
        Add<Animation>( "MeshPlayer", player.transform );
        GameObject camera = Make( "Camera", new Vector3( 0f, 4f, -6f ), player.transform );
        Make( "SingleJoyBack", Vector3.zero ).AddComponent<GUITexture>();

        sounds = Array.ConvertAll( new string[] { "soundPlayerAttack", "soundPunch", "soundDrink", "soundEat", "soundWin", "soundPlayerDamage", "soundCoin" }, s => Add<AudioSource>( s ) );

        // Both scripts share the object named GameManager, which BotController.Awake finds by that
        // name to reach PlayerController.
        GameObject go = Make( "GameManager", Vector3.zero );
        gm = go.AddComponent<GameManager>();
        pc = go.AddComponent<PlayerController>();
        pc.player = player;
        pc.isBird = bird;
        pc.runSpeed = 5f;
        pc.turnSpeed = 1.5f;
        pc.attackSpeed = 3f;
        pc.flySpeed = 1f;
        pc.trForward = Make( "trForward", new Vector3( 0f, 1f, 1f ), player.transform ).transform;
        pc.trCenter = Make( "trCenter", new Vector3( 0f, 1f, 0f ), player.transform ).transform;
        pc.waterHeight = 0f;
        pc.healthMax = pc.energyMax = pc.foodMax = 100;
        pc.barHealth = Add<Bar>( "barHealth" );
        pc.barEnergy = Add<Bar>( "barEnergy" );
        pc.barFood = Add<Bar>( "barFood" );
        pc.barOO = Add<Bar>( "barOO" );
        pc.barHealthE = Add<Bar>( "barHealthE" );
        pc.barEnergyE = Add<Bar>( "barEnergyE" );
        pc.barFoodE = Add<Bar>( "barFoodE" );
        pc.goBarOO = pc.barOO.gameObject;
        pc.FadeRed = Add<Image>( "FadeRed" ).gameObject;
        pc.FadeRedOO = Add<Image>( "FadeRedOO" ).gameObject;
        foreach ( GameObject fade in new GameObject[] { pc.FadeRed, pc.FadeRedOO } ) {
            FadeRed f = fade.AddComponent<FadeRed>();
            f.intensity = 0.6f;
            f.speed = 1f;
        }
        pc.counterXP = Add<Text>( "counterXP" );
        pc.counterLEVEL = Add<Text>( "counterLEVEL" );
        pc.winXP = Add<Text>( "winXP" );
        pc.evolveXP = Add<Text>( "evolveXP" );
        pc.TEXTMISS = Add<Text>( "TEXTMISS" );
        pc.textmission = Add<Text>( "textmission" ).gameObject;
        pc.swimBtn = Make( "swimBtn", Vector3.zero );
        pc.btnFood = Make( "btnFood", Vector3.zero );
        pc.btnwater = Make( "btnwater", Vector3.zero );
        pc.PTC = ptc;
        // L2TR lies below waterHeight 0, 6 units from the Hippopotamus placed under water.
        pc.L1TR = Make( "L1TR", new Vector3( 0f, 1f, 0f ) ).transform;
        pc.L2TR = Make( "L2TR", new Vector3( 0f, -3f, 100f ) ).transform;
        shown = new GameObject[] { Make( "TUTOR1", Vector3.zero ), Make( "GameMenu", Vector3.zero ), pc.swimBtn, pc.btnFood, pc.btnwater };
        // The buttons start hidden, so Show lists them only after a script activates them.
        foreach ( GameObject button in new GameObject[] { pc.swimBtn, pc.btnFood, pc.btnwater } ) {
            button.SetActive( false );
        }

        // botType picks the kill counter, so the Lion counts as a rat, the Rhinoceros as a fox and
        // the Hippopotamus as a snake.
        Animal( "Lion", new Vector3( 0f, 1f, 12f ), 0, 20, 60 );
        Animal( "Rhinoceros", new Vector3( -10f, 1f, 0f ), 5, 30, 40 );
        Animal( "Hippopotamus", new Vector3( 0f, -3f, 106f ), 6, 20, 60 );
        // The tag "food" puts the Food in Show's food list; the Water's "waterfood" does not.
        Solid( Make( "Food", new Vector3( 0f, 1f, 5f ) ), "food", 1f );
        Solid( Make( "Water", new Vector3( 8f, 1f, 2f ) ), "waterfood", 1f );

        radar = Add<Radar>( "Radar" );
        radar.gr = new GameObject[3];
        // A new Image has colour alpha 0, so Show lists a dot only once its alpha is raised.
        for ( int i = 0; i < radar.gr.Length; i++ ) {
            radar.gr[i] = Add<Image>( "dot" + i, radar.transform ).gameObject;
        }

        // Prefabs: kept out of the scene, as the engine keeps them.
        GameObject rain = Make( "RainDrop", Vector3.zero );
        rain.AddComponent<Rain>();
        // Removed from the scene list, the prefab gets no frames and is not found by name or tag;
        // copies made by Instantiate join the scene with "(Clone)" added to the name.
        Engine.objects.Remove( rain );
        GameObject mushroom = Make( "Mushroom", new Vector3( -5f, 1f, -5f ) );
        Solid( mushroom, "food", 1f );
        // Its clones keep the tag "food" and so appear in Show's food list.
        Engine.objects.Remove( mushroom );

        env = Add<Env>( "Env" );
        env.rain = rain;
        Add<Init>( "Init" ).prefs = new GameObject[] { mushroom };

        Optimizer opt = camera.AddComponent<Optimizer>();
        opt.on = true;
        opt.sqrDist = 900f;
        opt.steps = 2;
        opt.gtag = "Tree";
        foreach ( Vector3 p in new Vector3[] { new Vector3( 10f, 1f, 10f ), new Vector3( 0f, 1f, 40f ), new Vector3( 0f, 1f, -50f ) } ) {
            Make( "Tree", p ).tag = "Tree";
        }

        // Runs Awake on every script of the active objects; had it come before the fields above
        // were set, Awake would see them unset.
        Engine.Load();
    }

    /// <summary>
    /// Rounds to whole frames: 0.5 seconds runs 30 frames, 0.001 runs none, and so does any
    /// negative time.
    /// </summary>
    public void Run( float seconds ) {
        for ( int i = 0; i < Math.Round( seconds * 60 ); i++ ) {
            Engine.Frame( 1f / 60f );
        }
    }

    /// <summary>
    /// Calls a public method of the scripts on "GameManager" by its name, as a UI button does.
    /// </summary>
    public string Press( string method, string arg ) {
        // GameManager is searched before PlayerController, so a name both declare reaches
        // GameManager's method; DeclaredOnly keeps inherited methods such as GetComponent out of
        // reach.
        foreach ( MonoBehaviour script in new MonoBehaviour[] { gm, pc } ) {
            MethodInfo mi = script.GetType().GetMethod( method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
            if ( mi == null ) continue;
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = new object[ps.Length];
            try {
                // Only the first parameter is filled, converted from the text with the invariant
                // culture: "press ChangeState Pause" passes the string "Pause", and a text that
                // cannot become the parameter's type gives the message below. Parameters after the
                // first get null.
                if ( ps.Length > 0 ) args[0] = Convert.ChangeType( arg, ps[0].ParameterType, CultureInfo.InvariantCulture );
            }
            catch ( Exception ) {
                return "bad argument for " + method + ": " + arg;
            }
            // With DoNotWrapExceptions an exception from the called method comes out as itself,
            // not wrapped in a TargetInvocationException.
            mi.Invoke( script, BindingFlags.DoNotWrapExceptions, null, args, null );
            return null;
        }
        return "no such button: " + method;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under every locale.
    /// </summary>
    static bool Number( string s, out float f ) {
        return float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out f );
    }

    /// <summary>
    /// Carries out one command line; returns what it prints, or null.
    /// </summary>
    public string Command( string line ) {
        // Only spaces separate words, and repeated ones are dropped, so "joy  1   0" still works.
        string[] w = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
        float x, y;
        if ( w.Length == 0 ) return null;
        // A joy command with a missing or non-numeric value falls through to the unknown-command
        // message. The axes are stored as typed, with no clamp to -1..1, and GameManager.Update
        // copies them into JoyPos on the next frame.
        if ( w[0] == "joy" && w.Length == 3 && Number( w[1], out x ) && Number( w[2], out y ) ) {
            Input.axes["Horizontal"] = x;
            Input.axes["Vertical"] = y;
            return null;
        }
        if ( w[0] == "run" && w.Length == 2 && Number( w[1], out x ) ) {
            Run( x );
            return null;
        }
        if ( w[0] == "press" && ( w.Length == 2 || w.Length == 3 ) ) return Press( w[1], w.Length == 3 ? w[2] : null );
        if ( w[0] == "show" && w.Length == 1 ) return Show();
        return "unknown command: " + line + "\n" + HELP;
    }

    /// <summary>
    /// The script's own value beside the Bar's pcur and pmax: after SetCurrent(120) on a Bar with
    /// pmax 100 the bracket reads [100/100], whatever number the script holds.
    /// </summary>
    static string BarText( string name, int value, Bar bar ) {
        return name + " " + value + " [" + bar.pcur + "/" + bar.pmax + "]";
    }

    public string Show() {
        PlayerInfo info = gm.playerInfo;
        Transform player = pc.player.transform;
        List<string> lines = new List<string>();
        lines.Add( "state " + gm.gameState + ", level " + info.LevelCurrent + ", mission: " + pc.TEXTMISS.text );
        lines.Add( BarText( "health", pc.healthCurrent, pc.barHealth ) + ", " + BarText( "energy", pc.energyCurrent, pc.barEnergy ) + ", " + BarText( "food", pc.foodCurrent, pc.barFood ) + ", " + BarText( "air", pc.airCurrent, pc.barOO ) );
        lines.Add( "XP " + info.XP + ", player level " + info.PLEVEL + ", win '" + pc.winXP.text + "', evolve '" + pc.evolveXP.text + "': health [" + pc.barHealthE.pcur + "/" + pc.barHealthE.pmax + "] energy [" + pc.barEnergyE.pcur + "/" + pc.barEnergyE.pmax + "] food [" + pc.barFoodE.pcur + "/" + pc.barFoodE.pmax + "]" );
        lines.Add( "kills: rat " + pc.counterRat + ", rabbit " + pc.counterRabbit + ", bird " + pc.counterBird + ", nest " + pc.counterNest + ", stag " + pc.counterStag + ", fox " + pc.counterFox + ", snake " + pc.counterSnake );
        // Only each object's own flag counts, not its parents'.
        lines.Add( "shown:" + string.Concat( Array.ConvertAll( Array.FindAll( shown, g => g.activeSelf ), g => " " + g.name ) ) );
        string played = "";
        foreach ( AudioSource a in sounds ) {
            // A source played three times since the last show prints as "name x3"; the count is
            // then cleared.
            if ( a.played > 0 ) played += " " + a.gameObject.name + ( a.played > 1 ? " x" + a.played : "" );
            a.played = 0;
        }
        lines.Add( "animation " + ( pc.anim.playing ?? "none" ) + ", sounds:" + played );
        // The heading is the y Euler angle, which the stub's Quaternion.Euler keeps within 0..360,
        // rounded to whole degrees.
        lines.Add( "player at " + player.position + ", heading " + player.rotation.eulerAngles.y.ToString( "0", CultureInfo.InvariantCulture ) + ( pc.bFly ? ", flying" : "" ) + ", target " + ( pc.PTC.colobj != null ? pc.PTC.colobj.name : "none" ) );
        string dots = "";
        foreach ( GameObject dot in radar.gr ) {
            if ( dot.GetComponent<Image>().color.a > 0 ) dots += " " + dot.name + " " + dot.transform.localPosition;
        }
        lines.Add( "radar:" + dots );
        string animals = "";
        foreach ( HealthIndicator hi in healthBars ) {
            // BotController destroys an animal whose health reaches 0, its indicator goes with it
            // and then compares equal to null, so dead animals drop out of this list.
            if ( hi != null ) animals += " " + hi.botc.gameObject.name + " " + hi.botc.healthCurrent + "/" + hi.botc.healthMax + " bar " + hi.ind.localScale.x.ToString( "0.00", CultureInfo.InvariantCulture );
        }
        lines.Add( "animals:" + animals );
        // The stub's tag search also returns inactive objects, so trees holds every tree and the
        // active ones are counted apart.
        GameObject[] trees = GameObject.FindGameObjectsWithTag( "Tree" );
        string food = string.Concat( Array.ConvertAll( GameObject.FindGameObjectsWithTag( "food" ), g => " " + g.name ) );
        // Rain drops are counted by the "(Clone)" name that Instantiate gives copies of the
        // RainDrop prefab.
        lines.Add( "rain " + ( env.on ? "on, " + Engine.objects.FindAll( g => g.name == "RainDrop(Clone)" ).Count + " drops" : "off" ) + ", trees shown " + Array.FindAll( trees, g => g.activeSelf ).Length + " of " + trees.Length + ", food:" + food );
        return string.Join( "\n", lines );
    }

    static void Main( string[] args ) {
        int save = Array.IndexOf( args, "--save" );
        // A --save with no path after it is ignored; the path is set before the Host is built, so
        // every load and save goes to that file.
        if ( save >= 0 && save + 1 < args.Length ) PlayerPrefs.path = args[save + 1];
        Host host = new Host( Array.IndexOf( args, "--bird" ) >= 0 );
        Console.WriteLine( HELP );
        string line;
        while ( ( line = Console.ReadLine() ) != null ) {
            // When input comes from a file or pipe, each command is echoed with "> " so the output
            // reads as a transcript.
            if ( Console.IsInputRedirected ) Console.WriteLine( "> " + line );
            string said = host.Command( line );
            if ( said != null ) Console.WriteLine( said );
        }
    }
}
