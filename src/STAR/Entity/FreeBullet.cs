/*
 * Fires an arcing projectile at a target's position as recorded at launch, then applies the
 * skill's area hit on the target's path at the distance the target had then. The constructor
 * captures the target's path, path distance and position, and spawns the effect. Update moves the
 * effect horizontally at the skill's speed, sets its height on a parabola, and calls Terminate
 * when it arrives.
 */
using UnityEngine;

using STAR.Res;
using STAR.Config;
using STAR.Player;


namespace STAR.Entity
{
    public class FreeBullet : IBullet
    {
        public FreeBullet(Skill skill, Entity who, Entity target)
        {
            _skill = skill;
            _who = who;
            _path = target.Path;
            _absDist = target.AbsPathDist;//目标的路口距离
            _targetPos = target.Character.transform.position;
            _senderTransform = who.Character.transform;

            _bullet = new BulletEffectContainer();
            _bullet.Scale = new Vector3(who._property.Scale, who._property.Scale, who._property.Scale);
            _bullet.Position = _myInitPos = _senderTransform.position;

            var artModel = Singleton<DataCenter>.Instance.FindEffect(skill.data.bu_ArtModel);
            if (artModel != null)
                artModel.NewInstance(_bullet, 0, 3);    //attackStart动作为3
        }
        #region IBullet

        public bool Update(float deltaTime)
        {
            var horPos = new Vector3(_bullet.Position.x, _targetPos.y, _bullet.Position.z);

            var horDirection = _targetPos - horPos;

            float totalHorDist = (_targetPos - _myInitPos).magnitude;
            if (totalHorDist < 0.5f)
            {
                Terminate();
                return true;
            }

            // Progress is the horizontal share of the way covered. Above 0.99 the bullet counts as
            // landed, and a flight shorter than 0.5 ends at once.
            float horProgress = (horPos - _myInitPos).magnitude / totalHorDist;
            if (horProgress > 0.99f)
            {
                Terminate();
                return true;
            }
            float ForwardProgress = (horProgress-0.5f)*2;//将整个加速过程分为两段

            // The peak height scales with the flight length and reaches bu_height for a shot of
            // bu_distance. With bu_height 2, bu_distance 10 and a 5-unit flight, the peak is 1
            // above the target's height.
            float nextHeight = ((-(ForwardProgress * ForwardProgress))+1) * _skill.data.bu_height * totalHorDist / _skill.data.bu_distance + horPos.y;

            var moveDist =  horDirection.normalized * _skill.data.bu_speed * deltaTime;

            var newPos = _bullet.Position + moveDist;

            newPos.y = nextHeight;
            _bullet.Position = newPos;
            _bullet.Rotation = Quaternion.LookRotation( newPos - _targetPos, Vector3.back );
            return false;
        }
        #endregion

        private void Terminate()
        {
            _path.BC_SplInRangeAfter(_absDist, _who, _skill);

            _bullet.Terminate();
        }

        private Skill _skill;

        private PathEx _path;
        private float _absDist;
        private uint _link;
        private float _chance;

        private Entity _who;

        private Transform _senderTransform;
        private BulletEffectContainer _bullet;
        private Vector3 _myInitPos;
        private Vector3 _targetPos;
    }
}
