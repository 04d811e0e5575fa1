/*
 * Effect container for bullets that holds scale, position and rotation itself, so they can be set
 * before any effect is attached and still reach it afterwards. AttachEffect parents the effect
 * under the shared effect root and copies the stored values onto it. Later setter calls forward
 * straight to the attached transform, and Terminate destroys it and detaches.
 */
using UnityEngine;
using STAR.Res;

namespace STAR.Entity
{
    public class BulletEffectContainer : IEffectContainer
    {
        /// <summary>
        /// Attached effect transform; null before AttachEffect and after Terminate.
        /// </summary>
        private Transform _effect;
        private Vector3 _scale;
        private Vector3 _pos;
        private Quaternion _rot;

        public BulletEffectContainer()
        {
        }

        public Vector3 Scale
        {
            get { return _scale; }
            // The value is stored even with no effect attached, and AttachEffect applies it later;
            // Position and Rotation work the same way.
            set
            {
                _scale = value;
                if (_effect != null)
                {
                    _effect.localScale = value;
                }
            }
        }

        public Vector3 Position
        {
            get { return _pos; }
            set
            {
                _pos = value;
                if (_effect != null)
                {
                    _effect.position = value;
                }
            }
        }

        public Quaternion Rotation
        {
            get { return _rot; }
            set
            {
                _rot = value;
                if (_effect != null)
                {
                    _effect.rotation = value;
                }
            }
        }

        /// <summary>
        /// Clearing the reference makes later setter calls only store values, and a second call
        /// does nothing.
        /// </summary>
        public void Terminate()
        {
            if (_effect != null)
            {
                GameObject.Destroy(_effect.gameObject);
                _effect = null;
            }
        }

        /// <summary>
        /// The bind name is not used; placement comes only from the stored scale, position and
        /// rotation.
        /// </summary>
        public void AttachEffect(Transform effect, string bind)
        {
            _effect = effect;
            effect.parent = Singleton<DataCenter>.Instance.EffectRoot;
            effect.rotation = _rot;
            effect.position = Position;
            effect.localScale = Scale;
        }

        public void CrossAnimation(string clip, WrapMode mode, float time)
        {
        }

        public bool IsSubObject
        {
            get { return false; }
        }

        public Transform EffectContainer
        {
            get { return _effect; }
        }

        public EEntityTypeFlags EntityTypeFlags
        {
            get { return EEntityTypeFlags.EX_DummyContainer; }
        }

        public uint EffectContainerID
        {
            get { return 0; }
        }
    }
}
