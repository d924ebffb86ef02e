/*
 * Moves its object vertically by velocity units per second, independent of frame rate.
 */
using UnityEngine;

public class BlockScript : MonoBehaviour
{
    public float velocity;

    
    void Update()
    {
        transform.Translate(0, velocity * Time.deltaTime, 0);
    }
}
