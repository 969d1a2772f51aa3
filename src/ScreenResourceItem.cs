/*
 * Shows a dropped resource that moves along drop points from where it spawned and credits it to
 * the player once collected. Collection starts when the drop ends. After that, a mouse-over or the
 * timer calls Take, which adds the resource and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenResourceItem : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private float dropSpeed;
    [SerializeField]
    private float takingSpeed;

    [SerializeField]
    private float timeTakingDuration = 7;

    private Resource resource;

    private bool isTaking;
    public bool IsTaking {
        get {
            return this.isTaking;
        }
        private set {
            this.isTaking = value;
        }
    }

    /// <summary>
    /// Stays false during the drop, so a mouse-over before landing does nothing.
    /// </summary>
    private bool canTaking;

    public void Init(Resource resource) {

        this.resource = resource;
        this.spriteRenderer.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(resource.Type);
    }

    public void DropFrom(Vector3 from) {
        base.StartCoroutine(DropScreenResourcesUtils.MoveToPoints(this.transform, from, DropScreenResourcesUtils.GetDropPoints(from, 0), this.dropSpeed, 
            () => {

                this.canTaking = true;

                base.StartCoroutine(this.IETimeTake());
            }));
    }

    private IEnumerator IETimeTake() {
        // If a mouse-over already destroyed the object, this coroutine stops with it and Take is
        // not called twice.
        yield return new WaitForSeconds(this.timeTakingDuration);
        this.Take();
    }

    private void OnMouseOver() {

        if (this.IsTaking || this.canTaking == false) {
            return;
        }

        this.Take();
    }

    private void Take() {

        // Destroy takes effect at the end of the frame, so this flag stops further mouse-over
        // events from adding the resource again.
        this.IsTaking = true;

        LocalSingletonBehaviour<GameManager>.I.AddResources(new List<Resource>() { this.resource });

        GameObject.Destroy(this.gameObject);
    }
}
