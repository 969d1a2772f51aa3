/*
 * Spawns thieves on a schedule. Each frame, Update turns GameManager.PassedTime into whole
 * seconds, and each new second starts the scheduled entries for it. Every thief runs from a random
 * spawn object to the town hall, 0.15 s after the previous one. A pooled warning icon is pinned to
 * the screen edge while that thief is off screen. Stage-change callbacks remove finished thieves
 * and announce returning ones. DoInit must supply the schedule before the first whole second
 * passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LevelConstruct;

namespace Zalmero.MedievalVillageDefenders
{
    public class ThiefSpawner : LocalSingletonBehaviour<ThiefSpawner>
    {
        [SerializeField]
        private GameObject thiefPrefab;
        [SerializeField]
        private GameObject dangerousIconPrefab;
        [SerializeField]
        private Transform dangerousIconParent;
        [SerializeField]
        private float dangerousIconOffset = 100;

        /// <summary>
        /// This is the schedule set by DoInit. Each entry's Count thieves start when the
        /// whole-second clock reaches its Seconds.
        /// </summary>
        private ThiefSpawn[] thiefSpawns;
        private List<Thief> thiefs = new List<Thief>();
        private List<GameObject> dangerousIcons = new List<GameObject>();

        /// <summary>
        /// This is the last whole second already handled, so each second's entries are checked
        /// once. It starts at 0.
        /// </summary>
        private int currentSeconds;
        private const float SPAWN_DELAY = 0.15f;

        public event Action<Thief> OnThiefSpawned = (a) => { };
        public event Action<Thief> OnThiefReturning = (a) => { };

        public void DoInit(ThiefSpawn[] thiefSpawns)
        {
            this.thiefSpawns = thiefSpawns;
        }

        private void Update()
        {
            var seconds = Mathf.FloorToInt(LocalSingletonBehaviour<GameManager>.I.PassedTime);
            // Seconds that pass while the WithoutThiefs bonus is active are still recorded, so
            // their spawns are dropped rather than deferred.
            if (seconds > currentSeconds)
            {
                if (!GlobalSingletonBehaviour<GameBonusesManager>.I.BonuseIsActive(GameBonus.GameBonusTypes.WithoutThiefs))
                {
                    CheckThiefSpawns(seconds);
                }
                currentSeconds = seconds;
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                StartCoroutine(DelayThiefSpawn(1));
            }
        }

        private void CheckThiefSpawns(int seconds)
        {
            foreach (var spawn in thiefSpawns.Where(x => x.Seconds > currentSeconds && x.Seconds <= seconds))
            {
                StartCoroutine(DelayThiefSpawn(spawn.Count));
            }
        }

        private IEnumerator DelayThiefSpawn(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The target and spawn point are picked per thief, so one batch can leave from
                // different spawn objects. A thief whose spawn has no path to the town hall is
                // skipped, but the delay still runs.
                var building = GetTarget();
                var spawn = GetRandomSpawn();

                if (LocalSingletonBehaviour<OverseerController>.I.PathExist(building.Node, spawn.Node))
                {
                    SpawnThief(spawn).MoveToBuilding(building, LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(spawn.Node, building.Node, false));
                }

                yield return new WaitForSeconds(SPAWN_DELAY);
            }
        }

        private Thief SpawnThief(ThiefSpawnObject spawn)
        {
            var thief = Instantiate(thiefPrefab).GetComponent<Thief>();
            thief.RunAwayNode = spawn.Node;
            thief.SetDefaultStage();
            thief.GetComponent<BaseCharacter>().OnStageChanged += OnStageChanged;
            thief.transform.position = spawn.transform.position;
            thief.GetComponent<BaseCharacter>().LastPassedNode = spawn.Node;

            thiefs.Add(thief);

            // The icon is shown before its tracking coroutine starts. That coroutine hides it once
            // the thief is on screen, which also returns it to the pool.
            var icon = GetFreeDangerousIcon();
            icon.SetActive(true);

            StartCoroutine(HandleDangerousIcon(thief.gameObject, icon));

            OnThiefSpawned.Invoke(thief);

            return thief;
        }

        private BuildingObject GetTarget()
        {
            return LocalSingletonBehaviour<GameManager>.I.GetObject<TownHallObject>();
        }

        private ThiefSpawnObject GetRandomSpawn()
        {
            return LocalSingletonBehaviour<GameManager>.I.GetObjects<ThiefSpawnObject>().Random();
        }
        
        private GameObject GetFreeDangerousIcon()
        {
            // An icon counts as free only while it is inactive. When all icons are in use, a new
            // one is made, added to the pool and left inactive.
            foreach (var icon in dangerousIcons)
            {
                if (!icon.activeSelf) return icon;
            }
            var newIcon = Instantiate(dangerousIconPrefab, dangerousIconParent);
            newIcon.SetActive(false);
            dangerousIcons.Add(newIcon);

            return newIcon;
        }

        private IEnumerator HandleDangerousIcon(GameObject thief, GameObject dangerousIcon)
        {
            while (thief != null && ThiefIsOutScreen(thief, out Vector2 thiefScreenPoint))
            {
                var iconPoint = thiefScreenPoint;

                // Each off-screen axis is clamped to dangerousIconOffset pixels inside the edge.
                // For example, on a 1920-pixel-wide screen with offset 100, x = -40 becomes 100
                // and x = 2100 becomes 1820.
                if (iconPoint.x < 0) iconPoint.x = dangerousIconOffset;
                if (iconPoint.x > Screen.width) iconPoint.x = Screen.width - dangerousIconOffset;
                if (iconPoint.y < 0) iconPoint.y = dangerousIconOffset;
                if (iconPoint.y > Screen.height) iconPoint.y = Screen.height - dangerousIconOffset;

                var pos = LocalSingletonBehaviour<GameManager>.I.Camera.ScreenToWorldPoint(iconPoint);
                var icon = dangerousIcon.GetComponent<RectTransform>();
                icon.position = pos;
                // Local z is zeroed after the world-space placement so the icon stays on its
                // parent's plane.
                icon.localPosition = new Vector3(icon.localPosition.x, icon.localPosition.y, 0);

                yield return null;
            }

            dangerousIcon.SetActive(false);
        }

        private bool ThiefIsOutScreen(GameObject thief, out Vector2 thiefScreenPoint)
        {
            thiefScreenPoint = LocalSingletonBehaviour<GameManager>.I.Camera.WorldToScreenPoint(thief.transform.position);
            // Points exactly on an edge count as on screen.
            return thiefScreenPoint.x < 0 || thiefScreenPoint.y < 0 || thiefScreenPoint.x > Screen.width || thiefScreenPoint.y > Screen.height;
        }

        private void OnStageChanged(BaseCharacter character)
        {
            // A thief that is ready is dropped from the list and destroyed at once, inside its own
            // stage-change callback.
            if (character.ReadyToDestroy())
            {
                thiefs.Remove(character as Thief);
                DestroyImmediate(character.gameObject);
            }

            if ((character as Thief).Stage == Thief.Stages.Returning)
            {
                OnThiefReturning.Invoke(character as Thief);
            }
        }
    }
}
