/*
 * A mine building, flagged Mine, with the same Scale and Direction mirroring as the home, except
 * that setting Direction also turns the root by the current path segment's rotation.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
	public class MineEntity : BuildingEntity
	{
		public MineEntity(EntityData p, PlayerBase owner, int level) :
			base(p, owner, level)
		{
            // Unlike HomeEntity, this constructor assigns no state machine.
            EntityTypeFlags = EEntityTypeFlags.Mine;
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

				// Transform.Rotate turns relative to the current rotation, so each set adds the
				// segment's angle about z again; Path and _segment must name an existing segment.
				_root.transform.Rotate(Vector3.forward, Path._segments[_segment]._rotation);
			}
		}
	}
}
