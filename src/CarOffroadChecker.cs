using UnityEngine;

using RaceCentral;

/// <summary>
/// Remembers the last tagged ground this trigger overlapped, both as a RoadTags string and as its
/// index.
/// </summary>
public class CarOffroadChecker : MonoBehaviour {

	public int carPlaceNum;
	public int PlaceGroundNum;
	/// <summary>
	/// Starts on the first road tag, so index 0 and this string agree before any contact.
	/// </summary>
	public string PlaceGround = Enums.RoadTags [0];

	void OnTriggerStay2D(Collider2D coll) {

		// Work is done only when the tag changes; tags outside RoadTags 0-4 leave the old ground
		// in place.
		if(!PlaceGround.Equals(coll.tag))
		{
			if(coll.tag.Equals(Enums.RoadTags[0]) )
			{
				PlaceGroundNum =0;
				PlaceGround = Enums.RoadTags [0];
			}
			else if(coll.tag.Equals(Enums.RoadTags[2]) )
			{
				PlaceGroundNum =2;
				PlaceGround = Enums.RoadTags[2];
			}
			else if(coll.tag.Equals(Enums.RoadTags[3]) )
			{
				PlaceGroundNum =3;
				PlaceGround = Enums.RoadTags[3];
			}
			else if(coll.tag.Equals(Enums.RoadTags[1]) )
			{
				PlaceGroundNum =1;
				PlaceGround = Enums.RoadTags[1];
			}
			else if(coll.tag.Equals(Enums.RoadTags[4]) )
			{
				PlaceGroundNum =4;
				PlaceGround = Enums.RoadTags[4];
			}

		}
	}

	/// <summary>
	/// Index into Enums.RoadTags matching PlaceGround.
	/// </summary>
	public int getCollTagNum()
	{
		return PlaceGroundNum;
	}
}
