/*
 * Spawns birds from a schedule of BirdSpawn entries, measured against the game's elapsed time.
 * DoInit must supply the schedule before Update runs. Each new whole second is checked once, and
 * every entry set for that second, or for one skipped since the last check, spawns a random one of
 * three prefabs at a random spawn point, passing on its Drop flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LevelConstruct;

public class BirdSpawner : LocalSingletonBehaviour<BirdSpawner>
{
    [SerializeField] private GameObject bird1Prefab;
    [SerializeField] private GameObject bird2Prefab;
    [SerializeField] private GameObject bird3Prefab;
    [SerializeField] private Transform[] spawns;

    private BirdSpawn[] birdSpawns;
    private int currentSeconds;

    public void DoInit(BirdSpawn[] birdSpawns)
    {
        this.birdSpawns = birdSpawns;
    }
    private void Update()
    {
        // currentSeconds starts at 0, so the first check happens when the floored time reaches 1.
        // For example, 2.7 seconds passed gives a seconds value of 2.
        int seconds = Mathf.FloorToInt(LocalSingletonBehaviour<GameManager>.I.PassedTime);
        if (seconds > currentSeconds)
        {
            CheckBirdSpawns(seconds);
            currentSeconds = seconds;
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            // Pressing F spawns an extra feather-dropping bird immediately, outside the schedule.
            SpawnBird(new BirdSpawn { Seconds = 0, Drop = true });
        }
    }

    private void CheckBirdSpawns(int seconds)
    {
        IEnumerable<BirdSpawn> valid = birdSpawns.Where(x => x.Seconds > currentSeconds && x.Seconds <= seconds);
        foreach(BirdSpawn birdSpawn in valid)
        {
            SpawnBird(birdSpawn);
        }
    }

    private Bird SpawnBird(BirdSpawn birdSpawn)
    {
        GameObject bird = Instantiate(GetRandomPrefab(), spawns.Random().position, Quaternion.identity);
        Bird birdComponent = bird.GetComponent<Bird>();
        birdComponent.Init(birdSpawn.Drop);
        return birdComponent;
    }

    private GameObject GetRandomPrefab()
    {
        return new List<GameObject>() { bird1Prefab, bird2Prefab, bird3Prefab }.Random();
    }
}
