/*
 * Drives the main menu through the Game and GameScene helpers: Menu builds it from saved progress
 * (unlocked, lastPlayed, thumbsticks), Click presses a named control, and Frames or PressPlay
 * advance into gameplay. Each test then checks button states, which control the event system has
 * selected, the cursor and the values kept in PlayerPrefs. PlayerPrefs.Reload runs before a saved
 * value is read, so that the test reads back the stored value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game;
using static GameScene;

public class MenuTests
{
    /// <summary>
    /// The object the event system currently has focused, compared by name to see which menu
    /// control holds the selection.
    /// </summary>
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    [Fact]
    public void MenuStartsFromTheSavedProgress()
    {
        // With unlocked 1 and lastPlayed 1, difficulties 0 and 1 must be usable, difficulty 2
        // locked with only its inactive text showing, and focus placed on the Button_Diff1 button.
        var ui = Menu(unlocked: 1, lastPlayed: 1, thumbsticks: 0).UIControl;
        Assert.True(ui.Button_Diff0.interactable && ui.Button_Diff1.interactable);
        Assert.False(ui.Button_Diff2.interactable);
        Assert.False(ui.ButtonImage_Diff2.enabled || ui.Text_Diff2Active.enabled);
        Assert.True(ui.Text_Diff2Inactive.enabled);
        Assert.False(ui.Text_Diff1Inactive.enabled);
        Assert.False(ui.toggle_thumbStickControls.isOn);
        Assert.Equal("Button_Diff1", Selected.name);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void ChoosingADifficultySetsAndSavesIt()
    {
        var gm = Menu(unlocked: 1);
        Click("Button_Diff1");
        Assert.Equal(1, gm.difficultyLevel_Current);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("diffLastPlayed"));
    }

    [Fact]
    public void ALockedDifficultyCannotBeChosen()
    {
        var gm = Menu(unlocked: 1);
        Click("Button_Diff2");
        Assert.Equal(0, gm.difficultyLevel_Current);
        // GetInt gives 0 both for a stored 0 and for a missing key, so this only shows that a 1
        // was never written.
        Assert.Equal(0, PlayerPrefs.GetInt("diffLastPlayed"));
    }

    [Fact]
    public void ThumbstickSettingIsSavedAndTakenByThePlayer()
    {
        var ui = Menu(thumbsticks: 0).UIControl;
        Assert.False(ui.toggle_thumbStickControls.isOn || ui.image_thumbStickControls.enabled);
        Click("toggle_thumbStickControls");
        Assert.True(ui.toggle_thumbStickControls.isOn && ui.image_thumbStickControls.enabled);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("useThumbstickButtons"));
        Click("toggle_thumbStickControls");
        PlayerPrefs.Reload();
        Assert.Equal(0, PlayerPrefs.GetInt("useThumbstickButtons"));

        // The setting is off again at this point, so pressing the stick buttons must do nothing,
        // while the bumpers start a jump and bullet time.
        var player = PressPlay();
        var pad = InControl.InputManager.ActiveDevice;
        pad.LeftStickButton.SetValue(1);
        pad.RightStickButton.SetValue(1);
        Frames(1);
        Assert.False(player.isJumping || player.bulletTimeActive);
        pad.LeftBumper.SetValue(1);
        pad.RightBumper.SetValue(1);
        Frames(1);
        Assert.True(player.isJumping && player.bulletTimeActive);
    }

    [Fact]
    public void InfoScreenAndBack()
    {
        var ui = Menu(unlocked: 2, lastPlayed: 2).UIControl;
        Click("Button_Info");
        Assert.True(ui.menuObject_Info.activeSelf);
        Assert.False(ui.menuObject_Main.activeSelf);
        Assert.Equal("Button_Info_Back", Selected.name);
        Click("Button_Info_Back");
        Assert.True(ui.menuObject_Main.activeSelf);
        Assert.False(ui.menuObject_Info.activeSelf);
        // Leaving the info screen puts the focus back on the last played difficulty, here 2,
        // rather than on the first button.
        Assert.Equal("Button_Diff2", Selected.name);
    }

    [Fact]
    public void ResetProgressLeavesOnlyTheFirstDifficulty()
    {
        var ui = Menu(unlocked: 2, lastPlayed: 2).UIControl;
        Click("Button_ResetProgress");
        Assert.True(ui.Button_Diff0.interactable);
        Assert.False(ui.Button_Diff1.interactable || ui.Button_Diff2.interactable);
        Assert.Equal("Button_Diff0", Selected.name);
        // The default -1 comes back, so resetting removes the diffUnlocked key rather than storing
        // 0 in it.
        Assert.Equal(-1, PlayerPrefs.GetInt("diffUnlocked", -1));
    }

    [Fact]
    public void PlayShowsTheGameAndQuitEndsIt()
    {
        var gm = Menu();
        Click("Button_Play");
        Frames(5);
        Assert.True(gm.scene_Gameplay.activeSelf);
        Assert.False(gm.scene_Menu.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);

        // A fresh menu is built so that the quit button can be tested from the menu state.
        Menu();
        Assert.False(EngineLoop.quitRequested);
        Click("Button_Quit");
        Assert.True(EngineLoop.quitRequested);
    }
}
