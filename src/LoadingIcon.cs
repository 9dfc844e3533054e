/*
 * Flips through LoadingSprites every 0.1 seconds while loading, and shows ErrorSprite once after
 * FailLoad. Enabling the component restarts the animation and disabling stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingIcon : MonoBehaviour
{
	public Image ActiveSprite = null;
	public Sprite[] LoadingSprites = null;
	public Sprite ErrorSprite = null;

	int index = 0;
	float counter = 0.00f;
	bool isError = false;
	bool isLoading = true;

	void Start()
	{

	}

	void OnEnable()
	{
		StartLoadingAnimation();
	}

	void OnDisable()
	{
		StopLoadingAnimation();
	}

	void Update()
	{
		if (isLoading)
		{
			counter += Time.deltaTime;
			if (counter > .1f)
			{
				counter = 0;
				index++;
			}

			if (index >= LoadingSprites.Length)
			{
				index = 0;
			}
			ActiveSprite.sprite = LoadingSprites[index];
		}
		else if (!isLoading)
		{
			// isError guards this branch so the error sprite is set once. StopLoadingAnimation
			// sets isError to true, so a stopped icon keeps its last frame instead of showing the
			// error sprite.
			if (!isError)
			{
				ActiveSprite.sprite = ErrorSprite;
				isError = true;
			}
		}
	}

	public void FailLoad()
	{
		isLoading = false;
		isError = false;
	}

	public void StartLoadingAnimation()
	{
		isLoading = true;
		isError = false;
	}

	public void StopLoadingAnimation()
	{
		isLoading = false;
		isError = true;
	}
}
