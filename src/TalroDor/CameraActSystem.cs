/*
 * Enums shared by the camera action system: data type codes, touch phases, value modes, camera
 * actions and camera kinds.
 */
namespace TalroDor
{
  public enum DataTypeCode
  {
    Byte,
    Int,
    Uint,
    Long,
    Ulong,
    Float,
    String,
    ByteArray,
  }

  public enum TouchStep
  {
    None,
    FirstDown,
    LongDown,
    Moving,
    LastUp
  }

  public enum CameraActionFlag
  {
    /// <summary>
    /// Tells whether an action's value replaces the current one or is added to it.
    /// </summary>
    AbsluteValue,
    OffsetValue
  }

  public enum CameraActCode
  {
    None,
    Rotate,
    MoveAlignGroundPlane,
    MoveAlignViewPlane,
    SetMoveInterMethod,
    SetDistanceInterMethod,
    SetRotateInterMethod,
    SetFovInterMethod,

    /// <summary>
    /// The Ani codes below animate toward a target, unlike the direct moves above.
    /// </summary>
    AniMoveTo,
    AniSetLookDir,
    AniChangeDistance,
    SetDistanceLimitArea,
    SetDistanceFlashBackValue,
    ClearAllDistanceLimit,
    AniChangeFov,
    Goto,
    Clear
  }

  public enum CameraType
  {
    Orbit,
    LookAt
  }
}
