/*
 * Path choice modes; Sparse is zero, the default.
 */
using System;

namespace STAR.Entity
{
    public enum EPathSelect
    {
		Sparse = 0,
		Crowded,
		Random
    }
}
