/*
 * NPC entity that can carry other NPCs as riders and can itself ride on a carrier. A carrier keeps
 * its riders in a list and parents their models under its "site" transform. When it receives
 * FALLEN, it frees them back onto its own path. While riding, an NPC defers enemy lookup and
 * target search to its carrier, does not walk, and plays ride animations. Alpha and colour changes
 * spread from carrier to riders. Sleep mode ends on the first of four listened events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using STAR.Config;
using STAR.Player;
using STAR.Res;

namespace STAR.Entity
{
    public class NPCEntity : Entity
    {
        /// <summary>
        /// Carrier this NPC rides on; set by the carrier's AddPassenger and cleared when the rider
        /// is removed or the carrier falls.
        /// </summary>
        private Entity _parent;
        /// <summary>
        /// Riders of this NPC; created on the first NPC passenger and null until then.
        /// </summary>
        private List<Entity> _subEntities;

        /// <summary>
        /// The model comes from the proto's ResModelID and the state machine from the owner, and
        /// the NPC starts awake.
        /// </summary>
        public NPCEntity(EntityData proto, PlayerBase  owner, int level) :
            base(proto, Singleton<AvatarDB>.Instance.FindModel(proto.ResModelID), owner, level, false)
        {
            EntityTypeFlags = EEntityTypeFlags.NPC;
            _sm = owner.GetNPCSM(this);
            _sleep = false;
        }

        /// <summary>
        /// Copies from an existing entity, passing weak to the base; _sleep keeps its default
        /// false.
        /// </summary>
        public NPCEntity(Entity proto, PlayerBase player, float weak) :
            base(proto, player, weak)
        {
            EntityTypeFlags = EEntityTypeFlags.NPC;
            _sm = player.GetNPCSM(this);
        }

        // 如果返回为空, 说明此NPC没有搭载到主NPC上
        public Entity Parent
        {
            get { return _parent; }
        }
        
        public override bool IsSubObject
        {
            get { return _parent != null; }
        }

        /// <summary>
        /// A rider reports its carrier's nearest enemy, going up the chain if the carrier rides as
        /// well.
        /// </summary>
        public override Entity NearEnemy
        {
            get { return _parent != null ? _parent.NearEnemy : base.NearEnemy; }
        }

        #region Avatar

        /// <summary>
        /// Riders fade with the carrier; each rider's own override spreads the change further down.
        /// </summary>
        public override void SetAlpha(float alpha)
        {
            base.SetAlpha(alpha);
            if (_subEntities != null)
            {
                for (int i = 0; i < _subEntities.Count; i++)
                {
                    _subEntities[i].SetAlpha(alpha);
                }
            }
        }

        public override void SetColor(Color color)
        {
            base.SetColor(color);
            if (_subEntities != null)
            {
                for (int i = 0; i < _subEntities.Count; i++)
                {
                    _subEntities[i].SetColor(color);
                }
            }
        }

        #endregion

        #region Passenger

        /// <summary>
        /// The base call runs first for any entity, so a non-NPC still becomes a base passenger but
        /// is not tracked or moved here. The rider's model is parented to the carrier's "site"
        /// child, or to the model root if there is none, and placed at its position. The FALLEN
        /// listener is added on each NPC passenger.
        /// </summary>
        public override void AddPassenger(Entity e)
        {
            base.AddPassenger(e);

            NPCEntity subEntity = e as NPCEntity;
            if (subEntity == null)
            {
                Debug.Log("无法搭载非NPC");
                return;
            }

            if (_subEntities == null)
            {
                _subEntities = new List<Entity>();
            }
            _subEntities.Add(e);

            Transform position = _Find(Character.transform, "site");
            if (position == null)
            {
                position = Character.transform;
            }
            subEntity.Character.transform.parent = position;
            subEntity.Character.transform.position = position.position;
            subEntity._parent = this;
            AddListener(EntityEventType.FALLEN, _OnParentFallen);
        }

        /// <summary>
        /// Frees every rider when the carrier falls: each is put on the carrier's path at its
        /// distance, moved under the entity root and given a label component. A failure on one
        /// rider is logged and the loop goes on, and the list is cleared at the end.
        /// </summary>
        private void _OnParentFallen(EntityBase w, EntityEventArgs args)
        {
            if (_subEntities != null)
            {
                for (int i = 0; i < _subEntities.Count; i++)
                {
                    NPCEntity child = (NPCEntity)_subEntities[i];
                    try
                    {
                        child._parent = null;
                        child.Path = Path;
                        child.AbsPathDistFW = AbsPathDist;
                        child.Character.transform.parent = EntityBase.EntityRoot;
                        child.Character.AddComponent<CAEntityLabel>().who = child;
                    }
                    catch(Exception ex)
                    {
                        Debug.LogWarning(string.Format("ERROR _OnParentFallen Sub=(Net:{0} Name:{1})",
                            child.NetSyncID,
                            child._data.Name
                            ));
                        Debug.LogError(ex);
                    }
                }
                _subEntities.Clear();
            }
        }

        /// <summary>
        /// The rider is put back on the carrier's path before it leaves the list; a non-NPC
        /// rider was never tracked here, so it only reaches the base.
        /// </summary>
        public override void RemovePassenger(Entity e)
        {
            NPCEntity subEntity = e as NPCEntity;
            if (subEntity == null)
            {
                base.RemovePassenger(e);
                return;
            }
            // Same release steps as _OnParentFallen, except that no label component is added.
            subEntity._parent = null;
            subEntity.Path = Path;
            subEntity.AbsPathDistFW = AbsPathDist;
            subEntity.Character.transform.parent = EntityBase.EntityRoot;
            _subEntities.Remove(e);
            base.RemovePassenger(e);
        }

        /// <summary>
        /// Resets each rider after the base rebind: path selection only for non-computer owners,
        /// path cleared, scale from its property, the carrier's direction, alpha 0 and the carrier
        /// owner's colour before showing.
        /// </summary>
        public override void _RebindPassengers()
        {
            base._RebindPassengers();
            if (_subEntities != null)
            {
                for (int i = 0; i < _subEntities.Count; i++)
                {
                    Entity e = _subEntities[i];
                    e.SetPathSelector(!e.Owner.IsComputer);
                    e.Path = null;
                    e.Scale = e._property.Scale;
                    e.Direction = Direction;
                    e.SetAlpha(0);
                    e.SetColor(Owner.MyColor);
                    e.Show();
                }
            }
        }

        /// <summary>
        /// A rider searches for targets through its carrier.
        /// </summary>
        public override Entity FindTargetInRange(Skill skill)
        {
            return _parent != null ? _parent.FindTargetInRange(skill) : base.FindTargetInRange(skill);
        }

        /// <summary>
        /// Riders move only with their carrier, so the walk is dropped while _parent is set.
        /// </summary>
        public override void DoWalkByDistance(float distance, int force, ERunDirection dir)
        {
            if (_parent == null)
            {
                base.DoWalkByDistance(distance, force, dir);
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// A rider loops ride_idle, falling back to ride_idle_01, at speed 1.5 / Scale, e.g. scale
        /// 1.5 gives speed 1.0; nothing plays if neither clip exists.
        /// </summary>
        public override void Mock_AnimBorn()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            if (_parent != null)
            {
                string clip = "ride_idle";
                AnimationState anim = _root.animation[clip];
                if (anim == null)
                {
                    clip = "ride_idle_01";
                    anim = _root.animation[clip];
                }
                if (anim != null)
                {
                    anim.time = 0.0f;
                    anim.speed = 1.5f / Scale;
                    anim.wrapMode = WrapMode.Loop;
                    _root.animation.CrossFade(clip);
                }
            }
            else
            {
                base.Mock_AnimBorn();
            }
        }

        /// <summary>
        /// Priority is riding, then sleeping, then the base walk; sleep loops idle or idle_01 at
        /// the same scaled speed.
        /// </summary>
        public override void Mock_AnimWalk()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            if (_parent != null)
            {
                string clip = "ride_idle";
                AnimationState anim = _root.animation[clip];
                if (anim == null)
                {
                    clip = "ride_idle_01";
                    anim = _root.animation[clip];
                }
                if (anim != null)
                {
                    anim.time = 0.0f;
                    anim.speed = 1.5f / Scale;
                    anim.wrapMode = WrapMode.Loop;
                    _root.animation.CrossFade(clip);
                }
            }
            else if (_sleep)
            {
                string clip = "idle";
                AnimationState a = _root.animation[clip];
                if (a == null)
                {
                    clip = "idle_01";
                    a = _root.animation[clip];
                }
                if (a != null)
                {
                    a.time = 0.0f;
                    a.speed = 1.5f / Scale;
                    a.wrapMode = WrapMode.Loop;
                    _root.animation.CrossFade(clip);
                }
            }
            else
            {
                base.Mock_AnimWalk();
            }
        }

        #endregion

        #region Sleep

        private bool _sleep;
        /// <summary>
        /// Each of the four events calls the same handler, so whichever comes first wakes the NPC.
        /// </summary>
        public void EnterSleep()
        {
            _sleep = true;
            AddListener(EntityEventType.DRIVE_OFF, _OnLeaveSleepAction);
            AddListener(EntityEventType.DAMAGE_RECEIVED, _OnLeaveSleepAction);
            AddListener(EntityEventType.START_SKILL_CAST, _OnLeaveSleepAction);
            AddListener(EntityEventType.FIND_ENEMY_ON_SLEEP, _OnLeaveSleepAction);
        }

        /// <summary>
        /// Re-runs the walk animation so the sleep idle is replaced.
        /// </summary>
        public void LeaveSleep()
        {
            _sleep = false;
            Mock_AnimWalk();
        }

        /// <summary>
        /// Removes all four listeners after waking, so later events do nothing here.
        /// </summary>
        private void _OnLeaveSleepAction(EntityBase e, EntityEventArgs args)
        {
            LeaveSleep();
            RemoveListener(EntityEventType.DRIVE_OFF, _OnLeaveSleepAction);
            RemoveListener(EntityEventType.DAMAGE_RECEIVED, _OnLeaveSleepAction);
            RemoveListener(EntityEventType.START_SKILL_CAST, _OnLeaveSleepAction);
            RemoveListener(EntityEventType.FIND_ENEMY_ON_SLEEP, _OnLeaveSleepAction);
        }

        #endregion
        #region Family

        public int ChildCount
        {
            get { return _subEntities == null ? 0 : _subEntities.Count; }
        }

        /// <summary>
        /// i must be below ChildCount; the list is null until the first NPC passenger is added.
        /// </summary>
        public Entity GetChild(int i)
        {
            return _subEntities[i];
        }

        /// <summary>
        /// 强行指定Child的同步编号, 为了以后方便, 尽量预留
        /// </summary>
        public uint DefaultChildNetSyncID
        {
            // The first rider's ID, or 0 with no riders.
            get
            {
                return _subEntities != null && _subEntities.Count > 0 ?
                    _subEntities[0].NetSyncID : 0;
            }
            // Ignored when there are no riders.
            set
            {
                if (_subEntities != null && _subEntities.Count > 0)
                {
                    _subEntities[0].NetSyncID = value;
                }
            }
        }

        /// <summary>
        /// Same as the DefaultChildNetSyncID setter.
        /// </summary>
        public void _iSyncDefaultPassengerNet(uint syncid)
        {
            if (_subEntities != null && _subEntities.Count > 0)
            {
                _subEntities[0].NetSyncID = syncid;
            }
        }
        #endregion
    }
}
