/*
 * Holds the current level name and UI panels and controls global time: Victory freezes time and
 * swaps panels, TogglePause flips time between stopped and normal, and scene loads restore normal
 * time first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public GameObject tutorialPanel;
    public GameObject optionsPanel;
    public GameObject victoryPanel;
    public int level;
    public string currentLevel;

    public bool forceVictory;

    private void Start() {
    }

    private void Update() {
        // While the flag stays set, Victory runs again every frame.
        if(forceVictory) {
            Victory();
        }
    }

    public void Victory()
    {
        optionsPanel.SetActive(false);
        victoryPanel.SetActive(true);
        Time.timeScale = 0;
    }

    public void TogglePause()
    {
        if(Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

    public void LoadScene(string scene)
    {
        // Time.timeScale is global and survives scene loads, so it is reset here or the new scene
        // would start frozen after a victory or pause.
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
    }

    public void ResetLevel()
    {
        LoadScene(currentLevel);
    }
}
