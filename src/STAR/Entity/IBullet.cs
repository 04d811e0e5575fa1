/*
 * A bullet stepped by Update with elapsed time; Update returns a bool.
 */
using System;

namespace STAR.Entity
{
    public interface IBullet
    {
        bool Update(Single deltaTime);
    }
}
