/*
 * Draws a debug line to the player each frame, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debugging : MonoBehaviour
{
    [SerializeField] GameObject player;
    private void Update()
    {
        Debug.DrawLine(transform.position, player.transform.position);
    }
}
