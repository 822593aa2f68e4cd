/*
 * Scatters ore on Start. It draws a count between three quarters of the spawn points and all of
 * them, then places a randomly scaled and rotated random ore prefab at each randomly drawn point
 * that is not yet used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OreSpawner : MonoBehaviour
{
    [SerializeField] GameObject[] spawnPoints;

    [SerializeField] GameObject[] oresToSpawn;

    private void Start()
    {
        // With 8 points this is Range(6f, 8f), truncated: 6 or 7, or 8 only if the float lands
        // exactly on 8.
        int numOfOreSpawns = (int) UnityEngine.Random.Range(spawnPoints.Length * 0.75f, spawnPoints.Length);

        List<int> currentIndices = new List<int>();

        // spawn ores at random locations, based on the number of spawn points
        for (int i = 0; i < numOfOreSpawns; ++i)
        {
            int randomIndex = UnityEngine.Random.Range(0, spawnPoints.Length);

            // Repeats are skipped, not retried, so fewer ores may appear.
            if (!currentIndices.Contains(randomIndex))
            {
                GameObject incomingOre = Instantiate(oresToSpawn[UnityEngine.Random.Range(0, oresToSpawn.Length)], spawnPoints[randomIndex].transform.position, Quaternion.identity);
                
                // set random scale size
                incomingOre.transform.localScale = new Vector3(UnityEngine.Random.Range(2.5f, 3.5f), UnityEngine.Random.Range(2.5f, 3.5f), UnityEngine.Random.Range(2.5f, 3.5f));
                incomingOre.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
                
                currentIndices.Add(randomIndex);
            }
        }
    }
}
