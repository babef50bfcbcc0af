/*
 * Test helpers. PlayerProcess runs the built player as a child process on scripted input, in a
 * fresh copy of Assets/. GameFixture boots one game in this process, as the player does, for the
 * tests that need a fixed layout; those tests share it and run one at a time.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public static class PlayerProcess
{
    public static string RepoDir
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Assets")) || !Directory.Exists(Path.Combine(dir, "player")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    /** A new working folder holding a copy of the project's Assets/. */
    public static string NewGameDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "swordgame-" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(RepoDir, "Assets");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string relative = Path.GetRelativePath(source, file);
            if (relative.StartsWith("Resources/LocalSet") || relative.StartsWith("LocalSet/AssetBundles"))
            {
                continue;
            }
            string target = Path.Combine(dir, "Assets", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return dir;
    }

    /** Runs the player in dir with the script on standard input; returns its output and errors. */
    public static (string Out, string Err) Run(string dir, string script, string platform = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"));
        info.WorkingDirectory = dir;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.StandardOutputEncoding = Encoding.UTF8;
        info.StandardErrorEncoding = Encoding.UTF8;
        info.Environment["UNITY_PLATFORM"] = platform ?? string.Empty;
        using (Process process = Process.Start(info))
        {
            var stderr = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(script.Replace("\r", string.Empty) + "\nquit\n");
            process.StandardInput.Close();
            string stdout = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(120000), "the player did not end");
            return (stdout, stderr.Result);
        }
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/** One game booted in this process on the device's platform (Android), in its own folder. */
public class GameFixture
{
    public const string Lobby = "UIRoot/WndRootNormal/GameLobbyWnd/";
    public const string Battle = "UIRoot/WndRootNormal/BattleWnd/";
    StringWriter mOut = new StringWriter();
    StringWriter mErr = new StringWriter();

    public GameFixture()
    {
        Directory.SetCurrentDirectory(PlayerProcess.NewGameDir());
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        Console.SetOut(TextWriter.Synchronized(mOut));
        Console.SetError(TextWriter.Synchronized(mErr));
        Program.Boot();
    }

    /** What the game printed since the last call; errors are checked to be none. */
    public string TakeOutput()
    {
        string output = mOut.ToString();
        mOut.GetStringBuilder().Clear();
        string errors = mErr.ToString();
        mErr.GetStringBuilder().Clear();
        Assert.Equal(string.Empty, errors);
        return output;
    }

    /** The errors logged since the last call. */
    public string TakeErrors()
    {
        string errors = mErr.ToString();
        mErr.GetStringBuilder().Clear();
        return errors;
    }

    /** Whether a death effect (suijian2) stands at the place in the world. */
    public static bool DeathEffectAt(Vector2 place)
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Any(go => go.name == "suijian2" && ((Vector2)go.transform.position).Equals(place));
    }

    public void Run(string script)
    {
        foreach (string line in script.Split('\n'))
        {
            Program.Execute(line);
        }
    }

    /** Starts a battle from the lobby, as a tap on Btn_Start would. */
    public void StartBattle()
    {
        Run("type " + Lobby + "InputField Tester\nclick " + Lobby + "Btn_Start");
    }

    public void QuitBattle()
    {
        if (UIWindowMgr.IsWndOpen<ReliveWnd>())
        {
            UIWindowMgr.CloseWnd<ReliveWnd>();
        }
        if (UIWindowMgr.IsWndOpen<BattleWnd>())
        {
            Run("click " + Battle + "Btn_Quit");
        }
        mOut.GetStringBuilder().Clear();
        mErr.GetStringBuilder().Clear();
    }
}

/** Makes the test's thread write decimals with a comma, as a German device does, until disposed. */
public sealed class CommaDecimals : IDisposable
{
    CultureInfo mCulture = CultureInfo.CurrentCulture;

    public CommaDecimals()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
    }

    public void Dispose()
    {
        CultureInfo.CurrentCulture = mCulture;
    }
}
