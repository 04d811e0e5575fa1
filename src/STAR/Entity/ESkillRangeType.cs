/*
 * Skill range shapes: single, world area or linear area.
 */
using System;

namespace STAR.Entity
{
    public enum ESkillRangeType
    {
        Single = 0,
        WorldArea,
        LinearArea
    }
}
