/*
 * Pairs a hero id with an array of preset skill configs.
 */
using UnityEngine;
using STAR.Res;
using STAR.Config;
using STAR.Entity;
using STAR.Player;
using System;

namespace STAR.Res
{
    public struct HeroPresetSkills
    {
        public UInt32 id;
        public Player.SkillConfig[] skills;
    }
}
