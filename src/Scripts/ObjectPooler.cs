using System.Collections.Generic;
using UnityEngine;

//classe per rendere qualsiasi oggetto di dimensione fissa un pooler disponibile 

public class ObjectPooler : MonoBehaviour
{
    public GameObject poolGameObject; //QUI DENTRO CI SARà IL TIPO DI OGETTO CHE VOGLIAMO CREARE (come strategy pattern)

    /// <summary>
    /// Initial size only. The pool grows past this when every item is in use.
    /// </summary>
    public int pooledAmmount; //quanti oggetti voglio nel pooler

    List<GameObject> pooledObjects; //creiamo la lista in questione

    // Start is called before the first frame update
    void Start()
    {
        // The list is created in Start, so GetPooledObject must not be called before this pooler
        // has started.
        pooledObjects = new List<GameObject>();

        for(int i=0; i<pooledAmmount; i++) //creiamo degli oggetti in quantita dichiarata
        {
            GameObject item = Instantiate(poolGameObject);

            item.SetActive(false); //disattiviamo il tutto in modo da verificare poi quali sono attivi e quali sono disattivi 
            pooledObjects.Add(item); //aggiungiamo il corpo dell'ogetto alla lista
        }
    }

    /// <summary>
    /// Returns the first inactive item still inactive. The caller must activate it, or the same
    /// item comes back on the next call.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for(int i=0; i<pooledObjects.Count; i++)  //scansioniamo la pooled list
        {
            if(pooledObjects[i].activeInHierarchy == false) //se crei un argomento che è disattivo allora aggiungilo a quello da ritornare
            {
                return pooledObjects[i];
            }
        }

        // All items are in use, so a new one is added. The pool never shrinks.
        GameObject item = Instantiate(poolGameObject);

        item.SetActive(false);

        pooledObjects.Add(item);

        return item; //ritorniamo oggetto
    }
}
