/** 游戏配置相关 */
public class ConfigMgr : Singleton<ConfigMgr> {

    /// <summary>
    /// When true, LogMgr drops Info messages.
    /// </summary>
    public bool mIsPublic;
}
