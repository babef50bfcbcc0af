/*
 * A MonoBehaviour whose Awake is empty, so attaching it does nothing.
 */
using UnityEngine;

public class LobbyStage : MonoBehaviour
{

    private void Awake()
    {

    }

}
