/*
 * Drives one action button on a game object. Init stores the action and works out whether it can
 * be pressed: the action must be available and its needed resources must all exist. Init then
 * picks a normal or disabled icon and shows the first reward amount. It fills a worker cost
 * element and one additional cost element, and resizes the resource strips to fit. Finally it
 * calls the AdditionalInit hook, which subclasses use to draw extra progress bars. ReInit repeats
 * all of this for the stored action. A click is forwarded through OnClick with the bound action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;


///-----------------------------------------------------------------------------------
// Основная кнопка атак на объекте
///-----------------------------------------------------------------------------------
public class ObjectActionItemUI : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Button button;
    [SerializeField]
    private TextMeshProUGUI giveValueText;
    [SerializeField]
    private ResourceElementGUI workerResourceElement;
    [SerializeField]
    private ResourceElementGUI additionalResourceElement;
    [SerializeField]
    private ObjectActionResourceSizeFilter[] resourceSizeFilters;

    private BaseObjectAction action;
    private bool interactable;

    /// <summary>
    /// The no-op default lets the event be raised without a null check, even when nothing has
    /// subscribed.
    /// </summary>
    public event Action<BaseObjectAction> OnClick = (a) => {};

    public BaseObjectAction Action { get { return action; } }

    public bool Interactable { get { return interactable; } }

    ///-----------------------------------------------------------------------------------
    public void Init(BaseObjectAction action)
    {
        this.action = action;
        // With a null action, every visual update is skipped, but AdditionalInit below still runs
        // and will see a null Action.
        if(action != null)
        {
            // The resource check is only made when the action is available; an unavailable action
            // is never interactable.
            interactable = action.Available ? LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExist(action.NeedResources) : false;
            button.interactable = interactable;
            // The disabled sprite is looked up by the icon name plus a "_d" suffix.
            icon.sprite = interactable ? GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite(action.IconName) : GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite($"{action.IconName}_d");
            
            if(giveValueText != null)
            {
                // Only the count of the first reward resource is shown, and the text is cleared
                // when the action gives nothing.
                if(action.GiveResources != null && action.GiveResources.Count > 0)
                {
                    giveValueText.text = action.GiveResources[0].Count.ToString();
                }
                else
                {
                    giveValueText.text = String.Empty;
                }
            }
            
            if(workerResourceElement != null)
            {
                // The element is hidden when no worker resource comes back for the action's needs.
                // Its third Init argument is the result of RequiredCharactersExits.
                Resource resource = LocalSingletonBehaviour<GameResourceManager>.I.GetResource(Resource.Types.Worker, action.NeedResources);
                workerResourceElement.gameObject.SetActive(resource != null);
                if(resource != null)
                {
                    workerResourceElement.Init(resource, true, LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersExits(action.NeedResources));
                }
            }
            
            if(additionalResourceElement != null)
            {
                Resource resource = LocalSingletonBehaviour<GameResourceManager>.I.GetFirstResource(action.NeedResources, Resource.Types.Worker);
                additionalResourceElement.gameObject.SetActive(resource != null);
                if(resource != null)
                {
                    // The single resource is wrapped in a one-item list, so only this resource's
                    // own availability colours the element.
                    additionalResourceElement.Init(resource, true, LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExist(new System.Collections.Generic.List<Resource>{resource}));
                }
            }

            // Resizing runs after all texts and elements are set, so the widths are measured on
            // their final content.
            foreach(var resourceSizeFilter in resourceSizeFilters)
            {
                resourceSizeFilter.UpdateSize();
            }
        }

        // The hook runs last so that subclasses can rely on Action already being stored.
        AdditionalInit();
    }
    
    ///-----------------------------------------------------------------------------------
    public virtual void AdditionalInit()
    {

    }

    ///-----------------------------------------------------------------------------------
    public void ReInit()
    {
        Init(action);
    }

    ///-----------------------------------------------------------------------------------
    private void OnClickMethod()
    {
        OnClick(action);
    }

    ///-----------------------------------------------------------------------------------
    private void OnEnable()
    {
        // The listener is added on every enable and cleared on disable, so the button never holds
        // more than one copy of this handler.
        button.onClick.AddListener(OnClickMethod);
    }

    ///-----------------------------------------------------------------------------------
    private void OnDisable()
    {
        // RemoveAllListeners also drops any other listeners that code added to this button, not
        // only OnClickMethod.
        button.onClick.RemoveAllListeners();
    }
}
