using System;

namespace STAR.Entity
{
	/// <summary>
	/// Some entity modifiers are with special character, i.e. learn, clone, summon
	/// </summary>
	public interface IEntityModifier
	{
		/// <summary>
		/// Copies HP from send to recv, tagged with a damage type.
		/// </summary>
		void SyncHPTo(Entity send, Entity recv, EDamageType type, Single hp);
	}
}
