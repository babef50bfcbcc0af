/*
 * The host's part of the Unity player, for the engine stand-in. It creates the boot scene (a Main
 * Camera and an object with GameInit) after CsvFileMgr.CopyLocalSet has prepared the config
 * tables, as the editor step would. On each scene load it creates that scene's objects. It then
 * reads commands from standard input, one a line, until quit or the end of input:
 *   wait S             play S seconds of frames
 *   click PATH         a tap: the Button's onClick, else IPointerClickHandler
 *   type PATH TEXT     replace the InputField's text (TEXT may be empty)
 *   press PATH         pointer down          release PATH    pointer up
 *   drag PATH DX DY    drag from the object's centre by DX, DY screen pixels
 *   drop PATH          end the drag
 *   show               print the screen
 * Each tap, typing and drag is followed by one frame.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Execute(line);
        }
    }

    public static void Boot()
    {
        CsvFileMgr.CopyLocalSet();
        SceneManager.sceneLoaded += OnSceneLoaded;
        CreateCamera();
        new GameObject("GameInit").AddComponent<GameInit>();
        EngineLoop.RunFrame();
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GameObject camera = CreateCamera();
        if (scene.name == "gamelobby")
        {
            new GameObject("LobbyStage").AddComponent<LobbyStage>();
        }
        else if (scene.name == "main")
        {
            camera.AddComponent<CameraFollow>();
            new GameObject("MainStage").AddComponent<MainStage>();
        }
    }

    static GameObject CreateCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.localPosition = new Vector3(0f, 0f, -10f);
        go.AddComponent<Camera>();
        return go;
    }

    /** Carries out one command line. */
    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ');
        try
        {
            if (words[0] == "wait")
            {
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * Application.targetFrameRate);
                for (int i = 0; i < frames; i++)
                {
                    EngineLoop.RunFrame();
                }
                return;
            }
            if (words[0] == "show")
            {
                Show();
                return;
            }
            GameObject go = GameObject.Find(words[1]);
            if (go == null)
            {
                Debug.LogError("no active object " + words[1]);
                return;
            }
            PointerEventData data = Pointer(go, words);
            switch (words[0])
            {
                case "click":
                    Button button = go.GetComponent<Button>();
                    if (button != null && button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    else if (button == null && go.GetComponent<IPointerClickHandler>() != null)
                    {
                        go.GetComponent<IPointerClickHandler>().OnPointerClick(data);
                    }
                    break;
                case "type":
                    string prefix = "type " + words[1];
                    string typed = line.Trim();
                    go.GetComponent<InputField>().text = typed.Length > prefix.Length ? typed.Substring(prefix.Length + 1) : string.Empty;
                    break;
                case "press":
                    go.GetComponent<IPointerDownHandler>().OnPointerDown(data);
                    break;
                case "release":
                    go.GetComponent<IPointerUpHandler>().OnPointerUp(data);
                    break;
                case "drag":
                    go.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
                    go.GetComponent<IDragHandler>().OnDrag(data);
                    break;
                case "drop":
                    go.GetComponent<IEndDragHandler>().OnEndDrag(data);
                    break;
                default:
                    Debug.LogError("unknown command " + words[0]);
                    return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        EngineLoop.RunFrame();
    }

    /** The pointer at the object's centre on the screen, moved by DX, DY when they are given. */
    static PointerEventData Pointer(GameObject go, string[] words)
    {
        PointerEventData data = new PointerEventData();
        Canvas canvas = go.transform.GetComponentInParent<Canvas>();
        data.pressEventCamera = canvas != null ? canvas.worldCamera : Camera.main;
        data.position = data.pressEventCamera.WorldToScreenPoint(go.transform.position);
        if (words[0] == "drag")
        {
            data.position += new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
        }
        return data;
    }

    /** Prints each active UI object with its text, sprite, slider value and input text, then
     * each active world root object with its position and angle. */
    static void Show()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (root.activeSelf && root.GetComponent<Canvas>() != null)
            {
                ShowUI(root.transform, root.name);
            }
        }
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (root.activeSelf && root.GetComponent<Canvas>() == null)
            {
                Vector3 pos = root.transform.position;
                // Rounding first, then adding zero, prints -0.001 as 0.00 rather than -0.00.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[world] {0} pos={1:F2};{2:F2} angle={3:F1}", root.name, Math.Round(pos.x, 2) + 0.0, Math.Round(pos.y, 2) + 0.0, root.transform.localEulerAngles.z));
            }
        }
    }

    static void ShowUI(Transform trans, string path)
    {
        if (!trans.gameObject.activeSelf)
        {
            return;
        }
        string line = "[ui] " + path;
        Text text = trans.GetComponent<Text>();
        Image image = trans.GetComponent<Image>();
        Slider slider = trans.GetComponent<Slider>();
        InputField input = trans.GetComponent<InputField>();
        if (text != null)
        {
            line += " text=" + text.text;
        }
        if (image != null && image.sprite != null)
        {
            line += " sprite=" + image.sprite.name;
        }
        if (slider != null)
        {
            line += " value=" + slider.value.ToString("F2", CultureInfo.InvariantCulture);
        }
        if (input != null)
        {
            line += " input=" + input.text;
        }
        Console.WriteLine(line);
        for (int i = 0; i < trans.childCount; i++)
        {
            ShowUI(trans.GetChild(i), path + "/" + trans.GetChild(i).name);
        }
    }
}
