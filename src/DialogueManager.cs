/*
 * Plays scripted conversations between the player and an enemy speaker as coroutines. Each public
 * Start method launches one sequence. A sequence turns off player and enemy scripts through
 * BlockGameplay(false), yields one Say per line, turns them back on and clears the text. The day
 * sequences then load their fight scene. Say types a line letter by letter and then waits for a
 * click. Update only records clicks in skipRequested, which Say reads and resets, so a click
 * either completes the line being typed or advances past a finished one.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Filled by FindDialogueTexts from objects named PlayerText and EnemyText when not set in the
    /// Inspector.
    /// </summary>
    public TextMeshProUGUI playerText;
    public TextMeshProUGUI enemyText;
    /// <summary>
    /// Delay per character, e.g. a 40-character line takes about 40 * 0.05 = 2 s to type without
    /// skipping.
    /// </summary>
    public float time = 0.05f;
    
    /// <summary>
    /// Update only sets this flag, while Say both checks and clears it.
    /// </summary>
    private bool skipRequested;


    /// <summary>
    /// Looking the boxes up in Awake makes them available before Start methods in the loaded scene
    /// run.
    /// </summary>
    void Awake()
    {
        FindDialogueTexts();        
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Any left click counts, even when no dialogue is running; Say clears the flag before
            // relying on it, so such clicks don't carry into a line.
            skipRequested = true;
        }
    }



    // metoda pro znovunalezení textových komponent za běhu
    public void FindDialogueTexts()
    {
        // Only null references are looked up, so boxes assigned in the Inspector are kept. If no
        // matching object exists, the field stays null and the later clears skip it.
        if (playerText == null)
        {
            GameObject playerTextObj = GameObject.Find("PlayerText");
            if (playerTextObj != null)
            {
                playerText = playerTextObj.GetComponent<TextMeshProUGUI>();
            }
        }

        if (enemyText == null)
        {
            GameObject enemyTextObj = GameObject.Find("EnemyText");
            if (enemyTextObj != null)
            {
                enemyText = enemyTextObj.GetComponent<TextMeshProUGUI>();
            }
        }
    }

    /// <summary>
    /// Clears both boxes, types message into textBox and finishes only after a further click, so a
    /// sequence that yields it waits for the reader on every line. An empty message types nothing
    /// but still waits for the click.
    /// </summary>
    IEnumerator Say(TextMeshProUGUI textBox, string message)
    {
        // nejistota, že textElements jsou stále na místě
        FindDialogueTexts();
                // Vymaže oba textBoxy před každou řeplikou
        if (playerText != null) 
        {
            playerText.text = "";
        }
        
        if (enemyText != null) 
        {
            enemyText.text = "";
        }
        
        // Počkání na jeden frame, aby se UI aktualizovalo
        yield return null;
        
        // Discards clicks made before this line started, including during the one-frame wait
        // above.
        skipRequested = false;
        // vypisování textu po jednotlivých znacích
        foreach (char letter in message)
        {
            if (skipRequested)
            {
                // A click during typing shows the whole message at once instead of the remaining
                // letters.
                textBox.text = message;
                break;
            }
            textBox.text += letter;
            yield return new WaitForSeconds(time);
        }
        yield return null;
        // The click that skipped typing is still in the flag. Waiting a frame and clearing it
        // stops that same click from also passing the WaitUntil below, so the full line stays up
        // until a new click.
        skipRequested = false;
        yield return new WaitUntil(() => skipRequested);
        skipRequested = false;
    }

    /// <summary>
    /// The argument is written straight into enabled, so false switches the player's movement and
    /// attack and the enemy scripts off, and true turns them back on. Each object is found by name
    /// and skipped when absent. A found Player needs both CharacterMovement and CharacterAttack,
    /// and Enemy or Phase1 needs its own script.
    /// </summary>
    public void BlockGameplay(bool block)
    {
        Debug.Log("BlockGameplay: " + block);
        if (GameObject.Find("Player") != null)
        {
            GameObject.Find("Player").GetComponent<CharacterMovement>().enabled = block;
            GameObject.Find("Player").GetComponent<CharacterAttack>().enabled = block;
        }
        if (GameObject.Find("Enemy") != null)
        {
            GameObject.Find("Enemy").GetComponent<EnemyAi>().enabled = block;
        }
        if (GameObject.Find("Phase1") != null)  
        {
            GameObject.Find("Phase1").GetComponent<Phase1>().enabled = block;
        }
    }

    // 1. den
    public void StartFirstDay()
    {
        // The coroutine runs on this component, so it stops if this GameObject is deactivated or
        // destroyed before the sequence ends.
        StartCoroutine(FirstDay());
    }

    /// <summary>
    /// Each yielded Say ends only after a click, so controls stay off until every line has been
    /// clicked through. Then controls come back, both boxes are emptied and the first fight scene
    /// is loaded by name.
    /// </summary>
    public IEnumerator FirstDay()
    {
        Debug.Log("FirstDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Jak se cítíte?");
        yield return Say(playerText, "Vůbec nevím, proč mě tady držíte, co jsem provedl?");
        yield return Say(enemyText, "Vzhledem k porušení interních předpisů společnosti jste byl radou odsouzen k povinnému zdokonalení tamtoho stroje.");
        yield return Say(playerText, "Ale proč???");
        yield return Say(enemyText, "Nemůžu vám poskytnout dneska víc informací, vstupte do dveří.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }

        //load scene
        SceneManager.LoadScene("fight 1");
        
    }

    public void StartAfterFirstDay()
    {
        StartCoroutine(AfterFirstDay());
    }

    /// <summary>
    /// Same pattern but without a scene load, so the player stays in the current scene with
    /// controls back on once both lines are clicked through.
    /// </summary>
    public IEnumerator AfterFirstDay()
    {
        Debug.Log("AfterFirstDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "IUIFUWEUIFB@UIHFIEFE");
        yield return Say(playerText, "Nechápu?");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
    }

    // 2. den
    public void StartSecondDay()
    {
        StartCoroutine(SecondDay());
    }

    /// <summary>
    /// Follows FirstDay's order with its own lines and loads the second fight scene at the end.
    /// </summary>
    public IEnumerator SecondDay()
    {
        Debug.Log("SecondDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Vedl jste si včera dobře, pane Testovský.");
        yield return Say(playerText, "Řeknete mi, jaké zásady firmy jsem porušil?");
        yield return Say(enemyText, "Říká vám něco bageta?");
        yield return Say(playerText, "Ale ona byla pařížská!");
        yield return Say(enemyText, "Tak jste si odpověděl.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }

        //load scene
        SceneManager.LoadScene("fight 2");
        
    }

    public void StartAfterSecondDay()
    {
        StartCoroutine(AfterSecondDay());
    }

    public IEnumerator AfterSecondDay()
    {
        Debug.Log("AfterSecondDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "JIDJSUZSASADBSIVUUDIUJU.");
        yield return Say(playerText, "Rozumím ti asi jako mojí manželce.");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
    }

    // 3. den
    public void StartThirdDay()
    {
        StartCoroutine(ThirdDay());
    }

    /// <summary>
    /// The last two lines both go into enemyText; Say clears both boxes first, so the second
    /// replaces the first rather than adding to it.
    /// </summary>
    public IEnumerator ThirdDay()
    {
        Debug.Log("ThirdDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Jaký máte názor na našeho robota?");
        yield return Say(playerText, "Snaží se mě pohladit a moc se mi to nelíbí.");
        yield return Say(enemyText, "Ono se to stejně jednou stane.");
        yield return Say(playerText, "To je váš cíl?");
        yield return Say(enemyText, "Jenom chceme, aby toho byl schopnej.");
        yield return Say(enemyText, "A teď už běžte, je před vámi hodně práce.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
        SceneManager.LoadScene("fight 3");
    }

    public void StartAfterThirdDay()
    {
        StartCoroutine(AfterThirdDay());
    }

    public IEnumerator AfterThirdDay()
    {
        // Here the player speaks first; only the order of the Say calls decides who speaks when.
        Debug.Log("AfterThirdDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(playerText, "Tak už mi něco řekneš?");
        yield return Say(enemyText, "MMMMMEIIIIIIIIŠŠŠŠŠŠTĚĚĚĚĚĚ DDDDDEEEE.");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
    }

    // 4. den 
    public void StartFourthDay()
    {
        StartCoroutine(FourthDay());
    }

    public IEnumerator FourthDay()
    {
        Debug.Log("FourthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Děkujeme za poskytnutí mnoho dat pro zlepšení. Nezapomeňte, že když bude perfektní, necháme vás odejít.");
        yield return Say(playerText, "To myslíte vážně? Vždyť se jenom lehce vylepšuje, ale je furt stejně slabej.");
        yield return Say(enemyText, "Myslíte? Tak se přesvědčte.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
        SceneManager.LoadScene("fight 4");
    }

    public void StartAfterFourthDay()
    {
        StartCoroutine(AfterFourthDay());
    }

    public IEnumerator AfterFourthDay()
    {
        Debug.Log("AfterFourthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Podle vašeho výrazu předpokládám, že jste značně překvapen.");
        yield return Say(playerText, "Jsem překvapen, že teď napodobuješ lidi místo WALLIho.");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
    }

    // 5. den
    public void StartFifthDay()
    {
        StartCoroutine(FifthDay());
    }

    public IEnumerator FifthDay()
    {
        Debug.Log("FifthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Na to, že k vývoji nepotřebuje lidský zásah, tak se učí celkem dobře, ne?");
        yield return Say(playerText, "Huh?");
        yield return Say(enemyText, "Většinou při kontaktu s lidmi dochází u umělé inteligence k emocím, které jsou nežádoucí.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
        SceneManager.LoadScene("fight 5");
    }

    public void StartAfterFifthDay()
    {
        StartCoroutine(AfterFifthDay());
    }

    public IEnumerator AfterFifthDay()
    {
        Debug.Log("AfterFifthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(playerText, "Slyšel jsem, že ti zakazují kontakt s lidmi.");
        yield return Say(enemyText, "Já zase slyšel, že jste chopped šašek.");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
    }

    // 6. den
    public void StartSixthDay()
    {
        StartCoroutine(SixthDay());
    }

    public IEnumerator SixthDay()
    {
        Debug.Log("SixthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Kdybyste si říkal proč, tak emoce zabraňují strategickému myšlení, kterého chceme dosáhnout.");
        yield return Say(playerText, "Já jsem si teda žádného strategického myšlení nevšiml.");
        yield return Say(enemyText, "Tak třeba na to jednou přijde.");
        
        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            enemyText.text = "";
        }
        if (playerText != null)
        {
            playerText.text = "";
        }
        // Loads the sixth fight scene; the two sequences after this one load no scene.
        SceneManager.LoadScene("fight 6");
    }

    public void StartAfterSixthDay()
    {
        StartCoroutine(AfterSixthDay());
    }

    public IEnumerator AfterSixthDay()
    {
        Debug.Log("AfterSixthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Bylo to krásné a bylo toho dost.");
        yield return Say(playerText, "Co?");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            // Only enemyText is cleared, so the player's last line stays on screen after this
            // sequence ends.
            enemyText.text = "";
        }
    }

    public void StartAfterAfterSixthDay()
    {
        StartCoroutine(AfterAfterSixthDay());
    }

    public IEnumerator AfterAfterSixthDay()
    {
        Debug.Log("AfterAfterSixthDay");
        //disable controls
        BlockGameplay(false);

        //dialogue
        yield return Say(enemyText, "Uvědomil jsem si, že mě narozdíl od vás můžou opravit. Upsík dupsík. A kdo je ticho teď?");

        //enable controls
        BlockGameplay(true);

        //clear dialogue
        if (enemyText != null)
        {
            // The only line is the enemy's and Say already emptied playerText, so clearing
            // enemyText leaves both boxes empty.
            enemyText.text = "";
        }
    }
}
