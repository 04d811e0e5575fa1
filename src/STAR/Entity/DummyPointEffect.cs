/*
 * Effect container that stands for a fixed world point instead of an entity; Skill uses it to
 * place cast and leave effects when there is no target.
 */
using UnityEngine;
using STAR.Res;
using STAR.Time;

namespace STAR.Entity
{
    public class DummyPointEffect : IEffectContainer
    {
        private Vector3 point;
        private bool forward;

        public DummyPointEffect(Vector3 p, bool forward = true)
        {
            point = p;
            this.forward = forward;
        }

        /// <summary>
        /// Places the effect under the shared effect root at the point; forward false turns it 180
        /// degrees about the up axis. The bind name is ignored.
        /// </summary>
        public void AttachEffect(Transform effect, string bind)
        {
            effect.parent = Singleton<DataCenter>.Instance.EffectRoot;
            effect.position = point;
            if (!forward)
            {
                effect.transform.Rotate(Vector3.up, 180);
            }
        }

        public void CrossAnimation(string clip, WrapMode mode, float time)
        {
        }

        public bool IsSubObject
        {
            get { return false; }
        }

        /// <summary>
        /// No transform exists for this container, so null is returned.
        /// </summary>
        public Transform EffectContainer
        {
            get { return null; }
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
