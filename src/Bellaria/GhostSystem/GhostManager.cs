using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using RaceCentral;

namespace Bellaria.GhostSystem{
	/// <summary>
	/// Records the player's car ("Car") and replays a downloaded ghost on this object. The kept
	/// recording (the best lap, or a whole cup race) is what gets uploaded; DataPoints is the
	/// ghost being played. Data travels as "time,x,y,angle" samples separated by ';'.
	/// </summary>
	public class GhostManager : GhostBase {

		private static GhostManager _instance;

		public static new GhostManager Instance{
			get{
				if (_instance == null)
					_instance = FindObjectOfType<GhostManager> ();
				return _instance;
			}
		}

		/// <summary>
		/// Format version sent with every uploaded ghost.
		/// </summary>
		public static string Version{
			get{
				return "1";
			}
		}

		public GhostInfo ghostInfo;

		private List<DataPoint> recording = new List<DataPoint>();
		private List<DataPoint> keptRecording = new List<DataPoint>();
		private bool isRecording;
		private float recordStartTime;
		private float lastSampleTime;
		private Transform carTransform;

		protected override void Start(){
			base.Start ();
			if (DataPoints == null)
				DataPoints = new List<DataPoint> ();
			if (ghostInfo != null)
				ghostInfo.Target = transform;
		}

		public void StartRecording(){
			carTransform = GameObject.Find (Enums.CAR).transform;
			recording = new List<DataPoint> ();
			isRecording = true;
			recordStartTime = CurrentTime;
			lastSampleTime = -DataCollectionPerSecond;
		}

		/// <summary>
		/// Ends the lap's recording; a lap that is the new best replaces the kept one.
		/// </summary>
		public void StopRecording(bool keep){
			isRecording = false;
			if (keep)
				keptRecording = recording;
		}

		/// <summary>
		/// A cup ghost is the whole race.
		/// </summary>
		public void StopCupRecording(){
			StopRecording (true);
		}

		public void StartPlaying(){
			Active = DataPoints != null && DataPoints.Count > 0;
			StartAction ();
		}

		public void StopPlaying(){
			StopAction ();
		}

		public override void StopAction(){
			Active = false;
		}

		public string GetGhostDataAsString(){
			StringBuilder data = new StringBuilder ();
			for (int i = 0; i < keptRecording.Count; i++) {
				DataPoint p = keptRecording [i];
				data.Append (string.Format (CultureInfo.InvariantCulture, "{0:0.###},{1:0.###},{2:0.###},{3:0.#}", p.Time, p.Position.x, p.Position.y, p.Rotation.z));
				if (i < keptRecording.Count - 1)
					data.Append (';');
			}
			return data.ToString ();
		}

		/// <summary>
		/// Data that does not parse leaves no ghost to play.
		/// </summary>
		public void SetGhostDataFromString(string data){
			DataPoints = new List<DataPoint> ();
			if (string.IsNullOrEmpty (data))
				return;
			foreach (string sample in data.Split(';')) {
				string[] values = sample.Split (',');
				float[] numbers = new float[4];
				for (int i = 0; i < numbers.Length; i++) {
					if (values.Length != numbers.Length || !float.TryParse (values [i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers [i])) {
						DataPoints.Clear ();
						return;
					}
				}
				DataPoints.Add (new DataPoint (numbers [0], new Vector3 (numbers [1], numbers [2], 0), new Vector3 (0, 0, numbers [3])));
			}
		}

		/// <summary>
		/// Shows the body of the ghost's car: the child named after the car code.
		/// </summary>
		public void SetCarBody(string carCode){
			foreach (Transform body in transform) {
				body.gameObject.SetActive (body.name == carCode);
			}
		}

		protected override void LateUpdate(){
			base.LateUpdate ();
			if (isRecording && CurrentTime - lastSampleTime >= DataCollectionPerSecond) {
				lastSampleTime = CurrentTime;
				recording.Add (new DataPoint (CurrentTime - recordStartTime, carTransform.position, carTransform.eulerAngles));
			}
			if (Active)
				Play (GetRaceTimeStamp ());
		}

		/// <summary>
		/// Places the ghost between the two samples around the time stamp.
		/// </summary>
		void Play(float time){
			int next = 0;
			while (next < DataPoints.Count - 1 && DataPoints [next].Time < time)
				next++;
			DataPoint from = DataPoints [Mathf.Max (next - 1, 0)];
			DataPoint to = DataPoints [next];
			float t = to.Time > from.Time ? Mathf.Clamp01 ((time - from.Time) / (to.Time - from.Time)) : 1;
			TempPosition = Vector3.Lerp (from.Position, to.Position, t);
			TempRotation = new Vector3 (0, 0, from.Rotation.z + (Mathf.Repeat (to.Rotation.z - from.Rotation.z + 180, 360) - 180) * t);
			myTransform.position = TempPosition;
			myTransform.eulerAngles = TempRotation;
		}
	}
}
