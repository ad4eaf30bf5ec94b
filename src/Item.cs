using UnityEngine;

/// <summary>
/// A plain data holder for a ground or equipped item. DropGood copies it field by field onto newly
/// spawned objects.
/// </summary>
public class Item : MonoBehaviour
{
    public string id;
    public string name;
    public int count;
    public int type;
    public int heapid;
    public int part;
    public string modelname;
    public Transform parent;
    public int posindex;
    public int quality;
    public string qualityImg;
    public string iconImg;
    public string desc;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
