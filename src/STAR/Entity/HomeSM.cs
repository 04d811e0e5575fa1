/*
 * Home entity state machine: spawning makes the entity fully opaque at once, with no fade, and
 * every other state keeps the base class's empty handlers.
 */
using UnityEngine;

using STAR;
using STAR.Config;
using STAR.Player;
using STAR.Entity;

namespace STAR.Entity
{
public class HomeSM : StateMachine
{

public HomeSM(HomeEntity entity)
: base(entity)
{}

protected override void UpdateSpawn(float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Enter:
        entity.SetAlpha(1.0f);
        statePhase = StatePhase.Update;
        break;

    case StatePhase.Update:
        //do nothing
        break;

    case StatePhase.Exit:
        break;
    }
}

}
}
