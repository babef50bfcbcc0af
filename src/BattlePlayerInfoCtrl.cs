/*
 * Binds a per-actor battle HUD widget to an ActorSword: Init keeps the actor, shows its name
 * tinted with the team colour from its bound battle data and renames the GameObject after it,
 * while UnInit does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePlayerInfoCtrl : MonoBehaviour
{
    public Slider mSldBlood;
    public Slider mSldEnergy;
    public Slider mSldExp;
    public Text mTxtLevel;
    public Text mTxtName;

    private ActorSword mOwner;

    public void Init(ActorSword actor)
    {
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            return;
        }

        mOwner = actor;

        CsvBattleActor csvData = actor.mBindBattleActor;

        mTxtName.text = Game.ColorFormat(mOwner.mName, csvData.team_color);
        gameObject.name = mOwner.mName;
    }

    public void UnInit()
    {
    }
}
