/*
 * Scrolls each listed menu cloud rightward every frame, and once one reaches maxX it moves back to
 * startX minus its own width, so it re-enters from the left.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> clouds;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float maxX; 
    [SerializeField]
    private float startX;

    private void Update()
    {
        for (var i = 0; i < clouds.Count; i++)
        {
            // Unscaled time keeps the clouds moving even while the game's time scale is zero.
            clouds[i].GetComponent<RectTransform>().anchoredPosition += Vector2.right * moveSpeed * Time.unscaledDeltaTime;
            if(clouds[i].GetComponent<RectTransform>().anchoredPosition.x >= maxX)
            {
                clouds[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(startX - clouds[i].GetComponent<RectTransform>().rect.width, clouds[i].GetComponent<RectTransform>().anchoredPosition.y);
                clouds[i].GetComponent<RectTransform>().pivot = new Vector2(0,0.5f);
            }
        }
    }
}
