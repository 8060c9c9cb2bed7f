/*
 * Main menu checks that call the menu controller's button handlers directly and read back which
 * panels and map previews are active, the saved LevelKey, the loaded scene and the quit flag.
 * Panels are expected to be exclusive: opening one closes the others. Each test loads scene 0 with
 * cleared prefs, so the first-run path is the default.
 */
using System;
using UnityEngine;
using Xunit;

public class MainMenuTests : SceneTest
{
    private static MainMenuController Menu()
    {
        return Get<MainMenuController>("MainMenu");
    }

    [Fact]
    public void StartGameOpensLevelSelectWithOnlyTheFirstMapOnFirstRun()
    {
        Load(0);
        Menu().InfoButtonPressed();
        // Stopping the click sound here means its playing state afterwards proves StartGame itself
        // played it.
        Get<AudioSource>("ClickSound").Stop();

        Menu().StartGamePressed();

        Assert.True(Get<AudioSource>("ClickSound").isPlaying);
        Assert.True(Active("SelectLevelPanel"));
        Assert.False(Active("InfoPanel"));
        Assert.False(Active("ExitPanel"));
        // On a first run LevelKey is created as 0 and only Map0 is shown.
        Assert.Equal(new[] { true, false, false, false }, new[] { Active("Map0"), Active("Map1"), Active("Map2"), Active("Map3") });
        Assert.True(PlayerPrefs.HasKey("LevelKey"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelKey"));
    }

    [Fact]
    public void MapsOpenUpToTheSavedKeyWithTheirButtons()
    {
        Load(0);
        PlayerPrefs.SetInt("LevelKey", 2);
        // Hiding the button first shows that StartGame reactivates it for an unlocked map.
        Get("Map2Button").SetActive(false);

        Menu().StartGamePressed();

        // A saved key of 2 opens Map0 through Map2 and leaves Map3 hidden.
        Assert.Equal(new[] { true, true, true, false }, new[] { Active("Map0"), Active("Map1"), Active("Map2"), Active("Map3") });
        Assert.True(Active("Map2Button"));
    }

    [Fact]
    public void LevelButtonsLoadScenesOneToFour()
    {
        // Button i must load build index i + 1; the scene is reloaded each time because every
        // handler leaves the menu.
        Action<MainMenuController>[] buttons = { m => m.LevelOneSelected(), m => m.LevelTwoSelected(), m => m.LevelThreeSelected(), m => m.LevelFourSelected() };
        for (int i = 0; i < buttons.Length; i++)
        {
            Load(0);
            buttons[i](Menu());
            Assert.Equal(i + 1, ActiveScene());
        }
    }

    [Fact]
    public void InfoOpensTheInfoPanelAlone()
    {
        Load(0);
        Menu().StartGamePressed();

        Menu().InfoButtonPressed();

        Assert.True(Active("InfoPanel"));
        Assert.False(Active("SelectLevelPanel"));
        Assert.False(Active("ExitPanel"));
    }

    [Fact]
    public void ExitOpensItsPanelAloneNoClosesAllAndYesQuits()
    {
        Load(0);
        Menu().StartGamePressed();

        Menu().ExitGamePressed();
        Assert.True(Active("ExitPanel"));
        Assert.False(Active("SelectLevelPanel"));
        Assert.False(Active("InfoPanel"));

        // No closes the exit panel without requesting quit; only Yes sets quitRequested.
        Menu().NoButtonPressed();
        Assert.False(Active("ExitPanel"));
        Assert.False(Application.quitRequested);

        Menu().ExitGamePressed();
        Menu().YesButtonPressed();
        Assert.True(Application.quitRequested);
    }
}
