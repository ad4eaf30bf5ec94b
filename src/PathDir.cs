/*
 * Moves one unit along a three-leg route of straight lines: a run from its spawn point to a random
 * point between marker "0_1" or "0_2" and marker "0_3", a climb to a random "4_n" marker, and a
 * climb to "0_5" or "0_6", after which Reset sends it back to run again. Start picks the route and
 * jitters the speeds. Update moves the unit and switches legs once it is within 3 units of the
 * target, with step recording the leg. On the last leg Update files the unit's id into one of the
 * static PathStart height dictionaries, which Reset and testDie also use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

class PathDir : MonoBehaviour
{
    /// <summary>
    /// Point the current leg heads for; the arrival check in Update measures against it.
    /// </summary>
    public Vector3 target;
    /// <summary>
    /// Spawn position, recorded in Start's first-run branch; Reset moves the unit back here.
    /// </summary>
    public Vector3 orig;
    /// <summary>
    /// Fixed when a leg begins, so the unit travels in a straight line and is not re-aimed each
    /// frame.
    /// </summary>
    Vector3 dirNormalized;
    float speed = 5f;

    /// <summary>
    /// Run-leg target chosen in Start, kept so Reset can restore it after target has moved on to
    /// the climb markers.
    /// </summary>
    public Vector3 origtarget;
    //终点
    [SerializeField]
    public Transform finalTarget;
    //中间点
    [SerializeField]
    public Transform middleTarget;

    Animator ani;
    /// <summary>
    /// Base speeds for the two climb legs and the run; Start shifts each by the same amount,
    /// between -0.5 and 0.49.
    /// </summary>
    float speedClimb1 = 3f;
    float speedClimb2 = 2f;
    float speedRun = 5f;
    // One generator for every unit, so units that start in the same frame still roll apart.
    static System.Random ran = new System.Random();

    public int currentGroup = 0;

    int startIndex = 1;

    /// <summary>
    /// Parsed from the object's name in Start, so the name must be integer text or int.Parse
    /// throws; it keys the unit in the PathStart dictionaries.
    /// </summary>
    public int id;

    [SerializeField]
    public int step = 0;
    //中间点
    [SerializeField]
    public int middleIndex;
    //终点
    [SerializeField]
    public int finalIndex;
    //起始点
    [SerializeField]
    public int firstIndex;

    // Use this for initialization
    void Start()
    {
        id = int.Parse(gameObject.name);
        ani = this.GetComponent<Animator>();
        if (step == 0)
        {
            ani.Play("run");

            //在随机出发点和终点
            int randomNumber = ran.Next() % 100;

            int middleRandom = randomNumber % 4 + 1;



            speedRun = speedRun + (randomNumber / 100f - 0.5f);
            speedClimb1 = speedClimb1 + (randomNumber / 100f - 0.5f);
            speedClimb2 = speedClimb2 + (randomNumber / 100f - 0.5f);
            speed = speedRun;

            int calcZ = 1;
            // Units spawned with z above 0 start from "0_2", the rest from "0_1".
            if (transform.position.z > 0)
            {
                calcZ = 2;
            }

            firstIndex = calcZ;
            Vector3 startPos = GameObject.Find("0_" + calcZ).transform.position;
            Vector3 endPos = GameObject.Find("0_" + 3).transform.position;

            middleIndex = middleRandom;
            middleTarget = GameObject.Find("4_" + middleRandom).transform;
            // Markers 4_1 and 4_3 lead to 0_5, and 4_2 and 4_4 to 0_6; middleRandom is 1 to 4, so
            // one branch always matches here.
            if (middleTarget.gameObject.name.Equals("4_1") || middleTarget.gameObject.name.Equals("4_3"))
            {
                finalTarget = GameObject.Find("0_5").transform;
            }
            else if (middleTarget.gameObject.name.Equals("4_2") || middleTarget.gameObject.name.Equals("4_4"))
            {
                finalTarget = GameObject.Find("0_6").transform;
            }

            float t = randomNumber / 100f;
            // Run target lies t of the way from the start marker to "0_3", e.g. 73% of the way for
            // a roll of 73.
            Vector3 newPos = Vector3.Lerp(startPos, endPos, t);

            this.target = newPos;
            this.origtarget = newPos;
            dirNormalized = (this.target - transform.position).normalized;
            this.transform.LookAt(target);




            orig = transform.position;
        }
        else
        {
            // Resuming: step is lowered by one so the branch below raises it again and begins that
            // leg; step 1 restarts the climb to the middle marker, step 2 the climb to the final
            // marker.
            step--;

            //在随机出发点和终点
            int randomNumber = ran.Next() % 100;

            speedRun = speedRun + (randomNumber / 100f - 0.5f);
            speedClimb1 = speedClimb1 + (randomNumber / 100f - 0.5f);
            speedClimb2 = speedClimb2 + (randomNumber / 100f - 0.5f);

            // Blends into the climb animation over 0 to 0.99 seconds, taken from the same roll.
            ani.CrossFadeInFixedTime("climb", randomNumber / 100f);

            Vector3 startPos = GameObject.Find("0_" + firstIndex).transform.position;
            Vector3 endPos = GameObject.Find("0_" + 3).transform.position;

            // Markers come from the stored middleIndex and firstIndex, not from new rolls.
            middleTarget = GameObject.Find("4_" + middleIndex).transform;
            if (middleTarget.gameObject.name.Equals("4_1") || middleTarget.gameObject.name.Equals("4_3"))
            {
                finalTarget = GameObject.Find("0_5").transform;
            }
            else if (middleTarget.gameObject.name.Equals("4_2") || middleTarget.gameObject.name.Equals("4_4"))
            {
                finalTarget = GameObject.Find("0_6").transform;
            }


            if (step == 0)
            {
                step = 1;
                speed = speedClimb1;
                this.target = middleTarget.position;
                transform.LookAt(middleTarget);
                // After LookAt the pitch is forced to 50 degrees, keeping yaw and roll;
                // dirNormalized comes from positions, so this only changes how the model faces.
                transform.rotation = Quaternion.Euler(50, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                dirNormalized = (target - transform.position).normalized;
            }
            else if (step == 1)
            {
                step = 2;
                speed = speedClimb2;
                this.target = finalTarget.position;
                transform.LookAt(finalTarget);
                // Same as the first climb, with the pitch set to 30 degrees.
                transform.rotation = Quaternion.Euler(30, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                dirNormalized = (target - transform.position).normalized;
            }
        }
    }

    public void testDie()
    {
        // Keys are copied first because Reset removes entries from group5, and changing a
        // Dictionary while enumerating it throws InvalidOperationException.
        List<int> keys = new List<int>(PathStart.group5.Keys);
        for (int i = 0; i < keys.Count; ++i)
        {
            // Resets every unit currently in group5, not only this one.
            PathStart.group5[keys[i]].GetComponent<PathDir>().Reset();
        }
    }

    /// <summary>
    /// Puts the unit back at orig on the run leg and drops its id from the first of group1 to
    /// group5 that holds it, checked in that order; only that one group is changed.
    /// </summary>
    public void Reset()
    {
        step = 0;

        speed = speedRun;
        ani.Play("run");
        target = origtarget;
        // Taken from orig rather than the current position, which is only moved back on the next
        // line.
        dirNormalized = (origtarget - orig).normalized;
        this.transform.position = orig;

        this.transform.LookAt(target);

        if (PathStart.group1.ContainsKey(id))
        {
            PathStart.group1.Remove(id);
        }
        else if (PathStart.group2.ContainsKey(id))
        {
            PathStart.group2.Remove(id);
        }
        else if (PathStart.group3.ContainsKey(id))
        {
            PathStart.group3.Remove(id);
        }
        else if (PathStart.group4.ContainsKey(id))
        {
            PathStart.group4.Remove(id);
        }
        else if (PathStart.group5.ContainsKey(id))
        {
            PathStart.group5.Remove(id);
        }
    }


    void Update()
    {

        // Every PathDir checks this key, so one press makes each instance call testDie in the same
        // frame; the first call resets and removes the group5 units it finds.
        if (Input.GetKeyDown("a"))
        {
            this.testDie();
        }

        // Bands are tracked only on the last climb leg: 10–15 group1, 15–20 group2, 20–25 group3,
        // 25–30 group4, and 30 and up group5. Any other height clears every group. A unit at y 17
        // moves from group1 to group2.
        if (step == 2)
        {
            if (this.transform.position.y >= 10 && this.transform.position.y < 15)
            {
                if (!PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Add(id, this.gameObject);
                }
            }
            else if (this.transform.position.y >= 15 && this.transform.position.y < 20)
            {
                if (PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Remove(id);
                }
                if (!PathStart.group2.ContainsKey(id))
                {
                    PathStart.group2.Add(id, this.gameObject);
                }
            }
            else if (this.transform.position.y >= 20 && this.transform.position.y < 25)
            {
                if (PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Remove(id);
                }
                if (PathStart.group2.ContainsKey(id))
                {
                    PathStart.group2.Remove(id);
                }
                if (!PathStart.group3.ContainsKey(id))
                {
                    PathStart.group3.Add(id, this.gameObject);
                }
            }
            else if (this.transform.position.y >= 25 && this.transform.position.y < 30)
            {
                if (PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Remove(id);
                }
                if (PathStart.group2.ContainsKey(id))
                {
                    PathStart.group2.Remove(id);
                }
                if (PathStart.group3.ContainsKey(id))
                {
                    PathStart.group3.Remove(id);
                }
                if (!PathStart.group4.ContainsKey(id))
                {
                    PathStart.group4.Add(id, this.gameObject);
                }
            }
            else if (this.transform.position.y >= 30)
            {
                if (PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Remove(id);
                }
                if (PathStart.group2.ContainsKey(id))
                {
                    PathStart.group2.Remove(id);
                }
                if (PathStart.group3.ContainsKey(id))
                {
                    PathStart.group3.Remove(id);
                }
                if (PathStart.group4.ContainsKey(id))
                {
                    PathStart.group4.Remove(id);
                }
                if (!PathStart.group5.ContainsKey(id))
                {
                    PathStart.group5.Add(id, this.gameObject);
                }
            }
            else
            {
                if (PathStart.group1.ContainsKey(id))
                {
                    PathStart.group1.Remove(id);
                }
                if (PathStart.group2.ContainsKey(id))
                {
                    PathStart.group2.Remove(id);
                }
                if (PathStart.group3.ContainsKey(id))
                {
                    PathStart.group3.Remove(id);
                }
                if (PathStart.group4.ContainsKey(id))
                {
                    PathStart.group4.Remove(id);
                }
                if (PathStart.group5.ContainsKey(id))
                {
                    PathStart.group5.Remove(id);
                }
            }
        }




        // Within 3 units the unit does not move this frame; it starts the next leg instead, or
        // calls Reset after the final marker.
        if (Vector3.Distance(target, transform.position) <= 3)
        {
            if (step == 0)
            {
                step = 1;
                speed = speedClimb1;
                // Only the first climb switches the animation; the second climb keeps playing
                // "climb".
                ani.Play("climb");
                this.target = middleTarget.position;
                transform.LookAt(middleTarget);
                transform.rotation = Quaternion.Euler(50, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                dirNormalized = (target - transform.position).normalized;
            }
            else if (step == 1)
            {
                step = 2;
                speed = speedClimb2;
                this.target = finalTarget.position;
                transform.LookAt(finalTarget);
                transform.rotation = Quaternion.Euler(30, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                dirNormalized = (target - transform.position).normalized;
            }
            else
            {
                // Final marker reached: the unit returns to orig and starts the run leg again.
                Reset();
            }
        }
        else
        {
            // Scaled by Time.deltaTime so speed is in units per second; 5.23 at 60 frames per
            // second moves about 0.087 per frame.
            transform.position += dirNormalized * speed * Time.deltaTime;


        }



    }



}
