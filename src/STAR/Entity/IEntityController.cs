/*
 * A controller that steps a given entity by elapsed time and returns a bool.
 */
using System;

namespace STAR.Entity
{
    public interface IEntityController
    {
        bool UpdateController(Entity e, Single deltaTime);
    }
}
