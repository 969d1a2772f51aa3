/*
 * The game scene's screen. It passes the action panel's clicks on as OnButtonObjectActionClicked,
 * shows or hides the selected object's actions, passes an object's progress on to the panels, keeps
 * the resource bar up to date, lists what an action lacks, pops up gained resources, shows the start
 * tip and then the panels, places the star times, and opens the finish window when the level ends.
 */
using System;
using System.Collections.Generic;
using LevelConstruct;
using RENDATIA;
using UnityEngine;

public class GameGUIManager : LocalSingletonBehaviour<GameGUIManager>
{
    [SerializeField] private PanelActions panelActions;
    [SerializeField] private PanelLevelState panelLevelState;
    [SerializeField] private PanelResources panelResources;
    [SerializeField] private PanelNoResources panelNoResources;
    [SerializeField] private GameObject startTipText;
    [SerializeField] private GameObject[] retractablePanels;
    [SerializeField] private ResourceElementGUI popupPrefab;

    public event Action<BaseInObject> OnObjectProgress = a => { };
    public event Action<BaseObjectAction, BaseInObject> OnButtonObjectActionClicked = (a, b) => { };

    public PanelActions PanelActions => panelActions;
    public PanelLevelState PanelLevelState => panelLevelState;

    public override void DoAwake()
    {
        panelActions.OnClick += (action, @object) => OnButtonObjectActionClicked(action, @object);
        var game = LocalSingletonBehaviour<GameManager>.I;
        game.OnResourcesChanged += resources => panelResources.UpdateData(ObjectCopier.Clone(resources));
        game.OnLevelWasEnd += win => LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(windowName: "PanelFinish");
    }

    /// <summary>
    /// Shows the object's actions, or hides the panel when no object is given.
    /// </summary>
    public void ShowObjectActions(List<BaseObjectAction> actions, BaseInObject @object = null)
    {
        if (@object == null)
        {
            panelActions.Hide();
        }
        else
        {
            panelActions.ShowObjectActions(@object, actions);
        }
    }

    public void DoObjectProgress(BaseInObject @object)
    {
        OnObjectProgress(@object);
    }

    /// <summary>
    /// Lists what the action lacks, if anything.
    /// </summary>
    public void ShowActionInfo(BaseObjectAction action, BaseInObject @object)
    {
        bool lacks = !LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExistMaxCharacters(action.NeedResources);
        panelNoResources.gameObject.SetActive(lacks);
        if (lacks)
        {
            panelNoResources.Init(action.NeedResources);
        }
    }

    public void HideActionInfo()
    {
        panelNoResources.gameObject.SetActive(false);
    }

    public void ShowPopupResources(Vector3 position, List<Resource> resources)
    {
        foreach (var resource in resources)
        {
            var popup = Instantiate(popupPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
            popup.transform.position = position;
            popup.Init(resource);
            Destroy(popup.gameObject, 2f);
        }
    }

    public void ShowStartTipText()
    {
        startTipText.SetActive(true);
    }

    public void HideStartTipText()
    {
        startTipText.SetActive(false);
    }

    public void ShowRetractablePanels()
    {
        foreach (var panel in retractablePanels)
        {
            panel.SetActive(true);
        }
    }

    public void CalculateStarPositions(Level level)
    {
        panelLevelState.SetStarTimes(level.TotalTime, level.Time1, level.Time2, level.Time3);
    }
}
