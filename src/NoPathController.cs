/*
 * Coroutines for path markers: one grows the markers and then shrinks them away, and the other
 * destroys them after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoPathController : MonoBehaviour {
  public IEnumerator NoPathWorker(List<GameObject> path, float growSpeed, float shrinkSpeed) {
    if (path.Count.Equals(0))
      yield break;

    // Starts below 1 only so that the grow loop runs. After that, both phases stop on the first
    // marker's x scale, so growth ends once it reaches 1.
    float currSize = 0.8f;
    while (currSize < 1f) {
      for (int i = 0; i < path.Count; i++)
        path[i].transform.localScale += Vector3.one * growSpeed * Time.deltaTime;

      currSize = path[0].transform.localScale.x;
      yield return null;
    }

    while (currSize > 0f) {
      for (int i = 0; i < path.Count; i++)
        path[i].transform.localScale -= Vector3.one * shrinkSpeed * Time.deltaTime;

      currSize = path[0].transform.localScale.x;
      yield return null;
    }
  }

  public IEnumerator DestroyPath(List<GameObject> path, float delay) {
    yield return new WaitForSeconds(delay);
    foreach (var item in path)
      Destroy(item);

    path.Clear();
  }
}
