/*
 * Moves the bullet each frame at speed units per second toward a point three units above the tree
 * player.
 */
using UnityEngine;

public class BulletProjectile : MonoBehaviour
{
    public float speed;
    public Transform target;

    private void Start()
    {
        target = GameManager.singleton.treePlayer;
    }
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position + Vector3.up*3, speed * Time.deltaTime);

    }
}
