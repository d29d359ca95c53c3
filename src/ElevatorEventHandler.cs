/// <summary>
/// Handler signature taking one Elevator argument and returning nothing.
/// </summary>
public delegate void ElevatorEventHandler(Elevator elevator);
