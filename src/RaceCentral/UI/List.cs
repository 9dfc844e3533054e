/*
 * Makes each row a child of this object and records it in Items, so ClearAndDestroyListItems can
 * destroy every row it was given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// Container of list rows; the rows become children of this object.
    /// </summary>
    public class List : MonoBehaviour
    {
        public List<ListItem> Items = new List<ListItem>();

        public void AddItem(ListItem item)
        {
            item.transform.SetParent(transform);
            item.transform.localScale = Vector3.one;
            Items.Add(item);
        }

        public void ClearAndDestroyListItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Rows destroyed elsewhere compare equal to null in Unity and are skipped.
                if (Items[i] != null)
                    Destroy(Items[i].gameObject);
            }
            Items.Clear();
        }
    }
}
