/*
 * Base for building entities, flagged Building, that show their facing by mirroring the root's x
 * scale: forward uses positive x, backward uses negative x, and z is pinned at 0.5. The Scale and
 * Direction setters both rebuild the whole localScale from the stored scale and direction, so
 * setting either one keeps the other in effect. Color, alpha and the per-frame update are
 * overridden to do nothing.
 */
using UnityEngine;
using STAR.Config;
using STAR.Res;

namespace STAR.Entity
{
    public abstract class BuildingEntity : Entity
    {
        #region Entity

        public BuildingEntity(EntityData p, STAR.Player.PlayerBase owner, int level) : base(p, Singleton<AvatarDB>.Instance.FindModel(p.ResModelID), owner, level, false)
        {
            this.EntityTypeFlags = EEntityTypeFlags.Building;
        }

        public override float Scale
        {
            get { return _property.Scale; }
            set
            {
                _property.Scale = value;
                if (_dir == ERunDirection.Forward)
                    _root.transform.localScale = new Vector3(value, value, 0.5f);
                else
                    _root.transform.localScale = new Vector3(-value, value, 0.5f);
            }
        }

        public override ERunDirection Direction
        {
            get { return _dir; }
            set
            {
                _dir = value;
                if (value == ERunDirection.Forward)
                    _root.transform.localScale = new Vector3(_property.Scale, _property.Scale, 0.5f);
                else
                    _root.transform.localScale = new Vector3(-_property.Scale, _property.Scale, 0.5f);
            }
        }

        public override void SetColor(Color color)
        {
            
        }

        public override void SetAlpha(float alpha)
        {
            
        }

        public override void Update(float deltaTime)
        {
        }

        #endregion
    }
}
