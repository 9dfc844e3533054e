using UnityEngine;
using UnityEngine.UI;
using RaceCentral;

public class backgroundAnimation : MonoBehaviour
{
	// We need to figure out which image is shown
	public Image ActiveSprite;
    public float UPDATERATE = 0.1f;

    public Sprite[] LoadingSprites;
	int index = 0;
	float counter = 0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
       
        counter += Time.deltaTime;

        // The counter is reset to zero rather than reduced, so leftover time is dropped and frames
        // can run slightly longer than UPDATERATE.
        if (counter > UPDATERATE)
        {
            counter = 0;
            index++;
        }

        // The wrap check runs every frame, which also protects against the sprite array shrinking.
        if (index >= LoadingSprites.Length)
        {
            index = 0;
        }
        

        ActiveSprite.sprite = LoadingSprites[index];
        
    }
}
