/*
 * Each frame, also in edit mode, draws a straight line from start to End through a LineRenderer on
 * start, and cycles the material's texture. The line is split into evenly spaced vertices, roughly
 * one narrower width apart. Start adds the LineRenderer if it is missing. Update stores the axis
 * offsets in fields that CreateLight reads afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

//生成闪电
[ExecuteInEditMode]
public class CreateLightning: MonoBehaviour
{
    public GameObject start;
    public GameObject End;
    private float distance ;
    private float xDistance;
    private float yDistance;
    private float zDistance;
    public Material mLight;
    public float StartWidth = 2;
    public float EndWidth = 2;

    private List<Vector3> positions = new List<Vector3>();
    public Texture[] textures;
    private List<float> positionX = new List<float>();
    private List<float> positionY = new List<float>();
    private List<float> positionZ = new List<float>();

    //闪电2D流动速度
    float scrollSpeed = 1.5f;
    //闪电的切换时间
    float changeInterval = 0.06f;
    // Use this for initialization

    void Start()
    {
        if (start.transform.GetComponent<LineRenderer>() == null)
        {
            start.transform.gameObject.AddComponent<LineRenderer>();
        }

       
    }

    // Update is called once per frame
    void Update()
    {


        distance = Vector3.Distance(start.transform.position, End.transform.position);
        xDistance = End.transform.position.x - start.transform.position.x;
        yDistance = End.transform.position.y - start.transform.position.y;
        zDistance = End.transform.position.z - start.transform.position.z;

     
        CreateLight();
    }
    //生成闪电
    void CreateLight()
    {
        positions.Clear();
        float minWidth;
        if (this.StartWidth > this.EndWidth)
        {
            minWidth = this.EndWidth;
        }
        else {
            minWidth = this.StartWidth;
        }
        // The segment count is the distance divided by the smaller width, floored; e.g. distance
        // 10 with widths 2 and 3 gives 5.
        int LimitDistance = Mathf.FloorToInt(distance / minWidth);

        // Clamping to 1 keeps at least the start point and stops the divisions below from dividing
        // by zero.
        if (LimitDistance < 1)
        {          
            LimitDistance = 1;
        }
        float startx = start.transform.position.x;
        float starty = start.transform.position.y;
        float startz = start.transform.position.z;
        // Adds points at fractions i/LimitDistance for i from 0 up to LimitDistance-1; e.g. 5
        // segments over an x offset of 10 give x at 0, 2, 4, 6 and 8 from start.
        for (int i = 0; i < LimitDistance; i++)
        {
            positions.Add(new Vector3(startx + xDistance / LimitDistance * i, starty + yDistance / LimitDistance * i, startz + zDistance / LimitDistance * i));//结果是开始点加上（x,y,z的偏差值/1个单位的距离得到每个moveTowards可以平均变化的距离数量）*每个单位的距离    
        }
        // End closes the line, so the vertex count is LimitDistance+1.
        positions.Add(End.transform.position);
        start.transform.GetComponent<LineRenderer>().SetVertexCount(positions.Count);
        start.transform.GetComponent<LineRenderer>().SetWidth(StartWidth, EndWidth);
        for (int i = 0; i < positions.Count; i++)
        {
            start.transform.GetComponent<LineRenderer>().SetPosition(i, positions[i]);
        }
        // An empty array skips the swap, which also keeps the modulo below from dividing by zero.
        if (textures.Length == 0)
            return;

        //计算当前贴图的编号
        int n = (int)(Time.time / changeInterval);
        // E.g. Time.time 0.2 at a 0.06 interval gives 3; with 2 textures, 3 % 2 selects index 1.
        n = n % textures.Length;
        //切换贴图，不设置为空，因为编辑时会自动运行，要求贴图实时变化
        mLight.mainTexture = textures[n];
    }
}
