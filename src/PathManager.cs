using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathManager : MonoBehaviour
{

    List<Transform> characters;

    float process = 0f;

    Transform root;


    // Use this for initialization
    void Start()
    {
        characters = new List<Transform>();

        root = GameObject.Find("root").transform;

        StartCoroutine(Producer());
    }

    /// <summary>
    /// Spawns 500 units, one per frame, cycling the prefabs zombie1, zombie2 and zombie3 by i % 3.
    /// </summary>
    IEnumerator Producer()
    {
        for (int i = 0; i < 500; ++i)
        {
            string resName = "zombie1";
            if (i % 3 == 1)
            {
                resName = "zombie2";
            }
            else if (i % 3 == 2)
            {
                resName = "zombie3";
            }
            GameObject loadObj = Instantiate(Resources.Load(resName, typeof(GameObject))) as GameObject;


            loadObj.transform.parent = root;

            //修改位置
            long tick1 = System.DateTime.Now.Ticks;
            System.Random ran1 = new System.Random((int)(tick1 & 0xffffffffL) | (int)(tick1 >> 32));
            int xOffset = ran1.Next() % 100;
            long tick2 = System.DateTime.Now.Ticks;
            // A second generator seeded from ticks read just after the first one often gets the same seed, so z
            // is drawn from the first.
            System.Random ran2 = new System.Random((int)(tick2 & 0xffffffffL) | (int)(tick2 >> 32));
            int zOffset = ran1.Next() % 300;

            // x lands in 100..199 and z in -150..149, at ground height.
            Vector3 initPos = new Vector3(xOffset + 100, 0, zOffset - 150);
            loadObj.transform.position = initPos;
            yield return 0;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }


}
