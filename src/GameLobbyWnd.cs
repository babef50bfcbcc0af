/*
 * Lobby window. Opening shows the saved ink count, name and best kill count from LocalPrefab, and
 * edits to the input field are mirrored into mName. Start refuses an empty field with a dialog;
 * otherwise it gives CombatMgr the name and scene id 1, saves the name and loads the main scene.
 * The other buttons only play a click sound, except Guide, which also opens GuideWnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLobbyWnd : WindowBase
{
    public Text mTxtInk;
    public InputField mInputField;
    public ImgNumCtrl mImgNumCtrl;

    private string mName;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        mTxtInk.text = LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString(), 0).ToString();

        string storedName = LocalPrefab.GetString(LocalPrefab.Key.Name.ToString(), string.Empty);
        mInputField.text = storedName;

        int nHisKillNum = LocalPrefab.GetInt(LocalPrefab.Key.HisKillNum.ToString(), 0);
        mImgNumCtrl.SetNum(nHisKillNum);

        // Seeds mName from the field so Start still has the stored name if the user never edits
        // it.
        mName = mInputField.text;
    }

    public override void OnWndClose()
    {
        base.OnWndClose();
    }

    public void OnBtn_Start()
    {
        // The emptiness check reads the field, but the value saved is mName, and the two match
        // only while OnInput_ValueChange is wired to the field.
        if (string.IsNullOrEmpty(mInputField.text))
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "请先输入名字");
            return;
        }

        Singleton<CombatMgr>.instance.mMyName = mName;
        Singleton<CombatMgr>.instance.mSceneId = 1;
        LocalPrefab.SetString(LocalPrefab.Key.Name.ToString(), mName);
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
    }

    public void OnInput_ValueChange(InputField input)
    {
        mName = input.text;
    }

    public void OnBtn_AddInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
    }

    public void OnBtn_Share()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
    }

    public void OnBtn_RemoveAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
    }

    public void OnBtn_Guide()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
        UIWindowMgr.OpenWnd<GuideWnd>();
    }
}
