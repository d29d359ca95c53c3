/*
 * Holds a blocked flag with depth and sibling integers, all set through the constructor.
 */
using UnityEngine;

public struct BlockInfo
{
    public BlockInfo(bool isBlocked, int depth, int sibling)
    {
        IsBlocked = isBlocked;
        Depth = depth;
        Sibling = sibling;
    }

    public bool IsBlocked;
    public int Depth;
    public int Sibling;
}
