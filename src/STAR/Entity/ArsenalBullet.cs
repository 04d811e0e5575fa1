/*
 * Lobs a skill projectile along a parabola from the sender toward a landing point on the sender's
 * path, then triggers the skill's area hit there. The constructor fixes the landing point and
 * spawns the effect. Each frame Update moves the effect horizontally at the skill's speed and sets
 * its height from how far along the arc it is. It calls Terminate once the effect lands.
 */
using UnityEngine;

using STAR.Res;
using STAR.Config;
using STAR.Player;


namespace STAR.Entity
{
    public class ArsenalBullet : IBullet
    {
        const float _gravity = 9.8f;

        public ArsenalBullet(Skill skill, Entity who, float angle)
        {
            _skill = skill;
            _who = who;
            _angle = angle;
            // Adds the ideal projectile range v·v·sin(2θ)/g to the sender's path distance. For
            // example, speed 10 and θ = π/4 radians give 100·1/9.8 ≈ 10.2 units ahead.
            _absDist = who.AbsPathDist+skill.data.bu_speed*Mathf.Sin(_angle*2)/_gravity* skill.data.bu_speed;
            // SearchAfter picks the path that holds that distance and writes the adjusted distance
            // back into _absDist, which Terminate later uses as the hit point.
            _path = who.Path.SearchAfter(_absDist, who.ForceID, who.Direction, out _absDist);
            _targetPos = _path.GetPosByDist(_absDist);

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

            // Projects the bullet onto the target's height so that the direction and progress
            // below are horizontal.
            var horPos = new Vector3(_bullet.Position.x, _targetPos.y, _bullet.Position.z);

            var horDirection = _targetPos - horPos;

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

            // The factor 1 - p² is 0 at both ends and 1 mid-flight, so the peak sits
            // tan(_angle)·totalHorDist above the target's height. At horProgress 0.25, p = -0.5
            // and the factor is 0.75.
            float nextHeight = ((-(ForwardProgress * ForwardProgress))+1) * Mathf.Tan(_angle) * totalHorDist + horPos.y;

            var moveDist =  horDirection.normalized * _skill.data.bu_speed * deltaTime;

            var newPos = _bullet.Position + moveDist;

            // Height is overwritten every frame, so vertical motion comes only from the arc
            // formula and never from moveDist.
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
        private float _angle;
    }
}
