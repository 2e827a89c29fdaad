using UnityEngine;

/// <summary>
/// Back button of the multiplayer character screen. PlayStrangers, PlayJoin and
/// BackThirdMultiplayer mark here which path led to the screen.
/// </summary>
public class BackSecondMultiplayer : MonoBehaviour
{
    public bool backStranger, backHost, backJoin;
}
