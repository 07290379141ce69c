using UnityEngine;

/// <summary>
/// The player's saved data: stats, player level and the level being played.
/// </summary>
public class PlayerInfo {
    public int XP;
    public int PLEVEL;
    public int PHEALTH;
    public int PENERGY;
    public int PFOOD;
    public int LevelCurrent;
}

/// <summary>
/// Holds the game state and the player's data, loads and saves it, and reads the joystick.
/// </summary>
public class GameManager:MonoBehaviour {

    public enum TGameState { Game, Pause, Win, Lose }

    public TGameState gameState;

    // Made here, not in Awake: PlayerController.Awake loads into it.
    public PlayerInfo playerInfo = new PlayerInfo();

    // The on-screen joystick: x turns, y goes forward or back, each from -1 to 1.
    public Vector2 JoyPos;

    const int LEVELS = 8;

    public void ChangeState( string s ) {
        gameState = (TGameState)System.Enum.Parse( typeof( TGameState ), s );
    }

    /// <summary>
    /// With nothing saved, level 1 is played and the stats are 0.
    /// </summary>
    public void LoadPlayerData() {
        playerInfo.PHEALTH = PlayerPrefs.GetInt( "PHEALTH" );
        playerInfo.PENERGY = PlayerPrefs.GetInt( "PENERGY" );
        playerInfo.PFOOD = PlayerPrefs.GetInt( "PFOOD" );
        playerInfo.PLEVEL = PlayerPrefs.GetInt( "PLEVEL" );
        playerInfo.LevelCurrent = PlayerPrefs.GetInt( "LevelCurrent", 1 );
    }

    public void SavePlayerData() {
        PlayerPrefs.SetInt( "PHEALTH", playerInfo.PHEALTH );
        PlayerPrefs.SetInt( "PENERGY", playerInfo.PENERGY );
        PlayerPrefs.SetInt( "PFOOD", playerInfo.PFOOD );
        PlayerPrefs.SetInt( "PLEVEL", playerInfo.PLEVEL );
        PlayerPrefs.SetInt( "LevelCurrent", playerInfo.LevelCurrent );
    }

    /// <summary>
    /// The level is won: the next start plays the next one.
    /// </summary>
    public void Win() {
        ChangeState( "Win" );
        if ( playerInfo.LevelCurrent < LEVELS ) {
            playerInfo.LevelCurrent++;
        }
        SavePlayerData();
    }

    public void Lose() {
        ChangeState( "Lose" );
        SavePlayerData();
    }

    void Update() {
        JoyPos = new Vector2( Input.GetAxis( "Horizontal" ), Input.GetAxis( "Vertical" ) );
    }
}
