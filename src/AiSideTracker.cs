/*
 * Sets CloseSand while staying in a trigger tagged as sand and clears it for any other tag;
 * IsCloseSand returns it.
 */
using UnityEngine;

public class AiSideTracker : MonoBehaviour {

	public bool CloseSand;

	void OnTriggerStay2D(Collider2D coll){
		if(coll.tag.Equals (RaceCentral.Enums.RoadTags[(int)RaceCentral.Enums.RoadTypes.Sand]))
		{
			if(!CloseSand)
			CloseSand = true;
		}
		else
		{
			if(CloseSand)
				CloseSand = false;
		}
	}

	public bool IsCloseSand()
	{
		return CloseSand;
	}
}
