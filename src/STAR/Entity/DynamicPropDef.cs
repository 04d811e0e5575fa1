/*
 * Holds an entity's changeable stats as a value type. ApplyFilter scales the health, mana, armor,
 * resistance and attack values by one factor and leaves the other stats unchanged; for example,
 * 0.5 turns HP 200 into 100. Because this is a struct, ApplyFilter must be called on the stored
 * field and not on a copy.
 */
using STAR.Config;
using STAR.Player;


namespace STAR.Entity
{
    public struct DynamicPropDef
    {
        public float Scale;
		public float HP;
		public float MP;
		public float HPFull;
		public float MPFull;
		public float MR;
		public float AP;
		public float AtkHI;
		public float AtkLO;
		public float Armor;
		public float Resistance;
		public float Stamina;
		public float Agility;
		public float Intelligence;
		public float Recovery;
		public float MoveSpeed;
		public float MoveSpeedMax;
        public int Capacity;
        public int Resource;

        public void ApplyFilter(float weak)
        {
            HP *= weak;
            MP *= weak;
            HPFull *= weak;
            MPFull *= weak;
            Armor *= weak;
            Resistance *= weak;
            AtkHI *= weak;
            AtkLO *= weak;
        }
    }
}
