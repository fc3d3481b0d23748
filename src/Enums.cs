/// <summary>
/// Door kinds read from Rooms.txt; the keyed kinds double as Item.keyType for the key that opens them.
/// </summary>
public enum doorTypeEnum
{
    NONE,
    NORMAL,
    TRANSPORTER_2WAY,
    TRANSPORTER_1WAY,
    PHOTON_EMITTER,
    ELEVATOR_DOWN,
    ELEVATOR_UP,
    TRIANGLE_OBJ,
    A_FRAME_OBJ,
    PENTAGON_OBJ,
    TRIANGLE_TOP_OBJ,
    HEXAGON_OBJ,
    V_FRAME_OBJ,
    TRUNC_TRI_TOP_OBJ
}

/// <summary>
/// The vehicle an item is; NONE for every item that is not a ship.
/// </summary>
public enum shipTypeEnum
{
    NONE,
    DART,
    HOVERCAR,
    CONCORDE,
    HEXAPOD,
    SPEEDCAR,
    CHEESE,
    INTERSTELLAR
}
