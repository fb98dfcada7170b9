/*
 * Holds the current, unlocked and last-selected difficulty, plus per-difficulty room-grid bounds
 * and room targets, and on Start loads the saved preferences into the menu UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour{

    public enum Difficulty { Easy = 0, Medium = 1, Hard = 2 }

    public int difficultyLevel_Current;
    public int difficultyLevel_Unlocked;
    public int difficultyLevel_LastSelected;
    public int menuState = 1;

    public bool useThumbstickButtons = true;

    public int rows_min_diff0 = 2;
    public int rows_max_diff0 = 3;
    public int cols_min_diff0 = 2;
    public int cols_max_diff0 = 3;

    public int rows_min_diff1 = 2;
    public int rows_max_diff1 = 3;
    public int cols_min_diff1 = 2;
    public int cols_max_diff1 = 4;

    public int rows_min_diff2 = 2;
    public int rows_max_diff2 = 4;
    public int cols_min_diff2 = 2;
    public int cols_max_diff2 = 4;

    public int desiredRooms_diff0 = 40;
    public int desiredRooms_diff1 = 60;
    public int desiredRooms_diff2 = 80;

    public GameObject scene_Gameplay;
    public GameObject scene_Menu;

    public UIController UIControl;


    void Start(){
        UpdateMenuState();
    }

    public void UpdateMenuState(){
        // The PlayerPrefs defaults turn thumbstick buttons on and leave only difficulty 0 unlocked
        // when nothing is saved; LevelEndZone writes the same diffUnlocked key.
        useThumbstickButtons = PlayerPrefs.GetInt("useThumbstickButtons",1) == 1;
        UIControl.toggle_thumbStickControls.isOn = useThumbstickButtons;
        difficultyLevel_Unlocked = PlayerPrefs.GetInt("diffUnlocked",0);
        difficultyLevel_LastSelected = PlayerPrefs.GetInt("diffLastPlayed",0);
        
        // Runs after the prefs are read so the buttons reflect the loaded unlock state.
        UIControl.UpdateDifficultyButtonStates();
    }
}
