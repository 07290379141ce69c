/*
 * Drives the game through a Host: each test builds one, sends it text commands (button presses,
 * joystick values, "run" with a number of seconds) and then checks player, animal, interface and
 * saved state. Start replaces the host but keeps the same PlayerPrefs file, so values saved by one
 * host are read by the next one in the same test. Each test gets its own prefs file, which is
 * deleted afterwards, so saves never carry from one test to another.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene and the engine's clock are global: one test at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each job through the start program's scene, frames and button presses.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// Replaced by every Start, so the helpers below always read the newest host.
    /// </summary>
    Host host;

    public GameTests() {
        // xUnit makes a new instance for each test, so a fresh Guid gives each test its own empty
        // save file; prefs written before Start are what the new host loads.
        PlayerPrefs.path = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".prefs" );
    }

    public void Dispose() {
        // xUnit calls this after each test; File.Delete does not throw when the file was never
        // written.
        File.Delete( PlayerPrefs.path );
    }

    void Start( bool bird = false ) {
        // The save file is left in place, so a second Start in one test sees what the first host
        // saved. The bird flag is only set by the flying test.
        host = new Host( bird );
    }

    void Do( params string[] lines ) {
        foreach ( string line in lines ) {
            // A non-null reply from Command fails the test at once, and the rest of the batch is
            // not sent.
            Assert.Null( host.Command( line ) );
        }
    }

    // A fresh save plays level 1, paused until the tutorial's button.
    void Play( bool bird = false ) {
        Start( bird );
        // The short run lets a frame pass after the state change, before the test reads anything.
        Do( "press ChangeState Game", "run 0.1" );
    }

    // Walks to the lion and attacks it until its 20 health is gone.
    void KillLion() {
        // Walking forward for 1.7 seconds puts the lion in reach, as AttackHitsTheAnimalInReach
        // shows.
        Do( "joy 0 1", "run 1.7", "joy 0 0" );
        // Each hit takes 5, so four hits spaced 0.9 seconds apart take 4 × 5 = 20.
        for ( int i = 0; i < 4; i++ ) {
            Do( "press PlayerAttack", "run 0.9" );
        }
    }

    Vector3 Position() {
        return host.pc.player.transform.position;
    }

    BotController Bot( int i ) {
        return host.healthBars[i].botc;
    }

    int Played( string sound ) {
        // Throws if no object has that name; played is that AudioSource's own count of plays.
        return GameObject.Find( sound ).GetComponent<AudioSource>().played;
    }

    [Fact]
    public void LevelStartLoadsSaveMissionAndSpawn() {
        PlayerPrefs.SetInt( "PLEVEL", 3 );
        Start();
        Assert.Equal( GameManager.TGameState.Pause, host.gm.gameState );
        Assert.Equal( "Find and kill lion", host.pc.TEXTMISS.text );
        Assert.Equal( 25, host.pc.healthCurrent );
        Assert.Equal( 25, host.pc.foodCurrent );
        Assert.Equal( 2, host.gm.playerInfo.PLEVEL );
        // The game is still paused, so the joystick leaves z at 0 until ChangeState Game is
        // pressed.
        Do( "joy 0 1", "run 1" );
        Assert.Equal( 0f, Position().z );
        Do( "press ChangeState Game", "run 1" );
        Assert.True( Position().z > 5f );

        // Starting again with LevelCurrent 2 skips the pause and the tutorial and places the
        // player at L2TR.
        PlayerPrefs.SetInt( "PHEALTH", 40 );
        PlayerPrefs.SetInt( "LevelCurrent", 2 );
        Start();
        Assert.Equal( GameManager.TGameState.Game, host.gm.gameState );
        Assert.Equal( "Find and kill hippopotamus", host.pc.TEXTMISS.text );
        Assert.Equal( 40, host.pc.healthCurrent );
        Assert.Equal( host.pc.L2TR.position, Position() );
        Assert.False( GameObject.Find( "TUTOR1" ) != null );
    }

    [Fact]
    public void JoystickTurnsAndWalksThePlayer() {
        Play();
        // A sideways joystick only turns the player (yaw 90, checked to one decimal place), while
        // x stays at 0.
        Do( "joy 1 0", "run 0.5" );
        Assert.Equal( 90f, host.pc.player.transform.rotation.eulerAngles.y, 1 );
        Assert.Equal( 0f, Position().x );
        // Ground speed is runSpeed a second, whatever the frame rate.
        float speed = host.pc.runSpeed;
        // After the turn, forward input walks along +x, so one second covers about runSpeed with z
        // unchanged.
        Do( "joy 0 1", "run 1" );
        Assert.InRange( Position().x, speed - 0.1f, speed + 0.1f );
        Assert.Equal( 0f, Position().z, 2 );
        // Backward input for half a second takes x more than one unit back.
        Do( "joy 0 -1", "run 0.5" );
        Assert.True( Position().x < speed - 1f );
    }

    [Fact]
    public void UnderWaterAirFallsThenDrowningCostsHealth() {
        PlayerPrefs.SetInt( "LevelCurrent", 2 );
        Start();
        // Level 2 starts under water: after 10 seconds air has fallen below 80, but health is
        // untouched.
        Do( "run 10" );
        Assert.True( host.pc.airCurrent < 80 );
        Assert.Equal( 25, host.pc.healthCurrent );
        Assert.True( host.pc.swimBtn.activeSelf );
        // After 45 seconds in all, air is at 0 and health drops; the health bar's pcur shows the
        // same value.
        Do( "run 35" );
        Assert.Equal( 0, host.pc.airCurrent );
        Assert.True( host.pc.healthCurrent < 25 );
        Assert.Equal( host.pc.barHealth.pcur, host.pc.healthCurrent );
    }

    [Fact]
    public void SwimButtonSwimsForward() {
        PlayerPrefs.SetInt( "LevelCurrent", 2 );
        Start();
        // Half a second later the player has passed z 105 and the hippopotamus is the trigger's
        // object.
        Do( "press SwimSet true", "run 1" );
        Assert.True( Position().z > 105f );
        Assert.Equal( "Hippopotamus", host.pc.PTC.colobj.name );
    }

    [Fact]
    public void AirRefillsOutOfTheWater() {
        PlayerPrefs.SetInt( "LevelCurrent", 2 );
        Start();
        Do( "run 2" );
        Assert.True( host.pc.airCurrent < 100 );
        // Three seconds of walking lift the player above waterHeight; two more seconds refill air
        // to 100 and hide the swim button.
        Do( "joy 0 1", "run 3", "joy 0 0", "run 2" );
        Assert.True( Position().y > host.pc.waterHeight );
        Assert.Equal( 100, host.pc.airCurrent );
        Assert.False( host.pc.swimBtn.activeSelf );
    }

    [Fact]
    public void BirdFliesUpAndDives() {
        Play( true );
        // Flying for one second climbs above 1.2 and moves forward; leaving flight with the
        // joystick held back for a second lowers the height.
        Do( "press PlayerSetFly true", "run 1" );
        Assert.True( Position().y > 1.2f );
        Assert.True( Position().z > 5f );
        float y = Position().y;
        Do( "press PlayerSetFly false", "joy 0 -1", "run 1" );
        Assert.True( Position().y < y );
    }

    [Fact]
    public void HungerEmptiesFoodThenCostsHealth() {
        Play();
        // Food falls first and health stays at 25; only after 100 seconds, with food at 0, does
        // health drop.
        Do( "run 30" );
        Assert.True( host.pc.foodCurrent < 25 );
        Assert.Equal( 25, host.pc.healthCurrent );
        Do( "run 70" );
        Assert.Equal( 0, host.pc.foodCurrent );
        Assert.True( host.pc.healthCurrent < 25 );
    }

    [Fact]
    public void AttackHitsTheAnimalInReach() {
        Play();
        // From the spawn point the lion is out of reach, so its health stays at 20.
        Do( "press PlayerAttack", "run 0.9" );
        Assert.Equal( 20, Bot( 0 ).healthCurrent );
        Do( "joy 0 1", "run 1.7", "joy 0 0" );
        int energy = host.pc.energyCurrent;
        // No time passes after this press, yet the hit already costs the lion 5 health and the
        // player 5 energy.
        Do( "press PlayerAttack" );
        Assert.Equal( 15, Bot( 0 ).healthCurrent );
        Assert.Equal( energy - 5, host.pc.energyCurrent );
        Assert.Equal( 1, Played( "soundPunch" ) );
        // A second press with no time passing does nothing.
        Do( "press PlayerAttack" );
        Assert.Equal( 15, Bot( 0 ).healthCurrent );
    }

    [Fact]
    public void KillCountsItsKindGivesXPAndRemovesTheAnimal() {
        Play();
        // Setting a bot's health to 0 and running one frame counts the kill as a fox worth 40 XP
        // and removes its health bar.
        Bot( 1 ).healthCurrent = 0;
        Do( "run 0.1" );
        Assert.Equal( 1, host.pc.counterFox );
        Assert.Equal( 40, host.pc.GetXP() );
        Assert.True( host.healthBars[1] == null );
        Assert.Equal( GameManager.TGameState.Game, host.gm.gameState );
        KillLion();
        // The lion counts as a rat and brings XP from 40 to 100, so it is worth 60; one Animal is
        // left.
        Assert.Equal( 1, host.pc.counterRat );
        Assert.Equal( 100, host.pc.GetXP() );
        Assert.Single( GameObject.FindGameObjectsWithTag( "Animal" ) );
    }

    [Fact]
    public void EatingTheFoodAndDrinkingTheWater() {
        Play();
        // Walking 0.45 seconds reaches the food. Eating adds 3 to health and to food (25 to 28),
        // removes Food and hides its button.
        Do( "joy 0 1", "run 0.45", "joy 0 0", "run 0.1" );
        Assert.True( host.pc.btnFood.activeSelf );
        Do( "press PlayerFood", "run 1" );
        Assert.Equal( 28, host.pc.healthCurrent );
        Assert.Equal( 28, host.pc.foodCurrent );
        Assert.Null( GameObject.Find( "Food" ) );
        Assert.False( host.pc.btnFood.activeSelf );
        Assert.Equal( 1, Played( "soundEat" ) );

        // Turning right and walking to the water, drinking adds another 3 health (28 to 31).
        Do( "joy 1 0", "run 0.5", "joy 0 1", "run 1.1", "joy 0 0", "run 0.1" );
        Assert.True( host.pc.btnwater.activeSelf );
        Do( "press PlayerFood", "run 1" );
        Assert.Equal( 31, host.pc.healthCurrent );
        Assert.Equal( 1, Played( "soundDrink" ) );
    }

    [Fact]
    public void DrinkingOnlyOnceIn30Seconds() {
        Play();
        Do( "joy 1 0", "run 0.5", "joy 0 1", "run 1.2", "joy 0 0", "run 0.1", "press PlayerFood", "run 1" );
        Assert.Equal( 28, host.pc.healthCurrent );
        // A second drink inside 30 seconds leaves health at 28 and hides the water button; it
        // shows again after 30 seconds.
        Do( "press PlayerFood", "run 1" );
        Assert.Equal( 28, host.pc.healthCurrent );
        Assert.False( host.pc.btnwater.activeSelf );
        Do( "run 30" );
        Assert.True( host.pc.btnwater.activeSelf );
    }

    [Fact]
    public void FoodButtonWaitsForTheAttack() {
        Play();
        // Pressing food 0.3 seconds into an attack does not eat; a later press does.
        Do( "joy 0 1", "run 0.45", "joy 0 0", "run 0.1", "press PlayerAttack", "run 0.3", "press PlayerFood", "run 1" );
        Assert.NotNull( GameObject.Find( "Food" ) );
        Do( "press PlayerFood", "run 1" );
        Assert.Null( GameObject.Find( "Food" ) );
    }

    [Fact]
    public void LastToEnterTheTriggerIsTheTarget() {
        Play();
        // After 0.45 seconds the food is the target; 1.2 seconds more and the lion, entered last,
        // replaces it.
        Do( "joy 0 1", "run 0.45" );
        Assert.Equal( "food", host.pc.PTC.coltag );
        Do( "run 1.2" );
        Assert.Equal( "Lion", host.pc.PTC.colobj.name );
        Assert.Equal( "Animal", host.pc.PTC.coltag );
    }

    [Fact]
    public void WinningTheMissionSavesTheNextLevel() {
        Play();
        // Killing the lion completes level 1's mission: the game menu is gone and the win screen
        // shows the lion's 60 XP.
        KillLion();
        Assert.Equal( GameManager.TGameState.Win, host.gm.gameState );
        Assert.Null( GameObject.Find( "GameMenu" ) );
        Assert.Equal( "XP 60", host.pc.winXP.text );
        Assert.Equal( 1, Played( "soundWin" ) );
        // The next start reads the saved LevelCurrent 2 and shows level 2's mission.
        Start();
        Assert.Equal( 2, host.gm.playerInfo.LevelCurrent );
        Assert.Equal( "Find and kill hippopotamus", host.pc.TEXTMISS.text );
    }

    [Fact]
    public void DyingLosesAndSavesThe25s() {
        // With 1 health on level 3, one hit within 3.1 seconds loses the game.
        PlayerPrefs.SetInt( "PHEALTH", 1 );
        PlayerPrefs.SetInt( "PENERGY", 80 );
        PlayerPrefs.SetInt( "LevelCurrent", 3 );
        Start();
        Do( "run 3.1" );
        Assert.Equal( GameManager.TGameState.Lose, host.gm.gameState );
        Assert.Equal( 1, Played( "soundPlayerDamage" ) );
        float z = Position().z;
        // After losing, the joystick no longer moves the player.
        Do( "joy 0 1", "run 1" );
        Assert.Equal( z, Position().z );
        // The loss saves 25 health and 25 energy and keeps the level at 3.
        Assert.Equal( 25, PlayerPrefs.GetInt( "PENERGY" ) );
        Assert.Equal( 25, PlayerPrefs.GetInt( "PHEALTH" ) );
        Assert.Equal( 3, PlayerPrefs.GetInt( "LevelCurrent" ) );
    }

    [Fact]
    public void XPRaisesThePlayerLevel() {
        Play();
        // 301 XP raises the player level to 2 after one frame and plays the coin sound.
        host.pc.SetXP( 301 );
        Do( "run 0.1" );
        Assert.Equal( 2, host.gm.playerInfo.PLEVEL );
        Assert.Equal( "2", host.pc.counterLEVEL.text );
        Assert.Equal( 1, Played( "soundCoin" ) );
    }

    [Fact]
    public void BuyXPEvolvesAStatForTheNextStart() {
        Play();
        KillLion();
        // The lion's 60 XP pays 50 for health, leaving 10, and the evolve bar goes from 25 to 30;
        // the next Start begins with that 30.
        Do( "press BuyXP health" );
        Assert.Equal( 10, host.gm.playerInfo.XP );
        Assert.Equal( 30, host.pc.barHealthE.pcur );
        Assert.Equal( "XP 10", host.pc.evolveXP.text );
        Start();
        Assert.Equal( 30, host.pc.healthCurrent );
    }

    [Fact]
    public void BuyXPSpendsNothingWhenShortOrAtTheTop() {
        PlayerPrefs.SetInt( "PHEALTH", 100 );
        PlayerPrefs.SetInt( "PENERGY", 25 );
        Play();
        host.pc.SetXP( 40 );
        // Health is already 100, so that buy is refused; energy costs 20 (40 to 20) and rises from
        // 25 to 30.
        Do( "press BuyXP health", "press BuyXP energy" );
        Assert.Equal( 20, host.gm.playerInfo.XP );
        Assert.Equal( 30, host.pc.barEnergyE.pcur );
        // The food buy is refused with 20 XP.
        Do( "press BuyXP food" );
        Assert.Equal( 20, host.gm.playerInfo.XP );
        host.pc.SetXP( 60 );
        // Even with 60 XP, health at 100 is not raised, and the saved value stays 100.
        Do( "press BuyXP health" );
        Assert.Equal( 60, host.gm.playerInfo.XP );
        Assert.Equal( 100, PlayerPrefs.GetInt( "PHEALTH" ) );
    }

    [Fact]
    public void AnimationFollowsTheState() {
        Play();
        Assert.Equal( "idleLookAround", host.pc.anim.playing );
        // Idle, walking, attacking and walking again after the attack each play their own clip.
        Do( "joy 0 1", "run 0.2" );
        Assert.Equal( "walk", host.pc.anim.playing );
        Do( "joy 0 0", "press PlayerAttack", "run 0.1" );
        Assert.Equal( "TuskComboAttack", host.pc.anim.playing );
        Do( "run 5", "joy 0 1", "run 0.2" );
        Assert.Equal( "amble", host.pc.anim.playing );
    }

    [Fact]
    public void RadarLightsTheAnimalsInRange() {
        Play();
        // Animals in range show red dots and the third dot is transparent; dot 0 sits at (0, 12,
        // 0).
        Color[] dots = Array.ConvertAll( host.radar.gr, g => g.GetComponent<UnityEngine.UI.Image>().color );
        Assert.Equal( Color.red, dots[0] );
        Assert.Equal( Color.red, dots[1] );
        Assert.Equal( 0f, dots[2].a );
        Assert.Equal( new Vector3( 0f, 12f, 0f ), host.radar.gr[0].transform.localPosition );
        // A dead animal's dot turns transparent after one frame.
        Bot( 0 ).healthCurrent = 0;
        Do( "run 0.1" );
        Assert.Equal( 0f, host.radar.gr[0].GetComponent<UnityEngine.UI.Image>().color.a );
    }

    [Fact]
    public void HealthBarOverTheAnimalFollowsItsHealth() {
        Play();
        // With 5 of 20 health the front bar scales to 5 / 20 = 0.25 and the back bar to 1 − 0.25 =
        // 0.75.
        Bot( 0 ).healthCurrent = 5;
        Do( "run 0.1" );
        Assert.Equal( 0.25f, host.healthBars[0].ind.localScale.x );
        Assert.Equal( 0.75f, host.healthBars[0].indb.localScale.x );
        // Health below zero removes the bar.
        Bot( 0 ).healthCurrent = -5;
        Do( "run 0.1" );
        Assert.True( host.healthBars[0] == null );
    }

    [Fact]
    public void RainFallsAroundThePlayerForItsSpell() {
        Play();
        // Rain is switched on for one second. After half a second, every drop is within 6 units of
        // the player.
        host.env.on = true;
        host.env.raint = 1f;
        Do( "run 0.5" );
        GameObject[] drops = Array.FindAll( Engine.objects.ToArray(), g => g.name == "RainDrop(Clone)" );
        Assert.NotEmpty( drops );
        Assert.All( drops, d => Assert.True( Vector3.Distance( d.transform.position, Position() ) < 6f ) );
        // Two seconds later, the rain is off and no drops remain.
        Do( "run 2" );
        Assert.False( host.env.on );
        Assert.DoesNotContain( Engine.objects, g => g.name == "RainDrop(Clone)" );
    }

    [Fact]
    public void FarObjectsAreHiddenAndShownAgainNearby() {
        Play();
        // Tree 0 is active at the start and trees 1 and 2 are hidden; after three seconds of
        // walking, tree 1 is active.
        GameObject[] trees = GameObject.FindGameObjectsWithTag( "Tree" );
        Assert.True( trees[0].activeSelf );
        Assert.False( trees[1].activeSelf );
        Assert.False( trees[2].activeSelf );
        Do( "joy 0 1", "run 3" );
        Assert.True( trees[1].activeSelf );
    }

    [Fact]
    public void InitSpawnsItsPrefabIntoTheScene() {
        // Start alone, without pressing ChangeState, places a food-tagged Mushroom clone at (-5,
        // 1, -5).
        Start();
        GameObject mushroom = GameObject.Find( "Mushroom(Clone)" );
        Assert.Equal( "food", mushroom.tag );
        Assert.Equal( new Vector3( -5f, 1f, -5f ), mushroom.transform.position );
    }
}
