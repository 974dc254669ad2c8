/*
 * Spawns an enemy at a random spawner, then restarts the same coroutine after coolDown seconds,
 * without end. Each SpawnBoss call starts its own timer, which creates one boss at this object's
 * position after bossSpawnCoolDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField] GameObject[] spawners;
    [SerializeField] GameObject enemy;

    [SerializeField] float coolDown;

    [SerializeField] GameObject bossPrefab;
    [SerializeField] float bossSpawnCoolDown;

    
    void Start()
    {
        StartCoroutine(_SpawnDelay());
        SpawnBoss();
    }

    IEnumerator _SpawnDelay()
    {
        var rnd = Random.Range(0, spawners.Length);
        Instantiate(enemy, spawners[rnd].transform.position, Quaternion.identity);
        yield return new WaitForSeconds(coolDown);
        StartCoroutine(_SpawnDelay());


    }
    IEnumerator SpawnBossCor()
    {
        yield return new WaitForSeconds(bossSpawnCoolDown);
        Instantiate(bossPrefab, transform.position, Quaternion.identity);
    }

    public void SpawnBoss()
    {
        StartCoroutine(SpawnBossCor());
    }

    private void Update()
    {
        if (coolDown >= 0.2f)
        {
            // Shrinks by 0.01 seconds per second until it falls below 0.2; from 2 seconds this
            // takes about 180 seconds.
            coolDown -= Time.deltaTime * 0.01f;
        }
    }
}
