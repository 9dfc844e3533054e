using static RaceCentral.Enums;

/// <summary>
/// The ground under the car and what the car does on it. A struct, so PlayerControl's static
/// state can be changed field by field and GameSoundManager keeps a copy to compare against.
/// </summary>
public struct CarState {
	public Surface Surface;
	public SurfaceAction SurfaceAction;
}
