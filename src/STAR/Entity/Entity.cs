/*
 * Models a game unit that belongs to a player, walks along a path and keeps its own copy of
 * level-based stats. Each frame, Update hides the model when it is far from the camera, clears the
 * cached nearest enemy and runs the state machine unless the unit is stunned. Damage and healing
 * go through _iApplyLocalHP, or through _iSyncApplyLocalHP when the HP value arrives from a sync.
 * Both clamp HP and, on death, stop all buffs and send Die to the state machine. Movement passes
 * through DoWalkByDistance, and the path setters keep the PathEx ordering and membership current.
 * The Mock_Anim helpers play legacy Unity animation clips by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using STAR.Player;
using STAR.Config;
using STAR.Res;

namespace STAR.Entity
{
    /// <summary>
    /// A unit combining a per-instance stat block, a state machine that owns its skills, a linked
    /// list of active buffs and bit flags in StateFlag that gate stunning, invincibility and
    /// mining.
    /// </summary>
    public class Entity : EntityBase
    {
        /// <summary>
        /// The owning player; it supplies ForceID for movement and pathing, receives location syncs
        /// and gold rewards, and is told to drop this unit in OnDestroy.
        /// </summary>
        protected PlayerBase _owner;
		protected bool _sleep;
        /// <summary>
        /// Active buff instances in insertion order; _SyncAddBuff appends to it and first offers
        /// each new buff to the existing entries to merge.
        /// </summary>
        public LinkedList<IBuffInstance> _buffs = new LinkedList<IBuffInstance>();

		/// <summary>
		/// True once NearEnemy has searched in the current frame; Update resets it so the path
		/// search runs at most once per frame.
		/// </summary>
		protected bool _targetCache;
		protected Entity _target;

		protected StateMachine _sm;
        public DynamicPropDef _property;		// 每个实体的动态属性

		/// <summary>
		/// Takes its stats from the level table entry at index level, so level must be a valid
		/// index into data.levelData.
		/// </summary>
		public Entity(EntityData data, IGenerator gen, PlayerBase owner, int level, bool isHero = false)
			: base(data, gen, level, isHero)
		{
            _owner = owner;
            WalkFlag = EWalkFlags.Ground;
            StateFlag = EStateFlags.Normal;
			_property = data.levelData[level].property;
		}
		
		/// <summary>
		/// Clones an existing unit for another player, reusing its data, its model looked up by
		/// ResModelID, and its level.
		/// </summary>
		public Entity(Entity proto, PlayerBase player, float weak)
			: base(proto._data, Singleton<AvatarDB>.Instance.FindModel(proto._data.ResModelID), proto.Level)
		{
            _owner = player;
            WalkFlag = EWalkFlags.Ground;
            StateFlag = EStateFlags.Normal;
			_property = proto._property;
			// DynamicPropDef is a struct, so this takes a copy of the prototype's current values,
			// and only the copy is filtered by the weak factor.
			_property.ApplyFilter(weak);
		}
		
		//----------------------------------------
		// 属性
		//----------------------------------------
		public bool IsSleep { get { return _sleep; } }
		/// <summary>
		/// Reads the unmodified stats from the level table, unlike _property, which buffs, damage
		/// and capacity changes alter.
		/// </summary>
		public DynamicPropDef BaseProperty { get { return _data.levelData[_level].property; } }
		public int ForceID { get { return _owner._ForceID; } }
        public virtual bool Alive 
		{
			// A unit counts as alive until the Fallen bit is set, which is independent of whether
			// HP has reached zero.
			get { return (StateFlag & (EStateFlags.Fallen)) == 0; }
			set 
            {
				// Assigning false is a forced kill: HP is zeroed and the state machine gets Die,
				// but buffs are not stopped here, unlike in _CheckDamage.
				if(value == false)
				{
					_property.HP = 0;
					_sm.HandleEvent(EStateEvent.Die);
				}	
				else
				{
					throw new Exception("unsupported");
				}
			}
		}
		public StateMachine _SyncStateMachine { get { return _sm; } }
        public EStateFlags StateFlag { get;set; }
        public EWalkFlags WalkFlag { get;set; }
        
        // 玩家最后一次受伤
        public float LastDamage { get; set; }
        public EDamageType LastDamageType { get; set; }
        public Entity LastSender { get; set; }
        
        public PlayerBase Owner { get { return _owner; } }
        /// <summary>
        /// Skills live inside the state machine, so this throws if _sm has not been assigned.
        /// </summary>
        public List<Skill> Skills { get { return _sm._skills; } }
		
        public override float Scale
        {
            get
            {
                return _property.Scale;
            }

            // The scale is stored in _property so that the Direction setter can rebuild the
            // transform with the same value.
            set
            {
                _property.Scale = value;
                
                // Forward faces the model 270 degrees about the up axis and the other direction 90
                // degrees; the sign of the x scale mirrors the model, and x stays at 0.5 while y
                // and z take the scale.
                if (_dir == ERunDirection.Forward)
                {
                    _root.transform.rotation = Quaternion.AngleAxis(270, Vector3.up);
                    _root.transform.localScale = new Vector3(0.5f, value, value);
                }
                else
                {
                    _root.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
                    _root.transform.localScale = new Vector3(-0.5f, value, value);
                }
            }
        }
        
        public override ERunDirection Direction
        {
            get { return _dir; }
            
            set
            {
                // _dir is stored before the transform is rebuilt from it and from the current
                // _property.Scale, so the orientation matches what the Scale setter would produce.
                _dir = value;
                if (value == ERunDirection.Forward)
                {
                    _root.transform.rotation = Quaternion.AngleAxis(270, Vector3.up);
                    _root.transform.localScale = new Vector3(0.5f, _property.Scale, _property.Scale);
                }
                else
                {
                    _root.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
                    _root.transform.localScale = new Vector3(-0.5f, _property.Scale, _property.Scale);
                }
            }
        }
        
        public override float FlatPosition
        {
            get
            {
                // Returns 0 before a model root exists, so code that asks for a position during
                // construction still gets a number.
                if (_root == null)
                {
                    return 0;
                }
                else
                {
                    return _root.transform.position.x;
                }
            }
        }
        
		public float MinimapPosition
        {
            get
            {
                // 在迷你地图中的位置
                return (FlatPosition - PathManagerEx.FlatLeft) / PathManagerEx.AccFlatDistance;
            }
        }
        
        //----------------------------------------
        // 覆盖 AbsPathDistFW/FW
        //----------------------------------------
        public override void SetAbsPathDist(float dist)
        {
            base.SetAbsPathDist(dist);
			// Sort is told to move the entity forward, since an absolute placement gives no
			// earlier distance to compare against.
			_path.Sort(this, true);
        }
        
        public override float AbsPathDistFW
        {
			set 
            {
				// The distance is captured before the move so that Sort learns the direction of
				// travel, true when the distance grew.
				float before = _tPathDistRO;
                
                base.AbsPathDistFW = value;
				_path.Sort(this, before < _tPathDistRO);
            }
        }
        
        public override float AbsPathDistBW
        {
			set 
            {
				float before = _tPathDistRO;
                
                base.AbsPathDistBW = value;
				_path.Sort(this, before < _tPathDistRO);
            }
        }

        public override PathEx Path
        {
            get{return _path;}
            set
            {
                // Reassigning the same path returns early, so the entity is not removed and then
                // added again.
                if (value == _path)
                {
                    return;
                }

                if (_path != null)
                {
                    // The entity is registered as a dynamic entity on one path at a time; a null
                    // value only detaches it.
                    _path.RemoveDynamicEntity(this);
                }

                if (value != null)
                {
                    value.AddDynamicEntity(this);
                }

                _path = value;
            }
        }

		public virtual Entity NearEnemy
		{
			get
			{
				// The search uses the sight range of the current level and is repeated only after
				// Update clears the cache.
				if (!_targetCache)
				{
					_target = _path.FindNearEnemyOf(this, _data.levelData[_level].sightField);
					_targetCache = true;
				}
				return _target;
			}
			
			// Any assignment, including null, just invalidates the cache; the value itself is
			// discarded.
			private set
			{
				_targetCache = false;
			}
		}
		
        //----------------------------------------
        // 方法
        //----------------------------------------
        #region 方法
        public override void OnDestroy() 
        {
			// The owner and the state machine are released first, while this entity is still
			// valid, and base teardown runs last.
			if (_owner != null)
			{
				_owner.Remove(this);
			}
			
            if (_sm != null)
            {
                _sm.OnDestroy();
            }
			
            base.OnDestroy();
        }
        
        /// <summary>
        /// Skill additions are silently skipped when no state machine exists yet.
        /// </summary>
        public virtual void AddSkill(Skill skill) 
        {
            if (_sm != null)
            {
                _sm.AddSkill(skill);
            }
        }
		
        public virtual void AddSkill(uint skill, int level) 
        {
            if (_sm != null)
            {
                _sm.AddSkill(skill, level);
            }
        }
		
        public virtual void AddSkills(uint[] skills, int[] levels) 
        {
            if (_sm != null)
            {
				// levels is indexed with the same counter as skills, so it needs at least as many
				// entries as skills.
				for (int i = 0; i < skills.Length; i++)
				{
					_sm.AddSkill(skills[i], levels[i]);
				}
            }
        }
		
        public virtual void AddSkills(List<Player.SkillConfig> sc) 
        {
            if (_sm != null)
            {
				for (int i = 0; i < sc.Count; i++)
				{
					_sm.AddSkill(sc[i].id, sc[i].level);
				}
            }
        }
		
		public virtual void Update(float deltaTime) 
        {
            // 与摄像机隔得太远则不更新动画
            if (_root.animation != null && 
                _root.renderer != null)
            {
                Vector3 MyLocation = _root.transform.position;
                
                float CameraX = UnityEngine.Camera.main.transform.position.x;

                // Models more than 25 units from the main camera along x have their renderer and
                // animation switched off. Both are switched back on when the model comes within
                // range, and animation.enabled records the current state, so each switch happens
                // once per crossing.
                if (Mathf.Abs(MyLocation.x - CameraX) > 25.0f)
                {
                    if (_root.animation.enabled)
                    {
                        _root.renderer.enabled = false;
                        _root.animation.enabled = false;
                    }
                }
                else if (!_root.animation.enabled)
                {
                    _root.renderer.enabled = true;
                    _root.animation.enabled = true;
                }
            }
            
            // Clears the nearest-enemy cache so the next read this frame searches the path again.
            NearEnemy = null;

			// While the Stun bit is set the state machine does not advance, so the unit neither
			// acts nor changes state.
			if ((StateFlag & (EStateFlags.Stun)) == 0)
			{
                _sm.Update(deltaTime);
			}
		}

		// 本实体已经没有路了，比如做电梯时被掉下
		protected override void _NoMorePath()
		{
			base._NoMorePath();
     		// Losing the path skips the death sequence and removes the unit directly.
     		_sm.HandleEvent(EStateEvent.DirectlyDestroy);
		}
		
		public virtual float DoWalk(float deltaTime)
		{
            // Distance is time multiplied by speed; a 0.02 s frame at MoveSpeed 5 moves 0.1 units.
            float distance = deltaTime * _property.MoveSpeed;
            DoWalkByDistance(distance, ForceID, _dir);
            return distance;
		}
		
		public virtual float DoWalk(float deltaTime, float speed)
		{
			float distance = deltaTime * speed;
			DoWalkByDistance(distance, ForceID, _dir);
			return distance;
		}
		public virtual float DoWalk(float deltaTime, float speed, ERunDirection dir)
		{
			float distance = deltaTime * speed;
			DoWalkByDistance(distance, ForceID, dir);
			return distance;
		}

        public override void DoWalkByDistance(float distance, int force, ERunDirection dir)
        {
            PathEx prev = Path;
            
            base.DoWalkByDistance(distance, force, dir);
            
            // 发生了切线或者坠落则同步
            if (Path != prev)
            {
                Owner._SyncEntityLocation(this);
            }
        }

		/// <summary>
		/// 使本实体可见，可发生碰撞
		/// </summary>
		public virtual void Show()
		{
			// Only the root object's layer is checked; if it already matches, the children are
			// assumed to match as well.
			if (Character.layer == Singleton<DataCenter>.Instance.LayerCharacter)
			{
				return;
			}

			_ShowAndHide(Character, Singleton<DataCenter>.Instance.LayerCharacter);
		}

		public virtual void Hide()
		{
			if (Character.layer == Singleton<DataCenter>.Instance.LayerHiddenCharacter)
			{
				return;
			}

			_ShowAndHide(Character, Singleton<DataCenter>.Instance.LayerHiddenCharacter);
		}
		
		/// <summary>
		/// Sets the layer on the whole hierarchy depth first, so every child mesh and collider
		/// joins the visible or hidden layer together.
		/// </summary>
		private void _ShowAndHide(GameObject obj, int layer)
		{
			obj.layer = layer;
			
			for (int i = 0; i < obj.transform.childCount; i++)
			{
				_ShowAndHide(obj.transform.GetChild(i).gameObject, layer);
			}
		}

        public virtual void Mock_ApplySkill(int p, NPCEntity entity)
        {
            // 机器人应用技能
        }
        
		public virtual void _CheckDamage()
		{
			// Any HP at or below 0.99 counts as dead; a leftover of 0.5 is zeroed, buffs are
			// stopped and Die is raised.
			if (_property.HP <= 0.99f)
			{
				_property.HP = 0;
				StopAllBuffs();
				_sm.HandleEvent(EStateEvent.Die);
			}
		}

		public virtual void _CheckHeal()
		{
			// Healing can overshoot, so HP is cut back to HPFull afterwards.
			if (_property.HP > _property.HPFull)
			{
				_property.HP = _property.HPFull;
			}
		}
		
		public virtual void ApplyBuffMP(Entity sender, float mp)
		{
			// mp is a signed change; the result is clamped to the range from 0 to MPFull.
			_property.MP += mp;
			
			if (_property.MP < 0)
			{
				_property.MP = 0;
			}
			else if (_property.MP > _property.MPFull)
			{
				_property.MP = _property.MPFull;
			}
		}

        #endregion

        //----------------------------------------
        // 对外接口
        //----------------------------------------
        #region 对外接口
        public void _iApplyLocalHP(Entity sender, EDamageType type, float hp)
        {
            // hp is a signed change: negative values take the damage path and zero or positive
            // values take the heal path.
            _property.HP += hp;
            LastSender = sender;
            LastDamage = hp;
            LastDamageType = type;
            
            if (hp < 0)
            {
                _CheckDamage();
                RaiseEvent(EntityEventType.DAMAGE_RECEIVED, this, null);
                
                if (type == EDamageType.GoldenTouch)
                {
                	// _CheckDamage has already zeroed HP on a kill, so this tests whether the hit
                	// was lethal; the sender's owner then receives a fixed 50 gold, so sender must
                	// be non-null for this damage type.
                	if (_property.HP <= 0.99f)
                	{
                		sender.Owner.AddMoney(50, 0u);
                	}
                }
            }
            else
            {
                _CheckHeal();
                RaiseEvent(EntityEventType.HEAL_RECEIVED, this, null);
            }
        }
        
        public void _iSyncApplyLocalHP(Entity sender, EDamageType type, float hp, float synchp)
        {
            // HP is overwritten with the synced absolute value, and hp only chooses between the
            // damage and heal branches and is recorded as LastDamage.
            _property.HP = synchp;
            LastSender = sender;
            LastDamage = hp;
            LastDamageType = type;
            
            if (hp < 0)
            {
                _CheckDamage();
                RaiseEvent(EntityEventType.DAMAGE_RECEIVED, this, null);
                
                if (type == EDamageType.GoldenTouch)
                {
                	if (_property.HP <= 0.99f)
                	{
                		// Here the kill reward is half the level's BuyPrice, truncated; a BuyPrice
                		// of 151 gives 75.
                		sender.Owner.AddMoney((int)(_data.levelData[Level].BuyPrice * 0.5f), 0u);
                	}
                }
            }
            else
            {
                _CheckHeal();
                RaiseEvent(EntityEventType.HEAL_RECEIVED, this, null);
            }
        }
		
        public void NewEffect(uint id, float limit)
        {
            // An id of 0 means no effect, and ids with no registered effect are ignored as well.
            if (id == 0)
            {
                return;
            }

            IEffect fx = Singleton<DataCenter>.Instance.FindEffect(id);
            if (fx != null)
            {
                fx.NewInstance(this, limit);
            }
        }

        public void TakeBackResource()
        {
            _sm.HandleEvent(EStateEvent.MiningBack);
        }
        
        public virtual Entity FindTargetInRange(Skill skill)
        {
            return _path.FindEntityLinear(this, skill);
        }
        
		public virtual void AddPassenger(Entity e)
		{
			// Capacity counts free passenger slots, so boarding uses one and HasFreeSpace turns
			// false once it reaches 0.
			_property.Capacity--;
		}
		
		public virtual void RemovePassenger(Entity e)
		{
			_property.Capacity++;
		}
		
		public virtual void _RebindPassengers() {}
		
		public bool HasFreeSpace()
		{
			return _property.Capacity > 0;
		}
		
		public bool Nearby(Entity entity)
		{
			// Compares only the x positions; units 1.5 apart are nearby, while units 2.0 apart are
			// not.
			return Mathf.Abs(entity.FlatPosition - FlatPosition) < 2.0f;
		}
		
        
        public virtual void Mock_AnimBorn()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            // 假设action里必定存在idle状态
            AnimationState State = _root.animation["idle"];
            // Restarts idle from the first frame and loops it, cross-fading from whatever clip was
            // playing.
            State.time = 0;
            State.wrapMode = WrapMode.Loop;
            _root.animation.CrossFade("idle");
        }

        public virtual void Mock_AnimDie()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            // 假设action里必定存在 death 状态
            AnimationState State = _root.animation["death"];
            State.time = 0;
            // Death plays once from the start; Mock_AnimDead below instead jumps straight to its
            // final pose.
            State.wrapMode = WrapMode.Once;
            _root.animation.CrossFade("death");
        }
        
        public virtual void Mock_AnimDead()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            // 假设action里必定存在 death 状态
            AnimationState State = _root.animation["death"];
            State.wrapMode = WrapMode.Once;
            // Placing the time at the clip length shows the last frame of death immediately, for
            // units that are already dead.
            State.time = State.length;
            _root.animation.Play("death");
        }

        public virtual void Mock_AnimWalk()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            // 假设action里一定存在 walk 状态
            string AnimName = "walk";
            AnimationState WalkState = _root.animation[AnimName];
            // Models without a clip named walk fall back to walk_01.
            if (WalkState == null)
            {
                AnimName = "walk_01";
                WalkState = _root.animation[AnimName];
            }

            WalkState.time = 0;
            // Playback speed shrinks as the model grows; at Scale 1.5 the walk runs at normal
            // speed, and at Scale 0.75 it runs twice as fast.
            WalkState.speed = 1.5f / Scale;
            WalkState.wrapMode = WrapMode.Loop;
            _root.animation.CrossFade(AnimName);
        }
        
        public void Mock_AnimAttack(float time)
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            // 假设action里一定存在 attack[_01|_02] 状态
            string AnimName = (UnityEngine.Random.value < 0.5f) ? "attack_01" : "attack_02";
            AnimationState State = _root.animation[AnimName];
            if (State == null)
            {
                State = _root.animation[AnimName = "attack_01"];
                if (State == null)
                {
                    State = _root.animation[AnimName = "idle"];
                }
            }

            State.time = 0;
            // Stretches the clip so that one cycle fits the attack time; a 1.0 s clip with time
            // 0.4 gets speed 2. The added 0.1 keeps the divisor positive when time is 0.
            State.speed = State.length / (time + 0.1f);
            State.wrapMode = WrapMode.Loop;
            _root.animation.CrossFade(AnimName);
        }

        public void Mock_AnimIdle()
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }
            
            // Skips the restart when idle is already playing, so an idling unit is not reset to
            // frame 0.
            if (_root.animation.IsPlaying("idle"))
            {
                return;
            }

            AnimationState State = _root.animation["idle"];

            if (State == null)
            {
                return;
            }

            State.time = 0;
            State.wrapMode = WrapMode.Loop;
            _root.animation.CrossFade("idle");
        }
        
        public void FadeIn(float p)
        {
            // One fade component is reused on the root and gets a new duration and elapsed time
            // for each fade, so a new fade takes over from one already running.
            CAEntityFade fade = _root.GetComponent<CAEntityFade>();
            if (null == fade)
            {
                fade = _root.AddComponent<CAEntityFade>();
            }
            fade.who = this;
            fade.duration = p;
            fade.elapsed = 0.0f;
            fade.StartFadeIn();
        }
        
        public void FadeOut(float p)
        {
            CAEntityFade fade = _root.GetComponent<CAEntityFade>();
            if (null == fade)
            {
                fade = _root.AddComponent<CAEntityFade>();
            }
            fade.who = this;
            fade.duration = p;
            fade.elapsed = 0.0f;
            fade.StartFadeOut();
        }
        #endregion
        
        //----------------------------------------
        // 增益状态相关
        //----------------------------------------
        public bool _SyncAddBuff(uint id, Entity sender)
        {
            do
            {
                // Buffs are refused on dead units, on units below 1 HP and on invincible units;
                // the do-while(false) lets each check break out to the shared false return.
                if (Alive == false || _property.HP < 1.0f || (StateFlag & EStateFlags.Invincible) != 0)
                {
                    break;
                }

                IBuffData data = Singleton<EntityFactory>.Instance.FindBuff(id);
                if (data == null)
                {
                    break;
                }
                
                for (LinkedListNode<IBuffInstance> bi = _buffs.First; bi != null; bi = bi.Next)
                {
                    // When an existing instance absorbs the new buff, no instance is created and
                    // false is returned, so true means only that a new instance was started.
                    if (bi.Value.CombineWith(data))
                    {
                        return false;
                    }
                }

                // The instance is appended before StartBuff runs, so the buff is already in _buffs
                // while it starts.
                IBuffInstance inst = data.NewInstance(this, sender);
                _buffs.AddLast(inst);
                inst.StartBuff();

                return true;
            }
            while (false);
            
            return false;
        }
        
        public void RemoveBuff(IBuffInstance buff)
        {
            _buffs.Remove(buff);
        }
        
        public void StopAllBuffs()
        {
            for (LinkedListNode<IBuffInstance> bi = _buffs.First; bi != null; bi = bi.Next)
            {
                bi.Value.StopBuff();
            }
        }

        public void StopAllBuffs(EBuffAttr attr)
        {
            for (LinkedListNode<IBuffInstance> bi = _buffs.First; bi != null; bi = bi.Next)
            {
                if (bi.Value.Data.Attr == attr)
                {
                    bi.Value.StopBuff();
                }
            }
        }

		public void EnterInvincible()
		{
			// Clearing Normal also blocks EnterMining until LeaveInvincible sets Normal again, and
			// harmful buffs flagged EVIL are stopped on entry.
			StateFlag &= ~EStateFlags.Normal;
			StateFlag |= EStateFlags.Invincible;
			RaiseEvent(EntityEventType.ENTER_INVINCIBLE, this, null);
			StopAllBuffs(EBuffAttr.EVIL);
			Debug.Log(string.Format("{0} 无敌了。", ID));
		}
		
		public void LeaveInvincible()
		{
			// Normal is restored unconditionally, whatever state the unit was in before it became
			// invincible.
			StateFlag |= EStateFlags.Normal;
			StateFlag &= ~EStateFlags.Invincible;
			RaiseEvent(EntityEventType.LEAVE_INVINCIBLE, this, null);
			Debug.Log(string.Format("{0} 不再无敌了。", ID));
		}
		
		public void EnterStun()
		{
			// Update checks this bit to stop advancing the state machine until LeaveStun clears
			// it.
			StateFlag |= EStateFlags.Stun;
			RaiseEvent(EntityEventType.ENTER_STUN, this, null);
			Debug.Log(string.Format("{0} 昏迷了。", ID));	
		}
		
		public void LeaveStun()
		{
			StateFlag &= ~(EStateFlags.Stun);
			RaiseEvent(EntityEventType.LEAVE_STUN, this, null);
			Debug.Log(string.Format("{0} 不再昏迷了。", ID));	
		}

        public bool EnterMining()
        {
            // Mining can start only from Normal, and invincible units have that bit cleared;
            // starting swaps Normal for Mining.
            if ((StateFlag & EStateFlags.Normal) == 0)
            {       // 只有正常状态才能开始采矿
				return false;
            }
            else
            {
                StateFlag &= ~EStateFlags.Normal;
                StateFlag |= EStateFlags.Mining;
				return true;
            }
        }

        public void LeaveMining()
        {
            StateFlag |= EStateFlags.Normal;
            StateFlag &= ~EStateFlags.Mining;
        }
        
        public void EnterControlled(IEntityController ctrl)
        {
            _sm.EnterControlled(ctrl);
        }
        
        public void _iSync_MarkForAlreadyRecycled(Entity who)
        {
            // Unlike the Alive setter, this sends DirectlyDestroy, so the unit is removed without
            // the death sequence.
            _property.HP = 0;
            _sm.HandleEvent(EStateEvent.DirectlyDestroy);
        }

        public void EnterStopMode()
        {
			// Stop mode is handled entirely by the state machine through these two events.
			_sm.HandleEvent(EStateEvent.EnterStopMode);
        }
        
        public void LeaveStopMode()
        {
			_sm.HandleEvent(EStateEvent.LeaveStopMode);
        }
	}
}
