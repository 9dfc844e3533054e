/*
 * Starts an asynchronous load of GameManager.NextScene and shows its progress as a whole
 * percentage each frame until the load is done, e.g. progress 0.45 shows "45 %". isPro is set true
 * in Start, so the synchronous branch never runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RaceCentral;

public class preloader : MonoBehaviour
{
	public Text LoadingText;
	public Text PercentageText;

	private bool isPro;

	private AsyncOperation operation;
	// Use this for initialization
	IEnumerator Start ()
	{
		LoadingText.enabled = true;
		isPro = true;

		if (isPro)
		{
			operation = GameManager.LoadSceneAsync(GameManager.NextScene, false);
			yield return operation;
		}
		else
		{
			GameManager.LoadScene(GameManager.NextScene, false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (isPro)
		{
			if (!operation.isDone)
			{
				PercentageText.text = (operation.progress*100).ToString("0") + " %";
			}
		}
		else
		{
			PercentageText.text = string.Empty;
		}
	}


}
