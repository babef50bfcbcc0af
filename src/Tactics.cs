using UnityEngine;

/// <summary>
/// ActorSwordクラスの動きを決定するクラス
/// </summary>
public abstract class Tactics
{
    /// <summary>ActorSwordクラスのコンポーネントを参照するための変数</summary>
    public ActorSword mActor;
    /// <summary>戦法が終了したことを調べるための変数</summary>
    public bool IsEnd { get; set; } = false;

    /// <summary>
    /// 戦術の処理を行うメソッド
    /// </summary>
    /// <param name="elapseSec">Time.deltaTime</param>
    public abstract void DoTactics(float elapseSec);
}
