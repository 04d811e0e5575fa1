/*
 * Unit tests of PlayerBase's money and food accounting, run outside a battle. The assembly
 * attribute turns off xUnit's parallel runs for the whole test assembly. As a result, no two tests
 * touch the game's static state, such as PlayerManager, the UI or the save files, at the same
 * time.
 */
using STAR.Entity;
using STAR.Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Star.Tests
{
    /// <summary>The money and food rules of one side in battle (STAR/BaseImpl.cs).</summary>
    public class PlayerBaseTests
    {
        /// <summary>
        /// Builds the smallest EntityData the food rules read: an id, the food one instance needs,
        /// and LimitedInstance.
        /// </summary>
        private static EntityData Unit(uint id, int food, int limit)
        {
            return new EntityData { ID = id, RequiredFood = food, LimitedInstance = limit };
        }

        [Fact]
        public void MoneyHasNoFloor()
        {
            PlayerBase p = new PlayerBase { _ForceID = 2 };
            p.AddMoney(100);
            p.SubMoney(30);
            Assert.Equal(70, p.Money);
            // Money has no floor: 70 - 100 gives -30, with no clamp and no refusal.
            p.SubMoney(100);
            Assert.Equal(-30, p.Money);
        }

        [Fact]
        public void FoodNeedsRoomInTheTypePoolAndUnderTheSharedCap()
        {
            // No battle: no unit buttons for the food count to update.
            STAR.Singleton<STAR.Battle.UnitManager>.Instance.Clear();
            PlayerBase p = new PlayerBase { _ForceID = 2 };
            EntityData soldier = Unit(1, 2, 3);

            // Trace: LimitedInstance 3 with a cost of 2 allows one instance, which uses 2 food;
            // the 1 left is under 2, so the second check fails.
            Assert.True(p.CheckFood(1, soldier));
            Assert.Equal(1, p.ConsumeInstanceFood(1, soldier));
            Assert.Equal(2, p.UsedFood);
            Assert.False(p.CheckFood(1, soldier));

            // Returning the instance gives the 2 food back, so the same check passes again.
            p.ReuseInstanceFood(1, soldier);
            Assert.Equal(0, p.UsedFood);
            Assert.True(p.CheckFood(1, soldier));

            // MAX_FOOD - 1 used leaves 1 free, below the cost of 2, so the shared cap refuses even
            // with the type pool empty.
            p.UsedFood = PlayerBase.MAX_FOOD - 1;
            Assert.Equal(1, p.UnusedFood);
            Assert.False(p.CheckFood(1, soldier));
        }
    }
}
