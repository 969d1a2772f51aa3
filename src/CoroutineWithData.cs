/*
 * Runs an enumerator as a coroutine on the given owner, starting in the constructor.
 */
using System.Collections;
using UnityEngine;

public class CoroutineWithData
{
	/// <summary>
	/// The last value the enumerator yielded, so callers can read it after waiting on coroutine.
	/// </summary>
	public object result;
	private IEnumerator target;

	public Coroutine coroutine { get; private set; }

	public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
	{
		this.target = target;
		coroutine = owner.StartCoroutine(Run());
	}

	private IEnumerator Run()
	{
		while (target.MoveNext())
		{
			result = target.Current;
			yield return result;
		}
	}
}
