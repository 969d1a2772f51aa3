/*
 * Waits for a thief to spawn, then blocks all objects and UI, shows a hint and keeps an arrow over
 * the thief every frame. The tutorial stops when the thief starts returning or when the follow
 * loop finds the thief gone, whichever comes first. RemoveAllCallbacks ends the follow coroutine,
 * unblocks UI and detaches both spawner events.
 */
using UnityEngine;
using Zalmero.MedievalVillageDefenders;

public class Tutorial09 : BaseTutorial
{
    public override void Launch()
    {
        base.Launch();
        
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned += OnThiefSpawned;
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning += OnThiefReturning;
    }

    private void OnThiefSpawned(Thief thief)
    {
        // Only the first spawned thief is handled.
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned -= OnThiefSpawned;
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllUI();
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_9_1"), new Vector2(0.5f, 0.27f), new Vector2(0.5f, 0.27f), 0, null, false);
        
        StartCoroutine(ThiefFollow(thief));
    }

    private void OnThiefReturning(Thief thief)
    {
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning -= OnThiefReturning;
        StopTutorial();
    }
    
    private System.Collections.IEnumerator ThiefFollow(Thief thief)
    {
        // Each frame the previous arrow is hidden and a new one is placed at the thief's current
        // position, so the arrow tracks a moving thief.
        GameObject arrow = null;
        
        while (thief != null && thief.gameObject != null)
        {
            if (arrow != null)
            {
                HideArrow(arrow);
            }
            
            arrow = MoveArrow(thief.transform.position, ArrowSide.LeftBot, offsetY: 35);
            yield return null;
        }
        
        // The loop exits once the thief or its GameObject is gone, and that also ends the
        // tutorial.
        StopTutorial();
    }
    
    protected override void RemoveAllCallbacks()
    {
        StopAllCoroutines();
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();
        
        foreach (var ui in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
        {
            ui.Blocked = false;
        }
        
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned -= OnThiefSpawned;
        LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning -= OnThiefReturning;
    }
}
