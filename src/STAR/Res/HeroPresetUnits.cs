/*
 * Pairs a hero id with an array of preset unit configs.
 */
using STAR.Player;

namespace STAR.Res
{
    public struct HeroPresetUnits
    {
        public uint id;
        public Player.EntityConfig[] units;
    }
}
