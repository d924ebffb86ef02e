using UnityEngine;

public class DestroyBlock : MonoBehaviour
{
    //serve a distruggere per metterli nel pooler gli tutti gli oggetti 
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Deactivating instead of destroying lets the object's ObjectPooler hand it out again.
        collider.gameObject.SetActive(false);
    }
}
