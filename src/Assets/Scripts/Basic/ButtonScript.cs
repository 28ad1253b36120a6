/*
 * Main-menu handlers, meant to be wired to UI buttons. NewGame switches scenes and QuitGame closes
 * the application. Each Show/Hide pair swaps the primary canvas with one sub-panel, so after
 * either call exactly one of those two canvases is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour
{
    public GameObject primaryCanvas;
    public GameObject creditsCanvas;
    public GameObject settingsCanvas;
    public GameObject controlsCanvas;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        
    }

    public void NewGame()
    {
        // The scene is loaded by name, so it must be in the build settings under exactly this
        // name.
        SceneManager.LoadScene("SampleScene");
    }

    public void CreditsShow()
    {
        primaryCanvas.SetActive(false);
        creditsCanvas.SetActive(true);
    }

    public void CreditsHide()
    {
        primaryCanvas.SetActive(true);
        creditsCanvas.SetActive(false);
    }

    public void ControlsShow()
    {
        primaryCanvas.SetActive(false);
        controlsCanvas.SetActive(true);
    }

    public void ControlsHide()
    {
        primaryCanvas.SetActive(true);
        controlsCanvas.SetActive(false);
    }

    public void SettingsShow()
    {
        primaryCanvas.SetActive(false);
        settingsCanvas.SetActive(true);
    }

    public void SettingsHide()
    {
        primaryCanvas.SetActive(true);
        settingsCanvas.SetActive(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
