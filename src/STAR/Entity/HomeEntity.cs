/*
 * A home building: it flags itself Home and gives itself a HomeSM. Its Scale and Direction setters
 * both rebuild the root's localScale from the stored scale and the current facing, so the mirror
 * stays right whichever is set last.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
	public class HomeEntity : BuildingEntity
	{
		public HomeEntity(EntityData proto, PlayerBase owner, int level) :
			base(proto, owner, level)
		{
            EntityTypeFlags = EEntityTypeFlags.Home;
			
			_sm = new HomeSM(this);
		}

		public override float Scale
		{
			get
			{
				return _property.Scale;
			}
			set
			{
				_property.Scale = value;
	
				// Facing anything other than Forward mirrors the model by negating the x scale.
				// Scale and Direction must both keep to this rule.
				if (_dir == ERunDirection.Forward)
				{
					_root.transform.localScale = new Vector3(value, value, value);
				}
				else
				{
					_root.transform.localScale = new Vector3(-value, value, value);
				}
			}
		}

		public override ERunDirection Direction
		{
			get
			{
				return _dir;
			}
			set
			{
				_dir = value;

                // Example: with Scale 2, setting any direction other than Forward gives a
                // localScale of (-2, 2, 2).
                if (value == ERunDirection.Forward)
				{
					_root.transform.localScale = new Vector3(
						_property.Scale, _property.Scale, _property.Scale);
				}
				else
				{
                    _root.transform.localScale = new Vector3(
						-_property.Scale, _property.Scale, _property.Scale);
				}
			}
		}
	}
}
