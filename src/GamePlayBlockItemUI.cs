/*
 * Registers a UI element with GamePlayBlockController while it is enabled and applies its Blocked
 * flag every frame. On enable the flag is reset and a coroutine finds the Button,
 * ObjectActionItemUI and BoxCollider2D on the same object. While the object is active, the
 * coroutine disables the collider or makes the button non-interactive whenever the element is
 * blocked.
 */
using UnityEngine;
using System.Collections;

public class GamePlayBlockItemUI : MonoBehaviour {

    [SerializeField]
    private GamePlayBlockItemUITypes[] types;
    public GamePlayBlockItemUITypes[] Types => this.types;

    private UnityEngine.UI.Button targetButton;
    private ObjectActionItemUI objectActionItemUI;

    private BoxCollider2D boxCollider2D;

    private bool blocked;
    public bool Blocked {
        get => this.blocked;
        set => this.blocked = value;
    }

    public string Name {
        get => this.gameObject.name;
    }

    private void OnEnable() {

        // Each enable starts unblocked, whatever the state was before disabling.
        this.Blocked = false;

        LocalSingletonBehaviour<GamePlayBlockController>.I.AddItemUI(this);

        base.StartCoroutine(this.Worker());
    }

    private void OnDisable() {

        // Removal is skipped when the controller singleton is not Inited.
        if (LocalSingletonBehaviour<GamePlayBlockController>.Inited) {
            LocalSingletonBehaviour<GamePlayBlockController>.I.RemoveItemUI(this);
        }
    }

    private IEnumerator Worker() {

        this.targetButton = this.GetComponent<UnityEngine.UI.Button>();
        this.objectActionItemUI = this.GetComponent<ObjectActionItemUI>();
        this.boxCollider2D = this.GetComponent<BoxCollider2D>();

        // An object with neither a Button nor a collider gets no loop, so Blocked has no effect on
        // it.
        if (this.targetButton != null || this.boxCollider2D != null) {

            while (this.gameObject.activeSelf) {

                yield return null;

                // The collider takes priority: when it is present, only the collider is toggled
                // and the button is left alone.
                if (this.boxCollider2D != null) {
                    this.boxCollider2D.enabled = this.blocked == false;
                }
                else if (this.objectActionItemUI != null) {

                    // An action item that is itself not interactable keeps its button off
                    // regardless of Blocked.
                    if (this.objectActionItemUI.Interactable == false) {
                        this.targetButton.interactable = false;
                    }
                    else {
                        this.targetButton.interactable = this.blocked == false;
                    }
                }
                else{
                    this.targetButton.interactable = this.blocked == false;
                }
            }
        }
    }
}
