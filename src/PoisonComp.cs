/*
 * Lazily builds a chain of six random circle centers on first access and keeps them afterwards.
 * Each center is the previous one plus a random integer offset inside a circle whose radius
 * shrinks from 36 down to 1, so later centers drift less.
 */
using System;
using UnityEngine;

public class PoisonComp
{
    int process;
    Vector3[] circleCenters;
    int lens = 6;
    public PoisonComp()
    {
    }
    Vector3[] CircleCenters
    {
        get
        {
            if(circleCenters==null)
            {
                circleCenters = new Vector3[lens];
                int r = 6 * 6;
                // Seeded from the current millisecond, so the chain differs between runs.
                System.Random Random1 = new System.Random(DateTime.Now.Millisecond);
                // x 
                int result1 = Random1.Next(-r, r);
                // y
                int result2 = (int)Mathf.Sqrt(r * r - result1*result1);
                // Random.Next excludes its upper bound, so x lies in [-r, r) and y in [-b, b) with
                // b = (int)sqrt(r*r - x*x); for r = 16 and x = -12, b = 10. When x = -r, b is 0
                // and Next(0, 0) returns 0.
                int result3 = Random1.Next(-result2, result2);
                // Points use X and Y, with Z left at 0.
                circleCenters[0] = new Vector3(result1, result3,0);
                r = 4 * 4;
                result1 = Random1.Next(-r, r);
                result2 = (int)Mathf.Sqrt(r * r - result1 * result1);
                result3 = Random1.Next(-result2, result2);
                circleCenters[1] = new Vector3(result1, result3, 0);
                circleCenters[1] += circleCenters[0];
                r = 8;
                result1 = Random1.Next(-r, r);
                result2 = (int)Mathf.Sqrt(r * r - result1 * result1);
                result3 = Random1.Next(-result2, result2);
                circleCenters[2] = new Vector3(result1, result3, 0);
                circleCenters[2] += circleCenters[1];
                r = 2 * 2;
                result1 = Random1.Next(-r, r);
                result2 = (int)Mathf.Sqrt(r * r - result1 * result1);
                result3 = Random1.Next(-result2, result2);
                circleCenters[3] = new Vector3(result1, result3, 0);
                circleCenters[3] += circleCenters[2];
                r = 2;
                result1 = Random1.Next(-r, r);
                result2 = (int)Mathf.Sqrt(r * r - result1 * result1);
                result3 = Random1.Next(-result2, result2);
                circleCenters[4] = new Vector3(result1, result3, 0);
                circleCenters[4] += circleCenters[3];
                r = 1 * 1;
                result1 = Random1.Next(-r, r);
                result2 = (int)Mathf.Sqrt(r * r - result1 * result1);
                result3 = Random1.Next(-result2, result2);
                circleCenters[5] = new Vector3(result1, result3, 0);
                circleCenters[5] += circleCenters[4];
            }
            return circleCenters;
        }
    }        

    
}
