/*
 * Keeps progress counters across scene changes and, after each scene load, starts the matching
 * dialogue sequence. The first instance becomes the static singleton and survives loads, while any
 * later copy destroys itself. Enemies read and raise humanoidDefeated and phase1Defeated to scale
 * their strength and choose the next scene.
 */
using UnityEngine;

public class EvolutionManager : MonoBehaviour
{
    public int humanoidDefeated;
    public int phase1Defeated;
    public static EvolutionManager instance;
    public DialogueManager dialogueManager;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Subscribe to sceneLoaded in OnEnable
    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // manager from receiving scene-load callbacks.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }
    void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    void Start()
    {
        // Starting the game from any other scene redirects to Cutscene 1, so play begins at the
        // first day.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Cutscene 1")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 1");
            
        }
         

    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // Each scene brings its own DialogueManager, so it is looked up again. If none is found
        // and no earlier one is still alive, Unity's null check ends the method.
        var dmObj = GameObject.Find("DialogueManager");
        if (dmObj != null)
        {
            dialogueManager = dmObj.GetComponent<DialogueManager>();
        }
        if (dialogueManager == null) return;
        
        // Only these scene names start a dialogue; any other scene just refreshes the reference.
        switch (scene.name)
        {
            case "Cutscene 1":
                dialogueManager.StartFirstDay();
                break;
            case "fight 1":
                dialogueManager.StartAfterFirstDay();
                break;
            case "Cutscene 2":
                dialogueManager.StartSecondDay();
                break;
            case "fight 2":
                dialogueManager.StartAfterSecondDay();
                break;
            case "Cutscene 3":
                dialogueManager.StartThirdDay();
                break;
            case "fight 3":
                dialogueManager.StartAfterThirdDay();
                break;
            case "Cutscene 4":
                dialogueManager.StartFourthDay();
                break;
            case "fight 4":
                dialogueManager.StartAfterFourthDay();
                break;
            case "Cutscene 5":
                dialogueManager.StartFifthDay();
                break;
            case "fight 5":
                dialogueManager.StartAfterFifthDay();
                break;
            case "Cutscene 6":
                dialogueManager.StartSixthDay();
                break;
            case "fight 6":
                dialogueManager.StartAfterSixthDay();
                break;
        }
    }
}
