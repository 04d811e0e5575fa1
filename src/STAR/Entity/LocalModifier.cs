/*
 * Class with no state or behaviour beyond a default constructor.
 */
using UnityEngine;

namespace STAR.Entity
{
    public class LocalModifier
    {
        public LocalModifier()
        {
        }
    }
}
