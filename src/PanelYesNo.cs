/*
 * Shows a message and, when the player answers, closes the window and reports true for Yes or
 * false for No through OnResultClose.
 */
using System;
using UnityEngine;

public class PanelYesNo : MonoBehaviour
{
	[SerializeField]
	private TMPro.TextMeshProUGUI message;

	public event Action<bool> OnResultClose = delegate(bool a)
	{
	};

	public void Init(string message)
	{
		this.message.text = message;
	}

	public void Yes()
	{
		LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, delegate
		{
			OnResultClose(obj: true);
		}, "PanelYesNo");
	}

	public void No()
	{
		LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, delegate
		{
			OnResultClose(obj: false);
		}, "PanelYesNo");
	}
}
