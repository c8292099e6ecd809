/*
 * An object pool keyed by the name of each direct child. Inside each child, the first grandchild
 * is the template and the rest are pooled instances. Pop reuses an inactive node or clones the
 * template, and Return deactivates the object again. Init must run before Pop or Return, and it
 * also sets the static Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonoPull : MonoBehaviour {
    public static MonoPull Instance;

    private Dictionary<string, List<PullNode>> hash;
    private Dictionary<string, GameObject> templates;

    /// <summary>
    /// active marks an object that Pop has handed out and Return has not yet taken back.
    /// </summary>
    private class PullNode {
        public GameObject obj;
        public bool active;
    }
        
    public void Init() {
        Instance = this;
        
        hash = new Dictionary<string, List<PullNode>>();
        templates = new Dictionary<string, GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
                
            // Two children with the same name make Add throw.
            hash.Add(child.name, new List<PullNode>());
            // Each pool child needs at least one child of its own, or GetChild(0) throws.
            templates.Add(child.name, child.GetChild(0).gameObject);
            // Starts at 1 so the template never enters the pool.
            for (int j = 1; j < child.childCount; j++) {
                hash[child.name].Add(new PullNode() { obj = child.GetChild(j).gameObject });
            }

        }
    }

    public GameObject Pop(string key) {
        // An unknown key throws KeyNotFoundException. If every node is active, the pool grows by
        // one clone.
        PullNode node = hash[key].Find(x => !x.active);
        if (node == null) {                
            node = Extend(key);
        }
        node.active = true;
        node.obj.SetActive(true);
        return node.obj;
    }

    public void Return(GameObject obj, string key) {
        // An object that is not in this key's pool leaves node null, so the next line throws.
        PullNode node = hash[key].Find(x => x.obj == obj);
        node.active = false;
        node.obj.SetActive(false);
    }
        
    public void Return(GameObject obj) {
        // Searches every pool in turn. First throws InvalidOperationException if the object is in
        // none of them.
        string key = hash.First(x => x.Value.Find(y => y.obj == obj) != null).Key;
        Return(obj, key);
    }

    private PullNode Extend(string key) {
        GameObject obj = Instantiate(templates[key]);
        // Parents the clone beside the template, so it sits with the other pooled objects.
        obj.transform.SetParent(templates[key].transform.parent);

        PullNode newNode = new PullNode() {obj = obj};
        hash[key].Add(newNode);
        return newNode;
    }
}
