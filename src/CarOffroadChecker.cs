/*
 * Records the ground surface under one point of a car from the tags of the trigger colliders it
 * overlaps, as a tag and an index that getCollTagNum returns for offroadHandler to poll.
 */
using UnityEngine;

using RaceCentral;

public class CarOffroadChecker : MonoBehaviour {

	public int carPlaceNum;
	public int PlaceGroundNum;
	public string PlaceGround = Enums.RoadTags [0];

	void OnTriggerStay2D(Collider2D coll) {

		// Only a tag that differs from the recorded one is checked; tags outside the five listed
		// leave the last surface in place.
		if(!PlaceGround.Equals(coll.tag))
		{
			if(coll.tag.Equals(Enums.RoadTags[Enums.ASPHALT]) )
			{
				PlaceGroundNum =Enums.ASPHALT;
				PlaceGround = Enums.RoadTags [Enums.ASPHALT];
			}
			else if(coll.tag.Equals(Enums.RoadTags[Enums.TRIM]) )
			{
				PlaceGroundNum =Enums.TRIM;
				PlaceGround = Enums.RoadTags[Enums.TRIM];
			}
			else if(coll.tag.Equals(Enums.RoadTags[Enums.SAND]) )
			{
				PlaceGroundNum =Enums.SAND;
				PlaceGround = Enums.RoadTags[Enums.SAND];
			}
			else if(coll.tag.Equals(Enums.RoadTags[Enums.GRAVEL]) )
			{
				PlaceGroundNum =Enums.GRAVEL;
				PlaceGround = Enums.RoadTags[Enums.GRAVEL];
			}
			else if(coll.tag.Equals(Enums.RoadTags[Enums.GRASS]) )
			{
				PlaceGroundNum =Enums.GRASS;
				PlaceGround = Enums.RoadTags[Enums.GRASS];
			}

		}
	}

	public int getCollTagNum()
	{
		return PlaceGroundNum;
	}
}
