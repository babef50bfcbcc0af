/*
 * Wander tactic that keeps moving its actor in one direction until a 2-unit raycast on the Bounds
 * layer hits something.
 */
using UnityEngine;

public class TacticsWander : Tactics
{
    public Vector2 mDirection;

    public TacticsWander(Vector2 direction, ActorSword actor)
    {
        mDirection = direction;
		mActor = actor;
		IsEnd = false;
    }

    public override void DoTactics(float elapseSec)
    { 
		Vector2 fromPos = mActor.GetLocalPosition();
		// Ending here lets Wander.DoWander pick a new random direction on the next heartbeat.
		RaycastHit2D raycastHit2D = Physics2D.Raycast(fromPos, mDirection, 2.0f, 1 << LayerMask.NameToLayer("Bounds"));
		if(raycastHit2D.collider != null)
		{
			IsEnd = true;
			return;
		}
		mActor.AddMove(mDirection);
    }
}
