/*
 * Drives the settings screen, credits, store rating and debug menu through taps. Sound levels are
 * read from the AudioSource on the _UISound object, and saved values from SettingData.xml.
 * Settings change live: Confirm writes the file, and Close restores the earlier value. Settings
 * opened from the battle pause menu return to it. The debug menu is reached through the button
 * drawn at (5, 595), whose label is the frame rate.
 */
using System.IO;
using System.Linq;
using STAR.Player;
using UI;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>Settings, credits, rating the game, and the debug menu.</summary>
    public class SettingsTests
    {
        private const string W = "Setting/Widgets/";

        /// <summary>
        /// Looked up on each access, so it always reads the current scene's object.
        /// </summary>
        private static AudioSource UISound { get { return GameObject.Find("_UISound").GetComponent<AudioSource>(); } }

        private static string SettingFile()
        {
            return File.ReadAllText(Path.Combine(Game.DataDir, "SettingData.xml"));
        }

        [Fact]
        public void SettingsChangeLiveConfirmSavesAndCloseRestores()
        {
            Game.Home();
            Game.Tap("Login/Setting");
            // Ten taps of SoundEffectDown bring the volume to 0 here.
            for (int i = 0; i < 10; i++)
            {
                Game.Tap(W + "SoundEffectDown");
            }
            Assert.Equal(0f, UISound.volume);
            // Trace: five ups from 0 give a value of 5, a volume of 0.5 and bar index 4, so the
            // volume is the value / 10 and the bar index is the value - 1.
            for (int i = 0; i < 5; i++)
            {
                Game.Tap(W + "SoundEffectUp");
            }
            Assert.Equal(0.5f, UISound.volume, 3);
            Assert.Equal(4, ((ValueBar)Game.Find(W + "SoundEffectValueBar")).SelectedIndex);
            bool music = !((CheckBox)Game.Find(W + "EnableMusic")).IsSelected;
            Game.Tap(W + "EnableMusic");
            Game.Tap(W + "Confirm");
            Assert.True(Game.Shows("Login"));
            Assert.Contains("EnableMusic=\"" + (!music).ToString().ToLower() + "\"", SettingFile());
            Assert.Contains("SoundEffectValue=\"5\"", SettingFile());

            // One more up gives 0.6 live. Close restores 0.5 and leaves 5 in the file.
            Game.Tap("Login/Setting");
            Game.Tap(W + "SoundEffectUp");
            Assert.Equal(0.6f, UISound.volume, 3);
            Game.Tap(W + "Close");
            Assert.True(Game.Shows("Login"));
            Assert.Equal(0.5f, UISound.volume, 3);
            Assert.Contains("SoundEffectValue=\"5\"", SettingFile());
        }

        [Fact]
        public void SettingsFromThePauseMenuGoBackToIt()
        {
            Game.Home();
            Game.Tap("Login/Setting");
            // Music is unchecked if checked and turned down once before Confirm, so the battle
            // starts from saved settings.
            if (((CheckBox)Game.Find(W + "EnableMusic")).IsSelected)
            {
                Game.Tap(W + "EnableMusic");
            }
            Game.Tap(W + "MusicDown");
            Game.Tap(W + "Confirm");
            Game.ClearSaves();
            Game.NewSave("Hero1");
            Game.StartBattle();
            // Battle music plays at the saved MusicValue / 10.
            Assert.Equal(STAR.SettingManager.SettingData.MusicValue / 10f, scSceneProgram.CurrentScene.GetComponent<AudioSource>().volume, 3);
            Game.Tap("Battle/Pause");
            Game.Tap("BattlePause/Setting");
            Assert.True(Game.Shows("Setting"));
            Assert.True(Game.Find("Setting/MaskLabel").Visible);
            Game.Tap(W + "MusicDown");
            // The live value after MusicDown, read from the bar as index + 1.
            float level = SettingDataMusic() / 10f;
            Assert.Equal(level, scSceneProgram.CurrentScene.GetComponent<AudioSource>().volume, 3);
            // Confirm from the pause path returns to BattlePause with the battle still showing.
            Game.Tap(W + "Confirm");
            Assert.False(Game.Shows("Setting"));
            Assert.True(Game.Shows("BattlePause"));
            Assert.True(Game.Shows("Battle"));
        }

        private static int SettingDataMusic()
        {
            return ((ValueBar)Game.Find(W + "MusicValueBar")).SelectedIndex + 1;
        }

        [Fact]
        public void CreditsOpenAndClose()
        {
            Game.Home();
            Game.Tap("Login/Credits");
            Assert.True(Game.Shows("Credits"));
            Assert.False(Game.Shows("Login"));
            Game.Tap("Credits/Close");
            Assert.True(Game.Shows("Login"));
            // Closing the credits removes the object, so Find returns null rather than a hidden
            // widget.
            Assert.Null(Game.Find("Credits"));
        }

        [Fact]
        public void RatingTheGameReachesTheStorePlugIn()
        {
            Game.Home();
            // The log captured during the tap must not hold the plug-in error text.
            string log = Game.Log(() => Game.Tap("Login/GiveEvaluation"));
            Assert.DoesNotContain("Error occured", log);
            Assert.True(Game.Shows("Login"));
        }

        [Fact]
        public void TheDebugMenuRunsEachOfItsSlots()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
            ToggleDebugMenu();
            Game.TapText("AddRMB");
            Assert.Equal(1000, PlayerManager.Data.ActiveSlot.Money);
            Game.TapText("MessageVisible");
            Game.TapText("Feedback");
            // Feedback draws a Box whose text is checked in the last frame.
            Assert.Contains(GUI.LastFrame, d => d.Kind == "Box" && d.Text == "fail to get UnityPlayer");

            Game.StartBattle();
            PlayerBase main = PlayerManager.Instance.Main, enemy = PlayerManager.Instance.Opponent;
            int money = main.Money;
            // In battle, AddResource raises Main's battle money by 50.
            Game.TapText("AddResource");
            Assert.Equal(money + 50, main.Money);
            Game.TapText("TrainX");
            Game.TapText("TrainXEnemy");
            Assert.Contains(main._Entities, e => e._data.Name == "TrainX");
            Assert.Contains(enemy._Entities, e => e._data.Name == "TrainX");
            // Each damage or heal step compares the enemy hero's HP with the value read just
            // before it.
            float hp = enemy.Hero._property.HP;
            Game.TapText("Damage2Hero");
            Assert.True(enemy.Hero._property.HP < hp);
            hp = enemy.Hero._property.HP;
            Game.TapText("Damage2All");
            Assert.True(enemy.Hero._property.HP < hp);
            hp = enemy.Hero._property.HP;
            Game.TapText("Heal2All");
            Assert.True(enemy.Hero._property.HP > hp);
            // Disable UI drops the Pause item from the drawn frame; Enable UI restores it before
            // LetMeWin.
            Game.TapText("Disable UI");
            Assert.DoesNotContain(GUI.LastFrame, d => d.Text == "Pause");
            Game.TapText("Enable UI");
            Game.TapText("LetMeWin");
            Assert.True(Game.Shows("BattleEndWin1"));

            Game.Home();
            Game.Tap("Login/Continue");
            // Crack, run from the Continue screen, sets the money to 999999, leaves 13 entity
            // configs and draws "Cracked".
            Game.TapText("Crack");
            Assert.Equal(999999, PlayerManager.Data.ActiveSlot.Money);
            Assert.Equal(13, PlayerManager.Data.ActiveSlot.entityConfig.Count);
            Assert.Contains(GUI.LastFrame, d => d.Text == "Cracked");
            // A second toggle closes the menu.
            ToggleDebugMenu();
        }

        /// <summary>The menu's own button, which reads the frame rate.</summary>
        private static void ToggleDebugMenu()
        {
            // Found by its position, because its label changes with the frame rate.
            Game.TapText(GUI.LastFrame.First(d => d.Rect.x == 5 && d.Rect.y == 595).Text);
        }
    }
}
