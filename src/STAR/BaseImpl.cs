/*
 * Holds one side's battle state: money, food under a fixed cap of 20, a per-type food allowance
 * and the list of entities the side owns. Each spawn method gets an entity from EntityFactory,
 * then _CreateAndBind places it on a path, colors and shows it, and appends it and any NPC
 * children to _Entities, which Update walks each frame. The Sync* methods check a receiver's
 * Mining and Invincible flags and then apply buffs, healing or damage reduced by armor or
 * resistance. Money and food changes are announced through PlayerEventDispatcher, which keeps one
 * callback list per PlayerEventType value.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using STAR;
using STAR.Res;
using STAR.Entity;
using STAR.Battle;
using STAR.Config;
using STAR.Player;

using Debug = UnityEngine.Debug;

namespace STAR
{
    namespace Player
    {
        public class PlayerBase : PlayerEventDispatcher
        {
            /// <summary>
            /// Shared food cap for this player; the UnusedFood accessors keep UsedFood and
            /// UnusedFood summing to this value.
            /// </summary>
            public const int MAX_FOOD = 20;

            public int Money { get; set; }

            public int UsedFood { get; set; }

            /// <summary>
            /// Derived from the cap: with UsedFood 14 it reads 6, and assigning 5 sets UsedFood to
            /// 15. Nothing clamps it, so a UsedFood above 20 makes it negative.
            /// </summary>
            public int UnusedFood
            {
                get
                {
                    return MAX_FOOD - UsedFood;
                }
                set
                {
                    UsedFood = MAX_FOOD - value;
                }
            }

            public Color MyColor { get; set; }

            public virtual bool ShowHelpTips { get { return false; } }

            public Entity.Entity Home { get; set; }

            public HeroEntity Hero { get; set; }

            public ArsenalEntity Arsenal { get; set; }

            /// <summary>
            /// Per-type food allowance keyed by entity data ID. CheckFood or GetUnusedInstanceFood
            /// seed an entry from LimitedInstance on first use, and Reset forgets all entries.
            /// </summary>
            private Dictionary<uint, int> _instFood = new Dictionary<uint, int>();

            /// <summary>
            /// Side index. PlayerManager assigns 0 to neutral, 1 to the main player and 2 to the
            /// opponent, and AddMoney and SubMoney touch the unit UI only for side 1.
            /// </summary>
            public int _ForceID;

            public bool IsComputer { get; protected set; }

            public LinkedList<STAR.Entity.Entity> _Entities = new LinkedList<STAR.Entity.Entity>();

            /// <summary>
            /// Empties only the entity list; money, food and allowances stay as they are until
            /// Reset.
            /// </summary>
            public virtual void Cleanup()
            {
                this._Entities.Clear();
            }

            /// <summary>
            /// Zeroes money and food and drops the allowances so they reseed from LimitedInstance.
            /// It also calls SetMana(0) on the battle UI and raises both change events so listeners
            /// redraw.
            /// </summary>
            public void Reset()
            {
                this.Money = 0;
                this.UsedFood = 0;
                this._instFood.Clear();
                PhoneUIFunctions.Battle.SetMana(0);
                RaiseEvent(PlayerEventType.MONEY_CHANGE, this);
                RaiseEvent(PlayerEventType.FOOD_CHANGE, this);
            }

            /// <summary>
            /// Deducts the type's RequiredFood from its allowance and adds it to UsedFood, then
            /// returns the allowance left. Example: allowance 6, RequiredFood 2 and UsedFood 10
            /// become allowance 4 and UsedFood 12, and it returns 4. The ID must already be seeded,
            /// because the dictionary indexer throws on a missing key.
            /// </summary>
            public int ConsumeInstanceFood(uint eid, EntityData p = null)
            {
                if (p == null)
                {
                    p = STAR.Entity.EntityFactory.Instance.FindEntityData(eid);
                }
                var id = p.ID;
                var f = this._instFood[id];
                var n = p.RequiredFood;
                f -= n;
                this.UsedFood += n;
                this._instFood[id] = f;
                RaiseEvent(PlayerEventType.FOOD_CHANGE, this);
                return f;
            }

            /// <summary>
            /// Reverses ConsumeInstanceFood: it gives RequiredFood back to the allowance and to the
            /// shared cap, raises FOOD_CHANGE and then asks UnitManager to refresh its counts. The
            /// += on an unseeded ID throws, just as in ConsumeInstanceFood.
            /// </summary>
            public void ReuseInstanceFood(uint eid, EntityData p = null)
            {
                if (p == null)
                {
                    p = STAR.Entity.EntityFactory.Instance.FindEntityData(eid);
                }
                var id = p.ID;
                this.UsedFood -= p.RequiredFood;
                this._instFood[id] += p.RequiredFood;
                RaiseEvent(PlayerEventType.FOOD_CHANGE, this);
                UnitManager.Instance.SetUnitCountLeft();
            }

            public int GetUnusedInstanceFood(uint eid, EntityData p = null)
            {
                if (p == null)
                {
                    p = STAR.Entity.EntityFactory.Instance.FindEntityData(eid);
                }
                if (p == null)
                {
                    Debug.Log("GetUnusedInstanceFood无法找到" + eid);
                }
                // Seeds the allowance from LimitedInstance on the first query for this ID.
                var id = p.ID;
                if (!this._instFood.ContainsKey(id))
                {
                    this._instFood[id] = p.LimitedInstance;
                }
                return this._instFood[id];
            }

            /// <summary>
            /// Read-only check that needs both the allowance and the shared cap to cover
            /// RequiredFood. Example: allowance 3, RequiredFood 2 and UsedFood 18 give 3-2=1 and
            /// 2-2=0, so it returns true; with UsedFood 19 the cap check fails.
            /// </summary>
            public bool CheckFood(uint eid, EntityData p = null)
            {
                if (p == null)
                {
                    p = STAR.Entity.EntityFactory.Instance.FindEntityData(eid);
                }
                var id = p.ID;
                if (!this._instFood.ContainsKey(id))
                {
                    this._instFood[id] = p.LimitedInstance;
                }
                var f = this._instFood[id];
                var n = p.RequiredFood;
                return f - n >= 0 && UnusedFood - n >= 0;
            }

            /// <summary>
            /// Common binding step for every spawn method. It sets the lane, path, scale, distance,
            /// direction, color and visibility, then registers the entity with this player.
            /// </summary>
            private STAR.Entity.Entity _CreateAndBind(STAR.Entity.Entity entity, PathEx path, ERunDirection dir, float absDist, bool cleanup = false)
            {
                // NPCs get a label and a lane offset from ResModelLine by Random.value*3-1.5,
                // which lies between -1.5 and +1.5, so units of one type spread across nearby
                // lines.
                if ((entity.EntityTypeFlags & STAR.Entity.EEntityTypeFlags.NPC) != 0)
                {
                    // Only CloneNPC passes cleanup as true. Any label already on the character is
                    // destroyed before a new one is added.
                    if (cleanup)
                    {
                        var n = entity.Character.GetComponent<CAEntityLabel>();
                        if (n != null)
                        {
                            MonoBehaviour.Destroy(n);
                        }
                    }
                    entity.Character.AddComponent<CAEntityLabel>().who = entity;
                    entity._line = entity._data.ResModelLine + UnityEngine.Random.value * 3 - 1.5f;
                }
                else if ((entity.EntityTypeFlags & STAR.Entity.EEntityTypeFlags.Hero) != 0)
                {
                    // Heroes get a label and sit exactly on ResModelLine.
                    entity.Character.AddComponent<CAEntityLabel>().who = entity;
                    entity._line = entity._data.ResModelLine;
                }
                else
                {
                    // Entities with neither the NPC nor the Hero flag get no label and no lane
                    // offset.
                    entity._line = entity._data.ResModelLine;
                }
                // Enables the path selector only when the owning player is not
                // computer-controlled.
                entity.SetPathSelector(!entity.Owner.IsComputer);
                entity.Path = path;
                entity.Scale = entity._property.Scale;
                entity.SetAbsPathDist(absDist);
                entity.Direction = dir;
                entity.SetColor(this.MyColor);
                entity.Show();
                entity._RebindPassengers();
                // Joining this list is what lets Update, FindBySyncID and the broadcast Sync
                // methods reach the entity.
                this._Entities.AddLast(entity);
                // An NPC's children are appended right after their parent, so they are updated and
                // searchable as well.
                if (entity is NPCEntity)
                {
                    var ne = (NPCEntity)entity;
                    for (int i = 0, e = ne.ChildCount; i < e; i++)
                    {
                        this._Entities.AddLast(ne.GetChild(i));
                    }
                }
                return entity;
            }

            /// <summary>
            /// Home is recorded after binding. The first SpawnNPC overload reads Home's path,
            /// direction and distance, so SpawnHome must be called before it.
            /// </summary>
            public virtual HomeEntity SpawnHome(uint id, PathEx path, ERunDirection dir, float absDist)
            {
                var c = EntityFactory.Instance.CreateHome(id, this);
                this._CreateAndBind(c, path, dir, absDist);
                this.Home = c;
                return c;
            }

            public virtual HeroEntity SpawnHero(uint id, PathEx path, ERunDirection dir, float absDist)
            {
                var c = EntityFactory.Instance.CreateHero(id, this);
                this._CreateAndBind(c, path, dir, absDist);
                this.Hero = c;
                // Heal and damage events both push the hero's HP ratio again through _OnHeroHD,
                // and the initial value is pushed once below.
                c.AddListener(EntityEventType.HEAL_RECEIVED, _OnHeroHD);
                c.AddListener(EntityEventType.DAMAGE_RECEIVED, _OnHeroHD);
                _SetupHeroHealth(this.Hero);
                return c;
            }

            /// <summary>
            /// Spawns at the home's current position, so Home must be set. When the factory returns
            /// null, that null is returned unbound.
            /// </summary>
            public virtual NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
            {
                NPCEntity c = EntityFactory.Instance.CreateNPC(id, this, level, ignoreMoney, ignoreFood);
                if (c != null)
                {
                    this._CreateAndBind(c, this.Home.Path, this.Home.Direction, this.Home.AbsPathDist);
                    c.EntityTypeFlags |= addFlags;
                }
                return c;
            }

            public virtual NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, PathEx path, ERunDirection dir, float absDist, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
            {
                NPCEntity c = EntityFactory.Instance.CreateNPC(id, this, level, ignoreMoney, ignoreFood);
                if (c != null)
                {
                    // Binds at the path position given by the caller.
                    this._CreateAndBind(c, path, dir, absDist);
                    c.EntityTypeFlags |= addFlags;
                }
                return c;
            }

            /// <summary>
            /// Takes path and distance from refEntity but uses the direction passed in.
            /// </summary>
            public virtual NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, STAR.Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
            {
                var c = EntityFactory.Instance.CreateNPC(id, this, level, ignoreMoney, ignoreFood);
                if (c != null)
                {
                    this._CreateAndBind(c, refEntity.Path, dir, refEntity.AbsPathDist);
                    c.EntityTypeFlags |= addFlags;
                }
                return c;
            }

            public virtual void SyncDoNPCRecycle(STAR.Entity.Entity recycled, STAR.Entity.Entity sender)
            {
                recycled._iSync_MarkForAlreadyRecycled(sender);
            }

            /// <summary>
            /// The recycle is recorded through the recycled entity's own owner, which may be a
            /// different player from this one. The replacement NPC is created with both ignore
            /// flags set to true and is tagged SP_Zombie.
            /// </summary>
            public virtual NPCEntity SpawnNPCByRecycle(uint id, int level, STAR.Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, STAR.Entity.Entity recycled, STAR.Entity.Entity sender)
            {
                recycled.Owner.SyncDoNPCRecycle(recycled, sender);

                var c = EntityFactory.Instance.CreateNPC(id, this, level, true, true);
                if (c != null)
                {
                    this._CreateAndBind(c, refEntity.Path, dir, refEntity.AbsPathDist);
                }
                c.EntityTypeFlags |= STAR.Entity.EEntityTypeFlags.SP_Zombie;
                return c;
            }

            public virtual NPCEntity CloneNPC(STAR.Entity.Entity proto, float weak, STAR.Entity.Entity refEntity, ERunDirection dir, bool embedInSkill)
            {
                var c = EntityFactory.Instance.CloneNPC(proto, this, weak);
                if (c != null)
                {
                    // Passes cleanup as true so the clone's label is replaced rather than
                    // duplicated.
                    this._CreateAndBind(c, refEntity.Path, dir, refEntity.AbsPathDist, true);
                }
                return c;
            }

            public virtual MineEntity SpawnMine(uint id, PathEx path, ERunDirection dir, float relDist)
            {
                var c = EntityFactory.Instance.CreateMine(id, this);
                // relDist is used as is for Forward; any other direction measures it from the
                // path's far end. On a path 100 long, relDist 20 becomes absolute distance 80.
                this._CreateAndBind(c, path, dir, dir == ERunDirection.Forward ? relDist : path._distance - relDist);
                return c;
            }

            public virtual ArsenalEntity SpawnArsenal(uint id, int level, PathEx path, ERunDirection dir, float relDist)
            {
                var c = EntityFactory.Instance.CreateArsenal(id, this, level);
                // Same distance conversion as SpawnMine; the arsenal also gets a CAArsenalLabel
                // and becomes this player's Arsenal.
                this._CreateAndBind(c, path, dir, dir == ERunDirection.Forward ? relDist : path._distance - relDist);
                this.Arsenal = c;
                c.Character.AddComponent<CAArsenalLabel>().who = c;
                return c;
            }

            public void Update(float delta)
            {
                for (var i = _Entities.First; i != null; i = i.Next)
                {
                    var who = i.Value;
                    who.Update(delta);
                }
            }

            public void Remove(STAR.Entity.Entity entity)
            {
                this._Entities.Remove(entity);
            }

            public void AddMoney(int amount, uint effect = 0)
            {
                // Amount is unchecked, so a negative value lowers Money. For side 1 only, it
                // rechecks which units are affordable and plays the effect; an effect of 0 or an
                // ID with no match plays nothing.
                this.Money += amount;

                RaiseEvent(PlayerEventType.MONEY_CHANGE, this);

                AI.TriggerManager.RaiseMoneyChange(this);

                if (_ForceID == 1)
                {
                    STAR.Battle.UnitManager.Instance.CheckIfUnitCanBeCreated(this.Money);
                    if (effect != 0)
                    {
                        var e = DataCenter.Instance.FindEffect(effect);
                        if (e != null)
                        {
                            e.NewInstance(null, 0, 3);
                        }
                    }
                }
            }

            public void SubMoney(int amount)
            {
                // No lower bound is checked, so Money can fall below zero.
                this.Money -= amount;

                RaiseEvent(PlayerEventType.MONEY_CHANGE, this);

                AI.TriggerManager.RaiseMoneyChange(this);

                if (_ForceID == 1)
                {
                    STAR.Battle.UnitManager.Instance.CheckIfUnitCanBeCreated(this.Money);
                }
            }

            /// <summary>
            /// Linear scan that returns the first entity with a matching NetSyncID, or null.
            /// </summary>
            public virtual STAR.Entity.Entity FindBySyncID(uint id)
            {
                for(var en = _Entities.First;en!=null;en=en.Next)
                {
                    if (en.Value.NetSyncID == id)
                    {
                        return en.Value;
                    }
                }
                return null;
            }

            // sync methods

            public virtual void SyncCreateBuff(uint id, STAR.Entity.Entity sender, STAR.Entity.Entity receiver, float chance)
            {
                // ID 0 or a dead receiver gets no buff. Otherwise the buff lands with probability
                // chance, since Random.value lies in [0,1]: chance 0.3 lands about 30% of the
                // time, and chance 1 or more always lands.
                if (id == 0 ||
                    !receiver.Alive ||
                    UnityEngine.Random.value > chance)
                {
                    return;
                }
                receiver._SyncAddBuff(id, sender);
            }

            public virtual void SyncBuffHP(STAR.Entity.Entity recv, STAR.Entity.Entity sender, float hp)
            {
                // Mining entities ignore buff HP changes in both directions.
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Mining) != 0)
                {
                    return;
                }
                
                // Invincibility blocks only losses, so a positive hp still heals.
                if (hp < 0 && (recv.StateFlag & STAR.Entity.EStateFlags.Invincible) != 0)
                {
                    return;
                }
                recv._iApplyLocalHP(sender, STAR.Entity.EDamageType.Buff, hp);
            }

            public virtual float SyncGoldenTouchDamage(STAR.Entity.Entity recv, STAR.Entity.Entity sender, float power)
            {
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Mining) != 0)
                {
                    return 0;
                }
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Invincible) != 0)
                {
                    return 0;
                }
                // Resistance cuts damage by res*15/(res*28+10000), a share that approaches 15/28
                // as res grows. The method returns the negative delta it applied, or 0 when a flag
                // blocked it.
                var delta = -(power * (1 - recv._property.Resistance * 15 / (recv._property.Resistance * 28 + 10000)));
                recv._iApplyLocalHP(sender, STAR.Entity.EDamageType.GoldenTouch, delta);
                return delta;
            }

            public virtual float SyncSpellDamage(STAR.Entity.Entity recv, STAR.Entity.Entity sender, float power)
            {
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Mining) != 0)
                {
                    return 0;
                }
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Invincible) != 0)
                {
                    return 0;
                }
                var res = recv._property.Resistance;
                // With a floating-point resistance of 100 the share is 1500/12800, about 0.117, so
                // power 200 gives a delta of about -176.6.
                var delta = -(power * (1 - res * 15 / (res * 28 + 10000)));
                recv._iApplyLocalHP(sender, STAR.Entity.EDamageType.Spell, delta);
                return delta;
            }

            public virtual float SyncAttackDamage(STAR.Entity.Entity recv, STAR.Entity.Entity sender)
            {
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Mining) != 0)
                {
                    return 0;
                }
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Invincible) != 0)
                {
                    return 0;
                }
                // The roll between AtkLO and AtkHI is cut by armor*17/(armor*25+5000), a share
                // that approaches 0.68. With a floating-point armor of 100 the share is 1700/7500,
                // about 0.227, so a roll of 50 gives about -38.7.
                var delta = -(UnityEngine.Random.Range(sender._property.AtkLO, sender._property.AtkHI) * (1 - recv._property.Armor * 17 / (recv._property.Armor * 25 + 5000)));
                recv._iApplyLocalHP(sender, STAR.Entity.EDamageType.Attack, delta);
                return delta;
            }

            public virtual float SyncAttackDamage(STAR.Entity.Entity sender)
            {
                // Sends a separate attack roll from sender to each entity this player owns; the
                // return value is always 0.
                foreach (var e in this._Entities)
                {
                    this.SyncAttackDamage(e, sender);
                }
                return 0;
            }

            public virtual float SyncHeal(STAR.Entity.Entity sender)
            {
                foreach (var e in this._Entities)
                {
                    // A power of -100 turns the spell formula into healing of 100 scaled by each
                    // receiver's resistance. Mining and Invincible entities are skipped, and the
                    // method returns 0.
                    this.SyncSpellDamage(e, sender, -100);
                }
                return 0;
            }

            public virtual float SyncDirectlyDamage(STAR.Entity.Entity recv, STAR.Entity.Entity sender, float dmg, STAR.Entity.EDamageType dType)
            {
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Mining) != 0)
                {
                    return 0;
                }
                if ((recv.StateFlag & STAR.Entity.EStateFlags.Invincible) != 0)
                {
                    return 0;
                }
                // dmg is applied unscaled with the caller's damage type; as in the other methods,
                // a negative value lowers HP.
                recv._iApplyLocalHP(sender, dType, dmg);
                return dmg;
            }

            // protected methods
            protected void _OnHeroHD(STAR.Entity.EntityBase e, STAR.Entity.EntityEventArgs args)
            {
                // Heal and damage handler for the hero; it refreshes the HP bar.
                _SetupHeroHealth(e as STAR.Entity.HeroEntity);
            }

            protected virtual void _SetupHeroHealth(STAR.Entity.HeroEntity h)
            {
                // Sends HP as a fraction of HPFull, with a flag saying whether the hero belongs to
                // side 1.
                PhoneUIFunctions.Battle.SetHeroHP(h._property.HP / h._property.HPFull, h.ForceID == 1);
            }

            // default factory
            public virtual StateMachine GetNPCSM(NPCEntity e)
            {
                // Default state machine factories; subclasses override these to supply other
                // behavior.
                return new SimpleNPCSM(e);
            }

            public virtual StateMachine GetHeroSM(HeroEntity e)
            {
                return new HeroSM(e);
            }

            // playerbase sync
            public virtual void _SyncEntityLocation(STAR.Entity.Entity entity)
            {

            }

            /// <summary>
            /// Empty hooks that subclasses override for pause, resume and battle results;
            /// PlayerManager calls OnBattleWin and OnBattleDefeat when a battle ends.
            /// </summary>
            public virtual void Call_PauseGame()
            {

            }

            public virtual void Call_ResumeGame()
            {

            }

            public virtual void OnBattleWin()
            {

            }

            public virtual void OnBattleDefeat()
            {

            }
        }

        public class PlayerEventDispatcher
        {
            /// <summary>
            /// One listener list per event, indexed by the event's integer value. A list is created
            /// only on the first AddListener for that event.
            /// </summary>
            public LinkedList<Action<PlayerBase>>[] entEvtListener;
            public PlayerEventDispatcher()
            {
                // Four slots, so an event whose integer value is 4 or more would be out of range.
                this.entEvtListener = new LinkedList<Action<PlayerBase>>[4];
            }
            public void RaiseEvent(PlayerEventType evt, PlayerBase sender)
            {
                var l = this.entEvtListener[(int)evt];
                if (l == null) return;
                // The next node is captured before the call so a handler can remove itself while
                // the list is being raised.
                for (var n = l.First; n != null; )
                {
                    var next = n.Next;
                    n.Value(sender);
                    n = next;
                }
            }
            public void AddListener(PlayerEventType evt, Action<PlayerBase> handler)
            {
                var l = this.entEvtListener[(int)evt];
                if (l == null)
                {
                    l = this.entEvtListener[(int)evt] = new LinkedList<Action<PlayerBase>>();
                }
                l.AddLast(handler);
            }
            public void RemoveListener(PlayerEventType evt, Action<PlayerBase> handler)
            {
                // Does nothing if nothing was ever registered; otherwise it removes the first
                // matching handler only.
                var l = this.entEvtListener[(int)evt];
                if (l == null) return;
                l.Remove(handler);
            }
        }
    }
}
