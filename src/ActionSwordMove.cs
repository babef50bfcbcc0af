/*
 * Steers a sword actor for a configured time. Each tick it turns toward a target direction at a
 * capped rate, steps along its facing, and cancels the part of the step that hits a wall. Rates
 * come from the bound robot, with separate speed-up values.
 */
using UnityEngine;

public class ActionSwordMove : ActionBase
{
    private Vector2 mDirection;
    float MOVE_TIME = 0f;
    private float mTimer;

    public ActionSwordMove(Vector2 direction)
    {
        MOVE_TIME = CsvGeneral.GetFloat((int)GeneralKey.CodeMoveTime);
        mDirection = direction;
        mTimer = 0;
    }

    public override void DriveAction(Actor actor, float elapseSec)
    {
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            IsEnd = true;
            return;
        }

        ActorSword actorSword= actor as ActorSword;

        float toAngle = Game.CalcAngle(Vector2.right, mDirection);
        float fromAngle = actor.GetLocalEulerAngles().z;

        float rotateSpeed;
        float moveSpeed;
        if (actor.IsInSpeedUp)
        {
            rotateSpeed = actorSword.mBindRobot.speed_up_rotate_speed;
            moveSpeed = actorSword.mBindRobot.speed_up_move_speed;
        }
        else
        {
            rotateSpeed = actorSword.mBindRobot.rotate_speed;
            moveSpeed = actorSword.mBindRobot.move_speed;
        }
        if (!Game.FloatEqual(toAngle, fromAngle, 0.01f))
        {
            // MoveTowardsAngle takes the short way round 360: from 350 toward 10 at 90 deg/s over
            // 0.1 s gives 359.
            float angle = Mathf.MoveTowardsAngle(fromAngle, toAngle, rotateSpeed * elapseSec);
            actor.LocalRotateTo(new Vector3(0, 0, angle));
        }

        // Facing is read after the turn, so this tick's step already follows the new heading.
        Vector2 direction = actor.GetFaceDiretion();
        float speed = moveSpeed * elapseSec;
        Vector2 moveDistance = direction * speed;
        actor.LocalMoveBy(moveDistance);

        // Each wall undoes only its own axis, so the sword slides along it: a step of (0.3, 0.2)
        // into a vertical wall nets (0, 0.2).
        if (actor.IsCollideWithVertical())
        {
            Vector2 back = new Vector2(-moveDistance.x, 0);
            actor.LocalMoveBy(back);
        }

        if (actor.IsCollideWithHorizontal())
        {
            Vector2 back = new Vector2(0, -moveDistance.y);
            actor.LocalMoveBy(back);
        }

        mTimer += elapseSec;
        if (mTimer >= MOVE_TIME)
        {
            IsEnd = true;
            return;
        }
    }
}
