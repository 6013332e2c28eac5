/*
 * Main menu button handlers: start loads the game scene, exit quits, and the SFX toggle flips the
 * "sfx" PlayerPrefs value between ON and OFF (ON when unset), which Damager and EnemyController
 * read when they start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public TextMeshProUGUI sfxText;

    private bool sfx;
    
    void Start() {
        sfx = PlayerPrefs.GetString("sfx", "ON").Equals("ON");
        if(!sfx) {
            sfxText.text = "SFX are OFF";
        }
    }

    public void ClickStart() {
        SceneManager.LoadScene("main_scene");
    }

    public void ClickExit() {
        Application.Quit();
    }

    public void ClickSFX() {
        if(sfx) {
            PlayerPrefs.SetString("sfx", "OFF");
            sfxText.text = "SFX are OFF";
        } else {
            PlayerPrefs.SetString("sfx", "ON");
            sfxText.text = "SFX are ON";
        }
        sfx = !sfx;

    }
}
