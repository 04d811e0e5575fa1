/*
 * Drives battle input through the Game helper and PlayerLoop touches, mapping world positions to
 * GUI points through the main camera. Each test starts a battle from a new Hero1 save and checks
 * one control. The controls are hero skills cast by tap or by drag onto a target, aiming the
 * arsenal by dragging its label, a path switch that redirects later units, scrolling by dragging
 * the field or tapping the minimap, and the pause menu's Continue, Restart and Exit. NearestEnemy
 * and OnScreen supply the targets and screen points that several tests aim at.
 */
using System.Linq;
using STAR.Config;
using STAR.Entity;
using STAR.Player;
using UI;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>Battle controls: hero skills, the arsenal, lane switches, scrolling and the pause menu.</summary>
    public class ControlsTests
    {
        public ControlsTests()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
        }

        private static PlayerBase Main { get { return PlayerManager.Instance.Main; } }

        /// <summary>
        /// Opponent NPCs still alive with HP above zero, closest by absolute path distance first;
        /// null when there are none.
        /// </summary>
        private static Entity NearestEnemy()
        {
            return PlayerManager.Instance.Opponent._Entities.Where(e => e.Alive && e._property.HP > 0 && e is NPCEntity)
                .OrderBy(e => e.AbsPathDist).FirstOrDefault();
        }

        /// <summary>A GUI point over a world position, through the battle camera.</summary>
        private static Vector2 OnScreen(Vector3 world)
        {
            // WorldToScreenPoint counts y up from the bottom while GUI points count down from the
            // top, so y is flipped against Screen.height.
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            return new Vector2(s.x, Screen.height - s.y);
        }

        [Fact]
        public void HeroSkillsCastOnClickAndOnDragWithManaAndCooldown()
        {
            Game.StartBattle();
            HeroEntity hero = Main.Hero;
            Icon smash = (Icon)Game.Find("Battle/Skills/Skill1");
            Assert.True(Game.RunUntil(() => !smash.IsCDing, 1000));
            Assert.True(Game.Find("Battle/Skills/Skill1/Ready").Visible);
            // Waits until an enemy is within 4 path units of the hero, so the damage check below
            // has a target close by.
            Assert.True(Game.RunUntil(() => NearestEnemy() != null && NearestEnemy().AbsPathDist - hero.AbsPathDist < 4, 3000));

            // 10 mana is too little: the tap casts nothing and starts no cooldown.
            hero.SetMana(10);
            Game.Tap("Battle/Skills/Skill1");
            Assert.False(smash.IsCDing);

            hero.SetMana(100);
            Entity enemy = NearestEnemy();
            float hp = enemy._property.HP;
            Game.Tap("Battle/Skills/Skill1");
            Assert.True(smash.IsCDing);
            // 100 mana less a cost of 30 leaves 70, compared to 0 decimal places.
            Assert.Equal(70, hero._property.MP, 0);
            Game.Frames(30);
            Assert.True(enemy._property.HP < hp || !enemy.Alive);
            Assert.True(Game.RunUntil(() => !Game.Find("Battle/Skills/Skill1/Ready").Visible && !smash.IsCDing, 600));
            // A click-cast skill dragged onto the field is not cast when it is let go.
            hero.SetMana(100);
            Game.Press(Game.Centre("Battle/Skills/Skill1"), OnScreen(hero.Character.transform.position));
            Game.Release();
            Game.Frames(30);
            Assert.False(smash.IsCDing);
            Assert.Equal(100, hero._property.MP, 0);

            Icon bolt = (Icon)Game.Find("Battle/Skills/Skill2");
            // Waits for the bolt's cooldown to end and for an enemy drawn left of GUI x 900, so
            // the drag ends on screen.
            Assert.True(Game.RunUntil(() => !bolt.IsCDing && NearestEnemy() != null && OnScreen(NearestEnemy().Character.transform.position).x < 900, 3000));
            enemy = NearestEnemy();
            hp = enemy._property.HP;
            // A little short of the enemy, which walks into the blow while it is cast.
            Game.Press(Game.Centre("Battle/Skills/Skill2"), OnScreen(enemy.Character.transform.position - new Vector3(1, 0, 0)));
            // The target selector shows while the finger is still down and goes away on release,
            // when the bolt is cast.
            Assert.True(scSceneProgram.CurrentScene.targetSelectorVisible);
            Game.Release();
            Assert.False(scSceneProgram.CurrentScene.targetSelectorVisible);
            Assert.True(bolt.IsCDing);
            Game.Frames(30);
            Assert.True(enemy._property.HP < hp || !enemy.Alive);
        }

        [Fact]
        public void DraggingTheArsenalAimsAndFiresAndItsLabelFollows()
        {
            Game.StartBattle();
            Frame label = Game.Find("Battle/Arsenal");
            Vector2 muzzle = OnScreen(Main.Arsenal.FindMuzzle().position);
            Assert.True(label.Visible);
            // The label sits one and a half label widths left of the muzzle's screen x, checked to
            // 1 decimal place.
            Assert.Equal(muzzle.x - label.Size.x * 1.5f, label.LocalPosition.x, 1);

            Quaternion before = PhoneUIFunctions.Battle.Arsenal.rotation;
            Vector2 top = label.ViewPosition;
            // Drags from the label's centre to a point 40 right of and 250 below its top-left
            // corner, and the arsenal must turn.
            Game.Press(Game.Centre("Battle/Arsenal"), new Vector2(top.x + 40, top.y + 250));
            Game.Release();
            Assert.NotEqual(before, PhoneUIFunctions.Battle.Arsenal.rotation);
            // A shot is on its way: the arsenal takes no other until it is done.
            Assert.False(Main.Arsenal.StartSkill(0.3f));
        }

        [Fact]
        public void ASwitchOnAForkSendsTheNextUnitsDownTheOtherBranch()
        {
            // Marks one level completed, then leaves to the title and comes back through Continue,
            // so the next level choice is made with that progress.
            PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount = 1;
            Game.Tap("ChooseLevel/Close");
            Game.Tap("Login/Continue");
            Game.Tap("Continue/Confirm");
            Game.StartBattle();
            CAPathSwitch lever = scSceneProgram.CurrentScene.GetComponentsInChildren<CAPathSwitch>().Single();
            PathEx trunk = PathManagerEx.Instance["trunk"];
            // The trunk's default branch index before the lever is touched; the first unit must
            // leave the trunk onto that branch.
            int first = trunk._defaultChild;

            Game.Tap("Battle/Units/Unit1");
            Entity one = Main._Entities.Last();
            Assert.True(Game.RunUntil(() => one.Path != trunk, 1500));
            Assert.Equal(PathManagerEx.Instance[trunk._children[first]], one.Path);

            // Tapping the lever on screen changes the trunk's default, and the next unit follows
            // the new branch.
            Game.TapAt(OnScreen(lever.transform.position));
            Assert.NotEqual(first, trunk._defaultChild);
            Game.Tap("Battle/Units/Unit2");
            Entity two = Main._Entities.Last();
            Assert.True(Game.RunUntil(() => two.Path != trunk, 1500));
            Assert.Equal(PathManagerEx.Instance[trunk._children[trunk._defaultChild]], two.Path);
            Assert.NotEqual(one.Path, two.Path);
        }
    
        [Fact]
        public void DraggingTheSceneAndTheMinimapMoveTheView()
        {
            Game.StartBattle();
            STAR.Camera.ScenePosScrollTracker view = scSceneProgram.CurrentScene._tracker;
            float x = Camera.main.transform.position.x;
            // Touch down at 700, then 30 moves of 10 points left down to 400, one frame each.
            PlayerLoop.TouchDown(700, 300);
            Game.Frames(1);
            for (int i = 1; i <= 30; i++)
            {
                PlayerLoop.TouchMove(700 - i * 10, 300);
                Game.Frames(1);
            }
            Game.Release();
            // The drag counts from where the finger had moved more than 5 points: 690 to 400.
            Assert.Equal(290f / (view.Length * 14f), view.Position, 2);
            Game.Frames(30);
            Assert.True(Camera.main.transform.position.x > x);

            // Tapping three quarters of the way across the minimap's view slider sets the position
            // to 0.75; after 30 frames the camera x is about 7.
            Frame slider = Game.Find("Battle/Minimap/View");
            Game.TapAt(slider.ViewPosition + new Vector2(slider.Size.x * 0.75f, slider.Size.y / 2));
            Assert.Equal(0.75f, view.Position, 2);
            Game.Frames(30);
            Assert.Equal(7f, Camera.main.transform.position.x, 0);
        }

        [Fact]
        public void PauseStopsTimeAndItsMenuContinuesRestartsOrLeaves()
        {
            Game.StartBattle();
            Game.Key(KeyCode.Escape);
            Assert.True(Game.Shows("BattlePause"));
            // Pause sets timeScale to float.Epsilon rather than 0, and Continue puts it back to 1.
            Assert.Equal(float.Epsilon, Time.timeScale);
            Game.Tap("BattlePause/Continue");
            Assert.False(Game.Shows("BattlePause"));
            Assert.Equal(1f, Time.timeScale);

            // The Menu key and the battle's Pause button open the same menu as Escape.
            Game.Key(KeyCode.Menu);
            Assert.True(Game.Shows("BattlePause"));
            Game.Tap("BattlePause/Continue");
            Game.Tap("Battle/Pause");
            Assert.True(Game.Shows("BattlePause"));

            scSceneProgram before = scSceneProgram.CurrentScene;
            // HP is set to 1 before Restart, so a hero at full HP in the new scene shows the
            // battle was built afresh.
            Main.Hero._property.HP = 1;
            Game.Tap("BattlePause/Restart");
            Game.AwaitBattle();
            Assert.NotSame(before, scSceneProgram.CurrentScene);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(Main.Hero._property.HPFull, Main.Hero._property.HP);
            Assert.True(Game.Shows("Battle"));

            Game.Tap("Battle/Pause");
            // Exit returns to Login and leaves no current scene.
            Game.Tap("BattlePause/Exit");
            Game.RunUntil(() => Game.Shows("Login"), 200);
            Assert.True(Game.Shows("Login"));
            Assert.True(scSceneProgram.CurrentScene == null);
        }
    }
}
