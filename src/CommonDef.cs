/// <summary>
/// Shared integer-backed enums used across the client: actor strength tiers and kinds, action
/// states, log severity, facing, game mode, event ids and which actor a control drives.
/// </summary>
public enum ActorAbility : int
{
    Weak = 0,

    Normal = 1,

    Medium = 2,

    Strong = 3
}

public enum ActorType : int
{
    Role = 0,

    Sword = 1
}

public enum ActionType : int
{
    Null = 0,

    Idle = 1,

    Move = 2
}

public enum ClientLogType : int
{
    /// <summary>
    /// 短期记录的log,不是无效,帮助调查时定位
    /// </summary>
    Trace = 0,

    /// <summary>
    /// 非致命的错误
    /// </summary>
    Warning = 1,

    /// <summary>
    /// 致命的错误
    /// </summary>
    Error = 2,

    /// <summary>
    /// 无法通过程序员正常分支处理、却发生了该异常
    /// </summary>
    Exception = 3
}

public enum Face : int
{
    Right = 0,

    Left = 1
}

public enum GameMode : int
{
    Single = 0,

    Multi = 1
}

public enum EventMgrEventType : int
{
    EVENT_VIDEO_AD_CLOSE = 0
}

/// <summary>
/// DragHandleCtrl reads this value, and only Player produces movement there.
/// </summary>
public enum CtrlActor : int
{
    Player = 0,
    Sword = 1
}
