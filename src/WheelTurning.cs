using UnityEngine;

/// <summary>
/// Steers the front wheel models one step per call and sets the speed of the four wheel animators.
/// </summary>
public class WheelTurning : MonoBehaviour {

	/// <summary>
	/// Used as Animator speed: 1 plays the wheel spin, 0 freezes it.
	/// </summary>
	private const int WHEEL_ROTATE_SPEED_DRIVING = 1;
	private const int WHEEL_ROTATE_SPEED_STOP = 0;

	//Maximum number of turn steps in either direction
	private float MaxTurn = 15;
	//Turning speed of the wheels
	private float WheelsTurnSpeed = 2;
	
	//Keep track of the wheels Horizontal position inside this game object
	private float CurrentWheelTurn;
	
	//The Transform of the wheels that turns horizontally
	private Transform[] FrontWheels = new Transform[2];
	/// <summary>
	/// Local rotations at start, so straightening restores the exact pose instead of undoing steps.
	/// </summary>
	private Quaternion[] DefaultRotation = new Quaternion[2];

	private Animator[] WheelAnimators = new Animator[4];

	private bool isDefaultFrontRotation = true;



	// Use this for initialization
	void Start () 
	{
		//Put all the child game objects transform in the local variable
		Transform[] wheels = GetComponentsInChildren<Transform>();

		// Wheels are found by child name: FR and FL are steered and animated, RL and RR are only
		// animated.
		for(int i=0;i < wheels.Length; i++)
		{
			//To find the wheels transform we will compare with its name
			if(wheels[i].name.Equals("FR"))
			{
				FrontWheels[0] = wheels[i];
				DefaultRotation[0] = wheels[i].localRotation;

				WheelAnimators[0] = wheels[i].gameObject.GetComponentInChildren<Animator>();
			}

			if(wheels[i].name.Equals("FL"))
			{
				FrontWheels[1] = wheels[i];
				DefaultRotation[1] = wheels[i].localRotation;

				WheelAnimators[1] = wheels[i].gameObject.GetComponentInChildren<Animator>();
			}

			if (wheels [i].name.Equals ("RL")) {
				WheelAnimators [2] = wheels [i].gameObject.GetComponentInChildren<Animator>();
			}
			if (wheels [i].name.Equals ("RR")) {
				WheelAnimators [3] = wheels [i].gameObject.GetComponentInChildren<Animator>();
			}
		}

        // RETURN! if prefab without animator
        if (WheelAnimators[0] == null)
            return;
		
		// Wheels start frozen until the car drives.
		StartWheelRotate(false);
	}
	
	/// <summary>
	/// Right wins over left when both are held; each step turns 2 degrees, so 15 steps allow 30
	/// degrees either way.
	/// </summary>
	public void TurnFrontWheels(bool TurnLeft, bool TurnRight)
	{
        
		if(TurnRight)
		{
			//Check if the current wheel position when added with 1 is less than our MaxWheelTurn
			if(CurrentWheelTurn + 1 <= MaxTurn)
			{
				CurrentWheelTurn++;
				
				for(int i=0;i<FrontWheels.Length; i++)
				{
					//Rotate the front wheels on the Z axis
					FrontWheels[i].Rotate(Vector3.forward * WheelsTurnSpeed);
				}
			} 
		}else if(TurnLeft)
		{
			//Check if the current wheel position when added with 1 is greater than our MaxWheelTurn
			if(CurrentWheelTurn - 1 >= -MaxTurn)
			{
				CurrentWheelTurn--;
				
				for(int i=0;i<FrontWheels.Length; i++)
				{
					//Rotate the front wheels on the Z axis
					FrontWheels[i].Rotate(Vector3.back * WheelsTurnSpeed);
				}
			}
		}

		// Marks the wheels as moved even when no step was taken, so the next reset always restores
		// the pose.
		if(isDefaultFrontRotation)
		{
			isDefaultFrontRotation = false;
		}
	}
	
	/// <summary>
	/// The counter is cleared every call, but rotations are rewritten only after a turn.
	/// </summary>
	public void SetFrontWheelsDefault()
	{
		//When we touch nothing we set the wheels back to the default
		CurrentWheelTurn = 0;
		
		//Check if the wheel has been altered if not we don't set it back to the default
		if(!isDefaultFrontRotation)
		{
			for(int i=0;i<FrontWheels.Length; i++)
			{
				//We set the wheel back to the default
				FrontWheels[i].localRotation = DefaultRotation[i];
			}
			
			//Now we set this to False because the wheel is already at default
			isDefaultFrontRotation = true;
		}
	}

	/// <summary>
	/// Every slot is used, so all four wheel children must have an Animator.
	/// </summary>
	public void StartWheelRotate(bool paramIsDriving)
	{
		for(int i=0;i<WheelAnimators.Length; i++)
		{
			WheelAnimators[i].speed = (paramIsDriving ? WHEEL_ROTATE_SPEED_DRIVING : WHEEL_ROTATE_SPEED_STOP);
		}
	}
}
