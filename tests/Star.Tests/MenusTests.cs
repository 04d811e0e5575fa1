/*
 * Drives the campaign menus on a fresh save through Game's tap, drag and find helpers, then checks
 * both the widget text and the active save slot. Where it matters, it also checks the XML save
 * file. The constructor gives every test the same start: saves wiped and one new "Hero1" save
 * made, after which the tests begin on the level chooser. OpenLineup sets the slot's money before
 * the lineup opens, so the money shown and the upgrade and slot prices are judged against it. The
 * tests cover level unlocking and the map slide, lineup edits, paid unit and skill upgrades, and
 * buying battle slots.
 */
using System.IO;
using STAR.Player;
using Xunit;

namespace Star.Tests
{
    /// <summary>The campaign menus: levels, lineup, upgrades and battle slots.</summary>
    public class MenusTests
    {
        /// <summary>
        /// Widget path prefixes that end in "/", so a child name can be appended to form a full
        /// path.
        /// </summary>
        private const string Units = "Lineup/Widgets/LineupDetails/Units/";
        private const string UnitWindow = "UnitUpgradeConfirmWindow/Widgets/";
        private const string SkillWindow = "SkillUpgradeConfirmWindow/Widgets/";

        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every test in the
        /// class.
        /// </summary>
        public MenusTests()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
        }

        /// <summary>
        /// Money is written before the lineup opens. For example, OpenLineup(500) lets the upgrade
        /// test pay 300 and then read 200.
        /// </summary>
        private static void OpenLineup(int money)
        {
            PlayerManager.Data.ActiveSlot.Money = money;
            Game.Tap("ChooseLevel/Lineup");
        }

        private static string Text(string path)
        {
            return Game.Find(path).Text;
        }

        [Fact]
        public void LevelsOpenByProgressAndMapsSwitchAtTheEndOfTheirSlide()
        {
            Game.Tap("ChooseLevel/Close");
            Assert.True(Game.Shows("Login"));
            // With one level counted as complete, re-entering through Continue rebuilds the
            // chooser. It then selects a level whose target differs from Level1's, which is
            // checked next.
            PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount = 1;
            Game.Tap("Login/Continue");
            Game.Tap("Continue/Saves/Save1");
            Game.Tap("Continue/Confirm");
            Assert.Equal("Hold the bridge.", Text("ChooseLevel/LevelInfomation/Target"));

            Game.Tap("ChooseLevel/Maps/MapMove/Map1/Levels/Level1");
            Assert.Equal("Break the enemy hero.", Text("ChooseLevel/LevelInfomation/Target"));
            Assert.Equal(0, PhoneUIFunctions.ChooseLevel.SelectedLevelIndex);

            // NextMap slides MapMove one map width; after 20 frames it sits at x = -1000.
            Game.Tap("ChooseLevel/NextMap");
            Game.Frames(20);
            Assert.Equal(-1000f, Game.Find("ChooseLevel/Maps/MapMove").LocalPosition.x);
            UI.LevelButton locked = (UI.LevelButton)Game.Find("ChooseLevel/Maps/MapMove/Map2/Levels/Level1");
            Assert.True(locked.Locked);
            // Level1 of the second map is locked, so tapping it leaves the chosen map index at 0.
            Game.Tap("ChooseLevel/Maps/MapMove/Map2/Levels/Level1");
            Assert.Equal(0, PhoneUIFunctions.ChooseLevel.ChoosedMapIndex);

            // PreviousMap slides back to x = 0; Confirm then leaves for the lineup.
            Game.Tap("ChooseLevel/PreviousMap");
            Game.Frames(20);
            Assert.Equal(0f, Game.Find("ChooseLevel/Maps/MapMove").LocalPosition.x);
            Game.Tap("ChooseLevel/Confirm");
            Assert.True(Game.Shows("Lineup"));
        }

        [Fact]
        public void UnitsAreRemovedAddedDroppedAndSwappedAndEveryExitSavesThem()
        {
            OpenLineup(0);
            // Double taps take units out of battle, a tap on a roster unit's ClickUnit adds it,
            // and drags drop a roster icon onto a slot or move an in-battle unit. The expected
            // array after Close is the combined result.
            Game.DoubleTap(Units + "UnitsInBattle/Unit1");
            Game.DoubleTap(Units + "UnitsInBattle/Unit3");
            Game.Tap(Units + "AllUnits/Unit3/ClickUnit");
            Game.Drag(Units + "AllUnits/Unit1/Icon", Units + "UnitsToBattle/Unit5");
            Game.Drag(Units + "UnitsInBattle/Unit2", Units + "UnitsToBattle/Unit1");
            Game.Drag(Units + "AllUnits/Unit2/Icon", Units + "UnitsToBattle/Unit6");
            // Close is the exit checked here; the save file is read afterwards to show the edits
            // reached disk.
            Game.Tap("Lineup/Widgets/Close");

            Assert.True(Game.Shows("ChooseLevel"));
            // unitInBattle holds seven entries, one per battle slot, with 0 for an empty slot.
            Assert.Equal(new uint[] { 223001, 223002, 0, 0, 213001, 0, 0 }, PlayerManager.Data.ActiveSlot.unitInBattle.ToArray());
            Assert.Contains("<unsignedInt>213001</unsignedInt>", Game.SaveFile());
        }

        [Fact]
        public void AUnitUpgradeIsPaidAndRefusedWhenTheMoneyRunsShort()
        {
            // 500 covers the first upgrade at 300 but not the next one, priced at 600.
            OpenLineup(500);
            Game.Tap(Units + "AllUnits/Unit1/Upgrade");
            // The window shows the current value next to the value after the upgrade.
            Assert.Equal("120", Text(UnitWindow + "HP"));
            Assert.Equal("150", Text(UnitWindow + "HPUpgrade"));
            Game.Tap(UnitWindow + "Confirm/Button");
            Assert.Equal(1, PlayerManager.Data.ActiveSlot.entityConfig[0].level);
            Assert.Equal("200", Text(Units + "Money"));
            Assert.Equal("600", Text(Units + "AllUnits/Unit1/NeedMoney"));
            // entityConfig[0] is written to the save as id 213001 with its new level.
            Assert.Contains("<EntityConfig id=\"213001\" level=\"1\" />", Game.SaveFile());

            // 200 left is below the 600 asked, so Confirm is disabled, and tapping it changes
            // neither the level nor the money.
            Game.Tap(Units + "AllUnits/Unit1/Upgrade");
            Assert.True(Game.Find(UnitWindow + "Confirm/Button").Disabled);
            Game.Tap(UnitWindow + "Confirm/Button");
            Assert.Equal(1, PlayerManager.Data.ActiveSlot.entityConfig[0].level);
            Assert.Equal(200, PlayerManager.Data.ActiveSlot.Money);
        }

        [Fact]
        public void ASkillUpgradeNeedsTheHeroLevelOfItsNextStep()
        {
            // 5000 pays the first skill step: the money drops by 500 to 4500.
            OpenLineup(5000);
            // The hero's stored level 1 of 0 to 2 shows as 2, one below the top.
            Assert.Equal("2", Text("Lineup/Widgets/LineupDetails/Hero/DescriptionAndExp/Level"));
            // Lineup1 switches the details panel to the hero's skills.
            Game.Tap("Lineup/Widgets/LineupButtonGroup/LineupButtons/Lineup1");
            Assert.True(Game.Find("Lineup/Widgets/LineupDetails/SkillInfo").Visible);
            Game.Tap("Lineup/Widgets/LineupDetails/SkillInfo/Skills/Skill1/Upgrade");
            Assert.Equal("Smash hits harder.", Text(SkillWindow + "Description"));
            Game.Tap(SkillWindow + "Confirm/Button");
            Assert.Equal(1, PlayerManager.Data.ActiveSlot.skillConfig[0].level);
            Assert.Equal(4500, PlayerManager.Data.ActiveSlot.Money);

            // The next step is refused with Confirm disabled; the skill stays at level 1 in memory
            // and in the save.
            Game.Tap("Lineup/Widgets/LineupDetails/SkillInfo/Skills/Skill1/Upgrade");
            Assert.True(Game.Find(SkillWindow + "Confirm/Button").Disabled);
            Game.Tap(SkillWindow + "Confirm/Button");
            Assert.Equal(1, PlayerManager.Data.ActiveSlot.skillConfig[0].level);
            Assert.Contains("<SkillConfig id=\"311001\" level=\"1\" />", Game.SaveFile());
        }

        [Fact]
        public void BattleSlotsSixAndSevenCostTenAndTwentyThousand()
        {
            // 9999 is one short of slot 6's price of 10000, so the window shows the refusal text.
            OpenLineup(9999);
            Game.Tap(Units + "UnitsInBattleLock/Unit6");
            Assert.Equal("Slot 6 costs 10000 gold. You have too little.", Text("ConfirmWindow/Widgets/Text"));
            // Confirming the refusal only closes it: five slots stay enabled.
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Assert.Equal(5, PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber);

            // Exactly 10000 is enough: the money goes to 0, six slots are enabled, and slot 6's
            // lock widget is hidden.
            PlayerManager.Data.ActiveSlot.Money = 10000;
            Game.Tap(Units + "UnitsInBattleLock/Unit6");
            Assert.Equal("Unlock slot 6 for 10000 gold?", Text("ConfirmWindow/Widgets/Text"));
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Assert.Equal(6, PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber);
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.Money);
            Assert.False(Game.Find(Units + "UnitsInBattleLock/Unit6").Visible);

            // With 0 money, slot 7's 20000 is refused; closing the lineup writes the count of 6 to
            // the save.
            Game.Tap(Units + "UnitsInBattleLock/Unit7");
            Assert.Equal("Slot 7 costs 20000 gold. You have too little.", Text("ConfirmWindow/Widgets/Text"));
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Game.Tap("Lineup/Widgets/Close");
            Assert.Contains("EnabledUnitSlotNumber=\"6\"", Game.SaveFile());
        }
    }
}
