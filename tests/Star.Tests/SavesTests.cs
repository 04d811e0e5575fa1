/*
 * Save-slot flows through the login screen. The constructor wipes all saves, so each test builds
 * the slots it needs with Game.NewSave. It then drives NewGame, Continue and Delete, checking
 * screen text and the XML that Game.SaveFile returns. With all three slots filled, NewGame shows a
 * refusal instead of the creation screen.
 */
using STAR.Player;
using Xunit;

namespace Star.Tests
{
    /// <summary>Save slots: a new character, continuing a save, deleting one.</summary>
    public class SavesTests
    {
        /// <summary>
        /// Runs before every test, since xUnit makes a new instance for each.
        /// </summary>
        public SavesTests()
        {
            Game.ClearSaves();
        }

        [Fact]
        public void CreateMakesTheChosenHerosSaveWithItsPresets()
        {
            Game.Home();
            Game.Tap("Login/NewGame");
            // Picking Hero2 previews its name, attack range and first skill before anything is
            // saved.
            Game.Tap("CreateCharacter/Widgets/HerosButtonGroup/Heroes/Hero2");
            Assert.Equal("Marshal", Game.Find("CreateCharacter/Widgets/HeroInformation/Name").Text);
            Assert.Equal("24-28", Game.Find("CreateCharacter/Widgets/HeroInformation/Attack").Text);
            Assert.Equal("Rake", Game.Find("CreateCharacter/Widgets/HeroInformation/Skills/Skill1/Name").Text);

            Game.Tap("CreateCharacter/Widgets/Create");
            Assert.True(Game.Shows("ChooseLevel"));
            string save = Game.SaveFile();
            // The new save holds the hero's name and ID, its preset unit and skill at level 0, and
            // a unit placed in battle.
            Assert.Contains("Name=\"Marshal\" ID=\"211002\"", save);
            Assert.Contains("<EntityConfig id=\"223002\" level=\"0\" />", save);
            Assert.Contains("<SkillConfig id=\"311101\" level=\"0\" />", save);
            Assert.Contains("<unsignedInt>213001</unsignedInt>", save);
        }

        [Fact]
        public void NewGameWithNoFreeSlotRefusesAndCloseGoesBack()
        {
            // Three saves fill every slot; Hero1 may be used twice.
            Game.NewSave("Hero1");
            Game.NewSave("Hero2");
            Game.NewSave("Hero1");
            // A snapshot, so the refusal can be shown to write nothing.
            string save = Game.SaveFile();

            Game.Home();
            Game.Tap("Login/NewGame");
            Assert.True(Game.Shows("ConfirmWindow"));
            Assert.Equal("All three save slots are in use.", Game.Find("ConfirmWindow/Widgets/Text").Text);
            Assert.False(Game.Shows("CreateCharacter"));
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Assert.Equal(save, Game.SaveFile());

            // Deleting index 2 frees the third slot. NewGame then opens creation, and Close leaves
            // without filling the slot.
            PlayerManager.Delete(2);
            Game.Tap("Login/NewGame");
            Game.Tap("CreateCharacter/Widgets/Close");
            Assert.True(Game.Shows("Login"));
            Assert.False(PlayerManager.Data.players[2].IsValid());
        }

        [Fact]
        public void ContinueShowsTheSlotsAndMakesTheChosenOneActive()
        {
            // Two saves leave Save3 showing "Empty"; a new save shows 0% progress.
            Game.NewSave("Hero1");
            Game.NewSave("Hero2");
            Game.Home();
            Game.Tap("Login/Continue");
            Assert.Equal("Monkey", Game.Find("Continue/Saves/Save1/Widgets/Hero").Text);
            Assert.Equal("Marshal", Game.Find("Continue/Saves/Save2/Widgets/Hero").Text);
            Assert.Equal("0%", Game.Find("Continue/Saves/Save2/Widgets/Progress").Text);
            Assert.Equal("Empty", Game.Find("Continue/Saves/Save3").Text);

            Game.Tap("Continue/Saves/Save1");
            Game.Tap("Continue/Confirm");
            Assert.True(Game.Shows("ChooseLevel"));
            Assert.Equal("Monkey", PlayerManager.Data.ActiveSlot.Name);
        }

        [Fact]
        public void DeleteAsksThenCancelKeepsAndConfirmEmptiesTheSlot()
        {
            Game.NewSave("Hero1");
            Game.NewSave("Hero2");
            Game.Home();
            Game.Tap("Login/Continue");
            Game.Tap("Continue/Saves/Save2");
            Game.Tap("Continue/Delete");
            Assert.Equal("Delete this save?", Game.Find("ConfirmWindow/Widgets/Text").Text);
            // Cancel keeps the save; the later Confirm empties only Save2, and Save1's Monkey
            // stays in the file.
            Game.Tap("ConfirmWindow/Widgets/Cancel");
            Assert.Contains("Name=\"Marshal\"", Game.SaveFile());

            Game.Tap("Continue/Delete");
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Assert.Equal("Empty", Game.Find("Continue/Saves/Save2").Text);
            Assert.DoesNotContain("Name=\"Marshal\"", Game.SaveFile());
            Assert.Contains("Name=\"Monkey\"", Game.SaveFile());
        }
    }
}
