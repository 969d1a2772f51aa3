/*
 * Shows a notice that hides itself 1.4 seconds after the latest Open call.
 */
using System.Collections;
using UnityEngine;

public class PanelPathBlocked : MonoBehaviour {
    public void Open() {
        gameObject.SetActive(true);
        // Restarting the timer stops an earlier one from closing the notice too soon.
        StopAllCoroutines();
        StartCoroutine(DelayClose());
    }

    IEnumerator DelayClose() {
        yield return new WaitForSeconds(1.4f);
        Close();
    }
    public void Close() {
        gameObject.SetActive(false);
    }
}
