/*
 * On Awake, each listed rigidbody gets one upward impulse of upSpeed, throwing the body parts up.
 */
using UnityEngine;

public class BodyDead : MonoBehaviour
{
    [SerializeField] private Rigidbody[] _rigidbodies;
    [SerializeField] private float upSpeed;
    void Awake()
    {
        foreach (Rigidbody rb in _rigidbodies)
        {
            rb.AddForce(Vector3.up * upSpeed, ForceMode.Impulse);
        }
    }
}
