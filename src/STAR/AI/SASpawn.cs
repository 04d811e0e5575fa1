/*
 * Spawns an NPC of a given id and level for one force's player, then gives it one skill at a given
 * level.
 */
using STAR.Entity;
using STAR.Player;

namespace STAR.AI
{
	public class SASpawn:ISimpleAction
	{
		private uint _id;
		private int _force;
		private int _level;
		private uint _skill;
		private int _skillLevel;
		public SASpawn(uint id, int force, int level, uint skill, int skillLevel)
		{
			_id=id;
			_force=force;
			_level=level;
			_skill=skill;
			_skillLevel=skillLevel;
		}
		
		#region ISimpleAction implementation
		public void DoAction ()
		{
			NPCEntity npc = PlayerManager.Instance[_force].SpawnNPC(_id, _level, true, true, STAR.Entity.EEntityTypeFlags.None);
			// SpawnNPC can return null, and then no skill is added and the action ends there.
			if(npc!=null)
			{
				npc.AddSkill(_skill, _skillLevel);
			}
		}
		#endregion
	}
}
