using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

public class LostProperty : MonoBehaviour
{
    //List of items currently present
    ItemScript[] items;

    void Start()
    {
        //Find the items
        items = FindObjectsOfType<ItemScript>();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Command to shrink all of the items when the camera changes views
    [YarnCommand("ShrinkItems")]
    public void ShrinkItems()
    {
        Debug.Log("Shrinking items");
        // The list is fixed at Start, so items destroyed later stay listed as destroyed objects.
        foreach (ItemScript i in items)
        {
            i.ChangeToNormalView();
        }

    }

    //Destroy an item (when it is used)
    [YarnCommand("RemoveItem")]
    public void Remove(string item)
    {
        // The big version must be named as the item's object name plus "Big".
        Destroy(GameObject.Find(item));
        Destroy(GameObject.Find(item+"Big"));
    }
}
