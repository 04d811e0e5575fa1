/*
 * A condition whose current result is read through Check.
 */
using System;

namespace STAR.AI
{
    public interface ISimpleCondition
    {
        Boolean Check();
    }
}
