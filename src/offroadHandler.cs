/*
 * Passes each child CarOffroadChecker's surface index to the player's controller, or to an AI
 * controller when isAi is set. Start first reports 0 for every slot, and Update then reports each
 * checker's current index every frame, with slot i following the order in which
 * GetComponentsInChildren returns the checkers.
 */
using UnityEngine;

public class offroadHandler : MonoBehaviour {
	
	private PlayerControl PC;
	private AiController PCAi;

	private int[] CarPlacesGround;

	private CarOffroadChecker[] Checkers;

	public bool isAi = false;
	
	// Use this for initialization
	void Start () 
	{
		Checkers = gameObject.transform.GetComponentsInChildren<CarOffroadChecker>();

		CarPlacesGround = new int[Checkers.Length];
		
		if(!isAi)
		{
			PC = GameObject.Find("Controls").GetComponent<PlayerControl>();
		}else
		{
			// Drops the first five characters of the parent's name, so a parent named AiCar2 finds
			// AiControls/AiControl2.
			PCAi = GameObject.Find ("AiControls/" + "AiControl" +transform.parent.name.Substring("AiCar".Length)).GetComponent<AiController>();
		}
		if(!isAi)
		{
			for(int i=0; i < CarPlacesGround.Length;i++)
			{
				PC.SetCarPlaceGroundChecks(i,0);
			}
		}else
		{
			for(int i=0; i < CarPlacesGround.Length;i++)
			{
				PCAi.SetCarPlaceGroundChecks(i,0);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(!isAi)
		{
			for(int i=0; i < CarPlacesGround.Length;i++)
			{
				PC.SetCarPlaceGroundChecks(i, Checkers[i].getCollTagNum());
			}
		}
		else
		{
			for(int i=0; i < CarPlacesGround.Length;i++)
			{
				PCAi.SetCarPlaceGroundChecks(i, Checkers[i].getCollTagNum());
			}
		}
	}
}
