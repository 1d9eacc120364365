using System;
using UnityEngine;

/// <summary>
/// Global event hooks of the hunt: scripts subscribe in OnEnable and unsubscribe in OnDisable.
/// </summary>
public static class TreasureHuntEvents
{
    public static Action<string> onExitRoom;
    public static Action<string> onExitRoomBegun;
    public static Action<string, string> onRoomChanged;
    public static Action onRoomRevealed;
    public static Action onClueSolved;
    public static Action<GameObject> onItemClicked;
    public static Action<string> onItemReached;
    public static Action<Vector3> onFloorClicked;
    public static Action<string> onInteracted;
    public static Action<string> onInspected;
    public static Action<bool> onPauseInput;
}
