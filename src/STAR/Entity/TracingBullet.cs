/*
 * Fires an arcing projectile that follows a moving target and hits it on arrival. It listens for
 * the target's DESTROY and FALLEN events. Destruction marks the bullet invalid so the next Update
 * drops it with no hit, and a fall freezes the aim point where the target was. Update recomputes
 * the arc against the current aim point each frame and moves horizontally at the skill's speed. On
 * arrival it calls Terminate, which applies a single-target or area hit and removes the remaining
 * listeners.
 */
using UnityEngine;

using STAR.Res;
using STAR.Config;
using STAR.Player;


namespace STAR.Entity
{
    public class TracingBullet : IBullet
    {
        public TracingBullet(Skill skill, Entity who, Entity target)
        {
            _validate = true;
            _fallen = false;
            _skill = skill;
            _who = who;
            _target = target;
            target.AddListener(EntityEventType.DESTROY, OnTargetDestroy);
            target.AddListener(EntityEventType.FALLEN, OnTargetFallen);
            _targetTransform = target.Character.transform;
            _senderTransform = who.Character.transform;

            _bullet = new BulletEffectContainer();
            _bullet.Scale = new Vector3(who._property.Scale, who._property.Scale, who._property.Scale);
            // Turns the effect 180 degrees about the up axis for a backward-facing sender. Update
            // never changes the rotation afterwards.
            if (who.Direction == ERunDirection.Backward)
            {
                _bullet.Rotation = Quaternion.AngleAxis(180, Vector3.up);
            }
            _bullet.Position = _myInitPos = _senderTransform.position;

            var artModel = Singleton<DataCenter>.Instance.FindEffect(skill.data.bu_ArtModel);
            if (artModel != null)
                artModel.NewInstance(_bullet, 0, 5);
        }

        #region IBullet

        public bool Update(float deltaTime)
        {
            // Only OnTargetDestroy clears _validate, and it has already removed the DESTROY
            // listener, so only FALLEN is left to remove here.
            if (!_validate)
            {
                _target.RemoveListener(EntityEventType.FALLEN, OnTargetFallen);
                _bullet.Terminate();
                return true;
            }

            // Until the target falls, the aim follows its transform. After a fall, _targetPos
            // keeps the position captured in OnTargetFallen.
            if (!_fallen)
                _targetPos = _targetTransform.position;

            var horPos = new Vector3(_bullet.Position.x, _targetPos.y, _bullet.Position.z);
            var horDirection = _targetPos - horPos;

            // Distance and progress are measured against the current aim point, so the arc is
            // reshaped every frame as the target moves.
            float totalHorDist = (_targetPos - _myInitPos).magnitude;
            if (totalHorDist < 0.5f)
            {
                Terminate();
                return true;
            }
            float horProgress = (horPos - _myInitPos).magnitude / totalHorDist;
            if (horProgress > 0.99f)
            {
                Terminate();
                return true;
            }

            float ForwardProgress = (horProgress-0.5f)*2;//将整个加速过程分为两段

            float nextHeight = ((-(ForwardProgress * ForwardProgress))+1) * _skill.data.bu_height * totalHorDist / _skill.data.bu_distance + horPos.y;

            var moveDist =  horDirection.normalized * _skill.data.bu_speed * deltaTime;

            var newPos = _bullet.Position + moveDist;

            newPos.y = nextHeight;
            _bullet.Position = newPos;
            return false;
        }
        #endregion

        private void Terminate()
        {
            _target.RemoveListener(EntityEventType.FALLEN, OnTargetFallen);
            _target.RemoveListener(EntityEventType.DESTROY, OnTargetDestroy);

            // A single-target skill shows the hit effect, applies the skill's active effect and
            // requests the linked buff with its chance. Other range types splash along the
            // target's path at its current path distance.
            if(_skill.data.rangeType == ESkillRangeType.Single)
            {
                _target.NewEffect(_skill.data.hitArtObjectEffect, 0);
                _skill.ApplyActiveEffect(_target);
                _who.Owner.SyncCreateBuff(_skill.LevelData.link, _who, _target, _skill.LevelData.linkChance);
            }
            else
            {
                _target.Path.BC_SplInRange(_who, _target, _target.AbsPathDist, _skill);
            }

            _bullet.Terminate();
        }

        /// <summary>
        /// Destroy ends the bullet silently. The FALLEN listener and the effect are released by
        /// the next Update once the bullet is invalid.
        /// </summary>
        public void OnTargetDestroy(EntityBase sender, EntityEventArgs args)
        {
            _validate = false;
            _target.RemoveListener(EntityEventType.DESTROY, OnTargetDestroy);
        }

        public void OnTargetFallen(EntityBase sender, EntityEventArgs args)
        {
            _fallen = true;
            // Captures the last position so the bullet lands where the target fell.
            _targetPos = _targetTransform.position;
            _target.RemoveListener(EntityEventType.FALLEN, OnTargetFallen);
        }

        private Skill _skill;

        private Entity _who;
        private Entity _target;

        private Transform _targetTransform;
        private Transform _senderTransform;
        private BulletEffectContainer _bullet;
        private Vector3 _myInitPos;

        private bool _validate;

        private bool _fallen;
        private Vector3 _targetPos;
    }
}
