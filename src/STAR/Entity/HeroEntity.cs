/*
 * A hero entity: its model comes from AvatarDB by the prototype's ResModelID, and its state
 * machine comes from the owner's GetHeroSM. Part ids gathered with AddPartial are generated onto
 * the root by that model's maker when Apply is called. Skill lookups and starts go to the state
 * machine as a HeroSM. Mana changes write the property's MP and raise HERO_MANA_CHANGE, the
 * consume and resume paths only when the whole-number part of MP changes.
 */
using UnityEngine;
using System.Collections.Generic;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
	public class HeroEntity : Entity
	{
        private uint _maker;
		private Mesh _mesh;

		private List<uint> _parts = new List<uint>(2);
		
		public HeroEntity(EntityData proto, PlayerBase owner, int level) :
			base(proto, Singleton<AvatarDB>.Instance.FindModel(proto.ResModelID), owner, level, true)
		{
            EntityTypeFlags = EEntityTypeFlags.Hero;
			
			//Clear.
			_mesh = null;

            _maker = proto.ResModelID;

			// The skill methods below cast _sm to HeroSM, so they rely on the owner giving one
			// here.
			_sm = owner.GetHeroSM(this);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			_parts.Clear();

			if (_mesh != null)
			{
				GameObject.Destroy(_mesh);
			}

			_mesh = null;
		}

		public void Apply()
		{
			// Parts are not cleared after Apply, so a later call generates the whole list again,
			// plus any parts added since.
			Singleton<AvatarDB>.Instance.FindMaker(_maker).Generate(_root, _parts.ToArray());
		}

		public void AddPartial(uint id)
		{
			_parts.Add(id);
		}

		public Skill FindSkill(int skillIndex)
		{
			return (_sm as HeroSM).FindSkill(skillIndex);
		}

		public void StartPlayerSkill(int skillIndex)
		{
			HeroSM sm = (HeroSM) _sm;

            sm.QueuePlayerSkill(skillIndex, null, 0.0f);
		}

		public bool StartPlayerSkill(int skillIndex, PathEx path, float dist)
		{
			HeroSM sm = (HeroSM) _sm;

			return sm.QueuePlayerSkill(skillIndex, path, dist);
		}
		
		public bool StartPlayerSkill(int skillIndex, int entityIndex)
		{
			HeroSM sm = (HeroSM) _sm;
			
			return sm.QueuePlayerSkill(skillIndex, entityIndex);
		}

        public void SetMana(float mp)
        {
            // Unlike the two methods below, this sets MP with no clamp and always raises the
            // event.
            _property.MP = mp;

            RaiseEvent(EntityEventType.HERO_MANA_CHANGE, this, null);
        }

        public void ApplyManaConsume(float p)
        {
            int beforeConsume = (int)_property.MP;

            // MP is clamped at 0 before the compare. Example: MP 10.4 less 0.3 gives 10.1, and
            // both truncate to 10, so no event is raised; less 0.5 gives 9.9, which truncates to
            // 9, so the event is raised.
            _property.MP -= p;
            
            if (_property.MP < 0)
            {
                _property.MP = 0.0f;
            }
            
            int afterConsume = (int)_property.MP;
            
            if (beforeConsume != afterConsume)
            {
                Debug.Log(string.Format("消耗法力{0} 剩余{1}", p, _property.MP));

                RaiseEvent(EntityEventType.HERO_MANA_CHANGE, this, null);
            }
        }

		public void ApplyManaResume(float p)
		{
			int beforeConsume = (int)_property.MP;

			_property.MP += p;

			if (_property.MP > _property.MPFull)
			{
				_property.MP = _property.MPFull;
			}

			int afterConsume = (int)_property.MP;

			if (beforeConsume != afterConsume)
			{
				RaiseEvent(EntityEventType.HERO_MANA_CHANGE, this, null);
			}
		}
	}
}
