/*
 * Runs a shrinking safe zone on a 200-by-200-unit minimap and applies it to battle units. Start
 * sets up six stages of wait and shrink times and places the target ring ("circle") on stage 0,
 * using lazily built static tables of centres and radii. Each Update first counts down the wait
 * using Unix-second timestamps, then moves and scales the zone ring ("deadCircle") toward the
 * target at fixed rates, and advances the stage when it arrives. It then hurts units outside
 * deadCircle and places the player and enemy icons. The static stage index and tables are shared
 * with static queries that convert map units to world units, where map x = world x / 1000 * 200 -
 * 100.
 */
using System;
using System.Collections.Generic;
using Zalvevex.RPG.GameClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MiniMapManager : MonoBehaviour {
    private GameObject UIplayer;
    private GameObject UIenemy;
    private Dictionary<int, GameObject> UIenemies;

    private bool isopen;
    private float currentW;
    private float currentH;

    /// <summary>
    /// Per-second rates for MoveTowards: speed drives deadCircle's scale and speed2 its position,
    /// each set so the move takes processTimes[process] seconds.
    /// </summary>
    private float speed = 0.03f;
    private float speed2 = 0.03f;

    private GameObject deadCircle;
    private RectTransform deadCircletr;

    public static float deadCircleR;
    private Vector2 deadCircleCenter;

    private float circleTime;
    /// <summary>
    /// True only while deadCircle is moving toward the target; it is static so GetBRstate can
    /// report it without an instance.
    /// </summary>
    private static bool isStartCircle;
    private GameObject Circle;
    private RectTransform Circletr;

    private float CircleR;
    private Vector2 CircleCenter;

    private float[] waitTimes;
    private float[] processTimes;

    /// <summary>
    /// Current stage index, from 0 to lens - 1; it is static so the static safe-circle queries read
    /// the same stage that Update advances.
    /// </summary>
    private static int process;
    private static Vector3[] circleCenters;
    private static float[] circleRs;

    private bool isStartCircleWait;
    /// <summary>
    /// Unix-second timestamp at which the current wait or shrink phase began.
    /// </summary>
    private int currentTime;
    public Slider timeprocessbar;
    public Text leftTime;
    public bool showEnemy;

    private List<GameObject> enemyObjs = new List<GameObject>();
    private TimeSpan passtime;
    public Projector globalProjector;
    public Material globalProjectorMat;
    private int counttest;

    private const float MaxW = 200f;
    private const float MaxH = 200f;
    /// <summary>
    /// Damage rate per second for each stage, multiplied by Time.deltaTime; process never exceeds
    /// lens - 1, so only the first six entries are read.
    /// </summary>
    private float[] circleDamf;

    // Use this for initialization
    void Start()
    {
        circleDamf = new float[] { 0, -2, -4, -6, -8, -10, -12 };

        isopen = false;
        isStartCircle = false;
        isStartCircleWait = true;

        currentW = 100f;
        currentH = 100f;
        counttest = 0;

        deadCircleR = currentH;
        deadCircleCenter = Vector2.zero;

        // Child 0 is the player icon and child 1 is the enemy template, which stays hidden and is
        // only used as a source for clones.
        UIplayer = transform.GetChild(0).gameObject;
        UIenemy = transform.GetChild(1).gameObject;
        UIenemy.SetActive(false);
        deadCircle = transform.Find("deadCircle").gameObject;
        deadCircletr = deadCircle.GetComponent<RectTransform>();

        // lens is a static field set to 6 before any instance runs, so both tables hold six
        // stages.
        waitTimes = new float[lens];
        processTimes = new float[lens];
        process = 0;
        globalProjector = GameObject.Find("globalprojector").GetComponent<Projector>();
        globalProjectorMat = globalProjector.material;
        waitTimes[0] = 120;
        waitTimes[1] = 90;
        waitTimes[2] = 60;
        waitTimes[3] = 45;
        waitTimes[4] = 30;
        waitTimes[5] = 20;

        processTimes[0] = 90;
        processTimes[1] = 45;
        processTimes[2] = 30;
        processTimes[3] = 15;
        processTimes[4] = 10;
        processTimes[5] = 5;

        // isStartCircleWait was set above, so the first wait counts from this timestamp.
        currentTime = GetTimeStamp();
        passtime = GetTimeStampFormat();
        timeprocessbar.value = 0;

        Circle = transform.Find("circle").gameObject;
        Circletr = Circle.GetComponent<RectTransform>();
        // process is 0 here, so the target sits on stage 0's centre. A radius of 64 map units
        // becomes scale 0.64 because the ring image spans 100 units at scale 1, which matches the
        // 100 * scale test in Update.
        Circletr.localPosition = CircleCenters[process];
        Circletr.localScale = new Vector3(CircleRs[0] / 100f, CircleRs[0] / 100f, 1);

        // MoveTowards moves along a straight line, so x and y shrink evenly. For example, from
        // scale (1,1,1) to (0.64,0.64,1) the distance is about 0.509, and over 90 seconds that
        // gives about 0.00566 per second.
        speed = Vector3.Distance(deadCircletr.localScale, Circletr.localScale) / processTimes[process];
        speed2 = Vector3.Distance(deadCircletr.localPosition, Circletr.localPosition) / processTimes[process];

        UIenemies = new Dictionary<int, GameObject>();

        // The projector gets 1 / deadCircle scale and the offset as a fraction of the 200-unit
        // map; at scale 0.5 and position (20, -10) that gives 2, 0.1 and -0.05.
        globalProjectorMat.SetFloat("_Scale", (1f / deadCircletr.localScale.x));

        globalProjectorMat.SetFloat("_offsetx", (deadCircletr.localPosition.x / MaxW));
        globalProjectorMat.SetFloat("_offsety", (deadCircletr.localPosition.y / MaxH));

        Material mat = Resources.Load("drawcircle", typeof(Material)) as Material;
        Circletr.GetComponent<Image>().material.SetFloat("_BoundWidth", (process + 1) * 1f);
    }

  
    /// <summary>
    /// Target radius per stage in map units, halving at each stage; the table is built on first
    /// access and kept in a static field.
    /// </summary>
    private static float[] CircleRs
    {
        get
        {
            if (null == circleRs)
            {
                circleRs =new float[lens];
                circleRs[0] = 64f;
                circleRs[1] = 32f;
                circleRs[2] = 16f;
                circleRs[3] = 8f;
                circleRs[4] = 4f;
                circleRs[5] = 2f;
            }

            return circleRs;
        }
    }

    /// <summary>
    /// Stage centres in map units, built once on first access with a time-seeded System.Random and
    /// reused by later Start calls. Each centre is the previous one plus an offset inside a disc of
    /// radius r. r never exceeds the previous radius minus the new one (100 - 64 = 36, 64 - 32 ≥
    /// 16, 32 - 16 ≥ 8, and so on), so each safe circle lies inside the one before it.
    /// </summary>
    private static Vector3[] CircleCenters
    {
        get
        {
            if (null == circleCenters)
            {
                circleCenters = new Vector3[lens];
            
                int r = 36;
                System.Random rnd = new System.Random(DateTime.Now.Millisecond);
                // The upper bound of Next is exclusive, so ranx falls in [-r, r - 1]. yRange keeps
                // the offset inside the disc: r = 36 and ranx = 20 give floor(sqrt(896)) = 29, and
                // at ranx = -r the range is empty and Next returns 0.
                int ranx = rnd.Next(-r, r);
                int yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                int randy = rnd.Next(-yRange, yRange);
                circleCenters[0] = new Vector3(ranx, randy, 0);

                r = 16;
                ranx = rnd.Next(-r, r);
                yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                randy = rnd.Next(-yRange, yRange);
                circleCenters[1] = new Vector3(ranx, randy, 0);
                circleCenters[1] += circleCenters[0];

                r = 8;
                ranx = rnd.Next(-r, r);
                yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                randy = rnd.Next(-yRange, yRange);
                circleCenters[2] = new Vector3(ranx, randy, 0);
                circleCenters[2] += circleCenters[1];

                r = 4;
                ranx = rnd.Next(-r, r);
                yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                randy = rnd.Next(-yRange, yRange);
                circleCenters[3] = new Vector3(ranx, randy, 0);
                circleCenters[3] += circleCenters[2];

                r = 2;
                ranx = rnd.Next(-r, r);
                yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                randy = rnd.Next(-yRange, yRange);
                circleCenters[4] = new Vector3(ranx, randy, 0);
                circleCenters[4] += circleCenters[3];

                r = 1;
                ranx = rnd.Next(-r, r);
                yRange = (int)Mathf.Sqrt(r * r - ranx * ranx);
                randy = rnd.Next(-yRange, yRange);
                circleCenters[5] = new Vector3(ranx, randy, 0);
                circleCenters[5] += circleCenters[4];
            }

            return circleCenters;
        }
    }

    /// <summary>
    /// True only while the zone is shrinking; false during waits and after a shrink ends.
    /// </summary>
    public static bool GetBRstate()
    {
        if (isStartCircle)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns how far a world (x, z) position lies outside the current target circle, negative
    /// when inside. A map centre (cx, cy) becomes world ((cx + 100) / 200 * 1000, ...) and a radius
    /// r becomes r * 5. For example, stage 0 with centre (10, -20) gives (550, 400) and a radius of
    /// 320.
    /// </summary>
    public static float GetBRdistanceToSafeCircle(Vector3 pos)
    {
        float distance;
        Vector2 curpos = new Vector2(pos.x, pos.z);
        Vector2 saferpos = new Vector2((CircleCenters[process].x + 100f) / MaxW * 1000f, (CircleCenters[process].y + 100f) / MaxH * 1000f);
        distance = (saferpos - curpos).magnitude - CircleRs[process] / 100f * 500f;
        return distance;
    }

    /// <summary>
    /// 获取一个随机的 免费区 的坐标
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetRandomPointInSafeCircle()
    {
        // Uses the same map-to-world conversion as GetBRdistanceToSafeCircle; insideUnitCircle
        // scaled by the radius gives a point within the disc, placed at height 0.
        Vector2 saferpos = new Vector2((CircleCenters[process].x + 100f) / MaxW * 1000f, (CircleCenters[process].y + 100f) / MaxH * 1000f);
        float radius = CircleRs[process] / 100f * 500f;
        Vector2 guardPos = saferpos + (UnityEngine.Random.insideUnitCircle * radius);
        return new Vector3(guardPos.x, 0f, guardPos.y);
    }

    public int GetTimeStamp()
    {
        // Whole seconds since the Unix epoch in UTC; Convert.ToInt32 rounds the fraction, so every
        // phase timing here has one-second resolution.
        return Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public TimeSpan GetTimeStampFormat()
    {
        return DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
    }

    /// <summary>
    /// Toggles between a full-height map and the 200-unit corner map. The map itself is scaled, so
    /// deadCircle and circle keep the zone state in map units.
    /// </summary>
    public void OpenMap()
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        if (!isopen)
        {
            isopen = true;
            currentW = Screen.height;
            currentH = Screen.height;

            // For example, a screen height of 1080 gives scale 5.4, so the 200-unit rect is drawn
            // 1080 pixels high.
            float scale = currentH / MaxH;
            rt.localScale = new Vector3(scale, scale, 1);
        }
        else
        {
            isopen = false;
            currentW = MaxW;
            currentH = MaxH;

            rt.localScale = Vector3.one;
        }
        // The rect keeps its 200 map units; the scale above makes it currentW by currentH.
        rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, MaxW);
        rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, MaxH);
    }

    public void WaitTime()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isStartCircle)
        {
            // The shrink ends only when both position and scale are within 0.001 of the target.
            if (Vector3.Distance(deadCircletr.localPosition, Circletr.transform.localPosition) > 0.001f || Vector3.Distance(deadCircletr.localScale, Circletr.localScale) > 0.001f)
            {
                //scale, move
                float d = speed * Time.deltaTime;
                float d2 = speed2 * Time.deltaTime;
                // MoveTowards never overshoots, so deadCircle lands on the target after about
                // processTimes[process] seconds; the projector values follow it every frame.
                deadCircletr.localScale = Vector3.MoveTowards(deadCircletr.localScale, Circletr.localScale, d);
                deadCircletr.localPosition = Vector3.MoveTowards(deadCircletr.localPosition, Circletr.localPosition, d2);
                globalProjectorMat.SetFloat("_Scale", (1f / deadCircletr.localScale.x));

                globalProjectorMat.SetFloat("_offsetx", (deadCircletr.localPosition.x / MaxW));
                globalProjectorMat.SetFloat("_offsety", (deadCircletr.localPosition.y / MaxH));

                deadCircletr.Rotate(0, 0, 1f);
                Circletr.Rotate(0, 0, -2f);
                //time
                int processtime = GetTimeStamp() - currentTime;
                float st = processTimes[process];
                float t = processtime / processTimes[process];
                if (t > 1f)
                {
                    t = 1f;
                }
                timeprocessbar.value = t;
            }
            else
            {
                //end
                isStartCircle = false;
                isStartCircleWait = true;
                // At the last stage the index stays at lens - 1 and no new target is set.
                // Otherwise the next stage's wait starts now, the target jumps to the new centre
                // and radius, and both rates are recomputed from deadCircle's current state.
                if (process < lens - 1)
                {
                    timeprocessbar.value = 0;
                    currentTime = GetTimeStamp();
                    passtime = GetTimeStampFormat();

                    process = process + 1;
                    Circletr.transform.localPosition = CircleCenters[process];
                    Circletr.localScale = new Vector3(CircleRs[process] / 100f, CircleRs[process] / 100f, 1);

                    speed = Vector3.Distance(deadCircletr.localScale, Circletr.localScale) / processTimes[process];
                    speed2 = Vector3.Distance(deadCircletr.localPosition, Circletr.localPosition) / processTimes[process];

                    leftTime.gameObject.SetActive(true);
                    leftTime.transform.parent.Find("item").gameObject.SetActive(true);

                    // From the first stage change onward, deadCircle uses the drawcircle material
                    // with no sprite. Bound width grows with the stage: at process 2 the target
                    // gets 4.5 and deadCircle 3.
                    Material mat = Resources.Load("drawcircle", typeof(Material)) as Material;
                    deadCircle.GetComponent<Image>().material = mat;
                    deadCircle.GetComponent<Image>().sprite = null;
                    Circletr.GetComponent<Image>().material.SetFloat("_BoundWidth", (process + 1) * 1.5f);
                    deadCircle.GetComponent<Image>().material.SetFloat("_BoundWidth", (process + 1) * 1f);
                }
            }
        }

        if (!isStartCircle && isStartCircleWait)
        {
            //wait
            int extraprocesstime = GetTimeStamp() - currentTime;
            int subhours = GetTimeStampFormat().Hours - passtime.Hours;
            int submin = GetTimeStampFormat().Minutes - passtime.Minutes;
            int subsecond = GetTimeStampFormat().Seconds - passtime.Seconds;

            // Once waitTimes[process] seconds have passed, the shrink begins and currentTime
            // restarts so the progress bar measures the shrink.
            if (extraprocesstime >= waitTimes[process])
            {
                isStartCircleWait = false;
                isStartCircle = true;
                currentTime = GetTimeStamp();
                leftTime.gameObject.SetActive(false);
                leftTime.transform.parent.Find("item").gameObject.SetActive(false);
            }
            else
            {
                // Remaining seconds are shown as mm:ss with zero padding; for example, 125 becomes
                // 02:05.
                float temp = waitTimes[process] - extraprocesstime;
                int m = (int)temp / 60;
                int s = (int)temp % 60;
                string sm = m.ToString();
                string gs = s.ToString();

                if (m < 10)
                {
                    sm = "0" + sm;
                }

                if (s < 10)
                {
                    gs = "0" + gs;
                }

                leftTime.text = sm + ":" + gs;

            }
        }

        //变化伤害
        foreach (BattleUnit targetUnit in GameMaster.Master.Battle.Units)
        {
            // A unit counts as outside when its map distance from deadCircle's centre exceeds 100
            // * scale. For example, world (900, 500) maps to (80, 0); with deadCircle at the
            // origin and scale 0.64 the limit is 64, so the unit is hurt. This check runs every
            // frame, including during waits, and skips units that are already dead.
            float x = (targetUnit.Position.x / 1000);
            float z = (targetUnit.Position.z / 1000);
            float mdistance = (new Vector2(x * MaxW - 100, z * MaxH - 100) - new Vector2(deadCircletr.localPosition.x, deadCircletr.localPosition.y)).magnitude;
            if (mdistance > 100 * deadCircletr.localScale.x && !targetUnit.AttrCmp.IsDie())
            {
                targetUnit.AttrCmp.DoHurt(circleDamf[process] * Time.deltaTime);
                if (targetUnit.AttrCmp.IsDie())
                {
                    Debug.Log(targetUnit.Id + " die");
                }
            }
        }

        BattleUnit me = GameMaster.Master.Battle.Me;
        if (me != null)
        {
            float x = (me.Position.x / 1000);
            float z = (me.Position.z / 1000);
            UnityExtension.SetLocalPositionX(UIplayer.GetComponent<RectTransform>(), x * MaxW - 100);
            UnityExtension.SetLocalPositionY(UIplayer.GetComponent<RectTransform>(), z * MaxH - 100);
            Vector3 temp = UIplayer.GetComponent<RectTransform>().localEulerAngles;
            // The icon's rotation is the negated world yaw, because positive UI z rotation turns
            // counterclockwise while positive yaw turns clockwise as seen from above.
            temp.z = -me.Trans.localEulerAngles.y;
            UIplayer.GetComponent<RectTransform>().localEulerAngles = temp;

            if (showEnemy)
            {
                List<BattleUnit> enemys = me.FindCmp.GetOppoUnits();
                // Icons are only ever added, never removed; extra ones are hidden below and shown again when needed.
                while (enemyObjs.Count < enemys.Count)
                {
                    GameObject cloneItemObj = GameObject.Instantiate(UIenemy);
                    cloneItemObj.SetActive(true);
                    cloneItemObj.transform.SetParent(UIenemy.transform.parent);
                    cloneItemObj.transform.localScale = Vector3.one;
                    cloneItemObj.transform.localRotation = Quaternion.identity;
                    enemyObjs.Add(cloneItemObj);
                }
                // Icons are matched to enemies by list index, so icon i follows whichever unit is
                // at index i in this frame.
                for (int i = 0; i < enemyObjs.Count; i++)
                {
                    if (i < enemys.Count) {
                        x = (enemys[i].Position.x / 1000);
                        z = (enemys[i].Position.z / 1000);
                        enemyObjs[i].SetActive(true);
                        UnityExtension.SetLocalPositionX(enemyObjs[i].GetComponent<RectTransform>(), x * MaxW - 100);
                        UnityExtension.SetLocalPositionY(enemyObjs[i].GetComponent<RectTransform>(), z * MaxH - 100);
                    }
                    else
                    {
                        enemyObjs[i].SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Number of stages; every per-stage table is sized from it.
    /// </summary>
    private static int lens = 6; 
}
