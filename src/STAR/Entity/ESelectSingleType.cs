/*
 * Three single-target pick orders; HighHP is zero, the default.
 */
using System;

namespace STAR.Entity
{
    public enum ESelectSingleType
    {
		HighHP = 0,
		LowHP,
		Random
    }
}
