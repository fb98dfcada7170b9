/*
 * Ends a level when the player first enters its trigger. It switches the radio tower's sounds and
 * light, shows the win image, may unlock and save the next difficulty, then loads nextLevelName
 * seven seconds later. Start looks up the UI objects and GameManager by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelEndZone : MonoBehaviour
{
    public GameManager gameManager;
    public string nextLevelName;
    public GameObject UI_YouWin;
    public GameObject UI_DifficultyUnlocked;
    public GameObject UI_BeatenImpossible;
    public AudioSource audSrc_Hum;
    public AudioSource audSrc_Signal;
    public AudioClip radioHum_Shutdown;
    public AudioClip radio_ActivateSwitch;
    public AudioClip music_Win;
    public RadioTower towerLight;
    private bool hasBeenDeactivated;

    void Start(){
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        UI_YouWin = GameObject.Find("UI_YouWon");
        UI_DifficultyUnlocked = GameObject.Find("UI_DifficultyUnlocked");
        UI_BeatenImpossible = GameObject.Find("UI_BeatenImpossible");
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player" && !hasBeenDeactivated){
            audSrc_Hum.Stop();
            audSrc_Hum.PlayOneShot(radioHum_Shutdown,1.0f);
            audSrc_Signal.Stop();
            audSrc_Signal.PlayOneShot(radio_ActivateSwitch,0.8f);
            audSrc_Signal.PlayOneShot(music_Win,1.0f);
            // Copying the on intensity into the off intensity gives both states of the tower light
            // the same brightness.
            towerLight.lightOffIntensity = towerLight.lightOnIntensity;
            GetComponentInChildren<Light>().color = Color.green;
            UI_YouWin.GetComponent<UnityEngine.UI.Image>().enabled = true;

            Invoke("WinLevel",1.2f);
            // The next difficulty unlocks only when the level is played at the highest unlocked
            // one and that is below 2: unlocked 1 and current 1 becomes 2 and is saved. Finishing
            // at 2 shows the beaten-hard banner instead; a lower difficulty changes nothing.
            if(gameManager.difficultyLevel_Unlocked == gameManager.difficultyLevel_Current && gameManager.difficultyLevel_Unlocked < 2){
                gameManager.difficultyLevel_Unlocked += 1;
                UI_DifficultyUnlocked.GetComponent<UnityEngine.UI.Image>().enabled = true;
                UI_DifficultyUnlocked.GetComponent<AudioSource>().enabled = true;
                PlayerPrefs.SetInt("diffUnlocked",gameManager.difficultyLevel_Unlocked);
                PlayerPrefs.Save();
            } else if (gameManager.difficultyLevel_Current == 2){
                UI_BeatenImpossible.GetComponent<UnityEngine.UI.Image>().enabled = true;
                UI_BeatenImpossible.GetComponent<AudioSource>().enabled = true;
            }

            StartCoroutine(LoadNextLevel(nextLevelName,7.0f));
            // The flag makes every later trigger entry ignored.
            hasBeenDeactivated = true;
        }
    }

    void WinLevel(){
    }

    IEnumerator LoadNextLevel(string levelName, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // WaitForSeconds counts scaled time; the scale is reset to 1 before loading so the next
        // scene starts at normal speed.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(levelName);
    }
	
}
