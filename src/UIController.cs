using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Drives the main menu: difficulty buttons limited by the unlocked level, settings saved in
/// PlayerPrefs, and the info screen.
/// </summary>
public class UIController : MonoBehaviour
{

	public GameManager gameManager;

	public GameObject readmeBox;
	public GameObject buttons;

	public GameObject menuObject_Main;
	public GameObject menuObject_Info;


	public Button Button_Info_Back;

	public Toggle toggle_thumbStickControls;
	public Image image_thumbStickControls;




	public Button Button_Diff0;
	public Button Button_Diff1;
	public Button Button_Diff2;

	public Image ButtonImage_Diff0;
	public Image ButtonImage_Diff1;
	public Image ButtonImage_Diff2;

	public Text Text_Diff0Active;
	public Text Text_Diff1Active;
	public Text Text_Diff2Active;

	public Text Text_Diff0Inactive;
	public Text Text_Diff1Inactive;
	public Text Text_Diff2Inactive;


	public GameObject loadingBar;	// The UI object which contains the slider.
	public Slider progressBar;		// The slider object on the UI which acts as the progress bar.

	void Start ()
	{
		// Make sure the cursor is not locked to the centre.
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		UpdateFirstSelectedButton();

	}

	public void ResetProgress()
	{
		// DeleteAll clears every saved key, including the thumbstick setting and the last played
		// difficulty.
		PlayerPrefs.DeleteAll();
		// Deleting prefs leaves these fields alone, so they are reset here by hand.
		gameManager.difficultyLevel_Unlocked = 0;
		gameManager.difficultyLevel_LastSelected = 0;
		// Refresh the button states before selecting, so the selection lands on the first
		// difficulty, which is always interactable.
		UpdateDifficultyButtonStates();
		UpdateFirstSelectedButton();
	}



	public void ToggleThumbstickButtonPrefs()
	{
		// Update the Gamemanager with the toggle state.
		gameManager.useThumbstickButtons = toggle_thumbStickControls.isOn;

		// Enable/Disable the Thumbstick controls image on the Menu screen accordignly.
		image_thumbStickControls.enabled = toggle_thumbStickControls.isOn;


		// Update the player preference.
		if(toggle_thumbStickControls.isOn)
		{
			// PlayerPrefs has no bool type, so the toggle is stored as 1 or 0.
			PlayerPrefs.SetInt("useThumbstickButtons", 1);

		}
		else
		{
			PlayerPrefs.SetInt("useThumbstickButtons", 0);
		}

		// Save writes to disk now rather than waiting for the application to quit.
		PlayerPrefs.Save();
	}


	/// <summary>
	/// A value outside 0 to 2 selects nothing, leaving a controller with no starting focus.
	/// </summary>
	public void UpdateFirstSelectedButton()
	{
		// Update the first button selected ready for using a controller.
		if(gameManager.difficultyLevel_LastSelected == 0)
		{
			Button_Diff0.Select();
			// OnSelect(null) also applies the button's selected visual state at once.
			Button_Diff0.OnSelect(null);
		}

		if(gameManager.difficultyLevel_LastSelected == 1)
		{
			Button_Diff1.Select();
			Button_Diff1.OnSelect(null);
		}

		if(gameManager.difficultyLevel_LastSelected == 2)
		{
			Button_Diff2.Select();
			Button_Diff2.OnSelect(null);
		}

	}

	/// <summary>
	/// Difficulties unlock in order: a level and every level below it are playable. Locked ones
	/// hide their image and show inactive text. A value outside 0 to 2 leaves the controls
	/// unchanged.
	/// </summary>
	public void UpdateDifficultyButtonStates()
	{
		if(gameManager.difficultyLevel_Unlocked == 0)
		{
			Button_Diff0.interactable = true;
			Button_Diff1.interactable = false;
			Button_Diff2.interactable = false;

			ButtonImage_Diff0.enabled = true;
			ButtonImage_Diff1.enabled = false;
			ButtonImage_Diff2.enabled = false;

			Text_Diff0Active.enabled = true;
			Text_Diff1Active.enabled = false;
			Text_Diff2Active.enabled = false;

			Text_Diff0Inactive.enabled = false;
			Text_Diff1Inactive.enabled = true;
			Text_Diff2Inactive.enabled = true;
		}

		if(gameManager.difficultyLevel_Unlocked == 1)
		{
			Button_Diff0.interactable = true;
			Button_Diff1.interactable = true;
			Button_Diff2.interactable = false;

			ButtonImage_Diff0.enabled = true;
			ButtonImage_Diff1.enabled = true;
			ButtonImage_Diff2.enabled = false;

			Text_Diff0Active.enabled = true;
			Text_Diff1Active.enabled = true;
			Text_Diff2Active.enabled = false;

			Text_Diff0Inactive.enabled = false;
			Text_Diff1Inactive.enabled = false;
			Text_Diff2Inactive.enabled = true;
		}

		if(gameManager.difficultyLevel_Unlocked == 2)
		{
			Button_Diff0.interactable = true;
			Button_Diff1.interactable = true;
			Button_Diff2.interactable = true;

			ButtonImage_Diff0.enabled = true;
			ButtonImage_Diff1.enabled = true;
			ButtonImage_Diff2.enabled = true;

			Text_Diff0Active.enabled = true;
			Text_Diff1Active.enabled = true;
			Text_Diff2Active.enabled = true;

			Text_Diff0Inactive.enabled = false;
			Text_Diff1Inactive.enabled = false;
			Text_Diff2Inactive.enabled = false;
		}
	}


	/// <summary>
	/// Saved under diffLastPlayed and written at once, so the choice persists even if the game is
	/// closed abruptly.
	/// </summary>
	public void SetDifficulty(int difficulty)
	{
		// Update the the Game manager difficulty.
		gameManager.difficultyLevel_Current = difficulty;

		// Update the player prefs (save it for a later time)
		PlayerPrefs.SetInt("diffLastPlayed", difficulty);
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Gameplay starts by switching GameManager objects on and off, not by loading a scene.
	/// </summary>
	public void PressPlayButton(int sceneNum)
	{
		// Lock and hide the cursor for weapon use in game.
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;


		// Hide the menu buttons.
		buttons.SetActive(false);

		// Hide the ReadMe box.
		readmeBox.SetActive(false);

		// Show the gameplay scene
		gameManager.scene_Gameplay.SetActive(true);

		// hide the menu
		gameManager.scene_Menu.SetActive(false);
	}


	public void PressQuitButton()
	{
		// Application.Quit has no effect in the Editor.
		Application.Quit();
	}

	public void GotoInfoScreen()
	{
		menuObject_Info.SetActive(true);
		menuObject_Main.SetActive(false);

		// Select the Back button so a controller can leave the info screen straight away.
		Button_Info_Back.Select();
		Button_Info_Back.OnSelect(null);
	}

	public void GotoMainMenuScreen()
	{
		menuObject_Main.SetActive(true);
		menuObject_Info.SetActive(false);

		// Focus is restored to a difficulty button, because the Back button is now hidden.
		UpdateFirstSelectedButton();

	}

	IEnumerator LoadAsync (int sceneIndex)
	{
		// The Application loads the Scene in the background as the current Scene runs.
		AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(sceneIndex);


		// Wait until the last operation has finished.
		while (!loadingOperation.isDone)
		{
			// Calculate out slider position to 0 -> 1 range.
			float progress =  Mathf.Clamp01(loadingOperation.progress / 0.9f);

			// Set the slider to reflect our progess as a percentage. (0 -> 1).
			progressBar.value = progress;

			yield return null;
		}
	}
}
