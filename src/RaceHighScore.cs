/// <summary>
/// One racer's progress in the current race: laps, checkpoints, lap clock and times. GameManager
/// keeps one per driver, AI cars first and the player last.
/// </summary>
public class RaceHighScore {

	public string Name;
	public float lapStartTime;
	public int Lap;
	public int CurrentCheckpoint;
	public bool getTime;
	public float TotalRaceTime;
	public float bestSingleLapTime;
	public float CheckpointDistance;
	public int checkPointsDriven;
	public int totalCheckPointsDriven;

	public RaceHighScore(string paramName, float paramLapStartTime, int paramLap, int paramCurrentCheckpoint, bool paramGetTime,
	                     float paramTotalRaceTime, float paramBestSingleLapTime, float paramCheckpointDistance, int paramCheckPointsDriven)
	{
		Name = paramName;
		lapStartTime = paramLapStartTime;
		Lap = paramLap;
		CurrentCheckpoint = paramCurrentCheckpoint;
		getTime = paramGetTime;
		TotalRaceTime = paramTotalRaceTime;
		bestSingleLapTime = paramBestSingleLapTime;
		CheckpointDistance = paramCheckpointDistance;
		checkPointsDriven = paramCheckPointsDriven;
	}
}
