/*
 * Declares a singleton tactics manager whose ChooseTactics takes an actor.
 */
using UnityEngine;

public class TacticsMgr : Singleton<TacticsMgr> 
{
    public void ChooseTactics(ActorSword actorSword)
    {
    }
}
