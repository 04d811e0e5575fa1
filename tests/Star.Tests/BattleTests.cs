/*
 * Plays whole PvE battles through the shared Game driver, tapping screens by their frame paths and
 * stepping frames until a screen shows. Each test begins from the constructor's fresh save and
 * starts a battle from level choice. The tests then check one of four things: the money, food and
 * cooldown rules of the unit buttons; the award and unlocks that a win writes to the save file;
 * culture-independent parsing of unit data; or a defeat that changes nothing. FightUntil and
 * CollectAward hold the steps that both wins share.
 */
using System.Globalization;
using System.Linq;
using STAR.Entity;
using STAR.Player;
using UI;
using Xunit;

namespace Star.Tests
{
    /// <summary>A PvE battle: deploying units, winning and losing.</summary>
    public class BattleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with all three slots
        /// deleted and one new Hero1 save.
        /// </summary>
        public BattleTests()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
        }

        private static int Units(string name)
        {
            return PlayerManager.Instance.Main._Entities.Count(e => e._data.Name == name);
        }

        /// <summary>Sends whatever the money and the cooldowns allow, until the battle ends.</summary>
        private static bool FightUntil(string screen)
        {
            // Each frame, while the battle screen is up and the player exists, taps each of the
            // three unit buttons that is affordable and off cooldown. The result is true once the
            // screen shows and false after 20000 frames.
            return Game.RunUntil(() =>
            {
                if (Game.Shows("Battle") && PlayerManager.Instance.Main != null)
                {
                    for (int i = 1; i <= 3; i++)
                    {
                        Icon unit = (Icon)Game.Find("Battle/Units/Unit" + i);
                        if (unit.CanBeUsed && !unit.IsCDing)
                        {
                            Game.Tap("Battle/Units/Unit" + i);
                        }
                    }
                }
                return Game.Shows(screen);
            }, 20000);
        }

        /// <summary>Win1, Win2's Award, and Close (a second Close once the money roll is cut short).</summary>
        private static void CollectAward()
        {
            Game.Tap("BattleEndWin1/Next");
            Game.Tap("BattleEndWin2/Award");
            Game.Tap("BattleEndWin2/Confirm");
            // If the first Confirm only cut the money roll short, Win2 is still up and a second
            // Confirm closes it.
            if (Game.Shows("BattleEndWin2"))
            {
                Game.Tap("BattleEndWin2/Confirm");
            }
            Game.RunUntil(() => Game.Shows("ChooseLevel"), 200);
        }

        [Fact]
        public void AUnitButtonPaysSpawnsAndCoolsDownAndRefusesWithoutMoneyOrFood()
        {
            Game.StartBattle();
            PlayerBase main = PlayerManager.Instance.Main;
            Assert.True(Game.Shows("Battle"));
            int money = main.Money;
            Game.Tap("Battle/Units/Unit1");
            // One Spearman spawned, 30 money paid, 1 of 20 food used and the button cooling down;
            // the tap during cooldown adds none.
            Assert.Equal(1, Units("Spearman"));
            Assert.Equal(money - 30, main.Money);
            Assert.Equal("1/20", Game.Find("Battle/Food").Text);
            Assert.True(((Icon)Game.Find("Battle/Units/Unit1")).IsCDing);
            Game.Tap("Battle/Units/Unit1");
            Assert.Equal(1, Units("Spearman"));
            Game.RunUntil(() => !((Icon)Game.Find("Battle/Units/Unit1")).IsCDing, 200);
            Game.Tap("Battle/Units/Unit1");
            Assert.Equal(2, Units("Spearman"));

            // Leaves exactly 10 money, too little for an Archer, so the button is disabled and the
            // tap spawns nothing.
            main.SubMoney(main.Money - 10);
            Assert.False(((Icon)Game.Find("Battle/Units/Unit2")).CanBeUsed);
            Game.Tap("Battle/Units/Unit2");
            Assert.Equal(0, Units("Archer"));

            main.AddMoney(1000);
            // With money to spare but food full, the tap is refused and charges nothing: 10 + 1000
            // stays 1010.
            main.UsedFood = PlayerBase.MAX_FOOD;
            Game.Tap("Battle/Units/Unit2");
            Assert.Equal(0, Units("Archer"));
            Assert.Equal(1010, main.Money);
        }

        [Fact]
        public void WinningPaysTheAwardOpensTheNextLevelAndGivesTheLevelsUnit()
        {
            Game.StartBattle();
            Assert.True(FightUntil("BattleEndWin1"));
            // Gives the win screen 100 frames before its experience text is read.
            Game.Frames(100);
            Assert.Equal("150/400", Game.Find("BattleEndWin1/Pic/Exp").Text);
            CollectAward();
            SimplePlayerData save = PlayerManager.Data.ActiveSlot;
            Assert.Equal(1, save.ProgressCompeleteLevelCount);
            // The award lands somewhere from 200 to 299 money, level index 1 becomes selected, and
            // the count is already in the written save.
            Assert.InRange(save.Money, 200, 299);
            Assert.Equal(1, PhoneUIFunctions.ChooseLevel.SelectedLevelIndex);
            Assert.Contains("ProgressCompeleteLevelCount=\"1\"", Game.SaveFile());

            // The second level's win names TrainX as its unit, and the save then holds
            // EntityConfig id 223003 at level 0.
            Game.StartBattle();
            Assert.True(FightUntil("BattleEndWin1"));
            Assert.Equal("TrainX", Game.Find("BattleEndWin1/Pic/UnitName").Text);
            CollectAward();
            Assert.Equal(2, save.ProgressCompeleteLevelCount);
            Assert.Contains("<EntityConfig id=\"223003\" level=\"0\" />", Game.SaveFile());
        }

        [Fact]
        public void UnitDataIsReadAlikeOnADeviceWhereACommaMarksDecimals()
        {
            // This culture writes one and a half as 1,5, yet the check expects 1.5, so unit data
            // must not be parsed with the current culture. The finally block restores the old
            // culture for later tests on this thread.
            CultureInfo before = CultureInfo.CurrentCulture;
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                Assert.Equal(1.5f, new EntityFactory().FindEntityData(211001).levelData[0].property.MoveSpeed);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }

        [Fact]
        public void LosingTheHeroEndsInDefeatAndOpensNothing()
        {
            Game.StartBattle();
            HeroEntity hero = PlayerManager.Instance.Main.Hero;
            // Waits for the hero to take damage, then checks that the bar's Progress equals the HP
            // fraction exactly.
            Assert.True(Game.RunUntil(() => hero._property.HP < hero._property.HPFull, 20000));
            Assert.Equal(hero._property.HP / hero._property.HPFull, ((HealthBar)Game.Find("Battle/HeroLeft/HP")).Progress);
            Assert.True(Game.RunUntil(() => Game.Shows("BattleEndLose"), 20000));
            Game.Tap("BattleEndLose/Confirm");
            Game.RunUntil(() => Game.Shows("ChooseLevel"), 200);
            Assert.True(Game.Shows("ChooseLevel"));
            // A defeat completes no level and leaves the slot's money at 0.
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount);
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.Money);
        }
    }
}
