/*
 * Spawns toSpawn under each entry's transform once the time since level load reaches that entry's
 * time. Only the head of the list is checked, so entries must be in ascending time order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public List<SpawnEntry> spawnList;
    public GameObject toSpawn;

    private void Update () {
        while (spawnList.Count > 0 && spawnList[0].time <= Time.timeSinceLevelLoad) {
            Instantiate(toSpawn, spawnList[0].spawn);
            spawnList.RemoveAt(0);
        }
    }

    [System.Serializable]
    public struct SpawnEntry {
        public float time;
        public Transform spawn;
    }
}
