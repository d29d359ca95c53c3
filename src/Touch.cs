/*
 * Follows one finger in Unity's Input.touches by Index, where -1 means none is assigned and Update
 * does nothing. Each Update copies position and phase, raises JustDown or JustUp for that frame
 * only, frees the slot on end or cancel, and sets Delta to world-space movement since the previous
 * Update.
 */
using System;
using UnityEngine;

public class Touch
{
    public Vector3 ScreenPos;
    public Vector3 WorldPos {
        get {
            return CamMobile.Instance.Camera.ScreenToWorldPoint(ScreenPos);
        }
    }
    Vector3 OldWorldPos;
    public Vector3 Delta;
    public TouchPhase Phase;
    bool isUp = true;
    public bool IsDown {
        get {
            return !isUp;
        }
    }
    public bool IsUp {
        get {
            return isUp;
        }
    }
    public bool JustDown = false;
    public bool JustUp = false;
    public int Index = -1;

    public Touch()
    {
        isUp = true;
    }

    public void Reset()
    {
        Index = -1;
        isUp = true;
        JustDown = JustUp = false;
    }

    public void Update()
    {
        if (Index == -1)
        {
            JustDown = JustUp = false;
            return;
        }
        // Input.touches holds touchCount entries, so with one finger left the second finger now
        // sits at slot 0 and reading slot 1 would be out of range.
        if (Index == 1 && Input.touchCount == 1)
            Index = 0;
        ScreenPos = Input.touches[Index].position;
        Phase = Input.touches[Index].phase;
        JustDown = JustUp = isUp = false;
        if (Phase == TouchPhase.Began)
        {
            isUp = false;
            JustDown = true;
        }
        if (Phase == TouchPhase.Ended ||
            Phase == TouchPhase.Canceled)
        {
            isUp = true;
            JustUp = true;
            Index = -1;
        }
        if (Phase == TouchPhase.Moved ||
            Phase == TouchPhase.Stationary)
        {
            isUp = false;
        }
        // A zero OldWorldPos counts as unset, and a new press restarts it as well, so Delta is
        // zero on those frames instead of a jump from a stale or origin position.
        if (OldWorldPos.sqrMagnitude == 0)
        {
            OldWorldPos = WorldPos;
        }
        if (JustDown)
        {
            OldWorldPos = WorldPos;
        }
        Delta = WorldPos - OldWorldPos;
        OldWorldPos = WorldPos;
    }
}
