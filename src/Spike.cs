/*
 * On collision, an Enemy-tagged object is killed through onDead and a Boss-tagged one takes one
 * TakeDamage hit.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    [SerializeField] GameManager gm;
  

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Enemy"))
        {
            collision.collider.GetComponent<EnemyBehaviour>().onDead();
        }
        if(collision.collider.CompareTag("Boss"))
        {
            collision.collider.GetComponent<BossBehaviour>().TakeDamage();
        }
    }
}
