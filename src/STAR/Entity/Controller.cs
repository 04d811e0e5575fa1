/*
 * Two entity controllers, each updated with the entity and a time step, that return true while
 * they should keep running. DriveOffController walks the entity a fixed distance while lifting it
 * along an arc. PulledController walks the entity toward a flat position until its duration runs
 * out.
 */
using STAR.Config;
using UnityEngine;

namespace STAR.Entity
{
    public class DriveOffController : IEntityController
    {
        public DriveOffController(float distance, float speed, float height, float flat, Entity val)
        {
            _fulldistance = distance;
            _distance = 0;
            _speed = speed;
            _height = height;
            _flat = flat;
            // The walking direction is fixed once here, from which side of _flat the entity starts
            // on.
            _dir = val.FlatPosition < _flat ? ERunDirection.Forward : ERunDirection.Backward;
        }

        public bool UpdateController(Entity e, float deltaTime)
        {
            _distance += e.DoWalk(deltaTime, _speed, _dir);
            var progress = (_distance / _fulldistance - 0.5f) * 2;
            // Gives 1 - (2d/D - 1)², which is 0 at the start and end and 1 halfway. With D = 10
            // and d = 2.5 it lifts by 0.75 of _height.
            progress = -(progress * progress - 1);
            e.Character.transform.position += Vector3.up * _height * progress;
            return _distance < _fulldistance;
        }

        private float _fulldistance;
        private float _distance;
        private float _speed;
        private ERunDirection _dir;
        private float _height;
        private float _flat;
    }

    public class PulledController : IEntityController
    {
        public PulledController(PathEx path, float flatPos, float speed, float duration)
        {
            _flatPos = flatPos;
            _speed = speed;
            _duration = duration;
        }

        public bool UpdateController(Entity e, float deltaTime)
        {
            float dif = e.FlatPosition - _flatPos;
            // The ±0.5 dead zone keeps the entity from stepping back and forth around the target
            // point.
            if (dif > 0.5f)
                e.DoWalk(deltaTime, _speed, ERunDirection.Forward);
            else if (dif < -0.5f)
                e.DoWalk(deltaTime, _speed, ERunDirection.Backward);
            // The duration is reduced in the same expression, so the controller ends on the update
            // where it drops to zero or below.
            return (_duration -= deltaTime) > 0;
        }

        private float _flatPos;
        private float _speed;
        private float _duration;
    }
}
