/*
 * Runs story scenes through the Play and Engine helpers and checks what the dialogue writes to
 * Play.Output and shows on screen. One test checks that each day's cutscene, then its fight,
 * starts its own named dialogue while one EvolutionManager persists. Another checks that a second
 * manager removes itself and the first keeps its counts. The last two cover line typing and
 * clicking, and gameplay scripts being off during a fight's dialogue.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests
{
    [Fact]
    public void EachCutsceneAndFightStartsItsOwnDialogueUnderOneEvolutionManager()
    {
        Play.Story("Cutscene 1");
        var evolution = EvolutionManager.instance;
        // Clearing after the first story start leaves only dialogues started inside the loop in
        // the output.
        Play.Output.GetStringBuilder().Clear();
        string[] days = { "First", "Second", "Third", "Fourth", "Fifth", "Sixth" };
        for (int day = 1; day <= 6; day++)
            foreach (var scene in new[] { "Cutscene ", "fight " })
            {
                SceneManager.LoadScene(scene + day);
                Engine.Frame();
            }
        var started = Play.Output.ToString().Split('\n').Where(line => line.EndsWith("Day"));
        // Per day the cutscene comes before the fight, so for day one the expected pair is
        // FirstDay then AfterFirstDay.
        Assert.Equal(days.SelectMany(day => new[] { day + "Day", "After" + day + "Day" }), started);
        Assert.Same(evolution, Play.Find<EvolutionManager>("EvolutionManager"));
    }

    [Fact]
    public void ASecondEvolutionManagerDestroysItselfAndTheFirstKeepsItsCounts()
    {
        Play.Story("fight 3", phase1Defeated: 2);
        var first = EvolutionManager.instance;
        SceneManager.LoadScene("SampleScene");
        Engine.Frame();
        Assert.Same(first, EvolutionManager.instance);
        Assert.Single(Engine.objects, g => g.name == "EvolutionManager");
        Assert.Equal(2, first.phase1Defeated);
    }

    [Fact]
    public void LinesTypeOutAClickShowsTheWholeLineTheNextMovesOnAndTheCutsceneEndsInItsFight()
    {
        Play.Story("Cutscene 2", phase1Defeated: 1);
        var enemyText = Play.Find<TMP_Text>("EnemyText");
        var playerText = Play.Find<TMP_Text>("PlayerText");
        const string line = "Vedl jste si včera dobře, pane Testovský.";
        Engine.Run(0.3f);
        // Shown text must be a prefix of the full line.
        Assert.InRange(enemyText.text.Length, 2, 10);
        Assert.StartsWith(enemyText.text, line);
        Play.Click();
        Assert.Equal(line, enemyText.text);
        // The second click moves on, emptying the enemy text and starting the player's reply.
        Play.Click();
        Assert.Equal("", enemyText.text);
        Assert.StartsWith(playerText.text, "Řeknete mi, jaké zásady firmy jsem porušil?");
        Play.Until(() => Play.Scene != "Cutscene 2", clicking: true);
        Assert.Equal("fight 2", Play.Scene);
    }

    [Fact]
    public void PlayerAndEnemyScriptsAreOffWhileAFightsDialogueRunsAndOnAfterIt()
    {
        foreach (var (day, enemy) in new[] { (1, "Phase1"), (4, "Enemy") })
        {
            // Day 1 starts with zero defeated and day 4 with three.
            Play.Story("fight " + day, phase1Defeated: day - 1);
            Behaviour[] gameplay = { Play.Find<CharacterMovement>("Player"), Play.Find<CharacterAttack>("Player"), Play.Find<MonoBehaviour>(enemy) };
            Play.Hold(KeyCode.D, 0.5f);
            // Half a second of D leaves the player at x -8, so movement is off.
            Assert.Equal(-8, Play.Position("Player").x);
            Assert.All(gameplay, b => Assert.False(b.enabled));
            Play.Until(() => gameplay.Any(b => b.enabled), clicking: true);
            Assert.All(gameplay, b => Assert.True(b.enabled));
        }
    }
}
