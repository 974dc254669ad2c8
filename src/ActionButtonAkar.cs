/*
 * Maps six keys to spike animations: pressing Q, W, E, A, S or D logs the key and fires a trigger
 * on the matching _anim entry, indices 0 to 5 in that order, so the array needs at least six
 * animators.
 */
using UnityEngine;

public class ActionButtonAkar : MonoBehaviour
{
    public Animator[] _anim;
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            print("Q");
            _anim[0].SetTrigger("SpikeQ");
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            print("W");
            _anim[1].SetTrigger("Spike2");
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            print("E");
            _anim[2].SetTrigger("Spike3");
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            print("A");
            _anim[3].SetTrigger("Spike4");
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            print("S");
            _anim[4].SetTrigger("Spike5");
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            print("D");
            _anim[5].SetTrigger("Spike6");
        }
    }
}
