/*
 * Moves an enemy straight toward player while turning it on the horizontal plane to face it.
 * onDead, reached from a spike hit or from the GameManager's UltimateSkill event, spawns a
 * short-lived dead body and blood, removes the enemy and scores the kill.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    [SerializeField] float rotationSpeed;
    [SerializeField] float speed;
    [SerializeField] Transform player;
    [SerializeField] GameObject ragdoll;



    GameManager gm;
    [SerializeField] GameObject deadBody;
    [SerializeField] GameObject bloodParticle;

    void Awake()
    {
        gm = GameManager.singleton;

    }
    /// <summary>
    /// Subscribed only while enabled, so a destroyed enemy leaves the ultimate event through
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        gm.UltimateSkill.AddListener(onDead);
    }
    void OnDisable()
    {
        gm.UltimateSkill.RemoveListener(onDead);
    }
    void FixedUpdate()
    {
        var dir = player.position - transform.position;
        var dirNormalized = dir.normalized;
        var vel = dirNormalized * speed * Time.deltaTime;
        transform.position += vel;

        var direction = (player.transform.position - transform.position).normalized;
        Quaternion _lookrotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, _lookrotation, rotationSpeed * Time.deltaTime);


    }
    public void onDead()
    {
        Destroy(Instantiate(deadBody, transform.position, Quaternion.identity), 1.5f);
        Destroy(gameObject);

        // The multiplier rises before scoring: at 2x, the kill makes it 3x and adds 3 points.
        gm.multiplier += 1;
        gm.score += gm.multiplier;
        gm.mp += Random.Range(0.3f, 1f);
        gm.GainMP();
        gm.PopComboAnim();

        Instantiate(bloodParticle, transform.position, Quaternion.identity);

    }
}
