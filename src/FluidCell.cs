/*
 * Represents one cell of FluidManager.FluidGrid, holding a clamped fluid amount. It answers
 * neighbour queries by indexing the shared grid at its own x and y, so those must match the cell's
 * grid index. Its properties derive excess fluid, how much may move on, whether the cell is walled
 * in below or at the sides, and the pressure each neighbour exerts. It also gives a debug colour
 * per amount band.
 */
using System.Linq;
using UnityEngine;

public class FluidCell {
    public int x;
    public int y;
    public bool Enabled;
    public Vector2 Velocity = Vector2.zero;
    public float AmountMax;

    private float amount;
    public float Density = 1;
    public bool DontModifyVelocity;
    public Rect DrawRect;

    public bool PressureFromLeft;
    public bool PressureFromRight;
    public bool goLeft;
    public bool goRight;

    public float AmountLastTransferred;

    public FluidCell(bool enb) {
        Enabled = enb;
        amount = 0;
        Velocity = Vector2.zero;
        AmountMax = 1;
        DontModifyVelocity = false;
        DrawRect = new Rect();
        // Only the size is set here; the position is left at zero.
        DrawRect.width = DrawRect.height = FluidManager.GridSize;
    }

    public bool Filled {
        get {
            if (Amount >= AmountMax) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    public float Amount {
        get {
            return amount;
        }
        // Values under 0.01, including negatives, snap to 0 and clear both pressure flags, and
        // anything over 20 is capped, so amount is 0 or lies between 0.01 and 20.
        set {

            if (value < 0.01f) {
                PressureFromLeft = PressureFromRight = false;
                amount = 0;
            }
            else {
                amount = value;
            }
            if (amount > 20) {
                amount = 20;
            }

        }
    }

    public float AmountExcess {
        get {
            // Only fluid above AmountMax counts: 2.5 with a max of 1 gives 1.5.
            return Mathf.Clamp(Amount - AmountMax, 0, 9999);
        }
    }

    /// <summary>
    /// With room below, at least 1 unit moves but never more than the cell holds, so 0.6 gives 0.6
    /// and 3 gives 2. When the cell is blocked below, only the excess moves, so a full cell keeps
    /// AmountMax. Each read stores the result in AmountLastTransferred.
    /// </summary>
    public float TransferAmount {
        get {
            if (!BlockedBottom) {
                AmountLastTransferred = Mathf.Clamp(Mathf.Max(1, AmountExcess), 0, Amount);
            }
            else {
                AmountLastTransferred = AmountExcess;
            }
            return AmountLastTransferred;
        }
    }

    public bool Blocked {
        get {
            if (BlockedBottom && BlockedLeft && BlockedRight) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    /// <summary>
    /// The bottom row counts as open; a cell below blocks when it is disabled, or when it is filled
    /// and pressed from both sides.
    /// </summary>
    public bool BlockedBottom {
        get {
            if (y >= FluidManager.FluidGrid.GetLength(1) - 1) {
                return false;
            }
            if (!FluidManager.FluidGrid[x, y + 1].Enabled) {
                return true;
            }
            if (FluidManager.FluidGrid[x, y + 1].Filled) {
                if (FluidManager.FluidGrid[x, y + 1].PressureFromRight && FluidManager.FluidGrid[x, y + 1].PressureFromLeft) {
                    return true;
                }
            }
            return false;
        }
    }

    public bool BlockedLeft {
        get {
            // The left and right grid edges count as open, not as walls.
            if (x == 0) {
                return false;
            }
            if (!FluidManager.FluidGrid[x - 1, y].Enabled) {
                return true;
            }
            return false;
        }
    }

    public bool BlockedRight {
        get {
            if (x >= FluidManager.FluidGrid.GetLength(0) - 1) {
                return false;
            }
            if (!FluidManager.FluidGrid[x + 1, y].Enabled) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Pressure is the neighbour's amount times this cell's own Density; a disabled neighbour gives
    /// 100 and the grid edge gives 0.
    /// </summary>
    public float PressureU {
        get {
            if (y > 0) {
                if (FluidManager.FluidGrid[x, y - 1].Enabled) {
                    return FluidManager.FluidGrid[x, y - 1].Amount * Density;
                }
                else {
                    return 100;
                }
            }
            else {
                return 0;
            }
        }
    }

    /// <summary>
    /// PressureD and PressureR rely on FluidManager.SomethingBelow and SomethingRight to gate the
    /// neighbour lookup instead of a bounds check.
    /// </summary>
    public float PressureD {
        get {
            if (FluidManager.SomethingBelow(this)) {
                if (FluidManager.FluidGrid[x, y + 1].Enabled) {
                    return FluidManager.FluidGrid[x, y + 1].Amount * Density;
                }
                else {
                    return 100;
                }
            }
            else {
                return 0;
            }
        }
    }

    public float PressureL {
        get {
            if (x > 0) {
                if (FluidManager.FluidGrid[x - 1, y].Enabled) {
                    return FluidManager.FluidGrid[x - 1, y].Amount * Density;
                }
                else {
                    return 100;
                }
            }
            else {
                return 0;
            }
        }
    }

    public float PressureR {
        get {
            if (FluidManager.SomethingRight(this)) {
                if (FluidManager.FluidGrid[x + 1, y].Enabled) {
                    return FluidManager.FluidGrid[x + 1, y].Amount * Density;
                }
                else {
                    return 100;
                }
            }
            else {
                return 0;
            }
        }
    }

    public void Transfer(int x, int y) {

    }

    /// <summary>
    /// Debug colour per amount band: 4.5 gives yellow, 7 gives red, and the cap of 20 gives black.
    /// </summary>
    public Color Color {
        get {
            if (Amount < 1) {
                return Color.magenta;
            }
            if (Amount >= 1 && Amount < 2) {
                return new Color(1, 0.5f, 0.5f, 1);
            }
            if (Amount >= 2 && Amount < 3) {
                return new Color(0, 0, 1, 1);
            }
            if (Amount >= 3 && Amount < 4) {
                return new Color(0, 1, 0, 1);
            }
            if (Amount >= 4 && Amount < 5) {
                return new Color(1, 1, 0, 1);
            }
            if (Amount >= 5 && Amount < 6) {
                return new Color(1, 0.5f, 0, 1);
            }
            if (Amount >= 6 && Amount < 10) {
                return new Color(1, 0, 0, 1);
            }
            if (Amount >= 10 && Amount < 20) {
                return Color.grey;
            }
            return Color.black;
        }
    }
}
