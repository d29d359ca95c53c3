/*
 * Simulates fluid on a grid of square cells laid over the screen area, with rows counting
 * downward. Initialize builds FluidGrid and a flat FluidCellList over the same FluidCell objects,
 * then disables cells covered by blocking level objects. UpdatePermissibleFluidCells redoes that
 * blocking check as objects change. Each UpdateTest call sorts the list fullest-first, then lets
 * each cell fall, spread sideways or push upward by moving Amount between neighbours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Extensions;

public static class FluidManager
{
    public static bool Debugging = false;

    /// <summary>
    /// Side length of one cell in screen units. The grid size and each cell's DrawRect position are
    /// derived from it.
    /// </summary>
    public static int GridSize = 16;
    /// <summary>
    /// Indexed [x, y] as [column, row]. Row 0 is the top row.
    /// </summary>
    public static FluidCell[,] FluidGrid;
    /// <summary>
    /// Holds the same cell objects as FluidGrid. UpdateTest re-sorts this list, so its order is not
    /// grid order.
    /// </summary>
    public static List<FluidCell> FluidCellList = new List<FluidCell>();

    public static float Gravity = 1;

    static float FillRate = 48.0f;
    public static float VelocityTerminal = 160.0f;
    /// <summary>
    /// Positive y points down, matching DrawRect.y = row * GridSize.
    /// </summary>
    static Vector2 vecDown = new Vector2(0, 1);

    /// <summary>
    /// Shared across loop iterations. Each filled, enabled cell sets it before reading it, so no
    /// value carries over between cells.
    /// </summary>
    static bool bCouldntDrop = false;

    public static int Xsize
    {
        get
        {
            // Truncates. For example, a 1000-wide area with GridSize 16 gives 62 columns, and the
            // leftover 8 units get no cell.
            return (int)(CTMain.SCREENAREA.width / GridSize);
        }
    }
    public static int Ysize
    {
        get
        {
            return (int)(CTMain.SCREENAREA.height / GridSize);
        }
    }



    public static void Initialize()
    {
        FluidCellList.Clear();

        // Uses the same truncating expressions as Xsize and Ysize, so the loops below stay inside
        // the array bounds.
        FluidGrid = new FluidCell[(int)(CTMain.SCREENAREA.width / GridSize), (int)(CTMain.SCREENAREA.height / GridSize)];
        for (int i = 0; i < Ysize; i++)
        {
            for (int j = 0; j < Xsize; j++)
            {
                FluidGrid[j, i] = new FluidCell(true);
                FluidGrid[j, i].x = j;
                FluidGrid[j, i].y = i;
                FluidGrid[j, i].Amount = 0;
                FluidGrid[j, i].DrawRect.x = j * GridSize;
                FluidGrid[j, i].DrawRect.y = i * GridSize;
                FluidCellList.Add(FluidGrid[j, i]);
            }
        }

        for (int i = 0; i < Ysize; i++)
        {
            for (int j = 0; j < Xsize; j++)
            {
                // When no level is loaded, every cell stays enabled.
                if (CTIngame.LevelCurrent != null)
                {
                    foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
                    {
                        // Here any breakable object blocks, whatever its CollisionRules. Colored
                        // objects block only while enabled.
                        if (obj.Type == typeof(LevelSolidObject) ||
                            obj.Type == typeof(LevelBreakableObject) ||
                            (obj.Type == typeof(LevelColoredObject) && obj.Enabled))
                        {
                            if (obj.BoundingRect.Contains2(FluidGrid[j, i].DrawRect))
                            {
                                FluidGrid[j, i].Enabled = false;
                                // One covering object is enough to disable the cell.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Re-enables each cell, then disables it again if a blocking object still covers it. Disabling
    /// also empties the cell, so fluid inside a newly solid area is lost. Breakable objects block
    /// only when their CollisionRules is Solid. If no level is loaded, cells keep their current
    /// state.
    /// </summary>
    public static void UpdatePermissibleFluidCells()
    {
        for (int i = 0; i < Ysize; i++)
        {
            for (int j = 0; j < Xsize; j++)
            {
                if (CTIngame.LevelCurrent != null)
                {
                    FluidGrid[j, i].Enabled = true;
                    foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
                    {
                        if (obj.Type == typeof(LevelSolidObject) ||
                            (obj.Type == typeof(LevelBreakableObject) && obj.CollisionRules == CollisionRules.Solid) ||
                            (obj.Type == typeof(LevelColoredObject) && obj.Enabled))
                        {
                            if (obj.BoundingRect.Contains2(FluidGrid[j, i].DrawRect))
                            {
                                FluidGrid[j, i].Enabled = false;
                                FluidGrid[j, i].Amount = 0;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }


    public static void UpdateTest()
    {
        // Fuller cells move first, so later cells in the same pass see the amounts already shifted
        // by their neighbours.
        FluidCellList.Sort((c1, c2) => CompareByAmountDescending(c1, c2));
        foreach (FluidCell cell in FluidCellList)
        {
            // A filled cell with an empty cell above and an empty cell below loses 0.25 per
            // second, scaled by CTMain.GT, and is clamped at zero. SomethingBelow is checked
            // first, so reading the y + 1 cell stays in bounds.
            if (cell.Amount > 0 && cell.y > 0 && FluidGrid[cell.x, cell.y - 1].Amount <= 0 && SomethingBelow(cell) && FluidGrid[cell.x, cell.y + 1].Amount == 0)
            {
                cell.Amount -= 0.25f * Time.deltaTime * CTMain.GT;
                if (cell.Amount < 0)
                {
                    cell.Amount = 0;
                }
            }

            if (cell.Enabled && cell.Amount == 0)
            {
                cell.Velocity.x = 0;
                cell.Velocity.y = 0;
            }

            if (cell.Enabled && cell.Amount > 0)
            {
                if (cell.y > 0)
                {
                    if (!cell.BlockedBottom)
                    {
                        // Inherits the velocity of the cell above and adds downward acceleration
                        // of 900 per second squared. For example, (0, 100) above, with deltaTime
                        // 0.02 and GT 1, gives (0, 118).
                        cell.Velocity = (FluidGrid[cell.x, cell.y - 1].Velocity) + (vecDown * (60 * 15) * (Time.deltaTime) * CTMain.GT);
                        if (cell.Velocity.magnitude > VelocityTerminal)
                        {
                            // Keeps the direction and scales the length down to VelocityTerminal.
                            cell.Velocity = Helper.NormVec2(cell.Velocity) * VelocityTerminal;
                        }
                    }
                    else
                    {
                        cell.Velocity.x = 0;
                        cell.Velocity.y = 0;
                    }
                }


                // In the bottom row the outflow is removed without going to any cell, so fluid
                // drains out of the grid.
                if (!SomethingBelow(cell))
                {
                    // The outflow scales with the fraction of terminal speed reached. With
                    // TransferAmount 1, velocity.y 80, deltaTime 0.02 and GT 1, the result is 1 ×
                    // 48 × 0.5 × 0.02 = 0.48 per frame.
                    cell.Amount -= cell.TransferAmount * FillRate * (FluidGrid[cell.x, cell.y].Velocity.y / VelocityTerminal) * Time.deltaTime * CTMain.GT;

                    bCouldntDrop = false;
                }
                else if (SomethingBelow(cell) && (!cell.BlockedBottom))
                {
                    // The cell below gains exactly what this cell loses, so the total amount is
                    // kept.
                    FluidGrid[cell.x, cell.y + 1].Amount += cell.TransferAmount * FillRate * (FluidGrid[cell.x, cell.y].Velocity.y / VelocityTerminal) * Time.deltaTime * CTMain.GT;
                    cell.Amount -= cell.TransferAmount * FillRate * (FluidGrid[cell.x, cell.y].Velocity.y / VelocityTerminal) * Time.deltaTime * CTMain.GT;
                    bCouldntDrop = false;
                }
                else
                {
                    // Reached only when a row exists below but BlockedBottom is set. Sideways flow
                    // is tried next.
                    bCouldntDrop = true;
                }


                if (bCouldntDrop)
                {
                    // A neighbour pressing from the left, or a block on that side, stops flow to
                    // the left.
                    if (SomethingLeft(cell) && !cell.PressureFromLeft && !cell.BlockedLeft)
                    {
                        cell.goLeft = true;
                    }
                    else
                    {
                        cell.goLeft = false;
                        if (SomethingRight(cell))
                        {
                            // Marks the right neighbour so that, on its own turn, it does not flow
                            // left back into this cell.
                            FluidGrid[cell.x + 1, cell.y].PressureFromLeft = true;
                        }
                    }

                    if (SomethingRight(cell) && !cell.PressureFromRight && !cell.BlockedRight)
                    {
                        cell.goRight = true;
                    }
                    else
                    {
                        cell.goRight = false;
                        if (SomethingLeft(cell))
                        {
                            FluidGrid[cell.x - 1, cell.y].PressureFromRight = true;
                        }
                    }


                    if (cell.goRight && !cell.goLeft)
                    {
                        FluidGrid[cell.x + 1, cell.y].Amount += cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                        cell.Amount -= cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                    }

                    if (cell.goLeft && !cell.goRight)
                    {
                        FluidGrid[cell.x - 1, cell.y].Amount += cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                        cell.Amount -= cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                    }

                    // When the cell flows both ways, each side gets half and the cell loses the
                    // full transfer. Both neighbours are marked so they do not push back.
                    if (cell.goLeft && cell.goRight)
                    {
                        FluidGrid[cell.x + 1, cell.y].Amount += (cell.TransferAmount * 0.5f) * FillRate * Time.deltaTime * CTMain.GT;
                        FluidGrid[cell.x - 1, cell.y].Amount += (cell.TransferAmount * 0.5f) * FillRate * Time.deltaTime * CTMain.GT;
                        cell.Amount -= cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;

                        FluidGrid[cell.x - 1, cell.y].PressureFromRight = true;
                        FluidGrid[cell.x + 1, cell.y].PressureFromLeft = true;
                    }


                    // When the cell can neither fall nor spread, fluid is pushed up into the cell
                    // above, but only if that cell is enabled.
                    if (!cell.goLeft && !cell.goRight && cell.y > 0)
                    {
                        if (FluidGrid[cell.x, cell.y - 1].Enabled)
                        {
                            FluidGrid[cell.x, cell.y - 1].Amount += cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                            cell.Amount -= cell.TransferAmount * FillRate * Time.deltaTime * CTMain.GT;
                        }
                    }
                }
            }
        }

        if (Debugging)
        {
            // Writes the full state of the cell under the mouse to the HUD.
            foreach (FluidCell cell in FluidGrid)
            {
                if (cell.DrawRect.Contains2(CTMain.MousePoint))
                {
                    CTHUD.DebugLine("Pos: " + cell.x.ToString() + ", " + cell.y.ToString());
                    CTHUD.DebugLine("Enabled: " + cell.Enabled.ToString());
                    CTHUD.DebugLine("Amount: " + cell.Amount.ToString());
                    CTHUD.DebugLine("Velocity: " + cell.Velocity.ToString());
                    CTHUD.DebugLine("Pressure Left: " + cell.PressureFromLeft.ToString());
                    CTHUD.DebugLine("Pressure Right: " + cell.PressureFromRight.ToString());
                    CTHUD.DebugLine("Blocked Left: " + cell.BlockedLeft.ToString());
                    CTHUD.DebugLine("Blocked Right: " + cell.BlockedRight.ToString());
                    CTHUD.DebugLine("Blocked Bottom: " + cell.BlockedBottom.ToString());
                    CTHUD.DebugLine("Go Left: " + cell.goLeft.ToString());
                    CTHUD.DebugLine("Go Right: " + cell.goRight.ToString());
                }
            }
        }
    }


    /// <summary>
    /// Checks only that a row exists below, not whether that cell holds fluid or is enabled.
    /// </summary>
    public static bool SomethingBelow(FluidCell cell)
    {
        if (cell.y < FluidGrid.GetLength(1) - 1)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns true for any column except the leftmost, whatever the neighbour holds.
    /// </summary>
    public static bool SomethingLeft(FluidCell cell)
    {
        if (cell.x > 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns true for any column except the rightmost.
    /// </summary>
    public static bool SomethingRight(FluidCell cell)
    {
        if (cell.x < FluidGrid.GetLength(0) - 1)
        {
            return true;
        }
        return false;
    }


    private static int CompareByAmountDescending(FluidCell c1, FluidCell c2)
    {
        // Negating both amounts reverses the order. For amounts 3 and 1, -3 compares below -1, so
        // the cell holding 3 sorts first.
        return (c1.Amount * -1.0f).CompareTo(c2.Amount * -1.0f);
    }
}
