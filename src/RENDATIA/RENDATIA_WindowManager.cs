/*
 * Opens and closes the scene's windows, which are its own children, found by name whether shown or
 * not. A close runs its callbacks once the window is hidden.
 */
using System;
using System.Linq;
using UnityEngine;

namespace RENDATIA
{
    public class RENDATIA_WindowManager : LocalSingletonBehaviour<RENDATIA_WindowManager>
    {
        public GameObject GetWindow(string windowName)
        {
            // Searches the manager's whole subtree, its own transform and inactive objects
            // included, so hidden windows are found; with two equal names the first in hierarchy
            // order wins.
            return GetComponentsInChildren<Transform>(true).Select(x => x.gameObject).FirstOrDefault(x => x.name == windowName);
        }

        public void OpenWindow(Action onOpened = null, Action onShown = null, string windowName = null, bool immediately = false, bool show = true, bool exclusive = false)
        {
            var window = GetWindow(windowName);
            if (window == null)
            {
                return;
            }
            // The callbacks run right after activation, onOpened then onShown; when no window has
            // the name, neither runs.
            window.SetActive(true);
            onOpened?.Invoke();
            onShown?.Invoke();
        }

        public void CloseWindow(Action onClosed = null, Action onHidden = null, string windowName = null, bool immediately = false, bool destroy = false)
        {
            var window = GetWindow(windowName);
            if (window == null)
            {
                return;
            }
            // Deactivates the window, then runs onClosed and onHidden at once, in that order; a
            // name that matches nothing runs neither.
            window.SetActive(false);
            onClosed?.Invoke();
            onHidden?.Invoke();
        }

        public bool IsOpenOrOpening(string windowName)
        {
            var window = GetWindow(windowName);
            // activeSelf reads only the window's own flag, so a window under an inactive parent
            // still counts as open.
            return window != null && window.activeSelf;
        }
    }
}
