/*
 * Wraps an entity flagged Epic whose state machine is an ArsenalSM that accepts queued skill
 * launches by angle. StartSkill forwards the angle and returns whether QueueSkill accepted it.
 * FindMuzzle looks up the child transform named "shoubing" under the character.
 */
using UnityEngine;
using STAR.Res;
using STAR.Config;

namespace STAR.Entity
{
    public class ArsenalEntity : Entity
    {
        #region Entity

        public ArsenalEntity(EntityData proto, Player.PlayerBase owner, int level) : base(proto, Singleton<AvatarDB>.Instance.FindModel(proto.ResModelID), owner, level, false)
        {
            this.EntityTypeFlags = EEntityTypeFlags.Epic;
            _sm = new ArsenalSM(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion

        public Transform FindMuzzle()
        {
            return _Find(Character.transform, "shoubing");
        }

        public bool StartSkill(float angle)
        {
            var sm = _sm as ArsenalSM;
            return sm.QueueSkill(angle);
        }
    }
}
