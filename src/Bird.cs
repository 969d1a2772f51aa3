/*
 * Moves a clickable bird leftward across the screen and destroys it once its lifetime has passed.
 * The first click spawns an effect and switches the bird to panic speed. For birds initialised to
 * drop, that click also grants one feather, shows a popup and reports the resource change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Bird : MonoBehaviour, IPointerClickHandler 
{
    [SerializeField] private GameObject deathEffect;
    [SerializeField] private float speed;
    [SerializeField] private float panicSpeed;
    [SerializeField] private float lifeTime;
    private bool drop;
    private bool clicked;
    private float lifeTimeDown;

    /// <summary>
    /// Read every frame, so a click switches the bird to panicSpeed at once without resetting its
    /// lifetime.
    /// </summary>
    private float Speed => clicked ? panicSpeed : speed;

    public void Init(bool drop)
    {
        this.drop = drop;
    }
    void Update()
    {
        transform.position += Vector3.left * Speed * Time.deltaTime;
        lifeTimeDown += Time.deltaTime;
        if(lifeTimeDown>= lifeTime)
        {
            Destroy(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The clicked flag makes the reward one-shot, so later clicks on the same bird do nothing.
        if (!clicked)
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
            if (drop)
            {
                var gainResources = new List<Resource> { new Resource(Resource.Types.Feather, 1) };
                LocalSingletonBehaviour<GameResourceManager>.I.AddResources(gainResources, true);
                LocalSingletonBehaviour<GameGUIManager>.I.ShowPopupResources(transform.position, gainResources);
                LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
            }
            clicked = true;
        }
    }
}
