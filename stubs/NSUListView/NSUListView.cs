// Replacement for the NSUListView list: SetData makes one item view per datum from the item prefab, under the content.
using System.Collections.Generic;
using UnityEngine;

namespace NSUListView
{
    public abstract class IUListItemView : MonoBehaviour
    {
        public abstract void SetData(object data);
    }

    public class IUListView : MonoBehaviour
    {
        public GameObject itemPrefab;
        public Transform content;
        readonly List<GameObject> items = new List<GameObject>();

        public void SetData(List<object> data)
        {
            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();
            foreach (object datum in data)
            {
                GameObject item = Instantiate(itemPrefab);
                item.transform.SetParent(content != null ? content : transform, false);
                item.SetActive(true);
                item.GetComponent<IUListItemView>().SetData(datum);
                items.Add(item);
            }
        }
    }
}
