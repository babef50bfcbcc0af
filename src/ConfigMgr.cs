/** 游戏配置相关 */
public class ConfigMgr : Singleton<ConfigMgr> {

    /// <summary>
    /// When true, LogMgr drops Trace messages.
    /// </summary>
    public bool mIsPublic;
}
