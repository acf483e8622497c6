/*
 * Main menu logic called from UI buttons and pointer events: level select and credits slide in
 * through animator bools, settings and exit confirmation are panels switched on and off, the exit
 * text jitters while hovered, the slider sets global volume, and levels load by scene name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public GameObject levelSelectPanel;
    public GameObject menuPanel;
    public Transform rotator;
    public GameObject settingsPanel;
    public GameObject creditsPanel;
    public GameObject exitPanel;
    public GameObject fadePanel;
    public GameObject shakeText;
    public Canvas menuCanvas;
    public Animator rotatorAnim;
    public Animator slideAnim;
    public Button levelSelectButton;
    public Button settingsButton;
    public Button creditsButton;
    public Button exitButton;
    public Slider volumeSlider;

    private bool shake;
    private bool creditsShown;

    // Update is called once per frame
    void Update()
    {
        if(shake)
        {
            // Each axis gets a fresh offset between -2 and 2 every frame from (value - 0.5) * 4.
            shakeText.transform.localPosition = new Vector3(Random.value - .5f, Random.value - .5f, Random.value - .5f) * 4;
        }    
    }

    public void ShowLevelSelect()
    {
        // Level select sets the menu canvas to sorting order 0 and credits set it to 1, so each
        // view fixes the layering before animating.
        menuCanvas.sortingOrder = 0;
        rotatorAnim.SetBool("ShowLevels", true);
    }

    public void HideLevelSelect()
    {
        rotatorAnim.SetBool("ShowLevels", false);
    }
   
    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ShowSettings()
    {
        settingsPanel.SetActive(true);
    }

    public void HideSettings()
    {
        settingsPanel.SetActive(false);
    }

    public void OnVolumeChange()
    {
        // AudioListener.volume scales all audio in the application, not only the menu.
        AudioListener.volume = volumeSlider.value;
    }

    public void ToggleCredits()
    {
        menuCanvas.sortingOrder = 1;
        // The flag is read before it flips: if credits were showing they are about to hide, so
        // level select is re-enabled; otherwise it is disabled while credits slide in.
        levelSelectButton.interactable = slideAnim.GetBool("ShowCredits");
        slideAnim.SetBool("ShowCredits", !(slideAnim.GetBool("ShowCredits")));
    }

    public void ShowExitText()
    {
        // The fade panel is always shown and hidden together with the exit panel.
        exitPanel.SetActive(true);
        fadePanel.SetActive(true);
    }

    public void HideExitText()
    {
        exitPanel.SetActive(false);
        fadePanel.SetActive(false);
    }

    public void OnHoverExitText()
    {
        shake = true;
    }

    public void OnExitHoverExitText()
    {
        // Once shake clears, Update stops moving the text, so it stays at its last offset.
        shake = false;
    }

    public void Quit()
    {
        Application.Quit();
    }
    
}
