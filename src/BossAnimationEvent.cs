/*
 * Relays animation events from the boss's Animator to the BossBehaviour that handles attacks and
 * hit recovery.
 */
using UnityEngine;

public class BossAnimationEvent : MonoBehaviour
{
    public BossBehaviour bossBehaviour;
    public void Attack()
    {
        bossBehaviour.Attack();
    }
    public void ResetJustGotAttacked()
    {
        bossBehaviour.ResetJustGotAttacked();
    }
    
}
