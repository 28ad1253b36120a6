/*
 * Opens the menu with Play.Menu and calls the button and settings scripts' methods directly, as
 * the UI would. It then checks the scene loaded, which panels are active, the quit flag, the
 * screen mode and a label's colour.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    [Fact]
    public void NewGameLoadsSampleSceneWhoseEvolutionManagerStaysAndSendsTheGameToTheFirstDay()
    {
        Play.Menu();
        Play.Find<ButtonScript>("Buttons").NewGame();
        Engine.Frame();
        Assert.Equal("SampleScene", Play.Scene);
        var evolution = Play.Find<EvolutionManager>("EvolutionManager");
        Engine.Run(1);
        Assert.Equal("Cutscene 1", Play.Scene);
        // Assert.Same shows that the EvolutionManager found in SampleScene outlived the load of
        // Cutscene 1, rather than being replaced by a new one.
        Assert.Same(evolution, Play.Find<EvolutionManager>("EvolutionManager"));
        Assert.Equal("Jak se cítíte?", Play.Find<TMP_Text>("EnemyText").text);
    }

    [Fact]
    public void EachPanelShowsInsteadOfThePrimaryCanvasAndHidesAgain()
    {
        Play.Menu();
        var menu = Play.Find<ButtonScript>("Buttons");
        void Check(Action show, Action hide, GameObject panel)
        {
            show();
            Assert.True(panel.activeSelf);
            Assert.False(menu.primaryCanvas.activeSelf);
            hide();
            Assert.False(panel.activeSelf);
            Assert.True(menu.primaryCanvas.activeSelf);
        }
        Check(menu.CreditsShow, menu.CreditsHide, menu.creditsCanvas);
        Check(menu.ControlsShow, menu.ControlsHide, menu.controlsCanvas);
        Check(menu.SettingsShow, menu.SettingsHide, menu.settingsCanvas);
    }

    [Fact]
    public void QuitGameQuitsTheApplication()
    {
        Play.Menu();
        Play.Find<ButtonScript>("Buttons").QuitGame();
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TheFullscreenToggleSetsTheScreen()
    {
        Play.Menu();
        var settings = Play.Find<SettingsScript>("SettingsMenu");
        settings.FullscreenSet(true);
        Assert.True(Screen.fullScreen);
        settings.FullscreenSet(false);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void AButtonsLabelTurnsYellowUnderThePointerAndWhiteOffIt()
    {
        Play.Menu();
        var label = Play.Find<TMP_Text>("Quit Text");
        // Find asks for the handler interfaces, which GetComponent matches through OfType on
        // whichever component implements them.
        Play.Find<IPointerEnterHandler>("Quit").OnPointerEnter(new PointerEventData());
        Assert.Equal(Color.yellow, label.color);
        Play.Find<IPointerExitHandler>("Quit").OnPointerExit(new PointerEventData());
        Assert.Equal(Color.white, label.color);
    }
}
