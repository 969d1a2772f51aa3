/*
 * Fades the attached image's alpha up and down for countPing half-cycles, then leaves it
 * transparent white. Calling StartPing again stops the running fade and starts over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RedFade : MonoBehaviour
{
	[SerializeField]
	private float speedFade = 3f;

	[SerializeField]
	private int countPing;

	private IEnumerator ping;

	public void StartPing()
	{
		if (ping != null)
		{
			StopCoroutine(ping);
			ping = null;
		}
		ping = Ping();
		StartCoroutine(ping);
	}

	private IEnumerator Ping()
	{
		int plays = 0;
		bool increase = true;
		Color col = GetComponent<Image>().color;
		// Each fade-in or fade-out counts as one play, so a countPing of 4 gives two full blinks.
		// At speedFade 3, each half-cycle takes about a third of a second.
		while (plays < countPing)
		{
			if (increase)
			{
				col.a += speedFade * Time.deltaTime;
				if (col.a >= 1f)
				{
					increase = false;
					plays++;
				}
			}
			else
			{
				col.a -= speedFade * Time.deltaTime;
				if (col.a <= 0f)
				{
					increase = true;
					plays++;
				}
			}
			GetComponent<Image>().color = col;
			yield return null;
		}
		GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
	}
}
