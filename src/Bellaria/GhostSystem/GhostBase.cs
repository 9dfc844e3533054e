/*
 * Abstract base for a MonoBehaviour that keeps a running clock and a list of DataPoints for a
 * named track. LateUpdate advances CurrentTime every frame, StartAction marks the start, and
 * GetRaceTimeStamp returns the time elapsed since that mark. Subclasses supply StopAction.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bellaria.GhostSystem{
	public abstract class GhostBase : MonoBehaviour {

		#region Singleton
		private static GhostBase _instance;
		/// <summary>
		/// Finds the first GhostBase in the scene on first access, then returns the cached
		/// reference.
		/// </summary>
		public static GhostBase Instance{
			get{
				if (_instance == null)
					_instance = FindObjectOfType<GhostBase> ();
				return _instance;
			}
		}
		#endregion

		public List<DataPoint> DataPoints;
		public string TrackName = string.Empty;
		public float DataCollectionPerSecond = 0.1f;
		public bool Active;

		protected Vector3 TempPosition = Vector3.zero;
		protected Vector3 TempRotation = Vector3.zero;
		protected float CurrentTime;
		protected float StartTime;
		protected Transform myTransform;

		protected virtual void Start(){
			myTransform = GetComponent<Transform> ();
		}

		void Update(){
		}

		public virtual void StartAction(){
			StartTime = CurrentTime;
		}

		public abstract void StopAction();

		protected virtual void LateUpdate(){
			CurrentTime += Time.deltaTime;
		}

		protected float GetRaceTimeStamp(){
			return CurrentTime - StartTime;
		}
	}
}
